/*
 * Handles several jobs for the table settings dialog: loading grid rows from an Excel sheet,
 * showing and hiding the data columns, resetting values in hidden columns, searching visible cells
 * for text, and recording undo snapshots. Each Backup method stores the current value in its own
 * m_oUndo… field, and Commit with the matching EnumBufferType wraps that field into a buffer item
 * and registers it, so the Backup call must come first. The two search methods walk visible rows
 * and columns from a start cell to an end cell and pass each cell to PartialSerchTableData, which
 * moves focus to the first match. Commit, CreateUndoBuffre and RegisterUndoBufferItem do nothing
 * until m_bInitialLoad is true, and nothing is recorded while m_bUndoRedoRun is set or there is no
 * undo manager.
 */
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Table;
using TELRIVIA.MLV5.Common.Table.Data;
using TELRIVIA.MLV5.Common.UndoRedo.Data;
using TELRIVIA.MLV5.Controls;
using System;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Input;

namespace TELRIVIA.MLV5.MLDesign.Table.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// SetTable.xaml の相互作用ロジック
    /// </summary>
    public partial class SetTable : ThemedWindowBase, IDialogUndoRedo
    {
        /// <summary>
        /// ExcelSetting設定ダイアログを開く
        /// </summary>
        /// <returns></returns>
        private EnumResult ShowExcelSettingDialog()
        {
            // ExcelSettings must exist before Clone is called below; the default created here
            // stays on MyData even if the sub-dialog is cancelled.
            if (MyData.ExcelSettings == null)
            {
                MyData.ExcelSettings = new ExcelSettings();
            }

            // The sub-dialog gets the result of Clone rather than the MyData instance, and
            // MyData.ExcelSettings is replaced only when the result is OK.
            var oDlg = new SetExcelField
            {
                DataContext = MyData.ExcelSettings.Clone(),
                InputType = MyData.InputType
            };

            // The out string is discarded; only the result code decides what happens next.
            EnumResult eRet = oDlg.ShowDialog(out string _);
            if (eRet == EnumResult.OK
                && oDlg.DataContext is ExcelSettings oResult
                && oDlg.DataContext != null)
            {
                // Starts empty and is always assigned to MyData.DataRows in the finally block, so
                // on OK the old rows are replaced even when IsShowData is false, the sheet has no
                // rows, or reading fails.
                var oDataRows = new ArrayOfTableItem();
                MyData.ExcelSettings = oResult;
                // BeginDataUpdate is paired with EndDataUpdate in the finally block, so the grid
                // is not left suspended if loading throws.
                grdCtrl.BeginDataUpdate();
                try
                {
                    if (oDlg.IsShowData)
                    {
                        try
                        {
                            // The file name is resolved through Manager.File before reading, and
                            // SetFirstRowDataAsFieldName is passed on to control how the first
                            // sheet row is treated.
                            DataTable oDataTable = LibExcelReader.GetDataTable(Manager.File.GetLoadSaveFilePath(MyData.ExcelSettings.FileName), MyData.ExcelSettings.TableName, MyData.ExcelSettings.SetFirstRowDataAsFieldName);
                            // A sheet with zero data rows shows a warning and leaves the grid with
                            // an empty list.
                            if (oDataTable.Rows.Count < 1)
                            {
                                MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_ExcelDataNoRecord"), MessageBoxButton.OK, null, "#AppName#");
                            }
                            else
                            {
                                for (int i = 0; i < oDataTable.Rows.Count; i++)
                                {
                                    // Rows past the record limit are dropped. Example:
                                    // MaxRecordCount 100 and 150 sheet rows gives rows 0 to 99,
                                    // one warning when i reaches 100, then the loop stops.
                                    if (i >= Manager.Table.MaxRecordCount)
                                    {
                                        MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_ExcelDataOverMaxRecord", Manager.Table.MaxRecordCount), MessageBoxButton.OK, null, "#AppName#");
                                        break;
                                    }
                                    // Each sheet row is mapped into a TableItem using the field
                                    // mapping from the Excel settings.
                                    Manager.Table.GetTableItemFromDataTable(oDataTable, i, MyData.ExcelSettings.ExcelFields, out TableItem oTableItem);
                                    oDataRows.Add(oTableItem);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // Any failure while reading or mapping throws away rows already
                            // collected, so the grid never shows a partial import.
                            HandleException(e, false);
                            MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_ExcelDataGetError"), MessageBoxButton.OK, null, "#AppName#");
                            oDataRows = new ArrayOfTableItem();
                        }
                    }
                }
                finally
                {
                    // Runs on every path after OK, so the grid is rebound and updates resume even
                    // when an exception escapes.
                    MyData.DataRows = oDataRows;
                    // ItemsSource is set again because DataRows now refers to a new list object.
                    grdCtrl.ItemsSource = MyData.DataRows;
                    grdCtrl.EndDataUpdate();
                }
            }

            // Returns the sub-dialog's result so the caller can tell OK from cancel; table data
            // changes only on OK.
            return eRet;
        }
        /// <summary>
        /// データ列の表示を更新
        /// </summary>
        private void UpdateColumnVisibility()
        {
            // Without data or a column selection there is nothing to apply, and the columns keep
            // their current state.
            if (MyData == null)
            {
                return;
            }
            if (MyData.ColumnSelection == null)
            {
                return;
            }

            try
            {
                // BeginInit and EndInit batch all visibility changes so the grid applies the new
                // layout once.
                grdCtrl.BeginInit();
                // Next free display slot. Shown columns take consecutive slots in this fixed
                // order. Example: Number shown (0), ConversionValue hidden (-1), ConversionRange
                // shown (1), Condition shown (2).
                int nVisibleIndex = 0;
                // The Number column is always shown and so always takes slot 0 when it exists.
                if (UpdateColumnVisibility(colNumber, true, nVisibleIndex))
                {
                    nVisibleIndex++;
                }
                if (UpdateColumnVisibility(colConversionValue, MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ConversionValue), nVisibleIndex))
                {
                    nVisibleIndex++;
                }
                if (UpdateColumnVisibility(colConversionRange, MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ConversionRange), nVisibleIndex))
                {
                    nVisibleIndex++;
                }
                if (UpdateColumnVisibility(colCondition, MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.Condition), nVisibleIndex))
                {
                    nVisibleIndex++;
                }
                if (UpdateColumnVisibility(colValueA, MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueA), nVisibleIndex))
                {
                    nVisibleIndex++;
                }
                if (UpdateColumnVisibility(colValueB, MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueB), nVisibleIndex))
                {
                    nVisibleIndex++;
                }
                if (UpdateColumnVisibility(colValueC, MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueC), nVisibleIndex))
                {
                    nVisibleIndex++;
                }
                if (UpdateColumnVisibility(colValueD, MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueD), nVisibleIndex))
                {
                    nVisibleIndex++;
                }
                if (UpdateColumnVisibility(colValueE, MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueE), nVisibleIndex))
                {
                    nVisibleIndex++;
                }
                if (UpdateColumnVisibility(colValueF, MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueF), nVisibleIndex))
                {
                    nVisibleIndex++;
                }
                if (UpdateColumnVisibility(colValueG, MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueG), nVisibleIndex))
                {
                    nVisibleIndex++;
                }
                if (UpdateColumnVisibility(colValueH, MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueH), nVisibleIndex))
                {
                    nVisibleIndex++;
                }
                if (UpdateColumnVisibility(colValueI, MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueI), nVisibleIndex))
                {
                    nVisibleIndex++;
                }
                if (UpdateColumnVisibility(colValueJ, MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueJ), nVisibleIndex))
                {
                    nVisibleIndex++;
                }
            }
            finally
            {
                grdCtrl.EndInit();
            }
        }
        /// <summary>
        /// 列の表示を更新
        /// </summary>
        /// <param name="ColumnObject"></param>
        /// <param name="IsVisible"></param>
        /// <param name="VisibleIndex"></param>
        /// <returns></returns>
        private bool UpdateColumnVisibility(GridColumn ColumnObject, bool IsVisible, int VisibleIndex)
        {
            // A missing column returns false so the caller does not use up a display slot.
            if (ColumnObject == null)
            {
                return false;
            }

            ColumnObject.Visible = IsVisible;
            // Hidden columns get VisibleIndex -1 so they take no slot.
            ColumnObject.VisibleIndex = (ColumnObject.Visible ? VisibleIndex : -1);
            // Returns the value just set, so the caller advances its slot counter only for shown
            // columns.
            return ColumnObject.Visible;
        }
        /// <summary>
        /// 表示がOFFの場合のデータを初期化
        /// </summary>
        private void InitializeHiddenColumnData()
        {
            // Nothing is reset if the data, rows or column selection are missing.
            if (MyData == null || MyData.DataRows == null || MyData.ColumnSelection == null)
            {
                return;
            }

            // A new TableItem supplies the default value for each field; every reset below copies
            // from it.
            var oTableDefaultValue = new TableItem();
            // Values in hidden columns are reset in every row, so hiding a column discards its
            // data, not just its display; shown columns are left as they are.
            foreach (var item in MyData.DataRows)
            {
                // Null entries in the row list are skipped.
                if (item == null)
                {
                    continue;
                }

                if (!MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ConversionValue))
                {
                    item.ConversionValue = oTableDefaultValue.ConversionValue;
                }
                if (!MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ConversionRange))
                {
                    item.ConversionRange = oTableDefaultValue.ConversionRange;
                }
                if (!MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.Condition))
                {
                    item.Condition = oTableDefaultValue.Condition;
                }
                // Value columns A to J are stored in the Values array; the helper copies one slot
                // chosen by EnumTableCell.
                if (!MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueA))
                {
                    InitializeHiddenColumnData(EnumTableCell.A, item, oTableDefaultValue);
                }
                if (!MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueB))
                {
                    InitializeHiddenColumnData(EnumTableCell.B, item, oTableDefaultValue);
                }
                if (!MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueC))
                {
                    InitializeHiddenColumnData(EnumTableCell.C, item, oTableDefaultValue);
                }
                if (!MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueD))
                {
                    InitializeHiddenColumnData(EnumTableCell.D, item, oTableDefaultValue);
                }
                if (!MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueE))
                {
                    InitializeHiddenColumnData(EnumTableCell.E, item, oTableDefaultValue);
                }
                if (!MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueF))
                {
                    InitializeHiddenColumnData(EnumTableCell.F, item, oTableDefaultValue);
                }
                if (!MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueG))
                {
                    InitializeHiddenColumnData(EnumTableCell.G, item, oTableDefaultValue);
                }
                if (!MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueH))
                {
                    InitializeHiddenColumnData(EnumTableCell.H, item, oTableDefaultValue);
                }
                if (!MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueI))
                {
                    InitializeHiddenColumnData(EnumTableCell.I, item, oTableDefaultValue);
                }
                if (!MyData.ColumnSelection.GetColumnVisibility(EnumTableDataColumn.ValueJ))
                {
                    InitializeHiddenColumnData(EnumTableCell.J, item, oTableDefaultValue);
                }
            }
        }
        /// <summary>
        /// 表示がOFFの場合のデータを初期化
        /// </summary>
        /// <param name="Cell"></param>
        /// <param name="RowItem"></param>
        /// <param name="DefaultItem"></param>
        private void InitializeHiddenColumnData(EnumTableCell Cell, TableItem RowItem, TableItem DefaultItem)
        {
            // The cell enum value is used directly as the index into Values.
            int nIndex = (int)Cell;
            if (RowItem == null || RowItem.Values == null)
            {
                return;
            }
            if (DefaultItem == null || DefaultItem.Values == null)
            {
                return;
            }
            // If either array is too short for this slot, the row keeps its value, which avoids an
            // out-of-range index.
            if (((RowItem.Values.Length <= nIndex) || (DefaultItem.Values.Length <= nIndex)))
            {
                return;
            }

            // Copies the default element into the row's matching slot.
            RowItem.Values[nIndex] = DefaultItem.Values[nIndex];
        }
        /// <summary>
        /// テーブルデータにフォーカスを設定
        /// </summary>
        /// <param name="oItem"></param>
        /// <param name="oColumn"></param>
        private void SetFocusTableData(TableItem oItem, GridColumn oColumn)
        {
            // Keyboard focus goes to the grid view first so the editor opened below receives
            // input.
            Keyboard.Focus(grdView);
            // The column is focused and the editor opened only if the row itself could be focused.
            if (grdView.SetGridFocus(oItem))
            {
                grdView.FocusedColumn = oColumn;
                grdView.ShowEditor();
            }
        }
        /// <summary>
        /// [検索]ダイアログ：前に向かってテーブルデータを検索
        /// </summary>
        /// <param name="nStartVisibleRowIndex"></param>
        /// <param name="nEndVisibleRowIndex"></param>
        /// <param name="nStartVisibleColumnIndex"></param>
        /// <param name="nEndVisibleColumnIndex"></param>
        /// <param name="sSearchText"></param>
        /// <returns></returns>
        private bool SearchPrevRow(int nStartVisibleRowIndex, int nEndVisibleRowIndex, int nStartVisibleColumnIndex, int nEndVisibleColumnIndex, string sSearchText)
        {
            // Only the first row searched starts at the given column; each later row starts from
            // the last visible column.
            int nStartColIndex = nStartVisibleColumnIndex;
            int nEndColIndex = grdView.VisibleColumns.Count - 1;
            // Walks visible row indexes downward from the start row to the end row, both included.
            for (int i = nStartVisibleRowIndex; i >= nEndVisibleRowIndex; i--)
            {
                // Visible positions are turned into row handles; handles that IsDataRowHandle
                // rejects are skipped.
                int nStartRowIndex = grdCtrl.GetRowHandleByVisibleIndex(i);
                if (MlGridView.IsDataRowHandle(nStartRowIndex))
                {
                    // The list index is used directly on MyData.DataRows, which is the grid's
                    // ItemsSource.
                    int nListIndex = grdCtrl.GetListIndexByRowHandle(nStartRowIndex);
                    if (MyData.DataRows == null || MyData.DataRows.Count < 1)
                    {
                        return false;
                    }
                    TableItem oItem = MyData.DataRows[nListIndex];
                    if (oItem != null)
                    {
                        // Scans columns right to left and stops at 1, so visible column 0, the
                        // slot UpdateColumnVisibility gives to colNumber, is never searched.
                        for (int j = nStartColIndex; j >= 1; j--)
                        {
                            // A start column beyond the last visible column is skipped.
                            if (j <= nEndColIndex)
                            {
                                if (j < 1)
                                {
                                    break;
                                }

                                // The first match moves focus to that cell and ends the search
                                // with true.
                                if (this.PartialSerchTableData(oItem, grdView.VisibleColumns[j], sSearchText))
                                {
                                    return true;
                                }
                                else
                                {
                                    // Stops once the end cell has been checked without a match.
                                    // Example: end row 2, end column 3 checks row 2 from its start
                                    // column down to 3, then returns false without checking
                                    // columns 2 and 1.
                                    if ((i == nEndVisibleRowIndex) && (j == nEndVisibleColumnIndex))
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                        // Later rows resume from the last visible column, so the scan runs cell by
                        // cell across row boundaries.
                        nStartColIndex = nEndColIndex;
                    }
                }
            }
            // The whole range was checked without a match.
            return false;
        }
        /// <summary>
        /// [検索]ダイアログ：後に向かってテーブルデータを検索
        /// </summary>
        /// <param name="nStartVisibleRowIndex"></param>
        /// <param name="nEndVisibleRowIndex"></param>
        /// <param name="nStartVisibleColumnIndex"></param>
        /// <param name="nEndVisibleColumnIndex"></param>
        /// <param name="sSearchText"></param>
        /// <returns></returns>
        private bool SearchNextRow(int nStartVisibleRowIndex, int nEndVisibleRowIndex, int nStartVisibleColumnIndex, int nEndVisibleColumnIndex, string sSearchText)
        {
            // Only the first row searched starts at the given column; each later row starts from
            // column 1.
            int nStartColIndex = nStartVisibleColumnIndex;
            int nEndColIndex = grdView.VisibleColumns.Count - 1;
            // Walks visible row indexes upward from the start row to the end row, both included.
            for (int i = nStartVisibleRowIndex; i <= nEndVisibleRowIndex; i++)
            {
                // Visible positions are turned into row handles; handles that IsDataRowHandle
                // rejects are skipped.
                int nStartRowIndex = grdCtrl.GetRowHandleByVisibleIndex(i);
                if (MlGridView.IsDataRowHandle(nStartRowIndex))
                {
                    // The list index is used directly on MyData.DataRows, which is the grid's
                    // ItemsSource.
                    int nListIndex = grdCtrl.GetListIndexByRowHandle(nStartRowIndex);
                    if (MyData.DataRows == null || MyData.DataRows.Count < 1)
                    {
                        return false;
                    }
                    TableItem oItem = MyData.DataRows[nListIndex];
                    if (oItem != null)
                    {
                        // Scans columns left to right up to the last visible column.
                        for (int j = nStartColIndex; j <= nEndColIndex; j++)
                        {
                            // Column 0, the slot used by colNumber, is never searched.
                            if (j >= 1)
                            {
                                if (j > nEndColIndex)
                                {
                                    break;
                                }

                                // The first match moves focus to that cell and ends the search
                                // with true.
                                if (this.PartialSerchTableData(oItem, grdView.VisibleColumns[j], sSearchText))
                                {
                                    return true;
                                }
                                else
                                {
                                    // Stops once the end cell has been checked without a match, so
                                    // cells after it on the end row are not searched.
                                    if ((i == nEndVisibleRowIndex) && (j == nEndVisibleColumnIndex))
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                        // Later rows restart from column 1, so the scan runs cell by cell across
                        // row boundaries.
                        nStartColIndex = 1;
                    }
                }
            }
            // The whole range was checked without a match.
            return false;
        }
        /// <summary>
        /// [検索]ダイアログ：テーブルデータを検索
        /// </summary>
        /// <param name="oItem"></param>
        /// <param name="oColumn"></param>
        /// <param name="sSerchData"></param>
        /// <param name="bIsMoveFocus"></param>
        /// <returns></returns>
        private bool PartialSerchTableData(TableItem oItem, GridColumn oColumn, string sSerchData, bool bIsMoveFocus = true)
        {
            // The column is identified by comparing it with the dialog's own column fields; any
            // other column, such as colNumber, falls through and returns false.
            if (oColumn.Equals(colConversionValue))
            {
                // String.IndexOf(string) compares case-sensitively using the current culture; an
                // empty search text matches any non-null value.
                if (((oItem.ConversionValue != null) && (oItem.ConversionValue.IndexOf(sSerchData) >= 0)))
                {
                    // Passing false for bIsMoveFocus lets a caller test a cell for a match without
                    // moving focus.
                    if (bIsMoveFocus)
                    {
                        this.SetFocusTableData(oItem, oColumn);
                    }
                    return true;
                }
            }
            else if (oColumn.Equals(colConversionRange))
            {
                if (((oItem.ConversionRange != null) && (oItem.ConversionRange.IndexOf(sSerchData) >= 0)))
                {
                    if (bIsMoveFocus)
                    {
                        this.SetFocusTableData(oItem, oColumn);
                    }
                    return true;
                }
            }
            else if (oColumn.Equals(colCondition))
            {
                // Condition is matched against its display string, so the search finds what the
                // user sees rather than the enum name.
                string sCondition = DisplayStringAttributeTable.GetEnumDisplayString(typeof(EnumTableCondition), oItem.Condition);
                if (sCondition.IndexOf(sSerchData) >= 0)
                {
                    if (bIsMoveFocus)
                    {
                        SetFocusTableData(oItem, oColumn);
                    }
                    return true;
                }
            }
            else if (oColumn.Equals(colValueA))
            {
                // Value cells are read from the Values slot named by EnumTableCell; a missing or
                // too-short array counts as no match.
                int nColumn = (int)EnumTableCell.A;
                if ((oItem.Values != null) && (((oItem.Values.Length > nColumn) && (oItem.Values[nColumn].IndexOf(sSerchData) >= 0))))
                {
                    if (bIsMoveFocus)
                    {
                        SetFocusTableData(oItem, oColumn);
                    }
                    return true;
                }
            }
            else if (oColumn.Equals(colValueB))
            {
                int nColumn = (int)EnumTableCell.B;
                if ((oItem.Values != null) && (((oItem.Values.Length > nColumn) && (oItem.Values[nColumn].IndexOf(sSerchData) >= 0))))
                {
                    if (bIsMoveFocus)
                    {
                        SetFocusTableData(oItem, oColumn);
                    }
                    return true;
                }
            }
            else if (oColumn.Equals(colValueC))
            {
                int nColumn = (int)EnumTableCell.C;
                if ((oItem.Values != null) && (((oItem.Values.Length > nColumn) && (oItem.Values[nColumn].IndexOf(sSerchData) >= 0))))
                {
                    if (bIsMoveFocus)
                    {
                        SetFocusTableData(oItem, oColumn);
                    }
                    return true;
                }
            }
            else if (oColumn.Equals(colValueD))
            {
                int nColumn = (int)EnumTableCell.D;
                if ((oItem.Values != null) && (((oItem.Values.Length > nColumn) && (oItem.Values[nColumn].IndexOf(sSerchData) >= 0))))
                {
                    if (bIsMoveFocus)
                    {
                        SetFocusTableData(oItem, oColumn);
                    }
                    return true;
                }
            }
            else if (oColumn.Equals(colValueE))
            {
                int nColumn = (int)EnumTableCell.E;
                if ((oItem.Values != null) && (((oItem.Values.Length > nColumn) && (oItem.Values[nColumn].IndexOf(sSerchData) >= 0))))
                {
                    if (bIsMoveFocus)
                    {
                        SetFocusTableData(oItem, oColumn);
                    }
                    return true;
                }
            }
            else if (oColumn.Equals(colValueF))
            {
                int nColumn = (int)EnumTableCell.F;
                if ((oItem.Values != null) && (((oItem.Values.Length > nColumn) && (oItem.Values[nColumn].IndexOf(sSerchData) >= 0))))
                {
                    if (bIsMoveFocus)
                    {
                        SetFocusTableData(oItem, oColumn);
                    }
                    return true;
                }
            }
            else if (oColumn.Equals(colValueG))
            {
                int nColumn = (int)EnumTableCell.G;
                if ((oItem.Values != null) && (((oItem.Values.Length > nColumn) && (oItem.Values[nColumn].IndexOf(sSerchData) >= 0))))
                {
                    if (bIsMoveFocus)
                    {
                        SetFocusTableData(oItem, oColumn);
                    }
                    return true;
                }
            }
            else if (oColumn.Equals(colValueH))
            {
                int nColumn = (int)EnumTableCell.H;
                if ((oItem.Values != null) && (((oItem.Values.Length > nColumn) && (oItem.Values[nColumn].IndexOf(sSerchData) >= 0))))
                {
                    if (bIsMoveFocus)
                    {
                        SetFocusTableData(oItem, oColumn);
                    }
                    return true;
                }
            }
            else if (oColumn.Equals(colValueI))
            {
                int nColumn = (int)EnumTableCell.I;
                if ((oItem.Values != null) && (((oItem.Values.Length > nColumn) && (oItem.Values[nColumn].IndexOf(sSerchData) >= 0))))
                {
                    if (bIsMoveFocus)
                    {
                        SetFocusTableData(oItem, oColumn);
                    }
                    return true;
                }
            }
            else if (oColumn.Equals(colValueJ))
            {
                int nColumn = (int)EnumTableCell.J;
                if ((oItem.Values != null) && (((oItem.Values.Length > nColumn) && (oItem.Values[nColumn].IndexOf(sSerchData) >= 0))))
                {
                    if (bIsMoveFocus)
                    {
                        SetFocusTableData(oItem, oColumn);
                    }
                    return true;
                }
            }

            // Reached when the column is not recognised or its text does not contain the search
            // string.
            return false;
        }

        /// <summary>
        /// バッファ用：テーブル名
        /// </summary>
        private void BackupTableName()
        {
            // Skipped while undo or redo is running and when there is no undo manager, so no
            // snapshot is taken in those cases.
            if (!m_bUndoRedoRun && m_oDialogUndoRedoManager != null)
            {
                // The field is replaced by a new one-item list holding the name at call time;
                // Commit with EnumBufferType.Name registers it.
                m_oUndoTableNameInfos = new ArrayOfUndoTableNameInfo();
                m_oUndoTableNameInfos.Add(UndoTableNameInfo.Create(MyData.Name));
            }
        }
        /// <summary>
        /// バッファ用：テーブル種類
        /// </summary>
        private void BackupTableType()
        {
            if (!m_bUndoRedoRun && m_oDialogUndoRedoManager != null)
            {
                m_oUndoTableTypeInfos = new ArrayOfUndoTableTypeInfo();
                // Holds the table type at call time; Commit with EnumBufferType.Type registers it.
                m_oUndoTableTypeInfos.Add(UndoTableTypeInfo.Create(MyData.Type));
            }
        }
        /// <summary>
        /// バッファ用：入力種類
        /// </summary>
        private void BackupInputType()
        {
            if (!m_bUndoRedoRun && m_oDialogUndoRedoManager != null)
            {
                m_oUndoInputTypeInfos = new ArrayOfUndoInputTypeInfo();
                // Holds the input type at call time; Commit with EnumBufferType.InputType
                // registers it.
                m_oUndoInputTypeInfos.Add(UndoInputTypeInfo.Create(MyData.InputType));
            }
        }
        /// <summary>
        /// バッファ用：マスク文字無効
        /// </summary>
        private void BackupIsMaskCharDisable()
        {
            if (!m_bUndoRedoRun && m_oDialogUndoRedoManager != null)
            {
                m_oUndoIsMaskCharDisableInfos = new ArrayOfUndoIsMaskCharDisableInfo();
                // Holds the flag at call time; Commit with EnumBufferType.IsMaskCharDisable
                // registers it.
                m_oUndoIsMaskCharDisableInfos.Add(UndoIsMaskCharDisableInfo.Create(MyData.IsMaskCharDisable));
            }
        }
        /// <summary>
        /// バッファ用：終端の文字は空白をトリム可能
        /// </summary>
        private void BackupIsEndCharWhiteSpaceTrimmable()
        {
            if (!m_bUndoRedoRun && m_oDialogUndoRedoManager != null)
            {
                m_oUndoIsEndCharWhiteSpaceTrimmableInfos = new ArrayOfUndoIsEndCharWhiteSpaceTrimmableInfo();
                // Holds the flag at call time; Commit with
                // EnumBufferType.IsEndCharWhiteSpaceTrimmable registers it.
                m_oUndoIsEndCharWhiteSpaceTrimmableInfos.Add(UndoIsEndCharWhiteSpaceTrimmable.Create(MyData.IsEndCharWhiteSpaceTrimmable));
            }
        }
        /// <summary>
        /// バッファ用：テーブルデータ
        /// </summary>
        private void BackupDataRows()
        {
            try
            {
                if (!m_bUndoRedoRun && m_oDialogUndoRedoManager != null)
                {
                    // The null row is removed first so it is not part of the snapshot.
                    this.DeleteNullRowFromTableData();
                    m_oUndoDataRowsInfos = new ArrayOfUndoDataRowsInfo();
                    m_oUndoDataRowsInfos.Add(UndoDataRowsInfo.Create(MyData.DataRows));
                }
            }
            finally
            {
                // Runs in finally, so the null row is added back even if creating the snapshot
                // throws.
                this.AddNullRowToTableData();
            }
        }
        /// <summary>
        /// バッファ用：テーブルデータ
        /// </summary>
        private void BackupDataRowItem(EnumObjectEditType eEditType, int nIndex, TableItem oDataRowItem)
        {
            if (!m_bUndoRedoRun && m_oDialogUndoRedoManager != null)
            {
                m_oUndoDataRowItemInfos = new ArrayOfUndoDataRowItemInfo();
                // Records the edit type, row index and row item so a single-row change can be
                // undone without copying the whole table.
                m_oUndoDataRowItemInfos.Add(UndoDataRowItemInfo.Create(eEditType, nIndex, oDataRowItem));
            }
        }
        /// <summary>
        /// バッファ用：データ列の表示
        /// </summary>
        private void BackupColumnVisibility()
        {
            if (!m_bUndoRedoRun && m_oDialogUndoRedoManager != null)
            {
                m_oUndoColumnVisibilityInfos = new ArrayOfUndoColumnVisibilityInfo();
                // Holds the column selection at call time; Commit with
                // EnumBufferType.ColumnVisibility registers it.
                m_oUndoColumnVisibilityInfos.Add(UndoColumnVisibilityInfo.Create(MyData.ColumnSelection));
            }
        }
        /// <summary>
        /// バッファ用：ODBC接続情報
        /// </summary>
        private void BackupOdbcSettings()
        {
            if (!m_bUndoRedoRun && m_oDialogUndoRedoManager != null)
            {
                m_oUndoOdbcSettingsInfos = new ArrayOfUndoOdbcSettingsInfo();
                // Holds the ODBC settings at call time; Commit with EnumBufferType.OdbcSettings
                // registers it.
                m_oUndoOdbcSettingsInfos.Add(UndoOdbcSettingsInfo.Create(MyData.OdbcSettings));
            }
        }
        /// <summary>
        /// バッファ用：Excel読込み設定
        /// </summary>
        private void BackupExcelSettings()
        {
            if (!m_bUndoRedoRun && m_oDialogUndoRedoManager != null)
            {
                m_oUndoExcelSettingsInfos = new ArrayOfUndoExcelSettingsInfo();
                // Holds the Excel settings at call time; Commit with EnumBufferType.ExcelSettings
                // registers it.
                m_oUndoExcelSettingsInfos.Add(UndoExcelSettingsInfo.Create(MyData.ExcelSettings));
            }
        }
        /// <summary>
        /// バッファ用：フィールド個別設定
        /// </summary>
        private void BackupFieldSettings()
        {
            if (!m_bUndoRedoRun && m_oDialogUndoRedoManager != null)
            {
                m_oUndoFieldSettingsInfos = new ArrayOfUndoFieldSettingsInfo();
                // Holds the field settings at call time; Commit with EnumBufferType.FieldSettings
                // registers it.
                m_oUndoFieldSettingsInfos.Add(UndoFieldSettingsInfo.Create(MyData.FieldSettings));
            }
        }
        /// <summary>
        /// バッファ用：ソート情報
        /// </summary>
        /// <param name="eOldSortOrder"></param>
        /// <param name="eOldKey"></param>
        /// <param name="eNewSortOrder"></param>
        /// <param name="eNewKey"></param>
        private void BackupSortInfo(EnumSortOrder eOldSortOrder, EnumTableDataColumn eOldKey, EnumSortOrder eNewSortOrder, EnumTableDataColumn eNewKey)
        {
            try
            {
                if (!m_bUndoRedoRun && m_oDialogUndoRedoManager != null)
                {
                    // The null row is removed first so it is not part of the snapshot.
                    this.DeleteNullRowFromTableData();
                    m_oUndoSortInfos = new ArrayOfUndoSortInfo();
                    // Only when the old sort order is None is a clone of the whole table stored;
                    // for any other old order null is passed and the record holds just the orders
                    // and keys.
                    TELRIVIA.MLV5.Common.Table.Data.Table oOldDataTable = eOldSortOrder == EnumSortOrder.None ? (MyData.Clone() as TELRIVIA.MLV5.Common.Table.Data.Table) : null;
                    m_oUndoSortInfos.Add(UndoSortInfo.Create(eOldSortOrder, eOldKey, eNewSortOrder, eNewKey, oOldDataTable));
                }
            }
            finally
            {
                // Runs in finally, so the null row is added back even if building the sort record
                // throws.
                this.AddNullRowToTableData();
            }
        }

        /// <summary>
        /// バッファ記録
        /// </summary>
        /// <param name="eBufferType"></param>
        private void Commit(EnumBufferType eBufferType)
        {
            // Nothing is recorded until m_bInitialLoad is set, so changes made while the dialog is
            // loading create no undo entries.
            if (!m_bInitialLoad)
            {
                return;
            }
            if (!m_bUndoRedoRun && m_oDialogUndoRedoManager != null)
            {
                // A new buffer item is created for this single change, using TypeName as both
                // arguments.
                BufferItem oUndo = m_oDialogUndoRedoManager.UndoRedo.CreateBufferItem(TypeName, TypeName);
                // Each case wraps the field filled by the matching Backup method; an
                // EnumBufferType value with no case registers the item without setting buffer
                // items.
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
                        oUndo.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(this.m_oUndoDataRowItemInfos));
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
                // Registering puts this change on the dialog's undo stack.
                m_oDialogUndoRedoManager.UndoRedo.RegisterUndoBufferItem(oUndo);
                // The edited flag is set by the first registered change and is never cleared here.
                if (!m_bIsEdited)
                {
                    m_bIsEdited = true;
                }
            }
        }
        /// <summary>
        /// バッファ記録
        /// </summary>
        /// <returns></returns>
        private void CreateUndoBuffre(out BufferItem oUndo)
        {
            // The out value stays null when recording is off, so callers must allow for a null
            // item.
            oUndo = null;
            if (!m_bInitialLoad)
            {
                return;
            }
            if (!m_bUndoRedoRun && m_oDialogUndoRedoManager != null)
            {
                // Lets a caller add several entries to one item before passing it to
                // RegisterUndoBufferItem.
                oUndo = m_oDialogUndoRedoManager.UndoRedo.CreateBufferItem(TypeName, TypeName);
            }
        }
        /// <summary>
        /// バッファ記録
        /// </summary>
        /// <param name="oUndo"></param>
        private void RegisterUndoBufferItem(BufferItem oUndo)
        {
            // Uses the same guards as Commit; unlike Commit it does not set m_bIsEdited.
            if (!m_bInitialLoad)
            {
                return;
            }
            if (m_bUndoRedoRun == false && m_oDialogUndoRedoManager != null)
            {
                m_oDialogUndoRedoManager.UndoRedo.RegisterUndoBufferItem(oUndo);
            }
        }
    }
}
