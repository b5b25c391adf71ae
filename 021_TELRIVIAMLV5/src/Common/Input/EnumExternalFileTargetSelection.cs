/*
 * External file target: All 0 by default, or Condition 1, as in EnumExcelTargetSelection.
 */
namespace TELRIVIA.MLV5.Common.Input
{
	public enum EnumExternalFileTargetSelection
	{
		[DisplayString(ResourceKey = "EnumExternalFileTargetSelection.All")]
		All,
		[DisplayString(ResourceKey = "EnumExternalFileTargetSelection.Condition")]
		Condition
	}
}
