/*
 * Says whether guard bar height is included or excluded; XmlType places it in the printer info
 * schema namespace for XML serialization.
 */
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
    [XmlType(Namespace = "http://www.telrivia.co.jp/MLV5/PrinterInfoSchema")]
    public enum EnumGuardbarHeightTypes
    {
        /// <summary>
        /// 含む
        /// </summary>
        Include,
        /// <summary>
        /// 含まない
        /// </summary>
        Exclude
    }
}
