/*
 * What a data clear covers: All 0, Row 1, PrintNumber 2.
 */
namespace TELRIVIA.MLV5.Common.Input
{
	public enum EnumDataClearTarget
	{
		[DisplayString(ResourceKey = "EnumDataClearTarget.All")]
		All,
		[DisplayString(ResourceKey = "EnumDataClearTarget.Row")]
		Row,
		[DisplayString(ResourceKey = "EnumDataClearTarget.PrintNumber")]
		PrintNumber
	}
}
