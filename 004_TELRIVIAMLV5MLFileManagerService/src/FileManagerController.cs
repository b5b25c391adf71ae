/*
 * Manages a per-user local file cache and its synchronisation with a server, as the shared base of
 * a service whose subclasses supply the server folders, server access and the actual sync. The
 * constructor retries until it can take a user token from a process in the active console session,
 * then InitializeService loads the license, maintenance, server connection and common settings,
 * impersonates the logged-on user, derives the cache root paths and subscribes to network changes.
 * Nearly all state is static, so every instance shares the settings, the cache paths, the
 * impersonation context and the single pending-cache timer. Uploads are copied into place, marked
 * for upload and handed to Sync on a background task. A 30-second timer moves files from the
 * pending folder into the cache, asking the user first when the cached copy is newer. Errors at
 * the public folder initialization calls are wrapped as WCF FaultExceptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Timers;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Log;
using TELRIVIA.MLV5.Common.MLFileManager;
using TELRIVIA.MLV5.Common.MLFileManager.Data;
using TELRIVIA.MLV5.Common.MLFileManager.IO;
using TELRIVIA.MLV5.Common.Transfer.UI.ViewModel;
using TELRIVIA.MLV5.Common.Transfer.Data;
using TELRIVIA.MLV5.MLFileManagerService.Exceptions;
using TELRIVIA.MLV5.MLFileManagerService.Interops;
using TELRIVIA.MLV5.MLFileManagerService.Notifications;

namespace TELRIVIA.MLV5.MLFileManagerService.Controllers
{
    public abstract class FileManagerController : IDisposable, IFileManagerService
    {
        #region 変数

        /// <summary>
        /// Stays null unless the license settings file exists when InitializeService runs;
        /// IsOnlineLicense reads its License value.
        /// </summary>
        private static LicenseAuthenticationSettings _licenseAuthenticationSettings = null;
        /// <summary>
        /// Holds the context returned by WindowsIdentity.Impersonate. Each
        /// BeginImpersonateAsCurrentLoggedOnUser call overwrites it, and EndImpersonation disposes
        /// it to return the thread to the service identity.
        /// </summary>
        private static WindowsImpersonationContext _impersonatedUser = null;
        /// <summary>
        /// Created once by InitializeCachePendingFolderCheck; the null check there stops a second
        /// call from starting another timer.
        /// </summary>
        private static Timer _pendingCacheFileUpdateTimer = null;
        /// <summary>
        /// Guards CheckPendingCache against overlapping passes. System.Timers.Timer raises Elapsed
        /// on thread-pool threads, so a new tick can arrive while a slow pass, for example one
        /// waiting on a user prompt, is still running; that tick then returns at once.
        /// </summary>
        private static bool _isPendingCacheFolderCheckTimerRunning = false;
        /// <summary>
        /// Process token handle opened by CanExecuteImpersonation. It is written by both the
        /// constructor loop and BeginImpersonateAsCurrentLoggedOnUser, and is the token that
        /// WindowsIdentity.Impersonate uses.
        /// </summary>
        private static IntPtr _impersonatedProcessToken = IntPtr.Zero;
        /// <summary>
        /// Required settings: InitializeService throws when they cannot be loaded. The
        /// print-history folders and the debug switch used below come from here.
        /// </summary>
        protected static MaintenanceSettings _maintenanceSettings = null;
        /// <summary>
        /// Also required by InitializeService, which checks that its ConnectionSettings and
        /// ProxyInfoSettings are present; GetWebClient and ServerType read it.
        /// </summary>
        protected static ServerConnectionSettings _serverConnectionSettings = null;
        protected static EventLog _controllerEventLog = null;
        /// <summary>
        /// Copied from _maintenanceSettings.ServerSettings once the null checks in
        /// InitializeService have passed.
        /// </summary>
        protected static ServerSettings _serverSettings = null;
        protected static DeviceInfo _deviceInfo = null;
        protected static bool _syncPaused = false;
        protected static int _isAllSyncing = 0;

        #endregion

        #region 定数

        protected const int RETRIES_MAX_COUNT = 3;

        #endregion

        #region サーバーフォルダー

        /// <summary>
        /// Server-side counterparts of the local cache folders. Each concrete controller supplies
        /// them for its own server type.
        /// </summary>
        protected abstract string ServerPublicFolderPath { get; }
        protected abstract string ServerDesignFolderPath { get; }
        protected abstract string ServerHistoriesFolderPath { get; }
        protected abstract string ServerConfigFolderPath { get; }
        protected abstract string HistoriesFolderNameWithUserID { get; }
        protected abstract string ConfigFolderNameWithUserID { get; }

        #endregion

        #region プロパティ

        /// <summary>
        /// Empty until InitializeService sets it to a folder under the roaming ApplicationData
        /// folder, with the long-path prefix added. Every Local* path below is built from it, so
        /// before initialization those paths are relative to the working directory.
        /// </summary>
        protected static string LocalBasePath { get; set; } = string.Empty;
        protected static string ServerPath { get; set; } = string.Empty;
        /// <summary>
        /// Last segment of the Histories and Config cache paths, so each user gets separate
        /// subfolders there. It must be set before those paths are read, because Path.Combine
        /// throws on a null segment.
        /// </summary>
        protected static string UserId { get; set; }
        /// <summary>
        /// Set by InitializeService to a folder under CommonApplicationData, with the long-path
        /// prefix. GetPathWithoutPrefix maps files found under it into Config\UserId.
        /// </summary>
        protected static string CommonDataFolderPath { get; set; }

        /// <summary>
        /// Root of the synced cache. Pending updates live in the sibling CachePending folder with
        /// the same relative layout, which lets CheckPendingCache map one path to the other by
        /// swapping the prefix.
        /// </summary>
        protected static string LocalPath
        {
            get
            {
                return Path.Combine(LocalBasePath, "Cache");
            }
        }

        protected static string LocalPendingPath
        {
            get
            {
                return Path.Combine(LocalBasePath, "CachePending");
            }
        }

        protected static string LocalPublicFolderPath
        {
            get
            {
                return Path.Combine(LocalBasePath, "Cache", "Public");
            }
        }

        protected static string LocalDesignFolderPath
        {
            get
            {
                return Path.Combine(LocalBasePath, "Cache", "Design");
            }
        }

        /// <summary>
        /// Per-user folder, for example &lt;base&gt;\Cache\Histories\&lt;UserId&gt;.
        /// LocalFoldersInitialized and InitializeLocalFolders both depend on UserId being set.
        /// </summary>
        protected static string LocalHistoriesFolderPath
        {
            get
            {
                return Path.Combine(LocalBasePath, "Cache", "Histories", UserId);
            }
        }

        protected static string LocalConfigFolderPath
        {
            get
            {
                return Path.Combine(LocalBasePath, "Cache", "Config", UserId);
            }
        }

        /// <summary>
        /// Reads the loaded connection settings, so it is valid only after InitializeService has
        /// succeeded.
        /// </summary>
        protected EnumServerType ServerType
        {
            get
            {
                return _serverConnectionSettings.ServerType;
            }
        }

        protected static CommonSettings CommonSettings { get; set; }
        protected static EnumOperateEdition OperateEdition { get; set; }

        protected static ObservableCollection<string> DownloadTargetList { get; set; }
            = new ObservableCollection<string>();

        /// <summary>
        /// The file has no content. Its existence is the signal: CreateSyncLock creates it in
        /// LocalBasePath and DisposeSyncLock removes it.
        /// </summary>
        private string ServiceSyncLockFile => Path.Combine(LocalBasePath, "MLFileManager.Service.Sync.lock");

        /// <summary>
        /// True when the license type is Online, or when the maintenance debug switch
        /// NoOnlineAuthRestrictions is set. For example, an offline license with the switch on
        /// counts as online. The switch is only consulted once maintenance settings have been
        /// loaded.
        /// </summary>
        public bool IsOnlineLicense
        {
            get
            {
                bool isOnline = false;

                if (_licenseAuthenticationSettings.License == LicenseAuthenticationType.Online)
                {
                    isOnline = true;
                }

                if (_maintenanceSettings != null)
                {
                    if (_maintenanceSettings.DebugSettings.NoOnlineAuthRestrictions)
                    {
                        isOnline = true;
                    }
                }

                return isOnline;
            }
        }

        #endregion

        #region コンストラクター

		/// <summary>
        /// コンストラクター
        /// </summary>
        public FileManagerController()
        {
            LogDebug("コンストラクター");

            // The event log is created first so that later failures, including those in
            // InitializeService's catch block, can be written to it. The loop that follows has an
            // empty body: it calls CanExecuteImpersonation repeatedly, with no delay, until a
            // token is obtained, so construction blocks until a user session with a matching
            // process exists.
            _controllerEventLog = new EventLog()
            {
                Source = "MLV6 MLFileManager Main",
                Log = "MLV6 MLFileManager"
            };

            //ユーザーの偽装に失敗した場合、正常に処理できるユーザーを取得できるまで処理を続ける
            //(サービスが起動された直後に発生する、アクティブなコンソールセッションユーザーが無いことによる対応)
            do
            {
                //アクティブなコンソールセッションのユーザー権限を偽装
            } while (!CanExecuteImpersonation(out _impersonatedProcessToken));

            //初期化処理
            InitializeService();
        }

        #endregion

        #region 初期化処理

        /// <summary>
        /// フォルダー情報の初期化処理
        /// </summary>
        public void InitializeFolders()
        {
            // Local folders are created before server folders. If the local step throws, the
            // server step is not attempted. The exception reaches the WCF client as a fault whose
            // code is the original message.
            try
            {
                InitializeLocalFolders();
                InitializeServerFolders();
            }
            catch (Exception ex)
            {
                throw CreateFaultException(ex);
            }
        }

        /// <summary>
        /// Same as the parameterless overload but with either step optional. With both flags false
        /// it does nothing.
        /// </summary>
        public void InitializeFolders(bool initializeLocalFolders, bool initializeServerFolders)
        {
            try
            {
                if (initializeLocalFolders)
                {
                    InitializeLocalFolders();
                }

                if (initializeServerFolders)
                {
                    InitializeServerFolders();
                }
            }
            catch (Exception ex)
            {
                throw CreateFaultException(ex);
            }
        }

        #endregion

        #region インターフェース実装

        /// <summary>
        /// 指定したローカルファイルをサーバーの指定するパスにアップロードする
        /// </summary>
        /// <param name="sourceFilePath">アップロードするローカルファイルのパス</param>
        /// <param name="targetFilePath">サーバー上ファイルパス</param>
        /// <returns></returns>
        public bool UploadFile(string sourceFilePath, string targetFilePath)
        {
            LogDebug($"sourceFilePath: {sourceFilePath}, targetFilePath: {targetFilePath}");

            // When CommonIO.IsItemInServer reports both paths, nothing is transferred and the call
            // reports success.
            if (CommonIO.IsItemInServer(sourceFilePath)
                && CommonIO.IsItemInServer(targetFilePath))
            {
                return true;
            }

            // The result carries a success flag and, on failure, an optional exception that is
            // rethrown below.
            var result = CommonIO.TransferFileToDestination(sourceFilePath, targetFilePath);

            if (result.Result)
            {
                // The upload mark is written before the background sync is queued. The method
                // returns true without waiting for Sync, and the surrounding catch only covers
                // queuing the task; exceptions thrown inside Sync stay in the task.
                CommonIO.MarkFileForUpload(targetFilePath);

                try
                {
                    Task.Run(() =>
                    {
                        Sync(targetFilePath, EnumSyncType.Upload);
                    });
                }
                catch (Exception)
                {
                }

                return true;
            }
            else
            {
                // A failure that carries an exception is logged and rethrown. A failure without
                // one yields false.
                if (result.Exception != null)
                {
                    LogDebug(result.Exception.ToString());

                    throw result.Exception;
                }

                return false;
            }
        }

        /// <summary>
        /// ファイル管理機能に必要なローカルフォルダーが初期化されているかどうか
        /// </summary>
        /// <returns></returns>
        public bool LocalFoldersInitialized()
        {
            // True only when all four cache folders exist; the Config and Histories checks also
            // depend on the current UserId.
            var initialized = Directory.Exists(LocalDesignFolderPath)
                && Directory.Exists(LocalPublicFolderPath)
                && Directory.Exists(LocalConfigFolderPath)
                && Directory.Exists(LocalHistoriesFolderPath);

            return initialized;
        }

        /// <summary>
        /// 更新待ちファイル、及びファイルのメタデータを削除します。
        /// </summary>
        /// <param name="itemRelativePath">更新待ちファイル、またはファイルのメタデータの相対ファイルパス</param>
        public void DeletePendingCache(string itemRelativePath)
        {
            // The path is checked, then the pending file and its ".mlfmdx" metadata are deleted.
            // For example, "Public\a.mlf" removes CachePending\Public\a.mlf and
            // CachePending\Public\a.mlf.mlfmdx. Every exception, including the ArgumentException
            // from the check, is caught and only logged, so callers cannot tell whether anything
            // was removed.
            try
            {
                if (!IsRelativePathWithinBase(itemRelativePath))
                {
                    throw new ArgumentException($"'{itemRelativePath}' is not a relative path under the pending folder.", nameof(itemRelativePath));
                }

                var pendingFilePath = Path.Combine(LocalPendingPath, itemRelativePath);
                var pendingFileMetadataPath = $"{pendingFilePath}.mlfmdx";

                DeletePendingCacheFile(pendingFilePath, pendingFileMetadataPath);

                LogDebug($"更新待ちファイルパス: {pendingFilePath}");
                LogDebug($"更新待ちファイル '{itemRelativePath}' を削除しました。");
            }
            catch (Exception ex)
            {
                LogDebug($"更新待ちファイル '{itemRelativePath}' の削除に例外が発生しました。エラー：{ex}");
            }
        }

        /// <summary>
        /// 更新待ち格納フォルダーから自動でローカルに反映するかどうかのタイマーを初期化
        /// </summary>
        public void InitializeCachePendingFolderCheck()
        {
            // A non-online license throws before any folder or timer is touched.
            ThrowIfNotOnlineLicense();

            if (_pendingCacheFileUpdateTimer == null)
            {
                if (!Directory.Exists(LocalPendingPath))
                {
                    Directory.CreateDirectory(LocalPendingPath);
                }

                // AutoReset defaults to true, so the timer fires every 30 seconds. Enabled is set
                // in the initializer before the Elapsed handler is attached, and the first tick
                // comes no sooner than 30 seconds later.
                _pendingCacheFileUpdateTimer = new Timer(TimeSpan.FromSeconds(30).TotalMilliseconds)
                {
                    Enabled = true
                };
                _pendingCacheFileUpdateTimer.Elapsed += PendingCacheFileUpdateTimer_Elapsed;
            }
        }

        /// <summary>
        /// オンラインライセンスではない場合、InvalidOperationExceptionを投げる
        /// </summary>
        public void ThrowIfNotOnlineLicense()
        {
            // Throws with the localized license-type message, so callers can stop before doing any
            // online-only work.
            if (!IsOnlineLicense)
            {
                throw new InvalidOperationException(Strings.ControllerService.E_LicenseTypeInvalid);
            }
        }

        #endregion

        #region 共通処理

        /// <summary>
        /// ローカルキャッシュファイルフォルダーにある、
        /// 指定したパス以下に存在するファイルパス一覧を取得する
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public IEnumerable<string> GetLocalFileFolderLists(string path = null)
        {
            // A null or blank path means the whole cache. Each file's full name gets the long-path
            // prefix so it shares a prefix with LocalPath, and is then reduced to a relative path;
            // for example, <base>\Cache\Design\a.mlf becomes Design\a.mlf.
            var fileInfos = string.IsNullOrWhiteSpace(path) ? FetchAllLocalFileInfos() : FetchAllLocalFileInfos(path);
            var paths = new List<string>();

            foreach (var localFile in fileInfos)
            {
                var localFilePath = localFile.FullName;
                localFilePath = CommonIO.GetPathWithLongPathPrefix(localFilePath);
                paths.Add(GetPathWithoutPrefix(LocalPath, localFilePath));
            }

            return paths;
        }

        /// <summary>
        /// ローカルの、マルチラベルの管理対象にあるすべてのファイル情報を取得する
        /// (Design, Public, Histories, Config)
        /// </summary>
        /// <returns></returns>
        public IEnumerable<FileInfo> FetchAllLocalFileInfos()
        {
            // Recursive listing of the cache root; a missing folder yields no files rather than an
            // exception.
            var localFiles = FetchAllFiles(LocalPath);

            //印刷の高速化のため、印刷履歴で利用するファイルは結果から除外する
            var verifyHistories = FetchAllFiles(_maintenanceSettings.PrintHistoryInfo.LayoutFolder);
            var sortHistories = FetchAllFiles(_maintenanceSettings.PrintHistoryInfo.SortFolder);
            var sequenceHistories = FetchAllFiles(_maintenanceSettings.PrintHistoryInfo.SequenceFolder);
            var histories = verifyHistories.Union(sortHistories).Union(sequenceHistories);

            // Union on FileInfo compares object references, so the same file found twice appears
            // as two objects; keying this dictionary by FullName keeps one entry per path.
            var temps = new Dictionary<string, FileInfo>();
            foreach (var item in histories)
            {
                if (temps.ContainsKey(item.FullName))
                    continue;

                temps.Add(item.FullName, item);
            }

            var addHistories = new List<FileInfo>();
            foreach (var item in temps.Keys)
            {
                temps.TryGetValue(item, out FileInfo file);
                addHistories.Add(file);
            }

            // The returned list is built from the cache folder files in localFiles.
            var result = new List<FileInfo>();
            result.AddRange(localFiles);
            return result.AsEnumerable();
        }

        /// <summary>
        /// ローカルの指定したパス以下にあるすべてのファイルを取得する
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public IEnumerable<FileInfo> FetchAllLocalFileInfos(string path)
        {
            return FetchAllFiles(path);
        }

        /// <summary>
        /// 指定したパスのフォルダー以下にあるすべてのファイルを返す
        /// </summary>
        /// <param name="path"></param>
        /// <param name="searchOption"></param>
        /// <returns></returns>
        private IEnumerable<FileInfo> FetchAllFiles(string path, SearchOption searchOption = SearchOption.AllDirectories)
        {
            // A missing folder gives an empty list. The long-path prefix allows paths beyond the
            // classic length limit. The "*.*" pattern also matches files that have no extension.
            var returnFiles = new List<FileInfo>();

            path = CommonIO.GetPathWithLongPathPrefix(path);
            if (!Directory.Exists(path))
            {
                return returnFiles;
            }

            var files = Directory.GetFiles(path, "*.*", searchOption);
            foreach (var file in files)
            {
                returnFiles.Add(new FileInfo(file));
            }

            return returnFiles;
        }

        /// <summary>
        /// 指定したパスのフォルダー以下にあるファイルのフルパスから、
        /// プレフィックスとフォルダーパスを除いたパスを取得する
        /// </summary>
        /// <param name="sourceFolder"></param>
        /// <param name="fullPath"></param>
        /// <returns></returns>
        public string GetPathWithoutPrefix(string sourceFolder, string fullPath)
        {
            // Both arguments are required: null or blank values throw ArgumentNullException before
            // any mapping.
            if (string.IsNullOrWhiteSpace(fullPath))
            {
                throw new ArgumentNullException(nameof(fullPath));
            }

            if (string.IsNullOrWhiteSpace(sourceFolder))
            {
                throw new ArgumentNullException(nameof(sourceFolder));
            }

            // The rules are checked in order and the first match wins. Files under any of the
            // three print-history folders map into Histories\<UserId>, and files under the common
            // data folder map into Config\<UserId>; anything else is made relative to
            // sourceFolder. For example, with LayoutFolder "D:\L", "D:\L\job\x.xml" becomes
            // Histories\<UserId>\job\x.xml.
            if (fullPath.StartsWith(_maintenanceSettings.PrintHistoryInfo.LayoutFolder))
            {
                var path = fullPath.Replace(_maintenanceSettings.PrintHistoryInfo.LayoutFolder, string.Empty).TrimStart('/', '\\');
                return Path.Combine("Histories", UserId, path);
            }

            if (fullPath.StartsWith(_maintenanceSettings.PrintHistoryInfo.SortFolder))
            {
                var path = fullPath.Replace(_maintenanceSettings.PrintHistoryInfo.SortFolder, string.Empty).TrimStart('/', '\\');
                return Path.Combine("Histories", UserId, path);
            }

            if (fullPath.StartsWith(_maintenanceSettings.PrintHistoryInfo.SequenceFolder))
            {
                var path = fullPath.Replace(_maintenanceSettings.PrintHistoryInfo.SequenceFolder, string.Empty).TrimStart('/', '\\');
                return Path.Combine("Histories", UserId, path);
            }

            if (fullPath.StartsWith(CommonDataFolderPath))
            {
                var path = fullPath.Replace(CommonDataFolderPath, string.Empty).TrimStart('/', '\\');
                return Path.Combine("Config", UserId, path);
            }

            // The separators left after the folder text is removed are trimmed so the result is
            // relative rather than rooted.
            return fullPath.Replace(sourceFolder, string.Empty).TrimStart('/', '\\');
        }

        #endregion

        #region プライベート処理

        /// <summary>
        /// サービスの初期化処理
        /// </summary>
        protected void InitializeService()
        {
            try
            {
                // The license file is optional here, but the maintenance and server connection
                // files are mandatory. The license check comes only after both of those have
                // loaded.
                if (LicenseAuthenticationSettings.IsFileExists())
                {
                    _licenseAuthenticationSettings = LicenseAuthenticationSettings.Load();
                }

                if (MaintenanceSettings.IsFileExists())
                {
                    _maintenanceSettings = MaintenanceSettings.Load();
                }
                if (_maintenanceSettings == null)
                {
                    throw new InvalidOperationException(Strings.ControllerService.E_CannotLoadMaintenanceSettings);
                }

                if (ServerConnectionSettings.IsFileExists())
                {
                    _serverConnectionSettings = ServerConnectionSettings.Load();
                }
                if (_serverConnectionSettings == null)
                {
                    throw new InvalidOperationException(Strings.ControllerService.E_CannotLoadServerConnectionSettings);
                }

                ThrowIfNotOnlineLicense();

                string errorMessage;
                // Success is judged by the returned message rather than the bool: a non-blank
                // message means loading or localizing failed.
                LoadCommonSettings(out errorMessage);

                if (!string.IsNullOrWhiteSpace(errorMessage))
                {
                    throw new InvalidOperationException(Strings.ControllerService.E_CannotLoadCommonSettings);
                }

                //サーバー情報の設定
                if (_maintenanceSettings.ServerSettings == null)
                {
                    throw new InvalidOperationException(Strings.ControllerService.E_ServerSettingsNotFound);
                }
                if (_serverConnectionSettings.ConnectionSettings == null)
                {
                    throw new InvalidOperationException(Strings.ControllerService.E_ServerSettingsNotFound);
                }
                if (_serverConnectionSettings.ProxyInfoSettings == null)
                {
                    throw new InvalidOperationException(Strings.ControllerService.E_ServerSettingsNotFound);
                }

                _serverSettings = _maintenanceSettings.ServerSettings;

                if (!_maintenanceSettings.ServerSettings.UseFileManager)
                {
                    throw new InvalidOperationException(Strings.ControllerService.E_UseFileManagerSettingsNotEnabled);
                }

                //ユーザーの偽装処理を開始する
                try
                {
                    // Impersonation starts before the cache paths are derived. A failure is logged
                    // and rethrown into the outer catch.
                    BeginImpersonateAsCurrentLoggedOnUser();
                    LogDebug("ユーザーの偽装に成功しました。");
                }
                catch (Exception)
                {
                    LogDebug("ユーザーの偽装に失敗しました。");
                    throw;
                }

                //個人設定・共有資源のキャッシュフォルダー
                CommonDataFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"TELRIVIA\MLV6");

                CommonDataFolderPath = CommonIO.GetPathWithLongPathPrefix(CommonDataFolderPath);

                // LocalBasePath is built from the roaming ApplicationData folder, while
                // CommonDataFolderPath uses machine-wide CommonApplicationData.
                LocalBasePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"TELRIVIA\MLV6");
				
				LocalBasePath = CommonIO.GetPathWithLongPathPrefix(LocalBasePath);

                //ネットワーク状態変更イベントを登録
                NetworkChange.NetworkAvailabilityChanged += NetworkChange_NetworkAvailabilityChanged;
            }
            catch (Exception ex)
            {
                // An online license gets an event log entry, a toast on a background task, and the
                // exception rethrown out of the constructor. Otherwise the exception is not
                // rethrown, and the instance keeps whatever state was set before the failure.
                if (IsOnlineLicense)
                {
                    _controllerEventLog.WriteEntry(ex.ToString(), EventLogEntryType.Error);

                    Task.Run(() =>
                    {
                        ShowToastNotifications(Strings.ControllerService.E_CannotStartService, ex.Message);
                    });

                    throw;
                }
            }
        }

        /// <summary>
        /// 現在ログオンしているユーザーの偽装を開始する
        /// </summary>
        protected void BeginImpersonateAsCurrentLoggedOnUser()
        {
            // Re-reads a token from the active session's process on every call, then impersonates
            // with it. The context is stored so that EndImpersonation can revert it.
            CanExecuteImpersonation(out _impersonatedProcessToken);
            _impersonatedUser = WindowsIdentity.Impersonate(_impersonatedProcessToken);
        }

        /// <summary>
        /// 現在ログオンしているユーザーの偽装を実行できるか確認する
        /// </summary>
        /// <param name="hProcessToken"></param>
        /// <returns></returns>
        protected bool CanExecuteImpersonation(out IntPtr hProcessToken)
        {
            // Looks for the named process in the active console session. If there is none, it
            // falls back to the first Active session, in enumeration order, that has one. It then
            // opens that process's token and tries to duplicate it at impersonation level. Any
            // failure along the way makes it return false instead of throwing.
            IntPtr hUserToken;
            hProcessToken = IntPtr.Zero;

            try
            {
                // Get the Active console session id.
                String winlogon = "svchost";
                uint sessionId = Interop.WTSGetActiveConsoleSessionId();
                Process[] procs = Process.GetProcessesByName(winlogon); //svchost
                bool procFlag = false;
                IntPtr hProcess;
                hProcess = new IntPtr();

                foreach (Process proc in procs)
                {
                    // The first matching process wins; later processes in the same session are not
                    // examined.
                    if (proc.SessionId == sessionId)
                    {
                        hProcess = proc.Handle;
                        procFlag = true;
                        break;
                    }
                }
                if (!procFlag)
                {
                    // not found process which comes from console session.
                    // get someone session.
                    IntPtr pSessions = IntPtr.Zero;
                    uint dwCount = 0;
                    if (Interop.WTSEnumerateSessions(IntPtr.Zero, 0, 1, out pSessions, out dwCount))
                    {
                        try
                        {
                            // WTSEnumerateSessions returns an unmanaged array of structures. The
                            // loop reads each one by advancing the pointer by the structure size,
                            // and the finally block frees the array even if reading throws.
                            int dataSize = Marshal.SizeOf(typeof(Interop.WTS_SESSION_INFO));
                            IntPtr curr = new IntPtr(pSessions.ToInt64());
                            bool findFlag = false;

                            // Only sessions in the Active state are searched, and the first one
                            // that hosts a matching process ends both loops.
                            for (var i = 0; i < dwCount; i++)
                            {
                                var si = (Interop.WTS_SESSION_INFO)Marshal.PtrToStructure(curr, typeof(Interop.WTS_SESSION_INFO));
                                curr += dataSize;
                                if (si.State == Interop.WTS_CONNECTSTATE_CLASS.WTSActive)
                                {
                                    uint activeSessionId = si.SessionID;
                                    foreach (var proc in procs)
                                    {
                                        if (proc.SessionId == activeSessionId)
                                        {
                                            hProcess = proc.Handle;
                                            findFlag = true;
                                            break;
                                        }
                                    }
                                    if (findFlag)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        finally
                        {
                            Interop.WTSFreeMemory(pSessions);
                        }
                    }
                }

                // MAXIMUM_ALLOWED
                var dwDesiredAccess = (UInt32)0x02000000;
                // If neither search found a process, hProcess is still zero. OpenProcessToken then
                // fails, and the Win32Exception becomes a false result.
                if (!Interop.OpenProcessToken(hProcess, dwDesiredAccess, out hProcessToken))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }

                hUserToken = new IntPtr();
                // Success of the duplication decides the true result. hProcessToken is the handle
                // left in the out parameter for the caller.
                if (!Interop.DuplicateToken(hProcessToken, (int)Interop.SECURITY_IMPERSONATION_LEVEL.SecurityImpersonation, ref hUserToken))
                {
                    Interop.CloseHandle(hProcessToken);
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Disposing the context reverts the thread to the service account. Nothing happens if
        /// impersonation never started.
        /// </summary>
        protected void EndImpersonation()
        {
            if (_impersonatedUser != null)
            {
                _impersonatedUser.Dispose();
            }
        }

        /// <summary>
        /// ローカルのフォルダーを初期化処理
        /// </summary>
        protected void InitializeLocalFolders()
        {
            // Directory.CreateDirectory also creates missing parent folders, so each of the four
            // subfolders below is created together with any missing Cache, Config or Histories
            // level.
            var rootFolder = Path.Combine(Common.App.ManagerBase.DataFolder, "Cache");
            rootFolder = CommonIO.GetPathWithLongPathPrefix(rootFolder);
            if (!Directory.Exists(rootFolder))
            {
                Directory.CreateDirectory(rootFolder);
            }

            if (!Directory.Exists(LocalPublicFolderPath))
            {
                Directory.CreateDirectory(LocalPublicFolderPath);
            }
            if (!Directory.Exists(LocalDesignFolderPath))
            {
                Directory.CreateDirectory(LocalDesignFolderPath);
            }
            if (!Directory.Exists(LocalConfigFolderPath))
            {
                Directory.CreateDirectory(LocalConfigFolderPath);
            }
            if (!Directory.Exists(LocalHistoriesFolderPath))
            {
                Directory.CreateDirectory(LocalHistoriesFolderPath);
            }
        }

        /// <summary>
        /// EventLog書き込み用
        /// </summary>
        /// <param name="log"></param>
        /// <param name="type"></param>
        protected void Log(string log, EventLogEntryType type = EventLogEntryType.Information)
        {
            // A null message is written to the event log as an empty string. The text is also
            // mirrored to the debug log.
            _controllerEventLog.WriteEntry(log ?? "", type);
            LogDebug("[" + log);
        }

        /// <summary>
        /// EventLog書き込み用
        /// </summary>
        /// <param name="log"></param>
        protected void LogWarning(string log)
        {
            Log(log, EventLogEntryType.Warning);
        }

        /// <summary>
        /// アプリケーション設定 Debug.LogFolderPath に指定されたフォルダーにログを記録する
        /// </summary>
        /// <param name="debugLog"></param>
        /// <param name="callerMemberName"></param>
        protected void LogDebug(string debugLog, [CallerMemberName] string callerMemberName = "")
        {
            // Debug logging is active only when the Debug.LogFolderPath app setting is set and the
            // folder exists. Lines are appended to one file per day, named from the date as
            // yyyyMMdd followed by _Log.log. A failed write is reported to the event log instead
            // of being thrown.
            string folderPath = ConfigurationManager.AppSettings["Debug.LogFolderPath"];
            if (string.IsNullOrWhiteSpace(folderPath))
            {
                return;
            }

            string filePath = Path.Combine(folderPath, $"{DateTime.Now:yyyyMMdd}_Log.log");
            try
            {
                if (Directory.Exists(Path.GetDirectoryName(filePath)))
                {
                    File.AppendAllLines(filePath, new string[]
                    {
                        $"{DateTime.Now}|[{callerMemberName}] {debugLog}"
                    });
                }
            }
            catch (Exception ex)
            {
                _controllerEventLog.WriteEntry($"[デバッグ] {ex}");
            }
        }

        /// <summary>
        /// 共通設定の読込み
        /// </summary>
        /// <param name="sError"></param>
        /// <returns></returns>
        private bool LoadCommonSettings(out string sError)
        {
            // On failure the message goes to sError and the method returns false; the exception is
            // logged to both the debug log and the event log.
            sError = string.Empty;

            try
            {
                CommonSettings = CommonSettings.Load(FileFormat.Serial);
                // The loaded settings are replaced by a localized copy for the language configured
                // in maintenance settings.
                CommonSettings = CommonSettings.Localize(CommonSettings, _maintenanceSettings.LanguageName);
                return true;
            }
            catch (Exception ex)
            {
                sError = ex.Message;
                LogDebug($"{ex}");
                Log($"{ex}");
                return false;
            }
        }

        /// <summary>
        /// WebClientを取得する
        /// </summary>
        /// <returns></returns>
        protected WebClient GetWebClient()
        {
            // The client is configured from the proxy settings that InitializeService required to
            // be present.
            var webClients = NetworkIO.GetWebClient(_serverConnectionSettings.ProxyInfoSettings);
            return webClients;
        }

        /// <summary>
        /// Exceptionから例外を生成する
        /// </summary>
        /// <param name="originalException"></param>
        /// <returns></returns>
        protected FaultException CreateFaultException(Exception originalException)
        {
            // The original message becomes the fault code name and its ToString becomes the fault
            // reason. The exception itself is the fault detail, with its runtime type as the
            // detail type.
            if (originalException == null)
            {
                throw new ArgumentNullException(nameof(originalException));
            }

            return FaultException.CreateFault(
                System.ServiceModel.Channels.MessageFault.CreateFault(new FaultCode(originalException.Message), new FaultReason(originalException.ToString()), originalException),
                originalException.GetType());
        }

        /// <summary>
        /// ファイルアクセス時間をファイルに記録
        /// </summary>
        protected void LogSync()
        {
            // Reads the sync log file, stamps LastSynced with the local time and saves it back.
            // Any failure is logged as a warning and not rethrown.
            try
            {
                var logFile = Path.Combine(LocalBasePath, "MLFileManager.Service.SyncLog.xml");
                var serviceSyncLog = ServiceSyncLog.Load(logFile);
                serviceSyncLog.LastSynced = DateTime.Now;
                serviceSyncLog.Save(logFile);
            }
            catch (Exception ex)
            {
                Log(ex.ToString(), EventLogEntryType.Warning);
            }
        }

        #endregion

        #region 通知処理

        protected void ShowToastNotifications(string title, string message)
        {
            // Impersonation starts again for each call, so WindowsIdentity.GetCurrent returns the
            // logged-on user. The toast then runs under that user's token, so it reaches the
            // interactive session. Any exception is logged and not thrown.
            ToastNotification toast;
            try
            {
                toast = new ToastNotification(title, message);

                //現在ログオンしているユーザーの偽装を開始する
                BeginImpersonateAsCurrentLoggedOnUser();

                var user = WindowsIdentity.GetCurrent();
                LogDebug($"ユーザー '{user.Name}' としてトースト表示を実行中...");
                WindowsIdentity.RunImpersonated(user.AccessToken, () =>
                {
                    Exception exception;
                    toast.Execute(out exception);
                    // This debug line is written after every display, whether or not an exception
                    // was returned.
                    LogDebug($"トースト通知を表示時に例外が発生しました。エラー：{exception}");
                });

                //現在ログオンしているユーザーの偽装を終了する
                EndImpersonation();

                LogDebug($"トースト表示を実行しました。タイトル：{title}、メッセージ：{message}");
            }
            catch (Exception ex)
            {
                Log(ex.ToString());
            }
        }

        /// <summary>
        /// Returns the user's answer as text from toast.Result, or an empty string when anything
        /// throws. CheckPendingCache parses that text into a MessageResult.
        /// </summary>
        protected string ShowMessageNotifications(string message, MessageType messageType, MessageLevel messageLevel)
        {
            MessageNotification toast;
            try
            {
                toast = new MessageNotification(Strings.MainService.I_ServiceTitle, message, messageType, messageLevel);

                //現在ログオンしているユーザーの偽装を開始する
                BeginImpersonateAsCurrentLoggedOnUser();

                var user = WindowsIdentity.GetCurrent();
                LogDebug($"ユーザー '{user.Name}' としてメッセージ表示を実行中...");
                WindowsIdentity.RunImpersonated(WindowsIdentity.GetCurrent().AccessToken, () =>
                {
                    Exception exception;
                    toast.Execute(out exception);
                    LogDebug($"メッセージ通知を表示時に例外が発生しました。エラー：{exception}");
                });

                //現在ログオンしているユーザーの偽装を終了する
                EndImpersonation();

                return toast.Result;
            }
            catch (Exception ex)
            {
                Log(ex.ToString());
            }
            return string.Empty;
        }

        #endregion

        #region キャッシュメソッド

        /// <summary>
        /// PendingCache フォルダーに更新ファイルが格納されていたら自動で更新する
        /// </summary>
        private void CheckPendingCache()
        {
            // A tick that finds the previous pass still running returns at once. Otherwise each
            // pending file is considered in turn, and the flag is cleared in finally whatever
            // happens.
            if (_isPendingCacheFolderCheckTimerRunning)
            {
                return;
            }
            try
            {
                _isPendingCacheFolderCheckTimerRunning = true;

                var di = new DirectoryInfo(CommonIO.GetPathWithLongPathPrefix(LocalPendingPath));
                foreach (var pendingFile in di.GetFiles("*", SearchOption.AllDirectories).ToList())
                {
                    var fullPathPendingFile = pendingFile.FullName;
                    fullPathPendingFile = CommonIO.GetPathWithLongPathPrefix(fullPathPendingFile);
                    // Only primary files are processed. Metadata, related-files, dummy and flag
                    // files are skipped here and handled with their main file.
                    if (!File.Exists(fullPathPendingFile)
                        || CommonIO.IsFileRelatedFilesFile(fullPathPendingFile)
                        || CommonIO.IsFileDummyFile(fullPathPendingFile)
                        || CommonIO.IsMarkedForDeletionFlagFile(fullPathPendingFile)
                        || CommonIO.IsMarkedForUploadFlagFile(fullPathPendingFile)
                        || CommonIO.IsFileMetadataFile(fullPathPendingFile))
                    {
                        continue;
                    }

                    //Pendingキャッシュフォルダーのパスと、
                    //ローカルキャッシュフォルダーのパスのファイルパスを取得
                    var targetFullPathMlLocalFile = fullPathPendingFile.Replace(LocalPendingPath, LocalPath);
                    var targetFullPathMlLocalFileMetadata = $"{targetFullPathMlLocalFile}.mlfmdx";
                    var sourceFullPathMlCloudFile = fullPathPendingFile;
                    var sourceFullPathMlCloudFileMetadata = $"{sourceFullPathMlCloudFile}.mlfmdx";

                    targetFullPathMlLocalFile = CommonIO.GetPathWithLongPathPrefix(targetFullPathMlLocalFile);
                    targetFullPathMlLocalFileMetadata = CommonIO.GetPathWithLongPathPrefix(targetFullPathMlLocalFileMetadata);
                    sourceFullPathMlCloudFile = CommonIO.GetPathWithLongPathPrefix(sourceFullPathMlCloudFile);
                    sourceFullPathMlCloudFileMetadata = CommonIO.GetPathWithLongPathPrefix(sourceFullPathMlCloudFileMetadata);

                    //ローカルキャッシュフォルダー上にファイルがなければ、Pendingフォルダーのファイルは不要
                    if (!File.Exists(targetFullPathMlLocalFile))
                    {
                        //存在しない場合、更新待ちファイルとメタデータを削除
                        if (File.Exists(sourceFullPathMlCloudFile))
                        {
                            File.Delete(sourceFullPathMlCloudFile);
                        }
                        if (File.Exists(sourceFullPathMlCloudFileMetadata))
                        {
                            File.Delete(sourceFullPathMlCloudFileMetadata);
                        }
                        continue;
                    }

                    //対象のファイルにロックが掛かっていないか確認
                    if (CommonIO.IsFileLocked(new FileInfo(targetFullPathMlLocalFile)))
                    {
                        //ロックがかかっている場合次のファイルへ
                        continue;
                    }

                    //更新日時を比較し、キャッシュ作成日が新しかった場合、どうするか確認
                    //更新ファイルのメタデータが読みだせるか確認
                    var pendingMetadata = MLFileMetadata.Load(sourceFullPathMlCloudFile);
                    var isCopyPendingFile = false;
                    if (pendingMetadata != null)
                    {
                        //ローカルキャッシュのメタデータが読みだせるか確認
                        var localCopyMetadata = MLFileMetadata.Load(targetFullPathMlLocalFile);
                        if (localCopyMetadata != null)
                        {
                            //更新日時を比較
                            //（ローカルキャッシュファイルの方が新しいファイルだった場合、上書きを確認するメッセージ）
                            if (pendingMetadata.UpdatedAt < localCopyMetadata.UpdatedAt)
                            {
                                //メッセージ
                                var fileName = Path.GetFileName(sourceFullPathMlCloudFile);
                                var relativeFilePath = CommonIO.GetRelativePath(sourceFullPathMlCloudFile, LocalPendingPath);
                                var message = string.Format(Strings.ControllerService.Q_OverwriteExistingFileWithUpdatePendingFile, fileName, relativeFilePath);

                                // When the text cannot be parsed, result keeps the enum's default
                                // value. Unknown and unrecognised answers leave isCopyPendingFile
                                // false, so the pending file remains and the user is asked again
                                // on a later tick.
                                Enum.TryParse(ShowMessageNotifications(message, MessageType.YesNo, MessageLevel.Question), true, out MessageResult result);
                                LogDebug($"MessageResult: {result}");
                                switch (result)
                                {
                                    case MessageResult.Unknown:
                                        break;
                                    case MessageResult.Yes:
                                        try
                                        {
                                            // Yes overwrites both the file and its metadata. If
                                            // either copy throws, the pending file is kept for
                                            // another attempt.
                                            File.Copy(sourceFullPathMlCloudFile, targetFullPathMlLocalFile, true);
                                            File.Copy(sourceFullPathMlCloudFileMetadata, targetFullPathMlLocalFileMetadata, true);
                                            isCopyPendingFile = true;
                                        }
                                        catch (Exception)
                                        {
                                            isCopyPendingFile = false;
                                        }
                                        break;
                                    case MessageResult.No:
                                        // No keeps the newer cached copy; the pending file is then
                                        // discarded below.
                                        isCopyPendingFile = true;
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else
                            {
                                try
                                {
                                    File.Copy(sourceFullPathMlCloudFile, targetFullPathMlLocalFile, true);
                                    File.Copy(sourceFullPathMlCloudFileMetadata, targetFullPathMlLocalFileMetadata, true);
                                    isCopyPendingFile = true;
                                }
                                catch (Exception)
                                {
                                    isCopyPendingFile = false;
                                }
                            }
                        }
                        else
                        {
                            isCopyPendingFile = true;
                        }
                    }
                    else
                    {
                        isCopyPendingFile = true;
                    }

                    // isCopyPendingFile true means the pending file is no longer needed: it was
                    // copied, refused by the user, or its metadata was unreadable. A failed delete
                    // is logged and retried on the next tick.
                    if (isCopyPendingFile)
                    {
                        //更新待ちファイルとメタデータを削除
                        try
                        {
                            DeletePendingCacheFile(sourceFullPathMlCloudFile, sourceFullPathMlCloudFileMetadata);
                        }
                        catch (Exception ex)
                        {
                            Log(string.Format(Strings.ControllerService.W_PendingCacheFileDeletionFailedWithMessage, CommonIO.GetRelativePath(sourceFullPathMlCloudFile), ex));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log(ex.ToString(), EventLogEntryType.Warning);
            }
            finally
            {
                _isPendingCacheFolderCheckTimerRunning = false;
            }
        }

        /// <summary>
        /// 相対パスが基準フォルダーの外を指さないかどうか
        /// </summary>
        /// <param name="relativePath"></param>
        /// <returns></returns>
        private static bool IsRelativePathWithinBase(string relativePath)
        {
            // Null, blank and rooted paths are rejected. So is any segment made only of dots and
            // spaces that contains "..". For example, "Design\..\x" and "a\.. \b" fail, while
            // "a..b\c" passes because that segment has letters.
            if (string.IsNullOrWhiteSpace(relativePath) || Path.IsPathRooted(relativePath))
            {
                return false;
            }

            return !relativePath.Split('/', '\\')
                .Any(segment => segment.Contains("..") && segment.TrimEnd(' ', '.').Length == 0);
        }

        /// <summary>
        /// 更新待ち更新ファイルと、更新待ちメタデータファイルを削除する
        /// </summary>
        /// <param name="pendingCacheFileFullPath"></param>
        /// <param name="pendingCacheFileMetadataFullPath"></param>
        private void DeletePendingCacheFile(string pendingCacheFileFullPath, string pendingCacheFileMetadataFullPath)
        {
            // Missing files are skipped silently. An exception from File.Delete propagates, and
            // both callers catch and log it.
            pendingCacheFileFullPath = CommonIO.GetPathWithLongPathPrefix(pendingCacheFileFullPath);
            pendingCacheFileMetadataFullPath = CommonIO.GetPathWithLongPathPrefix(pendingCacheFileMetadataFullPath);

            //更新待ちファイルを削除
            if (File.Exists(pendingCacheFileFullPath))
            {
                File.Delete(pendingCacheFileFullPath);
                LogDebug($"更新待ちファイル '{pendingCacheFileFullPath}' を削除しました。");
            }

            //更新待ちファイルのメタデータを削除
            if (File.Exists(pendingCacheFileMetadataFullPath))
            {
                File.Delete(pendingCacheFileMetadataFullPath);
                LogDebug($"更新待ちファイルメタデータ '{pendingCacheFileMetadataFullPath}' を削除しました。");
            }
        }

        #endregion

        #region 同期ロック

        /// <summary>
        /// 同期中のロックファイルを作成する
        /// </summary>
        protected void CreateSyncLock()
        {
            try
            {
                // The lock is created only if absent. Failure to create it is logged, not thrown,
                // so a sync can continue without the marker.
                if (!File.Exists(ServiceSyncLockFile))
                {
                    CommonIO.CreateEmptyFile(ServiceSyncLockFile);
                    LogDebug($"同期ロック '{ServiceSyncLockFile}' を作成しました。");
                }
            }
            catch (Exception ex)
            {
                Log(ex.ToString(), EventLogEntryType.Warning);
                LogDebug($"同期ロック '{ServiceSyncLockFile}' を作成できませんでした。エラー：{ex}");
            }
        }

        /// <summary>
        /// 同期ロックファイルを削除する
        /// </summary>
        protected void DisposeSyncLock()
        {
            try
            {
                // A missing lock is not an error. A delete failure is logged and leaves the file
                // in place.
                if (File.Exists(ServiceSyncLockFile))
                {
                    File.Delete(ServiceSyncLockFile);
                    LogDebug($"同期ロック '{ServiceSyncLockFile}' を削除しました。");
                }
            }
            catch (Exception ex)
            {
                Log(ex.ToString(), EventLogEntryType.Warning);
                LogDebug($"同期ロック '{ServiceSyncLockFile}' を削除できませんでした。エラー：{ex}");
            }
        }

        #endregion

        #region Dispose処理

        /// <summary>
        /// Disposal only reverts impersonation.
        /// </summary>
        public void Dispose()
        {
            //現在ログオンしているユーザーの偽装を終了する
            EndImpersonation();
        }
        #endregion

        #region 仮想メソッド

        /// <summary>
        /// インターフェース
        /// サーバー接続情報の初期化
        /// </summary>
        public abstract void InitializeServerConnectionSettings();

        /// <summary>
        /// インターフェース
        /// サーバーにライセンス認証する
        /// </summary>
        public abstract EnumLicenseAuthResult AuthenticateLicense();

        /// <summary>
        /// インターフェース
        /// エディションを取得する
        /// </summary>
        /// <returns></returns>
        public abstract int? GetEdition();

        /// <summary>
        /// インターフェース
        /// 認証済みかどうかを取得する
        /// </summary>
        /// <returns></returns>
        public abstract bool? IsAuthenticated();

        /// <summary>
        /// インターフェース
        /// キャッシュフォルダーにあるすべてのファイルを取得する
        /// </summary>
        /// <returns></returns>
        public abstract Dictionary<string, SasFileViewModel> GetAllFilesFromCache();

        /// <summary>
        /// インターフェース
        /// 指定したファイルをダウンロードして、指定したファイルに保存する
        /// </summary>
        /// <returns></returns>
        public abstract bool DownloadFile(SasFileViewModel viewModel, string file);

        /// <summary>
        /// ファイル管理インターフェース
        /// サーバーに接続できるかどうか
        /// </summary>
        /// <returns></returns>
        public abstract bool CanConnectToServer();

        /// <summary>
        /// ファイル管理インターフェース
        /// サーバーフォルダーが初期化されているかどうか
        /// </summary>
        /// <returns></returns>
        public abstract (bool PublicFolderInitialized,
                         bool DesignFolderInitialized,
                         bool HistoriesFolderInitialized,
                         bool ConfigFolderInitialized) ServerFoldersInitialized();

        /// <summary>
        /// ファイル管理インターフェース
        /// 検索対象のフォルダーパス、ファイル名から検索を実行する
        /// </summary>
        /// <param name="searchString"></param>
        /// <returns></returns>
        public abstract Dictionary<string, SasFileViewModel> Search(string searchString);

        /// <summary>
        /// サーバー上の全ファイルを取得
        /// </summary>
        /// <returns></returns>
        public abstract Dictionary<string, SasFileViewModel> GetAllFilesFromServer();

        /// <summary>
        /// サーバー上のファイルを取得
        /// </summary>
        /// <param name="path">指定したパス配下のファイルを取得</param>
        /// <returns></returns>
        public abstract Dictionary<string, SasFileViewModel> GetFilesFromServer(string path);

        /// <summary>
        /// 必要なサーバーフォルダーを初期化する
        /// </summary>
        protected abstract void InitializeServerFolders();

        /// <summary>
        /// ネットワーク状態の変更を通知する
        /// </summary>
        /// <param name="isAvailable"></param>
        protected abstract void ExecuteOnNetworkAvailabilityChanged(bool isAvailable);

        /// <summary>
        /// 全てのファイルを同期
        /// </summary>
        public abstract void Sync();

        /// <summary>
        /// 指定したファイルを同期する
        /// </summary>
        /// <param name="path"></param>
        /// <param name="syncType"></param>
        public abstract void Sync(string path, EnumSyncType syncType);

        /// <summary>
        /// 指定したファイルをダウンロードする
        /// </summary>
        /// <param name="targetFilePath"></param>
        /// <returns></returns>
        public abstract bool DownloadFile(string targetFilePath);

        /// <summary>
        /// サーバー上のファイルが新しいファイルかどうかを確認
        /// </summary>
        /// <param name="cacheFilePath"></param>
        /// <returns></returns>
        public abstract bool? IsFileOnServerNewer(string cacheFilePath);

        #endregion

        #region イベント

        /// <summary>
        /// Runs on a thread-pool thread for every timer tick; overlap is handled inside
        /// CheckPendingCache.
        /// </summary>
        private void PendingCacheFileUpdateTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            CheckPendingCache();
        }

        /// <summary>
        /// Raised by the static NetworkChange event for each availability change, and forwarded to
        /// the subclass after a debug log line.
        /// </summary>
        private void NetworkChange_NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            LogDebug($"[{DateTime.Now}] NetworkAvailabilityChanged: {e.IsAvailable}");
            ExecuteOnNetworkAvailabilityChanged(e.IsAvailable);
        }

        #endregion
    }
}
