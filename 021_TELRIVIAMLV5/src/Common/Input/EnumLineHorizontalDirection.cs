namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 水平の線を引く向き列挙型
    /// </summary>
    public enum EnumLineHorizontalDirection
    {
        /// <summary>
        /// 無し
        /// </summary>
        None = 0,

        /// <summary>
        /// 左から右
        /// </summary>
        LeftToRight = 1,

        /// <summary>
        /// 右から左
        /// </summary>
        RightToLeft = 2
    }
}
