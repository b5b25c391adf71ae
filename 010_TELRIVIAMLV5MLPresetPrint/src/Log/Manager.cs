/*
 * Log screen manager that adds only preset-print specifics to the shared log manager. Command
 * availability follows the application status, and the search previous/next button updates are
 * accepted but do nothing.
 */
namespace TELRIVIA.MLV5.MLPresetPrint.Log
{
    /// <summary>
    /// ログ画面管理クラス
    /// </summary>
    public class Manager : MLV5.Common.Log.ManagerBase
    {
        #region Public Methods


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Manager()
        {
            // IsInitialized stays false until Initialize succeeds.
            this.IsInitialized = false;
        }

        #endregion Public Methods


        #region Public Properties
        /// <summary>
        ///   コマンドパネル：有効/無効
        /// </summary>
        public override bool IsCommandEnabled
        {
            get
            {
                // Commands are enabled only while the application is in the Default status; every
                // other status disables them.
                if (MLPresetPrint.Manager.App.ApplicationStatus == App.EnumApplicationStatus.Default)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        #endregion Public Properties



        #region Public Methods

        /// <summary>
        /// ログ確認のアプリケーション初期処理
        /// </summary>
        /// <param name="sError">エラーメッセージ</param>
        /// <returns>実行結果（true：成功　false：失敗）</returns>
        public override bool Initialize(out string sError)
        {
            // Shared log setup runs in the base class; on failure, sError carries its message and
            // the manager stays uninitialized.
            if (false == base.Initialize(out sError))
            {
                return false;
            }

            this.IsInitialized = true;
            return true;
        }

        /// <summary>
        /// 前へボタン押下可否の更新
        /// </summary>
        /// <param name="bCanExecute">前へボタン押下可否（True:押下可、false:押下不可）</param>
        public override void RfreshSearchPrevCanExecute(bool bCanExecute)
        {
        }

        #endregion Public Methods


        /// <summary>
        /// 次へボタン押下可否の更新
        /// </summary>
        /// <param name="bCanExecute">次へボタン押下可否（True:押下可、false:押下不可）</param>
        public override void RfreshSearchNextCanExecute(bool bCanExecute)
        {
        }
    }
}
