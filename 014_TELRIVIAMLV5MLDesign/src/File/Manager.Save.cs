/*
 * Writes the open design document to a local file or to the file server, choosing a destination
 * first and then stamping and saving a copy of the in-memory file. Save holds the auto-save lock
 * and checks the document's state on the UI thread. It then finds a target stream according to
 * trial edition, new document, reference-only or normal overwrite, and clones MLFile to set its
 * format, version and history. It runs backup handling around Library.SaveMLFile, then copies the
 * stamp onto the live MLFile, notifies listeners, restarts auto-save and optionally uploads to the
 * server. OverwriteServerFile and SaveAsNew are shorter entry points that route to the server
 * upload or to SaveAs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.File.UI.Dialog;
using TELRIVIA.MLV5.Common.MLFileManager;
using TELRIVIA.MLV5.Common.MLFileManager.IO;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Transfer.UI.Dialog;
using Library = TELRIVIA.MLV5.Common.File.Library;

namespace TELRIVIA.MLV5.MLDesign.File
{
    public partial class Manager : TELRIVIA.MLV5.Common.File.ManagerBase
    {
        /// <summary>
        /// Returns OK after a successful write and Cancel when the user backs out or saving is not
        /// possible. It returns Error for lock, service or save failures and for any exception.
        /// bSkipBackup suppresses the pre-save Backup call and the
        /// ProcessBackupFile/UpdateBackupFiles pair. isSaveForRestore only silences the not-opened
        /// and cannot-save warnings.
        /// </summary>
        public EnumResult Save(bool bSkipBackup = false, bool isSaveForRestore = false)
        {
            // Holds a stream opened here for a new destination. The finally block closes it unless
            // it was handed to SetMyField, after which it is reset to null.
            FileStream oFileStreamTemp = null;
            // The server target is captured while the destination is chosen, so the upload after
            // the local write can reuse it. bIsSaveToServer stays false unless a server path was
            // chosen.
            String sSaveServerFolder = String.Empty;
            String sSaveServerFileName = String.Empty;
            bool bIsSaveToServer = false;
            try
            {
                // Taking the auto-save lock and then waiting keeps an auto-save from running
                // against the same stream during this save. Auto-save is started again near the
                // end of the successful path.
                lock (m_oAutoSave.LockObject)
                {
                    string sError;

                    m_oAutoSave.Wait();

                    // With no document open there is nothing to write, so the save is cancelled.
                    if (!IsOpened)
                    {
                        if (!isSaveForRestore)
                        {
                            //現在のファイル状態は保存しない
                            MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_NotOpened"),
                                MessageBoxButton.OK, null, "#AppName#");
                        }
                        return EnumResult.Cancel;
                    }

                    bool bCanSave = true;
                    sError = null;

                    // CanSave is evaluated on the main window's dispatcher, and Invoke blocks
                    // until it returns. So bCanSave and sError are set before they are tested,
                    // even when Save runs off the UI thread.
                    MLDesign.Manager.App.MainWindow.Dispatcher.Invoke(() =>
                    {
                        bCanSave = CanSave(out sError);
                    });

                    if (bCanSave == false)
                    {
                        if (!isSaveForRestore)
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(sError, MessageBoxButton.OK, null, "#AppName#");
                        }
                        return EnumResult.Cancel;
                    }

                    // Tracks whether an older MLV5 file is being raised to the current MLV5
                    // version. The shared flag on the file manager is reset first so a previous
                    // save's value does not linger.
                    bool bIsSaveAsLatestMLV5FileVersion = false;

                    MLDesign.Manager.File.IsSaveAsLatestMLV5FileVersion = false;
                    var fileVersionInfo =  MLFile.GetFileFormatFileVersion();
                    // The upgrade applies only to a file opened from disk (not created new) whose
                    // stored version differs from the application's file version, and only when
                    // its format is MLV5. For example, an MLV6 file with differing versions leaves
                    // both flags false.
                    if (!IsOpenedAsCreateNew && OpenState != EnumOpenState.CreateNew && fileVersionInfo.nApplicationFileVersion != fileVersionInfo.nMVFileVersion)
                    {
                        if(fileVersionInfo.eMLFileFormat == EnumMLFileFormat.MLV5)
                        {
                            bIsSaveAsLatestMLV5FileVersion = true;
                            MLDesign.Manager.File.IsSaveAsLatestMLV5FileVersion = true;
                        }
                    }

                    // isLoad becomes true only in the plain overwrite branch, where the file
                    // already exists at its current path. It gates the pre-save backup.
                    bool isLoad = false;

                    // Backup is treated as disabled when no backup settings exist.
                    bool bEnabled = false;

                    if (MLDesign.Manager.App.MaintenanceSettings.BackupSettings != null)
                    {
                        bEnabled = MLDesign.Manager.App.MaintenanceSettings.BackupSettings.IsEnabled;
                    }

                    // The trial edition is checked first and always saves to a fixed trial path
                    // for the file type, after the user confirms that path.
                    if (MLDesign.Manager.App.IsTrialEdition)
                    {
                        //体験版である

                        if (MessageBoxBase.ShowQuestionLevelMessage(GetString("MessageBoxText.Q_FixedFileSave",
                            Library.GetTrialFilePath(MLFile.FileType)), MessageBoxButton.OKCancel, null, "#AppName#")
                            == MessageBoxResult.Cancel)
                        {
                            return EnumResult.Cancel;
                        }

                        Library.CreateTrielFolder();

                        // If the current stream already points at the trial path it is reused.
                        // oFileStreamTemp then stays null and the later code falls back to
                        // m_oFileStream.
                        if ((m_oFileStream != null) &&
                            Library.GetTrialFilePath(MLFile.FileType).Equals(m_oFileStream.Name))
                        {
                            //既に体験版の保存先を開いている
                        }
                        else
                        {
                            // Opening for edit can fail, for example while the file is locked
                            // elsewhere. The error text from OpenMLFile is shown and the save ends
                            // with Error.
                            oFileStreamTemp = Library.OpenMLFile(Library.GetTrialFilePath(MLFile.FileType),
                                EnumOpenMode.Edit, out sError);

                            if (oFileStreamTemp == null)
                            {
                                MessageBoxBase.ShowWarnningLevelMessage(
                                    GetString("MessageBoxText.W_LockError", sError),
                                    MessageBoxButton.OK, null, "#AppName#");
                                return EnumResult.Error;
                            }
                        }
                    }
                    else if (OpenState == EnumOpenState.CreateNew)
                    {
                        //self-load or server or ...
                        EnumFileReferenceLocation eFilereferenceLocation = MLDesign.Manager.App.OptionData.BasicSetting.FileReferenceLocation;
                        // A new document needs a destination. Without an online license the
                        // configured location is ignored and the local file dialog is always used.
                        if (MLDesign.Manager.App.IsOnlineLicense == false)
                        {
                            eFilereferenceLocation = EnumFileReferenceLocation.Local;
                        }

                        // When no location is configured, the user picks one. With the remember
                        // option the choice is written to the option data and persisted; otherwise
                        // it applies to this save only. Leaving it unspecified cancels.
                        if (eFilereferenceLocation == EnumFileReferenceLocation.NotSpecified)
                        {
                            //ネットワーク・ローカル未設定
                            SaveBrowseDialog oDialog = new SaveBrowseDialog(SasDialogType.Save)
                            {
                            };
                            oDialog.ShowDialog();

                            if (oDialog.SaveReferenceLocation == true)
                            {
                                MLDesign.Manager.App.OptionData.BasicSetting.FileReferenceLocation = oDialog.FileReferenceLocation;
                                eFilereferenceLocation = oDialog.FileReferenceLocation;
                                MLDesign.Manager.App.SaveOptionData();
                            }
                            else
                            {
                                switch (oDialog.FileReferenceLocation)
                                {
                                    case EnumFileReferenceLocation.NotSpecified:
                                        return EnumResult.Cancel;
                                    case EnumFileReferenceLocation.Local:
                                        eFilereferenceLocation = EnumFileReferenceLocation.Local;
                                        break;
                                    case EnumFileReferenceLocation.Server:
                                        eFilereferenceLocation = EnumFileReferenceLocation.Server;
                                        break;
                                }
                            }
                        }

                        // Local: the dialog repeats until the chosen file opens for editing,
                        // showing the lock error after each failure. Cancelling the dialog cancels
                        // the save.
                        if (eFilereferenceLocation == EnumFileReferenceLocation.Local)
                        {
                            //ローカル
                            CustomSaveFileDialog oCustomSaveFileDialog = CustomSaveFileDialog.Create(GetSaveFileDialogType());
                            oCustomSaveFileDialog.Filter = Library.GetFilter(FileType);

                            while (true)
                            {
                                if (oCustomSaveFileDialog.ShowDialog(Application.Current.MainWindow) == EnumResult.Cancel)
                                {
                                    return EnumResult.Cancel;
                                }

                                oFileStreamTemp = Library.OpenMLFile(oCustomSaveFileDialog.FileName, EnumOpenMode.Edit, out sError);

                                if (oFileStreamTemp != null)
                                {
                                    break;
                                }
                                else
                                {
                                    MessageBoxBase.ShowWarnningLevelMessage(
                                        GetString("MessageBoxText.W_LockError", sError),
                                        MessageBoxButton.OK, null, "#AppName#");
                                }
                            }
                        }
                        else if (eFilereferenceLocation == EnumFileReferenceLocation.Server)
                        {
                            //サーバ
                            if (ServiceManager.IsRunning() == false)
                            {
                                //ファイル管理ツールサービスが停止中である
                                MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_MLFileManagerServiceNotRunning"),
                                    MessageBoxButton.OK, null, "#AppName#");
                                // Server saves need the file manager service. When it is stopped
                                // the save ends with Error rather than Cancel.
                                return EnumResult.Error;
                            }

                            // When the server is reachable, GetFileNameServer supplies the name,
                            // the folder and a result. Any result other than OK cancels the whole
                            // save.
                            if (NetworkIO.CanConnectToServer())
                            {
                                //接続している
                                String sServerFolder;

                                while (true)
                                {
                                    string sFileName;

                                    //サーバ上のフォルダを取得する
                                    var serverFileInfo = GetFileNameServer(m_sFilePath, FileType, false);
                                    sFileName = serverFileInfo.Item1;
                                    sServerFolder = serverFileInfo.Item2;
                                    if (serverFileInfo.Item3 != EnumResult.OK)
                                    {
                                        return EnumResult.Cancel;
                                    }
                                    // These values are kept for the upload that runs after the
                                    // local write succeeds.
                                    bIsSaveToServer = true;
                                    sSaveServerFolder = sServerFolder;
                                    sSaveServerFileName = sFileName;

                                    String sTemp = MLDesign.Manager.App.MaintenanceSettings.ServerSettings.HomeFolder;

                                    // The server path is mapped to a local path. For folder
                                    // "/Proj/" and name "A", the joined "/Proj/A" loses its
                                    // leading slash and becomes "Proj\A" before GetFullPath
                                    // resolves it.
                                    oFileStreamTemp = Library.OpenMLFile(
                                        CommonIO.GetFullPath(
                                            (sServerFolder + sFileName).TrimStart(new char[] { '/' }).Replace("/", @"\")),
                                        EnumOpenMode.Edit, out sError);

                                    if (oFileStreamTemp != null)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        MessageBoxBase.ShowWarnningLevelMessage(
                                            GetString("MessageBoxText.W_LockError", sError),
                                            MessageBoxButton.OK, null, "#AppName#");
                                    }
                                }

                            }
                            else
                            {
                                //サーバに接続できない
                                if (MessageBoxBase.ShowQuestionLevelMessage(
                                    GetString("MessageBoxText.Q_CannotConnectToServerSaveFileToLocal"),
                                    MessageBoxButton.YesNo, null, "#AppName#") == MessageBoxResult.Yes)
                                {
                                    //保存先フォルダの選択
                                    CustomSaveFileDialog oCustomSaveFileDialog = CustomSaveFileDialog.Create(GetSaveFileDialogType());
                                    // The server is unreachable and the user agreed to save
                                    // locally. The same retry loop as the local branch runs, and
                                    // bIsSaveToServer stays false, so no upload follows.
                                    oCustomSaveFileDialog.Filter = Library.GetFilter(FileType);

                                    while (true)
                                    {
                                        if (oCustomSaveFileDialog.ShowDialog(Application.Current.MainWindow) == EnumResult.Cancel)
                                        {
                                            return EnumResult.Cancel;
                                        }

                                        oFileStreamTemp = Library.OpenMLFile(oCustomSaveFileDialog.FileName, EnumOpenMode.Edit, out sError);

                                        if (oFileStreamTemp != null)
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            MessageBoxBase.ShowWarnningLevelMessage(
                                                GetString("MessageBoxText.W_LockError", sError),
                                                MessageBoxButton.OK, null, "#AppName#");
                                        }
                                    }
                                }
                                else
                                {
                                    // Declining the local fallback cancels the save.
                                    return EnumResult.Cancel;
                                }
                            }
                        }
                    }
                    else if( OpenState == EnumOpenState.OpenedReferOnly)
                    {
                        //参照のみモードで開かれた

                        if (MessageBoxBase.ShowQuestionLevelMessage(
                            GetString("MessageBoxText.Q_OpenedReferOnly"),
                            MessageBoxButton.OKCancel, null, "#AppName#") == MessageBoxResult.Cancel)
                        {
                            // A reference-only document is saved only after the user agrees to
                            // pick a new destination. The selection that follows mirrors the
                            // create-new branch.
                            return EnumResult.Cancel;
                        }

                        //self-load or server or ...
                        EnumFileReferenceLocation eFilereferenceLocation = MLDesign.Manager.App.OptionData.BasicSetting.FileReferenceLocation;
                        // As for a new document, the local dialog is forced when the license is
                        // not online.
                        if (MLDesign.Manager.App.IsOnlineLicense == false)
                        {
                            eFilereferenceLocation = EnumFileReferenceLocation.Local;
                        }

                        // An unset location is resolved through the same dialog. Only a remembered
                        // choice is persisted to the option data.
                        if (eFilereferenceLocation == EnumFileReferenceLocation.NotSpecified)
                        {
                            //ネットワーク・ローカル未設定
                            SaveBrowseDialog oDialog = new SaveBrowseDialog(SasDialogType.Save)
                            {
                            };
                            oDialog.ShowDialog();

                            if (oDialog.SaveReferenceLocation == true)
                            {
                                MLDesign.Manager.App.OptionData.BasicSetting.FileReferenceLocation = oDialog.FileReferenceLocation;
                                eFilereferenceLocation = oDialog.FileReferenceLocation;
                                MLDesign.Manager.App.SaveOptionData();
                            }
                            else
                            {
                                switch (oDialog.FileReferenceLocation)
                                {
                                    case EnumFileReferenceLocation.NotSpecified:
                                        return EnumResult.Cancel;
                                    case EnumFileReferenceLocation.Local:
                                        eFilereferenceLocation = EnumFileReferenceLocation.Local;
                                        break;
                                    case EnumFileReferenceLocation.Server:
                                        eFilereferenceLocation = EnumFileReferenceLocation.Server;
                                        break;
                                }
                            }
                        }

                        // The local retry loop keeps prompting until a file opens for editing or
                        // the dialog is cancelled.
                        if (eFilereferenceLocation == EnumFileReferenceLocation.Local)
                        {
                            //ローカル
                            CustomSaveFileDialog oCustomSaveFileDialog = CustomSaveFileDialog.Create(GetSaveFileDialogType());
                            oCustomSaveFileDialog.Filter = Library.GetFilter(FileType);

                            while (true)
                            {
                                if (oCustomSaveFileDialog.ShowDialog(Application.Current.MainWindow) == EnumResult.Cancel)
                                {
                                    return EnumResult.Cancel;
                                }

                                oFileStreamTemp = Library.OpenMLFile(oCustomSaveFileDialog.FileName, EnumOpenMode.Edit, out sError);

                                if (oFileStreamTemp != null)
                                {
                                    break;
                                }
                                else
                                {
                                    MessageBoxBase.ShowWarnningLevelMessage(
                                        GetString("MessageBoxText.W_LockError", sError),
                                        MessageBoxButton.OK, null, "#AppName#");
                                }
                            }
                        }
                        else if (eFilereferenceLocation == EnumFileReferenceLocation.Server)
                        {
                            //サーバ
                            if (ServiceManager.IsRunning() == false)
                            {
                                //ファイル管理ツールサービスが停止中である
                                MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_MLFileManagerServiceNotRunning"),
                                    MessageBoxButton.OK, null, "#AppName#");
                                return EnumResult.Error;
                            }

                            // Without a connection the user may fall back to a local file;
                            // otherwise the save is cancelled.
                            if (NetworkIO.CanConnectToServer())
                            {
                                //接続している
                                String sServerFolder;

                                while (true)
                                {
                                    String sFileName;

                                    //サーバ上のフォルダを取得する
                                    var serverFileInfo = GetFileNameServer(m_sFilePath, FileType, false);
                                    sFileName = serverFileInfo.Item1;
                                    sServerFolder = serverFileInfo.Item2;
                                    if (serverFileInfo.Item3 != EnumResult.OK)
                                    {
                                        return EnumResult.Cancel;
                                    }
                                    // Because these are set on each pass, the later upload uses
                                    // the folder and name from the pass whose stream opened.
                                    bIsSaveToServer = true;
                                    sSaveServerFolder = sServerFolder;
                                    sSaveServerFileName = sFileName;

                                    String sTemp = MLDesign.Manager.App.MaintenanceSettings.ServerSettings.HomeFolder;

                                    // The path is built the same way as in the create-new branch:
                                    // leading slashes removed and forward slashes turned into
                                    // backslashes.
                                    oFileStreamTemp = Library.OpenMLFile(
                                        CommonIO.GetFullPath(
                                            (sServerFolder + sFileName).TrimStart(new char[] { '/' }).Replace("/", @"\")),
                                        EnumOpenMode.Edit, out sError);

                                    if (oFileStreamTemp != null)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        MessageBoxBase.ShowWarnningLevelMessage(
                                            GetString("MessageBoxText.W_LockError", sError),
                                            MessageBoxButton.OK, null, "#AppName#");
                                    }
                                }

                            }
                            else
                            {
                                //サーバに接続できない
                                if (MessageBoxBase.ShowQuestionLevelMessage(
                                    GetString("MessageBoxText.Q_CannotConnectToServerSaveFileToLocal"),
                                    MessageBoxButton.YesNo, null, "#AppName#") == MessageBoxResult.Yes)
                                {
                                    //保存先フォルダの選択
                                    CustomSaveFileDialog oCustomSaveFileDialog = CustomSaveFileDialog.Create(GetSaveFileDialogType());
                                    oCustomSaveFileDialog.Filter = Library.GetFilter(FileType);

                                    while (true)
                                    {
                                        if (oCustomSaveFileDialog.ShowDialog(Application.Current.MainWindow) == EnumResult.Cancel)
                                        {
                                            return EnumResult.Cancel;
                                        }

                                        oFileStreamTemp = Library.OpenMLFile(oCustomSaveFileDialog.FileName, EnumOpenMode.Edit, out sError);

                                        if (oFileStreamTemp != null)
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            MessageBoxBase.ShowWarnningLevelMessage(
                                                GetString("MessageBoxText.W_LockError", sError),
                                                MessageBoxButton.OK, null, "#AppName#");
                                        }
                                    }
                                }
                                else
                                {
                                    return EnumResult.Cancel;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A normal overwrite of an already opened file opens no new stream, so the
                        // write goes through m_oFileStream.
                        isLoad = true;

                        // With an online license while marked offline, a reachable server lets the
                        // overwrite go ahead. Otherwise the work passes to SaveAs and its result
                        // is returned, still inside the auto-save lock.
                        if ((MLDesign.Manager.App.LicenseAuthenticationSettings.License == LicenseAuthenticationType.Online) && (IsOffline == true))
                        {
                            //ネットワークサーバ接続出来ない場合はローカルに保存
                            if (NetworkIO.CanConnectToServer())
                            {
                            }
                            else
                            {
                                return SaveAs(null);
                            }
                        }
                    }

                // The stamping and clean-up that follow work on a clone, so the live MLFile gets
                // its own stamp only after the write succeeds.
                MLFile oMLFile = MLFile.Clone() as MLFile;

                // The creator product name records the chosen output format, and FileVersion
                // records the chosen output version.
                oMLFile.CreatorProductName = MLFile.FileInfoSettings.FileFormat.ToString();
                oMLFile.FileVersion = (int)MLFile.FileInfoSettings.OutputFileVersion;

                // For MLV6 output, FileVersion holds the application's version and the output
                // version moves to MLFileVersion instead.
                if(oMLFile.CreatorProductName == EnumMLFileFormat.MLV6.ToString())
                {
                    oMLFile.FileVersion = MLFile.ApplicationFileVersion;
                    oMLFile.MLFileVersion = (int)MLFile.FileInfoSettings.OutputFileVersion;
                }

                // An old MLV5 file is stamped with version 30, and the live settings are also
                // switched to Ver30, so later saves keep writing that version without asking
                // again.
                if (bIsSaveAsLatestMLV5FileVersion == true)
                {
                    oMLFile.CreatorProductName = EnumMLFileFormat.MLV5.ToString();
                    oMLFile.FileVersion = 30;

                    MLDesign.Manager.File.MLFile.FileInfoSettings.FileFormat = EnumMLFileFormat.MLV5;
                    MLDesign.Manager.File.MLFile.FileInfoSettings.OutputFileVersion = EnumMLFileVersion.Ver30;
                }

                // A history entry is built from the clone's settings and added to the clone. The
                // same item is added to the live MLFile only after a successful write.
                UpdateHistoryItem oItem = CreateUpdateHistoryItem(oMLFile.FileInfoSettings, false);
                oMLFile.SetUpdateHistory(oItem);
                oMLFile.RemoveUnusedInfobySave();

                //オリジナルのファイルストリーム
                FileStream oOriginalFileStream;
                String sFilePath;

                // A stream opened for a new destination takes precedence. Otherwise the currently
                // open stream and its path are used.
                if (oFileStreamTemp != null)
                {
                    sFilePath = oFileStreamTemp.Name;
                    oOriginalFileStream = oFileStreamTemp;
                }
                else
                {
                    sFilePath = m_oFileStream.Name;
                    oOriginalFileStream = m_oFileStream;
                }

                SavingFilePath = sFilePath;
                
                // The clone's path settings are updated against the destination's directory, so a
                // file saved to a new place records its new folder.
                oMLFile.UpdatePathSetting(Folder, Path.GetDirectoryName(sFilePath));

                //バックアップは上書き保存できなかったときにも実施
                if (isLoad && bEnabled && bSkipBackup == false && BackupFileStateManager.IsOpened == false
                    && CommonIO.IsItemInServer(sFilePath) == false)
                {
                    // Backup of the existing file runs only for an overwrite, with backup enabled
                    // and not skipped, no backup file open and a path not on the server. It
                    // happens before the write so it exists even if the overwrite fails.
                    Backup(sFilePath, oOriginalFileStream, oMLFile);
                }

                // These are outputs of ProcessBackupFile, carried over to UpdateBackupFiles after
                // the write. They keep their empty defaults when bSkipBackup is true.
                String sTempFileName = String.Empty;
                List<String> oMovedFilePathList = new List<string>();
                Int32? nSaveCount = null;

                if (bSkipBackup == false)
                {
                    // Must run before SaveMLFile and pairs with UpdateBackupFiles afterwards. The
                    // temp name, moved paths and save count connect the two calls.
                    ProcessBackupFile(sFilePath, oOriginalFileStream, out sTempFileName, out oMovedFilePathList, out nSaveCount);
                }

                // Printing information is detached from the clone when the clone asks for it. The
                // settings returned are not used any further here.
                if (oMLFile.IsDetachPrintingInfo())
                {
                    MLFileSettings oMLFileSettings;
                    DetachPrintingInfo(oMLFile, oOriginalFileStream.Name, out oMLFileSettings);
                }

                // The clone is written through the chosen stream. On failure the error is shown
                // and Error is returned, and the finally block closes a newly opened stream.
                if (Library.SaveMLFile(oOriginalFileStream, oMLFile, out sError) != EnumSaveResult.OK)
                {
                    MessageBoxBase.ShowErrorLevelMessage(
                        GetString("MessageBoxText.E_SaveError", sError),
                        MessageBoxButton.OK, null, "#AppName#");
                    return EnumResult.Error;
                }

                // After success the manager's state becomes editable on the new path and stream,
                // keeping the live MLFile and the global file references.
                SetMyField(EnumOpenState.OpenedEditOK, sFilePath, FileType, MLFile,
                    false, oOriginalFileStream, m_oGlobalFile,
                    m_oGlobalFileStream);

                // The stream now belongs to the manager's state, so clearing the local variable
                // stops the finally block from closing it. Clearing IsOpenedAsCreateNew makes
                // later saves overwrite instead of asking for a destination.
                oFileStreamTemp = null;
                IsOpenedAsCreateNew = false;

                // The live MLFile receives the same history item and the same format and version
                // stamp that were written, so memory matches disk.
                MLFile.SetUpdateHistory(oItem);

                MLFile.CreatorProductName = MLFile.FileInfoSettings.FileFormat.ToString();
                MLFile.FileVersion = (int)MLFile.FileInfoSettings.OutputFileVersion;

                if (MLFile.CreatorProductName == EnumMLFileFormat.MLV6.ToString())
                {
                    MLFile.FileVersion = MLFile.ApplicationFileVersion;
                    MLFile.MLFileVersion = (int)MLFile.FileInfoSettings.OutputFileVersion;
                }

                if (bIsSaveAsLatestMLV5FileVersion == true)
                {
                    oMLFile.CreatorProductName = EnumMLFileFormat.MLV5.ToString();
                    oMLFile.FileVersion = 30;
                }

                // The live document's path settings are updated the same way as the clone's.
                MLFile.UpdatePathSetting(Folder, Path.GetDirectoryName(sFilePath));

                // A save right after a restore from backup clears the restore flag and leaves the
                // recent-files list alone. Any other save records the path there.
                if (m_bIsRestoreFromBackup)
                {
                    //オートセーブからの復元後
                    m_bIsRestoreFromBackup = false;
                }
                else
                {
                    //オートセーブからの復元では最近開いたファイルとして残さない
                    UpdateRecentFiles(sFilePath, out sError);
                }

                // The saved notification is raised on the UI thread and blocks until handled.
                MLDesign.Manager.App.MainWindow.Dispatcher.Invoke(() =>
                {
                    NotifySaved(sFilePath, MLFile);
                });

                // Auto-save resumes only after the manager's state reflects the saved file.
                m_oAutoSave.Start();

                if (bSkipBackup == false)
                {
                    // Completes the backup handling started by ProcessBackupFile, using the values
                    // it returned.
                    UpdateBackupFiles(sFilePath, oOriginalFileStream, sTempFileName, oMovedFilePathList, nSaveCount);
                }

                //サーバ上にもファイルを保存しています
                if (bIsSaveToServer == true)
                {
                    // For server saves, the live MLFile is uploaded to the folder and name
                    // captured during selection. The upload's result is not checked, and Save
                    // still returns OK.
                    String sUploadedLinkUrl = null;

                    this.SaveFileToServer(MLFile, m_sFilePath, sSaveServerFolder, sSaveServerFileName, out sUploadedLinkUrl, 
                        false, false, false, true, true, false, false);
                }

                // The status bar is refreshed when this save raised the MLV5 version.
                if (MLDesign.Manager.File.IsSaveAsLatestMLV5FileVersion == true)
                {
                    MLDesign.Manager.Window.UpdateStatusBarDisplay();
                }

                return EnumResult.OK;
            }
            }
            catch (Exception oException)
            {
                // Any exception is reported on the UI thread and yields Error. The finally block
                // still runs.
                MLDesign.Manager.App.MainWindow.Dispatcher.Invoke(() =>
                {
                    HandleException(oException, true);
                });

                return EnumResult.Error;
            }
            finally
            {
                // Closes a stream opened for a new destination that never became the manager's
                // stream, as after a failed write or an exception.
                if (oFileStreamTemp != null)
                {
                    Library.CloseMLFile(oFileStreamTemp);
                }
            }
        }

        /// <summary>
        /// Uploads the current document to the server under its current directory and name. In
        /// restore mode the upload runs without a connection check and with the restore flag
        /// passed. Otherwise a reachable server gets the upload, and an unreachable one lets the
        /// user fall back to SaveAs or cancel.
        /// </summary>
        public EnumResult OverwriteServerFile(bool isSaveForRestore = false)
        {
            // FilePath is split so that, for example, "X\Y\A" gives folder "X\Y" and name "A".
            string sFileDirectory = Path.GetDirectoryName(FilePath);
            string sFileName = Path.GetFileName(FilePath);
            string sUploadedLinkUrl;

            if (isSaveForRestore)
            {
                return SaveFileToServer(MLFile, FilePath, sFileDirectory, sFileName, out sUploadedLinkUrl, false, false, true, false, false, isSaveForRestore, false);
            }
            if (NetworkIO.CanConnectToServer())
            {
                return SaveFileToServer(MLFile, FilePath, sFileDirectory, sFileName, out sUploadedLinkUrl, false, false, true, false, false, false, false);
            }
            if (MessageBoxBase.ShowQuestionLevelMessage(GetString("MessageBoxText.Q_CannotConnectToServerSaveFileToLocal"),
                        MessageBoxButton.YesNo, null, "#AppName#") == MessageBoxResult.Yes)
            {
                return SaveAs(null);
            }
            return EnumResult.Cancel;
        }

        /// <summary>
        /// Resolves the storage location as Save does for a new document, then hands off to SaveAs
        /// for local storage or to the private server helper for the server. A location that is
        /// neither Local nor Server reaches the final return and yields OK without saving.
        /// </summary>
        public EnumResult SaveAsNew()
        {
            try
            {
                //self-load or server or ...
                EnumFileReferenceLocation eFilereferenceLocation = MLDesign.Manager.App.OptionData.BasicSetting.FileReferenceLocation;

                // Without an online license only local saving is offered.
                if (MLDesign.Manager.App.IsOnlineLicense == false)
                {
                    eFilereferenceLocation = EnumFileReferenceLocation.Local;
                }

                // An unset location is asked for. Only a remembered choice is stored and
                // persisted, and an unspecified answer cancels.
                if (eFilereferenceLocation == EnumFileReferenceLocation.NotSpecified)
                {
                    //ネットワーク・ローカル未設定
                    SaveBrowseDialog oDialog = new SaveBrowseDialog(SasDialogType.Save)
                    {
                    };
                    oDialog.ShowDialog();

                    if (oDialog.SaveReferenceLocation == true)
                    {
                        MLDesign.Manager.App.OptionData.BasicSetting.FileReferenceLocation = oDialog.FileReferenceLocation;
                        eFilereferenceLocation = oDialog.FileReferenceLocation;
                        MLDesign.Manager.App.SaveOptionData();
                    }
                    else
                    {
                        switch (oDialog.FileReferenceLocation)
                        {
                            case EnumFileReferenceLocation.NotSpecified:
                                return EnumResult.Cancel;
                            case EnumFileReferenceLocation.Local:
                                eFilereferenceLocation = EnumFileReferenceLocation.Local;
                                break;
                            case EnumFileReferenceLocation.Server:
                                eFilereferenceLocation = EnumFileReferenceLocation.Server;
                                break;
                        }
                    }
                }

                if (eFilereferenceLocation == EnumFileReferenceLocation.Local)
                {
                    //ローカル
                    return SaveAs(null);
                }
                else if (eFilereferenceLocation == EnumFileReferenceLocation.Server)
                {
                    //サーバ
                    if (ServiceManager.IsRunning() == false)
                    {
                        //ファイル管理ツールサービスが停止中である
                        MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_MLFileManagerServiceNotRunning"),
                            MessageBoxButton.OK, null, "#AppName#");
                        return EnumResult.Error;
                    }

                    // With a reachable server the upload goes through the private helper as a
                    // plain save, not a publish.
                    if (NetworkIO.CanConnectToServer())
                    {
                        //接続している
                        return SaveFileToServer(false, false);
                    }
                    else
                    {
                        //サーバに接続できない
                        if (MessageBoxBase.ShowQuestionLevelMessage(
                            GetString("MessageBoxText.Q_CannotConnectToServerSaveFileToLocal"),
                            MessageBoxButton.YesNo, null, "#AppName#") == MessageBoxResult.Yes)
                        {
                            return SaveAs(null);
                        }

                        return EnumResult.Cancel;
                    }
                }

                return EnumResult.OK;
            }
            catch (Exception oException)
            {
                // Exceptions are reported and mapped to Error.
                HandleException(oException, true);

                return EnumResult.Error;
            }
        }

        /// <summary>
        /// サーバ上にファイルを保存します。
        /// </summary>
        private EnumResult SaveFileToServer(bool isPublishFile, bool saveBeforePublishingFile)
        {
            // Asks for a server folder and name and uploads the live MLFile there, passing the
            // publish options through. A cancelled prompt returns Cancel and a failed upload
            // returns its own result.
            String sFileName;
            String sTempFolder;

            try
            {
                // The service check is skipped for a cloud server type.
                if (MLDesign.Manager.App.ServerConnectionSettings.ServerType != EnumServerType.Cloud)
                {
                    if (ServiceManager.IsRunning() == false)
                    {
                        //ファイル管理ツールサービスが停止中である
                        MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_MLFileManagerServiceNotRunning"),
                            MessageBoxButton.OK, null, "#AppName#");
                        return EnumResult.Error;
                    }
                }

                //サーバ上のフォルダを取得する
                var fileInfo = GetFileNameServer(m_sFilePath, FileType, isPublishFile);
                sFileName = fileInfo.Item1;
                sTempFolder = fileInfo.Item2;
                // Any result other than OK from the folder and name prompt cancels.
                if (fileInfo.Item3 != EnumResult.OK)
                {
                    return EnumResult.Cancel;
                }

                String sDataFolder;
                String eachFileName;
                String cacheFolder;
                String sUploadedLinkUrl;

                // An empty or whitespace folder skips the upload entirely, and the method still
                // returns OK.
                if (!string.IsNullOrWhiteSpace(sTempFolder))
                {
                    // For folder "/Proj" and name "A", Path.Combine gives "/Proj\A". Because that
                    // is rooted, combining it with "Cache" returns it unchanged, and the slash
                    // replacement and trim leave "Proj\A". sDataFolder then becomes
                    // DataFolder\Cache\Proj\A.
                    eachFileName = Path.Combine(sTempFolder, sFileName);
                    cacheFolder = Path.Combine("Cache", eachFileName);
                    cacheFolder = cacheFolder.Replace("/", "\\");
                    cacheFolder = cacheFolder.TrimStart("\\".ToCharArray());
                    sDataFolder = Path.Combine(TELRIVIA.MLV5.Common.App.ManagerBase.DataFolder, "Cache", cacheFolder);

                    // The upload is flagged as a cache file only when the current file is not on
                    // the server but the derived cache location counts as a server item.
                    var isCacheFile = !CommonIO.IsItemInServer(FilePath)
                                      && CommonIO.IsItemInServer(sDataFolder);
                    EnumResult eUploadResult = SaveFileToServer(MLFile, // 保存ファイルのMLFileを
                                     m_sFilePath, // セーブファイルの絶対パスで
                                     sTempFolder, // サーバ上のフォルダパスに
                                     sFileName, // このファイル名で
                                     out sUploadedLinkUrl, // アップロードリンクURLの戻り
                                     isPublishFile,
                                     saveBeforePublishingFile,
                                     false,
                                     false,
                                     false,
                                     false,
                                     isCacheFile);
                    // A non-OK upload result is returned unchanged, so callers see Cancel or Error
                    // from the full overload.
                    if (eUploadResult != EnumResult.OK)
                    {
                        return eUploadResult;
                    }
                }

                return EnumResult.OK;
            }
            catch (Exception oException)
            {
                // Unlike Save, the exception goes to HandleException with false and is handled on
                // the calling thread.
                HandleException(oException, false);
                return EnumResult.Error;
            }
        }
    }
}
