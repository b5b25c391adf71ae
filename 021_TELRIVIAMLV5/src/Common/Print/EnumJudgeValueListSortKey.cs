namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// Judgement value column used to sort the judgement value list.
    /// </summary>
    public enum EnumJudgeValueListSortKey
    {
        /// <summary>
        /// 判定値1のキー
        /// </summary>
        Value1 = 0,

        /// <summary>
        /// 判定値2のキー
        /// </summary>
        Value2 = 1,

        /// <summary>
        /// 判定値3のキー
        /// </summary>
        Value3 = 2
    }
}
