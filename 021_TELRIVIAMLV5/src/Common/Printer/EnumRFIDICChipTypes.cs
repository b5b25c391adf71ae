namespace TELRIVIA.MLV5.Common.Printer
{
    #region MLV3

    /// <summary>
    /// RFID設定ICチップ種類
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.telrivia.co.jp/MLV5/PrinterInfoSchema")]
    public enum EnumRFIDICChipTypes
    {
        /// <summary>
        /// なし
        /// </summary>
        None = 0,

        /// <summary>
        /// MonzaR6
        /// </summary>
        MonzaR6 = 1,

        /// <summary>
        /// M730
        /// </summary>
        M730 = 2,

        /// <summary>
        /// M750
        /// </summary>
        M750 = 3
    }

    #endregion
}
