namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// 01:ガードバー設定＿太さ
    /// </summary>
    public enum EnumBarRatio
    {
        /// <summary>
        /// 1:2
        /// </summary>
        [DisplayString(ResourceKey = "EnumBarRatio.Narrow1_Wide2")]
        Narrow1_Wide2,

        /// <summary>
        /// 1:3
        /// </summary>
        [DisplayString(ResourceKey = "EnumBarRatio.Narrow1_Wide3")]
        Narrow1_Wide3,

        /// <summary>
        /// 2:5
        /// </summary>
        [DisplayString(ResourceKey = "EnumBarRatio.Narrow2_Wide5")]
        Narrow2_Wide5,

        /// <summary>
        /// 細
        /// </summary>
        [DisplayString(ResourceKey = "EnumBarRatio.AnyRatio")]
        AnyRatio,
        // Named by MLDesign (014)
        Ttratio,
    }
}
