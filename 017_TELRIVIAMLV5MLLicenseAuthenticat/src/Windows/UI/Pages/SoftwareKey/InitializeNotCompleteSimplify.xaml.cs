/*
 * Shows Back and Next and lets the user choose, when initialization isn't complete, between the
 * deactivation wizard and the activation page. NextPage builds a fresh page on every call. It
 * returns ActivateSoftwareKey unless rdoConfirmed exists and is checked.
 */
using System.Windows;
using System.Windows.Controls;
using TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Control;
using TELRIVIA.MLV5.Authenticate;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.App.UI.Dialog;

namespace TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Pages.SoftwareKey
{
    /// <summary>
    /// 初期化未完了時の操作を選択する画面
    /// </summary>
    public partial class InitializeNotCompleteSimplify : WizardUserControl
    {
        #region ** コンストラクタ **

        /// <summary>
        /// Initializes a new instance of the <see cref="InitializeNotCompleteSimplify"/> class.
        /// </summary>
        public InitializeNotCompleteSimplify()
        {
            // InitializeCompont
            InitializeComponent();

            // ボタン制御
            btnBack_Visibility = Visibility.Visible;
            btnNext_Visibility = Visibility.Visible;

            // ヘルプトピック設定
            HelpId = "MLLicenseAuthentication_Window_Main_Software_InitializeNotComplete";
        }
        #endregion

        #region ** パブリック メソッド **

        /// <summary>
        /// モジュールページで表示する画面を取得します。
        /// </summary>
        /// <returns>
        /// モジュールページ画面
        /// </returns>
        public override WizardUserControl NextPage()
        {
            if (rdoConfirmed != null &&
                rdoConfirmed.IsChecked == true)
            {
                // A new DeactivateSoftwareKey loads the license settings again in its constructor
                // and picks its start page from the current status.
                return new DeactivateSoftwareKey();
            }

            return new ActivateSoftwareKey();
        }
        #endregion
    }
}
