namespace TELRIVIA.MLV5.Common.Graphic
{
    /// <summary>
    /// 格納フォーマット(表示用)
    /// </summary>
    public enum EnumGraphicDisplayForm
    {
        /// <summary>
        /// 単純（標準）
        /// </summary>
        [DisplayString(ResourceKey = "EnumGraphicDisplayForm.Simple")]
        Simple = 0,

        /// <summary>
        /// 中間調（標準）
        /// </summary>
        [DisplayString(ResourceKey = "EnumGraphicDisplayForm.HalfTone")]
        HalfTone = 1,

        /// <summary>
        /// フルカラー（標準）
        /// </summary>
        [DisplayString(ResourceKey = "EnumGraphicDisplayForm.Color")]
        Color = 2
    }
}
