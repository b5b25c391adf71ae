namespace TELRIVIA.MLV5.MLPresetMaintenance.App
{
    /// <summary>
    /// 動作モード
    /// </summary>
    public enum EnumOperationMode
    {
        /// <summary>
        /// 終了を含む
        /// </summary>
        Closed,
        /// <summary>
        /// プリセット編集：ページ配置
        /// </summary>
        PresetLayoutMaintenance,
        /// <summary>
        /// プリセット編集：並び順
        /// </summary>
        PresetSortMaintenance
    }
}
