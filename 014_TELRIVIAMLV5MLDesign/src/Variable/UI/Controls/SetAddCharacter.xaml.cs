/*
 * Code-behind for a popup that edits an AddCharacterSettings data context with a check box and a
 * text editor named txtAddChar. It keeps two outputs in step: PopupContentError holds the editor's
 * current error text, and CanOkButton is false while an error exists. The editor's
 * HasValidationError is bound in the constructor, and changes to it, load, data-context changes
 * and source updates all go through SetPopupError, which asks GetError. The text is checked only
 * while MyData.IsEnabled is true, and the check-box handler re-runs that check.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Data;

using DevExpress.Xpf.Editors;
using DevExpress.XtraEditors.DXErrorProvider;

using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.Controls
{
    public partial class SetAddCharacter : LingualUserControl, IPopupContent
    {
        /// <summary>
        /// Resource key for the localised item name passed into the validation message.
        /// </summary>
        private static class Const
        {
            public struct ResourceKeys
            {
                public struct ItemName
                {
                    public const string AddChar = "ItemName.AddChar";
                }
            }
        }

        #region DependencyProperty

        /// <summary>
        /// 付加文字位置アイテム
        /// </summary>
        public static readonly DependencyProperty AddCharPositionItemsProperty =
            DependencyProperty.Register("AddCharPositionItems", typeof(List<ComboBoxEditItem>), typeof(SetAddCharacter), new PropertyMetadata(null));

        /// <summary>
        /// ValidationError状態変更通知
        /// </summary>
        public static readonly DependencyProperty NotifyHasValidationErrorProperty =
            DependencyProperty.Register("NotifyHasValidationError", typeof(bool), typeof(SetAddCharacter), new FrameworkPropertyMetadata(false, NotifyHasValidationError_Changed));

        /// <summary>
        /// ポップアップ時のエラー内容
        /// </summary>
        public static readonly DependencyProperty PopupContentErrorProperty =
            DependencyProperty.Register("PopupContentError", typeof(string), typeof(SetAddCharacter), new PropertyMetadata(string.Empty));

        /// <summary>
        /// OKボタン可能かどうか？
        /// </summary>
        public static readonly DependencyProperty CanOkButtonProperty =
            DependencyProperty.Register("CanOkButton", typeof(bool), typeof(SetAddCharacter), new PropertyMetadata(false));

        #endregion

        #region Properties

        /// <summary>
        /// 付加文字位置アイテム
        /// </summary>
        public List<ComboBoxEditItem> AddCharPositionItems
        {
            get { return (List<ComboBoxEditItem>)GetValue(AddCharPositionItemsProperty); }
            // The setter is private, so only this control fills the list, which happens in the
            // load handler.
            private set { SetValue(AddCharPositionItemsProperty, value); }
        }

        /// <summary>
        /// ValidationError状態変更通知
        /// </summary>
        public bool NotifyHasValidationError
        {
            get { return (bool)GetValue(NotifyHasValidationErrorProperty); }
            set { SetValue(NotifyHasValidationErrorProperty, value); }
        }

        /// <summary>
        /// ポップアップ時のエラー内容
        /// </summary>
        public string PopupContentError
        {
            get { return (string)GetValue(PopupContentErrorProperty); }
            set { SetValue(PopupContentErrorProperty, value); }
        }

        /// <summary>
        /// OKボタン可能かどうか？
        /// </summary>
        public bool CanOkButton
        {
            get { return (bool)GetValue(CanOkButtonProperty); }
            set { SetValue(CanOkButtonProperty, value); }
        }

        private AddCharacterSettings MyData
        {
            // Null whenever DataContext is not an AddCharacterSettings. The load and data-context
            // handlers return early in that case.
            get { return this.DataContext as AddCharacterSettings; }
        }
        #endregion

        #region Constructor

        public SetAddCharacter()
        {
            InitializeComponent();

            // ValidationError状態変更通知を初期化
            Binding binding = new Binding("HasValidationError");
            // The source is found by element name inside this control. That is why the binding is
            // set after InitializeComponent has created txtAddChar. It is OneWay because the
            // editor owns the value, and each change runs NotifyHasValidationError_Changed.
            binding.ElementName = "txtAddChar";
            binding.Mode = BindingMode.OneWay;
            this.SetBinding(SetAddCharacter.NotifyHasValidationErrorProperty, binding);
        }

        #endregion

        #region Methods

        /// <summary>
        /// ValidationError状態変更通知が変更された時に呼び出される
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void NotifyHasValidationError_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // The property-changed callback is static, so the control whose property changed
            // arrives as sender.
            SetAddCharacter layout = sender as SetAddCharacter;
            if (layout != null)
            {
                layout.SetPopupError();
            }
        }

        /// <summary>
        /// エラー内容を返します
        /// </summary>
        /// <param name="sError"></param>
        /// <returns></returns>
        private bool GetError(out string sError)
        {
            sError = string.Empty;

            // When the text editor reports an error, its message comes back through sError and OK
            // is disabled. Otherwise OK is enabled and false is returned with an empty message.
            if (this.txtAddChar.GetError(out sError))
            {
                this.CanOkButton = false;
                return true;
            }

            //  OKボタンを許可する
            this.CanOkButton = true;
            return false;
        }

        /// <summary>
        /// ポップアップ時のエラー内容を設定します
        /// </summary>
        public void SetPopupError()
        {
            string strError;
            // For example, with an error present, PopupContentError takes the editor's message.
            // Once the error clears, it is reset to an empty string.
            if (GetError(out strError))
            {
                PopupContentError = strError;
                return;
            }

            PopupContentError = string.Empty;
        }
        #endregion

        #region Events
        /// <summary>
        /// 画面がロードされた時に呼び出される
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControlLoaded(object sender, RoutedEventArgs e)
        {
            // Exceptions are passed to HandleException so they do not escape the Loaded event.
            try
            {
                // DataConetxtが無ければ何もしない
                if (this.MyData == null)
                {
                    return;
                }

                //////////////////////////////////////////////////////////////
                // UIが開いた時にフォーカスを移動する対象を取得し移動する
                //////////////////////////////////////////////////////////////
                LibUI.SetFocusByHwnSource(this);
                // The focus call is queued on the dispatcher at Normal priority, so it runs after
                // the current Loaded handling instead of inside it.
                Application.Current.Dispatcher.BeginInvoke(
                    DispatcherPriority.Normal,
                    new Action(
                        delegate
                        {
                            this.chkAddChar.Focus();
                        }
                    )
                );

                //  付加文字位置アイテム設定
                this.AddCharPositionItems = DisplayStringAttributeVariable.CreateComboBoxEditItemsForEnum(typeof(EnumAddCharPosition));

                //  ポップアップ時のエラーを通知する
                this.SetPopupError();
            }
            catch (Exception ex)
            {
                // The position items and the initial error state are set after the focus request.
                // If anything above throws, they are skipped.
                base.HandleException(ex);
            }

        }

        /// <summary>
        /// DataContextが変わった時に呼ばれる
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControlDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Re-evaluates the error state for the new settings object. It does nothing when the
            // new DataContext is not an AddCharacterSettings.
            try
            {
                // DataConetxtが無ければ何もしない
                if (this.MyData == null)
                {
                    return;
                }

                //  ポップアップ時のエラーを通知する
                this.SetPopupError();
            }
            catch (Exception ex)
            {
                base.HandleException(ex);
            }

        }

        /// <summary>
        /// CheckedおよびUncheckedイベントが発生した時に呼び出される
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkAddChar_Checked(object sender, RoutedEventArgs e)
        {
            // The validation rule depends on MyData.IsEnabled, so it is re-run here to bring the
            // editor's error state up to date.
            this.txtAddChar.DoValidate();
        }

        /// <summary>
        /// 検証を行う時に呼び出される
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtAddChar_Validate(object sender, ValidationEventArgs e)
        {
            // Before the control has loaded, nothing is checked and e.IsValid is left as it was.
            if (this.IsLoaded)
            {
                try
                {
                    string strValidError;
                    EnumValidateResult valResult;

                    // When the settings are disabled, any value passes, including an empty one.
                    if (this.MyData.IsEnabled)
                    {
                        // LibUI.ValidateString builds the error text itself, using the localised
                        // item name looked up through the resource key.
                        valResult = LibUI.ValidateString(e.Value, true, 1, 2, EnumValidateType.None, base.GetString(Const.ResourceKeys.ItemName.AddChar), out strValidError);
                        if (valResult != EnumValidateResult.OK)
                        {
                            e.IsValid = false;
                            // The failure is reported as a warning-type error, and OK only gets
                            // its value through the editor's error state.
                            e.SetError(strValidError, ErrorType.Warning);
                            return;
                        }
                    }

                    e.IsValid = true;
                }
                catch (Exception ex)
                {
                    base.HandleException(ex);

                    // An exception during the check also marks the value invalid, using the
                    // exception message as the error text.
                    e.IsValid = false;
                    e.SetError(ex.Message, ErrorType.Warning);
                }
            }
        }

        /// <summary>
        /// ポップアップ時のエラーを発生させる
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MyData_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Refreshes the popup error after a binding has written a value back to the settings.
            this.SetPopupError();
        }
        #endregion
    }
}
