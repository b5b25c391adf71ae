namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 編集種類
    /// </summary>
    public enum EnumEditType
    {
        /// <summary>
        /// 価格
        /// </summary>
        [DisplayString(ResourceKey = "EnumEditType.Price")]
        Price,

        /// <summary>
        /// ﾁｪｯｸﾃﾞｼﾞｯﾄ
        /// </summary>
        [DisplayString(ResourceKey = "EnumEditType.CheckDigit")]
        CheckDigit,

        /// <summary>
        /// 日付変換
        /// </summary>
        [DisplayString(ResourceKey = "EnumEditType.Date")]
        Date,

        /// <summary>
        /// 計算式
        /// </summary>
        [DisplayString(ResourceKey = "EnumEditType.Expression")]
        Expression,

        /// <summary>
        /// 価格(四捨五入)
        /// </summary>
        [DisplayString(ResourceKey = "EnumEditType.PriceRound")]
        PriceRound,
    }
}
