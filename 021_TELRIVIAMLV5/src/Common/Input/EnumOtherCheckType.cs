namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// その他チェックタイプを列挙
    /// </summary>
    public enum EnumOtherCheckType
    {
        /// <summary>
        /// 無し
        /// </summary>
        [DisplayString(ResourceKey = "EnumOtherCheckType.None")]
        None = 0,

        /// <summary>
        /// チェックデジット
        /// </summary>
        [DisplayString(ResourceKey = "EnumOtherCheckType.CheckDigit")]
        CheckDigit = 1,

        /// <summary>
        /// チェックテーブル
        /// </summary>
        [DisplayString(ResourceKey = "EnumOtherCheckType.CheckTable")]
        CheckTable = 2,

        /// <summary>
        /// 価格丸め
        /// </summary>
        [DisplayString(ResourceKey = "EnumOtherCheckType.PriceRound")]
        PriceRound = 3,

        /// <summary>
        /// 条件
        /// </summary>
        [DisplayString(ResourceKey = "EnumOtherCheckType.Condition")]
        Condition = 4,

        /// <summary>
        /// 日付範囲
        /// </summary>
        [DisplayString(ResourceKey = "EnumOtherCheckType.DateRange")]
        DateRange = 5,

        /// <summary>
        /// 特殊
        /// </summary>
        [DisplayString(ResourceKey = "EnumOtherCheckType.Special")]
        Special = 6
    }
}
