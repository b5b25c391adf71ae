namespace TELRIVIA.MLV5.Common.Printer
{
    #region MLV3

    /// <summary>
    /// 基準位置種別列挙型
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.telrivia.co.jp/MLV5/PrinterInfoSchema")]
    public enum EnumBasePointTypes
    {
        /// <summary>
        /// 右
        /// </summary>
        Right = 0,

        /// <summary>
        /// 左
        /// </summary>
        Left = 1,

        /// <summary>
        /// 中央
        /// </summary>
        Center = 2
    }

    #endregion
}
