/*
 * Handles the grid events and edit commands of the check-table settings dialog, which edits the
 * rows in MyData.DataRows. The list keeps a trailing null entry that the grid shows as the blank
 * row for typing new records. ShowingEditor clones the row being edited into m_oEditObject, and
 * CellValueChanged passes that snapshot to BackupDataRowItem and Commit so the change can be
 * undone. CellValueChanging turns typing into the blank row into a real row while respecting
 * Manager.CheckTable.MaxRecordCount. Sorting and the Undo, Redo, Insert, Cut and Copy commands
 * each close any open editor first; the edits among them also back up state and then commit it.
 */
using DevExpress.Data;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.MLDesign;
using TextEditBase = TELRIVIA.MLV5.Controls.TextEditBase;

namespace TELRIVIA.MLV5.MLDesign.CheckTable.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// CheckTable設定ダイアログ
    /// </summary>
    public partial class SetCheckTable : ThemedWindowBase, IDialogUndoRedo
    {
        #region GridControlイベント
        private void grdView_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            #region 事前条件
            // Only the cell that has focus sets the snapshot, so an editor opened for any other
            // cell leaves m_oEditObject unchanged.
            if (!e.Column.Equals(grdView.FocusedColumn) || !(e.RowHandle == grdView.FocusedRowHandle))
            {
                return;
            }
            #endregion

            // The snapshot is a clone, so later edits to the live row cannot change it.
            // CellValueChanged hands it to the backup as the row's state before the edit.
            if (e.Row != null)
            {//データ行

                //編集対象の取得
                m_oEditObject = (e.Row as Common.CheckTable.Data.ArrayOfCheckTableDataItem).Clone() as Common.CheckTable.Data.ArrayOfCheckTableDataItem;
                return;
            }
            else
            {//空白行
                // A null snapshot marks the blank row, and CellValueChanged treats that as adding
                // a row rather than editing one.
                m_oEditObject = null;
            }
        }

        private void grdView_ShownEditor(object sender, EditorEventArgs e)
        {
            #region 事前条件
            if (e.Column == null || e.Editor == null)
            {
                return;
            }
            #endregion

            #region 条件列
            // Columns are matched by Name, so all five condition columns share one list of
            // choices.
            if (e.Column.Name == col1Condition.Name
                || e.Column.Name == col2Condition.Name
                || e.Column.Name == col3Condition.Name
                || e.Column.Name == col4Condition.Name
                || e.Column.Name == col5Condition.Name)
            {
                if (e.Editor is ComboBoxEdit)
                {
                    (e.Editor as ComboBoxEdit).ItemsSource = ConditionItems;
                }
                return;
            }
            #endregion
        }

        // COPY
        // PASTE
        private void grdView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+C, V and X, and Delete, act on whole rows only when no cell editor is open.
            // While an editor is open the handler returns without setting Handled, so the editor's
            // own text shortcuts still work.
            if (e.Key == Key.C && (Keyboard.Modifiers & (ModifierKeys.Control)) == (ModifierKeys.Control))
            {
                if (grdView.ActiveEditor != null)
                {
                    return;
                }
                CopyCommand.Execute(grdCtrl, grdCtrl);
                e.Handled = true;
            }
            else if (e.Key == Key.V && (Keyboard.Modifiers & (ModifierKeys.Control)) == (ModifierKeys.Control))
            {
                if (grdView.ActiveEditor != null)
                {
                    return;
                }
                PasteCommand.Execute(grdCtrl, grdCtrl);
                e.Handled = true;
            }
            else if (e.Key == Key.X && (Keyboard.Modifiers & (ModifierKeys.Control)) == (ModifierKeys.Control))
            {
                if (grdView.ActiveEditor != null)
                {
                    return;
                }
                CutCommand.Execute(grdCtrl, grdCtrl);
                e.Handled = true;
            }
            else if (e.Key == Key.Delete)
            {
                if (grdView.ActiveEditor != null)
                {
                    return;
                }
                DeleteCommand.Execute(grdCtrl, grdCtrl);
                e.Handled = true;
            }
                #region Returnキーが押された場合
            else if (e.Key == Key.Return)
            {
                // Handled is not set in this branch, so the grid still processes Enter itself.
                // With 5 visible rows and focus on handle 3, 3 + 1 = 4 is not 5, so row 4 is
                // selected. With focus on handle 4 the sum equals 5 and nothing changes.
                MlTableView view = sender as MlTableView;
                //選択中のセルが行のラストのセルでかつラストの行でない場合
                if (view != null && view.VisibleColumns.Last() == view.Grid.CurrentColumn && view.Grid.VisibleRowCount != (view.FocusedRowHandle + 1))
                {
                    grdView.ClearSelection();
                    grdView.SelectRow(view.FocusedRowHandle + 1);
                }
            }
            #endregion
        }

        private void grdView_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            // Changes made before the window has loaded are ignored, so filling the grid at load
            // time does not add rows.
            if (IsLoaded)
            {
                #region 行数が最大行数を超えないか
                // A null Row with a null old value and a non-null new value means the user has
                // started typing in the blank row.
                if (e.OldValue == null && e.Value != null && e.Row == null)
                {
                    //IMEのコントロールのための変数
                    bool bExistsString = false;
                    string sNewString = string.Empty;
                    // The first branch applies below the limit. A new item is inserted just before
                    // the last list entry, which is the null blank row, so a blank row stays at
                    // the end. For example, 3 items plus the blank row become 4 items plus the
                    // blank row.
                    if (grdCtrl.VisibleRowCount < Manager.CheckTable.MaxRecordCount)
                    {
                        //IMEのコントロール
                        if(this.grdView.ActiveEditor != null && this.grdView.ActiveEditor is TextEditBase)
                        {
                            TextEditBase textEdit = this.grdView.ActiveEditor as TextEditBase;
                            if(textEdit != null && textEdit.IgnoreIMEValidate == true)
                            {
                                //行が追加される場合にはIME文字をContolにセットする必要がある
                                bExistsString = true;
                                sNewString = textEdit.EditValue == null ? string.Empty : textEdit.EditValue.ToString();
                            }
                        }

                        MyData.DataRows.Insert(MyData.DataRows.Count - 1, Common.CheckTable.Data.ArrayOfCheckTableDataItem.Create());

                        grdView.ClearSelection();
                        // The inserted row is the second-to-last visible row, one above the blank
                        // row.
                        grdView.SelectRow(grdCtrl.VisibleRowCount - 2);

                        if (bExistsString && !string.IsNullOrEmpty(sNewString))
                        {
                            grdView.ShowEditor();
                            if (grdView.ActiveEditor != null)
                            {
                                grdView.ActiveEditor.EditValue = sNewString;
                            }
                        }

                        // The editor is posted and the grid refreshed, and the editor is reopened
                        // on the new row so typing continues there.
                        grdView.PostEditor();
                        grdCtrl.RefreshData();
                        grdView.ShowEditor();

                        return;
                    }
                    else if (MyData.DataRows.Contains(null))
                    {
                        //IMEのコントロール
                        if (this.grdView.ActiveEditor != null && this.grdView.ActiveEditor is TextEditBase)
                        {
                            TextEditBase textEdit = this.grdView.ActiveEditor as TextEditBase;
                            if(textEdit != null && textEdit.IgnoreIMEValidate == true)
                            {
                                //行が追加される場合にはIME文字をContolにセットする必要がある
                                bExistsString = true;
                                sNewString = textEdit.EditValue == null ? string.Empty : textEdit.EditValue.ToString();
                            }
                        }

                        MyData.DataRows.Remove(null);
                        MyData.DataRows.Add(Common.CheckTable.Data.ArrayOfCheckTableDataItem.Create());

                        grdView.ClearSelection();
                        grdView.SelectRow(grdCtrl.VisibleRowCount - 1);
                        
                        if (bExistsString && !string.IsNullOrEmpty(sNewString))
                        {
                            grdView.ShowEditor();
                            if (grdView.ActiveEditor != null)
                            {
                                grdView.ActiveEditor.EditValue = sNewString;
                            }
                        }

                        grdView.PostEditor();
                        grdCtrl.RefreshData();
                        grdView.ShowEditor();

                        return;
                    }
                }
                #endregion

                #region 行が編集されたか
                // Row is non-null, so this is a change to an existing data row.
                if (e.Row != null && e.OldValue != e.Value)
                {
                    //同じデータの場合は更新しない
                    if (e.OldValue != null && e.OldValue.Equals(e.Value))
                    {
                        return;
                    }
                    else if (e.Value != null && e.Value.Equals(e.OldValue))
                    {
                        return;
                    }

                    //Gridの比較演算子は速度低下につながるので比較演算子のColumnに対するイベントは直接ハンドリングする
                    if (e.Column == col1Condition
                        || e.Column == col2Condition
                        || e.Column == col3Condition
                        || e.Column == col4Condition
                        || e.Column == col5Condition)
                    {
                        // For condition columns the value is posted and the grid refreshed, but
                        // the editor is not reopened.
                        grdView.PostEditor();
                        grdCtrl.RefreshData();

                        return;
                    }

                    //Gridの値変更を直接ハンドリングすると値変更が無くても値変更→使用長設定がおこなわれ、
                    //小計が再度設定されてしまうので直接ハンドリングしない
                    if (e.Column == col1Value
                        || e.Column == col2Value
                        || e.Column == col3Value
                        || e.Column == col4Value
                        || e.Column == col5Value
                        || e.Column == col1Range
                        || e.Column == col2Range
                        || e.Column == col3Range
                        || e.Column == col4Range
                        || e.Column == col5Range)
                    {
                        // For value and range columns the editor is reopened after the refresh, so
                        // the cell stays in edit mode.
                        grdView.PostEditor();
                        grdCtrl.RefreshData();
                        grdView.ShowEditor();
                    }
                }
                #endregion
            }
        }

        private void grdView_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            #region 事前条件
            // Undo records are made only after the initial load flag is set, so filling the grid
            // does not create history entries.
            if (!m_bInitialLoad)
            {
                return;
            }
            #endregion

            #region 行が追加されたときに
            // A null snapshot means the change came from the blank row. It is backed up as an Add
            // at the row's list index, and the item passed is null because no earlier version of
            // the row exists.
            if (m_oEditObject == null && e.Value != null && e.Value != e.OldValue)
            {
                //バッファに変更前を格納する。
                BackupDataRowItem(EnumObjectEditType.Add, grdCtrl.GetListIndexByRowHandle(e.RowHandle), m_oEditObject);

                Commit(EnumBufferType.DataRowItem);

                #region 編集オブジェクト保持
                // After an add, the snapshot is taken again from the focused row, so a further
                // edit in the same cell is backed up against the new row.
                if (e.Column.Equals(grdView.FocusedColumn) && e.RowHandle == grdView.FocusedRowHandle)
                {
                    if (e.Row != null)
                    {//データ行

                        //編集対象の取得
                        m_oEditObject = (e.Row as Common.CheckTable.Data.ArrayOfCheckTableDataItem).Clone() as Common.CheckTable.Data.ArrayOfCheckTableDataItem;
                        return;
                    }
                    else
                    {//空白行
                        m_oEditObject = null;
                    }
                }

                #endregion

                return;
            }
            #endregion

            #region 行が編集されたときに
            // Changes that are equal by value are skipped in the same way as in CellValueChanging,
            // so an edit that alters nothing never reaches the undo buffer.
            if (e.OldValue != e.Value)
            {
                //同じデータの場合は更新しない
                if (e.OldValue != null && e.OldValue.Equals(e.Value))
                {
                    return;
                }
                else if (e.Value != null && e.Value.Equals(e.OldValue))
                {
                    return;
                }

                //バッファに変更前を格納する
                BackupDataRowItem(EnumObjectEditType.Edit, grdCtrl.GetListIndexByRowHandle(e.RowHandle), m_oEditObject);

                Commit(EnumBufferType.DataRowItem);

                return;
            }
            #endregion
        }
        #endregion

        #region メソッド
        /// <summary>
        /// GridViewのソートでソート情報を求める
        /// </summary>
        /// <param name="eOldSortOrder"></param>
        /// <param name="oOldSortedColumn"></param>
        /// <param name="eNewSortOrder"></param>
        /// <param name="oNewSortedColumn"></param>
        private void grdViewRequestSort(EnumSortOrder eOldSortOrder, MlGridColumn oOldSortedColumn, EnumSortOrder eNewSortOrder, MlGridColumn oNewSortedColumn)
        {
            // The sort runs with the null blank row removed from the list, and the finally block
            // adds it back on every exit path, including the None return and a failed sort.
            string sMessage = string.Empty;
            bool bEnableSort = true;

            try
            {
                //nullの削除
                DeleteNullRowFromCheckTableData();

                Common.CheckTable.EnumCheckTableDataColumn eOldSortKey = default(Common.CheckTable.EnumCheckTableDataColumn);
                Common.CheckTable.EnumCheckTableDataColumn eNewSortKey = default(Common.CheckTable.EnumCheckTableDataColumn);
                // The column is turned into a data-column key only when a sort order is set.
                // Otherwise the key keeps its default value.
                if (eOldSortOrder != EnumSortOrder.None && oOldSortedColumn != null)
                {
                    eOldSortKey = GetSortKey(oOldSortedColumn);
                }
                if (eNewSortOrder != EnumSortOrder.None && oNewSortedColumn != null)
                {
                    eNewSortKey = GetSortKey(oNewSortedColumn);
                }

                // With no new sort order the method returns before making a backup, so no history
                // entry is added. The flag passed to SortExecute is true for ascending and false
                // for descending.
                switch (eNewSortOrder)
                {
                    case EnumSortOrder.None:
                        return;

                    case EnumSortOrder.Ascending:
                        bEnableSort = true;
                        break;

                    case EnumSortOrder.Descending:
                        bEnableSort = false;
                        break;
                }


                //Undo / Redoに向けてバックアップ
                BackupSortInfo(eOldSortOrder, eOldSortKey, eNewSortOrder, eNewSortKey);
                //バックアップ後にDataRow（nullの行）が発生するのでここで一度削除する
                DeleteNullRowFromCheckTableData();

                // A failed sort shows the message from SortExecute and skips Commit, so the sort
                // backup is not committed.
                if (!SortExecute(bEnableSort, eNewSortKey, out sMessage))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(sMessage);
                    return;
                }

                Commit(EnumBufferType.Sort);
            } finally
            {
                AddNullRowToCheckTableData();
            }
        }
        #endregion

        #region コマンド
        // ------------------------------
        // Undo
        // ------------------------------
        #region Undo
        private void UndoCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Each edit command first closes the context menu and any open cell editor. This ends
            // an edit in progress before the history or the row list changes.
            CloseContextMenu();

            if (grdView.ActiveEditor != null)
            {
                grdView.CloseEditor();
            }

            // 一度Focusをはずしてから
            this.Focus();
            // The undo manager applies the stored change. Redo follows the same steps with DoRedo.
            m_oDialogUndoRedoManager.UndoRedo.DoUndo();
        }

        private void UndoCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // 初期化
            e.CanExecute = false;

            // Undo is available only when data is loaded and the manager has a step to undo.
            if (MyData == null)
            {
                return;
            }
            if (m_oDialogUndoRedoManager.UndoRedo.CanUndo)
            {
                e.CanExecute = true;
                return;
            }
        }
        #endregion

        // ------------------------------
        // Redo
        // ------------------------------
        #region Redo
        private void RedoCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();

            if (grdView.ActiveEditor != null)
            {
                grdView.CloseEditor();
            }

            // 一度Focusをはずしてから
            this.Focus();
            m_oDialogUndoRedoManager.UndoRedo.DoRedo();
        }

        private void RedoCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // 初期化
            e.CanExecute = false;

            if (MyData == null)
            {
                return;
            }
            // Redo is enabled under the same conditions as Undo, but uses the manager's CanRedo.
            if (m_oDialogUndoRedoManager.UndoRedo.CanRedo)
            {
                e.CanExecute = true;
                return;
            }
        }
        #endregion

        // ------------------------------
        // Insert
        // ------------------------------
        #region Insert
        private void InsertCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();

            if (grdView.ActiveEditor != null)
            {
                grdView.CloseEditor();
            }

            // 一度Focusをはずしてから
            this.Focus();

            // バックアップ
            int iListIndex = grdCtrl.GetListIndexByRowHandle(grdView.FocusedRowHandle);
            // The focused row's list index and the item at that index are backed up as an Add
            // before the insert.
            BackupDataRowItem(EnumObjectEditType.Add, iListIndex, MyData.DataRows[iListIndex]);

            // 追加
            if (grdCtrl.VisibleRowCount < Manager.CheckTable.MaxRecordCount)
            {
                // 最終行より前にInsert
                grdView.InsertRow(MlTableView.EnumNewRowType.TextInput, MlTableView.EnumInsertRowTrigger.Insert, Common.CheckTable.Data.ArrayOfCheckTableDataItem.Create());
            }
            else if (MyData.DataRows.Contains(null))
            {
                MyData.DataRows.Remove(null);
                MyData.DataRows.Add(Common.CheckTable.Data.ArrayOfCheckTableDataItem.Create());
            }

            // コミット
            Commit(EnumBufferType.DataRowItem);
        }

        private void InsertCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // 初期化
            e.CanExecute = false;

            if (!IsLoaded)
            {
                return;
            }

            // Insert needs loaded data and a selection that matches the focused row.
            if (MyData == null || MyData.DataRows == null)
            {
                return;
            }

            #region 選択行あるか
            //選択行あるか
            if (grdView.IsEqualSelectedRowFocusedRow() == false)
            {
                return;
            }

            //行のNewRowを考慮
            if (MyData.DataRows.Contains(null) == false)
            {
                if (MyData.DataRows.Count < Manager.CheckTable.MaxRecordCount)
                {
                    e.CanExecute = true;
                    return;
                }
            }
            else
            {
                if (MyData.DataRows.Count <= Manager.CheckTable.MaxRecordCount)
                {
                    e.CanExecute = true;
                    return;
                }
            }
            #endregion
        }
        #endregion

        // ------------------------------
        // Cut
        // ------------------------------
        #region Cut
        private void CutCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                CloseContextMenu();

                if (grdView.ActiveEditor != null)
                {
                    grdView.CloseEditor();
                }

                // 一度Focusをはずしてから
                this.Focus();

                // 選択行をDeleteから取得（grdViewを直接扱うとIndexのずれが発生してしまう）
                //RowHandleの値は取れるがGridから直接COPYすると依存性の問題から古いデータと更新データが一緒に入っていて行が重複してしまうIndexがずれてしまう。
                List<Common.CheckTable.Data.ArrayOfCheckTableDataItem> selectedRows = new List<Common.CheckTable.Data.ArrayOfCheckTableDataItem>();
                // Null entries in the selection, such as the blank row, are skipped, so only real
                // items are deleted and placed on the clipboard.
                foreach (var dataRow in grdView.SelectedRows)
                {
                    if (dataRow != null)
                    {
                        selectedRows.Add(dataRow as Common.CheckTable.Data.ArrayOfCheckTableDataItem);
                    }
                }

                // 削除を呼ぶことで削除した行を外部に引き渡せる(List.clearは使ってはダメ)
                DeleteRow(selectedRows);

                //DataObjectに変換しクリップボードに保存する
                DataObject oDataObject;
                // The rows are deleted first and then converted into a DataObject. Passing true to
                // Clipboard.SetDataObject keeps the data on the clipboard after the application
                // exits.
                SaveDataObject(selectedRows, out oDataObject);
                Clipboard.SetDataObject(oDataObject, true);
            }
            catch (Exception ex)
            {
                // Any failure is passed to HandleException and reported as a warning that uses the
                // cut message resource, and the exception does not propagate further.
                HandleException(ex, false);
                MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_ClipBoardCut", ex));
            }
        }

        /// <summary>
        /// Cutメニューを実行できるか
        /// </summary>
        private void CutCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // 初期化
            e.CanExecute = false;

            if (!IsLoaded)
            {
                return;
            }

            if (MyData == null || MyData.DataRows == null)
            {
                return;
            }

            #region データ行が選択されているか
            // Cut is enabled only when a data row is selected, as the grid view reports it.
            if (grdView.IsSelectedDataRow(false) == false)
            {
                return;
            }
            else
            {
                e.CanExecute = true;
                return;
            }
            #endregion
        }
        #endregion

        // ------------------------------
        // Copy
        // ------------------------------
        #region Copy
        private void CopyCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Copy builds the clipboard data in the same way as Cut, but leaves the rows in place
            // and does not move focus to the window.
            try
            {
                CloseContextMenu();

                if (grdView.ActiveEditor != null)
                {
                    grdView.CloseEditor();
                }

                // 選択行をDeleteから取得（grdViewを直接扱うとIndexのずれが発生してしまう）
                //RowHandleの値は取れるがGridから直接COPYすると依存性の問題から古いデータと更新データが一緒に入っていて行が重複してしまうIndexがずれてしまう。
                List<Common.CheckTable.Data.ArrayOfCheckTableDataItem> selectedRows = new List<Common.CheckTable.Data.ArrayOfCheckTableDataItem>();
                foreach (var dataRow in grdView.SelectedRows)
                {
                    if (dataRow != null)
                    {
                        selectedRows.Add(dataRow as Common.CheckTable.Data.ArrayOfCheckTableDataItem);
                    }
                }

                //DataObjectに変換しクリップボードに保存する
                DataObject oDataObject;
                SaveDataObject(selectedRows, out oDataObject);
                Clipboard.SetDataObject(oDataObject, true);
            }
            catch (Exception ex)
            {
                // A failure is handled as in Cut, but the warning uses the copy message resource.
                HandleException(ex, false);
                MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_ClipBoardCopy", ex));
            }
        }

        /// <summary>
        /// Copyメニューを実行できるか
        /// </summary>
        private void CopyCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // 初期化
            e.CanExecute = false;

            if (!IsLoaded)
            {
                return;
            }

            if (MyData == null || MyData.DataRows == null)
            {
                return;
            }

            #region データ行が選択されているか
            // Copy is enabled under the same conditions as Cut.
            if (grdView.IsSelectedDataRow(false) == false)
            {
                return;
            }
            else
            {
                e.CanExecute = true;
                return;
            }
            #endregion
        }
        #endregion
        #endregion
    }
}
