namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 画像の配置方法列挙型
    /// </summary>
    public enum EnumImageAlignment
    {
        /// <summary>
        /// 上詰め
        /// </summary>
        [DisplayString(ResourceKey = "EnumImageAlignment.Top")]
        Top = 0,

        /// <summary>
        /// 下詰め
        /// </summary>
        [DisplayString(ResourceKey = "EnumImageAlignment.Bottom")]
        Bottom = 1,

        /// <summary>
        /// 左詰め
        /// </summary>
        [DisplayString(ResourceKey = "EnumImageAlignment.Left")]
        Left = 2,

        /// <summary>
        /// 右詰め
        /// </summary>
        [DisplayString(ResourceKey = "EnumImageAlignment.Right")]
        Right = 3,

        /// <summary>
        /// 中央配置
        /// </summary>
        [DisplayString(ResourceKey = "EnumImageAlignment.Center")]
        Center = 4
    }
}
