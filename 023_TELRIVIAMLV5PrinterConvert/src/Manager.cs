/*
 * Holds one process-wide instance of the application's manager objects and exposes each of them
 * through a static property. The instance is created lazily with double-checked locking, either on
 * first access to Instance or through Create. Its constructor builds the localizer and all
 * sub-managers in a fixed order. Every static property goes through Instance, so touching any one
 * of them constructs all the managers. CreateUIElement and the two error helpers hand their work
 * to the log manager and to shared message-box code.
 */
using System;

using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Printer;
using System.Windows;

namespace TELRIVIA.MLV5.PrinterConvert
{
    /// <summary>
    /// PrinterConvertのマネージャクラスです。
    /// </summary>
    public sealed class Manager
    {
        #region インスタンス管理

        /// <summary>
        /// インスタンス
        /// </summary>
        private volatile static Manager m_oInstance;

        /// <summary>
        /// 同期用オブジェクト
        /// </summary>
        private static Object m_oSyncRoot = new Object();

        /// <summary>
        /// インスタンス プロパティー
        /// </summary>
        public static Manager Instance
        {
            get
            {
                // The outer null check skips the lock once the instance exists, and volatile makes
                // the published reference visible to other threads.
                if (m_oInstance == null)
                {
                    lock (m_oSyncRoot)
                    {
                        // Checked again under the lock because another thread may have created the
                        // instance while this one waited; without it, two Manager objects could be
                        // built.
                        if (m_oInstance == null)
                        {
                            m_oInstance = new Manager();
                        }
                    }
                }

                return m_oInstance;
            }
        }

        #endregion

        #region メンバ変数

        /// <summary>
        /// ローカライザクラス
        /// </summary>
        private Localizer m_oLocalizer;

        /// <summary>
        /// アプリケーションマネージャ
        /// </summary>
        private App.Manager m_oApp;

        /// <summary>
        /// ログマネージャ
        /// </summary>
        private Log.Manager m_oLog;

        /// <summary>
        /// エラーマネージャ
        /// </summary>
        private Error.Manager m_oError;

        /// <summary>
        /// ウィンドウマネージャ
        /// </summary>
        private Windows.Manager m_oWindow;

        /// <summary>
        /// ファイルマネージャ
        /// </summary>
        private File.Manager m_oFile;

        /// <summary>
        /// プリンタマネージャ
        /// </summary>
        private Printer.Manager m_oPrinter;

        /// <summary>
        /// 変換マネージャ
        /// </summary>
        private PrinterConvert.Manager m_oConvert;

        #endregion

        #region コンストラクタ・デストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private Manager()
        {
            //ローカライザを生成
            this.m_oLocalizer = new Localizer();

            //各マネージャを生成
            this.m_oApp = new App.Manager();
            // Each manager is only constructed here and none of their Initialize methods is
            // called, so initialization is left to the callers.
            this.m_oLog = new Log.Manager();
            this.m_oError = new Error.Manager();
            this.m_oWindow = new Windows.Manager();

            this.m_oFile = new File.Manager();
            this.m_oPrinter = new Printer.Manager();
            // Constructing the convert manager loads PrinterConvert/String.xaml through
            // LibResource, so resource loading happens during the first access to Instance.
            this.m_oConvert = new PrinterConvert.Manager();
        }

        #endregion

        #region 外部プロパティー

        /// <summary>
        /// アプリケーションマネージャプロパティー
        /// </summary>
        public static App.Manager App
        {
            // Like every static property here, this creates the singleton, and with it every
            // sub-manager, if it does not exist yet.
            get { return Manager.Instance.m_oApp; }
        }

        /// <summary>
        /// ログマネージャプロパティー
        /// </summary>
        public static Log.Manager Log
        {
            get { return Manager.Instance.m_oLog; }
        }

        /// <summary>
        /// エラーマネージャプロパティー
        /// </summary>
        public static Error.Manager Error
        {
            get { return Manager.Instance.m_oError; }
        }

        /// <summary>
        /// ウィンドウマネージャプロパティー
        /// </summary>
        public static Windows.Manager Window
        {
            get { return Manager.Instance.m_oWindow; }
        }

        /// <summary>
        /// ファイルマネージャプロパティー
        /// </summary>
        public static File.Manager File
        {
            get { return Manager.Instance.m_oFile; }
        }

        /// <summary>
        /// プリンタマネージャプロパティー
        /// </summary>
        public static Printer.Manager Printer
        {
            get { return Manager.Instance.m_oPrinter; }
        }

        /// <summary>
        /// 変換マネージャプロパティー
        /// </summary>
        public static PrinterConvert.Manager Convert
        {
            get { return Manager.Instance.m_oConvert; }
        }

        #endregion

        #region 基本動作

        /// <summary>
        /// インスタンスの生成を行います。
        /// </summary>
        public static void Create()
        {
            // Uses the same guarded creation as the Instance getter but always takes the lock;
            // calling it after the instance exists does nothing.
            lock (m_oSyncRoot)
            {
                if (m_oInstance == null)
                {
                    m_oInstance = new Manager();
                }
            }
        }

        /// <summary>
        /// ユーザーインターフェイスの生成を行います。
        /// </summary>
        public static void CreateUIElement()
        {
            //ログ
            Instance.m_oLog.CreateUIElement();
        }

        #endregion

        /// <summary>
        /// 二重起動エラーを表示します。
        /// </summary>
        public void ShowDualStartUpError()
        {
            MessageBoxBase.ShowWarnningLevelMessage(TELRIVIA.MLV5.Common.App.StringResource.MessageBoxText.DualStartUp, MessageBoxButton.OK, null, "#AppName#");
        }

        /// <summary>
        /// 初期化エラーを表示します。
        /// </summary>
        /// <param name="sError">エラー文</param>
        public void ShowInitialError(string sError)
        {
            // The error text is folded into the shared initialization-failed message before it is
            // shown.
            LibUI.ShowInitialError(TELRIVIA.MLV5.Common.App.StringResource.MessageBoxText.GetInitializeFailed(sError));
        }
    }
}
