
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
        SortFiles,
        /// <summary>レイアウトファイルリスト（呼び出し元が使う別名）</summary>
        PresetLayoutList = LayoutFiles,
        Layout = LayoutFiles,
        /// <summary>ソートファイルリスト（呼び出し元が使う別名）</summary>
        Sort = SortFiles,
        InputSort = SortFiles
    }
}
