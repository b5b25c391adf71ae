/*
 * Holds the application's seven managers in one lazily created singleton and hands them out
 * through static properties, so callers write Manager.Log instead of going through Instance. The
 * private constructor builds every manager in a fixed order on first access, through either
 * Instance or Create, and both guard creation with the same lock. Startup error dialogs are
 * instance methods reached through Manager.Instance.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data.Log;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.IMConvert
{
    /// <summary>
    /// アプリケーションの管理クラス
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1052:StaticHolderTypesShouldBeSealed")]
    [SuppressMessage("Microsoft.Design", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    public sealed class Manager
    {
        #region 各マネージャ

        /// <summary>
        /// アプケーション全体マネージャ
        /// </summary>
        private App.Manager m_oApp;

        /// <summary>
        /// ログ管理マネージャ
        /// </summary>
        private Log.Manager m_oLog;

        /// <summary>
        /// エラー管理マネージャ
        /// </summary>
        private Error.Manager m_oError;

        /// <summary>
        /// ウィンドウ管理マネージャ
        /// </summary>
        private Windows.Manager m_oWindow;

        /// <summary>
        /// ファイル管理マネージャ
        /// </summary>
        private File.Manager m_oFile;

        /// <summary>
        /// プリンタ管理マネージャ
        /// </summary>
        private Printer.Manager m_oPrinter;

        /// <summary>
        /// Imconvert管理マネージャ
        /// </summary>
        private IMConvert.Manager m_oConvert;

        #endregion

        #region シングルトン実装

        /// <summary>
        /// 排他制御用のオブジェクト
        /// </summary>
        private static readonly object m_oSyncRoot = new object();

        /// <summary>
        /// インスタンスを格納するプライベート静的変数
        /// </summary>
        private static volatile Manager m_oInstance;

        /// <summary>
        /// シングルトンインスタンスを取得する
        /// </summary>
        public static Manager Instance
        {
            get 
            {
                // Double-checked locking: the unlocked test skips the lock once the instance
                // exists, the second test inside the lock stops two threads from both constructing
                // it, and volatile makes the finished reference visible to other threads.
                if (m_oInstance == null)
                {
                    lock (m_oSyncRoot)
                    {
                        if (m_oInstance == null)
                        {
                            m_oInstance = new Manager();
                        }
                    }
                }
                
                return m_oInstance;
            }
        }

        /// <summary>
        /// クラスのコンストラクタ
        /// </summary>
        private Manager()
        {
            // Every sub-manager is constructed here, on whichever thread first touches the
            // singleton; IMConvert.Manager's constructor creates a FrameworkElement, so that first
            // access has to come from an STA thread, which AppMain.OnStartup provides.
            m_oApp = new App.Manager();
            m_oLog = new Log.Manager();
            m_oError = new Error.Manager();
            m_oWindow = new Windows.Manager();
            m_oFile = new File.Manager();
            m_oPrinter = new Printer.Manager();
            m_oConvert = new IMConvert.Manager();
        }
        
        #endregion

        #region 各マネージャー取得プロパティ

        /// <summary>
        /// アプリケーション全体マネージャ
        /// </summary>
        public static App.Manager App
        {
            get
            {
                // Each static property goes through Instance, so reading any one of them creates
                // all seven managers if none exist yet.
                return Instance.m_oApp; ;
            }
        }
        /// <summary>
        /// ログ管理マネージャ
        /// </summary>
        public static Log.Manager Log
        {
            get
            {
                return Instance.m_oLog;
            }
        }

        /// <summary>
        /// エラー管理マネージャ
        /// </summary>
        public static Error.Manager Error
        {
            get
            {
                return Instance.m_oError;
            }
        }

        /// <summary>
        /// ウィンドウ管理マネージャ
        /// </summary>
        public static Windows.Manager Window
        {
            get
            {
                return Instance.m_oWindow;
            }
        }

        /// <summary>
        /// ファイル管理マネージャ
        /// </summary>
        public static File.Manager File
        {
            get
            {
                return Instance.m_oFile;
            }
        }

        /// <summary>
        /// プリンタ管理マネージャ
        /// </summary>
        public static Printer.Manager Printer
        {
            get
            {
                return Instance.m_oPrinter;
            }
        }

        /// <summary>
        /// Imconvert管理マネージャ
        /// </summary>
        public static IMConvert.Manager Convert
        {
            get
            {
                return Instance.m_oConvert;
            }
        }

        #endregion

        #region 各マネージャー生成

        /// <summary>
        /// シングルトンインスタンスの生成
        /// </summary>
        public static void Create()
        {
            // Create does nothing when Instance has already built the singleton, as happens when a
            // double-start error is shown first.
            lock (m_oSyncRoot)
            {
                if (m_oInstance == null)
                {
                    m_oInstance = new Manager();
                }
            }
        }

        #region UIElementの事前生成

        /// <summary>
        /// UIElement初期化
        /// </summary>
        public static void CreateUIElement()
        {
            // Only the log manager has UI elements prepared at this point.
            Manager.Log.CreateUIElement();
        }

        #endregion

        #endregion

        #region 起動エラー

        /// <summary>
        /// アプリケーション二重起動エラー表示
        /// </summary>
        public void ShowDualStartUpError()
        {
            MessageBoxBase.ShowWarnningLevelMessage(StringResource.MessageBoxText.DualStartUp);

            return;
        }

        /// <summary>
        /// 初期化エラー表示
        /// </summary>
        public void ShowInitialError(string sError)
        {
            // The raw error text is wrapped by GetInitializeFailed before LibUI shows it, so
            // callers pass just the failing manager's message.
            LibUI.ShowInitialError(StringResource.MessageBoxText.GetInitializeFailed(sError));

            return;
        }

        #endregion 
    }
}
