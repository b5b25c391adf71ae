namespace TELRIVIA.MLV5.Common.Printer
{
    #region MLV3

    /// <summary>
    /// IMarkセンサ位置種別列挙型
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.telrivia.co.jp/MLV5/PrinterInfoSchema")]
    public enum EnumIMarkSensorPosTypes
    {
        /// <summary>
        /// 基準位置より上
        /// </summary>
        Top = 0,

        /// <summary>
        /// 基準位置より下
        /// </summary>
        Bottom = 1,

        /// <summary>
        /// 基準位置、IMarkのセンタ
        /// </summary>
        Center = 2
    }

    #endregion
}
