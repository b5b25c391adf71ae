using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// Code128種別の列挙
    /// </summary>
    [XmlType(Namespace = "http://www.telrivia.co.jp/MLV5/SymbolListSchema")]
    public enum EnumCode128Types
    {
        /// <summary>
        /// MLデフォルト設定に依存
        /// </summary>
        Default,
        /// <summary>
        /// コードA
        /// </summary>
        CodeA,
        /// <summary>
        /// コードB
        /// </summary>
        CodeB,
        /// <summary>
        /// コードC
        /// </summary>
        CodeC,
    }
}
