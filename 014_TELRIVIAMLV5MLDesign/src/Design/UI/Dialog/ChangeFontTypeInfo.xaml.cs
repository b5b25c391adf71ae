using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.MLDesign.Design.UI.Dialog
{
    /// <summary>
    /// MLDesign フォントタイプ変更情報ダイアログ
    /// </summary>
    public partial class ChangeFontTypeInfo : TELRIVIA.MLV5.Controls.ThemedWindowBase
    {
        #region プロパティ
        /// <summary>
        /// 警告メッセージ
        /// </summary>
        public string WarningMessage { get; set; }
        /// <summary>
        /// フォント変更情報対象
        /// </summary>
        public string ChangeFontInfoTarget { get; set; }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// フォントタイプ変更情報ダイアログのデフォルトコンストラクタ
        /// </summary>
        private ChangeFontTypeInfo()
        {
            // The public constructor chains here, so the XAML controls exist before any property
            // is set.
            InitializeComponent();
        }

        /// <summary>
        /// フォントタイプ変更情報ダイアログのコンストラクタ
        /// </summary>
        /// <param name="ownerAppName">オーナーアプリケーション名</param>
        /// <param name="fontType">フォント種類</param>
        /// <param name="changeFontInfoTarget">フォント変更情報対象</param>
        public ChangeFontTypeInfo(string ownerAppName, TELRIVIA.MLV5.Common.Design.EnumFontType fontType, string changeFontInfoTarget) : this()
        {
            // The window title shows the owner application name rather than a fixed caption.
            this.Title = ownerAppName;
            // The properties are only copied into the controls in the Loaded handler, so changes
            // made after construction but before the window loads still appear.
            this.ChangeFontInfoTarget = changeFontInfoTarget;

            // 警告メッセージ対応
            string warningMessage = string.Empty;
            if (fontType == Common.Design.EnumFontType.Windows)
            {
                // The resource key must match the font type, since each type gets its own warning
                // wording.
                warningMessage = this.GetString("ChangeFontTypeInfo.WPF.Text");
            }
            else if (fontType == Common.Design.EnumFontType.WindowsGDI)
            {
                warningMessage = this.GetString("ChangeFontTypeInfo.GDI.Text");
            }
            // For any font type other than Windows or WindowsGDI no resource is looked up, so the warning
            // stays an empty string and the dialog shows no warning text.
            this.WarningMessage = warningMessage;
        }
        #endregion

        #region イベントハンドラ
        /// <summary>
        /// MLDesign フォントタイプ変更情報のロードイベント
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">ルーティングイベントハンドラ</param>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // 警告テキストの制御
            this.tbWarningMessage.Text = WarningMessage;
            // ログテキストの制御
            this.txtLog.Text = ChangeFontInfoTarget;
        }

        /// <summary>
        /// MLDesign フォントタイプ変更情報の[OK]ボタンのイベント
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">ルーティングイベントハンドラ</param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // ダイアログを閉じる
            this.Close();
        }
        #endregion
    }
}
