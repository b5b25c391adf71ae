/*
 * Shows the backup files passed in as a numbered grid, newest first, and reports which one the
 * user picked for restoring. The constructor copies each FileInfo into a
 * RestoreBackupFileViewModel row, and the Restore button handler reads the selected row back. The
 * caller reads SelectedBackupFilePath once the dialog returns true. A null file list still opens
 * the dialog, with an empty grid.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Controls;
using static TELRIVIA.MLV5.Manager;

namespace TELRIVIA.MLV5.Common.File.UI.Dialog
{
    /// <summary>
    /// 백업 파일로부터 복원합니다.
    /// </summary>
    public partial class RestoreFromBackup : Controls.ThemedWindowBase
    {
        public string SelectedBackupFilePath { get; set; }

        private RestoreFromBackup()
        {
            InitializeComponent();
        }

        public RestoreFromBackup(IEnumerable<FileInfo> backupFiles) : this()
        {
            // The list stays empty when backupFiles is null, so the grid still gets a valid, empty
            // ItemsSource.
            var scriptBackupFileViewModels = new List<RestoreBackupFileViewModel>();

            if (backupFiles != null)
            {
                var backupFilesByNames = backupFiles.ToList();
                // The natural name sort comes first on purpose. OrderByDescending below is stable,
                // so files with the same LastWriteTime keep this name order instead of an
                // arbitrary one.
                backupFilesByNames.Sort(new FileInfoNaturalSortComparer());
                var backupFilesByDates =
                    backupFilesByNames.OrderByDescending(f => f.LastWriteTime).ToList();
                for (int i = 0; i < backupFilesByDates.Count(); i++)
                {
                    var backupFile = backupFilesByDates.ElementAt(i);
                    // No is 1-based and follows the date order. For example, the newest of three
                    // files gets 1 and the oldest gets 3.
                    scriptBackupFileViewModels.Add(new RestoreBackupFileViewModel
                    {
                        No = i + 1,
                        FileName = backupFile.Name,
                        BackupDateTime = backupFile.LastWriteTime,
                        FullPath = backupFile.FullName
                    });
                }
            }

            this.grdCtrl.ItemsSource = scriptBackupFileViewModels;

            this.Title = GetString("Window.Title");

            // A help topic is assigned only for the MLDesign application type. Otherwise HelpId
            // keeps whatever value the base class holds.
            if (Manager.App.ApplicationType == EnumApplicationType.MLDesign)
            {
                base.HelpId = "MLDesign_Dialog_File_RestoreFromBackup";
            }
        }

        /// <summary>
        /// Formats only the BackupDateTime column with the "G" specifier, which is the current
        /// culture's short date plus long time. Every other column keeps the grid's default text.
        /// </summary>
        private void grdCtrl_CustomColumnDisplayText(object sender, DevExpress.Xpf.Grid.CustomColumnDisplayTextEventArgs e)
        {
            if (e.Column.FieldName == nameof(RestoreBackupFileViewModel.BackupDateTime))
            {
                e.DisplayText = string.Format("{0:G}", e.Value);
            }
        }

        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            object outSelectedItem;
            // With no selected row, a warning is shown and the dialog stays open, so DialogResult
            // is not set.
            if (!this.grdView.GetSelectedItem(out outSelectedItem))
            {
                MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MsgFileNotSelected.Content"),
                    MessageBoxButton.OK, null, "#AppName#");
                return;
            }

            var scriptBackupFileViewModel = outSelectedItem as RestoreBackupFileViewModel;
            // The path is copied only when the selected item is one of this dialog's row objects.
            // The dialog then closes with DialogResult true.
            if (scriptBackupFileViewModel != null)
            {
                SelectedBackupFilePath = scriptBackupFileViewModel.FullPath;
            }

            DialogResult = true;
            Close();
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception from showing help is passed to HandleException instead of escaping
                // the click handler.
                Manager.App.ShowHelp(HelpId);
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }
    }

    public class RestoreBackupFileViewModel
    {
        public int No { get; set; }

        public string FileName { get; set; }

        public DateTime BackupDateTime { get; set; }

        public string FullPath { get; set; }
    }
}
