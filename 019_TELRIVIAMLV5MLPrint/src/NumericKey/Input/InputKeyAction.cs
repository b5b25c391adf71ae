/*
 * Turns the number pad's action keys ("Print", "Enter", "Clear", "Backspace") into actions on
 * whichever input control last had focus. ProcessInput gathers the input view, its focused input
 * object, the row grid and the application's last focused element. It then uses
 * ValidateIfFocusedElementIsInputObject to choose between the recognised input targets and the
 * only other targets it handles: the base date control and the filter grid. Most edits replay a
 * simulated key event through the numeric key manager, and grid edits are posted to the dispatcher
 * so the cell editor can be opened first. Any exception is passed to the manager's HandleException
 * and reported as false.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls;
using TELRIVIA.MLV5.Common.NumericKey.UI.View;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLPrint.Input;
using TELRIVIA.MLV5.MLPrint.Input.UI.View;
using MLPrintManager = TELRIVIA.MLV5.MLPrint.Manager;
using TextEditBase = TELRIVIA.MLV5.Controls.TextEditBase;
using InputData = TELRIVIA.MLV5.Common.Input.Data.Input;

namespace TELRIVIA.MLV5.MLPrint.NumericKey.Input
{
    /// <summary>
    /// Set as the view model's InputKeyAction by the numeric key Manager when UI elements are
    /// created; the string names the pad key that was pressed.
    /// </summary>
    public class InputKeyAction : INumericKeyInputAction<string>
    {
        /// <summary>
        /// 수치 입력에 따라 발생하는 수치 키 액션을 처리할 수 있는 Method를 가집니다.
        /// </summary>
        /// <param name="oInput">수치 키 입력 값</param>
        /// <returns>성공 여부</returns>
        public bool ProcessInput(string oInput)
        {
            #region Simulate keyboard/mouse events

            try
            {
                // Null, empty or whitespace keys throw here, are caught below, and make
                // ProcessInput return false.
                if (string.IsNullOrWhiteSpace(oInput)) throw new ArgumentNullException(nameof(oInput));

                InputView inputView = MLPrintManager.Input.GetView();

                IInputViewControl oCurrentFocusedObject = inputView.CurrentFocusedObject;

                GridControl grdCtrl = inputView.grdCtrlRow;
                // The application-wide last focused element decides where most keys go, not the
                // input view's own focused object; the validation below compares the two.
                FrameworkElement focusedElement = MLPrintManager.App.LastFocusedElement;

                // With nothing focused no key is handled, not even Print, because this check comes
                // before the Print branch.
                if (focusedElement == null) return false;

                // True when focus is on a recognised input target; false sends the key to the
                // date-control or filter-grid handling in the outer else branch.
                Boolean IsFullInputView = ValidateIfFocusedElementIsInputObject(oCurrentFocusedObject, grdCtrl, focusedElement);

                // Print does not depend on the validation result and returns true even when the
                // print command cannot run, so a disabled print is not reported as a failure.
                if (oInput == "Print")
                {
                    if (MLPrintManager.Window.MainViewModel.HomeCommand.PrintStartCommand.CanExecute(null))
                    {
                        MLPrintManager.Window.MainViewModel.HomeCommand.PrintStartCommand.Execute(null);
                    }

                    return true;
                }

                if (IsFullInputView == true)
                {
                    switch (oInput)
                    {
                        case "Print":
                            break;
                        case "Enter":
                            #region 지능형 검색

                            // Enter on the search box runs the next search instead of sending a
                            // Return key.
                            if (MLPrintManager.App.LastFocusedElement == MLPrintManager.Input.GetView().beiSearchEdit.Editor)
                            {
                                // When no next search is possible, Enter does nothing and
                                // ProcessInput still returns true.
                                if (MLPrintManager.Input.CanSearchNext() == false) break;

                                // IsEnterKeyPressed is true only while SearchNext runs, which
                                // marks that search as started from the number pad's Enter key.
                                MLPrintManager.NumericKey.IsEnterKeyPressed = true;

                                MLPrintManager.Input.SearchNext();

                                MLPrintManager.NumericKey.IsEnterKeyPressed = false;
                            }

                            #endregion
                            else
                            {
                                // Every other target gets a simulated Return key, raised as a
                                // preview key-down on the active input source.
                                MLPrintManager.NumericKey.ExecuteInput(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, Key.Return, Keyboard.PreviewKeyDownEvent);
                            }

                            break;
                        case "Clear":
                            #region 지능형 검색

                            // Clear empties the search box only while it still holds keyboard
                            // focus; otherwise the header and main-grid branches below are tried.
                            if (MLPrintManager.App.LastFocusedElement is ButtonEdit && 
                                (MLPrintManager.App.LastFocusedElement == MLPrintManager.Input.GetView().beiSearchEdit.Editor && 
                                (MLPrintManager.App.LastFocusedElement as ButtonEdit).IsKeyboardFocusWithin == true))
                            {
                                (MLPrintManager.App.LastFocusedElement as ButtonEdit).Clear();
                            }

                            #endregion
                            else if (oCurrentFocusedObject.IsHead == true)
                            {
                                if (oCurrentFocusedObject is HeaderInputControl)
                                {
                                    var oHeaderInputCtrl = oCurrentFocusedObject as HeaderInputControl;
                                    CustomPopupBase oInptHeaderControl = oHeaderInputCtrl.InputField;
                                    // The clear is posted to the dispatcher rather than done
                                    // inline, so it runs after the current input handling; header
                                    // objects that are not HeaderInputControl are left untouched.
                                    Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => { oInptHeaderControl.Clear(); }));
                                }
                            }
                            else if (oCurrentFocusedObject.IsMain == true)
                            {
                                MlTableView tableView = grdCtrl.View as MlTableView;
                                // Deferred at Background priority, below input and rendering, so
                                // ShowEditor can open the focused cell's editor before it is
                                // cleared.
                                Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                                {
                                    tableView.ShowEditor();
                                    IInputElement oEditor = tableView.ActiveEditor;

                                    // If ShowEditor produced no editor, or one of another type,
                                    // nothing is cleared.
                                    if (oEditor != null)
                                    {
                                        if (oEditor is TextEditBase)
                                        {
                                            (oEditor as TextEditBase).Clear();
                                        }
                                        else if (oEditor is CustomPopupBase)
                                        {
                                            (oEditor as CustomPopupBase).Clear();

                                            // After a popup cell is emptied, its list window is
                                            // shown when the input view allows it, so a new value
                                            // can be picked.
                                            if (inputView.CanAutoShowListWindow())
                                            {
                                                inputView.ShowListWindow();
                                            }
                                        }
                                    }
                                }), DispatcherPriority.Background);
                            }

                            break;
                        case "Backspace":
                            {
                                // KeyDown is the default; masked popup editors get PreviewKeyDown
                                // instead, both here and in the non-grid branch below.
                                var routedEvent = Keyboard.KeyDownEvent;

                                if (focusedElement is GridControl)
                                {
                                    var grid = focusedElement as GridControl;
                                    // The grid's active editor is only known after ShowEditor, so
                                    // the editor type check and the key are both done in this
                                    // Background callback.
                                    Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                                    {
                                        grid.View.ShowEditor();

                                        if (grid.View.ActiveEditor is MaskedCustomPopupBase)
                                        {
                                            // The inner lambda captures routedEvent, so this
                                            // assignment is what the posted Back key uses.
                                            routedEvent = Keyboard.PreviewKeyDownEvent;
                                        }

                                        // BeginInvoke queues even at Send priority, so the Back
                                        // key is delivered after this outer callback returns,
                                        // which is after the list window check below, yet ahead of
                                        // lower-priority work.
                                        Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                                        {
                                            MLPrintManager.NumericKey.ExecuteInput(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, Key.Back, routedEvent);
                                        }), DispatcherPriority.Send);

                                        if (inputView.CanAutoShowListWindow())
                                        {
                                            inputView.ShowListWindow();
                                        }
                                    }), DispatcherPriority.Background);
                                }
                                else
                                {
                                    //KeyDownEvent로 처리하는 경우 오버레이팅된 KeyDown 이벤트 발생으로 
                                    //마지막 문자 삭제 시 remainingText와 editText가 
                                    //지워진 상태로 갱신되지 않고 이전상태로 남아있는 문제 발생

                                    if (focusedElement is MaskedCustomPopupBase)
                                    {
                                        MLPrintManager.NumericKey.ExecuteInput(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, Key.Back, Keyboard.PreviewKeyDownEvent);
                                    }
                                    else
                                    {
                                        MLPrintManager.NumericKey.ExecuteInput(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, Key.Back, Keyboard.KeyDownEvent);
                                    }
                                }
                                break;
                            }
                        default:
                            // Any other key name throws, is caught below and makes ProcessInput
                            // return false.
                            throw new ArgumentException();
                    }
                }
                else
                {
                    if (focusedElement == null) return false;

                    // Outside the recognised targets only the base date control and the filter
                    // grid react; any other focus ignores the key and ProcessInput still returns
                    // true.
                    if (focusedElement is MaskedCustomPopupBase &&
                        focusedElement == MLPrintManager.Date.DateView.BaseDateInputControl)
                    {
                        var oEditor = focusedElement as MaskedCustomPopupBase;

                        switch (oInput)
                        {
                            case "Backspace":
                                // Only Backspace is handled on the date control; Enter and Clear
                                // fall through and are ignored.
                                MLPrintManager.NumericKey.ExecuteInput(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, Key.Back, Keyboard.PreviewKeyDownEvent);
                                break;
                        }
                    }
                    else if (focusedElement is GridControl &&
                        focusedElement == inputView.grdCtrlFilter)
                    {
                        var target = focusedElement as GridControl;
                        var tableView = target.View as MlTableView;
                        // As with the main grid, the filter grid's editor is opened in a
                        // Background callback before the key is applied.
                        Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                        {
                            tableView.ShowEditor();
                            FrameworkElement oEditor = null;
                            if (tableView.ActiveEditor is TextEdit)
                            {
                                oEditor = tableView.ActiveEditor as TextEdit;
                            }

                            // This throw happens inside the dispatcher callback after ProcessInput
                            // has already returned true, so the catch block below does not receive
                            // it.
                            if (oEditor == null) throw new InvalidOperationException();

                            switch (oInput)
                            {
                                case "Backspace":
                                    MLPrintManager.NumericKey.ExecuteInput(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, Key.Back, Keyboard.PreviewKeyDownEvent);
                                    break;
                                case "Clear":
                                    (oEditor as TextEdit).Clear();
                                    break;
                                case "Enter":
                                    MLPrintManager.NumericKey.ExecuteInput(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, Key.Return, Keyboard.PreviewKeyDownEvent);
                                    break;
                            }
                        }), DispatcherPriority.Background);
                    }
                }
            }
            catch (Exception oException)
            {
                // The exception goes to the manager's handler with false as its second argument,
                // and the key is reported as not processed.
                MLPrintManager.NumericKey.HandleException(oException, false);
                return false;
            }
            return true;

            #endregion
        }

        /// <summary>
        /// UI Focused 되어있는 객체가 입력 대상 객체인지 유효성을 검사합니다.
        /// </summary>
        /// <param name="currentFocusedObject">Input UI에 Focused 되어있는 객체</param>
        /// <param name="grdCtrl">GridControl</param>
        /// <param name="focusedElement">Application 전반에 Focused되어있는 객체</param>
        /// <returns></returns>
        private Boolean ValidateIfFocusedElementIsInputObject(IInputViewControl currentFocusedObject, GridControl grdCtrl, FrameworkElement focusedElement)
        {
            var bCheckedIfFocusedElementIsInput = false;
            // Branches are tried in order and the first whose type test matches decides. For
            // example, a HeaderInputControl whose InputItem.Name is "Qty" with a focused editor
            // tagged with an Input named "Qty" gives true, while a tag named "Lot" gives false
            // without reaching the search-box check.
            if (currentFocusedObject is HeaderInputControl &&
                focusedElement != null &&
                focusedElement.Tag is InputData)
            {
                var oInputItemOfCtrl = (currentFocusedObject as HeaderInputControl).InputItem;
                var oInputItemOfCurrentFocusedEditor = focusedElement.Tag as InputData;

                bCheckedIfFocusedElementIsInput = Convert.ToBoolean(oInputItemOfCtrl.Name == oInputItemOfCurrentFocusedEditor.Name);
            }
            else if (currentFocusedObject is HeaderButtonControl)
            {
                // Any header button counts as an input target without being compared to the
                // focused element.
                bCheckedIfFocusedElementIsInput = true;
            }
            else if (currentFocusedObject is ColumnInputControl &&
                       focusedElement != null &&
                       focusedElement == grdCtrl)
            {
                var oColumnInputCtrl = currentFocusedObject as ColumnInputControl;
                // This branch requires the row grid itself to be the focused element; the column
                // is looked up by the control's name and the names are then compared.
                var oFocusedColumnFromGrid = grdCtrl.Columns.GetColumnByName(oColumnInputCtrl.Name);

                bCheckedIfFocusedElementIsInput = Convert.ToBoolean(oColumnInputCtrl.Name == oFocusedColumnFromGrid.Name);
            }
            else if (MLPrintManager.App.LastFocusedElement == MLPrintManager.Input.GetView().beiSearchEdit.Editor)
            {
                // The search box is accepted no matter what the input view's focused object is.
                bCheckedIfFocusedElementIsInput = true;
            }
            return bCheckedIfFocusedElementIsInput;
        }
    }
}
