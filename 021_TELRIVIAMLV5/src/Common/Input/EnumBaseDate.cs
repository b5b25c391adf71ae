/*
 * Date base: Base 0 or System 1, like EnumCalculateDate.
 */
namespace TELRIVIA.MLV5.Common.Input
{
	public enum EnumBaseDate
	{
		[DisplayString(ResourceKey = "EnumBaseDate.Base")]
		Base,
		[DisplayString(ResourceKey = "EnumBaseDate.System")]
		System
	}
}
