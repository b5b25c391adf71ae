namespace TELRIVIA.MLV5.MLPresetPrint.Windows
{
    /// <summary>
    /// リストをオーナーに持つウィンドウの種類
    /// </summary>
    public enum EnumListWindow
    {
        /// <summary>
        /// レイアウトリスト
        /// </summary>
        LayoutList = 0,
        /// <summary>
        /// 並び替えリスト
        /// </summary>
        SortList = 1,
        /// <summary>
        /// ログ書き込みリスト
        /// </summary>
        Log = 2,
        /// <summary>
        /// エラーログ書き込みリスト
        /// </summary>
        Error = 3
    }
}
