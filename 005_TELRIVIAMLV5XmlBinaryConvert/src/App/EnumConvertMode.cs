/*
 * Conversion direction from "/X2B" or "/B2X"; Unknown when unresolved.
 */
namespace TELRIVIA.MLV5.XmlBinaryConvert.App
{
    public enum EnumConvertMode
    {
        Unknown = 0,
        XML2Bin = 1,
        Bin2XML = 2,
    }
}
