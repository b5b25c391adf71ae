using System;

namespace TELRIVIA.MLV5.Common.App
{
    /// <summary>
    /// AIのSpecialType
    /// </summary>
    [Flags]
    public enum EnumSpecialTypeAI
    {
        /// <summary>
        /// cd
        /// </summary>
        CdReplace = 1,

        /// <summary>
        /// 日付
        /// </summary>
        Date = 2,

        /// <summary>
        /// 印刷長さ
        /// </summary>
        Len = 4,

        /// <summary>
        /// 小数桁長さ
        /// </summary>
        DecimalLen = 8,

        /// <summary>
        /// ゼロ除く
        /// </summary>
        ZeroSuppression = 16,

        /// <summary>
        /// 右端抑止
        /// </summary>
        TrimRight = 32,

        /// <summary>
        /// 小数可変奇
        /// </summary>
        DecimaVariablelLen = 64,

        /// <summary>
        /// なし
        /// </summary>
        None = 0
    }
}
