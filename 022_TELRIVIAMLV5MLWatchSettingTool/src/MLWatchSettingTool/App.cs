/*
 * Application entry point and startup sequence. Main makes the app's Window style the default
 * window style and runs the app. OnStartup sets the cultures and font, takes a machine-wide mutex
 * to refuse a second instance, parses the command line, shows the splash unless it is skipped, and
 * initializes the root controller. It then authenticates the licence, offering a licence dialog on
 * failure, and asks for the admin password unless a matching /pw: argument was given, before
 * showing the main window that the window controller created. A failed instance check,
 * initialization, licence step or password step shuts the application down; OnExit releases the
 * mutex only when this instance holds it.
 */
using DevExpress.Xpf.Core;
using TELRIVIA.MLV5;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.App.UI.Dialog;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Print.Data;
using TELRIVIA.MLV5.Common.Print.UI.Dialog;
using TELRIVIA.MLV5.Common.Transfer.Error;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLWatchSettingTool;
using TELRIVIA.MLV5.MLWatchUILibrary.String;
using TELRIVIA.MLV5.MLWatchSettingTool.Windows;
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Media;

namespace MLWatchSettingTool
{
    /// <summary>
    /// App.xaml 的互動邏輯
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Command-line switches: "/ss" must match a whole argument to skip the splash screen,
        /// while "/pw:" is a prefix followed by the admin password.
        /// </summary>
        private static class Const
        {
            private static readonly string m_sSplachSkipArgument = "/ss";
            private static readonly string m_sPasswordArgumentFormat = "/pw:";

            public static string SplachSkipArgument
            {
                get { return m_sSplachSkipArgument; }
            }

            public static string PasswordArgumentFormat
            {
                get { return m_sPasswordArgumentFormat; }
            }
        }

