namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 線種列挙型
    /// </summary>
    public enum EnumLineType
    {
        /// <summary>
        /// 実線
        /// </summary>
        [DisplayString(ResourceKey = "EnumLineType.Solid")]
        Solid = 0,

        /// <summary>
        /// 破線_点
        /// </summary>
        [DisplayString(ResourceKey = "EnumLineType.Dot")]
        Dot = 1,

        /// <summary>
        /// 破線_線
        /// </summary>
        [DisplayString(ResourceKey = "EnumLineType.Dash")]
        Dash = 2,

        /// <summary>
        /// 破線_一点鎖線
        /// </summary>
        [DisplayString(ResourceKey = "EnumLineType.Chain")]
        Chain = 3,

        /// <summary>
        /// 破線_二点鎖線
        /// </summary>
        [DisplayString(ResourceKey = "EnumLineType.ChainDouble")]
        ChainDouble = 4
    }
}
