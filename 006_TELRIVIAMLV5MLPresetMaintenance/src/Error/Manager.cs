/*
 * Error list manager that reports itself initialized only after the base initialization succeeds,
 * enables its commands only while a file is open, and adds errors only when AllowAddError permits.
 */
using TELRIVIA.MLV5.Common.Error;
using TELRIVIA.MLV5.Common.Error.Data;

namespace TELRIVIA.MLV5.MLPresetMaintenance.Error
{
    /// <summary>
    /// エラー管理クラス
    /// </summary>
    public class Manager : ManagerBase
    {
        #region 初期化。

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Manager()
        {
            // The manager starts as uninitialized and only Initialize sets it to initialized,
            // after the base initialization succeeds.
            IsInitialized = false;
        }

        #endregion

        #region プロパティ。

        /// <summary>
        /// コマンドメッセージ可能状態を取得する。
        /// </summary>
        public override bool IsCommandEnabled
        {
            get
            {
                // The result follows the file manager's open state on every read, so it changes as
                // soon as a file is opened or closed.
                if (MLPresetMaintenance.Manager.File.IsOpened)
                {
                    return true;
                }
                return false;
            }
        }

        #endregion

        #region メソッド。

        /// <summary>
        /// 初期化する
        /// </summary>
        /// <param name="sError">エラー情報</param>
        /// <returns>処理結果</returns>
        public override bool Initialize(out string sError)
        {
            if (!base.Initialize(out sError)) return false;

            IsInitialized = true;
            return true;
        }

        /// <summary>
        /// エラーリストに情報を追加する。
        /// </summary>
        /// <param name="oItem">エラー情報</param>
        public override void Add(ErrorItem oItem)
        {
            // When AllowAddError is false the item is silently dropped, with no error or return
            // value to signal it.
            if (!AllowAddError)
            {
                return;
            }

            AddErrorItem(oItem);
        }

        /// <summary>
        /// エラーリストに情報を追加する。
        /// </summary>
        /// <param name="oItem">エラー情報</param>
        private void AddErrorItem(ErrorItem oItem)
        {
            m_oErrors.Add(oItem);
        }

        #endregion
    }
}
