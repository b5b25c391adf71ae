namespace TELRIVIA.MLV5.MLPresetMaintenance.Windows
{
    /// <summary>
    /// 呼び出し一覧の選択結果の開く画面
    /// </summary>
    public enum EnumListWindow
    {
        /// <summary>
        /// 呼び出し一覧
        /// </summary>
        LayoutList,
        /// <summary>
        /// 呼び出し一覧
        /// </summary>
        SortList
    }
}
