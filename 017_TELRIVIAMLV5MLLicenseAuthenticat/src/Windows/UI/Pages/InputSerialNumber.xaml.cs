/*
 * Wizard page for entering a serial number, bound to the shared license settings. Next goes to
 * HASP authentication only for the HASP license type. For any other type, or when saving a changed
 * serial number fails, it returns itself so the wizard stays put.
 */
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Pages.HASP;

namespace TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Pages
{
    using System.Windows;
    using Manager = TELRIVIA.MLV5.MLLicenseAuthentication.Manager;
    using Control = TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Control;

    /// <summary>
    /// InputSerialNumber.xaml の相互作用ロジック
    /// </summary>
    public partial class InputSerialNumber : Control.WizardUserControl
    {
        /// <summary>
        /// Serial number as it was when the page loaded, compared on Next to skip an unchanged
        /// save.
        /// </summary>
        string beforeSerialNumber;

        public InputSerialNumber()
        {
            InitializeComponent();

            this.btnNext_Visibility = Visibility.Visible;
            this.btnBack_Visibility = Visibility.Visible;
            this.HelpId = "MLLicenseAuthentication_Window_Main_Hasp_InputSerialNumber";
        }

        public override Control.WizardUserControl NextPage()
        {
            Control.WizardUserControl oNextPage = null;

            if(Manager.App.LicenseAuthenticationSettings.License == LicenseAuthenticationType.HASP)
            {
                oNextPage = new HASP.Authentication();
            }

            // Saving is attempted only when a next page exists, so non-HASP types never write the
            // serial number.
            if(oNextPage == null || SaveSerialNumber() == false)
            {
                oNextPage = this;
            }

            return oNextPage;
        }

        bool SaveSerialNumber()
        {
            if(string.Equals(this.beforeSerialNumber, Manager.App.LicenseAuthenticationSettings.SerialNumber))
            {
                return true;
            }

            try
            {
                // The file is saved with the new serial number but the license type from before
                // the wizard. The in-memory settings are then swapped for a clone that keeps the
                // chosen type.
                Common.App.Data.LicenseAuthenticationSettings oSerialNumberSettings = Manager.App.LicenseAuthenticationSettings.Clone() as Common.App.Data.LicenseAuthenticationSettings;
                Manager.App.LicenseAuthenticationSettings.License = Manager.App.BeforeLicenseType;
                Manager.App.LicenseAuthenticationSettings.Save();
                Manager.App.LicenseAuthenticationSettings = oSerialNumberSettings;
            }
            catch
            {
                // Any failure returns false, which keeps the page on screen.
                return false;
            }

            return true;
        }

        private void WizardUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            this.mskSerialNumber.Focus();
            // Binding on every load also resets the starting value used by SaveSerialNumber.
            this.DataContext = Manager.App.LicenseAuthenticationSettings;
            this.beforeSerialNumber = Manager.App.LicenseAuthenticationSettings.SerialNumber;
        }
    }
}
