/*
 * Configures the shared log manager for the converter: at most 2000 entries, creator output
 * switched on, and commands disabled while the main window's conversion view reports the Convert
 * status. Initialize defers to the base and marks the manager initialized only when that succeeds.
 */
using System;

namespace TELRIVIA.MLV5.MLConvert.Log
{
    /// <summary>
    /// ログマネージャクラス
    /// </summary>
    public class Manager : TELRIVIA.MLV5.Common.Log.ManagerBase
    {
        #region //コンストラクタ
        public Manager()
        {
            IsInitialized = false;
        }
        #endregion

        #region プロパティ
        public override int LogMax
        {
            get { return 2000; }
        }

        /// <summary>
        /// コマンド有効フラグ
        /// </summary>
        public override bool IsCommandEnabled
        {
            get
            {
                try
                {

                    // Any failure while reading the status, e.g. the main window or its view not
                    // existing yet, disables commands instead of throwing from the getter.
                    if (MLV5.MLConvert.Manager.Window.Main.convertview.ViewModel.Status == MLV5.Common.App.EnumStatus.Convert)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }

                }
                catch (Exception)
                {
                    return false;
                }
                              
                
            }
        }

        /// <summary>
        /// ログ署名可能クラスフラグ
        /// </summary>
        public override bool IsCreatorOutput
        {
            get { return true; }
        }
        #endregion

        #region 公開メソッド
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="sError">エラーメッセージ</param>
        /// <returns>成功：true,失敗：false</returns>
        public override bool Initialize(out string sError)
        {
            if (!base.Initialize(out sError)) { return false; }

            IsInitialized = true;
            return true;
        }
        #endregion
    }
}
