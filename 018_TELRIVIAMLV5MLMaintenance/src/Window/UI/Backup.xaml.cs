using System;
using System.Windows;
using System.Windows.Controls;

using TELRIVIA.MLV5.Controls;

using Localize = TELRIVIA.MLV5.MLMaintenance.Properties.Resources;
using MLMaintenanceManager = TELRIVIA.MLV5.MLMaintenance.Manager.Window;

 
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
                // The window hosting this control is passed as the owner of any dialog the export
                // opens.
                MLMaintenanceManager.ExportEnvironmentSettings(System.Windows.Window.GetWindow(this));
            }
            catch (Exception ex)
            {
                // Export errors are shown to the user in a dialog instead of propagating out of
                // the click handler.
                HandleException(ex, showDialog: true);
            }
        }
        #endregion
        #region ----- IMPORT FROM FILE -----
        private void btnImportFromFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The tool is reloaded only when the import reports true, so a cancelled or failed
                // import leaves the current settings in place.
                if (MLMaintenanceManager.ImportEnvironmentSettings(System.Windows.Window.GetWindow(this), string.Empty))
                {
                    MLMaintenanceManager.ReloadMLMaintenance();
                }
            }
            catch (Exception ex)
            {
                // Errors from either the import or the reload are shown in a dialog.
                HandleException(ex, showDialog: true);
            }
        }
        #endregion
        #endregion
    }
}
