/*
 * Holds one shared set of feature managers for the application and hands them out through static
 * properties. The private constructor builds a localizer and twelve feature managers in one go.
 * The first read of Instance, a read of any static manager property, or a call to Create triggers
 * that construction, and every caller sees the same objects afterwards. Create lets startup build
 * the set at a chosen point, and CreateUIElement then asks six of the managers to build their UI
 * parts. The two Show methods put up startup error messages and leave shutting down to the caller.
 */
namespace TELRIVIA.MLV5.MLPresetPrint
{
    using System.Windows;

    /// <summary>
    /// Managerクラス：各マネージャ 管理 クラス
    /// </summary>
    public sealed class Manager
    {
        #region メンバ

        /// <summary>同期用オブジェクト</summary>
        private static object m_oSyncRoot = new object();

        /// <summary>インスタンス</summary>
        private static volatile Manager m_oInstance;

        /// <summary>ローカライザ</summary>
        private Localizer m_oLocalizer;

        /// <summary>アプリ 管理</summary>
        private TELRIVIA.MLV5.MLPresetPrint.App.Manager m_oApp;

        /// <summary>プリンタ 管理</summary>
        private TELRIVIA.MLV5.MLPresetPrint.Printer.Manager m_oPrinter;

        /// <summary>ファイル 管理</summary>
        private TELRIVIA.MLV5.MLPresetPrint.File.Manager m_oFile;

        /// <summary>入力 管理</summary>
        private TELRIVIA.MLV5.MLPresetPrint.Input.Manager m_oInput;

        /// <summary>プレビュー 管理</summary>
        private TELRIVIA.MLV5.MLPresetPrint.Preview.Manager m_oPreview;

        /// <summary>印刷 管理</summary>
        private TELRIVIA.MLV5.MLPresetPrint.Print.Manager m_oPrint;

        /// <summary>プリセット 管理</summary>
        private TELRIVIA.MLV5.MLPresetPrint.Preset.Manager m_oPreset;

        /// <summary>日付 管理</summary>
        private TELRIVIA.MLV5.MLPresetPrint.Date.Manager m_oDate;

        /// <summary>エラー 管理</summary>
        private TELRIVIA.MLV5.MLPresetPrint.Error.Manager m_oError;

        /// <summary>ログ 管理</summary>
        private TELRIVIA.MLV5.MLPresetPrint.Log.Manager m_oLog;

        /// <summary>ウィンドウ 管理</summary>
        private TELRIVIA.MLV5.MLPresetPrint.Windows.Manager m_oWindow;

