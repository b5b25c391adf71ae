/*
 * Keeps the print application's log list on top of the shared log manager base. Initialize sets
 * IsInitialized only once the base initialization succeeds. InitializeEvents hooks the file Closed
 * event so that closing a file empties the search text and the log list. The two search-button
 * refresh overrides pass the can-execute state to the window manager only while the log panel is
 * active. Log commands are enabled only when the app is not in Closed mode and its status is
 * Default.
 */
namespace TELRIVIA.MLV5.MLPrint.Log
{
    /// <summary>
    /// ログ処理情報を操作するのに使用される基本的な操作を提供する機能を持つクラスです。
    /// </summary>
    public class Manager : TELRIVIA.MLV5.Common.Log.ManagerBase
    {
        /// <summary>
        /// ログ処理情報を操作するクラスのインスタンスを生成します。
        /// </summary>
        public Manager()
        {
            IsInitialized = false;
        }

        #region プロパティ定義

        /// <summary>
        /// ログに関するコマンドが実行可能かどうかを検査します。
        /// </summary>
        public override bool IsCommandEnabled
        {
            get
            {
                if (TELRIVIA.MLV5.MLPrint.Manager.App.OperationMode != TELRIVIA.MLV5.MLPrint.App.EnumOperationMode.Closed
                  && TELRIVIA.MLV5.MLPrint.Manager.App.ApplicationStatus == TELRIVIA.MLV5.MLPrint.App.EnumApplicationStatus.Default)
                {
                    return true;
                }
                return false;
            }
        }

        #endregion プロパティ定義

        #region メソッド定義

        /// <summary>
        /// ログを初期化します。 (true:初期化済み、false:未初期化）
        /// </summary>
        /// <param name="sError">[OUT]エラーの情報が格納されます</param>
        /// <returns>true:正常終了、false:異常終了</returns>
        public override bool Initialize(out string sError)
        {
            // A failed base call leaves IsInitialized false, as set in the constructor, and sError
            // holds the base's message.
            if (base.Initialize(out sError) == false)
            {
                return false;
            }

            IsInitialized = true;
            return true;
        }

        /// <summary>
        /// アプリケーションが、ログの各種イベントを初期化します。
        /// </summary>
        public void InitializeEvents()
        {
            // Each call adds one more handler, so one call is enough; Manager.File must already
            // exist here.
            TELRIVIA.MLV5.MLPrint.Manager.File.Closed += File_Closed;
        }

        /// <summary>
        /// ログメッセージの検索（前へ）ボタンの行え時可能かどうか
        /// </summary>
        public override void RfreshSearchPrevCanExecute(bool bCanExecute)
        {
            // When another panel is active the value is not forwarded, so the search buttons keep
            // their current state; the next-button override below follows the same rule.
            if (TELRIVIA.MLV5.MLPrint.Manager.Window.ActivePanelType == Windows.EnumWindowType.Log)
            {
                TELRIVIA.MLV5.MLPrint.Manager.Window.RefreshCanExecute(Common.Windows.EnumKeyOperation.SearchPrev, bCanExecute);
            }
        }
        /// <summary>
        /// ログメッセージの検索（次へ）ボタンの行え時可能かどうか
        /// </summary>
        public override void RfreshSearchNextCanExecute(bool bCanExecute)
        {
            if (TELRIVIA.MLV5.MLPrint.Manager.Window.ActivePanelType == Windows.EnumWindowType.Log)
            {
                TELRIVIA.MLV5.MLPrint.Manager.Window.RefreshCanExecute(Common.Windows.EnumKeyOperation.SearchNext, bCanExecute);
            }
        }

        #endregion メソッド定義

        #region イベント定義

        /// <summary>
        /// ファイルが終了した時に行う処理が書かれています。
        /// </summary>
        /// <param name="oMLFile">現在開かれているファイル情報</param>
        private void File_Closed(Common.File.Data.MLFile oMLFile)
        {
            // Resetting the search text before Clear means the next file does not start with the
            // previous search term still set.
            ViewModel.SearchText = null;
            Clear();
        }

        #endregion イベント定義
    }
}
