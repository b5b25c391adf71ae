namespace TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Pages.SoftwareKey.Deactivation {
    using TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Control;

    /// <summary>
    /// 初期化方式（インターネット経由でこの PC の登録を解除する／別の PC で解除する）を選ぶページ。
    /// 選択は DeactivateSoftwareKey が rdoInternet / rdoAnotherPC から読む。
    /// </summary>
    public partial class InputDeactivationKeySimplify : WizardUserControl {

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public InputDeactivationKeySimplify() {
            this.InitializeComponent();

            this.btnBack_Visibility = System.Windows.Visibility.Visible;
            this.btnNext_Visibility = System.Windows.Visibility.Visible;
        }
    }
}
