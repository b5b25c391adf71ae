/*
 * Chooses whether captured data is treated as a number or as characters, with display text taken
 * from resource keys.
 */
using System;

namespace TELRIVIA.MLV5.Common.Input
{
    public enum EnumCaptureDataType
    {
        /// <summary>
        /// 数値
        /// </summary>
        [DisplayString(ResourceKey = "EnumCaptureDataType.Numeric")]
        Numeric,

        /// <summary>
        /// 文字
        /// </summary>
        [DisplayString(ResourceKey = "EnumCaptureDataType.Char")]
        Char,
    }
}
