/*
 * Records and replays undo/redo history for the check-table editing dialog, and handles its window
 * lifecycle, shortcut keys, close confirmation, input-type menu and name validation. Before an
 * edit, the Backup methods shown replace one of the m_oUndo…Infos fields with a one-entry list
 * holding the prior state. After the edit, Commit (or the CreateUndoBuffre, SetUndoBuffre and
 * RegisterUndoBufferItem trio) wraps that list in a BufferItem and registers it with the dialog's
 * undo manager. The ExecuteUndo methods restore the prior state and write the state they overwrote
 * into the redo BufferItem they are given; the ExecuteRedo methods later reapply it. The recording
 * methods here skip their work while m_bUndoRedoRun is true or no manager is set, and Commit and
 * the trio also wait until the Loaded handler has set m_bInitialLoad.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using TELRIVIA.MLV5.Common.CheckTable;
using TELRIVIA.MLV5.Common.CheckTable.Data;
using TELRIVIA.MLV5.Common.UndoRedo.Data;
using TELRIVIA.MLV5.Controls;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using DevExpress.XtraEditors.DXErrorProvider;
using ColumnSelection = TELRIVIA.MLV5.Common.CheckTable.Data.ColumnSelection;

namespace TELRIVIA.MLV5.MLDesign.CheckTable.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    using CheckTable = TELRIVIA.MLV5.Common.CheckTable.Data.CheckTable;

    /// <summary>
    /// SetCheckTable.xaml の相互作用ロジック
    /// </summary>
    public partial class SetCheckTable : ThemedWindowBase, IDialogUndoRedo
    {
        #region メンバ変数
        #endregion
        #region プロパティ
        #endregion
        #region 生存期間の管理
        #endregion
        #region コマンドの管理
        #endregion
        #region private メソッド
        /// <summary>
        /// DataRowsの変更前情報を保持する
        /// </summary>
        /// <param name="eEditType"></param>
        /// <param name="nIndex"></param>
        private void BackupDataRowItem( EnumObjectEditType eEditType, int nIndex, ArrayOfCheckTableDataItem oDataRowItem )
        {
            // Records nothing while an undo or redo is being replayed (m_bUndoRedoRun) or when no
            // undo manager is attached, so replaying a change never pushes a new history entry.
            // Each call discards any earlier pending list, so only the latest backup reaches the
            // next DataRowItem commit.
            if (MyData != null && m_bUndoRedoRun == false && m_oDialogUndoRedoManager != null)
            {
                // Undo情報の作成
                m_oUndoDataRowItemInfos = new ArrayOfUndoDataRowItemInfo();
                // The entry pairs the edit kind with the row index. ExecuteUndoDataRowItem later
                // uses that index to remove, replace or reinsert the row, so nIndex must be the
                // row's position in MyData.DataRows at the time of the edit.
                m_oUndoDataRowItemInfos.Add( UndoDataRowItemInfo.Create( eEditType, nIndex, oDataRowItem ) );
            }
        }

        /// <summary>
        /// カラム表示情報の変更前情報を保持する
        /// </summary>
        private void BackupColumnVisibility()
        {
            if (m_bUndoRedoRun == false && m_oDialogUndoRedoManager != null)
            {
                // Undo情報の作成
                m_oUndoColumnVisibilityInfos = new ArrayOfUndoColumnVisibilityInfo();
                // The snapshot stores the current ColumnSelection object, which
                // ExecuteUndoColumnVisibility later assigns back to MyData before calling
                // UpdateColumnVisibility.
                m_oUndoColumnVisibilityInfos.Add(UndoColumnVisibilityInfo.Create(MyData.ColumnSelection));
            }
        }

        /// <summary>
        /// ソート情報の変更した影響で行が増減させた場合に、戻す処理に影響しないように一時的に増減した情報を削除する
        /// </summary>
        /// <param name="eOldSortOrder"></param>
        /// <param name="eOldKey"></param>
        /// <param name="eNewSortOrder"></param>
        /// <param name="eNewKey"></param>
        private void BackupSortInfo(EnumSortOrder eOldSortOrder, EnumCheckTableDataColumn eOldKey, EnumSortOrder eNewSortOrder, EnumCheckTableDataColumn eNewKey)
        {
            // The finally block calls AddNullRowToCheckTableData on every path, including when the
            // gate below records nothing and DeleteNullRowFromCheckTableData was never called.
            try
            {
                // Blank helper rows are removed first so that the clone taken below holds only
                // real data rows.
                if (MyData != null && m_bUndoRedoRun == false && m_oDialogUndoRedoManager != null)
                {
                    // 12行目の空行だけ残して、一時的に使用する行を消しておく
                    DeleteNullRowFromCheckTableData();

                    // Undo情報の作成
                    m_oUndoSortInfos = new ArrayOfUndoSortInfo();
                    CheckTable oCheckTable = null;
                    // A clone is kept only when leaving the unsorted state. An ascending or
                    // descending order can be reproduced by sorting again, but the original row
                    // order of None can only be restored from a copy, which ExecuteUndoSort
                    // assigns back to DataContext. Example: None to Ascending stores a clone;
                    // Ascending to Descending stores null.
                    if (eOldSortOrder == EnumSortOrder.None)
                    {
                        // None => ～の場合、クローン（作成直前の状態を退避）を作成する
                        oCheckTable = MyData.Clone() as CheckTable;
                    }
                    // The entry keeps both the previous and the new order and key, so undo can
                    // reapply the old one and, with the two swapped, redo can reapply the new one.
                    m_oUndoSortInfos.Add( UndoSortInfo.Create(
                            eOldSortOrder, eOldKey, eNewSortOrder, eNewKey, oCheckTable
                        ));
                }
            }
            finally
            {
                AddNullRowToCheckTableData();
            }
        }

        /// <summary>
        /// Turns the pending info list for eBufferType into one undo step. It creates a BufferItem
        /// keyed by TypeName, stores the matching m_oUndo…Infos list in it, registers it, and marks
        /// the dialog as edited so Closing asks for confirmation. It must follow the matching
        /// Backup call, because it reads whatever list that call last left in the field.
        /// </summary>
        private void Commit( EnumBufferType eBufferType )
        {
            // Nothing is committed before the Loaded handler has run once, so value changes made
            // while the dialog is being set up leave no history and do not set m_bIsEdited.
            if (m_bInitialLoad == false) return;

            if (m_bUndoRedoRun == false && m_oDialogUndoRedoManager != null)
            {
                // TypeName serves both as the buffer's key and as the key of its items. The
                // Execute methods use the same key when they write redo items.
                BufferItem oBuffer = m_oDialogUndoRedoManager.UndoRedo.CreateBufferItem( TypeName, TypeName );
                // Each case wraps exactly one field, and that field must already hold the list
                // built by the corresponding Backup method for this edit.
                switch (eBufferType)
                {
                    case EnumBufferType.All:
                        oBuffer.SetBufferItems( TypeName, MyUndoRedoItem.CreateBufferItem(
                                m_oUndoAllInfos
                            ) );
                        break;
                    case EnumBufferType.Name:
                        oBuffer.SetBufferItems( TypeName, MyUndoRedoItem.CreateBufferItem(
                                m_oUndoCheckTableNameInfos
                            ) );
                        break;
                    case EnumBufferType.InputType:
                        oBuffer.SetBufferItems( TypeName, MyUndoRedoItem.CreateBufferItem(
                                m_oUndoInputTypeInfos
                            ) );
                        break;
                    case EnumBufferType.IsEndCharWhiteSpaceTrimmable:
                        oBuffer.SetBufferItems( TypeName, MyUndoRedoItem.CreateBufferItem(
                                m_oUndoIsEndCharWhiteSpaceTrimmableInfos
                            ) );
                        break;
                    case EnumBufferType.DataRows:
                        oBuffer.SetBufferItems( TypeName, MyUndoRedoItem.CreateBufferItem(
                                m_oUndoDataRowsInfos
                            ) );
                        break;
                    case EnumBufferType.DataRowItem:
                        oBuffer.SetBufferItems( TypeName, MyUndoRedoItem.CreateBufferItem(
                                m_oUndoDataRowItemInfos
                            ) );
                        break;
                    case EnumBufferType.ColumnVisibility:
                        oBuffer.SetBufferItems( TypeName, MyUndoRedoItem.CreateBufferItem(
                                m_oUndoColumnVisibilityInfos
                            ) );
                        break;
                    case EnumBufferType.Sort:
                        oBuffer.SetBufferItems( TypeName, MyUndoRedoItem.CreateBufferItem(
                                m_oUndoSortInfos
                            ) );
                        break;
                }

                // Undoバッファアイテムの登録
                m_oDialogUndoRedoManager.UndoRedo.RegisterUndoBufferItem( oBuffer );

                // 操作フラグをセット
                if (m_bIsEdited == false)
                {
                    // Commit is the only method here that sets this flag; SetUndoBuffre and
                    // RegisterUndoBufferItem do not.
                    m_bIsEdited = true;
                }
            }
        }

        /// <summary>
        /// First step of a three-step alternative to Commit: create the buffer here, fill it with
        /// SetUndoBuffre, then pass it to RegisterUndoBufferItem. oUndo stays null when loading is
        /// unfinished, a replay is running or no manager exists.
        /// </summary>
        private void CreateUndoBuffre(out BufferItem oUndo)
        {
            oUndo = null;

            if (m_bInitialLoad == false) return;

            if (m_bUndoRedoRun == false && m_oDialogUndoRedoManager != null)
            {
                oUndo = m_oDialogUndoRedoManager.UndoRedo.CreateBufferItem(TypeName, TypeName);
            }
        }
        /// <summary>
        /// Uses the same three guards as CreateUndoBuffre, so a buffer left null there is skipped
        /// here as long as the flags have not changed in between.
        /// </summary>
        private void RegisterUndoBufferItem(BufferItem oUndo)
        {
            if (m_bInitialLoad == false) return;

            if (m_bUndoRedoRun == false && m_oDialogUndoRedoManager != null)
            {
                m_oDialogUndoRedoManager.UndoRedo.RegisterUndoBufferItem(oUndo);
            }
        }
        /// <summary>
        /// Second step of the three-step path. It stores the pending list for eBufferType in oUndo,
        /// case for case like Commit, but it neither registers the buffer nor sets m_bIsEdited.
        /// </summary>
        private void SetUndoBuffre(EnumBufferType eBufferType, BufferItem oUndo)
        {
            if (m_bInitialLoad == false) return;

            if (m_bUndoRedoRun == false && m_oDialogUndoRedoManager != null)
            {
                switch (eBufferType)
                {
                    case EnumBufferType.All:
                        oUndo.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(
                                m_oUndoAllInfos
                            ));
                        break;
                    case EnumBufferType.Name:
                        oUndo.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(
                                m_oUndoCheckTableNameInfos
                            ));
                        break;
                    case EnumBufferType.InputType:
                        oUndo.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(
                                m_oUndoInputTypeInfos
                            ));
                        break;
                    case EnumBufferType.IsEndCharWhiteSpaceTrimmable:
                        oUndo.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(
                                m_oUndoIsEndCharWhiteSpaceTrimmableInfos
                            ));
                        break;
                    case EnumBufferType.DataRows:
                        oUndo.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(
                                m_oUndoDataRowsInfos
                            ));
                        break;
                    case EnumBufferType.DataRowItem:
                        oUndo.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(
                                m_oUndoDataRowItemInfos
                            ));
                        break;
                    case EnumBufferType.ColumnVisibility:
                        oUndo.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(
                                m_oUndoColumnVisibilityInfos
                            ));
                        break;
                    case EnumBufferType.Sort:
                        oUndo.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(
                                m_oUndoSortInfos
                            ));
                        break;
                }
            }
        }

        /// <summary>
        /// Whole-table undo. The current MyData object is saved for redo, and the stored table is
        /// put back by assigning DataContext. That raises DataContextChanged, which rebinds the
        /// grid, column visibility and blank row to the restored table.
        /// </summary>
        private void ExecuteUndoAll(ArrayOfUndoAllInfo oUndoInfos, BufferItem oRedoItem)
        {
            ArrayOfUndoAllInfo oRedoInfos = new ArrayOfUndoAllInfo();
            // Entries are replayed from last to first, so with several entries the state ends at
            // the one recorded first; with a one-entry list the loop runs once.
            for (int i = oUndoInfos.Count - 1; 0 <= i; i--)
            {
                CheckTable oPrevCheckTable = oUndoInfos[i].Data;

                // Redo Buffer の作成
                CheckTable oCurCheckTable = MyData;
                // Reading MyData here, before DataContext is reassigned, captures the table the
                // redo must bring back.
                oRedoInfos.Add(UndoAllInfo.Create(oCurCheckTable));

                // オブジェクトの復帰
                DataContext = oPrevCheckTable;
            }

            // Undo情報の登録
            oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(
                    oRedoInfos
                ));
        }

        /// <summary>
        /// Swaps the current name with the stored one and records the current name for redo.
        /// Example: the name is now "B" and the entry holds "A". The redo list gets "B" and
        /// MyData.Name becomes "A"; a later ExecuteRedoTableName sets it back to "B".
        /// </summary>
        private void ExecuteUndoTableName(ArrayOfUndoCheckTableNameInfo oUndoInfos, BufferItem oRedoItem)
        {
            ArrayOfUndoCheckTableNameInfo oRedoInfos = new ArrayOfUndoCheckTableNameInfo();
            for (int i = oUndoInfos.Count - 1; 0 <= i; i--)
            {
                string sPrevCheckTableName = oUndoInfos[i].CheckTableName;

                // Redo Buffer の作成
                string sCurCheckTableName = MyData.Name;
                oRedoInfos.Add(UndoCheckTableNameInfo.Create(sCurCheckTableName));

                // オブジェクトの復帰
                MyData.Name = sPrevCheckTableName;
            }

            // Undo情報の登録
            oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(
                    oRedoInfos
                ));
        }

        /// <summary>
        /// Applies the same swap as ExecuteUndoTableName to MyData.InputType; the pre-undo type
        /// goes into the redo list.
        /// </summary>
        private void ExecuteUndoInputType(ArrayOfUndoInputTypeInfo oUndoInfos, BufferItem oRedoItem)
        {
            ArrayOfUndoInputTypeInfo oRedoInfos = new ArrayOfUndoInputTypeInfo();
            for (int i = oUndoInfos.Count - 1; 0 <= i; i--)
            {
                EnumInputType ePrevInputType = oUndoInfos[i].InputType;

                // Redo Buffer の作成
                EnumInputType eCurInputType = MyData.InputType;
                oRedoInfos.Add(UndoInputTypeInfo.Create(eCurInputType));

                // オブジェクトの復帰
                MyData.InputType = ePrevInputType;
            }

            // Undo情報の登録
            oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(
                    oRedoInfos
                ));
        }

        /// <summary>
        /// Applies the same swap to the trailing-whitespace trimming flag. Example: the flag is
        /// true and the entry holds false, so redo gets true and the flag becomes false.
        /// </summary>
        private void ExecuteUndoIsEndCharWhiteSpaceTrimmable(ArrayOfUndoIsEndCharWhiteSpaceTrimmableInfo oUndoInfos, BufferItem oRedoItem)
        {
            ArrayOfUndoIsEndCharWhiteSpaceTrimmableInfo oRedoInfos = new ArrayOfUndoIsEndCharWhiteSpaceTrimmableInfo();
            for (int i = oUndoInfos.Count - 1; 0 <= i; i--)
            {
                bool bPrevIsEndCharWhiteSpaceTrimmable = oUndoInfos[i].IsEndCharWhiteSpaceTrimmable;

                // Redo Buffer の作成
                bool bCurIsEndCharWhiteSpaceTrimmable = MyData.IsEndCharWhiteSpaceTrimmable;
                oRedoInfos.Add(UndoIsEndCharWhiteSpaceTrimmable.Create(bCurIsEndCharWhiteSpaceTrimmable));

                // オブジェクトの復帰
                MyData.IsEndCharWhiteSpaceTrimmable = bPrevIsEndCharWhiteSpaceTrimmable;
            }

            // Undo情報の登録
            oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(
                    oRedoInfos
                ));
        }

        /// <summary>
        /// Restores a whole DataRows collection. BeginDataUpdate suspends grid updates while the
        /// collection is swapped, and the finally block resumes them on every path.
        /// </summary>
        private void ExecuteUndoDataRows(ArrayOfUndoDataRowsInfo oUndoInfos, BufferItem oRedoItem)
        {
            try
            {
                grdCtrl.BeginDataUpdate();
                ArrayOfUndoDataRowsInfo oRedoInfos = new ArrayOfUndoDataRowsInfo();
                for (int i = oUndoInfos.Count - 1; 0 <= i; i--)
                {
                    ArrayOfDataRow oPrevDataRows = oUndoInfos[i].DataRows;

                    // Redo Buffer の作成
                    ArrayOfDataRow oCurDataRows = MyData.DataRows;
                    oRedoInfos.Add(UndoDataRowsInfo.Create(oCurDataRows));

                    // オブジェクトの復帰
                    MyData.DataRows = oPrevDataRows;
                }

                // Undo情報の登録
                oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(
                        oRedoInfos
                    ));
            }
            finally
            {
                grdCtrl.EndDataUpdate();
                // MyData.DataRows now refers to a different collection object than the one
                // assigned to the grid in code, so ItemsSource is reassigned before RefreshData.
                // Without this, the grid would keep showing the replaced rows.
                grdCtrl.ItemsSource = MyData.DataRows;
                grdCtrl.RefreshData();
            }
        }

        /// <summary>
        /// Reverses single-row edits, choosing by the recorded edit type, and records the inverse
        /// for redo under the same edit type. Add: the row at Index is removed and saved so redo
        /// can reinsert it. Edit: the current row object at Index is saved and the stored row is
        /// put back. Remove: the stored row is reinserted at Index and a null row is recorded,
        /// since redo only needs the index to remove it again.
        /// </summary>
        private void ExecuteUndoDataRowItem(ArrayOfUndoDataRowItemInfo oUndoInfos, BufferItem oRedoItem)
        {
            try
            {
                grdCtrl.BeginDataUpdate();

                ArrayOfUndoDataRowItemInfo oRedoInfos = new ArrayOfUndoDataRowItemInfo();
                for (int i = oUndoInfos.Count - 1; 0 <= i; i--)
                {
                    UndoDataRowItemInfo oInfo = oUndoInfos[i];
                    if (oInfo.Type == EnumObjectEditType.Add)
                    {
                        // Add の場合 Undo は、既存データの削除
                        int nIndex = oInfo.Index;
                        // The removed row object itself is kept in the redo entry, so redo
                        // reinserts the same instance rather than a copy.
                        ArrayOfCheckTableDataItem oItem = MyData.DataRows[nIndex];
                        oRedoInfos.Add(UndoDataRowItemInfo.Create(EnumObjectEditType.Add, nIndex, oItem));
                        MyData.DataRows.RemoveAt(nIndex);
                    }
                    else if (oInfo.Type == EnumObjectEditType.Edit)
                    {
                        // Edit の場合
                        int nIndex = oInfo.Index;
                        ArrayOfCheckTableDataItem oUndoItem = oInfo.DataRowItem;
                        ArrayOfCheckTableDataItem oCurItem = MyData.DataRows[nIndex];
                        oRedoInfos.Add(UndoDataRowItemInfo.Create(EnumObjectEditType.Edit, nIndex, oCurItem));
                        MyData.DataRows[nIndex] = oUndoItem;
                    }
                    else if (oInfo.Type == EnumObjectEditType.Remove)
                    {
                        // Remove の場合 Undo は、既存データの復活
                        int nIndex = oInfo.Index;
                        ArrayOfCheckTableDataItem oItem = oInfo.DataRowItem;
                        ArrayOfCheckTableDataItem oDummy = null;
                        oRedoInfos.Add(UndoDataRowItemInfo.Create(EnumObjectEditType.Remove, nIndex, oDummy));
                        // Example: row "X" was removed from index 3. Undo inserts "X" back at 3,
                        // and the rows formerly at 3 and beyond each move down by one.
                        MyData.DataRows.Insert(nIndex, oItem);
                    }
                }

                // Undo情報の登録
                oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(
                        oRedoInfos
                    ));
            }
            finally
            {
                // Rows are changed inside the same collection object the grid already shows, so
                // unlike ExecuteUndoDataRows, ItemsSource is not reassigned here.
                grdCtrl.EndDataUpdate();
                grdCtrl.RefreshData();
            }
        }

        /// <summary>
        /// Restores the stored ColumnSelection object and calls UpdateColumnVisibility after each
        /// assignment so the grid's visible columns follow MyData. The replaced selection goes to
        /// the redo list.
        /// </summary>
        private void ExecuteUndoColumnVisibility(ArrayOfUndoColumnVisibilityInfo oUndoInfos, BufferItem oRedoItem)
        {
            ArrayOfUndoColumnVisibilityInfo oRedoInfos = new ArrayOfUndoColumnVisibilityInfo();
            for (int i = oUndoInfos.Count - 1; 0 <= i; i--)
            {
                ColumnSelection oPrevColumnSelection = oUndoInfos[i].ColumnSelection;

                // Redo Buffer の作成
                ColumnSelection oCurColumnSelection = MyData.ColumnSelection;
                oRedoInfos.Add( UndoColumnVisibilityInfo.Create( oCurColumnSelection ));

                // オブジェクトの復帰
                MyData.ColumnSelection = oPrevColumnSelection;
                UpdateColumnVisibility();
            }

            // Undo情報の登録
            oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(
                    oRedoInfos
                ));
        }

        /// <summary>
        /// Reverts a sort change. The redo entry is built first with old and new swapped, so in it
        /// OldSortOrder and OldSortKey hold the order that was active before this undo. A return to
        /// None cannot be done by sorting, so the unsorted clone kept by BackupSortInfo is used
        /// instead; any other old order is reapplied with SortExecute.
        /// </summary>
        private void ExecuteUndoSort(ArrayOfUndoSortInfo oUndoInfos, BufferItem oRedoItem)
        {
            ArrayOfUndoSortInfo oRedoInfos = new ArrayOfUndoSortInfo();
            for (int i = oUndoInfos.Count - 1; 0 <= i; i--)
            {
                UndoSortInfo oInfo = oUndoInfos[i];
                string sMessage;

                // 先にReDo用の情報を作成しておく（この時点では、undo前（最新）の状態になっている）
                oRedoInfos.Add(UndoSortInfo.Create(
                    oInfo.NewSortOrder, oInfo.NewSortKey,
                    oInfo.OldSortOrder, oInfo.OldSortKey, null));

                if (oInfo.OldSortOrder == EnumSortOrder.None)
                {
                    // ※DataRowsをセットする前に、ソートの記号セットすると、ソート時のセット前の内部状態が
                    //   Noneだったりして、正しく表示できない。
                    // Noneに戻す場合、undo前の状態に戻す
                    if (oInfo.NonSortedCheckTable != null)
                    {
                        // Assigning DataContext raises DataContextChanged, which rebinds the grid
                        // to the clone's DataRows and adds the blank row again. If no clone was
                        // stored, the rows stay in their current order and only the sort symbol is
                        // reset.
                        DataContext = oInfo.NonSortedCheckTable;
                    }
                }
                else
                {
                    // None以外の場合は、ソートの向きに合わせて、昇順、降順のソートを行う
                    bool bIsAsc = ((oInfo.OldSortOrder == EnumSortOrder.Ascending) ? true : false);
                    // bIsAsc is true only for Ascending, so any other non-None order sorts
                    // descending.
                    SortExecute(bIsAsc, oInfo.OldSortKey, out sMessage);
                }

                // ソート記号も、undo前の状態に戻す
                if (grdView.IsLoaded)
                {
                    // The symbol is skipped while the grid view is not yet loaded; the rows are
                    // still sorted in that case.
                    SetMlSortSymbol(oInfo.OldSortOrder, oInfo.OldSortKey);
                }
            }

            // Undo情報の登録
            oRedoItem.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(
                    oRedoInfos
                ));
        }

        // Undoの実行結果として作成された
        // ReDo情報を実行（ReDoの実行）
        private void ExecuteRedoAll(ArrayOfUndoAllInfo oRedoInfos, BufferItem oRedoItem)
        {
            // Reapplies the tables saved by ExecuteUndoAll. Each assignment to DataContext raises
            // DataContextChanged, as in the undo path. With several entries, the last one
            // assigned, at index 0, is the one left in place.
            for (int i = oRedoInfos.Count - 1; 0 <= i; i--)
            {
                CheckTable oCheckTable = oRedoInfos[i].Data;
                DataContext = oCheckTable;
            }
        }

        /// <summary>
        /// Writes back the name saved by ExecuteUndoTableName. This and the other simple redo
        /// methods create no new entries; they only write the saved values back.
        /// </summary>
        private void ExecuteRedoTableName(ArrayOfUndoCheckTableNameInfo oRedoInfos, BufferItem oRedoItem)
        {
            for (int i = oRedoInfos.Count - 1; 0 <= i; i--)
            {
                string sCheckTableName = oRedoInfos[i].CheckTableName;
                MyData.Name = sCheckTableName;
            }
        }

        /// <summary>
        /// Writes back the input type saved during undo; with several entries, the value at index 0
        /// is the one left in place.
        /// </summary>
        private void ExecuteRedoInputType(ArrayOfUndoInputTypeInfo oRedoInfos, BufferItem oRedoItem)
        {
            for (int i = oRedoInfos.Count - 1; 0 <= i; i--)
            {
                EnumInputType eInputType = oRedoInfos[i].InputType;
                MyData.InputType = eInputType;
            }
        }

        /// <summary>
        /// Writes back the trimming flag saved by ExecuteUndoIsEndCharWhiteSpaceTrimmable.
        /// </summary>
        private void ExecuteRedoIsEndCharWhiteSpaceTrimmable(ArrayOfUndoIsEndCharWhiteSpaceTrimmableInfo oRedoInfos)
        {
            for (int i = oRedoInfos.Count - 1; 0 <= i; i--)
            {
                bool bIsEndCharWhiteSpaceTrimmable = oRedoInfos[i].IsEndCharWhiteSpaceTrimmable;
                MyData.IsEndCharWhiteSpaceTrimmable = bIsEndCharWhiteSpaceTrimmable;
            }
        }

        /// <summary>
        /// Puts back the DataRows collection saved during undo, then rebinds the grid to it in the
        /// finally block. Here ItemsSource is set before EndDataUpdate, the reverse of the undo
        /// path's order.
        /// </summary>
        private void ExecuteRedoDataRows(ArrayOfUndoDataRowsInfo oRedoInfos, BufferItem oRedoItem)
        {
            try
            {
                grdCtrl.BeginDataUpdate();

                for (int i = oRedoInfos.Count - 1; 0 <= i; i--)
                {
                    ArrayOfDataRow oDataRows = oRedoInfos[i].DataRows;
                    MyData.DataRows = oDataRows;
                }
            }
            finally
            {
                grdCtrl.ItemsSource = MyData.DataRows;
                grdCtrl.EndDataUpdate();
                grdCtrl.RefreshData();
            }
        }

        // DataRowItemのReDo
        private void ExecuteRedoDataRowItem(ArrayOfUndoDataRowItemInfo oRedoInfos, BufferItem oRedoItem)
        {
            // Replays the inverse entries written by ExecuteUndoDataRowItem. Add reinserts the
            // saved row at its index, Edit puts the saved row object back, and Remove deletes the
            // row at the index again. Example: after undoing an Add at index 5, the redo entry
            // holds that row and Insert(5, row) restores it.
            try
            {
                grdCtrl.BeginDataUpdate();

                for (int i = oRedoInfos.Count - 1; 0 <= i; i--)
                {
                    UndoDataRowItemInfo oInfo = oRedoInfos[i];
                    if (oInfo.Type == EnumObjectEditType.Add)
                    {
                        // Add の場合
                        int nIndex = oInfo.Index;
                        ArrayOfCheckTableDataItem oUndoItem = oInfo.DataRowItem;
                        MyData.DataRows.Insert(nIndex, oUndoItem);
                    }
                    else if (oInfo.Type == EnumObjectEditType.Edit)
                    {
                        // Edit の場合
                        int nIndex = oInfo.Index;
                        ArrayOfCheckTableDataItem oUndoItem = oInfo.DataRowItem;
                        MyData.DataRows[nIndex] = oUndoItem;
                    }
                    else if (oInfo.Type == EnumObjectEditType.Remove)
                    {
                        // Remove の場合
                        int nIndex = oInfo.Index;
                        MyData.DataRows.RemoveAt(nIndex);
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
        /// Reassigns the saved ColumnSelection and refreshes column visibility after each
        /// assignment.
        /// </summary>
        private void ExecuteRedoColumnVisibility(ArrayOfUndoColumnVisibilityInfo oRedoInfos)
        {
            for (int i = oRedoInfos.Count - 1; 0 <= i; i--)
            {
                ColumnSelection oColumnSelection = oRedoInfos[i].ColumnSelection;
                MyData.ColumnSelection = oColumnSelection;
                UpdateColumnVisibility();
            }
        }

        /// <summary>
        /// Reapplies a sort undone by ExecuteUndoSort. That method stored old and new swapped, so
        /// here OldSortOrder and OldSortKey are the order to restore and NewSortOrder is the order
        /// active now.
        /// </summary>
        private void ExecuteRedoSort(ArrayOfUndoSortInfo oRedoInfos, BufferItem oRedoItem)
        {
            for (int i = oRedoInfos.Count - 1; 0 <= i; i--)
            {
                string sMessage;
                UndoSortInfo oInfo = oRedoInfos[i];

                // 先にReDo用の情報を作成しておく（この時点では、redo前の状態になっている）
                CheckTable oCheckTable;
                // When the active order is None, the current table is cloned before sorting so the
                // unsorted row order is kept in the entry built below.
                if (oInfo.NewSortOrder == EnumSortOrder.None)
                {
                    // None => ～の場合、クローン（作成直前の状態を退避）を作成する
                    oCheckTable = MyData.Clone() as CheckTable;
                }
                else
                {
                    oCheckTable = null;
                }
                oRedoInfos.Add(UndoSortInfo.Create(
                    oInfo.NewSortOrder, oInfo.NewSortKey,
                    oInfo.OldSortOrder, oInfo.OldSortKey, oCheckTable));

                // ソートを行う（昇順、降順のみ）
                bool bIsAsc = ((oInfo.OldSortOrder == EnumSortOrder.Ascending) ? true : false);
                // Only ascending or descending is applied here; bIsAsc is false for any order
                // other than Ascending.
                SortExecute(bIsAsc, oInfo.OldSortKey, out sMessage);

                // ソート記号も、redoの実行として設定する
                if (grdView.IsLoaded)
                {
                    SetMlSortSymbol(oInfo.OldSortOrder, oInfo.OldSortKey);
                }
            }
        }
        /// <summary>
        /// コンテキストメニューを閉じる処理
        /// </summary>
        private void CloseContextMenu()
        {
            // Delegates to the bar manager dxbManager to close its open popups.
            this.dxbManager.CloseAllPopups();
        }


        #endregion

        /// <summary>
        /// 初期化時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs its setup only once. The finally block sets m_bInitialLoad on every exit,
            // including the early return when MyData is null, so later Loaded events do nothing,
            // and Commit and the other recording methods start working from this point.
            try
            {
                // イベント内が複数回動作してしまうことを防ぐ
                if (m_bInitialLoad == false)
                {
                    if (MyData == null)
                    {
                        // Without data, only the plain title is set and the remaining setup,
                        // including the combo items and focus, is skipped.
                        this.Title = GetString("Window.Title");
                        return;
                    }
                    else
                    {
                        // The title becomes the name, then " - ", then the localized title when
                        // the table has a name; otherwise it is just the localized title. Example:
                        // the name "T1" gives "T1 - " followed by the localized title.
                        StringBuilder oSb = new StringBuilder();
                        if (string.IsNullOrEmpty(MyData.Name) == false)
                        {
                            oSb.Append(MyData.Name);
                            oSb.Append(" - ");
                        }
                        oSb.Append(GetString("Window.Title"));
                        this.Title = oSb.ToString();
                    }

                    // マニュアルで実装する必要がある内容
                    txtName.MaxLength = Manager.CheckTable.MaxCheckTableNameLength;
                    // The name at open time is kept so txtName_Validate accepts it unchanged
                    // without flagging it as a duplicate of itself.
                    this.m_sOldTableName = MyData.Name;

                    // 入力可能文字
                    this.InputTypeItems = DisplayStringAttributeCheckTable.CreateComboBoxEditItemsForEnum(typeof(EnumInputType));
                    // 条件
                    this.ConditionItems = DisplayStringAttributeCheckTable.CreateStringsForEnum(typeof( EnumCheckTableCondition ));
                    // チェックテーブルテスト条件リスト
                    this.TestCheckConditionItems = CreateTestCheckConditionItems();

                    // チェックテーブル条件画面表示後、ナンバー列の幅調整を行う
                    grdView.BestFitColumn(colNumber);

                    // 名称欄にフォーカスをセット
                    txtName.Focus();

                }
            }
            finally
            {
                m_bInitialLoad = true;
            }
        }

        private void ThemedWindowBase_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Rebinds the grid whenever DataContext changes, including the assignments made by the
            // whole-table and sort undo/redo paths.
            if (this.MyData == null) return;

            if (this.MyData.DataRows == null)
            {
                // A null DataRows is replaced by an empty collection so the grid always gets a
                // collection to bind and later row edits have a target.
                this.MyData.DataRows = new ArrayOfDataRow();
            }
            grdCtrl.ItemsSource = this.MyData.DataRows;

            UpdateColumnVisibility();   // 表示設定

            AddNullRowToCheckTableData(); // 12行目用の空行を追加しておく

            NotifyMenuItemInputTypeChanged();
        }

        /// <summary>
        /// Undo/Redo用
        /// キー入力制御
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ThemedWindowBase_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Undo(CTRL + Z)
            if (e.Key == Key.Z && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                // This is a Preview handler on the window, so the shortcuts are caught while the
                // event tunnels down, before focused child editors such as the grid see the keys;
                // Handled stops further processing. The modifier test checks only the Control bit,
                // so Ctrl+Shift+Z also undoes.
                UndoCommand.Execute(sender, this.grdCtrl);
                e.Handled = true;
            }
            // Redo(CTRL + Y)
            if (e.Key == Key.Y && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                // Ctrl+Y redoes under the same rules, including extra modifiers being allowed.
                RedoCommand.Execute(sender, this.grdCtrl);
                e.Handled = true;
            }
        }

        private void ThemedWindowBase_Closing(object sender, CancelEventArgs e)
        {
            // Prompts only when DialogResult is still unset and a history step has been committed
            // through Commit (m_bIsEdited). Closing after DialogResult has been set, or before any
            // committed edit, goes through without a question.
            if ((this.DialogResult == null) && (this.m_bIsEdited == true))
            {
                // 画面を閉じようとするのと DialogResult のチェックのタイミングによって、DialogResult が設定されている場合があるので
                // 未設定状態の時のみ、編集確認メッセージを出すようにします。
                if (MessageBoxBase.ShowQuestionLevelMessage(GetString("MessageBoxText.Q_CancelExecute"), MessageBoxButton.YesNo, MessageBoxResult.No, "#AppName#") == MessageBoxResult.Yes)
                {
                    // DialogResult = null のままで returnするとVisible = false になるだけで終了しない
                    // 確認メッセージの Yes が押されたら DialogResult を dialog.ShowDialog()のfalse で帰るように修正
                    this.DialogResult = false;   // ダイアログをキャンセルで閉じます。
                }
                else
                {
                    // No なら 処理を中断します。
                    this.DialogResult = null;   // DialogResult は未設定状態にします。
                    e.Cancel = true;            // 画面は閉じないようにします。
                }
            }
        }
        /// <summary>
        /// 入力可能文字変更時イベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InputType_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Ignores clicks before setup finishes. A checked menu item changes the type only
            // through the bar editor's EditValue, using the enum's display string, and only when
            // it differs from MyData.InputType, so clicking the already-active item does nothing.
            if (m_bInitialLoad == false) return;

            if (sender != null)
            {
                // メニューアイテム
                if (sender.Equals(MenuItemString))
                {
                    if (MenuItemString.IsChecked == true &&
                        MyData.InputType != EnumInputType.Char)
                    {
                        this.BarItemInputType.EditValue = DisplayStringAttributeCheckTable.GetEnumDisplayString(typeof(EnumInputType), EnumInputType.Char);
                    }
                }
                else if (sender.Equals(MenuItemNumeric))
                {
                    if (MenuItemNumeric.IsChecked == true &&
                        MyData.InputType != EnumInputType.Numeric)
                    {
                        this.BarItemInputType.EditValue = DisplayStringAttributeCheckTable.GetEnumDisplayString(typeof(EnumInputType), EnumInputType.Numeric);
                    }
                }
            }
        }

        /// <summary>
        /// 入力可能文字変更前イベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BarItemInputType_Updating(object sender, EventArgs e)
        {
            // 変更前情報を退避
            this.BackupInputType();
        }


        /// <summary>
        /// 入力可能文字変更時イベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BarItemInputType_Updated(object sender, EventArgs e)
        {
            // Updates the menu items for the new type before recording. The backup taken by
            // BarItemInputType_Updating must already hold the previous type for this Commit to
            // record it.
            if (m_bInitialLoad == false) return;

            // 入力可能文字の設定を反映
            this.NotifyMenuItemInputTypeChanged();
            // Undo/Redo 登録
            Commit( EnumBufferType.InputType );
        }

        /// <summary>
        /// 末尾の禁則文字削除変更前イベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EndCharWhiteSpaceTrimmableUpdating(object sender, EventArgs e)
        {
            // 変更前情報を退避
            this.BackupIsEndCharWhiteSpaceTrimmable();
        }


        /// <summary>
        /// 末尾の禁則文字削除変更時イベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EndCharWhiteSpaceTrimmableUpdated(object sender, EventArgs e)
        {
            // Commits the value backed up in EndCharWhiteSpaceTrimmableUpdating. The Updating and
            // Updated events must fire in that order for the step to hold the previous flag.
            if (m_bInitialLoad == false) return;

            // Undo/Redo 登録
            Commit(EnumBufferType.IsEndCharWhiteSpaceTrimmable);
        }


        /// <summary>
        /// 名称チェック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtName_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            // Checks run in order and the first match decides: length from 1 to MaxLength via
            // LibUI.ValidateString, then whitespace only, then the unchanged name, then duplicates
            // among existing tables.
            string sMessage = string.Empty;

            if (this.MyData == null) return;

            // 文字数のチェック
            if (LibUI.ValidateString(e.Value, false, 1, txtName.MaxLength, EnumValidateType.None,
                GetString("ItemName.CheckTableName"), out sMessage) != EnumValidateResult.OK)
            {
                e.IsValid = false;
                e.SetError(sMessage, ErrorType.Critical);
            }
            // 空白のみはNG
            else if (!string.IsNullOrEmpty(e.Value.ToString())
                && string.IsNullOrEmpty(e.Value.ToString().Trim(' ').Trim('　')))
            {
                // Both the ASCII space and the full-width ideographic space are trimmed. Example:
                // a space followed by a full-width space is non-empty but trims to empty, so it is
                // rejected.
                e.IsValid = false;
                e.SetError( GetString( "Validate.InvalidName"), ErrorType.Critical );
            }
            // 既存チェックテーブル名チェック
            else if (!string.IsNullOrEmpty(m_sOldTableName) && m_sOldTableName == e.Value.ToString())
            {
                // The name the dialog opened with is accepted even though a table with that name
                // exists, because it is this table's own name.
                e.IsValid = true;
            }
            else if (IsExistedCheckTableName(e.Value as string))
            {
                // Example: renaming to a name another table already has fails here, and that name
                // is inserted into the message.
                e.IsValid = false;
                e.SetError(GetString("Validate.IsExistedName", e.Value), ErrorType.Critical);
            }
            else
            {
                e.IsValid = true;
            }
        }

        /// <summary>
        /// チェックテーブル名更新前（Undo用）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtName_Updating(object sender, EventArgs e)
        {
            // Captures the name before the editor writes the new value, for the Name undo step.
            BackupTableName();
        }

    }
}
