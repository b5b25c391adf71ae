/*
 * Write mode: Write, Condition or NotWrite, valued 0 to 2; Write is the default.
 */
namespace TELRIVIA.MLV5.Common.Design
{
	public enum EnumWriteMode
	{
		[DisplayString(ResourceKey = "EnumWriteMode.Write")]
		Write,
		[DisplayString(ResourceKey = "EnumWriteMode.Condition")]
		Condition,
		[DisplayString(ResourceKey = "EnumWriteMode.NotWrite")]
		NotWrite
	}
}
