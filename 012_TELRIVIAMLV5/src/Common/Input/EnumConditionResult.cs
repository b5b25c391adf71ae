namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 条件判定結果
    /// </summary>
    public enum EnumConditionResult
    {
        /// <summary>
        /// 未評価
        /// </summary>
        None,

        /// <summary>
        /// 一致
        /// </summary>
        Match,

        /// <summary>
        /// 不一致
        /// </summary>
        UnMatch
    }
}
