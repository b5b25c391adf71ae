using System;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// 転写パラメータの型を示す列挙型
    /// </summary>
    public enum EnumParameterType
    {
        /// <summary>
        /// 列挙
        /// </summary>
        Enumerator = 0,

        /// <summary>
        /// 数値
        /// </summary>
        Numeric = 1,

        /// <summary>
        /// 文字列
        /// </summary>
        String = 2,

        /// <summary>
        /// 空欄許可
        /// </summary>
        Binary = 3,
    }
}
