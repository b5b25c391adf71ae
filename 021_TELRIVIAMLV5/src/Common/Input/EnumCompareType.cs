/*
 * Comparison mode: Numeric, the default 0, or Char 1.
 */
namespace TELRIVIA.MLV5.Common.Input
{
	public enum EnumCompareType
	{
		[DisplayString(ResourceKey = "EnumCompareType.Numeric")]
		Numeric,
		[DisplayString(ResourceKey = "EnumCompareType.Char")]
		Char
	}
}
