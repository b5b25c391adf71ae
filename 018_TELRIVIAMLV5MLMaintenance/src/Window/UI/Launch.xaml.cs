/*
 * Copies the admin password and serial number from the bound MaintenanceSettings into the
 * application's settings, and runs the set-password dialog.
 */
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Controls;
using System.Windows;

namespace TELRIVIA.MLV5.MLMaintenance.Window.UI
{
  using static TELRIVIA.MLV5.MLMaintenance.Manager;
  using Manager = TELRIVIA.MLV5.MLMaintenance.Manager;

  public partial class Launch : LingualUserControl
  {
    #region - Constructors -
    public Launch()
    {
      InitializeComponent();
    }
    #endregion

    #region - Public Methods -
    /// <summary>
    /// Only AdminPassword and SerialNumber are copied. The other bound fields stay as they are in
    /// App.MaintenanceSettings.
    /// </summary>
    public void UpdateMaintenanceSettings()
    {
      var maintenanceSettings = this.DataContext as MaintenanceSettings;
      if (maintenanceSettings != null)
      {
        App.MaintenanceSettings.AdminPassword = maintenanceSettings.AdminPassword;
        App.MaintenanceSettings.SerialNumber = maintenanceSettings.SerialNumber;
      }
    }
    #endregion

    #region Handlers
    private void btnSetAdminPassword_Click(object sender, RoutedEventArgs e)
    {
      var maintenanceSettings = this.DataContext as MaintenanceSettings;
      // Passed by ref, so the dialog may replace the settings object. After OK, that object is
      // saved and set as DataContext again so the bindings show it.
      if (maintenanceSettings != null && Manager.Window.SetAdminPassword(ref maintenanceSettings) == EnumResult.OK)
      {
        App.SaveMaintenanceSettings(maintenanceSettings);
        this.DataContext = maintenanceSettings;
      }
    }
    #endregion
  }
}
