namespace TELRIVIA.MLV5.Common.Sort
{
    /// <summary>
    /// ソートの登録時のモード
    /// </summary>
    public enum EnumRegistSortMode
    {
        /// <summary>
        ///ヘッダーで選択された値は行移動しない
        /// </summary>
        HeaderOrRow,
        /// <summary>
        /// ヘッダーで選択された値が同じでソートを行う
        /// </summary>
        HeaderFixed,
        /// <summary>
        /// 行の値が同じでソートを行う
        /// </summary>
        RowFixed
    }
}
