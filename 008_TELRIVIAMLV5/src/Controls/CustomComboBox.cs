/*
 * Wraps the DevExpress combo box so that its EditValue binding is written to the source only at
 * explicit commit points. These are focus leaving the control, Enter, a spin that lands on an
 * item, and the popup closing normally. Each commit validates, then reads the source's current
 * value into SourceValue through a second binding. EditValue is written only when there is no
 * validation error and ExplicitBindingUpdate.CanUpdate accepts the pair, with Updating and Updated
 * raised around the write. On first load it can also widen MinWidth to fit its items, and it can
 * pause text-input validation while an IME composition is open.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.File;
using Microsoft.Win32;
using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.WindowsAPICodePack.Shell;
using System.Windows.Input;
using System.Collections;
using DevExpress.Xpf.Editors.Validation;

namespace TELRIVIA.MLV5.Controls
{
    public class CustomComboBox : ComboBoxEdit, IExplicitBindingUpdate<object>, IValidationMessage
    {
        // Memo
        // DevExpressバージョンアップ時に、制御の選択肢が増えた場合は
        // 制御ごとにバインド設定を取得して、中身を更新を分ける処理の検討をすること。

        public CustomComboBox()
        {
            #region バージョンアップ時なし

            // Lets focus leave while the value is invalid; ShowMessageBox refocuses the control
            // unless the behaviour is WaitForValidValue.
            InvalidValueBehavior = InvalidValueBehavior.AllowLeaveEditor;

            IsTextEditable               = false;   // ドロップダウン形式

            // These handlers are the commit points; each calls DoValidate before UpdateSource.
            LostFocus                   += CustomComboBox_LostFocus;
            KeyDown                     += CustomComboBox_KeyDown;
            Spin                        += CustomComboBox_Spin;
            EditValueChanged            += CustomComboBox_EditValueChanged;
            PopupClosed                 += CustomComboBox_PopupClosed;

            FocusPopupOnOpen = true;

            #endregion
        }


        #region 公開プロパティ

            #region バージョンアップ時なし

            /// <summary>
            /// When true, which is the default, the first Loaded raises MinWidth to fit the widest
            /// item; it must be set before the control loads to have any effect.
            /// </summary>
            public bool AutoMinWidth
            {
                get { return m_bAutoMinWidth; }
                set { m_bAutoMinWidth = value; }
            }

            #endregion


            #region TextEditableに変更 重複する記載のため

            // ドロップダウン・テキスト入力設定
            public Nullable<bool> TextEditable
            {
                get
                {
                    return this.IsTextEditable;
                }
                set
                {
                    this.IsTextEditable = value;
                }
            }

            #endregion

        #endregion


        #region 公開フィールド
        /// <summary>
        /// Receives the bound source's value through a second binding made from the EditValue
        /// binding, so a commit can compare the editor value with what the source holds.
        /// </summary>
        public static readonly DependencyProperty SourceValueProperty = DependencyProperty.Register("SourceValue", typeof(object), typeof(CustomComboBox), new PropertyMetadata(null));

        /// <summary>
        /// Updating fires just before the source is written and Updated just after; neither fires
        /// when a commit is skipped.
        /// </summary>
        public event EventHandler Updating;
        public event EventHandler Updated;
        #endregion


        #region 公開メソッド

        /// <summary>
        /// ソースの値を更新する
        /// </summary>
        /// <param name="IsShownValidationError">独自に検証エラーメッセージを表示する</param>
        /// <param name="IsRestoreOnValidationError">検証エラー時にターゲットの値を復帰させる</param>
        virtual public void UpdateSource( bool IsShownValidationError = false, bool IsRestoreOnValidationError = false)
        {
            BindingExpression oTargetValueBinding = GetTargetValueBinding();
            // Without an EditValue binding there is nothing to commit.
            if (oTargetValueBinding == null) { return; }

            BindingExpression oSourceValueBinding = GetSourceValueBinding(oTargetValueBinding);
            if (oSourceValueBinding == null) { return; }

            // Reading the source first keeps SourceValue current for the CanUpdate check below.
            oSourceValueBinding.UpdateTarget();

            // While a validation error stands, the source is left untouched; the flags only decide
            // whether to warn and whether to redisplay the source value.
            if (HasValidationError)
            {
                // 検証エラー時はメッセージを表示する
                if (IsShownValidationError == true)
                {
                    ShowMessageBox();
                }

                // 検証エラー時はターゲットの値を復帰させる
                if (IsRestoreOnValidationError == true)
                {
                    UpdateTarget(oTargetValueBinding);
                }

                return;
            }

            // ソースの値を更新
            if (!ExplicitBindingUpdate.CanUpdate(EditValue, SourceValue)) { return; }
            NotifyUpdating();
            oTargetValueBinding.UpdateSource();
            NotifyUpdated();
        }

        /// <summary>
        /// Discards the editor value: reloads SourceValue, then pulls EditValue back from the
        /// source and redraws the text.
        /// </summary>
        virtual public void UpdateTarget()
        {
            BindingExpression oTargetValueBinding = GetTargetValueBinding();
            if (oTargetValueBinding == null) { return; }
            BindingExpression oSourceValueBinding = GetSourceValueBinding(oTargetValueBinding);
            if (oSourceValueBinding == null) { return; }

            // ソースの値を更新
            oSourceValueBinding.UpdateTarget();

            // ターゲットの値を更新
            UpdateTarget(oTargetValueBinding);
        }

        /// <summary>
        /// Called before the first commit, this stops GetSourceValueBinding from building a binding
        /// out of the EditValue binding; called later, it swaps the binding used by the commits
        /// that follow.
        /// </summary>
        public void SetSorceValueBinding( Binding oNewBinding )
        {
            this.m_SourceValueBinding = oNewBinding;
            this.SetBinding( SourceValueProperty, m_SourceValueBinding );
        }


        #endregion


        #region 公開プロパティ

        public object SourceValue
        {
            get
            {
                return this.GetValue(SourceValueProperty);
            }
            protected set
            {
                this.SetValue(SourceValueProperty, value);
            }
        }
        
        // 入力値検証無視設定
        public bool IgnoreIMEValidate
        {
            get
            {
                return this.m_bIgnoreIMEValidateInput;
            }
            set
            {
                // Setting the current value again returns early, so the handlers are never added
                // twice.
                if (this.m_bIgnoreIMEValidateInput == value)
                {
                    return;
                }

                // When true, the composition start, update and input events drive IMEFlag, which
                // switches off ValidateOnTextInput while a composition is in progress.
                if (value == true)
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

                this.m_bIgnoreIMEValidateInput = value;
            }
        }


        #endregion


        #region 非公開フィールド

        /// <summary>
        /// Shared with subclasses; null until the first commit or a SetSorceValueBinding call.
        /// </summary>
        protected Binding m_SourceValueBinding;

        private bool m_bIMEFlag = false;
        private bool m_bIgnoreIMEValidateInput = false;  // 入力値検証無視フラグ

        private bool m_bIsLoaded = false; // ロード済みフラグ
        /// <summary>
        /// Set by a spin and cleared by the next EditValueChanged that commits.
        /// </summary>
        private bool m_bIsSpined = false; // Spin済みフラグ
        private bool m_bAutoMinWidth = true;

        #endregion


        #region 非公開プロパティ

        /// <summary>
        /// True turns ValidateOnTextInput off and false turns it back on; assigning the value it
        /// already has changes nothing.
        /// </summary>
        private bool IMEFlag
        {
            get
            {
                return this.m_bIMEFlag;
            }
            set
            {
                if (this.m_bIMEFlag == value)
                {
                    return;
                }

                if (value == true)
                {
                    this.ValidateOnTextInput = false;
                }
                else
                {
                    this.ValidateOnTextInput = true;
                }
                this.m_bIMEFlag = value;
            }
        }


        #endregion


        #region 非公開メソッド

        /// <summary>
        /// Returns true with the error content's text while the control has a validation error;
        /// otherwise returns false with an empty string.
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
        /// Returns whether a warning was shown, which happens only when a validation error exists.
        /// </summary>
        public bool ShowMessageBox()
        {
            string sError;

            if (GetError(out sError))
            {
                // エラーメッセージ表示
                MessageBoxBase.ShowWarnningLevelMessage(sError);

                // フォーカスセット
                if (InvalidValueBehavior != InvalidValueBehavior.WaitForValidValue)
                {
                    Focus();
                }

                return true;
            }

            return false;
        }

        private BindingExpression GetTargetValueBinding()
        {
            return GetBindingExpression(BaseEdit.EditValueProperty);
        }

        /// <summary>
        /// Builds the source binding lazily and binds it to SourceValue only once; later calls
        /// reuse it and just return its expression.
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


        protected void NotifyUpdating()
        {
            if (Updating != null)
            {
                Updating(this, new EventArgs());
            }
        }

        protected void NotifyUpdated()
        {
            if (Updated != null)
            {
                Updated(this, new EventArgs());
            }
        }

        private void UpdateTarget(BindingExpression TargetValueBinding)
        {
            // 編集値の更新
            TargetValueBinding.UpdateTarget();

            // Pushes Text into the inner TextBox or TextBlock so the display matches the value
            // just reloaded.
            if (this.EditCore is TextBox)
            {
                ((TextBox)this.EditCore).Text = this.Text;
            }
            else if (this.EditCore is TextBlock)
            {
                ((TextBlock)this.EditCore).Text = this.Text;
            }
        }


        #endregion


        #region override関連

        protected override EditStrategyBase CreateEditStrategy()
        {
            // The strategy reports false from RestoreDisplayText while a validation error is
            // present, instead of running the default restore.
            return new CustomComboBoxEditStrategy(this);
        }

        // テンプレートの読み込み後に呼ばれる
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Loaded is subscribed each time a template is applied; m_bIsLoaded makes the width
            // pass run only once.
            Loaded += Base_Loaded;
        }

        #endregion


        #region イベント処理　override関連除く


        #region バージョンアップ時なし

        // フォーカス喪失時の処理
        private void CustomComboBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // LostFocus bubbles up from inner elements, so the commit waits until keyboard focus
            // has left the whole control.
            if (IsKeyboardFocusWithin == false)
            {
                DoValidate();
                UpdateSource(false, false);
            }
        }
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Enter or Tab closes an open popup before the base class handles the key.
            if (e.Key == Key.Return || e.Key == Key.Tab)
            {
                if (IsPopupOpen == true)
                {
                    this.ClosePopup();
                }
            }

            base.OnPreviewKeyDown(e);
        }


        // キーを押した時の処理
        private void CustomComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits; the warning and the restore of the source value happen only under
            // WaitForValidValue.
            if (e.Key == Key.Return)
            {
                DoValidate();
                UpdateSource(InvalidValueBehavior == InvalidValueBehavior.WaitForValidValue, //有効な値を待つ設定時のみエラー表示
                    InvalidValueBehavior == InvalidValueBehavior.WaitForValidValue); //有効な値を待つ設定時のみコントロールの値を書き換える
            }
        }

        // スピン時の処理
        private void CustomComboBox_Spin(object sender, SpinEventArgs e)
        {
            m_bIsSpined = true;
        }

        // 値変更時の処理
        private void CustomComboBox_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // Only a change that follows a spin and lands on an item commits here; other changes
            // wait for focus loss, Enter or the popup closing. If the spin leaves no item
            // selected, the flag stays set for the next change.
            if ((SelectedIndex >= 0) && (m_bIsSpined == true))
            {
                m_bIsSpined = false;

                DoValidate();
                UpdateSource(false, false);
            }
        }

        // ポップアップ閉じた時の処理
        private void CustomComboBox_PopupClosed(object sender, ClosePopupEventArgs e)
        {
            // A normal close commits the choice; other close modes leave the source unchanged.
            if (e.CloseMode == PopupCloseMode.Normal)
            {
                DoValidate();
                UpdateSource(false, false);
            }
        }

        private void Base_Loaded(object sender, RoutedEventArgs e)
        {
            // Later Loaded events, including the extra subscriptions added by OnApplyTemplate,
            // return here.
            if ( m_bIsLoaded == true ) { return; }

            if(m_bAutoMinWidth == true)
            {
                double fMax = 0;
                ComboBoxEditItem oComboBoxEditItem;
                // Each entry of Items must be a ComboBoxEditItem, or the loop's cast throws; each
                // entry's content is copied into a fresh item and measured without limits.
                foreach(ComboBoxEditItem oEach in this.Items)
                {
                    oComboBoxEditItem = new ComboBoxEditItem();
                    oComboBoxEditItem.Content = oEach.Content;
                    oComboBoxEditItem.Measure( new Size( double.PositiveInfinity, double.PositiveInfinity ) );
                    if ( oComboBoxEditItem.DesiredSize.Width > fMax ) { fMax = oComboBoxEditItem.DesiredSize.Width; }
                }
                // Example: widest content 80 and MinWidth 50 give MinWidth 100; a larger existing
                // MinWidth is kept.
                this.MinWidth = Math.Max( this.MinWidth, fMax + 20 );

                if ( this.Items.Count > 0 )
                {
                    fMax = 0;
                    foreach ( ComboBoxEditItem oEach in this.Items )
                    {
                        oComboBoxEditItem = new ComboBoxEditItem();
                        oComboBoxEditItem.Content = oEach.Content;
                        oComboBoxEditItem.Measure( new Size( double.PositiveInfinity, double.PositiveInfinity ) );
                        if ( oComboBoxEditItem.DesiredSize.Width > fMax ) { fMax = oComboBoxEditItem.DesiredSize.Width; }
                    }
                    this.MinWidth = Math.Max( this.MinWidth, fMax + 20 );
                }
                else if ( this.ItemsSource is List<ComboBoxEditItem>)
                {
                    // This pass runs only when Items is empty and ItemsSource is a
                    // List<ComboBoxEditItem>.
                    fMax = 0;
                    foreach ( ComboBoxEditItem oEach in this.ItemsSource as IEnumerable )
                    {
                        oComboBoxEditItem = new ComboBoxEditItem();
                        oComboBoxEditItem.Content = oEach.Content;
                        oComboBoxEditItem.Measure( new Size( double.PositiveInfinity, double.PositiveInfinity ) );
                        if ( oComboBoxEditItem.DesiredSize.Width > fMax ) { fMax = oComboBoxEditItem.DesiredSize.Width; }
                    }
                    this.MinWidth = Math.Max( this.MinWidth, fMax + 20 );
                }
            }

            m_bIsLoaded = true;
        }

        #endregion


        #region  入力値検証無視に関係する処理

            private void OnPreviewTextInput(object sender, TextCompositionEventArgs e)
            {
                // The composition has produced its text, so validation on input resumes.
                this.IMEFlag = false;
            }

            private void OnPreviewTextInputStart(object sender, TextCompositionEventArgs e)
            {
                // A composition has started, so input validation pauses until it ends.
                this.IMEFlag = true;
            }

            private void OnPreviewTextInputUpdate(object sender, TextCompositionEventArgs e)
            {
                // An empty composition string also resumes validation.
                if (e.TextComposition.CompositionText.Length == 0)
                {
                    this.IMEFlag = false;
                }
            }

        #endregion


        #endregion
    }
}
