namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// 印刷コマンドマップから取得するコマンドの種別
    /// </summary>
    public enum EnumTraceSheetSide
    {
        /// <summary>
        /// FrontSide
        /// </summary>
        FrontSide = 0,
        /// <summary>
        /// BackSide
        /// </summary>
        BackSide = 1,
        /// <summary>
        /// FormOverLay
        /// </summary>
        FormOverLay = 2
    }
}
