/*
 * These private helpers of the check table dialog reset hidden columns to defaults, build the
 * condition choices, move keyboard focus to grid cells, search cell text forwards or backwards,
 * and take undo snapshots. The two row-scanning searches walk visible row and column indexes of
 * grdView. They hand each cell to PartialSerchCheckTableData, which maps the grid column to one of
 * five items in the row and to its Value, Range or Condition field, tests for the search text and,
 * on a hit, focuses that cell through SetFocusCheckTableData. Each backup method stores a
 * single-entry snapshot of the name, input type, trimming flag or data rows in a field read by the
 * undo/redo logic. The backups do nothing while an undo or redo is running or when no undo manager
 * exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.ServiceModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using DevExpress.Xpf;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.CheckTable;
using TELRIVIA.MLV5.Controls;
using CheckTableData = TELRIVIA.MLV5.Common.CheckTable.Data;



namespace TELRIVIA.MLV5.MLDesign.CheckTable.UI.Dialog
{
    /// <summary>
    /// SetCheckTable.xaml に対する相互作用ロジック
    /// </summary>
    public partial class SetCheckTable : ThemedWindowBase
                                       , IDialogUndoRedo
    {
        #region - Private Method Definitions -

        /// <summary>
        /// 非選択列の値復元の処理
        /// </summary>
        private void InitializeHiddenColumnData()
        {
            // Returns without change when the dialog data, its rows or its column visibility
            // settings are missing, since every step below reads all three.
            if (MyData == null || MyData.DataRows == null || MyData.ColumnSelection == null) { return; }

            // A freshly created item array supplies the default Value, Range and Condition for
            // each item slot. It is built once, before the loop, and read for every row.
            CheckTableData.ArrayOfCheckTableDataItem oInitItems = CheckTableData.ArrayOfCheckTableDataItem.Create();

            // Each element of DataRows is one grid row holding an array of check items.
            foreach (CheckTableData.ArrayOfCheckTableDataItem oEditItems in MyData.DataRows)
            {
                // Rows that are null, or whose item count differs from the default array, are left
                // untouched. Indexes 0 through 4 are read, so a matching row must hold at least
                // five items.
                if (oEditItems != null && oEditItems.Count == oInitItems.Count)
                {
                    // テスト値
                    if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Value1) == false)
                    {
                        // For each column the user has hidden, the matching field goes back to its
                        // default, so values typed earlier into a now-invisible column do not stay
                        // in the data. For example, with Value1 hidden and Range1 visible, only
                        // item 0's Value is reset and its Range is kept.
                        oEditItems[0].Value = oInitItems[0].Value;
                    }

                    // 範囲
                    if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Range1) == false)
                    {
                        oEditItems[0].Range = oInitItems[0].Range;
                    }

                    // 条件
                    if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Condition1) == false)
                    {
                        oEditItems[0].Condition = oInitItems[0].Condition;
                    }

                    // テスト値01
                    if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Value2) == false)
                    {
                        // Columns numbered 2 to 5 map to item indexes 1 to 4, while the labels
                        // above number them 01 to 04.
                        oEditItems[1].Value = oInitItems[1].Value;
                    }

                    // 範囲01
                    if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Range2) == false)
                    {
                        oEditItems[1].Range = oInitItems[1].Range;
                    }

                    // 条件01
                    if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Condition2) == false)
                    {
                        oEditItems[1].Condition = oInitItems[1].Condition;
                    }

                    // テスト値02
                    if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Value3) == false)
                    {
                        oEditItems[2].Value = oInitItems[2].Value;
                    }

                    // 範囲02
                    if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Range3) == false)
                    {
                        oEditItems[2].Range = oInitItems[2].Range;
                    }

                    // 条件02
                    if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Condition3) == false)
                    {
                        oEditItems[2].Condition = oInitItems[2].Condition;
                    }

                    // テスト値03
                    if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Value4) == false)
                    {
                        oEditItems[3].Value = oInitItems[3].Value;
                    }

                    // 範囲03
                    if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Range4) == false)
                    {
                        oEditItems[3].Range = oInitItems[3].Range;
                    }

                    // 条件03
                    if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Condition4) == false)
                    {
                        oEditItems[3].Condition = oInitItems[3].Condition;
                    }

                    // テスト値04
                    if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Value5) == false)
                    {
                        oEditItems[4].Value = oInitItems[4].Value;
                    }

                    // 範囲04
                    if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Range5) == false)
                    {
                        oEditItems[4].Range = oInitItems[4].Range;
                    }

                    // 条件04
                    if (MyData.ColumnSelection.GetColumnVisibility(EnumCheckTableDataColumn.Condition5) == false)
                    {
                        oEditItems[4].Condition = oInitItems[4].Condition;
                    }
                }
            }
        }

        /// <summary>
        /// チェック条件のコンボアイテム作成
        /// </summary>
        private List<ComboBoxEditItem> CreateTestCheckConditionItems()
        {
            // Builds the five choices offered for the check condition selector.
            List<ComboBoxEditItem> listItem = new List<ComboBoxEditItem>();

            // Content and Tag both carry the 1-based number. So i = 0 gives an item showing 1 with
            // Tag 1, and i = 4 gives 5.
            for (int i = 0; i < 5; i++)
            {
                ComboBoxEditItem oItem = new ComboBoxEditItem()
                {
                    Content = i + 1,
                    Tag = i + 1,
                };

                listItem.Add(oItem);
            }

            return listItem;
        }

        /// <summary>
        /// 指定したセルをフォーカスする処理
        /// </summary>
        /// <param name="oItem"></param>
        /// <param name="oColumn"></param>
        private void SetFocusCheckTableData(CheckTableData.ArrayOfCheckTableDataItem oItem, DevExpress.Xpf.Grid.GridColumn oColumn)
        {
            // The grid view takes keyboard focus before the row is selected. The column is set and
            // the editor opened only when SetGridFocus returns true; on false, the focused column
            // and editor state are left as they were.
            Keyboard.Focus(grdView);
            if (grdView.SetGridFocus(oItem) == true)
            {
                // The column is set after the row, so the editor opens on the cell at this row and
                // column.
                grdView.FocusedColumn = oColumn;
                grdView.ShowEditor();
            }
        }
        /// <summary>
        /// 指定したセルをフォーカスする処理(検査値列用)
        /// </summary>
        private void SetFocusCheckTableValueColumn(CheckTableData.ArrayOfCheckTableDataItem oItem, int nSetIndex)
        {
            // nSetIndex 0 to 4 selects the Value column of item 1 to 5; for example, 2 focuses
            // col3Value. Any other index leaves the focused column unchanged, and ShowEditor then
            // runs on whatever column already has focus.
            Keyboard.Focus(grdView);
            if (grdView.SetGridFocus(oItem) == true)
            {
                if (nSetIndex == 0)
                {
                    grdView.FocusedColumn = col1Value;
                }
                else if (nSetIndex == 1)
                {
                    grdView.FocusedColumn = col2Value;
                }
                else if (nSetIndex == 2)
                {
                    grdView.FocusedColumn = col3Value;
                }
                else if (nSetIndex == 3)
                {
                    grdView.FocusedColumn = col4Value;
                }
                else if (nSetIndex == 4)
                {
                    grdView.FocusedColumn = col5Value;
                }
                grdView.ShowEditor();
            }
        }

        /// <summary>
        /// 指定したセルをフォーカスする処理(範囲列用)
        /// </summary>
        private void SetFocusCheckTableRangeColumn(CheckTableData.ArrayOfCheckTableDataItem oItem, int nSetIndex)
        {
            // Same mapping as the Value variant, but onto the Range columns: nSetIndex 0 focuses
            // col1Range and 4 focuses col5Range. Other indexes keep the current column.
            Keyboard.Focus(grdView);
            if (grdView.SetGridFocus(oItem) == true)
            {
                if (nSetIndex == 0)
                {
                    grdView.FocusedColumn = col1Range;
                }
                else if (nSetIndex == 1)
                {
                    grdView.FocusedColumn = col2Range;
                }
                else if (nSetIndex == 2)
                {
                    grdView.FocusedColumn = col3Range;
                }
                else if (nSetIndex == 3)
                {
                    grdView.FocusedColumn = col4Range;
                }
                else if (nSetIndex == 4)
                {
                    grdView.FocusedColumn = col5Range;
                }
                grdView.ShowEditor();
            }
        }

        /// <summary>
        /// 指定行へ戻って文字列を探す
        /// </summary>
        /// <param name="n32StartVisibleRowIndex"></param>
        /// <param name="n32EndVisibleRowIndex"></param>
        /// <param name="nStartVisibleColumnIndex"></param>
        /// <param name="nEndVisibleColumnIndex"></param>
        /// <param name="sSearchText"></param>
        bool SearchPrevRow(int n32StartVisibleRowIndex, int n32EndVisibleRowIndex,
                           int nStartVisibleColumnIndex, int nEndVisibleColumnIndex, string sSearchText)
        {
            // Searches backwards from visible row n32StartVisibleRowIndex down to
            // n32EndVisibleRowIndex. In the first data row the scan starts at
            // nStartVisibleColumnIndex; in later data rows it starts at the last visible column.
            // It always stops at column 1, so visible column 0 is never searched.
            int n32StartVisibleColumnIndex = nStartVisibleColumnIndex;
            // Highest visible column index; column indexes above it are skipped, so a start index
            // past the right edge behaves like the last column.
            int n32EndVisibleColumnIndex = grdView.VisibleColumns.Count - 1;

            // Row indexes are visible positions. Each is turned into a row handle and then into an
            // index into MyData.DataRows, so the data row read is the one the grid places at that
            // position.
            for (int row = n32StartVisibleRowIndex; row >= n32EndVisibleRowIndex; row--)
            {
                // 行ハンドルを取得
                int nRowHandle = this.grdCtrl.GetRowHandleByVisibleIndex(row);
                // Handles that are not data rows are passed over. The start column is not reset
                // for them, so the first-row start column carries over to the next data row.
                if (MlGridView.IsDataRowHandle(nRowHandle) == true)
                {
                    // 行ハンドルに対応したデータインデックスを取得
                    int nDataIndex = this.grdCtrl.GetListIndexByRowHandle(nRowHandle);
                    // A missing or empty data list ends the search with no match.
                    if ((MyData.DataRows == null) || (MyData.DataRows.Count < 1))
                    {
                        return false;
                    }

                    CheckTableData.ArrayOfCheckTableDataItem oRowData = MyData.DataRows[nDataIndex];
                    if (oRowData != null)
                    {
                        // Columns are scanned right to left within the row.
                        for (int col = n32StartVisibleColumnIndex; col >= 1; col--)
                        {
                            if (col > n32EndVisibleColumnIndex)
                            {
                                continue;
                            }
                            if (col < 1)
                            {
                                // 見えるカラムが無いので次の行へ
                                break;
                            }

                            // カラムの存否チェック
                            if (PartialSerchCheckTableData(oRowData, grdView.VisibleColumns[col], sSearchText) == true)
                            {
                                // A hit has already moved focus to the cell, because
                                // PartialSerchCheckTableData is called with its default of moving
                                // focus.
                                return true;
                            }

                            // 検索終了位置の判定
                            if ((row == n32EndVisibleRowIndex) && (col == nEndVisibleColumnIndex))
                            {
                                // The end cell is tested before this check, so it is included in
                                // the search. Example: with visible columns 0 to 3, start (row 6,
                                // col 2) and end (row 5, col 3), the search tests (6,2), (6,1),
                                // then (5,3) and stops there.
                                return false;
                            }
                        }

                        // 検索開始カラムの初期化
                        n32StartVisibleColumnIndex = n32EndVisibleColumnIndex;
                    }
                }
            }

            // Reached when the rows run out before the end cell is tested, for example when
            // nEndVisibleColumnIndex is 0 or when the end row is not a data row.
            return false;
        }

        /// <summary>
        /// 次行へ進んで文字列を探す
        /// </summary>
        /// <param name="n32StartVisibleRowIndex"></param>
        /// <param name="n32EndVisibleRowIndex"></param>
        /// <param name="nStartVisibleColumnIndex"></param>
        /// <param name="nEndVisibleColumnIndex"></param>
        /// <param name="sSearchText"></param>
        bool SearchNextRow(int n32StartVisibleRowIndex, int n32EndVisibleRowIndex,
                           int nStartVisibleColumnIndex, int nEndVisibleColumnIndex, string sSearchText)
        {
            // Works like SearchPrevRow but moves downwards and left to right. The first data row
            // is scanned from nStartVisibleColumnIndex, later data rows from column 1, and each
            // row up to the last visible column.
            int n32StartVisibleColumnIndex = nStartVisibleColumnIndex;
            int n32EndVisibleColumnIndex = grdView.VisibleColumns.Count - 1;

            for (int row = n32StartVisibleRowIndex; row <= n32EndVisibleRowIndex; row++)
            {
                // 行ハンドルを取得
                int nRowHandle = this.grdCtrl.GetRowHandleByVisibleIndex(row);
                // Non-data handles are skipped here as well, and the start column is kept for the
                // next data row.
                if (MlGridView.IsDataRowHandle(nRowHandle) == true)
                {
                    // 行ハンドルに対応したデータインデックスを取得
                    int nDataIndex = this.grdCtrl.GetListIndexByRowHandle(nRowHandle);
                    // A missing or empty data list ends the search with no match.
                    if ((MyData.DataRows == null) || (MyData.DataRows.Count < 1))
                    {
                        return false;
                    }

                    CheckTableData.ArrayOfCheckTableDataItem oRowData = MyData.DataRows[nDataIndex];
                    if (oRowData != null)
                    {
                        for (int col = n32StartVisibleColumnIndex; col <= n32EndVisibleColumnIndex; col++)
                        {
                            // Column 0 is passed over, so a start index of 0 behaves like 1.
                            if (col < 1)
                            {
                                continue;
                            }
                            if (col > n32EndVisibleColumnIndex)
                            {
                                // 見えるカラムが無いので次の行へ
                                break;
                            }

                            // カラムの存否チェック
                            if (PartialSerchCheckTableData(oRowData, grdView.VisibleColumns[col], sSearchText) == true)
                            {
                                // The matching cell is already focused and its editor shown when
                                // this returns.
                                return true;
                            }

                            // 検索終了位置の判定
                            if ((row == n32EndVisibleRowIndex) && (col == nEndVisibleColumnIndex))
                            {
                                // Example: with visible columns 0 to 3, start (row 2, col 3) and
                                // end (row 3, col 1), the search tests (2,3), then (3,1), and
                                // stops after (3,1) with no match.
                                return false;
                            }
                        }

                        // 次の検索開始カラムの初期化
                        n32StartVisibleColumnIndex = 1;
                    }
                }
            }

            // Reached when the rows run out before the end cell is tested, e.g. when the end row
            // is not a data row or nEndVisibleColumnIndex is 0.
            return false;
        }

        /// <summary>
        /// チェック表データを部分検索する処理
        /// </summary>
        /// <param name="oRowData">行データ</param>
        /// <param name="oColumn">対象カラム</param>
        /// <param name="sSerchData">探す文字列</param>
        /// <param name="bIsMoveFocus">フォーカス移動実行可否フラグ（実行：true）</param>
        /// <returns>文字列を含む場合：true, 含まない場合：false</returns>
        private bool PartialSerchCheckTableData(CheckTableData.ArrayOfCheckTableDataItem oRowData, DevExpress.Xpf.Grid.GridColumn oColumn, string sSerchData, bool bIsMoveFocus = true)
        {
            // Compares oColumn with each of the fifteen known columns. colNValue, colNRange and
            // colNCondition select item N-1 of the row and its Value, Range or Condition. A null
            // column, or one outside that set, gives false. oRowData must not be null, since its
            // Count is read without a check.
            if (oColumn != null)
            {
                if (oColumn.Equals(col1Value))
                {
                    // テスト値
                    int n32Result = 0;
                    // Value is searched with string.IndexOf, so the match is a case-sensitive
                    // substring test using the current culture, and an empty search text matches
                    // any non-null Value. Items past the row's Count, null items and null values
                    // count as no match.
                    if (((oRowData.Count > n32Result) && (oRowData[n32Result] != null)) && (oRowData[n32Result].Value != null) && (oRowData[n32Result].Value.IndexOf(sSerchData) >= 0))
                    {
                        if (bIsMoveFocus == true)
                        {
                            // With bIsMoveFocus false the method only reports whether the text is
                            // present and leaves focus alone.
                            SetFocusCheckTableData(oRowData, oColumn);
                        }
                        return true;
                    }
                }
                else if (oColumn.Equals(col1Range))
                {
                    // 範囲
                    int n32Result = 0;
                    // Range follows the same rules as Value: substring test, with null items or
                    // null ranges counting as no match.
                    if (((oRowData.Count > n32Result) && (oRowData[n32Result] != null)) && (oRowData[n32Result].Range != null) && (oRowData[n32Result].Range.IndexOf(sSerchData) >= 0))
                    {
                        if (bIsMoveFocus == true)
                        {
                            SetFocusCheckTableData(oRowData, oColumn);
                        }
                        return true;
                    }
                }
                else if (oColumn.Equals(col1Condition))
                {
                    // 条件
                    int n32Result = 0;
                    // Condition is an enum, so its display string from GetEnumDisplayString is
                    // searched rather than the raw enum value.
                    if (((oRowData.Count > n32Result) && (oRowData[n32Result] != null)) && (DisplayStringAttributeCheckTable.GetEnumDisplayString(typeof(EnumCheckTableCondition), oRowData[n32Result].Condition).IndexOf(sSerchData) >= 0))
                    {
                        if (bIsMoveFocus == true)
                        {
                            SetFocusCheckTableData(oRowData, oColumn);
                        }
                        return true;
                    }
                }
                else if (oColumn.Equals(col2Value))
                {
                    // 検査値01
                    int n32Result = 1;
                    // Same test as col1Value, on item index 1.
                    if (((oRowData.Count > n32Result) && (oRowData[n32Result] != null)) && (oRowData[n32Result].Value != null) && (oRowData[n32Result].Value.IndexOf(sSerchData) >= 0))
                    {
                        if (bIsMoveFocus == true)
                        {
                            SetFocusCheckTableData(oRowData, oColumn);
                        }
                        return true;
                    }
                }
                else if (oColumn.Equals(col2Range))
                {
                    // 範囲01
                    int n32Result = 1;
                    if (((oRowData.Count > n32Result) && (oRowData[n32Result] != null)) && (oRowData[n32Result].Range != null) && (oRowData[n32Result].Range.IndexOf(sSerchData) >= 0))
                    {
                        if (bIsMoveFocus == true)
                        {
                            SetFocusCheckTableData(oRowData, oColumn);
                        }
                        return true;
                    }
                }
                else if (oColumn.Equals(col2Condition))
                {
                    // 条件01
                    int n32Result = 1;
                    // Same display-string test as col1Condition, on item index 1.
                    if (((oRowData.Count > n32Result) && (oRowData[n32Result] != null)) && (DisplayStringAttributeCheckTable.GetEnumDisplayString(typeof(EnumCheckTableCondition), oRowData[n32Result].Condition).IndexOf(sSerchData) >= 0))
                    {
                        if (bIsMoveFocus == true)
                        {
                            SetFocusCheckTableData(oRowData, oColumn);
                        }
                        return true;
                    }
                }
                else if (oColumn.Equals(col3Value))
                {
                    // テスト値02
                    int n32Result = 2;
                    // Columns 3 to 5 repeat these tests on item indexes 2 to 4.
                    if (((oRowData.Count > n32Result) && (oRowData[n32Result] != null)) && (oRowData[n32Result].Value != null) && (oRowData[n32Result].Value.IndexOf(sSerchData) >= 0))
                    {
                        if (bIsMoveFocus == true)
                        {
                            SetFocusCheckTableData(oRowData, oColumn);
                        }
                        return true;
                    }
                }
                else if (oColumn.Equals(col3Range))
                {
                    // 範囲02
                    int n32Result = 2;
                    if (((oRowData.Count > n32Result) && (oRowData[n32Result] != null)) && (oRowData[n32Result].Range != null) && (oRowData[n32Result].Range.IndexOf(sSerchData) >= 0))
                    {
                        if (bIsMoveFocus == true)
                        {
                            SetFocusCheckTableData(oRowData, oColumn);
                        }
                        return true;
                    }
                }
                else if (oColumn.Equals(col3Condition))
                {
                    // 条件02
                    int n32Result = 2;
                    if (((oRowData.Count > n32Result) && (oRowData[n32Result] != null)) && (DisplayStringAttributeCheckTable.GetEnumDisplayString(typeof(EnumCheckTableCondition), oRowData[n32Result].Condition).IndexOf(sSerchData) >= 0))
                    {
                        if (bIsMoveFocus == true)
                        {
                            SetFocusCheckTableData(oRowData, oColumn);
                        }
                        return true;
                    }
                }
                else if (oColumn.Equals(col4Value))
                {
                    // テスト値03
                    int n32Result = 3;
                    if (((oRowData.Count > n32Result) && (oRowData[n32Result] != null)) && (oRowData[n32Result].Value != null) && (oRowData[n32Result].Value.IndexOf(sSerchData) >= 0))
                    {
                        if (bIsMoveFocus == true)
                        {
                            SetFocusCheckTableData(oRowData, oColumn);
                        }
                        return true;
                    }
                }
                else if (oColumn.Equals(col4Range))
                {
                    // 範囲03
                    int n32Result = 3;
                    if (((oRowData.Count > n32Result) && (oRowData[n32Result] != null)) && (oRowData[n32Result].Range != null) && (oRowData[n32Result].Range.IndexOf(sSerchData) >= 0))
                    {
                        if (bIsMoveFocus == true)
                        {
                            SetFocusCheckTableData(oRowData, oColumn);
                        }
                        return true;
                    }
                }
                else if (oColumn.Equals(col4Condition))
                {
                    // 条件03
                    int n32Result = 3;
                    if (((oRowData.Count > n32Result) && (oRowData[n32Result] != null)) && (DisplayStringAttributeCheckTable.GetEnumDisplayString(typeof(EnumCheckTableCondition), oRowData[n32Result].Condition).IndexOf(sSerchData) >= 0))
                    {
                        if (bIsMoveFocus == true)
                        {
                            SetFocusCheckTableData(oRowData, oColumn);
                        }
                        return true;
                    }
                }
                else if (oColumn.Equals(col5Value))
                {
                    // テスト値04
                    int n32Result = 4;
                    if (((oRowData.Count > n32Result) && (oRowData[n32Result] != null)) && (oRowData[n32Result].Value != null) && (oRowData[n32Result].Value.IndexOf(sSerchData) >= 0))
                    {
                        if (bIsMoveFocus == true)
                        {
                            SetFocusCheckTableData(oRowData, oColumn);
                        }
                        return true;
                    }
                }
                else if (oColumn.Equals(col5Range))
                {
                    // 範囲04
                    int n32Result = 4;
                    if (((oRowData.Count > n32Result) && (oRowData[n32Result] != null)) && (oRowData[n32Result].Range != null) && (oRowData[n32Result].Range.IndexOf(sSerchData) >= 0))
                    {
                        if (bIsMoveFocus == true)
                        {
                            SetFocusCheckTableData(oRowData, oColumn);
                        }
                        return true;
                    }
                }
                else if (oColumn.Equals(col5Condition))
                {
                    // 条件04
                    int n32Result = 4;
                    if (((oRowData.Count > n32Result) && (oRowData[n32Result] != null)) && (DisplayStringAttributeCheckTable.GetEnumDisplayString(typeof(EnumCheckTableCondition), oRowData[n32Result].Condition).IndexOf(sSerchData) >= 0))
                    {
                        if (bIsMoveFocus == true)
                        {
                            SetFocusCheckTableData(oRowData, oColumn);
                        }
                        return true;
                    }
                }
            }

            // Reached for an unmatched column, a missing item or field, or a cell that does not
            // contain the text.
            return false;
        }

        /// <summary>
        /// テーブル名のバックアップ
        /// </summary>
        void BackupTableName()
        {
            // Each backup replaces its field with a new single-entry list holding the current
            // value. It is skipped while m_bUndoRedoRun is set, so values applied during an undo
            // or redo are not recorded as a new snapshot, and it is also skipped when there is no
            // undo manager.
            if ((MyData != null) && (!m_bUndoRedoRun) && (m_oDialogUndoRedoManager != null))
            {
                m_oUndoCheckTableNameInfos = new ArrayOfUndoCheckTableNameInfo();
                m_oUndoCheckTableNameInfos.Add(UndoCheckTableNameInfo.Create(MyData.Name));
            }
        }

        /// <summary>
        /// 入力タイプのバックアップ
        /// </summary>
        void BackupInputType()
        {
            // Same rule as BackupTableName, applied to the input type.
            if ((MyData != null) && (!m_bUndoRedoRun) && (m_oDialogUndoRedoManager != null))
            {
                m_oUndoInputTypeInfos = new ArrayOfUndoInputTypeInfo();
                m_oUndoInputTypeInfos.Add(UndoInputTypeInfo.Create(MyData.InputType));
            }
        }

        /// <summary>
        /// 入力データ判定方法のバックアップ
        /// </summary>
        void BackupIsEndCharWhiteSpaceTrimmable()
        {
            // MyData must be non-null here, because it is read without the check the other backups
            // make.
            if ((!m_bUndoRedoRun) && (m_oDialogUndoRedoManager != null))
            {
                m_oUndoIsEndCharWhiteSpaceTrimmableInfos = new ArrayOfUndoIsEndCharWhiteSpaceTrimmableInfo();
                m_oUndoIsEndCharWhiteSpaceTrimmableInfos.Add(UndoIsEndCharWhiteSpaceTrimmable.Create(MyData.IsEndCharWhiteSpaceTrimmable));
            }

        }

        /// <summary>
        /// データ行のバックアップ
        /// </summary>
        void BackupDataRows()
        {
            // The snapshot is taken with the placeholder new row removed. The finally block puts
            // that row back in every case, including when the conditions fail or the clone throws.
            try
            {
                if ((MyData != null) && (!m_bUndoRedoRun) && (m_oDialogUndoRedoManager != null))
                {
                    //新規行が存在する場合は削除する。
                    DeleteNullRowFromCheckTableData();

                    m_oUndoDataRowsInfos = new ArrayOfUndoDataRowsInfo();
                    // A clone of DataRows, not the live list object, becomes the single entry of
                    // the fresh snapshot list.
                    m_oUndoDataRowsInfos.Add(UndoDataRowsInfo.Create((CheckTableData.ArrayOfDataRow)MyData.DataRows.Clone()));
                }
            }
            finally
            {
                //除外した新規行を戻す
                AddNullRowToCheckTableData();
            }
        }
        #endregion
    }
}
