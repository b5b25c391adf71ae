namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 名称より対象項目の相対位置列挙型
    /// </summary>
    public enum EnumNameDisplayPos
    {
        /// <summary>
        /// 上
        /// </summary>
        [DisplayString(ResourceKey = "EnumNameDisplayPos.Top")]
        Top = 0,

        /// <summary>
        /// 下
        /// </summary>
        [DisplayString(ResourceKey = "EnumNameDisplayPos.Bottom")]
        Bottom = 1,

        /// <summary>
        /// 左
        /// </summary>
        [DisplayString(ResourceKey = "EnumNameDisplayPos.Left")]
        Left = 2,

        /// <summary>
        /// 右
        /// </summary>
        [DisplayString(ResourceKey = "EnumNameDisplayPos.Right")]
        Right = 3
    }
}
