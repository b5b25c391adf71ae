namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 消費税区分列挙型
    /// </summary>
    public enum EnumTaxType
    {
        /// <summary>
        /// 税込
        /// </summary>
        [DisplayString(ResourceKey = "EnumTaxType.Included")]
        Included = 0,

        /// <summary>
        /// 税抜
        /// </summary>
        [DisplayString(ResourceKey = "EnumTaxType.Excluded")]
        Excluded = 1,

        /// <summary>
        /// 外税
        /// </summary>
        [DisplayString(ResourceKey = "EnumTaxType.Outside")]
        Outside = 2,

        /// <summary>
        /// 内税
        /// </summary>
        [DisplayString(ResourceKey = "EnumTaxType.Inside")]
        Inside = 3
    }
}
