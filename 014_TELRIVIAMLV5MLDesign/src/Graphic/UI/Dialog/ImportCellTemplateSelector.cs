/*
 * Chooses the editor template for each grid cell by matching the cell's column name against fixed
 * names, then looking up a DataTemplate resource by key, starting from the container element.
 */
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.MLDesign.Graphic.UI.Dialog
{
    public class ImportCellTemplateSelector : DataTemplateSelector
    {

        /// <summary>
        /// CellDataTemplate을 선택
        /// </summary>
        /// <param name="item">CellData</param>
        /// <param name="container">템플릿 리소스를 찾을 컨테이너 요소</param>
        /// <returns>Cell 타입에 맞는 DataTemplate</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var data = item as EditGridCellData;

            var frameworkelement = container as FrameworkElement;

            // If the item is not an EditGridCellData or the container is not a FrameworkElement,
            // no lookup happens and null is returned.
            if (data != null && frameworkelement != null)
            {
                // CheckEdit
                if (data.Column.Name == "colIsSelect")
                {
                    // TryFindResource returns null when no resource has the key, and so does the
                    // cast when the resource is not a DataTemplate.
                    return frameworkelement.TryFindResource("CheckEdit") as DataTemplate;
                }
                // ComboBoxEdit
                else if (data.Column.Name == "colTargetGroup")
                {
                    return frameworkelement.TryFindResource("ComboBoxEdit") as DataTemplate;
                }
                else if (data.Column.Name == "colTargetName")
                {
                    return frameworkelement.TryFindResource("NameTextEdit") as DataTemplate;
                }
                else
                {
                    // Any other column name, including an empty one, falls through to this
                    // template.
                    return frameworkelement.TryFindResource("SimpleTextEdit") as DataTemplate;
                }

            }

            return null;
        }
    }
}
