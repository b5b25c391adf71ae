namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// 角丸
    /// </summary>
    public enum RoundRectType
    {
        /// <summary>
        /// □
        /// </summary>
        Square,

        /// <summary>
        /// 角丸
        /// </summary>
        RoundRct,

        /// <summary>
        /// 横長
        /// </summary>
        HorizontalOval,

        /// <summary>
        /// 縦長
        /// </summary>
        VerticalOval,

        /// <summary>
        /// 円
        /// </summary>
        Circle
    }
}
