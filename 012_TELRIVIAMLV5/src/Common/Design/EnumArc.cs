namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// 01:円弧データ_処理選択
    /// </summary>
    public enum EnumArc
    {
        /// <summary>
        /// 全円
        /// </summary>
        [DisplayString(ResourceKey = "EnumArc.FullCircle")]
        FullCircle,

        /// <summary>
        /// 右上四分円
        /// </summary>
        [DisplayString(ResourceKey = "EnumArc.UpperRightQuadrant")]
        UpperRightQuadrant,

        /// <summary>
        /// 右下四分円
        /// </summary>
        [DisplayString(ResourceKey = "EnumArc.LowerRightQuadrant")]
        LowerRightQuadrant,

        /// <summary>
        /// 左下四分円
        /// </summary>
        [DisplayString(ResourceKey = "EnumArc.LowerLeftQuadrant")]
        LowerLeftQuadrant,

        /// <summary>
        /// 左上四分円
        /// </summary>
        [DisplayString(ResourceKey = "EnumArc.UpperLeftQuadrant")]
        UpperLeftQuadrant,

        /// <summary>
        /// 右半円
        /// </summary>
        [DisplayString(ResourceKey = "EnumArc.RightSemicircle")]
        RightSemicircle,

        /// <summary>
        /// 下半円
        /// </summary>
        [DisplayString(ResourceKey = "EnumArc.LowerSemicircle")]
        LowerSemicircle,

        /// <summary>
        /// 左半円
        /// </summary>
        [DisplayString(ResourceKey = "EnumArc.LeftSemicircle")]
        LeftSemicircle,

        /// <summary>
        /// 上半円
        /// </summary>
        [DisplayString(ResourceKey = "EnumArc.UpperSemicircle")]
        UpperSemicircle
    }
}
