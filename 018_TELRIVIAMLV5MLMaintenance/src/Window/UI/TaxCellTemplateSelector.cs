/*
 * Chooses an editor template for each DevExpress grid cell by column name, looking resources up
 * from the cell's container. Number, caption and rate columns get their own templates.
 * colIsPrintTaxSet gets the IsPrintTaxSet template only on rows with a handle of 1 or less, and
 * all other cells get the left-aligned read-only template.
 */
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.MLMaintenance.Window.UI
{
    /// <summary>
    /// テンプレートセレクタ
    /// </summary>
    public class TaxCellTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var cell = item as EditGridCellData;
            var element = container as FrameworkElement;
            if ((cell != null) && (element != null))
            {
                if (cell.Column.Name == "colNumber")
                {
                    // 行番号
                    return element.TryFindResource("ReadOnlyTextEditRight") as DataTemplate;
                }
                else if (cell.Column.Name == "colCaption")
                {
                    // 名称
                    return element.TryFindResource("CaptionEdit") as DataTemplate;
                }
                else if (cell.Column.Name == "colIsPrintTaxSet")
                {
                    // Handles 0 and 1 (and any negative handle) pass, while handle 2 falls through
                    // to the read-only template below.
                    if (cell.RowData.RowHandle.Value <= 1)
                    {
                        return element.TryFindResource("IsPrintTaxSet") as DataTemplate;
                    }
                }
                else if (cell.Column.Name == "colRate")
                {
                    // 税率
                    return element.TryFindResource("RateEdit") as DataTemplate;
                }
                // 上記以外は読取専用
                return element.TryFindResource("ReadOnlyTextEditLeft") as DataTemplate;
            }
            // Items that are not grid cells, or containers that are not FrameworkElements, get no
            // template.
            return null;
        }
    }
}
