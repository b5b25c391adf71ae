/*
 * Wizard page where the user enters or obtains an activation key for the LicenseSettings held in
 * its DataContext. When the page loads, an empty activation key becomes a run of zeros, and the
 * install code is restored from the generated-keys cache if the cache matches the current product.
 * Three routed commands act on that same shared data. One picks an activation file and then raises
 * ExecuteActivation, one opens the license site with the install code, and one shows a detail
 * dialog.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using TELRIVIA.MLV5.Authenticate;
using TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Control;


namespace TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Pages.SoftwareKey.ActivationPages
{
    /// <summary>
    /// InputActivationKey.xaml 的相互作用逻辑
    /// </summary>
    public partial class InputActivationKey : WizardUserControl
    {
        #region 建構函式

        public InputActivationKey()
        {
            InitializeComponent();
            // Shows the Finish button on this page; the visibility property itself belongs to
            // WizardUserControl.
            this.btnFinish_Visibility = Visibility.Visible;
        }
        #endregion
        #region 相反物件存取區
        /// <summary>
        /// Yields null whenever DataContext is not a LicenseSettings, which is why the Loaded and
        /// CanExecute handlers check it first.
        /// </summary>
        private LicenseSettings MyData { get { return base.DataContext as LicenseSettings; } }
        #endregion
        #region 事件發生時所要處理的方法
        void WizardUserControl_Loaded ( object sender , RoutedEventArgs e )
        {
            if ( MyData == null ) { return; }

            // An empty key becomes Const.Length '0' characters, so the input starts from a
            // 26-character placeholder.
            if ( String.IsNullOrEmpty( MyData.ActivationKey ) ) { MyData.ActivationKey = new String( '0' , Const.Length ); }

            //檢查產生啟動碼暫存檔是否存在
            if ( MLLicenseAuthentication.App.GeneratedSoftwareKeysCache.Exists() )
            {
                //讀取啟動碼暫存檔
                MLLicenseAuthentication.App.LicenseActivationCache _Cache = MLLicenseAuthentication.App.GeneratedSoftwareKeysCache.Retrieve();
                // The cached install code replaces the current one only if the cache was read,
                // none of its activation properties is empty, and its product code equals the
                // current one; otherwise InstallCode is left as it was.
                if ( _Cache != null && !_Cache.IsEitherActivationPropertyEmpty() && _Cache.ProductCode == MyData.ProductCode ) { MyData.InstallCode = _Cache.InstallCode; }
            }
        }


        #endregion
        #region ----- SelectActivationFileCommand -----

        public static RoutedCommand SelectActivationFileCommand = new RoutedCommand();

        /// <summary>
        /// Raised only after the file dialog call returns true; subscribers carry out the
        /// activation itself.
        /// </summary>
        internal event EventHandler ExecuteActivation;

        void SelectActivationFileCommandExecuted ( object sender , ExecutedRoutedEventArgs e )
        {
            try
            {
                // A false return ends the command here, so ExecuteActivation is not raised.
                if ( !App.ActivateSoftwareKeys.ShowLicenseExpirationFileDialog( false , this.MyData , Window.GetWindow( this ) ) ) { return; }

                if ( this.ExecuteActivation != null ) { this.ExecuteActivation( this , EventArgs.Empty ); }
            }
            catch ( Exception ex )
            {
                // Errors go both to the base handler and to the user as a warning message.
                base.HandleException( ex , false );

                MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage( ex.Message );
            }
        }

        void SelectActivationFileCommandCanExecute ( object sender , CanExecuteRoutedEventArgs e )
        {
            if (this.MyData == null) { return; }

            // CanExecute stays false unless data is present and the license is timed, which
            // disables file selection for other licenses.
            if ( !MyData.IsTimedLicense ) { return; }

            e.CanExecute = true;
        }


        #endregion
        #region ----- OpenLicenseSiteCommand -----

        public static RoutedCommand OpenLicenseSiteCommand = new RoutedCommand();

        void OpenLicenseSiteCommandExecuted ( object sender , ExecutedRoutedEventArgs e )
        {
            try
            {
                string _InstallCode = String.Empty;
                // Hyphens are stripped, so "AB-CD" becomes "ABCD"; a null or whitespace install
                // code leaves the query value empty.
                if ( !String.IsNullOrWhiteSpace( MyData.InstallCode ) ) { _InstallCode = MyData.InstallCode.Replace( "-" , "" ); }

                System.Diagnostics.Process.Start( string.Format( "https://license.vendor.example/mlv6_license/Default.aspx?installcd={0}" , _InstallCode ) );
            }
            catch ( Exception ex )
            {
                base.HandleException( ex , false );

                MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage( ex.Message );
            }
        }

        void OpenLicenseSiteCommandCanExecute ( object sender , CanExecuteRoutedEventArgs e )
        {
            if ( this.MyData == null ) { return; }

            e.CanExecute = true;
        }
        #endregion
        #region ----- ViewActivationDetailCommand -----

        public static RoutedCommand ViewActivationDetailCommand = new RoutedCommand();

        void ViewActivationDetailCommandExecuted ( object sender , ExecutedRoutedEventArgs e )
        {
            var dlg = new App.UI.ActivationPages.InputActivationKeyDetail.Dialog();
            // MyData is not null-checked here; this relies on CanExecute having been false when
            // there is no data.
            var vm = new App.UI.ActivationPages.InputActivationKeyDetail.DialogViewModel( this.MyData.ProductCode , this.MyData.InstallCode );
            dlg.DataContext = vm;

            Window owner = Window.GetWindow( this );
            // The dialog is modal and owned by the window that hosts this page.
            dlg.ShowDialog( owner );
        }

        void ViewActivationDetailCommandCanExecute ( object sender , CanExecuteRoutedEventArgs e )
        {
            bool canExecute = false;

            if ( this.MyData != null ) { canExecute = true; }

            e.CanExecute = canExecute;
        }

        #endregion




        private static class Const
        {
            /// <summary>
            /// Length of the zero-filled placeholder written into an empty activation key.
            /// </summary>
            public const int Length = 26;
        }

    }
}
