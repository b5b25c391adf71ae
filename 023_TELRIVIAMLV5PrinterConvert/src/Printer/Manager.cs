/*
 * Printer manager that adds only an initialization flag on top of the shared printer base class:
 * the flag starts false and becomes true only after the base initialization succeeds.
 */
using System.Drawing.Printing;

using TELRIVIA.MLV5.Common.Printer;

namespace TELRIVIA.MLV5.PrinterConvert.Printer
{
    /// <summary>
    /// プリンタマネージャクラスです。
    /// </summary>
    public class Manager : ManagerBase
    {
        #region コンストラクタ・デストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Manager()
        {
            this.IsInitialized = false;
        }

        #endregion

        #region 外部メソッド

        #region 基本動作

        /// <summary>
        /// プリンタマネージャを初期化します。
        /// </summary>
        /// <param name="sError">エラー文</param>
        /// <returns>成功：true、失敗：false</returns>
        public override bool Initialize(out string sError)
        {
            //親クラスの処理を呼び出す
            if (!base.Initialize(out sError)) { return false; }

            //初期化フラグを設定する
            this.IsInitialized = true;

            // Reached only when the base call succeeded; on failure the early return leaves
            // IsInitialized false, and sError carries the base's text.
            return true;
        }

        #endregion

        #endregion
    }
}
