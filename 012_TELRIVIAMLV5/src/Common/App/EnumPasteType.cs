namespace TELRIVIA.MLV5.Common.App
{
    /// <summary>
    /// 貼付け方法種類
    /// </summary>
    public enum EnumPasteType
    {
        /// <summary>右下位置</summary>
        [DisplayString(ResourceKey = "EnumPasteType.LowerRightPosition")]
        LowerRightPosition,

        /// <summary>同位置</summary>
        [DisplayString(ResourceKey = "EnumPasteType.SamePosition")]
        SamePosition,

        /// <summary>用紙の中心</summary>
        [DisplayString(ResourceKey = "EnumPasteType.CeneterOfPaper")]
        CeneterOfPaper,
    }
}
