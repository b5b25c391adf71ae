/*
 * Subclasses the DevExpress TextEdit so that EditValue reaches its bound source only when Enter is
 * pressed or focus leaves. A second binding on SourceValue mirrors the source, and UpdateSource
 * compares the two before writing, raising Updating and Updated around the write. Text is also
 * trimmed to a byte limit through the ByteLengthLimit helpers, with the byte encoding taken from
 * Manager.File.CodePageName. This trimming runs on EditValue changes, on IME input and when the
 * application is deactivated, and InputFullLength is raised once the text is full. During each
 * programmatic trim, TextChangingTrigger is swapped to a non-None value and then restored, so the
 * nested change handlers can tell the write did not come from the user. Preview command handlers
 * share m_oRedoStack with ByteLengthLimit, and an optional IME-composition flag turns
 * ValidateOnTextInput off while composing.
 */
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Editors.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// TextEditBase.xaml の相互作用ロジック
    /// </summary>
    public partial class TextEditBase : TextEdit, IExplicitBindingUpdate<object>, IValidationMessage, IByteLengthLimit, IActivateIME
    {
        #region Dependency Property

        /// <summary>
        /// バインドオブジェクト
        /// </summary>
        public static readonly DependencyProperty SourceValueProperty = DependencyProperty.Register("SourceValue", typeof(object), typeof(TextEditBase), new PropertyMetadata(null));

        /// <summary>
        /// 入力した文字列を変更するタイミングを取得・設定する依存プロパティ
        /// </summary>
        public static readonly DependencyProperty TextChangingTriggerProperty = DependencyProperty.Register("TextChangingTrigger", typeof(EnumTextChangingTrigger), typeof(TextEditBase), new PropertyMetadata(EnumTextChangingTrigger.None));

        /// <summary>
        /// 入力文字列のバイト数検査を実行するか取得・設定する依存プロパティ
        /// </summary>
        public static readonly DependencyProperty IsByteLengthLimitProperty = DependencyProperty.Register("IsByteLengthLimit", typeof(bool), typeof(TextEditBase), new PropertyMetadata(false));
        /// <summary>
        /// 入力最大バイト数に到達したことをイベント発出して通知できるかを取得・設定する依存プロパティ
        /// </summary>
        public static readonly DependencyProperty AllowNotifyFullLengthProperty = DependencyProperty.Register("AllowNotifyFullLength", typeof(bool), typeof(TextEditBase), new PropertyMetadata(true));

        /// <summary>
        /// ウィンドウ非アクティブ時に、IMEを手動で動作ONするかを取得・設定する依存プロパティ
        /// </summary>
        public static readonly DependencyProperty IsActivateIMEProperty = DependencyProperty.Register("IsActivateIME", typeof(bool), typeof(TextEditBase), new PropertyMetadata(false));

        /// <summary>
        /// カスタム入力EditStrategyを有効にするかを取得・設定する依存プロパティ
        /// </summary>
        public static readonly DependencyProperty IsEnabledCustomEditStrategyProperty = DependencyProperty.Register("IsEnabledCustomEditStrategy", typeof(bool), typeof(TextEditBase), new PropertyMetadata(true));

        #endregion Dependency Property

        #region Property

        /// <summary>
        /// バインドオブジェクト
        /// </summary>
        public object SourceValue
        {
            get { return GetValue(SourceValueProperty); }
            // The setter is private, so SourceValue changes only through the binding attached in
            // SetSorceValueBinding or GetSourceValueBinding; it holds the source's current value
            // for UpdateSource to compare with EditValue.
            private set { SetValue(SourceValueProperty, value); }
        }

        /// <summary>
        /// 入力した文字列を変更するタイミングを取得・設定する
        /// </summary>
        public EnumTextChangingTrigger TextChangingTrigger
        {
            get { return (EnumTextChangingTrigger)GetValue(TextChangingTriggerProperty); }
            set { SetValue(TextChangingTriggerProperty, value); }
        }

        /// <summary>
        /// 入力文字列が最大バイト数に到達したかを取得する
        /// </summary>
        public bool IsFullLength
        {
            get
            {
                // Delegates to ByteLengthLimit, passing the control, the text (null when EditValue
                // is not a string) and MaxLength; the byte counting itself happens in that helper.
                return ByteLengthLimit.IsFullLength(this, base.EditValue as string, base.MaxLength);
            }
        }

        /// <summary>
        /// 入力文字列のバイト数検査を実行するか取得・設定する
        /// </summary>
        public bool IsByteLengthLimit
        {
            get { return (bool)GetValue(IsByteLengthLimitProperty); }
            set { SetValue(IsByteLengthLimitProperty, value); }
        }

        /// <summary>
        /// 入力最大バイト数に到達したことをイベント発出して通知できるかを取得・設定する
        /// </summary>
        public bool AllowNotifyFullLength
        {
            get { return (bool)GetValue(AllowNotifyFullLengthProperty); }
            set { SetValue(AllowNotifyFullLengthProperty, value); }
        }


        /// <summary>
        /// バイト数計算用のエンコードを取得する
        /// </summary>
        public MLEncoding ByteEncoding
        {
            get
            {
                // Created once on first access and cached, so a later change to the code page name
                // does not affect an instance that has already built its encoding.
                if (this.m_oByteEncoding == null)
                {
                    this.m_oByteEncoding = new MLEncoding(Manager.File.CodePageName);
                }
                return this.m_oByteEncoding;
            }
        }

        /// <summary>
        /// ウィンドウ非アクティブ時に、戻ってきたらIMEを手動で動作ONするかを取得・設定する
        /// </summary>
        public bool IsActivateIME
        {
            get { return (bool)GetValue(IsActivateIMEProperty); }
            set { SetValue(IsActivateIMEProperty, value); }
        }

        /// <summary>
        /// カスタム入力EditStrategyを有効にするかを取得・設定する
        /// </summary>
        public bool IsEnabledCustomEditStrategy
        {
            get { return (bool)GetValue(IsEnabledCustomEditStrategyProperty); }
            set { SetValue(IsEnabledCustomEditStrategyProperty, value); }
        }

        #endregion Property

        #region フィールド

        /// <summary>
        /// ソースの値のバインドオブジェクト
        /// </summary>
        private Binding m_SourceValueBinding;

        /// <summary>
        /// バイト数計算用のエンコード
        /// </summary>
        private MLEncoding m_oByteEncoding;

        /// <summary>
        /// Text history shared with ByteLengthLimit's command handlers; it is passed by ref on
        /// execute so the helper may replace the list, and it is cleared whenever keyboard focus
        /// leaves the control.
        /// </summary>
        private System.Collections.Generic.LinkedList<string> m_oRedoStack = new System.Collections.Generic.LinkedList<string>();

        /// <summary>
        /// IMEによる入力値検証を回避するかのフラグ
        /// </summary>
        private bool m_bIgnoreIMEValidateInput = false;

        #endregion フィールド

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TextEditBase()
        {
            // In the designer none of the setup below runs, so the design-time instance has no
            // event wiring and keeps the default InvalidValueBehavior.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // AllowLeaveEditor lets focus leave while the value is invalid; ShowMessageBox then
            // pulls focus back, because this behavior is not Restore.
            this.InvalidValueBehavior = InvalidValueBehavior.AllowLeaveEditor;

            //イベント登録
            this.KeyDown += new KeyEventHandler(this.TextEditBase_KeyDown);
            this.LostFocus += new RoutedEventHandler(this.TextEditBase_LostFocus);
            this.PreviewKeyDown += new KeyEventHandler(this.TextEditBase_PreviewKeyDown);
            // The command handlers are static and receive the control as sender; the finalizer
            // removes them again.
            CommandManager.AddPreviewCanExecuteHandler(this, OnPreviewCanCommandExecute);
            CommandManager.AddPreviewExecutedHandler(this, OnPreviewCommandExecute);
            this.PreviewTextInput += new TextCompositionEventHandler(this.TextEditBase_PreviewTextInput);
            base.EditValueChanging += new EditValueChangingEventHandler(this.TextEditBase_EditValueChanging);
            base.EditValueChanged += new EditValueChangedEventHandler(this.TextEditBase_EditValueChanged);
            this.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(this.TextEditBase_LostKeyboardFocus);
            // Passing true means the handler is invoked even for drops that the inner editor has
            // already marked handled.
            this.AddHandler(UIElement.DropEvent, new DragEventHandler(this.TextEditBase_Drop), true);

            // アプリケーションから検査
            this.Loaded += (s, e) =>
            {
                // Removing before adding keeps a repeated Loaded from attaching
                // Current_Deactivated twice.
                Application.Current.Deactivated -= this.Current_Deactivated;
                Application.Current.Deactivated += this.Current_Deactivated;
            };
            this.Unloaded += (s, e) =>
            {
                // Application.Current can be null at shutdown, so the detach is guarded.
                if (Application.Current != null)
                {
                    Application.Current.Deactivated -= this.Current_Deactivated;
                }
            };
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~TextEditBase()
        {
            // Repeats the Deactivated detach that Unloaded performs and also removes the two
            // command handlers added in the constructor.
            if (Application.Current != null)
            {
                Application.Current.Deactivated -= this.Current_Deactivated;
            }
            CommandManager.RemovePreviewCanExecuteHandler(this, OnPreviewCanCommandExecute);
            CommandManager.RemovePreviewExecutedHandler(this, OnPreviewCommandExecute);
        }
        #endregion コンストラクタ

        #region IExplicitBindingUpdate メンバ

        /// <summary>
        /// データバインド値の更新前にイベントを発生させる
        /// </summary>
        public event EventHandler Updating;

        /// <summary>
        /// データバインド値を更新した後にイベントを発生させる
        /// </summary>
        public event EventHandler Updated;

        #endregion IExplicitBindingUpdate メンバ

        #region IValidationMessages メンバ

        /// <summary>
        /// エラーを取得する
        /// </summary>
        /// <param name="sError"></param>
        /// <returns>取得できたかどうか</returns>
        public bool GetError(out string sError)
        {
            // The out value is always set, to empty when there is no error; the method returns
            // true only when HasValidationError is set, taking the text from
            // ErrorContent.ToString().
            sError = string.Empty;

            if (base.HasValidationError)
            {
                sError = this.ValidationError.ErrorContent.ToString();
                return true;
            }

            return false;
        }

        /// <summary>
        /// エラーがある場合にエラーを表示する
        /// </summary>
        /// <returns>エラーが表示されたかどうか</returns>
        public bool ShowMessageBox()
        {
            string sError;
            if (GetError(out sError))
            {
                MessageBoxBase.ShowWarnningLevelMessage(sError);
                // Focus is pulled back only when the invalid value stays in the editor, so the
                // user can correct it; with Restore, focus is left where it went.
                if (this.InvalidValueBehavior != InvalidValueBehavior.Restore)
                {
                    // エラー表示時にフォーカスを戻す
                    this.Focus();
                }
                return true;
            }
            return false;
        }

        #endregion IValidationMessages メンバ

        #region IByteLengthLimit メンバ

        /// <summary>
        /// 条件によって最大バイト数に到達したことをイベント発出して通知できるなら通知する
        /// </summary>
        public event EventHandler InputFullLength;

        #endregion IByteLengthLimit メンバ

        #region IActivateIME メンバ

        /// <summary>
        /// IMEによる入力値検証を回避するか取得・設定する
        /// </summary>
        /// <remarks>
        /// <para>発動契機となるEvent</para>
        /// <para>1. PreviewTextInput</para>
        /// <para>2. PreviewTextInputStart</para>
        /// <para>3. PreviewTextInputUpdate</para>
        /// </remarks>
        public bool IgnoreIMEValidate
        {
            get { return this.m_bIgnoreIMEValidateInput; }
            set
            {
                // Returning early on an unchanged value keeps the three TextCompositionManager
                // handlers from being added twice, which would make each run twice per event.
                if (this.m_bIgnoreIMEValidateInput == value)
                {
                    return;
                }
                if (value)
                {
                    // While enabled, composition start, update and end drive IMEFlag, which in
                    // turn switches ValidateOnTextInput.
                    TextCompositionManager.AddPreviewTextInputHandler(this, this.OnPreviewTextInput);
                    TextCompositionManager.AddPreviewTextInputStartHandler(this, this.OnPreviewTextInputStart);
                    TextCompositionManager.AddPreviewTextInputUpdateHandler(this, this.OnPreviewTextInputUpdate);
                }
                else
                {
                    TextCompositionManager.RemovePreviewTextInputHandler(this, this.OnPreviewTextInput);
                    TextCompositionManager.RemovePreviewTextInputStartHandler(this, this.OnPreviewTextInputStart);
                    TextCompositionManager.RemovePreviewTextInputUpdateHandler(this, this.OnPreviewTextInputUpdate);
                }

                this.m_bIgnoreIMEValidateInput = value;
            }
        }

        /// <summary>
        /// 検証スキップフラグ
        /// </summary>
        private bool m_bIMEFlag = false;

        /// <summary>
        /// True while an IME composition is in progress. Setting it true turns
        /// base.ValidateOnTextInput off, and clearing it always sets ValidateOnTextInput back to
        /// true, whatever its value was before the composition began.
        /// </summary>
        private bool IMEFlag
        {
            get { return this.m_bIMEFlag; }
            set
            {
                // Only a real transition touches ValidateOnTextInput, so repeated composition
                // updates cause no redundant writes.
                if (this.m_bIMEFlag == value)
                {
                    return;
                }

                if (value)
                {
                    // 【不具合対応】
                    base.ValidateOnTextInput = false;
                }
                else
                {
                    base.ValidateOnTextInput = true;
                }

                this.m_bIMEFlag = value;
            }
        }

        #endregion IActivateIME メンバ

        #region コントロールメソッド

        /// <summary>
        /// ソースへ自分の値を更新させる
        /// </summary>
        /// <param name="IsShownValidationError">エラー時にメッセージを表示するならTrue</param>
        /// <param name="IsRestoreOnValidationError">エラー時に値を元に戻すならTrue</param>
        public void UpdateSource(bool IsShownValidationError = false, bool IsRestoreOnValidationError = false)
        {
            // Without a binding on EditValue there is nothing to push, so the method ends here and
            // no events are raised.
            BindingExpression TargetValueBinding = this.GetTargetValueBinding();
            if (TargetValueBinding == null)
            {
                return;
            }
            // Ensures the SourceValue mirror binding exists, creating it from the EditValue
            // binding the first time.
            BindingExpression SourceValueBinding = this.GetSourceValueBinding(TargetValueBinding);
            if (SourceValueBinding == null)
            {
                return;
            }
            // SourceValue is refreshed from the source first, so the comparison below uses the
            // source's current value rather than a stale one.
            SourceValueBinding.UpdateTarget();

            // Nothing is written while a validation error is present; the flags only choose
            // whether to show it and whether to revert the editor to the source value.
            if (this.HasValidationError)
            {
                if (IsShownValidationError)
                {
                    this.ShowMessageBox();
                }
                if (IsRestoreOnValidationError)
                {
                    // Re-reads EditValue from the source through the protected overload, which
                    // also rewrites the inner editor's text.
                    this.UpdateTarget(TargetValueBinding);
                }
                return;
            }

            // When ExplicitBindingUpdate judges that EditValue and SourceValue need no write, the
            // method returns without raising Updating or Updated.
            if (!ExplicitBindingUpdate.CanUpdate(this.EditValue, this.SourceValue))
            {
                return;
            }

            // Updating and Updated fire only around an actual write, so an Updated handler can
            // rely on the source having just been written.
            this.NotifyUpdating();

            TargetValueBinding.UpdateSource();

            this.NotifyUpdated();
        }

        /// <summary>
        /// 自分をソースの値に更新する
        /// </summary>
        public void UpdateTarget()
        {
            // Uses the same binding lookups as UpdateSource, then discards any unsaved edit by
            // re-reading EditValue from the source and syncing the inner editor's text.
            BindingExpression TargetValueBinding = this.GetTargetValueBinding();
            if (TargetValueBinding == null)
            {
                return;
            }
            BindingExpression SourceValueBinding = this.GetSourceValueBinding(TargetValueBinding);
            if (SourceValueBinding == null)
            {
                return;
            }
            SourceValueBinding.UpdateTarget();
            this.UpdateTarget(TargetValueBinding);
        }

        /// <summary>
        /// バインドオブジェクトを変更する
        /// </summary>
        /// <param name="oNewBinding">変更後のバインドオブジェクト</param>
        public void SetSorceValueBinding(Binding oNewBinding)
        {
            // Replaces the mirror binding; because m_SourceValueBinding is now non-null,
            // GetSourceValueBinding uses this binding and no longer builds one from the EditValue
            // binding.
            m_SourceValueBinding = oNewBinding;
            this.SetBinding(SourceValueProperty, m_SourceValueBinding);
        }

        /// <summary>
        /// 条件によって最大バイト数に到達したことをイベント発出して通知できるなら通知する
        /// </summary>
        public void NotifyInputFullLength()
        {
            // Three gates apply: the text must be full by byte count,
            // ByteLengthLimit.CanNotifyInputFullLength must approve, and inside a grid cell the
            // cell must be focused with its editor visible.
            if (!this.IsFullLength)
            {
                return;
            }
            if (!ByteLengthLimit.CanNotifyInputFullLength(this))
            {
                return;
            }
            // Inside a grid, a cell editor whose editor is hidden or whose cell is not focused
            // raises nothing.
            if (this.TemplatedParent is DevExpress.Xpf.Grid.CellEditor)
            {
                DevExpress.Xpf.Grid.CellEditor owner = this.TemplatedParent as DevExpress.Xpf.Grid.CellEditor;

                if (owner != null)
                {
                    if (!owner.IsEditorVisible || !owner.IsFocusedCell)
                    {
                        return;
                    }
                }
            }

            // Copying the delegate first means an unsubscribe between the null check and the call
            // cannot produce a null invocation.
            var handler = this.InputFullLength;

            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        #endregion コントロールメソッド

        /// <summary>
        /// EditStrategyを生成する[Control固有の実装]
        /// </summary>
        /// <returns>EditStrategyBase:EditStrategy</returns>
        protected override EditStrategyBase CreateEditStrategy()
        {
            // The property is read only at the moment the base class asks for a strategy; its
            // default of true selects CustomSimpleTextEditStrategy.
            if (!this.IsEnabledCustomEditStrategy)
            {
                return base.CreateEditStrategy();
            }

            return new CustomSimpleTextEditStrategy(this);
        }

        #region メソッド

        /// <summary>
        /// データバインド値の更新前にイベントを発生させる
        /// </summary>
        private void NotifyUpdating()
        {
            var handler = this.Updating;

            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        /// <summary>
        /// データバインド値を更新した後にイベントを発生させる
        /// </summary>
        private void NotifyUpdated()
        {
            var handler = this.Updated;

            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }

        /// <summary>
        /// 自分の値のバインドオブジェクトを取得する
        /// </summary>
        /// <returns></returns>
        private BindingExpression GetTargetValueBinding()
        {
            // Null when EditValue is not data-bound, which turns UpdateSource and UpdateTarget
            // into no-ops.
            return this.GetBindingExpression(TextEdit.EditValueProperty);
        }

        /// <summary>
        /// ソースの値のバインドオブジェクトを取得する
        /// </summary>
        /// <param name="TargetValueBinding">自分の値のバインドオブジェクト</param>
        /// <returns></returns>
        private BindingExpression GetSourceValueBinding(BindingExpression TargetValueBinding)
        {
            //ソースをバインドするプロパティがなければ
            if (m_SourceValueBinding == null)
            {
                //先に宣言しているソースをバインドするバインド方法を取得し
                m_SourceValueBinding = ExplicitBindingUpdate.CreateSourceValueBinding(TargetValueBinding);
                //現在のコントロールにプロパティ登録
                this.SetBinding(SourceValueProperty, m_SourceValueBinding);
            }

            // After the lazy creation above, the expression returned belongs to the binding held
            // in m_SourceValueBinding, which is built at most once unless SetSorceValueBinding
            // replaces it.
            return this.GetBindingExpression(SourceValueProperty);
        }

        /// <summary>
        /// 自分をソースの値に更新する
        /// </summary>
        /// <param name="TargetValueBinding">自分の値のバインドオブジェクト</param>
        protected virtual void UpdateTarget(BindingExpression TargetValueBinding)
        {
            // After EditValue is re-read from the source, Text is copied straight into the inner
            // TextBox or TextBlock so the displayed text matches the restored value; other editor
            // types are left alone.
            TargetValueBinding.UpdateTarget();
            if (base.EditCore is TextBox)
            {
                (base.EditCore as TextBox).Text = this.Text;
            }
            else if (base.EditCore is TextBlock)
            {
                (base.EditCore as TextBlock).Text = this.Text;
            }
        }

        #endregion メソッド

        #region イベント

        /// <summary>
        /// キーが押された時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextEditBase_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+Enter in a multiline editor inserts a newline through LibString and is marked
            // handled, so the Enter commit in KeyDown does not run.
            if (e.Key == Key.Return && Keyboard.Modifiers == ModifierKeys.Control && this.AcceptsReturn)
            {
                LibString.AddTextNewLine(this);
                e.Handled = true;
                return;
            }

            // Plain Enter in a multiline editor commits instead of inserting a newline. With
            // Restore, the call is UpdateSource(true, true), which shows the error and reverts;
            // with the AllowLeaveEditor set in the constructor it is UpdateSource(false, false),
            // which keeps the invalid text silently.
            if (e.Key == Key.Return && this.AcceptsReturn)
            {
                this.DoValidate();
                this.UpdateSource(this.InvalidValueBehavior == InvalidValueBehavior.Restore, this.InvalidValueBehavior == InvalidValueBehavior.Restore);
                e.Handled = true;
            }
        }

        /// <summary>
        /// キーが押された時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextEditBase_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+Enter with AcceptsReturn belongs to the newline handling in PreviewKeyDown, so
            // no commit happens here.
            if (e.Key == Key.Return && Keyboard.Modifiers == ModifierKeys.Control && this.AcceptsReturn)
            {
                return;
            }

            // Single-line editors commit on Enter here; in multiline editors PreviewKeyDown has
            // already handled Enter.
            if (e.Key == Key.Return)
            {
                this.DoValidate();
                this.UpdateSource(this.InvalidValueBehavior == InvalidValueBehavior.Restore, this.InvalidValueBehavior == InvalidValueBehavior.Restore);
            }
        }

        /// <summary>
        /// Focusが外れた時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextEditBase_LostFocus(object sender, RoutedEventArgs e)
        {
            // While keyboard focus is on this element itself, the logical focus loss is not
            // treated as leaving the editor.
            if (this.IsKeyboardFocused)
            {
                return;
            }

            // Leaving the editor validates and pushes the value, but never shows a message or
            // reverts, whatever InvalidValueBehavior is.
            this.DoValidate();
            this.UpdateSource();
        }

        /// <summary>
        /// 入力文字列を最大バイト数で制限可能なコマンドかのチェックをする
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnPreviewCanCommandExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The sender is the control the handler was attached to; a command that is not a
            // RoutedUICommand arrives at the helper as null.
            RoutedUICommand command = e.Command as RoutedUICommand;
            TextEditBase element = sender as TextEditBase;

            bool canExecute;
            // Only when the helper recognizes the command does it decide CanExecute and stop the
            // event; otherwise normal command routing continues.
            if (ByteLengthLimit.PreviewCommandCanExecute(command, element, element, element.m_oRedoStack, out canExecute))
            {
                e.CanExecute = canExecute;
                e.Handled = true;
            }
        }

        /// <summary>
        /// 入力文字列を最大バイト数で制限するコマンドを実行する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnPreviewCommandExecute(object sender, ExecutedRoutedEventArgs e)
        {
            RoutedUICommand command = e.Command as RoutedUICommand;
            TextEditBase element = sender as TextEditBase;

            // Passing by ref lets the helper swap the history list stored on this control.
            if (ByteLengthLimit.PreviewCommandExecute(command, element, element, ref element.m_oRedoStack))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// 入力文字列を変更する[WPF標準の実装]
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextEditBase_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Trims the text already in EditValue, before the incoming e.Text is applied, but only
            // while the IME is on and no programmatic change is in progress.
            if (InputMethod.Current.ImeState == InputMethodState.On)
            {
                if (TextChangingTrigger == EnumTextChangingTrigger.None)
                {
                    string sText;
                    if (ByteLengthLimit.CanRestrictByteLength(this, base.EditValue as string, base.MaxLength))
                    {
                        if (ByteLengthLimit.RestrictByteLength(this, base.EditValue as string, base.MaxLength, out sText))
                        {
                            // During the write the trigger is LengthTrim, so the nested
                            // EditValueChanged skips its IME early-return path; restoring the
                            // trigger afterwards sets it back to None for the next user input.
                            var trigger = this.TextChangingTrigger;
                            this.TextChangingTrigger = EnumTextChangingTrigger.LengthTrim;
                            base.EditValue = sText;
                            this.TextChangingTrigger = trigger;
                        }
                    }
                    this.NotifyInputFullLength();
                }
            }
        }

        /// <summary>
        /// 入力文字列を最大バイト数で制限するように書き換える[WPF標準の実装]
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextEditBase_EditValueChanging(object sender, EditValueChangingEventArgs e)
        {
            // When the helper says so, the change is cancelled and the previous value stays.
            if (ByteLengthLimit.HandleEditValueChanging(this, base.EditValue as string, base.MaxLength))
            {
                e.Handled = true;
                e.IsCancel = true;
            }
        }

        /// <summary>
        /// 入力文字列を変更する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextEditBase_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // 【不具合対応】
            if (InputMethod.Current.ImeState == InputMethodState.On)
            {
                // With the IME on and no programmatic change, the method returns early when
                // IgnoreIMEValidate is off; when it is on, it returns only while composing. For
                // example, with IgnoreIMEValidate on, a committed composition clears IMEFlag and
                // the text falls through to be trimmed below.
                if (TextChangingTrigger == EnumTextChangingTrigger.None)
                {
                    if (this.m_bIgnoreIMEValidateInput)
                    {
                        if (this.IMEFlag)
                        {
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                }

            }

            string sText;
            if (ByteLengthLimit.CanRestrictByteLength(this, base.EditValue as string, base.MaxLength))
            {
                if (ByteLengthLimit.RestrictByteLength(this, base.EditValue as string, base.MaxLength, out sText))
                {
                    var trigger = this.TextChangingTrigger;
                    // A None trigger becomes UnKnown for the duration of the write, so the nested
                    // change event skips the IME early return; any other trigger is kept as it is.
                    this.TextChangingTrigger = this.TextChangingTrigger == EnumTextChangingTrigger.None ? EnumTextChangingTrigger.UnKnown : this.TextChangingTrigger;

                    base.EditValue = sText;

                    this.TextChangingTrigger = trigger;
                }
            }
            // Runs even when nothing was trimmed, because NotifyInputFullLength checks fullness
            // itself.
            this.NotifyInputFullLength();
        }

        private void TextEditBase_Drop(object sender, DragEventArgs e)
        {
        }

        /// <summary>
        /// Focusが外れた時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextEditBase_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Discarding the history here means commands after refocusing start from an empty
            // list.
            this.m_oRedoStack.Clear();
        }

        /// <summary>
        /// アプリケーションからフォーカスが外れた場合
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Current_Deactivated(object sender, EventArgs e)
        {
            // 入力文字が空の場合は次の処理を送らない
            if (string.IsNullOrEmpty(base.EditValue as string))
            {
                return;
            }

            // Performs the same trim as PreviewTextInput, which catches text that the IME path of
            // EditValueChanged left untrimmed when the user switched away.
            if (InputMethod.Current.ImeState == InputMethodState.On)
            {
                if (TextChangingTrigger == EnumTextChangingTrigger.None)
                {

                    string sText;
                    if (ByteLengthLimit.CanRestrictByteLength(this, base.EditValue as string, base.MaxLength))
                    {
                        if (ByteLengthLimit.RestrictByteLength(this, base.EditValue as string, base.MaxLength, out sText))
                        {
                            // The trigger is held at LengthTrim during the write and then
                            // restored, as in PreviewTextInput.
                            var trigger = this.TextChangingTrigger;
                            this.TextChangingTrigger = EnumTextChangingTrigger.LengthTrim;
                            base.EditValue = sText;
                            this.TextChangingTrigger = trigger;
                        }
                    }
                    this.NotifyInputFullLength();

                }
            }
        }

        /// <summary>
        /// IMEを使った入力値の検証スキップかのフラグ更新[PreviewTextInput]
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Text input arriving means the composition is committed, so validation on text input
            // turns back on.
            this.IMEFlag = false;
        }

        /// <summary>
        /// IMEを使った入力値の検証スキップかのフラグ更新[PreviewTextInputStart]
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPreviewTextInputStart(object sender, TextCompositionEventArgs e)
        {
            // A composition has started, so validation on each text input is suspended until it
            // ends.
            this.IMEFlag = true;
        }

        /// <summary>
        /// IMEを使った入力値の検証スキップかのフラグ更新[PreviewTextInputUpdate]
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPreviewTextInputUpdate(object sender, TextCompositionEventArgs e)
        {
            // An update that leaves the composition string empty is treated as the end of the
            // composition.
            if (0 == e.TextComposition.CompositionText.Length)
            {
                this.IMEFlag = false;
            }
        }

        #endregion イベント
    }
}
