namespace TELRIVIA.MLV5.Common.App
{
    /// <summary>
    /// 01:ファイル検索種類
    /// </summary>
    public enum EnumSearchFileType
    {
        /// <summary>
        /// レイアウト
        /// </summary>
        [DisplayString(ResourceKey = "EnumSearchFileType.Layout")]
        Layout,

        /// <summary>
        /// ヘッダー／テイル
        /// </summary>
        [DisplayString(ResourceKey = "EnumSearchFileType.HeaderTail")]
        HeaderTail,

        /// <summary>
        /// グローバル
        /// </summary>
        [DisplayString(ResourceKey = "EnumSearchFileType.Grobal")]
        Grobal,

        /// <summary>
        /// グローバルテーブル
        /// </summary>
        [DisplayString(ResourceKey = "EnumSearchFileType.GrobalTable")]
        GrobalTable,

        /// <summary>
        /// グローバルチェックテーブル
        /// </summary>
        [DisplayString(ResourceKey = "EnumSearchFileType.GrobalCheckTable")]
        GrobalCheckTable,

        /// <summary>
        /// ソート
        /// </summary>
        [DisplayString(ResourceKey = "EnumSearchFileType.Sort")]
        Sort,

        /// <summary>
        /// プリセットレイアウト
        /// </summary>
        [DisplayString(ResourceKey = "EnumSearchFileType.PresetLayout")]
        PresetLayout,

        /// <summary>
        /// プリセットソート
        /// </summary>
        [DisplayString(ResourceKey = "EnumSearchFileType.PresetSort")]
        PresetSort,

        /// <summary>
        /// V4レイアウト
        /// </summary>
        [DisplayString(ResourceKey = "EnumSearchFileType.V4Layout")]
        V4Layout,

        /// <summary>
        /// V4グローバル
        /// </summary>
        [DisplayString(ResourceKey = "EnumSearchFileType.V4Grobal")]
        V4Grobal,

        /// <summary>
        /// V4グローバルテーブル
        /// </summary>
        [DisplayString(ResourceKey = "EnumSearchFileType.V4GrobalTable")]
        V4GrobalTable,

        /// <summary>
        /// V4グローバルチェックテーブル
        /// </summary>
        [DisplayString(ResourceKey = "EnumSearchFileType.V4GrobalCheckTable")]
        V4GrobalCheckTable,

        /// <summary>
        /// V4ソート
        /// </summary>
        [DisplayString(ResourceKey = "EnumSearchFileType.V4Sort")]
        V4Sort,

        /// <summary>
        /// V4プリセットレイアウト
        /// </summary>
        [DisplayString(ResourceKey = "EnumSearchFileType.V4PresetLayout")]
        V4PresetLayout,

        /// <summary>
        /// V4プリセットソート
        /// </summary>
        [DisplayString(ResourceKey = "EnumSearchFileType.V4PresetSort")]
        V4PresetSort,

        /// <summary>
        /// 不明
        /// </summary>
        Unknown
    }
}
