/*
 * Display position: Top 0, Bottom 1, Left 2, Right 3; vertical positions come first.
 */
namespace TELRIVIA.MLV5.Common.Input
{
	public enum EnumDisplayPos
	{
		[DisplayString(ResourceKey = "EnumDisplayPos.Top")]
		Top,
		[DisplayString(ResourceKey = "EnumDisplayPos.Bottom")]
		Bottom,
		[DisplayString(ResourceKey = "EnumDisplayPos.Left")]
		Left,
		[DisplayString(ResourceKey = "EnumDisplayPos.Right")]
		Right
	}
}
