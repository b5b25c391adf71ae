/*
 * Saves the open ML file into the local server cache and uploads it through the file-manager
 * service, with conflict prompts and backup handling along the way. SaveFileToServer maps the
 * target folder and name to a cache path under the data folder. It then compares that cache copy
 * with the server's copy: for SAS servers it uses the service's file list, MD5 checksum and
 * timestamps, otherwise it loads the file at the connection address. ConfirmOverwriteSasFile asks
 * the user before a conflicting overwrite. After the write the method uploads the result.
 * ProcessBackupFile must run before the write and UpdateBackupFiles after it, because the backup
 * name, valid backup list and backup number pass from one to the other.
 */
using Microsoft.Win32;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.App.UI.Dialog;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.MLFileManager;
using TELRIVIA.MLV5.Common.Transfer.Sas;
using TELRIVIA.MLV5.Common.Transfer.UI.ViewModel;
using TELRIVIA.MLV5.Controls;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using Environment = System.Environment;
using AppManagerBase = TELRIVIA.MLV5.Common.App.ManagerBase;
using FMLibrary = TELRIVIA.MLV5.Common.File.Library;
using ManagerBase = TELRIVIA.MLV5.Common.File.ManagerBase;

namespace TELRIVIA.MLV5.MLDesign.File
{
    public partial class Manager : ManagerBase
    {
        #region "Methods"

        #region "Save-Related"

