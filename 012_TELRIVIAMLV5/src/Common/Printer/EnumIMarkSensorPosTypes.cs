using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// i-Markラベルセンサー位置
    /// </summary>
    [XmlType(Namespace = "http://www.telrivia.co.jp/MLV5/PrinterInfoSchema")]
    public enum EnumIMarkSensorPosTypes
    {
        /// <summary>
        /// 上
        /// </summary>
        Top,
        /// <summary>
        /// 下
        /// </summary>
        Bottom,
        /// <summary>
        /// 中央
        /// </summary>
        Center
    }
}
