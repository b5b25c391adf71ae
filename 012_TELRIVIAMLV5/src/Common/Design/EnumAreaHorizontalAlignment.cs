namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// 01:横位置
    /// </summary>
    public enum EnumAreaHorizontalAlignment
    {
        /// <summary>
        /// 左
        /// </summary>
        [DisplayString(ResourceKey = "EnumAlignment.Left")]
        Left,

        /// <summary>
        /// 中央
        /// </summary>
        [DisplayString(ResourceKey = "EnumAlignment.Center")]
        Center,

        /// <summary>
        /// 右
        /// </summary>
        [DisplayString(ResourceKey = "EnumAlignment.Right")]
        Right,

        /// <summary>
        /// 均等
        /// </summary>
        [DisplayString(ResourceKey = "EnumAlignment.Even")]
        Even,
    }

    /// <summary>
    /// 01:縦位置
    /// </summary>
    public enum EnumAreaVerticalAlignment
    {
        /// <summary>
        /// 上
        /// </summary>
        [DisplayString(ResourceKey = "EnumAlignment.Top")]
        Top,

        /// <summary>
        /// 中央
        /// </summary>
        [DisplayString(ResourceKey = "EnumAlignment.Middle")]
        Middle,

        /// <summary>
        /// 下
        /// </summary>
        [DisplayString(ResourceKey = "EnumAlignment.Bottom")]
        Bottom,

        /// <summary>
        /// 均等
        /// </summary>
        [DisplayString(ResourceKey = "EnumAlignment.Even")]
        Even
    }
}
