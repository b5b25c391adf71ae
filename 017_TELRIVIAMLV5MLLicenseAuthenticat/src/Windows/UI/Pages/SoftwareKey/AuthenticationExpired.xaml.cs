/*
 * Wizard step shown for expired authentication, with Back and Next visible; Next always leads into
 * a new software-key activation step.
 */
using System.Windows;
using System.Windows.Controls;
using TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Control;
using TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Pages.SoftwareKey;


namespace TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Pages.SoftwareKey
{
    /// <summary>
    /// AuthenticationExpired.xaml 的互動邏輯
    /// </summary>
    public partial class AuthenticationExpired : WizardUserControl
    {

        public AuthenticationExpired()
        {
            InitializeComponent();

            this.btnBack_Visibility = Visibility.Visible;
            this.btnNext_Visibility = Visibility.Visible;

            // set initial help id
            this.HelpId = "MLLicenseAuthentication_Window_Main_Software_AuthenticationExpired";


        }
        /// <summary>
        /// Builds a new ActivateSoftwareKey, whose constructor reloads settings from storage.
        /// </summary>
        public override WizardUserControl NextPage()
        {
            return new ActivateSoftwareKey();
        }

    }
}