        /// <summary>数値パッド 管理</summary>
        private TELRIVIA.MLV5.MLPresetPrint.NumericKey.Manager m_oNumericKey;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private Manager()
        {
            // Construction order is fixed: the localizer first, then the twelve feature managers.
            // If any constructor throws, the assignment in Instance or Create never happens, so
            // m_oInstance stays null and the next access tries the whole construction again.
            this.m_oLocalizer = new Localizer();
            this.m_oApp = new TELRIVIA.MLV5.MLPresetPrint.App.Manager();
            this.m_oPrinter = new TELRIVIA.MLV5.MLPresetPrint.Printer.Manager();
            this.m_oFile = new TELRIVIA.MLV5.MLPresetPrint.File.Manager();
            this.m_oInput = new TELRIVIA.MLV5.MLPresetPrint.Input.Manager();
            this.m_oPreview = new TELRIVIA.MLV5.MLPresetPrint.Preview.Manager();
            this.m_oPrint = new TELRIVIA.MLV5.MLPresetPrint.Print.Manager();
            this.m_oPreset = new TELRIVIA.MLV5.MLPresetPrint.Preset.Manager();
            this.m_oDate = new TELRIVIA.MLV5.MLPresetPrint.Date.Manager();
            this.m_oError = new TELRIVIA.MLV5.MLPresetPrint.Error.Manager();
            this.m_oLog = new TELRIVIA.MLV5.MLPresetPrint.Log.Manager();
            this.m_oWindow = new TELRIVIA.MLV5.MLPresetPrint.Windows.Manager();
            this.m_oNumericKey = new TELRIVIA.MLV5.MLPresetPrint.NumericKey.Manager();
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// インスタンス
        /// </summary>
        public static Manager Instance
        {
            get
            {
                // This first check runs without the lock, so once the instance exists a property
                // read returns it without taking m_oSyncRoot.
                if (m_oInstance == null)
                {
                    lock (m_oSyncRoot)
                    {
                        // The check is repeated under the lock because another thread may have
                        // built the instance between the first check and getting the lock. Without
                        // it, a second Manager would be built and would replace the first.
                        if (m_oInstance == null)
                        {
                            // m_oInstance is volatile, so a thread that reads it outside the lock
                            // sees the reference only after this assignment has completed.
                            m_oInstance = new Manager();
                        }
                    }
                }

                return m_oInstance;
            }
        }

        /// <summary>アプリ 管理</summary>
        public static TELRIVIA.MLV5.MLPresetPrint.App.Manager App
        {
            // Each static property reads through Instance, so using any of them before Create
            // still builds the whole manager set. Nothing in this class resets m_oInstance, so
            // each property returns the same object on every read.
            get { return Instance.m_oApp; }
        }

        /// <summary>プリンタ 管理</summary>
        public static TELRIVIA.MLV5.MLPresetPrint.Printer.Manager Printer
        {
            get { return Instance.m_oPrinter; }
        }

        /// <summary>ファイル 管理</summary>
        public static TELRIVIA.MLV5.MLPresetPrint.File.Manager File
        {
            get { return Instance.m_oFile; }
        }

        /// <summary>入力 管理</summary>
        public static TELRIVIA.MLV5.MLPresetPrint.Input.Manager Input
        {
            get { return Instance.m_oInput; }
        }

        /// <summary>プレビュー 管理</summary>
        public static TELRIVIA.MLV5.MLPresetPrint.Preview.Manager Preview
        {
            get { return Instance.m_oPreview; }
        }

        /// <summary>印刷 管理</summary>
        public static TELRIVIA.MLV5.MLPresetPrint.Print.Manager Print
        {
            get { return Instance.m_oPrint; }
        }

        /// <summary>プリセット 管理</summary>
        public static TELRIVIA.MLV5.MLPresetPrint.Preset.Manager Preset
        {
            get { return Instance.m_oPreset; }
        }

        /// <summary>日付 管理</summary>
        public static TELRIVIA.MLV5.MLPresetPrint.Date.Manager Date
        {
            get { return Instance.m_oDate; }
        }

        /// <summary>エラー 管理</summary>
        public static TELRIVIA.MLV5.MLPresetPrint.Error.Manager Error
        {
            get { return Instance.m_oError; }
        }

        /// <summary>ログ 管理</summary>
        public static TELRIVIA.MLV5.MLPresetPrint.Log.Manager Log
        {
            get { return Instance.m_oLog; }
        }

        /// <summary>ウィンドウ 管理</summary>
        public static TELRIVIA.MLV5.MLPresetPrint.Windows.Manager Window
        {
            get { return Instance.m_oWindow; }
        }

        /// <summary>数値パッド 管理</summary>
        public static TELRIVIA.MLV5.MLPresetPrint.NumericKey.Manager NumericKey
        {
            get { return Instance.m_oNumericKey; }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// インスタンス生成 処理
        /// </summary>
        public static void Create()
        {
            // Applies the same creation rule as Instance but always takes the lock. A call after
            // the instance already exists does nothing.
            lock (m_oSyncRoot)
            {
                if (m_oInstance == null)
                {
                    m_oInstance = new Manager();
                }
            }
        }

        /// <summary>
        /// UI要素作成 処理
        /// </summary>
        public static void CreateUIElement()
        {
            // Only Preview, Preset, Date, Error, Log and NumericKey build UI elements here, in
            // this order. App, Printer, File, Input, Print and Window are not asked to build any.
            Instance.m_oPreview.CreateUIElement();
            Instance.m_oPreset.CreateUIElement();
            Instance.m_oDate.CreateUIElement();
            Instance.m_oError.CreateUIElement();
            Instance.m_oLog.CreateUIElement();
            Instance.m_oNumericKey.CreateUIElement();
        }

        /// <summary>
        /// 二重起動エラー表示 処理
        /// </summary>
        public void ShowDualStartUpError()
        {
            // Shows a warning-level box with only an OK button and the duplicate-start text from
            // the shared string resources. It does not stop the application; the caller shuts
            // down.
            TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(TELRIVIA.MLV5.Common.App.StringResource.MessageBoxText.DualStartUp, MessageBoxButton.OK, null, "#AppName#");
        }

        /// <summary>
        /// 初期化エラー表示 処理
        /// </summary>
        /// <param name="sError">エラーMessage</param>
        public void ShowInitialError(string sError)
        {
            // Wraps the given error text in the initialize-failed message from the shared string
            // resources before passing it to LibUI. Like the warning above, it leaves shutdown to
            // the caller.
            LibUI.ShowInitialError(TELRIVIA.MLV5.Common.App.StringResource.MessageBoxText.GetInitializeFailed(sError));
        }

        #endregion
    }
}
