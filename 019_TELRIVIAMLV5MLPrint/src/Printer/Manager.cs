/*
 * Printer manager that adds only initialization bookkeeping to the shared printer base:
 * IsInitialized starts false and turns true once the base initialization succeeds.
 */
namespace TELRIVIA.MLV5.MLPrint.Printer
{
    /// <summary>
    /// プリンター処理情報を操作するのに使用される基本的な操作を提供する機能を持つクラスです。
    /// </summary>
    public class Manager : TELRIVIA.MLV5.Common.Printer.ManagerBase
    {
        /// <summary>
        /// プリンター処理情報を操作するクラスのインスタンスを生成します。
        /// </summary>
        public Manager()
        {
            IsInitialized = false;
        }

        /// <summary>
        /// プリンターを初期化します。 (true:初期化済み、false:未初期化）
        /// </summary>
        /// <param name="sError">[OUT]エラーの情報が格納されます</param>
        /// <returns>true:正常終了、false:異常終了</returns>
        public override bool Initialize(out string sError)
        {
            if (base.Initialize(out sError) == false)
            {
                // sError comes from the base, and IsInitialized stays false.
                return false;
            }

            IsInitialized = true;
            return true;
        }
    }
}
