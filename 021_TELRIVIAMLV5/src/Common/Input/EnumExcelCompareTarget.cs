/*
 * Excel compare target: Input 0 by default, or Fixed 1.
 */
namespace TELRIVIA.MLV5.Common.Input
{
	public enum EnumExcelCompareTarget
	{
		[DisplayString(ResourceKey = "EnumExcelCompareTarget.Input")]
		Input,
		[DisplayString(ResourceKey = "EnumExcelCompareTarget.Fixed")]
		Fixed
	}
}
