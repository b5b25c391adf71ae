using System.Windows;

namespace TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Pages.SoftwareKey.Deactivation {
    using TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Control;
    using static TELRIVIA.MLV5.MLLicenseAuthentication.Manager;
    using TELRIVIA.MLV5.Controls;
    /// <summary>
    /// InitializeOnAnotherPCSimplify.xaml に対するインタラクション ロジック
    /// </summary>
    public partial class InitializeOnAnotherPCSimplify : WizardUserControl {

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public InitializeOnAnotherPCSimplify() {
            this.InitializeComponent();

            //Ver4.0.0.35 ボタンが非表示なのを修正
            this.btnFinish_Visibility = System.Windows.Visibility.Visible;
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
        ///            解消　#6862(Ver4.0.0.1)　「制御文字列エラー」が発生する
        /// </history>
        private void WizardUserControl_Loaded(object sender, RoutedEventArgs e) {
            //検証後に登録画面、登録解除画面を呼び出した際にIsAuthenticatedフラグ書き換え忘れ対応(保留) #7079
            App.IsAuthenticated = true;
        }

        #endregion
    }
}
