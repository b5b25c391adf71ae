using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using TELRIVIA.MLV5;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.App.Data.Log;
using TELRIVIA.MLV5.Controls;
using Manager = TELRIVIA.MLV5.MLSort.Manager;

namespace MLSort
{
    /// <summary>
    /// MLSort の起動: 設定を読み、マネージャを作って初期化し、パスワードとライセンスを確かめ、
    /// メインウィンドウを出してからコマンドライン(ファイルパス、/z、/s)どおりに新規作成またはファイルを開く。
    /// </summary>
    public partial class App : Application
    {
        [STAThread]
        public static void Main()
        {
            App oApp = new App();
            oApp.InitializeComponent();
            // This runs after InitializeComponent, because FindResource needs the application
            // resources. It runs before Run, so every window created later starts from this
            // default. A style keyed on Window is not applied implicitly to derived window
            // classes, but as the metadata default it reaches them unless they override it.
            FrameworkElement.StyleProperty.OverrideMetadata(typeof(Window),
                new FrameworkPropertyMetadata { DefaultValue = oApp.FindResource(typeof(Window)) });
            oApp.Run();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            try
            {
                // The handler is attached first, so an exception raised on the dispatcher after
                // startup is still passed to HandleException.
                Current.DispatcherUnhandledException += Current_DispatcherUnhandledException;
                Current.Dispatcher.Thread.CurrentCulture = LibCulture.GetMLDefaultCulture();

                // メンテナンス設定(表示言語)とサーバー接続設定
                string sMaintenanceError = string.Empty;
                // Load failures are only kept as text here. They are reported after
                // Manager.Create, because CheckInitialError shows them through Manager.Instance.
                MaintenanceSettings oMaintenanceSettings = null;
                // If the maintenance settings fail to load, the thread's current UI culture name
                // is used as the language.
                string sLanguageName = Current.Dispatcher.Thread.CurrentUICulture.Name;
                try
                {
                    oMaintenanceSettings = MaintenanceSettings.Load();
                    sLanguageName = oMaintenanceSettings.LanguageName;
                }
                catch (Exception ex)
                {
                    sMaintenanceError = ex.Message;
                }
                // EscapedCodeBase is a file URI. LocalPath turns it back into a plain path with
                // escaped characters decoded.
                string sAppFolder = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath);
                Current.Dispatcher.Thread.CurrentUICulture = new CultureInfo(LibCulture.GetCultureFolderName(sAppFolder, sLanguageName));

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

                StringResourceManager.Load();
                Manager.Create();

                // The settings are stored even when null. A load error then ends startup in the
                // check below.
                Manager.App.MaintenanceSettings = oMaintenanceSettings;
                Manager.App.ServerConnectionSettings = oServerSettings;
                // The checks short-circuit, so a server settings error is shown only when the
                // maintenance settings loaded.
                if (!CheckInitialError(string.IsNullOrEmpty(sMaintenanceError), sMaintenanceError)
                    || !CheckInitialError(string.IsNullOrEmpty(sServerError), sServerError))
                {
                    return;
                }

                // 各マネージャの初期化(入力画面のビューを作るので UI スレッドで行う)
                string sError;
                // The managers initialize in this order, and the first failure stops the rest.
                // sError is reused, so each check reads only the message from its own call.
                if (!CheckInitialError(Manager.App.Initialize(out sError), sError)
                    || !CheckInitialError(Manager.File.Initialize(out sError), sError)
                    || !CheckInitialError(Manager.Sort.Initialize(out sError), sError)
                    || !CheckInitialError(Manager.Input.Initialize(out sError), sError))
                {
                    return;
                }
                // Events are wired only after all four managers have initialized.
                Manager.File.InitializeEvents();
                Manager.Sort.InitializeEvents();
                Manager.Input.InitializeEvents();

                Manager.App.MainWindow = Manager.Window.Main;
                // No message is shown here; the application only shuts down.
                if (Manager.App.MainWindow == null)
                {
                    Shutdown();
                    return;
                }

                // ライセンス認証設定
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
                // This is stored only when loading succeeded, since a load error returns above.
                Manager.App.LicenseAuthenticationSettings = oLicenseSettings;
                // オンラインライセンスの認証に使うクラウドクライアント
                Manager.App.SetSasClpManager();

                // パスワード(/s で省く)、ライセンス、エディションの確認
                if (!Manager.App.CheckPasswordAuthentication())
                {
                    Shutdown();
                    return;
                }
                // The license check is skipped when IsExecutedAuthenticate is already true.
                if (!Manager.App.IsExecutedAuthenticate && Manager.App.AuthorizeLicenseAndErrorCheck() != EnumResult.OK)
                {
                    Shutdown();
                    return;
                }
                string sEditionError;
                if (!Manager.App.CanStartUpEdition(out sEditionError))
                {
                    ExceptionLog.OutPut(new InvalidOperationException(sEditionError));
                    MessageBoxBase.ShowWarnningLevelMessage(sEditionError, MessageBoxButton.OK, null, "#AppName#");
                    Shutdown();
                    return;
                }

                if (!Manager.Window.ShowMain())
                {
                    Shutdown();
                    return;
                }

                // base.OnStartup raises the Startup event, so Startup handlers run only after the
                // main window is shown.
                base.OnStartup(e);

                // コマンドラインのファイルを開く、作成ウィザード、または新規作成
                if (!Manager.App.CheckArgumentAndFileOperation())
                {
                    Shutdown();
                }
            }
            catch (Exception ex)
            {
                Manager.App.HandleException(ex, true);
            }
        }

        /// <summary>初期化結果の確認(失敗時はエラーを出して終了)</summary>
        private bool CheckInitialError(bool bSuccess, string sError)
        {
            if (bSuccess)
            {
                return true;
            }
            // Shutdown only asks the application to end and OnStartup keeps running, so callers
            // must return as soon as this gives false.
            ExceptionLog.OutPut(new InvalidOperationException(sError));
            Manager.Instance.ShowInitialError(sError);
            Shutdown();
            return false;
        }

        /// <summary>未処理例外</summary>
        private void Current_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                // e.Handled is never set, so WPF still treats the exception as unhandled after
                // this handler runs.
                Manager.App.HandleException(e.Exception, true);
            }
            catch
            {
                // This is the fallback when HandleException itself throws: only the message is
                // shown.
                MessageBoxBase.ShowErrorLevelMessage(e.Exception.Message, MessageBoxButton.OK, null, "#AppName#");
            }
        }
    }
}
