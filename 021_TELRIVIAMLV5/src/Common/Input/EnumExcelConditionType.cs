/*
 * AND is 0 and OR is 1; EnumExternalFileConditionType reverses this order.
 */
namespace TELRIVIA.MLV5.Common.Input
{
	public enum EnumExcelConditionType
	{
		[DisplayString(ResourceKey = "EnumExcelConditionType.AND")]
		AND,
		[DisplayString(ResourceKey = "EnumExcelConditionType.OR")]
		OR
	}
}
