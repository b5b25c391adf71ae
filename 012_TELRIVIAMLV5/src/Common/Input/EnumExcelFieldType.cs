using System;

namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 置換対象項目設定
    /// </summary>
    public enum EnumExcelFieldType
    {
        /// <summary>
        /// 数値
        /// </summary>
        [DisplayString(ResourceKey = "EnumExcelFieldType.Numeric")]
        Numeric,

        /// <summary>
        /// 文字
        /// </summary>
        [DisplayString(ResourceKey = "EnumExcelFieldType.Char")]
        Char
    }
}
