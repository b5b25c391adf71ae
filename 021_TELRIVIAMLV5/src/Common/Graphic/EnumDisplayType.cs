/*
 * Graphic display choice: Detail, the default 0, or Icon 1.
 */
namespace TELRIVIA.MLV5.Common.Graphic
{
	public enum EnumDisplayType
	{
		[DisplayString(ResourceKey = "EnumDisplayType.Detail")]
		Detail,
		[DisplayString(ResourceKey = "EnumDisplayType.Icon")]
		Icon
	}
}
