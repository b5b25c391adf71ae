/*
 * Starts the WPF application, builds and initializes the shared managers, and tears them down on
 * exit. OnStartup runs a fixed sequence: culture and settings loading, string resources, manager
 * creation, a single-instance check through a named mutex, parallel manager initialization,
 * license and edition checks, opening the startup file and showing the main window. Each failure
 * path shows or logs an error, calls Shutdown and returns, and a finally block closes the splash
 * screen. OnExit disposes the managers and releases the mutex if this process holds it, while
 * handlers registered first in OnStartup deal with unhandled dispatcher exceptions and session
 * ending.
 */
namespace MLPresetPrint
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Threading;
    using DevExpress.Xpf.Core;
    using TELRIVIA.MLV5;
    using TELRIVIA.MLV5.Common;
    using TELRIVIA.MLV5.Common.App;
    using TELRIVIA.MLV5.Common.App.Data;
    using TELRIVIA.MLV5.Common.App.Data.Log;
    using TELRIVIA.MLV5.Common.CloudPrinter;
    using TELRIVIA.MLV5.Common.Transfer;
    using Manager = TELRIVIA.MLV5.MLPresetPrint.Manager;

    /// <summary>
    /// Appクラス：アプリケーション
    /// </summary>
    public partial class App : Application
    {
        #region メンバ

        /// <summary>ミューテックス名</summary>
        private static string m_sMutexName = "Global\\TELRIVIA.MLV6.MLPresetPrint";

        /// <summary>二重起動防止用ミューテックス</summary>
        private static Mutex m_oAplMutexObject = null;

        #endregion

        #region メソッド

        /// <summary>
        /// エントリポイント
        /// </summary>
        [STAThread]
        public static void Main()
        {
            var oApp = new App();
            oApp.InitializeComponent();

            // ウィンドウ既定スタイル 設定
            FrameworkElement.StyleProperty.OverrideMetadata(typeof(Window), new FrameworkPropertyMetadata { DefaultValue = oApp.FindResource(typeof(Window)) });

            // The style override above must be set before Run, because windows created during
            // OnStartup take their default Style from it. FindResource throws if no resource is
            // keyed by the Window type, so InitializeComponent has to load the application
            // resources first.
            oApp.Run();
        }

        /// <summary>
        /// 起動時 処理
        /// </summary>
        /// <param name="e">起動イベント引数</param>
        protected override void OnStartup(StartupEventArgs e)
        {
            try
            {
                // 例外・セッション終了 イベント登録
                Application.Current.DispatcherUnhandledException += this.Current_DispatcherUnhandledException;
                // Both handlers are attached before anything else, so an unhandled dispatcher
                // exception or a logoff after startup goes through the handlers further down.
                Application.Current.SessionEnding += this.Current_SessionEnding;

                // カルチャ 設定
                var oDispatcherThread = Application.Current.Dispatcher.Thread;
                // The formatting culture comes from LibCulture alone. Only the UI culture set
                // below depends on the maintenance settings.
                oDispatcherThread.CurrentCulture = LibCulture.GetMLDefaultCulture();

                // メンテナンス設定 読込
                var sMaintenanceError = string.Empty;
                MaintenanceSettings oMaintenanceSettings = null;
                // The language defaults to the current UI culture name and is replaced only if the
                // maintenance settings load.
                var sLanguageName = oDispatcherThread.CurrentUICulture.Name;
                try
                {
                    oMaintenanceSettings = MaintenanceSettings.Load();
                    sLanguageName = oMaintenanceSettings.LanguageName;
                }
                catch (Exception oException)
                {
                    // Load errors are only recorded here and reported later through
                    // CheckInitializeResult, once the managers exist. The settings stay null in
                    // that case.
                    sMaintenanceError = oException.Message;
                }

                // 表示言語 設定
                var sAssemblyDirectory = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath);
                // LibCulture derives the culture name from the assembly folder and the language
                // name. The result becomes the dispatcher thread's UI culture and is later copied
                // to the worker threads in StartInitialize.
                oDispatcherThread.CurrentUICulture = new CultureInfo(LibCulture.GetCultureFolderName(sAssemblyDirectory, sLanguageName));

                // サーバー接続設定 読込
                var sServerConnectionError = string.Empty;
                ServerConnectionSettings oServerConnectionSettings = null;
                try
                {
                    oServerConnectionSettings = ServerConnectionSettings.Load();
                }
                catch (Exception oException)
                {
                    // Follows the same deferred-error pattern as the maintenance settings.
                    sServerConnectionError = oException.Message;
                }

                // フォント 設定
                this.Resources["AppFontFamily"] = new FontFamily(WindowsEudcSettings.GetInstance().GetFontFamilyName(SystemFonts.MessageFontFamily.Source));

                // 文字列リソース 読込
                StringResourceManager.Load();
                TELRIVIA.MLV5.MLPresetPrint.Input.StringResource.Load();

                // マネージャ 生成
                Manager.Create();

                // The maintenance settings are stored even when they are null, before their error
                // is checked. A failure here stops startup before the server settings are
                // examined.
                Manager.App.MaintenanceSettings = oMaintenanceSettings;
                if (!this.CheckInitializeResult(string.IsNullOrEmpty(sMaintenanceError), sMaintenanceError))
                {
                    return;
                }

                Manager.App.ServerConnectionSettings = oServerConnectionSettings;
                if (!this.CheckInitializeResult(string.IsNullOrEmpty(sServerConnectionError), sServerConnectionError))
                {
                    return;
                }

                // UI elements are built before the single-instance check, so a second instance
                // also constructs them before it shuts down.
                Manager.CreateUIElement();

                // 二重起動 判定
                m_oAplMutexObject = new Mutex(false, m_sMutexName);
                // WaitOne with a zero timeout does not block, and false means another process owns
                // the mutex. The Global\ prefix puts the name in the machine-wide namespace, so
                // instances in other user sessions also count.
                if (!m_oAplMutexObject.WaitOne(0, false))
                {
                    // On a duplicate start the handle is closed and the field is set to null, so
                    // OnExit does not try to release a mutex this process never owned.
                    m_oAplMutexObject.Close();
                    m_oAplMutexObject.Dispose();
                    m_oAplMutexObject = null;
                    Manager.Instance.ShowDualStartUpError();
                    this.Shutdown();
                    return;
                }

                // スプラッシュ 表示
                DXSplashScreen.Show<TELRIVIA.MLV5.MLPresetPrint.MLSplashScreenWindow>(WindowStartupLocation.CenterScreen, null, SplashScreenClosingMode.Default);

                // 各マネージャ 初期化（並列）
                var oAppTask = StartInitialize(Manager.App);
                // These ten managers begin initializing on thread-pool tasks, all started before
                // any of them is awaited. Each Initialize call runs off the UI thread.
                var oPrinterTask = StartInitialize(Manager.Printer);
                var oFileTask = StartInitialize(Manager.File);
                var oPreviewTask = StartInitialize(Manager.Preview);
                var oPrintTask = StartInitialize(Manager.Print);
                var oDateTask = StartInitialize(Manager.Date);
                var oErrorTask = StartInitialize(Manager.Error);
                var oLogTask = StartInitialize(Manager.Log);
                var oInputTask = StartInitialize(Manager.Input);
                var oNumericKeyTask = StartInitialize(Manager.NumericKey);

                // プリセット 初期化
                string sPresetError;
                // Preset is not among the tasks: it initializes on the calling thread while the
                // tasks run, and its result is checked together with theirs below.
                var bPresetResult = Manager.Preset.Initialize(out sPresetError);

                // Blocks until every task finishes. If any Initialize throws, WaitAll throws an
                // AggregateException, which reaches the outer catch.
                Task.WaitAll(oAppTask, oPrinterTask, oFileTask, oPreviewTask, oPrintTask, oDateTask, oErrorTask, oLogTask, oInputTask, oNumericKeyTask);

                // イベント 初期化
                Manager.App.InitializeEvents();
                // Events are wired only after all initialization has finished but before the
                // results are examined, so they are wired even if a check below then fails.
                Manager.Date.InitializeEvents();
                Manager.Preset.InitializeEvents();
                Manager.NumericKey.InitializeEvents();

                // メインウィンドウ 初期化
                Manager.App.MainWindow = Manager.Window.InitializeMain();

                // 初期化結果 判定
                if (!this.CheckInitializeResult(oAppTask.Result)
                    || !this.CheckInitializeResult(oPrinterTask.Result)
                    || !this.CheckInitializeResult(oFileTask.Result)
                    || !this.CheckInitializeResult(oInputTask.Result)
                    || !this.CheckInitializeResult(bPresetResult, sPresetError)
                    || !this.CheckInitializeResult(oPreviewTask.Result)
                    || !this.CheckInitializeResult(oPrintTask.Result)
                    || !this.CheckInitializeResult(oDateTask.Result)
                    || !this.CheckInitializeResult(oErrorTask.Result)
                    || !this.CheckInitializeResult(oLogTask.Result)
                    || !this.CheckInitializeResult(oNumericKeyTask.Result))
                {
                    // Results are checked in this fixed order, which differs from the start order.
                    // The || chain stops at the first failure, so only that error is logged and
                    // shown.
                    return;
                }

                // Reaching this point means every manager initialized. The date and numeric-key
                // view models are enabled only now.
                Manager.Preview.ChangePreviewType();
                Manager.Date.ViewModel.IsEnabled = true;
                Manager.NumericKey.ViewModel.IsEnabled = true;

                // ライセンス認証設定 読込
                var sLicenseError = string.Empty;
                LicenseAuthenticationSettings oLicenseSettings = null;
                try
                {
                    oLicenseSettings = LicenseAuthenticationSettings.Load();
                }
                catch (Exception oException)
                {
                    sLicenseError = oException.Message;
                }

                // License settings are loaded only after the main window has been initialized. A
                // load error shuts down through CheckInitializeResult, and the settings are stored
                // only when loading succeeded.
                if (!this.CheckInitializeResult(string.IsNullOrEmpty(sLicenseError), sLicenseError))
                {
                    return;
                }

                Manager.App.LicenseAuthenticationSettings = oLicenseSettings;

                // クラウドライセンスの場合 (the license check below relies on the cloud client)
                Manager.App.SetSasClpManager();

                // ライセンス 認証
                if (Manager.App.AuthorizeLicenseAndErrorCheck() != EnumResult.OK)
                {
                    // A non-OK authorization result shuts down without any message from this
                    // method.
                    this.Shutdown();
                    return;
                }

                Manager.Window.UpdateMainWindowTitle();

                // エディション 判定
                string sEditionMessage;
                if (!Manager.App.CanStartUpEdition(out sEditionMessage))
                {
                    // The edition message is both logged as an exception and shown to the user
                    // before shutdown.
                    ExceptionLog.OutPut(new InvalidOperationException(sEditionMessage));
                    TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(sEditionMessage, MessageBoxButton.OK, null, "#AppName#");
                    this.Shutdown();
                    return;
                }

                // Applies the saved date/time popup and dialog sizes to the date view, after the
                // license and edition checks have passed.
                this.SetWindowSettingsParam();

                // 起動時ファイル オープン
                if (Manager.File.OpenOnStartup() != EnumResult.OK)
                {
                    // A failed startup-file open ends the application before the main window is
                    // shown.
                    this.Shutdown();
                    return;
                }

                Manager.Preset.UpdateOpenedPresetDataView();
                Manager.NumericKey.InitializeNumericKey();

                // メインウィンドウ 表示
                if (!Manager.Window.ShowMain())
                {
                    this.Shutdown();
                    return;
                }

                // コマンド実行可否 更新
                Manager.Window.MainViewModel.FileCommand.AllCommandCanExecute();
                // Command availability is recomputed only after the main window is shown and the
                // startup file is open, so the commands reflect the loaded state.
                Manager.Window.MainViewModel.HomeCommand.AllCommandCanExecute();
                Manager.Window.MainViewModel.EditCommand.AllCommandCanExecute();
                Manager.Window.MainViewModel.ViewCommand.AllCommandCanExecute();
                Manager.Preset.PresetDataViewModel.AllCommandCanExecute();
                Manager.Window.RefreshAllCanExecute();

                // base.OnStartup, and with it the Startup event, is reached only after the whole
                // sequence succeeded. None of the early-return paths get here.
                base.OnStartup(e);

                // Focus is set last, once the window is visible and its commands are refreshed.
                Manager.Preset.PresetDataViewModel.SetFocusCommand.Execute(null);
            }
            catch (Exception oException)
            {
                // Any exception from the sequence, including an AggregateException from WaitAll,
                // is passed to the App manager. The managers are then disposed and the app shuts
                // down.
                Manager.App.HandleException(oException, true);
                DisposeManagers();
                this.Shutdown();
            }
            finally
            {
                // スプラッシュ 終了
                if (DXSplashScreen.IsActive)
                {
                    // The finally block runs on every return path above, including a duplicate
                    // start and failed checks, so the splash is closed whichever way startup ends.
                    DXSplashScreen.Close();
                }
            }
        }

        /// <summary>
        /// 終了時 処理
        /// </summary>
        /// <param name="e">終了イベント引数</param>
        protected override void OnExit(ExitEventArgs e)
        {
            // base.OnExit runs first, so Exit event handlers run before the managers are disposed.
            base.OnExit(e);

            try
            {
                DisposeManagers();

                if (m_oAplMutexObject != null)
                {
                    // The field is non-null only if this process acquired the mutex in OnStartup.
                    // ReleaseMutex must be called from the owning thread, which here is the
                    // dispatcher thread that called WaitOne.
                    m_oAplMutexObject.ReleaseMutex();
                }
            }
            finally
            {
                if (m_oAplMutexObject != null)
                {
                    // Closing the handle in finally happens even if disposing the managers or
                    // releasing the mutex throws.
                    m_oAplMutexObject.Close();
                    m_oAplMutexObject = null;
                }
            }
        }

        /// <summary>
        /// マネージャ初期化 開始 処理
        /// </summary>
        /// <param name="oManager">マネージャ</param>
        /// <returns>初期化タスク</returns>
        private static Task<InitializeResult> StartInitialize(CommonManagerBase oManager)
        {
            return Task.Factory.StartNew(() =>
            {
                // Worker threads do not take on the cultures set on the dispatcher thread, so both
                // are copied before Initialize runs.
                Thread.CurrentThread.CurrentCulture = Application.Current.Dispatcher.Thread.CurrentCulture;
                Thread.CurrentThread.CurrentUICulture = Application.Current.Dispatcher.Thread.CurrentUICulture;

                string sError;
                var bResult = oManager.Initialize(out sError);
                // Exceptions from Initialize are not caught here. They propagate through the task
                // and come out of WaitAll.
                return new InitializeResult { Result = bResult, Error = sError };
            });
        }

        /// <summary>
        /// 初期化結果 判定 処理
        /// </summary>
        /// <param name="oResult">初期化結果</param>
        /// <returns>[true]成功/[false]失敗</returns>
        private bool CheckInitializeResult(InitializeResult oResult)
        {
            return this.CheckInitializeResult(oResult.Result, oResult.Error);
        }

        /// <summary>
        /// 初期化結果 判定 処理
        /// 
        /// ※失敗時はエラーを表示してアプリを終了する
        /// </summary>
        /// <param name="bResult">初期化結果</param>
        /// <param name="sError">エラーMessage</param>
        /// <returns>[true]成功/[false]失敗</returns>
        private bool CheckInitializeResult(bool bResult, string sError)
        {
            if (bResult)
            {
                return true;
            }

            // On failure the error is logged, shown and Shutdown is requested. Shutdown does not
            // end OnStartup, so each caller must return as soon as this yields false.
            ExceptionLog.OutPut(new InvalidOperationException(sError));
            Manager.Instance.ShowInitialError(sError);
            this.Shutdown();
            return false;
        }

        /// <summary>
        /// マネージャ 破棄 処理
        /// </summary>
        private static void DisposeManagers()
        {
            // Each property goes through Manager.Instance, so calling this builds the manager set
            // if it does not exist yet. The null checks only cover sub-managers that are null, and
            // Preview is cleared rather than disposed.
            if (Manager.File != null)
            {
                Manager.File.Dispose();
            }

            if (Manager.Preset != null)
            {
                Manager.Preset.Dispose();
            }

            if (Manager.Preview != null)
            {
                Manager.Preview.Clear();
            }
        }

        /// <summary>
        /// セッション終了時 処理
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void Current_SessionEnding(object sender, SessionEndingCancelEventArgs e)
        {
            try
            {
                // Setting Cancel after closing the main window asks Windows to cancel the session
                // end. If Close throws, Cancel stays false, the session ends and the exception is
                // swallowed.
                Application.Current.MainWindow.Close();
                e.Cancel = true;
            }
            catch
            {
            }
        }

        /// <summary>
        /// 未処理例外発生時 処理
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void Current_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                // e.Handled is not set here. If handling or disposing throws, the raw exception
                // message is shown in an error box instead.
                Manager.App.HandleException(e.Exception, true);
                DisposeManagers();
            }
            catch
            {
                TELRIVIA.MLV5.Controls.MessageBoxBase.ShowErrorLevelMessage(e.Exception.Message, MessageBoxButton.OK, null, "#AppName#");
            }
        }

        /// <summary>
        /// ウィンドウ設定値 反映 処理
        /// </summary>
        private void SetWindowSettingsParam()
        {
            var oDateView = Manager.Date.DateView;
            // Without a date view or its view model, the saved sizes are skipped with no message.
            if (oDateView == null || oDateView.ViewModel == null)
            {
                return;
            }

            var oSizeSettings = Manager.App.WindowSettings.SizeSettings;
            oDateView.ViewModel.PopupWidth = oSizeSettings.DateTimePopupWidth;
            oDateView.ViewModel.PopupHeight = oSizeSettings.DateTimePopupHeight;
            oDateView.ViewModel.DialogWidth = oSizeSettings.DateTimeDialogWidth;
            oDateView.ViewModel.DialogHeight = oSizeSettings.DateTimeDialogHeight;
            // The sizes are copied to the view model first, then the popup calendar is resized to
            // use them.
            oDateView.UpdatePopupCalendarSize();
        }

        #endregion

        /// <summary>
        /// マネージャ初期化 結果
        /// </summary>
        private sealed class InitializeResult
        {
            /// <summary>[true]成功/[false]失敗</summary>
            public bool Result { get; set; }

            /// <summary>エラーMessage</summary>
            public string Error { get; set; }
        }
    }
}
