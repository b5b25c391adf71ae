/*
 * Keeps one process-wide object that owns a localizer and one manager for each feature area of the
 * designer (app, window, file, edit, design, input, variable, table, check table, graphic,
 * printer, print, log, error). The private constructor builds them all at once. Each static
 * accessor reads its field through Instance, so whichever accessor is touched first causes the
 * whole set to be built. Instance and Create guard construction with the same lock object, so the
 * set is built at most once per process. CreateUIElement reaches the log manager through the same
 * path.
 */
using System;
using System.Windows;

//社内標準ユーティリティの利用

//ライブラリ(合成機能等)のEntryPoint
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.MLDesign.Windows.UI;
using TELRIVIA.MLV5.Common.Windows;
using TELRIVIA.MLV5.Common.Error;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLDesign
{
    //シングルトンマネージャ
    public sealed class Manager
    {
        #region フィールド
        //マネージャクラスのインスタンスを保持する静的なフィールド
        private static volatile Manager m_oInstance;
        /// <summary>
        /// Used as the lock target by both Instance and Create, so the two paths cannot run the
        /// constructor at the same time. It is never reassigned, so every caller locks the same
        /// object.
        /// </summary>
        private static object m_oSyncRoot = new Object();

        //マネージャクラスのフィールド
        ////共通用
        private Localizer m_oLocalizer;

        ////アプリ管理
        private TELRIVIA.MLV5.MLDesign.App.Manager m_oApp;

        ////ウィンドウ管理
        private TELRIVIA.MLV5.MLDesign.Windows.Manager m_oWindow;

        ////設定管理
        private TELRIVIA.MLV5.MLDesign.File.Manager m_oFile;

        ////文字・画像類の編集
        private TELRIVIA.MLV5.MLDesign.Edit.Manager m_oEdit;

        ////書式設定管理
        private TELRIVIA.MLV5.MLDesign.Design.Manager m_oDesign;

        ////表示編集管理
        private TELRIVIA.MLV5.MLDesign.Input.Manager m_oInput;

        ////変数表データ管理
        private TELRIVIA.MLV5.MLDesign.Variable.Manager m_oVariable;

        ////テーブル表データ管理
        private TELRIVIA.MLV5.MLDesign.Table.Manager m_oTable;

        ////帳票検証表データ管理
        private TELRIVIA.MLV5.MLDesign.CheckTable.Manager m_oCheckTable;

        ////図形作成管理
        private TELRIVIA.MLV5.MLDesign.Graphic.Manager m_oGraphic;

        ////帳票設計用のプリンタの管理
        private TELRIVIA.MLV5.MLDesign.Printer.Manager m_oPrinter;

        ////PI32連携
        private TELRIVIA.MLV5.MLDesign.Print.Manager m_oPrint;

        ////ログ管理
        private TELRIVIA.MLV5.MLDesign.Log.Manager m_oLog;

        ////エラー管理
        private TELRIVIA.MLV5.MLDesign.Error.Manager m_oError;
        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private Manager()
        {
            //共通
            ////ローカライザーマネージャーの生成
            m_oLocalizer = new Localizer();

            //アプリ管理
            m_oApp = new TELRIVIA.MLV5.MLDesign.App.Manager();

            //プリンタ情報
            m_oPrinter = new TELRIVIA.MLV5.MLDesign.Printer.Manager();

            //ウィンドウ管理
            m_oWindow = new TELRIVIA.MLV5.MLDesign.Windows.Manager();

            //設定管理
            m_oFile = new TELRIVIA.MLV5.MLDesign.File.Manager();

            //文字・画像類の編集
            m_oEdit = new TELRIVIA.MLV5.MLDesign.Edit.Manager();

            //書式設定管理
            m_oDesign = new TELRIVIA.MLV5.MLDesign.Design.Manager();

            //表示編集管理
            m_oInput = new TELRIVIA.MLV5.MLDesign.Input.Manager();

            //変数領域管理
            m_oVariable = new TELRIVIA.MLV5.MLDesign.Variable.Manager();

            //テーブル領域管理
            m_oTable = new TELRIVIA.MLV5.MLDesign.Table.Manager();

            //帳票検証表示編集管理
            m_oCheckTable = new TELRIVIA.MLV5.MLDesign.CheckTable.Manager();

            //図形作成管理
            m_oGraphic = new TELRIVIA.MLV5.MLDesign.Graphic.Manager();

            //PI32連携
            m_oPrint = new TELRIVIA.MLV5.MLDesign.Print.Manager();

            //ログ管理
            m_oLog = new TELRIVIA.MLV5.MLDesign.Log.Manager();

            //エラー管理
            m_oError = new TELRIVIA.MLV5.MLDesign.Error.Manager();
        }
        #endregion

        #region プロパティ

        /// <summary>
        /// ShellManagerのインスタンスを取得する
        /// </summary>
        public static Manager Instance
        {
            // Double-checked locking: the volatile read lets every call after the first return
            // without taking the lock.
            get
            {
                // Fast path: once the field is set, the lock below is skipped entirely.
                if (m_oInstance == null)
                {
                    //ロック
                    lock (m_oSyncRoot)
                    {
                        // Checked again under the lock because two threads can both see null
                        // above. The thread that enters second finds the instance stored by the
                        // first and skips construction.
                        if (m_oInstance == null)
                        {
                            // The field is assigned only after the constructor returns, so a
                            // reader of the volatile field never sees a half-built Manager. If any
                            // sub-manager constructor throws, the field stays null and the next
                            // access tries the whole construction again.
                            m_oInstance = new Manager();
                        }
                    }
                }
                // Reached only with a non-null instance, because a throwing constructor leaves
                // this getter before the return.
                return m_oInstance;
            }
        }

        //マネージャクラスのプロパティ
        ////アプリ管理
        public static TELRIVIA.MLV5.MLDesign.App.Manager App
        {
            // Each static accessor returns the same sub-manager object for the life of the
            // process, since the fields are set only in the constructor. The first call from any
            // thread builds the singleton.
            get { return Manager.Instance.m_oApp; }
        }

        ////ウィンドウ管理
        public static TELRIVIA.MLV5.MLDesign.Windows.Manager Window
        {
            get { return Manager.Instance.m_oWindow; }
        }

        ////設定管理
        public static TELRIVIA.MLV5.MLDesign.File.Manager File
        {
            get { return Manager.Instance.m_oFile; }
        }

        ////文字・画像類の編集
        public static TELRIVIA.MLV5.MLDesign.Edit.Manager Edit
        {
            get { return Manager.Instance.m_oEdit; }
        }

        ////書式設定管理
        public static TELRIVIA.MLV5.MLDesign.Design.Manager Design
        {
            get { return Manager.Instance.m_oDesign; }
        }

        ////表示編集管理
        public static TELRIVIA.MLV5.MLDesign.Input.Manager Input
        {
            get { return Manager.Instance.m_oInput; }
        }

        ////変数領域管理
        public static TELRIVIA.MLV5.MLDesign.Variable.Manager Variable
        {
            get { return Manager.Instance.m_oVariable; }
        }

        ////テーブル領域管理
        public static TELRIVIA.MLV5.MLDesign.Table.Manager Table
        {
            get { return Manager.Instance.m_oTable; }
        }

        ////帳票検証表示編集管理
        public static TELRIVIA.MLV5.MLDesign.CheckTable.Manager CheckTable
        {
            get { return Manager.Instance.m_oCheckTable; }
        }

        ////図形作成管理
        public static TELRIVIA.MLV5.MLDesign.Graphic.Manager Graphic
        {
            get { return Manager.Instance.m_oGraphic; }
        }

        ////帳票設計用のプリンタの管理
        public static TELRIVIA.MLV5.MLDesign.Printer.Manager Printer
        {
            get { return Manager.Instance.m_oPrinter; }
        }

        ////PI32連携
        public static TELRIVIA.MLV5.MLDesign.Print.Manager Print
        {
            get { return Manager.Instance.m_oPrint; }
        }

        ////ログ管理
        public static TELRIVIA.MLV5.MLDesign.Log.Manager Log
        {
            get { return Manager.Instance.m_oLog; }
        }

        ////エラー管理
        public static TELRIVIA.MLV5.MLDesign.Error.Manager Error
        {
            // The error manager is the last one constructed, so it does not yet exist while any
            // earlier sub-manager constructor runs.
            get { return Manager.Instance.m_oError; }
        }
        #endregion

        #region メソッド

        /// <summary>
        /// マネージャクラスを生成する
        /// </summary>
        /// <returns>なし</returns>
        public static void Create()
        {
            // Builds the singleton eagerly. Unlike Instance, it always takes the lock, and when
            // the instance already exists it does nothing, so repeated calls are harmless.
            lock (m_oSyncRoot)
            {
                if (Manager.m_oInstance == null)
                {
                    Manager.m_oInstance = new Manager();
                }
            }
        }

        /// <summary>
        /// UIエレメントを最初に一つ作って表示する
        /// </summary>
        public static void CreateUIElement()
        {
            //ログをUIスレッドで生成する
            TELRIVIA.MLV5.MLDesign.Manager.Log.CreateUIElement();
        }

        /// <summary>
        /// エラーメッセージの表示する
        /// </summary>
        /// <returns>なし</returns>
        public void ShowInitialError(string sError)
        {
            // Wraps sError in the common initialize-failed message text and lets LibUI display it;
            // nothing is logged or rethrown here.
            LibUI.ShowInitialError(TELRIVIA.MLV5.Common.App.StringResource.MessageBoxText.GetInitializeFailed(sError));
        }
        #endregion
    }
}
