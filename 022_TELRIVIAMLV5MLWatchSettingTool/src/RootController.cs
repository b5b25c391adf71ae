/*
 * Application-specific root controller. It creates the window controller when constructed but
 * initializes it only after the base initialization succeeds, passing itself so the window
 * controller can build the main window. Failures while creating windows are handed to the incident
 * controller, whose result decides what Initialize reports.
 */
using TELRIVIA.MLV5.MLWatchLibrary;
using TELRIVIA.MLV5.MLWatchLibrary.Incident;
using TELRIVIA.MLV5.MLWatchSettingTool.Windows;
using System;
using System.Globalization;

namespace TELRIVIA.MLV5.MLWatchSettingTool
{
    /// <summary>
    /// ルートコントローラを実装するクラスです
    /// </summary>
    public class RootController : RootControllerBase
    {
        /// <summary>
        /// オブジェクトが既に破棄されているかどうかを格納する変数
        /// </summary>
        private bool m_bIsDisposed;

        /// <summary>
        /// ウィンドウコントローラ管理クラス
        /// </summary>
        private TELRIVIA.MLV5.MLWatchSettingTool.Windows.Controller m_oWindowController;

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="applicationCulture">アプリケーションのカルチャ情報</param>
        /// <param name="applicationUICulture">アプリケーションのUIカルチャ情報</param>
        public RootController(System.Globalization.CultureInfo applicationCulture, System.Globalization.CultureInfo applicationUICulture) : base(false, applicationCulture, applicationUICulture)
        {
            // The window controller exists from construction but has no main window until
            // Initialize runs.
            m_bIsDisposed = false;
            //--- 機能コントローラの生成
            m_oWindowController = new TELRIVIA.MLV5.MLWatchSettingTool.Windows.Controller();
        }

        /// <summary>
        /// デストラクタです。
        /// </summary>
        ~RootController()
        {
            Dispose(false);
        }

        /// <summary>
        /// ウィンドウ管理用コントローラ取得プロパティです。
        /// </summary>
        public TELRIVIA.MLV5.MLWatchSettingTool.Windows.Controller WindowController
        {
            get { return m_oWindowController; }
        }

        #region "機能メソッド(public)"

        /// <summary>
        /// ML-Watchの初期化処理を行います。
        /// </summary>
        /// <returns>ML-Watchの初期化処理の処理結果</returns>
        public override TELRIVIA.MLV5.MLWatchLibrary.EnumResult Initialize()
        {
            TELRIVIA.MLV5.MLWatchLibrary.EnumResult eResult = TELRIVIA.MLV5.MLWatchLibrary.EnumResult.OK;

            // A non-OK base result is returned as is, and window creation is skipped.
            eResult = base.Initialize();
            if (eResult != TELRIVIA.MLV5.MLWatchLibrary.EnumResult.OK)
            {
                return eResult;
            }

            // ウィンドウコントローラを生成する
            try
            {
                // Creates the main window and assigns it as Application.Current.MainWindow.
                m_oWindowController.Initialize(this);
            }
            catch (Exception ex)
            {
                // The incident controller decides whether a window-creation failure is fatal. If
                // it returns OK, initialization is reported as successful.
                eResult = IncidentController.OnOccured(EnumIncidentKeys.InitializeWindowControllerFailed, ex);
                if (eResult != TELRIVIA.MLV5.MLWatchLibrary.EnumResult.OK)
                {
                    return eResult;
                }
            }

            return eResult;
        }

        #endregion
        #region "機能メソッド（protected）"

        /// <summary>
        /// オブジェクトにより使用されているリソースを解放します。
        /// </summary>
        /// <param name="bDisposing">マネージドオブジェクトの解放状態</param>
        protected override void Dispose(bool bDisposing)
        {
            // A repeat call only forwards to the base class; the flag records that this class has
            // already handled disposal once.
            if (m_bIsDisposed)
            {
                base.Dispose(bDisposing);
                return;
            }
            m_bIsDisposed = true;

            base.Dispose(bDisposing);
        }

        #endregion
    }
}
