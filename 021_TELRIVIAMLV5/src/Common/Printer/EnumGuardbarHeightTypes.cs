/*
 * Include or Exclude choice for barcode height with guard bars; XmlSerializer writes member names,
 * so renaming changes stored XML.
 */
namespace TELRIVIA.MLV5.Common.Printer
{
    #region MLV3

    /// <summary>
    /// バーコードの高さに関する列挙型
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.telrivia.co.jp/MLV5/PrinterInfoSchema")]
    public enum EnumGuardbarHeightTypes
    {
        Include = 0,
        Exclude = 1
    }

    #endregion
}
