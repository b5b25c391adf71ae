/*
 * Runs the wizard page for a permanently authenticated software-key license, where the user
 * chooses between keeping the license in use and deauthorizing it. On the first load it preselects
 * the "used" option. NextPage maps the selection to a result page built from the loaded license
 * edition, or to the deactivation page.
 */
using System.Windows;

namespace TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Pages.SoftwareKey {

    using TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Control;

    /// <summary>
    /// AuthenticationPermanent.xaml の相互作用ロジック
    /// </summary>
    public partial class AuthenticationPermanent : WizardUserControl {

        /// <summary>
        /// ロードフラグ
        /// </summary>
        private bool m_bLoaded = false;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AuthenticationPermanent() {
            this.InitializeComponent();

            //Ver4.0.0.35 ボタンが非表示なのを修正
            this.btnBack_Visibility = System.Windows.Visibility.Visible;
            this.btnNext_Visibility = System.Windows.Visibility.Visible;

            // Help topic key for this page.
            this.HelpId = "MLLicenseAuthentication_Window_Main_Software_AuthenticationPermanent";
        }

        #region Override Methods

        /// <summary>
        /// 次ページを返します
        /// </summary>
        /// <returns>次ページ</returns>
        public override WizardUserControl NextPage() {
            // Stays null when neither radio button is checked.
            WizardUserControl page = null;

            if (this.rdoUsed.IsChecked == true) {
                // License settings are loaded only on this branch, and their Edition is passed to
                // the result page as text.
                var licenseSettings = LoadLicenseSettings();
                page = new Pages.AuthenticationResult(licenseSettings.Edition.ToString());
            }
            else if (this.rdoDeauthorized.IsChecked == true) {
                page = new Pages.SoftwareKey.DeactivateSoftwareKey();
            }

            return page;
        }

        #endregion
        #region Event method

        /// <summary>
        /// 指定したエディションの正式ライセンスをハードキーから認証するページで、
        /// ロードされた後に発生パラメーター
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <history>
        /// Date     : 2017/01/16
        /// Comment  : Ver.4.0.0.99対応　項目選択デフォルト設定
        /// Request  : プロジェクト#13481
        /// </history>
        private void WizardUserControl_Loaded(object sender, System.Windows.RoutedEventArgs e) {

            // The flag makes the default selection apply only on the first Loaded event. A later
            // Loaded, which WPF raises again when the page is shown again, keeps the user's
            // earlier choice instead of resetting it to rdoUsed.
            if (!m_bLoaded) {
                //認証完了を選択する
                this.rdoUsed.IsChecked = true;
            }

            m_bLoaded = true;

        }

        #endregion     
    }
}
