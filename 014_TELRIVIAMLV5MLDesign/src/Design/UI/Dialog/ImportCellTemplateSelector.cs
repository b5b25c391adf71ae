/*
 * Picks the cell template for the import grids. Cells in the column named colCheck get the
 * colCheckEdit template, looked up from the cell container's resources. Every other cell gets
 * null, so the grid keeps its default template.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.Dialog
{
    /// <summary>
    /// 同梱セルテンプレートセレクタクラス
    /// </summary>
    public class ImportCellTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object oItem, DependencyObject container)
        {
            var data = oItem as EditGridCellData;
            FrameworkElement element = container as FrameworkElement;

            if (data != null && element != null && data.Column.Name == "colCheck")
            {
                return element.TryFindResource("colCheckEdit") as DataTemplate;
            }

            return null;
        }
    }
}
