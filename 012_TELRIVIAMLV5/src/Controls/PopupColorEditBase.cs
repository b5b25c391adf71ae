using DevExpress.Xpf.Editors;
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace TELRIVIA.MLV5.Controls
{
    /// <summary>
    /// カラー選択エディット
    ///   色を選んでポップアップを閉じた時、Enterキー、フォーカスが外れた時に
    ///   EditValueのバインディングを明示的にソースへ反映する。
    /// </summary>
    public class PopupColorEditBase : PopupColorEdit, IExplicitBindingUpdate<object>, IValidationMessage
    {
        /// <summary>バインドオブジェクト</summary>
        public static readonly DependencyProperty SourceValueProperty = DependencyProperty.Register("SourceValue", typeof(object), typeof(PopupColorEditBase), new PropertyMetadata(null));

        /// <summary>カスタム入力EditStrategyを有効にするか</summary>
        public static readonly DependencyProperty IsEnabledCustomEditStrategyProperty = DependencyProperty.Register("IsEnabledCustomEditStrategy", typeof(bool), typeof(PopupColorEditBase), new PropertyMetadata(true));

        /// <summary>明示的バインディング更新</summary>
        private readonly ExplicitBindingUpdater m_oBindingUpdater;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PopupColorEditBase()
        {
            // The updater exists before the handlers below can call UpdateSource.
            m_oBindingUpdater = new ExplicitBindingUpdater(this, SourceValueProperty);
            this.PopupClosed += this.PopupColorEditBase_PopupClosed;
            this.KeyDown += this.PopupColorEditBase_KeyDown;
            this.LostFocus += this.PopupColorEditBase_LostFocus;
        }

        /// <summary>バインドオブジェクト</summary>
        public object SourceValue
        {
            get { return GetValue(SourceValueProperty); }
            // The setter is private, so SourceValue is set only through the binding from
            // SetSorceValueBinding or the updater.
            private set { SetValue(SourceValueProperty, value); }
        }

        /// <summary>カスタム入力EditStrategyを有効にするか</summary>
        public bool IsEnabledCustomEditStrategy
        {
            get { return (bool)GetValue(IsEnabledCustomEditStrategyProperty); }
            set { SetValue(IsEnabledCustomEditStrategyProperty, value); }
        }

        /// <summary>データバインド値の更新前</summary>
        public event EventHandler Updating;

        /// <summary>データバインド値の更新後</summary>
        public event EventHandler Updated;

        /// <summary>
        /// ソースへ自分の値を更新させる
        /// </summary>
        public void UpdateSource(bool IsShownValidationError = false, bool IsRestoreOnValidationError = false)
        {
            // The editor passes itself as the validation message, so ShowMessageBox shows its own
            // error.
            m_oBindingUpdater.UpdateSource(this, IsShownValidationError, IsRestoreOnValidationError, this.Updating, this.Updated);
        }

        /// <summary>
        /// 自分をソースの値に更新する
        /// </summary>
        public void UpdateTarget()
        {
            m_oBindingUpdater.UpdateTarget();
        }

        /// <summary>
        /// バインドオブジェクトを変更する
        /// </summary>
        public void SetSorceValueBinding(Binding oNewBinding)
        {
            m_oBindingUpdater.SetSourceValueBinding(oNewBinding);
        }

        /// <summary>
        /// エラーを取得する
        /// </summary>
        public bool GetError(out string sError)
        {
            sError = string.Empty;
            if (this.HasValidationError)
            {
                sError = this.ValidationError.ErrorContent.ToString();
                return true;
            }
            return false;
        }

        /// <summary>
        /// エラーがある場合にエラーを表示する
        /// </summary>
        public bool ShowMessageBox()
        {
            string sError;
            if (GetError(out sError))
            {
                MessageBoxBase.ShowWarnningLevelMessage(sError);
                // The focus goes back to the editor so the value can be corrected.
                this.Focus();
                return true;
            }
            return false;
        }

        /// <summary>
        /// EditStrategyを生成する
        /// </summary>
        protected override EditStrategyBase CreateEditStrategy()
        {
            // When false, DevExpress's own strategy is used.
            if (!this.IsEnabledCustomEditStrategy)
            {
                return base.CreateEditStrategy();
            }
            return new CustomPopupColorEditStrategy(this);
        }

        private void PopupColorEditBase_PopupClosed(object sender, ClosePopupEventArgs e)
        {
            // A colour chosen in the popup is committed when it closes normally.
            if (e.CloseMode == PopupCloseMode.Normal)
            {
                // DoValidate runs before the update so that HasValidationError matches the chosen
                // colour.
                this.DoValidate();
                // On an error, the message is shown and the edit is restored.
                this.UpdateSource(true, true);
            }
        }

        private void PopupColorEditBase_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter while the popup is open is left to the popup. Closing it commits through
            // PopupClosed.
            if (e.Key == Key.Return && !this.IsPopupOpen)
            {
                this.DoValidate();
                this.UpdateSource(true, true);
            }
        }

        private void PopupColorEditBase_LostFocus(object sender, RoutedEventArgs e)
        {
            // Focus that moves inside the editor or into its popup is not leaving it, so nothing
            // is committed.
            if (this.IsKeyboardFocusWithin || this.IsPopupOpen)
            {
                return;
            }
            this.DoValidate();
            // With the defaults, an error here shows no message and keeps the invalid value; the
            // source is not written.
            this.UpdateSource();
        }
    }
}
