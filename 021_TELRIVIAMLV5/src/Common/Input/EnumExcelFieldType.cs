/*
 * Excel field type: Numeric 0 by default, or Char 1.
 */
namespace TELRIVIA.MLV5.Common.Input
{
	public enum EnumExcelFieldType
	{
		[DisplayString(ResourceKey = "EnumExcelFieldType.Numeric")]
		Numeric,
		[DisplayString(ResourceKey = "EnumExcelFieldType.Char")]
		Char
	}
}
