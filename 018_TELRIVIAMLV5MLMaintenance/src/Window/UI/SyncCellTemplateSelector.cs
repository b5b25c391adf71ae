/*
 * Chooses the template for a DevExpress grid cell: cells in the column named colCanAutoCache get
 * the CanAutoCache resource, looked up from the cell's container, and all other cells defer to the
 * base selector.
 */
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.MLMaintenance.Window.UI
{
    /// <summary>
    /// テンプレートセレクタ
    /// </summary>
    public class SyncCellTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var cell = item as EditGridCellData;
            var element = container as FrameworkElement;
            if (cell != null && element != null)
            {
                if (cell.Column.Name == "colCanAutoCache")
                {
                    // If the resource is not found, the cast gives null rather than the base
                    // selector's choice.
                    return element.TryFindResource("CanAutoCache") as DataTemplate;
                }
            }
            return base.SelectTemplate(item, container);
        }
    }
}
