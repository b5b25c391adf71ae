/*
 * Date part to add to: Year 0, Month 1, Day 2.
 */
namespace TELRIVIA.MLV5.Common.Input
{
	public enum EnumAddTarget
	{
		[DisplayString(ResourceKey = "EnumAddTarget.Year")]
		Year,
		[DisplayString(ResourceKey = "EnumAddTarget.Month")]
		Month,
		[DisplayString(ResourceKey = "EnumAddTarget.Day")]
		Day
	}
}
