/*
 * Printer manager that adds only a ready flag on top of ManagerBase. The flag starts false in the
 * constructor and becomes true only after the base initialization succeeds, so IsInitialized shows
 * whether Initialize has passed.
 */
using TELRIVIA.MLV5.Common.Printer;

namespace TELRIVIA.MLV5.MLPresetMaintenance.Printer
{
    /// <summary>
    /// プリンタの管理を行うクラスです。
    /// </summary>    
    public class Manager : ManagerBase
    {
        #region -Constructor-
        #region +Manager() コンストラクタ
        /// <summary>
        /// プリンタマネージャクラス コンストラクタ
        /// </summary>
        public Manager()
        {
            this.IsInitialized = false;
        }
        #endregion
        #endregion

        #region -Method-
        #region +Initialize() 初期化します。
        /// <summary>
        /// 初期化します。
        /// </summary>
        /// <param name="sError">エラーの場合、エラー情報</param>
        /// <returns>true/成功</returns>
        public override bool Initialize(out string sError)
        {
            if (!base.Initialize(out sError))
            {
                // If the base initialization fails, the flag stays false and sError carries out
                // whatever error text the base set.
                return false;
            }
                        
            this.IsInitialized = true;
            return true;
        }
        #endregion
        #endregion
    }
}
