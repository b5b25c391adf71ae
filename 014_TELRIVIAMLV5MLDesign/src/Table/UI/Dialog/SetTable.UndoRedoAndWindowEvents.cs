/*
 * Gives the table settings dialog its undo and redo, and handles its window events. SetUndoBuffre
 * copies one category of pending undo records into a BufferItem under TypeName. Each ExecuteUndo*
 * method walks its records from last to first, stores the current value as a redo record and
 * writes the old value back. The matching ExecuteRedo* method walks the redo records the same way
 * and reapplies their values. m_bInitialLoad is set when the first Loaded event ends, and no undo
 * data is stored before that. The Closing handler asks for confirmation when edits exist and no
 * DialogResult has been set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Controls.Primitives;
using System.Xml.Linq;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Table;
using TELRIVIA.MLV5.Common.Table.Data;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.UndoRedo;
using TELRIVIA.MLV5.Common.UndoRedo.Data;
using TELRIVIA.MLV5.Controls;
using EnumMLFileFormat = TELRIVIA.MLV5.Common.App.EnumMLFileFormat;
using TELRIVIA.MLV5.Common.App;

namespace TELRIVIA.MLV5.MLDesign.Table.UI.Dialog
{
    /// <summary>
    /// 対象(テーブル)設定
    /// </summary>
    public partial class SetTable : IDialogUndoRedo
    {
        #region アンドゥ/リドゥ用

        /// <summary>
        /// アンドゥ用バッファへの格納
        /// </summary>
        /// <param name="eBufferType">バッファ種別</param>
        /// <param name="oUndo">アンドゥ情報格納先</param>
        private void SetUndoBuffre(EnumBufferType eBufferType, BufferItem oUndo)
        {
            // Nothing is stored until ThemedWindowBaseLoaded has finished once, so changes made
            // while the dialog fills itself in are never recorded.
            if (!m_bInitialLoad)
                return;

            // While m_bUndoRedoRun is true, or when no dialog undo/redo manager exists, oUndo is
            // left untouched, so values written back by an undo or redo are not recorded again.
            if (m_bUndoRedoRun || m_oDialogUndoRedoManager == null)
                return;

            // Each buffer type picks its own pending list and stores it under TypeName. A type
            // with no case leaves oUndo unchanged.
            switch (eBufferType)
            {
                case EnumBufferType.All:
                    oUndo.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoAllInfos));
                    break;

                case EnumBufferType.Name:
                    oUndo.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoTableNameInfos));
                    break;

                case EnumBufferType.Type:
                    oUndo.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoTableTypeInfos));
                    break;

                case EnumBufferType.InputType:
                    oUndo.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoInputTypeInfos));
                    break;

                case EnumBufferType.IsMaskCharDisable:
                    oUndo.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoIsMaskCharDisableInfos));
                    break;

                case EnumBufferType.IsEndCharWhiteSpaceTrimmable:
                    oUndo.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoIsEndCharWhiteSpaceTrimmableInfos));
                    break;

                case EnumBufferType.DataRows:
                    oUndo.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoDataRowsInfos));
                    break;

                case EnumBufferType.DataRowItem:
                    oUndo.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoDataRowItemInfos));
                    break;

                case EnumBufferType.ColumnVisibility:
                    oUndo.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoColumnVisibilityInfos));
                    break;

                case EnumBufferType.OdbcSettings:
                    oUndo.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoOdbcSettingsInfos));
                    break;

                case EnumBufferType.ExcelSettings:
                    oUndo.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoExcelSettingsInfos));
                    break;

                case EnumBufferType.FieldSettings:
                    oUndo.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoFieldSettingsInfos));
                    break;

                case EnumBufferType.Sort:
                    oUndo.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(m_oUndoSortInfos));
                    break;
            }
        }

        /// <summary>
        /// アンドゥ/リドゥ処理（全体）
        /// </summary>
        /// <param name="oUndoInfos">アンドゥ情報</param>
        /// <param name="oRedoItem">リドゥ情報格納先</param>
        private void ExecuteUndoAll(ArrayOfUndoAllInfo oUndoInfos, BufferItem oRedoItem)
        {
            // Records are read from the newest to the oldest. For each one, the data shown now
            // becomes a redo record and the stored data is restored. With records [A, B] and
            // current X: B replaces X (redo gets X), then A replaces B (redo gets B). The result
            // is A, and the redo list is [X, B].
            ArrayOfUndoAllInfo oRedoInfos = new ArrayOfUndoAllInfo();
            for (int i = (oUndoInfos.Count - 1); i >= 0; i--)
            {
                Common.Table.Data.Table oOldData = oUndoInfos[i].Data;
                Common.Table.Data.Table cloneOldData = oOldData;
                Common.Table.Data.Table cloneData = MyData;
                // The current table is captured before DataContext is replaced, so redo can bring
                // it back.
                oRedoInfos.Add(UndoAllInfo.Create(cloneData));
                // The stored table becomes the whole DataContext, which also fires
                // ThemedWindowBaseDataContextChanged.
                this.DataContext = cloneOldData;
            }
            // The redo list is built in reverse record order. The redo methods also walk from last
            // to first, so they undo this pass in mirror order.
            oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(oRedoInfos));
        }

        /// <summary>
        /// アンドゥ/リドゥ処理（テーブル名）
        /// </summary>
        /// <param name="oUndoInfos">アンドゥ情報</param>
        /// <param name="oRedoItem">リドゥ情報格納先</param>
        private void ExecuteUndoTableName(ArrayOfUndoTableNameInfo oUndoInfos, BufferItem oRedoItem)
        {
            ArrayOfUndoTableNameInfo oRedoInfos = new ArrayOfUndoTableNameInfo();
            for (int i = (oUndoInfos.Count - 1); i >= 0; i--)
            {
                string sOldTableName = oUndoInfos[i].TableName;
                string sCloneOldTableName = sOldTableName;
                // The current name is read before it is overwritten, and that value becomes the
                // redo record.
                string sTableName = MyData.Name;
                string sCloneTableName = sTableName;
                oRedoInfos.Add(UndoTableNameInfo.Create(sCloneTableName));
                MyData.Name = sCloneOldTableName;
            }
            oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(oRedoInfos));
        }

        /// <summary>
        /// アンドゥ/リドゥ処理（種類）
        /// </summary>
        /// <param name="oUndoInfos">アンドゥ情報</param>
        /// <param name="oRedoItem">リドゥ情報格納先</param>
        private void ExecuteUndoTableType(ArrayOfUndoTableTypeInfo oUndoInfos, BufferItem oRedoItem)
        {
            ArrayOfUndoTableTypeInfo oRedoInfos = new ArrayOfUndoTableTypeInfo();
            for (int i = (oUndoInfos.Count - 1); i >= 0; i--)
            {
                // The same reverse walk as the name case, applied to the table type.
                Common.Table.EnumTableType eOldTableType = oUndoInfos[i].TableType;
                Common.Table.EnumTableType eCloneOldTableType = eOldTableType;
                Common.Table.EnumTableType eTableType = MyData.Type;
                Common.Table.EnumTableType eCloneTableType = eTableType;
                oRedoInfos.Add(UndoTableTypeInfo.Create(eCloneTableType));
                MyData.Type = eCloneOldTableType;
            }
            oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(oRedoInfos));
        }

        /// <summary>
        /// アンドゥ/リドゥ処理（入力方法）
        /// </summary>
        /// <param name="oUndoInfos">アンドゥ情報</param>
        /// <param name="oRedoItem">リドゥ情報格納先</param>
        private void ExecuteUndoInputType(ArrayOfUndoInputTypeInfo oUndoInfos, BufferItem oRedoItem)
        {
            ArrayOfUndoInputTypeInfo oRedoInfos = new ArrayOfUndoInputTypeInfo();
            for (int i = (oUndoInfos.Count - 1); i >= 0; i--)
            {
                // The same reverse walk, applied to the input method.
                Common.Table.EnumInputType eOldInputType = oUndoInfos[i].InputType;
                Common.Table.EnumInputType eCloneOldInputType = eOldInputType;
                Common.Table.EnumInputType eInputType = MyData.InputType;
                Common.Table.EnumInputType eCloneInputType = eInputType;
                oRedoInfos.Add(UndoInputTypeInfo.Create(eCloneInputType));
                MyData.InputType = eCloneOldInputType;
            }
            oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(oRedoInfos));
        }

        /// <summary>
        /// アンドゥ/リドゥ処理（全角入力）
        /// </summary>
        /// <param name="oUndoInfos">アンドゥ情報</param>
        /// <param name="oRedoItem">リドゥ情報格納先</param>
        private void ExecuteUndoIsMaskCharDisable(ArrayOfUndoIsMaskCharDisableInfo oUndoInfos, BufferItem oRedoItem)
        {
            ArrayOfUndoIsMaskCharDisableInfo oRedoInfos = new ArrayOfUndoIsMaskCharDisableInfo();
            for (int i = (oUndoInfos.Count - 1); i >= 0; i--)
            {
                // bIsMaskCharDisable is the stored value to restore. bEdit is the value in effect
                // now, which goes to redo.
                bool bIsMaskCharDisable = oUndoInfos[i].IsMaskCharDisable;
                bool bCloneIsMaskCharDisable = bIsMaskCharDisable;
                bool bEdit = MyData.IsMaskCharDisable;
                bool bCloneEdit = bEdit;
                oRedoInfos.Add(UndoIsMaskCharDisableInfo.Create(bCloneEdit));
                MyData.IsMaskCharDisable = bCloneIsMaskCharDisable;
            }
            oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(oRedoInfos));
        }

        /// <summary>
        /// アンドゥ/リドゥ処理（入力方法以下固定長検索設定）
        /// </summary>
        /// <param name="oUndoInfos">アンドゥ情報</param>
        /// <param name="oRedoItem">リドゥ情報格納先</param>
        private void ExecuteUndoIsEndCharWhiteSpaceTrimmable(ArrayOfUndoIsEndCharWhiteSpaceTrimmableInfo oUndoInfos, BufferItem oRedoItem)
        {
            ArrayOfUndoIsEndCharWhiteSpaceTrimmableInfo oRedoInfos = new ArrayOfUndoIsEndCharWhiteSpaceTrimmableInfo();
            for (int i = (oUndoInfos.Count - 1); i >= 0; i--)
            {
                // The stored flag is restored, and the flag in effect now goes to redo.
                bool bIsEndCharWhiteSpaceTrimmable = oUndoInfos[i].IsEndCharWhiteSpaceTrimmable;
                bool bCloneIsEndCharWhiteSpaceTrimmable = bIsEndCharWhiteSpaceTrimmable;
                bool bEdit = MyData.IsEndCharWhiteSpaceTrimmable;
                bool bCloneEdit = bEdit;
                oRedoInfos.Add(UndoIsEndCharWhiteSpaceTrimmable.Create(bCloneEdit));
                MyData.IsEndCharWhiteSpaceTrimmable = bCloneIsEndCharWhiteSpaceTrimmable;
            }
            oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(oRedoInfos));
        }

        /// <summary>
        /// アンドゥ/リドゥ処理（テーブル項目）
        /// </summary>
        /// <param name="oUndoInfos">アンドゥ情報</param>
        /// <param name="oRedoItem">リドゥ情報格納先</param>
        private void ExecuteUndoDataRows(ArrayOfUndoDataRowsInfo oUndoInfos, BufferItem oRedoItem)
        {
            try
            {
                // BeginDataUpdate holds back grid updates while the row list is swapped. Every
                // path must reach EndDataUpdate.
                grdCtrl.BeginDataUpdate();

                ArrayOfUndoDataRowsInfo oRedoInfos = new ArrayOfUndoDataRowsInfo();
                // Each record holds a whole row list. The current list goes to redo and the stored
                // list replaces it.
                for (int i = (oUndoInfos.Count - 1); i >= 0; i--)
                {
                    ArrayOfTableItem oOldDataRows = oUndoInfos[i].DataRows;
                    ArrayOfTableItem oCloneOldDataRows = oOldDataRows;
                    ArrayOfTableItem oDataRows = MyData.DataRows;
                    ArrayOfTableItem oCloneDataRows = oDataRows;
                    oRedoInfos.Add(UndoDataRowsInfo.Create(oCloneDataRows));
                    MyData.DataRows = oCloneOldDataRows;
                }
                // Updates are ended before the redo buffer is stored and before ItemsSource is
                // reset, so the grid picks up the replaced list.
                grdCtrl.EndDataUpdate();
                oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(oRedoInfos));

                // MyData.DataRows now refers to a different list object, so the grid must be
                // pointed at it explicitly.
                grdCtrl.ItemsSource = MyData.DataRows;
                grdCtrl.RefreshData();
            }
            catch
            {
                // On failure the grid is still released from the update block and refreshed before
                // the exception is passed on.
                grdCtrl.EndDataUpdate();
                grdCtrl.RefreshData();
                throw;
            }
        }

        /// <summary>
        /// アンドゥ/リドゥ処理（テーブル項目レコード単位）
        /// </summary>
        /// <param name="oUndoInfos">アンドゥ情報</param>
        /// <param name="oRedoItem">リドゥ情報格納先</param>
        private void ExecuteUndoDataRowItem(ArrayOfUndoDataRowItemInfo oUndoInfos, BufferItem oRedoItem)
        {
            try
            {
                // Rows are changed one at a time here, so the grid is held in an update block
                // until the finally clause.
                grdCtrl.BeginDataUpdate();

                ArrayOfUndoDataRowItemInfo oRedoInfos = new ArrayOfUndoDataRowItemInfo();
                // The reverse walk keeps each stored index valid. If rows were added at 3 and then
                // at 4, row 4 is removed first and row 3 second.
                for (int i = (oUndoInfos.Count - 1); i >= 0; i--)
                {
                    UndoDataRowItemInfo oUndoInfo = oUndoInfos[i];
                    // Undoing an Add removes the row at the stored index. The removed row is kept
                    // in an Add redo record so redo can insert it again.
                    if (oUndoInfo.Type == EnumObjectEditType.Add)
                    {
                        int index = oUndoInfo.Index;
                        TableItem item = MyData.DataRows[index];
                        oRedoInfos.Add(UndoDataRowItemInfo.Create(
                            EnumObjectEditType.Add,
                            index, item
                        ));
                        // RemoveAt needs index to lie within the current row count.
                        MyData.DataRows.RemoveAt(index);
                    }
                    else if (oUndoInfo.Type == EnumObjectEditType.Edit)
                    {
                        // Undoing an Edit saves the row now at the index for redo, then puts the
                        // stored row back in its place.
                        int index = oUndoInfo.Index;
                        TableItem item = oUndoInfo.DataRowItem;
                        TableItem item_ = MyData.DataRows[index];
                        oRedoInfos.Add(UndoDataRowItemInfo.Create(
                            EnumObjectEditType.Edit,
                            index, item_
                        ));
                        MyData.DataRows[index] = item;
                    }
                    else if (oUndoInfo.Type == EnumObjectEditType.Remove)
                    {
                        // Undoing a Remove inserts the stored row again. The redo record keeps
                        // only the index, because redo removes by position and needs no row.
                        int index = oUndoInfo.Index;
                        TableItem item = oUndoInfo.DataRowItem;
                        TableItem item_ = null;
                        oRedoInfos.Add(UndoDataRowItemInfo.Create(
                            EnumObjectEditType.Remove,
                            index, item_
                        ));
                        MyData.DataRows.Insert(index, item);
                    }
                }
                // The redo records are in reverse order. With undo records [add at 3, add at 4],
                // redo gets [add at 4, add at 3], and the reverse redo walk inserts at 3 and then
                // at 4.
                oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(oRedoInfos));
            }
            finally
            {
                // Runs on both success and failure, so the grid never stays held in an update
                // block.
                grdCtrl.EndDataUpdate();
                grdCtrl.RefreshData();
            }
        }

        /// <summary>
        /// アンドゥ/リドゥ処理（表示列選択）
        /// </summary>
        /// <param name="oUndoInfos">アンドゥ情報</param>
        /// <param name="oRedoItem">リドゥ情報格納先</param>
        private void ExecuteUndoColumnVisibility(ArrayOfUndoColumnVisibilityInfo oUndoInfos, BufferItem oRedoItem)
        {
            // The same reverse walk, applied to the column selection.
            ArrayOfUndoColumnVisibilityInfo oRedoInfos = new ArrayOfUndoColumnVisibilityInfo();
            for (int i = (oUndoInfos.Count - 1); i >= 0; i--)
            {
                Common.Table.Data.ColumnSelection oOldColumnSelection = oUndoInfos[i].ColumnSelection;
                Common.Table.Data.ColumnSelection oCloneOldColumnSelection = oOldColumnSelection;
                Common.Table.Data.ColumnSelection oColumnSelection = MyData.ColumnSelection;
                Common.Table.Data.ColumnSelection oCloneColumnSelection = oColumnSelection;
                oRedoInfos.Add(UndoColumnVisibilityInfo.Create(oCloneColumnSelection));
                MyData.ColumnSelection = oCloneOldColumnSelection;
                // After each restored selection the grid columns are shown or hidden to match it.
                UpdateColumnVisibility();
            }
            oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(oRedoInfos));
        }

        /// <summary>
        /// アンドゥ/リドゥ処理（ODBC設定）
        /// </summary>
        /// <param name="oUndoInfos">アンドゥ情報</param>
        /// <param name="oRedoItem">リドゥ情報格納先</param>
        private void ExecuteUndoOdbcSettings(ArrayOfUndoOdbcSettingsInfo oUndoInfos, BufferItem oRedoItem)
        {
            // Each record's settings object replaces the current one, and the current object goes
            // to redo as it is.
            ArrayOfUndoOdbcSettingsInfo oRedoInfos = new ArrayOfUndoOdbcSettingsInfo();
            for (int i = (oUndoInfos.Count - 1); i >= 0; i--)
            {
                Common.Table.Data.OdbcSettings oOdbcSettings = oUndoInfos[i].OdbcSettings;
                Common.Table.Data.OdbcSettings oOldOdbcSettings = oOdbcSettings;
                Common.Table.Data.OdbcSettings oOdbcSettings_ = MyData.OdbcSettings;
                Common.Table.Data.OdbcSettings oOldOdbcSettings_ = oOdbcSettings_;
                oRedoInfos.Add(UndoOdbcSettingsInfo.Create(oOldOdbcSettings_));
                MyData.OdbcSettings = oOldOdbcSettings;
            }
            oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(oRedoInfos));
        }

        /// <summary>
        /// アンドゥ/リドゥ処理（Excel設定）
        /// </summary>
        /// <param name="oUndoInfos">アンドゥ情報</param>
        /// <param name="oRedoItem">リドゥ情報格納先</param>
        private void ExecuteUndoExcelSettings(ArrayOfUndoExcelSettingsInfo oUndoInfos, BufferItem oRedoItem)
        {
            // The same pattern for the Excel settings.
            ArrayOfUndoExcelSettingsInfo oRedoInfos = new ArrayOfUndoExcelSettingsInfo();
            for (int i = (oUndoInfos.Count - 1); i >= 0; i--)
            {
                Common.Table.Data.ExcelSettings oExcelSettings = oUndoInfos[i].ExcelSettings;
                Common.Table.Data.ExcelSettings oOldExcelSettings = oExcelSettings;
                Common.Table.Data.ExcelSettings oExcelSettings_ = MyData.ExcelSettings;
                Common.Table.Data.ExcelSettings oOldExcelSettings_ = oExcelSettings_;
                oRedoInfos.Add(UndoExcelSettingsInfo.Create(oOldExcelSettings_));
                MyData.ExcelSettings = oOldExcelSettings;
            }
            oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(oRedoInfos));
        }

        /// <summary>
        /// アンドゥ/リドゥ処理（フィールド設定）
        /// </summary>
        /// <param name="oUndoInfos">アンドゥ情報</param>
        /// <param name="oRedoItem">リドゥ情報格納先</param>
        private void ExecuteUndoFieldSettings(ArrayOfUndoFieldSettingsInfo oUndoInfos, BufferItem oRedoItem)
        {
            // The same pattern for the field settings.
            ArrayOfUndoFieldSettingsInfo oRedoInfos = new ArrayOfUndoFieldSettingsInfo();
            for (int i = (oUndoInfos.Count - 1); i >= 0; i--)
            {
                Common.Table.Data.FieldSettings oFieldSettings = oUndoInfos[i].FieldSettings;
                Common.Table.Data.FieldSettings oOldFieldSettings = oFieldSettings;
                Common.Table.Data.FieldSettings oFieldSettings_ = MyData.FieldSettings;
                Common.Table.Data.FieldSettings oOldFieldSettings_ = oFieldSettings_;
                oRedoInfos.Add(UndoFieldSettingsInfo.Create(oOldFieldSettings_));
                MyData.FieldSettings = oOldFieldSettings;
            }
            oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(oRedoInfos));
        }

        /// <summary>
        /// アンドゥ/リドゥ処理（数値ソート）
        /// </summary>
        /// <param name="oUndoInfos">アンドゥ情報</param>
        /// <param name="oRedoItem">リドゥ情報格納先</param>
        private void ExecuteUndoSort(ArrayOfUndoSortInfo oUndoInfos, BufferItem oRedoItem)
        {
            // For each record, a redo record is created with the same orders and keys and no
            // unsorted snapshot. Then the old order is reapplied.
            ArrayOfUndoSortInfo oRedoInfos = new ArrayOfUndoSortInfo();
            for (int i = (oUndoInfos.Count - 1); i >= 0; i--)
            {
                UndoSortInfo oUndoInfo = oUndoInfos[i];
                // The redo record carries null for the unsorted table. ExecuteRedoSort builds its
                // own snapshot when it needs one.
                oRedoInfos.Add(UndoSortInfo.Create(
                    oUndoInfo.NewSortOrder, oUndoInfo.NewSortKey,
                    oUndoInfo.OldSortOrder, oUndoInfo.OldSortKey,
                    null));

                string sUncheckKey;

                // The None order is the unsorted data order, so it cannot be rebuilt by
                // sorting. It is restored from the snapshot taken before the sort. With no
                // snapshot, the rows stay as they are.
                if (oUndoInfo.OldSortOrder != EnumSortOrder.None)
                {
                    // 昇順かどうか
                    bool bIsAsc = (oUndoInfo.OldSortOrder == EnumSortOrder.Ascending) ? true : false;
                    // sUncheckKey is filled by SortExecute but not used here.
                    SortExecute(bIsAsc, oUndoInfo.OldSortKey, out sUncheckKey);
                }
                else
                {
                    // The snapshot becomes the whole DataContext, which also runs
                    // ThemedWindowBaseDataContextChanged.
                    if (oUndoInfo.NonSortedTable != null)
                        DataContext = oUndoInfo.NonSortedTable;
                }
                // The sort marker in the column header is updated only when the grid view is
                // loaded.
                if (grdView.IsLoaded)
                    SetMlSortSymbol(oUndoInfo.OldSortOrder, oUndoInfo.OldSortKey);
            }
            // Stored after all records are applied, just as in the other undo methods.
            oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(oRedoInfos));
        }

        /// <summary>
        /// アンドゥ/リドゥ処理（全体）
        /// </summary>
        /// <param name="oRedoInfos">リドゥ情報</param>
        private void ExecuteRedoAll(ArrayOfUndoAllInfo oRedoInfos)
        {
            // Walks from last to first, so the entry at index 0 is written last and wins. With
            // redo records [X, B], B is set first and X last, so the data returns to X.
            for (int i = (oRedoInfos.Count - 1); i >= 0; i--)
            {
                Common.Table.Data.Table oData = oRedoInfos[i].Data;
                // A copy from Clone becomes the DataContext, so later edits do not change the
                // table held in the redo record.
                this.DataContext = oData.Clone();
            }
        }

        /// <summary>
        /// アンドゥ/リドゥ処理（テーブル名）
        /// </summary>
        /// <param name="oRedoInfos">リドゥ情報</param>
        private void ExecuteRedoTableName(ArrayOfUndoTableNameInfo oRedoInfos)
        {
            // Same rule: the name from the first record is the one left in place.
            for (int i = (oRedoInfos.Count - 1); i >= 0; i--)
            {
                string sTableName = oRedoInfos[i].TableName;
                MyData.Name = sTableName;
            }
        }

        /// <summary>
        /// アンドゥ/リドゥ処理（種類）
        /// </summary>
        /// <param name="oRedoInfos">リドゥ情報</param>
        private void ExecuteRedoTableType(ArrayOfUndoTableTypeInfo oRedoInfos)
        {
            // Reverse walk, so the type in the first record remains.
            for (int i = (oRedoInfos.Count - 1); i >= 0; i--)
            {
                Common.Table.EnumTableType eTableType = oRedoInfos[i].TableType;
                MyData.Type = eTableType;
            }
        }

        /// <summary>
        /// アンドゥ/リドゥ処理（入力方法）
        /// </summary>
        /// <param name="oRedoInfos">リドゥ情報</param>
        private void ExecuteRedoInputType(ArrayOfUndoInputTypeInfo oRedoInfos)
        {
            // Reverse walk, so the input method in the first record remains.
            for (int i = (oRedoInfos.Count - 1); i >= 0; i--)
            {
                Common.Table.EnumInputType eInputType = oRedoInfos[i].InputType;
                MyData.InputType = eInputType;
            }
        }

        /// <summary>
        /// アンドゥ/リドゥ処理（全角入力）
        /// </summary>
        /// <param name="oRedoInfos">リドゥ情報</param>
        private void ExecuteRedoIsMaskCharDisable(ArrayOfUndoIsMaskCharDisableInfo oRedoInfos)
        {
            // Reverse walk, so the flag in the first record remains.
            for (int i = (oRedoInfos.Count - 1); i >= 0; i--)
            {
                bool bIsMaskCharDisable = oRedoInfos[i].IsMaskCharDisable;
                MyData.IsMaskCharDisable = bIsMaskCharDisable;
            }
        }

        /// <summary>
        /// アンドゥ/リドゥ処理（入力方法以下固定長検索設定）
        /// </summary>
        /// <param name="oRedoInfos">リドゥ情報</param>
        private void ExecuteRedoIsEndCharWhiteSpaceTrimmable(ArrayOfUndoIsEndCharWhiteSpaceTrimmableInfo oRedoInfos)
        {
            // Reverse walk, so the flag in the first record remains.
            for (int i = (oRedoInfos.Count - 1); i >= 0; i--)
            {
                bool bIsEndCharWhiteSpaceTrimmable = oRedoInfos[i].IsEndCharWhiteSpaceTrimmable;
                MyData.IsEndCharWhiteSpaceTrimmable = bIsEndCharWhiteSpaceTrimmable;
            }
        }

        /// <summary>
        /// アンドゥ/リドゥ処理（テーブル項目）
        /// </summary>
        /// <param name="oRedoInfos">リドゥ情報</param>
        private void ExecuteRedoDataRows(ArrayOfUndoDataRowsInfo oRedoInfos)
        {
            try
            {
                grdCtrl.BeginDataUpdate();

                // Each record holds a whole list, so only the list in the first record is left as
                // the current rows.
                for (int i = (oRedoInfos.Count - 1); i >= 0; i--)
                {
                    ArrayOfTableItem oDataRows = oRedoInfos[i].DataRows;
                    MyData.DataRows = oDataRows;
                }

                // Rebinds the grid to the list now held by MyData.DataRows, because the list
                // object itself was replaced.
                grdCtrl.ItemsSource = MyData.DataRows;
            }
            finally
            {
                grdCtrl.EndDataUpdate();
                grdCtrl.RefreshData();
            }
        }

        /// <summary>
        /// アンドゥ/リドゥ処理（テーブル項目レコード単位）
        /// </summary>
        /// <param name="oRedoInfos">リドゥ情報</param>
        private void ExecuteRedoDataRowItem(ArrayOfUndoDataRowItemInfo oRedoInfos)
        {
            try
            {
                grdCtrl.BeginDataUpdate();

                // Records were stored in reverse during undo, so this reverse walk replays the row
                // changes in their first order.
                for (int i = (oRedoInfos.Count - 1); i >= 0; i--)
                {
                    UndoDataRowItemInfo oRedoInfo = oRedoInfos[i];
                    if (oRedoInfo.Type == EnumObjectEditType.Add)
                    {
                        int index = oRedoInfo.Index;
                        TableItem item = oRedoInfo.DataRowItem;
                        // Reinserts the row that undo removed, at the same position.
                        MyData.DataRows.Insert(index, item);
                    }
                    else if (oRedoInfo.Type == EnumObjectEditType.Edit)
                    {
                        int index = oRedoInfo.Index;
                        TableItem item = oRedoInfo.DataRowItem;
                        // Puts the edited row back in place of the row that undo restored.
                        MyData.DataRows[index] = item;
                    }
                    else if (oRedoInfo.Type == EnumObjectEditType.Remove)
                    {
                        int index = oRedoInfo.Index;
                        // Removes the row that undo reinserted. The record's row is null and is
                        // not used.
                        MyData.DataRows.RemoveAt(index);
                    }
                }
            }
            finally
            {
                grdCtrl.EndDataUpdate();
                grdCtrl.RefreshData();
            }
        }

        /// <summary>
        /// アンドゥ/リドゥ処理（表示列選択）
        /// </summary>
        /// <param name="oRedoInfos">リドゥ情報</param>
        private void ExecuteRedoColumnVisibility(ArrayOfUndoColumnVisibilityInfo oRedoInfos)
        {
            for (int i = (oRedoInfos.Count - 1); i >= 0; i--)
            {
                Common.Table.Data.ColumnSelection oColumnSelection = oRedoInfos[i].ColumnSelection;
                MyData.ColumnSelection = oColumnSelection;
                // Columns are updated after each selection is applied, as in the undo path.
                UpdateColumnVisibility();
            }
        }

        /// <summary>
        /// アンドゥ/リドゥ処理（ODBC設定）
        /// </summary>
        /// <param name="oRedoInfos">リドゥ情報</param>
        private void ExecuteRedoOdbcSettings(ArrayOfUndoOdbcSettingsInfo oRedoInfos)
        {
            // Reverse walk, so the ODBC settings object in the first record remains.
            for (int i = (oRedoInfos.Count - 1); i >= 0; i--)
            {
                Common.Table.Data.OdbcSettings oOdbcSettings = oRedoInfos[i].OdbcSettings;
                MyData.OdbcSettings = oOdbcSettings;
            }
        }

        /// <summary>
        /// アンドゥ/リドゥ処理（Excel設定）
        /// </summary>
        /// <param name="oRedoInfos">リドゥ情報</param>
        private void ExecuteRedoExcelSettings(ArrayOfUndoExcelSettingsInfo oRedoInfos)
        {
            // Reverse walk, so the Excel settings object in the first record remains.
            for (int i = (oRedoInfos.Count - 1); i >= 0; i--)
            {
                Common.Table.Data.ExcelSettings oExcelSettings = oRedoInfos[i].ExcelSettings;
                MyData.ExcelSettings = oExcelSettings;
            }
        }

        /// <summary>
        /// アンドゥ/リドゥ処理（フィールド設定）
        /// </summary>
        /// <param name="oRedoInfos">リドゥ情報</param>
        private void ExecuteRedoFieldSettings(ArrayOfUndoFieldSettingsInfo oRedoInfos)
        {
            // Reverse walk, so the field settings object in the first record remains.
            for (int i = (oRedoInfos.Count - 1); i >= 0; i--)
            {
                Common.Table.Data.FieldSettings oFieldSettings = oRedoInfos[i].FieldSettings;
                MyData.FieldSettings = oFieldSettings;
            }
        }

        /// <summary>
        /// アンドゥ/リドゥ処理（数値ソート）
        /// </summary>
        /// <param name="oRedoInfos">リドゥ情報</param>
        private void ExecuteRedoSort(ArrayOfUndoSortInfo oRedoInfos)
        {
            // New records are appended to oRedoInfos while it is walked. Because the index only
            // counts down from the first Count, the appended records are not visited in this loop.
            for (int i = (oRedoInfos.Count - 1); i >= 0; i--)
            {
                UndoSortInfo oUndoInfo = oRedoInfos[i];
                Common.Table.Data.Table oNonSortedTable;
                // A copy of the current table is kept only when NewSortOrder is None.
                if (oUndoInfo.NewSortOrder == EnumSortOrder.None)
                    oNonSortedTable = MyData.Clone() as Common.Table.Data.Table;
                else
                    oNonSortedTable = null;
                // The record stores both orders and keys together with the snapshot, if one was
                // taken.
                oRedoInfos.Add(UndoSortInfo.Create(
                    oUndoInfo.NewSortOrder, oUndoInfo.NewSortKey,
                    oUndoInfo.OldSortOrder, oUndoInfo.OldSortKey,
                    oNonSortedTable));

                string sUncheckKey;
                // 昇順かどうか
                bool bIsAsc = (oUndoInfo.OldSortOrder == EnumSortOrder.Ascending) ? true : false;
                // Every path here sorts, including None, using the stored ascending flag
                // and key.
                SortExecute(bIsAsc, oUndoInfo.OldSortKey, out sUncheckKey);
                // The header marker is set only when the grid view is loaded, as in the undo path.
                if (grdView.IsLoaded)
                    SetMlSortSymbol(oUndoInfo.OldSortOrder, oUndoInfo.OldSortKey);
            }
        }

        #endregion

        /// <summary>
        /// コンテキストメニューが表示されていた場合それを閉じます
        /// </summary>
        private void CloseContextMenu()
        {
            // Closes every popup owned by the bar manager, which includes any open context menu.
            dxbManager.CloseAllPopups();
        }

        #region イベント

        /// <summary>
        /// Runs once. Later Loaded events return at once because m_bInitialLoad is already true.
        /// </summary>
        private void ThemedWindowBaseLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (m_bInitialLoad)
                {
                    return;
                }

                // Without table data, only the plain title is set and no controls are filled. The
                // finally clause still marks loading as done.
                if (MyData == null)
                {
                    // テーブルデータが無い場合終了
                    this.Title = GetString("Window.Title");
                    return;
                }

                // タイトルにテーブル名を表示

                StringBuilder sbTitle = new StringBuilder();
                // The title reads "<name> - <window title>". With an empty or null name it is just
                // the window title.
                if (!string.IsNullOrEmpty(MyData.Name))
                {
                    sbTitle.Append(MyData.Name);
                    sbTitle.Append(" - ");
                }
                sbTitle.Append(GetString("Window.Title"));
                this.Title = sbTitle.ToString();

                // The name box is limited to the table name length allowed by the table manager.
                txtName.MaxLength = TELRIVIA.MLV5.MLDesign.Manager.Table.MaxTableNameLength;
                // The name at open time is kept in m_sOldTableName.
                m_sOldTableName = MyData.Name;

                // 種類
                TypeItems = Common.Table.DisplayStringAttributeTable.CreateComboBoxEditItemsForEnum(typeof(Common.Table.EnumTableType));

                // 入力方法
                InputTypeItems = Common.Table.DisplayStringAttributeTable.CreateComboBoxEditItemsForEnum(typeof(Common.Table.EnumInputType));

                // 条件
                ConditionItems = Common.Table.DisplayStringAttributeTable.CreateStringsForEnum(typeof(Common.Table.EnumTableCondition));

                // ファイルバージョン3未満の場合Excelファイルを無効に
                var excelItem = TypeItems.FirstOrDefault(o => (EnumTableType)o.Tag == EnumTableType.Excel);
                // The Excel combo item and the Excel menu item are enabled only when the file is
                // at least version 3 of the MLV6 format, and disabled otherwise.
                if (MLDesign.Manager.File.MLFile.IsFileVersionAtLeast(3, EnumMLFileFormat.MLV6))
                {
                    if (excelItem != null)
                    {
                        excelItem.IsEnabled = true;
                        MenuItemExcelTable.IsEnabled = true;
                        TELRIVIA.MLV5.MLDesign.Manager.App.SetUIComponentEnabled(excelItem, 3, EnumMLFileFormat.MLV6);
                        TELRIVIA.MLV5.MLDesign.Manager.App.SetUIComponentEnabled(MenuItemExcelTable, 3, EnumMLFileFormat.MLV6);
                    }
                }
                else
                {
                    // If the type list has no Excel entry, FirstOrDefault returns null and neither
                    // the combo item nor the menu item is changed.
                    if (excelItem != null)
                    {
                        excelItem.IsEnabled = false;
                        MenuItemExcelTable.IsEnabled = false;
                        TELRIVIA.MLV5.MLDesign.Manager.App.SetUIComponentDisabled(excelItem, 3, EnumMLFileFormat.MLV6);
                        TELRIVIA.MLV5.MLDesign.Manager.App.SetUIComponentDisabled(MenuItemExcelTable, 3, EnumMLFileFormat.MLV6);
                    }
                }

                // 連番列の表示幅を調整
                grdView.BestFitColumn(colNumber);

                // Puts keyboard focus in the table name box once the dialog has been set up.
                txtName.Focus();
            }
            finally
            {
                // 初期化完了通知
                m_bInitialLoad = true;
            }
        }

        /// <summary>
        /// DataContext変更時の初期化処理
        /// </summary>
        private void ThemedWindowBaseDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // A null DataContext table leaves the grid and menus as they are.
            if (MyData == null)
            {
                return;
            }

            // データ行が無い場合は新規作成して変更対象にセット
            if (MyData.DataRows == null)
            {
                // A table without rows gets an empty list, so the grid always has a source that
                // rows can be added to.
                MyData.DataRows = new ArrayOfTableItem();
            }
            // Rebinding is needed on every DataContext change, because undo, redo and sort can
            // replace the whole table.
            this.grdCtrl.ItemsSource = MyData.DataRows;

            // 表示列を更新
            UpdateColumnVisibility();

            // 種類の選択をコントロールに反映
            NotifyMenuItemTableTypeChanged();

            // 入力方法の選択をコントロールに反映
            NotifyMenuItemInputTypeChanged();

            // 種類によっては空行を追加
            switch (MyData.Type)
            {
                // Only the Compatible and ML types get an empty row appended for input. Other types
                // are left unchanged.
                case EnumTableType.Compatible:
                // AddNullRowToTableData is called on every DataContext change of these types,
                // including changes made by undo and redo.
                case EnumTableType.ML:
                    AddNullRowToTableData();
                    break;
            }
        }

        #region キーボードショートカット

        /// <summary>
        /// キーボードショートカットの制御
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ThemedWindowBase_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // PreviewKeyDown runs before the focused control sees the key. The modifier test masks
            // only Control, so Ctrl+Shift+Z also counts as undo.
            if (e.Key == Key.Z
                && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
            {
                // Ctrl+Z「取り消し」
                UndoCommand.Execute(sender, grdCtrl);
                // Marking the key handled keeps it from reaching the focused editor, so the
                // editor's own undo does not run as well.
                e.Handled = true;
            }
            // Checked on its own, not as else-if. Z and Y cannot both be the key of one event,
            // though.
            if (e.Key == Key.Y
                && ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control))
            {
                // Ctrl+Y「やり直し」
                RedoCommand.Execute(sender, grdCtrl);
                e.Handled = true;
            }
        }

        #endregion

        /// <summary>
        /// ウィンドウクローズ時の処理です
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ThemedWindowBase_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // A null DialogResult means no button has closed the dialog. Closing with no edits, or
            // with a result already set, goes ahead without a question.
            if (DialogResult == null && m_bIsEdited)
            {
                // The question defaults to No, so accepting the default keeps the dialog open.
                if (MessageBoxBase.ShowQuestionLevelMessage(
                        GetString("MessageBoxText.Q_CancelExecute"),
                        MessageBoxButton.YesNo, MessageBoxResult.No) == MessageBoxResult.Yes)
                {
                    // Yes closes the dialog with the result set to false, meaning canceled.
                    DialogResult = false;
                }
                else
                {
                    DialogResult = null;
                    // No cancels the close and leaves DialogResult null, so the dialog stays open
                    // for further editing.
                    e.Cancel = true;
                }
            }
        }

        #endregion
    }
}
