/*
 * Saves the open file under a new path on behalf of Manager, then pushes the result to the
 * file-manager service. SaveAsTaskAsync may show a progress dialog. When the file is published and
 * the caller asks for it, it first uploads related files and stops if that fails; otherwise it
 * calls ExecuteSaveAsync. ExecuteSaveAsync either copies the file directly or delegates to the
 * manager's SaveAs, then rewrites metadata, syncs the file and any backups through service
 * clients, and reports errors through the manager. The two methods share eUploadResult,
 * bUploadedMLFile and bCompleteUploadRelatedFile, which the finally block reads to decide whether
 * to show a completion message.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.App.UI.Dialog;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.MLFileManager;
using ManagerBase = TELRIVIA.MLV5.Common.File.ManagerBase;
using MessageBoxBase = TELRIVIA.MLV5.Controls.MessageBoxBase;
using MessageBoxButton = System.Windows.MessageBoxButton;

namespace TELRIVIA.MLV5.MLDesign.File
{
    /// <summary>
    /// ファイル管理クラス
    /// </summary>
    public partial class Manager : ManagerBase
    {
        #region Enum
        /// <summary>
        /// バッファの種類
        /// </summary>
        private enum EnumBufferType
        {
            /// <summary>
            /// ファイル情報設定用バッファ
            /// </summary>
            FileInfoSettings
        }
        #endregion

        /// <summary>
        /// ファイル保存処理
        /// </summary>
        private sealed partial class SaveAsTask
        {
            #region Publicメソッド

            /// <summary>
            /// ファイルを別名で保存します
            /// </summary>
            /// <param name="isShowUI">確認UIを表示するならTrue</param>
            /// <param name="isUploadRelatedFiles">関連ファイルも一緒にアップロードするならTrue</param>
            /// <param name="isSaveLocalFileToServer">ローカル保管ファイルをそのままサーバへ保管するならTrue</param>
            /// <param name="sourcePathFull">コピー元ファイルのパス</param>
            /// <param name="destPathFull">コピー先ファイルのパス</param>
            /// <param name="isBackupExecuted">バックアップ作成するならTrue</param>
            public async Task SaveAsTaskAsync(bool isShowUI, bool isUploadRelatedFiles, bool isSaveLocalFileToServer
                , string sourcePathFull, string destPathFull, bool isBackupExecuted)
            {
                // Starts as Success each call, so a result from an earlier save never carries
                // over; it changes only when the related-file upload fails or the save throws.
                this.eUploadResult = EnumResult.OK;

                // 確認UIの表示
                ProgressMessage oProgressMessage = null;
                // The progress dialog is only created when isShowUI is true, so oProgressMessage
                // stays null otherwise and the finally block does nothing with it.
                if (isShowUI)
                {
                    oProgressMessage = new ProgressMessage(TELRIVIA.MLV5.MLDesign.Manager.App.Name, this.manager.GetString("SasDialogMessage.UploadingFile"));
                    // The close button is hidden, so the dialog stays open until the finally block
                    // closes it.
                    oProgressMessage.UpdateCloseButtonVisibility(false);
                    oProgressMessage.Show();
                }

                // 指定フォルダに保存
                try
                {
                    // 関連ファイル(PNGやBMPなど)を含めたアップロードを実行するならTRUE
                    if (this.isPublishFile && isUploadRelatedFiles)
                    {
                        // UploadRelatedFiles reports its outcome through the manager field
                        // m_eResult_UploadRelatedFiles rather than a return value, so that field
                        // has to be read right after the await.
                        await this.manager.UploadRelatedFiles(this.mlFile, this.saveTargetDirectory, isSaveLocalFileToServer);
                        if (this.manager.m_eResult_UploadRelatedFiles != EnumResult.OK)
                        {
                            this.eUploadResult = this.manager.m_eResult_UploadRelatedFiles;
                            // Returning here skips ExecuteSaveAsync entirely, but the finally
                            // block still runs and closes the progress dialog, and the failure
                            // code stays in eUploadResult for the caller.
                            return;
                        }
                        else
                        {
                            // This flag is handed to manager.SaveAs in ExecuteSaveAsync.
                            this.bCompleteUploadRelatedFile = true;
                        }
                    }

                    // The last argument is the class's saveLocalFileToServer field.
                    // ExecuteSaveAsync catches exceptions from its own body, so a failed save is
                    // reported there rather than thrown here.
                    await ExecuteSaveAsync(sourcePathFull, destPathFull, isBackupExecuted, this.saveLocalFileToServer);
                    // eUploadResult is still Success here unless the save failed, which also
                    // clears bUploadedMLFile, so this assignment does not change the outcome.
                    if (this.bUploadedMLFile)
                        this.eUploadResult = EnumResult.OK;
                }
                finally
                {
                    // This runs whether the save succeeded, failed or returned early, so the
                    // progress dialog is closed in every case where it was shown.
                    if (isShowUI)
                    {
                        // 確認UIを閉じる
                        await TELRIVIA.MLV5.MLDesign.Manager.App.MainWindow.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // Closing goes through the main window's dispatcher, so the dialog is
                            // touched on the UI thread.
                            oProgressMessage?.Close();
                        }));

                        // The completion message depends only on bUploadedMLFile, which
                        // ExecuteSaveAsync sets once the save and the metadata write have
                        // succeeded.
                        if (this.bUploadedMLFile)
                        {
                            //正常にアップロードが実行された場合は別途完了情報を表示する。
                            System.IO.FileInfo destInfo = new System.IO.FileInfo(destPathFull);
                            // The size is in units of 1000 bytes using integer division: 25,600
                            // bytes gives 25, and anything under 1000 bytes gives 0.
                            long fileSize = destInfo.Length / 1000;

                            //メッセージ
                            var sMessage = string.Format(this.manager.GetString("MessageBoxText.I_SasUploadComplete"),
                                destInfo.Name, destInfo.LastWriteTime, fileSize);

                            // The information box is raised on the main window's dispatcher, like
                            // the dialog close above.
                            await TELRIVIA.MLV5.MLDesign.Manager.App.MainWindow.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                MessageBoxBase.ShowInformationLevelMessage(sMessage, MessageBoxButton.OK, default,
                                    "#AppName#");
                            }));
                        }
                    }
                }
            }
            #endregion

            #region Privateメソッド
            /// <summary>
            /// ファイルを保存する
            /// </summary>
            /// <param name="sourcePathFull">コピー元ファイルのパス</param>
            /// <param name="destPathFull">コピー先ファイルのパス</param>
            /// <param name="isBackupExecuted">バックアップ作成するならTrue</param>
            /// <param name="isSaveLocalFileToServer">ローカル保管ファイルをそのままサーバへ保管するならTrue</param>
            async Task ExecuteSaveAsync(string sourcePathFull, string destPathFull, bool isBackupExecuted, bool isSaveLocalFileToServer)
            {
                // Anything thrown by SaveAs, the metadata work or the backup lookup lands in the
                // outer catch, which marks the whole save as failed.
                try
                {
                    // The flag is cleared first, so a value left true by an earlier save cannot be
                    // read as success if this save fails before reaching the upload.
                    this.bUploadedMLFile = false;
                    Exception exception = null;
                    EnumResult eResult = EnumResult.Error;

                    // When the file is published and OpenState is not Exists, the file is copied
                    // directly instead of going through manager.SaveAs.
                    if (this.manager.OpenState != Common.File.EnumOpenState.Exists && this.isPublishFile)
                    {
                        // string.Equals is an ordinal, case-sensitive comparison, so paths that
                        // differ only in letter case are treated as different and copied.
                        if (string.Equals(sourcePathFull, destPathFull))
                            eResult = EnumResult.OK;
                        else
                        {
                            try
                            {
                                // Overwrite is true, so an existing destination is replaced. A
                                // copy failure is kept in exception rather than thrown, so the
                                // outer catch does not set eUploadResult to Error; it is reported
                                // further down.
                                System.IO.File.Copy(sourcePathFull, destPathFull, true);
                                eResult = EnumResult.OK;
                            }
                            catch (Exception ex)
                            {
                                eResult = EnumResult.Error;
                                exception = ex;
                            }
                        }
                    }
                    else eResult = this.manager.SaveAs(null, null, destPathFull, this.saveTargetDirectory, isBackupExecuted, isSaveLocalFileToServer, this.bCompleteUploadRelatedFile, false);


                    // Everything below runs only after a successful copy or SaveAs. On failure
                    // bUploadedMLFile stays false, so SaveAsTaskAsync shows no completion message.
                    if (eResult == EnumResult.OK)
                    {
                        CommonIO.MarkFileForUpload(destPathFull);

                        //ファイルをアップロードする
                        System.IO.FileInfo destInfo = new System.IO.FileInfo(destPathFull);
                        // The id falls back to "0" when MLFileMetadata.Load returns null for the
                        // destination.
                        string fileId = "0";
                        MLFileMetadata destMetadata = MLFileMetadata.Load(destPathFull);
                        if (destMetadata != null)
                            fileId = destMetadata.FileID;

                        var directoryName = this.saveTargetDirectory;
                        // An absolute directory is turned into the file manager's relative form,
                        // with forward slashes and a leading and trailing slash; for example, a
                        // relative result of Docs\Sub becomes /Docs/Sub/. A directory that is
                        // already relative is used as it is.
                        if (System.IO.Path.IsPathRooted(directoryName))
                        {
                            // 絶対パスで取得できた場合
                            // ファイルマネージャで使用する相対パスの形式に変換する
                            directoryName = CommonIO.GetRelativePath(this.saveTargetDirectory).Replace('\\', '/');
                            // Prepend and Append are the LINQ methods over the string's
                            // characters, so string.Join with an empty separator rebuilds the
                            // string with the extra slash.
                            if (!directoryName.StartsWith("/"))
                                directoryName = string.Join(string.Empty, directoryName.Prepend('/'));
                            if (!directoryName.EndsWith("/"))
                                directoryName = string.Join(string.Empty, directoryName.Append('/'));
                        }

                        var loginId = string.Empty;
                        // Only an SAS connection supplies a login id; with any other settings
                        // type, UpdatedBy is written as an empty string.
                        if (TELRIVIA.MLV5.MLDesign.Manager.App.ServerConnectionSettings.ConnectionSettings is SASConnectionSettings oConnSetting)
                        {
                            loginId = oConnSetting.LoginId;
                        }

                        // アップロードする準備を更新情報を登録する
                        MLFileMetadata metadata = new MLFileMetadata(destPathFull);
                        // A new metadata object is filled from the file as it now sits on disk,
                        // keeping the earlier FileID, and Save writes it out before the sync runs.
                        metadata.FileID = fileId;
                        // The byte length is cast to int for the metadata.
                        metadata.FileSize = (int)destInfo.Length;
                        metadata.Directory = directoryName;
                        metadata.MD5Checksum = CommonIO.CalculateFileMD5Hash(destPathFull);
                        metadata.UpdatedAt = destInfo.LastWriteTimeUtc;
                        metadata.UpdatedBy = loginId;
                        metadata.Save();

                        // This is set before the service sync, so a failing sync below does not
                        // change it.
                        this.bUploadedMLFile = true;

                        // The blocking service calls run on a thread-pool thread. Because of
                        // ConfigureAwait(false), the rest of this method may continue off the UI
                        // thread.
                        await Task.Run(() =>
                        {
                            var client = FileManagerServiceClient.Create();
                            try
                            {
                                client.Open();
                                client.Sync(destPathFull, EnumSyncType.Download);

                                // MLIFファイルで問題なければ、アップロードペンディングに
                                // ある情報を削除する
                                client.DeletePendingCache(CommonIO.GetRelativePath(destPathFull));
                            }
                            catch (Exception) { }
                            finally
                            {
                                // A WCF client in the Faulted state cannot be closed normally, so
                                // it is only closed when not faulted. Every exception from Open,
                                // Sync or DeletePendingCache is swallowed.
                                if (client != null && client.State != System.ServiceModel.CommunicationState.Faulted)
                                    client.Close();
                            }
                        }).ConfigureAwait(false);

                        // MLIFをバックアップする
                        await Task.Run(() =>
                        {
                            // Backup sync only happens when GetBackupFiles returns at least one
                            // file for this path and the manager's login id.
                            var backupFiles = MLFileBackupUtility.GetBackupFiles(destPathFull, this.manager.LoginId, false);
                            if (backupFiles != null && backupFiles.Any())
                            {
                                var path = MLFileBackupUtility.GetBackupFolderPath(destPathFull);
                                // The backup folder is created if it is missing, before it is
                                // synced.
                                if (!System.IO.Directory.Exists(path)) System.IO.Directory.CreateDirectory(path);

                                var bakupClient = FileManagerServiceClient.Create();
                                try
                                {
                                    bakupClient.Open();
                                    bakupClient.Sync(path, EnumSyncType.Download);
                                    bakupClient.DeletePendingCache(CommonIO.GetRelativePath(destPathFull));
                                }
                                catch (Exception) { }
                                finally
                                {
                                    if (bakupClient != null && bakupClient.State != System.ServiceModel.CommunicationState.Faulted)
                                        bakupClient.Close();
                                }
                            }
                        }).ConfigureAwait(false);
                    }

                    // Only the direct-copy branch sets this. In that case the upload steps above
                    // were skipped, and the copy error is passed to HandleException through a
                    // dispatcher.
                    if (exception != null)
                    {
                        var oDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
                        await oDispatcher.BeginInvoke(new Action(() =>
                        {
                            this.manager.HandleException(exception, true);
                        }));
                    }
                }
                catch (Exception ex)
                {
                    // 保存に失敗した場合はアップロード未完了とする
                    this.bUploadedMLFile = false;
                    // Unlike the copy branch, an exception here marks the whole save as Error, and
                    // SaveAsTaskAsync leaves that in eUploadResult.
                    this.eUploadResult = EnumResult.Error;
                    await TELRIVIA.MLV5.MLDesign.Manager.App.MainWindow.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.manager.HandleException(ex, true);
                    }));
                }
            }
            #endregion
        }
    }
}
