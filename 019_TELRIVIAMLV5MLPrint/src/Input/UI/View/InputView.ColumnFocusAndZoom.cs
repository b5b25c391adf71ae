/*
 * Decides where keyboard focus moves in the row grid, and applies zoom and canvas sizing for the
 * input screen. The row-aware Next/Prev column searches take the source column's InputOrder, or a
 * fixed starting value when the source is not a column control. They ask the InputOrder-based
 * overloads for the nearest tab-stoppable column on the same row, and if none is found they retry
 * on the adjacent row. CanMoveFocusLowerRow and CanMoveFocusUpperRow read the focused row from
 * grdViewRow and apply the same row-boundary rules to vertical moves, including the case where
 * moving down would start a new row. ZoomUp and ZoomDown step m_nZoom by 10 within 10..200 and
 * write it to dxbedtZoomRatio. ShowZoom, SetHeaderAreaSize, ShowScrollBar and SetImageCanvas scale
 * and size the grid columns and canvases from this.Scale and the input objects' bounds. The Loaded
 * handlers queue the Excel auto-read and the initial focus on the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Linq;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.MLPrint.Windows;
using TELRIVIA.MLV5.Common.Input.Data;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Bars;
using System.Windows.Controls.Primitives;
using TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls;
using System.Windows.Threading;
using System.Collections;
using TELRIVIA.MLV5.Controls;
using System.Data;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Input;
using Microsoft.Win32;
using System.Xaml.Schema;
namespace TELRIVIA.MLV5.MLPrint.Input.UI.View
{
    using Manager = TELRIVIA.MLV5.MLPrint.Manager;
    public partial class InputView : WorkWindowView
    {
        #region Private Methode
        /// <summary>
        /// 해당 키를 누름으로써 포커스를 이동할 수 있는 다음 컬럼을 찾는다.
        /// </summary>
        /// <param name="eTrigger">입력 장치 키보드의 종류</param>
        /// <param name="oSourceColumn">컬럼</param>
        /// <param name="nSourceRowVisibleIndex">시작 행 인덱스</param>
        /// <param name="oTargetColumn">찾은 컬럼</param>
        /// <param name="nTargetRowVisibleIndex">찾은 행 인덱스</param>
        /// <returns>성공 여부</returns>
        private bool GetNextFocusableColumnWithKey(EnumFocusTrigger eTrigger, IInputViewControl oSourceColumn, int nSourceRowVisibleIndex, out IInputViewControl oTargetColumn, out int nTargetRowVisibleIndex)
        {
            int nVisibleRowCount = this.grdCtrlRow.VisibleRowCount;

            oTargetColumn = null;
            // The target row starts equal to the source row, so a match on the same row returns
            // with the row unchanged.
            nTargetRowVisibleIndex = nSourceRowVisibleIndex;

            // An empty grid has nothing to focus: the method returns false and oTargetColumn stays
            // null.
            if (nVisibleRowCount < 1)
            {
                return false;
            }

            // The source must be a valid visible index, 0..count-1; anything else is treated as a
            // broken caller state and throws.
            if (nSourceRowVisibleIndex < 0 || (nVisibleRowCount - 1) < nSourceRowVisibleIndex)
            {
                throw new InvalidOperationException();
            }

            // This is the starting value when the source is not one of the two column control
            // types, for example a header control. Only columns whose InputOrder is above it can
            // be returned.
            int nStartInputOrder = Manager.Input.GetInputObjects().GetInputOrderHeaderMaximun();

            // Both column control types start from their own InputOrder, so the search begins just
            // after the current column.
            if (oSourceColumn is ColumnInputControl)
            {
                nStartInputOrder = oSourceColumn.InputObject.InputOrder;
            }
            if (oSourceColumn is ColumnInputEditControl)
            {
                nStartInputOrder = oSourceColumn.InputObject.InputOrder;
            }

            // The first attempt looks on the same row for a later column.
            if (this.GetNextFocusableColumnWithKey(eTrigger, nStartInputOrder, out oTargetColumn))
            {
                return true;
            }
            else
            {
                // No later column is left on this row, so the search moves to the next row and
                // restarts from the same starting value used for non-column sources.
                nTargetRowVisibleIndex = nSourceRowVisibleIndex + 1;
                oTargetColumn = null;

                // If this wider search also finds nothing, no column anywhere is tab-stoppable,
                // and there is nowhere to move.
                if (!this.GetNextFocusableColumnWithKey(eTrigger, Manager.Input.GetInputObjects().GetInputOrderHeaderMaximun(), out oTargetColumn))
                {
                    return false;
                }

                // The target is source+1, and the source was already checked to be within
                // 0..count-1, so the target must lie in 1..count.
                if (nTargetRowVisibleIndex < 1 || nVisibleRowCount < nTargetRowVisibleIndex)
                {
                    throw new InvalidOperationException();
                }

                // Example: with 5 visible rows and source row 2, the target is 3, an existing row,
                // so the method returns true. With source row 4 the target is 5, equal to the
                // count, and the new-row rules below decide.
                if (nTargetRowVisibleIndex < nVisibleRowCount)
                {
                    return true;
                }
                else // 타겟 행이 새로운 행이면
                {
                    // RowValues가 null이 아니면 행추가가 되어 있는 상태이므로 포커스는 나감
                    if (this.ViewModel.CurrentPageInfo.RowValues[this.grdCtrlRow.GetListIndexByRowHandle(this.grdCtrlRow.GetRowHandleByVisibleIndex(nSourceRowVisibleIndex))] != null)
                    {
                        // The source row is mapped from its visible index to a row handle and then
                        // to a list index, so the RowValues entry matches the row even when the
                        // grid shows rows in a different order.
                        return false;
                    }

                    // 포커스 이동이 불가능한 경우
                    if (!(oSourceColumn is ColumnInputControl))
                    {
                        // Only a ColumnInputControl source can lead into a new row; a
                        // ColumnInputEditControl source stops here.
                        return false;
                    }

                    // 포커스 이동 시도시 행추가가 되는 경우
                    if (!Manager.Input.CanAddInitialRowValueItem(this.ViewModel.CurrentPageInfo))
                    {
                        // Manager.Input decides whether the current page accepts another row; if
                        // it does not, focus cannot go below the last row.
                        return false;
                    }
                    // Pressing Enter on a column whose item supplies an initial value on got-focus
                    // allows the move. The method then returns true with the target index one past
                    // the last visible row.
                    if (Manager.Input.HasInitialValueOnGotFocus((oSourceColumn as ColumnInputControl).InputItem) && eTrigger == EnumFocusTrigger.EnterKey)
                    {
                        return true;
                    }

                    // The last rule reads the row above the source, so a source on the first row
                    // (index 0) cannot use it.
                    if (nSourceRowVisibleIndex - 1 < 0)
                    {
                        return false;
                    }
                    // Enter moves on only when the same column in the row above holds a non-empty
                    // string. A non-string value becomes null through the cast and counts as
                    // empty. Example: with source row 4 of 5, the cell in visible row 3 is
                    // checked.
                    if (!string.IsNullOrEmpty(this.grdCtrlRow.GetCellValue(this.grdCtrlRow.GetRowHandleByVisibleIndex(nSourceRowVisibleIndex - 1), oSourceColumn as ColumnInputControl) as string) && eTrigger == EnumFocusTrigger.EnterKey)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// 해당 키를 누름으로써 포커스를 이동할 수 있는 이전 컬럼을 찾는다.
        /// </summary>
        /// <param name="eTrigger">입력 장치 키보드의 종류 </param>
        /// <param name="oSourceColumn">컬럼</param>
        /// <param name="nSourceRowVisibleIndex">시작 행 인덱스</param>
        /// <param name="oTargetColumn">찾은 컬럼</param>
        /// <param name="nTargetRowVisibleIndex">찾은 행 인덱스</param>
        /// <returns>성공 여부</returns>
        private bool GetPrevFocusableColumnWithKey(EnumFocusTrigger eTrigger, IInputViewControl oSourceColumn, int nSourceRowVisibleIndex, out IInputViewControl oTargetColumn, out int nTargetRowVisibleIndex)
        {
            int nVisibleRowCount = this.grdCtrlRow.VisibleRowCount;

            oTargetColumn = null;
            // As in the forward search, a match on the same row leaves the target row equal to the
            // source row.
            nTargetRowVisibleIndex = nSourceRowVisibleIndex;

            if (nVisibleRowCount < 1)
            {
                return false;
            }

            if (nSourceRowVisibleIndex < 0 || (nVisibleRowCount - 1) < nSourceRowVisibleIndex)
            {
                throw new InvalidOperationException();
            }

            // Starting one above the maximum InputOrder makes every column a candidate. Example:
            // if the maximum is 12, the start is 13 and orders 0..12 qualify.
            int nStartInputOrder = Manager.Input.GetInputObjects().GetInputOrderMaximun() + 1;

            if (oSourceColumn is ColumnInputControl)
            {
                nStartInputOrder = oSourceColumn.InputObject.InputOrder;
            }
            if (oSourceColumn is ColumnInputEditControl)
            {
                nStartInputOrder = oSourceColumn.InputObject.InputOrder;
            }


            // The first attempt looks on the same row for an earlier column.
            if (this.GetPrevFocusableColumnWithKey(eTrigger, nStartInputOrder, out oTargetColumn))
            {
                return true;
            }
            else
            {
                // On the top row there is no row above to wrap to.
                if (nSourceRowVisibleIndex == 0)
                {
                    return false;
                }

                // The search moves up one row and restarts from above the maximum, so the last
                // focusable column of that row is chosen.
                nTargetRowVisibleIndex = nSourceRowVisibleIndex - 1;
                oTargetColumn = null;

                if (!this.GetPrevFocusableColumnWithKey(eTrigger, Manager.Input.GetInputObjects().GetInputOrderMaximun() + 1, out oTargetColumn))
                {
                    return false;
                }

                // The source is at least 1 here and at most count-1, so source-1 must fall within
                // 0..count-2.
                if (nTargetRowVisibleIndex < 0 || (nVisibleRowCount - 2) < nTargetRowVisibleIndex)
                {
                    throw new InvalidOperationException();
                }

                // Unlike the forward search, no new-row handling is needed, because the row above
                // already exists.
                return true;
            }
        }

        /// <summary>
        /// 한 컬럼이라도 입력할 수 있는 컬럼을 찾는다.
        /// </summary>
        /// <param name="oTargetColumn">찾은 컬럼</param>
        /// <returns>성공 여부</returns>
        private bool GetFirstFocusableColumnWithKey(out IInputViewControl oTargetColumn)
        {
            // A start of 0 passes the non-negative check. Because the comparison is strict, a
            // column whose InputOrder is 0 is never returned by this call.
            return this.GetNextFocusableColumnWithKey(EnumFocusTrigger.EnterKey, 0, out oTargetColumn);
        }

        /// <summary>
        /// 지정된 InputOrder 다음에 입력할 수 있는 컬럼을 찾는다.
        /// </summary>
        /// <param name="eTrigger">입력 장치 키보드의 종류</param>
        /// <param name="nStartInputOrder">InputOrder</param>
        /// <param name="oTargetColumn">찾은 컬럼</param>
        /// <returns>성공 여부</returns>
        private bool GetNextFocusableColumnWithKey(EnumFocusTrigger eTrigger, int nStartInputOrder, out IInputViewControl oTargetColumn)
        {
            // oTargetColumn is null on every false return.
            oTargetColumn = null;

            // A negative start is rejected. The callers pass 0, a column's InputOrder, the value
            // from GetInputOrderHeaderMaximun, or the maximum plus one.
            if (nStartInputOrder < 0)
            {
                throw new ArgumentException();
            }

            // Candidates are ColumnInputControl items whose InputOrder is strictly greater than
            // the start and whose item can be displayed and accept input.
            IEnumerable<ColumnInputControl> oTargetColumns = this.RowInputObjects
                .Where(oItem => oItem is ColumnInputControl && (oItem as ColumnInputControl).InputObject.InputOrder > nStartInputOrder && (oItem as ColumnInputControl).InputItem.CanDisplay && (oItem as ColumnInputControl).InputItem.CanInput)
                .Select(oItem => oItem as ColumnInputControl);

            if (oTargetColumns == null || oTargetColumns.Count() < 1)
            {
                return false;
            }

            // The tab-stop filter is applied after the first emptiness check, so a column that
            // accepts input but is not a tab stop is skipped.
            oTargetColumns = oTargetColumns.Where(oItem => oItem != null && oItem.InputItem.CanTabStop);

            if (oTargetColumns == null || oTargetColumns.Count() < 1)
            {
                return false;
            }

            // Ascending order makes First the closest column after the start. Example: with start
            // 3 and candidates 7, 5 and 9, the column with order 5 is chosen.
            oTargetColumns = oTargetColumns.OrderBy(oItem => oItem.InputObject.InputOrder);

            oTargetColumn = oTargetColumns.First();
            return true;
        }

        /// <summary>
        /// 지정된 InputOrder 이전에 입력할 수 있는 컬럼을 찾는다.
        /// </summary>
        /// <param name="eTrigger">입력 장치 키보드의 종류</param>
        /// <param name="nStartInputOrder">InputOrder</param>
        /// <param name="oTargetColumn">찾은 컬럼</param>
        /// <returns>성공 여부</returns>
        private bool GetPrevFocusableColumnWithKey(EnumFocusTrigger eTrigger, int nStartInputOrder, out IInputViewControl oTargetColumn)
        {
            // oTargetColumn is null on every false return.
            oTargetColumn = null;

            if (nStartInputOrder < 0)
            {
                throw new ArgumentException();
            }

            // Same filter as the forward search, but with InputOrder strictly less than the start.
            IEnumerable<ColumnInputControl> oTargetColumns = this.RowInputObjects
                .Where(oItem => oItem is ColumnInputControl && (oItem as ColumnInputControl).InputObject.InputOrder < nStartInputOrder && (oItem as ColumnInputControl).InputItem.CanDisplay && (oItem as ColumnInputControl).InputItem.CanInput)
                .Select(oItem => oItem as ColumnInputControl);

            if (oTargetColumns == null || oTargetColumns.Count() < 1)
            {
                return false;
            }

            oTargetColumns = oTargetColumns.Where(oItem => oItem != null && oItem.InputItem.CanTabStop);

            if (oTargetColumns == null || oTargetColumns.Count() < 1)
            {
                return false;
            }

            // Descending order makes First the closest column before the start. Example: with
            // start 6 and candidates 2, 5 and 4, the column with order 5 is chosen.
            oTargetColumns = oTargetColumns.OrderByDescending(oItem => oItem.InputObject.InputOrder);

            oTargetColumn = oTargetColumns.First();
            return true;
        }

        /// <summary>
        /// 해당 키를 누름으로써 포커스를 이동할 수 있는 다음 행을 찾는다.
        /// </summary>
        /// <param name="eTrigger">입력 장치 키보드의 종류</param>
        /// <param name="oSourceColumn">컬럼</param>
        /// <param name="nSourceRowVisibleIndex">시작 행 인덱스</param>
        /// <param name="nTargetRowVisibleIndex">찾은 행 인덱스</param>
        /// <returns>성공 여부</returns>
        private bool CanMoveFocusLowerRow(EnumFocusTrigger eTrigger, IInputViewControl oSourceColumn, out int nSourceRowVisibleIndex, out int nTargetRowVisibleIndex)
        {
            int nVisibleRowCount = this.grdCtrlRow.VisibleRowCount;

            // When the focused handle is not a data row, row 0 is used as the source.
            if (!MlGridView.IsDataRowHandle(this.grdViewRow.FocusedRowHandle))
            {
                nSourceRowVisibleIndex = 0;
            }
            else
            {
                nSourceRowVisibleIndex = this.grdCtrlRow.GetRowVisibleIndexByHandle(this.grdViewRow.FocusedRowHandle);
            }

            // Both out values are set before any check, so every return path, including a false
            // result, leaves them assigned.
            nTargetRowVisibleIndex = nSourceRowVisibleIndex + 1;

            // Only the two column control types can move between rows.
            if (!(oSourceColumn is ColumnInputControl) && !(oSourceColumn is ColumnInputEditControl))
            {
                return false;
            }


            // && binds tighter than ||, so each side tests the tab-stop flag of its own control
            // type. A source that is not a tab stop blocks the move.
            if (oSourceColumn is ColumnInputControl && !(oSourceColumn as ColumnInputControl).InputItem.CanTabStop || oSourceColumn is ColumnInputEditControl && !(oSourceColumn as ColumnInputEditControl).InputItem.CanTabStop)
            {
                return false;
            }

            // An empty grid blocks the move.
            if (nVisibleRowCount < 1)
            {
                return false;
            }

            // The focused row's visible index must lie within the visible rows.
            if (nSourceRowVisibleIndex < 0 || (nVisibleRowCount - 1) < nSourceRowVisibleIndex)
            {
                throw new InvalidOperationException();
            }

            // An existing row below allows the move. Past the last row, the same new-row rules as
            // GetNextFocusableColumnWithKey apply.
            if (nTargetRowVisibleIndex < nVisibleRowCount)
            {
                return true;
            }

            // RowValues가 null이 아니면 행추가가 되어 있는 상태이므로 포커스는 나감
            if (this.ViewModel.CurrentPageInfo.RowValues[this.grdCtrlRow.GetListIndexByRowHandle(this.grdCtrlRow.GetRowHandleByVisibleIndex(nSourceRowVisibleIndex))] != null)
            {
                // The source row's RowValues entry is found through its visible index, row handle
                // and list index, in that order.
                return false;
            }

            // 포커스 이동이 불가능한 경우
            if (!(oSourceColumn is ColumnInputControl))
            {
                return false;
            }

            // 포커스 이동 시도시 행추가가 되는 경우
            if (!Manager.Input.CanAddInitialRowValueItem(this.ViewModel.CurrentPageInfo))
            {
                // The page must accept another row before focus can go below the last row.
                return false;
            }
            // Enter on an item with a got-focus initial value allows the move, leaving the target
            // index equal to the row count.
            if (Manager.Input.HasInitialValueOnGotFocus((oSourceColumn as ColumnInputControl).InputItem) && eTrigger == EnumFocusTrigger.EnterKey)
            {
                return true;
            }

            // The check below reads the row above the source, which the first row does not have.
            if (nSourceRowVisibleIndex - 1 < 0)
            {
                return false;
            }
            // The move is allowed when the same column in the row above holds a non-empty string
            // and Enter was pressed; a non-string value counts as empty.
            if (!string.IsNullOrEmpty(this.grdCtrlRow.GetCellValue(this.grdCtrlRow.GetRowHandleByVisibleIndex(nSourceRowVisibleIndex - 1), oSourceColumn as ColumnInputControl) as string) && eTrigger == EnumFocusTrigger.EnterKey)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 해당 키를 누름으로써 포커스를 이동할 수 있는 이전 행을 찾는다.
        /// </summary>
        /// <param name="eTrigger">입력 장치 키보드의 종류</param>
        /// <param name="oSourceColumn">컬럼</param>
        /// <param name="nSourceRowVisibleIndex">시작 행 인덱스</param>
        /// <param name="nTargetRowVisibleIndex">찾은 행 인덱스</param>
        /// <returns>성공 여부</returns>
        private bool CanMoveFocusUpperRow(EnumFocusTrigger eTrigger, IInputViewControl oSourceColumn, out int nSourceRowVisibleIndex, out int nTargetRowVisibleIndex)
        {
            int nVisibleRowCount = this.grdCtrlRow.VisibleRowCount;

            if (!MlGridView.IsDataRowHandle(this.grdViewRow.FocusedRowHandle))
            {
                nSourceRowVisibleIndex = 0;
            }
            else
            {
                nSourceRowVisibleIndex = this.grdCtrlRow.GetRowVisibleIndexByHandle(this.grdViewRow.FocusedRowHandle);
            }

            // The target is computed before the checks, so both out values are set on every return
            // path.
            nTargetRowVisibleIndex = nSourceRowVisibleIndex - 1;


            // Only the two column control types can move between rows.
            if (!(oSourceColumn is ColumnInputControl) && !(oSourceColumn is ColumnInputEditControl))
            {
                return false;
            }

            // && binds tighter than ||, so each side tests the tab-stop flag of its own control
            // type.
            if (oSourceColumn is ColumnInputControl && !(oSourceColumn as ColumnInputControl).InputItem.CanTabStop || oSourceColumn is ColumnInputEditControl && !(oSourceColumn as ColumnInputEditControl).InputItem.CanTabStop)
            {
                return false;
            }

            if (nVisibleRowCount < 1)
            {
                return false;
            }

            // The focused row's visible index must lie within the visible rows.
            if (nSourceRowVisibleIndex < 0 || (nVisibleRowCount - 1) < nSourceRowVisibleIndex)
            {
                throw new InvalidOperationException();
            }
            // The top row has no row above it.
            if (nSourceRowVisibleIndex < 1)
            {
                return false;
            }
            // After the range check the source is at most count-1, so the target is at most
            // count-2 and this test passes whenever it is reached.
            if (nTargetRowVisibleIndex < nVisibleRowCount)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 왼쪽 방향키를 누름으로써 포커스를 이동할 수 있는지 알아낸다.
        /// </summary>
        /// <param name="oEditor">입력창</param>
        /// <returns>성공 여부</returns>
        private bool CanMoveFocusWithLeftKey(TextEdit oEditor)
        {
            // Without an editor there is no caret to test.
            if (oEditor == null)
            {
                return false;
            }

            // An editor that is not in edit mode blocks arrow-key moves.
            if (!oEditor.IsEditorActive)
            {
                return false;
            }

            // With no selection, focus leaves only from caret position 0. Example: in "abc", caret
            // 0 moves focus, caret 1 does not.
            if (string.IsNullOrEmpty(oEditor.SelectedText))
            {
                if (oEditor.CaretIndex != 0)
                {
                    return false;
                }
            }
            else
            {
                // With a selection, focus leaves only when the whole text is selected, for example
                // all 3 characters of "abc".
                if (oEditor.SelectionLength != oEditor.Text.Length)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 오른쪽 방향키를 누름으로써 포커스를 이동할 수 있는지 알아낸다.
        /// </summary>
        /// <param name="oEditor">입력창</param>
        /// <returns>성공 여부</returns>
        private bool CanMoveFocusWithRightKey(TextEdit oEditor)
        {
            // Without an editor there is no caret to test.
            if (oEditor == null)
            {
                return false;
            }

            // An editor that is not in edit mode blocks arrow-key moves.
            if (!oEditor.IsEditorActive)
            {
                return false;
            }

            // With no selection, the caret must sit after the last character. Example: in "abc",
            // caret 3 moves focus.
            if (string.IsNullOrEmpty(oEditor.SelectedText))
            {
                if (oEditor.CaretIndex != oEditor.Text.Length)
                {
                    return false;
                }
            }
            else
            {
                // With a selection, focus leaves only when the whole text is selected.
                if (oEditor.SelectionLength != oEditor.Text.Length)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Zoom 배율
        /// </summary>
        private void ShowZoom()
        {
            try
            {
                // Style and size changes are grouped between BeginInit and EndInit. The finally
                // block runs EndInit even after an exception.
                BeginInit();

                // The canvas scale transform receives the same factor on both axes.
                this.sclCanvas.ScaleX = this.Scale;
                this.sclCanvas.ScaleY = this.Scale;

                Style STYLE;

                foreach (GridColumn oColumn in this.grdCtrlRow.Columns)
                {
                    // ColumnControlBase columns take the scale themselves and skip the fixed
                    // styling below.
                    if (oColumn is ColumnControlBase)
                    {
                        (oColumn as ColumnControlBase).Scale = this.Scale;
                        continue;
                    }

                    // Other columns get a base width of 40 and the grid view's font size, both
                    // multiplied by Scale. Example: at Scale 1.5 a 12-point font becomes 18 and
                    // the width becomes 60.
                    double nWidth = 40;

                    double nFontSize = this.grdViewRow.FontSize;

                    // A new header style is built for each column, setting only the scaled font
                    // size.
                    Style styHeaderContent = new Style(typeof(HeaderContentControl));

                    styHeaderContent.Setters.Add(new Setter(
                        TextBlock.FontSizeProperty,
                        nFontSize * this.Scale
                        ));

                    oColumn.ColumnHeaderContentStyle = styHeaderContent;

                    STYLE = new Style(typeof(CellContentPresenter));

                    // When the NumCellStyle resource exists, it becomes the BasedOn style, so the
                    // scaled font size is added on top of its setters.
                    Style oStyle = this.grdCtrlRow.FindResource(EnumStyleKey.NumCellStyle.ToString()) as Style;

                    if (oStyle != null)
                    {
                        STYLE = new Style(typeof(CellContentPresenter), oStyle);
                    }

                    STYLE.Setters.Add(new Setter(
                        TextBlock.FontSizeProperty,
                        nFontSize * this.Scale
                        ));

                    oColumn.CellStyle = STYLE;

                    oColumn.Width = nWidth * this.Scale;

                    // SetFilterMaxHeight is queued at Background priority for each styled column,
                    // so it runs after higher-priority dispatcher work such as layout.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                    {
                        this.SetFilterMaxHeight();
                    }));
                }
            }
            catch (Exception ex)
            {
                // Errors are passed to HandleException instead of escaping the zoom call.
                this.HandleException(ex, false);
            }
            finally
            {
                this.EndInit();
            }
        }

        /// <summary>
        /// Zoom 증가
        /// </summary>
        /// <returns></returns>
        private EnumResult ZoomUp()
        {
            int nValue;

            // The zoom rises by 10 and is capped at 200. Example: 195 becomes 200, and 200 stays
            // 200.
            if (m_nZoom + 10 > 200)
            {
                nValue = 200;
            }
            else
            {
                nValue = m_nZoom + 10;
            }

            // If the value did not change, because the cap was already reached, Cancel is returned
            // and the editor is not touched.
            if (m_nZoom != nValue)
            {
                m_nZoom = nValue;
                this.dxbedtZoomRatio.EditValue = nValue;
            }
            else
            {
                return EnumResult.Cancel;
            }

            return EnumResult.OK;
        }

        /// <summary>
        /// Zoom 감소
        /// </summary>
        /// <returns></returns>
        private EnumResult ZoomDown()
        {
            int nValue;

            // The zoom falls by 10 and is floored at 10. Example: 15 becomes 10, and 10 stays 10.
            if (m_nZoom - 10 < 10)
            {
                nValue = 10;
            }
            else
            {
                nValue = m_nZoom - 10;
            }

            // If the value did not change, because the floor was already reached, Cancel is
            // returned and the editor is not touched.
            if (m_nZoom != nValue)
            {
                m_nZoom = nValue;
                this.dxbedtZoomRatio.EditValue = nValue;
            }
            else
            {
                return EnumResult.Cancel;
            }

            return EnumResult.OK;
        }

        /// <summary>
        /// Header Area Size
        /// UI가 움직이는 기준을 Input Object 중 가장 큰 좌표 값으로 정한다.
        /// </summary>
        private void SetHeaderAreaSize()
        {
            double width = 0;
            double height = 0;

            ArrayOfInputObject InputObjects = Manager.Input.GetInputObjects();

            // Without input objects the header canvas keeps its current size.
            if (InputObjects == null)
            {
                return;
            }

            // Only objects whose IsRow is false count. The rightmost edge is RotatedLeft plus
            // RotatedWidth.
            var oRight = from oObject in InputObjects where !oObject.IsRow orderby (oObject.RotatedLeft + oObject.RotatedWidth) descending select oObject;

            InputObject oInputObject = oRight.FirstOrDefault();

            if (oInputObject != null)
            {
                // A margin of 10 is added. Example: left 300 and width 120 give a width of 430.
                width = oInputObject.RotatedLeft + oInputObject.RotatedWidth + 10;
            }

            var oBottom = from oObject in InputObjects where !oObject.IsRow orderby (oObject.RotatedTop + oObject.RotatedHeight) descending select oObject;

            // When no object qualifies, width and height stay 0.
            oInputObject = oBottom.FirstOrDefault();

            if (oInputObject != null)
            {
                height = oInputObject.RotatedTop + oInputObject.RotatedHeight + 10;
            }

            // Both dimensions are capped at 9999.
            if (width > 9999)
            {
                width = 9999;
            }
            if (height > 9999)
            {
                height = 9999;
            }

            this.cnvHeader.Width = width;
            this.cnvHeader.Height = height;
        }

        /// <summary>
        /// ScrollBar 표시
        /// UI가 움직이는 기준을 Input Object 중 가장 큰 좌표 값으로 정한다.
        /// Size로 적용이 될 때에는 Scale 자동 축소 비율을 적용한 값을 적용한다.
        /// </summary>
        private void ShowScrollBar()
        {
            // The header's scaled size is compared with the viewport. Example: a viewport 800 wide
            // with a header 600 wide at Scale 1.5 (900) shows the horizontal bar.
            if ((this.svrCanvas.ActualWidth - this.cnvHeader.ActualWidth * this.Scale) < 0)
            {
                this.svrCanvas.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
            }
            else
            {
                this.svrCanvas.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
            }

            // The same scaled comparison decides the vertical bar.
            if ((this.svrCanvas.ActualHeight - this.cnvHeader.ActualHeight * this.Scale) < 0)
            {
                this.svrCanvas.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
            }
            else
            {
                this.svrCanvas.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            }
        }

        /// <summary>
        /// Image Canvas
        /// </summary>
        private void SetImageCanvas()
        {
            // The image canvas is made at least as large as the viewport and grows to the header
            // canvas when that is larger. This comparison uses the unscaled ActualHeight and
            // ActualWidth, unlike ShowScrollBar.
            if (this.svrCanvas.ActualHeight < this.cnvHeader.ActualHeight)
            {
                this.cnvImage.Height = this.cnvHeader.ActualHeight;
            }
            else // 크기가 ImageCanvase보다 작아지는 경우(스크롤바가 생성되어 보이지 않는 경우)
            {
                this.cnvImage.Height = this.svrCanvas.ActualHeight;
            }

            if (this.svrCanvas.ActualWidth < this.cnvHeader.ActualWidth)
            {
                this.cnvImage.Width = this.cnvHeader.ActualWidth;
            }
            else // 크기가 ImageCanvase보다 작아지는 경우(스크롤바가 생성되어 보이지 않는 경우)
            {
                this.cnvImage.Width = this.svrCanvas.ActualWidth;
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// 탭이 변경될 때 발생해야 한다.
        /// </summary>
        private void Window_ActiveWindowChanged(EnumWindowType eOldType, EnumWindowType eNewType)
        {
            // Leaving the Input tab clears the remembered keyboard focus target; switching between
            // other tabs leaves it unchanged.
            if (eOldType == EnumWindowType.Input && eNewType != EnumWindowType.Input)
            {
                this.PreviousKeyBoardFocusedObject = null;
            }
        }

        /// <summary>
        /// 화면 로딩
        /// </summary>
        private void WorkWindowView_Loaded(object sender, RoutedEventArgs e)
        {
            // Without a ViewModel, neither the Excel read nor the initial focus is set up.
            if (this.ViewModel == null)
            {
                return;
            }
            // The Excel auto-read runs later at Background priority. It requires an ML file whose
            // version passes the MLV6 check, Condition target selection and AutoReadOnLaunch.
            // m_bHasExcelAutoReadExecuted keeps it to one run, even though WPF can raise Loaded
            // more than once.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                try
                {
                    if (Manager.File != null && Manager.File.MLFile != null)
                    {
                        if (Manager.File.MLFile.IsFileVersionAtLeast(3, EnumMLFileFormat.MLV6, false))
                        {
                            ExcelSettings oExcelSettings = Manager.Input.GetExcelSettings();

                            if (oExcelSettings != null && oExcelSettings.TargetSelection == EnumExcelTargetSelection.Condition && oExcelSettings.AutoReadOnLaunch && !m_bHasExcelAutoReadExecuted)
                            {
                                Manager.Input.ReadExcel(true);
                                m_bHasExcelAutoReadExecuted = true;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // This runs inside the dispatched action, after the Loaded handler has
                    // returned, so its errors must be handled here.
                    HandleException(ex, true);
                }
            }));


            IInputViewControl oHeaderColumn;
            // Header focus is set up only when a focusable HeaderInputControl exists.
            if (!this.GetFirstFocusableHeaderObjectWithKey(EnumFocusTrigger.EnterKey, out oHeaderColumn))
            {
                return;
            }

            if (oHeaderColumn == null)
            {
                return;
            }
            if (!(oHeaderColumn is HeaderInputControl))
            {
                return;
            }

            HeaderInputControl tempInputControl = oHeaderColumn as HeaderInputControl;

            // Focus is set at Background priority, after loading completes. The list window opens
            // only if the item allows it through CanShownAutoTableList(false).
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                Manager.Input.SetFocusToTopObject();
                if (tempInputControl == null)
                {
                    return;
                }
                if (tempInputControl.InputItem == null)
                {
                    return;
                }
                if (!tempInputControl.InputItem.CanShownAutoTableList(false))
                {
                    return;
                }

                Manager.Input.ShowListWindow();
            }));
        }

        /// <summary>
        /// 왼쪽 Grid Data Load
        /// </summary>
        private void grdCtrlRow_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.ViewModel == null)
            {
                return;
            }

            // SetFilterMaxHeight is queued at Input priority after the grid loads.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() =>
            {
                this.SetFilterMaxHeight();
            }));

            IInputViewControl oHeaderColumn;
            // If a header object can take focus, the window's Loaded handler owns the initial
            // focus, so the row grid does nothing more.
            if (this.GetFirstFocusableHeaderObjectWithKey(EnumFocusTrigger.EnterKey, out oHeaderColumn))
            {
                return;
            }
            IInputViewControl oInputViewControl;
            // Otherwise the first focusable row column receives the initial focus.
            if (!this.GetFirstFocusableColumnWithKey(out oInputViewControl))
            {
                return;
            }

            if (oInputViewControl == null)
            {
                return;
            }
            if (!(oInputViewControl is ColumnInputControl))
            {
                return;
            }

            ColumnInputControl tempInputControl = oInputViewControl as ColumnInputControl;

            // As in the header case, focus moves to the top object first, then the list window may
            // open.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                Manager.Input.SetFocusToTopObject();
                if (tempInputControl == null)
                {
                    return;
                }
                if (tempInputControl.InputItem == null)
                {
                    return;
                }
                if (!tempInputControl.InputItem.CanShownAutoTableList(false))
                {
                    return;
                }

                Manager.Input.ShowListWindow();
            }));
        }

        /// <summary>
        /// 필터 값의 변경일 때 사용된다.
        /// </summary>
        /// <param name="sender">일반적으로 이 메서드를 호출하는 요소입니다.</param>
        /// <param name="e">상태 정보 및 이벤트 데이터</param>
        private void grdCtrlFilter_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The filter view button binding is reset on every visibility change of the filter
            // grid, whether it is shown or hidden.
            this.ResetFilterViewButtonBinding();
        }
        #endregion
    }
}
