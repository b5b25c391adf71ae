namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 対象日付範囲設定列挙型
    /// </summary>
    public enum EnumTargetDateRange
    {
        /// <summary>
        /// 入力欄項目
        /// </summary>
        [DisplayString(ResourceKey = "EnumTargetDateRange.Input")]
        Input = 0,

        /// <summary>
        /// 入力欄＋基準日
        /// </summary>
        [DisplayString(ResourceKey = "EnumTargetDateRange.InputBase")]
        InputBase = 1,

        /// <summary>
        /// 基準日
        /// </summary>
        [DisplayString(ResourceKey = "EnumTargetDateRange.Base")]
        Base = 2,

        /// <summary>
        /// システム日付
        /// </summary>
        [DisplayString(ResourceKey = "EnumTargetDateRange.System")]
        System = 3
    }
}
