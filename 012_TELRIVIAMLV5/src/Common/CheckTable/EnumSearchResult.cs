namespace TELRIVIA.MLV5.Common.CheckTable
{
    /// <summary>
    /// チェックテーブルデータセット検索の結果種類
    /// </summary>
    public enum EnumSearchResult
    {
        /// <summary>
        /// 一致
        /// </summary>
        Match,

        /// <summary>
        /// 不一致
        /// </summary>
        Unmatch,

        /// <summary>
        /// エラー
        /// </summary>
        Error,

    }
}
