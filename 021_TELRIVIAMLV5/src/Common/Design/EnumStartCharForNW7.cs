/*
 * Start character choice A to D, valued 0 to 3, mirroring EnumStopCharForNW7's members and order.
 */
namespace TELRIVIA.MLV5.Common.Design
{
	public enum EnumStartCharForNW7
	{
		[DisplayString(ResourceKey = "EnumStartCharForNW7.A")]
		A,
		[DisplayString(ResourceKey = "EnumStartCharForNW7.B")]
		B,
		[DisplayString(ResourceKey = "EnumStartCharForNW7.C")]
		C,
		[DisplayString(ResourceKey = "EnumStartCharForNW7.D")]
		D
	}
}
