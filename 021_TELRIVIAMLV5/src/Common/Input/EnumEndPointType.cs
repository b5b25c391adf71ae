/*
 * End point marker: None, Triangle, Circle, matching EnumStartPointType by name and value.
 */
namespace TELRIVIA.MLV5.Common.Input
{
	public enum EnumEndPointType
	{
		[DisplayString(ResourceKey = "EnumEndPointType.None")]
		None,
		[DisplayString(ResourceKey = "EnumEndPointType.Triangle")]
		Triangle,
		[DisplayString(ResourceKey = "EnumEndPointType.Circle")]
		Circle
	}
}
