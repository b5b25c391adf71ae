/*
 * Sorts, filters and refreshes the input view's grid and header fields, and moves keyboard focus
 * between header controls and grid cells. Sorting and filtering read shared option settings from
 * the manager. Per-field values come from ViewModel, where CurrentFieldInfos maps an ObjectID to
 * the FieldIndex used to index value lists. The refresh methods set
 * IsRefreshingInsideEditFieldValue while they touch inside-edit fields and clear it in finally
 * blocks. Row refreshes save and restore keyboard focus and the grid's open editor around their
 * work. Focus methods record the last focused header control in the manager, and
 * GetKeyboardFocusedObject falls back to that record when the Enter key flag is set.
 */
namespace TELRIVIA.MLV5.MLPrint.Input.UI.View
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;
    using DevExpress.Data;
    using DevExpress.Data.Filtering;
    using DevExpress.Xpf.Bars;
    using DevExpress.Xpf.Editors;
    using DevExpress.Xpf.Grid;
    using DevExpress.Xpf.Layout.Core;
    using TELRIVIA.MLV5.Common.Input;
    using TELRIVIA.MLV5.Common.Input.Data;
    using TELRIVIA.MLV5.Common.Input.Data.InputData;
    using TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls;
    using TELRIVIA.MLV5.Controls;
    using Manager = TELRIVIA.MLV5.MLPrint.Manager;
    using ControlColumn = Common.InputSetting.UI.ViewControls.ColumnInputControl;
    using EnumFilterCondition = Common.App.EnumFilterCondition;

    /// <summary>
    /// Interaction logic for InputView.xaml
    /// </summary>
    public partial class InputView : WorkWindowView
    {
        #region 事件處理

        /// <summary>
        /// 排序執行。
        /// </summary>
        /// <param name="oColumnInput">被框取的讀取欄。</param>
        public void SortExecute(EnumSortOrderInput eSortOrder, ControlColumn oColumnInput)
        {
            // The cast yields null when ItemsSource is not an ObservableCollection<RowValueItem>,
            // and the manager's sort needs that typed collection by reference.
            ObservableCollection<RowValueItem> Items = this.grdCtrlRow.ItemsSource as ObservableCollection<RowValueItem>;
            // A missing collection, or one holding a single null entry, leaves nothing to sort, so
            // the grid is left untouched.
            if (Items == null || (Items.Count == 1 && Items[0] == null))
            {
                return;
            }

            // 要被排序的欄位對應的 GridColumn 的索引。預設為未定義
            int sortColumnIndex = -1;
            // Finds the grid column whose InputObject.ObjectID matches the framed column;
            // string.Equals also treats two null IDs as a match.
            var targetControl = this.grdCtrlRow.Columns.FirstOrDefault(o =>
            {
                var target = o as ControlColumn;
                return target != null && string.Equals(target.InputObject.ObjectID, oColumnInput.InputObject.ObjectID);
            });
            if (targetControl != null)
            {
                // The index counts ControlColumn entries only, so other grid columns do not shift
                // it: with one plain column ahead of control columns A and B, B gets index 1, not
                // 2.
                sortColumnIndex = this.grdCtrlRow.Columns.Where(o => 
                {
                    return o is ControlColumn; 
                }).ToList().IndexOf(targetControl);
            }
            // Still -1 when no grid column matched the framed column's ObjectID, and the manager
            // is never called in that case.
            if (sortColumnIndex < 0)
            {
                return;
            }

            // Index 0 is the first control column; every later index takes the shared SortDataType
            // from the option settings.
            EnumCaptureDataType sortDataType;
            // The first control column sorts as Numeric regardless of the shared sort data type
            // setting.
            if (sortColumnIndex == 0)
            {
                // 數量欄需要與其它欄位排序型態分開
                // 既使使用者設定了共用的「排序資料型態」，這欄也要採用數值型作排序。
                sortDataType = EnumCaptureDataType.Numeric;
            }
            else
            {
                sortDataType = MLPrint.Manager.App.OptionData.InputSettings.SortDataType;
            }

            // The sort key uses InputItem.ObjectID, while the column lookup above matched on
            // InputObject.ObjectID.
            var sortItem = new SortItem
            {
                ObjectID = oColumnInput.InputItem.ObjectID,
                SortOrderType = eSortOrder,
                DataType = sortDataType,
            };

            // Items goes by ref, so the manager may hand back a different collection. ItemsSource
            // is reassigned only when the call returns true, which makes the grid rebind once per
            // sort.
            if (MLPrint.Manager.Input.SortExecute(sortItem, sortColumnIndex, ref Items))
            {
                // 2020.09.25 !!! 投射排除排序較為耗時，因此排去排序操作外，僅作一次重新屬定。
                this.grdCtrlRow.ItemsSource = Items;
            }
        }

        /// <summary>
        /// 依照設定中的「篩選條件」；重新屬性要套用在「內容區」中，標的為「讀取欄」的可排序格上。
        /// </summary>
        public void SetFilter()
        {
            // AND mode gives each Input column its own AutoFilterValue and clears its filter mark.
            // Every other mode builds one OR criteria group for the whole grid further down.
            if (MLPrint.Manager.App.OptionData.InputSettings.FilterCondition
                == EnumFilterCondition.ANDCondition)
            {
                // 不顯示清單視窗方法

                foreach (GridColumn column in this.grdCtrlRow.Columns)
                {
                    // Only control columns whose field type is Input take part; other field types
                    // keep their current filter state.
                    if (column is ControlColumn
                        && (column as ControlColumn).InputFieldType == Common.InputSetting.EnumInputFieldType.Input)
                    {
                        var controlColumn = column as ControlColumn;
                        if (controlColumn != null)
                        {
                            (column as ControlColumn).IsFilterMark = false;
                            // The column's ObjectID selects its field info, whose FieldIndex picks
                            // the matching entry in CurrentFilterValues.
                            var fieldInfo = ViewModel.CurrentFieldInfos[controlColumn.InputItem.ObjectID];
                            column.AutoFilterValue = ViewModel.CurrentFilterValues[fieldInfo.FieldIndex];
                        }
                    }
                }
                return;
            }

            // 顯示清單視窗方法

            var filterCriteriaOperator = new GroupOperator()
            {
                OperatorType = GroupOperatorType.Or,
            };
            // Each Input column with a non-empty filter value adds one operand to the single OR
            // group, so a row stays visible when any one column matches.
            foreach (GridColumn column in this.grdCtrlRow.Columns)
            {
                if (column is ControlColumn
                    && (column as ControlColumn).InputFieldType == Common.InputSetting.EnumInputFieldType.Input)
                {
                    var controlColumn = column as ControlColumn;
                    if (controlColumn != null)
                    {
                        var fieldInfo = ViewModel.CurrentFieldInfos[controlColumn.InputItem.ObjectID];

                        string fieldName = column.FieldName;
                        string filterValue = ViewModel.CurrentFilterValues[fieldInfo.FieldIndex];
                        // A plain value matches by prefix; only a leading marker character
                        // switches the match to a substring search.
                        var functionOperatorType = FunctionOperatorType.StartsWith;
                        bool setIsFilterMark = false;
                        if (!string.IsNullOrEmpty(filterValue)
                            && filterValue.Length > 0)
                        {
                            setIsFilterMark = true;
                            // A leading "%" or "_" becomes Contains and the marker is dropped. For
                            // example, "%abc" tests Contains "abc", while "abc" tests StartsWith
                            // "abc".
                            if (filterValue[0].ToString().Equals("%")
                                ||  filterValue[0].ToString().Equals("_"))
                            {
                                functionOperatorType = FunctionOperatorType.Contains;
                                filterValue = filterValue.Remove(0, 1);
                            }
                        }
                        // A value that was only a marker, such as "%", is empty after the removal
                        // and adds no operand, yet setIsFilterMark was already set true above.
                        if (!string.IsNullOrEmpty(filterValue))
                        {
                            filterCriteriaOperator.Operands.Add(
                                new FunctionOperator(functionOperatorType,
                                    new OperandProperty(fieldName),
                                    new ConstantValue(filterValue)));
                        }
                        (column as ControlColumn).IsFilterMark = setIsFilterMark;
                    }
                }
            }

            // An empty OR group is not assigned; the criteria are set to null instead, which
            // removes any earlier filtering.
            if (filterCriteriaOperator.Operands.Count != 0)
            {
                this.grdCtrlRow.FilterCriteria = filterCriteriaOperator;
            }
            else
            {
                // 把過濾所有條件清除。
                this.grdCtrlRow.FilterCriteria = null;
            }
        }

        /// <summary>
        /// 清空框取欄位套用的過濾條件。
        /// </summary>
        public void ClearColumnFilter()
        {
            // Drops whatever criteria object the grid currently holds, including the OR group that
            // SetFilter builds.
            this.grdCtrlRow.FilterCriteria = null;
        }

        /// <summary>
        /// 重新整理所有關於標頭區中的「輸入編輯顯示欄位」欄位值。
        /// </summary>
        public void RefreshAllHeaderInputEditField()
        {
            // 取得所有的標頭區中的「輸入編輯顯示欄位」讀取欄位
            var items = MLPrint.Manager.Input.GetInputItems(EnumGetInputItemsMask.Head);
            // A null or empty result means there are no header input items, so nothing is
            // refreshed.
            if (items == null || items.Count < 1)
            {
                // 頁資訊或標頭區無任何讀取欄位。
                return;
            }

            foreach (Common.Input.Data.Input item in items)
            {
                // Each header item is passed on its own; RefreshHeaderInputEditField picks the
                // inside-edit or edit-display path from the item's flags.
                RefreshHeaderInputEditField(item);
            }
        }

        /// <summary>
        /// 重新整理所有關於標頭區中的「輸入編輯顯示欄位」欄位值。
        /// </summary>
        /// <param name="InputItem">讀取欄位。</param>
        public void RefreshHeaderInputEditField(Common.Input.Data.Input InputItem)
        {           
            // Inside-edit fields redisplay through their own input control, while edit-display
            // fields get their text rebuilt through GetEditDisplayText in the else branch.
            if (InputItem.IsInsideEditDisplayFiled)
            {
                try
                {
                    // Other code reading IsRefreshingInsideEditFieldValue sees the refresh in
                    // progress; the finally block clears the flag even after an early return.
                    IsRefreshingInsideEditFieldValue = true;

                    // Exactly one HeaderInputControl must carry the item's ObjectID; zero or
                    // duplicate matches end the refresh without changes.
                    var targetInputControls = HeaderInputObjects.Where(oHeaderControl =>
                    {
                        return oHeaderControl.InputObject.ObjectID == InputItem.ObjectID
                        && oHeaderControl is HeaderInputControl;
                    });
                    if (targetInputControls == null || targetInputControls.Count() != 1)
                    {
                        return;
                    }
                    var targetInputControl = targetInputControls.First() as HeaderInputControl;
                    if (targetInputControl == null)
                    {
                        return;
                    }
                    if (targetInputControl.InputItem == null)
                    {
                        return;
                    }
                    if (!targetInputControl.InputItem.IsInsideEditDisplayFiled)
                    {
                        return;
                    }

                    // Setting EditValue to null and then back to the old value makes the editor
                    // see two real changes. Assigning the same value once would raise no change in
                    // WPF, so the display text would not refresh.
                    var oldEditValue = targetInputControl.InputField.EditValue;
                    targetInputControl.InputField.EditValue = null;
                    targetInputControl.InputField.EditValue = oldEditValue;
                    // Pushes the restored value back to the binding source, so the refreshed
                    // display text reaches the data as well.
                    targetInputControl.InputField.UpdateSource();                    
                }
                finally
                {
                    IsRefreshingInsideEditFieldValue = false;
                }
            }
            else if (InputItem.IsEditDisplayFiled)
            {
                // The edit-display path needs exactly one HeaderInputEditControl for the ObjectID
                // and stops on zero or several matches.
                var targetEditControls = HeaderInputObjects.Where(oInputControl =>
                {
                    return oInputControl.InputObject.ObjectID == InputItem.ObjectID
                        && oInputControl is HeaderInputEditControl;
                });
                if (targetEditControls == null || targetEditControls.Count() != 1)
                {
                    return;
                }
                var targetEditControl = targetEditControls.First() as HeaderInputEditControl;
                if (targetEditControl == null)
                {
                    return;
                }
                if (targetEditControl.InputItem == null)
                {
                    return;
                }
                if (!targetEditControl.InputItem.IsEditDisplayFiled)
                {
                    return;
                }

                // The raw header value is read from HeaderValues.Values at the field's FieldIndex,
                // the same index scheme used for filter values.
                var fieldInfo = ViewModel.CurrentFieldInfos[targetEditControl.InputItem.ObjectID];
                string sourceValue = ViewModel.CurrentPageInfo.HeaderValues.Values[fieldInfo.FieldIndex];

                DateTime baseDate, dateNow;
                // Fills both dates through out parameters; only baseDate is passed to
                // GetEditDisplayText below.
                Manager.Date.GetDateTimeForBaseDateAndNow(out baseDate, out dateNow);

                // The edit control shows the text computed from the source value, the item, the
                // file objects and the current page and field info.
                targetEditControl.EditField.EditValue
                    = MLPrint.Manager.Input.GetEditDisplayText(
                                MLPrint.Manager.Input.MLEdit,
                                sourceValue,
                                targetEditControl.InputItem, MLPrint.Manager.File.FilePath,
                                MLPrint.Manager.File.MLFile,
                                MLPrint.Manager.File.GlobalFile,
                                ViewModel.CurrentFieldInfos,
                                ViewModel.CurrentPageInfo,
                                0,
                                baseDate);
            }
        }

        /// <summary>
        /// 重新整理所有關於內容區中的「輸入編輯顯示欄位」欄位值。
        /// </summary>
        public void RefreshAllRowInputEditField()
        {
            // Without a bound grid there are no rows to redraw.
            if (this.grdCtrlRow == null
                || this.grdCtrlRow.ItemsSource == null)
            {
                return;
            }
            // RowValues.Count drives the loop below, so a missing ViewModel, page or row list ends
            // the refresh early.
            if (ViewModel == null
                || ViewModel.CurrentPageInfo == null
                || ViewModel.CurrentPageInfo.RowValues == null)
            {
                return;
            }

            // 取得所有的內容區中的「輸入編輯顯示欄位」讀取欄位
            var items = MLPrint.Manager.Input.GetInputItems(EnumGetInputItemsMask.Row);
            // A null or empty result means there are no row input items to refresh.
            if (items == null || items.Count < 1)
            {
                // 頁資訊或內容區無任何讀取欄位。
                return;
            }

            // Focus and the open-editor state are captured before focus moves to the grid, so the
            // finally block can restore both.
            var sourceFocused = Keyboard.FocusedElement;
            bool activeEditorExisted = this.grdViewRow.ActiveEditor != null;

            try
            {
                // Focus moves to the grid once for the whole batch. Each per-row call gets
                // IsHandleFocus false, so focus is not moved back and forth for every cell.
                Keyboard.Focus(this.grdCtrlRow);

                // Every row is paired with every row item, and IsRefreshData is false. For
                // example, 50 rows and 3 items make 150 calls followed by a single RefreshData
                // instead of 150 row refreshes.
                for (int i = 0; i < ViewModel.CurrentPageInfo.RowValues.Count; i++)
                {
                    foreach (Common.Input.Data.Input item in items)
                    {
                        RefreshRowInputEditField(i, item,
                                            IsRefreshData: false,
                                            IsHandleFocus: false);
                    }
                }
            }
            finally
            {
                // Runs even if a per-row refresh throws, so the grid always redraws and focus is
                // always restored.
                this.grdCtrlRow.RefreshData();

                // 2021-07-20
                // 替換顯示出來的內容，必須讓 GridControl 有作用中的狀態！
                Keyboard.Focus(sourceFocused);
                // The grid editor is reopened only if one was open before the refresh started.
                if (activeEditorExisted)
                {
                    this.grdViewRow.ShowEditor();
                }
            }
        }

        /// <summary>
        /// 重新整理「內容區」中指名「資料列編號」與「讀取欄位」的「輸入編輯顯示欄位」欄位值。
        /// </summary>
        /// <param name="nRowIndex">指定「資料列編號」。</param>
        /// <param name="InputItem">指定「讀取欄位」。</param>
        /// <param name="IsRefreshData">是否在進行完成此方法的相關操作後，一併呼叫相關重新整理資料的功能。</param>
        /// <param name="IsHandleFocus">是否自行處理焦點狀態。</param>
        public void RefreshRowInputEditField(int nRowIndex, Common.Input.Data.Input InputItem,
                                                            bool IsRefreshData = true, bool IsHandleFocus = true)
        {
            // Returns before any focus handling, so nothing needs restoring on this path.
            if (this.grdCtrlRow == null
                || this.grdCtrlRow.ItemsSource == null)
            {
                return;
            }

            // When IsHandleFocus is false nothing is captured; the caller, such as
            // RefreshAllRowInputEditField, saves and restores focus itself.
            var sourceFocused = IsHandleFocus ? Keyboard.FocusedElement : null;
            bool activeEditorExisted = IsHandleFocus && this.grdViewRow.ActiveEditor != null;

            try
            {
                if (IsHandleFocus)
                {
                    // 2021-07-12
                    // 因會進行與焦點呈現相關的編程作業，
                    // 因此須注意是否要先讓內容區先取得焦點，後方問題才不致發生。
                    Keyboard.Focus(this.grdCtrlRow);
                }

                // int.MinValue marks "no row"; an exception from GetRowHandleByListIndex is mapped
                // to the same value.
                int rowHanle = int.MinValue;
                try
                {
                    rowHanle = this.grdCtrlRow.GetRowHandleByListIndex(nRowIndex);
                }
                catch
                {
                    rowHanle = int.MinValue;
                }
                // Rejects the no-row value and any handle that is not a data row; the outer
                // finally still restores focus on this return.
                if (!MlGridView.IsDataRowHandle(rowHanle))
                {
                    return;
                }

                if (InputItem.IsInsideEditDisplayFiled)
                {
                    try
                    {
                        IsRefreshingInsideEditFieldValue = true;

                        // Matches only ColumnInputControl columns with the item's ObjectID, and
                        // requires exactly one.
                        var targetInputControls = RowInputObjects.Where(oRowControl =>
                        {
                            return oRowControl.InputObject.ObjectID == InputItem.ObjectID 
                                && oRowControl is ColumnInputControl;
                        });
                        if (targetInputControls == null || targetInputControls.Count() != 1)
                        {
                            return;
                        }
                        var targetInputControl = targetInputControls.First() as ColumnInputControl;
                        if (targetInputControl == null)
                        {
                            return;
                        }
                        if (targetInputControl.InputItem == null)
                        {
                            return;
                        }

                        // 2021-07-20
                        // 因 dxGrid 控制項的緣故，只要有更動「Source」。
                        // 「.NET」會將游標「Focus」轉移至其它控制項上。
                        // （焦點問題解掉了，但仍發生 dxGrid 編輯功能呈現方面的的問題。)
                        // 因此特別記下現況，等結束更動前，一併作還原。
                        var oldFocusedRowHandle = this.grdViewRow.FocusedRowHandle;
                        var oldFocusedColumn = this.grdViewRow.FocusedColumn;

                        // The target row and column get focus, then the saved row and column are
                        // put back, so the user's focused cell ends where it was before the
                        // refresh.
                        this.grdViewRow.FocusedRowHandle = rowHanle;
                        this.grdViewRow.FocusedColumn = targetInputControl;

                        this.grdViewRow.FocusedRowHandle = oldFocusedRowHandle;
                        this.grdViewRow.FocusedColumn = oldFocusedColumn;
                    }
                    finally
                    {
                        // The flag is cleared and the row refreshed even after an early return
                        // from the lookups above, as long as the handle was a data row.
                        IsRefreshingInsideEditFieldValue = false;

                        if (IsRefreshData)
                        {
                            this.grdCtrlRow.RefreshRow(rowHanle);
                        }
                    }
                }
                else
                {
                    // Rows without an inside-edit field only need the row redrawn, and only when
                    // the caller asked for it.
                    if (IsRefreshData)
                    {
                        this.grdCtrlRow.RefreshRow(rowHanle);
                    }
                }
            }
            finally
            {
                // Restores the focus and editor captured at entry, but only when this call took
                // over focus handling.
                if (IsHandleFocus)
                {
                    // 2021-07-20
                    // 替換顯示出來的內容，必須讓 GridControl 有作用中的狀態！
                    Keyboard.Focus(sourceFocused);
                    if (activeEditorExisted)
                    {
                        this.grdViewRow.ShowEditor();
                    }
                }
            }
        }

        /// <summary>
        /// 設置「鍵盤輸入焦點」至「第一個」可接收鍵盤輸入的「讀取欄物件」。
        /// 若使用者操作了「左右鍵」或「上下鍵」可一併作「鍵盤輸入焦點」的跳轉。
        /// </summary>
        public void SetKeyboardFocusToFirstObject()
        {
            IInputViewControl oTargetColumn;
            // Header controls are tried first with the Enter key trigger; the first focusable row
            // column on visible row 0 is the fallback.
            if (GetFirstFocusableHeaderObjectWithKey(EnumFocusTrigger.EnterKey, out oTargetColumn))
            {
                SetKeyboardFocusToHeaderObject(oTargetColumn);
                return;
            }

            // 跳出 GetFirstFocusableColumn 之前請先使 Keyboard Focus 在「標頭區」任一一個輸入欄位上（避免在內容區的 GridControl 上！）

            if (GetFirstFocusableColumnWithKey(out oTargetColumn))
            {
                SetKeyboardFocusToRowObject(oTargetColumn, 0);
                return;
            }
        }
     
        /// <summary>
        /// 將「鍵盤輸入焦點」至指定「讀取欄物件」
        /// 若使用者操作了「左右鍵」或「上下鍵」可一併作「鍵盤輸入焦點」的跳轉。
        /// </summary>
        /// <param name="oInputControl">指定的「讀取欄物件」。</param>
        /// <returns>是否設置焦點成功？</returns>
        public bool SetKeyboardFocusToHeaderObject(IInputViewControl oInputControl)
        {          
            // The control is recorded as the last focused header control before focusing, so the
            // record changes even when the focus attempt fails.
            MLPrint.Manager.Input.LastFocusedHeaderInputControl = oInputControl;

            if (oInputControl is HeaderButtonControl)
            {
                var controlButton = oInputControl as HeaderButtonControl;
                // Refreshing CanExecute first brings the button's enabled state up to date, since
                // a disabled WPF button cannot take keyboard focus.
                if (controlButton.ButtonControl.Command is RibbonCommand)
                {
                    (controlButton.ButtonControl.Command as RibbonCommand).UpdateCanExecute();
                }
                Keyboard.Focus(controlButton.ButtonControl);

                // Keyboard.Focus can be refused, so success is judged by whether focus actually
                // landed inside the control.
                if (!controlButton.IsKeyboardFocusWithin)
                {
                    return false;
                }
            }
            else if (oInputControl is HeaderInputControl)
            {
                var controlInput = oInputControl as HeaderInputControl;
                Keyboard.Focus(controlInput.InputField);
                // Selecting the whole text lets the next keystrokes or a scan replace the old
                // value.
                controlInput.InputField.SelectAll();
                if (!controlInput.IsKeyboardFocusWithin)
                {
                    return false;
                }
            }
            else if (oInputControl is HeaderInputEditControl)
            {
                var controlInputEdit = oInputControl as HeaderInputEditControl;
                Keyboard.Focus(controlInputEdit.EditField);
                controlInputEdit.EditField.SelectAll();
                if (!controlInputEdit.IsKeyboardFocusWithin)
                {
                    return false;
                }
            }
            else
            {
                // 應該不能到這吧…
                return false;
            }
       
            // int.MinValue is not a data row handle, so setting it leaves the row area with no
            // focused or selected row while a header control has focus.
            if (ViewModel.HasRowArea)
            {
                // 2021-07-12
                // 清除「內容區」的選取與焦點列。

                this.grdViewRow.ClearSelection();
                this.grdViewRow.FocusedRowHandle = int.MinValue; // 純做避免選取狀態
            }

            // True only after one of the three known header control types received keyboard focus.
            return true;
        }

        /// <summary>
        /// 將「鍵盤輸入焦點」至指定「讀取欄物件」與「資料行編號」
        /// </summary>
        /// <param name="oInputControl">指定的「讀取欄物件」。</param>
        /// <param name="nTargetRowVisibleIndex">指定的「資料行編號」。</param>
        /// <returns>是否設置焦點成功？</returns>
        public bool SetKeyboardFocusToRowObject(IInputViewControl oInputControl, int nTargetRowVisibleIndex)
        {
            // Only ColumnControlBase columns can take focus in the row area; any other control
            // returns false.
            if (oInputControl is ColumnControlBase)
            {
                var oControlColumn = oInputControl as ColumnControlBase;
                // A visible index past the last row, or one that lands on a row that is not a data
                // row, fails the check below.
                var rowHandle = this.grdCtrlRow.GetRowHandleByVisibleIndex(nTargetRowVisibleIndex);
                if (!MlGridView.IsDataRowHandle(rowHandle))
                {
                    // 這個判斷很必須，因下面要設定 FocusedColumn。
                    return false;
                }

                // The target row becomes the only selected row and the focused row before the
                // column is set.
                this.grdViewRow.ClearSelection();
                this.grdViewRow.SelectRow(rowHandle);
                this.grdViewRow.FocusedRowHandle = rowHandle;

                // 只要FocusedRowHandle 是指在 Detail 的資料列上
                // （無論 SelectRow 是否成功）
                // 「FocusedColumn」 “未來不可為「null」”
                this.grdViewRow.FocusedColumn = oControlColumn;
                // The grid may refuse the column, so the result is read back and compared with the
                // requested column.
                if (this.grdViewRow.FocusedColumn == null)
                {
                    return false;
                }

                if (!this.grdViewRow.FocusedColumn.Equals(oControlColumn))
                {
                    return false;
                }

                // ShowEditor is queued at Background priority so it runs after pending focus and
                // layout work; the method returns true before the editor actually opens.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // 預設直接切入編輯狀態。
                    this.grdViewRow.ShowEditor();
                }), DispatcherPriority.Background);

                return true;
            }

            return false;
         }

        /// <summary>
        /// 取得或設置「鍵盤輸入焦點」至何一個「讀取欄物件」。
        /// </summary>
        /// <param name="oFocusedObject">若找到目前具有鍵盤輸入焦點的「讀取欄物件」，則會以這個參數傳回對應的物件實體。找不到的話則會傳回 null。</param>
        /// <param name="nFocusedVisibleRowIndex">若目前具有鍵盤輸入焦點的「讀取欄物件」是位於「內容區」上，這個參數會以用傳回對應的「資料行編號」。</param>
        /// <param name="bForceCheckRowArea">強制檢查內容區</param>
        /// <returns>找到「具有鍵盤輸入焦點」的「讀取欄物件」時傳回「真」。未找到時則傳回「假」。</returns>
        public bool GetKeyboardFocusedObject(out IInputViewControl oFocusedObject,
                                            out int nFocusedVisibleRowIndex, bool bForceCheckRowArea = false)
        {
            // The out values default to null and 0, and they keep those values on every false
            // return.
            oFocusedObject = null;
            nFocusedVisibleRowIndex = 0;

            // 檢查「標頭區」欄位。
            foreach (var oInputControl in this.HeaderInputObjects)
            {
                // Header controls are checked in order, and the first one holding keyboard focus
                // wins and is recorded as the last focused header control.
                if (oInputControl is HeaderInputControl)
                {
                    var setInputControl = oInputControl as HeaderInputControl;
                    if (setInputControl != null)
                    {
                        if (setInputControl.IsKeyboardFocusWithin)
                        {
                            oFocusedObject = setInputControl;
                            MLPrint.Manager.Input.LastFocusedHeaderInputControl = oFocusedObject;
                            return true;
                        }
                    }
                }
                else if (oInputControl is HeaderInputEditControl)
                {
                    var setInputControl = oInputControl as HeaderInputEditControl;
                    if (setInputControl != null)
                    {
                        if (setInputControl.IsKeyboardFocusWithin)
                        {
                            oFocusedObject = setInputControl;
                            MLPrint.Manager.Input.LastFocusedHeaderInputControl = oFocusedObject;

                            return true;
                        }
                    }
                }
                else if (oInputControl is HeaderButtonControl)
                {
                    var setButtonControl = oInputControl as HeaderButtonControl;
                    if (setButtonControl != null)
                    {
                        if (setButtonControl.IsKeyboardFocusWithin)
                        {
                            oFocusedObject = setButtonControl;
                            MLPrint.Manager.Input.LastFocusedHeaderInputControl = oFocusedObject;

                            return true;
                        }
                    }
                }
            }

            // 檢查「內容區」欄位。
            if (this.grdCtrlRow.IsKeyboardFocusWithin 
                || Manager.NumericKey.IsEnterKeyPressed
                || bForceCheckRowArea)
            {
                // Reached when the grid has focus, the Enter key flag is set, or
                // bForceCheckRowArea is true.
                foreach (var oInputControl in this.RowInputObjects)
                {
                    if (oInputControl is ColumnControlBase)
                    {
                        var setColumnControl = oInputControl as ColumnControlBase;
                        // The row-number column is skipped by name, so it is never reported as a
                        // focused input object.
                        if (setColumnControl.Name == this.colRowNumber.Name)
                        {
                            continue;
                        }

                        // With no focused row (int.MinValue, as set when a header control takes
                        // focus) and the Enter key flag set, no row column matches. The search
                        // then falls through to the last header control fallback.
                        if (this.grdViewRow.FocusedRowHandle != int.MinValue
                            || !MLPrint.Manager.NumericKey.IsEnterKeyPressed)
                        {
                            if (oInputControl.Equals(this.grdViewRow.FocusedColumn))
                            {
                                if (oInputControl is ColumnInputControl)
                                {
                                    oFocusedObject = oInputControl as ColumnInputControl;
                                }
                                else if (oInputControl is ColumnInputEditControl)
                                {
                                    oFocusedObject = oInputControl as ColumnInputEditControl;
                                }
                                else
                                {
                                    // A focused column of any other type ends the search with
                                    // false instead of checking the remaining columns.
                                    return false;
                                }
                                if (!MlGridView.IsDataRowHandle(this.grdViewRow.FocusedRowHandle))
                                {
                                    return false;
                                }
                                // The focused handle is turned into a visible index, the same
                                // index form that SetKeyboardFocusToRowObject accepts.
                                nFocusedVisibleRowIndex = this.grdCtrlRow.GetRowVisibleIndexByHandle(this.grdViewRow.FocusedRowHandle);

                                return true;
                            }
                        }
                    }
                }
            }

            // With the Enter key flag set, the last recorded header control counts as focused even
            // though nothing currently holds focus.
            if (MLPrint.Manager.Input.LastFocusedHeaderInputControl != null && MLPrint.Manager.NumericKey.IsEnterKeyPressed)
            { 
                oFocusedObject = MLPrint.Manager.Input.LastFocusedHeaderInputControl;
                return true;
            }

            // 未找到具有鍵盤輸入焦點的「讀取欄物件」。
            return false;
        }

        /// <summary>
        /// 設置「鍵盤輸入焦點」至「指定讀取欄物件」，當「條碼器開始讀取作業」或「使用者手動輸入」時
        /// 可以任指定的「讀取欄物件」上立即接收「鍵盤輸入」的動作。
        /// </summary>
        public void SetKeyboardFocusToOdbNextFocusObject()
        {
            try
            {
                // With no pending target, the finally block still resets the Odbc fields.
                if (this.OdbcNextFocusObject == null)
                {
                    return;
                }

                // IsHead routes the pending target to header focus; other targets go to the row
                // area at the stored visible row index.
                if (this.OdbcNextFocusObject.IsHead)
                {
                    this.SetKeyboardFocusToHeaderObject(this.OdbcNextFocusObject);
                }
                else
                {
                    this.SetKeyboardFocusToRowObject(this.OdbcNextFocusObject, this.OdbcNextFocusRowVisibleIndex);
                }
            }
            finally
            {
                // Runs whether focusing succeeded, failed or threw, so each pending target is used
                // at most once.
                this.IsReadingOdbcWithLostFocus = false;
                this.OdbcNextFocusObject = null;
                OdbcNextFocusRowVisibleIndex = 0;
            }
        }
       
        /// <summary>
        /// 試圖取得具有接收「鍵盤輸入」能力的「第一個」「內容區讀取欄物件」。
        /// </summary>
        /// <param name="oTargetColumn">若找到具有接收「鍵盤輸入」能力的「內容區讀取欄物件」，則會以這個參數傳回對應的物件實體。找不到的話則會傳回 null。</param>
        /// <returns>找到具有接收「鍵盤輸入」能力的「內容區讀取欄物件」時傳回「真」。未找到時則傳回「假」。</returns>
        public bool GetFirstFocusableColumn(out IInputViewControl oTargetColumn)
        {
            // Searches for the next focusable column from index 0 with the Enter key trigger,
            // which gives the first one.
            return this.GetNextFocusableColumnWithKey(EnumFocusTrigger.EnterKey, 0, out oTargetColumn);
        }
        
        /// <summary>
        /// 全選資料格
        /// </summary>
        public void SelectAll()
        {
            this.grdViewRow.SelectAll();
        }

        /// <summary>
        /// 開啟快速輸入列表列視窗
        /// </summary>
        public void FocusedSerch()
        {
            // Only the first link is used, and its editor is focused only when that link is a
            // BarEditItemLink.
            if (BarItemSearchEdit.Links != null
                && BarItemSearchEdit.Links.Count > 0
                && BarItemSearchEdit.Links[0] is BarEditItemLink)
            {
                (BarItemSearchEdit.Links[0] as BarEditItemLink).Editor.Focus();
            }
        }

        /// <summary>
        /// Returns true only when the focused control maps to an input item whose
        /// IsShownPopupButton(false) is true.
        /// </summary>
        public bool CanShowListWindow()
        {
            // 取得有關於鍵盤輸入焦點狀況
            Common.Input.Data.Input findItem = null;
            IInputViewControl oTargetControl;
            int nTargetRowIndex;
            // The row area is searched only under the usual conditions, since bForceCheckRowArea
            // is false.
            if (!GetKeyboardFocusedObject(out oTargetControl, out nTargetRowIndex, false))
            {
                return false;
            }

            // A focused header button is replaced by PreviousKeyBoardFocusedObject, so the check
            // runs against that control instead.
            if (oTargetControl is HeaderButtonControl)
            {
                oTargetControl = PreviousKeyBoardFocusedObject;
            }

            // Only HeaderInputControl and ControlColumn supply an input item; edit controls and
            // other types leave findItem null, which returns false.
            if (oTargetControl is HeaderInputControl)
            {
                findItem = (oTargetControl as HeaderInputControl).InputItem;
            }
            else if (oTargetControl is ControlColumn)
            {
                findItem = (oTargetControl as ControlColumn).InputItem;
            }

            if (findItem == null)
            {
                return false;
            }

            // 目前有鍵盤輸入焦點的物件存在，則試圖顯示快速輸入列表選單。
            // 2021-07-12
            // 「ButtonCommand」的選項不列入。
            if (findItem.IsShownPopupButton(false)) 
            {
                return true;
            }

            return false;
        }

        #endregion
    }
}
