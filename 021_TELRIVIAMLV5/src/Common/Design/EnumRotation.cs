/*
 * Rotation in quarter turns; each member's value times 90 gives its degrees, for example
 * Rotation270 is 3.
 */
namespace TELRIVIA.MLV5.Common.Design
{
	public enum EnumRotation
	{
		[DisplayString(ResourceKey = "EnumRotation.Rotation0")]
		Rotation0,
		[DisplayString(ResourceKey = "EnumRotation.Rotation90")]
		Rotation90,
		[DisplayString(ResourceKey = "EnumRotation.Rotation180")]
		Rotation180,
		[DisplayString(ResourceKey = "EnumRotation.Rotation270")]
		Rotation270
	}
}
