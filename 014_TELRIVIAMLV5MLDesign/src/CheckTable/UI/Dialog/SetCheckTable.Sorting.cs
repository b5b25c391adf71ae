/*
 * Reorders the check table's data rows by one column and records the sort order on the matching
 * grid column. SortExecute turns a ValueN or RangeN key into element N-1 of each row. It builds a
 * new ordering with LINQ and passes that list to the rows' own Sort method, whose success flag and
 * message go back to the caller. The grid is held in a batch update for the whole reorder and
 * refreshed afterwards, even when sorting throws. SetMlSortSymbol first calls AllClearMlSortSymbol
 * on the grid view and then sets MlSortOrder on the one column that matches the key.
 */
using System;
using System.Windows;
using System.Linq;

using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Ribbon;
using System.Windows.Controls;

using TELRIVIA.MLV5.Common.CheckTable.Data;
using TELRIVIA.MLV5.Common.CheckTable;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.CheckTable.UI.Dialog {
    /// <summary>
    /// チェック文字列テーブルの設定を行うダイアログです
    /// </summary>
    public partial class SetCheckTable : ThemedWindowBase, IDialogUndoRedo {
        #region プロパティ
        /// <summary>
        /// Returns the flag produced by DataRows.Sort together with its message. For keys that no
        /// branch matches, such as ConditionN, the rows keep their order, the result is true and
        /// the message is empty, yet the grid is still refreshed.
        /// </summary>
        private bool SortExecute(bool bAscending, EnumCheckTableDataColumn eNewKey, out string sMessage) {
            // Out parameters must be assigned on every path, so these defaults are what a caller
            // sees when no branch runs.
            sMessage = string.Empty;
            bool bResult = true;

            // Starts a batch so the grid does not react to each row change during the reorder. It
            // must be paired with EndDataUpdate, and the finally block guarantees that pairing.
            grdCtrl.BeginDataUpdate();
            try {
                // Each row is indexed by check type: 0 for the first type, 1 for DC, 2 for Cutter,
                // 3 for Tear and 4 for Peel. Key ValueN sorts type N-1 by Value and RangeN by
                // Range.
                if (eNewKey == EnumCheckTableDataColumn.Value1) {
                    // The lambdas below capture this local. ToList forces the ordering inside the
                    // branch, so each key is read while nIndex still holds this value.
                    int nIndex = 0;
                    if (bAscending) {
                        // OrderBy is stable, so rows with equal keys keep their current relative
                        // order; for example, rows A, B, C with index-0 Values 5, 2, 5 become B,
                        // A, C. The whole reordered list is built before DataRows.Sort is called,
                        // so the rows are not changed while they are being enumerated.
                        bResult = MyData.DataRows.Sort(MyData.DataRows.OrderBy(oSortItem => oSortItem[nIndex].Value).ToList(), out sMessage);
                    }
                    else {
                        // OrderByDescending is stable too, so the same rows A, B, C give A, C, B:
                        // rows with equal keys are not swapped with each other.
                        bResult = MyData.DataRows.Sort(MyData.DataRows.OrderByDescending(oSortItem => oSortItem[nIndex].Value).ToList(), out sMessage);
                    }
                }
                else if (eNewKey == EnumCheckTableDataColumn.Range1) {
                    int nIndex = 0;
                    if (bAscending) {
                        // Same pattern as the Value branch, but the key is the element's Range, so
                        // a sort on Range ignores Value entirely.
                        bResult = MyData.DataRows.Sort(MyData.DataRows.OrderBy(oSortItem => oSortItem[nIndex].Range).ToList(), out sMessage);
                    }
                    else {
                        bResult = MyData.DataRows.Sort(MyData.DataRows.OrderByDescending(oSortItem => oSortItem[nIndex].Range).ToList(), out sMessage);
                    }
                }
                else if (eNewKey == EnumCheckTableDataColumn.Value2) {
                    // Index 1 holds the DC settings. Value2 and Range2 use the same columns as
                    // Value1 and Range1 on the first type.
                    int nIndex = 1;
                    if (bAscending) {
                        bResult = MyData.DataRows.Sort(MyData.DataRows.OrderBy(oSortItem => oSortItem[nIndex].Value).ToList(), out sMessage);
                    }
                    else {
                        bResult = MyData.DataRows.Sort(MyData.DataRows.OrderByDescending(oSortItem => oSortItem[nIndex].Value).ToList(), out sMessage);
                    }
                }
                else if (eNewKey == EnumCheckTableDataColumn.Range2) {
                    int nIndex = 1;
                    if (bAscending) {
                        bResult = MyData.DataRows.Sort(MyData.DataRows.OrderBy(oSortItem => oSortItem[nIndex].Range).ToList(), out sMessage);
                    }
                    else {
                        bResult = MyData.DataRows.Sort(MyData.DataRows.OrderByDescending(oSortItem => oSortItem[nIndex].Range).ToList(), out sMessage);
                    }
                }
                else if (eNewKey == EnumCheckTableDataColumn.Value3) {
                    // For Cutter, Tear and Peel (Value3 to Value5), the RangeN key means the Range
                    // of the same index, not a second value.
                    int nIndex = 2;
                    if (bAscending) {
                        bResult = MyData.DataRows.Sort(MyData.DataRows.OrderBy(oSortItem => oSortItem[nIndex].Value).ToList(), out sMessage);
                    }
                    else {
                        bResult = MyData.DataRows.Sort(MyData.DataRows.OrderByDescending(oSortItem => oSortItem[nIndex].Value).ToList(), out sMessage);
                    }
                }
                else if (eNewKey == EnumCheckTableDataColumn.Range3) {
                    int nIndex = 2;
                    if (bAscending) {
                        bResult = MyData.DataRows.Sort(MyData.DataRows.OrderBy(oSortItem => oSortItem[nIndex].Range).ToList(), out sMessage);
                    }
                    else {
                        bResult = MyData.DataRows.Sort(MyData.DataRows.OrderByDescending(oSortItem => oSortItem[nIndex].Range).ToList(), out sMessage);
                    }
                }
                else if (eNewKey == EnumCheckTableDataColumn.Value4) {
                    int nIndex = 3;
                    if (bAscending) {
                        bResult = MyData.DataRows.Sort(MyData.DataRows.OrderBy(oSortItem => oSortItem[nIndex].Value).ToList(), out sMessage);
                    }
                    else {
                        bResult = MyData.DataRows.Sort(MyData.DataRows.OrderByDescending(oSortItem => oSortItem[nIndex].Value).ToList(), out sMessage);
                    }
                }
                else if (eNewKey == EnumCheckTableDataColumn.Range4) {
                    int nIndex = 3;
                    if (bAscending) {
                        bResult = MyData.DataRows.Sort(MyData.DataRows.OrderBy(oSortItem => oSortItem[nIndex].Range).ToList(), out sMessage);
                    }
                    else {
                        bResult = MyData.DataRows.Sort(MyData.DataRows.OrderByDescending(oSortItem => oSortItem[nIndex].Range).ToList(), out sMessage);
                    }
                }
                else if (eNewKey == EnumCheckTableDataColumn.Value5) {
                    int nIndex = 4;
                    if (bAscending) {
                        bResult = MyData.DataRows.Sort(MyData.DataRows.OrderBy(oSortItem => oSortItem[nIndex].Value).ToList(), out sMessage);
                    }
                    else {
                        bResult = MyData.DataRows.Sort(MyData.DataRows.OrderByDescending(oSortItem => oSortItem[nIndex].Value).ToList(), out sMessage);
                    }
                }
                else if (eNewKey == EnumCheckTableDataColumn.Range5) {
                    int nIndex = 4;
                    if (bAscending) {
                        bResult = MyData.DataRows.Sort(MyData.DataRows.OrderBy(oSortItem => oSortItem[nIndex].Range).ToList(), out sMessage);
                    }
                    else {
                        bResult = MyData.DataRows.Sort(MyData.DataRows.OrderByDescending(oSortItem => oSortItem[nIndex].Range).ToList(), out sMessage);
                    }
                }
                // Returning from inside try still runs the finally block first, so the grid leaves
                // update mode before the caller sees the result.
                return bResult;

            }
            finally {
                // Runs even if OrderBy or Sort throws, so the grid does not stay in update mode
                // after a failure.
                grdCtrl.EndDataUpdate();
                // Called after the batch has ended so the grid picks up the rows in their new
                // order.
                grdCtrl.RefreshData();
            }
        }

        /// <summary>
        /// Unlike SortExecute, this also handles the ConditionN keys, so a Condition column can
        /// show a sort order even though SortExecute leaves the rows unchanged for it.
        /// </summary>
        private void SetMlSortSymbol(EnumSortOrder eSortedOrder, EnumCheckTableDataColumn eSortedKey) {
            // Runs before the switch, so whatever it resets happens ahead of the single column
            // assignment. A key with no matching case gets no column assignment at all.
            grdView.AllClearMlSortSymbol();
            switch(eSortedKey) {
                case EnumCheckTableDataColumn.Value1:
                    col1Value.MlSortOrder = eSortedOrder;
                    break;
                case EnumCheckTableDataColumn.Range1:
                    col1Range.MlSortOrder = eSortedOrder;
                    break;
                case EnumCheckTableDataColumn.Condition1:
                    col1Condition.MlSortOrder = eSortedOrder;
                    break;
                case EnumCheckTableDataColumn.Value2:
                    col2Value.MlSortOrder = eSortedOrder;
                    break;
                case EnumCheckTableDataColumn.Range2:
                    col2Range.MlSortOrder = eSortedOrder;
                    break;
                case EnumCheckTableDataColumn.Condition2:
                    col2Condition.MlSortOrder = eSortedOrder;
                    break;
                case EnumCheckTableDataColumn.Value3:
                    col3Value.MlSortOrder = eSortedOrder;
                    break;
                case EnumCheckTableDataColumn.Range3:
                    col3Range.MlSortOrder = eSortedOrder;
                    break;
                case EnumCheckTableDataColumn.Condition3:
                    col3Condition.MlSortOrder = eSortedOrder;
                    break;
                case EnumCheckTableDataColumn.Value4:
                    col4Value.MlSortOrder = eSortedOrder;
                    break;
                case EnumCheckTableDataColumn.Range4:
                    col4Range.MlSortOrder = eSortedOrder;
                    break;
                case EnumCheckTableDataColumn.Condition4:
                    col4Condition.MlSortOrder = eSortedOrder;
                    break;
                case EnumCheckTableDataColumn.Value5:
                    col5Value.MlSortOrder = eSortedOrder;
                    break;
                case EnumCheckTableDataColumn.Range5:
                    col5Range.MlSortOrder = eSortedOrder;
                    break;
                case EnumCheckTableDataColumn.Condition5:
                    // The key-to-column pairing follows the same N numbering as SortExecute:
                    // ValueN maps to colNValue, RangeN to colNRange and ConditionN to
                    // colNCondition.
                    col5Condition.MlSortOrder = eSortedOrder;
                    break;
            }
        }        
        #endregion
    }
}
