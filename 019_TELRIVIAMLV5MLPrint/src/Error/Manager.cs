/*
 * Keeps the print application's error list on top of the shared error manager base. Add ignores
 * items while AllowAddError is false; otherwise it queues AddErrorItem on the WPF dispatcher,
 * which stores the item and shows the error list window. InitializeEvents hooks the file Closed
 * event so that closing a file clears the list. Initialize marks the manager ready only after the
 * base initialization succeeds. Error commands are enabled only when the app is not in Closed mode
 * and its status is Default.
 */
using System.Windows;
using System.Windows.Threading;

namespace TELRIVIA.MLV5.MLPrint.Error
{
    /// <summary>
    /// エラー情報を操作するのに使用される基本的な操作を提供する機能を持つクラスです。
    /// </summary>
    public class Manager : TELRIVIA.MLV5.Common.Error.ManagerBase
    {
        /// <summary>
        /// エラー情報を操作するクラスのインスタンスを生成します。
        /// </summary>
        public Manager()
        {
            IsInitialized = false;
        }

        #region プロパティ定義

        /// <summary>
        /// エラーに関するコマンドが実行可能かどうかを検査します。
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
        /// エラーを初期化します。 (true:初期化済み、false:未初期化）
        /// </summary>
        /// <param name="sError">[OUT]エラーの情報が格納されます</param>
        /// <returns>true:正常終了、false:異常終了</returns>
        public override bool Initialize(out string sError)
        {
            // If the base fails, IsInitialized keeps the false set in the constructor and sError
            // carries whatever the base wrote.
            if (base.Initialize(out sError) == false)
            {
                return false;
            }

            IsInitialized = true;
            return true;
        }

        /// <summary>
        /// アプリケーションが、エラーの各種イベントを初期化します。
        /// </summary>
        public void InitializeEvents()
        {
            // Each call adds one more handler, so this should run once, and only after
            // Manager.File exists, since it is dereferenced here.
            TELRIVIA.MLV5.MLPrint.Manager.File.Closed += File_Closed;
        }

        /// <summary>
        /// エラーをリストに追加します。
        /// </summary>
        /// <param name="oItem">追加するエラーアイテム情報</param>
        public override void Add(TELRIVIA.MLV5.Common.Error.Data.ErrorItem oItem)
        {
            // 追加可能でなければ戻ります
            if (AllowAddError == false)
            {
                return;
            }

            // The item is not yet in the list when Add returns; the lambda runs later at
            // Background priority on the WPF dispatcher, so m_oErrors and the window switch are
            // only touched on the UI thread.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new System.Action(() =>
            {
                AddErrorItem(oItem);
            }));
        }

        /// <summary>
        /// エラーアイテムを追加します。
        /// </summary>
        /// <param name="oItem">追加するエラーアイテム情報</param>
        private void AddErrorItem(TELRIVIA.MLV5.Common.Error.Data.ErrorItem oItem)
        {
            m_oErrors.Add(oItem);

            // アクティブリストウィンドウを「エラー」ウィンドウに変更する
            TELRIVIA.MLV5.MLPrint.Manager.Window.ActiveListWindow(TELRIVIA.MLV5.MLPrint.Windows.EnumListWindow.Error);
        }

        #endregion メソッド定義

        #region イベント定義

        /// <summary>
        /// ファイルが終了した時に行う処理が書かれています。
        /// </summary>
        /// <param name="oMLFile">現在開かれているファイル情報</param>
        private void File_Closed(Common.File.Data.MLFile oMLFile)
        {
            Clear();
        }

        #endregion イベント定義
    }
}
