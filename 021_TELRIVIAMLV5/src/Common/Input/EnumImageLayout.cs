namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 画像のレイアウト
    /// </summary>
    public enum EnumImageLayout
    {
        /// <summary>
        /// Displayレイアウト
        /// </summary>
        [DisplayString(ResourceKey = "EnumImageLayout.Display")]
        Display = 0,

        /// <summary>
        /// 標準キャンバス/アレンジキャンバスレイアウト
        /// </summary>
        [DisplayString(ResourceKey = "EnumImageLayout.Arrange")]
        Arrange = 1,

        /// <summary>
        /// 標準キャンバス(トレイマーク付き)レイアウト
        /// </summary>
        [DisplayString(ResourceKey = "EnumImageLayout.TopLeft")]
        TopLeft = 2
    }
}
