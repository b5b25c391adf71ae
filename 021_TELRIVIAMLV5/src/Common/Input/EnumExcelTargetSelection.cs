/*
 * Excel target selection: All 0 by default, or Condition 1.
 */
namespace TELRIVIA.MLV5.Common.Input
{
	public enum EnumExcelTargetSelection
	{
		[DisplayString(ResourceKey = "EnumExcelTargetSelection.All")]
		All,
		[DisplayString(ResourceKey = "EnumExcelTargetSelection.Condition")]
		Condition
	}
}
