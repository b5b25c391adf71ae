namespace TELRIVIA.MLV5.MLPrint.Print
{
    /// <summary>
    /// 印刷対象取得結果を定義する列挙型
    /// </summary>
    public enum EnumGetPrintTragetResult
    {
        /// <summary>
        /// Print targets were obtained successfully.
        /// </summary>
        OK = 0,

        /// <summary>
        /// Error while getting the print number.
        /// </summary>
        GetPrintNumberError,

        /// <summary>
        /// 入力値エラー
        /// </summary>
        CheckInputDataError,
    }
}
