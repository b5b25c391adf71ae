/*
 * External file layout: Variable 0 by default, or Fixed 1.
 */
namespace TELRIVIA.MLV5.Common.Input
{
	public enum EnumExternalFileType
	{
		[DisplayString(ResourceKey = "EnumExternalFileType.Variable")]
		Variable,
		[DisplayString(ResourceKey = "EnumExternalFileType.Fixed")]
		Fixed
	}
}
