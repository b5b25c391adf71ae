namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 条件設定で不正があった項目列挙型
    /// </summary>
    public enum EnumInvalidConditionItem
    {
        /// <summary>
        /// Null
        /// </summary>
        [DisplayString(ResourceKey = "EnumInvalidConditionItem.NullObject")]
        NullObject = 0,

        /// <summary>
        /// 不正入力欄
        /// </summary>
        [DisplayString(ResourceKey = "EnumInvalidConditionItem.InvalidInputItem")]
        InvalidInputItem = 1,

        /// <summary>
        /// 不正比較データ
        /// </summary>
        [DisplayString(ResourceKey = "EnumInvalidConditionItem.INvalidCompareData")]
        INvalidCompareData = 2
    }
}
