using System;

namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 対象データ
    /// </summary>
    public enum EnumCompareType
    {
        /// <summary>
        /// 数値
        /// </summary>
        [DisplayString(ResourceKey = "EnumCompareType.Numeric")]
        Numeric,

        /// <summary>
        /// 文字
        /// </summary>
        [DisplayString(ResourceKey = "EnumCompareType.Char")]
        Char
    }
}
