using System.Windows;

namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// 線の走向方向
    /// </summary>
    public enum EnumLineHorizontalDirection
    {
        /// <summary>
        /// 水平では無い
        /// </summary>
        None,
        /// <summary>
        /// 水平で左から右に走る
        /// </summary>
        LeftToRight,
        /// <summary>
        /// 水平で右から左に走る
        /// </summary>
        RightToLeft,
    }


    /// <summary>
    /// 線の走向方向
    /// </summary>
    public enum EnumLineVerticalDirection
    {
        /// <summary>
        /// 垂直では無い
        /// </summary>
        None,
        /// <summary>
        /// 垂直で上から下に走る
        /// </summary>
        TopToBottom,
        /// <summary>
        /// 垂直で下から上に走る
        /// </summary>
        BottomToTop,
    }
}
