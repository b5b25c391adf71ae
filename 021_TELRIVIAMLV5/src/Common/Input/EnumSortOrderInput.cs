namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// ソート時の並び順を表す列挙型
    /// </summary>
    public enum EnumSortOrderInput
    {
        /// <summary>
        /// 昇順
        /// </summary>
        [DisplayString(ResourceKey = "EnumSortOrder.Ascending")]
        Ascending = 0,

        /// <summary>
        /// 降順
        /// </summary>
        [DisplayString(ResourceKey = "EnumSortOrder.Descending")]
        Descending = 1,

        /// <summary>
        /// 無し
        /// “稟議番号での重複確認要望”対応
        /// </summary>
        [DisplayString(ResourceKey = "EnumSortOrder.None")]
        None =2 
    }
}
