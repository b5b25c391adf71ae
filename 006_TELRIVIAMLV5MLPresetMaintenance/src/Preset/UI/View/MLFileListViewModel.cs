/*
 * Routes the context-menu commands of a preset file list to the right place, using
 * PresetMLFileType to choose between the layout branch and the sort branch. Add and Open go to the
 * main window's file-open commands, while Delete and the enabled toggle go to the matching list
 * view held by Manager.Preset. Each change made through the list view is then saved with
 * SavePresetSettings. Every CanExecute handler leaves the command disabled unless the application
 * status is Default, and Add and Open also need the main window's command chain to be in place.
 */
using System.Collections.Generic;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Common.Preset.Data;
using TELRIVIA.MLV5.Common.Preset.UI.View;
using System.Windows.Input;

namespace TELRIVIA.MLV5.MLPresetMaintenance.Preset.UI.View
{
    using static TELRIVIA.MLV5.MLPresetMaintenance.Manager;
    using Manager = TELRIVIA.MLV5.MLPresetMaintenance.Manager;
    using EnumApplicationStatus = TELRIVIA.MLV5.MLPresetMaintenance.App.EnumApplicationStatus;

    /// <summary>
    /// MLFileListViewModel
    /// </summary>
    public class MLFileListViewModel : MLFileListViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MLFileListViewModel"/> class.
        /// </summary>
        /// <param name="PresetMLFileList">Preset ml file list.</param>
        /// <param name="IsEditable">Is editable.</param>
        public MLFileListViewModel(EnumPresetMLFileList PresetMLFileList, bool IsEditable)
            : base( PresetMLFileList, IsEditable ) 
        {
        }

        /// <summary>
        /// Saves the preset settings.
        /// </summary>
        public override void SavePresetSettings()
        {
            // Persists the whole preset settings through Manager.Preset, so the one settings store
            // is written whichever list (layout or sort) this view model shows.
            Manager.Preset.SavePresetSettings();
        }

        #region Events
        /// <summary>
        /// Iss the window initialized.
        /// </summary>
        /// <returns><c>true</c>, if window initialized was ised, <c>false</c> otherwise.</returns>
        private bool IsWindowInitialized()
        {
            // Walks the chain Window, MainViewModel, FileCommand, FileOpenLayoutCommand in order
            // and stops at the first null, so the CanExecute handlers can dereference that chain
            // without a NullReferenceException while the window is still being built.
            if( null == Window )
            {
                return false;
            }
            if( null == Window.MainViewModel )
            {
                return false;
            }
            if( null == Window.MainViewModel.FileCommand )
            {
                return false;
            }
            if( null == Window.MainViewModel.FileCommand.FileOpenLayoutCommand )
            {
                return false;
            }
            return true;
        }
        #region Add Command
        /// <summary>
        /// Adds the command executed.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        protected override void AddCommandExecuted( object sender, ExecutedRoutedEventArgs e )
        {
            // Add passes a null parameter, whereas Open passes a path, so the main window's open
            // command runs without a preselected file.
            if( PresetMLFileType == EnumPresetMLFileList.LayoutFiles )
            {
                Window.MainViewModel.FileCommand.FileOpenLayoutCommand.Execute( null );
            }
            else
            {
                Window.MainViewModel.FileCommand.FileOpenSortCommand.Execute( null );
            }

            // The context menu is closed only after the open command has returned.
            CloseContextMenu();
        }

