namespace TELRIVIA.MLV5.Common.Printer
{
    #region MLV3

    /// <summary>
    /// センサ列挙型
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.telrivia.co.jp/MLV5/PrinterInfoSchema")]
    public enum EnumSensorTypes
    {
        /// <summary>
        /// IMarkLabel
        /// </summary>
        [DisplayString(ResourceKey = "EnumSensorTypes.IMarkLabel")]
        IMarkLabel = 0,

        /// <summary>
        /// GapLabel
        /// </summary>
        [DisplayString(ResourceKey = "EnumSensorTypes.GapLabel")]
        GapLabel = 1,

        /// <summary>
        /// CenterHoleTag
        /// </summary>
        [DisplayString(ResourceKey = "EnumSensorTypes.CenterHoleTag")]
        CenterHoleTag = 2,

        /// <summary>
        /// SideHoleTag
        /// </summary>
        [DisplayString(ResourceKey = "EnumSensorTypes.SideHoleTag")]
        SideHoleTag = 3,

        /// <summary>
        /// RoundRectTag
        /// </summary>
        [DisplayString(ResourceKey = "EnumSensorTypes.RoundRectTag")]
        RoundRectTag = 4,

        /// <summary>
        /// IMarkTag
        /// </summary>
        [DisplayString(ResourceKey = "EnumSensorTypes.IMarkTag")]
        IMarkTag = 5,

        /// <summary>
        /// GapLabel2
        /// </summary>
        [DisplayString(ResourceKey = "EnumSensorTypes.GapLabel2")]
        GapLabel2 = 6,

        /// <summary>
        /// GapLabel3
        /// </summary>
        [DisplayString(ResourceKey = "EnumSensorTypes.GapLabel3")]
        GapLabel3 = 7,

        /// <summary>
        /// GapLabel4
        /// </summary>
        [DisplayString(ResourceKey = "EnumSensorTypes.GapLabel4")]
        GapLabel4 = 8,

        /// <summary>
        /// JournalLabel
        /// </summary>
        [DisplayString(ResourceKey = "EnumSensorTypes.JournalLabel")]
        JournalLabel = 9
    }

    #endregion
}
