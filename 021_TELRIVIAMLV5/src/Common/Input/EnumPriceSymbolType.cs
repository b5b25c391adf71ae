namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 価格記号の全半角を列挙する
    /// </summary>
    public enum EnumPriceSymbolType
    {
        /// <summary>
        /// 半角
        /// </summary>
        [DisplayString(ResourceKey = "EnumPriceSymbolType.SingleByte")]
        SingleByte = 0,

        /// <summary>
        /// 全角
        /// </summary>
        [DisplayString(ResourceKey = "EnumPriceSymbolType.MultiByte")]
        MultiByte = 1
    }
}
