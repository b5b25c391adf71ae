namespace MLPresetMaintenance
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
    using TELRIVIA.MLV5;
    using TELRIVIA.MLV5.Common;
    using TELRIVIA.MLV5.Common.App.Data;
    using TELRIVIA.MLV5.Common.App.Data.Log;
    using Manager = TELRIVIA.MLV5.MLPresetMaintenance.Manager;

    /// <summary>
    /// Appクラス：アプリケーション（プリセットメンテナンス）
    /// </summary>
    public partial class App : Application
    {
        #region メソッド

        /// <summary>
        /// エントリポイント
        /// </summary>
        [STAThread]
        public static void Main()
        {
            var oApp = new App();
            // InitializeComponent must come first so that FindResource below finds the Window
            // style.
            oApp.InitializeComponent();

            // ウィンドウ既定スタイル 設定
            FrameworkElement.StyleProperty.OverrideMetadata(typeof(Window), new FrameworkPropertyMetadata { DefaultValue = oApp.FindResource(typeof(Window)) });

            // The style override comes before Run, so every window, the main one included, takes
            // the default style.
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
                Application.Current.SessionEnding += this.Current_SessionEnding;

                // カルチャ 設定
                var oDispatcherThread = Application.Current.Dispatcher.Thread;
                // Worker threads do not inherit this culture; StartInitialize copies it to them.
                oDispatcherThread.CurrentCulture = LibCulture.GetMLDefaultCulture();

                // メンテナンス設定 読込
                var sMaintenanceError = string.Empty;
                MaintenanceSettings oMaintenanceSettings = null;
                // If the maintenance settings fail to load, the current UI language is kept.
                var sLanguageName = oDispatcherThread.CurrentUICulture.Name;
                try
                {
                    oMaintenanceSettings = MaintenanceSettings.Load();
                    sLanguageName = oMaintenanceSettings.LanguageName;
                }
                catch (Exception oException)
                {
                    // The error is only stored here. It is reported after Manager.Create, because
                    // ShowInitialError needs the Manager instance.
                    sMaintenanceError = oException.Message;
                }

                // 表示言語 設定
                var sAssemblyDirectory = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath);
                // The UI culture is set before the string resources load below, so they resolve in
                // the chosen language.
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
                    sServerConnectionError = oException.Message;
                }

                // フォント 設定
                this.Resources["AppFontFamily"] = new FontFamily(WindowsEudcSettings.GetInstance().GetFontFamilyName(SystemFonts.MessageFontFamily.Source));

                // 文字列リソース 読込
                StringResourceManager.Load();
                // This must run before any StringResource getter is used.
                TELRIVIA.MLV5.MLPresetMaintenance.Input.StringResource.Load();

                // マネージャ 生成
                Manager.Create();

                // The settings are assigned even when they are null, before the error is checked.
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

                Manager.CreateUIElement();

                // 各マネージャ 初期化（並列）
                var oAppTask = StartInitialize(Manager.App);
                // Seven managers initialize on worker threads. Preset is not among them; it runs
                // on this thread at the same time.
                var oPrinterTask = StartInitialize(Manager.Printer);
                var oFileTask = StartInitialize(Manager.File);
                var oInputTask = StartInitialize(Manager.Input);
                var oPreviewTask = StartInitialize(Manager.Preview);
                var oPrintTask = StartInitialize(Manager.Print);
                var oErrorTask = StartInitialize(Manager.Error);

                // プリセット 初期化（プリセット用設定ファイルを開く）
                string sPresetError;
                var bPresetResult = Manager.Preset.Initialize(out sPresetError);

                // This blocks the UI thread. An exception thrown inside a task arrives here as an
                // AggregateException and reaches the outer catch.
                Task.WaitAll(oAppTask, oPrinterTask, oFileTask, oInputTask, oPreviewTask, oPrintTask, oErrorTask);

                // イベント 初期化
                Manager.App.InitializeEvents();
                // Events and the main window are set up before any result is checked, so they run
                // even when a manager has failed.
                Manager.Preview.InitializeEvents();
                Manager.Preset.InitializeEvents();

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
                    || !this.CheckInitializeResult(oErrorTask.Result))
                {
                    // The checks stop at the first failure, so only one error is shown. Preset is
                    // checked between Input and Preview.
                    return;
                }

                // ライセンス認証設定 読込
                var sLicenseError = string.Empty;
                LicenseAuthenticationSettings oLicenseSettings = null;
                try
                {
                    // License settings are read only after every manager has succeeded.
                    oLicenseSettings = LicenseAuthenticationSettings.Load();
                }
                catch (Exception oException)
                {
                    sLicenseError = oException.Message;
                }

                if (!this.CheckInitializeResult(string.IsNullOrEmpty(sLicenseError), sLicenseError))
                {
                    return;
                }

                Manager.App.LicenseAuthenticationSettings = oLicenseSettings;

                // 起動認証（エディション判定、パスワード）
                if (!Manager.App.CheckPasswordAuthentication())
                {
                    // No error is shown here; the app simply shuts down.
                    this.Shutdown();
                    return;
                }

                Manager.Window.UpdateMainWindowTitle();

                // メインウィンドウ 表示
                if (!Manager.Window.ShowMain())
                {
                    this.Shutdown();
                    return;
                }

                // base.OnStartup raises Startup only after the main window is shown.
                base.OnStartup(e);

                // 起動時ファイル オープン（引数のファイル、無ければファイル選択）
                Manager.App.OpenFileOnStartup();
            }
            catch (Exception oException)
            {
                // The Manager may be half set up here. Reading Manager.App builds it if Create
                // never ran.
                Manager.App.HandleException(oException, true);
                // OnExit calls DisposeManagers as well, so File and Preset must tolerate a second
                // Dispose.
                DisposeManagers();
                this.Shutdown();
            }
        }

        /// <summary>
        /// 終了時 処理
        /// </summary>
        /// <param name="e">終了イベント引数</param>
        protected override void OnExit(ExitEventArgs e)
        {
            // base.OnExit runs first, so Exit handlers run before the managers are disposed.
            base.OnExit(e);

            DisposeManagers();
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
                // Pool threads do not take the dispatcher's cultures, so they are copied here for
                // manager messages to come out in the chosen language.
                Thread.CurrentThread.CurrentCulture = Application.Current.Dispatcher.Thread.CurrentCulture;
                Thread.CurrentThread.CurrentUICulture = Application.Current.Dispatcher.Thread.CurrentUICulture;

                string sError;
                var bResult = oManager.Initialize(out sError);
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
        /// 初期化結果 判定 処理（失敗時はエラーを表示してアプリを終了する）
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

            // The error is logged before it is shown. The false result tells the caller to return
            // at once, because Shutdown has already been requested.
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
            // Reading Manager.File builds the Manager if none exists yet.
            if (Manager.File != null)
            {
                Manager.File.Dispose();
            }

            if (Manager.Preset != null)
            {
                Manager.Preset.Dispose();
            }
        }

        /// <summary>
        /// セッション終了時 処理
        /// </summary>
        private void Current_SessionEnding(object sender, SessionEndingCancelEventArgs e)
        {
            try
            {
                // If Close throws, for example because MainWindow is null, Cancel stays false and
                // the session ends normally.
                Application.Current.MainWindow.Close();
                // Ending the session is refused, so the main window's own close handling decides
                // what happens.
                e.Cancel = true;
            }
            catch
            {
            }
        }

        /// <summary>
        /// 未処理例外発生時 処理
        /// </summary>
        private void Current_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                Manager.App.HandleException(e.Exception, true);
            }
            catch
            {
                // This fallback is used only if HandleException itself throws. "#AppName#" is
                // passed through unchanged as the caption.
                TELRIVIA.MLV5.Controls.MessageBoxBase.ShowErrorLevelMessage(e.Exception.Message, MessageBoxButton.OK, null, "#AppName#");
            }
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
