/*
 * Code-behind for the grid that lists the judge items bound through DataContext. It backs the
 * delete, move-up and move-down commands, each with a matching CanExecute check, and passes
 * Ctrl+C, Ctrl+V, Ctrl+X and Delete to the routed commands on the SetJudge dialog. Before changing
 * anything, the command methods close any open cell editor and record the affected items with the
 * hosting SetJudge window's BackupJudgeItem. Moves and popup edits then call Commit with an
 * operation type. Fields are edited through a popup: opening it fills an EditData from a clone of
 * the row, and OK validates that data and writes it back.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.Sort;
using TELRIVIA.MLV5.Common.Sort.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLSort.Sort.UI.Dialog;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace TELRIVIA.MLV5.MLSort.Sort.UI.Controls
{
    using Manager = TELRIVIA.MLV5.MLSort.Manager;
    public partial class SetJudgeItem : LingualUserControl
    {
        #region Dependency Properties

        /// <summary>
        /// Registered without metadata, so the value is null until the constructor assigns the
        /// display strings; outside code cannot replace the list through the CLR property because
        /// its setter is private.
        /// </summary>
        public static readonly DependencyProperty TypeItemsProperty = DependencyProperty.Register("TypeItems", typeof(List<string>), typeof(SetJudgeItem));

        #endregion

        #region ctor

        public SetJudgeItem()
        {
            InitializeComponent();
            // The item-type column indexes this list by (int)ItemType, so the order of these
            // strings is what maps each enum value to its shown text.
            this.TypeItems = TELRIVIA.MLV5.Common.Sort.DisplayStringAttributeSort.CreateStringsForEnum(typeof(EnumItemType));
        }

        #endregion

        #region Public properties

        /// <summary>
        /// UIバインド対象のデータ
        /// </summary>
        public ArrayOfJudgeItem MyData
        {
            get
            {
                // With no DataContext, a new empty list not attached to anything is returned, so
                // changes made through it are not kept; a DataContext of another type gives null
                // through the as cast.
                if (this.DataContext == null)
                {
                    return new ArrayOfJudgeItem();
                }
                return this.DataContext as ArrayOfJudgeItem;
            }
        }

        /// <summary>
        /// 項目タイプ
        /// </summary>
        public List<string> TypeItems
        {
            get { return (List<string>)GetValue(TypeItemsProperty); }
            private set { SetValue(TypeItemsProperty, value); }
        }

        #endregion

        #region Private properties

        private Dialog.SetJudge ParentWindow
        {
            get
            {
                // The window is looked up on every read and is null unless this control sits
                // inside a SetJudge dialog; the backup and commit calls in the command methods
                // depend on that host.
                DependencyObject owner = Window.GetWindow(this);
                if (owner is Dialog.SetJudge)
                {
                    return owner as Dialog.SetJudge;
                }
                return null;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// [削除]コマンドを実行する
        /// </summary>
        /// <returns>True; 削除場合 False </returns>
        public bool DeleteCommandExecuted(out int nJudgeItemNo)
        {
            // 編集中の場合
            if (this.dxgTable.ActiveEditor != null)
            {
                // Ends in-place editing before the focused row is backed up and changed.
                this.dxgTable.CloseEditor();
            }

            nJudgeItemNo = 0;
            int nFocusedIndex;
            object obj;
            if (this.dxgTable.GetFocusedItem(out nFocusedIndex, out obj))
            {
                var focusedItem = obj as JudgeItem;
                if (focusedItem != null)
                {
                    int nIndex = MyData.IndexOf(focusedItem);

                    // The item is backed up at its list index before Clear, so the dialog holds
                    // its prior values; the row stays in the list and is cleared in place, not
                    // removed.
                    ParentWindow.BackupJudgeItem(Dialog.SetJudge.EnumObjectEditType.Edit, nIndex, focusedItem);

                    focusedItem.Clear();
                }

                // Needed because the row object changed while the list did not.
                this.UpdateDisplay();
                // Reports a 1-based number: if the first row (index 0) has focus, nJudgeItemNo is
                // 1. It stays 0 when nothing has focus, and true is returned even if the focused
                // object is not a JudgeItem.
                nJudgeItemNo = nFocusedIndex + 1/* Visible : 0 が初期位置 */;
                return true;
            }
            return false;
        }

        /// <summary>
        /// [削除]コマンドが実行できるか
        /// </summary>
        /// <returns>True; 実行可能 False; 実行不可</returns>
        public bool DeleteCommandCanExecute()
        {
            //-------------------------------------------------------------
            // フォーカス行項目*取得
            //-------------------------------------------------------------
            int nFocusedIndex;
            object obj;
            if (!this.dxgTable.GetFocusedItem(out nFocusedIndex, out obj))
            {
                return false;
            }
            JudgeItem judgeItem = obj as JudgeItem;

            // A row whose IsValid is false has nothing to delete; a focused object that is not a
            // JudgeItem still passes this check.
            if (judgeItem != null && !judgeItem.IsValid)
            {
                return false;
            }

            // 条件がすべてクリアできたので、実行可能
            return true;
        }

        /// <summary>
        /// [上へ移動]コマンドを実行する
        /// </summary>
        /// <param name="nMoveFromIndex">移動元</param>
        /// <param name="nMoveToIndex">移動先</param>
        /// <returns>True; 移動した場合 False; それ以外の場合</returns>
        public bool MoveUpCommandExecuted(out int nMoveFromIndex, out int nMoveToIndex)
        {
            // 編集中の場合
            if (this.dxgTable.ActiveEditor != null)
            {
                this.dxgTable.CloseEditor();
            }

            nMoveFromIndex = -1;
            nMoveToIndex = -1;
            bool isMoved = false;

            // フォーカスの項目が対象
            object obj;
            // nMoveFromIndex gets the focused visible index straight from GetFocusedItem; on
            // failure it stays as the out call left it, and nMoveToIndex stays -1.
            if (!this.dxgTable.GetFocusedItem(out nMoveFromIndex, out obj))
            {
                // 選択が無い場合は移動対象は無い
                return isMoved;
            }

            // リスト数が移動先(Index) - 1 より大きい場合（移動しても表示できる）
            if (MyData.Count > nMoveFromIndex - 1)
            {
                // 移動先設定
                nMoveToIndex = nMoveFromIndex - 1;

                // 項目移動

                // 事前にバックアップ
                foreach (var n in MyData)
                {
                    int wIndex = MyData.IndexOf(n);
                    // Every item is backed up at its current index before the move, so the dialog
                    // holds the whole order from before the move, not only the two rows that trade
                    // places.
                    ParentWindow.BackupJudgeItem(Dialog.SetJudge.EnumObjectEditType.Edit, wIndex, n);
                }

                // Moves the focused item one step up; for example, moving from 3 to 2 leaves the
                // item that was at 2 at index 3.
                MyData.Move(nMoveFromIndex, nMoveToIndex);

                // 移動の編集操作
                ParentWindow.Commit(Dialog.SetJudge.EnumOperationType.MoveJudgeItem);

                // Makes the grid read the rows again, which also recomputes the unbound
                // judge-number column for the new order.
                this.dxgGrid.RefreshData();

                isMoved = true;
            }
            return isMoved;
        }

        /// <summary>
        /// [上へ移動]コマンドが実行できるか
        /// </summary>
        /// <returns>True; 実行可能 False; 実行不可</returns>
        public bool MoveUpCommandCanExecute()
        {
            // 選択と、フォーカスが一致しているかどうかを確認
            if (!this.dxgTable.IsEqualSelectedRowFocusedRow())
            {
                // Not allowed when selection and focus differ, because the executed command acts
                // on the focused row only.
                return false;
            }

            //-------------------------------------------------------------
            // フォーカスの項目*取得
            //-------------------------------------------------------------
            int nFocusedIndex;
            object obj;
            if (!this.dxgTable.GetFocusedItem(out nFocusedIndex, out obj))
            {
                return false;
            }

            //-------------------------------------------------------------
            // 1行目のノード判定
            //-------------------------------------------------------------
            if (nFocusedIndex == 0)
            {
                // The first row has no row above it to swap with.
                return false;
            }

            // ノードが判定用のタイプでない場合
            JudgeItem judgeItem = obj as JudgeItem;
            if (judgeItem != null && !judgeItem.IsValid)
            {
                return false;
            }

            //-------------------------------------------------------------
            // 移動元のRowHandle取得
            //-------------------------------------------------------------
            int nSrc = this.dxgTable.Grid.GetRowHandleByVisibleIndex(nFocusedIndex - 1);
            // A negative handle means no data row sits at the visible index above.
            if (nSrc < 0)
            {
                return false;
            }

            //-------------------------------------------------------------
            // 移動元の項目タイプ取得
            //-------------------------------------------------------------
            object objSelected = dxgTable.Grid.GetRow(nSrc);
            JudgeItem judgeItemSelected = objSelected as JudgeItem;

            // An item can move up only past a valid item; for example, with rows valid, empty,
            // valid and focus on index 2, the empty row at index 1 blocks the move.
            if (judgeItemSelected != null && judgeItemSelected.IsValid)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// [下へ移動]コマンドを実行する
        /// </summary>
        /// <param name="nMoveFromIndex">移動元</param>
        /// <param name="nMoveToIndex">移動先</param>
        /// <returns>True; 移動した場合 False; それ以外の場合</returns>
        public bool MoveDownCommandExecuted(out int nMoveFromIndex, out int nMoveToIndex)
        {
            // 編集中の場合
            if (this.dxgTable.ActiveEditor != null)
            {
                this.dxgTable.CloseEditor();
            }

            nMoveFromIndex = -1;
            nMoveToIndex = -1;
            bool isMoved = false;

            // フォーカスの項目が対象
            object obj;
            if (!this.dxgTable.GetFocusedItem(out nMoveFromIndex, out obj))
            {
                // 選択が無い場合は移動対象は無い
                return isMoved;
            }

            // リスト数が移動先(Index) + 1 より大きい場合（移動しても表示できる）
            if (MyData.Count > nMoveFromIndex + 1)
            {
                // 移動先設定
                nMoveToIndex = nMoveFromIndex + 1;

                // 項目移動

                // 事前にバックアップ
                foreach (var n in MyData)
                {
                    int wIndex = MyData.IndexOf(n);
                    ParentWindow.BackupJudgeItem(Dialog.SetJudge.EnumObjectEditType.Edit, wIndex, n);
                }

                // Moves the focused item one step down; for example, moving from 1 to 2 leaves the
                // item that was at 2 at index 1.
                MyData.Move(nMoveFromIndex, nMoveToIndex);

                // 移動の編集操作
                ParentWindow.Commit(Dialog.SetJudge.EnumOperationType.MoveJudgeItem);

                this.dxgGrid.RefreshData();

                isMoved = true;
            }
            return isMoved;
        }

        /// <summary>
        /// [下へ移動]コマンドが実行できるか
        /// </summary>
        /// <returns>True; 実行可能 False; 実行不可</returns>
        public bool MoveDownCommandCanExecute()
        {
            // 選択と、フォーカスが一致しているかどうかを確認
            if (!this.dxgTable.IsEqualSelectedRowFocusedRow())
            {
                return false;
            }

            //-------------------------------------------------------------
            // フォーカスの項目*取得
            //-------------------------------------------------------------
            int nFocusedIndex;
            object obj;
            if (!this.dxgTable.GetFocusedItem(out nFocusedIndex, out obj))
            {
                return false;
            }

            //-------------------------------------------------------------
            // 最終行のノード判定
            //-------------------------------------------------------------
            if (nFocusedIndex == this.dxgGrid.VisibleRowCount - 1)
            {
                return false;
            }

            // ノードが判定用のタイプでない場合
            JudgeItem judgeItem = obj as JudgeItem;
            if (judgeItem != null && !judgeItem.IsValid)
            {
                return false;
            }

            //-------------------------------------------------------------
            // 移動元のRowHandle取得
            //-------------------------------------------------------------
            int nSrc = this.dxgTable.Grid.GetRowHandleByVisibleIndex(nFocusedIndex + 1);
            if (nSrc < 0)
            {
                return false;
            }

            //-------------------------------------------------------------
            // 移動元の項目タイプ取得
            //-------------------------------------------------------------
            object objSelected = dxgTable.Grid.GetRow(nSrc);
            JudgeItem judgeItemSelected = objSelected as JudgeItem;

            // As with moving up, a row below that is not a valid item blocks the move, so valid
            // items are never moved past an empty row.
            if (judgeItemSelected != null && judgeItemSelected.IsValid)
            {
                return true;
            }

            return false;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// 画面表示を更新
        /// </summary>
        private void UpdateDisplay()
        {
            // Used after an item is cleared or edited in place, where the list itself does not
            // change and only the row's values do.
            this.dxgGrid.BeginInit();
            this.dxgGrid.EndInit();

            this.dxgTable.MoveNextCell();
            this.dxgTable.MovePrevCell();
        }

        #endregion

        private void PART_Editor_PopupOpening(object sender, OpenPopupEventArgs e)
        {
            CustomPopupBase pActivePopupEdit = this.dxgGrid.View.ActiveEditor as CustomPopupBase;
            if (pActivePopupEdit == null)
            {
                // Only a CustomPopupBase editor can carry EditData, so for any other active editor
                // the popup is cancelled.
                e.Cancel = true;
                e.Handled = true;
                return;
            }
            // 構成要素を取得する
            int nFocusedIndex;
            object obj;
            if (this.dxgTable.GetFocusedItem(out nFocusedIndex, out obj))
            {
                if (obj is JudgeItem)
                {
                    JudgeItem focusedItem = obj as JudgeItem;
                    if (focusedItem.IsValid == false)
                    {
                        // An empty row may be filled only if no row above it is empty, so items
                        // fill from the top without gaps; for example, with rows valid, empty,
                        // empty and focus on index 2, opening is cancelled because index 1 is
                        // empty.
                        for (int row = 0; row < nFocusedIndex; row++)
                        {
                            JudgeItem item = this.dxgGrid.GetRow(row) as JudgeItem;
                            if (item != null && !item.IsValid)
                            {
                                e.Cancel = true;
                                e.Handled = true;
                                return;
                            }
                        }
                    }

                    // The popup works on values taken from a clone through EditData, so the grid
                    // row stays unchanged unless OK writes the values back.
                    var itemClone = focusedItem.Clone() as JudgeItem;
                    EditData editData = new EditData();
                    editData.ArrayOfInputObject = Manager.Input.GetInputSettings().InputObjects;
                    if (itemClone.IsValid)
                    {
                        editData.SortObjectID = itemClone.SortObjectID;
                        editData.StartPos = itemClone.StartPos;
                        editData.EndPos = itemClone.EndPos;
                        editData.ItemType = itemClone.ItemType;
                        editData.IsRange = itemClone.IsRange;
                    }
                    else
                    {
                        if (editData.ArrayOfInputObject.Count > 0)
                        {
                            // For a new item, the end position defaults to the InputLength of the
                            // first input object; with no input objects, EndPos keeps the value
                            // EditData starts with.
                            editData.EndPos = editData.ArrayOfInputObject[0].InputLength;
                        }
                    }
                    pActivePopupEdit.PopupContentData = editData;
                }
            }
        }

        private void PART_Editor_OnOK(object sender, EventArgs e)
        {
            CustomPopupBase pActivePopupEdit = null;
            if (this.dxgGrid.View.ActiveEditor is CustomPopupBase)
            {
                pActivePopupEdit = (CustomPopupBase)this.dxgGrid.View.ActiveEditor;
            }
            else
            {
                return;
            }
            // A non-empty PopupContentError shows the popup again instead of applying the values.
            if (!String.IsNullOrEmpty(pActivePopupEdit.PopupContentError))
            {
                pActivePopupEdit.ShowPopup();
                return;
            }

            EditData editData = pActivePopupEdit.PopupContentData as EditData;
            if (editData != null)
            {
                string editError, baseItemName;
                // If validation fails, a warning is shown and the popup reopens, leaving the item
                // unchanged.
                if (!editData.Validate(out editError, out baseItemName, 0))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(editError);
                    pActivePopupEdit.ShowPopup();
                    return;
                }
                JudgeItem focusedItem = null;
                int nFocusedIndex;
                object obj;
                if (this.dxgTable.GetFocusedItem(out nFocusedIndex, out obj))
                {
                    focusedItem = obj as JudgeItem;

                    int nIndex = MyData.IndexOf(focusedItem);

                    // The backup comes before the fields are written, so the dialog keeps this
                    // index's values from before the edit; Commit then records the change as one
                    // EditJudgeItem operation.
                    ParentWindow.BackupJudgeItem(SetJudge.EnumObjectEditType.Edit, nIndex, focusedItem);

                    focusedItem.SortObjectID = editData.SortObjectID;
                    focusedItem.StartPos = editData.StartPos;
                    focusedItem.EndPos = editData.EndPos;
                    focusedItem.ItemType = editData.ItemType;
                    focusedItem.IsRange = editData.IsRange;

                    // 編集の操作
                    ParentWindow.Commit(Dialog.SetJudge.EnumOperationType.EditJudgeItem);
                }

                UpdateDisplay();
            }

            // Reached after a successful apply, or when the popup content is not an EditData;
            // error and validation failures return earlier and leave the popup open.
            pActivePopupEdit.ClosePopup();
        }

        /// <summary>
        /// Supplies the shown values of the unbound columns, chosen by column Name; requests with
        /// IsGetData false are ignored, so edits to these columns are not stored.
        /// </summary>
        private void dxgGrid_CustomUnboundColumnData(object sender, GridColumnDataEventArgs e)
        {
            // 判定[番号、長さ、開始位置、終了位置、タイプ、範囲フラグ]
            JudgeItem Row = dxgGrid.GetRowByListIndex(e.ListSourceRowIndex) as JudgeItem;

            if (e.IsGetData)
            {
                switch (e.Column.Name)
                {
                    case "grdColJudgeNo":
                        // The number comes from the list's JudgeNoOf, so it follows the list order
                        // and changes after a move.
                        e.Value = MyData.JudgeNoOf(Row);
                        break;
                    case "grdColLength":
                        if (Row.IsValid)
                        {
                            e.Value = Row.Length;
                        }
                        else
                        {
                            // Rows that are not valid show blank cells rather than zero values.
                            e.Value = null;
                        }
                        break;
                    case "grdColStartPos":
                        if (Row.IsValid)
                        {
                            e.Value = Row.StartPos;
                        }
                        else
                        {
                            e.Value = null;
                        }
                        break;
                    case "grdColEndPos":
                        if (Row.IsValid)
                        {
                            e.Value = Row.EndPos;
                        }
                        else
                        {
                            e.Value = null;
                        }
                        break;
                    case "grdColItemTypeString":
                        // The range check keeps an ItemType outside the string list from being
                        // used as an index; for example, with four strings, (int)ItemType 4 gives
                        // a blank cell.
                        if (Row.IsValid && Row != null && 0 <= (int)Row.ItemType && (int)Row.ItemType < this.TypeItems.Count)
                        {
                            e.Value = this.TypeItems[(int)Row.ItemType];
                        }
                        else
                        {
                            e.Value = null;
                        }
                        break;
                    case "grdColIsRange":
                        if (Row.IsValid)
                        {
                            e.Value = Row.IsRange;
                        }
                        else
                        {
                            e.Value = null;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Clipboard keys and Delete are sent to SetJudge's commands only while no cell editor is
        /// open, so inside an editor they keep their normal text-editing role; e.Handled stops the
        /// grid from acting on them as well.
        /// </summary>
        private void dxgTable_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.C && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                if (this.dxgTable.ActiveEditor != null)
                {
                    return;
                }
                Dialog.SetJudge.CopyCommand.Execute(null, this);
                e.Handled = true;
            }
            else if (e.Key == Key.V && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                if (this.dxgTable.ActiveEditor != null)
                {
                    return;
                }
                Dialog.SetJudge.PasteCommand.Execute(null, this);
                e.Handled = true;
            }
            else if (e.Key == Key.X && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                if (this.dxgTable.ActiveEditor != null)
                {
                    return;
                }
                Dialog.SetJudge.CutCommand.Execute(null, this);
                e.Handled = true;
            }
            else if (e.Key == Key.Delete)
            {
                if (this.dxgTable.ActiveEditor != null)
                {
                    return;
                }
                Dialog.SetJudge.DeleteCommand.Execute(null, this);
                e.Handled = true;
            }
        }
    }
}
