/*
 * OR is 0 and AND is 1, opposite to EnumExcelConditionType, so a cast between the two swaps the
 * meaning.
 */
namespace TELRIVIA.MLV5.Common.Input
{
	public enum EnumExternalFileConditionType
	{
		[DisplayString(ResourceKey = "EnumExternalFileConditionType.OR")]
		OR,
		[DisplayString(ResourceKey = "EnumExternalFileConditionType.AND")]
		AND
	}
}
