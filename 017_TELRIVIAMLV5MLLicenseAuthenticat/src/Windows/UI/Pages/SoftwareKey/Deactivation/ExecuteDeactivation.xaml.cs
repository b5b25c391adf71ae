/*
 * Deactivation wizard page with no behaviour of its own beyond loading its XAML and making the
 * Back and Next buttons visible.
 */
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Pages.SoftwareKey.Deactivation {
    using TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Control;

    /// <summary>
    /// ExecuteDeactivation.xaml の相互作用ロジック
    /// </summary>
    public partial class ExecuteDeactivation : WizardUserControl {

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ExecuteDeactivation() {
            this.InitializeComponent();

            //Ver4.0.0.35 ボタンが非表示なのを修正
            this.btnBack_Visibility = System.Windows.Visibility.Visible;
            this.btnNext_Visibility = System.Windows.Visibility.Visible;
        }
    }
}
