namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 入力方法
    /// </summary>
    public enum EnumEntryMethod
    {
        /// <summary>
        /// データ取込
        /// </summary>
        [DisplayString(ResourceKey = "EnumEntryMethod.Capture")]
        Capture,

        /// <summary>
        /// ファイル指定
        /// </summary>
        [DisplayString(ResourceKey = "EnumEntryMethod.File")]
        File,

        /// <summary>
        /// 画像パス
        /// </summary>
        [DisplayString(ResourceKey = "EnumEntryMethod.Path")]
        Path,
    }
}
