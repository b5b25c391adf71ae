/*
 * A WPF popup control that edits a RemoveCharacterSettings data context through a checkbox
 * (chkRemoveChar) and a text box (txtRemoveChar). It reports whether the text box holds a
 * validation error, exposing the message as PopupContentError and OK-button availability as
 * CanOkButton. The constructor binds NotifyHasValidationError to the text box's
 * HasValidationError, so each change in the text box's error state runs the property callback and
 * then SetPopupError. SetPopupError calls GetError, which sets CanOkButton before the message is
 * stored. The Loaded, DataContextChanged and SourceUpdated handlers also call SetPopupError, and
 * the text box's Validate handler decides what counts as an error.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;
using DevExpress.Xpf.Editors;
using DevExpress.XtraEditors.DXErrorProvider;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.Controls
    {
    /// <summary>
    /// SetRemoveCharacter.xaml の相互作用ロジック
    /// </summary>
    public partial class SetRemoveCharacter : LingualUserControl, IPopupContent
        {
        /// <summary>
        /// Resource keys for localized strings; RemoveChar is the item name passed to the string
        /// validator, so it can label the field in the validator's message.
        /// </summary>
        private class Const
            {
            public struct ResourceKeys
                {
                public struct ItemName
                    {
                    public const string RemoveChar = "ItemName.RemoveChar"; // 削除文字列
                    }
                }
            }

        #region プロパティ(依存性プロパティ)
        /// <summary>
        /// 依存性プロパティの定義
        /// </summary>
        public static readonly DependencyProperty IsJoinProperty = DependencyProperty.Register(
            "IsJoin",
            typeof(bool),
            typeof(SetRemoveCharacter),
            new PropertyMetadata(false)
        );

        /// <summary>
        /// Only the constructor's binding is meant to feed this value. Its changed callback is what
        /// turns a change in the text box's error state into a refreshed PopupContentError and
        /// CanOkButton.
        /// </summary>
        public static readonly DependencyProperty NotifyHasValidationErrorProperty = DependencyProperty.Register(
            "NotifyHasValidationError",
            typeof(bool),
            typeof(SetRemoveCharacter),
            new FrameworkPropertyMetadata(
                false,
                new PropertyChangedCallback(NotifyHasValidationError_Changed)
            )
        );
        /// <summary>
        /// プロパティポップアップのメッセージ
        /// </summary>
        public static readonly DependencyProperty PopupContentErrorProperty = DependencyProperty.Register(
            "PopupContentError", typeof(string), typeof(SetRemoveCharacter), new PropertyMetadata(string.Empty)
        );

        /// <summary>
        /// OKボタンが使用できるか否か
        /// </summary>
        public static readonly DependencyProperty CanOkButtonProperty = DependencyProperty.Register(
            "CanOkButton", typeof(bool), typeof(SetRemoveCharacter), new PropertyMetadata(false)
        );
        #endregion

        #region プロパティ

        /// <summary>
        /// 切り出し文字列を連結するかどうか
        /// </summary>
        public bool IsJoin
            {
            // The getter is private, so outside code can only set IsJoin. Within this control it
            // is read only on load, to pick the checkbox caption.
            private get
                {
                return (bool)GetValue( IsJoinProperty );
                }
            set
                {
                SetValue( IsJoinProperty, value );
                }
            }

        /// <summary>
        /// エラーを通知するフラグ
        /// </summary>
        public bool NotifyHasValidationError
            {
            get
                {
                return (bool)GetValue( NotifyHasValidationErrorProperty );
                }
            set
                {
                SetValue( NotifyHasValidationErrorProperty, value );
                }
            }

        /// <summary>
        /// プロパティポップアップのエラーメッセージ
        /// </summary>
        public string PopupContentError
            {
            get
                {
                return (string)GetValue( PopupContentErrorProperty );
                }
            set
                {
                SetValue( PopupContentErrorProperty, value );
                }
            }

        /// <summary>
        /// OKボタンの使用可不
        /// </summary>
        public bool CanOkButton
            {
            get
                {
                return (bool)GetValue( CanOkButtonProperty );
                }
            set
                {
                SetValue( CanOkButtonProperty, value );
                }
            }

        /// <summary>
        /// The DataContext is cast with "as", so this is null when no context is set or the context
        /// is another type; the Loaded and DataContextChanged handlers stop early in that case.
        /// </summary>
        private RemoveCharacterSettings MyData
            {
            get
                {
                return this.DataContext as RemoveCharacterSettings;
                }
            }
        #endregion

        #region コンストラクタ

        public SetRemoveCharacter()
            {
            InitializeComponent();

            // OneWay because the control only observes the text box's error flag and never writes
            // it back. Without this binding, the error callback would never fire when the text
            // box's validity changes.
            Binding binding = new Binding("HasValidationError");
            binding.ElementName = "txtRemoveChar";
            binding.Mode = BindingMode.OneWay;
            base.SetBinding(NotifyHasValidationErrorProperty, binding);
            }

        #endregion

        #region プロパティ値変更時のコール先

        /// <summary>
        /// エラーテキストの変更コール先
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void NotifyHasValidationError_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
            {
            // The callback is static, so the owning instance comes from sender. A sender of any
            // other type does nothing.
            SetRemoveCharacter set = sender as SetRemoveCharacter;
            if (set != null)
                {
                set.SetPopupError();
                }
            }

        #endregion

        #region コントロールの有効性チェック

        /// <summary>
        /// Returns true when txtRemoveChar reports an error, with the message in sError. As a side
        /// effect it sets CanOkButton to the opposite of the result, so the OK button is enabled
        /// exactly when no error is found.
        /// </summary>
        private bool GetError(out string sError)
            {
            // 初期化
            sError = string.Empty;

            if (txtRemoveChar.GetError(out sError))
                {
                CanOkButton = false;
                return true;
                }

            CanOkButton = true;
            return false;
            }

        /// <summary>
        /// Keeps PopupContentError in step with GetError: it holds the error text when there is an
        /// error and is set to string.Empty otherwise. Any path that changes validity should end
        /// here.
        /// </summary>
        public void SetPopupError()
            {
            string strError = null;
            if (GetError(out strError))
                {
                this.PopupContentError = strError;
                }
            else
                {
                this.PopupContentError = string.Empty;
                }
            }
        #endregion

        #region ハンドルイベント

        /// <summary>
        /// ロードイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControlLoaded( object sender, RoutedEventArgs e )
            {
            try
                {
                // With no RemoveCharacterSettings as context, the control skips focusing, the
                // caption choice and the initial error check.
                if (MyData == null)
                    {
                    return;
                    }

                // 指定したビジュアルオブジェクトからディスプレイリソースハンドル情報を取得してフォーカスをセットする
                LibUI.SetFocusByHwnSource( this );

                // あとから実行 
                Application.Current.Dispatcher.BeginInvoke( DispatcherPriority.Normal, new Action( () =>
                {
                    this.chkRemoveChar.Focus();
                } ) );

                // 切り出し文字列を連結するか
                if (this.IsJoin == false)
                    {
                    // 削除(小分類ボタンの表示)
                    this.chkRemoveChar.Content = base.GetString( "chkRemoveChar.Content" );
                    }
                else
                    {
                    //削除し、テキストに置換え(先頭の連結時末尾の連結時)
                    this.chkRemoveChar.Content = base.GetString( "chkRemoveChar.ContentJoin" );
                    }

                // Sets the first error state and the OK-button state for the data already loaded.
                // Until this runs, CanOkButton keeps its default of false.
                SetPopupError();
                }
            catch (Exception ex)
                {
                // Exceptions are routed to HandleException with false rather than being rethrown
                // out of the event handler.
                this.HandleException( ex, false );
                }
            }

        /// <summary>
        /// DataContext変更イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControlDataContextChanged( object sender, DependencyPropertyChangedEventArgs e )
            {
            try
                {
                if (MyData == null)
                    {
                    return;
                    }

                // A new data context can make a new value valid or invalid, so the popup error and
                // OK state are recomputed.
                SetPopupError();
                }
            catch (Exception ex)
                {
                this.HandleException( ex, false );
                }
            }

        /// <summary>
        /// 削除文字のチェックボックス押下イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkRemoveChar_Checked( object sender, RoutedEventArgs e )
            {
            // The validation rule reads MyData.IsEnabled, so running validation again here
            // refreshes the text box's error state after the checkbox changes.
            txtRemoveChar.DoValidate();
            }

        /// <summary>
        /// 削除文字入力テキストボックスのValidateイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtRemoveChar_Validate( object sender, ValidationEventArgs e )
            {
            // Validation events raised before the control has loaded are ignored, and e is left as
            // the editor set it.
            if (this.IsLoaded == true)
                {
                try
                    {
                    string sMessage;
                    // When MyData.IsEnabled is false, the string check is skipped and any value is
                    // accepted as valid.
                    if (this.MyData.IsEnabled == true)
                        {
                        // A result other than OK marks the value invalid with the validator's
                        // message as a Warning. That error then flows through HasValidationError
                        // to the popup message and disables OK.
                        if (LibUI.ValidateString( e.Value, true, 1, 2, EnumValidateType.None, base.GetString( Const.ResourceKeys.ItemName.RemoveChar ), out sMessage ) != EnumValidateResult.OK)
                            {
                            e.IsValid = false;
                            e.SetError( sMessage, ErrorType.Warning );
                            return;
                            }
                        }

                    e.IsValid = true;
                    }
                catch (Exception ex)
                    {
                    // An exception during validation also counts as invalid, with its message
                    // shown as a warning, so the OK button is disabled rather than left in its old
                    // state.
                    this.HandleException( ex, false );
                    e.IsValid = false;
                    e.SetError( ex.Message, ErrorType.Warning );
                    }
                }
            }

        /// <summary>
        /// ソースが塗り替えられたときのイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MyData_SourceUpdated( object sender, DataTransferEventArgs e )
            {
            // エラー情報更新
            SetPopupError();
            }
        #endregion
        }
    }
