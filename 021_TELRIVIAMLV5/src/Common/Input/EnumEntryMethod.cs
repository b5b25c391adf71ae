/*
 * Entry method: Capture 0 by default, File 1, Path 2.
 */
namespace TELRIVIA.MLV5.Common.Input
{
	public enum EnumEntryMethod
	{
		[DisplayString(ResourceKey = "EnumEntryMethod.Capture")]
		Capture,
		[DisplayString(ResourceKey = "EnumEntryMethod.File")]
		File,
		[DisplayString(ResourceKey = "EnumEntryMethod.Path")]
		Path
	}
}
