namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// 特殊編集形式を示す列挙型
    /// </summary>
    public enum EnumSpecialEditMode
    {
        /// <summary>
        /// 計算式
        /// </summary>
        Expresion = 0,

        /// <summary>
        /// その他
        /// </summary>
        Other = 1
    }
}
