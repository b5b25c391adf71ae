/*
 * Fixed stays 0 as in EnumCheckDigitItemType, but 1 here means Sort.
 */
namespace TELRIVIA.MLV5.Common.Input
{
	public enum EnumCheckDigitItemTypeSort
	{
		[DisplayString(ResourceKey = "EnumCheckDigitItemTypeSort.Fixed")]
		Fixed,
		[DisplayString(ResourceKey = "EnumCheckDigitItemTypeSort.Sort")]
		Sort
	}
}
