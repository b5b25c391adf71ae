/*
 * Runs the wizard page where a software activation key is entered against a LicenseSettings data
 * context. On load it fills an empty key with a 26-character placeholder. It also copies the
 * install code from the generated-keys cache when that cache matches the current product code. It
 * then labels the "another PC" radio button by license kind and tells the main window whether Next
 * should show. For timed licenses, checking that option hides Next and enables the file command
 * instead, whose successful dialog raises ExecuteActivation; a second command opens a detail
 * dialog with the product and install codes.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Pages.SoftwareKey.ActivationPages {

    using TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Control;
    using TELRIVIA.MLV5.Authenticate;
    using TELRIVIA.MLV5.Controls;
    using InputActivationKeyDetail = TELRIVIA.MLV5.MLLicenseAuthentication.App.UI.ActivationPages.InputActivationKeyDetail;
    using static TELRIVIA.MLV5.MLLicenseAuthentication.Manager;
    using LicenseSystem = TELRIVIA.MLV5.MLLicenseAuthentication;

    /// <summary>
    /// InputActivationKey.xaml の相互作用ロジック
    /// </summary>
    public partial class InputActivationKeySimplify : WizardUserControl {
        /// <summary>
        /// Its handlers below enable it only for a timed license with the another-PC option
        /// checked.
        /// </summary>
        public static RoutedCommand SelectActivationFileCommand = new RoutedCommand();

        public static RoutedCommand ViewActivationDetailCommand = new RoutedCommand();

        /// <summary>
        /// Length is the full key length that the placeholder keys written on load are padded to.
        /// </summary>
        private static class Const {

            /// <summary>
            /// プロダクトキー文字列長
            /// </summary>
            public const int Length = 26;
        }

        public InputActivationKeySimplify() {
            this.InitializeComponent();

            //Ver4.0.0.35 ボタンが非表示なのを修正
            this.btnNext_Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// EventHandler that is invoked when the license is executed activated.
        /// </summary>
        internal event EventHandler ExecuteActivation;

        /// <summary>
        /// Null whenever the DataContext is not a LicenseSettings; the handlers that check for null
        /// then leave everything unchanged.
        /// </summary>
        private LicenseSettings MyData {
            get {
                return this.DataContext as LicenseSettings;
            }
        }

        private void WizardUserControl_Loaded(object sender, RoutedEventArgs e) {

            if (this.MyData == null) {
                return;
            }

            // An existing key is kept; only a null or empty key is replaced. In simplified mode
            // the result is "MLAK" plus 22 zeros (4 + 22 = 26 characters), otherwise 26 zeros.
            if (string.IsNullOrEmpty(this.MyData.ActivationKey)) {

                if (App.IsUseLicenceSimplify) {
                    this.MyData.ActivationKey = "MLAK" + new string('0', Const.Length - 4);
                }
                else {
                    this.MyData.ActivationKey = new string('0', Const.Length);
                }
            }

            //デバイスが変更されていない場合、ライセンスキャッシュのインストールコードを自動入力へ Start bug 7166
            if (LicenseSystem.App.GeneratedSoftwareKeysCache.Exists()) {
                // The cached install code is copied only when the cache exists, is retrieved as
                // non-null, has neither activation property empty, and carries the same product
                // code; otherwise the current InstallCode stays as it is.
                LicenseSystem.App.LicenseActivationCache keysCache = LicenseSystem.App.GeneratedSoftwareKeysCache.Retrieve();
                if (keysCache != null &&
                    !keysCache.IsEitherActivationPropertyEmpty() &&
                    keysCache.ProductCode == this.MyData.ProductCode) {
                    this.MyData.InstallCode = keysCache.InstallCode;
                }
            }
            //デバイスが変更されていない場合、ライセンスキャッシュのインストールコードを自動入力へ End bug 7166

            string line2 = string.Empty;
            bool isEnabledNext = true;


            // For a timed license, Next is hidden if the another-PC option is already checked when
            // the page loads. A permanent license always leaves Next enabled, and only the radio
            // label differs.
            if (this.MyData.IsTimedLicense) {
                line2 = this.GetString("RdoAnotherPCTimed.Content");
                if (this.rdoAnotherPC.IsChecked.HasValue) {
                    if (this.rdoAnotherPC.IsChecked.Value) {
                        isEnabledNext = false;
                    }
                }
            } else {
                line2 = this.GetString("RdoAnotherPCPermanent.Content");
            }

            this.rdoAnotherPC.Content = line2;

            // The cast assumes the application's main window is a Main; UpdateVisibleNext receives
            // the Next state worked out above.
            var mainWindow = (Main)App.MainWindow;
            mainWindow.UpdateVisibleNext(isEnabledNext);
        }

        /// <summary>
        /// Recomputes the Next state whenever a license-type radio button is checked. Permanent
        /// licenses return early, so for them the state set on load is left alone.
        /// </summary>
        private void grnLicenseType_Checked(object sender, RoutedEventArgs e) {

            if (this.MyData == null) {
                return;
            }

            if (!this.MyData.IsTimedLicense) {
                return;
            }

            bool isEnabledNext = true;

            if (this.rdoAnotherPC.IsChecked.HasValue) {
                if (this.rdoAnotherPC.IsChecked.Value) {
                    isEnabledNext = false;
                }
            }

            var mainWindow = (Main)App.MainWindow;
            mainWindow.UpdateVisibleNext(isEnabledNext);
        }

        private void SelectActivationFileCommandExecuted(object sender, ExecutedRoutedEventArgs e) {
            try {
                // The dialog receives the page's settings and owning window. A false result
                // returns quietly without raising ExecuteActivation.
                if (!LicenseSystem.App.ActivateSoftwareKeys.ShowLicenseExpirationFileDialog(
                    false, this.MyData, System.Windows.Window.GetWindow(this))) {
                    return;
                }

                this.ExecuteActivation?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex) {
                // Any failure in the dialog or in an ExecuteActivation subscriber is both passed
                // to HandleException and shown to the user as a warning message.
                this.HandleException(ex);
                MessageBoxBase.ShowWarnningLevelMessage(ex.Message);
            }
        }

        private void SelectActivationFileCommandCanExecute(object sender, CanExecuteRoutedEventArgs e) {

            // Returning early leaves CanExecute at false, so the command stays disabled without
            // data or for permanent licenses.
            if (this.MyData == null) {
                return;
            }

            if (!this.MyData.IsTimedLicense) {
                return;
            }

            e.CanExecute = this.rdoAnotherPC.IsChecked.HasValue &&
                           this.rdoAnotherPC.IsChecked.Value;
        }

        private void ViewActivationDetailCommandExecuted(object sender, ExecutedRoutedEventArgs e) {
            InputActivationKeyDetail.Dialog dialog = new InputActivationKeyDetail.Dialog();
            // The view model is built from the current product and install codes, so it reflects
            // any install code copied from the cache on load.
            InputActivationKeyDetail.DialogViewModel vm = new InputActivationKeyDetail.DialogViewModel(this.MyData.ProductCode, this.MyData.InstallCode);
            dialog.DataContext = vm;

            Window owner = System.Windows.Window.GetWindow(this);

            // Shown modally to the window that contains this page.
            dialog.ShowDialog(owner);
        }

        private void ViewActivationDetailCommandCanExecute(object sender, CanExecuteRoutedEventArgs e) {

            bool canExecute = false;

            if (this.MyData != null) {
                // The detail command is enabled only when data is present and the another-PC
                // option is checked.
                canExecute = this.rdoAnotherPC.IsChecked.Value;
            }

            e.CanExecute = canExecute;
        }
    }
}
