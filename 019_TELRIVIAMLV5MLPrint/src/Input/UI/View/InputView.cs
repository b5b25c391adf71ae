/*
 * Handles the events of the row-input grid (grdCtrlRow/grdViewRow) and its companion filter grid
 * for the input window, as one part of the InputView class. Cell values live in the
 * RowValueItem.Values lists of the view model's CurrentPageInfo. A cell's slot is found through
 * the FieldInfo that the view model's field table maps to the column InputItem's ObjectID. The
 * unbound-data and display-text handlers read and write those lists, turning raw strings into edit
 * display text through Manager.Input.GetEditDisplayText. Typing the first text into an empty cell
 * adds a fresh RowValueItem, and each committed change runs direct-table conversion, Manager.Input
 * change notification, a refresh of related edit-display fields and, when configured, a realtime
 * preview. Focus, scroll and editor events keep shared state in step: the previous and current
 * keyboard-focused objects, the skip-preview and refresh flags, the horizontal offsets of the two
 * grids and the enabled state of copy, cut, delete and paste.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using DevExpress.Xpf.Core.Native;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.InputSetting.UI;
using TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Input.Data.InputData;
using TELRIVIA.MLV5.Common.Preview;
using TELRIVIA.MLV5.Common.Windows;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLPrint.Input.UI.View
{
    using Manager = TELRIVIA.MLV5.MLPrint.Manager;
    /// <summary>
    /// InputView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class InputView : WorkWindowView
    {
        #region CustomUnboundColumnData

        /// <summary>
        /// CustomUnboundColumnData
        /// </summary>
        private void grdCtrlRow_CustomUnboundColumnData(object sender, DevExpress.Xpf.Grid.GridColumnDataEventArgs e)
        {
            // Supplies or stores values for the grid's unbound columns; each guard below returns
            // with e.Value left as the grid passed it in.
            if (ViewModel == null)
                return;

            if (ViewModel.CurrentFieldInfos == null)
                return;

            if (!ViewModel.HasRowArea)
                return;

            if (e.Column == null)
                return;

            // Row-number column: rows backed by a RowValueItem show their list index plus one
            // (list index 0 shows 1, index 4 shows 5), and any other row object shows "*".
            if (e.Column.Name == this.colRowNumber.Name && e.IsGetData)
            {
                var fieldRowValue = this.grdCtrlRow.GetRowByListIndex(e.ListSourceRowIndex) as RowValueItem;
                if (fieldRowValue == null)
                {
                    e.Value = "*";
                    return;
                }

                e.Value = e.ListSourceRowIndex + 1;
                return;
            }

            // Input columns: the view model's field table maps the column's InputItem.ObjectID to
            // a FieldInfo, whose FieldIndex selects the slot in the row's Values list.
            if (e.Column is ColumnInputControl)
            {
                var columnUI = e.Column as ColumnInputControl;
                if (columnUI == null)
                    return;

                if (columnUI.InputItem == null)
                    return;

                var fieldRowValue = this.grdCtrlRow.GetRowByListIndex(e.ListSourceRowIndex) as RowValueItem;
                if (fieldRowValue == null)
                    return;

                FieldInfo fieldInfo;
                if (!ViewModel.CurrentFieldInfos.TryGetValue(columnUI.InputItem.ObjectID, out fieldInfo))
                    return;

                // Fields that are not row fields have no slot in RowValueItem.Values, so nothing
                // is read or written for them.
                if (!fieldInfo.IsRow)
                    return;

                if (fieldRowValue.Values == null)
                    return;

                // Guards the list access: a FieldIndex of 3 against a Values list of 3 entries
                // returns here instead of indexing past the end.
                if (fieldInfo.FieldIndex >= fieldRowValue.Values.Count)
                    return;

                if (e.IsGetData)
                {
                    // The stored raw string is shown as is, unless the item is an
                    // inside-edit-display field that cannot take input. In that case the text is
                    // computed from the raw string, the current file, page, row index and base
                    // date.
                    if (!columnUI.InputItem.IsInsideEditDisplayFiled || columnUI.InputItem.CanInput)
                    {
                        e.Value = fieldRowValue.Values[fieldInfo.FieldIndex];
                    }
                    else
                    {
                        var pureString = fieldRowValue.Values[fieldInfo.FieldIndex];

                        DateTime baseDate;
                        DateTime now;
                        // Only the base date is passed on; now is fetched alongside it and not
                        // used here.
                        Manager.Date.GetDateTimeForBaseDateAndNow(out baseDate, out now);

                        e.Value = Manager.Input.GetEditDisplayText(Manager.Input.MLEdit,
                                                                   pureString,
                                                                   columnUI.InputItem,
                                                                   Manager.File.FilePath,
                                                                   Manager.File.MLFile,
                                                                   Manager.File.GlobalFile,
                                                                   this.ViewModel.CurrentFieldInfos,
                                                                   this.ViewModel.CurrentPageInfo,
                                                                   e.ListSourceRowIndex,
                                                                   baseDate);
                    }
                    return;
                }

                if (e.IsSetData)
                {
                    // Writes the edited value back into the row's slot; a value that is not a
                    // string is stored as null because of the as cast.
                    fieldRowValue.Values[fieldInfo.FieldIndex] = e.Value as String;
                    return;
                }
                return;
            }

            // Edit-display columns are read-only views: they always show computed text, and set
            // requests fall through to the final return.
            if (e.Column is ColumnInputEditControl)
            {
                var columnUI = e.Column as ColumnInputEditControl;
                if (columnUI == null)
                    return;

                if (columnUI.InputItem == null)
                    return;

                var fieldRowValue = this.grdCtrlRow.GetRowByListIndex(e.ListSourceRowIndex) as RowValueItem;
                if (fieldRowValue == null)
                    return;

                FieldInfo fieldInfo;
                if (!ViewModel.CurrentFieldInfos.TryGetValue(columnUI.InputItem.ObjectID, out fieldInfo))
                    return;

                if (!fieldInfo.IsRow)
                    return;

                if (fieldRowValue.Values == null)
                    return;

                if (fieldInfo.FieldIndex >= fieldRowValue.Values.Count)
                    return;

                // Unlike the input-column branch, the computed text is used whether or not the
                // item can take input.
                if (e.IsGetData)
                {
                    var pureString = fieldRowValue.Values[fieldInfo.FieldIndex];

                    DateTime baseDate;
                    DateTime now;
                    Manager.Date.GetDateTimeForBaseDateAndNow(out baseDate, out now);

                    e.Value = Manager.Input.GetEditDisplayText(Manager.Input.MLEdit,
                                                               pureString,
                                                               columnUI.InputItem,
                                                               Manager.File.FilePath,
                                                               Manager.File.MLFile,
                                                               Manager.File.GlobalFile,
                                                               this.ViewModel.CurrentFieldInfos,
                                                               this.ViewModel.CurrentPageInfo,
                                                               e.ListSourceRowIndex,
                                                               baseDate);
                    return;
                }
                return;
            }
        }

        #endregion

        #region CustomDisplayText

        /// <summary>
        /// CustomDisplayText
        /// </summary>
        private void grdCtrlRow_CustomColumnDisplayText(object sender, DevExpress.Xpf.Grid.CustomColumnDisplayTextEventArgs e)
        {
            // Formats display text only for input columns whose item is an inside-edit-display
            // field; a row without a row object and every other column keep the grid's own text.
            if (e.Row == null)
                return;

            TELRIVIA.MLV5.Common.Input.Data.Input inputItem = null;

            if (e.Column is ColumnInputControl)
            {
                var columnUI = e.Column as ColumnInputControl;
                if (columnUI == null)
                    return;

                if (columnUI.InputItem == null)
                    return;

                inputItem = columnUI.InputItem;

                // Input columns that can take input get their raw value from the unbound data
                // handler, so such a field gets its computed display text here.
                if (!columnUI.InputItem.IsInsideEditDisplayFiled)
                    return;
            }

            if (inputItem == null)
                return;

            string pureString;
            // A null cell value is formatted as an empty string rather than skipped.
            if (e.Value == null)
                pureString = string.Empty;
            else
                pureString = e.Value.ToString();

            DateTime baseDate;
            DateTime now;
            Manager.Date.GetDateTimeForBaseDateAndNow(out baseDate, out now);

            e.DisplayText = Manager.Input.GetEditDisplayText(Manager.Input.MLEdit,
                                                             pureString,
                                                             inputItem,
                                                             Manager.File.FilePath,
                                                             Manager.File.MLFile,
                                                             Manager.File.GlobalFile,
                                                             this.ViewModel.CurrentFieldInfos,
                                                             this.ViewModel.CurrentPageInfo,
                                                             e.ListSourceIndex,
                                                             baseDate);
        }

        #endregion

        #region CellValueChanging

        /// <summary>
        /// CellValueChanging
        /// </summary>
        private void grdViewRow_CellValueChanging(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // Starts a new row when text is first typed into an empty cell; nothing happens in
            // NewData mode, and IsDataEdited is set before the remaining guards.
            if (Manager.App.OperationMode == App.EnumOperationMode.NewData)
                return;

            Manager.Input.IsDataEdited = true;

            if (MlGridView.IsDataRowHandle(grdViewRow.FocusedRowHandle) == false)
                return;

            // Continues only when the event carries no row object, the old value is empty and the
            // new value is not, as when the first character goes into a blank cell.
            if (e.Row != null)
                return;

            if (!string.IsNullOrEmpty(e.OldValue as string))
                return;

            if (string.IsNullOrEmpty(e.Value as string))
                return;

            bool isIgnoreIMEValidate = false;
            string text = string.Empty;

            // Below 350000 rows a new RowValueItem is inserted before the last entry; at or above
            // that count a null entry is removed and the new item is appended.
            if (ViewModel.CurrentPageInfo.RowValues.Count < 350000)
            {
                // * 실시간 미리보기 처리 중, Skip
                IsSkipRealtimePreview = true;

                // Text held by an editor with IgnoreIMEValidate set is captured before the list
                // changes, so it can be put back into the reopened editor below.
                if (grdViewRow.ActiveEditor != null && grdViewRow.ActiveEditor is TextEditBase)
                {
                    var griedTextEdit = grdViewRow.ActiveEditor as TextEditBase;
                    if (griedTextEdit != null && griedTextEdit.IgnoreIMEValidate)
                    {
                        isIgnoreIMEValidate = true;
                        text = griedTextEdit.EditValue != null ? griedTextEdit.EditValue.ToString() : string.Empty;
                    }
                }

                // Target Index 의 RowValue
                var targetIndex = ViewModel.CurrentPageInfo.RowValues.Count - 1;
                // Example: with 5 entries the target index is 4, so the new item takes index 4 and
                // the former last entry moves to index 5. The new item gets RowInputItemsCount
                // value slots.
                ViewModel.CurrentPageInfo.RowValues.Insert(targetIndex, RowValueItem.CreateRowValueItem(Manager.Input.RowInputItemsCount));

                grdViewRow.ClearSelection();

                // The list index is turned into a grid row handle before selecting, because
                // SelectRow takes a handle.
                var rowHandle = this.grdCtrlRow.GetRowHandleByListIndex(targetIndex);

                grdViewRow.SelectRow(rowHandle);

                //< 원래 위치의 Cell을 Edit모드로 만들고, Text값을 설정

                if (isIgnoreIMEValidate && !string.IsNullOrEmpty(text))
                {
                    // The editor is reopened and given the captured text only when the
                    // IME-bypassing editor held non-empty text.
                    grdViewRow.ShowEditor();
                    if (grdViewRow.ActiveEditor != null)
                    {
                        grdViewRow.ActiveEditor.EditValue = text;
                    }
                }

                // PostEditor commits the cell and ShowEditor reopens it for further typing.
                // IsSkipRealtimePreview stays set across both calls, and CellValueChanged starts
                // no realtime preview while it is set.
                grdViewRow.PostEditor();
                grdViewRow.ShowEditor();

                // * 실시간 미리보기 처리 중, Skip
                IsSkipRealtimePreview = false;
            }
            else
            {
                // Same capture of IME-bypassing editor text as in the branch above; this branch
                // does not touch IsSkipRealtimePreview.
                if (grdViewRow.ActiveEditor != null && grdViewRow.ActiveEditor is TextEditBase)
                {
                    var griedTextEdit = grdViewRow.ActiveEditor as TextEditBase;
                    if (griedTextEdit != null && griedTextEdit.IgnoreIMEValidate)
                    {
                        isIgnoreIMEValidate = true;
                        text = griedTextEdit.EditValue != null ? griedTextEdit.EditValue.ToString() : string.Empty;
                    }
                }

                // 마지막에 삽입 (Null 제거)
                ViewModel.CurrentPageInfo.RowValues.Remove(null);
                // The new item goes at the end, so the row handle is looked up for the last list
                // index.
                ViewModel.CurrentPageInfo.RowValues.Add(RowValueItem.CreateRowValueItem(Manager.Input.RowInputItemsCount));

                grdViewRow.ClearSelection();

                var rowHandle = this.grdCtrlRow.GetRowHandleByListIndex(ViewModel.CurrentPageInfo.RowValues.Count - 1);

                grdViewRow.SelectRow(rowHandle);

                //< 원래 위치의 Cell을 Edit모드로 만들고, Text값을 설정

                if (isIgnoreIMEValidate && !string.IsNullOrEmpty(text))
                {
                    grdViewRow.ShowEditor();
                    if (grdViewRow.ActiveEditor != null)
                    {
                        grdViewRow.ActiveEditor.EditValue = text;
                    }
                }

                grdViewRow.PostEditor();
                grdViewRow.ShowEditor();
            }
        }

        #endregion

        #region CellValueChanged

        /// <summary>
        /// CellValueChanged
        /// </summary>
        private void grdViewRow_CellValueChanged(object sender, DevExpress.Xpf.Grid.CellValueChangedEventArgs e)
        {
            // 연관 입력 필드 수동 갱신
            if (IsRefreshingInsideEditFieldValue)
                return;

            // Returns while IsRefreshingInsideEditFieldValue is set, so cell changes made in that
            // state are not processed here. Only data row handles go on past this check.
            if (MlGridView.IsDataRowHandle(e.RowHandle) == false)
                return;

            var oldValue = e.OldValue as string;
            var newValue = e.Value as string;

            // 원래값과 새로운 값비교 (null 과 "" 은 값보기에 동일)
            if (string.IsNullOrEmpty(oldValue) && string.IsNullOrEmpty(newValue))
                return;

            // Example: null to "" returns at the previous check, "A" to "A" returns here, and ""
            // to "A" goes on.
            if (oldValue == newValue)
                return;

            TELRIVIA.MLV5.Common.Input.Data.Input inputItem = null;

            if (e.Column is ColumnInputControl)
            {
                // Only input columns carry an InputItem; a change in any other column stops at the
                // next check.
                inputItem = ((ColumnInputControl)e.Column).InputItem;
            }

            if (inputItem == null)
                return;

            // The value kept here is the list index of the changed row. The Manager.Input calls
            // and RefreshRowInputEditField take it as the row position.
            var currentRowValueItem = this.grdCtrlRow.GetListIndexByRowHandle(e.RowHandle);

            // Direct-table items that are not convert-key items get their converted value set
            // first, so the order is conversion, then notification, then the field refresh.
            if (inputItem.IsDirectTable && !inputItem.TableDisplaySettings.IsConverKey)
            {
                Manager.Input.SetDirectTableConvertedValue(ViewModel.CurrentPageInfo,
                                                           ViewModel.CurrentFieldInfos,
                                                           inputItem,
                                                           currentRowValueItem,
                                                           false);
            }

            Manager.Input.NotifyInputValueChanging(ViewModel.CurrentPageInfo, ViewModel.CurrentFieldInfos, inputItem, currentRowValueItem, true);

            // 연관되는 입력 필드(컨트롤 새로 고침)
            if (inputItem.IsInsideEditDisplayFiled)
            {
                // Inside-edit-display and edit-display items both refresh the related fields of
                // this row with the same arguments.
                RefreshRowInputEditField(currentRowValueItem,
                                         inputItem,
                                         true,
                                         true);
            }
            else if (inputItem.IsEditDisplayFiled)
            {
                RefreshRowInputEditField(currentRowValueItem,
                                         inputItem,
                                         true,
                                         true);
            }

            // The realtime preview runs only when all four hold: the preview type is RealTime, no
            // realtime page open is running, the app is in PrintLayout mode and
            // IsSkipRealtimePreview is clear.
            if (Manager.App.OptionData.PrintSettings.PreviewType == /* 프리뷰 타입 : 실시간일 때만 */ EnumPreviewType.RealTime)
            {
                if (!Manager.Preview.IsRunRealTimeOpenPage)
                {
                    if (Manager.App.OperationMode == App.EnumOperationMode.PrintLayout)
                    {
                        if (IsSkipRealtimePreview == false)
                        {
                            // The row handle is stored before the preview is queued. The preview
                            // is posted at Render priority, so it runs after this handler has
                            // returned.
                            RealtimePreviewKeyBoardFocusedRowHandle = e.RowHandle;

                            Application.Current.Dispatcher.BeginInvoke(
                                DispatcherPriority.Render, new Action(() => { Manager.Preview.ShowRealtimePreviewLayout(); }));
                        }
                    }
                }
            }
        }

        #endregion

        #region RowUpdated

        /// <summary>
        /// RowUpdated
        /// </summary>
        private void grdViewRow_RowUpdated(object sender, DevExpress.Xpf.Grid.RowEventArgs e)
        {
            var viewModel = this.ViewModel;
            if (viewModel == null)
                return;
        }

        #endregion

        #region ShowingEditor

        /// <summary>
        /// ShowingEditor
        /// </summary>
        private void grdViewRow_ShowingEditor(object sender, DevExpress.Xpf.Grid.ShowingEditorEventArgs e)
        {
            var viewModel = this.ViewModel;
            if (viewModel == null)
                return;
        }

        #endregion

        #region ShownEditor

        /// <summary>
        /// ShownEditor
        /// </summary>
        private void grdViewRow_ShownEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            // Prepares a freshly opened cell editor: clears the user line-selection flag, sets the
            // IME state, applies a date/time mask, selects the text and refreshes command states.
            if (ViewModel == null)
                return;

            // 사용자에 의한 라인 선택 취소
            IsSelectedLinesByUser = false;

            // Editors that implement IActivateIME switch the system IME on or off to match
            // IsActivateIME; other editors leave the IME state unchanged.
            if (e.Editor is IActivateIME)
            {
                if ((e.Editor as IActivateIME).IsActivateIME)
                {
                    // IME On 모드
                    System.Windows.Input.InputMethod.Current.ImeState = System.Windows.Input.InputMethodState.On;
                }
                else
                {
                    // IME Off 모드
                    System.Windows.Input.InputMethod.Current.ImeState = System.Windows.Input.InputMethodState.Off;
                }
            }

            // Date/time input items in input columns get mask properties set on their TextEdit
            // through SetPropertyForMask.
            if (e.Editor is DevExpress.Xpf.Editors.TextEdit &&
                e.Column is ColumnInputControl &&
                ((ColumnInputControl)e.Column).InputItem != null &&
                ((ColumnInputControl)e.Column).InputItem.IsInputDateTime)
            {
                SetPropertyForMask(e.Editor as DevExpress.Xpf.Editors.TextEdit, ((ColumnInputControl)e.Column).InputItem);
            }

            if (e.Editor != null)
            {
                // Selecting all the text makes the next keystroke replace the cell value rather
                // than add to it.
                e.Editor.SelectAll();

                e.Handled = true;
            }

            // Copy, cut, paste and delete keys defer to an open editor (see PreviewKeyDown), so
            // the view model commands and the window's key operations are re-evaluated whenever an
            // editor opens.
            ViewModel.AllCommandCanExecute();
            TELRIVIA.MLV5.MLPrint.Manager.Window.RefreshCanExecute(EnumKeyOperation.Copy);
            TELRIVIA.MLV5.MLPrint.Manager.Window.RefreshCanExecute(EnumKeyOperation.Cut);
            TELRIVIA.MLV5.MLPrint.Manager.Window.RefreshCanExecute(EnumKeyOperation.Delete);
            TELRIVIA.MLV5.MLPrint.Manager.Window.RefreshCanExecute(EnumKeyOperation.Paste);
        }

        #endregion

        #region HiddenEditor

        /// <summary>
        /// HiddenEditor
        /// </summary>
        private void grdViewRow_HiddenEditor(object sender, DevExpress.Xpf.Grid.EditorEventArgs e)
        {
            if (ViewModel == null)
                return;

            // Closing the editor re-evaluates the same commands as opening it.
            ViewModel.AllCommandCanExecute();
            TELRIVIA.MLV5.MLPrint.Manager.Window.RefreshCanExecute(EnumKeyOperation.Copy);
            TELRIVIA.MLV5.MLPrint.Manager.Window.RefreshCanExecute(EnumKeyOperation.Cut);
            TELRIVIA.MLV5.MLPrint.Manager.Window.RefreshCanExecute(EnumKeyOperation.Delete);
            TELRIVIA.MLV5.MLPrint.Manager.Window.RefreshCanExecute(EnumKeyOperation.Paste);
        }

        #endregion

        #region RequestSortColumnInputCtrl (각 컨드롤에 대한 정렬기능)

        /// <summary>
        /// grdViewRow_RequestSortColumnInputCtrl
        /// </summary>
        private void grdViewRow_RequestSortColumnInputCtrl(EnumSortOrderInput eSortOrder, ColumnInputControl oColumn)
        {
            // Sort requests from a ColumnInputControl are passed straight to SortExecute with the
            // requested order.
            SortExecute(eSortOrder, oColumn);
        }

        #endregion

        #region PreviewKeyDown

        /// <summary>
        /// PreviewKeyDown
        /// </summary>
        private void grdCtrlRow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Clipboard and delete keys go to the view model commands only when no cell editor is
            // open. With an editor open, the handler returns unhandled so the editor processes the
            // key itself.
            switch (e.Key)
            {
                case Key.C:
                    {
                        // The modifier test is an exact match: Ctrl+C runs copy, while
                        // Ctrl+Shift+C falls through untouched.
                        if (Keyboard.Modifiers == ModifierKeys.Control)
                        {
                            if (grdViewRow.ActiveEditor != null)
                            {
                                return;
                            }

                            ViewModel.CopyCommand.Execute(null);

                            e.Handled = true;
                        }
                    }
                    break;

                case Key.V:
                    {
                        if (Keyboard.Modifiers == ModifierKeys.Control)
                        {
                            if (grdViewRow.ActiveEditor != null)
                            {
                                return;
                            }

                            ViewModel.PasteCommand.Execute(null);

                            e.Handled = true;
                        }
                    }
                    break;

                case Key.X:
                    {
                        if (Keyboard.Modifiers == ModifierKeys.Control)
                        {
                            if (grdViewRow.ActiveEditor != null)
                            {
                                return;
                            }

                            ViewModel.CutCommand.Execute(null);

                            e.Handled = true;
                        }
                    }
                    break;

                // Delete has no modifier test, so any Delete press with no open editor runs
                // DeleteCommand.
                case Key.Delete:
                    {
                        if (grdViewRow.ActiveEditor != null)
                        {
                            return;
                        }

                        ViewModel.DeleteCommand.Execute(null);

                        e.Handled = true;
                    }
                    break;
            }
        }

        #endregion

        #region 포커스 리턴

        /// <summary>
        /// grdCtrlRow_GotFocus
        /// </summary>
        private void grdCtrlRow_GotFocus(object sender, RoutedEventArgs e)
        {
            // GotFocus bubbles up, so focus on any element inside the row grid records the grid in
            // Manager.App.LastFocusedElement.
            Manager.App.LastFocusedElement = this.grdCtrlRow;
        }

        /// <summary>
        /// grdCtrlFilter_GotFocus
        /// </summary>
        private void grdCtrlFilter_GotFocus(object sender, RoutedEventArgs e)
        {
            Manager.App.LastFocusedElement = this.grdCtrlFilter;
        }

        #endregion

        #region ScrollChanged

        /// <summary>
        /// grdCtrlRow_ScrollChanged
        /// </summary>
        private void grdCtrlRow_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // 
            // 그리드 컨트롤 수직 스크롤
            //
            if (e.HorizontalChange == 0d)
            {
                // A vertical-only scroll moves the grid selection and focus to the row at the
                // focused input control's visible index, then opens that cell's editor.
                if (e.VerticalChange == 0d)
                    return;

                // The flag passed to GetKeyboardFocusedObject is true when the filter grid does
                // not hold keyboard focus, and false when it does.
                var isFocusOnFilterArea = this.grdCtrlFilter.IsKeyboardFocusWithin ? false : true;

                IInputViewControl currentFocusedObject;
                int currentFocusedObjectVisibleRowIndex;
                if (GetKeyboardFocusedObject(out currentFocusedObject, out currentFocusedObjectVisibleRowIndex, isFocusOnFilterArea))
                {
                    // 컬럼 (NULL 인 경우 반환)
                    var columnUI = currentFocusedObject as ColumnControlBase;
                    if (columnUI == null)
                        return;

                    // 보이는 라인별 핸들 값
                    var visibleRowHandle = this.grdCtrlRow.GetRowHandleByVisibleIndex(currentFocusedObjectVisibleRowIndex);
                    // The visible index is converted to a row handle, and a handle that is not a
                    // data row handle stops here.
                    if (!MlGridView.IsDataRowHandle(visibleRowHandle))
                        return;

                    // 테이블 데이터로 이동
                    this.grdViewRow.SelectRow(visibleRowHandle);
                    this.grdViewRow.FocusedRowHandle = visibleRowHandle;
                    this.grdViewRow.FocusedColumn = columnUI;

                    // 선택한 컬럼이 없으면 (Return)
                    if (this.grdViewRow.FocusedColumn == null)
                        return;

                    // 데이터 라인이면 입력 셀 오픈
                    var fieldRowValue = this.grdCtrlRow.GetRowByListIndex(visibleRowHandle) as RowValueItem;
                    // The editor is opened at Background priority, after the pending scroll and
                    // focus work has been processed.
                    if (fieldRowValue != null)
                        Dispatcher.BeginInvoke(new Action(() => this.grdViewRow.ShowEditor()), DispatcherPriority.Background);
                }
            }
            //
            // 그리드 컨트롤 수평 스크롤
            //
            else
            {
                // 재귀 처리 방지
                if (this.IsChanginGridScrollOffset)
                    return;

                // A horizontal scroll of the row grid copies its offset to the filter grid, so the
                // columns of the two grids stay aligned.
                if (this.grdCtrlRow == null)
                    return;

                // Each grid's ScrollViewer is found in its visual tree; if either one is absent,
                // the offsets are not synced.
                var scrollViewerCtrlRow = LayoutHelper.FindElement(this.grdCtrlRow, element => element is ScrollViewer) as ScrollViewer;
                if (scrollViewerCtrlRow == null)
                    return;

                if (this.grdCtrlFilter == null)
                    return;

                var scrollViewerCtrlFilter = LayoutHelper.FindElement(this.grdCtrlFilter, element => element is ScrollViewer) as ScrollViewer;
                if (scrollViewerCtrlFilter == null)
                    return;

                // Filer 영역의 Offset 조정
                this.IsChanginGridScrollOffset = true;

                // IsChanginGridScrollOffset is raised around the call, and both ScrollChanged
                // handlers return early while it is set, so the two grids do not keep scrolling
                // each other back.
                scrollViewerCtrlFilter.ScrollToHorizontalOffset(scrollViewerCtrlRow.HorizontalOffset);

                this.IsChanginGridScrollOffset = false;
            }
        }

        /// <summary>
        /// grdCtrlFilter_ScrollChanged
        /// </summary>
        private void grdCtrlFilter_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // 
            // 그리드 컨트롤 수평 스크롤
            //
            if (e.HorizontalChange == 0d)
                return;

            // 재귀 처리 방지
            if (this.IsChanginGridScrollOffset)
                return;

            // Mirror of the row grid's horizontal case: a horizontal scroll of the filter grid is
            // copied to the row grid, and vertical-only scrolls are ignored.
            if (this.grdCtrlRow == null)
                return;

            // 그리드 행 스크롤뷰
            var scrollViewerCtrlRow = LayoutHelper.FindElement(this.grdCtrlRow, element => element is ScrollViewer) as ScrollViewer;
            if (scrollViewerCtrlRow == null)
                return;

            if (this.grdCtrlFilter == null)
                return;

            // 그리드 필터 스크롤뷰
            var scrollViewerCtrlFilter = LayoutHelper.FindElement(this.grdCtrlFilter, element => element is ScrollViewer) as ScrollViewer;
            if (scrollViewerCtrlFilter == null)
                return;

            // 그리드 행 영역의 Offset 조정
            this.IsChanginGridScrollOffset = true;

            // Same guard flag as in grdCtrlRow_ScrollChanged, set before the offset change and
            // cleared after it.
            scrollViewerCtrlRow.ScrollToHorizontalOffset(scrollViewerCtrlFilter.HorizontalOffset);

            this.IsChanginGridScrollOffset = false;
        }

        #endregion

        #region KeyboardFocusWithinChanged

        /// <summary>
        /// Input 윈도우 컨트롤 시스템 IsKeyboardFocusWithinChanged 이벤트
        /// </summary>
        private void InputWindowControl_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Tracks which input control holds keyboard focus; it is skipped in NewData mode and
            // while IsRefreshingInsideEditFieldValue is set.
            if (Manager.App.OperationMode == App.EnumOperationMode.NewData)
                return;

            // 연관 입력 필드 수동 갱신
            if (IsRefreshingInsideEditFieldValue)
                return;

            // On focus gain, the focused object and its visible row index become current; on focus
            // loss, the current object becomes the previous one.
            if (e.NewValue is Boolean && ((Boolean)e.NewValue) == true)
            {
                IInputViewControl keyboardFocusedObject;
                int currentFocusedObjectVisibleRowIndex;
                // The return value is not checked; a null keyboardFocusedObject is handled by the
                // test that follows.
                GetKeyboardFocusedObject(out keyboardFocusedObject, out currentFocusedObjectVisibleRowIndex, false);

                // When focus moves from a grid column to a control that is neither a column nor a
                // header button, the grid selection is cleared and FocusedRowHandle is set to
                // Int32.MinValue.
                if (keyboardFocusedObject != null &&
                    !(keyboardFocusedObject is ColumnControlBase) &&
                    PreviousKeyBoardFocusedObject is ColumnControlBase)
                {
                    // 헤더 버튼 제외
                    if (!(keyboardFocusedObject is HeaderButtonControl))
                    {
                        grdViewRow.ClearSelection(); // 데이터 테이블 컨트롤에서 활성화된 라인 선택 해제
                        grdViewRow.FocusedRowHandle = Int32.MinValue; // 포커스된 라인 해제
                    }
                }

                CurrentKeyBoardFocusedObject = keyboardFocusedObject;
                CurrentFocusedObjectRowIndex = currentFocusedObjectVisibleRowIndex;
            }
            else if (e.NewValue is Boolean && ((Boolean)e.NewValue) == false)
            {
                PreviousKeyBoardFocusedObject = CurrentKeyBoardFocusedObject;
            }

            if (ViewModel == null)
                return;

            // Command states are refreshed on both focus gain and focus loss, once the view model
            // is known to exist.
            ViewModel.AllCommandCanExecute();
            TELRIVIA.MLV5.MLPrint.Manager.Window.RefreshCanExecute(EnumKeyOperation.Copy);
            TELRIVIA.MLV5.MLPrint.Manager.Window.RefreshCanExecute(EnumKeyOperation.Cut);
            TELRIVIA.MLV5.MLPrint.Manager.Window.RefreshCanExecute(EnumKeyOperation.Delete);
            TELRIVIA.MLV5.MLPrint.Manager.Window.RefreshCanExecute(EnumKeyOperation.Paste);
        }

        #endregion

        #region FocusedColumnChanged

        /// <summary>
        /// grdViewRow_FocusedColumnChanged 이벤트
        /// </summary>
        private void grdViewRow_FocusedColumnChanged(object sender, DevExpress.Xpf.Grid.FocusedColumnChangedEventArgs e)
        {
            // 연관 입력 필드 수동 갱신
            if (IsRefreshingInsideEditFieldValue)
                return;

            // Column changes inside the grid update the same previous/current pair as keyboard
            // focus changes. Only columns that implement IInputViewControl are taken; a null or
            // other column leaves that side as it was.
            if (e.OldColumn != null && e.OldColumn is IInputViewControl)
            {
                PreviousKeyBoardFocusedObject = e.OldColumn as IInputViewControl;
            }

            if (e.NewColumn != null && e.NewColumn is IInputViewControl)
            {
                CurrentKeyBoardFocusedObject = e.NewColumn as IInputViewControl;
            }

            if (ViewModel == null)
                return;

            // Command states are refreshed after each column change, as after keyboard focus
            // changes.
            ViewModel.AllCommandCanExecute();
            TELRIVIA.MLV5.MLPrint.Manager.Window.RefreshCanExecute(EnumKeyOperation.Copy);
            TELRIVIA.MLV5.MLPrint.Manager.Window.RefreshCanExecute(EnumKeyOperation.Cut);
            TELRIVIA.MLV5.MLPrint.Manager.Window.RefreshCanExecute(EnumKeyOperation.Delete);
            TELRIVIA.MLV5.MLPrint.Manager.Window.RefreshCanExecute(EnumKeyOperation.Paste);
        }

        #endregion
    }
}
