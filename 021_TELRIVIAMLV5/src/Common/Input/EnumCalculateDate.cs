/*
 * Same members and values as EnumBaseDate, under separate resource keys.
 */
namespace TELRIVIA.MLV5.Common.Input
{
	public enum EnumCalculateDate
	{
		[DisplayString(ResourceKey = "EnumCalculateDate.Base")]
		Base,
		[DisplayString(ResourceKey = "EnumCalculateDate.System")]
		System
	}
}
