namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// ラベルデータの出力方法を示す列挙型
    /// </summary>
    public enum EnumOutputType
    {
        /// <summary>
        /// プリンタドライバで出力
        /// </summary>
        Printer = 0,

        /// <summary>
        /// コマンド・ファイル形式
        /// </summary>
        CommandFile = 1,

        /// <summary>
        /// SAPITF形式
        /// </summary>
        SAPITF = 2,

        /// <summary>
        /// プリンタドライバで出力（XPS形式）
        /// </summary>
        XpsPrinter = 3,

        /// <summary>
        /// ファイル出力（XPS形式）
        /// </summary>
        XpsFile = 4,

        /// <summary>
        /// プリンタドライバで出力（ClouldPrinter形式）
        /// </summary>
        CloudPrinter =5
    }
}
