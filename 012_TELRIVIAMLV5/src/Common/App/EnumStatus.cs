namespace TELRIVIA.MLV5.Common.App
{
    /// <summary>
    ///  ステータス
    /// </summary>
    public enum EnumStatus
    {
        /// <summary>
        /// 検索前
        /// </summary>
        [DisplayString(ResourceKey = "EnumStatus.BeforeSearch")]
        BeforeSearch,

        /// <summary>
        /// 検索
        /// </summary>
        [DisplayString(ResourceKey = "EnumStatus.Search")]
        Search,

        /// <summary>
        /// 検索中止
        /// </summary>
        [DisplayString(ResourceKey = "EnumStatus.CancelSearch")]
        CancelSearch,

        /// <summary>
        /// 検索後
        /// </summary>
        [DisplayString(ResourceKey = "EnumStatus.AfterSearch")]
        AfterSearch,

        /// <summary>
        /// 変換
        /// </summary>
        [DisplayString(ResourceKey = "EnumStatus.Convert")]
        Convert,

        /// <summary>
        /// 変換中止
        /// </summary>
        [DisplayString(ResourceKey = "EnumStatus.CancelConvert")]
        CancelConvert,

        /// <summary>
        /// 変換後
        /// </summary>
        [DisplayString(ResourceKey = "EnumStatus.AfterConvert")]
        AfterConvert,
    }
}
