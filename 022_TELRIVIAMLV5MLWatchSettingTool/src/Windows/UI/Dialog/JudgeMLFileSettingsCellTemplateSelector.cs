/*
 * Picks the cell template for each grid cell by the Name of its column. The number column gets a
 * label, the ML file path column gets a path editor, and every other column gets a simple editor.
 * TryFindResource searches from the cell's container upward, so the keys must be defined there.
 * The result is null if the item is not grid cell data or no resource is found.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.DXBinding;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Dialog;

namespace TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Dialog
{
    /// <summary>
    /// 手動判定結果設定リストの行にデータテンプレートを適用するためのテンプレートクラス
    /// </summary>
    class JudgeMLFileSettingsCellTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// 行にデータテンプレートを適用
        /// </summary>
        /// <param name="item">
        /// テンプレートを適用する行
        /// </param>
        /// <param name="container">
        /// テンプレートを適用する行のコンテナ
        /// </param>
        /// <returns>
        /// 適用するデータテンプレート
        /// </returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            EditGridCellData cellData = item as EditGridCellData;
            FrameworkElement element = container as FrameworkElement;

            if (cellData != null && element != null)
            {
                // The match is on the column's Name from XAML, so renaming a column sends it to
                // SimpleEditor.
                if (cellData.Column.Name == "colNumber")
                {
                    // 通番カラムにラベルテンプレートを適用
                    return element.TryFindResource("NumberLabel") as DataTemplate;
                }
                else if (cellData.Column.Name == "colMLFilePath")
                {
                    // 判定対象MLファイルパスカラムにファイルパス編集テンプレートを適用
                    return element.TryFindResource("MLFilePathEdit") as DataTemplate;
                }
                else
                {
                    // The fallback for every column not matched above.
                    return element.TryFindResource("SimpleEditor") as DataTemplate;
                }
            }
            else
            {
                // Returning null leaves the choice of template to the grid.
                return null;
            }
        }
    }
}
