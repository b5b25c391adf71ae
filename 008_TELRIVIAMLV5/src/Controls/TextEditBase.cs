/*
 * A DevExpress text editor that writes its value back to the bound source only at explicit points,
 * keeps the entered text within a byte-length limit, and follows IME composition state.
 * UpdateSource takes the binding on EditValue and builds a second binding from it onto
 * SourceValue. It refreshes that copy and compares it with EditValue, then pushes EditValue to the
 * source only if there is no validation error, raising Updating and Updated around the write.
 * EditValueChanging, EditValueChanged, PreviewTextInput and application deactivation pass
 * EditValue and MaxLength to ByteLengthLimit helpers. When a helper returns a corrected string, it
 * is assigned with TextChangingTrigger switched for the moment, and NotifyInputFullLength may then
 * raise InputFullLength. Command preview handlers and the keyboard-focus handler share
 * m_oRedoStack.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Validation;
using DevExpress.Xpf.Editors.Helpers;
using DevExpress.Xpf.LayoutControl;
using DevExpress.Xpf.Grid;

namespace TELRIVIA.MLV5.Controls
{
    public partial class TextEditBase : TextEdit, IExplicitBindingUpdate<object>, IValidationMessage, IByteLengthLimit, IActivateIME
    {
        /// <summary>
        /// Holds the current source value through the second binding, so UpdateSource can compare
        /// it with EditValue before writing. The setter is private, so only the binding or this
        /// class changes it.
        /// </summary>
        public static readonly DependencyProperty SourceValueProperty =
            DependencyProperty.Register("SourceValue", typeof(object), typeof(TextEditBase), new PropertyMetadata(null));
        /// <summary>
        /// Defaults to Property. Several handlers act only when the IME is on and the trigger is
        /// Property, and the correction code swaps this value around its own EditValue assignments.
        /// </summary>
        public static readonly DependencyProperty TextChangingTriggerProperty =
            DependencyProperty.Register("TextChangingTrigger", typeof(EnumTextChangingTrigger), typeof(TextEditBase), new PropertyMetadata(EnumTextChangingTrigger.Property));
        public static readonly DependencyProperty IsByteLengthLimitProperty =
            DependencyProperty.Register("IsByteLengthLimit", typeof(bool), typeof(TextEditBase), new PropertyMetadata(false));
        public static readonly DependencyProperty AllowNotifyFullLengthProperty =
            DependencyProperty.Register("AllowNotifyFullLength", typeof(bool), typeof(TextEditBase), new PropertyMetadata(true));
        public static readonly DependencyProperty IsActivateIMEProperty =
            DependencyProperty.Register("IsActivateIME", typeof(bool), typeof(TextEditBase), new PropertyMetadata(false));
        /// <summary>
        /// Read by CreateEditStrategy, so only the value set when the base class asks for a
        /// strategy has any effect.
        /// </summary>
        public static readonly DependencyProperty IsEnabledCustomEditStrategyProperty =
            DependencyProperty.Register("IsEnabledCustomEditStrategy", typeof(bool), typeof(TextEditBase), new PropertyMetadata(true));

        /// <summary>
        /// Null until SetSorceValueBinding assigns it or GetSourceValueBinding first builds it.
        /// After that it is reused and never rebuilt.
        /// </summary>
        private Binding m_SourceValueBinding;
        /// <summary>
        /// Passed to the ByteLengthLimit command helpers, by ref in the execute case so the helper
        /// may replace the list. It is emptied whenever keyboard focus leaves the control.
        /// </summary>
        private LinkedList<string> m_oRedoStack = new LinkedList<string>();
        private MLEncoding m_oByteEncoding;

        public event EventHandler Updating;
        public event EventHandler Updated;
        public event EventHandler InputFullLength;

        public object SourceValue
        {
            get { return GetValue(SourceValueProperty); }
            private set { SetValue(SourceValueProperty, value); }
        }

        public EnumTextChangingTrigger TextChangingTrigger
        {
            get { return (EnumTextChangingTrigger)GetValue(TextChangingTriggerProperty); }
            set { SetValue(TextChangingTriggerProperty, value); }
        }

        public bool IsFullLength
        {
            get
            {
                return ByteLengthLimit.IsFullLength(this, EditValue as string, MaxLength);
            }
        }

        public bool IsByteLengthLimit
        {
            get { return (bool)GetValue(IsByteLengthLimitProperty); }
            set { SetValue(IsByteLengthLimitProperty, value); }
        }

        public bool AllowNotifyFullLength
        {
            get { return (bool)GetValue(AllowNotifyFullLengthProperty); }
            set { SetValue(AllowNotifyFullLengthProperty, value); }
        }

        /// <summary>
        /// Created on first access with the "shift_jis" encoding name; later reads return the same
        /// instance.
        /// </summary>
        public MLEncoding ByteEncoding
        {
            get
            {
                if (m_oByteEncoding == null)
                {
                    m_oByteEncoding = new MLEncoding("shift_jis");
                }
                return m_oByteEncoding;
            }
        }

        public bool IsActivateIME
        {
            get { return (bool)GetValue(IsActivateIMEProperty); }
            set { SetValue(IsActivateIMEProperty, value); }
        }

        public bool IsEnabledCustomEditStrategy
        {
            get { return (bool)GetValue(IsEnabledCustomEditStrategyProperty); }
            set { SetValue(IsEnabledCustomEditStrategyProperty, value); }
        }

        private bool m_bIMEFlag = false;
        /// <summary>
        /// True while an IME composition is in progress. Only an actual change of the flag touches
        /// ValidateOnTextInput, which is turned off during composition and back on after it.
        /// </summary>
        private bool IMEFlag
        {
            get { return m_bIMEFlag; }
            set 
            {
                if (m_bIMEFlag != value)
                {
                    if (value)
                    {
                        ValidateOnTextInput = false;
                    }
                    else
                    {
                        ValidateOnTextInput = true;
                    }
                    m_bIMEFlag = value;
                }
            }
        }

        private bool m_bIgnoreIMEValidateInput = false;
        /// <summary>
        /// Setting true registers the three composition handlers that drive IMEFlag, and setting
        /// false removes them. The equality guard keeps a repeated assignment from registering them
        /// twice. EditValueChanged also reads this value to decide whether corrections may run
        /// while the IME is on.
        /// </summary>
        public bool IgnoreIMEValidate
        {
            get
            {
                return m_bIgnoreIMEValidateInput;
            }
            set
            {
                if (m_bIgnoreIMEValidateInput != value)
                {
                    if (value)
                    {
                        TextCompositionManager.AddPreviewTextInputHandler(this, OnPreviewTextInput);
                        TextCompositionManager.AddPreviewTextInputStartHandler(this, OnPreviewTextInputStart);
                        TextCompositionManager.AddPreviewTextInputUpdateHandler(this, OnPreviewTextInputUpdate);
                    }
                    else
                    {
                        TextCompositionManager.RemovePreviewTextInputHandler(this, OnPreviewTextInput);
                        TextCompositionManager.RemovePreviewTextInputStartHandler(this, OnPreviewTextInputStart);
                        TextCompositionManager.RemovePreviewTextInputUpdateHandler(this, OnPreviewTextInputUpdate);
                    }
                    m_bIgnoreIMEValidateInput = value;
                }
            }
        }

        public TextEditBase()
        {
            // In the designer the constructor stops here, so no event handlers are attached to
            // design-time instances.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // Lets focus leave while the value is invalid; ShowMessageBox refocuses the editor for
            // this behaviour but not for WaitForValidValue.
            InvalidValueBehavior = InvalidValueBehavior.AllowLeaveEditor;
            KeyDown += TextEditBase_KeyDown;
            LostFocus += TextEditBase_LostFocus;
            PreviewKeyDown += TextEditBase_PreviewKeyDown;
            // The handlers are static and recover the editor from the sender, letting
            // ByteLengthLimit take over command routing for this control.
            CommandManager.AddPreviewCanExecuteHandler(this, OnPreviewCanCommandExecute);
            CommandManager.AddPreviewExecutedHandler(this, OnPreviewCommandExecute);
            PreviewTextInput += TextEditBase_PreviewTextInput;
            EditValueChanging += TextEditBase_EditValueChanging;
            EditValueChanged += TextEditBase_EditValueChanged;
            LostKeyboardFocus += TextEditBase_LostKeyboardFocus;
            // Registered with handledEventsToo set to true, so the handler is called even for
            // drops already marked handled.
            this.AddHandler(TextEditBase.DropEvent, new DragEventHandler(TextEditBase_Drop), true);
            // The application-wide event is subscribed only while the control is loaded, so the
            // application holds a reference to this control only while it is in the visual tree.
            Loaded += TextEditBase_Loaded;
            Unloaded += TextEditBase_Unloaded;
        }

        /// <summary>
        /// Detaches the application Deactivated handler and the command handlers when the object is
        /// collected.
        /// </summary>
        ~TextEditBase()
        {
            if (Application.Current != null)
            {
                Application.Current.Deactivated -= Current_Deactivated;
            }
            CommandManager.RemovePreviewCanExecuteHandler(this, OnPreviewCanCommandExecute);
            CommandManager.RemovePreviewExecutedHandler(this, OnPreviewCommandExecute);
        }

        /// <summary>
        /// Returns true with the validation error's content text when HasValidationError is set;
        /// otherwise it returns false with an empty string.
        /// </summary>
        public bool GetError(out string sError)
        {
            sError = string.Empty;

            if (HasValidationError)
            {
                sError = ValidationError.ErrorContent.ToString();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Shows the current validation error as a warning and returns true, or does nothing and
        /// returns false when there is no error.
        /// </summary>
        public bool ShowMessageBox()
        {
            string sError = null;

            if (GetError(out sError))
            {
                MessageBoxBase.ShowWarnningLevelMessage(sError, MessageBoxButton.OK);
                if (InvalidValueBehavior != InvalidValueBehavior.WaitForValidValue)
                {
                    Focus();
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// The source copy is refreshed first so the comparison sees the current source value. On a
        /// validation error nothing is written: the message is shown only if requested, and
        /// IsRestoreOnValidationError reloads EditValue from the source, discarding the input. Both
        /// paths return early.
        /// </summary>
        public void UpdateSource(bool IsShownValidationError = false, bool IsRestoreOnValidationError = false)
        {
            BindingExpression oTargetValueBinding = GetTargetValueBinding();
            if (oTargetValueBinding == null)
            {
                return;
            }

            BindingExpression oSourceValueBinding = GetSourceValueBinding(oTargetValueBinding);
            if (oSourceValueBinding == null)
            {
                return;
            }

            oSourceValueBinding.UpdateTarget();
            if (HasValidationError)
            {
                if (IsShownValidationError)
                {
                    ShowMessageBox();
                }
                if (IsRestoreOnValidationError)
                {
                    UpdateTarget(oTargetValueBinding);
                }

                return;
            }

            // When CanUpdate rejects the pair, neither the write nor the Updating and Updated
            // events happen.
            if (!ExplicitBindingUpdate.CanUpdate(EditValue, SourceValue))
            {
                return;
            }

            NotifyUpdating();
            oTargetValueBinding.UpdateSource();
            NotifyUpdated();
        }

        /// <summary>
        /// Discards the editor's pending input by refreshing SourceValue, then reloading EditValue
        /// from the source and the inner text control from Text.
        /// </summary>
        public void UpdateTarget()
        {
            BindingExpression oTargetValueBinding = GetTargetValueBinding();
            if (oTargetValueBinding == null)
            {
                return;
            }

            BindingExpression oSourceValueBinding = GetSourceValueBinding(oTargetValueBinding);
            if (oSourceValueBinding == null)
            {
                return;
            }

            oSourceValueBinding.UpdateTarget();
            UpdateTarget(oTargetValueBinding);
        }

        /// <summary>
        /// Once a binding is set here, GetSourceValueBinding no longer builds its own from the
        /// EditValue binding.
        /// </summary>
        public void SetSorceValueBinding(Binding oNewBinding)
        {
            m_SourceValueBinding = oNewBinding;
            this.SetBinding(SourceValueProperty, m_SourceValueBinding);
        }

        /// <summary>
        /// Raises InputFullLength only if three gates pass: IsFullLength is true,
        /// ByteLengthLimit.CanNotifyInputFullLength allows it, and, when the templated parent is a
        /// grid CellEditor, that cell's editor is visible and focused.
        /// </summary>
        public void NotifyInputFullLength()
        {
            if (!IsFullLength)
            {
                return;
            }
            if (!ByteLengthLimit.CanNotifyInputFullLength(this))
            {
                return;
            }

            if (TemplatedParent is CellEditor)
            {
                CellEditor oCell = TemplatedParent as CellEditor;
                if (oCell != null)
                {
                    if (!oCell.IsEditorVisible || !oCell.IsFocusedCell)
                    {
                        return;
                    }
                }
            }

            EventHandler InputFullLengthHandler = InputFullLength;
            if (InputFullLengthHandler != null)
            {
                InputFullLengthHandler.Invoke(this, new EventArgs());
            }
        }

        protected override EditStrategyBase CreateEditStrategy()
        {
            if (IsEnabledCustomEditStrategy)
            {
                return new CustomSimpleTextEditStrategy(this);
            }
            else
            {
                return base.CreateEditStrategy();
            }
        }

        private void NotifyUpdating()
        {
            EventHandler UpdatingHandler = Updating;
            if (UpdatingHandler != null)
            {
                UpdatingHandler.Invoke(this, new EventArgs());
            }
        }

        private void NotifyUpdated()
        {
            EventHandler UpdatedHandler = Updated;
            if (UpdatedHandler != null)
            {
                UpdatedHandler.Invoke(this, new EventArgs());
            }
        }

        private BindingExpression GetTargetValueBinding()
        {
            return GetBindingExpression(EditValueProperty);
        }

        /// <summary>
        /// On the first call, with no binding yet, builds one from the EditValue binding and
        /// attaches it to SourceValue. It returns the live expression, which is null if no binding
        /// is attached.
        /// </summary>
        private BindingExpression GetSourceValueBinding(BindingExpression TargetValueBinding)
        {
            if (m_SourceValueBinding == null)
            {
                m_SourceValueBinding = ExplicitBindingUpdate.CreateSourceValueBinding(TargetValueBinding);
                this.SetBinding(SourceValueProperty, m_SourceValueBinding);
            }

            return GetBindingExpression(SourceValueProperty);
        }

        /// <summary>
        /// After re-reading the binding, copies Text into the inner TextBox or TextBlock so the
        /// displayed text matches the reloaded value.
        /// </summary>
        protected virtual void UpdateTarget(BindingExpression TargetValueBinding)
        {
            TargetValueBinding.UpdateTarget();

            if (EditCore is TextBox)
            {
                (EditCore as TextBox).Text = Text;
            }
            else if (EditCore is TextBlock)
            {
                (EditCore as TextBlock).Text = Text;
            }
        }

        /// <summary>
        /// For multi-line editors (AcceptsReturn true), a plain Enter is consumed here, so
        /// TextEditBase_KeyDown never sees it and no line break is inserted.
        /// </summary>
        private void TextEditBase_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && Keyboard.Modifiers == ModifierKeys.Control && AcceptsReturn)
            {
                // AcceptsReturnがtrueの前提で、Ctrl + Enterはコントロールの改行として扱う
                // これによって、コントロールの改行と確定の操作を分離する
                e.Handled = true;
            }
            else if (e.Key == Key.Return && AcceptsReturn)
            {
                // 複数行入力可能の設定されているコントロールはNotifySourceUpdate（または、UpdateSource）が実行されていないため、
                // 手動で検査と更新を行う。
                this.DoValidate();
                // Both flags follow InvalidValueBehavior. With WaitForValidValue, an invalid entry
                // shows the message and restores the source value; with AcceptsReturn-style leave
                // behaviours, the entry stays and nothing is written.
                UpdateSource(InvalidValueBehavior == InvalidValueBehavior.WaitForValidValue, InvalidValueBehavior == InvalidValueBehavior.WaitForValidValue);
                e.Handled = true;
            }
        }

        /// <summary>
        /// In practice this branch commits Enter only for single-line editors, because the preview
        /// handler already marks a plain Enter handled when AcceptsReturn is true.
        /// </summary>
        private void TextEditBase_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && Keyboard.Modifiers == ModifierKeys.Control && AcceptsReturn)
            {
                // AcceptsReturnがtrueの前提で、Ctrl + Enterはコントロールの改行として扱う
                // これによって、コントロールの改行と確定の操作を分離する
            }
            else if (e.Key == Key.Return)
            {
                // 複数行入力可能の設定されているコントロールはNotifySourceUpdate（または、UpdateSource）が実行されていないため、
                // 手動で検査と更新を行う。
                this.DoValidate();
                UpdateSource(InvalidValueBehavior == InvalidValueBehavior.WaitForValidValue, InvalidValueBehavior == InvalidValueBehavior.WaitForValidValue);
            }
        }

        /// <summary>
        /// LostFocus also bubbles up from inner elements, so the commit runs only when the control
        /// itself no longer has keyboard focus. It shows no message and does not restore on error.
        /// </summary>
        private void TextEditBase_LostFocus(object sender, RoutedEventArgs e)
        {
            // ラベルのみのモードで通常はトリガーが機能しないので、コントロール単位で対応させる
            if (!IsKeyboardFocused)
            {
                this.DoValidate();
                UpdateSource(false, false);
            }
        }

        /// <summary>
        /// If ByteLengthLimit reports that it decided the command's availability, that decision is
        /// applied and routing stops; otherwise the normal handling continues.
        /// </summary>
        private static void OnPreviewCanCommandExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            RoutedUICommand oCommand = e.Command as RoutedUICommand;
            TextEditBase oTextEditBase = sender as TextEditBase;
            bool bCanExecute;
            if (ByteLengthLimit.PreviewCommandCanExecute(oCommand, oTextEditBase, oTextEditBase, oTextEditBase.m_oRedoStack, out bCanExecute))
            {
                e.CanExecute = bCanExecute;
                e.Handled = true;
            }
        }

        private static void OnPreviewCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            RoutedUICommand oCommand = e.Command as RoutedUICommand;
            TextEditBase oTextEditBase = sender as TextEditBase;
            if (ByteLengthLimit.PreviewCommandExecute(oCommand, oTextEditBase, oTextEditBase, ref oTextEditBase.m_oRedoStack))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// While the IME is on with the Property trigger, this corrects the text as input arrives.
        /// The trigger is set to LostKeyboardFocus only for the duration of the assignment and then
        /// restored.
        /// </summary>
        private void TextEditBase_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (InputMethod.Current.ImeState == InputMethodState.On && TextChangingTrigger == EnumTextChangingTrigger.Property)
            {
                string sCorrectionValue;
                if (ByteLengthLimit.CanRestrictByteLength(this, EditValue as string, MaxLength) &&
                    ByteLengthLimit.RestrictByteLength(this, EditValue as string, MaxLength, out sCorrectionValue))
                {
                    EnumTextChangingTrigger oSavedTextChangingTrigger = TextChangingTrigger;
                    TextChangingTrigger = EnumTextChangingTrigger.LostKeyboardFocus;
                    EditValue = sCorrectionValue;
                    TextChangingTrigger = oSavedTextChangingTrigger;
                }
                NotifyInputFullLength();
            }
        }

        private void TextEditBase_EditValueChanging(object sender, EditValueChangingEventArgs e)
        {
            // 1文字以上入力されたら制限バイト数を超える可能性があるため、
            // 文字数のチェックを行うとともに制限バイト数を超えないよう切り詰める
            if (ByteLengthLimit.HandleEditValueChanging(this, EditValue as string, MaxLength))
            {
                // A true result from the helper cancels the pending change, leaving EditValue as
                // it was.
                e.Handled = true;
                e.IsCancel = true;
            }
        }

        private void TextEditBase_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // With the IME on and the Property trigger: if IgnoreIMEValidate is off, correction is
            // left to PreviewTextInput and Deactivated; if it is on, correction is skipped only
            // while a composition is open. In every other case the correction below runs.
            if (InputMethod.Current.ImeState == InputMethodState.On && TextChangingTrigger == EnumTextChangingTrigger.Property)
            {
                if (m_bIgnoreIMEValidateInput)
                {
                    if (IMEFlag)
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
            string sCorrectionValue;
            if (ByteLengthLimit.CanRestrictByteLength(this, EditValue as string, MaxLength) &&
                    ByteLengthLimit.RestrictByteLength(this, EditValue as string, MaxLength, out sCorrectionValue))
            {
                EnumTextChangingTrigger oSavedTextChangingTrigger = TextChangingTrigger;
                // Only Property is swapped, to Initialize, during the assignment; any other
                // trigger stays as it is. The original trigger is restored afterward.
                TextChangingTrigger = TextChangingTrigger == EnumTextChangingTrigger.Property ? EnumTextChangingTrigger.Initialize : TextChangingTrigger;
                EditValue = sCorrectionValue;
                TextChangingTrigger = oSavedTextChangingTrigger;
            }
            NotifyInputFullLength();
        }

        private void TextEditBase_Drop(object sender, DragEventArgs e)
        {
        }

        private void TextEditBase_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            m_oRedoStack.Clear();
        }

        private void TextEditBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (Application.Current != null)
            {
                // Removing before adding keeps a second Loaded event from subscribing the handler
                // twice.
                Application.Current.Deactivated -= Current_Deactivated;
                Application.Current.Deactivated += Current_Deactivated;
            }
        }

        private void TextEditBase_Unloaded(object sender, RoutedEventArgs e)
        {
            if (Application.Current != null)
            {
                Application.Current.Deactivated -= Current_Deactivated;
            }
        }

        private void Current_Deactivated(object sender, EventArgs e)
        {
            // Null or empty text has nothing to trim, so deactivation does nothing in that case.
            if (string.IsNullOrEmpty(EditValue as string))
            {
                return;
            }

            if (InputMethod.Current.ImeState == InputMethodState.On && TextChangingTrigger == EnumTextChangingTrigger.Property)
            {
                // IMEが有効な場合、データバインドの通知間隔が広い場合やマウスを使ってアプリケーション外を移動した場合など、
                // 各入力や確定のタイミングで終了処理できないことがあるため、
                // 設定せずともEnumTextChangingTrigger.Propertyの時はTextの設定のタイミングで結果判定を行う設定とする
                string sCorrectionValue;
                if (ByteLengthLimit.CanRestrictByteLength(this, EditValue as string, MaxLength) &&
                    ByteLengthLimit.RestrictByteLength(this, EditValue as string, MaxLength, out sCorrectionValue))
                {
                    EnumTextChangingTrigger oSavedTextChangingTrigger = TextChangingTrigger;
                    TextChangingTrigger = EnumTextChangingTrigger.LostKeyboardFocus;
                    EditValue = sCorrectionValue;
                    TextChangingTrigger = oSavedTextChangingTrigger;
                }
                NotifyInputFullLength();
            }
        }

        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            IMEFlag = false;
        }
        private void OnPreviewTextInputStart(object sender, TextCompositionEventArgs e)
        {
            IMEFlag = true;
        }
        private void OnPreviewTextInputUpdate(object sender, TextCompositionEventArgs e)
        {
            // An update with empty composition text ends the composition. For example, deleting
            // all of the unconverted input clears IMEFlag and re-enables ValidateOnTextInput.
            if (e.TextComposition.CompositionText.Length == 0)
            {
                IMEFlag = false;
            }
        }
    }
}
