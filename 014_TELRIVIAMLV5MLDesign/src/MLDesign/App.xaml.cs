/*
 * Starts the application by setting cultures, loading maintenance and server settings, and showing
 * a splash screen. It then creates the managers, initializes ten of them in parallel background
 * tasks and two on the UI thread, waits for all of them and wires their events. After that it
 * checks the license, password and edition before showing the main window. Each failing check goes
 * through CheckInitialError, which logs the error, shows it and calls Shutdown, after which
 * OnStartup returns. Settings load errors are captured as messages and reported only after the
 * managers exist, and the splash screen is closed in the finally block on every exit path.
 */
using DevExpress.Xpf.Core;
using TELRIVIA.MLV5;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.CloudPrinter;
using TELRIVIA.MLV5.Common.Transfer;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLDesign;
using Manager = TELRIVIA.MLV5.MLDesign.Manager;
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace MLDesign
{
    /// <summary>
    /// App
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// マネージャ初期化結果
        /// </summary>
        private sealed class InitializeResult
        {
            /// <summary>
            /// Written by a background task in StartInitialize and read on the UI thread only after
            /// Task.WaitAll, which makes the task's writes visible before the checks read them.
            /// </summary>
            public bool Result;
            public string Error = string.Empty;
        }

        /// <summary>
        /// 起動処理
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            try
            {
                // Registered before anything else, so dispatcher exceptions and session end are
                // handled for the rest of the application's life.
                Current.DispatcherUnhandledException += Current_DispatcherUnhandledException;
                Current.SessionEnding += Current_SessionEnding;
                Current.Dispatcher.Thread.CurrentCulture = LibCulture.GetMLDefaultCulture();

                // メンテナンス設定読込
                string sMaintenanceError = string.Empty;
                MaintenanceSettings oMaintenanceSettings = null;
                // Defaults to the current UI culture and is replaced by the maintenance setting
                // only when that loads, so a load failure still leaves a language for the error
                // message.
                string sLanguageName = Current.Dispatcher.Thread.CurrentUICulture.Name;
                try
                {
                    oMaintenanceSettings = MaintenanceSettings.Load();
                    sLanguageName = oMaintenanceSettings.LanguageName;
                }
                catch (Exception ex)
                {
                    // The message is kept, not shown, because string resources and the manager
                    // that displays errors do not exist yet; it is reported after Manager.Create.
                    sMaintenanceError = ex.Message;
                }

                string sAppFolder = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath);
                // Resolves a culture folder under the executable's directory for the chosen
                // language, and sets the UI culture before the splash screen and string resources
                // load so they use it.
                string sCultureName = LibCulture.GetCultureFolderName(sAppFolder, sLanguageName);
                Current.Dispatcher.Thread.CurrentUICulture = new CultureInfo(sCultureName);

                // サーバー接続設定読込
                string sServerError = string.Empty;
                ServerConnectionSettings oServerSettings = null;
                try
                {
                    oServerSettings = ServerConnectionSettings.Load();
                }
                catch (Exception ex)
                {
                    sServerError = ex.Message;
                }

                Resources["AppFontFamily"] = new FontFamily(WindowsEudcSettings.GetInstance().GetFontFamilyName(SystemFonts.MessageFontFamily.Source));

                DXSplashScreen.Show<MLSplashScreenWindow>(WindowStartupLocation.CenterScreen, null, SplashScreenClosingMode.Default);

                // Order matters: strings load before the managers are created, and Manager.Create
                // must precede CreateUIElement and every use of Manager.App below.
                StringResourceManager.Load();
                Manager.Create();
                Manager.CreateUIElement();

                // The settings are assigned even when null, so the app manager holds the load
                // result before the error check may end startup.
                Manager.App.MaintenanceSettings = oMaintenanceSettings;
                if (!CheckInitialError(string.IsNullOrEmpty(sMaintenanceError), sMaintenanceError))
                {
                    return;
                }

                Manager.App.ServerConnectionSettings = oServerSettings;
                if (!CheckInitialError(string.IsNullOrEmpty(sServerError), sServerError))
                {
                    return;
                }

                // 各マネージャの並列初期化
                InitializeResult oAppResult = new InitializeResult();
                // Each StartInitialize call starts a background task that writes into its own
                // result object, and these tasks run concurrently with the UI-thread
                // initialization below.
                Task oAppTask = StartInitialize(Manager.App, oAppResult);
                InitializeResult oPrinterResult = new InitializeResult();
                Task oPrinterTask = StartInitialize(Manager.Printer, oPrinterResult);
                InitializeResult oPrintResult = new InitializeResult();
                Task oPrintTask = StartInitialize(Manager.Print, oPrintResult);
                InitializeResult oLogResult = new InitializeResult();
                Task oLogTask = StartInitialize(Manager.Log, oLogResult);
                InitializeResult oFileResult = new InitializeResult();
                Task oFileTask = StartInitialize(Manager.File, oFileResult);
                InitializeResult oVariableResult = new InitializeResult();
                Task oVariableTask = StartInitialize(Manager.Variable, oVariableResult);
                InitializeResult oTableResult = new InitializeResult();
                Task oTableTask = StartInitialize(Manager.Table, oTableResult);
                InitializeResult oCheckTableResult = new InitializeResult();
                Task oCheckTableTask = StartInitialize(Manager.CheckTable, oCheckTableResult);
                InitializeResult oGraphicResult = new InitializeResult();
                Task oGraphicTask = StartInitialize(Manager.Graphic, oGraphicResult);
                InitializeResult oErrorResult = new InitializeResult();
                Task oErrorTask = StartInitialize(Manager.Error, oErrorResult);

                // UIスレッドで初期化が必要なマネージャ
                InitializeResult oDesignResult = new InitializeResult();
                // Design and Input initialize synchronously on the UI thread between starting and
                // awaiting the tasks, so their work overlaps with the background ones.
                oDesignResult.Result = Manager.Design.Initialize(out oDesignResult.Error);
                InitializeResult oInputResult = new InitializeResult();
                oInputResult.Result = Manager.Input.Initialize(out oInputResult.Error);

                // Blocks the UI thread until all ten background initializations finish. An
                // exception thrown inside a task surfaces here as an AggregateException and
                // reaches the outer catch.
                Task.WaitAll(oAppTask, oPrinterTask, oPrintTask, oLogTask, oFileTask, oVariableTask, oTableTask, oCheckTableTask, oGraphicTask, oErrorTask);

                // Events are wired only after all initializations have completed, whether or not
                // they succeeded; their results are checked afterwards.
                Manager.File.InitializeEvents();
                Manager.Print.InitializeEvents();
                Manager.Table.InitializeEvents();
                Manager.CheckTable.InitializeEvents();
                Manager.Graphic.InitializeEvents();
                Manager.Error.InitializeEvents();
                Manager.Variable.InitializeEvents();
                Manager.Design.InitializeEvents();
                Manager.Input.InitializeEvents();

                Manager.Log.Creator = Environment.UserName;
                Manager.App.MainWindow = Manager.Window.Main;

                // Short-circuit evaluation stops at the first failure, so only one error is shown
                // before shutdown. When several fail, the order of this list decides which one is
                // reported, not the order in which the tasks started.
                if (!CheckInitialError(oAppResult)
                    || !CheckInitialError(oPrinterResult)
                    || !CheckInitialError(oPrintResult)
                    || !CheckInitialError(oLogResult)
                    || !CheckInitialError(oFileResult)
                    || !CheckInitialError(oDesignResult)
                    || !CheckInitialError(oInputResult)
                    || !CheckInitialError(oVariableResult)
                    || !CheckInitialError(oTableResult)
                    || !CheckInitialError(oCheckTableResult)
                    || !CheckInitialError(oGraphicResult)
                    || !CheckInitialError(oErrorResult))
                {
                    return;
                }

                // A null main window ends startup without any error message.
                if (Manager.App.MainWindow == null)
                {
                    Shutdown();
                    return;
                }

                Manager.App.UpdateOptionDefaultLayout();

                // ライセンス認証設定読込
                string sLicenseError = string.Empty;
                LicenseAuthenticationSettings oLicenseSettings = null;
                try
                {
                    oLicenseSettings = LicenseAuthenticationSettings.Load();
                }
                catch (Exception ex)
                {
                    sLicenseError = ex.Message;
                }

                if (!CheckInitialError(string.IsNullOrEmpty(sLicenseError), sLicenseError))
                {
                    return;
                }

                Manager.App.LicenseAuthenticationSettings = oLicenseSettings;
                Manager.App.SetSasClpManager();

                if (!Manager.App.CheckPasswordAuthentication())
                {
                    Shutdown();
                    return;
                }

                // The license check runs only when IsExecutedAuthenticate is false; any result
                // other than EnumResult.OK ends startup.
                if (!Manager.App.IsExecutedAuthenticate && Manager.App.AuthorizeLicenseAndErrorCheck() != EnumResult.OK)
                {
                    Shutdown();
                    return;
                }

                string sEditionError;
                if (!Manager.App.CanStartUpEdition(out sEditionError))
                {
                    // An edition failure does not go through CheckInitialError: it is logged and
                    // shown as a warning-level message before shutdown.
                    TELRIVIA.MLV5.Common.App.Data.Log.ExceptionLog.OutPut(new InvalidOperationException(sEditionError));
                    MessageBoxBase.ShowWarnningLevelMessage(sEditionError, MessageBoxButton.OK, null, "#AppName#");
                    Shutdown();
                    return;
                }

                Manager.App.UpdateOptionDeviceType();
                Manager.App.UpdateOptionDefaultFileVersion();

                string sCompatibleError = string.Empty;
                if (oAppResult.Result && Manager.App != null)
                {
                    Manager.App.LoadProCompatibleSettings(out sCompatibleError);
                }

                if (!Manager.Window.ShowMain())
                {
                    Shutdown();
                    return;
                }

                // base.OnStartup runs only after the main window is shown, so Startup event
                // subscribers see an existing main window.
                base.OnStartup(e);

                // Command-line arguments and file operations are handled last, once the main
                // window exists.
                if (!Manager.App.CheckArgumentAndFileOperation())
                {
                    Shutdown();
                }
            }
            catch (Exception ex)
            {
                // Catches anything thrown during startup, including AggregateException from
                // Task.WaitAll, and passes it to the app manager.
                Manager.App.HandleException(ex, true);
            }
            finally
            {
                // Runs on every exit path, including the early returns after a failed check, so
                // the splash screen is closed whenever it is still active.
                if (DXSplashScreen.IsActive)
                {
                    DXSplashScreen.Close();
                }
            }
        }

        /// <summary>
        /// マネージャ初期化タスク開始
        /// </summary>
        private static Task StartInitialize(CommonManagerBase oManager, InitializeResult oResult)
        {
            // Copies the dispatcher thread's cultures because a task thread does not take them
            // from the UI thread; this way each manager loads strings and formats values in the
            // same culture as the UI.
            return Task.Factory.StartNew(() =>
            {
                Thread.CurrentThread.CurrentCulture = Current.Dispatcher.Thread.CurrentCulture;
                Thread.CurrentThread.CurrentUICulture = Current.Dispatcher.Thread.CurrentUICulture;
                oResult.Result = oManager.Initialize(out oResult.Error);
            });
        }

        /// <summary>
        /// 初期化結果の確認（失敗時はエラー表示して終了）
        /// </summary>
        private bool CheckInitialError(InitializeResult oResult)
        {
            return CheckInitialError(oResult.Result, oResult.Error);
        }

        /// <summary>
        /// 初期化結果の確認（失敗時はエラー表示して終了）
        /// </summary>
        private bool CheckInitialError(bool bSuccess, string sError)
        {
            // On success the method returns true with no side effect.
            if (bSuccess)
            {
                return true;
            }

            // On failure the method logs the error, shows it through Manager.Instance, requests
            // Shutdown and returns false so the caller leaves OnStartup. Shutdown alone does not
            // stop the current method.
            TELRIVIA.MLV5.Common.App.Data.Log.ExceptionLog.OutPut(new InvalidOperationException(sError));
            Manager.Instance.ShowInitialError(sError);
            Shutdown();
            return false;
        }

        /// <summary>
        /// セッション終了時処理
        /// </summary>
        private void Current_SessionEnding(object sender, SessionEndingCancelEventArgs e)
        {
            try
            {
                // Closing the main window runs its own close handling, and Cancel asks Windows not
                // to end the session now. If Close throws, Cancel stays unset and the exception is
                // swallowed.
                Current.MainWindow.Close();
                e.Cancel = true;
            }
            catch
            {
            }
        }

        /// <summary>
        /// 未処理例外処理
        /// </summary>
        private void Current_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                // A WindowsFontGDIException is marked handled and otherwise ignored, so the
                // application continues without logging it.
                if (e.Exception is WindowsFontGDIException)
                {
                    e.Handled = true;
                    return;
                }

                // Other exceptions go to the app manager. Handled is not set here.
                Manager.App.HandleException(e.Exception, true);
            }
            catch
            {
                // Fallback used when HandleException itself throws: the original exception's
                // message is shown directly.
                MessageBoxBase.ShowErrorLevelMessage(e.Exception.Message, MessageBoxButton.OK, null, "#AppName#");
            }
        }
    }
}
