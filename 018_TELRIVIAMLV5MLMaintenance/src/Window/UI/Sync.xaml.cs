/*
 * Shows a SyncSettings object bound as DataContext and gives the folder-sync grid localized names
 * for its items. Unlike the Server view, it looks up its resource keys under the "FolderItem."
 * prefix, and its MyData property is read-only.
 */
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLMaintenance.Window.UI
{
    /// <summary>
    /// Sync.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class Sync : LingualUserControl
    {
        /// <summary>
        /// Yields null when the DataContext is not a SyncSettings.
        /// </summary>
        public SyncSettings MyData { get { return this.DataContext as SyncSettings; } }

        public Sync()
        {
            InitializeComponent();
        }

        private void grdFolderSyncOptions_CustomColumnDisplayText(object sender, CustomColumnDisplayTextEventArgs e)
        {
            // Only the item column is translated. For Public, Design, Config and Histories, the
            // enum value is replaced by its localized resource string.
            if (e.Column == this.colItem)
            {
                FolderSync oItem = e.Row as FolderSync;
                if (oItem == null) return;

                string sDisplayText;

                switch (oItem.Item)
                {
                    case FolderSyncItem.Public:
                        sDisplayText = this.GetString("FolderItem.Public");
                        break;
                    case FolderSyncItem.Design:
                        sDisplayText = this.GetString("FolderItem.Design");
                        break;
                    case FolderSyncItem.Config:
                        sDisplayText = this.GetString("FolderItem.Config");
                        break;
                    case FolderSyncItem.Histories:
                        sDisplayText = this.GetString("FolderItem.Histories");
                        break;
                    // Unmapped values keep the grid's default display text.
                    default:
                        sDisplayText = e.DisplayText;
                        break;
                }

                e.DisplayText = sDisplayText;
            }
        }
    }
}
