/*
 * Picks the editor template for each DevExpress edit-grid cell. Cells in the column named
 * "colValue" get the "ValueEditor" resource, and every other cell gets "SimpleEditor", looked up
 * from the cell's own container.
 */
using DevExpress.Xpf.Grid;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.Common.Print.UI.Controls.SettingPages
{
    /// <summary>
    /// セルテンプレートセレクタ (可変情報設定グリッド用)
    /// </summary>
    public class CellTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// セル内容に応じて表示するDataTempleteを変更する
        /// </summary>
        /// <param name="item"></param>
        /// <param name="container"></param>
        /// <returns></returns>
        public override DataTemplate? SelectTemplate(object item, DependencyObject container)
        {
            EditGridCellData? oCellData = item as EditGridCellData;
            FrameworkElement? oElement = container as FrameworkElement;

            // Returns null, so the grid keeps its default template, when the item is not grid cell
            // data or the container is not a FrameworkElement.
            if (oCellData != null && oElement != null)
            {
                // 可変値の列セルを選択している場合はValueEditor, その他はSimpleEditorのDataTemplateを返す
                if (oCellData.Column.Name == "colValue")
                {
                    // TryFindResource searches outward from the container's resource scopes. A
                    // missing key, or a resource that is not a DataTemplate, yields null instead
                    // of throwing.
                    return oElement.TryFindResource("ValueEditor") as DataTemplate;
                }
                return oElement.TryFindResource("SimpleEditor") as DataTemplate;
            }
            return null;
        }
    }
}
