using System;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// Column used to sort the counter list: name, type, or base variable number.
    /// </summary>
    public enum EnumCounterListSortKey
    {
        /// <summary>
        /// カウンタ名のキー
        /// </summary>
        Name = 0,

        /// <summary>
        /// カウンタ型式のキー
        /// </summary>
        Type = 1,

        /// <summary>
        /// カウンタ基本変数番号のキー
        /// </summary>
        Reference = 2
    }
}
