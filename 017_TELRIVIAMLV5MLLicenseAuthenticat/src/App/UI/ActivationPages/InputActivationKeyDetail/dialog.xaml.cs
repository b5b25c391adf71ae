/*
 * Code-behind for a themed dialog: once loaded it sets a localized window title and a help topic
 * id, and the help button opens that topic through the application manager, passing any failure to
 * the base window's exception handling.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;

using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLLicenseAuthentication.App.UI.ActivationPages.InputActivationKeyDetail
{
    using Manager = TELRIVIA.MLV5.MLLicenseAuthentication.Manager;

    /// <summary>
    /// Dialog.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Dialog : ThemedWindowBase
    {
        #region "생성자"
        public Dialog ()
        {
            InitializeComponent ();
        }
        #endregion

        #region "폼 이벤트"
        private void ThemedWindowBase_Loaded ( object sender, RoutedEventArgs e )
        {
            this.Title                  = this.GetString ( "Window.Title" );

            // The help button reads this id, so it has to be set here in Loaded before any click.
            this.HelpId                 = "MLLicenseAuthentication_Dialog_App_LicenseInformation";
        }

        private void btnHelp_Click ( object sender, RoutedEventArgs e )
        {
            // Exceptions from opening help are caught here so they don't leave the click handler.
            try
            {
                Manager.App.ShowHelp ( this.HelpId );
            }
            catch ( Exception ex )
            {
                this.HandleException ( ex, true );
            }
        }
        #endregion
    }
}
