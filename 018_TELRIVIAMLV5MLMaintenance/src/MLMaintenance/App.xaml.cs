/*
 * Starts the maintenance application. Main registers the application's Window style as the default
 * for every Window, and OnStartup then runs the startup sequence in a fixed order. It sets the
 * cultures, loads the maintenance and server-connection settings, and takes a named mutex to
 * detect a second instance. It then shows a splash screen and initialises the app and file
 * managers in parallel. After that it takes either the tax-setting path or the licence, password
 * and edition checks before showing the main window. Each failed step logs the error, shows a
 * message and shuts down, and OnExit releases the mutex.
 */
using Microsoft.Win32;
using TELRIVIA.MLV5;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLMaintenance.File;
using TELRIVIA.MLV5.MLMaintenance.Window;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using TELRIVIA.MLV5.MLMaintenance.App;
using TELRIVIA.MLV5.Common.Transfer;
using Manager = TELRIVIA.MLV5.MLMaintenance.Manager;

namespace MLMaintenance {
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application {

        /// <summary>
        /// The Global\ prefix makes the mutex visible across logon sessions, so a second instance
        /// in another session is detected too.
        /// </summary>
        private static string m_sMutexName = "Global\\TELRIVIA.MLV6.MLMaintenance";
        /// <summary>
        /// Created in OnStartup. It is closed and nulled when a second instance shuts down, so
        /// OnExit only releases a mutex this process acquired.
        /// </summary>
        private static System.Threading.Mutex m_oAplMutexObject = null;

        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        public static void Main() {
            App app = new App();
            app.InitializeComponent();

            // An implicit style keyed by Window does not reach derived window classes, so the
            // style found in the application resources becomes Window's default Style metadata.
            // InitializeComponent must run first, or FindResource cannot find the style and
            // throws.
            FrameworkElement.StyleProperty.OverrideMetadata(typeof(Window), new FrameworkPropertyMetadata {
                DefaultValue = app.FindResource(typeof(Window))
            });

            // Run blocks until shutdown, and OnStartup is raised from inside it.
            app.Run();
        }

        protected override void OnStartup(StartupEventArgs e) {

            try {
                // スレッド カルチャ（書式ルール適用用）の設定
                Application.Current.Dispatcher.Thread.CurrentCulture = LibCulture.GetMLDefaultCulture();

                // 設定ファイルを読み込み
                string sMaintenanceSettingsLoadError = string.Empty;
                TELRIVIA.MLV5.Common.App.Data.MaintenanceSettings maintenanceSettings = null;
                // The UI language defaults to the thread's current UI culture. It is replaced by
                // the language stored in the maintenance settings when they load.
                string sLanguageName = Application.Current.Dispatcher.Thread.CurrentUICulture.Name;
                try {
                    maintenanceSettings = TELRIVIA.MLV5.Common.App.Data.MaintenanceSettings.Load();
                    sLanguageName = maintenanceSettings.LanguageName;
                } catch (Exception exception) {
                    // Only the message is kept here, and it is reported after the splash screen
                    // appears. Until that check runs, startup continues with the settings possibly
                    // null and the default language name.
                    sMaintenanceSettingsLoadError = exception.Message;
                }
                //文字列フォルダの取得
                var sCultureFolderName = LibCulture.GetCultureFolderName(System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath), sLanguageName);
                Application.Current.Dispatcher.Thread.CurrentUICulture = new System.Globalization.CultureInfo(sCultureFolderName);

                // サーバ接続設定ファイルを設定
                string sServerConnectionSettingsLoadError = string.Empty;

                TELRIVIA.MLV5.Common.App.Data.ServerConnectionSettings serverConnectionSettings = null;

                try
                {
                    serverConnectionSettings = TELRIVIA.MLV5.Common.App.Data.ServerConnectionSettings.Load();
                }
                catch (Exception exception)
                {
                    // As with the maintenance settings, this error is only recorded now and is
                    // checked after the splash screen is shown.
                    sServerConnectionSettingsLoadError = exception.Message;
                }

                // The font family comes from the EUDC settings, starting from the system message
                // font. It is stored as the AppFontFamily resource before any window is created.
                Resources["AppFontFamily"] = new System.Windows.Media.FontFamily(TELRIVIA.MLV5.Common.App.Data.WindowsEudcSettings.GetInstance().GetFontFamilyName(SystemFonts.MessageFontFamily.Source));

                //UIの文字列を設定
                TELRIVIA.MLV5.MLMaintenance.StringResourceManager.Load();


                // With initiallyOwned set to false, ownership is decided by the WaitOne(0) below,
                // which tests the mutex and returns at once.
                m_oAplMutexObject = new System.Threading.Mutex(false, m_sMutexName);


                String sEnvFilePath;
                String sErrorMessage;

                // WaitOne(0) returns false when another process holds the mutex. If the previous
                // owner exited without releasing it, WaitOne throws AbandonedMutexException
                // instead, and the outer catch handles it.
                if (!m_oAplMutexObject.WaitOne(0, false))
                {
                    if (Manager.App.CheckImportEnvironmentSettings(out sEnvFilePath, out sErrorMessage) == true) {
                        // DLLに依存するためApp.xaml.csでコマンド実行
#pragma warning disable CS0612 // 型またはメンバーが旧型式です
                        IntPtr handle = System.Diagnostics.Process.GetProcessesByName("MLMaintenance").Where(oProcess => oProcess.Id != System.Diagnostics.Process.GetCurrentProcess().Id).Select(oProcess => oProcess.MainWindowHandle).FirstOrDefault();
#pragma warning restore CS0612 // 型またはメンバーが旧型式です
                        // Sends the import command parameter, a space and the file path to the
                        // first other MLMaintenance process's main window. The handle is
                        // IntPtr.Zero if no such process is found.
                        Manager.SendCopyDataMessage(Manager.App.CommandParamExecuteImportEnvironmentSettings + " " + sEnvFilePath, handle);
                        // Environment.Exit ends the process at once, and finally blocks on this
                        // thread do not run.
                        System.Environment.Exit(0);
                        return;
                    } else {
                        // The mutex is not owned in this branch, so it is closed rather than
                        // released. Setting it to null makes OnExit skip ReleaseMutex.
                        m_oAplMutexObject.Close();
                        m_oAplMutexObject.Dispose();
                        m_oAplMutexObject = null;
                        Manager.Instance.ShowDualStartUpError();
                        this.Shutdown();
                        return;
                    }
                }

                // These handlers are attached only in the instance that owns the mutex.
                Application.Current.DispatcherUnhandledException += Current_DispatcherUnhandledException;
                Application.Current.SessionEnding += Current_SessionEnding;

                // The splash screen is shown before the deferred settings errors are checked, so
                // the finally block must close it on those early returns.
                DevExpress.Xpf.Core.DXSplashScreen.Show<TELRIVIA.MLV5.MLMaintenance.MLSplashScreenWindow>(WindowStartupLocation.CenterScreen);

                // メンテナンス設定ファイルを適用
                Manager.App.MaintenanceSettings = maintenanceSettings;
                // The maintenance-settings error is checked before the server-settings error, so
                // if both loads failed only this one is shown.
                if ( !string.IsNullOrEmpty(sMaintenanceSettingsLoadError) ) {
                    TELRIVIA.MLV5.Common.App.Data.Log.ExceptionLog.OutPut(new InvalidOperationException(sMaintenanceSettingsLoadError));
                    Manager.Instance.ShowInitialError(sMaintenanceSettingsLoadError);
                    this.Shutdown();
                    return;
                }
                // サーバ接続設定ファイルを適用
                Manager.App.ServerConnectionSettings = serverConnectionSettings;
                if (!string.IsNullOrEmpty(sServerConnectionSettingsLoadError))
                {
                    TELRIVIA.MLV5.Common.App.Data.Log.ExceptionLog.OutPut(new InvalidOperationException(sServerConnectionSettingsLoadError));
                    Manager.Instance.ShowInitialError(sServerConnectionSettingsLoadError);
                    this.Shutdown();
                    return;
                }
                // アプリケーションマネージャとファイルマネージャの初期化
                Task taskApp = null;
                var bAppResult = false;
                string sAppError = string.Empty;
                // The app and file managers initialise in parallel on thread-pool threads. Each
                // task first copies the UI thread's cultures so that formatted and localized error
                // text matches the UI. Results return through captured locals, which are read only
                // after WaitAll.
                taskApp = Task.Factory.StartNew(() => {
                    System.Threading.Thread.CurrentThread.CurrentCulture = Application.Current.Dispatcher.Thread.CurrentCulture;
                    System.Threading.Thread.CurrentThread.CurrentUICulture = Application.Current.Dispatcher.Thread.CurrentUICulture;

                    bAppResult = Manager.App.Initialize(out sAppError);
                });
                Task taskFile = null;
                var bFileResult = false;
                string sFileError = string.Empty;
                taskFile = Task.Factory.StartNew(() => {
                    System.Threading.Thread.CurrentThread.CurrentCulture = Application.Current.Dispatcher.Thread.CurrentCulture;
                    System.Threading.Thread.CurrentThread.CurrentUICulture = Application.Current.Dispatcher.Thread.CurrentUICulture;

                    bFileResult = Manager.File.Initialize(out sFileError);
                });
                // WaitAll blocks the UI thread. An exception thrown inside either task arrives
                // here as an AggregateException and goes to the outer catch.
                Task.WaitAll(taskApp, taskFile);
                // Runs on the UI thread after both tasks have finished. If MainWindow is null,
                // startup ends without a message.
                Manager.App.MainWindow = Manager.Window.Main;
                // The app error is checked before the file error, so when both initialisations
                // fail only the app error is shown.
                if (!bAppResult) {
                    TELRIVIA.MLV5.Common.App.Data.Log.ExceptionLog.OutPut(new InvalidOperationException(sAppError));
                    Manager.Instance.ShowInitialError(sAppError);
                    this.Shutdown();
                    return;
                } 
                if (!bFileResult) {
                    TELRIVIA.MLV5.Common.App.Data.Log.ExceptionLog.OutPut(new InvalidOperationException(sFileError));
                    Manager.Instance.ShowInitialError(sFileError);
                    this.Shutdown();
                    return;
                }
                if (Manager.App.MainWindow == null) {
                    this.Shutdown();
                    return;
                }


                // 軽Tax対応製品/消費税対応製品のチェック
                if (Manager.App.CheckTaxSetting()) {
                    // 軽Tax対応製品/消費税対応製品の場合
                    Manager.App.AuthorizeLicense(false);
                    // 消費税設定
                    Manager.Window.Main.lstCategory.SelectedItem = Manager.Window.Main.itmTax;
                    // On the tax-setting path, startup skips the command-line import, password and
                    // edition checks. It authorises the licence with AuthorizeLicense(false), then
                    // opens the main window with the tax category already selected.
                    if (!Manager.Window.ShowMain()) {
                        this.Shutdown();
                        return;
                    }
                    // base.OnStartup raises the Startup event, and it is called only after a path
                    // has finished successfully.
                    base.OnStartup(e);
                    return;
                }

                // コマンドからの実行の場合の環境ファイルの取得
                bool bCommandLineExecute;
                bCommandLineExecute = false;
                // Checked again now that this process owns the mutex. An import argument that
                // comes with an error message shows a warning and ends startup. A valid argument
                // marks the run so the import happens after the main window is shown.
                if (Manager.App.CheckImportEnvironmentSettings(out sEnvFilePath, out sErrorMessage) == true)
                {
                    // メッセージが存在する場合はアプリケーションを終了する
                    if (!string.IsNullOrWhiteSpace(sErrorMessage)) {
                        MessageBoxBase.ShowWarnningLevelMessage(sErrorMessage);
                        this.Shutdown();
                        return;
                    }

                    // フォルダ出力の場合
                    bCommandLineExecute = true;
                }

                // ライセンス認証設定ファイルを適用
                string sLicenseAuthenticationSettingsLoadError = string.Empty;
                TELRIVIA.MLV5.Common.App.Data.LicenseAuthenticationSettings licenseAuthenticationSettings = null;
                try {
                    licenseAuthenticationSettings = TELRIVIA.MLV5.Common.App.Data.LicenseAuthenticationSettings.Load();
                } catch ( Exception exception ) {
                    sLicenseAuthenticationSettingsLoadError = exception.Message;
                }
                // A licence settings load failure ends startup, so licenseAuthenticationSettings
                // is not null below.
                if ( !string.IsNullOrEmpty(sLicenseAuthenticationSettingsLoadError) ) {
                    TELRIVIA.MLV5.Common.App.Data.Log.ExceptionLog.OutPut(new InvalidOperationException(sLicenseAuthenticationSettingsLoadError));
                    Manager.Instance.ShowInitialError(sLicenseAuthenticationSettingsLoadError);
                    this.Shutdown();
                    return;
                }
                Manager.App.LicenseAuthenticationSettings = licenseAuthenticationSettings;
                // A SasTransfer is created only for a remote license that uses the TELRIVIA
                // authentication server; otherwise Manager.App.SasTransfer is left unset.
                if(licenseAuthenticationSettings.License == TELRIVIA.MLV5.Common.App.Data.LicenseAuthenticationType.Online)
                {
                    // リモートライセンスの場合はSasTransferを作成する
                    if(serverConnectionSettings.ServerType == TELRIVIA.MLV5.Common.App.EnumServerType.SAS)
                    {
                        SASConnectionSettings oSASConnectionSettings = null;
                        TELRIVIA.MLV5.Common.Transfer.Data.DeviceInfo oDeviceInfo = null;
                        string sDeviceInfoError = string.Empty;
                        // Device info is loaded from its existing file or created fresh. A missing
                        // serial number is generated and saved, and only a failed save ends
                        // startup. Only the save is wrapped in try, so a failure in Load goes to
                        // the outer catch.
                        if (TELRIVIA.MLV5.Common.Transfer.Data.DeviceInfo.Exists())
                        {
                            oDeviceInfo = TELRIVIA.MLV5.Common.Transfer.Data.DeviceInfo.Load();
                        }
                        else
                        {
                            oDeviceInfo = new TELRIVIA.MLV5.Common.Transfer.Data.DeviceInfo();
                        }
                        if (string.IsNullOrWhiteSpace(oDeviceInfo.DeviceSerialNo))
                        {
                            oDeviceInfo.GenerateDeviceSerialNo();
                            try {
                                oDeviceInfo.Save();
                            } catch (Exception exception){
                                sDeviceInfoError = exception.Message;
                            }
                        }

                        if (!string.IsNullOrEmpty(sDeviceInfoError)) {
                            TELRIVIA.MLV5.Common.App.Data.Log.ExceptionLog.OutPut(new InvalidOperationException(sDeviceInfoError));
                            Manager.Instance.ShowInitialError(sDeviceInfoError);
                            this.Shutdown();
                            return;
                        }

                        // When ConnectionSettings is not a SASConnectionSettings, SasTransfer is
                        // built with null settings.
                        if (serverConnectionSettings.ConnectionSettings is SASConnectionSettings)
                        {
                            oSASConnectionSettings = serverConnectionSettings.ConnectionSettings as SASConnectionSettings;
                        }
                        Manager.App.SasTransfer = new SasTransfer(oSASConnectionSettings, serverConnectionSettings.ProxyInfoSettings, oDeviceInfo);
                    }
                }

                // ライセンス認証結果のチェック
                if ( !Manager.App.CheckPasswordAuthentication(Manager.App.CommandLineActivation)) {
                    // A failed password check ends startup without a message from this method.
                    this.Shutdown();
                    return;
                }
                // /s (/ss) skips only the password: the licence is still authorised, so the edition below is known
                if (!Manager.App.IsExecutedAuthenticate && Manager.App.AuthorizeLicenseAndErrorCheck() != EnumResult.OK) {
                    this.Shutdown();
                    return;
                }
                // パスワードが正しい場合のエディションチェック
                string sAppEditionError;
                // The edition check runs only after the licence and password checks pass. A
                // refusal is logged and shown as a warning before shutdown.
                if ( !Manager.App.CanStartUpEdition(out sAppEditionError) ) {
                    TELRIVIA.MLV5.Common.App.Data.Log.ExceptionLog.OutPut(new InvalidOperationException(sAppEditionError));
                    MessageBoxBase.ShowWarnningLevelMessage(sAppEditionError);
                    this.Shutdown();
                    return;
                }

                // メインウィンドウの表示
                if (!Manager.Window.ShowMain()) {
                    // A false result from ShowMain ends startup, and in that case no command-line
                    // import runs.
                    this.Shutdown();
                    return;
                }

                //コマンドラインを指定して実行した場合はインポートに成功した場合はアプリケーションを終了する
                if (bCommandLineExecute) {
                    // コマンドからの実行の場合
                    Manager.Window.ImportEnvironmentSettings(null, sEnvFilePath);
                }

                // Reached only when every check has passed, so the Startup event is raised only
                // for a complete start.
                base.OnStartup(e);

            } catch (Exception ex) {
                // エラーログを作成する
                Manager.App.HandleException(ex);
            } finally {
                // スプラッシュ スクリーンを閉じる
                if ( DevExpress.Xpf.Core.DXSplashScreen.IsActive ) {
                    // The finally block runs on every return and every exception from the try
                    // block, including the early shutdowns. It closes the splash screen whenever
                    // one is still active.
                    DevExpress.Xpf.Core.DXSplashScreen.Close();
                }
            }
        }

