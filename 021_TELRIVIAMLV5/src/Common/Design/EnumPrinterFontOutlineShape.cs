/*
 * Outline and shading styles for printer fonts, each tagged with a display resource key.
 */
namespace TELRIVIA.MLV5.Common.Design
{
	public enum EnumPrinterFontOutlineShape
	{
		/// <summary>
		/// Resource keys use the EnumOutlineShape prefix, not this type's full name.
		/// </summary>
		[DisplayString(ResourceKey = "EnumOutlineShape.Standard")]
		Standard,
		[DisplayString(ResourceKey = "EnumOutlineShape.Reverse")]
		Reverse,
		[DisplayString(ResourceKey = "EnumOutlineShape.Gray1")]
		Gray1,
		[DisplayString(ResourceKey = "EnumOutlineShape.Gray2")]
		Gray2,
		[DisplayString(ResourceKey = "EnumOutlineShape.Gray3")]
		Gray3,
		[DisplayString(ResourceKey = "EnumOutlineShape.Shade")]
		Shade,
		[DisplayString(ResourceKey = "EnumOutlineShape.Reverse_Shade")]
		Reverse_Shade,
		[DisplayString(ResourceKey = "EnumOutlineShape.Mirror")]
		Mirror,
		[DisplayString(ResourceKey = "EnumOutlineShape.Italic")]
		Italic,
		/// <summary>
		/// Members count 0 to 9 in declaration order, so Reverse_Shade_Italic is 9.
		/// </summary>
		[DisplayString(ResourceKey = "EnumOutlineShape.Reverse_Shade_Italic")]
		Reverse_Shade_Italic
	}
}
