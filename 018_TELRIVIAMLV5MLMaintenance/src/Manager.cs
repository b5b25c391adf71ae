/*
 * A process-wide hub that lazily creates a single instance holding the localizer and the
 * application, window and file managers. All four are built together on first access. The static
 * App, Window and File properties go through Instance, so reading any of them creates everything.
 * It also shows the startup error messages and sends a string to another window with WM_COPYDATA.
 */
namespace TELRIVIA.MLV5.MLMaintenance {
    using System;
    using System.Runtime.InteropServices;
    using System.Windows;
    using TELRIVIA.MLV5;
    using TELRIVIA.MLV5.Controls;
    using TELRIVIA.MLV5.MLMaintenance.File;
    using TELRIVIA.MLV5.MLMaintenance.Window; 

    /// <summary>
    /// MLMaintenance共通マネージャ
    /// </summary>
    public sealed class Manager {
        /// <summary>
        /// インスタンス
        /// </summary>
        private static volatile Manager m_oInstance;
        /// <summary>
        /// 同期オブジェクト
        /// </summary>
        private static object m_oSyncRoot = new Object();
        /// <summary>
        /// ローカライザー
        /// </summary>
        private Localizer m_oLocalizer;
        /// <summary>
        /// アプリケーションマネージャ
        /// </summary>
        private App.Manager m_oApp;
        /// <summary>
        /// ウィンドウマネージャ
        /// </summary>
        private Window.Manager m_oWindow;
        /// <summary>
        /// ファイルマネージャ
        /// </summary>
        private File.Manager m_oFile;

        /// <summary>
        /// COPYDATASTRUCT
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct COPYDATASTRUCT {
            /// <summary>
            /// dwData is a caller-chosen value, and cbData is the byte length of lpData including
            /// its terminating null. lpData is marshalled as a null-terminated ANSI string.
            /// </summary>
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        public const uint WM_COPYDATA = 0x4A;
        /// <summary>
        /// SendMessage waits until the target window has processed the message, so the marshalled
        /// string stays valid while the receiver copies it.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

        /// <summary>
        /// プライベートコンストラクタ
        /// </summary>
        private Manager() {
            // The managers are created in this order on the first access to Instance. Their
            // constructors must not read Manager.Instance: the lock is re-entrant on the same
            // thread and the field is still null, so creation would recurse.
            m_oLocalizer = new Localizer();
            m_oApp = new App.Manager();
            m_oWindow = new Window.Manager();
            m_oFile = new File.Manager();
        }

        /// <summary>
        /// 唯一のインスタンスの取得（シングルトン）
        /// </summary>
        public static Manager Instance {
            get {
                // This is double-checked locking. Because the field is volatile, the outer check
                // avoids the lock once the instance exists. The inner check stops two threads that
                // both passed the outer check from building two instances.
                if ( m_oInstance == null ) {
                    lock ( m_oSyncRoot ) {
                        if ( m_oInstance == null ) {
                            m_oInstance = new Manager();
                        }
                    }
                }
                return m_oInstance;
            }
        }
        /// <summary>
        /// アプリケーションマネージャの取得
        /// </summary>
        public static MLMaintenance.App.Manager App {
            get {
                return Instance.m_oApp;
            }
        }
        /// <summary>
        /// ウィンドウマネージャの取得
        /// </summary>
        public static MLMaintenance.Window.Manager Window {
            get {
                return Instance.m_oWindow;
            }
        }
        /// <summary>
        /// ファイルマネージャの取得
        /// </summary>
        public static MLMaintenance.File.Manager File {
            get {
                return Instance.m_oFile;
            }
        }
        /// <summary>
        ///二重起動時エラーメッセージ表示
        /// </summary>
        public void ShowDualStartUpError() {
            MessageBoxBase.ShowWarnningLevelMessage(TELRIVIA.MLV5.Common.App.StringResource.MessageBoxText.DualStartUp);
        }
        /// <summary>
        /// 初期化時のエラーメッセージ表示
        /// </summary>
        public void ShowInitialError(string sError) {
            LibUI.ShowInitialError(TELRIVIA.MLV5.Common.App.StringResource.MessageBoxText.GetInitializeFailed(sError));
        }

        public static void SendCopyDataMessage(string args, IntPtr handle)
        {
            MLMaintenance.Manager.COPYDATASTRUCT cds = new MLMaintenance.Manager.COPYDATASTRUCT();
            cds.lpData = args;
            // dwData carries the target window handle, and the receiver may read it.
            cds.dwData = handle;
            // The length counts bytes in the system default ANSI code page plus one for the null
            // terminator, which matches the LPStr marshalling. For example, "ab c" gives 4 + 1 =
            // 5.
            cds.cbData = System.Text.Encoding.Default.GetByteCount(args) + 1;
            MLMaintenance.Manager.SendMessage(handle, MLMaintenance.Manager.WM_COPYDATA, IntPtr.Zero, ref cds);
        }
    }
}
