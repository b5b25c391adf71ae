namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 端数処理方法列挙型
    /// </summary>
    public enum EnumTaxRoundType
    {
        #region 新消費税対応（Lv5-2400） 対応 2013.08.01
        /// <summary>
        /// 切り捨て
        /// </summary>
        [DisplayString(ResourceKey = "EnumTaxRoundType.RoundDown")]
        RoundDown = 0,

        /// <summary>
        /// 切り上げ
        /// </summary>
        [DisplayString(ResourceKey = "EnumTaxRoundType.RoundUp")]
        RoundUp = 1,

        /// <summary>
        /// 四捨五入
        /// </summary>
        [DisplayString(ResourceKey = "EnumTaxRoundType.RoundedNearest")]
        RoundedNearest = 2,

        /// <summary>
        /// 偶数丸め
        /// </summary>
        [DisplayString(ResourceKey = "EnumTaxRoundType.RoundedEnhance")]
        RoundedEnhance = 3
        #endregion
    }
}
