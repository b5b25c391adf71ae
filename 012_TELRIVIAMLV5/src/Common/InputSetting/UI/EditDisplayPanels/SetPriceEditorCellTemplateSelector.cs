/*
 * Picks the DataTemplate for each cell of the price-setting edit grid, first by column name and
 * then, in the setting column, by the row item's parameter number. Templates are looked up by
 * resource key from the cell's container, so every key used here must be defined in a resource
 * dictionary that element can reach. Cells matching no specific rule fall back to a plain editor
 * template.
 */
namespace TELRIVIA.MLV5.Common.InputSetting.UI.EditDisplayPanels
{
    using System.Windows;
    using System.Windows.Controls;
    using DevExpress.Xpf.Grid;

    /// <summary>
    /// 価格設定用 セルタイプ選択処理
    /// </summary>
    public class SetPriceEditorCellTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// セルタイプ選択処理
        /// </summary>
        /// <param name="item"></param>
        /// <param name="container"></param>
        /// <returns></returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Casting with as means a null or non-cell item yields null here instead of throwing,
            // which leads to the null return at the end.
            var gridCell = item as EditGridCellData;
            var fElement = container as FrameworkElement;

            // Both are required: the cell gives the column and row, and the container gives the
            // resource lookup.
            if (gridCell != null && fElement != null)
            {
                // 編集不可
                if (gridCell.Column.Name == "colOrder")
                {
                    // The order column shows a label rather than an editor. TryFindResource gives
                    // null for a missing key, and the as cast gives null for a non-template
                    // resource.
                    return fElement.TryFindResource("NumberLabel") as DataTemplate;
                }
                // 書式設定
                else if (gridCell.Column.Name == "colSetting"
                         && gridCell.RowData.Row is SetPrice.EditParameterItem)
                {
                    // The is check above guarantees this cast succeeds.
                    var row = gridCell.RowData.Row as SetPrice.EditParameterItem;

                    // 消費税
                    if (row.Number == SetPrice.PublicConst.EditParameterIndex.TaxEdit)
                    {
                        return fElement.TryFindResource("TaxEditor") as DataTemplate;
                    }
                    // カンマ区切り
                    else if (row.Number == SetPrice.PublicConst.EditParameterIndex.CommaEdit)
                    {
                        return fElement.TryFindResource("CommaEditor") as DataTemplate;
                    }
                    // 記号
                    else if (row.Number == SetPrice.PublicConst.EditParameterIndex.PriceSymbolEdit)
                    {
                        return fElement.TryFindResource("PriceSymbolEditor") as DataTemplate;
                    }
                    // 位置
                    else if (row.Number == SetPrice.PublicConst.EditParameterIndex.AlignmentEdit)
                    {
                        return fElement.TryFindResource("AlignmentEditor") as DataTemplate;
                    }
                    // スペース埋め
                    else if (row.Number == SetPrice.PublicConst.EditParameterIndex.SpaceFilling)
                    {
                        return fElement.TryFindResource("SpaceFillingEditor") as DataTemplate;
                    }
                    // ゼロ埋め
                    else if (row.Number == SetPrice.PublicConst.EditParameterIndex.ZeroFilling)
                    {
                        return fElement.TryFindResource("ZeroFillingEditor") as DataTemplate;
                    }
                }

                // Reached by every other column, and by setting-column rows whose Number matches
                // none of the six parameter indexes.
                return fElement.TryFindResource("SimpleEditor") as DataTemplate;
            }

            // A null template lets the grid use its own default cell template.
            return null;
        }
    }
}
