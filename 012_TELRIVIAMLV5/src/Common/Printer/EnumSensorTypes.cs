using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.Printer
{
    /// <summary>
    /// センサー種別
    /// </summary>
    [XmlType(Namespace = "http://www.telrivia.co.jp/MLV5/PrinterInfoSchema")]
    public enum EnumSensorTypes
    {
        /// <summary>
        /// i-Markラベル
        /// </summary>
        [DisplayString(ResourceKey = "EnumSensorTypes.IMarkLabel")]
        IMarkLabel,
        /// <summary>
        /// 隙間ラベル
        /// </summary>
        [DisplayString(ResourceKey = "EnumSensorTypes.GapLabel")]
        GapLabel,
        /// <summary>
        /// 穴あきタグ（センター穴）
        /// </summary>
        [DisplayString(ResourceKey = "EnumSensorTypes.CenterHoleTag")]
        CenterHoleTag,
        /// <summary>
        /// 穴あきタグ（左側穴）
        /// </summary>
        [DisplayString(ResourceKey = "EnumSensorTypes.SideHoleTag")]
        SideHoleTag,
        /// <summary>
        /// 角丸タグ
        /// </summary>
        [DisplayString(ResourceKey = "EnumSensorTypes.RoundRectTag")]
        RoundRectTag,
        /// <summary>
        /// i-Markタグ
        /// </summary>
        [DisplayString(ResourceKey = "EnumSensorTypes.IMarkTag")]
        IMarkTag,
        /// <summary>
        /// 隙間ラベル２
        /// </summary>
        [DisplayString(ResourceKey = "EnumSensorTypes.GapLabel2")]
        GapLabel2,
        /// <summary>
        /// 隙間ラベル３
        /// </summary>
        [DisplayString(ResourceKey = "EnumSensorTypes.GapLabel3")]
        GapLabel3,
        /// <summary>
        /// 隙間ラベル４
        /// </summary>
        [DisplayString(ResourceKey = "EnumSensorTypes.GapLabel4")]
        GapLabel4,
        /// <summary>
        /// 帳票用[4インチ帳票モード]
        /// </summary>
        [DisplayString(ResourceKey = "EnumSensorTypes.JournalLabel")]
        JournalLabel,
    }
}
