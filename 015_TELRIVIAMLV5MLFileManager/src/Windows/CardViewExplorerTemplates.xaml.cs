/*
 * Handles in-place renaming in the card-view templates through events on the file name TextBox.
 * When the box becomes visible for an item that is being renamed, the name without its extension
 * is selected and focused. KeyDown records whether Escape was the last key pressed. When focus is
 * lost, locked items are refused with a warning. Otherwise CanDoRename decides, using that Escape
 * flag; after a rename the old and new parent folders are re-synced and the view refreshed, and in
 * every case the renaming state and bindings are reset.
 */
using TELRIVIA.MLV5.Common.MLFileManager;
using AppManager = TELRIVIA.MLV5.MLFileManager.Manager;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TELRIVIA.MLV5.MLFileManager.Windows
{
    /// <summary>
    /// Interaction logic for CardViewExplorerTemplates.xaml
    /// </summary>
    public partial class CardViewExplorerTemplates : ResourceDictionary
    {
        /// <summary>
        /// Written by KeyDown and read by LostFocus. It keeps the last key's state until the next
        /// key, and all name boxes using this dictionary instance share it.
        /// </summary>
        private bool _escKeyPressed = false;

        private async void txtFileName_LostFocus(object sender, RoutedEventArgs e)
        {
            var txtFileName = sender as TextBox;
            if (txtFileName != null)
            {
                object tag = txtFileName.Tag;
                FileViewModel file = tag as FileViewModel;
                if (file != null)
                {
                    // A locked item is refused before the try block starts, so the rename is never
                    // attempted.
                    if (file.IsLocked())
                    {
                        if (file.IsFile)
                            AppManager.Windows.ShowCannotRenameFileDueToFileBeingOpenedWarningMessage();
                        else
                            AppManager.Windows.ShowCannotRenameFolderWarningMessage();

                        return;
                    }
                    // The finally block runs even when the rename or a sync throws, so the item
                    // always leaves renaming mode.
                    try
                    {
                        if (AppManager.Windows.CanDoRename(file, txtFileName.Text, false, _escKeyPressed))
                        {
                            string newParentDir;
                            // newParentDir is filled only when the rename moves the item to
                            // another folder. The blank check below skips the second sync
                            // otherwise.
                            AppManager.Windows.RenameItem(file, txtFileName.Text, out newParentDir);
                            // 上次操作文件所在文件夹
                            string lastParentDir = CommonIO.GetRelativePath(file.BreadcrumbPath);
                            // The old parent is re-synced first so its listing drops the old name
                            // before the destination folder is reloaded.
                            await AppManager.Windows.ViewModel.SyncDirectoryAsync(lastParentDir, true); // 重新加载文件

                            if (!string.IsNullOrWhiteSpace(newParentDir))
                            {
                                await AppManager.Windows.ViewModel.SyncDirectoryAsync(newParentDir, true); // 重新加载文件                    
                            }
                            // 刷新视图
                            AppManager.Windows.ViewModel.MainWindow.RefreshDirectoryView(CommonIO.GetFullPath(AppManager.Windows.ViewModel.SelectedItemPath));
                        }
                    }
                    finally
                    {
                        // Clearing IsRenaming first and then calling UpdateTarget pulls the source
                        // value back into the TextBox, so text that was rejected or cancelled is
                        // dropped.
                        file.IsRenaming = false;
                        // 更新 TextBox
                        txtFileName.GetBindingExpression(TextBox.TextProperty).UpdateTarget();

                        // 更新 TextBlock
                        StackPanel panel = txtFileName.Parent as StackPanel;
                        if (panel != null)
                        {
                            // FindName looks up the sibling label in the panel's name scope; a
                            // null result is simply skipped.
                            var textBlock = panel.FindName("lblFileName") as TextBlock;
                            if (textBlock != null)
                                textBlock.GetBindingExpression(TextBlock.TextProperty).UpdateTarget();
                        }
                    }

                }
            }
        }

        private void txtFileName_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var txtFileName = sender as TextBox;
            if (txtFileName != null)
            {
                FileViewModel file = txtFileName.Tag as FileViewModel;
                if (file != null && file.IsRenaming)
                {
                    // Example: "report.docx" selects the first 6 characters, "report", so typing
                    // replaces the name but keeps the extension.
                    int length = Path.GetFileNameWithoutExtension(file.BreadcrumbPath).Length;
                    txtFileName.Select(0, length);
                    txtFileName.Focus();
                }
            }
        }

        private void txtFileName_KeyDown(object sender, KeyEventArgs e)
        {
            // Any other key clears the flag, so only a focus loss right after Escape is passed to
            // CanDoRename as a cancel.
            if (e.Key == Key.Escape)
                _escKeyPressed = true;
            else _escKeyPressed = false;
        }
    }
}
