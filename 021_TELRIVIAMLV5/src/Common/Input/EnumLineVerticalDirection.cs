namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 垂直の線を引く向き列挙型
    /// </summary>
    public enum EnumLineVerticalDirection
    {
        /// <summary>
        /// 無し
        /// </summary>
        None = 0,

        /// <summary>
        /// 上から下
        /// </summary>
        TopToBottom = 1,

        /// <summary>
        /// 下から上
        /// </summary>
        BottomToTop = 2

    }
}
