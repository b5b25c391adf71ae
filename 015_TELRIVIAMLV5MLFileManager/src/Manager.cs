using System;

namespace TELRIVIA.MLV5.MLFileManager
{
    /// <summary>
    /// MLFileManager のマネージャを束ねるシングルトン。各機能のコードは Manager.App と Manager.Windows から読む。
    /// </summary>
    public sealed class Manager
    {
        #region フィールド
        private static volatile Manager m_oInstance;
        private static object m_oSyncRoot = new Object();

        private TELRIVIA.MLV5.MLFileManager.App.Manager m_oApp;
        private TELRIVIA.MLV5.MLFileManager.Windows.Manager m_oWindows;
        #endregion

        #region コンストラクタ
        /// <summary>アプリ(設定、メッセージ、オプション)、ウィンドウ(ファイル操作)の順に作る。</summary>
        private Manager()
        {
            m_oApp = new TELRIVIA.MLV5.MLFileManager.App.Manager();
            m_oWindows = new TELRIVIA.MLV5.MLFileManager.Windows.Manager();
        }
        #endregion

        #region プロパティ
        /// <summary>インスタンス(初めて読んだときに全マネージャを作る)</summary>
        public static Manager Instance
        {
            get
            {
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

        /// <summary>アプリ管理</summary>
        public static TELRIVIA.MLV5.MLFileManager.App.Manager App
        {
            get { return Manager.Instance.m_oApp; }
        }

        /// <summary>ウィンドウとファイル操作の管理</summary>
        public static TELRIVIA.MLV5.MLFileManager.Windows.Manager Windows
        {
            get { return Manager.Instance.m_oWindows; }
        }
        #endregion
    }
}
