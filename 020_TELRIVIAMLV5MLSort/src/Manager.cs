using System;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLSort
{
    /// <summary>
    /// MLSort のマネージャを束ねるシングルトン。各機能のコードは MLSort.Manager.App/File/Sort/Input/Edit/Window から読む。
    /// </summary>
    public sealed class Manager
    {
        #region フィールド
        private static volatile Manager m_oInstance;
        private static object m_oSyncRoot = new Object();

        private TELRIVIA.MLV5.MLSort.App.Manager m_oApp;
        private TELRIVIA.MLV5.MLSort.Windows.Manager m_oWindow;
        private TELRIVIA.MLV5.MLSort.Edit.Manager m_oEdit;
        private TELRIVIA.MLV5.MLSort.File.Manager m_oFile;
        private TELRIVIA.MLV5.MLSort.Sort.Manager m_oSort;
        private TELRIVIA.MLV5.MLSort.Input.Manager m_oInput;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ。アプリ、ウィンドウ、編集(Undo/Redo)、ファイル、ソート、入力画面の順に作る。
        /// </summary>
        private Manager()
        {
            m_oApp = new TELRIVIA.MLV5.MLSort.App.Manager();
            m_oWindow = new TELRIVIA.MLV5.MLSort.Windows.Manager();
            m_oEdit = new TELRIVIA.MLV5.MLSort.Edit.Manager();
            m_oFile = new TELRIVIA.MLV5.MLSort.File.Manager();
            m_oSort = new TELRIVIA.MLV5.MLSort.Sort.Manager();
            m_oInput = new TELRIVIA.MLV5.MLSort.Input.Manager();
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
        public static TELRIVIA.MLV5.MLSort.App.Manager App
        {
            get { return Manager.Instance.m_oApp; }
        }

        /// <summary>ウィンドウ管理</summary>
        public static TELRIVIA.MLV5.MLSort.Windows.Manager Window
        {
            get { return Manager.Instance.m_oWindow; }
        }

        /// <summary>Undo/Redo</summary>
        public static TELRIVIA.MLV5.MLSort.Edit.Manager Edit
        {
            get { return Manager.Instance.m_oEdit; }
        }

        /// <summary>ファイル管理</summary>
        public static TELRIVIA.MLV5.MLSort.File.Manager File
        {
            get { return Manager.Instance.m_oFile; }
        }

        /// <summary>ソート(照合・判定)管理</summary>
        public static TELRIVIA.MLV5.MLSort.Sort.Manager Sort
        {
            get { return Manager.Instance.m_oSort; }
        }

        /// <summary>入力画面管理</summary>
        public static TELRIVIA.MLV5.MLSort.Input.Manager Input
        {
            get { return Manager.Instance.m_oInput; }
        }
        #endregion

        #region メソッド
        /// <summary>マネージャを作る</summary>
        public static void Create()
        {
            lock (m_oSyncRoot)
            {
                if (Manager.m_oInstance == null)
                {
                    Manager.m_oInstance = new Manager();
                }
            }
        }

        /// <summary>起動時のエラーを表示する</summary>
        public void ShowInitialError(string sError)
        {
            LibUI.ShowInitialError(TELRIVIA.MLV5.Common.App.StringResource.MessageBoxText.GetInitializeFailed(sError));
        }
        #endregion
    }
}
