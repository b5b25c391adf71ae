/*
 * Input item mask: Head 0, Row 1, All 2; values are sequential, not bit flags.
 */
namespace TELRIVIA.MLV5.Common.Input
{
	public enum EnumGetInputItemsMask
	{
		[DisplayString(ResourceKey = "EnumGetInputItemsMask.Head")]
		Head,
		[DisplayString(ResourceKey = "EnumGetInputItemsMask.Row")]
		Row,
		[DisplayString(ResourceKey = "EnumGetInputItemsMask.All")]
		All
	}
}
