/*
 * Same member names and values 0 to 2 as EnumReplace, yet a separate type with its own resource
 * keys.
 */
namespace TELRIVIA.MLV5.Common.Input
{
	public enum EnumCheckDigitReplaceType
	{
		[DisplayString(ResourceKey = "EnumCheckDigitReplaceType.TenAndElevenToZero")]
		TenAndElevenToZero,
		[DisplayString(ResourceKey = "EnumCheckDigitReplaceType.TenToZeroElevenToOne")]
		TenToZeroElevenToOne,
		[DisplayString(ResourceKey = "EnumCheckDigitReplaceType.Error")]
		Error
	}
}
