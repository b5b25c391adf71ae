/*
 * Chooses the template for each cell of the join-parameter grid. The number column gets a
 * right-aligned read-only template. The setting column of an EditParameterItem row gets a popup
 * editor picked by the row's Number. Every other cell gets a left-aligned read-only template.
 * Templates are found by resource key through the container, so a key that cannot be found there
 * gives null.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Core;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.Controls
{

    /// <summary>
    /// 結合エディタセル テンプレートセレクタ　クラス
    /// 
    /// 動作特性:
    ///     なし
    /// 
    /// 特記事項:
    ///     なし
    /// </summary>
    public class EditJoinEditorCellTemplateSelector : DataTemplateSelector
    {
        #region Override DataTemplateSelector

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var cellData = item as EditGridCellData;
            var frmElem = container as FrameworkElement;

            // Returns null when the item is not grid cell data or the container is not a
            // FrameworkElement, because there is nothing to look resources up from.
            if (cellData != null && frmElem != null)
            {
                if (cellData.Column.Name == "colNumber") 
                {
                    return frmElem.TryFindResource("ReadOnlyTextEditRight") as DataTemplate;
                }
                else if (cellData.Column.Name == "colSetting" && cellData.RowData.Row is SetJoinEdit.EditParameterItem)
                {
                    var oItem = cellData.RowData.Row as SetJoinEdit.EditParameterItem;

                    if (oItem.Number == SetJoinEdit.Const.EditJoinParameterIndex.RemoveCharacter)
                    {
                        return frmElem.TryFindResource("RemoveCharacterEditor") as DataTemplate;
                    }
                    else if (oItem.Number == SetJoinEdit.Const.EditJoinParameterIndex.AlignmentEdit)
                    {
                        return frmElem.TryFindResource("AlignmentEditor") as DataTemplate;
                    }
                    else if (oItem.Number == SetJoinEdit.Const.EditJoinParameterIndex.CrossCheck)
                    {
                        return frmElem.TryFindResource("CrossCheckEditor") as DataTemplate;
                    }
                }
                // Reached by every column other than the number and setting columns, and by a
                // setting row whose Number matches none of the three indexes.
                return frmElem.TryFindResource("ReadOnlyTextEditLeft") as DataTemplate;
            }
            return null;
        }
        #endregion
    }
}
