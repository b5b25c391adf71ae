/*
 * Send timing: Data, Before or After, valued 0 to 2 in that order.
 */
namespace TELRIVIA.MLV5.Common.Design
{
	public enum EnumSendTiming
	{
		[DisplayString(ResourceKey = "EnumSendTiming.Data")]
		Data,
		[DisplayString(ResourceKey = "EnumSendTiming.Before")]
		Before,
		[DisplayString(ResourceKey = "EnumSendTiming.After")]
		After
	}
}
