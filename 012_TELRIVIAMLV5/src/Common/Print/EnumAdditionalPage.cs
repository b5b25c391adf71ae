namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// レコードヘッダの仕分け／カット種別（RecordHead.SortType, CutType）
    /// 仕分けマークカットをプリンタに任せるときは 2 を置く。
    /// </summary>
    public enum EnumAdditionalPage
    {
        /// <summary>仕分け（カット）しない</summary>
        No = 0,
        /// <summary>このレコードで仕分け（カット）する</summary>
        Sorting = 1
    }
}
