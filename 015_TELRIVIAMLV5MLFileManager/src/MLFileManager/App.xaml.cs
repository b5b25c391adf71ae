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
using TELRIVIA.MLV5.Common.Transfer.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLFileManager.App.Data;
using TELRIVIA.MLV5.MLFileManager.Windows;
using Manager = TELRIVIA.MLV5.MLFileManager.Manager;

namespace MLFileManager
{
    /// <summary>
    /// MLFileManager の起動: 設定を読み、マネージャを作って初期化し、
    /// オンライン ライセンス(登録済み、種類がオンライン、デバイス情報あり)、ファイルマネージャ サービスの稼働、ライセンス認証とエディションを確かめ、
    /// 引数(/admin、ml-file-manager:///相対パス)を渡してメインウィンドウを出す。
    /// </summary>
    public partial class App : Application
    {
        [STAThread]
        public static void Main()
        {
            App oApp = new App();
            oApp.InitializeComponent();
            // Window subclasses do not pick up the implicit Window style by type. Overriding the
            // default Style gives every window the application style. This must follow
            // InitializeComponent so the resource can be found.
            FrameworkElement.StyleProperty.OverrideMetadata(typeof(Window),
                new FrameworkPropertyMetadata { DefaultValue = oApp.FindResource(typeof(Window)) });
            oApp.Run();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            try
            {
                // Attached first so failures after OnStartup, which its own try/catch does not
                // cover, are still reported.
                Current.DispatcherUnhandledException += Current_DispatcherUnhandledException;
                Current.Dispatcher.Thread.CurrentCulture = LibCulture.GetMLDefaultCulture();

                // メンテナンス設定(表示言語、サーバー設定)とサーバー接続設定
                string sMaintenanceError = string.Empty;
                MaintenanceSettings oMaintenanceSettings = null;
                // If maintenance settings fail to load, the UI language stays the current UI
                // culture. The error is shown only after string resources are loaded.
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
                string sAppFolder = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath);
                // The UI culture is set before StringResourceManager.Load runs.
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

                // マネージャ(App、Windows)
                Manager.App.MaintenanceSettings = oMaintenanceSettings;
                if (!CheckInitialError(string.IsNullOrEmpty(sMaintenanceError), sMaintenanceError))
                {
                    return;
                }
                // A server settings failure has its own message box and is not written to the
                // exception log.
                if (!string.IsNullOrEmpty(sServerError))
                {
                    Manager.App.ShowCannotLoadServerConnectionSettingsWithErrorMessageBox(sServerError);
                    Shutdown();
                    return;
                }
                Manager.App.ServerConnectionSettings = oServerSettings;

                string sError;
                if (!CheckInitialError(Manager.App.Initialize(out sError), sError))
                {
                    return;
                }
                // A failure to load options is only logged, and startup continues.
                if (!Manager.App.LoadOption(out sError))
                {
                    ExceptionLog.OutPut(new InvalidOperationException(sError));
                }
                try
                {
                    // A null result becomes default settings. An exception is logged and leaves
                    // the property as it was.
                    Manager.App.FileManagerSettings = FileManagerSettings.Load() ?? new FileManagerSettings();
                }
                catch (Exception ex)
                {
                    ExceptionLog.OutPut(ex);
                }

                // オンライン ライセンスだけで使える: 登録済み、種類がオンライン、デバイス情報あり
                if (!LicenseAuthenticationSettings.IsFileExists())
                {
                    Manager.App.ShowLicenseNotRegisteredMessageBox();
                    Shutdown();
                    return;
                }
                // Load is called only after the file check. An exception it throws goes to the
                // outer catch.
                LicenseAuthenticationSettings oLicenseSettings = LicenseAuthenticationSettings.Load();
                Manager.App.LicenseAuthenticationSettings = oLicenseSettings;
                if (oLicenseSettings.License != LicenseAuthenticationType.Online)
                {
                    Manager.App.ShowLicenseTypeIsNotOnlineMessageBox(oLicenseSettings.License);
                    Shutdown();
                    return;
                }
                if (!DeviceInfo.Exists())
                {
                    Manager.App.ShowDeviceInfoNotFoundMessageBox();
                    Shutdown();
                    return;
                }

                // サーバーとの同期はファイルマネージャ サービスが行う
                if (!Manager.App.IsMLFileManagerServiceRunning())
                {
                    Manager.App.ShowServiceNotRunningMessageBox();
                    Shutdown();
                    return;
                }

                // ライセンス認証とエディション(オンラインライセンスの認証はクラウドクライアントで行う)
                Manager.App.SetSasClpManager();
                // A non-OK result shuts down with no message shown here.
                if (Manager.App.AuthorizeLicenseAndErrorCheck() != EnumResult.OK)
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

                // 引数: /admin、ml-file-manager:///相対パス
                WindowLaunchArgs oLaunchArgs = WindowLaunchArgs.Parse(e.Args, Manager.App.CacheRootPath);
                Manager.Windows.WindowLaunchArgs = oLaunchArgs;
                if (!string.IsNullOrWhiteSpace(oLaunchArgs.SpecifiedPath))
                {
                    // Example: "Public/Docs/a.txt" with file name "a.txt" becomes
                    // "Public\Docs\a.txt", then "Public\Docs", then Home\Public\Docs. Path.Combine
                    // drops Home if the folder is rooted.
                    string sFolder = oLaunchArgs.SpecifiedPath.Replace('/', '\\');
                    if (!string.IsNullOrWhiteSpace(oLaunchArgs.SpecifiedFileName))
                    {
                        sFolder = Path.GetDirectoryName(sFolder);
                    }
                    Manager.App.FileManagerSettings.LastAccessedPath = Path.Combine(FileManagerSettings.Home, sFolder);
                }

                // メインウィンドウ
                MainWindowViewModel oViewModel = new MainWindowViewModel(oMaintenanceSettings, oServerSettings);
                Manager.Windows.ViewModel = oViewModel;
                oViewModel.IsOnline = Manager.Windows.IsOnline();
                // IsOnline is compared with true, so null counts as offline. oMaintenanceSettings
                // is non-null here, because a load error stopped startup above.
                if (oViewModel.IsOnline != true && oMaintenanceSettings.ServerSettings != null && oMaintenanceSettings.ServerSettings.DisableOfflineAccess)
                {
                    Manager.App.ShowCannotLaunchApplicationWhileOfflineMessage();
                    Shutdown();
                    return;
                }
                oViewModel.IsAdminMode = oLaunchArgs.IsAdminMode;

                // The order is: attach the view model, register the window with the manager and
                // the application, show it, then initialize the view model.
                MainWindow oMainWindow = new MainWindow();
                oMainWindow.Attach(oViewModel);
                Manager.App.MainWindow = oMainWindow;
                MainWindow = oMainWindow;
                oMainWindow.Show();
                oViewModel.Initialize();

                // The search runs after Initialize. It matches the display name
                // case-insensitively, the first match wins, and no match leaves the view as it is.
                if (!string.IsNullOrWhiteSpace(oLaunchArgs.SpecifiedFileName))
                {
                    foreach (FileViewModel oItem in oViewModel.FileFolderLists)
                    {
                        if (string.Equals(oItem.DisplayName, oLaunchArgs.SpecifiedFileName, StringComparison.InvariantCultureIgnoreCase))
                        {
                            oMainWindow.RefreshView(oItem);
                            break;
                        }
                    }
                }

                // Reached only when startup fully succeeds. Every early return skips it, so the
                // Startup event is not raised.
                base.OnStartup(e);
            }
            catch (Exception ex)
            {
                // Any startup exception is reported and ends the application.
                Manager.App.HandleException(ex, true);
                Shutdown();
            }
        }

        /// <summary>初期化結果の確認(失敗時はエラーを出して終了)</summary>
        private bool CheckInitialError(bool bSuccess, string sError)
        {
            // Shutdown does not end OnStartup, so the caller must still return when this gives
            // false.
            if (bSuccess)
            {
                return true;
            }
            ExceptionLog.OutPut(new InvalidOperationException(sError));
            LibUI.ShowInitialError(TELRIVIA.MLV5.Common.App.StringResource.MessageBoxText.GetInitializeFailed(sError));
            Shutdown();
            return false;
        }

        /// <summary>未処理例外</summary>
        private void Current_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // If the manager's handler throws, a plain message box with the exception text is
            // shown instead.
            try
            {
                Manager.App.HandleException(e.Exception, true);
            }
            catch
            {
                MessageBoxBase.ShowErrorLevelMessage(e.Exception.Message, MessageBoxButton.OK, null, "#AppName#");
            }
        }
    }
}
