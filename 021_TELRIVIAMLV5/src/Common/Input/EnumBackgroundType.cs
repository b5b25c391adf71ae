/*
 * Background source: Color, the default 0, or Image 1.
 */
namespace TELRIVIA.MLV5.Common.Input
{
	public enum EnumBackgroundType
	{
		[DisplayString(ResourceKey = "EnumBackgroundType.Color")]
		Color,
		[DisplayString(ResourceKey = "EnumBackgroundType.Image")]
		Image
	}
}
