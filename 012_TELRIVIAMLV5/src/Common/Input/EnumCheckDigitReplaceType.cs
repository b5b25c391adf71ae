/*
 * Picks how a check digit result of 10 or 11 is handled: both become 0, 10 becomes 0 while 11
 * becomes 1, or it counts as an error.
 */
namespace TELRIVIA.MLV5.Common.Input
{
    public enum EnumCheckDigitReplaceType
    {
        /// <summary>
        /// １０，１１は０
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckDigitReplaceType.TenAndElevenToZero")]
        TenAndElevenToZero,

        /// <summary>
        /// １０は０、１１は１
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckDigitReplaceType.TenToZeroElevenToOne")]
        TenToZeroElevenToOne,

        /// <summary>
        /// エラー
        /// </summary>
        [DisplayString(ResourceKey = "EnumCheckDigitReplaceType.Error")]
        Error,
    }
}
