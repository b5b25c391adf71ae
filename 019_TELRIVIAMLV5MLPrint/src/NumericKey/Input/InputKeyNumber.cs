/*
 * Feeds a number-pad digit into the control that last had focus, as simulated text input.
 * ProcessInput follows the same path as the action-key handler: it gathers the input view, its
 * focused input object, the row grid and the last focused element, and checks them with
 * ValidateIfFocusedElementIsInputObject. It then routes the digit to the search box, a header
 * input field, the main grid cell editor, the base date control or the filter grid. Grid editors
 * are reached through Background-priority dispatcher callbacks that first open the cell editor.
 * Exceptions are passed to the manager's HandleException and reported as false.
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
    /// Set as the view model's InputKeyNumber by the numeric key Manager; the int is the digit that
    /// was pressed.
    /// </summary>
    public class InputKeyNumber : INumericKeyInputAction<int>
    {
        /// <summary>
        /// 수치 입력에 따라 발생하는 수치 키 액션을 처리할 수 있는 Method를 가집니다.
        /// </summary>
        /// <param name="oInput">수치 키 입력 값</param>
        /// <returns>성공 여부</returns>
        public bool ProcessInput(int oInput)
        {
            #region Simulate keyboard/mouse events

            try
            {
                InputView inputView = MLPrintManager.Input.GetView();

                IInputViewControl oCurrentFocusedObject = inputView.CurrentFocusedObject;

                GridControl grdCtrl = inputView.grdCtrlRow;
                FrameworkElement focusedElement = MLPrintManager.App.LastFocusedElement;

                // With no focused element the digit is dropped and false is returned.
                if (focusedElement == null) return false;

                Boolean IsFullInputView = ValidateIfFocusedElementIsInputObject(oCurrentFocusedObject, grdCtrl, focusedElement);

                if (IsFullInputView == true)
                {
                    // 지능형 검색의 입력을 처리한다.
                    if (focusedElement == MLPrintManager.Input.GetView().beiSearchEdit.Editor)
                    {
                        var oEditor = focusedElement as ButtonEdit;
                        // The digit is sent as text input aimed at the search box and the method
                        // returns at once. oInput.ToString() makes 7 arrive as "7"; no range is
                        // checked, so 12 would arrive as the two characters "12".
                        MLPrintManager.NumericKey.ExecuteInput(InputManager.Current.PrimaryKeyboardDevice, InputManager.Current, oEditor, oInput.ToString(), TextCompositionManager.TextInputEvent);
                        return true;
                    }
                    else if (oCurrentFocusedObject.IsHead == true)
                    {
                        // Only HeaderInputControl headers take digits; for any other header object
                        // the digit is unused and ProcessInput returns true.
                        if (oCurrentFocusedObject is HeaderInputControl)
                        {
                            var oHeaderInputCtrl = oCurrentFocusedObject as HeaderInputControl;
                            var oEditor = oHeaderInputCtrl.InputField;
                            var oRoutedEvent = TextCompositionManager.TextInputEvent;

                            // Masked popup editors receive the digit as PreviewTextInput and all
                            // others as TextInput; the grid cell branch below makes the same
                            // choice.
                            if (oEditor is MaskedCustomPopupBase)
                            {
                                oRoutedEvent = TextCompositionManager.PreviewTextInputEvent;
                            }

                            MLPrintManager.NumericKey.ExecuteInput(InputManager.Current.PrimaryKeyboardDevice, InputManager.Current, oEditor, oInput.ToString(), oRoutedEvent);
                        }
                    }
                    else if (oCurrentFocusedObject.IsMain == true)
                    {
                        MlTableView tableView = grdCtrl.View as MlTableView;
                        // Deferred at Background priority so ShowEditor can open the focused
                        // cell's editor before the digit is sent.
                        Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                        {
                            tableView.ShowEditor();
                            IInputElement oEditor = null;
                            BaseEdit oActiveEditor = tableView.ActiveEditor;
                            // The type tests run in order and the first match wins; an editor of
                            // none of these types leaves oEditor null and the digit is dropped.
                            if (oActiveEditor is TextEditBase)
                            {
                                oEditor = oActiveEditor as TextEditBase;
                            }
                            else if(oActiveEditor is CustomPopupBase)
                            {
                                oEditor = oActiveEditor as CustomPopupBase;
                            }
                            else if (oActiveEditor is MaskedCustomPopupBase)
                            {
                                oEditor = oActiveEditor as MaskedCustomPopupBase;
                            }

                            //Input UI가 오픈되자마자 AutoInput Data가 있으면 ActiveEditor = null (XtraGrid 4.5.8.0 버젼에서는 이런 현상 없음)
                            //이 경우, 숫자키에 의한 수치 입력이 처리되지 않으므로 null이 아닐 경우에만 처리 실행
                            if (oEditor != null)
                            {
                                var oRoutedEvent = TextCompositionManager.TextInputEvent;

                                if (oEditor is MaskedCustomPopupBase)
                                {
                                    oRoutedEvent = TextCompositionManager.PreviewTextInputEvent;
                                }

                                // 수치를 처리한다.
                                MLPrintManager.NumericKey.ExecuteInput(InputManager.Current.PrimaryKeyboardDevice, InputManager.Current, oEditor, oInput.ToString(), oRoutedEvent);

                                // After a digit is typed into a cell, the list window is shown
                                // when the input view allows it.
                                if (inputView.CanAutoShowListWindow())
                                {
                                    inputView.ShowListWindow();
                                }
                            }
                        }), DispatcherPriority.Background);
                    }
                }
                else
                {
                    if (focusedElement == null) return false;

                    // Outside the recognised targets only the base date control and the filter
                    // grid accept digits; any other focus ignores the digit and ProcessInput
                    // returns true.
                    if (focusedElement is MaskedCustomPopupBase &&
                        focusedElement == MLPrintManager.Date.DateView.BaseDateInputControl)
                    {
                        var oEditor = focusedElement as MaskedCustomPopupBase;

                        // The date control always receives the digit as PreviewTextInput.
                        MLPrintManager.NumericKey.ExecuteInput(InputManager.Current.PrimaryKeyboardDevice, InputManager.Current, oEditor, oInput.ToString(), TextCompositionManager.PreviewTextInputEvent);
                    }
                    else if (focusedElement is GridControl &&
                        focusedElement == inputView.grdCtrlFilter)
                    {
                        var target = focusedElement as GridControl;
                        var tableView = target.View as MlTableView;
                        // The filter grid's editor is opened in a Background callback, and only a
                        // TextEdit editor receives the digit.
                        Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                        {
                            tableView.ShowEditor();
                            FrameworkElement oEditor = null;
                            if (tableView.ActiveEditor is TextEdit)
                            {
                                oEditor = tableView.ActiveEditor as TextEdit;
                            }
                            
                            //Input UI가 오픈되자마자 AutoInput Data가 있으면 ActiveEditor = null (XtraGrid 4.5.8.0 버젼에서는 이런 현상 없음)
                            //이 경우, 숫자키에 의한 수치 입력이 처리되지 않으므로 null이 아닐 경우에만 처리 실행
                            if (oEditor != null)
                            {
                                // 수치를 처리한다.
                                MLPrintManager.NumericKey.ExecuteInput(InputManager.Current.PrimaryKeyboardDevice, InputManager.Current, oEditor, oInput.ToString(), TextCompositionManager.TextInputEvent);
                            }
                        }), DispatcherPriority.Background);
                    }
                }
            }
            catch (Exception oException)
            {
                // Errors go to the manager's handler and the digit is reported as not processed.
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
            // These are the same checks as InputKeyAction's except that HeaderButtonControl is not
            // accepted. A digit pressed while a header button is focused therefore goes to the
            // outer else branch and is ignored unless focus is on the date control or the filter
            // grid.
            var bCheckedIfFocusedElementIsInput = false;
            if (currentFocusedObject is HeaderInputControl &&
                focusedElement != null &&
                focusedElement.Tag is InputData)
            {
                var oInputItemOfCtrl = (currentFocusedObject as HeaderInputControl).InputItem;
                var oInputItemOfCurrentFocusedEditor = focusedElement.Tag as InputData;

                // Names must be equal as strings; a header control whose item name differs from
                // the focused editor's tagged item gives false.
                bCheckedIfFocusedElementIsInput = Convert.ToBoolean(oInputItemOfCtrl.Name == oInputItemOfCurrentFocusedEditor.Name);
            }
            else if (currentFocusedObject is ColumnInputControl &&
                       focusedElement != null &&
                       focusedElement == grdCtrl)
            {
                var oColumnInputCtrl = currentFocusedObject as ColumnInputControl;
                // Requires the row grid to be the focused element; the column found by the
                // control's name is then compared by name.
                var oFocusedColumnFromGrid = grdCtrl.Columns.GetColumnByName(oColumnInputCtrl.Name);

                bCheckedIfFocusedElementIsInput = Convert.ToBoolean(oColumnInputCtrl.Name == oFocusedColumnFromGrid.Name);
            }
            else if (MLPrintManager.App.LastFocusedElement == MLPrintManager.Input.GetView().beiSearchEdit.Editor)
            {
                // The search box counts as a target regardless of the input view's focused object.
                bCheckedIfFocusedElementIsInput = true;
            }
            return bCheckedIfFocusedElementIsInput;
        }
    }
}
