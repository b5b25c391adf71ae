/*
 * Stop character choice A to D, valued 0 to 3 in the same order as EnumStartCharForNW7.
 */
namespace TELRIVIA.MLV5.Common.Design
{
	public enum EnumStopCharForNW7
	{
		[DisplayString(ResourceKey = "EnumStopCharForNW7.A")]
		A,
		[DisplayString(ResourceKey = "EnumStopCharForNW7.B")]
		B,
		[DisplayString(ResourceKey = "EnumStopCharForNW7.C")]
		C,
		[DisplayString(ResourceKey = "EnumStopCharForNW7.D")]
		D
	}
}
