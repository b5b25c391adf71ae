/*
 * Default surround character: DoubleQuotation 0, the default, or Apostrophe 1.
 */
namespace TELRIVIA.MLV5.Common.Input
{
	public enum EnumDefaultSurroundChar
	{
		[DisplayString(ResourceKey = "EnumDefaultSurroundChar.DoubleQuotation")]
		DoubleQuotation,
		[DisplayString(ResourceKey = "EnumDefaultSurroundChar.Apostrophe")]
		Apostrophe
	}
}
