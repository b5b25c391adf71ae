/*
 * Handles publishing to the shared folder, restoring from backups and saving under a new name, and
 * builds the set of related files that are copied with a save to a set location.
 * PublishToPublicFolder checks the service and a password dialog, optionally asks to save the
 * design-folder copy, and then hands off to SaveFileToServer. RestoreFromBackup lists backups,
 * filters them by age and opens the chosen one on a worker task while a progress window blocks the
 * main window. RestoreMainMLFile later reopens the main file and resets the backup counter. SaveAs
 * writes a clone of MLFile under the auto-save lock, copies the same settings back onto MLFile
 * once the write succeeds, and adopts the new stream. CanUploadRelatedFiles uses
 * GetUploadRelatedFiles to decide whether the related files may be uploaded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.UI.Dialog;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.File.UI.Dialog;
using TELRIVIA.MLV5.Common.MLFileManager;
using TELRIVIA.MLV5.Common.Transfer.UI.ViewModel;
using TELRIVIA.MLV5.Controls;
using ManagerBase = TELRIVIA.MLV5.Common.File.ManagerBase;
using Library = TELRIVIA.MLV5.Common.File.Library;
using MLFileManager = TELRIVIA.MLV5.Common.MLFileManager;

namespace TELRIVIA.MLV5.MLDesign.File
{
    /// <summary>
    /// MLDesign用ファイル管理クラスを提供する
    /// </summary>
    public partial class Manager : ManagerBase
    {
        /// <summary>
        /// 共通保管フォルダに保存する
        /// </summary>
        /// <returns>処理結果</returns>
        public EnumResult PublishToPublicFolder()
        {
            try
            {
                // The service check comes first, so when it fails the user gets a warning and
                // Cancel, and no password dialog is opened.
                if (!ServiceManager.IsRunning())
                {
                    MessageBoxBase.ShowWarnningLevelMessage(
                        base.GetString("MessageBoxText.W_MLFileManagerServiceNotRunning"),
                        MessageBoxButton.OK,
                        null,
                        "#AppName#");
                    return EnumResult.Cancel;
                }

                PublishPassword oPasswordDialog = new PublishPassword();
                // A cancelled or failed password check returns Cancel and saves nothing.
                if (oPasswordDialog.ShowDialog() != EnumResult.OK)
                {
                    return EnumResult.Cancel;
                }
                
                // The flag stays false unless a file being edited, not created new, lies in the
                // design folder and the user answers Yes to saving it before publishing.
                bool isOpendRecentFileMode = false;
                if (IsEditing && OpenState != EnumOpenState.CreateNew && MLFileManager.CommonIO.IsItemInDesignFolder(FilePath))
                {
                    isOpendRecentFileMode = MessageBoxBase.ShowQuestionLevelMessage(
                        base.GetString("MessageBoxText.Q_EditSaveDesignFileBeforePublish"),
                        MessageBoxButton.YesNo,
                        null,
                        "#AppName#") == MessageBoxResult.Yes;
                }

                // SaveFileToServer receives true as its first argument, and its result is returned
                // unchanged to the caller.
                return SaveFileToServer(true, isOpendRecentFileMode);
            }
            catch (Exception ex)
            {
                // Any exception is reported through HandleException, and the caller sees it as a
                // plain Cancel.
                this.HandleException(ex);
                return EnumResult.Cancel;
            }
        }

        /// <summary>
        /// バックアップファイルからリストアを行います。
        /// </summary>
        /// <returns></returns>
        public async Task RestoreFromBackup()
        {
            try
            {
                // Backup paths are looked up for the current file and login. A null result leaves
                // the list empty, and the dialog then opens with no entries.
                var backups = MLFileBackupUtility.GetBackupFiles(this.FilePath, this.LoginId, true);
                List<FileInfo> files = new List<FileInfo>();
                if (backups != null)
                {
                    foreach (var bk in backups)
                    {
                        var fiBackup = new FileInfo(bk);
                        try
                        {
                            // For a backup on the server, the listed time is taken from its
                            // metadata's UpdatedAt converted to local time. Assigning
                            // LastWriteTime on the FileInfo also sets that time on the file
                            // itself, and the retention filter below uses it.
                            if (MLFileManager.CommonIO.IsItemInServer(bk))
                            {
                                var uah = MLFileMetadata.Load(bk);
                                if (uah != null)
                                {
                                    fiBackup.LastWriteTime = uah.UpdatedAt.Value.ToLocalTime();
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                        // Failures while reading metadata or setting the time are swallowed,
                        // including an UpdatedAt with no value, so the backup is still listed with
                        // its own file time.
                        files.Add(fiBackup);
                    }
                }
                // TimeSpan.Days truncates to whole days. With MaxRetentionDayCount 7, a backup 6
                // days 23 hours old gives 6 and stays in the list, while one 7 days old gives 7
                // and is dropped.
                files = files.Where(f => (DateTime.Now.Subtract(f.LastWriteTime).Days < MLDesign.Manager.App.MaintenanceSettings.BackupSettings.MaxRetentionDayCount)).ToList();
                RestoreFromBackup oRestoreFromBackupDialog = new RestoreFromBackup(files);
                oRestoreFromBackupDialog.ShowDialog();
                // An empty or whitespace selection, as when the dialog is closed without a choice,
                // ends the method with nothing changed.
                if (!string.IsNullOrWhiteSpace(oRestoreFromBackupDialog.SelectedBackupFilePath))
                {
                    if (IsEditing)
                    {
                        // Cancel aborts the restore. Yes first saves the current edits, to the
                        // server if the file is saved there and locally otherwise. No falls
                        // through and restores without saving.
                        switch (MessageBoxBase.ShowQuestionLevelMessage(base.GetString("MessageBoxText.Q_SaveBeforeRestoringBackup"), MessageBoxButton.YesNoCancel, null, "#AppName#"))
                        {
                            case MessageBoxResult.Cancel:
                                return;
                            case MessageBoxResult.Yes:
                                if (MLDesign.Manager.File.IsSavedOnServer)
                                {
                                    MLDesign.Manager.File.OverwriteServerFile(true);
                                }
                                else
                                {
                                    MLDesign.Manager.File.Save(false, false);
                                }
                                break;
                        }
                    }

                    // The progress window disables the main window. When Open returns OK, this
                    // method leaves the window shown and IsRestoring set to true. Both are undone
                    // here only when Open fails.
                    this.Show_RestoreProgessMessage();
                    IsRestoring = true;
                    EnumResult result = EnumResult.OK;
                    // Open runs on a thread-pool thread so the UI thread can keep drawing the
                    // progress window. The result is captured by the lambda and read only after
                    // the await, when the task has finished.
                    await Task.Run(() =>
                        {
                            result = this.Open(oRestoreFromBackupDialog.SelectedBackupFilePath, this.FileType, true, false, false, false, bRestoreFromBackup: true);
                        });
                    if (result != EnumResult.OK)
                    {
                        this.Close_RestoreProgressMessage();
                        IsRestoring = false;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
        /// <summary>
        /// リストアの進捗表示をします。
        /// </summary>
        public void Show_RestoreProgessMessage()
        {
            // The main window is disabled before the progress window appears, so it takes no input
            // during the restore.
            MLDesign.Manager.App.MainWindow.IsEnabled = false;

            // A progress window that is still loaded from an earlier call is closed first, so the
            // field holds only one window.
            if (m_oRestoreProgressMessage != null && m_oRestoreProgressMessage.IsLoaded)
            {
                m_oRestoreProgressMessage.Close();
            }
            m_oRestoreProgressMessage = new ProgressMessage(
                MLDesign.Manager.App.Name,
                base.GetString("MessageBoxText.W_RestoringFile"));

            // The close button is hidden, so the user cannot dismiss the progress window while the
            // restore runs.
            m_oRestoreProgressMessage.UpdateCloseButtonVisibility(false);
            m_oRestoreProgressMessage.Show();
        }
        /// <summary>
        /// リストアの進捗表示を終了する
        /// </summary>
        public void Close_RestoreProgressMessage()
        {
            // The main window is re-enabled even when the field is already null, so a second call
            // still returns input to the window.
            MLDesign.Manager.App.MainWindow.IsEnabled = true;
            if (m_oRestoreProgressMessage == null)
            {
                return;
            }
            m_oRestoreProgressMessage.Close();
            m_oRestoreProgressMessage = null;
        }
        /// <summary>
        /// リストアを試みて本ファイルを開いていたらリストアを行います。
        /// </summary>
        public void RestoreMainMLFile()
        {
            // Nothing happens unless a backup state manager exists, it reports an opened backup,
            // and the main file still exists on disk.
            if (BackupFileStateManager == null) return;
            if (!BackupFileStateManager.IsOpened) return;
            if (!System.IO.File.Exists(BackupFileStateManager.MainMLFilePath)) return;

            try
            {
                var currentFilePath = this.FilePath;
                // Dispatcher.Invoke runs Close on the UI thread and blocks until it returns, so
                // the backup is closed before the main file is opened.
                MLDesign.Manager.App.MainWindow.Dispatcher.Invoke(() =>
                { 
                    Close();
                });
                IsRestoring = false;
                Open(BackupFileStateManager.MainMLFilePath);
                if (MLFile != null && MLFile.BackupSettings != null)
                {
                    string lastBackFile = currentFilePath;

                    var files = MLFileBackupUtility.GetBackupFiles(BackupFileStateManager.MainMLFilePath, this.LoginId, true);
                    // Example with MaxFileCount 5: five backups mean the number is taken from the
                    // path that was open before Close. Three backups mean the number is taken from
                    // the last path listed, and an empty list gives null, which leaves the number
                    // at -1.
                    if (files.Count() == MLDesign.Manager.App.MaintenanceSettings.BackupSettings.MaxFileCount)
                    {
                        //ファイル数が規定値であればCurrentNoはリストアファイルになる。
                        lastBackFile = currentFilePath;
                    }
                    else
                    {
                        //ファイル数が規定値未満であれば落ちておらず一番新しいバックアップファイルになる
                        lastBackFile = files.LastOrDefault();
                    }
                    int backupCurrentNo = -1;
                    if (!string.IsNullOrWhiteSpace(lastBackFile))
                    {
                        var ext = System.IO.Path.GetExtension(lastBackFile);
                        int num;
                        // "name.bak3" gives the extension ".bak3", then "3", then 3. A bare ".bak"
                        // leaves an empty string that fails to parse. StartsWith ignores case but
                        // Replace does not, so ".BAK3" also stays at -1.
                        if (ext.StartsWith(".bak", StringComparison.InvariantCultureIgnoreCase) && int.TryParse(ext.Replace(".bak", string.Empty), out num))
                        {
                            backupCurrentNo = num;
                        }
                    }
                    // When no number can be read, CurrentNo is set to 1.
                    if (backupCurrentNo == -1)
                    {
                        //バックアップファイルの中身を確認しても正体が分からないのでバックアップ開始時のFileNameCounter.ValueをCurrentNoに指定しておく。
                        backupCurrentNo = 1;
                    }

                    MLFile.BackupSettings.CurrentNo = backupCurrentNo;
                }
                // The state manager is cleared only on success, so later calls stop at the
                // IsOpened guard. When an exception occurs, both values stay set.
                BackupFileStateManager.IsOpened = false;
                BackupFileStateManager.MainMLFilePath = null;
            }
            catch (Exception ex)
            {
                // The exception is reported on the UI thread because this method may be running on
                // another thread.
                MLDesign.Manager.App.MainWindow.Dispatcher.Invoke(() => 
                {
                    HandleException(ex);
                });
            }
            finally
            {
                // IsRestoring is cleared in every outcome, including after an exception.
                IsRestoring = false;
            }
        }
        /// <summary>
        /// 画面上データを新規にファイルを作成し、新規に保存する
        /// </summary>
        /// <param name="sSpecifiedFileNameForSas">SASフォルダで上書き保存する場合に指定するファイル名</param>
        /// <param name="oTargetSasFile">SASフォルダの上書き保存先の親フォルダViewModel</param>
        /// <param name="sSaveTargetPath">保存先のフルパス</param>
        /// <param name="sSaveTargetDirectory">保存先のディレクトリ</param>
        /// <param name="bSkipBackup">バックアップ作成をスキップするかどうか</param>
        /// <param name="bIsSaveLocalFileToServer">ローカルのファイルをサーバにアップロードする保存かどうか</param>
        /// <param name="bCompleteUploadRelatedFile">関連ファイルの更新を呼び出し側のメソッドで実施するかどうか</param>
        /// <returns>処理結果</returns>
        public EnumResult SaveAs(string sSpecifiedFileNameForSas = null, SasFileViewModel oTargetSasFile = null, string sSaveTargetPath = null, string sSaveTargetDirectory = null, bool bSkipBackup = false, bool bIsSaveLocalFileToServer = false, bool bCompleteUploadRelatedFile = false, bool isSaveForRestore = false)
        {
            // sMessage is reused as the out message of several calls, and only the value from the
            // most recent call is shown.
            string sMessage = null;

            // This holds the stream the save writes to. The finally block closes it unless it is
            // the manager's own stream, and after success it is set to null so the adopted stream
            // stays open.
            FileStream oFileStream = null;
            EnumResult eEnumResult = EnumResult.OK;
            try
            {
                // Holding the auto-save lock and calling Wait keeps auto-save out while this save
                // runs. m_oAutoSave.Start is reached only on the success path, not after any
                // Cancel or exception.
                lock (m_oAutoSave.LockObject)
                {
                    m_oAutoSave.Wait();

                    //保存時の設定がある場合
                    bool bSaveSettingInfoExist = false;
                    MLFile oSaveSettingFile = null;
                    // A caller-supplied path means no dialog is shown. Any file already at that
                    // path is loaded so its BackupSettings can replace those of the file being
                    // written, and a failed load leaves null and changes nothing.
                    if (!string.IsNullOrWhiteSpace(sSaveTargetPath))
                    {
                        bSaveSettingInfoExist = true;
                        string sMessageForLoadMLFile;
                        oSaveSettingFile = Library.LoadMLFile(sSaveTargetPath, out sMessageForLoadMLFile);
                    }

                    // Unlike the later failure checks, this warning is shown even when
                    // isSaveForRestore is true.
                    if (!IsOpened)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(
                            base.GetString("MessageBoxText.W_NotOpened"),
                            MessageBoxButton.OK,
                            null,
                            "#AppName#");

                        return EnumResult.Cancel;
                    }

                    // When isSaveForRestore is true, this and later failures return Cancel without
                    // showing any message.
                    if (!this.CanSave(out sMessage))
                    {
                        if (!isSaveForRestore)
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(
                           sMessage,
                           MessageBoxButton.OK,
                           null,
                           "#AppName#");
                        }
                        return EnumResult.Cancel;
                    }

                    //互換ファイルとして保存したかどうかのフラグ
                    bool bIsSaveAsCompatibleFile = false;
                    // The flag is reset on every call. It is set only when the file was not
                    // created new, the second and third tuple items differ, and the format item is
                    // EnumMLFileFormat.MLV5.
                    MLDesign.Manager.File.IsSaveAsLatestMLV5FileVersion = false;
                    var offset = MLFile.GetFileFormatFileVersion();
                    if (!IsOpenedAsCreateNew)
                    {
                        if (OpenState != EnumOpenState.CreateNew)
                        {
                            if (offset.Item3 != offset.Item2)
                            {
                                if (offset.Item1 == EnumMLFileFormat.MLV5)
                                {
                                    bIsSaveAsCompatibleFile = true;
                                    MLDesign.Manager.File.IsSaveAsLatestMLV5FileVersion = true;
                                }
                            }
                        }
                    }

                    string sFilePath = string.Empty;
                    if (!bSaveSettingInfoExist)
                    {
                        // The dialog is prefilled with the current file name without its extension
                        // unless the file is new.
                        CustomSaveFileDialog oDialog = CustomSaveFileDialog.Create(this.GetSaveFileDialogType());
                        oDialog.Filter = Library.GetFilter(this.FileType);
                        if (this.OpenState != EnumOpenState.CreateNew)
                        {
                            oDialog.FileName = Path.GetFileNameWithoutExtension(this.m_sFilePath);
                        }

                        // The loop repeats the dialog until it returns a non-empty name. A dialog
                        // result of Cancel ends the save.
                        while (true)
                        {
                            // This branch applies only to a new file with a given name, and then
                            // oTargetSasFile is required. For a file, its parent's directory is
                            // used. For example, a FullDirectory of "/a/b" becomes "a/b", while
                            // "/" becomes empty, which gives the base folder itself.
                            if (!string.IsNullOrWhiteSpace(sSpecifiedFileNameForSas) && this.OpenState == EnumOpenState.CreateNew)
                            {
                                if (oTargetSasFile == null)
                                {
                                    throw new InvalidOperationException();
                                }

                                string sSubPath = string.Empty;
                                if (oTargetSasFile.IsFile)
                                {
                                    sSubPath = oTargetSasFile.Parent.FullDirectory;
                                }
                                else
                                {
                                    sSubPath = oTargetSasFile.FullDirectory;
                                }

                                if (!string.IsNullOrWhiteSpace(sSubPath))
                                {
                                    if (sSubPath == "/")
                                    {
                                        sSubPath = string.Empty;
                                    }
                                    else sSubPath = sSubPath.Substring(1);       //先頭の / を除外する
                                }

                                string sSasFolderPath = Path.Combine("C:\\TELRIVIA\\MLV6\\SAS\\Home", sSubPath);
                                if (!Directory.Exists(sSasFolderPath))
                                {
                                    // The target folder is created when missing, and the break
                                    // skips the dialog entirely.
                                    Directory.CreateDirectory(sSasFolderPath);
                                }

                                sFilePath = Path.Combine(sSasFolderPath, sSpecifiedFileNameForSas);
                                break;
                            }

                            // Dispatcher.Invoke shows the dialog on the UI thread and blocks until
                            // it closes, so eEnumResult is already set when it is tested.
                            MLDesign.Manager.App.MainWindow.Dispatcher.Invoke(() =>
                            {
                                eEnumResult = oDialog.ShowDialog(Application.Current.MainWindow);
                            });
                            if (eEnumResult == EnumResult.Cancel)
                            {
                                return EnumResult.Cancel;
                            }
                            sFilePath = oDialog.FileName;
                            if (!string.IsNullOrWhiteSpace(sFilePath)) break;
                        }
                    }
                    else
                    {
                        sFilePath = sSaveTargetPath;
                    }
                    // The warning text is the default message of PathTooLongException.
                    if (MLFileManager.CommonIO.IsPathTooLongIncludingBuffer(sFilePath))
                    {
                        if (!isSaveForRestore)
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(
                                new PathTooLongException().Message,
                                MessageBoxButton.OK,
                                null,
                                "#AppName#");
                        }
                        return EnumResult.Cancel;
                    }

                    // Only Cancel blocks the save here. Error, which is returned when the service
                    // is not running, lets the save continue.
                    if (bSaveSettingInfoExist && this.CanUploadRelatedFiles(this.MLFile, sSaveTargetDirectory) == EnumResult.Cancel)
                    {
                        if (!isSaveForRestore)
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(
                                base.GetString("MessageBoxText.W_CannotUploadRelatedFiles"),
                                MessageBoxButton.OK,
                                null,
                                "#AppName#");
                        }
                        return EnumResult.Cancel;
                    }

                    //上書き保存かどうかのフラグ
                    bool bIsOverwriteSave = false;
                    bool bUseBackupSetting = false;
                    // Backups are used only when backup settings exist and are enabled.
                    if (MLDesign.Manager.App.MaintenanceSettings.BackupSettings != null)
                    {
                        bUseBackupSetting = MLDesign.Manager.App.MaintenanceSettings.BackupSettings.IsEnabled;
                    }

                    // Saving to the open file's own path while it is opened with edit OK counts as
                    // an overwrite and reuses the manager's stream.
                    if (this.IsOpened && Library.EqualsFilePath(this.FilePath, sFilePath) && this.m_eOpenState == EnumOpenState.OpenedEditOK)
                    {
                        oFileStream = this.m_oFileStream;
                        bIsOverwriteSave = true;
                    }


                    // Any other target gets a new edit-mode stream, and its parent directory is
                    // created first. A null stream is reported with the lock message and ends the
                    // save.
                    if (oFileStream == null || (oFileStream != null && !string.Equals(oFileStream.Name, sFilePath)))
                    {
                        string parentPath = Path.GetDirectoryName(sFilePath);
                        if (!Directory.Exists(parentPath))
                        {
                            Directory.CreateDirectory(parentPath);
                        }
                        oFileStream = Library.OpenMLFile(sFilePath, EnumOpenMode.Edit, out sMessage);
                        if (oFileStream == null)
                        {
                            if (!isSaveForRestore)
                            {
                                MessageBoxBase.ShowWarnningLevelMessage(
                                    base.GetString("MessageBoxText.W_LockError", sMessage),
                                    MessageBoxButton.OK,
                                    null,
                                    "#AppName#");
                            }
                            return EnumResult.Cancel;
                        }
                    }

                    //バックアップ
                    if (bUseBackupSetting)
                    {
                        // On an overwrite, the backup is taken from the current stream and the
                        // in-memory MLFile before the new content is written, unless bSkipBackup
                        // is set.
                        if (bIsOverwriteSave)
                        {
                            if (!bSkipBackup)
                            {
                                this.Backup(this.FilePath, oFileStream,  this.MLFile);
                            }
                        }
                        else
                        {
                            // For a non-overwrite save, CurrentNo is reset when the new stream's
                            // name equals the current stream's name, ignoring case.
                            if (this.m_oFileStream != null)
                            {
                                //別名で保存後、最初の保存を行った際は、CurrentNoをリセットしておく
                                if (string.Equals(oFileStream.Name, this.m_oFileStream.Name, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    MLFile.BackupSettings.ResetCurrentNo();
                                }
                            }
                        }
                    }

                    // The clone carries the output-only changes: format name, version, history,
                    // removal of unused info and path settings. MLFile itself is changed only
                    // after the write succeeds.
                    MLFile oSaveFile = this.MLFile.Clone() as MLFile;
                    //Save時にのみ使用するファイル形式とファイルバージョンの値を指定する
                    oSaveFile.CreatorProductName = MLFile.FileInfoSettings.FileFormat.ToString();
                    oSaveFile.FileVersion = (int)MLFile.FileInfoSettings.OutputFileVersion;
                    //ファイルのバージョンがV6.1.5以降はMLファイル独自のバージョン情報を持たせる
                    if (oSaveFile.CreatorProductName == EnumMLFileFormat.MLV6.ToString())
                    {
                        oSaveFile.FileVersion = MLFile.ApplicationFileVersion;
                        oSaveFile.MLFileVersion = (int)MLFile.FileInfoSettings.OutputFileVersion;
                    }
                    if (bIsSaveAsCompatibleFile)
                    {
                        oSaveFile.CreatorProductName = EnumMLFileFormat.MLV5.ToString();
                        oSaveFile.FileVersion = 30;
                    }

                    // One history item is created here, applied to the clone now and to MLFile
                    // after success, so both carry the same entry.
                    UpdateHistoryItem oUpdateHistoryItem = CreateUpdateHistoryItem(oSaveFile.FileInfoSettings, false);
                    oSaveFile.SetUpdateHistory(oUpdateHistoryItem);
                    oSaveFile.RemoveUnusedInfobySave();

                    if (oSaveSettingFile != null) oSaveFile.BackupSettings = oSaveSettingFile.BackupSettings;

                    // The written path is the stream's name, or the caller's path when one was
                    // given.
                    string sSaveFilePath = oFileStream.Name;
                    if (bSaveSettingInfoExist) sSaveFilePath = sFilePath;
                    this.SavingFilePath = sSaveFilePath;


                    // Uses the non-short-circuit &, which gives the same result here. A new file
                    // saved to a set location gets the target directory for both path settings,
                    // while other saves pass the current Folder and then the target directory.
                    if (OpenState == EnumOpenState.CreateNew & bSaveSettingInfoExist)
                    {
                        oSaveFile.UpdatePathSetting(Path.GetDirectoryName(sSaveFilePath), Path.GetDirectoryName(sSaveFilePath));
                    }
                    else
                    {
                        oSaveFile.UpdatePathSetting(this.Folder, Path.GetDirectoryName(sSaveFilePath));
                    }

                    #region 保存先を指定して保存する場合、UIスレッドで処理が必要な関連ファイル更新処理を実施する

                    // Related files are uploaded on the UI thread before the file is written,
                    // unless bCompleteUploadRelatedFile says the caller does it.
                    if (bSaveSettingInfoExist && !bCompleteUploadRelatedFile)
                    {
                        MLDesign.Manager.App.MainWindow.Dispatcher.Invoke(() =>
                        {
                            this.UploadRelatedFiles(oSaveFile, sSaveTargetDirectory, bIsSaveLocalFileToServer);
                        });
                    }

                    #endregion

                    // When the write fails, MLFile still holds its earlier values because only the
                    // clone was changed, and the finally block closes the stream if it was opened
                    // here.
                    if (Library.SaveMLFile(oFileStream, oSaveFile, out sMessage) != EnumSaveResult.OK)
                    {
                        if (!isSaveForRestore)
                        {
                            MessageBoxBase.ShowErrorLevelMessage(
                                base.GetString("MessageBoxText.E_SaveError", sMessage),
                                MessageBoxButton.OK,
                                null,
                                "#AppName#");
                        }
                        return EnumResult.Cancel;
                    }

                    // The same history, version and path changes are now applied to MLFile, so the
                    // in-memory file matches what was written.
                    this.MLFile.SetUpdateHistory(oUpdateHistoryItem);
                    //ファイルバージョンの値も再設定する
                    MLFile.CreatorProductName = MLFile.FileInfoSettings.FileFormat.ToString();
                    MLFile.FileVersion = (int)MLFile.FileInfoSettings.OutputFileVersion;
                    //ファイルバージョンがV6.1.5以降はMLファイル独自のバージョン情報を持たせる
                    if (MLFile.CreatorProductName == EnumMLFileFormat.MLV6.ToString())
                    {
                        MLFile.FileVersion = MLFile.ApplicationFileVersion;
                        MLFile.MLFileVersion = (int)MLFile.FileInfoSettings.OutputFileVersion;
                    }
                    if (bIsSaveAsCompatibleFile)
                    {
                        MLFile.CreatorProductName = EnumMLFileFormat.MLV5.ToString();
                        MLFile.FileVersion = 30;
                    }

                    if (OpenState == EnumOpenState.CreateNew & bSaveSettingInfoExist)
                    {
                        MLFile.UpdatePathSetting(Path.GetDirectoryName(sSaveFilePath), Path.GetDirectoryName(sSaveFilePath));
                    }
                    else
                    {
                        MLFile.UpdatePathSetting(this.Folder, Path.GetDirectoryName(sSaveFilePath));
                    }
                    // The out message from updating the recent files list is not shown.
                    this.UpdateRecentFiles(sSaveFilePath, out sMessage);

                    string LastFilePath = this.FilePath;

                    // The manager adopts the new path and stream with state OpenedEditOK. Setting
                    // the local to null below stops the finally block from closing the stream.
                    this.SetMyField(EnumOpenState.OpenedEditOK, sSaveFilePath, this.FileType, this.MLFile, false, oFileStream, this.m_oGlobalFile, this.m_oGlobalFileStream);

                    oFileStream = null;
                    IsOpenedAsCreateNew = false;

                    // Listeners receive both the previous and the new path, and then auto-save
                    // resumes.
                    this.NotifySavedAs(LastFilePath, sSaveFilePath, this.MLFile);
                    this.m_oAutoSave.Start();

                    return EnumResult.OK;
                }
            }
            catch (Exception ex)
            {
                // The exception is reported on the UI thread because SaveAs may run on another
                // thread.
                MLDesign.Manager.App.MainWindow.Dispatcher.Invoke(() =>
                {
                    HandleException(ex);
                });
                
                return EnumResult.Cancel;
            }
            finally
            {
                // This closes only a stream opened by this call that was not adopted.
                if (oFileStream != null && !oFileStream.Equals(this.m_oFileStream))
                {
                    Library.CloseMLFile(oFileStream);
                }
            }

        }
        
        #region Private Method

        #region 関連ファイル更新

        /// <summary>
        /// 関連ファイルを行番号を算出キーにまとめて取得する
        /// </summary>
        /// <param name="oSaveFile">上書き保存用のMLファイルの実体情報</param>
        /// <param name="sSaveTargetDirectory">上書き保存用のコピー先とするディレクトリのパス</param>
        /// <param name="bResetGlobalFilePath">共通記入情報ファイルのKeyのFilePathをValueと等しいファイル名に修正するかどうか。通常true、共通記入データ保管から取得する場合に、共通記入ファイルを印面データと位置付けを合わせた場所に対して保存する際はfalse</param>
        /// <returns>行番号を算出キーに、アップロードする関連ファイルのMLFile.Path情報、上書き保存時にアップロードを行うサーバ上のパスを複合KeyのValueにもつ辞書型の情報</returns>
        private Dictionary<string,string> GetUploadRelatedFiles(MLFile oSaveFile, string sSaveTargetDirectory,bool bResetGlobalFilePath)
        {
            // A whitespace directory is rejected with ArgumentNullException, just like a null
            // file.
            if (oSaveFile == null) throw new ArgumentNullException("oSaveFile");
            if (string.IsNullOrWhiteSpace(sSaveTargetDirectory)) throw new ArgumentNullException("sSaveTargetDirectory");

            // "a/b" becomes "/a/b/", and the path passed to GetFullPath ends in a separator.
            // Path.GetDirectoryName of such a path drops only that trailing separator, so
            // targetFolder is the target directory itself.
            if (!sSaveTargetDirectory.StartsWith("/")) sSaveTargetDirectory = "/" + sSaveTargetDirectory;
            if (!sSaveTargetDirectory.EndsWith("/")) sSaveTargetDirectory += "/";

            string sLullPath = MLFileManager.CommonIO.GetFullPath(sSaveTargetDirectory.Replace('/', '\\'));
            string targetFolder = Path.GetDirectoryName(sLullPath);    //Program Files(x86)～を含むパス。
            string design_folder = Path.GetDirectoryName(FilePath);
            Dictionary<string, string> dicRelatedFilePaths = new Dictionary<string, string>();
            try
            {
                var hasGiFilePath = false;
                // Uses the non-short-circuit &. The value is true only for a new file when the
                // global information setting may be rewritten, and it is passed to
                // GetReferFileNames.
                bool bIsSasFile = OpenState == EnumOpenState.CreateNew & bResetGlobalFilePath;  //⇐true：SASファイルの状態で共通記入ファイル保管に対して更新
                if (oSaveFile.DesignSettings != null && !string.IsNullOrWhiteSpace(oSaveFile.DesignSettings.GlobalInformationFile))
                {
                    hasGiFilePath = true;
                    string giFilePath = oSaveFile.DesignSettings.GlobalInformationFile; 
                    #region 共通記入ファイルパス取得
                    // A relative global information path is resolved from the design's global
                    // information path for a new file, and otherwise against the current file's
                    // folder.
                    if (!Path.IsPathRooted(giFilePath))
                    {
                        //編集中の時は保管場所から
                        if (OpenState == EnumOpenState.CreateNew)
                        {
                            //このファイルを開いて保存する時は、編集状態を終了して保管フォルダを参照して取得する
                            giFilePath = MLDesign.Manager.Design.GetGlobalInformationPath();
                        }
                        else
                        {
                            giFilePath = LibString.GetRootedPathFromBaseFolder(Path.GetDirectoryName(FilePath), oSaveFile.DesignSettings.GlobalInformationFile);
                        }

                    }
                    string outFilePath;
                    // A global information file on the server maps to itself. Otherwise its target
                    // is re-based on targetFolder. For a new file the target becomes its file name
                    // directly under the target directory, and the setting in oSaveFile is cut to
                    // that bare name when bResetGlobalFilePath is true.
                    if (MLFileManager.CommonIO.IsItemInServer(giFilePath))
                    {
                        outFilePath = giFilePath;   //保管場所のものを共通記入ファイルとして設定
                    }
                    else
                    {
                        //targetFolder：操作を行うフォルダを基点に、そこからの相対パスから、新しいフォルダ構成での共通記入ファイルのパスを算出
                        outFilePath = LibString.GetRootedPathFromBaseFolder(targetFolder, oSaveFile.DesignSettings.GlobalInformationFile);
                        if (OpenState == EnumOpenState.CreateNew)
                        {
                            //アップロード先に対する取得中の共通記入ファイル設定を、SASファイルの場合のみ書き換える

                            /*　SASフォルダにおいて保管ファイルのまま操作する場合、印面データの下にある共通記入データは保管ファイルから除外したくないが、
                             *    既存の設計データから、共通記入データを設定している場合は、この手間を加える。
                             *    上書き保存時はパスが存在しないので編集中の既存ファイルから、パスを算出できるようにする。
                             *    →アップロードが終了しても（編集中かつ保管場所を参照にしてアップロードが終了した場合でも保存時のアップロードは同じバスを参照してアップロードする。
                             *   
                             */
                            outFilePath = Path.Combine(MLFileManager.CommonIO.GetFullPath(sSaveTargetDirectory.TrimStart(new []{'/'}).Replace('/', '\\')), Path.GetFileName(outFilePath));
                            if (bResetGlobalFilePath)
                            {
                                oSaveFile.DesignSettings.GlobalInformationFile = Path.GetFileName(outFilePath);
                            }
                        }
                    }
                    // The dictionary is still empty here, so this first Add cannot meet a
                    // duplicate key.
                    dicRelatedFilePaths.Add(giFilePath, outFilePath); 
                    #endregion
                }

                //保管場所から取得している場合に、保管ファイル以下の場所を検索して取得するのを防ぐため、専用のメソッドを使用して取得する
                IEnumerable<string> referfiles = oSaveFile.GetReferFileNames(bIsSasFile);
                // Example: "mask\m.png" is read from <design folder>\mask\m.png and goes to
                // <target>\mask\m.png. A rooted "D:\x\m.png" is read from that absolute path but
                // goes to <target>\m.png. Only sources that exist are added, and the first entry
                // wins on a duplicate.
                foreach (string referfile in referfiles)
                {
                    string targetFilePath = referfile;
                    //マスクファイル、見本データ、TTPファイルは印面データに同梱されるため、フォルダ形式を考慮しディレクトリ名を前置するようにする
                    if (Path.IsPathRooted(targetFilePath))
                    {
                        targetFilePath = Path.GetFileName(targetFilePath);
                    }
                    string design_targetFilePath = LibString.GetRootedPathFromBaseFolder(design_folder,targetFilePath);
                    if (Path.IsPathRooted(referfile)) design_targetFilePath = referfile; //アップデートも考慮して ベースが絶対パスで登録されているものは絶対パスのまま使う
                    if(System.IO.File.Exists(design_targetFilePath)) // アップロード対象は印面データ格納先にあるのでそこから
                    {
                        string fullTargetPath = Path.GetFullPath(Path.Combine(sLullPath, targetFilePath));
                        if(!dicRelatedFilePaths.ContainsKey(design_targetFilePath)) dicRelatedFilePaths.Add(design_targetFilePath, fullTargetPath);
                    }
                }

                //共通記入ファイルに存在しているファイルパスを取得する
                if (hasGiFilePath)
                {
                    // The global information file is loaded from its path relative to the current
                    // file. Its references are resolved against its own folder and their targets
                    // against its folder under targetFolder, and for a new file they are placed
                    // flat in the target directory.
                    var basefolder = Path.GetDirectoryName(LibString.GetRootedPathFromBaseFolder(Path.GetDirectoryName(FilePath), oSaveFile.DesignSettings.GlobalInformationFile));    //コピー対象のサーバのパスまたは赤枠にある共通記入ファイルを指定する場合はそのフォルダ
                    var targetFolder_folder = Path.GetDirectoryName(LibString.GetRootedPathFromBaseFolder(targetFolder, oSaveFile.DesignSettings.GlobalInformationFile)); //⇐　操作を行うフォルダを基点に、そこからの相対パスから、共通記入ファイルを読み込む場所を指定：SAS以下は中に同じフォルダが見つかる。
                    string message;
                    var a_gi_file = Library.LoadMLFile(LibString.GetRootedPathFromBaseFolder(Path.GetDirectoryName(FilePath), oSaveFile.DesignSettings.GlobalInformationFile), out message);
                    if (a_gi_file != null)
                    {
                        foreach (var file in a_gi_file.GetReferFileNames(false))
                        {
                            var design_targetFilePath = LibString.GetRootedPathFromBaseFolder(basefolder, file);
                            if (System.IO.File.Exists(design_targetFilePath)) // アップロード対象は印面データ格納先にあるのでそこから
                            {
                                var fullTargetPath = Path.GetFullPath(Path.Combine(targetFolder_folder, file));
                                if(OpenState == EnumOpenState.CreateNew) fullTargetPath = Path.Combine(MLFileManager.CommonIO.GetFullPath(sSaveTargetDirectory.TrimStart(new[] {'/'}).Replace('/', '\\')), Path.GetFileName(fullTargetPath));
                                //代入先に複合キーが登録されていれば、共通記入の相対パスと合わせて追加しない（マスクファイルに存在する場合を考慮し）
                                if (!dicRelatedFilePaths.ContainsKey(design_targetFilePath)) dicRelatedFilePaths.Add(design_targetFilePath, fullTargetPath);
                            }
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                // After an exception, the entries added before the failure are still returned.
                HandleException(ex,false);
            }
            return dicRelatedFilePaths;
        }

        /// <summary>
        /// 関連ファイルをアップロードできるかどうかを確認する
        /// </summary>
        /// <param name="oSaveFile">上書き保存用のMLファイルの実体情報</param>
        /// <param name="sSaveTargetDirectory">上書き保存用のコピー先とするディレクトリのパス</param>
        /// <returns>処理結果</returns>
        private EnumResult CanUploadRelatedFiles(MLFile oSaveFile, string sSaveTargetDirectory)
        {
            // Error here means the service is not running. SaveAs blocks only on Cancel, so in
            // that case the save goes on without this check.
            if (!MLFileManager.ServiceManager.IsRunning()) return EnumResult.Error;

            // Passing false keeps this check from rewriting oSaveFile's global information
            // setting.
            Dictionary<string, string> dicRelatedFilePaths = GetUploadRelatedFiles(oSaveFile, sSaveTargetDirectory,false);
            // An empty map means there is nothing to upload, so the result is OK.
            if (dicRelatedFilePaths != null && !dicRelatedFilePaths.Any())
            {
                return EnumResult.OK;
            }

            foreach (var targetPath in dicRelatedFilePaths.Values)
            {
                var chkPath = targetPath;

                // For a new file, each target is combined with the target directory. Path.Combine
                // returns an already rooted second argument unchanged.
                if (OpenState == EnumOpenState.CreateNew)
                {
                    chkPath = Path.Combine(MLFileManager.CommonIO.GetFullPath(sSaveTargetDirectory.TrimStart(new[] { '/' }).Replace('/', '\\')), chkPath);  //保存先情報を考慮
                }
                // SASフォルダ上のファイルへのアクセス可能性だけでチェックしていると、同じファイル名のものがサーバに存在している場合は、コンバートエラーやアップロード時にエラーが発生するので
                // それを防ぐために、サーバをチェックにも含める
                if (!MLFileManager.CommonIO.IsItemInDesignFolder(chkPath) && !MLFileManager.CommonIO.IsItemInPublicFolder(chkPath))    //サーバ管理者以下はないので、マスクファイル等は該当しない
                {
                    return EnumResult.Cancel;
                }
            }
            return EnumResult.OK;
        }
        #endregion

        #endregion
    }
}
