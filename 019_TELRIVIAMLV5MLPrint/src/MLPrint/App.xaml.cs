/*
 * Starts the print application: Main applies the application-wide Window style and runs the app,
 * and OnStartup performs the whole startup sequence. It loads maintenance and server settings,
 * sets the UI culture from the configured language, parses the command line and creates the
 * Manager singleton. It then initialises eleven sub-managers on thread-pool tasks while the input
 * manager initialises on the UI thread. After all tasks finish, it wires events, builds the main
 * window and checks each result, stopping at the first failure. License and edition checks, the
 * optional base-date dialog and showing the main window follow, and the command-line action runs
 * last.
 */
using TELRIVIA.MLV5;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.App.Data.Log;
using TELRIVIA.MLV5.Common.CloudPrinter;
using TELRIVIA.MLV5.Common.Transfer;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLPrint;
using TELRIVIA.MLV5.MLPrint.App;
using Manager = TELRIVIA.MLV5.MLPrint.Manager;
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace MLPrint
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// Decides whether startup and unhandled-exception errors appear in message boxes. It stays
        /// false until the command line is parsed, and then becomes true only when neither
        /// print-out option was given. In print runs most errors therefore go only to the log.
        /// </summary>
        private bool m_bIsShowExceptionMessage = false;


        #region "メイン関数"

        /// <summary>
        /// Custom entry point: WPF needs STAThread, and InitializeComponent must run first so the
        /// App.xaml resources exist before the Window style is looked up.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            var app = new App();
            app.InitializeComponent();

            // Makes the Window style from the application resources the default style for the
            // Window type. FindResource throws if the resource is missing, which ends the process
            // before Run.
            FrameworkElement.StyleProperty.OverrideMetadata(typeof(Window),
                new FrameworkPropertyMetadata { DefaultValue = app.FindResource(typeof(Window)) });

            app.Run();
        }

        #endregion

        #region Initialize


        /// <summary>
        /// Every failure path logs the error, optionally shows a message, calls Shutdown and
        /// returns. Any exception thrown goes to HandleException, and the finally block closes the
        /// splash screen if it is still active.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            try
            {
                #region UnHandledException

                // The handlers are attached first so that exceptions escaping later UI-thread work
                // reach HandleException; the display flag is still false at this point.
                Current.DispatcherUnhandledException += Current_DispatcherUnhandledException;
                Current.SessionEnding += Current_SessionEnding;

                #endregion

                // The formatting culture is fixed before any settings are loaded or parsed.
                Current.Dispatcher.Thread.CurrentCulture = LibCulture.GetMLDefaultCulture();

                #region 設定読込み

                // Load failures are kept as message text rather than reported here, because
                // reporting through Manager.Instance needs the Manager singleton, which is created
                // only after option parsing.
                string sErrorMaintenanceSettings = string.Empty;

                MaintenanceSettings oMaintenanceSettings = null;

                // 言語名で初期化
                string sLanguageName = Current.Dispatcher.Thread.CurrentUICulture.Name;

                try
                {
                    // On failure the settings stay null and the language keeps the current UI
                    // culture name, so the culture below is still set before the failure is
                    // reported.
                    oMaintenanceSettings = MaintenanceSettings.Load();
                    sLanguageName = oMaintenanceSettings.LanguageName;
                }
                catch (Exception ex)
                {
                    sErrorMaintenanceSettings = ex.Message;
                }

                // 多言語対応方式を組込み
                string sLanguageFolder = LibCulture.GetCultureFolderName(Path.GetDirectoryName(new System.Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath), sLanguageName);

                // The UI culture comes from the language folder found beside the executable. It
                // must be set before the string resources load and before the worker tasks start,
                // because the tasks copy it.
                Current.Dispatcher.Thread.CurrentUICulture = new CultureInfo(sLanguageFolder);

                //サーバー設定はファイルから
                string sErrorServerSettings = string.Empty;
                ServerConnectionSettings oServerConnentionSettings = null;
                try
                {
                    oServerConnentionSettings = ServerConnectionSettings.Load();
                }
                catch (Exception ex)
                {
                    sErrorServerSettings = ex.Message;
                }

                //WPFデフォルトフォントをWindows標準（Meiryoよりも前に）にする。
                this.Resources["AppFontFamily"] = new FontFamily(
                    WindowsEudcSettings.GetInstance().GetFontFamilyName((SystemFonts.MessageFontFamily.Source))
                );


                //Resource用意
                StringResourceManager.Load(); //<-ここでLoadしないとXAML上のBindingがロードされない

                #region 施策工数を効率的に遂行する為の一時対応

                // Any exception from this assignment is swallowed, including the one raised when
                // the maintenance settings failed to load and are null.
                try
                {
                    //SAS API呼出しログ出力
                    SasManager.Instance.LogOutputEnabled = oMaintenanceSettings.DebugSettings.LogSASAPICalls;
                }
                catch
                {
                    //無いバージョン・DLLにも対応
                }
                #endregion

                #endregion

                #region 起動オプション

                var opt = new CommandLineArgsParser();
                string sErrorMessage = string.Empty;
                // A parse failure is only logged before shutting down; no message is shown because
                // the Manager singleton and the display flag are not set up yet.
                if (!opt.Parse(out sErrorMessage))
                {
                    ExceptionLog.OutPut(new ArgumentException(sErrorMessage));
                    Shutdown();
                    return;
                }

                #endregion

                #region イベント設定関係の設定

                if (!opt.IsPrintOut && !opt.IsPrintOutCloudPrinter)
                {
                    m_bIsShowExceptionMessage = true;
                }
                else
                {
                    m_bIsShowExceptionMessage = false;
                }

                #endregion

                #region 早くスプラッシュを表示

                // The splash appears early so it covers the slow initialisation below. It is
                // skipped in print-out and startup modes, but a cloud-printer run still shows it.
                if (!opt.IsPrintOut && !opt.IsStartupMode)
                {
                    DevExpress.Xpf.Core.DXSplashScreen.Show<MLSplashScreenWindow>();
                }

                #endregion


                //シングルトン発動
                Manager.Create(!opt.IsPrintOut && !opt.IsPrintOutCloudPrinter);

                // Settings that hold no print taxes offer the two default ones on the tax-rate buttons.
                if (oMaintenanceSettings != null && oMaintenanceSettings.PrintTaxes != null && oMaintenanceSettings.PrintTaxes.Count == 0) oMaintenanceSettings.PrintTaxes.Initialize();

                // Assigned before the load-error check, so a failed load leaves the manager
                // holding null until shutdown.
                Manager.App.MaintenanceSettings = oMaintenanceSettings;

                #region 読込みチェック1

                // A maintenance-settings failure is shown only in interactive runs, unlike the
                // server-settings failure below, which is shown in every mode.
                if (!string.IsNullOrEmpty(sErrorMaintenanceSettings))
                {
                    ExceptionLog.OutPut(new System.InvalidOperationException(sErrorMaintenanceSettings));
                    if (m_bIsShowExceptionMessage) Manager.Instance.ShowInitialError(sErrorMaintenanceSettings);
                    //Initialize失敗を通知
                    Shutdown();
                    return;
                }

                #endregion

                Manager.App.ServerConnectionSettings = oServerConnentionSettings;

                #region 読込みチェック2

                if (!string.IsNullOrEmpty(sErrorServerSettings))
                {
                    ExceptionLog.OutPut(new System.InvalidOperationException(sErrorServerSettings));
                    Manager.Instance.ShowInitialError(sErrorServerSettings);
                    //Initialize失敗を通知
                    Shutdown();
                    return;
                }

                #endregion

                //表示用のUI部品の設定
                Manager.CreateUIElement();

                #region シングルトンのInitalize

                Task taskAppInitializer = null;
                bool bAppResult = false;
                string sAppError = string.Empty;

                // Each initialiser runs on its own task and first copies both dispatcher-thread
                // cultures, because pool threads do not carry them. Each task writes its own
                // result flag and error text into locals captured by its lambda, which are read
                // only after Task.WaitAll.
                taskAppInitializer = Task.Factory.StartNew(
                
                () =>
                {
                    //条件の引き継ぎ
                    Thread.CurrentThread.CurrentCulture = Current.Dispatcher.Thread.CurrentCulture;
                    Thread.CurrentThread.CurrentUICulture = Current.Dispatcher.Thread.CurrentUICulture;

                    // Failure is reported through the return value and the out message. An
                    // exception thrown here instead surfaces from Task.WaitAll as an
                    // AggregateException and lands in the outer catch.
                    bAppResult = Manager.App.Initialize(out sAppError);

                });

                //【プリンタ】
                Task taskPrinterInitializer = null;
                bool bPrinterResult = false;
                string sPrinterError = string.Empty;

                taskPrinterInitializer = Task.Factory.StartNew(
                                
                () =>
                {
                    //条件の引き継ぎ
                    Thread.CurrentThread.CurrentCulture = Current.Dispatcher.Thread.CurrentCulture;
                    Thread.CurrentThread.CurrentUICulture = Current.Dispatcher.Thread.CurrentUICulture;

                    bPrinterResult = Manager.Printer.Initialize(out sPrinterError);

                });

                //【ファイルの入力】
                Task taskFileInitializer = null;
                bool bFileResult = false;
                string sFileError = string.Empty;

                taskFileInitializer = Task.Factory.StartNew(
                                
                () =>
                {
                    //条件の引き継ぎ
                    Thread.CurrentThread.CurrentCulture = Current.Dispatcher.Thread.CurrentCulture;
                    Thread.CurrentThread.CurrentUICulture = Current.Dispatcher.Thread.CurrentUICulture;

                    bFileResult = Manager.File.Initialize(out sFileError);

                });

                //【印刷の入力】
                Task taskPrintInitializer = null;
                bool bPrintResult = false;
                string sPrintError = string.Empty;

                taskPrintInitializer = Task.Factory.StartNew(
                                
                () =>
                {
                    //条件の引き継ぎ
                    Thread.CurrentThread.CurrentCulture = Current.Dispatcher.Thread.CurrentCulture;
                    Thread.CurrentThread.CurrentUICulture = Current.Dispatcher.Thread.CurrentUICulture;

                    bPrintResult = Manager.Print.Initialize(out sPrintError);
                });

                //【基準日設定の入力】
                Task taskDateInitializer = null;
                bool bDateResult = false;
                string sDateError = string.Empty;

                taskDateInitializer = Task.Factory.StartNew(
                                
                () =>
                {
                    //条件の引き継ぎ
                    Thread.CurrentThread.CurrentCulture = Current.Dispatcher.Thread.CurrentCulture;
                    Thread.CurrentThread.CurrentUICulture = Current.Dispatcher.Thread.CurrentUICulture;

                    bDateResult = Manager.Date.Initialize(out sDateError);

                });

                //【プレビュー】
                Task taskPreviewInitializer = null;
                bool bPreviewResult = false;
                string sPreviewError = string.Empty;

                taskPreviewInitializer = Task.Factory.StartNew(
                                
                () =>
                {
                    //条件の引き継ぎ
                    Thread.CurrentThread.CurrentCulture = Current.Dispatcher.Thread.CurrentCulture;
                    Thread.CurrentThread.CurrentUICulture = Current.Dispatcher.Thread.CurrentUICulture;

                    bPreviewResult = Manager.Preview.Initialize(out sPreviewError);

                });

                //【入力データ】
                Task taskInDataInitializer = null;
                bool bInDataResult = false;
                string sInDataError = string.Empty;

                taskInDataInitializer = Task.Factory.StartNew(
                                
                () =>
                {
                    //条件の引き継ぎ
                    Thread.CurrentThread.CurrentCulture = Current.Dispatcher.Thread.CurrentCulture;
                    Thread.CurrentThread.CurrentUICulture = Current.Dispatcher.Thread.CurrentUICulture;

                    bInDataResult = Manager.InternalData.Initialize(out sInDataError);

                });

                //【レイアウトの選択】
                Task taskLayListInitializer = null;
                bool bLayListResult = false;
                string sLayListError = string.Empty;

                taskLayListInitializer = Task.Factory.StartNew(
                                
                () =>
                {
                    //条件の引き継ぎ
                    Thread.CurrentThread.CurrentCulture = Current.Dispatcher.Thread.CurrentCulture;
                    Thread.CurrentThread.CurrentUICulture = Current.Dispatcher.Thread.CurrentUICulture;

                    bLayListResult = Manager.LayoutList.Initialize(out sLayListError);

                });

                //【エラー情報の取得】
                Task taskErrorInitializer = null;
                bool bErrorResult = false;
                string sErrorError = string.Empty;

                taskErrorInitializer = Task.Factory.StartNew(
                                
                () =>
                {
                    //条件の引き継ぎ
                    Thread.CurrentThread.CurrentCulture = Current.Dispatcher.Thread.CurrentCulture;
                    Thread.CurrentThread.CurrentUICulture = Current.Dispatcher.Thread.CurrentUICulture;

                    bErrorResult = Manager.Error.Initialize(out sErrorError);

                });

                //【ログ情報の取得】
                Task taskLogInitializer = null;
                bool bLogResult = false;
                string sLogError = string.Empty;

                taskLogInitializer = Task.Factory.StartNew(
                                
                () =>
                {
                    //条件の引き継ぎ
                    Thread.CurrentThread.CurrentCulture = Current.Dispatcher.Thread.CurrentCulture;
                    Thread.CurrentThread.CurrentUICulture = Current.Dispatcher.Thread.CurrentUICulture;

                    bLogResult = Manager.Log.Initialize(out sLogError);

                });

                //【テンキー】
                Task taskNumericKeyInitializer = null;
                bool bNumericKeyResult = false;
                string sNumericKeyError = string.Empty;

                taskNumericKeyInitializer = Task.Factory.StartNew(
                                
                () =>
                {
                    //条件の引き継ぎ
                    Thread.CurrentThread.CurrentCulture = Current.Dispatcher.Thread.CurrentCulture;
                    Thread.CurrentThread.CurrentUICulture = Current.Dispatcher.Thread.CurrentUICulture;

                    bNumericKeyResult = Manager.NumericKey.Initialize(out sNumericKeyError);
                });

                bool bInputResult = false;
                string sInputError = string.Empty;

                // The input manager initialises synchronously on the UI thread while the tasks
                // run, which is why it has no task in the WaitAll list.
                bInputResult = Manager.Input.Initialize(out sInputError);

                //ここは容赦なく同期を取る
                Task.WaitAll(taskAppInitializer,
                    taskPrinterInitializer,
                    taskFileInitializer,
                    taskPrintInitializer,
                    taskDateInitializer,
                    taskPreviewInitializer,
                    taskInDataInitializer,
                    taskLayListInitializer,
                    taskErrorInitializer,
                    taskLogInitializer,
                    taskNumericKeyInitializer);

                #region 1回だけ行うもの（ユーザーごとの起動操作対応により、ここへ移設　2015/1/21
                // Event wiring runs once, after every task has finished and before any result is
                // checked, so it runs even when an initialiser reported failure. App, Printer,
                // File and Print get no InitializeEvents call here.
                Manager.Date.InitializeEvents();
                Manager.Preview.InitializeEvents();
                Manager.InternalData.InitializeEvents();
                Manager.LayoutList.InitializeEvents();
                Manager.Error.InitializeEvents();
                Manager.Log.InitializeEvents();
                Manager.Input.InitializeEvents();
                Manager.NumericKey.InitializeEvents();
                #endregion

                // The main window is built before the results are checked; if startup stops
                // afterwards, the finally block may close it.
                Manager.App.MainWindow = Manager.Window.InitializeMain();

                #region 読込みチェック3

                // Results are checked in a fixed order: App, Printer, File, Input, Print, Date,
                // Preview, InternalData, LayoutList, Error, Log, NumericKey. Only the first
                // failure is logged and reported, so if both File and Log fail, only the File
                // message appears.
                if (!bAppResult)
                {
                    ExceptionLog.OutPut(new System.InvalidOperationException(sAppError));
                    if (m_bIsShowExceptionMessage) Manager.Instance.ShowInitialError(sAppError);
                    //Initialize失敗を通知
                    Shutdown();
                    return;
                }

                if (!bPrinterResult)
                {
                    ExceptionLog.OutPut(new System.InvalidOperationException(sPrinterError));
                    if (m_bIsShowExceptionMessage) Manager.Instance.ShowInitialError(sPrinterError);
                    //Initialize失敗を通知
                    Shutdown();
                    return;
                }
                if (!bFileResult)
                {
                    ExceptionLog.OutPut(new System.InvalidOperationException(sFileError));
                    if (m_bIsShowExceptionMessage) Manager.Instance.ShowInitialError(sFileError);
                    //Initialize失敗を通知
                    Shutdown();
                    return;
                }
                if (!bInputResult)
                {
                    ExceptionLog.OutPut(new System.InvalidOperationException(sInputError));
                    if (m_bIsShowExceptionMessage) Manager.Instance.ShowInitialError(sInputError);
                    //Initialize失敗を通知
                    Shutdown();
                    return;
                }
                if (!bPrintResult)
                {
                    ExceptionLog.OutPut(new System.InvalidOperationException(sPrintError));
                    if (m_bIsShowExceptionMessage) Manager.Instance.ShowInitialError(sPrintError);
                    //Initialize失敗を通知
                    Shutdown();
                    return;
                }
                if (!bDateResult)
                {
                    ExceptionLog.OutPut(new System.InvalidOperationException(sDateError));
                    if (m_bIsShowExceptionMessage) Manager.Instance.ShowInitialError(sDateError);
                    //Initialize失敗を通知
                    Shutdown();
                    return;
                }
                if (!bPreviewResult)
                {
                    ExceptionLog.OutPut(new System.InvalidOperationException(sPreviewError));
                    if (m_bIsShowExceptionMessage) Manager.Instance.ShowInitialError(sPreviewError);
                    //Initialize失敗を通知
                    Shutdown();
                    return;
                }
                if (!bInDataResult)
                {
                    ExceptionLog.OutPut(new System.InvalidOperationException(sInDataError));
                    if (m_bIsShowExceptionMessage) Manager.Instance.ShowInitialError(sInDataError);
                    //Initialize失敗を通知
                    Shutdown();
                    return;
                }
                if (!bLayListResult)
                {
                    ExceptionLog.OutPut(new System.InvalidOperationException(sLayListError));
                    if (m_bIsShowExceptionMessage) Manager.Instance.ShowInitialError(sLayListError);
                    //Initialize失敗を通知
                    Shutdown();
                    return;
                }
                if (!bErrorResult)
                {
                    ExceptionLog.OutPut(new System.InvalidOperationException(sErrorError));
                    if (m_bIsShowExceptionMessage) Manager.Instance.ShowInitialError(sErrorError);
                    //Initialize失敗を通知
                    Shutdown();
                    return;
                }
                if (!bLogResult)
                {
                    ExceptionLog.OutPut(new System.InvalidOperationException(sLogError));
                    if (m_bIsShowExceptionMessage) Manager.Instance.ShowInitialError(sLogError);
                    //Initialize失敗を通知
                    Shutdown();
                    return;
                }
                if (!bNumericKeyResult)
                {
                    ExceptionLog.OutPut(new System.InvalidOperationException(sNumericKeyError));
                    if (m_bIsShowExceptionMessage) Manager.Instance.ShowInitialError(sNumericKeyError);
                    //Initialize失敗を通知
                    Shutdown();
                    return;
                }

                #endregion

                #endregion

                #region ライセンス認証読込み

                string sErrorLicenseSettings = string.Empty;
                LicenseAuthenticationSettings oLicenseAuthenticationSettings = null;

                try
                {
                    // License settings load only after every sub-manager succeeded, and a load
                    // failure is shown whatever the print options.
                    oLicenseAuthenticationSettings = LicenseAuthenticationSettings.Load();
                }
                catch (Exception ex)
                {
                    sErrorLicenseSettings = ex.Message;
                }

                //ライセンス認証設定の読み込みエラーがあれば、終了する。
                if (!string.IsNullOrEmpty(sErrorLicenseSettings))
                {
                    ExceptionLog.OutPut(new System.InvalidOperationException(sErrorLicenseSettings));
                    Manager.Instance.ShowInitialError(sErrorLicenseSettings);
                    //Initialize失敗を通知
                    Shutdown();
                    return;
                }


                Manager.App.LicenseAuthenticationSettings = oLicenseAuthenticationSettings;

                #region CloudPrinter専用クライアントのマルチが設定されていれば、マネージャーを生成
                Manager.App.SetSasClpManager();
                #endregion


                //未認証であれば、認証チェックを行う。
                if (!Manager.App.IsExecutedAuthenticate &&
                    Manager.App.AuthorizeLicenseAndErrorCheck() != EnumResult.OK)
                {
                    // The && short-circuit skips AuthorizeLicenseAndErrorCheck when authentication
                    // was already executed. Any result other than OK shuts down without logging
                    // anything here.
                    Shutdown();
                    return;
                }

                #endregion

                #region エディションの認証

                // An edition that may not start stops the app except in startup mode, where the
                // result is ignored; the error text reuses the variable from option parsing.
                if (!Manager.App.CanStartUpEdition(out sErrorMessage) && !opt.IsStartupMode)
                {
                    ExceptionLog.OutPut(new System.InvalidOperationException(sErrorMessage));
                    if (m_bIsShowExceptionMessage) MessageBoxBase.ShowWarnningLevelMessage(sErrorMessage, MessageBoxButton.OK, null, "#AppName#");
                    Shutdown();
                    return;
                }

                #endregion

                //設定ファイルからMainWindowに渡す値を取得
                SetWindowSettingsParam();

                Manager.NumericKey.InitializeNumericKey();

                #region 基準日設定画面表示

                //基準日設定表示
                if (Manager.App.OptionData.OtherSettings.IsSetupBaseDate
                    && !opt.IsPrintOut
                    && !opt.IsStartupMode
                    && !opt.IsPrintOutCloudPrinter)
                {
                    //基準日設定画面表示処理
                    if (Manager.App.EditDefault() == EnumResult.Cancel)
                    {
                        // The base-date dialog appears only when it is enabled in the options and
                        // no print or startup mode is active. Cancelling it ends the app;
                        // otherwise the chosen date becomes the Date manager's base date.
                        Shutdown();
                        return;
                    }

                    //DefaultDataにある基準日を設定する
                    Manager.Date.BaseDate = Manager.App.Default.BaseDate;
                }
                #endregion

                //起動モードの時は非表示。
                bool IsShowWindow = !opt.IsStartupMode;

                //印刷時・起動モードの時は完了メッセージを表示しない
                bool IsHideComplateMessage = opt.IsPrintOut || opt.IsStartupMode || opt.IsPrintOutCloudPrinter;

                // Startup mode builds but hides the main window, and print and startup modes
                // suppress the completion message; a false return ends the app.
                if (!Manager.Window.ShowMain(IsShowWindow, IsHideComplateMessage))
                {
                    Shutdown();
                    return;
                }

                // コマンドの入力可否チェック
                Manager.Window.MainViewModel.FileCommand.AllCommandCanExecute();
                Manager.Window.MainViewModel.HomeCommand.AllCommandCanExecute();
                Manager.Window.MainViewModel.ViewCommand.AllCommandCanExecute();
                Manager.Window.MainViewModel.HelpCommand.AllCommandCanExecute();

                // Only a work-window command deriving from MainCmdBase is invalidated; a null
                // command fails the is test, so nothing is called.
                if (Manager.Window.MainViewModel.WorkWindowCommand is MainCmdBase && Manager.Window.MainViewModel.WorkWindowCommand != null)
                {
                    (Manager.Window.MainViewModel.WorkWindowCommand as MainCmdBase).AllCommandCanInvalid();
                }

                //コマンドの実行可否を更新
                Manager.Window.RefreshAllCanExecute();

                // The base handler raises the Startup event only after the main window is shown
                // and the command states are refreshed.
                base.OnStartup(e);

                #region 起動オプションの対応

                bool bIsSucceeded = false;
                // The requested command-line action runs last. The app shuts down when it succeeds
                // or when either print-out mode was requested; otherwise it stays open with the
                // main window.
                opt.Run(out bIsSucceeded);

                if (bIsSucceeded || opt.IsPrintOut || opt.IsPrintOutCloudPrinter)
                {
                    Shutdown();
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Catches anything thrown during startup, including an AggregateException from
                // Task.WaitAll; display follows the same flag as other errors.
                Manager.App.HandleException(ex, m_bIsShowExceptionMessage);

            }
            finally
            {
                // Runs on every exit path, including the early returns, so the splash is closed
                // whenever it is still active.
                if (DevExpress.Xpf.Core.DXSplashScreen.IsActive)
                {
                    DevExpress.Xpf.Core.DXSplashScreen.Close();
                }

                // Closes the main window built by InitializeMain when the manager has it set and
                // IsCreateUIElement is false.
                if (Manager.App != null
                    && Manager.App.IsCreateUIElement == false
                    && Manager.App.MainWindow != null)
                {
                    Manager.App.MainWindow.Close();
                }
            }
        }

        #endregion

        /// <summary>
        /// セッション失効イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Current_SessionEnding(object sender, SessionEndingCancelEventArgs e)
        {
            // Closes the main window and then cancels the session end. If there is no main window,
            // Close throws, the catch swallows it and Cancel stays false, so the session ends
            // normally.
            try
            {
                System.Windows.Application.Current.MainWindow.Close();
                e.Cancel = true;
            }
            catch
            {
            }
        }

        /// <summary>
        /// UIスレッドハンドルされなかった例外処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Current_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                // Routes the exception to the same handler as startup; if that handler throws, the
                // raw message is shown instead, and only in interactive runs.
                Manager.App.HandleException(e.Exception, m_bIsShowExceptionMessage);
            }
            catch
            {
                if (m_bIsShowExceptionMessage) MessageBoxBase.ShowErrorLevelMessage(e.Exception.Message, MessageBoxButton.OK, null, "#AppName#");
            }
        }


        /// <summary>
        /// 設定ファイルから取得した値をMainWindowのViewModelに渡す
        /// </summary>
        private void SetWindowSettingsParam()
        {
            // Copies the date picker's popup and dialog sizes from the window settings, and does
            // nothing when the Date view or its view model was not created.
            if (Manager.Date.DateView != null && Manager.Date.DateView.ViewModel != null)
            {
                Manager.Date.DateView.ViewModel.PopupWidth = Manager.App.WindowSettings.SizeSettings.DateTimePopupWidth;
                Manager.Date.DateView.ViewModel.PopupHeight = Manager.App.WindowSettings.SizeSettings.DateTimePopupHeight;
                Manager.Date.DateView.ViewModel.DialogWidth = Manager.App.WindowSettings.SizeSettings.DateTimeDialogWidth;
                Manager.Date.DateView.ViewModel.DialogHeight = Manager.App.WindowSettings.SizeSettings.DateTimeDialogHeight;
                Manager.Date.DateView.UpdatePopupCalendarSize();
            }
        }
    }


}
