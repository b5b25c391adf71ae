using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using Manager = TELRIVIA.MLV5.MLLicenseAuthentication.Manager;

namespace MLLicenseAuthentication {
    /// <summary>
    /// ライセンス認証ウィザードの起動クラス
    /// </summary>
    /// <remarks>
    /// 起動引数 /url &lt;リンク&gt;（mlv6-mllicenseauthentication:function=SoftwareLicenseActivate&amp;LicenseKey=…）は、
    /// 起動中のウィザードがあればそのウィンドウへ、無ければ自分のメインウィンドウへ WM_COPYDATA で渡す。
    /// </remarks>
    public partial class App : Application {

        private static string m_sMutexName = "Global\\TELRIVIA.MLV6.MLLicenseAuthentication";
        private static Mutex m_oAplMutexObject = null;

        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        public static void Main() {
            App app = new App();
            app.InitializeComponent();
            app.Run();
        }

        protected override void OnStartup(StartupEventArgs e) {
            try {
                //UIの文字列を設定
                TELRIVIA.MLV5.MLLicenseAuthentication.StringResourceManager.Load();

                // リンクからの起動（/url）の引数
                string sArgument;
                bool bUrlActivation;
                // This runs before the mutex check, so a second instance still knows whether it
                // was started from a link and can forward it.
                Manager.App.CommandLineActivation = Manager.App.CheckActivation(out sArgument, out bUrlActivation);

                // The "Global\" prefix makes the mutex visible across all sessions, so only one
                // wizard runs per machine, not per user.
                m_oAplMutexObject = new Mutex(false, m_sMutexName);
                // A zero timeout only tests ownership and never blocks. True means this process
                // now owns the mutex until OnExit.
                if (!m_oAplMutexObject.WaitOne(0, false)) {
                    // The handle is closed without ReleaseMutex because this process never
                    // acquired it. Nulling it keeps OnExit from releasing it.
                    m_oAplMutexObject.Close();
                    m_oAplMutexObject = null;
                    if (bUrlActivation) {
                        // 起動中のウィザードへリンクを渡して終了する
                        IntPtr handle = Process.GetProcessesByName("MLLicenseAuthentication").Where(oProcess => oProcess.Id != Process.GetCurrentProcess().Id).Select(oProcess => oProcess.MainWindowHandle).FirstOrDefault();
                        Manager.SendCopyDataMessage(sArgument, handle);
                    } else {
                        Manager.Instance.ShowDualStartUpError();
                    }
                    this.Shutdown();
                    return;
                }

                Application.Current.DispatcherUnhandledException += Current_DispatcherUnhandledException;

                // 設定ファイルを読み込み
                string sError;
                // Settings are read in this order, and the first failure stops the chain. sError
                // holds the message from the step that failed.
                if (!Manager.App.InitMaintenanceSettings(out sError) ||
                    !Manager.App.InitServerConnectionSettings(out sError) ||
                    !Manager.App.InitLicenseAuthenticationSettings(out sError)) {
                    Manager.Instance.ShowInitialError(sError);
                    this.Shutdown();
                    return;
                }

                // アプリケーションマネージャとファイルマネージャの初期化
                if (!Manager.App.Initialize(out sError) || !Manager.File.Initialize(out sError)) {
                    Manager.Instance.ShowInitialError(sError);
                    this.Shutdown();
                    return;
                }

                // 稼働エディション（ライセンス認証プログラムは認証せず、インストールエディションとする。評価版の開始に使う）
                Manager.App.AuthorizeLicense();

                // ソフトウェアキーのライセンスサーバーとの通信
                Manager.App.LicenseTransfer = new TELRIVIA.MLV5.Common.Transfer.LicenseTransfer();

                // メインウィンドウ（ウィザード）の表示
                Manager.App.MainWindow = Manager.Window.Main;
                if (Manager.App.MainWindow == null || !Manager.Window.ShowMain()) {
                    this.Shutdown();
                    return;
                }

                // リンクからの起動の場合は、リンクをメインウィンドウへ渡す
                if (bUrlActivation) {
                    // The Win32 handle exists only after ShowMain has shown the window. Sending
                    // earlier would target IntPtr.Zero.
                    Manager.SendCopyDataMessage(sArgument, new WindowInteropHelper(Manager.Window.Main).Handle);
                }

                // This is reached only on full success, so Startup handlers never see a
                // half-initialised app.
                base.OnStartup(e);
            } catch (Exception ex) {
                Manager.App.HandleException(ex);
                // Shutdown still runs OnExit, which releases the mutex if it was taken at 122.
                this.Shutdown();
            }
        }

        protected override void OnExit(ExitEventArgs e) {
            base.OnExit(e);
            if (m_oAplMutexObject != null) {
                // A mutex can be released only by its owning thread. OnExit runs on the same UI
                // thread as OnStartup, which took it.
                m_oAplMutexObject.ReleaseMutex();
                m_oAplMutexObject.Close();
                m_oAplMutexObject = null;
            }
        }

        private void Current_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e) {
            // e.Handled is left false, so WPF still ends the app after the exception has been
            // handled here.
            Manager.App.HandleException(e.Exception);
        }
    }
}
