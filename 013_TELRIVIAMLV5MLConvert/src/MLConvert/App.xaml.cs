/*
 * Starts the application and runs either an interactive session with a main window or, when the
 * manager reports an automatic run, a check or conversion whose outcome is reported through
 * Environment.ExitCode. OnStartup keeps a fixed order. It loads the culture and settings and holds
 * back their errors, creates the managers, and checks the data file for automatic runs. Manual
 * runs then take a single-instance mutex, five managers are initialized in parallel, and options,
 * license and edition are checked before the main window is shown or AutoConvert runs. Each
 * failure path calls Shutdown and returns. The mutex taken in OnStartup is kept in a static field
 * so OnExit can release it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using Telrivia.MultiLabelist.LayoutFile;
using TELRIVIA.MLV5;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.App.Data.Log;
using TELRIVIA.MLV5.Common.Transfer;
using TELRIVIA.MLV5.Common.Transfer.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLConvert;
using Manager = TELRIVIA.MLV5.MLConvert.Manager;

namespace MLConvert
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Main returns void, so the value returned by app.Run is discarded and the process exit
        /// code is whatever Environment.ExitCode holds when the process ends; the codes set in
        /// OnStartup depend on this.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // 初期化
            App app = new App();
            // InitializeComponent must run first so the App resources exist; FindResource on the
            // next statement throws if no resource keyed by the Window type is defined.
            app.InitializeComponent();

            // アプリケーションの起動メインフォーム設定
            FrameworkElement.StyleProperty.OverrideMetadata(typeof(Window), new FrameworkPropertyMetadata { DefaultValue = app.FindResource(typeof(Window)) });

            // 起動
            app.Run();
        }

        /// <summary>
        /// アプリケーション起動
        /// </summary>
        /// <param name="e"></param>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        protected override void OnStartup(StartupEventArgs e)
        {
            // Declared outside the try so the finally block can tell whether the splash screen was
            // shown and needs closing.
            bool bAutoFlag = false;

            try
            {
                // 注意!! OnStartup処理中に例外が発生した場合は、
                // 致命的な状態を判定するためにApp.OnExitはコールされない
                // そのため、可能な限りここで例外処理を行うこと

                // CurrentUICultureは、ロードしているリソースの情報、CurrentCultureは、表示する日付や所属に関する情報を表す
                Current.Dispatcher.Thread.CurrentCulture = LibCulture.GetMLDefaultCulture();

                // 多言語化対応設定反映
                string sError = string.Empty;
                // Load failures here are only recorded; the message is reported at the later check
                // once the managers exist, and until then the culture falls back to the
                // dispatcher's current UI culture name.
                MaintenanceSettings oMaintenanceSettings = null;
                string sCultureName = Current.Dispatcher.Thread.CurrentUICulture.Name;
                try
                {
                    oMaintenanceSettings = MaintenanceSettings.Load();
                    sCultureName = oMaintenanceSettings.LanguageName;
                }
                catch (Exception e1)
                {
                    sError = e1.Message;
                }
                // Converting the escaped code-base URI to a local path gives the folder the
                // executing assembly was loaded from, which is passed to GetCultureFolderName with
                // the requested culture name.
                string sAssemblyDir = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath);
                string sRealCultureName = LibCulture.GetCultureFolderName(sAssemblyDir, sCultureName);
                // The UI culture is built from the folder name returned by GetCultureFolderName,
                // not from the requested name itself.
                Current.Dispatcher.Thread.CurrentUICulture = new System.Globalization.CultureInfo(sRealCultureName);

                // 接続情報
                string sConnectError = string.Empty;
                ServerConnectionSettings oServerConnectionSettings = null;
                try
                {
                    // As with the maintenance settings, an exception is kept only as a message and
                    // reported after the manager classes are created.
                    oServerConnectionSettings = ServerConnectionSettings.Load();
                }
                catch (Exception e1)
                {
                    sConnectError = e1.Message;
                }
                
                // ↓ここから推奨漢字フォント対応
                this.Resources["AppFontFamily"] = new FontFamily(WindowsEudcSettings.GetInstance().GetFontFamilyName(System.Windows.SystemFonts.MessageFontFamily.Source));
                // ↑推奨漢字フォント対応

                // 文字列リソース読み込み
                StringResourceManager.Load();

                #region 各マネージャクラスの初期化

                // マネージャクラスの作成
                Manager.Create();

                // UI要素の作成
                Manager.CreateUIElement();

                #endregion
                
                // コマンドモードか？
                Environment.ExitCode = 12;

                // 自動チェックか？
                bAutoFlag = Manager.IsAuto;
                
                // 自動チェック時
                if (bAutoFlag)
                {
                    // データファイルが指定されているか？
                    if (string.IsNullOrEmpty(Manager.TargetPath))
                    {
                        // ↓ 終了コードが例外でない限りExit()は呼ばれないので全て設定しなければならない
                        Environment.ExitCode = 10;
                        // Exit code 10 means the data file is missing or unreadable; 11 means it
                        // is readable but not a normal full-sheet layout.
                        Shutdown();
                        // Shutdown only requests the end of the application and does not leave
                        // OnStartup, so each failure branch needs its own return.
                        return;
                    }
                    // データファイルが読めるか？
                    try
                    {
                        LayoutMainData oLayoutMainData = LayoutMainData.LoadMainDataFile(Manager.TargetPath);
                        // The using block disposes the loaded data on each return inside it; using
                        // accepts a null reference, so the null check can sit inside the block.
                        using (oLayoutMainData)
                        {
                            if (oLayoutMainData == null)
                            {
                                Environment.ExitCode = 10;
                                Shutdown();
                                return;
                            }
                            // ミニファイル  or ライトミニファイル
                            if (oLayoutMainData.DataType != LayoutDataTypes.Layout)
                            {
                                Environment.ExitCode = 11;
                                Shutdown();
                                return;
                            }

                            // 枚葉ファイル以外はNG
                            if (oLayoutMainData.LayoutMain.SheetPurpose != SheetPurposes.Normal)
                            {
                                Environment.ExitCode = 11;
                                Shutdown();
                                return;
                            }
                        }
                    }
                    catch
                    {
                        // Any exception while loading or inspecting the file, not only a failed
                        // read, is reported as exit code 10.
                        Environment.ExitCode = 10;
                        Shutdown();
                        return;
                    }

                    // MLConvert.exe /check
                    if (Manager.IsCheckOnly)
                    {
                        // The check-only run stops here with 0 after validating the file, before
                        // the single-instance check, manager initialization or any window.
                        Environment.ExitCode = 0;
                        Shutdown();
                        return;
                    }

                    // MLConvert.exe /auto=xxxxxx
                    // 送受信、排他用の連携パラメータが指定されているか(空でないか)？
                    if (string.IsNullOrEmpty(Manager.MutexName) ||
                        string.IsNullOrEmpty(Manager.InfoMapName) ||
                        string.IsNullOrEmpty(Manager.SendMapName) ||
                        string.IsNullOrEmpty(Manager.RecvMapName))
                    {
                        // All four link names must be non-empty; no code is assigned here, so the
                        // process ends with 12.
                        Shutdown();
                        return;
                    }
                }

                // 手動起動の場合、多重起動防止チェック
                if (!bAutoFlag)
                {
                    // The Global prefix makes the mutex visible across all sessions on the
                    // machine. WaitOne with a zero timeout tests ownership without blocking, and
                    // false means another manual instance holds it. Automatic runs skip this, so
                    // they can run beside a manual instance and beside each other.
                    m_oAplMutexObject = new Mutex(false, m_sMutexName);
                    if (m_oAplMutexObject.WaitOne(0, false) == false)
                    {
                        m_oAplMutexObject.Close();
                        m_oAplMutexObject.Dispose();
                        m_oAplMutexObject = null;

                        // アプリケーションの起動禁止メッセージ
                        Manager.Instance.ShowDualStartUpError();
                        Shutdown();
                        return;
                    }
                }

                // The handlers are attached only after the early exits, so exceptions before this
                // point reach the catch blocks of this method instead.
                Application.Current.DispatcherUnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(Current_DispatcherUnhandledException);
                Application.Current.SessionEnding += new SessionEndingCancelEventHandler(Current_SessionEnding);

                // スプラッシュウィンドウ表示
                if (!bAutoFlag)
                {
                    // Splash表示
                    DevExpress.Xpf.Core.DXSplashScreen.Show<MLSplashScreenWindow>();
                }
                
                // The settings are stored before the held-back error is checked, so the manager
                // holds whatever was loaded even on the failure path.
                Manager.App.MaintenanceSettings = oMaintenanceSettings;
                if (!string.IsNullOrEmpty(sError))
                {
                    ExceptionLog.OutPut(new InvalidOperationException(sError));
                    Manager.Instance.ShowInitialError(sError);
                    Shutdown();
                    return;
                }
                Manager.App.ServerConnectionSettings = oServerConnectionSettings;
                if (!string.IsNullOrEmpty(sConnectError))
                {
                    ExceptionLog.OutPut(new InvalidOperationException(sConnectError));
                    Manager.Instance.ShowInitialError(sConnectError);
                    Shutdown();
                    return;
                }

                #region 並列初期化処理

                Task oAppTask = null;
                bool bAppResult = false;
                string sAppError = string.Empty;
                // The five initializations run concurrently on thread-pool threads. Each task
                // first copies the dispatcher thread's cultures, because pool threads do not
                // inherit the culture set on the UI thread, and text produced during
                // initialization would otherwise use another language. Each task writes only its
                // own result and error locals.
                oAppTask = Task.Factory.StartNew(() =>
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = Current.Dispatcher.Thread.CurrentCulture;
                    System.Threading.Thread.CurrentThread.CurrentUICulture = Current.Dispatcher.Thread.CurrentUICulture;

                    bAppResult = Manager.App.Initialize(out sAppError);
                });

                Task oLogTask = null;
                bool bLogResult = false;
                string sLogError = string.Empty;
                oLogTask = Task.Factory.StartNew(() =>
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = Current.Dispatcher.Thread.CurrentCulture;
                    System.Threading.Thread.CurrentThread.CurrentUICulture = Current.Dispatcher.Thread.CurrentUICulture;

                    bLogResult = Manager.Log.Initialize(out sLogError);
                });

                Task oPrinterTask = null;
                bool bPrinterResult = false;
                string sPrinterError = string.Empty;
                oPrinterTask = Task.Factory.StartNew(() =>
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = Current.Dispatcher.Thread.CurrentCulture;
                    System.Threading.Thread.CurrentThread.CurrentUICulture = Current.Dispatcher.Thread.CurrentUICulture;

                    bPrinterResult = Manager.Printer.Initialize(out sPrinterError);
                });

                Task oCnvTask = null;
                bool bCnvResult = false;
                string sCnvError = string.Empty;
                oCnvTask = Task.Factory.StartNew(() =>
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = Current.Dispatcher.Thread.CurrentCulture;
                    System.Threading.Thread.CurrentThread.CurrentUICulture = Current.Dispatcher.Thread.CurrentUICulture;

                    bCnvResult = Manager.Convert.Initialize(out sCnvError);
                });

                Task oFileTask = null;
                bool bFileResult = false;
                string sFileError = string.Empty;
                oFileTask = Task.Factory.StartNew(() =>
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = Current.Dispatcher.Thread.CurrentCulture;
                    System.Threading.Thread.CurrentThread.CurrentUICulture = Current.Dispatcher.Thread.CurrentUICulture;

                    bFileResult = Manager.File.Initialize(out sFileError);
                });

                // The locals written by the tasks are read only after WaitAll returns. If any
                // Initialize throws, WaitAll throws an AggregateException, which reaches the
                // general catch below rather than these result checks.
                Task.WaitAll(oAppTask, oLogTask, oPrinterTask, oCnvTask, oFileTask);

                #endregion

                // アプリケーションマネージャ初期化のエラーチェック
                if (!bAppResult)
                {
                    ExceptionLog.OutPut(new InvalidOperationException(sAppError));
                    Manager.Instance.ShowInitialError(sAppError);
                    Shutdown();
                    return;
                }

                // ログマネージャ初期化
                if (!bLogResult)
                {
                    ExceptionLog.OutPut(new InvalidOperationException(sLogError));
                    Manager.Instance.ShowInitialError(sLogError);
                    Shutdown();
                    return;
                }
                
                // プリンタマネージャ初期化
                if (!bPrinterResult)
                {
                    ExceptionLog.OutPut(new InvalidOperationException(sPrinterError));
                    Manager.Instance.ShowInitialError(sPrinterError);
                    Shutdown();
                    return;
                }

                // コンバートマネージャ初期化
                if (!bCnvResult)
                {
                    ExceptionLog.OutPut(new InvalidOperationException(sCnvError));
                    Manager.Instance.ShowInitialError(sCnvError);
                    Shutdown();
                    return;
                }

                // ファイルマネージャ初期化
                if (!bFileResult)
                {
                    ExceptionLog.OutPut(new InvalidOperationException(sFileError));
                    Manager.Instance.ShowInitialError(sFileError);
                    Shutdown();
                    return;
                }

                #region 各ウィンドウの初期化

                // コマンドラインモードでないか
                if (!bAutoFlag)
                {
                    // メインフォーム
                    // 通常起動用メインフォームを設定
                    Manager.App.MainWindow = Manager.Window.Main;
                }

                #endregion
                
                // オプションデータを読み込む
                bool bReadOption = false;
                string sOptionError = string.Empty;
                if (bAppResult && Manager.App != null)
                {
                    // LoadOptionData reports its error through the out parameter; on failure that
                    // message is shown and the application ends.
                    bReadOption = Manager.App.LoadOptionData(out sOptionError);
                }
                if (!bReadOption)
                {
                    Manager.Instance.ShowInitialError(sOptionError);
                    Shutdown();
                    return;
                }
                // ログ出力者設定
                if (Manager.App.OptionData != null)
                {
                    // The creator name from the basic option settings is passed to the log manager
                    // so later log entries carry it.
                    Manager.Log.Creator = Manager.App.OptionData.Basic.Creator;
                }

                // ライセンス認証情報読込
                string sError1 = string.Empty;
                LicenseAuthenticationSettings oLicenseAuthenticationSettings = null;
                try
                {
                    oLicenseAuthenticationSettings = LicenseAuthenticationSettings.Load();
                }
                catch (Exception e1)
                {
                    sError1 = e1.Message;
                }
                if (!string.IsNullOrEmpty(sError1))
                {
                    ExceptionLog.OutPut(new InvalidOperationException(sError1));
                    Manager.Instance.ShowInitialError(sError1);
                    Shutdown();
                    return;
                }
                // 反映
                Manager.App.LicenseAuthenticationSettings = oLicenseAuthenticationSettings;
                // Device and SAS transfer setup runs only for online license authentication
                // against the SAS server type; other combinations leave SasTransfer unset here.
                if (oLicenseAuthenticationSettings.License == LicenseAuthenticationType.Online
                    && oServerConnectionSettings.ServerType == EnumServerType.SAS)
                {
                    SASConnectionSettings oSASConnectionSettings = null;
                    DeviceInfo oDeviceInfo = null;
                    string sError2 = string.Empty;
                    if (DeviceInfo.Exists())
                    {
                        oDeviceInfo = DeviceInfo.Load();
                    }
                    else
                    {
                        oDeviceInfo = new DeviceInfo();
                    }

                    // A missing or blank serial number is generated once and saved, so later
                    // starts load the same number; a failed save stops startup.
                    if (string.IsNullOrWhiteSpace(oDeviceInfo.DeviceSerialNo))
                    {
                        oDeviceInfo.GenerateDeviceSerialNo();
                        try
                        {
                            oDeviceInfo.Save();
                        }
                        catch (Exception ex)
                        {
                            sError2 = ex.Message;
                        }
                    }
                    if (!string.IsNullOrEmpty(sError2))
                    {
                        ExceptionLog.OutPut(new InvalidOperationException(sError2));
                        Manager.Instance.ShowInitialError(sError2);
                        Shutdown();
                        return;
                    }

                    // When the connection settings are of another type, oSASConnectionSettings
                    // stays null and is passed to SasTransfer as null.
                    if (oServerConnectionSettings.ConnectionSettings is SASConnectionSettings)
                    {
                        oSASConnectionSettings = oServerConnectionSettings.ConnectionSettings as SASConnectionSettings;
                    }

                    Manager.App.SasTransfer = new SasTransfer(oSASConnectionSettings, oServerConnectionSettings.ProxyInfoSettings, oDeviceInfo);
                }

                // パスワード認証移行チェック
                if (!bAutoFlag && !Manager.App.CheckPasswordAuthentication())
                {
                    Shutdown();
                    return;
                }

                // ライセンス認証実施状態をクリア
                if (!Manager.App.IsExecutedAuthenticate)
                {
                    Manager.App.AuthorizeLicense(false);
                }

                // 機能制限条件を確認
                string sEditionError;
                // The edition check applies in both modes, and its message is shown as a warning
                // box even during an automatic run.
                if (!Manager.App.CanStartUpEdition(out sEditionError))
                {
                    ExceptionLog.OutPut(new InvalidOperationException(sEditionError));
                    MessageBoxBase.ShowWarnningLevelMessage(sEditionError);
                    Shutdown();
                    return;
                }

                // コマンドラインモード
                if (bAutoFlag)
                {
                    // オプションがない場合は終了
                    if (Manager.App.OptionData == null)
                    {
                        // Manual runs handle missing options by opening the option editor further
                        // down, but an automatic run cannot prompt and ends with 13 instead.
                        Environment.ExitCode = 13;
                        Shutdown();
                        return;
                    }
                    // メインフォーム表示前の事前チェック
                    if (!Manager.Convert.CheckOption())
                    {
                        // CheckOption returns only a flag, and this branch assigns no exit code
                        // itself.
                        Shutdown();
                        return;
                    }
                }

                // 手動起動の場合
                if (!bAutoFlag)
                {
                    // 変換精度の端数処理位置をユーザに確認してもらう After14
                    bool bDialogResult = false;
                    string sDialogSettingError = string.Empty;
                    if (bAppResult && Manager.App != null)
                    {
                        bDialogResult = Manager.App.LoadDialogSettings(out sDialogSettingError);
                    }
                    // The precision dialog appears when no dialog settings exist or their flag is
                    // still false.
                    if (Manager.App.DialogSettings == null || Manager.App.DialogSettings.ConvertPrecision == false)
                    {
                        Manager.Instance.ShowConvertPrecision();
                        // Confirmed once: the dialog settings remember it for the next start.
                        Manager.App.DialogSettings.ConvertPrecision = true;
                        Manager.App.SaveDialogSettings();
                    }
                }

                // メインウインドウを表示
                if (!bAutoFlag)
                {
                    // A false result from ShowMain ends the application before the option check.
                    if (!Manager.Window.ShowMain())
                    {
                        Shutdown();
                        return;
                    }

                    // オプションが取得出来なかった場合は、オプション設定画面を表示
                    if (Manager.App.OptionData == null)
                    {
                        Manager.Instance.ShowOptionNotExistMessage();
                        // The editor is opened with true because no options exist; cancelling it
                        // ends the application rather than leaving the main window without
                        // options.
                        if (Manager.App.EditOption(true) == EnumResult.E_CANCEL)
                        {
                            Shutdown();
                            return;
                        }
                    }
                }
                else
                {
                    // The automatic conversion runs synchronously inside OnStartup, so
                    // base.OnStartup and the Startup event are never reached in this mode.
                    Manager.Convert.AutoConvert();
                    Shutdown();
                    return;
                }
                // Reached only in manual mode after every check has passed; base.OnStartup raises
                // the Startup event.
                base.OnStartup(e);
            }
            catch (ApplicationException err)
            {
                // Any ApplicationException escaping startup, including subclasses, is reported
                // with the duplicate-start message.
                Manager.Instance.ShowDualStartUpError();
                Shutdown();
            }
            catch (Exception exp)
            {
                // 致命的でない未知の例外
                //※ 業務アプリケーションエラーの処理部へ移していません
                Manager.App.HandleException(exp, true);
                Shutdown();
            }
            finally
            {
                // スプラッシュウィンドウ Close
                if (!bAutoFlag)
                {
                    // The splash screen may already be closed, so Close is called only while it is
                    // still active.
                    if (DevExpress.Xpf.Core.DXSplashScreen.IsActive)
                    {
                        DevExpress.Xpf.Core.DXSplashScreen.Close();
                    }
                }
            }
        }

        void Current_SessionEnding(object sender, SessionEndingCancelEventArgs e)
        {
            // Closing the main window and setting Cancel asks Windows to cancel the session end
            // while the window's own close handling runs. If closing throws, for instance when
            // MainWindow is null, the exception is swallowed and Cancel stays false.
            try
            {
                // メインウインドウを閉じてからプロセスを終了する
                System.Windows.Application.Current.MainWindow.Close();
                e.Cancel = true;
            }
            catch
            {
            }
        }

        /// <summary>
        /// アプリケーション終了
        /// </summary>
        /// <param name="e"></param>
        protected override void OnExit(ExitEventArgs e)
        {
            // The mutex is released on the dispatcher thread, the same thread that acquired it in
            // OnStartup; ReleaseMutex throws when the calling thread does not own the mutex.
            base.OnExit(e);

            try
            {
                // The field is null after an automatic run and after a refused duplicate start, so
                // both release and close are skipped then.
                if (m_oAplMutexObject != null)
                {
                    m_oAplMutexObject.ReleaseMutex();
                }
            }
            finally
            {
                // 手動起動の場合（m_oAplMutexObject は 手動起動の時だけ有効なオブジェクト）
                if (m_oAplMutexObject != null)
                {
                    // Being in finally, the handle is closed even if ReleaseMutex throws.
                    m_oAplMutexObject.Close();
                    m_oAplMutexObject = null;
                }
            }
        }

        /// <summary>
        /// ハンドルされない例外が発生した場合に処理を行うメソッド
        /// </summary>
        /// <param name="sender">イベントを送信したオブジェクト</param>
        /// <param name="e">イベントの情報</param>
        void Current_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                // Handled is left false, so the exception remains unhandled for WPF after this
                // handler. If the application's handler itself throws, the original message is
                // still shown in an error box.
                Manager.App.HandleException(e.Exception, true);
            }
            catch
            {
                MessageBoxBase.ShowErrorLevelMessage(e.Exception.Message);
            }
        }

        // アプリケーションの多重起動問題の解決 起動時の処理を元に戻しました。
        private static string m_sMutexName = "Global\\TELRIVIA.MLV6.MLConvert";
        /// <summary>
        /// Static so OnExit can reach the mutex; it is set only in manual mode, and only once
        /// ownership has been obtained.
        /// </summary>
        private static Mutex m_oAplMutexObject = null;
    }
}
