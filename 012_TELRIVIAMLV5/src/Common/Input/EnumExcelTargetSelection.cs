namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// データ抽出条件
    /// </summary>
    public enum EnumExcelTargetSelection
    {
        /// <summary>
        /// 全データ
        /// </summary>
        [DisplayString(ResourceKey = "EnumExcelTargetSelection.All")]
        All,

        /// <summary>
        /// 条件指定
        /// </summary>
        [DisplayString(ResourceKey = "EnumExcelTargetSelection.Condition")]
        Condition
    }
}
