namespace TELRIVIA.MLV5.MLPresetMaintenance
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
        private TELRIVIA.MLV5.MLPresetMaintenance.App.Manager m_oApp;

        /// <summary>プリンタ 管理</summary>
        private TELRIVIA.MLV5.MLPresetMaintenance.Printer.Manager m_oPrinter;

        /// <summary>ファイル 管理</summary>
        private TELRIVIA.MLV5.MLPresetMaintenance.File.Manager m_oFile;

        /// <summary>入力 管理</summary>
        private TELRIVIA.MLV5.MLPresetMaintenance.Input.Manager m_oInput;

        /// <summary>プレビュー 管理</summary>
        private TELRIVIA.MLV5.MLPresetMaintenance.Preview.Manager m_oPreview;

        /// <summary>印刷 管理</summary>
        private TELRIVIA.MLV5.MLPresetMaintenance.Print.Manager m_oPrint;

        /// <summary>プリセット 管理</summary>
        private TELRIVIA.MLV5.MLPresetMaintenance.Preset.Manager m_oPreset;

        /// <summary>エラー 管理</summary>
        private TELRIVIA.MLV5.MLPresetMaintenance.Error.Manager m_oError;

        /// <summary>ウィンドウ 管理</summary>
        private TELRIVIA.MLV5.MLPresetMaintenance.Windows.Manager m_oWindow;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private Manager()
        {
            // All ten managers are built together inside the lock, so none of them exists apart
            // from the others.
            this.m_oLocalizer = new Localizer();
            this.m_oApp = new TELRIVIA.MLV5.MLPresetMaintenance.App.Manager();
            this.m_oPrinter = new TELRIVIA.MLV5.MLPresetMaintenance.Printer.Manager();
            this.m_oFile = new TELRIVIA.MLV5.MLPresetMaintenance.File.Manager();
            this.m_oInput = new TELRIVIA.MLV5.MLPresetMaintenance.Input.Manager();
            this.m_oPreview = new TELRIVIA.MLV5.MLPresetMaintenance.Preview.Manager();
            this.m_oPrint = new TELRIVIA.MLV5.MLPresetMaintenance.Print.Manager();
            this.m_oPreset = new TELRIVIA.MLV5.MLPresetMaintenance.Preset.Manager();
            this.m_oError = new TELRIVIA.MLV5.MLPresetMaintenance.Error.Manager();
            this.m_oWindow = new TELRIVIA.MLV5.MLPresetMaintenance.Windows.Manager();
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
                // This is a double-checked lock. The first test skips the lock once the instance
                // exists, and the second test stops two threads from both building it.
                if (m_oInstance == null)
                {
                    lock (m_oSyncRoot)
                    {
                        if (m_oInstance == null)
                        {
                            // Because m_oInstance is volatile, other threads see it only after the
                            // constructor has finished.
                            m_oInstance = new Manager();
                        }
                    }
                }

                return m_oInstance;
            }
        }

        /// <summary>アプリ 管理</summary>
        public static TELRIVIA.MLV5.MLPresetMaintenance.App.Manager App
        {
            // Every static accessor goes through Instance, so reading any of them builds the whole
            // Manager if it does not exist yet.
            get { return Instance.m_oApp; }
        }

        /// <summary>プリンタ 管理</summary>
        public static TELRIVIA.MLV5.MLPresetMaintenance.Printer.Manager Printer
        {
            get { return Instance.m_oPrinter; }
        }

        /// <summary>ファイル 管理</summary>
        public static TELRIVIA.MLV5.MLPresetMaintenance.File.Manager File
        {
            get { return Instance.m_oFile; }
        }

        /// <summary>入力 管理</summary>
        public static TELRIVIA.MLV5.MLPresetMaintenance.Input.Manager Input
        {
            get { return Instance.m_oInput; }
        }

        /// <summary>プレビュー 管理</summary>
        public static TELRIVIA.MLV5.MLPresetMaintenance.Preview.Manager Preview
        {
            get { return Instance.m_oPreview; }
        }

        /// <summary>印刷 管理</summary>
        public static TELRIVIA.MLV5.MLPresetMaintenance.Print.Manager Print
        {
            get { return Instance.m_oPrint; }
        }

        /// <summary>プリセット 管理</summary>
        public static TELRIVIA.MLV5.MLPresetMaintenance.Preset.Manager Preset
        {
            get { return Instance.m_oPreset; }
        }

        /// <summary>エラー 管理</summary>
        public static TELRIVIA.MLV5.MLPresetMaintenance.Error.Manager Error
        {
            get { return Instance.m_oError; }
        }

        /// <summary>ウィンドウ 管理</summary>
        public static TELRIVIA.MLV5.MLPresetMaintenance.Windows.Manager Window
        {
            get { return Instance.m_oWindow; }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// インスタンス生成 処理
        /// </summary>
        public static void Create()
        {
            // Create always takes the lock. If Instance has already built the Manager, Create does
            // nothing.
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
            // UI elements are made only for Preview, Preset and Error. This must run on the UI
            // thread, before the parallel initialization starts.
            Instance.m_oPreview.CreateUIElement();
            Instance.m_oPreset.CreateUIElement();
            Instance.m_oError.CreateUIElement();
        }

        /// <summary>
        /// 初期化エラー表示 処理
        /// </summary>
        /// <param name="sError">エラーMessage</param>
        public void ShowInitialError(string sError)
        {
            // This is an instance method, but it reads no instance state.
            LibUI.ShowInitialError(TELRIVIA.MLV5.Common.App.StringResource.MessageBoxText.GetInitializeFailed(sError));
        }

        #endregion
    }
}
