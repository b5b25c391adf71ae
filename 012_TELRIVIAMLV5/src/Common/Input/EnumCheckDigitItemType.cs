/*
 * Marks whether a check digit item is a fixed value or a variable one, with display text from
 * resource keys.
 */
namespace TELRIVIA.MLV5.Common.Input
{
    public enum EnumCheckDigitItemType
    {
        /// <summary>
        /// 固定値
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckDigitItemType.Fixed")]
        Fixed,

        /// <summary>
        /// 可変値
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckDigitItemType.Variable")]
        Variable,
    }
}
