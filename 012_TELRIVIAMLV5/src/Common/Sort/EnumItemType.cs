using System;

namespace TELRIVIA.MLV5.Common.Sort
{
    /// <summary>
    /// ソート項目・比較対象の値の種別
    /// </summary>
    public enum EnumItemType
    {
        /// <summary>数値</summary>
        [DisplayStringAttribute(ResourceKey="EnumItemType.Numeric")]
        Numeric = 0,
        /// <summary>文字列</summary>
        [DisplayStringAttribute(ResourceKey="EnumItemType.Char")]
        Char = 1,
    }
}