        /// <summary>
        /// Adds the command can execute.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        protected override void AddCommandCanExecute( object sender, 
            CanExecuteRoutedEventArgs e )
        {
            // Returning without setting e.CanExecute leaves it at its WPF default of false, so
            // each early return here disables Add.
            if( !IsWindowInitialized() )
            {
                return;
            }
            if( App.ApplicationStatus != EnumApplicationStatus.Default )
            {
                return;
            }
            // A list may forbid additions through PresetSettings even when the main window could
            // open a file; only when adding is allowed does the file-open command's own CanExecute
            // decide.
            if( PresetMLFileType == EnumPresetMLFileList.LayoutFiles )
            {
                if( !Manager.Preset.PresetSettings.IsAbleToAddLayout )
                {
                    return;
                }
                e.CanExecute = 
                    Window.MainViewModel.FileCommand.FileOpenLayoutCommand.CanExecute( null );
            }
            else
            {
                if( !Manager.Preset.PresetSettings.IsAbleToAddSort )
                {
                    return;
                }
                e.CanExecute =
                    Window.MainViewModel.FileCommand.FileOpenSortCommand.CanExecute( null );
            }
        }
        #endregion // Add Command

        #region Open Command
        /// <summary>
        /// Opens the command executed.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        protected override void OpenCommandExecuted( object sender,
            ExecutedRoutedEventArgs e )
        {
            // Forwards the selected entry's MLFilePath, so the main window opens that exact file;
            // OpenCommandCanExecute guarantees m_oSelectedMLFile is non-null before this runs.
            if( PresetMLFileType == EnumPresetMLFileList.LayoutFiles )
            {
                Window.MainViewModel.FileCommand.FileOpenLayoutCommand
                    .Execute( m_oSelectedMLFile.MLFilePath );
            }
            else
            {
                Window.MainViewModel.FileCommand.FileOpenSortCommand
                    .Execute( m_oSelectedMLFile.MLFilePath );
            }

            CloseContextMenu();
        }

        /// <summary>
        /// Opens the command can execute.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        protected override void OpenCommandCanExecute( object sender,
            CanExecuteRoutedEventArgs e )
        {
            if( !IsWindowInitialized() )
            {
                return;
            }
            if( App.ApplicationStatus != EnumApplicationStatus.Default )
            {
                return;
            }
            // Open needs a selected row because the executed handler reads
            // m_oSelectedMLFile.MLFilePath.
            if( null == m_oSelectedMLFile )
            {
                return;
            }
            if( PresetMLFileType == EnumPresetMLFileList.LayoutFiles )
            {
                e.CanExecute =
                    Window.MainViewModel.FileCommand.FileOpenLayoutCommand.CanExecute( null );
            }
            else
            {
                e.CanExecute =
                    Window.MainViewModel.FileCommand.FileOpenSortCommand.CanExecute( null );
            }
        }
        #endregion //  Open Command

        #region Delete Command
        /// <summary>
        /// Deletes the command executed.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        protected override void DeleteCommandExecuted( object sender,
            ExecutedRoutedEventArgs e )
        {
            // The menu is closed first, so it is already gone even when a later step returns
            // early.
            CloseContextMenu();

            MLFileListView view = null;
            if( PresetMLFileType == EnumPresetMLFileList.LayoutFiles )
            {
                view = Manager.Preset.LayoutListView;
            }
            else
            {
                view = Manager.Preset.SortListView;
            }
            
            // All selected rows are collected at once, so several files can be deleted in one
            // command.
            List<PresetMLFile> selectedMLFileList = view.GetSelectedRowMLFiles();

            /* 削除対象が開いているファイルの場合アンロードする */
            if( File.IsOpened )
            {
                // If one of the files about to be deleted is the file currently open, that file is
                // closed first. For example, with rows A and B selected and B open, B is closed,
                // the loop stops, and both rows are then deleted.
                foreach( PresetMLFile mlFile in selectedMLFileList )
                {
                    if( File.FilePath == mlFile.MLFilePath )
                    {
                        // A successful close only breaks out of the loop, and deletion continues
                        // below.
                        if( File.Close() == EnumResult.OK )
                        {
                            break;
                        }
                        // If closing the open file does not return OK, the whole delete is
                        // abandoned, so the list and the saved settings stay unchanged.
                        return;
                    }
                }
            }

            /* ファイル一覧から削除する */
            if( view.Delete( selectedMLFileList ) != EnumResult.OK )
            {
                // Settings are saved only after the list view reports OK, so a failed delete
                // leaves the persisted settings as they were.
                return;
            }

            Manager.Preset.SavePresetSettings();
        }

        /// <summary>
        /// Deletes the command can execute.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        protected override void DeleteCommandCanExecute( object sender,
            CanExecuteRoutedEventArgs e )
        {
            // Delete does not check IsWindowInitialized; its availability comes only from the
            // application status and the list view's own flag.
            if ( App.ApplicationStatus != EnumApplicationStatus.Default )
            {
                return;
            }

            // Reads the flag from the list view that matches this list type, the same view the
            // executed handler acts on.
            if( PresetMLFileType == EnumPresetMLFileList.LayoutFiles )
            {
                e.CanExecute = Manager.Preset.LayoutListView.IsDeleteCommandCanExecute;
            }
            else
            {
                e.CanExecute = Manager.Preset.SortListView.IsDeleteCommandCanExecute;
            }
        }
        #endregion // Delete Command

        #region IisEnabeled Command
        /// <summary>
        /// Iss the enabeled command executed.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        protected override void IsEnabeledCommandExecuted( object sender,
            ExecutedRoutedEventArgs e )
        {
            // Flips the enabled state of the current selection in the matching list view. The
            // change is saved straight away, so the toggle persists without any other save step.
            CloseContextMenu();

            if( PresetMLFileType == EnumPresetMLFileList.LayoutFiles )
            {
                Manager.Preset.LayoutListView.ChangeIsEnabeledState();
            }
            else
            {
                Manager.Preset.SortListView.ChangeIsEnabeledState();
            }

            // Saved unconditionally, because ChangeIsEnabeledState returns no result to check.
            Manager.Preset.SavePresetSettings();
        }

        /// <summary>
        /// Iss the enabeled command can execute.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        protected override void IsEnabeledCommandCanExecute( object sender,
            CanExecuteRoutedEventArgs e )
        {
            if ( App.ApplicationStatus != EnumApplicationStatus.Default )
            {
                return;
            }

            if( PresetMLFileType == EnumPresetMLFileList.LayoutFiles )
            {
                e.CanExecute = Manager.Preset.LayoutListView.IsIsEnabeledCommandCanExecute;
            }
            else
            {
                e.CanExecute = Manager.Preset.SortListView.IsIsEnabeledCommandCanExecute;
            }
        }
        #endregion // IsEnabeled Command

        #region ShowHelp Command
        /// <summary>
        /// Shows the help command.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        protected override void ShowHelpCommandExecuted(object sender,
            ExecutedRoutedEventArgs e)
        {
            CloseContextMenu();

            // Each list type opens its own help topic, chosen by the fixed key string passed to
            // HelpInfo.ShowHelp.
            if( PresetMLFileType == EnumPresetMLFileList.LayoutFiles )
            {
                Common.App.Data.HelpInfo.ShowHelp( "MLPresetMaintenance_List_LayoutFile" );
            }
            else
            {
                Common.App.Data.HelpInfo.ShowHelp( "MLPresetMaintenance_List_SortFile" );
            }
        }

        /// <summary>
        /// Shows the show help command can execute.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        protected override void ShowHelpCommandCanExecute(object sender,
            CanExecuteRoutedEventArgs e)
        {
            // Unlike the other CanExecute handlers, this one sets false explicitly, but the result
            // is the same: help is available only in the Default status.
            if (App.ApplicationStatus == EnumApplicationStatus.Default)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }
        #endregion // ShowHelp Command
        #endregion // Events
    }
}
