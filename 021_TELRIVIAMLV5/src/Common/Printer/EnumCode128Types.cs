namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// CodeSet文字直接列挙型
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.telrivia.co.jp/MLV5/SymbolListSchema")]
    public enum EnumCode128Types
    {
        /// <summary>
        /// 自動認識
        /// </summary>
        Default = 0,

        /// <summary>
        /// CodeSetA
        /// </summary>
        CodeA = 1,

        /// <summary>
        /// CodeSetB
        /// </summary>
        CodeB = 2,

        /// <summary>
        /// CodeSetC
        /// </summary>
        CodeC = 3
    }

}
