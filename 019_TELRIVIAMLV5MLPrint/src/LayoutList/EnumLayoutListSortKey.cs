namespace TELRIVIA.MLV5.MLPrint.LayoutList
{
    /// <summary>
    /// レイアウト(ラベル)一覧の並び替え列を指定する列挙型
    /// </summary>
    public enum EnumLayoutListSortKey
    {
        /// <summary>
        /// ページ
        /// </summary>
        Page = 0,

        /// <summary>
        /// 名前
        /// </summary>
        Name,

        /// <summary>
        /// ファイルフルパス
        /// </summary>
        FullPath,
    }
}
