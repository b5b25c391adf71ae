/*
 * Captured data kind: Numeric 0 by default, or Char 1.
 */
namespace TELRIVIA.MLV5.Common.Input
{
	public enum EnumCaptureDataType
	{
		[DisplayString(ResourceKey = "EnumCaptureDataType.Numeric")]
		Numeric,
		[DisplayString(ResourceKey = "EnumCaptureDataType.Char")]
		Char
	}
}
