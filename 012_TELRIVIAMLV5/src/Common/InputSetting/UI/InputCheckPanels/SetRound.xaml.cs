/*
 * Edits a PriceRoundCheckSettings taken from DataContext, with the rounding length entered in the
 * spnLength editor. The editor's Validate event checks the value through LibUI.ValidateNumber and
 * attaches a warning when it fails, and ShowMessageBox lets outside code ask the editor to report
 * its error and take focus.
 */
using System.Windows;
using DevExpress.Xpf.Editors;
using DevExpress.XtraEditors.DXErrorProvider;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.InputCheckPanels
{
    /// <summary>
    /// 丸め設定
    /// </summary>
    public partial class SetRound : LingualUserControl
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
                /// 「丸め桁数」
                /// </summary>
                public const string RoundingLength = "ItemName.RoundingLength";
            }
        }

        #endregion

        #region private変数

        /// <summary>
        /// Null whenever DataContext is not a PriceRoundCheckSettings; the load and DataContext
        /// handlers only check this and do nothing more.
        /// </summary>
        private PriceRoundCheckSettings MyData => DataContext as PriceRoundCheckSettings;

        #endregion

        #region public関数

        /// <summary>
        /// メッセージボックスを表示します。
        /// </summary>
        /// <returns></returns>
        public bool ShowMessageBox()
        {
            // The editor's own ShowMessageBox decides whether there is anything to report; true
            // from it moves focus to the editor and is passed on to the caller.
            if ( this.spnLength.ShowMessageBox() == true )
            {
                this.spnLength.Focus();
                return true;
            }

            // False when the editor has nothing to report.
            return false;
        }

        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetRound()
        {
            InitializeComponent();
        }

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
        /// 桁数のバリデート時イベントハンドラです。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void spnLengthValidate( object sender , ValidationEventArgs e )
        {
            // Fixed bounds 1 and 10 for the rounding length, passed to LibUI.ValidateNumber along
            // with the editor's own MinValue and MaxValue and the localized item name used in the
            // message.
            int MIN_VALUE = 1;
            int MAX_VALUE = 10;

            // 値チェック
            if ( LibUI.ValidateNumber(
                e.Value ,
                MIN_VALUE ,
                MAX_VALUE ,
                this.spnLength.MinValue ,
                this.spnLength.MaxValue ,
                this.GetString( ResourceKeys.ItemName.RoundingLength ) ,
                out string message ) == EnumValidateResult.OK )
            {
                // Only EnumValidateResult.OK is accepted; any other result marks the value
                // invalid and keeps the message.
                e.IsValid = true;
            }
            else
            {
                e.IsValid = false;
                e.SetError( message , ErrorType.Warning );
            }
        }
    }
}