        /// <summary>
        /// Returns OK when the save and any upload succeed, Cancel when the user declines a prompt
        /// or the password dialog, and Error on a sync conflict, an open, save or upload failure,
        /// or any exception, which is caught below.
        /// </summary>
        private EnumResult SaveFileToServer(MLFile mlFile, string localFilePath, string saveTargetDirectory, string specifiedFileName,
            out string savedFileName, bool isPublishFile = false, bool saveOriginalFileBeforePublish = false, bool isSaveOverwrite = false,
            bool isNewUpload = false, bool forceShowUploadingUI = false, bool isSaveForRestore = false, bool saveLocalFileToServer = false)
        {
            // The out name is set to empty here and is not assigned again in this method.
            savedFileName = string.Empty;
            // Server settings are read once; their ServerType decides between the SAS comparison
            // branch and the connection-address branch below.
            ServerConnectionSettings settings = MLDesign.Manager.App.ServerConnectionSettings;
            EnumServerType serverType = settings.ServerType;
            // The local function UploadFile writes uploadedMLFile and eUploadResult. A successful
            // early upload in the SAS branch therefore skips the final upload at the end.
            bool uploadedMLFile = false;
            EnumResult eUploadResult = EnumResult.Cancel;
            bool completeUploadRelatedFile = false;

            // サーバへのアップロード（MLFileManager サービスが元のファイルを保存先へ送る）。結果は eUploadResult と uploadedMLFile に残す
            void UploadFile(string sSourceFilePath, string sTargetFilePath, bool bNeedsBackup, bool bShowUI, bool bSaveLocalFileToServer, bool bSaved)
            {
                // Each call creates and opens its own service client. The finally block closes it
                // even when UploadFile throws, and that exception then reaches the outer catch.
                FileManagerServiceClient oService = FileManagerServiceClient.Create();
                try
                {
                    oService.Open();
                    uploadedMLFile = oService.UploadFile(sSourceFilePath, sTargetFilePath);
                    eUploadResult = uploadedMLFile ? EnumResult.OK : EnumResult.Error;
                }
                finally
                {
                    oService.Close();
                }
            }

            try
            {
                // Input settings are optional; when present, printing info is marked as detached
                // before the model is written.
                if (this.MLFile.InputSettings != null) {
                    this.MLFile.InputSettings.PrintOperationSettings.PrintSettings.DetachPrintingInfo = true;
                }

                SasFileViewModel fileVM = null;

                // Check if item is in server
                string sourceFilePath = localFilePath;
                // Worked example: directory "Team/Docs" and name "a.mlf" give
                // "Cache\Team/Docs\a.mlf". The next line normalises this to
                // "Cache\Team\Docs\a.mlf".
                string localFilePath_In_SasCacheLocation = Path.Combine("Cache", Path.Combine(saveTargetDirectory, specifiedFileName));
                string localFilePath_In_SasCacheLocation2 = localFilePath_In_SasCacheLocation.Replace("/", "\\").TrimStart("\\".ToCharArray());
                // From here on localFilePath names the cache copy under DataFolder\Cache, which
                // for the example is DataFolder\Cache\Cache\Team\Docs\a.mlf. The caller's path
                // stays in sourceFilePath.
                localFilePath = Path.Combine(AppManagerBase.DataFolder, "Cache", localFilePath_In_SasCacheLocation2);

                // Stays false when no backup settings exist, which turns off every backup step
                // below.
                bool bChkBackupLocalBase = false;
                if (MLDesign.Manager.App.MaintenanceSettings.BackupSettings != null)
                {
                    bChkBackupLocalBase = MLDesign.Manager.App.MaintenanceSettings.BackupSettings.IsEnabled;
                }

                bool isEditorFromFileMode = false;
                // True whenever IsFileInServer is false.
                bool isEditorFromSasMode = (IsFileInServer ? false : true);
                bool isLoadLocalMLFile = false;

                if (m_eOpenState == EnumOpenState.OpenedFile)
                {
                    isEditorFromFileMode = true;
                }

                // Local backup is wanted only for files opened as a publish or backup file, and
                // only when backups are enabled.
                if (m_eOpenState == EnumOpenState.OpenedPublishFile || m_eOpenState == EnumOpenState.OpenedBackupFile)
                {
                    if (bChkBackupLocalBase)
                    {
                        isLoadLocalMLFile = true;
                    }
                }

                // A new upload clears the flag again, whatever the open state.
                if (isNewUpload) // From Create File -> Upload to Local Segment, not necessary to backup
                {
                    isLoadLocalMLFile = false;
                }

                // All conflict checks need an existing cache copy; without one the method goes
                // straight to opening and saving.
                if (System.IO.File.Exists(localFilePath))
                {
                    // A cache file still waiting to sync blocks the save. Restore saves skip the
                    // message but still return Error.
                    if (CommonIO.IsFileMarkedForUpload(localFilePath))
                    {
                        if (isSaveForRestore == false)
                        {
                            MessageBoxBase.ShowInformationLevelMessage(GetString("MessageBoxText.I_FileIsSyncing"), MessageBoxButton.OK);
                        }
                        return EnumResult.Error;
                    }

                    FileInfo currentFileInfo = new FileInfo(localFilePath);
                    #region SAS File handling
                    // For SAS servers the server's full file list decides between a conflict check
                    // (file known) and an immediate upload (file unknown).
                    if (serverType == EnumServerType.SAS)
                    {
                        // Open sits outside the try, so a failed open goes to the outer catch. The
                        // finally skips Close on a faulted channel.
                        var client = FileManagerServiceClient.Create();

                        client.Open();

                        Dictionary<string, SasFileViewModel> dictAllFiles = new Dictionary<string, SasFileViewModel>();
                        try
                        {
                            dictAllFiles = client.GetAllFilesFromServer();
                        }
                        finally
                        {
                            if (client != null && client.State != System.ServiceModel.CommunicationState.Faulted)
                            {
                                client.Close();
                            }
                        }

                        // An empty server list skips both the conflict check and the early upload.
                        if (dictAllFiles.Count > 0)
                        {
                            // Check if file is in mml_files
                            string relativePath = localFilePath_In_SasCacheLocation.Replace(Path.Combine(AppManagerBase.DataFolder, "Cache"), string.Empty).TrimStart(new char[] { '\\' });

                            // convert forward slash to backslash to find matching value from dict
                            if (relativePath.Contains(@"/"))
                            {
                                // Dictionary keys use backslashes, so "Cache\Team/Docs\a.mlf"
                                // becomes "Cache\Team\Docs\a.mlf" before the lookup.
                                relativePath = relativePath.Replace('/', '\\').TrimStart(new char[] { '\\' });
                            }

                            // A found entry leads to the timestamp and checksum prompts. A missing
                            // entry means the server lacks the file, so stale metadata is removed
                            // and the file is uploaded.
                            if (dictAllFiles.TryGetValue(relativePath, out fileVM))
                            {
                                SasFile sasFile = fileVM.SasFile;

                                MLFileMetadata serverMLFileMetadata = null;
                                // Metadata comes from the local record when one exists; otherwise
                                // it is built from the server's file record.
                                if (MLFileMetadata.Exists(localFilePath))
                                {
                                    serverMLFileMetadata = MLFileMetadata.Load(localFilePath); // get the first one in case somehow there are multiple lines of MLFileMetadata
                                }
                                else
                                {
                                    serverMLFileMetadata = new MLFileMetadata(sasFile, localFilePath);
                                }

                                // The comparison time starts as the cache file's UTC write time
                                // but is replaced by the metadata's UpdatedAt. A null UpdatedAt
                                // makes .Value throw, which the outer catch turns into Error.
                                DateTime lastWriteTime = currentFileInfo.LastWriteTimeUtc;
                                if (serverMLFileMetadata != null)
                                {
                                    lastWriteTime = serverMLFileMetadata.UpdatedAt.Value;
                                }

                                // Saving a non-publish file into the cache's Public folder
                                // requires the publish password dialog. Any result other than OK
                                // cancels the save.
                                if (isPublishFile == false)
                                {
                                    string targetFolderPath = Path.Combine(CommonConst.FilePath.LocalData.MLFileManager.CacheBasePath, "Public");

                                    if (localFilePath.StartsWith(targetFolderPath, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        PublishPassword iPublishPassword = new PublishPassword();
                                        if (iPublishPassword.ShowDialog() != EnumResult.OK)
                                        {
                                            return EnumResult.Cancel;
                                        }
                                    }
                                }

                                DateTime fileUploadTime = sasFile.UpdateAt.Value;
                               
                                bool? currentMLFileServerMetadata = null;
                                // isFileChanged is true exactly when the local MD5 string equals
                                // the server checksum, compared ordinally.
                                var localHash = CommonIO.CalculateFileMD5Hash(localFilePath);
                                var serverHash = sasFile.MD5CheckSum;
                                bool isFileChanged = String.Equals(localHash, serverHash);
                                // Example: server updated at 10:05 UTC, metadata at 10:00,
                                // checksums differ, so the newer-server warning appears. Yes
                                // records consent in currentMLFileServerMetadata, which suppresses
                                // the second prompt below; No cancels.
                                if ((fileUploadTime > lastWriteTime) && isFileChanged == false)
                                {
                                    MessageBoxResult result = MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.Q_ConfirmOverwriteNewerServerFile"), MessageBoxButton.YesNo);
                                    if (result == MessageBoxResult.Yes)
                                    {
                                        currentMLFileServerMetadata = true;
                                    }
                                    else
                                    {
                                        return EnumResult.Cancel;
                                    }
                                }
                               
                                // This check compares against the file's raw write time, not the
                                // metadata time. For either editor mode the metadata is rebuilt
                                // from the server record before prompting.
                                if (fileUploadTime != currentFileInfo.LastWriteTimeUtc)
                                {
                                    // if temporary metadata is 1st save for SAS local file
                                    if (isEditorFromSasMode || isEditorFromFileMode)
                                    {
                                        serverMLFileMetadata = new MLFileMetadata(sasFile, localFilePath);
                                    }

                                    // The second prompt is skipped when the user already agreed
                                    // above or the caller asked to overwrite. The suggested new
                                    // name it returns is not used here.
                                    if (!currentMLFileServerMetadata.HasValue && isSaveOverwrite == false)
                                    {
                                        string newFileName;
                                        if (ConfirmOverwriteSasFile(serverMLFileMetadata, sasFile, out newFileName, localFilePath) != true)
                                        {
                                            return EnumResult.Cancel;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Metadata left for a file the server no longer lists is removed.
                                // A failed delete is ignored so the save continues.
                                if (MLFileMetadata.Load(localFilePath) != null)
                                {
                                    try
                                    {
                                        MLFileMetadata.Delete(localFilePath);
                                    }
                                    catch (Exception)
                                    {
                                        // stop from unable to delete metadata will fail the entire save process?
                                    }
                                }

                                string saveTargetDirectory_new = Path.GetDirectoryName(localFilePath).Replace(Path.Combine(AppManagerBase.DataFolder, "Cache"), string.Empty).TrimStart(new char[] { '\\' });

                                // Uploads the currently open file to the cache path straight away.
                                // On success the upload at the end of the method is skipped.
                                UploadFile(m_oFileStream.Name, localFilePath, true, forceShowUploadingUI, saveLocalFileToServer, false);
                            }
                        }
                    }
                    #endregion
                    else
                    {
                        #region Cross-Check New info for local file

                        // Without a SAS list, the target is resolved against the connection
                        // address, for example "Team/Docs" plus "a.mlf" gives "Team\Docs\a.mlf".
                        string newTargetFilePath = Path.Combine(saveTargetDirectory, specifiedFileName).Replace(@"/", @"\").TrimStart('\\');

                        string m_sOriginalFilePath = string.Empty;
                        var connectionSettings = settings.ConnectionSettings;
                        // Only SAS connection settings supply an address. Otherwise the path stays
                        // empty, and the FileInfo built from it throws into the outer catch.
                        if (connectionSettings is SASConnectionSettings)
                        {
                            m_sOriginalFilePath = Path.Combine(((SASConnectionSettings)connectionSettings).Address, newTargetFilePath);
                        }

                        FileInfo newFileInfo = new FileInfo(m_sOriginalFilePath);

                        string sLoadMessage;
                        // Opened in Refer mode and loaded only to read it; the stream is disposed
                        // whatever the load does.
                        FileStream newFileStream = FMLibrary.OpenMLFile(m_sOriginalFilePath, EnumOpenMode.Refer, out sLoadMessage);
                        try
                        {
                            FMLibrary.LoadMLFile(newFileStream, out sLoadMessage);
                        }
                        finally
                        {
                            if (newFileStream != null)
                            {
                                newFileStream.Dispose();
                            }
                        }

                        // A file record is built from disk facts; the length is cast to int for
                        // FileSize.
                        SasFile newSasFile = new SasFile()
                        {
                            FileName = newFileInfo.Name,
                            FileSize = (int)newFileInfo.Length,
                            Name = Path.GetFileNameWithoutExtension(newFileInfo.Name)
                        };

                        MLFileMetadata newMLMetaData = MLFileMetadata.Load(m_sOriginalFilePath);
                        if (newMLMetaData == null)
                        {
                            newMLMetaData = new MLFileMetadata(newSasFile, m_sOriginalFilePath);
                        }

                        if (isPublishFile == false)
                        {
                            string targetFolderPath = Path.Combine(CommonConst.FilePath.LocalData.MLFileManager.CacheBasePath, "Public");

                            if (localFilePath.StartsWith(targetFolderPath, StringComparison.InvariantCultureIgnoreCase))
                            {
                                PublishPassword iPublishPassword = new PublishPassword();
                                if (iPublishPassword.ShowDialog() != EnumResult.OK)
                                {
                                    return EnumResult.Cancel;
                                }
                            }
                        }

                        // Unlike the SAS branch, any difference between metadata time and cache
                        // write time prompts, with no newer-than check; only true continues.
                        if (newMLMetaData.UpdatedAt != currentFileInfo.LastWriteTimeUtc)
                        {
                            bool? bOverwrite;
                            string newFileName;
                            bOverwrite = ConfirmOverwriteSasFile(newMLMetaData, newSasFile, out newFileName);
                            if (bOverwrite != true)
                            {
                                return EnumResult.Cancel; // cancel save
                            }
                        }

                        #endregion

                    }
                }

                // When no stream is held, the caller's source path is opened for editing. Any
                // non-blank open message aborts with Error.
                FileStream oFileStream = m_oFileStream;
                if (oFileStream == null)
                {
                    string sOpenErrorMessage;
                    oFileStream = FMLibrary.OpenMLFile(sourceFilePath, EnumOpenMode.Edit, out sOpenErrorMessage);

                    if (!string.IsNullOrWhiteSpace(sOpenErrorMessage))
                    {
                        if (isSaveForRestore == false)
                        {
                            MessageBoxBase.ShowErrorLevelMessage(sOpenErrorMessage, MessageBoxButton.OK);
                        }

                        return EnumResult.Error;
                    }
                }

                // Related files must be uploadable to the target folder before anything is
                // written.
                if (CanUploadRelatedFiles(mlFile, saveTargetDirectory) == EnumResult.Error)
                {
                    if (isSaveForRestore == false)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_CannotUploadRelatedFiles"), MessageBoxButton.OK);
                    }

                    return EnumResult.Error;
                }

                bool needsBackup = false;
                // A backup is taken only when backups are on, the file was opened as a publish or
                // backup file, this is not a new upload, and the open stream is not itself a
                // backup file.
                if (bChkBackupLocalBase && isLoadLocalMLFile && !CommonIO.IsFileBackupFile(m_oFileStream.Name))
                {
                    // If the cache path is the open file, its stream and model are backed up
                    // directly. Otherwise the cache copy is opened, backed up, saved back and
                    // closed.
                    if (String.Equals(localFilePath, m_oFileStream.Name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Use current filestream
                        Backup(localFilePath, m_oFileStream, MLFile);
                    }
                    else if (System.IO.File.Exists(localFilePath))
                    {
                        string sBackupMessage;
                        FileStream m_foriginalFileStream = FMLibrary.OpenMLFile(localFilePath, EnumOpenMode.Edit, out sBackupMessage);
                        MLFile originalMlfile = FMLibrary.LoadMLFile(m_foriginalFileStream, out sBackupMessage);

                        Backup(localFilePath, m_foriginalFileStream, originalMlfile);

                        FMLibrary.SaveMLFile(m_foriginalFileStream, originalMlfile, out sBackupMessage);
                        FMLibrary.CloseMLFile(m_foriginalFileStream);
                    }

                    // Passed to the final upload.
                    needsBackup = true;
                }

                // Backup related
                string sFilePath = localFilePath;
                FileStream oSaveFileStream = oFileStream;
                string sBackupFileName;
                List<string> oCurrentValidBackupFiles;
                int? nCurrentBackupNo;
                    // Must run before the write: it fills the backup name, valid backup list and
                    // backup number that UpdateBackupFiles uses after a successful save. When no
                    // backup state is open it returns Cancel with null or empty values.
                    ProcessBackupFile(sFilePath, oSaveFileStream, out sBackupFileName, out oCurrentValidBackupFiles, out nCurrentBackupNo);

                // End Backup related

                bool savedIntoOtherLocation = false;
                // A file opened as a publish file but saved to another path, and not being
                // restored from backup, is written by path rather than through its stream.
                if (oFileStream != null && !string.Equals(oFileStream.Name, localFilePath) && OpenState == EnumOpenState.OpenedPublishFile && !this.m_bIsRestoreFromBackup)
                    savedIntoOtherLocation = true;

                EnumSaveResult saveResult;
                // Overwrites, publish-with-original and republishing first run the regular Save. A
                // failed Save is returned, and so is a successful one when the stream no longer
                // points at FilePath, which ends the method without uploading.
                if (isSaveOverwrite == true || (isPublishFile == true && saveOriginalFileBeforePublish == true) || (isPublishFile == true && CommonIO.IsItemInPublicFolder(this.FilePath)))
                {
                    // if it's for Publish file use save as (prevent overwrite original file)
                    // we need to save the original file, then publish
                    // if it's already public file, republish
                    EnumResult eSaveResult = Save(true, false);
                    if (eSaveResult != EnumResult.OK)
                    {
                        return eSaveResult;
                    }

                    if (!string.Equals(oFileStream.Name, this.FilePath))
                    {
                        return eSaveResult;
                    }
                }

                if (this.SkipBackupOnRestore)
                {
                    this.SkipBackupOnRestore = false;
                }

                // Defaults to failure so any branch that never sets a result reports an error.
                saveResult = EnumSaveResult.SaveError;
                string sSaveErrorMessage = string.Empty;
                string savedLocalFilePath = oFileStream.Name;

                // Publish writes into the open stream when saving the original first or when the
                // stream already is the cache path. Otherwise it writes a temporary copy that
                // becomes the upload source.
                if (isPublishFile)
                {
                    if (saveOriginalFileBeforePublish || String.Equals(savedLocalFilePath, localFilePath))
                    {
                        saveResult = FMLibrary.SaveMLFile(oFileStream, this.MLFile, out sSaveErrorMessage);
                    }
                    else
                    {
                        string tempFilePath = FMLibrary.GetNewTempFileName(FMLibrary.GetNewTempFolder());

                        try
                        {
                            CommonIO.CreateEmptyFile(tempFilePath);

                            // If the empty temp file was not created the result stays SaveError.
                            // Exceptions in this block are swallowed and lead to the same error.
                            if (!System.IO.File.Exists(tempFilePath))
                            {
                                saveResult = EnumSaveResult.SaveError;
                            }
                            else
                            {
                                string sTempOpenMessage;
                                FileStream tempFileStream = FMLibrary.OpenMLFile(tempFilePath, EnumOpenMode.Edit, out sTempOpenMessage);
                                saveResult = FMLibrary.SaveFile(tempFileStream, MLFile, out sSaveErrorMessage);
                                FMLibrary.CloseMLFile(tempFileStream);
                                // The final upload now reads from the temp copy instead of the
                                // open stream.
                                savedLocalFilePath = tempFilePath;
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
                else if (savedIntoOtherLocation)
                {
                    // Saving it down to a new location is supported
                    if (!FMLibrary.SaveMLFile(localFilePath, this.MLFile, out sSaveErrorMessage))
                    {
                        // This error is shown even during restore saves, unlike the general
                        // failure message below.
                        MessageBoxBase.ShowErrorLevelMessage(GetString("MessageBoxText.E_SaveError", new object[] { sSaveErrorMessage }), MessageBoxButton.OK);
                        return EnumResult.Error;
                    }

                    saveResult = EnumSaveResult.OK;
                }
                else
                {
                    // update process to detect for File Stream that opened a backup
                    bool isRestored = false;
                    // A backup-file stream that can no longer be read is reopened read-write for
                    // this one write and closed afterwards.
                    if (oFileStream != null && !oFileStream.CanRead && CommonIO.IsFileBackupFile(oFileStream.Name))
                    {
                        oFileStream = new FileStream(oFileStream.Name, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
                        isRestored = true;
                    }

                    saveResult = FMLibrary.SaveMLFile(oFileStream, this.MLFile, out sSaveErrorMessage);

                    if (isRestored) oFileStream.Close();
                }

                // Restore saves report failure silently; the message carries the library's error
                // text.
                if (saveResult != EnumSaveResult.OK)
                {
                    if (isSaveForRestore == false)
                    {
                        MessageBoxBase.ShowErrorLevelMessage(GetString("MessageBoxText.E_SaveError", new object[] { sSaveErrorMessage }), MessageBoxButton.OK);
                    }

                    return EnumResult.Error;
                }

               
                // Clean up irrelevant backup files if necessary
                UpdateBackupFiles(sFilePath, oSaveFileStream, sBackupFileName, oCurrentValidBackupFiles, nCurrentBackupNo);


                // Uploads only if the SAS early upload did not succeed, and never for backup-file
                // paths. The source is the saved file, which may be the temp copy, and the target
                // is the cache path.
                if (!uploadedMLFile)
                {
                    if (CommonIO.IsFileBackupFile(localFilePath) == false)
                    {
                        UploadFile(savedLocalFilePath, localFilePath, needsBackup, !isSaveForRestore, saveLocalFileToServer, true);
                        if (eUploadResult != EnumResult.OK)
                        {
                            return eUploadResult;
                        }
                    }
                }

                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                // Exceptions are handled on the main window's dispatcher so the handler can show
                // UI from any thread.
                MLDesign.Manager.App.MainWindow.Dispatcher.Invoke(new Action(() =>
                {
                    HandleException(ex, true);
                }));

                return EnumResult.Error;
            }

        }

        /// <summary>
        /// Returns null when there is no metadata, true on Yes and false on No. Callers treat
        /// anything but true as cancel, so missing metadata cancels the save.
        /// </summary>
        private bool? ConfirmOverwriteSasFile(MLFileMetadata currentMLFileServerMetadata, SasFile existingFile, out string newFileName, string existingFilePath = null)
        {
            newFileName = null;
            if (currentMLFileServerMetadata == null)
            {
                return null;
            }

            // Local size and time come from the given path, falling back to m_sFilePath.
            string tempfilePath = this.m_sFilePath;
            if (!string.IsNullOrWhiteSpace(existingFilePath))
            {
                tempfilePath = existingFilePath;
            }
            string fileName = Path.GetFileName(tempfilePath);
            // When the metadata's FileID differs from the server Id, the prompt and out name use
            // the server name plus the extension of its FileName. For example, Name "report" and
            // FileName "r_v2.mlf" give "report.mlf".
            if (String.Equals(currentMLFileServerMetadata.FileID, existingFile.Id, StringComparison.InvariantCultureIgnoreCase) == false)
            {
                fileName = existingFile.Name + Path.GetExtension(existingFile.FileName);
                newFileName = fileName;
            }

            // Sizes are integer-divided by 1000, so 2,499 bytes shows as 2 and 999 bytes as 0.
            long local_FileSize = new FileInfo(tempfilePath).Length / 1000;
            long server_FileSize = currentMLFileServerMetadata.FileSize / 1000;
            string message;
            // A different updater, compared case-insensitively, gets the detailed prompt. The
            // arguments are name, local write time, local size, login id (empty for non-SAS
            // settings), server update time converted to local time (default when null), server
            // size and server updater.
            if (String.Compare(existingFile.UpdateBy, currentMLFileServerMetadata.UpdatedBy, StringComparison.InvariantCultureIgnoreCase) != 0)
            {
                string loginId = string.Empty;
                if (MLDesign.Manager.App.ServerConnectionSettings.ConnectionSettings is SASConnectionSettings)
                {
                    loginId = (MLDesign.Manager.App.ServerConnectionSettings.ConnectionSettings as SASConnectionSettings).LoginId;
                }
                message = String.Format(GetString("MessageBoxText.Q_SasConfirmOverwriteFileByDifferentUser")
                    , fileName
                    , System.IO.File.GetLastWriteTime(tempfilePath)
                    , local_FileSize
                    , loginId
                    , currentMLFileServerMetadata.UpdatedAt.GetValueOrDefault().ToLocalTime()
                    , server_FileSize
                    , currentMLFileServerMetadata.UpdatedBy
                    );
            }
            else
            {
                // Same updater: only the file name is shown.
                message = String.Format(GetString("MessageBoxText.Q_SasConfirmOverwriteFile"), fileName);
            }

            MessageBoxResult result = MessageBoxBase.ShowQuestionLevelMessage(message, MessageBoxButton.YesNo);
            if (result == MessageBoxResult.Yes)
            {
                return true;
            }
            return false;
        }

        private void Backup(string sFilePath, FileStream oSaveFileStream, MLFile oSaveFile)
        {
            // Files older than the MLV6 format are never backed up.
            if (!this.MLFile.IsFileVersionAtLeast(1, EnumMLFileFormat.MLV6, false))
                return;

            // Prepare to Backup
            string sBackupFilePath;
            string sBackupErrorMessage;

            // delete older than MaxRetentionDayCount Days backup for this file
            MLFileBackupUtility.DeleteOldBackupFiles(sFilePath, this.LoginId, MLDesign.Manager.App.MaintenanceSettings.BackupSettings.MaxRetentionDayCount, out Exception ex);

            // Create backup file
            EnumResult enumResult = MLFileBackupUtility.CreateBackup(sFilePath, this.LoginId, MLDesign.Manager.App.MaintenanceSettings.BackupSettings.MaxFileCount,
                                                        oSaveFileStream, oSaveFile, this.m_oFileStream, this.m_oMLFile,
                                                        out sBackupFilePath, out sBackupErrorMessage);


            // A failed backup shows the utility's message and returns without marking anything,
            // and the caller carries on saving.
            if (enumResult != EnumResult.OK)
            {
                MessageBoxBase.ShowErrorLevelMessage(GetString("MessageBoxText.W_BackupFailedWithDetailedMessage", sBackupErrorMessage), MessageBoxButton.OK);

                return;
            }

            // Only files in server get their new backup marked for upload.
            if (IsFileInServer == true)
            {
                CommonIO.MarkFileForUpload(sBackupFilePath);
            }
        }

        /// <summary>
        /// (2013/03/20)
        /// get the 2D code objects count from both side of current file.
        /// </summary>
        /// <param name="oDesignSettings"></param>
        private int GetTwoDimensionCodeObjectCount(DesignSettings oDesignSettings)
        {
            // Null settings give 0 and a side with null settings or objects is skipped. For
            // example, 2 codes on the front and 1 on the back return 3.
            int nCount = 0;
            if (oDesignSettings != null)
            {
                if (oDesignSettings.FrontSettings != null && oDesignSettings.FrontSettings.DesignObjects != null)
                {
                    foreach (DesignObject oDesignObject in oDesignSettings.FrontSettings.DesignObjects)
                    {
                        if (oDesignObject.ObjectType == EnumObjectType.TwoDimensionCode)
                        {
                            nCount++;
                        }
                    }
                }

                if (oDesignSettings.BackSettings != null && oDesignSettings.BackSettings.DesignObjects != null)
                {
                    foreach (DesignObject oDesignObject in oDesignSettings.BackSettings.DesignObjects)
                    {
                        if (oDesignObject.ObjectType == EnumObjectType.TwoDimensionCode)
                        {
                            nCount++;
                        }
                    }
                }


            }
            return nCount;
        }

        /// <summary>
        /// Treats sFilePath as a numbered backup file. It copies the main ML file to a "!!" file
        /// beside the backup, then overwrites the main file with the save stream's contents. It
        /// also reports the backup files whose numbers are within the limit.
        /// </summary>
        private EnumResult ProcessBackupFile(string sFilePath, FileStream oSaveFileStream, out string sBackupFileName, out List<string> oCurrentValidBackupFiles, out int? nCurrentBackupNo)
        {
            sBackupFileName = null;
            nCurrentBackupNo = null;
            oCurrentValidBackupFiles = new List<string>();

            // With no backup state open nothing is touched; the out values stay null and an empty
            // list.
            if (!BackupFileStateManager.IsOpened)
            {
                return EnumResult.Cancel;
            }

            string sRetrieveFilePath = sFilePath;
            string sExtension = Path.GetExtension(sRetrieveFilePath);
            // An extension like ".bak3" gives backup number 3. A bare ".bak" leaves an empty
            // string, so parsing fails and the number stays null.
            if (!string.IsNullOrWhiteSpace(sExtension) && sExtension.StartsWith(".bak", StringComparison.InvariantCultureIgnoreCase))
            {
                sExtension = sExtension.Replace(".bak", string.Empty);
                if (Int32.TryParse(sExtension, out int nResult))
                {
                    nCurrentBackupNo = nResult;
                }
            }

            // The backup sits one folder below the ML folder. Example: "D:\ML\Backup\a.mlf.bak2"
            // gives name "a.mlf", ML folder "D:\ML" and main file "D:\ML\a.mlf".
            string sFileName = Path.GetFileNameWithoutExtension(sFilePath);
            string sDirName = Path.GetDirectoryName(sFilePath);
            // Get the ML Folder
            sDirName = Path.GetDirectoryName(sDirName);

            string sMainMLFilePath = Path.Combine(sDirName, sFileName);
            // The main path is recorded in the shared backup state only for items not in the
            // server.
            if (!CommonIO.IsItemInServer(sFilePath))
            {
                BackupFileStateManager.MainMLFilePath = sMainMLFilePath;
            }

            // Without the main file, a default file-not-found message is shown and Error returned,
            // with the out values still null and empty.
            if (System.IO.File.Exists(sMainMLFilePath))
            {
                // Only "a.mlf.bak<n>" files numbered up to MaxFileCount are kept. The natural sort
                // orders bak2 before bak10.
                var otherBackupFiles = Directory.GetFiles(sDirName, sFileName + ".bak*");
                foreach (string oFilePath in otherBackupFiles)
                {
                    string sCurrentExt = Path.GetExtension(oFilePath);
                    if (sCurrentExt.StartsWith(".bak", StringComparison.InvariantCultureIgnoreCase))
                    {
                        sCurrentExt = sCurrentExt.Replace(".bak", string.Empty);
                        if (Int32.TryParse(sCurrentExt, out int nCurrent))
                        {
                            if (nCurrent <= MLDesign.Manager.App.MaintenanceSettings.BackupSettings.MaxFileCount)
                            {
                                oCurrentValidBackupFiles.Add(oFilePath);
                            }
                        }
                    }
                }
                oCurrentValidBackupFiles.Sort(new FileNameNaturalSortComparer());

                DateTime sOriginalLastChanged = new FileInfo(sRetrieveFilePath).LastWriteTime;

                // The main file is copied to "<backup path>!!", replacing any earlier copy, and
                // given the backup's own last write time.
                sBackupFileName = sRetrieveFilePath + "!!";
                System.IO.File.Copy(sMainMLFilePath, sBackupFileName, true);
                System.IO.File.SetLastWriteTime(sBackupFileName, sOriginalLastChanged); // take preceding modified date
               
                // The main file is truncated and takes the whole save stream, read from its start
                // whatever position the load left.
                FileStream sNewFileStream = new FileStream(sMainMLFilePath, FileMode.Create);
                // Overwrite the original file with the changes - Restoration of database not yet completed though, so no need to update backup file
                oSaveFileStream.Seek(0, SeekOrigin.Begin);
                // Copies from the start of the save stream, since the seek above resets the
                // position, into the truncated main file.
                oSaveFileStream.CopyTo(sNewFileStream);

                // Replace old with new file stream
                oSaveFileStream = sNewFileStream;

                // Disposing flushes and releases the main file. The caller's stream argument keeps
                // its own reference.
                sNewFileStream.Dispose();

                return EnumResult.OK;
            }
            else
            {
                string sMessage = new FileNotFoundException().Message;
                MessageBoxBase.ShowErrorLevelMessage(GetString("MessageBoxText.E_SaveError", new object[] { sMessage }), MessageBoxButton.OK);
                return EnumResult.Error;
            }
        }
        #endregion
        #endregion
    }
}
