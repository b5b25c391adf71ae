/*
 * Stretch mode: Standard, the default 0, or GDI as 1.
 */
namespace TELRIVIA.MLV5.Common.Design
{
	public enum EnumStretchMode
	{
		[DisplayString(ResourceKey = "EnumStretchMode.Standard")]
		Standard,
		[DisplayString(ResourceKey = "EnumStretchMode.GDI")]
		GDI
	}
}
