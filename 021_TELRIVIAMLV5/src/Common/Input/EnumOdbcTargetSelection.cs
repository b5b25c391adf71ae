namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 対象範囲指定列挙型
    /// </summary>
    public enum EnumOdbcTargetSelection
    {
        /// <summary>
        /// 全文更新
        /// </summary>
        [DisplayString(ResourceKey = "EnumOdbcTargetSelection.All")]
        All = 0,

        /// <summary>
        /// 更新条件
        /// </summary>
        [DisplayString(ResourceKey = "EnumOdbcTargetSelection.Condition")]
        Condition = 1
        
    }
}
