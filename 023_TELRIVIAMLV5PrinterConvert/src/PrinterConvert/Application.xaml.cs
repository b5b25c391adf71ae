/*
 * Starts the WPF process: Main makes the application's Window style the default for every Window
 * and runs the message loop. OnStartup then sets cultures and the font resource, and takes a
 * global named mutex to refuse a second instance. It registers exception and session-ending
 * handlers, creates the managers, and runs six manager initializations in parallel before showing
 * the main window. Any start-up failure is logged or reported, followed by shutdown, and OnExit
 * releases the mutex taken at start-up.
 */
using System.Threading.Tasks;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using TELRIVIA.MLV5;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.App.Data.Log;
using TELRIVIA.MLV5.PrinterConvert;
using Manager = TELRIVIA.MLV5.PrinterConvert.Manager;

namespace PrinterConvert
{
	public partial class App : Application
	{
		#region 定数

		/// <summary>Mutexの名称</summary>
		static string m_sMutexName = @"Global\TELRIVIA.MLV6.PrinterConvert";
		#endregion

		#region フィールド

		/// <summary>アプリケーション多重起動防止Mutexオブジェクト</summary>
		static Mutex m_oAplMutexObject = null;
		#endregion

		#region 実装

		/// <summary>アプリケーションのメインエントリポイント</summary>
		[System.STAThread()]
		public static void Main()
		{
			// アプリケーションのエントリーポイント
			App app = new App();
			// Xamlリソースファイルからリソースを読み込む
			app.InitializeComponent();
			// ウィンドウスタイルの初期化……スタイルを制定箇所で上書きする為の初期化をしておきます
			FrameworkElement.StyleProperty.OverrideMetadata(typeof(Window),
					new FrameworkPropertyMetadata(app.FindResource(typeof(Window))));

			// Run blocks until shutdown; OnStartup is raised from inside it.
			app.Run();
		}

