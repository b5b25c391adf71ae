/*
 * Recapture method choice: None is 0 and the default, followed by FullColor, Simple and HalfTone
 * as 1 to 3.
 */
namespace TELRIVIA.MLV5.Common.Design
{
	public enum EnumRecaptureMethod
	{
		[DisplayString(ResourceKey = "EnumRecaptureMethod.None")]
		None,
		[DisplayString(ResourceKey = "EnumRecaptureMethod.FullColor")]
		FullColor,
		[DisplayString(ResourceKey = "EnumRecaptureMethod.Simple")]
		Simple,
		[DisplayString(ResourceKey = "EnumRecaptureMethod.HalfTone")]
		HalfTone
	}
}
