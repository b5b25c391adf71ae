namespace TELRIVIA.MLV5.MLPrint
{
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

        /// <summary>アプリ 管理</summary>
        private TELRIVIA.MLV5.MLPrint.App.Manager m_oApp;

        /// <summary>プリンタ 管理</summary>
        private TELRIVIA.MLV5.MLPrint.Printer.Manager m_oPrinter;

        /// <summary>ファイル 管理</summary>
        private TELRIVIA.MLV5.MLPrint.File.Manager m_oFile;

        /// <summary>入力 管理</summary>
        private TELRIVIA.MLV5.MLPrint.Input.Manager m_oInput;

        /// <summary>印刷 管理</summary>
        private TELRIVIA.MLV5.MLPrint.Print.Manager m_oPrint;

        /// <summary>日付 管理</summary>
        private TELRIVIA.MLV5.MLPrint.Date.Manager m_oDate;

        /// <summary>プレビュー 管理</summary>
        private TELRIVIA.MLV5.MLPrint.Preview.Manager m_oPreview;

        /// <summary>記録票 管理</summary>
        private TELRIVIA.MLV5.MLPrint.InternalData.Manager m_oInternalData;

        /// <summary>レイアウト一覧 管理</summary>
        private TELRIVIA.MLV5.MLPrint.LayoutList.Manager m_oLayoutList;

        /// <summary>エラー 管理</summary>
        private TELRIVIA.MLV5.MLPrint.Error.Manager m_oError;

        /// <summary>ログ 管理</summary>
        private TELRIVIA.MLV5.MLPrint.Log.Manager m_oLog;

        /// <summary>数値パッド 管理</summary>
        private TELRIVIA.MLV5.MLPrint.NumericKey.Manager m_oNumericKey;

        /// <summary>ウィンドウ 管理</summary>
        private TELRIVIA.MLV5.MLPrint.Windows.Manager m_oWindow;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="bIsCreateUIElement">UI作成区分（コマンドライン印刷時は false）</param>
        private Manager(bool bIsCreateUIElement)
        {
            // m_oInstance is not yet assigned while this runs. The sub-manager constructors see
            // null from Manager.App and the other static accessors.
            this.m_oApp = new TELRIVIA.MLV5.MLPrint.App.Manager(bIsCreateUIElement);
            this.m_oPrinter = new TELRIVIA.MLV5.MLPrint.Printer.Manager();
            this.m_oFile = new TELRIVIA.MLV5.MLPrint.File.Manager();
            this.m_oInput = new TELRIVIA.MLV5.MLPrint.Input.Manager();
            this.m_oPrint = new TELRIVIA.MLV5.MLPrint.Print.Manager();
            this.m_oDate = new TELRIVIA.MLV5.MLPrint.Date.Manager();
            this.m_oPreview = new TELRIVIA.MLV5.MLPrint.Preview.Manager();
            this.m_oInternalData = new TELRIVIA.MLV5.MLPrint.InternalData.Manager();
            this.m_oLayoutList = new TELRIVIA.MLV5.MLPrint.LayoutList.Manager();
            this.m_oError = new TELRIVIA.MLV5.MLPrint.Error.Manager();
            this.m_oLog = new TELRIVIA.MLV5.MLPrint.Log.Manager();
            this.m_oNumericKey = new TELRIVIA.MLV5.MLPrint.NumericKey.Manager();
            this.m_oWindow = new TELRIVIA.MLV5.MLPrint.Windows.Manager();
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// インスタンス（Create の前は null）
        /// </summary>
        public static Manager Instance
        {
            // This is volatile so that a reader on another thread sees the fully constructed
            // Manager assigned in Create.
            get { return m_oInstance; }
        }

        /// <summary>アプリ 管理</summary>
        public static TELRIVIA.MLV5.MLPrint.App.Manager App
        {
            // All accessors return null before Create instead of throwing.
            get { return m_oInstance?.m_oApp; }
        }

        /// <summary>プリンタ 管理</summary>
        public static TELRIVIA.MLV5.MLPrint.Printer.Manager Printer
        {
            get { return m_oInstance?.m_oPrinter; }
        }

        /// <summary>ファイル 管理</summary>
        public static TELRIVIA.MLV5.MLPrint.File.Manager File
        {
            get { return m_oInstance?.m_oFile; }
        }

        /// <summary>入力 管理</summary>
        public static TELRIVIA.MLV5.MLPrint.Input.Manager Input
        {
            get { return m_oInstance?.m_oInput; }
        }

        /// <summary>印刷 管理</summary>
        public static TELRIVIA.MLV5.MLPrint.Print.Manager Print
        {
            get { return m_oInstance?.m_oPrint; }
        }

        /// <summary>日付 管理</summary>
        public static TELRIVIA.MLV5.MLPrint.Date.Manager Date
        {
            get { return m_oInstance?.m_oDate; }
        }

        /// <summary>プレビュー 管理</summary>
        public static TELRIVIA.MLV5.MLPrint.Preview.Manager Preview
        {
            get { return m_oInstance?.m_oPreview; }
        }

        /// <summary>記録票 管理</summary>
        public static TELRIVIA.MLV5.MLPrint.InternalData.Manager InternalData
        {
            get { return m_oInstance?.m_oInternalData; }
        }

        /// <summary>レイアウト一覧 管理</summary>
        public static TELRIVIA.MLV5.MLPrint.LayoutList.Manager LayoutList
        {
            get { return m_oInstance?.m_oLayoutList; }
        }

        /// <summary>エラー 管理</summary>
        public static TELRIVIA.MLV5.MLPrint.Error.Manager Error
        {
            get { return m_oInstance?.m_oError; }
        }

        /// <summary>ログ 管理</summary>
        public static TELRIVIA.MLV5.MLPrint.Log.Manager Log
        {
            get { return m_oInstance?.m_oLog; }
        }

        /// <summary>数値パッド 管理</summary>
        public static TELRIVIA.MLV5.MLPrint.NumericKey.Manager NumericKey
        {
            get { return m_oInstance?.m_oNumericKey; }
        }

        /// <summary>ウィンドウ 管理</summary>
        public static TELRIVIA.MLV5.MLPrint.Windows.Manager Window
        {
            get { return m_oInstance?.m_oWindow; }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// インスタンス生成 処理
        /// </summary>
        /// <param name="bIsCreateUIElement">UI作成区分（コマンドライン印刷時は false）</param>
        public static void Create(bool bIsCreateUIElement)
        {
            // Only the first Create builds the instance. Later calls are ignored, including their
            // bIsCreateUIElement.
            lock (m_oSyncRoot)
            {
                if (m_oInstance == null)
                {
                    m_oInstance = new Manager(bIsCreateUIElement);
                }
            }
        }

        /// <summary>
        /// UI要素作成 処理
        /// </summary>
        public static void CreateUIElement()
        {
            // This throws NullReferenceException if called before Create. App, Printer, File,
            // Input, Print and Window are not part of this step.
            Instance.m_oDate.CreateUIElement();
            Instance.m_oPreview.CreateUIElement();
            Instance.m_oInternalData.CreateUIElement();
            Instance.m_oLayoutList.CreateUIElement();
            Instance.m_oError.CreateUIElement();
            Instance.m_oLog.CreateUIElement();
            Instance.m_oNumericKey.CreateUIElement();
        }

        /// <summary>
        /// 初期化エラー表示 処理
        /// </summary>
        /// <param name="sError">エラーMessage</param>
        public void ShowInitialError(string sError)
        {
            LibUI.ShowInitialError(TELRIVIA.MLV5.Common.App.StringResource.MessageBoxText.GetInitializeFailed(sError));
        }

        #endregion
    }
}
