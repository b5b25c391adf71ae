namespace TELRIVIA.MLV5.Common.CheckTable
{
    /// <summary>
    /// チェックテーブル一覧のソートキー
    /// </summary>
    public enum EnumCheckTableListSortKey
    {
        /// <summary>
        /// 名前
        /// </summary>
        Name,

        /// <summary>
        /// 入力ファイルタイプ
        /// </summary>
        InputType,

        /// <summary>
        /// チェックデータ行数
        /// </summary>
        DataRows,
    }
}
