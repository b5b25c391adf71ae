/*
 * Start point marker: None, Triangle or Circle, with the same members and order as
 * EnumEndPointType.
 */
namespace TELRIVIA.MLV5.Common.Design
{
	public enum EnumStartPointType
	{
		[DisplayString(ResourceKey = "EnumStartPointType.None")]
		None,
		[DisplayString(ResourceKey = "EnumStartPointType.Triangle")]
		Triangle,
		[DisplayString(ResourceKey = "EnumStartPointType.Circle")]
		Circle
	}
}
