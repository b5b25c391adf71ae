namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 起点種類列挙型
    /// </summary>
    public enum EnumStartPointType
    {
        /// <summary>
        /// なし
        /// </summary>
        [DisplayString(ResourceKey = "EnumStartPointType.None")]
        None = 0,

        /// <summary>
        /// 三角
        /// </summary>
        [DisplayString(ResourceKey = "EnumStartPointType.Triangle")]
        Triangle = 1,

        /// <summary>
        /// 丸 
        /// </summary>
        [DisplayString(ResourceKey = "EnumStartPointType.Circle")]
        Circle = 2
    }
}