        /// <summary>
        /// ReleaseMutex throws unless it is called on the thread that acquired the mutex. Here that
        /// is the UI thread, the same thread as OnStartup. The finally block closes the handle even
        /// if the release throws.
        /// </summary>
        protected override void OnExit(ExitEventArgs e) {
            base.OnExit(e);
            try
            {
                if (m_oAplMutexObject != null) {
                    m_oAplMutexObject.ReleaseMutex();
                }
            } finally {
                if (m_oAplMutexObject != null) {
                    m_oAplMutexObject.Close();
                    m_oAplMutexObject = null;
                }
            }


        }

        /// <summary>
        /// Closing the main window and cancelling the session end lets the window's own close
        /// handling run. If MainWindow is null, the exception is swallowed, Cancel stays false and
        /// the session ends.
        /// </summary>
        private void Current_SessionEnding(object sender, SessionEndingCancelEventArgs e) {
            try {
                Application.Current.MainWindow.Close();
                e.Cancel = true;
            } catch {
            }
        }

        /// <summary>
        /// Unhandled UI-thread exceptions go to HandleException. If that call itself throws, only
        /// the original exception's message is shown.
        /// </summary>
        private void Current_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e) {
            try {
                Manager.App.HandleException(e.Exception);
            } catch {
                MessageBoxBase.ShowErrorLevelMessage(e.Exception.Message);
            }
        }
    }
}
