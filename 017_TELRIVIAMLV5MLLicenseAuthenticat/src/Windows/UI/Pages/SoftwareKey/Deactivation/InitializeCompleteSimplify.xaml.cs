using System.Windows;

namespace TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Pages.SoftwareKey.Deactivation {
    using TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Control;
    using static TELRIVIA.MLV5.MLLicenseAuthentication.Manager;
    using TELRIVIA.MLV5.Controls;
    /// <summary>
    /// InitializeCompleteSimplify.xaml の相互作用ロジック
    /// </summary>
    public partial class InitializeCompleteSimplify : WizardUserControl {

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public InitializeCompleteSimplify() {
            this.InitializeComponent();

            // This is the final page, so only Finish is shown.
            this.btnFinish_Visibility = System.Windows.Visibility.Visible;//Ver4.0.0.35 ボタンが非表示なのを修正
            
            this.HelpId = "MLLicenseAuthentication_Window_Main_Software_InitializeComplete";
        }

        #region Event method
        /// <summary>
        /// ロードされた後に発生します
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        /// <history>
        /// Date     : 2015/09/01
        /// Comment  : ソフトウェアキーを使用したライセンスの登録解除時、ライセンスソフトエラー「Activation Key was Invalid」 
        ///            解消　#6862　「制御文字列エラー」が発生する
        /// </history>
        private void WizardUserControl_Loaded(object sender, RoutedEventArgs e) {
            //検証後に登録画面、登録解除画面を呼び出した際にIsAuthenticatedフラグ書き換え忘れ対応(保留) #7079
            App.IsAuthenticated = true;
        }

        #endregion
    }
}
