/*
 * Picks the editor template for each cell of a grid by the cell's column name, looking the keyed
 * DataTemplate up through resources reachable from the cell's element.
 */
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.MLDesign.Graphic.UI.Dialog
{
    public class ExportCellTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Both casts must succeed, since the column name comes from the cell data and resource
            // lookup needs a FrameworkElement.
            if (item is EditGridCellData editData &&
                container is FrameworkElement element)
            {
                if (editData.Column.Name == "colIsSelect")
                {
                    // A missing resource, or one that is not a DataTemplate, yields null.
                    return element.TryFindResource("CheckEdit") as DataTemplate;
                }
                else if (editData.Column.Name == "colExportName")
                {
                    return element.TryFindResource("NameTextEdit") as DataTemplate;
                }
                else if (editData.Column.Name == "colExportGroup")
                {
                    return element.TryFindResource("ComboBoxEdit") as DataTemplate;
                }
                else
                {
                    // Columns not named above fall back to a plain text editor.
                    return element.TryFindResource("SimpleTextEdit") as DataTemplate;
                }
            }
            return null;
        }
    }
}
