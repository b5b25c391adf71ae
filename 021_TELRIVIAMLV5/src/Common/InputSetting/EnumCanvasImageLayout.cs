/*
 * Lists the canvas image layouts, each bound to a display string by its resource key.
 */
namespace TELRIVIA.MLV5.Common.InputSetting
{
    /// <summary>
    /// Members match EnumImageLayout by name and number (0 to 2), so a cast by value maps Display,
    /// Arrange and TopLeft onto themselves.
    /// </summary>
    public enum EnumCanvasImageLayout
    {
        /// <summary>
        /// Display
        /// </summary>
        [DisplayString(ResourceKey = "EnumCanvasImageLayout.Display")]
        Display = 0,

        /// <summary>
        /// 標準キャンバス、アレンジキャンバス
        /// </summary>
        [DisplayString(ResourceKey = "EnumCanvasImageLayout.Arrange")]
        Arrange = 1,

        /// <summary>
        /// 標準キャンバス（トレイマーク付き）
        /// </summary>
        [DisplayString(ResourceKey = "EnumCanvasImageLayout.TopLeft")]
        TopLeft = 2
    }
}
