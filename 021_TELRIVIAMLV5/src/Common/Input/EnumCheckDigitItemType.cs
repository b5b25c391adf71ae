/*
 * Item type: Fixed 0 or Variable 1; compare EnumCheckDigitItemTypeSort.
 */
namespace TELRIVIA.MLV5.Common.Input
{
	public enum EnumCheckDigitItemType
	{
		[DisplayString(ResourceKey = "EnumCheckDigitItemType.Fixed")]
		Fixed,
		[DisplayString(ResourceKey = "EnumCheckDigitItemType.Variable")]
		Variable
	}
}
