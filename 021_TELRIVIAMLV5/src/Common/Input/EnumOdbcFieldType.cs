using System;

namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 項目のタイプ
    /// </summary>
    public enum EnumOdbcFieldType
    {
        /// <summary>
        /// 数値項目
        /// </summary>
        [DisplayString(ResourceKey = "EnumOdbcFieldType.Numeric")]
        Numeric = 0,

        /// <summary>
        /// 文字項目
        /// </summary>
        [DisplayString(ResourceKey = "EnumOdbcFieldType.Char")]
        Char = 1
    }
}
