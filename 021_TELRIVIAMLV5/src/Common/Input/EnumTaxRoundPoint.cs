namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 端数処理位置列挙型
    /// </summary>
    public enum EnumTaxRoundPoint
    {
        #region 新消費税対応（Lv5-2400） 対応 2013.08.01
        /// <summary>
        /// 小数点第2位
        /// </summary>
        [DisplayString(ResourceKey = "EnumTaxRoundPoint.TwoDecimalPoints")]
        TwoDecimalPoints = 0,

        /// <summary>
        /// 小数点第1位
        /// </summary>
        [DisplayString(ResourceKey = "EnumTaxRoundPoint.OneDecimalPoint")]
        OneDecimalPoint = 1,

        /// <summary>
        /// 小数点第１位（％）
        /// </summary>
        [DisplayString(ResourceKey = "EnumTaxRoundPoint.OnePlaceOfDecimals")]
        OnePlaceOfDecimals = 2,

        /// <summary>
        /// 1の位
        /// </summary>
        [DisplayString(ResourceKey = "EnumTaxRoundPoint.OnesPlace")]
        OnesPlace = 3,

        /// <summary>
        /// 10の位
        /// </summary>
        [DisplayString(ResourceKey = "EnumTaxRoundPoint.TensPlace")]
        TensPlace = 4,

        /// <summary>
        /// 100の位
        /// </summary>
        [DisplayString(ResourceKey = "EnumTaxRoundPoint.HundredsPlace")]
        HundredsPlace = 5,

        /// <summary>
        /// 1000の位
        /// </summary>
        [DisplayString(ResourceKey = "EnumTaxRoundPoint.ThousandsPlace")]
        ThousandsPlace = 6
        #endregion
    }
}
