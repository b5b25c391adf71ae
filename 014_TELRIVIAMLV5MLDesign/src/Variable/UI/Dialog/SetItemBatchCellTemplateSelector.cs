/*
 * Picks a cell editor template for the batch-setting grid based on the column's Name. colNumber
 * gets a right-aligned read-only template, colName and colLength get their own edit templates, and
 * every other column gets a left-aligned read-only template. Templates are looked up from the cell
 * element's resources.
 */
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.Dialog
{
    /// <summary>
    /// 項目一括設定グリッドのセルテンプレート選択。
    /// </summary>
    public class SetItemBatchCellTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// 適切なテンプレートを選択するメソッド
        /// </summary>
        /// <param name="item">提供されたデータオブジェクト。</param>
        /// <param name="container">テンプレートが適用されるユーザー インターフェイス オブジェクト。</param>
        /// <returns>提供されたデータオブジェクトに適用適切なデータテンプレート。</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Returns null, meaning no template is chosen, when the item is not grid cell data or
            // the container is not a FrameworkElement; TryFindResource also yields null for a
            // missing key.
            if (item is not EditGridCellData cellData || container is not FrameworkElement element) return null;
            //Editor表示状態変更
            var columnName = cellData.Column.Name;
            return columnName switch
            {
                //項目
                "colNumber" => element.TryFindResource("ReadOnlyTextEditRight") as DataTemplate,
                //名称
                "colName" => element.TryFindResource("NameEdit") as DataTemplate,
                //桁数
                "colLength" => element.TryFindResource("LengthEdit") as DataTemplate,
                _ => element.TryFindResource("ReadOnlyTextEditLeft") as DataTemplate
            };
        }
    }
}
