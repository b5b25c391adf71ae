namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 位置(プロパティバー用)
    /// </summary>
    public enum EnumDisplayPos
    {
        /// <summary>
        /// 上
        /// </summary>
        [DisplayString(ResourceKey = "EnumDisplayPos.Top")]
        Top,
        /// <summary>
        /// 下
        /// </summary>
        [DisplayString(ResourceKey = "EnumDisplayPos.Bottom")]
        Bottom,
        /// <summary>
        /// 左
        /// </summary>
        [DisplayString(ResourceKey = "EnumDisplayPos.Left")]
        Left,
        /// <summary>
        /// 右
        /// </summary>
        [DisplayString(ResourceKey = "EnumDisplayPos.Right")]
        Right
    }
}
