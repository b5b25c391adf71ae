namespace TELRIVIA.MLV5.MLCloudPrintSpooler
{
    /// <summary>
    /// MLCloudPrintSpooler の各マネージャ（App、Job、Window）の取得
    /// </summary>
    public static class Manager
    {
        private static MLCloudPrintSpooler.App.Manager m_oApp;
        private static Jobs.Manager m_oJob;
        private static Windows.WindowManager m_oWindow;

        /// <summary>
        /// アプリケーションマネージャ
        /// </summary>
        public static MLCloudPrintSpooler.App.Manager App
        {
            get { return m_oApp ?? (m_oApp = new MLCloudPrintSpooler.App.Manager()); }
        }

        /// <summary>
        /// ジョブ（印刷待ち）マネージャ
        /// </summary>
        public static Jobs.Manager Job
        {
            get { return m_oJob ?? (m_oJob = new Jobs.Manager()); }
        }

        /// <summary>
        /// ウィンドウマネージャ
        /// </summary>
        public static Windows.WindowManager Window
        {
            get { return m_oWindow ?? (m_oWindow = new Windows.WindowManager()); }
        }
    }
}
