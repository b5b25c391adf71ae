namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 背景指定
    /// </summary>
    public enum EnumBackgroundType
    {
        /// <summary>
        /// 色指定
        /// </summary>
        [DisplayString(ResourceKey = "EnumBackgroundType.Color")]
        Color,

        /// <summary>
        /// 画像ファイル指定
        /// </summary>
        [DisplayString(ResourceKey = "EnumBackgroundType.Image")]
        Image,
    }
}
