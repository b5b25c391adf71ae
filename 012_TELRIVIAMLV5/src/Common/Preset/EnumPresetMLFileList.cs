
namespace TELRIVIA.MLV5.Common.Preset
{
    /// <summary>
    /// プリセット定義で、同じプリントキーの対象レイアウト、ソートのどちらのリストに対する処理か
    /// </summary>
    public enum  EnumPresetMLFileList
    {
        /// <summary>レイアウトファイルリスト</summary>
        [DisplayStringAttribute(ResourceKey="EnumPresetMLFileList.LayoutFiles")]
        LayoutFiles,
        /// <summary>ソートファイルリスト</summary>
        [DisplayStringAttribute(ResourceKey="EnumPresetMLFileList.SortFiles")]
        SortFiles
    }
}
