/*
 * Picks the template for each cell of the batch item grid by column name. colNumber gets
 * ReadOnlyTextEditRight, colName gets NameEdit, colLength gets LengthEdit, and any other column
 * gets ReadOnlyTextEditLeft. Each template is looked up from the cell element's resources, which
 * yields null when the key is missing.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;

namespace TELRIVIA.MLV5.MLSort.Sort.UI.Dialog
{
    /// <summary>
    /// 項目一括作成時のグリッドの各行のTemplateを検索クラスです
    /// </summary>
    public class SetItemBatchCellTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            EditGridCellData oEditGridCellData = item as EditGridCellData;
            FrameworkElement oElement = container as FrameworkElement;
            if (oEditGridCellData != null && oElement != null)
            {
                if (oEditGridCellData.Column.Name == "colNumber")
                {
                    return oElement.TryFindResource("ReadOnlyTextEditRight") as DataTemplate;
                }
                else if (oEditGridCellData.Column.Name == "colName")
                {
                    return oElement.TryFindResource("NameEdit") as DataTemplate;
                }
                else if (oEditGridCellData.Column.Name == "colLength")
                {
                    return oElement.TryFindResource("LengthEdit") as DataTemplate;
                }
                return oElement.TryFindResource("ReadOnlyTextEditLeft") as DataTemplate;
            }

            // Null is returned when the item is not EditGridCellData or the container is not a
            // FrameworkElement, since the resources are looked up through the container.
            return null;
        }
    }
}
