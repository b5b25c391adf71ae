/*
 * Selects one of four modes used when adding up values for a check digit, each shown through its
 * resource key; implicit values run from 0 to 3 in declaration order.
 */
namespace TELRIVIA.MLV5.Common.Input
{
    public enum EnumCheckDigitAddType
    {
        /// <summary>
        /// 割
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckDigitAddType.Division")]
        Division,

        /// <summary>
        /// 桁ずつ
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckDigitAddType.Batch")]
        Batch,

        /// <summary>
        /// 最終桁
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckDigitAddType.LastDigit")]
        LastDigit,

        /// <summary>
        /// 数値
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckDigitAddType.Numeric")]
        Numeric,
    }
}