        /// <summary>
        /// Custom entry point, so the Window style override can run after InitializeComponent loads
        /// the application resources and before Run starts the message loop.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            App oApp = new App();
            oApp.InitializeComponent();
            // Makes the resource keyed by the Window type the default style for Window and for
            // derived windows that don't override the metadata, so windows pick up the app style
            // without setting it themselves.
            FrameworkElement.StyleProperty.OverrideMetadata(typeof(System.Windows.Window), new FrameworkPropertyMetadata { DefaultValue = oApp.FindResource(typeof(Window)) });
            oApp.Run();
        }

        private RootController m_oRootController = null;
        /// <summary>
        /// The Global\ prefix shares the mutex name across all sessions on the machine, so a second
        /// copy started under another logon is also refused.
        /// </summary>
        private static string m_sMutexName = @"Global\TELRIVIA.MLV6.MLWatchSettingTool";   //MLWatchSetting起動管理用Mutexオブジェクト名
        /// <summary>
        /// Static so that OnExit can release the same handle; it is set to null when this instance
        /// failed to acquire the mutex, which tells OnExit there is nothing to release.
        /// </summary>
        private static Mutex m_oAplMutexObject = null;                      //MLWatchSetting起動管理用Mutexオブジェクト
        private bool m_bIsArgumentSkipSplashScreen;
        private bool m_bHasArgumentPassword;
        private string m_sArgumentPassword;

        /// <summary>
        /// 起動時引数を解析する
        /// </summary>
        private void ParseArguments()
        {
            try
            {
                // The flags are reset first. If parsing throws, values already set are kept and
                // the rest keep these defaults.
                m_bIsArgumentSkipSplashScreen = false;
                m_bHasArgumentPassword = false;
                m_sArgumentPassword = string.Empty;

                string[] args = System.Environment.GetCommandLineArgs();
                if (args == null)
                    return;

                // The first element is the executable path, which normally matches neither switch.
                // When several /pw: arguments are given, the last one wins.
                foreach (string s in args)
                {
                    if (s.StartsWith(Const.SplachSkipArgument, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Only an exact match counts: "/SS" skips the splash because case is
                        // ignored, but "/ssx" is ignored and is not checked as a password argument
                        // either.
                        if (s.Equals(Const.SplachSkipArgument, StringComparison.InvariantCultureIgnoreCase))
                        {
                            m_bIsArgumentSkipSplashScreen = true;
                        }
                    }
                    else if (s.StartsWith(Const.PasswordArgumentFormat, StringComparison.InvariantCultureIgnoreCase))
                    {
                        m_bHasArgumentPassword = true;
                        // Example: "/pw:abc" gives the password "abc"; "/pw:" alone gives an empty
                        // password but still marks a password as supplied.
                        m_sArgumentPassword = s.Substring(Const.PasswordArgumentFormat.Length);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// paramater "/pw:123" check
        /// </summary>
        /// <returns>true:check success, false:canceled by the user</returns>
        private bool AuthenticatePassword()
        {
            // default value: To check the password before displaying the Select Folder.
            bool bCheckFlg = true;

            // Without a /pw: argument, bCheckFlg stays true and the password dialog is always
            // shown. With one, a correct password skips the dialog, while a wrong password or a
            // failing check falls through to it.
            if (m_bHasArgumentPassword)
            {
                bool bResult = false;

                try
                {
                    bResult = m_oRootController.ApplicationController.MaintenanceSettings.CheckAdminPassword(m_sArgumentPassword);
                }
                catch 
                {
                    bResult = false;
                }

                if (bResult)
                {
                    // If the password corresponds to the parameters, not flag value of display the dialog box.
                    bCheckFlg = false;
                }
                else
                {
                    // If the password does not correspond to the parameters, flag value of display the dialog box.
                    bCheckFlg = true;
                }
            }

            //flag values, if FALSE, to return TRUE.
            if (!bCheckFlg)
                return true;

            try
            {
                // Anything other than OK, including an exception, returns false, and the
                // caller then shuts the application down.
                if (new TELRIVIA.MLV5.Common.App.UI.Dialog.Password() { DataContext = m_oRootController.ApplicationController.MaintenanceSettings }.ShowDialog() != EnumResult.OK)
                    return false;
                else
                    return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Check the contents of the user’s license by HASP
        /// </summary>
        /// <param name="eOperateEdition"></param>
        /// <param name="eLicenseAuthResult"></param>
        /// <param name="oAuthenticationErrorData"></param>
        /// <returns></returns>
        private bool CheckAuthorizeLicense(EnumOperateEdition eOperateEdition, EnumLicenseAuthResult eLicenseAuthResult, AuthenticationErrorData oAuthenticationErrorData)
        {
            try
            {
                TELRIVIA.MLV5.Common.App.Data.LicenseAuthenticationSettings oSetting = null;

                // When no licence is selected, null settings are passed to the dialog instead of
                // being loaded. Any failure, including a load error, returns false, and OnStartup
                // then shuts down.
                if (eLicenseAuthResult != EnumLicenseAuthResult.LicenseNotSelected)
                {
                    oSetting = TELRIVIA.MLV5.Common.App.Data.LicenseAuthenticationSettings.Load();
                }

                if (new TELRIVIA.MLV5.Common.App.UI.Dialog.CheckAuthorizeLicense(m_oRootController.ApplicationController, oSetting, eOperateEdition, eLicenseAuthResult, oAuthenticationErrorData).ShowDialog() != EnumResult.OK)
                    return false;
                else
                    return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 起動処理
        /// </summary>
        /// <param name="e"></param>
        protected override void OnStartup(StartupEventArgs e)
        {
            // Each step in this try depends on the earlier ones. The cultures must be set before
            // the splash and the RootController read them, and the controller must be initialized
            // before authentication and the password check use its ApplicationController.
            try
            {
                //カルチャ設定
                Current.Dispatcher.Thread.CurrentCulture = LibCulture.GetMLDefaultCulture();
                //UIカルチャ　設定ファイルの言語名からカルチャフォルダ名を求めて設定します
                string sCultureName = Current.Dispatcher.Thread.CurrentUICulture.Name;
                // If the maintenance settings can't be loaded, the current UI culture's name is
                // used as the language.
                try
                {
                    sCultureName = TELRIVIA.MLV5.Common.App.Data.MaintenanceSettings.Load().LanguageName;
                }
                catch
                {
                }
                string sCultureFolderName = string.Empty;
                // The culture folder is looked up relative to the executing assembly's directory,
                // which is resolved from its escaped code base to a local path.
                sCultureFolderName = LibCulture.GetCultureFolderName(System.IO.Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath), sCultureName);
                Current.Dispatcher.Thread.CurrentUICulture = new CultureInfo(sCultureFolderName);

                // Windowフォントの設定
                this.Resources["AppFontFamily"] = new FontFamily(WindowsEudcSettings.GetInstance().GetFontFamilyName(SystemFonts.MessageFontFamily.Source));

                //MLWatchSetting起動管理用MutexオブジェクトのNew
                m_oAplMutexObject = new Mutex(false, m_sMutexName);

                // このアプリケーションの2重起動ここまで
                // MLWatchSettingを起動中の場合はMLWatchSettingを生成できない（新たなMutexオブジェクトが生成できない）
                if (!m_oAplMutexObject.WaitOne(0, false))
                {
                    // Second instance: warn the user, free the unowned mutex handle and null the
                    // field, so OnExit won't release a mutex this process never owned.
                    MessageBoxBase.ShowWarnningLevelMessage(Resource.ApplicationDualStartUpError, MessageBoxButton.OK, null, "#AppName#");
                    m_oAplMutexObject.Close();
                    m_oAplMutexObject.Dispose();
                    m_oAplMutexObject = null;
                    this.Shutdown();
                    return;
                }

                Application.Current.DispatcherUnhandledException += Current_DispatcherUnhandledException;
                Application.Current.SessionEnding += Current_SessionEnding;

                // Command-line arguments parser
                ParseArguments();

                if (m_bIsArgumentSkipSplashScreen == false)
                {
                    // Shown before the root controller is built so that it covers initialization;
                    // the finally block closes it on every path, including the early returns.
                    DXSplashScreen.Show<MLSplashScreenWindow>();
                }

                // Built with the cultures set above. Its Initialize also creates the main window
                // through the window controller and assigns Application.Current.MainWindow.
                m_oRootController = new RootController(Current.Dispatcher.Thread.CurrentCulture, Current.Dispatcher.Thread.CurrentUICulture);

                // Stop means initialization can't continue; the message shown is the last error
                // the incident controller recorded.
                if (m_oRootController.Initialize() == TELRIVIA.MLV5.MLWatchLibrary.EnumResult.Stop)
                {
                    TELRIVIA.MLV5.MLWatchLibrary.EnumResult eResult = TELRIVIA.MLV5.MLWatchLibrary.EnumResult.OK;
                    string sMessage = null;

                    // エラー情報を取得
                    m_oRootController.IncidentController.GetLastError(out eResult, out sMessage);

                    MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK, null, "#AppName#");

                    this.Shutdown();
                    return;
                }

                string sThreadID = "";
                // The thread ID passed to Authenticate is the controller's prefix followed by its
                // thread ID character.
                sThreadID = m_oRootController.ApplicationController.GetSasThreadIDPrefix() + m_oRootController.ApplicationController.SasThreadIDCharacter;
                EnumOperateEdition oOperateEdition;
                EnumLicenseAuthResult oLicenseAuthResult;
                AuthenticationErrorData oAuthenticationErrorData;
                TELRIVIA.MLV5.MLWatchLibrary.Application.Controller.AutheticateTimeInfo oAutheticateTimeInfo = null;

                // If authentication fails, the licence dialog gives the user a chance to fix the
                // licence. Startup continues only if that dialog reports OK.
                if (m_oRootController.ApplicationController.Authenticate(sThreadID, out oOperateEdition, out oLicenseAuthResult, out oAuthenticationErrorData, ref oAutheticateTimeInfo, true) != TELRIVIA.MLV5.MLWatchLibrary.EnumResult.OK)
                {
                    if (CheckAuthorizeLicense(oOperateEdition, oLicenseAuthResult, oAuthenticationErrorData) == false)
                    {
                        this.Shutdown();
                        return;
                    }
                }

                // In either of these start modes, the folder settings control updates its
                // destination items and settings and reloads its data before the window is shown.
                if (m_oRootController.ApplicationController.IsStartOffline ||
                    m_oRootController.ApplicationController.IsStartHASP)
                {
                    m_oRootController.WindowController.UpdateOnlineDisableSettings();
                }

                //skip password dialog
                //password setting
                if (!AuthenticatePassword())
                {
                    this.Shutdown();
                    return;
                }

                // MainWindow was assigned during m_oRootController.Initialize, so it exists here.
                Application.Current.MainWindow.Show();
                Application.Current.MainWindow.ShowActivated = true;

                base.OnStartup(e);
            }
            catch (Exception ex)
            {
                MessageBoxBase.ShowErrorLevelMessage(ex.Message, MessageBoxButton.OK, null, "#AppName#");
                this.Shutdown();
            }
            finally
            {
                // Also runs after the early returns, so the splash never outlives a shutdown or
                // the showing of the main window.
                if (DXSplashScreen.IsActive)
                    DXSplashScreen.Close();
            }
        }

        /// <summary>
        /// アプリケーション終了時のイベントハンドラ
        /// </summary>
        /// <param name="e"></param>
        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);

            try
            {
                // The field is null when this instance never acquired the mutex, so only the
                // owning instance releases it. This runs on the same UI thread that acquired it in
                // OnStartup, as ReleaseMutex requires.
                if (m_oAplMutexObject != null)
                {
                    m_oAplMutexObject.ReleaseMutex();
                }
            }
            finally
            {
                // Closed even if ReleaseMutex throws.
                if (m_oAplMutexObject != null)
                {
                    m_oAplMutexObject.Close();
                    m_oAplMutexObject = null;
                }
            }

        }

        /// <summary>
        /// ログオフ、シャットダウンイベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Current_SessionEnding(object sender, SessionEndingCancelEventArgs e)
        {
            try
            {
                // Closes the main window, then sets Cancel to stop the logoff or shutdown; if
                // closing throws, Cancel is left unchanged.
                Application.Current.MainWindow.Close();

                e.Cancel = true;
            }
            catch
            { }
        }

        /// <summary>
        /// 想定外のエラーをキャッチしてメッセージボックスにエラーメッセージ表示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Current_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                // Shows the exception message; a failure while showing it is swallowed so the
                // handler itself can't throw.
                MessageBoxBase.ShowWarnningLevelMessage(e.Exception.Message, MessageBoxButton.OK, null, "#AppName#");
            }
            catch
            {

            }
        }
    }
}
