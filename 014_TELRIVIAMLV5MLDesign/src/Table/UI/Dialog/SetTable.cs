/*
 * Edit, sort, undo/redo and clipboard handlers for the table dialog's grid. MyData.DataRows is
 * shown in the grid and can end with a null entry that serves as the empty row for typing a new
 * record. Growing rows, sorting, pasting and the can-execute checks all treat that null as a slot
 * and not a record, and they count it against MaxRecordCount. Each change is first recorded
 * through BackupDataRowItem or BackupSortInfo, or through an undo buffer, and then committed, so
 * that m_oDialogUndoRedoManager can step back through it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Printer.Data;
using TELRIVIA.MLV5.Common.UndoRedo;
using TELRIVIA.MLV5.Common.UndoRedo.Data;
using TELRIVIA.MLV5.Common.Table;
using TELRIVIA.MLV5.Common.Table.Data;

using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Table.UI.Dialog
{
    public partial class SetTable : ThemedWindowBase , IDialogUndoRedo
    {
        #region 各種イベント
        /// <summary>
        /// Runs while a cell value is still changing. It grows the table when the user starts
        /// typing into the empty row, and it pushes edits in certain columns to the data at once,
        /// so the grid redraws while the user types.
        /// </summary>
        private void grdViewCellValueChanging(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            if ( this.IsLoaded )
            {
                // Typing into the empty row: its data item is null and the old value is null, the
                // grid is bound to an ArrayOfTableItem, and the focused row is the last visible
                // one.
                if ( e.OldValue == null && e.Value != null && e.Row == null && this.grdCtrl.ItemsSource is ArrayOfTableItem && System.Convert.ToInt32(this.grdView.FocusedRowHandle) >= (this.grdCtrl.VisibleRowCount - 1) )
                {
                    bool bRelay = false;
                    string strRelay = string.Empty;

                    // Below the limit, a real record is inserted ahead of the empty row. At the
                    // limit, the empty row itself is turned into a record, and no new empty row
                    // follows it.
                    if (this.grdCtrl.VisibleRowCount < MLDesign.Manager.Table.MaxRecordCount)
                    {
                        // The text being typed is saved when the editor skips IME validation. It
                        // can be lost while the rows are rebuilt, so it is written back into the
                        // editor afterwards.
                        if (this.grdView.ActiveEditor != null && this.grdView.ActiveEditor is TextEditBase && (this.grdView.ActiveEditor as TextEditBase)?.IgnoreIMEValidate == true)
                        {
                            bRelay = true;
                            strRelay = (this.grdView.ActiveEditor as TextEditBase).EditValue != null ? (this.grdView.ActiveEditor as TextEditBase).EditValue.ToString() : string.Empty;
                        }
                        // Inserting at Count - 1 puts the new item just before the last entry,
                        // which is the empty row. The typed value then lands in a real TableItem.
                        this.MyData.DataRows.Insert(this.MyData.DataRows.Count - 1, new TableItem());
                        this.grdView.ClearSelection();
                        // After the insert the new record is the row just before the last one, so
                        // it is selected instead of the empty row.
                        this.grdView.SelectRow(this.grdCtrl.VisibleRowCount - 2);
                        if (bRelay && !string.IsNullOrEmpty(strRelay))
                        {
                            this.grdView.ShowEditor();
                            if (this.grdView.ActiveEditor != null)
                            {
                                this.grdView.ActiveEditor.EditValue = strRelay;
                            }
                        }
                        // The value is posted and the grid refreshed so the new row appears. The
                        // editor is then reopened so typing continues in the same cell.
                        this.grdView.PostEditor();
                        this.grdCtrl.RefreshData();
                        this.grdView.ShowEditor();
                        return;
                    }
                    else if (this.MyData.DataRows.Contains<TableItem>(null))
                    {
                        if (this.grdView.ActiveEditor != null && this.grdView.ActiveEditor is TextEditBase && (this.grdView.ActiveEditor as TextEditBase)?.IgnoreIMEValidate == true)
                        {
                            bRelay = true;
                            strRelay = (this.grdView.ActiveEditor as TextEditBase).EditValue != null ? (this.grdView.ActiveEditor as TextEditBase).EditValue.ToString() : string.Empty;
                        }
                        // At the limit, the null slot is removed and a new TableItem is added at
                        // the end. The row count stays the same, so the last visible row is now
                        // the record being typed.
                        this.MyData.DataRows.Remove((TableItem)null);
                        this.MyData.DataRows.Add(new TableItem());
                        this.grdView.ClearSelection();
                        this.grdView.SelectRow(this.grdCtrl.VisibleRowCount - 1);
                        if (bRelay && !string.IsNullOrEmpty(strRelay))
                        {
                            this.grdView.ShowEditor();
                            if (this.grdView.ActiveEditor != null)
                            {
                                this.grdView.ActiveEditor.EditValue = strRelay;
                            }
                        }
                        this.grdView.PostEditor();
                        this.grdCtrl.RefreshData();
                        this.grdView.ShowEditor();
                        return;
                    }
                }
                
                // e.OldValue != e.Value compares object references, so two boxed copies of an
                // equal value still pass. The two Equals checks below catch that case and ignore
                // changes that don't change the value.
                if ( e.Row != null && e.OldValue != e.Value)
                {
                    if ( e.OldValue != null && e.OldValue.Equals(e.Value) )
                    {
                        return;
                    }

                    if ( e.Value != null && e.Value.Equals(e.OldValue) )
                    {
                        return;
                    }

                    // A change to the condition column is posted and the grid refreshed, without
                    // reopening the editor.
                    if ( e.Column == this.colCondition )
                    {
                        this.grdView.PostEditor();
                        this.grdCtrl.RefreshData();
                        return;
                    }

                    // Conversion and value-column edits are posted and the grid refreshed. The
                    // editor is then shown again so the user keeps editing in place.
                    if ( e.Column == this.colConversionValue || e.Column == this.colConversionRange
                        || e.Column == this.colValueA || e.Column == this.colValueB || e.Column == this.colValueC || e.Column == this.colValueD || e.Column == this.colValueE
                        || e.Column == this.colValueF || e.Column == this.colValueG || e.Column == this.colValueH || e.Column == this.colValueI || e.Column == this.colValueJ)
                    {
                        this.grdView.PostEditor();
                        this.grdCtrl.RefreshData();
                        this.grdView.ShowEditor();
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Records each finished cell change for undo. It does nothing until m_bInitialLoad is set,
        /// so values set during loading don't become undo steps.
        /// </summary>
        private void grdView_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            if ( !this.m_bInitialLoad )
            {
                return;
            }

            // A null m_oEditObject means there is no earlier copy of the row. The change is then
            // recorded as an Add at the row's list index.
            if ( this.m_oEditObject == null && e.Value != null && e.Value != e.OldValue )
            {
                this.BackupDataRowItem(EnumObjectEditType.Add, this.grdCtrl.GetListIndexByRowHandle(e.RowHandle), this.m_oEditObject);
                this.Commit(EnumBufferType.DataRowItem);

                // When the change is in the focused cell, a clone of the row is kept. Later edits
                // to that row are then recorded as an Edit with this copy as the earlier state. A
                // row that isn't a TableItem clears the copy.
                if ( e.Column.Equals(this.grdView.FocusedColumn) && e.RowHandle == this.grdView.FocusedRowHandle )
                {
                    if ( e.Row != null && e.Row is TableItem )
                    {
                        this.m_oEditObject = (e.Row as TableItem).Clone() as TableItem;
                    }
                    else
                    {
                        this.m_oEditObject = null;
                    }
                }

                return;
            }

            // Same reference-versus-Equals filter as in the changing handler. Only a real value
            // change becomes an Edit undo step, carrying the stored m_oEditObject.
            if (e.OldValue != e.Value)
            {
                if (e.OldValue != null && e.OldValue.Equals(e.Value))
                {
                    return;
                }

                if (e.Value != null && e.Value.Equals(e.OldValue))
                {
                    return;
                }

                this.BackupDataRowItem(EnumObjectEditType.Edit, this.grdCtrl.GetListIndexByRowHandle(e.RowHandle), this.m_oEditObject);
                this.Commit(EnumBufferType.DataRowItem);
            }
        }

        /// <summary>
        /// Sorts the table data itself when the user asks the grid to sort. Both sort states are
        /// recorded for undo before the data is reordered.
        /// </summary>
        private void grdViewRequestSort(EnumSortOrder eOldSortOrder, MlGridColumn oOldSortedColumn, EnumSortOrder eNewSortOrder, MlGridColumn oNewSortedColumn)
        {
            string strRetMessage = string.Empty;
            bool bASC = true;
            
            try
            {
                // Keys start at 0 and are looked up only when the matching order is not None and a
                // column is given. A sort with no earlier column therefore records key 0 as the
                // old key.
                EnumTableDataColumn oOldKey = 0;
                EnumTableDataColumn oNewKey = 0;

                if ( eOldSortOrder != EnumSortOrder.None && oOldSortedColumn != null )
                {
                    oOldKey = this.GetSortKey(oOldSortedColumn);
                }
                if ( eNewSortOrder != EnumSortOrder.None && oNewSortedColumn != null )
                {
                    oNewKey = this.GetSortKey(oNewSortedColumn);
                }

                // A request to remove sorting returns at once, so no undo step is made. Any order
                // not listed leaves bASC true, which means ascending.
                switch ( eNewSortOrder )
                {
                    case EnumSortOrder.None:
                        return;

                    case EnumSortOrder.Ascending:
                        bASC = true;
                        break;

                    case EnumSortOrder.Descending:
                        bASC= false;
                        break;

                    default:
                        break;
                }

                // The old and new sort order and key are recorded before sorting, so undo can
                // bring back the earlier order.
                this.BackupSortInfo(eOldSortOrder, oOldKey, eNewSortOrder, oNewKey);
                // The empty row is taken out before sorting so the null entry takes no part in the
                // sort.
                this.DeleteNullRowFromTableData();

                // If SortExecute fails, its message is shown as a warning and nothing is
                // committed. Only a sort that succeeds becomes an undo step.
                if ( !this.SortExecute(bASC, oNewKey, out strRetMessage) )
                {
                    MessageBoxBase.ShowWarnningLevelMessage(strRetMessage, MessageBoxButton.OK);
                    return;
                }
                this.Commit(EnumBufferType.Sort);
            }
            finally
            {
                // Runs on every exit from the try block, including the early return for None and a
                // failed sort, so the empty row is added back after each request.
                this.AddNullRowToTableData();
            }
        }
        #endregion

        #region Undo用

        /// <summary>
        /// Undo first closes any open cell editor and moves focus to the window, so no edit stays
        /// open while the undo manager changes the rows. The context menu is closed afterwards.
        /// </summary>
        private void UndoCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if ( this.grdView.ActiveEditor != null )
            {
                this.grdView.CloseEditor();
            }
            Focus();
            this.m_oDialogUndoRedoManager.UndoRedo.DoUndo();
            this.CloseContextMenu();
        }

        /// <summary>
        /// Undo is enabled only when data is loaded and the undo manager has a step to undo. Redo
        /// below uses the same check with CanRedo.
        /// </summary>
        private void UndoCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if ( this.MyData != null && this.m_oDialogUndoRedoManager.UndoRedo.CanUndo )
            {
                e.CanExecute = true;            
            }
        }

        private void RedoCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if ( this.grdView.ActiveEditor != null )
            {
                this.grdView.CloseEditor();
            }
            Focus();
            this.m_oDialogUndoRedoManager.UndoRedo.DoRedo();
            this.CloseContextMenu();
        }

        private void RedoCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if ( this.MyData != null && this.m_oDialogUndoRedoManager.UndoRedo.CanRedo )
            {
                e.CanExecute = true;            
            }
        }
        #endregion

        #region Insert

        /// <summary>
        /// Inserts one row. The row at the focused position is recorded as an Add for undo first. A
        /// new TableItem is then inserted through the view when below the limit; at the limit, the
        /// empty row is turned into a record.
        /// </summary>
        private void InsertCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if ( this.grdView.ActiveEditor != null )
            {
                this.grdView.CloseEditor();
            }

            Focus();

            // The focused row handle is converted to an index in DataRows. InsertCommandCanExecute
            // requires the selected row to be the focused row, which this index depends on.
            int nFocusedRowIndex = this.grdCtrl.GetListIndexByRowHandle(this.grdView.FocusedRowHandle);
            
            this.BackupDataRowItem(EnumObjectEditType.Add, nFocusedRowIndex, this.MyData.DataRows[nFocusedRowIndex]);
            
            if ( this.grdCtrl.VisibleRowCount < MLDesign.Manager.Table.MaxRecordCount )
            {
                TableItem oAdd = new TableItem();
                this.grdView.InsertRow(Controls.MlTableView.EnumNewRowType.None, MlTableView.EnumInsertRowTrigger.Add, oAdd);
            }
            else if ( this.MyData.DataRows.Contains<TableItem>(null) )
            {
                // At the limit there is no room for a new row, so the null slot is replaced by a
                // new TableItem at the end. The record count reaches the limit and no empty row is
                // left.
                this.MyData.DataRows.Remove((TableItem)null);
                this.MyData.DataRows.Add(new TableItem());
            }

            // Commit runs in both branches, even when neither inserts, so the Add backup above is
            // always committed.
            this.Commit(EnumBufferType.DataRowItem);
            this.CloseContextMenu();
        }

        /// <summary>
        /// Insert is allowed only for ML and Compatible tables bound to an ArrayOfTableItem, when
        /// the selected row is the focused row and there is room.
        /// </summary>
        private void InsertCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if ( !this.IsLoaded )
            {
                return;
            }

            if ( this.MyData == null || this.MyData.DataRows == null )
            {
                return;
            }

            if ( !this.grdView.IsEqualSelectedRowFocusedRow() )
            {
                return;
            }

            switch ( this.MyData.Type )
            {
                case EnumTableType.ML:
                case EnumTableType.Compatible:

                    if ( !(this.grdCtrl.ItemsSource is ArrayOfTableItem) )
                    {
                        return;
                    }

                    // The empty row counts in DataRows.Count but is not a record, so the limit
                    // check depends on whether it is there. Example with MaxRecordCount 100: 99
                    // entries and no null is allowed; 100 entries including the null is 99
                    // records, also allowed.
                    if ( !this.MyData.DataRows.Contains<TableItem>(null) )
                    {
                        if ( this.MyData.DataRows.Count < MLDesign.Manager.Table.MaxRecordCount )
                        {
                            e.CanExecute = true;
                        }
                    }
                    else
                    {
                        if ( this.MyData.DataRows.Count <= MLDesign.Manager.Table.MaxRecordCount )
                        {
                            e.CanExecute = true;
                        }
                    }

                    break;

                default:
                    break;
            }
        }
        #endregion

        #region Cut

        /// <summary>
        /// Cut removes the selected records and then puts them on the clipboard. Any exception is
        /// logged through HandleException and shown as a cut warning.
        /// </summary>
        private void CutCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if ( this.grdView.ActiveEditor != null )
                {
                    this.grdView.CloseEditor();
                }

                Focus();

                List<TableItem> lstDelete = new List<TableItem>();

                // Null entries are skipped, so a selected empty row is neither deleted nor copied.
                foreach ( TableItem oTableItem in this.grdView.SelectedRows )
                {
                    if ( oTableItem != null )
                    {
                        lstDelete.Add(oTableItem);
                    }
                }

                // Rows are deleted before the clipboard is written, so the clipboard data is built
                // from the list of removed items.
                this.DeleteRow(lstDelete);
                DataObject oDataObject;
                this.SaveDataObject(lstDelete, out oDataObject);
                // The second argument asks that the data stay on the clipboard after the
                // application closes.
                Clipboard.SetDataObject(oDataObject, true);
                this.CloseContextMenu();
            }
            catch ( Exception ex )
            {
                this.HandleException(ex, false);
                MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_ClipBoardCut", ex), MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Cut, Copy and Delete are all enabled only for ML and Compatible tables when the view
        /// reports that a data row is selected.
        /// </summary>
        private void CutCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if ( !this.IsLoaded )
            {
                return;
            }

            if ( this.MyData == null || this.MyData.DataRows == null )
            {
                return;
            }

            switch ( this.MyData.Type )
            {
                case EnumTableType.ML:
                case EnumTableType.Compatible:

                    if ( !this.grdView.IsSelectedDataRow(false) )
                    {
                        return;
                    }
                    e.CanExecute = true;

                    break;

                default:
                    break;
            }
        }
        #endregion

        #region Copy
        /// <summary>
        /// Copy writes the selected records to the clipboard the same way as Cut, but leaves the
        /// table and focus as they are.
        /// </summary>
        private void CopyCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if ( this.grdView.ActiveEditor != null )
                {
                    this.grdView.CloseEditor();
                }

                List<TableItem> lstCopy = new List<TableItem>();

                foreach ( TableItem oTableItem in this.grdView.SelectedRows )
                {
                    if ( oTableItem != null )
                    {
                        lstCopy.Add(oTableItem);
                    }
                }
                
                DataObject oDataObject;
                this.SaveDataObject(lstCopy, out oDataObject);
                Clipboard.SetDataObject(oDataObject, true);
                this.CloseContextMenu();
            }
            catch ( Exception ex )
            {
                this.HandleException(ex, false);
                MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_ClipBoardCopy", ex), MessageBoxButton.OK);
            }
        }

        private void CopyCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if ( !this.IsLoaded )
            {
                return;
            }

            if ( this.MyData == null || this.MyData.DataRows == null )
            {
                return;
            }

            switch ( this.MyData.Type )
            {
                case EnumTableType.ML:
                case EnumTableType.Compatible:
                    
                    if ( !this.grdView.IsSelectedDataRow(false) )
                    {
                        return;
                    }
                    e.CanExecute = true;

                    break;

                default:
                    break;
            }
        }
        #endregion

        #region Paste
        /// <summary>
        /// Paste reads TableItems from the clipboard and inserts them after the focused record, or
        /// before the empty row. All inserts are recorded as Add entries in one undo buffer.
        /// Errors, including going over the limit, are shown as a paste warning.
        /// </summary>
        private void PasteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if ( this.grdView.ActiveEditor != null )
                {
                    this.grdView.CloseEditor();
                }

                Focus();
                
                IDataObject oIDataObject = Clipboard.GetDataObject();

                if ( oIDataObject == null )
                {
                    return;
                }

                ArrayOfTableItem arr;
                this.LoadDataObject(oIDataObject, out arr);
                
                // A clipboard with no readable rows, or with zero rows, leaves the table
                // unchanged.
                if ( arr == null || arr.Count < 1 )
                {
                    return;
                }

                // The empty row is not counted as a record. Example with MaxRecordCount 100: 95
                // entries with a null is 94 records. Pasting 6 gives 95 + 6 - 1 = 100, which is
                // allowed. Pasting 7 gives 101, which throws and shows the limit message through
                // the catch below.
                if ( this.MyData.DataRows.Contains<TableItem>(null) && this.MyData.DataRows.Count + arr.Count - 1 > MLDesign.Manager.Table.MaxRecordCount || 
                    !this.MyData.DataRows.Contains<TableItem>(null) && this.MyData.DataRows.Count + arr.Count > MLDesign.Manager.Table.MaxRecordCount )
                {
                    throw new System.IO.FileFormatException(this.GetString("MessageBoxText.W_OverMaxRecord", MLDesign.Manager.Table.MaxRecordCount));
                }

                // After pasting, focus moves to the last pasted item. When no record is focused
                // and the result stays below the limit, null is passed to SetGridFocus instead.
                TableItem oLast = arr[arr.Count - 1];

                if ( this.grdView.FocusedRow == null && this.MyData.DataRows.Count + arr.Count - 1 < MLDesign.Manager.Table.MaxRecordCount )
                {
                    oLast = null;
                }

                // A new list of undo entries and a new undo buffer are set up, so the whole paste
                // is undone as one step.
                this.m_oUndoDataRowItemInfos = new ArrayOfUndoDataRowItemInfo();
                BufferItem oBuffer;
                this.CreateUndoBuffre(out oBuffer);

                try
                {
                    // BeginDataUpdate and EndDataUpdate wrap the inserts, so the grid updates once
                    // after all of them.
                    this.grdCtrl.BeginDataUpdate();

                    // With a record focused, items go right after it. With no focused record,
                    // IndexOf(null) finds the empty row, so items go just before it. Example: [A,
                    // B, null] with A focused and [X, Y] pasted gives [A, X, Y, B, null].
                    int nIndex = this.MyData.DataRows.IndexOf(this.grdView.FocusedRow as TableItem);
                    if ( this.grdView.FocusedRow != null )
                    {
                        nIndex++;
                    }
                    foreach ( TableItem oInsert in arr )
                    {
                        // IndexOf gives -1 when the focused item is not found, or when nothing is
                        // focused and there is no null. Inserting then starts at the top of the
                        // list.
                        if ( nIndex < 0 )
                        {
                            nIndex = 0;
                        }

                        // Each item is inserted at the current index and its Add entry records
                        // that index. The index is then moved forward so pasted rows keep their
                        // clipboard order.
                        if ( this.MyData.DataRows.Count < MLDesign.Manager.Table.MaxRecordCount )
                        {
                            this.m_oUndoDataRowItemInfos.Add(UndoDataRowItemInfo.Create(EnumObjectEditType.Add, nIndex, oInsert));
                            this.MyData.DataRows.Insert(nIndex, oInsert);
                            nIndex++;
                        }
                        else
                        {
                            // At the limit, the only place left is the placeholder. It is replaced
                            // by the last row that fits, and pasting stops. Its Add entry refers
                            // to the placeholder's index and the pasted row.
                            if ( !this.MyData.DataRows.Contains<TableItem>(null) )
                            {
                                break;
                            }
                            int nLast = this.MyData.DataRows.IndexOf((TableItem)null);
                            this.m_oUndoDataRowItemInfos.Add(UndoDataRowItemInfo.Create(EnumObjectEditType.Add, nLast, oInsert));
                            this.MyData.DataRows[nLast] = oInsert;
                            break;
                        }
                    }
                }
                finally
                {
                    // The grid update is ended and the grid refreshed even when an insert throws,
                    // so the grid is not left in update mode.
                    this.grdCtrl.EndDataUpdate();
                    this.grdCtrl.RefreshData();
                }

                this.grdView.ClearSelection();
                // The selection is cleared and focus set before the buffer is filled and
                // registered, so the paste becomes one undo step.
                this.grdView.SetGridFocus(oLast);
                this.SetUndoBuffre(EnumBufferType.DataRowItem, oBuffer);
                RegisterUndoBufferItem(oBuffer);

                this.CloseContextMenu();
            }
            catch ( Exception ex )
            {
                this.HandleException(ex, false);
                MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_ClipBoardPaste", ex.Message), MessageBoxButton.OK);
            }
        }
        /// <summary>
        /// Paste is enabled only for ML and Compatible tables, when the selected row is the focused
        /// row, the clipboard holds data CanSaveDataObject accepts, and the table has room.
        /// </summary>
        private void PasteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if ( !this.IsLoaded )
            {
                return;
            }

            if ( this.MyData == null || this.MyData.DataRows == null )
            {
                return;
            }

            switch ( this.MyData.Type )
            {
                case EnumTableType.ML:
                case EnumTableType.Compatible:

                    if ( !this.grdView.IsEqualSelectedRowFocusedRow() )
                    {
                        return;
                    }

                    IDataObject oIDataObject = Clipboard.GetDataObject();

                    if ( oIDataObject == null )
                    {
                        return;
                    }

                    if ( !this.CanSaveDataObject(oIDataObject) )
                    {
                        return;
                    }

                    // The same limit rule as for Insert. With no empty row, a table already at the
                    // limit refuses a paste. With the empty row there, up to MaxRecordCount
                    // entries are accepted, since the null slot can still take one pasted record.
                    if ( !this.MyData.DataRows.Contains<TableItem>(null) )
                    {
                        if ( this.MyData.DataRows.Count >= MLDesign.Manager.Table.MaxRecordCount )
                        {
                            return;
                        }
                    }
                    else
                    {
                        if ( this.MyData.DataRows.Count > MLDesign.Manager.Table.MaxRecordCount )
                        {
                            return;
                        }
                    }

                    e.CanExecute = true;
                    break;

                default:
                    break;
            }
        }
        #endregion

        #region Delete
        /// <summary>
        /// Deletes the selected records through DeleteRow, skipping the empty row. It does not use
        /// the clipboard and has no exception handler, unlike Cut.
        /// </summary>
        private void DeleteCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if ( this.grdView.ActiveEditor != null )
            {
                this.grdView.CloseEditor();
            }

            Focus();

            List<TableItem> lstDelete = new List<TableItem>();

            foreach ( TableItem oTableItem in this.grdView.SelectedRows )
            {
                if ( oTableItem != null )
                {
                    lstDelete.Add(oTableItem);
                }
            }

            this.DeleteRow(lstDelete);
            this.CloseContextMenu();
        }

        private void DeleteCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if ( !this.IsLoaded )
            {
                return;
            }

            if ( this.MyData == null || this.MyData.DataRows == null )
            {
                return;
            }

            switch ( this.MyData.Type )
            {
                case EnumTableType.ML:
                case EnumTableType.Compatible:

                    if ( !this.grdView.IsSelectedDataRow(false) )
                    {
                        return;
                    }
                    e.CanExecute = true;

                    break;

                default:
                    break;
            }
        }
        #endregion
    }
}
