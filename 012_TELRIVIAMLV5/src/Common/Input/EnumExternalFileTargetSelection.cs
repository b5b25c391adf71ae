namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// データ抽出条件
    /// </summary>
    public enum EnumExternalFileTargetSelection
    {
        /// <summary>
        /// 全データ
        /// </summary>
        [DisplayString(ResourceKey = "EnumExternalFileTargetSelection.All")]
        All,

        /// <summary>
        /// 条件指定
        /// </summary>
        [DisplayString(ResourceKey = "EnumExternalFileTargetSelection.Condition")]
        Condition,
    }
}
