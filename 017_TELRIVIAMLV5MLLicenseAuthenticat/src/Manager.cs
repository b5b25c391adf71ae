/*
 * Holds one lazily created, process-wide instance that owns the app-data, window and file
 * sub-managers, and exposes each of them through static properties that go through Instance. The
 * first access to any of those properties builds the instance, and its constructor builds all
 * three sub-managers. Instance methods show the initialization-failure and duplicate-startup
 * messages. A static helper passes a string to another window by sending it WM_COPYDATA.
 */
using System;
using System.Management;
using System.Runtime.InteropServices;

namespace TELRIVIA.MLV5.MLLicenseAuthentication
{
    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// マネージャー
    /// </summary>
    public class Manager
    {
        #region インスタンス

        #region インスタンス受け取り先

        /// <summary>
        /// Volatile so that the unlocked null check in Instance, run on any thread, sees a
        /// reference that has been fully published.
        /// </summary>
        private static volatile Manager m_oInstance;

        #endregion

        #region スレッド制御用

        /// <summary>
        /// Lock object used only by the Instance getter to guard creation.
        /// </summary>
        private static object m_oSyncRoot = new object();

        #endregion

        /// <summary>
        /// マネージャーのインスタンスを取得する
        /// </summary>
        public static Manager Instance
        {
            get
            {
                // The outer check skips the lock once the instance exists. The inner check stops a
                // thread that waited on the lock from building a second instance.
                if (m_oInstance == null)
                {
                    lock (m_oSyncRoot)
                    {
                        if (m_oInstance == null)
                            m_oInstance = new Manager();
                    }
                }

                return m_oInstance;
            }
        }

        #endregion

        ////////////////////////////////////////////////////////////////////////////////
        // メンバー変数
        ////////////////////////////////////////////////////////////////////////////////


        private App.Manager m_oApp;
        private Windows.Manager m_oWindow;
        private File.Manager m_oFile;

        /// <summary>
        /// Standard Windows message id for passing a block of data to another window.
        /// </summary>
        public const uint WM_COPYDATA = 0x004A;

        [DllImport("User32.dll")]
        public static extern Boolean SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, ref COPYDATASTRUCT lParam);
        ////////////////////////////////////////////////////////////////////////////////
        // パブリック プロパティ
        ////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// アプリデータ管理クラスを取得する
        /// </summary>
        public static App.Manager App { get { return Instance.m_oApp; } }

        /// <summary>
        /// ウインドウ管理クラスを取得する
        /// </summary>
        public static Windows.Manager Window { get { return Instance.m_oWindow; } }

        /// <summary>
        /// ファイル操作クラスを取得する
        /// </summary>
        public static MLV5.MLLicenseAuthentication.File.Manager File { get { return Instance.m_oFile; } }

        ////////////////////////////////////////////////////////////////////////////////
        // パブリック メソッド
        ////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// 最コンストラクタ
        /// </summary>
        public Manager()
        {
            // The constructor is public, so an instance created directly is separate from the one
            // that Instance returns.
            m_oApp = new App.Manager();
            m_oWindow = new Windows.Manager();
            m_oFile = new File.Manager();
        }


        public void ShowInitialError(string sError)
        {
            // Wraps sError in the shared initialize-failed message text before LibUI displays it.
            LibUI.ShowInitialError(Common.App.StringResource.MessageBoxText.GetInitializeFailed(sError));
        }

        /// <summary>
        /// 二重起動エラーメッセージを表示する
        /// </summary>
        public void ShowDualStartUpError()
        {
            // Shown at warning level rather than error level.
            Controls.MessageBoxBase.ShowWarnningLevelMessage(
                Common.App.StringResource.MessageBoxText.DualStartUp);
        }

        /// <summary>
        /// CopyDataを送信する
        /// </summary>
        /// <param name="args">パラメータ</param>
        /// <param name="handle">取得対象ハンドル</param>
        public static void SendCopyDataMessage(string args, IntPtr handle)
        {
            COPYDATASTRUCT cds = new COPYDATASTRUCT();
            cds.lpData = args;
            // dwData carries the target window handle itself, so the receiver gets that handle
            // back inside the struct.
            cds.dwData = handle;
            // The count is the ANSI byte length plus one for the terminating zero, since lpData
            // is marshalled as an ANSI string.
            cds.cbData = System.Text.Encoding.Default.GetByteCount(args) + 1;
            // SendMessage blocks until the target window has handled the message. Its result is
            // discarded, so a failed delivery is not reported to the caller.
            SendMessage(handle, WM_COPYDATA, IntPtr.Zero, ref cds);
        }

        ////////////////////////////////////////////////////////////////////////////////
        // クラス プライベート定義
        ////////////////////////////////////////////////////////////////////////////////


        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            /// <summary>
            /// LPStr marshals this field as an ANSI zero-terminated string even though the struct
            /// uses CharSet.Auto. This matches the byte count computed with Encoding.Default.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }
    }
}
