/*
 * Gives each of the eight resize handles its own bit, so handles combine with bitwise OR.
 */
using System;

namespace TELRIVIA.MLV5.Controls
{
    [Flags]
    public enum EnumResizeHandle
    {
        None = 0,
        TopLeft = 1,
        TopCenter = 2,
        TopRight = 4,
        MiddleLeft = 8,
        MiddleRight = 16,
        BottomLeft = 32,
        BottomCenter = 64,
        BottomRight = 128,
        /// <summary>
        /// Composite masks: Width is 8|16 = 24, and All sets every bit, 255.
        /// </summary>
        Width = MiddleLeft | MiddleRight,
        Height = TopCenter | BottomCenter,
        WidthOrHeight = Width | Height,
        Corner = TopLeft | TopRight | BottomLeft | BottomRight,
        All = TopLeft | TopCenter | TopRight | MiddleLeft | MiddleRight | BottomLeft | BottomCenter | BottomRight,
    }
}