		/// <summary>
		/// On .NET Framework this attribute lets the catch blocks of this method receive
		/// corrupted-state exceptions such as access violations, which would otherwise bypass them.
		/// </summary>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void OnStartup(StartupEventArgs e)
		{
			try
			{
				//文化圏の情報をDispatcherから取得する。
				Current.Dispatcher.Thread.CurrentCulture = LibCulture.GetMLDefaultCulture();
				// The UI culture is fixed to Japanese, independent of the format culture set just
				// above.
				Current.Dispatcher.Thread.CurrentUICulture = new System.Globalization.CultureInfo("ja");

				//フォント情報（eud割り当てファイル等）の設定を反映して読み込みしたフォントファミリをアプリケーション全体のリソースにセット
				Resources["AppFontFamily"] = new System.Windows.Media.FontFamily(TELRIVIA.MLV5.Common.App.Data.WindowsEudcSettings.GetInstance().GetFontFamilyName(SystemFonts.MessageFontFamily.Source));

				//文字列リソースの読み込み
				StringResourceManager.Load();

				//---↓アプリケーション起動処理---
				m_oAplMutexObject = new Mutex(false, m_sMutexName);

				// 起動チェック
				if (!m_oAplMutexObject.WaitOne(0, false))
				{
					// WaitOne(0) returns at once, and false means another process holds the mutex.
					// The handle is closed and nulled so that OnExit does not try to release a
					// mutex this instance never owned.
					m_oAplMutexObject.Close();
					m_oAplMutexObject.Dispose();
					m_oAplMutexObject = null;

					Manager.Instance.ShowDualStartUpError();

					this.Shutdown();
					return;
				}

				//エラーハンドラに登録
				Current.DispatcherUnhandledException += Current_DispatcherUnhandledException;
				Current.SessionEnding += new SessionEndingCancelEventHandler(Current_SessionEnding);

				//---↓アプリケーション動作時に必要なデータの読込処理---
				Manager.Create();
				Manager.CreateUIElement();

				//メンテナンス情報取得
				string sMessage;
				// Maintenance settings are read before the parallel stage, and a failure stops
				// start-up here.
				if (!Manager.App.InitMaintenanceSettings(out sMessage))
				{
					//異常終了
					ExceptionLog.OutPut(new System.InvalidOperationException(sMessage));
					Manager.Instance.ShowInitialError(sMessage);

					this.Shutdown();
					return;
				}

				Task taskApp = null;
				bool bAppResult = false;
				string sAppError = string.Empty;
				// Each initializer runs on a thread-pool thread, and the dispatcher thread's
				// culture and UI culture are copied in first so that every task formats and loads
				// resources the same way as the UI thread.
				taskApp = Task.Factory.StartNew(() =>
				{
					Thread.CurrentThread.CurrentCulture = Current.Dispatcher.Thread.CurrentCulture;
					Thread.CurrentThread.CurrentUICulture = Current.Dispatcher.Thread.CurrentUICulture;

					// The result and error text are written into captured locals, which are read
					// only after WaitAll below.
					bAppResult = Manager.App.Initialize(out sAppError);
				});

				Task taskLog = null;
				bool bLogResult = false;
				string sLogError = string.Empty;
				taskLog = Task.Factory.StartNew(() =>
				{
					Thread.CurrentThread.CurrentCulture = Current.Dispatcher.Thread.CurrentCulture;
					Thread.CurrentThread.CurrentUICulture = Current.Dispatcher.Thread.CurrentUICulture;

					bLogResult = Manager.Log.Initialize(out sLogError);
				});

				Task taskError = null;
				bool bErrorResult = false;
				string sErrorError = string.Empty;
				taskError = Task.Factory.StartNew(() =>
				{
					Thread.CurrentThread.CurrentCulture = Current.Dispatcher.Thread.CurrentCulture;
					Thread.CurrentThread.CurrentUICulture = Current.Dispatcher.Thread.CurrentUICulture;

					bErrorResult = Manager.Error.Initialize(out sErrorError);
				});

				Task taskPrinter = null;
				bool bPrinterResult = false;
				string sPrinterError = string.Empty;
				taskPrinter = Task.Factory.StartNew(() =>
				{
					Thread.CurrentThread.CurrentCulture = Current.Dispatcher.Thread.CurrentCulture;
					Thread.CurrentThread.CurrentUICulture = Current.Dispatcher.Thread.CurrentUICulture;

					bPrinterResult = Manager.Printer.Initialize(out sPrinterError);
				});

				Task taskCnv = null;
				bool bCnvResult = false;
				string sCnvError = string.Empty;
				taskCnv = Task.Factory.StartNew(() =>
				{
					Thread.CurrentThread.CurrentCulture = Current.Dispatcher.Thread.CurrentCulture;
					Thread.CurrentThread.CurrentUICulture = Current.Dispatcher.Thread.CurrentUICulture;

					bCnvResult = Manager.Convert.Initialize(out sCnvError);
				});

				Task taskFile = null;
				bool bFileResult = false;
				string sFileError = string.Empty;
				taskFile = Task.Factory.StartNew(() =>
				{
					Thread.CurrentThread.CurrentCulture = Current.Dispatcher.Thread.CurrentCulture;
					Thread.CurrentThread.CurrentUICulture = Current.Dispatcher.Thread.CurrentUICulture;

					bFileResult = Manager.File.Initialize(out sFileError);
				});

				//---並列処理完了--
				Task.WaitAll(taskApp, taskLog, taskError, taskPrinter, taskCnv, taskFile);

				// Results are checked in a fixed order after all six tasks finish, and only the
				// first failure is reported. An exception thrown inside a task surfaces from
				// WaitAll as an AggregateException and reaches the general catch below.
				if (!bAppResult)
				{
					//異常終了
					ExceptionLog.OutPut(new System.InvalidOperationException(sAppError));
					Manager.Instance.ShowInitialError(sAppError);
					this.Shutdown();
					return;
				}

				if (!bLogResult)
				{
					//異常終了
					ExceptionLog.OutPut(new System.InvalidOperationException(sLogError));
					Manager.Instance.ShowInitialError(sLogError);
					this.Shutdown();
					return;
				}

				if (!bErrorResult)
				{
					//異常終了
					ExceptionLog.OutPut(new System.InvalidOperationException(sErrorError));
					Manager.Instance.ShowInitialError(sErrorError);
					this.Shutdown();
					return;
				}

				if (!bPrinterResult)
				{
					//異常終了
					ExceptionLog.OutPut(new System.InvalidOperationException(sPrinterError));
					Manager.Instance.ShowInitialError(sPrinterError);
					this.Shutdown();
					return;
				}

				if (!bCnvResult)
				{
					//異常終了
					ExceptionLog.OutPut(new System.InvalidOperationException(sCnvError));
					Manager.Instance.ShowInitialError(sCnvError);
					this.Shutdown();
					return;
				}

				if (!bFileResult)
				{
					//異常終了
					ExceptionLog.OutPut(new System.InvalidOperationException(sFileError));
					Manager.Instance.ShowInitialError(sFileError);
					this.Shutdown();
					return;
				}

				//MainWindowにセット
				Manager.App.MainWindow = Manager.Window.Main;

				//ログの作成者名を設定
				Manager.Log.Creator = System.Environment.UserName;

				// -- メインウィンドウ表示 --
				if (!Manager.Window.ShowMain())
				{
					//異常終了
					this.Shutdown();
				}
			}
			catch (System.ApplicationException)
			{
				// Any ApplicationException raised during start-up is reported as the duplicate
				// start-up error.
				Manager.Instance.ShowDualStartUpError();
				this.Shutdown();
			}
			catch (System.Exception ex)
			{
				// Any other exception is passed to Manager.App.HandleException before shutdown.
				Manager.App.HandleException(ex, true);
				this.Shutdown();
			}
		}

		protected override void OnExit(ExitEventArgs e)
		{
			base.OnExit(e);

			try
			{
				// Null here means this instance never created or never owned the mutex. Mutex
				// ownership is per thread, and both OnStartup and OnExit run on the UI thread.
				if (m_oAplMutexObject != null)
				{
					m_oAplMutexObject.ReleaseMutex();
				}
			}
			finally
			{
				if (m_oAplMutexObject != null)
				{
					// The handle is closed in finally so that it is disposed even if ReleaseMutex
					// throws.
					m_oAplMutexObject.Close();
					m_oAplMutexObject = null;
				}
			}
		}

		void Current_SessionEnding(object sender, SessionEndingCancelEventArgs e)
		{
			try
			{
				//ウインドウの終了要求
				Application.Current.MainWindow.Close();
				// The main window is asked to close and the session end is cancelled. Any
				// exception here is swallowed, so this handler never throws.
				e.Cancel = true;
			}
			catch
			{
			}
		}
		void Current_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
		{
			try
			{
				// If HandleException itself throws, the fallback is a plain error message box
				// showing the original exception's text.
				Manager.App.HandleException(e.Exception, true);
			}
			catch
			{
				MessageBoxBase.ShowErrorLevelMessage(e.Exception.Message, MessageBoxButton.OK, null, "#AppName#");
			}
		}
		#endregion
	}
}
