/*
 * Starts the program from a custom entry point, lets only one copy run through a system-wide named
 * mutex, and brings up the application's managers before showing the main window. OnStartup sets
 * cultures, font and strings, takes the mutex, creates the Manager singleton and checks the
 * maintenance settings. It then runs six managers' Initialize on parallel tasks and waits for them
 * on the UI thread. Any failing step logs the error, shows a message and shuts down, and OnExit
 * releases the mutex taken in OnStartup.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.ExceptionServices;
using System.Windows;
using TELRIVIA.MLV5.Common.App.Data.Log;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.IMConvert.Properties;
using TELRIVIA.MLV5.IMConvert.Windows.UI;
using TELRIVIA.MLV5.Common.App;
using System.Threading.Tasks;
using System.Threading;
using System.Windows.Media;
using TELRIVIA.MLV5.Common.App.Data;
using System.Windows.Threading;
using TELRIVIA.MLV5.IMConvert.IMConvert.Data;

namespace TELRIVIA.MLV5.IMConvert
{
    /// <summary>
    /// AppMain.xaml の相互作用ロジック
    /// </summary>
    public partial class AppMain : System.Windows.Application
    {
        /// <summary>
        /// Mutexオブジェクト名
        /// </summary>
        private static string m_sMutexName = "Global\\TELRIVIA.MLV6.PrinterConvert";

        /// <summary>
        /// Mutexオブジェクト
        /// </summary>
        private static System.Threading.Mutex m_oAplMutexObject = null;

        /// <summary>
        /// メインアプリケーションファイルのアプリケーションコード。
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // InitializeComponent loads the App resources first so the style lookup below finds
            // its entry; Run then raises OnStartup on this STA thread.
            AppMain AppClass = new AppMain();
            AppClass.InitializeComponent();
            // Makes the resource keyed by the Window type the default Style for Window and for
            // windows derived from it; this must happen before any window is created, and
            // FindResource throws if the key is missing.
            FrameworkElement.StyleProperty.OverrideMetadata(typeof(Window), new FrameworkPropertyMetadata { DefaultValue = AppClass.FindResource(typeof(System.Windows.Window)) });
            AppClass.Run();
        }

        /// <summary>
        /// アプリケーション起動時処理
        /// </summary>
        /// <param name="e">当イベント</param>
        [HandleProcessCorruptedStateExceptions]
        protected override void OnStartup(StartupEventArgs e)
        {
            // HandleProcessCorruptedStateExceptions lets the catch (Exception) below also receive
            // corrupted-state exceptions such as access violations on .NET Framework.
            try
            {
                //カルチャの初期化を行う
                Application.Current.Dispatcher.Thread.CurrentCulture = LibCulture.GetMLDefaultCulture();
                // Culture and UI culture are per-thread values, which is why every task below
                // copies them from this dispatcher thread.
                Application.Current.Dispatcher.Thread.CurrentUICulture = new System.Globalization.CultureInfo("ja");

                //ユーザー設定で変更可能なようにフォントを初期化
                this.Resources["AppFontFamily"] = new FontFamily(WindowsEudcSettings.GetInstance().GetFontFamilyName(SystemFonts.MessageFontFamily.Source));

                //リソースの読み込み
                StringResourceManager.Load();

                //Mutexオブジェクトを作成する
                m_oAplMutexObject = new Mutex(false, m_sMutexName);

                //Mutexが取得できない場合は、アプリケーション二重起動エラー
                if (m_oAplMutexObject.WaitOne(0, false) == false)
                {
                    // A zero timeout makes WaitOne return at once; false means another process, in
                    // any session given the Global prefix, owns the mutex. Closing and nulling it
                    // here leaves OnExit nothing to release.
                    m_oAplMutexObject.Close();
                    m_oAplMutexObject.Dispose();
                    m_oAplMutexObject = null;

                    // Manager.Instance builds the singleton on demand, so this works before
                    // Manager.Create has run.
                    Manager.Instance.ShowDualStartUpError();
                    Shutdown();
                    return;
                }

                Application.Current.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(Current_DispatcherUnhandledException);
                Application.Current.SessionEnding += new SessionEndingCancelEventHandler(Current_SessionEnding);

                // Create leaves an existing singleton alone; the log manager's UI elements are
                // then built here on the dispatcher thread, before any Initialize runs on a pool
                // thread.
                Manager.Create();
                Manager.CreateUIElement();
                ////メンテナンスから引き渡された状態を評価し、正しく非開発者からの起動であることを確認する

                string sMaintenanceError;
                // A maintenance-settings failure stops startup before any manager's Initialize
                // starts.
                if (Manager.App.InitMaintenanceSettings(out sMaintenanceError) == false)
                {
                    ExceptionLog.OutPut(new InvalidOperationException(sMaintenanceError));
                    Manager.Instance.ShowInitialError(sMaintenanceError);
                    Shutdown();
                    return;
                }

                #region 各マネージャの並行初期化

                // Each of the six blocks starts one manager's Initialize on a pool task that first
                // copies the dispatcher culture, then writes its result and error text into
                // captured locals that are read only after WaitAll.
                Task oAppTask = null;
                bool bAppResult = false;
                string sAppError = string.Empty;
                oAppTask = Task.Factory.StartNew(() => {
                    Thread.CurrentThread.CurrentCulture = Application.Current.Dispatcher.Thread.CurrentCulture;
                    Thread.CurrentThread.CurrentUICulture = Application.Current.Dispatcher.Thread.CurrentUICulture;
                    bAppResult = Manager.App.Initialize(out sAppError);
                });

                Task oLogTask = null;
                bool bLogResult = false;
                string sLogError = string.Empty;
                oLogTask = Task.Factory.StartNew(() => {
                    Thread.CurrentThread.CurrentCulture = Application.Current.Dispatcher.Thread.CurrentCulture;
                    Thread.CurrentThread.CurrentUICulture = Application.Current.Dispatcher.Thread.CurrentUICulture;
                    bLogResult = Manager.Log.Initialize(out sLogError);
                });

                Task oErrorTask = null;
                bool bErrorResult = false;
                string sErrorError = string.Empty;
                oErrorTask = Task.Factory.StartNew(() => {
                    Thread.CurrentThread.CurrentCulture = Application.Current.Dispatcher.Thread.CurrentCulture;
                    Thread.CurrentThread.CurrentUICulture = Application.Current.Dispatcher.Thread.CurrentUICulture;
                    bErrorResult = Manager.Error.Initialize(out sErrorError);
                });

                Task oPrinterTask = null;
                bool bPrinterResult = false;
                string sPrinterError = string.Empty;
                oPrinterTask = Task.Factory.StartNew(() => {
                    Thread.CurrentThread.CurrentCulture = Application.Current.Dispatcher.Thread.CurrentCulture;
                    Thread.CurrentThread.CurrentUICulture = Application.Current.Dispatcher.Thread.CurrentUICulture;
                    bPrinterResult = Manager.Printer.Initialize(out sPrinterError);
                });

                Task oImconvertTask = null;
                bool bImconvertResult = false;
                string sImconvertError = string.Empty;
                oImconvertTask = Task.Factory.StartNew(() => {
                    Thread.CurrentThread.CurrentCulture = Application.Current.Dispatcher.Thread.CurrentCulture;
                    Thread.CurrentThread.CurrentUICulture = Application.Current.Dispatcher.Thread.CurrentUICulture;
                    bImconvertResult = Manager.Convert.Initialize(out sImconvertError);
                });

                Task oFileTask = null;
                bool bFileResult = false;
                string sFileError = string.Empty;
                oFileTask = Task.Factory.StartNew(() => {
                    Thread.CurrentThread.CurrentCulture = Application.Current.Dispatcher.Thread.CurrentCulture;
                    Thread.CurrentThread.CurrentUICulture = Application.Current.Dispatcher.Thread.CurrentUICulture;
                    bFileResult = Manager.File.Initialize(out sFileError);
                });

                // Blocks the UI thread until all six tasks end; an exception inside any of them
                // makes WaitAll throw an AggregateException, which the catch (Exception) below
                // handles.
                Task.WaitAll(oAppTask, oLogTask, oErrorTask, oPrinterTask, oImconvertTask, oFileTask);

                //■Task処理を同期
                if (bAppResult == false)
                {
                    // Results are checked in a fixed order and only the first failure is reported:
                    // if both the log and printer managers fail, only sLogError is logged and
                    // shown.
                    ExceptionLog.OutPut(new InvalidOperationException(sAppError));
                    Manager.Instance.ShowInitialError(sAppError);
                    Shutdown();
                    return;
                }
                else if (bLogResult == false)
                {
                    ExceptionLog.OutPut(new InvalidOperationException(sLogError));
                    Manager.Instance.ShowInitialError(sLogError);
                    Shutdown();
                    return;
                }
                else if (bErrorResult == false)
                {
                    ExceptionLog.OutPut(new InvalidOperationException(sErrorError));
                    Manager.Instance.ShowInitialError(sErrorError);
                    Shutdown();
                    return;
                }
                else if (bPrinterResult == false)
                {
                    ExceptionLog.OutPut(new InvalidOperationException(sPrinterError));
                    Manager.Instance.ShowInitialError(sPrinterError);
                    Shutdown();
                    return;
                }
                else if (bImconvertResult == false)
                {
                    ExceptionLog.OutPut(new InvalidOperationException(sImconvertError));
                    Manager.Instance.ShowInitialError(sImconvertError);
                    Shutdown();
                    return;
                }
                else if (bFileResult == false)
                {
                    ExceptionLog.OutPut(new InvalidOperationException(sFileError));
                    Manager.Instance.ShowInitialError(sFileError);
                    Shutdown();
                    return;
                }

                #endregion

                // Reading Manager.Window.Main creates the window on first access; if construction
                // fails, the getter reports the error itself and yields null.
                Manager.App.MainWindow = Manager.Window.Main;
                Manager.Log.Creator = Environment.UserName;

                if (Manager.Window.ShowMain() == false)
                {
                    Shutdown();
                }
            }
            catch (ApplicationException)
            {
                // An ApplicationException is shown with the same double-start message as a failed
                // mutex wait.
                Manager.Instance.ShowDualStartUpError();
                Shutdown();
            }
            catch (Exception e_)
            {
                // Any other exception, including the AggregateException from WaitAll, goes to
                // HandleException with true before shutdown.
                Manager.App.HandleException(e_, true);
                Shutdown();
            }
        }

        /// <summary>
        /// アプリケーション終了時の外部プロセスのクリーンアップ処理
        /// </summary>
        /// <param name="e">当イベント</param>
        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);

            try
            {
                // The mutex is null in a copy that failed to get it, so only the owner releases
                // it; OnExit runs on the dispatcher thread that called WaitOne, as ReleaseMutex
                // requires.
                if (m_oAplMutexObject != null)
                {
                    m_oAplMutexObject.ReleaseMutex();
                }
            }
            finally 
            {
                // Close sits in finally so the handle is freed even when ReleaseMutex throws.
                if (m_oAplMutexObject != null)
                {
                    m_oAplMutexObject.Close();
                    m_oAplMutexObject = null;
                }
            }
        }

        #region エラー処理

        /// <summary>
        /// セッション終了時処理
        /// </summary>
        /// <param name="sender">セッション終了コントロール</param>
        /// <param name="e">当イベント</param>
        private void Current_SessionEnding(object sender, SessionEndingCancelEventArgs e)
        {
            try
            {
                // Closing the main window runs its Closing handler, which can refuse while work is
                // in progress; e.Cancel then asks to cancel the session end. If Close throws,
                // Cancel stays unset and the exception is swallowed.
                Current.MainWindow.Close();
                e.Cancel = true;
            }
            catch { }
        }

        /// <summary>
        /// 未チェック系例外処理
        /// </summary>
        /// <param name="sender">当イベント</param>
        /// <param name="e">例外イベント</param>
        private void Current_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                // If HandleException itself throws, the fallback below still shows the exception
                // message.
                Manager.App.HandleException(e.Exception, true);
            }
            catch
            {
                MessageBoxBase.ShowErrorLevelMessage(e.Exception.Message);
            }
        }

        #endregion 
    }
}
