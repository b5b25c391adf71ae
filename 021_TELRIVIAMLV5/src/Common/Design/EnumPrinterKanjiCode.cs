/*
 * Kanji encoding for printer text: S_JIS is 0 and JIS is 1.
 */
namespace TELRIVIA.MLV5.Common.Design
{
	public enum EnumPrinterKanjiCode
	{
		[DisplayString(ResourceKey = "EnumPrinterKanjiCode.S_JIS")]
		S_JIS,
		[DisplayString(ResourceKey = "EnumPrinterKanjiCode.JIS")]
		JIS
	}
}
