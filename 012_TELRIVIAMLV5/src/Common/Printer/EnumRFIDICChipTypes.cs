using TELRIVIA.MLV5.Common.Printer;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// RFID ICチップタイプ定義
    /// </summary>
    [XmlType(Namespace = "http://www.telrivia.co.jp/MLV5/PrinterInfoSchema")]
    public enum EnumRFIDICChipTypes
    {
        /// <summary>
        /// なし
        /// </summary>
        None,
        /// <summary>
        /// Monza R6
        /// </summary>
        MonzaR6,
        /// <summary>
        /// M730
        /// </summary>
        M730,
        /// <summary>
        /// M750
        /// </summary>
        M750,
    }
}
