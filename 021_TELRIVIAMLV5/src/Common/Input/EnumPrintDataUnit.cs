namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 印刷データ単位を列挙
    /// </summary>
    public enum EnumPrintDataUnit
    {
        /// <summary>
        /// 全部
        /// </summary>
        [DisplayString(ResourceKey = "EnumPrintDataUnit.All")]
        All = 0,

        /// <summary>
        /// ページ範囲
        /// </summary>
        [DisplayString(ResourceKey = "EnumPrintDataUnit.PageRange")]
        PageRange = 1,

        /// <summary>
        /// 現在のページ
        /// </summary>
        [DisplayString(ResourceKey = "EnumPrintDataUnit.CurrentPage")]
        CurrentPage = 2,

        /// <summary>
        /// 行データ範囲
        /// </summary>
        [DisplayString(ResourceKey = "EnumPrintDataUnit.RowRange")]
        RowRange = 3
    }
}
