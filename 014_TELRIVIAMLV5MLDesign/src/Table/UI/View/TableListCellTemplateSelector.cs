/*
 * Picks the template for grid cells: the column named colDataRows gets the right-aligned text
 * editor template, and every other cell gets the left-aligned one.
 */
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace TELRIVIA.MLV5.MLDesign.Table.UI.View
{
    /// <summary>
    /// テーブル一覧テンプレート選択クラス
    /// </summary>
    public class TableListCellTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            EditGridCellData cellData = item as EditGridCellData;
            FrameworkElement element = container as FrameworkElement;

            if (cellData != null && element != null)
            {
                // Matching is by column Name; a missing resource gives null, as do items that are
                // not EditGridCellData.
                if (cellData.Column.Name == "colDataRows")
                {
                    // テンプレートの検索
                    return element.TryFindResource("RightAlignmentTextEdit") as DataTemplate;
                }
                else
                {
                    // テンプレートの検索
                    return element.TryFindResource("LeftAlignmentTextEdit") as DataTemplate;
                }
            }
            return null;
        }
    }
}
