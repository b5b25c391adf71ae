/*
 * User control with two button handlers that pass the window hosting the control to the
 * maintenance manager's export and import calls. Reload runs only after import returns true, and
 * any exception goes to HandleException with a message shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using TELRIVIA.MLV5.Controls;

using MLMaintenanceManager = TELRIVIA.MLV5.MLMaintenance.Manager;

 
namespace TELRIVIA.MLV5.MLMaintenance.Window.UI
{
    public partial class Backup : LingualUserControl
    {
        #region === Constructor ===
        public Backup()
        {
            InitializeComponent();
        }
        #endregion
        #region === Control Event Method ===
        #region ----- EXPORT TO FILE -----
        private void btnExportToFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // GetWindow(this) finds the window containing this control, and it can return null
                // if the control is not hosted in one.
                MLMaintenanceManager.Window.ExportEnvironmentSettings(System.Windows.Window.GetWindow(this));
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so it stops here instead of leaving the click
                // handler.
                HandleException(ex, bShowMessage: true);
            }
        }
        #endregion
        #region ----- IMPORT FROM FILE -----
        private void btnImportFromFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The second argument is an empty string, and a false result skips the reload
                // below.
                if (MLMaintenanceManager.Window.ImportEnvironmentSettings(System.Windows.Window.GetWindow(this), string.Empty))
                {
                    MLMaintenanceManager.Window.ReloadMLMaintenance();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, bShowMessage: true);
            }
        }
        #endregion
        #endregion
    }
}
