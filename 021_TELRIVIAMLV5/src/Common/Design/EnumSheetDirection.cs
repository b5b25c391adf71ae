/*
 * Sheet direction: Forward is 0 and the default, Backward is 1.
 */
namespace TELRIVIA.MLV5.Common.Design
{
	public enum EnumSheetDirection
	{
		[DisplayString(ResourceKey = "EnumSheetDirection.Forward")]
		Forward,
		[DisplayString(ResourceKey = "EnumSheetDirection.Backward")]
		Backward
	}
}
