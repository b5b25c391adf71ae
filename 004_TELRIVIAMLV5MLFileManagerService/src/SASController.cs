using Microsoft.Azure.Devices.Client;
using Microsoft.Azure.Devices.Client.Transport.Mqtt;
using Newtonsoft.Json;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.MLFileManager;
using TELRIVIA.MLV5.Common.Transfer;
using TELRIVIA.MLV5.Common.Transfer.Data;
using TELRIVIA.MLV5.Common.Transfer.Error;
using TELRIVIA.MLV5.Common.Transfer.Sas;
using TELRIVIA.MLV5.Common.Transfer.SasIot;
using TELRIVIA.MLV5.Common.Transfer.UI.ViewModel;
using TELRIVIA.MLV5.MLFileManagerService.Exceptions;
using System;
using System.Collections.Generic;
using System.Configuration.Install;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace TELRIVIA.MLV5.MLFileManagerService.Controllers
{
    /// <summary>
    /// Adds the SAS-specific behaviour to FileManagerController: sign-in, listing, transfer and
    /// sync against the server. Apart from the retry timer, the state fields are static, so every
    /// instance shares one transfer object, one session chain and one push listener.
    /// </summary>
    public class SASController : FileManagerController
    {
        #region メンバー変数

        /// <summary>
        /// SAS転送管理クラスのインスタンスです。
        /// </summary>
        private static SasTransfer _sasTransfer = null;
        /// <summary>
        /// SAS更新通知キューにある項目のリストです。
        /// </summary>
        private static Queue<string> _sasQueuedSyncItems = new Queue<string>();

        /// <summary>
        /// Lock object for SasNextSessionId. Each get or set takes it on its own, so a read
        /// followed by a write from another thread (the sync thread, the push listener or the retry
        /// timer) is two separate locked steps, not one.
        /// </summary>
        private static object _sasNextSessionIdLock = new object();
        /// <summary>
        /// Session id to send with the next SAS request. Successful calls and most SasException
        /// error replies return the follow-on id, and callers store it back here. An empty value
        /// makes RefreshSasSessionId do a full sign-in on its next call instead of returning early.
        /// </summary>
        private static string _sasNextSessionIdValue = string.Empty;

        /// <summary>
        /// SASサーバー接続文字列です。(IoT Hubと同じ文字列)
        /// </summary>
        private static string _sasConnectionString = string.Empty;
        /// <summary>
        /// SAS更新通知のコールバックのために使用するIoT Hubデバイスクライアントです。
        /// </summary>
        private static DeviceClient _sasDeviceClient = null;
        /// <summary>
        /// SASログイン済み状態 - 該当なしの場合はfalse
        /// </summary>
        private static bool _isSasAuthenticated = false;
        /// <summary>
        /// SAS更新通知配信の受信監視機能の有効状態を示す値を指定または取得します。
        /// </summary>
        /// <value>
        /// 有効の場合はtrue、それ以外はfalse。
        /// </value>
        private static bool _isSasPushNotificationsMonitorEnabled = false;

        /// <summary>
        /// 認証結果で返されたエディション値 - プロパティから取得する場合は、
        /// Nullチェックをしない場合に例外を発生させる可能性があります。
        /// </summary>
        private static int? _edition = null;

        /// <summary>
        /// Thread id passed as the first argument of the _sasTransfer calls and of the HTTP upload
        /// helper; Sync_Sas, IsFileOnServerNewer and AuthenticateLicense pass the same value
        /// through a local variable or a literal.
        /// </summary>
        private static string _ThreadId = "FS0";

        /// <summary>
        /// SASの認証再試行タイマーです。
        /// </summary>
        private System.Timers.Timer _sasAuthRetryTimer;
        #endregion メンバー変数

        #region プロパティ

        protected override string ServerPublicFolderPath
        {
            get { throw new NotImplementedException(); }
        }
        protected override string ServerDesignFolderPath
        {
            get { throw new NotImplementedException(); }
        }
        protected override string ServerHistoriesFolderPath
        {
            get { throw new NotImplementedException(); }
        }
        protected override string ServerConfigFolderPath
        {
            get { throw new NotImplementedException(); }
        }
        
        /// <summary>
        /// ホームフォルダーのパスに /Histories フォルダーを繋げたパスをサーバー上から取得します。
        /// </summary>
        protected override string HistoriesFolderNameWithUserID
        {
            get
            {
                string nameWithUserID = "Histories";
                string homeFolder = _maintenanceSettings.ServerSettings.HomeFolder;
                if (!string.IsNullOrWhiteSpace(homeFolder))
                {
                    homeFolder = homeFolder.TrimStart('\\').TrimEnd('\\');
                    nameWithUserID = homeFolder + "\\" + nameWithUserID;
                }
                return nameWithUserID + "\\" + UserId;
            }
        }

        /// <summary>
        /// ホームフォルダーのパスに /Config フォルダーを繋げたパスをサーバー上から取得します。
        /// </summary>
        protected override string ConfigFolderNameWithUserID
        {
            get
            {
                string nameWithUserID = "Config";
                string homeFolder = _maintenanceSettings.ServerSettings.HomeFolder;
                if (!string.IsNullOrWhiteSpace(homeFolder))
                {
                    homeFolder = homeFolder.TrimStart('\\').TrimEnd('\\');
                    nameWithUserID = homeFolder + "\\" + nameWithUserID;
                }
                return nameWithUserID + "\\" + UserId;
            }
        }

        /// <summary>
        /// Locked access to the shared session id, whose value changes after most server calls made
        /// by the sync thread, the push listener and the retry timer.
        /// </summary>
        private static string SasNextSessionId
        {
            get
            {
                lock (_sasNextSessionIdLock)
                {
                    return _sasNextSessionIdValue;
                }
            }
            set
            {
                lock (_sasNextSessionIdLock)
                {
                    _sasNextSessionIdValue = value;
                }
            }
        }

        /// <summary>
        /// SAS接続設定をプロパティから取得します。
        /// </summary>
        private SASConnectionSettings ConnectionSettings
        {
            // Casts with as, so the result is null when the stored connection settings are not SAS
            // settings; the constructor and CanEstablishConnection read Address from it directly.
            get { return _serverConnectionSettings.ConnectionSettings as SASConnectionSettings; }
        }
        #endregion プロパティ

        #region コンストラクター
        
        /// <summary>
        /// Startup order matters here. Device information with a serial number must exist before
        /// SasTransfer is created from it, and the transfer object must exist before the license
        /// sign-in. ServerPath and UserId must be set before the folder checks and the sync.
        /// Exceptions that reach the outer catch are logged, shown as a toast and rethrown only for
        /// the online license; otherwise they are swallowed, and construction finishes without
        /// starting the background sync.
        /// </summary>
        public SASController()
        {
            try
            {
                // An existing device information file is reused; otherwise a new object is built
                // in memory.
                if (DeviceInfo.Exists())
                {
                    _deviceInfo = DeviceInfo.Load();
                }
                else
                {
                    _deviceInfo = new DeviceInfo();
                }

                // A blank serial number is generated and saved at once, so later runs reuse the
                // same serial. A save failure is logged and rethrown to the outer catch.
                if (string.IsNullOrWhiteSpace(_deviceInfo.DeviceSerialNo))
                {
                    _deviceInfo.GenerateDeviceSerialNo();
                    try
                    {
                        _deviceInfo.Save();
                    }
                    catch (Exception ex)
                    {
                        LogDebug($"端末情報を保存時に例外が発生しました。エラー：{ex}");
                        throw;
                    }
                }

                // SAS接続設定をセットアップします。それを元にSAS転送管理オブジェクトをセットアップします。
                InitializeServerConnectionSettings();

                // Besides the license check, AuthenticateLicense hands any sign-in response to
                // RefreshSasSessionId. A successful sign-in therefore leaves the session id, the
                // IoT Hub connection string and the edition filled in.
                EnumLicenseAuthResult result = AuthenticateLicense();

                //ワンクリック版の場合で認証ができなかった場合は例外を発生させる
                if (IsOnlineLicense && result != EnumLicenseAuthResult.OK)
                {
                    throw new InvalidOperationException(Strings.ControllerService.W_AuthenticationFailed);
                }
                //ワンクリック版以外は認証できなくても続行する。

                try
                {
                    // A failure while reading the debug setting is ignored and leaves SasManager's
                    // logging flag unchanged.
                    SasManager.Instance.LogOutputEnabled = _maintenanceSettings.DebugSettings.LogSASAPICalls;
                }
                catch
                {
                    // skip
                }

                // サーバーからファイル同期します。
                ServerPath = ConnectionSettings.Address;
                // UserId feeds HistoriesFolderNameWithUserID and ConfigFolderNameWithUserID, so it
                // must be set before any sync work maps history or config paths.
                UserId = ConnectionSettings.LoginId;
                // CanConnectToServer may itself sign in. When it fails, the server folders are
                // neither checked nor created and the local folders are not initialized here, but
                // the background sync below still starts, and Sync_Sas calls
                // InitializeLocalFolders on its own.
                if (CanConnectToServer())
                {
                    (bool publicFolderInitialized, bool designFolderInitialized, bool historiesFolderInitialized, bool configFolderInitialized) = ServerFoldersInitialized();
                    // ServerFoldersInitialized reports each of the four top folders separately; if
                    // any one is missing, InitializeServerFolders runs and creates only the
                    // missing ones.
                    if (!publicFolderInitialized || !designFolderInitialized || !historiesFolderInitialized || !configFolderInitialized)
                    {
                        InitializeServerFolders();
                    }
                    InitializeLocalFolders();
                }

                // The first full sync runs on the thread pool, so the constructor returns without
                // waiting for it; exceptions inside that task are not observed here.
                Task.Run(new Action(ExecuteSync_Sas));
            }
            catch (Exception ex)
            {
                if (IsOnlineLicense)
                {
                    _controllerEventLog.WriteEntry(ex.ToString(), EventLogEntryType.Error);
                    Task.Run(() => { ShowToastNotifications(Strings.ControllerService.E_CannotStartService, ex.Message); });

                    throw;
                }
            }
        }

        /// <summary>
        /// Refreshes the session before the full sync so Sync_Sas starts with a valid id, then
        /// starts the push listener once the sync is done. The listener call returns at once when
        /// there is no connection string or a listener is already running, which also covers the
        /// start made inside RefreshSasSessionId.
        /// </summary>
        private void ExecuteSync_Sas()
        {
            RefreshSasSessionId();
            Sync();
            Task.Run(new Func<Task>(ExecuteReceiveSasPushNotificationsAsync));
        }
        
        #endregion コンストラクター 

        #region SASアクセス関連メソッド

        /// <summary>
        /// 一元管理フォルダーが見つかれない時に呼び出しされるメソッドです。
        /// </summary>
        private void CreateCentralizedFolder(string folderName, string tempFilePath, string tempFileName)
        {
            //例外が発生したらリトライする。接続できない場合はログを残して処理は継続する。
            for (int i = 0; i < 3; i++)
            {
                // Creates a missing top folder by uploading the placeholder file into it; no
                // separate folder call is made. There are up to three attempts. A SasException
                // adopts the session id from the error reply and retries, a WebException logs a
                // connection warning and stops, and any other exception retries.
                try
                {
                    // A retry first calls RefreshSasSessionId, which signs in again only if the
                    // previous error left the session id empty or the sign-in flag false;
                    // otherwise it keeps the id adopted from the error reply.
                    if (i>0)
                    {
                        RefreshSasSessionId();
                    }

                    string newFileId = "0";
                    string serverNewFileId = string.Empty;
                    // File id "0" is passed with the folder wrapped in slashes, e.g. folderName
                    // "Org/Public" becomes "/Org/Public/". serverNewFileId receives the id from
                    // the upload start and is not used further.
                    SasNextSessionId = UploadToSas(SasNextSessionId, newFileId, "/" + folderName + "/", tempFilePath, tempFileName, ref serverNewFileId).NextSessionId;
                }
                catch (Exception ex)
                {
                    LogDebug($"{folderName} フォルダーを作成時に例外が発生しました。リトライ数：{i}, エラー：{ex}");
                    var sasException = ex as SasException;
                    if (sasException != null)
                    {
                        LogDebug($"SAS ErrorResponse：" + JsonConvert.SerializeObject(sasException.ErrorResponse));
                        SasNextSessionId = sasException.ErrorResponse.NextSessionId;
                    }
                    else if (ex is WebException)
                    {
                        LogWarning(Strings.ControllerService.W_ConnectionFailed);
                        break;
                    }
                    continue;
                }
                break;
            }
        }

        /// <summary>
        /// Central sign-in routine, called before each retry. When already signed in with a session
        /// id, it returns early and stops the retry timer. When the server cannot be reached, it
        /// starts the retry timer and returns. Otherwise it clears all session state, authenticates
        /// (or uses the response passed in), spends that id on GetGroupTree and stores the id
        /// GetGroupTree returns. callerMemberName is only logged.
        /// </summary>
        private void RefreshSasSessionId(AuthenticateResponse response = null, [CallerMemberName] string callerMemberName = "")
        {
            LogDebug($"{nameof(_isSasAuthenticated)}: {_isSasAuthenticated}, {nameof(callerMemberName)}: {callerMemberName}");
            if (_isSasAuthenticated && !string.IsNullOrWhiteSpace(SasNextSessionId))
            {
                LogDebug($"SASのセッションIDを更新しない。");
                StopAuthRetryTimer_Sas();
                LogDebug($"SASの認証再試行タイマーは停止されました。理由: {nameof(_isSasAuthenticated)} && !string.IsNullOrWhiteSpace(_sasNextSessionId)");
                return;
            }

            // CanEstablishConnection performs a full HTTP GET of the server address, so each
            // refresh that gets this far costs one request before any sign-in.
            if (!CanEstablishConnection())
            {
                StartAuthRetryTimer_Sas();
                LogDebug($"SASの認証再試行タイマーは開始されました。理由: !{nameof(CanEstablishConnection)}()");
                return;
            }

            // Impersonation starts only after the two early returns, so those paths have nothing
            // to end; the normal path ends it at the bottom of the method.
            BeginImpersonateAsCurrentLoggedOnUser();

            // State is cleared before the attempt so that a failure part-way through leaves no
            // stale session, connection string or edition visible to IsAuthenticated, GetEdition
            // or the push listener.
            SasNextSessionId = string.Empty;
            _sasConnectionString = string.Empty;
            _isSasAuthenticated = false;
            _edition = null;

            try
            {
                if (response == null)
                {
                    // A response handed in by AuthenticateLicense is used as is, which avoids a
                    // second Authenticate call; without one, the transfer object signs in now.
                    response = _sasTransfer.Authenticate(_ThreadId);
                }

                LogDebug($"auth response: {(response == null ? "no response" : "received")}");
                if (response == null)
                {
                    throw new SasAuthenticationException();
                }
                // The session id from sign-in is spent by GetGroupTree, and the id that call
                // returns is the one stored for the next request. The flag is set true and the
                // edition recorded only after both calls succeed.
                SasNextSessionId = _sasTransfer.GetGroupTree(_ThreadId, response.NextSessionId).NextSessionId;
                _sasConnectionString = response.ConnectionString;
                _isSasAuthenticated = true;
                _edition = response.edition;

                // A new connection string may now be available, so the listener is started; it
                // returns immediately if one is already running.
                Task.Run(new Func<Task>(ExecuteReceiveSasPushNotificationsAsync));
            }
            catch (Exception ex)
            {
                _isSasAuthenticated = false;
                SasNextSessionId = string.Empty;

                // Failures are sorted by type. A WebException, a SasAuthenticationException or a
                // SasException is logged and leaves the controller signed out, so the retry timer
                // below starts. Any other exception type propagates to the caller after logging.
                var wex = ex as WebException;
                if (wex != null)
                {
                    LogDebug($"Web例外発生。Status: {wex.Status}, Response：{wex.Response}, Message：{wex.Message}。wex: {JsonConvert.SerializeObject(wex)}");
                }
                else
                {
                    if (ex is SasAuthenticationException)
                    {
                        LogWarning(Strings.ControllerService.W_AuthenticationFailed);
                    }
                    else
                    {
                        var sasEx = ex as SasException;
                        if (sasEx != null)
                        {
                            var msg = ex.ToString();
                            msg = msg + "\n\n" + sasEx.DetailMessage+ "\n";
                            LogDebug(msg);
                        }
                        else
                        {
                            //wexもSasAuthenticationExceptionもSasExceptionも違う。継続できないので繰り上げる。
                            LogDebug($"例外発生。エラー：{ex}");
                            throw;
                        }                        
                    }
                }
            }

            // The timer calls this method again every minute until a call finds a valid session
            // and stops the timer through the early return at the top.
            if (!_isSasAuthenticated)
            {
                StartAuthRetryTimer_Sas();
                LogDebug($"SASの認証再試行タイマーは開始されました。理由: !{nameof(_isSasAuthenticated)}");
            }

            EndImpersonation();
        }

        /// <summary>
        /// Downloads each server entry that Sync_Sas found missing from the cache or outdated in
        /// it. Keys no longer in the server dictionary are skipped. DownloadFromSas logs its own
        /// errors and returns false, and that result is ignored here, so a failed file is tried
        /// again only on a later sync.
        /// </summary>
        private void ProcessServerFileSas(Dictionary<string, SasFileViewModel> currentAllSasFileLists, List<string> sasFilesNotInCache)
        {
            // DownloadFile(string) sets _syncPaused while it downloads a single file, and during
            // that time the whole batch is skipped rather than made to wait.
            if (_syncPaused)
            {
                LogDebug($"{_syncPaused} が true のため、ダウンロードはスキップする。");
                return;
            }

            foreach (string file in sasFilesNotInCache)
            {
                //サーバーには存在するがローカルに存在しないファイルをダウンロードする
                SasFileViewModel sasFileViewMode;
                if (!currentAllSasFileLists.TryGetValue(file, out sasFileViewMode))
                {
                    LogDebug($"'{file}' はサーバーに存在しないため、ダウンロード対象リストに追加しない。");
                    continue;
                }
                LogDebug($"'{file}' をダウンロード対象リストに追加した。");
                DownloadFromSas(sasFileViewMode.SasFile, file);
            }
        }

        /// <summary>
        /// Handles one cache entry that the server listing lacks; file may be the body or one of
        /// its flag files. An upload flag, found by itself or beside its body, uploads the body. A
        /// ".delete" flag deletes the server copy, the related server files and the local copy. An
        /// entry with neither flag is removed from the cache unless it is a work file. newFileId
        /// returns the id from a successful upload and is empty otherwise.
        /// </summary>
        private void ProcessLocalFileSas(
            Dictionary<string, SasFileViewModel> currentAllSasFileLists, 
            List<string> sasFilesNotInServer, 
            string file, 
            out string newFileId)
        {
            string pathOnLocal;
            string deleteFlagFile;

            newFileId = string.Empty;
            // Builds the prefixes used to classify the entry, e.g. HomeFolder "\Org\" gives
            // "Org\Histories" and "Org\Config"; with no home folder the bare names are used.
            string homeFolder = _maintenanceSettings.ServerSettings.HomeFolder;

            string publicFolder = "Public";
            string designFolder = "Design";
            string historiesFolder = "Histories";
            string configFolder = "Config";
            if (!string.IsNullOrWhiteSpace(homeFolder))
            {
                homeFolder = homeFolder.TrimStart('\\').TrimEnd('\\');
                publicFolder = homeFolder + "\\" + publicFolder;
                designFolder = homeFolder + "\\" + designFolder;
                historiesFolder = homeFolder + "\\" + historiesFolder;
                configFolder = homeFolder + "\\" + configFolder;
            }

            // [01]
            // ローカルファイル
            // アップロードフラグがあればアップロードする
            // アップロード失敗はログに残す。
            string target = file;
            // StartsWith without a comparison argument is culture-sensitive and case-sensitive, so
            // "histories\..." is not treated as a history entry.
            bool isHistoryFile = target.StartsWith(historiesFolder);
            bool isConfigFile = target.StartsWith(configFolder);
            // The extension is taken from the last segment, e.g. "Public\a.txt.upload" gives
            // ".upload" and "Public\a.txt" gives ".txt".
            string ext = Path.GetExtension(Path.GetFileName(target));
            bool isDeleteFlagFile = false;
            bool isUploadFlagFile = false;

            // ".mlfmdx" entries are left untouched: they are not uploaded, deleted or removed from
            // the cache.
            if (ext == ".mlfmdx")
            {
                return;
            }

            if (ext == ".upload" || ext == ".download")
            {
                // Strips the flag extension and roots the path in LocalPath, e.g.
                // "Public\a.txt.upload" becomes "<LocalPath>\Public\a.txt".
                string targetFileExists = Path.ChangeExtension(Path.Combine(LocalPath, target), null);
                if (ext == ".upload")
                {
                    // An upload flag without its body is deleted. The method then continues with
                    // the flag name as target, and for a non-history, non-config entry the later
                    // branches find nothing to do because the flag file is already gone.
                    if (!File.Exists(targetFileExists))
                    {
                        LogDebug("uploadファイル " + file + " が存在しますが、サーバーもローカルもファイルの変更がないため、アップロードフラグファイルを削除します。");
                        File.Delete(Path.Combine(LocalPath, target));
                    }
                    else
                    {
                        isUploadFlagFile = true;
                    }
                }
                else
                {
                    // ".download" flags are not handled here; DownloadFile(string) and the final
                    // flag check in Sync_Sas deal with them.
                    return;
                }
            }
            else if (ext == ".delete")
            {
                // Turns the flag name into the body name. ChangeExtension with an empty string
                // leaves a trailing dot, which TrimEnd removes: "Public\a.txt.delete" becomes
                // "Public\a.txt." and then "Public\a.txt".
                target = Path.ChangeExtension(target, string.Empty).TrimEnd('.');
                isDeleteFlagFile = true;
            }

            if (isUploadFlagFile)
            {
                target = Path.ChangeExtension(target, string.Empty).TrimEnd('.');
            }
            // Looks up the body's server entry. The view model stays null when the server has
            // none, and the upload and delete steps check for that before using it.
            currentAllSasFileLists.TryGetValue(target, out SasFileViewModel currentAllSasFileListsSasViewModel);

            // A flag is detected by its name, the body name plus the suffix, appearing in the list
            // of cache entries missing from the server listing.
            bool isUploadFlagFileExistsInCache = sasFilesNotInServer.Contains(target + ".upload");
            bool isDeleteFlagFileExistsInCache = sasFilesNotInServer.Contains(target + ".delete");

            
            if (isHistoryFile)
            {
                //パスの先頭がHistoriesなら HomeFolder\Histories\UserId を削除してローカルの HomeFolder\Histories\UserId フォルダーのパスに変更する
                target = target.Replace(HistoriesFolderNameWithUserID, string.Empty).TrimStart('\\');
                pathOnLocal = Path.Combine(LocalBasePath, @"Cache\Histories", UserId, target);
            }
            else if (isConfigFile)
            {
                //パスの先頭がConfigなら HomeFolder\Config\UserId を削除してローカルの HomeFolder\Config\UserId フォルダーのパスに変更する
                target = target.Replace(ConfigFolderNameWithUserID, string.Empty).TrimStart('\\');
                pathOnLocal = Path.Combine(LocalBasePath, @"Cache\Config", UserId, target);
            }
            else
            {
                // Public and Design entries keep their relative path under LocalPath.
                pathOnLocal = Path.Combine(LocalPath, target);
            }

            string uploadDestinationPathOnServer;
            if (isHistoryFile)
            {
                // The server folder is rebuilt from the user's histories path plus the entry's
                // subfolder, e.g. "x\y.log" gives "Histories/u1/x". A file directly in the user
                // folder has an empty directory name and gives just "Histories/u1".
                uploadDestinationPathOnServer = HistoriesFolderNameWithUserID.Replace(@"\", "/");
                string targetItemFolder = Path.GetDirectoryName(target);
                if (!string.IsNullOrWhiteSpace(target)&&!string.IsNullOrWhiteSpace(targetItemFolder))
                {
                    uploadDestinationPathOnServer = uploadDestinationPathOnServer + "/" + targetItemFolder.Replace(@"\", "/");
                }
            }
            else if (isConfigFile)
            {
                uploadDestinationPathOnServer = ConfigFolderNameWithUserID.Replace(@"\", "/");
                string targetItemFolder = Path.GetDirectoryName(target);
                if (!string.IsNullOrWhiteSpace(target)&& !string.IsNullOrWhiteSpace(targetItemFolder))
                {
                    uploadDestinationPathOnServer = uploadDestinationPathOnServer + "/" + targetItemFolder.Replace(@"\", "/");
                }
            }
            else
            {
                // For other entries the server folder is the entry's own directory with forward
                // slashes, e.g. "Public\sub\a.txt" gives "Public/sub"; UploadFile later adds the
                // home folder and the surrounding slashes.
                uploadDestinationPathOnServer = Path.GetDirectoryName(target).Replace(@"\", "/");
            }

            //ローカルの削除フラグファイルならば
            //アップロードフラグを削除する
            //本体ファイルが存在しなければ削除フラグも削除する
            if (isDeleteFlagFile)
            {
                // A pending delete overrides a pending upload: the upload is cancelled and its
                // local flag removed, with errors ignored. If the body no longer exists locally,
                // the delete flag is removed too, and nothing is deleted on the server in this
                // pass.
                isUploadFlagFileExistsInCache = false;
                try
                {
                    string uploadFlagOnLocal = pathOnLocal + ".upload";
                    if (File.Exists(uploadFlagOnLocal))
                    {
                        File.Delete(uploadFlagOnLocal);
                    }
                }
                catch (Exception)
                {
                }

                string deletedFileOnLocal = pathOnLocal;
                if (!File.Exists(deletedFileOnLocal))
                {
                    string deleteFlagOnLocal = deletedFileOnLocal + ".delete";
                    if (File.Exists(deleteFlagOnLocal))
                    {
                        File.Delete(deleteFlagOnLocal);
                    }
                    isDeleteFlagFileExistsInCache = false;
                }
            }

            //アップロードフラグがあればアップロードする
            if (isUploadFlagFileExistsInCache)
            {
                // The flag is looked up beside the body: under LocalPath for Public and Design,
                // and under the cache history or config folder otherwise.
                string uploadFlagFileName = target + ".upload";
                string uploadFlagOnLocal = Path.Combine(LocalPath, uploadFlagFileName);
                if (isHistoryFile)
                {
                    uploadFlagOnLocal = Path.Combine(LocalBasePath, @"Cache\Histories", UserId, uploadFlagFileName);
                }
                else if (isConfigFile)
                {
                    uploadFlagOnLocal = Path.Combine(LocalBasePath, @"Cache\Config", UserId, uploadFlagFileName);
                }

                // Up to three upload attempts. The server's id is sent only when this call is
                // processing the flag entry itself; for the body entry, "0" is sent. Exceptions
                // are logged as warnings and retried. A false result from UploadFile, which has
                // already waited five seconds when retrying is allowed, also leads to another
                // attempt.
                for (int i = 0; i < 3; i++)
                {
                    try
                    {
                        string fileId = "0";
                        if (currentAllSasFileListsSasViewModel != null && currentAllSasFileListsSasViewModel.SasFile != null)
                        {
                            fileId = currentAllSasFileListsSasViewModel.SasFile.Id;
                        }
                        string putFileId = isUploadFlagFile ? fileId : "0";
                        if (File.Exists(uploadFlagOnLocal) || isUploadFlagFile)
                        {
                            // When both the body and its flag are in the list, the first call
                            // uploads and removes the flag, so the call for the other entry finds
                            // no flag and returns here.
                            if (!File.Exists(uploadFlagOnLocal))
                            {
                                return;
                            }
                            if (UploadFile(target, uploadFlagOnLocal, pathOnLocal, uploadDestinationPathOnServer, putFileId, out newFileId))
                            {
                                return;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogWarning(string.Format(Strings.ControllerService.W_FileUploadFailed, pathOnLocal, ex.ToString()));
                    }
                }
                // After the upload path the delete branches are skipped; a flag left after three
                // failures is picked up by the next sync.
                return;
            }

            #region 削除フラグあり
            //[02]
            //削除フラグがあれば
            //サーバー上のファイルと関連ファイルを削除する
            //キャッシュ上のファイルと削除フラグを削除し、空のフォルダも消す
            if (isDeleteFlagFileExistsInCache)
            {
                deleteFlagFile = target + ".delete";
                try
                {
                    for (int i = 0; i < 3; i++)
                    {
                        try
                        {
                            if (i > 0)
                            {
                                RefreshSasSessionId();
                            }
                            // Without a server entry there is nothing to delete remotely, but the
                            // local clean-up below still runs.
                            if (currentAllSasFileListsSasViewModel == null || currentAllSasFileListsSasViewModel.SasFile == null)
                            {
                                break;
                            }
                            // removeDeleteFlagFile is false because the flag is removed below,
                            // only after the body is confirmed gone. Any exception is swallowed
                            // and counts as a failed attempt.
                            DeleteFile(pathOnLocal, currentAllSasFileListsSasViewModel, false);
                            break;
                        }
                        catch (Exception)
                        {
                        }
                    }

                    BeginImpersonateAsCurrentLoggedOnUser();
                    // GetCurrent is read after BeginImpersonateAsCurrentLoggedOnUser, so the block
                    // runs under whatever identity that call put on the thread.
                    WindowsIdentity.RunImpersonated(WindowsIdentity.GetCurrent().AccessToken, () =>
                    {
                        // Companion data for a file lives in a folder under LocalConfigFolderPath,
                        // named from the body's relative path as CommonIO.GetRelativePath gives
                        // it, plus ".data".
                        string publishInfoFolderOnLocal = Path.Combine(LocalConfigFolderPath, CommonIO.GetRelativePath(pathOnLocal) + ".data");
                        bool publishInfoFolderExists = Directory.Exists(publishInfoFolderOnLocal);

                        LogDebug($".dataフォルダ '{publishInfoFolderOnLocal}'、存在する？{publishInfoFolderExists}");
                        if (publishInfoFolderExists)
                        {
                            // Only the top-level files of that folder with the extension ".mlbakx"
                            // are taken, compared case-insensitively.
                            IEnumerable<string> internalDataFileLists = Directory.EnumerateFiles(publishInfoFolderOnLocal, "*", SearchOption.TopDirectoryOnly)
                                .Where(f => string.Equals(Path.GetExtension(f), ".mlbakx", StringComparison.InvariantCultureIgnoreCase));
                            foreach (string item in internalDataFileLists)
                            {
                                // Keys are formed by stripping LocalPath, matching how the server
                                // keys look. Only files that the server listing contains are
                                // deleted, and DeleteFile removes the local copy when the server
                                // returns 200.
                                string fileKey = item.Replace(LocalPath, string.Empty).TrimStart('\\');
                                currentAllSasFileLists.TryGetValue(fileKey, out SasFileViewModel currentAllSasFileListsSasViewModel_internalDataFile);
                                LogDebug($"内部データファイル キー: '{fileKey}', 値: {currentAllSasFileListsSasViewModel_internalDataFile?.DisplayName}");
                                if (currentAllSasFileListsSasViewModel_internalDataFile != null)
                                {
                                    LogDebug($"'{pathOnLocal}' の内部データファイル '{fileKey}' を削除中...");
                                    DeleteFile(item, currentAllSasFileListsSasViewModel_internalDataFile, false);
                                }
                            }

                            //発行情報ファイル
                            string separatedPublishInfoFile = Path.Combine(publishInfoFolderOnLocal, Path.GetFileNameWithoutExtension(pathOnLocal) + ".mllayxsetting");
                            LogDebug($"mllayxsettingファイル '{separatedPublishInfoFile}', 存在あり？{File.Exists(separatedPublishInfoFile)}");
                            if (File.Exists(separatedPublishInfoFile))
                            {
                                string fileKey = separatedPublishInfoFile.Replace(LocalPath, string.Empty).TrimStart('\\');
                                currentAllSasFileLists.TryGetValue(fileKey, out SasFileViewModel currentAllSasFileListsSasViewModel_separatedPublishInfoFile);
                                LogDebug($"分離された発行情報ファイル キー: '{fileKey}', 値: {currentAllSasFileListsSasViewModel_separatedPublishInfoFile?.DisplayName}");
                                if (currentAllSasFileListsSasViewModel_separatedPublishInfoFile != null)
                                {
                                    LogDebug($"'{pathOnLocal}' の分離された発行情報ファイル '{fileKey}' を削除中...");
                                    DeleteFile(separatedPublishInfoFile, currentAllSasFileListsSasViewModel_separatedPublishInfoFile, false);
                                }
                            }
                        }

                        // The related-files list sits beside the body, e.g.
                        // "plan.mllayx.relatedfiles", and is deleted on the server only when the
                        // listing has it.
                        string relatedFilesListFileKey = pathOnLocal + ".relatedfiles";
                        if (File.Exists(relatedFilesListFileKey))
                        {
                            string fileKey = relatedFilesListFileKey.Replace(LocalPath, string.Empty).TrimStart('\\');
                            bool getValue = currentAllSasFileLists.TryGetValue(fileKey, out SasFileViewModel currentAllSasFileListsSasViewModel_relatedFilesListFile);
                            LogDebug($"relatedFilesファイル キー: '{fileKey}', 値: {currentAllSasFileListsSasViewModel_relatedFilesListFile?.DisplayName}");
                            if (getValue && currentAllSasFileListsSasViewModel_relatedFilesListFile != null)
                            {
                                LogDebug($"'{pathOnLocal}' のrelatedFilesファイル '{fileKey}' を削除中...");
                                DeleteFile(relatedFilesListFileKey, currentAllSasFileListsSasViewModel_relatedFilesListFile, false);
                            }
                        }

                        //本体ファイル削除処理
                        File.Delete(pathOnLocal);

                        //★削除フラグも削除する
                        if (!File.Exists(pathOnLocal))
                        {
                            // This clean-up runs only once the body is gone. File.Delete does not
                            // throw for a missing file in an existing folder, so a body already
                            // removed by DeleteFile passes straight through. The DirectoryInfo is
                            // built on the flag path only to read its parent folder.
                            string deleteFlagFileOnLocal = pathOnLocal + ".delete";
                            DirectoryInfo deleteFlagFileDirInfo = new DirectoryInfo(deleteFlagFileOnLocal);
                            string parentDir = deleteFlagFileDirInfo.Parent.FullName;

                            if (isHistoryFile)
                            {
                                deleteFlagFileOnLocal = deleteFlagFile;
                            }
                            // Removes the flag, then the body's metadata if it exists.
                            File.Delete(deleteFlagFileOnLocal);
                            if (MLFileMetadata.Exists(pathOnLocal))
                            {
                                MLFileMetadata.Delete(pathOnLocal);
                            }
                            LogDebug($"(削除フラグあり) '{deleteFlagFileOnLocal}' を削除しました。");

                            // Climbs one parent at a time while the enumerated folder holds no
                            // files at any depth. EnumerateFiles is lazy, so Any() reads the
                            // folder when the condition is tested. Directory.Delete is not
                            // recursive, so a folder that still has subfolders is kept and the
                            // error is only logged.
                            string dir = Path.GetDirectoryName(deleteFlagFileOnLocal);
                            DirectoryInfo currentDirInfo = new DirectoryInfo(dir);
                            IEnumerable<FileInfo> currentDirFileInfo = currentDirInfo.EnumerateFiles("*.*", SearchOption.AllDirectories);
                            LogDebug($"(削除フラグあり) ディレクトリ '{dir}' に以下の通りのファイルがあります。\n{string.Join(", ", currentDirFileInfo)}");
                            try
                            {
                                while (currentDirInfo.Exists && !currentDirFileInfo.Any())
                                {
                                    try
                                    {
                                        if (Directory.Exists(dir))
                                        {
                                            Directory.Delete(dir);
                                            LogDebug($"(削除フラグあり) ディレクトリ '{dir}' を削除しました。");
                                        }
                                        else
                                        {
                                            LogDebug($"(削除フラグあり) ディレクトリ '{dir}' は見つからないため削除しない。");
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        LogDebug($"(削除フラグあり) ディレクトリ '{dir}' を削除できませんでした。エラー：{ex}");
                                    }
                                    LogDebug($"(削除フラグあり) 親ディレクトリは '{parentDir}'。");
                                    deleteFlagFileDirInfo = new DirectoryInfo(parentDir);
                                    parentDir = deleteFlagFileDirInfo.Parent.FullName;

                                    if (deleteFlagFileDirInfo.Exists)
                                    {
                                        currentDirFileInfo = deleteFlagFileDirInfo.EnumerateFiles("*.*", SearchOption.AllDirectories);
                                        try
                                        {
                                            LogDebug($"(削除フラグあり) ディレクトリ '{deleteFlagFileDirInfo.FullName}' をキャッシュから削除しています...");
                                            Directory.Delete(deleteFlagFileDirInfo.FullName);
                                        }
                                        catch (Exception ex)
                                        {
                                            LogDebug($"(削除フラグあり) ディレクトリ '{deleteFlagFileDirInfo.FullName}' をキャッシュから削除できません。エラー: {ex}");
                                        }
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    });
                    EndImpersonation();
                }
                catch (Exception ex)
                {
                    // Any failure in the delete branch is logged and ends the method; the flag
                    // stays in the cache if it was not yet removed.
                    LogDebug($"'{target}' を削除できません。エラー：{ex}");
                }
            }
            #endregion [02]

            #region 削除フラグなし
            //[03]
            //削除フラグがなければ
            //作業中ファイルであれば
            //キャッシュ上のファイルを削除しない
            //それ以外は
            //キャッシュ上のファイルを削除する
            //空のフォルダも消す
            else if (!Path.GetExtension(pathOnLocal).EndsWith("$"))
            {
                if (CommonIO.IsFileMarkedAsWorkFile(pathOnLocal) || CommonIO.IsFileWorkFile(pathOnLocal))
                {
                    LogDebug($"(削除フラグなし) '{pathOnLocal}' は作業ファイルのため削除しない。");
                    return;
                }

                if (File.Exists(pathOnLocal))
                {
                    LogDebug($"(削除フラグなし) ファイル '{pathOnLocal}' をキャッシュから削除しています...");
                    try
                    {
                        DirectoryInfo deletedFileDirInfo = new DirectoryInfo(pathOnLocal);
                        string parentDir = deletedFileDirInfo.Parent.FullName;

                        //共通の本体のキャッシュファイルを削除
                        File.Delete(pathOnLocal);
                        LogDebug($"(削除フラグなし) ファイル '{pathOnLocal}' をキャッシュから削除しました。");

                        //ローカルの該当するメタデータファイルを削除
                        if (MLFileMetadata.Exists(pathOnLocal))
                        {
                            MLFileMetadata.Delete(pathOnLocal);
                            LogDebug($"(削除フラグなし) メタデータファイル '{pathOnLocal}' をキャッシュから削除しました。");
                        }

                        DirectoryInfo parentDirInfo = new DirectoryInfo(parentDir);
                        IEnumerable<FileInfo> parentDirFileInfo = parentDirInfo.EnumerateFiles("*.*", SearchOption.AllDirectories);

                        // Walks upward from the file's folder while the last enumeration found no
                        // files, deleting each folder. It stops at the four local top folders.
                        // That comparison uses the long-path-prefixed form and ordinal equality,
                        // so the top-folder properties must be in the same form for the stop to
                        // match.
                        while (!parentDirFileInfo.Any())
                        {
                            DirectoryInfo currentDirInfo = new DirectoryInfo(parentDir);
                            parentDir = currentDirInfo.Parent.FullName;
                            parentDirFileInfo = currentDirInfo.EnumerateFiles("*.*", SearchOption.AllDirectories);
                            string path = currentDirInfo.FullName;
                            path = CommonIO.GetPathWithLongPathPrefix(path);
                            if (string.Equals(path, LocalPublicFolderPath) ||
                                string.Equals(path, LocalDesignFolderPath) ||
                                string.Equals(path, LocalHistoriesFolderPath) ||
                                string.Equals(path, LocalConfigFolderPath)
                                )
                            {
                                LogDebug($"(削除フラグなし) ディレクトリ '{path}' をキャッシュから削除しない。");
                                break;
                            }
                            if (!CommonIO.IsFile(path))
                            {
                                LogDebug($"(削除フラグなし) ディレクトリ '{path}' をキャッシュから削除しています...");
                                Directory.Delete(path);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure, including one while climbing the folders, is only logged.
                        LogDebug($"(削除フラグなし) '{pathOnLocal}' をキャッシュから削除できません。エラー: {ex}");
                    }
                }
            }

            #endregion [03]
        }

        /// <summary>
        /// 指定されたファイルをSAS上から削除します。
        /// 削除に成功した場合は、ローカルのファイルとメタデータも削除します。
        /// </summary>
        /// <param name="fileToDeletePath">ローカル上の削除対象ファイルのフルパス</param>
        /// <param name="viewModel"></param>
        private void DeleteFile(string fileToDeletePath, SasFileViewModel viewModel, bool removeDeleteFlagFile)
        {
            // Both arguments are required. There are up to three attempts; each impersonates
            // around the SAS delete and stores the returned session id at once, because the id
            // that was sent is spent. The first attempt that returns without throwing ends the
            // retries and counts as done for the flag step, but only status 200 removes the local
            // file and its metadata.
            if (string.IsNullOrWhiteSpace(fileToDeletePath))
            {
                throw new ArgumentNullException(nameof(fileToDeletePath));
            }
            if (viewModel == null)
            {
                throw new ArgumentNullException(nameof(viewModel));
            }

            fileToDeletePath = CommonIO.GetPathWithLongPathPrefix(fileToDeletePath);

            bool deleteSuccess = false;

            // カレントのファイルを削除する
            for (int i = 0; i < 3; i++)
            {
                try
                {
                    if (i > 0)
                    {
                        RefreshSasSessionId();
                    }
                    LogDebug($"{nameof(fileToDeletePath)}: {fileToDeletePath}");

                    BeginImpersonateAsCurrentLoggedOnUser();
                    string newSessionId = default;
                    var result = _sasTransfer.DeleteFile(_ThreadId, SasNextSessionId, viewModel.SasFile.Id, out newSessionId);
                    SasNextSessionId = newSessionId;
                    EndImpersonation();
                    if (result.Status == 200)
                    {
                        File.Delete(fileToDeletePath);
                        if (MLFileMetadata.Exists(fileToDeletePath))
                        {
                            MLFileMetadata.Delete(fileToDeletePath);
                            LogDebug($"'{fileToDeletePath}' ファイルのメタデータを削除しました。");
                        }
                    }
                    deleteSuccess = true;
                    break;
                }
                catch (Exception ex)
                {
                    LogDebug($"SASファイルID {viewModel.SasFile.Id} ({viewModel.DisplayName}) の削除に失敗しました。i：{i}, エラー：{ex}");
                    var sasException = ex as SasException;
                    if (sasException != null)
                    {
                        LogDebug($"SAS ErrorResponse：" + JsonConvert.SerializeObject(sasException.ErrorResponse));
                        SasNextSessionId = sasException.ErrorResponse.NextSessionId;
                        // A 404 means the server no longer has the id, so retrying cannot help.
                        // The attempt is not counted as done, so the delete flag is kept.
                        if (sasException.ErrorResponse.Status == 404)
                        {
                            LogDebug($"SASファイルID {viewModel.SasFile.Id} ({viewModel.DisplayName}) は見つかりませんでした。");
                            break;
                        }
                    }
                    continue;
                }
            }

            //削除フラグを削除する
            if (deleteSuccess && removeDeleteFlagFile)
            {
                // Only callers passing true get the flag removed here; ProcessLocalFileSas passes
                // false and removes the flag itself.
                string deleteFlagFile = fileToDeletePath + ".delete";
                if (File.Exists(deleteFlagFile))
                {
                    File.Delete(deleteFlagFile);
                }
            }
        }

        /// <summary>
        /// Uploads one local file into a server folder and, on success, rewrites its metadata and
        /// removes its upload flag, returning true. A 413 reply removes the partial server entry
        /// and, because retrying cannot help, also deletes the local file and its flag. A
        /// connection failure starts the sign-in retry timer and returns false after a five-second
        /// wait, keeping both files.
        /// </summary>
        private bool UploadFile(string thisFile, string uploadFlagFileFullPath, string pathOnLocal, string pathOnServer, string uploadFileId, out string newFileId)
        {
            newFileId = string.Empty;
            // Server folder example: pathOnServer "Public/sub" gives "/Public/sub/", or
            // "/Org/Public/sub/" with HomeFolder "\Org\", whose backslashes are turned into
            // slashes.
            string folderPathOnServer = "/" + pathOnServer + "/";
            uploadFlagFileFullPath = CommonIO.GetPathWithLongPathPrefix(uploadFlagFileFullPath);
            pathOnLocal = CommonIO.GetPathWithLongPathPrefix(pathOnLocal);
            
            string homeFolder = _maintenanceSettings.ServerSettings.HomeFolder;
            if (!string.IsNullOrWhiteSpace(homeFolder))
            {
                homeFolder = homeFolder.TrimStart('\\').TrimEnd('\\');
            }
            if (!string.IsNullOrWhiteSpace(homeFolder))
            {
                folderPathOnServer = "/" + homeFolder.Replace(@"\", "/") + "/" + pathOnServer + "/";
            }

            bool isPublishInfoDataDirOrItem = Path.GetDirectoryName(thisFile).EndsWith(".data");
            bool uploadSuccess = false;

            // Starts true and becomes false only inside OnRequestEntityTooLarge. Each catch resets
            // it to true before classifying the error, so only a 413 leaves it false.
            bool canRetryUpload = true;
            string serverNewFileId = string.Empty;
            for (int i = 0; i < 3; i++)
            {
                try
                {
                    if (i > 0)
                    {
                        RefreshSasSessionId();
                    }

                    // UploadToSas assigns serverNewFileId from the upload start before the file
                    // body is sent, so the id is known even when the transfer itself fails;
                    // OnRequestEntityTooLarge relies on that to delete the partial entry.
                    SasNextSessionId = UploadToSas(SasNextSessionId,
                        uploadFileId,
                        folderPathOnServer, 
                        pathOnLocal, 
                        null /*tempFileName*/,
                        ref serverNewFileId).NextSessionId;
                    newFileId = serverNewFileId;
                    uploadSuccess = true;
                }
                catch (Exception ex)
                {
                    canRetryUpload = true;
                    LogDebug($"SASにアップロード時に例外が発生しました。エラー: {ex}");
                    var sasException = ex as SasException;
                    if (sasException != null)
                    {
                        LogDebug($"SAS例外発生。エラー：{sasException}");
                        LogDebug($"SAS ErrorResponse：" + JsonConvert.SerializeObject(sasException.ErrorResponse));
                        if (sasException.ErrorResponse != null)
                        {
                            SasNextSessionId = sasException.ErrorResponse.NextSessionId;
                            // 413 reported inside the SAS error reply.
                            if (sasException.ErrorResponse.Status == (int)HttpStatusCode.RequestEntityTooLarge)
                            {
                                OnRequestEntityTooLarge();
                                //ファイルを作って、サイズエラーでSASにアップロードできなったが、
                                //ファイルはSASのストレージ上に残っているため、該当するファイルをSASから削除する
                                break;
                            }
                        }
                    }
                    else
                    {
                        WebException webException = ex as WebException;
                        if (webException != null)
                        {
                            var webResponse = webException.Response as HttpWebResponse;
                            // A 413 from the HTTP PUT arrives as a WebException carrying the
                            // HttpWebResponse. Any other WebException is treated as a lost
                            // connection, and the retries stop.
                            if (webResponse != null && webResponse.StatusCode == HttpStatusCode.RequestEntityTooLarge)
                            {
                                OnRequestEntityTooLarge();
                                //ファイルを作って、サイズエラーでSASにアップロードできなったが、
                                //ファイルはSASのストレージ上に残っているため、該当するファイルをSASから削除する
                                break;
                            }
                            LogWarning(Strings.ControllerService.W_ConnectionFailed);
                            //SASサーバーとの接続が失敗した。
                            if ((_sasAuthRetryTimer == null) || (!_sasAuthRetryTimer.Enabled))
                            {
                                StartAuthRetryTimer_Sas();
                                LogDebug($"SASの認証再試行タイマーは開始されました。理由: e is WebException webException。{nameof(webException)}: {webException}");
                            }
                            break;
                        }
                        else
                        {
                            LogDebug($"SASにアップロード時にWebException以外の例外が発生しました。エラー: {ex}");
                        }
                    }
                    continue;
                }
                break;
            }

            if (uploadSuccess)
            {
                DateTime? uploadedDateTime = null;
                // Reads back the server's UpdateAt for the new id from a listing of the target
                // folder, so the saved metadata matches the value later compared in
                // ProcessBothSidesFileSas and CompareSasFileNotInCache. Failures are retried up to
                // three times; if the time is still unknown, the file's local LastWriteTimeUtc is
                // used.
                for (int i = 0; i < 3; i++)
                {
                    try
                    {
                        if (i > 0)
                        {
                            RefreshSasSessionId();
                        }
                        String fileId = newFileId;
                        var filesResult = GetFilesInPath_Sas(folderPathOnServer ?? "", SasNextSessionId);
                        SasNextSessionId = filesResult.NextSessionId;
                        KeyValuePair<string, SasFileViewModel> foundFile = filesResult.Files.FirstOrDefault(f => f.Value != null && f.Value.SasFile.Id == fileId);
                        if (foundFile.Value != null)
                        {
                            uploadedDateTime = foundFile.Value.SasFile.UpdateAt;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogDebug($"SASからファイルを取得時に例外が発生しました。j：{i}, エラー：{ex}");
                        var sasException = ex as SasException;
                        if (sasException != null)
                        {
                            LogDebug($"SAS ErrorResponse：" + JsonConvert.SerializeObject(sasException.ErrorResponse));
                            SasNextSessionId = sasException.ErrorResponse.NextSessionId;
                        }
                        continue;
                    }
                    break;
                }

                LogDebug($"'{pathOnLocal}' を '{folderPathOnServer}' にアップロードしました。");
                LogDebug($"ファイル '{pathOnLocal}' のメタデータを更新しています。新しいファイルID: " + newFileId);
                MLFileMetadata metadataCurrent = MLFileMetadata.Load(pathOnLocal);
                FileInfo uploadedFilesFileInfo = new FileInfo(pathOnLocal);
                if (uploadedDateTime == null)
                {
                    uploadedDateTime = uploadedFilesFileInfo.LastWriteTimeUtc;
                }
                // The saved metadata records the new id, the server folder, the MD5, the size, the
                // upload time and the user.
                new MLFileMetadata(pathOnLocal)
                {
                    FileID = newFileId,
                    Directory = folderPathOnServer,
                    MD5Checksum = CommonIO.CalculateFileMD5Hash(pathOnLocal),
                    FileSize = (int)uploadedFilesFileInfo.Length,
                    UpdatedAt = uploadedDateTime,
                    UpdatedBy = UserId,
                }.Save();

                // ダミーファイルである場合は、新しいファイルIDを返さない
                if (CommonIO.IsFileDummyFile(pathOnLocal))
                {
                    // An empty id fails int.TryParse in Sync_Sas, so the placeholder is left out
                    // of the push notification list.
                    newFileId = string.Empty;
                }

                // The flag is removed only after the metadata is saved.
                if (File.Exists(uploadFlagFileFullPath))
                {
                    File.Delete(uploadFlagFileFullPath);
                }
                return true;
            }

            // アップロードに失敗した
            if (canRetryUpload)
            {
                // 5秒間待機する
                Thread.Sleep(TimeSpan.FromSeconds(5));
            }
            else
            {
                // アップロード失敗したファイル、アップロードフラグファイルを削除する
                try
                {
                    // Only the 413 case reaches here. The local copy and its flag are deleted so
                    // the oversize file is not queued again, and the session is refreshed because
                    // the retries of the server delete can leave the session id empty.
                    File.Delete(pathOnLocal);
                    File.Delete(uploadFlagFileFullPath);
                    LogDebug($"ファイル '{pathOnLocal}' およびアップロードフラグファイルを削除しました。原因：ファイルがサイズがSAS上のストレージ容量を超えているためアップロードできません。");
                }
                catch (Exception ex)
                {
                    LogDebug($"ファイル '{pathOnLocal}' およびアップロードフラグファイルを削除できませんでした。原因：{ex}");
                }
                RefreshSasSessionId();
                return false;
            }
            return false;

            // Local function that shares canRetryUpload, serverNewFileId and pathOnLocal with the
            // method. It blocks further retries, shows a toast in the background and, when the id
            // is known, deletes the partially created server entry with up to three attempts.
            void OnRequestEntityTooLarge()
            {
                string errorFileId = default;
                // Only the file name goes into the toast, e.g. "...\Public\big.zip" gives
                // "big.zip".
                string fileRelativePath = Path.GetFileName(pathOnLocal);

                LogDebug($"{nameof(fileRelativePath)}: {fileRelativePath}");
                LogDebug($"ファイル '{pathOnLocal}' は、サイズがストレージ容量を超えるため、アップロードできません。");
                //確実にUploadFileは失敗するため、リトライは行わない
                canRetryUpload = false;

                //通知領域に通知を出す
                Task.Run(() => { ShowToastNotifications(Strings.ControllerService.E_CannotUploadFileTooLarge_Title, string.Format(Strings.ControllerService.E_CannotUploadFileTooLarge_Message, fileRelativePath)); });

                if (!string.IsNullOrWhiteSpace(serverNewFileId))
                {
                    LogDebug($"HTTP 413発生のため、ファイルID {serverNewFileId} を削除する。");

                    //エラーファイルをSASから削除する。
                    for (int i = 0; i < 3; i++)
                    {
                        try
                        {
                            if (i > 0)
                            {
                                // Clearing the id forces RefreshSasSessionId to sign in again
                                // instead of returning early with a session that the failed delete
                                // may have spent.
                                SasNextSessionId = string.Empty;
                                RefreshSasSessionId();
                            }
                            _sasTransfer.DeleteFile(_ThreadId, SasNextSessionId, serverNewFileId, out errorFileId);
                            SasNextSessionId = errorFileId;
                            LogDebug($"HTTP 413発生のため、ファイルID {serverNewFileId} の削除に成功した。");
                            break;
                        }
                        catch (Exception ex)
                        {
                            LogDebug($"HTTP 413発生のため、ファイルID {serverNewFileId} の削除に失敗した。エラー：{ex}");
                            continue;
                        }
                    }

                }
                else
                {
                    LogDebug($"HTTP 413発生したが、ファイルID不明のためファイル削除を実施しない。");
                }
            }
        }

        /// <summary>
        /// Handles a file that is present both in the cache and on the server. If the server copy
        /// is newer, or no metadata exists, and the sync type allows downloads, it downloads the
        /// file and returns. Otherwise, when uploads are allowed and a ".upload" flag exists, it
        /// uploads over the server entry, rebuilds the metadata from the server entry and removes
        /// the flag. newFileId returns the new id from an upload.
        /// </summary>
        private void ProcessBothSidesFileSas(Dictionary<string, SasFileViewModel> currentAllSasFileLists, string file, EnumSyncType syncType, out string newFileId)
        {
            newFileId = string.Empty;
            // Only the histories and config prefixes are needed here, built as in
            // ProcessLocalFileSas.
            string homeFolder = _maintenanceSettings.ServerSettings.HomeFolder;
            string historiesFolder = "Histories";
            string configFolder = "Config";
            if (!string.IsNullOrWhiteSpace(homeFolder))
            {
                homeFolder = homeFolder.TrimStart('\\').TrimEnd('\\');
                historiesFolder = homeFolder + "\\" + historiesFolder;
                configFolder = homeFolder + "\\" + configFolder;
            }

            string target = file;
            bool isHistoryFile = target.StartsWith(historiesFolder);
            bool isConfigFile = target.StartsWith(configFolder);

            if (isHistoryFile)
            {
                //パスの先頭がHistoriesなら HomeFolder\Histories\ユーザーID を削除して先頭がHistoriesのパスにする
                target = target.Replace(HistoriesFolderNameWithUserID, string.Empty).TrimStart('\\');
            }
            else if (isConfigFile)
            {
                var strLists = target.Split(new char[] { '\\' });                
                string defaultConfigFolderNameWithUserId = ConfigFolderNameWithUserID;
                string[] homeFolderArray = homeFolder.Split(new char[] { '\\' });
                if (homeFolderArray!=null && homeFolderArray.Length == 1 && string.IsNullOrEmpty(homeFolderArray[0]))
                {
                    homeFolderArray = new string[] { };
                }
                if (strLists.Count() >= homeFolderArray.Length + 2)
                {
                    string fileOwnerSegment = strLists[homeFolderArray.Length + 1];
                    if (!string.IsNullOrWhiteSpace(fileOwnerSegment) && !string.Equals(fileOwnerSegment, UserId, StringComparison.InvariantCultureIgnoreCase))
                    {
                        defaultConfigFolderNameWithUserId = configFolder + "\\" + fileOwnerSegment;
                    }                    
                }
                
                //パスの先頭がConfigなら HomeFolder\Config\ユーザーID を削除して先頭がConfigのパスにする
                target = target.Replace(defaultConfigFolderNameWithUserId, string.Empty).TrimStart('\\');
            }

            // Returns without any action when the server listing has no entry for the file key.
            if (!currentAllSasFileLists.TryGetValue(file, out var sasFileViewModel) || sasFileViewModel == null)
            {
                return;
            }

            string pathOnLocal;
            if (isHistoryFile)
            {
                pathOnLocal = Path.Combine(LocalPath, @"Histories", UserId, target);
            }
            else if (isConfigFile)
            {
                pathOnLocal = Path.Combine(LocalPath, @"Config", UserId, target);
            }
            else
            {
                pathOnLocal = Path.Combine(LocalPath, file);
            }

            string uploadFlagFileName = file + ".upload";
            string pathOnLocalFile = pathOnLocal;
            // Server folder taken from the key's directory, e.g. "Public\sub\a.txt" gives
            // "Public/sub"; the home folder is prepended at upload time.
            string uploadDestinationPathOnServer = Path.GetDirectoryName(file).Replace(@"\", "/").TrimEnd('/');
            string uploadFlagFile = Path.Combine(LocalPath, uploadFlagFileName);
            if (isHistoryFile || isConfigFile)
            {
                uploadFlagFile = pathOnLocalFile + ".upload";
            }

            MLFileMetadata metadata = MLFileMetadata.Load(pathOnLocalFile);
            // No metadata counts as server-newer. UpdateAt and UpdatedAt are compared as nullable
            // values, so if either is null the comparison is false; a server time of 10:05 against
            // metadata 10:00 means a download.
            bool serverFileNewer = metadata == null || sasFileViewModel.SasFile.UpdateAt > metadata.UpdatedAt;

            // メタデータがない、またはサーバーの更新日時の方が新しい場合はダウンロードする
            if (serverFileNewer && (syncType == EnumSyncType.Download || syncType == EnumSyncType.All))
            {
                for (int i = 0; i < 3; i++)
                {
                    try
                    {
                        if (i > 0)
                        {
                            RefreshSasSessionId();
                        }
                        // If the pending folder already holds this file, the download is skipped
                        // and the attempt counts as done; otherwise the file is written into
                        // LocalPath.
                        if (!File.Exists(Path.Combine(LocalPendingPath, file)))
                        {
                            SasNextSessionId = DownloadFromSasCore(sasFileViewModel.SasFile.Id, file, SasNextSessionId, false).NextSessionId;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogDebug($"ファイル({file})をダウンロードできませんでした。エラー：{ex}");
                        var sasException = ex as SasException;
                        if (sasException != null)
                        {
                            LogDebug($"SAS ErrorResponse：" + JsonConvert.SerializeObject(sasException.ErrorResponse));
                            SasNextSessionId = sasException.ErrorResponse.NextSessionId;
                        }
                        else
                        {
                            LogDebug($"ErrorResponse：" + JsonConvert.SerializeObject(ex));
                        }
                        continue;
                    }
                    break;
                }
                // Returns after the download branch, so under All a file that needs downloading is
                // not also uploaded in the same pass.
                return;
            }

            if (syncType == EnumSyncType.Upload || syncType == EnumSyncType.All)
            {
                // アップロードフラグがある場合はアップロードする
                if (!File.Exists(uploadFlagFile))
                {
                    return;
                }

                string serverNewFileId = string.Empty;
                for (int i = 0; i < 3; i++)
                {
                    try
                    {
                        if (i > 0)
                        {
                            RefreshSasSessionId();
                        }

                        // The folder path here has a leading slash but no trailing one, e.g.
                        // "/Org/Public/sub".
                        string folderPathOnServer = "/" + uploadDestinationPathOnServer;
                        if (!string.IsNullOrWhiteSpace(homeFolder))
                        {
                            folderPathOnServer = "/" + homeFolder.Replace(@"\", "/") + "/" + uploadDestinationPathOnServer;
                        }

                        bool uploadSuccess = false;
                        try
                        {
                            // Uploads with the existing server id of the entry.
                            SasNextSessionId = UploadToSas(SasNextSessionId,
                                                            sasFileViewModel.SasFile.Id,
                                                            folderPathOnServer,
                                                            pathOnLocalFile,
                                                            null /*tempFileName*/,
                                                            ref serverNewFileId).NextSessionId;
                            newFileId = serverNewFileId;
                            uploadSuccess = true;
                        }
                        catch (Exception ex)
                        {
                            LogDebug($"SASにファイル({file})をアップロード時に例外が発生しました。エラー：{ex}");
                            var sasException = ex as SasException;
                            if (sasException != null)
                            {
                                LogDebug($"SAS ErrorResponse：" + JsonConvert.SerializeObject(sasException.ErrorResponse));
                                SasNextSessionId = sasException.ErrorResponse.NextSessionId;
                            }
                            else if (ex is WebException)
                            {
                                // A WebException ends the attempts at once. A SasException adopts
                                // the session from its error reply and falls through to the wait
                                // and retry below.
                                LogWarning(Strings.ControllerService.W_ConnectionFailed);
                                break;
                            }
                        }

                        // On success the metadata is replaced by one built from the server entry
                        // listed before the upload, with errors ignored, and then the flag is
                        // removed.
                        if (uploadSuccess)
                        {
                            bool isDummyFile = CommonIO.IsFileDummyFile(pathOnLocalFile);

                            if (isDummyFile)
                            {
                                newFileId = string.Empty;
                            }
                            try
                            {
                                MLFileMetadata.Delete(pathOnLocalFile);
                            }
                            catch (Exception)
                            {
                            }
                            try
                            {
                                metadata = new MLFileMetadata(sasFileViewModel.SasFile, pathOnLocalFile);
                                metadata.Save();
                            }
                            catch (Exception)
                            {
                            }

                            File.Delete(uploadFlagFile);  //同期完了したらアップロードフラグファイル削除
                            break;
                        }

                        // Reached after a failure that is not a WebException: it waits five
                        // seconds before the next of the three attempts. An exception from the
                        // wait or from the steps above is caught below, and the loop also moves
                        // on.
                        LogDebug($"ファイル({file})をアップロードできませんでした。5秒後にリトライします。");
                        Thread.Sleep(TimeSpan.FromSeconds(5));
                    }
                    catch (Exception ex)
                    {
                        LogDebug($"ファイル({file})をアップロードできませんでした。エラー：{ex}");
                    }
                }
            }
        }

        /// <summary>
        /// Long-running listener. It opens one IoT Hub device client over MQTT on WebSockets, using
        /// the web client's proxy, and handles messages until an exception ends the outer try. An
        /// error in the loop ends it, and the listener starts again a minute later.
        /// </summary>
        private async Task ExecuteReceiveSasPushNotificationsAsync()
        {
            // The guards run in order: no connection string (not signed in), no network, or a
            // listener already running. Each ends the call with no client created, and the first
            // two also clear the running flag.
            try
            {
                if (string.IsNullOrWhiteSpace(_sasConnectionString))
                {
                    LogDebug("接続文字列がない: PUSH配信の受信監視をスキップする。");
                    _isSasPushNotificationsMonitorEnabled = false;
                    return;
                }

                if (!CanEstablishConnection())
                {
                    LogDebug("ネットワーク接続不可: PUSH配信の受信監視を開始しない。");
                    _isSasPushNotificationsMonitorEnabled = false;
                    return;
                }

                // This flag stops a second listener from starting; it is reset when the loop ends on
                // an error.
                if (_isSasPushNotificationsMonitorEnabled)
                {
                    LogDebug($"SASのPUSH通知配信の受信監視機能はすでに有効のため、初期化をスキップする。");
                    return;
                }

                // The device client uses the connection string received at sign-in, so a listener
                // starts only after RefreshSasSessionId has succeeded since the last
                // ResetSasSessionId.
                var mqttSetting = new MqttTransportSettings(Microsoft.Azure.Devices.Client.TransportType.Mqtt_WebSocket_Only);
                mqttSetting.Proxy = GetWebClient().Proxy;
                _sasDeviceClient = DeviceClient.CreateFromConnectionString(_sasConnectionString, new ITransportSettings[] { mqttSetting }, null);
                // Each operation on the device client times out after 10 seconds.
                _sasDeviceClient.OperationTimeoutInMilliseconds = 10000;
                await _sasDeviceClient.OpenAsync();
                // The flag is set only after OpenAsync succeeds. An exception from creating or
                // opening the client reaches the outer catch, which ends the listener without a
                // restart until another sign-in or sync starts it.
                _isSasPushNotificationsMonitorEnabled = true;

                LogDebug($"SASのPUSH通知配信の受信監視機能を初期化済み。");
                while (true)
                {
                    try
                    {
                        var message = await _sasDeviceClient.ReceiveAsync(); //デフォルト1分でタイムアウトします。

                        // A null message means the receive wait ended with nothing; the loop waits
                        // again without completing anything.
                        if (message == null)
                        {
                            continue;
                        }

                        // The body is UTF-8 JSON deserialized into IOTIF001, whose Notifications
                        // each carry a server directory, a name, an extension and an MD5 checksum.
                        string jsonText = Encoding.UTF8.GetString(message.GetBytes());
                        var pushMessages = JsonConvert.DeserializeObject<IOTIF001>(jsonText);
                        LogDebug($"PUSH受信内容:\n{pushMessages}");
                        if (pushMessages != null)
                        {
                            // The queue is emptied for each message, so it only counts the items
                            // of this message that need work.
                            if (_sasQueuedSyncItems == null)
                            {
                                _sasQueuedSyncItems = new Queue<string>();
                            }
                            else
                            {
                                _sasQueuedSyncItems.Clear();
                            }
                            // A null home folder makes Replace throw, and the catch then treats it
                            // as empty.
                            var homeFolder = _maintenanceSettings.ServerSettings.HomeFolder;
                            try
                            {
                                homeFolder = homeFolder.Replace('/', '\\');
                            }
                            catch (Exception)
                            {
                                homeFolder = string.Empty;
                            }
                            foreach (var item in pushMessages.Notifications)
                            {
                                try
                                {
                                    // Maps a notification to a local path. For example, Directory
                                    // "/Public/sub", Name "a" and Extension "txt" with no home
                                    // folder give "Public\sub\a.txt", which CommonIO.GetFullPath
                                    // then resolves and to which the long-path prefix is added.
                                    var folder = item.Directory.Replace('/', '\\').TrimStart('\\');
                                    if (!string.IsNullOrEmpty(homeFolder))
                                    {
                                        folder = folder.Replace(homeFolder, string.Empty);
                                    }
                                    var fileNameExt = item.Name + "." + item.Extension;
                                    var filePath = CommonIO.GetFullPath(Path.Combine(folder, fileNameExt));
                                    filePath = CommonIO.GetPathWithLongPathPrefix(filePath);
                                    // A cached file whose MD5 matches the notification, ignoring
                                    // case, is already current and is skipped.
                                    if (File.Exists(filePath) && string.Equals(CommonIO.CalculateFileMD5Hash(filePath), item.MD5Checksum, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        //キャッシュフォルダに最新ファイルあり
                                        continue;
                                    }

                                    LogDebug("同期: " + filePath);
                                    // Only the first item that needs work runs a targeted download
                                    // sync straight away, under the same _isAllSyncing spin lock
                                    // and sync lock as Sync; later items are only queued.
                                    if (!_sasQueuedSyncItems.Any())
                                    {
                                        LogDebug("!_sasQueuedSyncItems.Any() == true");
                                        while (Interlocked.Exchange(ref _isAllSyncing, 1) != 0)
                                        {
                                        }
                                        try
                                        {
                                            CreateSyncLock();
                                            Sync_Sas(false, EnumSyncType.Download, filePath);
                                        }
                                        finally
                                        {
                                            LogSync();
                                            DisposeSyncLock();
                                            Interlocked.Exchange(ref _isAllSyncing, 0);
                                        }
                                    }
                                    // Every item that needs work is queued, including the first,
                                    // so Count tells how many items changed.
                                    _sasQueuedSyncItems.Enqueue(filePath);

                                }
                                catch (Exception ex)
                                {
                                    LogDebug($"PUSH受信内容を処理時にエラーが発生しました。エラー：{ex}\n受信内容：\n{JsonConvert.SerializeObject(item)}");
                                }
                            }

                            bool syncSuccess = false;
                            // One queued item was already handled by the targeted sync. With more,
                            // the loop body acts only at the last index, so one full Sync() covers
                            // them all; e.g. three items run Sync once. With none, nothing runs.
                            // The targeted sync released the lock in its finally block, so Sync
                            // can take it.
                            if (_sasQueuedSyncItems.Count == 1)
                            {
                                syncSuccess = true;
                            }
                            else
                            {
                                for (int i = 0; i < _sasQueuedSyncItems.Count; i++)
                                {
                                    if (i == _sasQueuedSyncItems.Count - 1)
                                    {
                                        LogDebug("(i == _sasQueuedSyncItems.Count - 1) == true");
                                        Sync();
                                        syncSuccess = true;
                                    }
                                }
                            }

                            if (syncSuccess)
                            {
                                _sasQueuedSyncItems.Clear();
                            }
                        }
                        // Completes the message even when processing failed, so it is not
                        // delivered again. An exception here skips completion and ends the loop
                        // (see the catch below).
                        await _sasDeviceClient.CompleteAsync(message);
                    }
                    catch (Exception ex)
                    {
                        // The listener ends and starts again after a minute, with a new client.
                        LogDebug($"PUSH配信の受信監視でエラーが発生しました。1分後に再開します。エラー：{ex}");
                        _isSasPushNotificationsMonitorEnabled = false;
                        await Task.Delay(TimeSpan.FromMinutes(1));
                        _ = Task.Run(new Func<Task>(ExecuteReceiveSasPushNotificationsAsync));
                        return;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion SASアクセス関連メソッド

        #region ファイル操作メソッド

        /// <summary>
        /// Pulls a file by its view model, tries up to three times, and writes metadata from the
        /// server entry after each successful download. The third failure is thrown.
        /// </summary>
        private void DownloadFile_Sas(SasFileViewModel viewModel, string file)
        {
            // A view model without SasFile, such as the ones GetAllFilesFromCache builds, is
            // rejected before any server call.
            if (viewModel.SasFile == null)
            {
                throw new InvalidOperationException();
            }

            for (int i = 0; i < 3; i++)
            {
                try
                {
                    if (i > 0)
                    {
                        RefreshSasSessionId();
                    }
                    // Downloads straight into LocalPath, and the metadata path below is built the
                    // same way so the two match.
                    SasNextSessionId = DownloadFromSasCore(viewModel.SasFile.Id, file, SasNextSessionId, false).NextSessionId;

                    // ファイルメタデータを更新する
                    string currentFile = Path.Combine(LocalPath, file);
                    new MLFileMetadata(viewModel.SasFile, currentFile).Save();
                }
                catch (Exception ex)
                {
                    LogDebug($"SASファイルID {viewModel.SasFile.Id} ({viewModel.FullDirectory}) のダウンロードに失敗しました。i：{i},エラー：{ex}");
                    var sasException = ex as SasException;
                    if (sasException != null)
                    {
                        LogDebug($"SAS ErrorResponse：" + JsonConvert.SerializeObject(sasException.ErrorResponse));
                        SasNextSessionId = sasException.ErrorResponse.NextSessionId;
                    }
                    // The exception from the third attempt propagates, and
                    // DownloadFile(SasFileViewModel, string) turns it into false.
                    if (i == 2)
                    {
                        throw;
                    }
                    continue;
                }
                break;
            }
        }

        /// <summary>
        /// Downloads one file given by its cache-relative key, e.g. "Public\a.txt". The server path
        /// is listed first and the key looked up; if the listing fails or lacks the key, nothing is
        /// downloaded and false is returned. Whenever the method returns, the return value and
        /// downloadFileSuccess agree.
        /// </summary>
        private bool DownloadFile_Sas(string file, out bool downloadFileSuccess)
        {
            downloadFileSuccess = false;

            var files = GetFilesFromServer_Sas(file);
            // The listing may have left the session empty after failed attempts, so a refresh
            // follows before the download.
            RefreshSasSessionId();
            if (files == null || !files.TryGetValue(file, out var sasFileViewModel))
            {
                return false;
            }

            for (int i = 0; i < 3; i++)
            {
                try
                {
                    if (i > 0)
                    {
                        RefreshSasSessionId();
                    }
                    var currentFile = Path.Combine(LocalPath, file);
                    // currentFile is already rooted, and Path.Combine returns a rooted second
                    // argument unchanged, so DownloadFromSasCore writes to currentFile and its
                    // inside-folder check tests that full path.
                    SasNextSessionId = DownloadFromSasCore(sasFileViewModel.SasFile.Id, currentFile, SasNextSessionId, false).NextSessionId;
                    new MLFileMetadata(sasFileViewModel.SasFile, currentFile).Save();
                    downloadFileSuccess = true;
                }
                catch (Exception ex)
                {
                    LogDebug($"SASファイルID {sasFileViewModel.SasFile.Id} ({sasFileViewModel.FullDirectory}) のダウンロードに失敗しました。i：{i},エラー：{ex}");
                    downloadFileSuccess = false;
                    var sasException = ex as SasException;
                    if (sasException != null)
                    {
                        LogDebug($"SAS ErrorResponse：" + JsonConvert.SerializeObject(sasException.ErrorResponse));
                        SasNextSessionId = sasException.ErrorResponse.NextSessionId;
                    }
                    continue;
                }
                break;
            }

            return downloadFileSuccess;
        }

        /// <summary>
        /// Returns false when the file is not in the cache and true when it has no metadata.
        /// Otherwise it returns true only if the server's UpdateAt is later than the metadata's
        /// UpdatedAt, e.g. 09:30 against 09:00. itemRelativePath must be a key of the dictionary
        /// because the view model is used without a null check; IsFileOnServerNewer looks the key
        /// up first.
        /// </summary>
        private bool IsFileOnServerNewer_Sas(string itemRelativePath, Dictionary<string, SasFileViewModel> currentAllSasFileLists)
        {
            string cacheFilePath = Path.Combine(LocalPath, itemRelativePath);
            if (!File.Exists(cacheFilePath))
            {
                return false;
            }
            currentAllSasFileLists.TryGetValue(itemRelativePath, out var sasFileViewModel);

            MLFileMetadata metadata = MLFileMetadata.Load(cacheFilePath);
            if (metadata == null)
            {
                return true;
            }

            if (sasFileViewModel.SasFile.UpdateAt > metadata.UpdatedAt)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends the ids of newly uploaded files through FilesNotificationResponse, with up to
        /// three attempts and the same session handling as the other calls. A failure on the third
        /// attempt is only logged. callerMemberName is only logged.
        /// </summary>
        private void SendFileIDArrayPushNotifications(int[] newFileIdArray, [CallerMemberName] string callerMemberName = "")
        {
            for (int i = 0; i < 3; i++)
            {
                try
                {
                    if (i > 0)
                    {
                        RefreshSasSessionId();
                    }
                    BeginImpersonateAsCurrentLoggedOnUser();
                    var response = _sasTransfer.FilesNotificationResponse(_ThreadId, SasNextSessionId, newFileIdArray, 0);
                    SasNextSessionId = response.NextSessionId;
                    EndImpersonation();
                    LogDebug($"({callerMemberName} からコール) PUSH通知されるIDの一覧: {String.Join(",", newFileIdArray)}");
                    LogDebug($"Response: {JsonConvert.SerializeObject(response)}");
                }
                catch (Exception ex)
                {
                    LogDebug($"PUSH通知実行時に例外が発生しました。エラー：{ex}");
                    var sasException = ex as SasException;
                    if (sasException != null)
                    {
                        LogDebug($"SAS ErrorResponse：" + JsonConvert.SerializeObject(sasException.ErrorResponse));
                        SasNextSessionId = sasException.ErrorResponse.NextSessionId;
                    }
                    continue;
                }
                break;
            }
        }

        /// <summary>
        /// SASの一元管理フォルダーとローカルの一元管理フォルダーを同期します。サーバーにのみ存在するファイルはダウンロード、ローカルにのみ存在するデータはアップロードします。
        /// </summary>
        private void Sync_Sas(bool isCompleteSync, EnumSyncType syncType, string itemFullPath = null)
        {
            // A complete sync compares the whole cache with the whole server listing. Otherwise
            // only the folder of itemFullPath is compared, and itemFullPath is required.
            bool isPathDefined = !isCompleteSync;

            string syncTargetItemRelativePath = string.Empty;
            IEnumerable<string> filesInCacheList = null;
            Dictionary<string, SasFileViewModel> currentAllSasFileLists = null;

            if (isPathDefined)
            {
                if (string.IsNullOrWhiteSpace(itemFullPath))
                {
                    throw new ArgumentNullException(nameof(itemFullPath));
                }
                itemFullPath = CommonIO.GetPathWithLongPathPrefix(itemFullPath);
                // Relative key of the target, e.g. "<LocalPath>\Public\a.txt" gives
                // "Public\a.txt"; it selects the both-sides pass and narrows
                // CompareSasFileNotInCache.
                syncTargetItemRelativePath = itemFullPath.Replace(LocalPath, string.Empty).TrimStart('\\');
            }

            if (!CanEstablishConnection())
            {
                Log(Strings.ControllerService.I_CannotConnectToServerSyncSkipped, EventLogEntryType.Information);
                return;
            }


            string _threadId = "FS0";
            try
            {
                BeginImpersonateAsCurrentLoggedOnUser();
                // If the transfer object is not signed in, the sync logs and returns without
                // trying to sign in; RefreshSasSessionId below then makes sure a session id is
                // present.
                if (!_sasTransfer.IsAuthenticated(_threadId))
                {
                    Log(Strings.ControllerService.W_SASLoginFailed, EventLogEntryType.Information);
                    return;
                }
            }
            finally
            {
                EndImpersonation();
            }
            RefreshSasSessionId();

            InitializeLocalFolders();

            bool serverFilesProcessed = false;
            bool localFilesProcessed = false;
            var publicFolderSyncItem = _maintenanceSettings.ServerSettings.SyncSettings.GetFolderSyncItemSettings(FolderSyncItem.Public);
            var designFolderSyncItem = _maintenanceSettings.ServerSettings.SyncSettings.GetFolderSyncItemSettings(FolderSyncItem.Design);
            var configFolderSyncItem = _maintenanceSettings.ServerSettings.SyncSettings.GetFolderSyncItemSettings(FolderSyncItem.Config);
            var historiesFolderSyncItem = _maintenanceSettings.ServerSettings.SyncSettings.GetFolderSyncItemSettings(FolderSyncItem.Histories);

            if (isCompleteSync)
            {
                // A complete sync lists everything on both sides.
                filesInCacheList = GetLocalFileFolderLists();
                currentAllSasFileLists = GetAllFilesFromServer_Sas();
            }
            else
            {
                string targetPath = itemFullPath;
                // For a file, the local list covers its whole parent folder.
                // GetItemRelativePathOnServer also reduces a file to its parent folder, so both
                // sides cover the same folder.
                if (CommonIO.IsFile(targetPath))
                {
                    filesInCacheList = GetLocalFileFolderLists(Path.GetDirectoryName(targetPath)).ToList();
                }
                else
                {
                    filesInCacheList = GetLocalFileFolderLists(itemFullPath).ToList();
                }

                string itemRelativePathOnServer = GetItemRelativePathOnServer(itemFullPath);
                currentAllSasFileLists = GetFilesFromServer_Sas(itemRelativePathOnServer);
            }

            // Three sets drive the sync. The first is the server keys to download, as decided by
            // CompareSasFileNotInCache. The second is the cache entries whose key is missing on
            // the server, which is where flag files turn up. The third is the keys present on both
            // sides that equal the target key. In a complete sync the target key is empty, so the
            // third set is empty and ProcessBothSidesFileSas is not called.
            var sasFilesNotInCache = currentAllSasFileLists.Keys.Where(c =>
                    CompareSasFileNotInCache(filesInCacheList, currentAllSasFileLists, c, itemFullPath, syncTargetItemRelativePath))
                .ToList();

            // LocalPath is stripped before the lookup, and LINQ Contains on the key collection
            // uses the dictionary's case-insensitive comparer.
            var sasFilesNotInServer = filesInCacheList.Where(c => !currentAllSasFileLists.Keys.Contains(c.Replace(LocalPath, string.Empty).TrimStart('\\')))
                .ToList();

            // Contains on the cache list uses the default, case-sensitive string comparison,
            // unlike the key lookup above.
            var serverFileFetchResult = currentAllSasFileLists.Keys.Where(c => filesInCacheList.Contains(c) && string.Equals(c, syncTargetItemRelativePath)).ToList();

            if (sasFilesNotInCache.Count() > 0) //サーバには存在するけどローカルに無いファイルをダウンロードする
            {
                if (syncType == EnumSyncType.Download || syncType == EnumSyncType.All)
                {
                    LogDebug($"sasFilesNotInCache.Count: {sasFilesNotInCache.Count}, syncType: {syncType}");
                    // Downloads happen only for the Download and All sync types.
                    ProcessServerFileSas(currentAllSasFileLists, sasFilesNotInCache);
                    serverFilesProcessed = true;
                }
            }
            List<int> newFileIdArray = new List<int>();
            if (sasFilesNotInServer.Count() > 0)
            {
                // サーバーには存在しないがローカルに存在するファイルを処理する

                if (syncType == EnumSyncType.Upload || syncType == EnumSyncType.All)
                {
                    foreach (string file in sasFilesNotInServer)
                    {
                        string newFileId;
                        // The whole not-on-server list is passed so the handler can see whether a
                        // body has sibling flag files. Ids that parse as integers are kept for the
                        // notification sent at the end.
                        ProcessLocalFileSas(currentAllSasFileLists, sasFilesNotInServer, file, out newFileId);
                        if (int.TryParse(newFileId, out int id))
                        {
                            newFileIdArray.Add(id);
                        }
                    }

                    // For a targeted sync, the folder of the first not-on-server entry is removed
                    // when a "dummy.file.delete" flag is among the entries and the folder has no
                    // files at its top level; Delete(true) then removes any subfolders as well.
                    if (isPathDefined)
                    {
                        string isPathDefinedItemFolder = Path.GetDirectoryName(Path.Combine(LocalPath, sasFilesNotInServer.First()));
                        isPathDefinedItemFolder = CommonIO.GetPathWithLongPathPrefix(isPathDefinedItemFolder);
                        LogDebug($"[(path)] directory は: '{isPathDefinedItemFolder}'");
                        bool deleteDirectory = sasFilesNotInServer.Any(f => string.Equals(Path.GetFileName(f), "dummy.file.delete"));
                        LogDebug($"[(path)] フォルダー '{isPathDefinedItemFolder}' に dummy.file の削除アクションが{(deleteDirectory ? "あります" : "ありません")}。");
                        if (deleteDirectory)
                        {
                            DirectoryInfo directoryInfo = new DirectoryInfo(isPathDefinedItemFolder);
                            if (directoryInfo.Exists)
                            {
                                if (!directoryInfo.GetFiles().Any())
                                {
                                    try
                                    {
                                        directoryInfo.Delete(true);
                                        LogDebug($"[(path)] フォルダー '{isPathDefinedItemFolder}' を削除しました。");
                                    }
                                    catch (Exception ex)
                                    {
                                        LogDebug($"[(path)] フォルダー '{isPathDefinedItemFolder}' を削除できませんでした。エラー：{ex}");
                                    }
                                }
                                else
                                {
                                    LogDebug($"[(path)] フォルダー '{isPathDefinedItemFolder}' にファイルがあるため、フォルダーの削除を行いません。");
                                }
                            }
                            else
                            {
                                LogDebug($"[(path)] フォルダー '{isPathDefinedItemFolder}' は存在しません。");
                            }
                        }
                    }
                    localFilesProcessed = true;
                }
            }

            // The lists are read again after each side has changed, so the both-sides pass and the
            // final flag check see the current state: the cache list after downloads, and the
            // server list after uploads or deletions.
            if (serverFilesProcessed)
            {
                if (isCompleteSync)
                {
                    filesInCacheList = GetLocalFileFolderLists();
                }
                else
                {
                    filesInCacheList = GetFilesInCacheList(itemFullPath);
                }
            }
            if (localFilesProcessed)
            {
                if (isCompleteSync)
                {
                    currentAllSasFileLists = GetAllFilesFromServer_Sas();
                }
                else
                {
                    string itemRelativePathOnServer = GetItemRelativePathOnServer(itemFullPath);
                    currentAllSasFileLists = GetFilesFromServer_Sas(itemRelativePathOnServer);
                }
            }

            if (serverFileFetchResult.Count() > 0)
            {
                foreach (string file in serverFileFetchResult)
                {
                    string newFileId;
                    ProcessBothSidesFileSas(currentAllSasFileLists, file, syncType, out newFileId);
                    if (int.TryParse(newFileId, out int id))
                    {
                        newFileIdArray.Add(id);
                    }
                }

            }
            // One notification call covers all the ids collected from both passes.
            if (newFileIdArray!=null && newFileIdArray.Any())
            {
                SendFileIDArrayPushNotifications(newFileIdArray.ToArray());
            }

            // Deletes every folder under LocalPath that has no files at any depth. A folder
            // already removed with its parent makes its own later delete fail, and that failure is
            // ignored.
            var subItemList = new DirectoryInfo(LocalPath).EnumerateDirectories("*", SearchOption.AllDirectories).ToList();
            var emptySubItemList = subItemList.Where(f => !f.EnumerateFiles("*", SearchOption.AllDirectories).Any()).ToList();
            if (emptySubItemList != null)
            {
                foreach (var item in emptySubItemList)
                {
                    try
                    {
                        item.Delete(true);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            //フラグファイルの最終確認
            var finalCheckCacheList = filesInCacheList.Where(f => f.EndsWith(".download", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".upload", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".delete", StringComparison.OrdinalIgnoreCase)).ToList();
            if (finalCheckCacheList != null && finalCheckCacheList.Count > 0)
            {
                foreach (string item in finalCheckCacheList)
                {
                    // Example: item "Public\a.txt.upload" gives fileName "a.txt", the extension
                    // ".upload" and the body "<LocalPath>\Public\a.txt".
                    string fileName = Path.GetFileNameWithoutExtension(item);
                    string targetFileExtentin = Path.GetExtension(item);
                    string targetFilePath = Path.Combine(LocalPath, item);

                    if (string.Equals(targetFileExtentin, ".download", StringComparison.OrdinalIgnoreCase))
                    {
                        if (!currentAllSasFileLists.ContainsKey(Path.ChangeExtension(item, null)) && File.Exists(targetFilePath))
                        {
                            File.Delete(targetFilePath);
                        }
                    }
                    else if (string.Equals(targetFileExtentin, ".upload", StringComparison.OrdinalIgnoreCase))
                    {
                        string targetFilePhysicalFilePath = Path.Combine(Path.GetDirectoryName(targetFilePath), fileName);
                        if (File.Exists(targetFilePhysicalFilePath))
                        {
                            Sync_Sas(false, EnumSyncType.Upload, targetFilePhysicalFilePath);
                        }
                        else
                        {
                            File.Delete(targetFilePath);
                        }
                    }
                    else if (string.Equals(targetFileExtentin, ".delete", StringComparison.OrdinalIgnoreCase))
                    {
                        if (!File.Exists(Path.Combine(Path.GetDirectoryName(targetFilePath), fileName)))
                        {
                            File.Delete(targetFilePath);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces any running timer with a new one that fires every minute on a thread-pool
        /// thread and keeps firing, since AutoReset defaults to true. Each tick calls
        /// RefreshSasSessionId. The timer is stopped only through StopAuthRetryTimer_Sas, which
        /// RefreshSasSessionId calls from its early return, so after a successful sign-in it stops
        /// on the following tick.
        /// </summary>
        private void StartAuthRetryTimer_Sas()
        {
            if (_sasAuthRetryTimer != null && _sasAuthRetryTimer.Enabled)
            {
                LogDebug($"タイマーは停止されました。");
                _sasAuthRetryTimer.Stop();
                _sasAuthRetryTimer = null;
            }

            _sasAuthRetryTimer = new System.Timers.Timer(TimeSpan.FromMinutes(1).TotalMilliseconds);
            _sasAuthRetryTimer.Elapsed += (o, e) =>
            {
                if (!CanEstablishConnection())
                {
                    Log(Strings.ControllerService.I_ConnectionRetrying, EventLogEntryType.Information);
                }
                RefreshSasSessionId();
            };
            _sasAuthRetryTimer.Start();
        }

        /// <summary>
        /// Acts only on a running timer: it logs a successful connection when the server is
        /// reachable, stops the timer and drops the reference.
        /// </summary>
        private void StopAuthRetryTimer_Sas()
        {
            if (_sasAuthRetryTimer != null && _sasAuthRetryTimer.Enabled)
            {
                if (CanEstablishConnection())
                {
                    Log(Strings.ControllerService.I_ConnectionSuccessful, EventLogEntryType.Information);
                }
                _sasAuthRetryTimer.Stop();
                _sasAuthRetryTimer = null;
            }
        }
        #endregion ファイル操作メソッド

        #region データ取得メソッド

        /// <summary>
        /// Returns null when sign-in cannot be obtained or every attempt to list fails, so callers
        /// must allow for null.
        /// </summary>
        private Dictionary<string, SasFileViewModel> GetAllFilesFromServer_Sas([CallerMemberName] string callerMemberName = "")
        {
            // Makes one sign-in attempt if signed out. A failed listing is retried up to three
            // times. A SasException adopts the session from its error reply, while other
            // exceptions reset the whole session so that the next RefreshSasSessionId signs in
            // from scratch. callerMemberName is only logged.
            LogDebug($"呼び出し元: {callerMemberName}");
            if (!_isSasAuthenticated)
            {
                RefreshSasSessionId();
                if (!_isSasAuthenticated)
                {
                    LogDebug($"SASにログインできない。");
                    return null;
                }
            }
            LogDebug($"SASからファイルを取得前, _sasNextSessionId: {SasNextSessionId}");

            Dictionary<string, SasFileViewModel> files = null;

            // 例外発生した場合、リトライ回数分リトライする
            try
            {
                for (int i = 0; i < 3; i++)
                {
                    try
                    {
                        if (i > 0)
                        {
                            RefreshSasSessionId();
                        }
                        (files, SasNextSessionId) = GetAllFilesFromSas(SasNextSessionId);
                        LogDebug($"SASからファイルを取得する。i = {i}, files is null：{files == null}, files.Count = {(files == null ? 0 : files.Count())}");
                        break;
                    }
                    catch (Exception ex)
                    {
                        LogDebug($"SASからファイルを取得時に例外が発生しました。\ne:" + JsonConvert.SerializeObject(ex));
                        var sasException = ex as SasException;
                        if (sasException != null)
                        {
                            LogDebug($"ErrorResponse: " + JsonConvert.SerializeObject(sasException.ErrorResponse));
                            SasNextSessionId = sasException.ErrorResponse.NextSessionId;
                            LogDebug($"catchにて：SasNextSessionId: {SasNextSessionId}");
                        }
                        else
                        {
                            ResetSasSessionId();
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // The outer catch sees the exceptions that RefreshSasSessionId lets through, i.e.
                // the types it does not sort; they are logged and rethrown. The "{3}" in the
                // message simply prints the number 3.
                LogDebug($"SASからファイルを取得時に{3}回リトライ後にも例外が発生しました。エラー：{ex}");
                throw;
            }
            LogDebug($"return 前、SASからファイルを取得した。files.Count：{(files == null ? 0 : files.Count)}");

            return files;
        }

        /// <summary>
        /// Lists the current user's group files through GetAllFilesByOwnGroup under impersonation.
        /// A directory that is a file locally is split into its parent folder and file name, so the
        /// server is asked for that one file. The session id from the result is returned for the
        /// caller to store.
        /// </summary>
        private (IEnumerable<SasFile> SasFiles, string NextSessionId) GetFilesFromServer_Sas(string sessionId, string directory = null, string fileName = null)
        {
            BeginImpersonateAsCurrentLoggedOnUser();

            // ディレクトリとしてファイルのパスが指定された場合は、親フォルダーとファイル名に分けて取得する
            if (!string.IsNullOrWhiteSpace(directory) && string.IsNullOrWhiteSpace(fileName))
            {
                // The check uses the local disk: the server path is turned into a local full path
                // with CommonIO.GetFullPath, and the split happens only when CommonIO.IsFile
                // reports a file there; otherwise the path is sent as a directory.
                string itemFullPath = CommonIO.GetFullPath(directory.Replace('/', '\\').TrimStart('\\'));
                itemFullPath = CommonIO.GetPathWithLongPathPrefix(itemFullPath);
                if (CommonIO.IsFile(itemFullPath))
                {
                    string parentFolder = new DirectoryInfo(itemFullPath).Parent.FullName;
                    string itemName = Path.GetFileName(itemFullPath);
                    directory = "/" + CommonIO.GetRelativePath(parentFolder).Replace('\\', '/');
                    fileName = itemName;
                }
            }

            // The session id passed in is spent by this call.
            var result = _sasTransfer.GetAllFilesByOwnGroup(_ThreadId, sessionId, directory, fileName);
            EndImpersonation();
            IEnumerable<SasFile> files = null;
            // A null array from the server yields a null sequence, which callers replace with an
            // empty array.
            if (result.Item1 != null)
            {
                files = result.Item1.AsEnumerable();
            }
            return (files, result.Item2);
        }

        /// <summary>
        /// Builds a case-insensitive dictionary of the server's files, keyed by cache-relative path
        /// and limited to the four top folders under the home folder. fileNameToSearch is passed to
        /// the server as a file name filter. The session id from the listing is returned for the
        /// caller to store.
        /// </summary>
        private (Dictionary<string, SasFileViewModel> Files, string NextSessionId) GetAllFilesFromSas(string sessionId, string fileNameToSearch = null)
        {
            //サーバー上の全ファイルを取得
            var files = new Dictionary<string, SasFileViewModel>(StringComparer.InvariantCultureIgnoreCase);

            SasFile[] sasFiles = Array.Empty<SasFile>();
            (IEnumerable<SasFile> SasFiles, string NextSessionId) result = GetFilesFromServer_Sas(sessionId, null, fileNameToSearch);
            var nextSessionId = result.NextSessionId;
            IEnumerable<SasFile> sasFileResult = result.SasFiles;
            if (sasFileResult != null)
            {
                sasFiles = sasFileResult.ToArray();
            }
            // The flat array is turned into a folder tree and flattened back, giving one view
            // model per file.
            var directories = SasFileExplorer.InitializeSasFileViewModels(sasFiles, false, false).FirstOrDefault().Directories;
            var flattenedFiles = new List<SasFileViewModel>();
            SasFileExplorer.FlattenFiles(directories, ref flattenedFiles);

            string homeFolder = _serverSettings.HomeFolder;

            string publicFolder = "Public";
            string designFolder = "Design";
            string historiesFolder = "Histories";
            string configFolder = "Config";
            if (!string.IsNullOrWhiteSpace(homeFolder))
            {
                homeFolder = homeFolder.TrimStart('\\').TrimEnd('\\');

                publicFolder = homeFolder + "/" + publicFolder;
                designFolder = homeFolder + "/" + designFolder;
                historiesFolder = homeFolder + "/" + historiesFolder;
                configFolder = homeFolder + "/" + configFolder;
            }

            foreach (var item in flattenedFiles)
            {
                if (item != null && item.SasFile != null)
                {
                    // A null Directory is logged and treated as the root.
                    string directory = item.SasFile.Directory ?? string.Empty;
                    if (item.SasFile.Directory == null)
                    {
                        LogDebug("SasFile.Directory is null: " + JsonConvert.SerializeObject(item.SasFile));
                    }

                    if (!directory.EndsWith("/"))
                    {
                        directory = directory + "/";
                    }
                    string fileName = item.SasFile.Name + "." + item.SasFile.Extension;
                    // Example with home folder "Org": Directory "/Org/Public/sub", Name "a" and
                    // Extension "txt" give "Org/Public/sub/a.txt". That matches the "Org/Public"
                    // prefix, becomes "Org\Public\sub\a.txt" and, after one home segment is
                    // dropped, gives the key "Public\sub\a.txt".
                    string currentPath = (directory + fileName).TrimStart('/');

                    if (currentPath.StartsWith(publicFolder) || currentPath.StartsWith(designFolder) || currentPath.StartsWith(historiesFolder) || currentPath.StartsWith(configFolder))
                    {
                        currentPath = currentPath.Replace('/', '\\');
                        // Duplicates are checked before the home segments are dropped and again by
                        // Add, whose exception is swallowed, so the first entry for a key is kept.
                        if (!files.ContainsKey(currentPath))
                        {
                            if (!string.IsNullOrWhiteSpace(homeFolder))
                            {
                                string[] homeFolderArray = homeFolder.Split(new char[] { '\\' });
                                string[] currentPathArray = currentPath.Split(new char[] { '\\' });
                                currentPathArray = currentPathArray.Skip(homeFolderArray.Length).ToArray();
                                currentPath = string.Join("\\", currentPathArray);
                            }

                            try
                            {
                                files.Add(currentPath, item);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }

                }
            }
            return (files, nextSessionId);
        }

        /// <summary>
        /// Lists one server path and keys the result like the full listing, but without the
        /// four-folder filter; the session id is returned for the caller to store.
        /// </summary>
        public (Dictionary<string, SasFileViewModel> Files, string NextSessionId) GetFilesInPath_Sas(string pathOnServer, string sessionId)
        {
            SasFile[] sasFiles = new SasFile[0];
            var result = GetFilesFromServer_Sas(sessionId, pathOnServer);
            IEnumerable<SasFile> sasFileResult = result.SasFiles;
            if (sasFileResult != null)
            {
                sasFiles = sasFileResult.ToArray();
            }
            return (GetSasFileViewModelDictionary(sasFiles), result.NextSessionId);
        }

        /// <summary>
        /// Uses the same key rule as GetAllFilesFromSas: directory plus name and extension, leading
        /// slash removed, backslash separators, home segments dropped. A null array is rejected.
        /// Keys are case-insensitive, and the first entry for each key wins.
        /// </summary>
        private Dictionary<string, SasFileViewModel> GetSasFileViewModelDictionary(SasFile[] sasFiles)
        {
            if (sasFiles == null)
            {
                throw new ArgumentNullException(nameof(sasFiles));
            }

            string homeFolder = _serverSettings.HomeFolder;
            var directories = SasFileExplorer.InitializeSasFileViewModels(sasFiles, false, false).FirstOrDefault().Directories;
            var flattenedFiles = new List<SasFileViewModel>();
            SasFileExplorer.FlattenFiles(directories, ref flattenedFiles);

            var files = new Dictionary<string, SasFileViewModel>(StringComparer.InvariantCultureIgnoreCase);


            foreach (var item in flattenedFiles)  //SasFileViewModel
            {
                if (item != null && item.SasFile != null)
                {
                    string directory = item.SasFile.Directory;
                    if (!directory.EndsWith("/"))
                    {
                        directory = directory + "/";
                    }
                    string fileName = item.SasFile.Name + "." + item.SasFile.Extension;
                    string currentPath = (directory + fileName).TrimStart('/');
                    currentPath = currentPath.Replace('/', '\\'); //一元管理フォルダから相対パス
                    if (!files.ContainsKey(currentPath))
                    {
                        if (!string.IsNullOrWhiteSpace(homeFolder))
                        {
                            string[] homeFolderArray = homeFolder.Split(new char[] { '\\' });
                            string[] currentPathArray = currentPath.Split(new char[] { '\\' });
                            currentPathArray = currentPathArray.Skip(homeFolderArray.Length).ToArray();
                            currentPath = string.Join("\\", currentPathArray);
                        }
                        try
                        {
                            files.Add(currentPath, item);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            return files;
        }

        /// <summary>
        /// Lists one server path with up to three attempts. Failures are logged, and null is
        /// returned if every attempt fails.
        /// </summary>
        private Dictionary<string, SasFileViewModel> GetFilesFromServer_Sas(string path)
        {
            // The session id from each listing is stored before the loop breaks. A SasException
            // adopts the id from its error reply, and the next attempt refreshes first; other
            // exceptions are only logged and retried.
            Dictionary<string, SasFileViewModel> files = null;
            try
            {
                for (int i = 0; i < 3; i++)
                {
                    try
                    {
                        if (i>0)
                        {
                            RefreshSasSessionId();
                        }
                        (files, SasNextSessionId) = GetFilesInPath_Sas(path, SasNextSessionId);

                        break;
                    }
                    catch (Exception ex)
                    {
                        LogDebug($"i={i}, SASから {path} のファイル一覧を取得中に例外が発生。exception: {ex}");
                        var sasException = ex as SasException;
                        if (sasException != null)
                        {
                            LogDebug($"SAS ErrorResponse：" + JsonConvert.SerializeObject(sasException.ErrorResponse));
                            SasNextSessionId = sasException.ErrorResponse.NextSessionId;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogDebug($"[(path)] SASのパス({path})からファイルを取得時に例外が発生しました。エラー：{ex}");
                throw;
            }
            return files;
        }
        #endregion データ取得メソッド

        #region SAS転送/ダウンロード
        /// <summary>
        /// アップロードを実行します。
        /// </summary>
        private PutCompleteResponse UploadToSas(string sessionId, string fileId, string folderPathOnServer, string tempFilePath, string tempFileName, ref string newFileId)
        {
            // Three steps run in order. PutBegin obtains the file id and the upload URL, an HTTP
            // PUT sends the file there, and PutComplete confirms it with the session id from
            // PutBegin. newFileId is set right after the first step. Exceptions pass to the
            // caller, and impersonation is ended in the finally block.
            LogDebug($"ファイルをアップロードします。folderPathOnServer: {folderPathOnServer}, tempFilePath: {tempFilePath}, tempFileName: {tempFileName}");

            try
            {
                BeginImpersonateAsCurrentLoggedOnUser();
                tempFilePath = CommonIO.GetPathWithLongPathPrefix(tempFilePath);
                // The session id passed in is spent by PutBegin; the returned response carries the
                // id produced by PutComplete.
                var putBegridResponse = _sasTransfer.PutBegin(_ThreadId, sessionId, fileId, tempFilePath, folderPathOnServer, tempFileName);
                newFileId = putBegridResponse.FileId;
                var httpPutRequest = new HttpPutFileRequest();
                httpPutRequest.SetValues(_sasTransfer.SASTransferSettings, _deviceInfo);
                httpPutRequest.LocalFilePath = tempFilePath;
                httpPutRequest.UploadUrl = putBegridResponse.Url;


                var httpPutResource = new HttpPutFile();
                httpPutResource.SetRequest(httpPutRequest);
                httpPutResource.ThreadId = _ThreadId;
                HttpWebResponse httpPutResponse = httpPutResource.Execute();
                // The PUT status is only logged, and PutComplete follows in any case.
                LogDebug($"ファイルのアップロード結果：{httpPutResponse.StatusCode}");
                return _sasTransfer.PutComplete(_ThreadId, putBegridResponse.NextSessionId, putBegridResponse.FileId);
            }
            finally
            {
                EndImpersonation();
            }
        }
        /// <summary>
        /// 指定されたソースファイルのダウンロードを行います。
        /// ダウンロードしたファイルは、ローカルのデバイス上の一元管理フォルダ上に保存されます。
        /// </summary>
        /// <param name="sasFile"></param>
        /// <param name="file"></param>
        private bool DownloadFromSas(SasFile sasFile, string file)
        {
            // Downloads one server file into the cache, or into the pending folder when the cache
            // copy is locked. A file marked for upload is not overwritten; only its metadata is
            // refreshed. Returns true when a copy ends up in the cache or, for a locked file, in
            // the pending folder, after deleting the ".download" flag and saving metadata beside
            // that copy.
            if (sasFile == null)
            {
                throw new ArgumentNullException(nameof(sasFile));
            }
            if (string.IsNullOrWhiteSpace(file))
            {
                throw new ArgumentNullException(nameof(file));
            }

            try
            {
                string currentFile = Path.Combine(LocalPath, file);
                string pendingSyncCurrentFile = Path.Combine(LocalPendingPath, file);
                bool downloadFileSuccess = true;
                for (int i = 0; i < 3; i++)
                {
                    try
                    {
                        if (i > 0)
                        {
                            RefreshSasSessionId();
                        }
                        bool fileIsLocked = CommonIO.IsFileLocked(new FileInfo(currentFile));
                        if (fileIsLocked)
                        {
                            LogDebug($"'{currentFile}' が開いているため、更新待ちフォルダにダウンロードする。");
                        }

                        //ユーザーが作業/更新中のファイルを上書きしてしまわない。
                        if (File.Exists(currentFile) && CommonIO.IsFileMarkedForUpload(currentFile))
                        {
                            LogDebug($"'{currentFile}' はアップロード予定のため、ダウンロードをスキップする。");
                            //MLFileMetadataは更新する
                            new MLFileMetadata(sasFile, currentFile).Save();
                            return true;
                        }

                        LogDebug($"'{currentFile}' をダウンロードしています...");
                        // fileIsLocked selects the pending folder as the download target.
                        SasNextSessionId = DownloadFromSasCore(sasFile.Id, file, SasNextSessionId, fileIsLocked).NextSessionId;

                        if (File.Exists(currentFile))
                        {
                            LogDebug($"'{currentFile}' をダウンロードしました。");
                        }
                        else
                        {
                            LogDebug($"'{currentFile}' をダウンロードできませんでした。");
                        }

                        // downloadFileSuccess false here means the copy went to the pending
                        // folder, which the result check below relies on.
                        if (fileIsLocked)
                        {
                            downloadFileSuccess = false;
                        }

                        break;
                    }
                    catch (Exception ex)
                    {
                        LogDebug($"SASからファイル({sasFile.Name}, directory: {sasFile.Directory})をダウンロード時に例外が発生(i={i+1})：{ex}");
                        // A SasException with HTTP 500 in its response triggers a refresh, and
                        // other SasExceptions adopt the error's session id. Other exceptions clear
                        // the session id, and a WebException also stops the retries.
                        if (ex is SasException sex)
                        {
                            if (sex.Response is HttpWebResponse webResponse && webResponse.StatusCode == HttpStatusCode.InternalServerError)
                            {
                                RefreshSasSessionId();
                            }
                            else
                            {
                                SasNextSessionId = sex.ErrorResponse.NextSessionId;
                                LogDebug($"SAS ErrorResponse：" + JsonConvert.SerializeObject(sex.ErrorResponse));
                            }
                        }
                        else
                        {
                            SasNextSessionId = string.Empty;
                            if (ex is WebException webException)
                            {
                                LogWarning(Strings.ControllerService.W_ConnectionFailed);
                                break;
                            }
                        }
                    }
                }

                // An empty session after the loop makes RefreshSasSessionId sign in again.
                if (string.IsNullOrWhiteSpace(SasNextSessionId))
                {
                    RefreshSasSessionId();
                }

                // The ".download" flag always lives under LocalPath beside the cache copy, even
                // when the file went to the pending folder.
                string newDownloadFlagFile = Path.Combine(LocalPath, file + ".download");
                if (File.Exists(currentFile) && downloadFileSuccess)
                {
                    if (File.Exists(newDownloadFlagFile))
                    {
                        File.Delete(newDownloadFlagFile);
                    }
                    new MLFileMetadata(sasFile, currentFile).Save();
                    return true;
                }
                else if (File.Exists(pendingSyncCurrentFile) && !downloadFileSuccess)
                {
                    if (File.Exists(newDownloadFlagFile))
                    {
                        File.Delete(newDownloadFlagFile);
                    }
                    new MLFileMetadata(sasFile, pendingSyncCurrentFile).Save();
                    return true;
                }
                else
                {
                    LogDebug($"キャッシュフォルダも更新待ちフォルダもファイル '{file}' が存在しない。");
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log(ex.ToString(), EventLogEntryType.Warning);
                return false;
            }
        }

        /// <summary>
        /// 指定されたソースファイルのダウンロードを行います。
        /// ダウンロードしたファイルは、ローカルのデバイス上の一元管理フォルダ上に保存されます。
        /// </summary>
        /// <param name="fileId"></param>
        /// <param name="filePathWithoutPrefix"></param>
        /// <param name="requestSessionId"></param>
        /// <param name="downloadToCachePendingFolder"></param>
        /// <returns></returns>
        private DownloadCompleteResponse DownloadFromSasCore(string fileId, string filePathWithoutPrefix, string requestSessionId, bool downloadToCachePendingFolder = false)
        {
            // Runs DownloadBegin, then a plain HTTP download of the returned URL, then
            // DownloadComplete. A target outside the base folder, a failed begin or a missing URL
            // returns a response holding the latest session id without downloading anything, so
            // callers can still store that id.
            try
            {
                BeginImpersonateAsCurrentLoggedOnUser();

                // 保存先がキャッシュフォルダー（または更新待ちフォルダー）の中にあることを確認する
                string destinationBasePath = downloadToCachePendingFolder ? LocalPendingPath : LocalPath;
                if (!IsPathInsideFolder(Path.Combine(destinationBasePath, filePathWithoutPrefix), destinationBasePath))
                {
                    LogDebug($"FileID: {fileId}, filePathWithoutPrefix: {filePathWithoutPrefix} の保存先がフォルダー '{destinationBasePath}' の外にあるため、ダウンロードしない。");
                    return new DownloadCompleteResponse() { NextSessionId = requestSessionId };
                }

                // シングルスレッドダウンロードのみを許可する
                string thread = "1";
                DownloadBeginResponse downloadBegin = null;
                #region ダウンロード開始
                var newSessionId = requestSessionId;
                bool downloadBeginSuccess = false;
                // The loop runs once: a SasException is recorded, not retried, and any other
                // exception propagates.
                for (int i = 0; i < 1; i++)
                {
                    try
                    {
                        downloadBegin = _sasTransfer.DownloadBegin(_ThreadId, newSessionId, fileId, thread);
                        newSessionId = downloadBegin.NextSessionId;
                        downloadBeginSuccess = true;
                        break;
                    }
                    catch (SasException ex)
                    {
                        if (ex.ErrorResponse.Status == (int)HttpStatusCode.InternalServerError) // HTTP 500
                        {
                            newSessionId = ex.ErrorResponse.NextSessionId;
                            LogDebug($"FileID: {fileId}, filePathWithoutPrefix: {filePathWithoutPrefix} をダウンロード時にHTTP500発生。i={i}。NextSessionId={newSessionId}");
                        }
                        else
                        {
                            LogDebug($"SAS ErrorResponse：" + JsonConvert.SerializeObject(ex.ErrorResponse));
                            newSessionId = ex.ErrorResponse.NextSessionId;
                        }
                    }
                }

                if (!downloadBeginSuccess)
                {
                    LogDebug($"{nameof(downloadBeginSuccess)} == false");
                }

                var downloadUrl = downloadBegin == null ? string.Empty : downloadBegin.Url;
                if (string.IsNullOrWhiteSpace(downloadUrl))
                {
                    LogDebug($"{nameof(downloadBegin)} == null");
                    return new DownloadCompleteResponse() { NextSessionId = newSessionId };
                }
                #endregion ダウンロード開始

                // ダウンロード処理を行う
                string basePath = LocalPath;
                if (downloadToCachePendingFolder)
                {
                    basePath = LocalPendingPath;
                }
                string fileToSave = Path.Combine(basePath, filePathWithoutPrefix);
                string directoryToSave = Path.GetDirectoryName(fileToSave);
                // Missing folders are created, and WebClient.DownloadFile overwrites any existing
                // file at that path.
                if (!Directory.Exists(directoryToSave))
                {
                    Directory.CreateDirectory(directoryToSave);
                }

                GetWebClient().DownloadFile(downloadUrl, fileToSave);

                #region ダウンロード確定
                string isLastSegmanterOnServer = "0";
                // Both the id from DownloadBegin and the original request id are passed.
                return _sasTransfer.DownloadComplete(_ThreadId, newSessionId, requestSessionId, fileId, isLastSegmanterOnServer);
                #endregion
            }
            finally
            {
                EndImpersonation();
            }
        }

        /// <summary>
        /// Clears the sign-in flag, the connection string and the session id, so the next
        /// RefreshSasSessionId signs in again. The edition and a running push listener are left as
        /// they are.
        /// </summary>
        private void ResetSasSessionId()
        {
            _isSasAuthenticated = false;
            _sasConnectionString = string.Empty;
            SasNextSessionId = string.Empty;
        }

        /// <summary>
        /// Decides whether path lies inside baseFolder. The prefix match ignores case. Unless
        /// baseFolder ends with a separator, the remainder must start with one: base "C:\Cache" and
        /// path "C:\CacheOld\a" leave "Old\a" and fail. Last, any segment made only of dots and
        /// spaces that contains ".." is refused, so "a\..\b" fails while "a..b" passes. A path
        /// equal to the base passes.
        /// </summary>
        private static bool IsPathInsideFolder(string path, string baseFolder)
        {
            if (!path.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            string relative = path.Substring(baseFolder.Length);
            if (relative.Length > 0 && baseFolder.Length > 0
                && !baseFolder.EndsWith("\\") && !baseFolder.EndsWith("/")
                && relative[0] != '\\' && relative[0] != '/')
            {
                return false;
            }
            return !relative.Split('\\', '/').Any(s => s.Contains("..") && s.Trim(' ', '.').Length == 0);
        }
        #endregion SAS転送/ダウンロード

        /// <summary>
        /// Predicate that Sync_Sas uses to decide whether a server key needs downloading. Items in
        /// a top folder whose sync settings forbid browsing, except that folder's dummy.file,
        /// follow their own rules based on the target path and the upload mark. Keys missing from
        /// the cache are wanted in a complete sync, and in a targeted sync only when they equal the
        /// target. Cached keys are wanted when, in a complete sync, the file has no metadata and no
        /// upload mark, or when the server copy is newer and no upload is pending.
        /// </summary>
        private bool CompareSasFileNotInCache(IEnumerable<string> filesInCacheList, Dictionary<string, SasFileViewModel> currentAllSasFileLists, string file, string path, string syncTargetFileRelativePath)
        {
            path = CommonIO.GetPathWithLongPathPrefix(path);

            // Targeted mode needs both the target path and its relative key.
            bool isPathDefined = !string.IsNullOrWhiteSpace(path) && !string.IsNullOrWhiteSpace(syncTargetFileRelativePath);

            var mlFileMgrSettings = _maintenanceSettings.ServerSettings.SyncSettings.GetFolderSyncItemSettings(FolderSyncItem.Public);
            var designFolderSyncItem = _maintenanceSettings.ServerSettings.SyncSettings.GetFolderSyncItemSettings(FolderSyncItem.Design);
            var configFolderSyncItem = _maintenanceSettings.ServerSettings.SyncSettings.GetFolderSyncItemSettings(FolderSyncItem.Config);
            var historiesFolderSyncItem = _maintenanceSettings.ServerSettings.SyncSettings.GetFolderSyncItemSettings(FolderSyncItem.Histories);

            string fullPath = Path.Combine(LocalPath, file);
            // The four folder blocks are the same apart from the folder and its settings.
            if (CommonIO.IsItemInPublicFolder(fullPath) &&
                !mlFileMgrSettings.CanBrowse &&
                !string.Equals(fullPath, Path.Combine(LocalPublicFolderPath, "dummy.file"), StringComparison.InvariantCultureIgnoreCase))
            {
                if (isPathDefined)
                {
                    if (string.Equals(fullPath, path)
                        && !CommonIO.IsFileMarkedForUpload(fullPath))
                    {
                        LogDebug("Condition: isPathDefined && string.Equals(fullPath, path) && !CommonIO.IsFileMarkedForUpload(fullPath). fullPath: " + fullPath);
                        return true;
                    }
                    else if (!CommonIO.IsFile(path) && !Directory.Exists(path))
                    {
                        LogDebug("Condition: !CommonIO.IsFile(path) && !Directory.Exists(path). fullPath: " + fullPath);
                        return true;
                    }
                    return false;
                }

                else
                {
                    bool isFileMarkedForUpload = CommonIO.IsFileMarkedForUpload(fullPath);
                    if (isFileMarkedForUpload)
                    {
                        LogDebug("Condition: isFileMarkedForUpload. fullPath: " + fullPath);
                    }
                    return isFileMarkedForUpload;
                }
            }
            else if (CommonIO.IsItemInDesignFolder(fullPath) &&
                !designFolderSyncItem.CanBrowse &&
                !string.Equals(fullPath, Path.Combine(LocalDesignFolderPath, "dummy.file"), StringComparison.InvariantCultureIgnoreCase))
            {
                if (isPathDefined)
                {
                    if (string.Equals(fullPath, path)
                        && !CommonIO.IsFileMarkedForUpload(fullPath))
                    {
                        LogDebug("Condition: isPathDefined && string.Equals(fullPath, path) && !CommonIO.IsFileMarkedForUpload(fullPath). fullPath: " + fullPath);
                        return true;
                    }
                    else if (!CommonIO.IsFile(path) && !Directory.Exists(path))
                    {
                        LogDebug("Condition: !CommonIO.IsFile(path) && !Directory.Exists(path). fullPath: " + fullPath);
                        return true;
                    }
                    return false;
                }

                else
                {
                    bool isFileMarkedForUpload = CommonIO.IsFileMarkedForUpload(fullPath);
                    if (isFileMarkedForUpload)
                    {
                        LogDebug("Condition: isFileMarkedForUpload. fullPath: " + fullPath);
                    }
                    return isFileMarkedForUpload;
                }
            }
            else if (CommonIO.IsItemInConfigFolder(fullPath) &&
                !configFolderSyncItem.CanBrowse &&
                !string.Equals(fullPath, Path.Combine(LocalConfigFolderPath, "dummy.file"), StringComparison.InvariantCultureIgnoreCase))
            {
                if (isPathDefined)
                {
                    if (string.Equals(fullPath, path)
                        && !CommonIO.IsFileMarkedForUpload(fullPath))
                    {
                        LogDebug("Condition: isPathDefined && string.Equals(fullPath, path) && !CommonIO.IsFileMarkedForUpload(fullPath). fullPath: " + fullPath);
                        return true;
                    }
                    else if (!CommonIO.IsFile(path) && !Directory.Exists(path))
                    {
                        LogDebug("Condition: !CommonIO.IsFile(path) && !Directory.Exists(path). fullPath: " + fullPath);
                        return true;
                    }
                    return false;
                }

                else
                {
                    bool isFileMarkedForUpload = CommonIO.IsFileMarkedForUpload(fullPath);
                    if (isFileMarkedForUpload)
                    {
                        LogDebug("Condition: isFileMarkedForUpload. fullPath: " + fullPath);
                    }
                    return isFileMarkedForUpload;
                }
            }
            else if (CommonIO.IsItemInHistoriesFolder(fullPath) &&
                !historiesFolderSyncItem.CanBrowse &&
                !string.Equals(fullPath, Path.Combine(LocalHistoriesFolderPath, "dummy.file"), StringComparison.InvariantCultureIgnoreCase))
            {
                if (isPathDefined)
                {
                    if (string.Equals(fullPath, path)
                        && !CommonIO.IsFileMarkedForUpload(fullPath))
                    {
                        LogDebug("Condition: isPathDefined && string.Equals(fullPath, path) && !CommonIO.IsFileMarkedForUpload(fullPath). fullPath: " + fullPath);
                        return true;
                    }
                    else if (!CommonIO.IsFile(path) && !Directory.Exists(path))
                    {
                        LogDebug("Condition: !CommonIO.IsFile(path) && !Directory.Exists(path). fullPath: " + fullPath);
                        return true;
                    }
                    return false;
                }

                else
                {
                    bool isFileMarkedForUpload = CommonIO.IsFileMarkedForUpload(fullPath);
                    if (isFileMarkedForUpload)
                    {
                        LogDebug("Condition: isFileMarkedForUpload. fullPath: " + fullPath);
                    }
                    return isFileMarkedForUpload;
                }
            }
            else if (!filesInCacheList.Contains(file))
            {
                if (isPathDefined)
                {
                    if (!string.IsNullOrWhiteSpace(syncTargetFileRelativePath))
                    {
                        if (string.Equals(file, syncTargetFileRelativePath, StringComparison.InvariantCultureIgnoreCase))
                        {
                            LogDebug("Condition: !string.IsNullOrWhiteSpace(syncTargetFileRelativePath) && string.Equals(file, syncTargetFileRelativePath, StringComparison.InvariantCultureIgnoreCase). fullPath: " + fullPath);
                            return true;
                        }
                    }
                    else
                    {
                        LogDebug("Condition: string.IsNullOrWhiteSpace(syncTargetFileRelativePath). fullPath: " + fullPath);
                        return true;
                    }

                }
                else
                {
                    LogDebug("Condition: !isPathDefined. fullPath: " + fullPath);
                    return true;
                }
            }
            else
            {
                if (File.Exists(fullPath))
                {
                    // The key comes from the server dictionary itself, so the lookup finds its
                    // view model.
                    currentAllSasFileLists.TryGetValue(file, out var obtainedViewModel);
                    bool serverFileNewer = false;
                    MLFileMetadata metadata = null;
                    try
                    {
                        metadata = MLFileMetadata.Load(fullPath);
                    }
                    catch (Exception ex)
                    {
                        LogDebug($"ファイル '{fullPath}' のメタデータを読み込めません。エラー：{ex}");
                    }
                    // In a complete sync, a cached file without metadata is downloaded unless it
                    // is marked for upload. In targeted mode the same file falls through and is
                    // not downloaded, because serverFileNewer stays false.
                    if (!isPathDefined && metadata == null)
                    {
                        //アップロードフラグが立っている場合はダウンロードしない
                        if (CommonIO.IsFileMarkedForUpload(fullPath))
                        {
                            LogDebug("Condition: !isPathDefined && metadata == null && CommonIO.IsFileMarkedForUpload(fullPath). fullPath: " + fullPath);
                            return false;
                        }
                        LogDebug("Condition: !isPathDefined && metadata == null && !CommonIO.IsFileMarkedForUpload(fullPath). fullPath: " + fullPath);
                        return true;
                    }

                    if (metadata != null)
                    {
                        var sourceTime = obtainedViewModel.SasFile.UpdateAt.Value;
                        // Example: metadata 09:00 and server 09:30 give true.
                        serverFileNewer = metadata?.UpdatedAt < sourceTime;
                    }


                    if (CommonIO.IsFileMarkedForUpload(fullPath))
                    {
                        try
                        {
                            // If the local content already matches the server's MD5, ignoring
                            // case, the upload flag is removed because there is nothing to send.
                            // Either way, a file marked for upload is not downloaded over.
                            var md5String = CommonIO.CalculateFileMD5Hash(fullPath);
                            string md5sumOfServersFile = obtainedViewModel.SasFile.MD5CheckSum;
                            if (string.Equals(md5String, md5sumOfServersFile, StringComparison.InvariantCultureIgnoreCase))
                            {
                                LogDebug($"ファイル '{fullPath}' のMD5チェックサムはローカルとサーバーのと一致しているため、アップロードをしない。");
                                string fullPathWithUploadFlagExtension = fullPath + ".upload";
                                if (File.Exists(fullPathWithUploadFlagExtension))
                                {
                                    File.Delete(fullPathWithUploadFlagExtension);
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                        return false;
                    }

                    if (serverFileNewer)
                    {
                        LogDebug("Condition: serverFileNewer. fullPath: " + fullPath);
                        return true;
                    }
                }
            }

            return false;
        }
        /// <summary>
        /// Turns a local path into the server folder to list. A file is reduced to its parent
        /// folder, LocalPath is removed, separators become "/", and the home folder is prepended.
        /// Example: "&lt;LocalPath&gt;\Public\sub\a.txt" with HomeFolder "Org" gives
        /// "/Org/Public/sub", and without a home folder "/Public/sub".
        /// </summary>
        private string GetItemRelativePathOnServer(string itemFullPath)
        {
            itemFullPath = CommonIO.GetPathWithLongPathPrefix(itemFullPath);
            string homeFolder = _maintenanceSettings.ServerSettings.HomeFolder;
            string itemRelativePathOnServer;
            if (CommonIO.IsFile(itemFullPath))
            {
                itemRelativePathOnServer = Path.GetDirectoryName(itemFullPath);
                itemRelativePathOnServer = itemRelativePathOnServer.Replace(LocalPath, string.Empty).Replace(@"\", "/").TrimStart('/');
                if (!string.IsNullOrWhiteSpace(homeFolder))
                {
                    itemRelativePathOnServer = "/" + homeFolder.Replace(@"\", "/") + "/" + itemRelativePathOnServer;
                }
                else
                {
                    itemRelativePathOnServer = "/" + itemRelativePathOnServer;
                }
            }
            else
            {
                itemRelativePathOnServer = itemFullPath.Replace(LocalPath, string.Empty).Replace(@"\", "/").TrimStart('/');
                if (!string.IsNullOrWhiteSpace(homeFolder))
                {
                    itemRelativePathOnServer = "/" + homeFolder.Replace(@"\", "/") + "/" + itemRelativePathOnServer;
                }
                else
                {
                    itemRelativePathOnServer = "/" + itemRelativePathOnServer;
                }
            }

            return itemRelativePathOnServer;
        }
        /// <summary>
        /// Same rule as the first listing in Sync_Sas: a file is replaced by its parent folder
        /// before the cache is listed.
        /// </summary>
        private IEnumerable<string> GetFilesInCacheList(string itemFullPath)
        {
            List<string> filesInCacheList;
            if (CommonIO.IsFile(itemFullPath))
            {
                filesInCacheList = GetLocalFileFolderLists(Path.GetDirectoryName(itemFullPath)).ToList();
            }
            else
            {
                filesInCacheList = GetLocalFileFolderLists(itemFullPath).ToList();
            }
            return filesInCacheList;
        }
        /// <summary>
        /// Full sync guarded by _isAllSyncing: Interlocked.Exchange sets it to 1 and loops without
        /// sleeping until the previous value was 0. A SasException is logged and its InnerException
        /// is passed to CreateFaultException; other exceptions are passed as they are. The finally
        /// block always writes the sync log, drops the sync lock and releases the flag.
        /// </summary>
        public override void Sync()
        {
            // 同時に実行されないようにロックを確立します。
            while (Interlocked.Exchange(ref _isAllSyncing, 1) != 0)
            {
            }

            DateTime startTime = DateTime.Now;
            try
            {
                LogDebug($"Sync()のロックを取得できました。");

                Log(string.Format(Strings.ControllerService.I_SyncStarted, DateTime.Now), EventLogEntryType.Information);
                CreateSyncLock();
                Sync_Sas(true, EnumSyncType.All);
            }
            catch (Exception ex)
            {
                var sasException = ex as SasException;
                if (sasException != null)
                {
                    Log(string.Format(Strings.ControllerService.W_SyncFailedWithServerExceptionMessage, sasException.ToString()), EventLogEntryType.Error);
                    ex = sasException.InnerException;
                }
                else
                {
                    Log(string.Format(Strings.ControllerService.W_SyncFailedWithMessage, ex.ToString()), EventLogEntryType.Error);
                }
                throw CreateFaultException(ex);
            }
            finally
            {
                TimeSpan timeSpan = DateTime.Now.Subtract(startTime);
                LogDebug($"(Sync) 同期完了までに {timeSpan.Milliseconds}ms がかかりました。");

                LogSync();
                DisposeSyncLock();

                Interlocked.Exchange(ref _isAllSyncing, 0);
                LogDebug($"Sync()のロックを解放しました。");
            }
        }

        /// <summary>
        /// Targeted sync under the same lock. CreateSyncLock runs before the try block, and
        /// exceptions from Sync_Sas are logged and not rethrown, unlike in Sync().
        /// </summary>
        public override void Sync(string path, EnumSyncType syncType)
        {
            while (Interlocked.Exchange(ref _isAllSyncing, 1) != 0)
            {
            }
            DateTime startTime = DateTime.Now;
            CreateSyncLock();
            try
            {
                LogDebug($"Sync(path)のロックを取得しました。path: {path}");

                Sync_Sas(false, syncType, path);
            }
            catch (Exception ex)
            {
                LogDebug($"(path) 例外発生: {ex}");
            }
            finally
            {
                TimeSpan timeSpan = DateTime.Now.Subtract(startTime);
                LogDebug($"(Sync(path)) 同期完了までに {timeSpan.Milliseconds}ms がかかりました。");
                LogSync();
                DisposeSyncLock();
                Interlocked.Exchange(ref _isAllSyncing, 0);
                LogDebug($"(path) Sync(path)のロックを解放しました。");
            }
        }

        /// <summary>
        /// Edition from the last successful sign-in. It is null before any sign-in and during or
        /// after a failed re-sign-in, because RefreshSasSessionId clears it first.
        /// </summary>
        public override int? GetEdition()
        {
            return _edition;
        }

        /// <summary>
        /// Three states: null when the server address cannot be fetched, and otherwise the current
        /// sign-in flag.
        /// </summary>
        public override Nullable<bool> IsAuthenticated()
        {
            if (!CanEstablishConnection())
            {
                return null;
            }
            return _isSasAuthenticated;
        }

        /// <summary>
        /// Lists cached files under the Public and Design folders as view models keyed by their
        /// path relative to LocalPath, with SasFile null and Cached set; files elsewhere in the
        /// cache are left out.
        /// </summary>
        public override Dictionary<string, SasFileViewModel> GetAllFilesFromCache()
        {
            var localFilesList = Directory.EnumerateFileSystemEntries(LocalPath, "*", SearchOption.AllDirectories)
                .Where(f => CommonIO.IsFile(f) && File.Exists(f)).ToList();

            var result = new Dictionary<string, SasFileViewModel>(StringComparer.InvariantCultureIgnoreCase);

            //キャッシュ上のファイルを擬似SasFileViewModelにつめこむ
            foreach (var item in localFilesList)
            {
                // StartsWith here is case-sensitive.
                bool isSyncTargetFolder = item.StartsWith(LocalPublicFolderPath) || item.StartsWith(LocalDesignFolderPath);
                if (isSyncTargetFolder)
                {
                    string keyName = item.Replace(LocalPath, string.Empty).TrimStart('\\');
                    var fileToAdd = new SasFileViewModel()
                    {
                        Cached = true,
                        FullDirectory = keyName,
                        DisplayName = Path.GetFileName(item),
                        Guid = new Guid(),
                        SasFile = null
                    };

                    result.Add(keyName, fileToAdd);
                }
            }

            return result;
        }

        /// <summary>
        /// 指定されたファイルのダウンロードを行います。
        /// ダウンロードしたファイルは、ローカルのデバイス上の一元管理フォルダ上に保存されます。
        /// </summary>
        public override bool DownloadFile(SasFileViewModel viewModel, string file)
        {
            // False covers both a view model without SasFile and a third failed download attempt.
            try
            {
                DownloadFile_Sas(viewModel, file);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Checks reachability first, then the sign-in flag; when signed out, it makes one sign-in
        /// attempt. That attempt may start or stop the retry timer and start the push listener.
        /// </summary>
        public override bool CanConnectToServer()
        {
            bool canEstablishConnection = CanEstablishConnection();
            if (!canEstablishConnection)
            {
                return false;
            }

            if (_isSasAuthenticated)
            {
                return true;
            }

            LogDebug($"_isSasAuthenticated = {_isSasAuthenticated}");
            if (!_isSasAuthenticated)
            {
                RefreshSasSessionId();
            }

            return canEstablishConnection && _isSasAuthenticated;
        }

        /// <summary>
        /// Reports, for each of the four top folders, whether the server lists any file in a
        /// directory starting with that folder's path. It signs in first and throws a fault when
        /// that fails or leaves no session id. Because detection goes through file directories, a
        /// folder that holds no files reads as missing.
        /// </summary>
        public override (bool PublicFolderInitialized, bool DesignFolderInitialized, bool HistoriesFolderInitialized, bool ConfigFolderInitialized) ServerFoldersInitialized()
        {
            RefreshSasSessionId();
            if (!_isSasAuthenticated)
            {
                throw CreateFaultException(new SasAuthenticationException());
            }

            if (string.IsNullOrWhiteSpace(SasNextSessionId))
            {
                throw CreateFaultException(new SasAuthenticationException());
            }

            LogDebug($"SAS上の一元管理フォルダ存在有無チェック前, _sasNextSessionId: {SasNextSessionId}");

            SasFile[] SasFiles = null;
            for (int i = 0; i < 3; i++)
            {
                try
                {
                    if (i>0)
                    {
                        RefreshSasSessionId();
                    }
                    BeginImpersonateAsCurrentLoggedOnUser();
                    (SasFile[] sasFiles, string sessionId) = _sasTransfer.GetAllFilesByOwnGroup(_ThreadId, SasNextSessionId, null, null);
                    SasFiles = sasFiles;
                    SasNextSessionId = sessionId;
                    EndImpersonation();
                }
                catch (Exception ex)
                {
                    LogDebug($"SASからファイルを取得時にエラーが発生しました。エラー：{ex}");
                    var sasException = ex as SasException;
                    if (sasException != null)
                    {
                        LogDebug($"SASからファイルを取得時にSASエラーが発生しました：{JsonConvert.SerializeObject(sasException)}");
                        LogDebug($"SAS ErrorResponse：" + JsonConvert.SerializeObject(sasException.ErrorResponse));
                        SasNextSessionId = sasException.ErrorResponse.NextSessionId;
                    }
                    continue;
                }
                break;
            }

            var folders = new List<IGrouping<string, SasFile>>();
            if (SasFiles != null)
            {
                // Files with a blank directory are grouped under the empty key, which is dropped
                // below. A null entry is logged; its Directory access then throws, and it also
                // maps to the empty key.
                folders = SasFiles.GroupBy(f =>
                {
                    try
                    {
                        if ((f == null)
                            || string.IsNullOrWhiteSpace(f.Directory))
                        {
                            LogDebug("f.Directory is null/whitespace. f: " + JsonConvert.SerializeObject(f));
                        }
                        string directory = string.Empty;
                        if (string.IsNullOrWhiteSpace(f.Directory))
                        {
                            directory = string.Empty;
                        }
                        else
                        {
                            directory = f.Directory;
                        }

                        return directory;
                    }
                    catch (Exception ex)
                    {
                        LogDebug($"In GroupBy: {ex}");
                        return string.Empty;
                    }
                }).ToList();
            }
            LogDebug($"SAS上の一元管理フォルダ存在有無チェック後, _sasNextSessionId: {SasNextSessionId}");

            var serverPaths = new List<string>();
            foreach (IGrouping<string, SasFile> folder in folders)
            {
                string key = folder.Key;
                if (!string.IsNullOrWhiteSpace(key))
                {
                    key = key.TrimStart('/');
                    serverPaths.Add(key);
                }
            }

            //トラブル回避のためあえて目視比較する
            string homeFolder = _maintenanceSettings.ServerSettings.HomeFolder;
            string publicFolder = "Public";
            string designFolder = "Design";
            string historiesFolder = "Histories";
            string configFolder = "Config";
            if (!string.IsNullOrWhiteSpace(homeFolder))
            {
                homeFolder = homeFolder.TrimStart('\\').TrimEnd('\\');
                publicFolder = homeFolder + "/" + publicFolder;
                designFolder = homeFolder + "/" + designFolder;
                historiesFolder = homeFolder + "/" + historiesFolder;
                configFolder = homeFolder + "/" + configFolder;
            }

            // Example with HomeFolder "Org": directory "/Org/Public/sub" becomes "Org/Public/sub",
            // which starts with "Org/Public", so Public is reported present. StartsWith is
            // case-sensitive here.
            bool publicFolderFetched = serverPaths.Any(d => d.StartsWith(publicFolder));
            bool designFolderFetched = serverPaths.Any(d => d.StartsWith(designFolder));
            bool historiesFolderFetched = serverPaths.Any(d => d.StartsWith(historiesFolder));
            bool configFolderFetched = serverPaths.Any(d => d.StartsWith(configFolder));
            return (publicFolderFetched, designFolderFetched, historiesFolderFetched, configFolderFetched);
        }

        /// <summary>
        /// Asks the server with searchString as a file name filter, then keeps only the entries
        /// whose DisplayName contains it, case-sensitively; e.g. "plan" keeps "plan.txt" but not
        /// "Plan.txt". A blank searchString keeps every entry returned. The result dictionary uses
        /// the default comparer, so its keys are case-sensitive, and any exception gives null.
        /// </summary>
        public override Dictionary<string, SasFileViewModel> Search(string searchString)
        {
            try
            {
                RefreshSasSessionId();
                Dictionary<string, SasFileViewModel> result = new Dictionary<string, SasFileViewModel>();
                var searchResult = GetAllFilesFromSas(SasNextSessionId, searchString);
                Dictionary<string, SasFileViewModel> files = searchResult.Files;

                if (!string.IsNullOrWhiteSpace(searchString))
                {
                    var filesSearchResult = new Dictionary<string, SasFileViewModel>();
                    foreach (var item in files)
                    {
                        if (item.Value.DisplayName.Contains(searchString))
                        {
                            filesSearchResult.Add(item.Key, item.Value);
                        }
                    }
                    files = filesSearchResult;
                }
                SasNextSessionId = searchResult.NextSessionId;

                foreach (var file in files)
                {
                    result.Add(file.Key, file.Value);
                }

                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public override Dictionary<string, SasFileViewModel> GetAllFilesFromServer()
        {
            return GetAllFilesFromServer_Sas();
        }

        /// <summary>
        /// サーバーの特定のパスからファイルリストを取得します。ローカルのキャッシュからファイルリストを取得する場合はGetAllFilesFromCacheを使用して下さい。
        /// </summary>
        public override Dictionary<string, SasFileViewModel> GetFilesFromServer(string path)
        {
            return GetFilesFromServer_Sas(path);
        }

        /// <summary>
        /// Runs up to three passes. Each pass signs in if needed, lists the user's group files,
        /// works out which top folders are missing in the same way as ServerFoldersInitialized, and
        /// creates each missing one by uploading a temporary file named "dummy.file" into it. The
        /// temporary file is deleted in the finally block. A pass ends the loop once the creation
        /// block completes; exceptions elsewhere lead to the next pass.
        /// </summary>
        protected override void InitializeServerFolders()
        {
            //例外が発生したらリトライする。リトライしても同エラーの場合はログを残して処理は継続する。
            for (int i = 0; i < 3; i++)
            {
                try
                {
                    RefreshSasSessionId();

                    (SasFile[] SasFiles, string NextSessionId) result = (null, null);

                    BeginImpersonateAsCurrentLoggedOnUser();
                    result = _sasTransfer.GetAllFilesByOwnGroup(_ThreadId, SasNextSessionId, null, null);
                    EndImpersonation();
                    // A listing with neither files nor a session id ends the method without
                    // creating anything.
                    if (result.SasFiles == null && result.NextSessionId == null)
                    {
                        LogDebug($"(SasFile[] SasFiles, string NextSessionId) が null のため、処理終了");
                        break;
                    }

                    var folders = result.SasFiles.GroupBy(f => string.IsNullOrWhiteSpace(f.Directory) ? string.Empty : f.Directory);
                    SasNextSessionId = result.NextSessionId;
                    string homeFolder = _maintenanceSettings.ServerSettings.HomeFolder;
                    var serverPaths = new List<string>();
                    foreach (IGrouping<string, SasFile> folder in folders)
                    {
                        string key = folder.Key;
                        key = key.TrimStart('/');
                        serverPaths.Add(key);
                    }


                    string publicFolder = "Public";
                    string designFolder = "Design";
                    string historiesFolder = "Histories";
                    string configFolder = "Config";
                    if (!string.IsNullOrWhiteSpace(homeFolder))
                    {
                        homeFolder = homeFolder.TrimStart('\\').TrimEnd('\\');
                        publicFolder = homeFolder + "/" + publicFolder;
                        designFolder = homeFolder + "/" + designFolder;
                        historiesFolder = homeFolder + "/" + historiesFolder;
                        configFolder = homeFolder + "/" + configFolder;
                    }


                    //トラブル回避のためあえて目視比較する
                    bool publicFolderFetched = serverPaths.Any(d => d.StartsWith(publicFolder));
                    bool designFolderFetched = serverPaths.Any(d => d.StartsWith(designFolder));
                    bool historiesFolderFetched = serverPaths.Any(d => d.StartsWith(historiesFolder));
                    bool configFolderFetched = serverPaths.Any(d => d.StartsWith(configFolder));

                    // Path.GetTempFileName creates the temporary file, and a single space is
                    // written into it before it is uploaded.
                    string tempFile = Path.GetTempFileName();
                    File.WriteAllText(tempFile, " ");
                    string tempFileName = "dummy.file";

                    try
                    {
                        //一元管理フォルダが見つからない場合はフォルダの作成を試みる
                        try
                        {
                            if (!publicFolderFetched)
                            {
                                CreateCentralizedFolder(publicFolder, tempFile, tempFileName);
                            }

                            if (!designFolderFetched)
                            {
                                CreateCentralizedFolder(designFolder, tempFile, tempFileName);
                            }

                            if (!historiesFolderFetched)
                            {
                                CreateCentralizedFolder(historiesFolder, tempFile, tempFileName);
                            }

                            if (!configFolderFetched)
                            {
                                CreateCentralizedFolder(configFolder, tempFile, tempFileName);
                            }
                            break;
                        }
                        catch (Exception ex)
                        {
                            LogDebug("一元管理フォルダの作成に失敗しました。");
                            var sasException = ex as SasException;
                            if (sasException != null)
                            {
                                SasNextSessionId = sasException.ErrorResponse.NextSessionId;
                            }
                        }
                    }
                    finally
                    {
                        if (File.Exists(tempFile))
                        {
                            File.Delete(tempFile);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogDebug($"一元管理フォルダの確認または作成に失敗した。i：{i}、エラー：{ex}");
                    var sasException = ex as SasException;
                    if (sasException != null)
                    {
                        LogDebug($"SASエラーが発生しました。i：{i}、エラー：{JsonConvert.SerializeObject(sasException)}");
                        LogDebug($"SAS ErrorResponse：" + JsonConvert.SerializeObject(sasException.ErrorResponse));
                        SasNextSessionId = sasException.ErrorResponse.NextSessionId;
                    }
                    continue;
                }
            }
        }
        /// <summary>
        /// Creates the shared transfer object once; because the field is static, later instances
        /// keep the settings of the first.
        /// </summary>
        public override void InitializeServerConnectionSettings()
        {
            if (_sasTransfer == null)
            {
                _sasTransfer = new SasTransfer(ConnectionSettings, _serverConnectionSettings.ProxyInfoSettings, _deviceInfo);
            }
        }
        /// <summary>
        /// Runs the online license check with the shared transfer object and thread id "FS0",
        /// storing OperateEdition. If the server could not be reached beforehand and the check
        /// failed, the result depends only on local expiry: OnlineLicenseExpired or OK. Errors in
        /// the check are logged, and the result keeps its last value. A sign-in response is handed
        /// to RefreshSasSessionId, which ignores it when already signed in with a session.
        /// </summary>
        public override EnumLicenseAuthResult AuthenticateLicense()
        {
            try
            {
                EnumLicenseAuthResult result = EnumLicenseAuthResult.OnlineAuthFailed;
                AuthenticateResponse response = null;
                AuthenticationErrorData errData = default;
                bool wasConnectionAvailable = CanConnectToServer(); //認証前にサーバーに接続できるかチェック
                OnlineSAS online = new OnlineSAS(EnumApplicationType.MLFileManager, CommonSettings.Edition, OperateEdition);
                try
                {
                    OperateEdition = online.Authenticate(_sasTransfer, null, false, "FS0", out result, out response, out errData);
                    if (!wasConnectionAvailable && result == EnumLicenseAuthResult.OnlineAuthFailed)
                    {//認証前に接続できなかった時

                        if (online.IsLicenseExpired())
                        {
                            result = EnumLicenseAuthResult.OnlineLicenseExpired;
                        }
                        else
                        {
                            result = EnumLicenseAuthResult.OK;
                        }
                    }

                }
                catch (Exception ex)
                {
                    Log(ex.ToString(), EventLogEntryType.Error);
                    LogDebug($"{ex}");
                }
                if (response != null)
                {
                    RefreshSasSessionId(response);
                }
                return result;
            }
            catch (Exception ex)
            {
                // Errors outside the inner check, such as those from CanConnectToServer or
                // RefreshSasSessionId, are wrapped with their message in an
                // InvalidOperationException.
                throw new InvalidOperationException(string.Format(Strings.ControllerService.E_CannotAuthorizeLicenseWithMessage, ex.Message));
            }
        }

        /// <summary>
        /// When the network returns, the same refresh, full sync and listener start as at startup
        /// run in the background. When it is lost, the session is reset so the next refresh signs
        /// in again.
        /// </summary>
        protected override void ExecuteOnNetworkAvailabilityChanged(bool isAvailable)
        {
            if (isAvailable)
            {
                Task.Run(new Action(ExecuteSync_Sas));
            }
            else
            {
                ResetSasSessionId();
            }
        }

        /// <summary>
        /// Accepts either a cached file or its ".download" flag. For example,
        /// "&lt;LocalPath&gt;\Public\a.txt.download" gives the body
        /// "&lt;LocalPath&gt;\Public\a.txt", the key "Public\a.txt" and the flag path unchanged.
        /// _syncPaused makes ProcessServerFileSas skip its batch in the meantime, and the flag is
        /// deleted only after a successful download. Errors are logged and give false.
        /// </summary>
        public override bool DownloadFile(string targetFilePath)
        {
            targetFilePath = CommonIO.GetPathWithLongPathPrefix(targetFilePath);
            string fileToDownload = targetFilePath;
            string deleteFileName = targetFilePath;
            // The extension checks are case-sensitive: ".DOWNLOAD" is treated as a body and gets
            // ".download" appended.
            if (Path.GetExtension(deleteFileName) != ".download")
            {
                deleteFileName += ".download";
            }

            if (Path.GetExtension(targetFilePath).Equals(".download"))
            {
                var dir = Path.GetDirectoryName(targetFilePath);
                var nameWithoutExt = Path.GetFileNameWithoutExtension(targetFilePath);
                fileToDownload = Path.Combine(dir, nameWithoutExt);
            }

            if (fileToDownload.StartsWith(LocalPath))
            {
                fileToDownload = fileToDownload.Replace(LocalPath, string.Empty).TrimStart('\\');
            }

            bool downloadFileSuccess = false;
            try
            {
                _syncPaused = true;
                return DownloadFile_Sas(fileToDownload, out downloadFileSuccess);
            }
            catch (Exception ex)
            {
                Log(string.Format(Strings.ControllerService.W_DownloadFailedWithMessage, ex.ToString()), EventLogEntryType.Error);
                LogDebug($"[(string)] 例外発生：{ex}");
            }
            finally
            {
                if (downloadFileSuccess && File.Exists(deleteFileName))
                {
                    File.Delete(deleteFileName);
                }
                _syncPaused = false;
            }
            return false;
        }

        /// <summary>
        /// Reachability test: downloads the full response at the server address through
        /// GetWebClient under impersonation and returns true if that completes. Any exception,
        /// including one from starting impersonation, gives false. Many methods call this first, so
        /// each call costs one request.
        /// </summary>
        public bool CanEstablishConnection()
        {
            try
            {
                BeginImpersonateAsCurrentLoggedOnUser();
                try
                {
                    GetWebClient().DownloadData(ConnectionSettings.Address);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
                finally
                {
                    EndImpersonation();
                }
            }
            catch (Exception)
            {
                return false;
            }
            
        }

        /// <summary>
        /// Returns null when the server cannot be reached or has no such file, and throws a fault
        /// when the transfer object is not signed in. It fetches the full server listing.
        /// </summary>
        public override bool? IsFileOnServerNewer(string cacheFilePath)
        {
            if (!CanEstablishConnection())
            {
                return null;
            }
            string _threadId = "FS0";
            BeginImpersonateAsCurrentLoggedOnUser();

            if (!_sasTransfer.IsAuthenticated(_threadId))
            {
                throw CreateFaultException(new SasAuthenticationException());
            }
            EndImpersonation();
            cacheFilePath = CommonIO.GetPathWithLongPathPrefix(cacheFilePath);
            //ローカルのキャッシュにあるファイルをサーバーから取得する
            var serversFiles = GetAllFilesFromServer_Sas();
            string sasItemKey = cacheFilePath.Replace(LocalPath, string.Empty).TrimStart('\\');
            // string.Equals is case-sensitive even though the dictionary is not, so a cache path
            // that differs from the server key only in case gives null.
            string fileKey = serversFiles?.Keys.SingleOrDefault(s => string.Equals(s, sasItemKey));
            if (string.IsNullOrWhiteSpace(fileKey))
            {
                return null;
            }
            return IsFileOnServerNewer_Sas(fileKey, serversFiles);
        }
    }
}
