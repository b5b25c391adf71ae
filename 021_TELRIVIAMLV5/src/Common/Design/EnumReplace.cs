/*
 * Three replacement rules with the same member names as EnumCheckDigitReplaceType, but under the
 * EnumReplace resource prefix.
 */
namespace TELRIVIA.MLV5.Common.Design
{
	public enum EnumReplace
	{
		[DisplayString(ResourceKey = "EnumReplace.TenAndElevenToZero")]
		TenAndElevenToZero,
		[DisplayString(ResourceKey = "EnumReplace.TenToZeroElevenToOne")]
		TenToZeroElevenToOne,
		[DisplayString(ResourceKey = "EnumReplace.Error")]
		Error
	}
}
