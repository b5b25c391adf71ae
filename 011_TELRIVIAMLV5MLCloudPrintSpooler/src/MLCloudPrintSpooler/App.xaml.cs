using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLCloudPrintSpooler.Windows.Utils;
using AppManager = TELRIVIA.MLV5.MLCloudPrintSpooler.App.Manager;
using Manager = TELRIVIA.MLV5.MLCloudPrintSpooler.Manager;

namespace MLCloudPrintSpooler
{
    /// <summary>
    /// MLCloudPrintSpooler の開始クラス
    /// /jw &lt;デバイスID&gt; [プリンタ名]：ジョブウィンドウ、/ti &lt;プリンタID&gt; &lt;プリンタ名&gt; &lt;要求ID&gt;：タスクトレイ、引数なし：メインウィンドウ
    /// </summary>
    public partial class App : Application
    {
        private static Mutex m_oAplMutexObject = null;

        [STAThread]
        public static void Main()
        {
            App app = new App();
            app.InitializeComponent();
            app.Run();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // 起動機能の確認（該当しない引数では起動しない）
            if (!AppManager.CheckCommandLineFunction(true, out string sArgument, out bool bMainWindowOpen, out bool bJobWindowOpen, out bool bTaskTrayView))
            {
                // The mutex is not created yet, so OnExit has nothing to release.
                this.Shutdown();
                return;
            }

            // 二重起動時は起動中のインスタンスのメインウィンドウ（非表示でもよい）へ引数を渡して終了する（Main.WndProc が受け取る）
            m_oAplMutexObject = new Mutex(false, "TELRIVIA.MLV6.MLCloudPrintSpooler");
            // With a zero timeout this returns false at once when another instance holds the
            // mutex.
            if (!m_oAplMutexObject.WaitOne(0, false))
            {
                Process oCurrent = Process.GetCurrentProcess();
                // These are other processes with the same name. The current one is excluded so its
                // own windows are never chosen.
                int[] oRunningIds = Process.GetProcessesByName(oCurrent.ProcessName).Where(oProcess => oProcess.Id != oCurrent.Id).Select(oProcess => oProcess.Id).ToArray();
                string sMainTitle = this.FindResource("Title.Main") as string;
                IntPtr handle = IntPtr.Zero;
                // Each call resumes after the previous handle. The loop ends with a zero handle
                // when no window with this exact title belongs to those processes.
                while ((handle = NativeMethods.FindWindowEx(IntPtr.Zero, handle, null, sMainTitle)) != IntPtr.Zero)
                {
                    NativeMethods.GetWindowThreadProcessId(handle, out int nProcessId);
                    if (oRunningIds.Contains(nProcessId))
                    {
                        break;
                    }
                }
                if (handle != IntPtr.Zero)
                {
                    // cbData is the byte count of the string in Encoding.Default plus one for the
                    // terminating zero that LPStr marshalling appends. For example, "/jw 12" gives
                    // 6 + 1 = 7.
                    COPYDATASTRUCT cds = new COPYDATASTRUCT { dwData = IntPtr.Zero, lpData = sArgument, cbData = System.Text.Encoding.Default.GetByteCount(sArgument) + 1 };
                    NativeMethods.SendMessage(handle, AppManager.WM_COPYDATA, IntPtr.Zero, ref cds);
                }
                // Set to null so OnExit does not call ReleaseMutex on a mutex this instance never
                // acquired, which would throw.
                m_oAplMutexObject.Dispose();
                m_oAplMutexObject = null;
                this.Shutdown();
                return;
            }

            string sError;
            // The steps run in order and stop at the first failure, so sError holds that step's
            // message.
            if (!Manager.App.InitMaintenanceSettings(out sError) ||
                !Manager.App.InitServerConnectionSettings(out sError) ||
                !Manager.App.InitLicenseAuthenticationSettings(out sError) ||
                !Manager.App.Initialize(out sError) ||
                !Manager.Job.Initialize(out sError))
            {
                MessageBoxBase.ShowErrorLevelMessage(sError, MessageBoxButton.OK, null, "#AppName#");
                this.Shutdown();
                return;
            }

            // メインウィンドウは常に作成する（ジョブウィンドウ・タスクトレイのみの起動では非表示）
            Manager.App.MainWindow = Manager.Window.InitializeMain();
            if (!bMainWindowOpen)
            {
                // 次の起動の引数を受けられるよう、ハンドルを作って読み込ませてから隠す
                Manager.Window.Main.Show();
                Manager.Window.Main.Hide();
            }

            if (bJobWindowOpen)
            {
                Manager.Job.ShowJobWindow(Manager.App.GetDeviceIdArg(sArgument), Manager.App.GetDeviceNameArg(sArgument));
            }
            else if (bTaskTrayView)
            {
                Manager.App.TaskTrayIcon.SetNewPrinterMenu(Manager.App.GetTasktrayArg(sArgument));
            }
            else if (bMainWindowOpen)
            {
                Manager.Window.ShowMain();
            }

            // 表示するものがなければ終了する
            if (!Manager.Window.IsMainVisible && !Manager.Job.IsJobWindowVisible && !Manager.App.TaskTrayIcon.IsVisible)
            {
                this.Shutdown();
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            if (m_oAplMutexObject != null)
            {
                m_oAplMutexObject.ReleaseMutex();
                m_oAplMutexObject.Dispose();
            }
            base.OnExit(e);
        }
    }
}
