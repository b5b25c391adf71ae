namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// テーブル変換形式を示す列挙型
    /// </summary>
    public enum EnumTableConvertMode
    {
        /// <summary>
        /// 一致
        /// </summary>
        Expresion = 0,

        /// <summary>
        /// 以下
        /// </summary>
        Other = 1,
    }
}
