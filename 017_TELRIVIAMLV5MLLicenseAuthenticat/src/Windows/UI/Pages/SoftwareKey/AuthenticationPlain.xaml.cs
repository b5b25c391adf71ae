/*
 * Runs the wizard page for an unregistered software-key license, whose Next always leads to a new
 * ActivateSoftwareKey page.
 */
namespace TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Pages.SoftwareKey {
    using TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Control;

    /// <summary>
    /// AuthenticationPlain.xaml の相互作用ロジック
    /// </summary>
    public partial class AuthenticationPlain : WizardUserControl {

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AuthenticationPlain() {

            this.InitializeComponent();

            this.btnBack_Visibility = System.Windows.Visibility.Visible;
            this.btnNext_Visibility = System.Windows.Visibility.Visible;//Ver4.0.0.35 ボタンが非表示なのを修正
            // Unlike the other pages here, this one turns IsAddPageStack off.
            this.IsAddPageStack = false;

            this.HelpId = "MLLicenseAuthentication_Window_Main_Software_Unregistered";
        }
        /// <summary>
        /// 次ページを返します
        /// </summary>
        /// <returns>次ページ</returns>
        public override WizardUserControl NextPage() {
            // A fresh activation page is created on every call.
            return new Pages.SoftwareKey.ActivateSoftwareKey();
        }
    }
}
