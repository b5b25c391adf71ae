/*
 * Edits a ServerSettings object bound as the control's DataContext. Validate rejects a home folder
 * that contains invalid path characters. The two password buttons pass the current settings by ref
 * to dialogs on Manager.Window. Only when a dialog returns OK is the possibly replaced object
 * stored back into both the DataContext and Manager.App.MaintenanceSettings, so the view and the
 * app-wide settings stay on the same instance. A grid handler swaps the item column's enum values
 * for localized text.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLMaintenance.Window.UI
{
    using static TELRIVIA.MLV5.MLMaintenance.Manager;
    using Manager = TELRIVIA.MLV5.MLMaintenance.Manager;

    /// <summary>
    /// Server.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Server : LingualUserControl
    {
        /// <summary>
        /// Yields null when the DataContext is not a ServerSettings. Setting it rebinds the whole
        /// view.
        /// </summary>
        ServerSettings MyData { get { return this.DataContext as ServerSettings; } set { this.DataContext = value; } }

        public Server()
        {
            InitializeComponent();
        }

        public bool Validate(out string sWarning)
        {
            // A null or empty home folder passes. Only a non-empty value holding a character from
            // Path.GetInvalidPathChars fails.
            if (!string.IsNullOrEmpty(this.MyData.HomeFolder) && this.MyData.HomeFolder.IndexOfAny(Path.GetInvalidPathChars()) > -1)
            {
                sWarning = this.GetString("MessageBoxText.W_HomeFolderInvalid");
                return false;
            }

            // Callers get an empty string rather than null on success.
            sWarning = string.Empty;
            return true;
        }

        private void UpdateServerSettings(ServerSettings oServerSettings)
        {
            // Both assignments are needed: without the second, the maintenance settings would keep
            // the object from before the dialog.
            this.MyData = oServerSettings;
            Manager.App.MaintenanceSettings.ServerSettings = oServerSettings;
        }

        private void btnSetPublishPassword_Click(object sender, RoutedEventArgs e)
        {
            ServerSettings oServerSettings = this.DataContext as ServerSettings;
            if (oServerSettings == null) return;
            
            // The dialog may replace oServerSettings through ref. Any result other than OK leaves
            // both the view and the settings untouched.
            if (Manager.Window.SetPublishPassword(ref oServerSettings) == EnumResult.OK)
            {
                this.UpdateServerSettings(oServerSettings);
            }
        }

        private void btnSetAdminModePassword_Click(object sender, RoutedEventArgs e)
        {
            ServerSettings oServerSettings = this.DataContext as ServerSettings;
            if (oServerSettings == null) return;
            
            if (Manager.Window.SetAdminModePassword(ref oServerSettings) == EnumResult.OK)
            {
                this.UpdateServerSettings(oServerSettings);
            }
        }

        private void grdFolderSyncOptions_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            // Other columns keep the grid's own text. Rows that are not FolderSync objects also
            // keep their default text.
            if (e.Column == this.colItem)
            {
                FolderSync oItem = e.Row as FolderSync;
                if (oItem == null) return;

                string sDisplayText;

                switch (oItem.Item)
                {
                    case FolderSyncItem.Public:
                        sDisplayText = this.GetString("FolderBrowseSettings.FolderItem.Public");
                        break;
                    case FolderSyncItem.Design:
                        sDisplayText = this.GetString("FolderBrowseSettings.FolderItem.Design");
                        break;
                    case FolderSyncItem.Config:
                        sDisplayText = this.GetString("FolderBrowseSettings.FolderItem.Config");
                        break;
                    case FolderSyncItem.Histories:
                        sDisplayText = this.GetString("FolderBrowseSettings.FolderItem.Histories");
                        break;
                    // Enum values without a resource key keep the text the grid already produced.
                    default:
                        sDisplayText = e.DisplayText;
                        break;
                }

                e.DisplayText = sDisplayText;
            }
        }
    }
}
