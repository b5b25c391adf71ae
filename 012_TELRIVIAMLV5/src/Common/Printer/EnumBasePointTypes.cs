using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// 基準点
    /// </summary>
    [XmlType(Namespace = "http://www.telrivia.co.jp/MLV5/PrinterInfoSchema")]
    public enum EnumBasePointTypes
    {
        /// <summary>
        /// 右上
        /// </summary>
        Right = 0,
        /// <summary>
        /// 左上
        /// </summary>
        Left = 1,
        /// <summary>
        /// 中央
        /// </summary>
        Center = 2
    }
}
