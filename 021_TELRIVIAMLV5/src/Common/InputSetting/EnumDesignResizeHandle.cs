/*
 * Bit flags for eight resize handles, one bit each, plus combined masks for sides, corners and
 * all.
 */
using System;

namespace TELRIVIA.MLV5.Common.InputSetting
{
    [Flags]
    public enum EnumDesignResizeHandle
    {
        None = 0x00,
        TopLeft = 0x01,
        TopCenter = 0x02,
        TopRight = 0x04,
        MiddleLeft = 0x08,
        MiddleRight = 0x10,
        BottomLeft = 0x20,
        BottomCenter = 0x40,
        BottomRight = 0x80,
        /// <summary>
        /// Composites overlap single handles, e.g. Width is 0x08 | 0x10 = 0x18, so test with a
        /// bitwise AND.
        /// </summary>
        Width = MiddleLeft | MiddleRight,
        Height = TopCenter | BottomCenter,
        WidthOrHeight = Width | Height,
        Corner = TopLeft | TopRight | BottomLeft | BottomRight,
        All = 0xff
    }
}
