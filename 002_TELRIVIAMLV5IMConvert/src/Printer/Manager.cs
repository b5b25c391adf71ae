/*
 * Printer manager that marks itself initialized only after the base initialization succeeds.
 */
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.IMConvert.Printer
{
    /// <summary>
    /// プリンタに関わるマネージャ
    /// </summary>
    public class Manager : TELRIVIA.MLV5.Common.Printer.ManagerBase
    {
        public Manager()
        {
            this.IsInitialized = false;
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="sError">エラーメッセージ</param>
        /// <returns>エラー有無</returns>
        public override bool Initialize(out string sError)
        {
            if (base.Initialize(out sError) == false)
            {
                return false;
            }

            // A false result from the base leaves IsInitialized false; AppMain runs this method on
            // a thread-pool task.
            this.IsInitialized = true;

            return true;
        }
    }
}
