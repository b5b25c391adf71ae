/*
 * Edits a SpecialCheckSettings taken from DataContext, with the parameter text entered in
 * txtParameter. The text box's Validate event runs LibUI.ValidateString and attaches a warning
 * when the check fails, and ShowMessageBox lets outside code ask the text box to report its error
 * and take focus.
 */
using System.Windows;
using DevExpress.Xpf.Editors;
using DevExpress.XtraEditors.DXErrorProvider;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.InputCheckPanels
{
    /// <summary>
    /// 特殊文字項目 チェック設定コントロールです。
    /// </summary>
    public partial class SetSpecial : LingualUserControl
    {
        #region 定数

        /// <summary>
        /// リソースキー
        /// </summary>
        private struct ResourceKeys
        {
            /// <summary>
            /// 項目名
            /// </summary>
            public struct ItemName
            {
                /// <summary>
                /// 「個別設定項目」
                /// </summary>
                public const string Parameter = "ItemName.Parameter";
            }
        }

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetSpecial()
        {
            InitializeComponent();
        }

        #region private変数

        /// <summary>
        /// Null whenever DataContext is not a SpecialCheckSettings; the load and DataContext
        /// handlers only check this.
        /// </summary>
        private SpecialCheckSettings MyData => DataContext as SpecialCheckSettings;

        #endregion

        #region public関数

        /// <summary>
        /// メッセージボックスを表示します。
        /// </summary>
        /// <returns></returns>
        public bool ShowMessageBox()
        {
            // True from the text box moves focus to it and is passed on, so the caller learns that
            // a warning was shown.
            if ( this.txtParameter.ShowMessageBox() == true )
            {
                this.txtParameter.Focus();
                return true;
            }

            return false;
        }

        #endregion

        /// <summary>
        /// ロード時イベントハンドラです。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControlLoaded( object sender , RoutedEventArgs e )
        {
            if ( MyData == null )
            {
                return;
            }
        }

        /// <summary>
        /// DataContext変更時イベントハンドラです。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControlDataContextChanged( object sender , DependencyPropertyChangedEventArgs e )
        {
            if ( MyData == null )
            {
                return;
            }
        }

        /// <summary>
        /// 個別設定項目のバリデート時イベントハンドラです。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtParameterValidate( object sender , ValidationEventArgs e )
        {
            // 値チェック

            if ( LibUI.ValidateString(
                e.Value ,
                allowEmpty: false ,
                minLength: 1 , maxLength: int.MaxValue ,
                valid_type: EnumValidateType.None ,
                sparam: this.GetString( ResourceKeys.ItemName.Parameter ) ,
                out string message ) == EnumValidateResult.OK )
            {
                // Accepted only on OK: the text must be non-empty with at least one character,
                // int.MaxValue leaves the length practically unbounded, and EnumValidateType.None
                // is passed as the type rule, while the localized item name goes into the message.
                e.IsValid = true;
            }
            else
            {
                // Any other result marks the input invalid and attaches the returned message at
                // warning level.
                e.IsValid = false;
                e.SetError( message , ErrorType.Warning );
            }
        }
    }
}
