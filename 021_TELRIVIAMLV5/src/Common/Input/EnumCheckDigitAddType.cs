/*
 * Check digit add style: Division 0, Batch 1, LastDigit 2, Numeric 3, each with a display resource
 * key.
 */
namespace TELRIVIA.MLV5.Common.Input
{
	public enum EnumCheckDigitAddType
	{
		[DisplayString(ResourceKey = "EnumCheckDigitAddType.Division")]
		Division,
		[DisplayString(ResourceKey = "EnumCheckDigitAddType.Batch")]
		Batch,
		[DisplayString(ResourceKey = "EnumCheckDigitAddType.LastDigit")]
		LastDigit,
		[DisplayString(ResourceKey = "EnumCheckDigitAddType.Numeric")]
		Numeric
	}
}
