namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// 罫線種類
    /// </summary>
    public enum EnumBorderLineType
    {
        /// <summary>
        /// なし
        /// </summary>
        [DisplayString(ResourceKey = "EnumBorderLineType.None")]
        None,

        /// <summary>
        /// 実線
        /// </summary>
        [DisplayString(ResourceKey = "EnumBorderLineType.Solid")]
        Solid,

        /// <summary>
        /// 点線
        /// </summary>
        [DisplayString(ResourceKey = "EnumBorderLineType.Dot")]
        Dot,

        /// <summary>
        /// 破線
        /// </summary>
        [DisplayString(ResourceKey = "EnumBorderLineType.Dash")]
        Dash,

        /// <summary>
        /// 一点鎖線
        /// </summary>
        [DisplayString(ResourceKey = "EnumBorderLineType.Chain")]
        Chain,

        /// <summary>
        /// 二重線
        /// </summary>
        [DisplayString(ResourceKey = "EnumBorderLineType.ChainDouble")]
        ChainDouble
    }
}
