/*
 * Kinds of file accepted; Other marks an unlisted "/T:" value.
 */
namespace TELRIVIA.MLV5.XmlBinaryConvert.App
{
    public enum EnumConvertFileType
    {
        Unknown = 0,
        PrinterList = 1,
        FontList = 2,
        SymbolList = 3,
        PrinterInfo = 4,
        CommonSettings = 5,
        Other = 6
    }
}
