using System;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.ViewControls
{
    /// <summary>
    /// Each single handle is a distinct bit, so combinations can be tested with bitwise AND against
    /// them.
    /// </summary>
    [Flags]
    public enum EnumDesignResizeHandle
    {
        /// <summary>
        /// All Cases
        /// </summary>
        All = None |
            TopLeft |
            TopCenter |
            TopRight |
            MiddleLeft |
            MiddleRight |
            BottomLeft |
            BottomCenter |
            BottomRight,
        /// <summary>
        /// Width Cases
        /// </summary>
        Width = MiddleLeft |
                MiddleRight,
        /// <summary>
        /// Height Cases
        /// </summary>
        Height = TopCenter |
                 BottomCenter,
        /// <summary>
        /// Width or Height Cases
        /// </summary>
        WidthOrHeight = Width | Height,
        /// <summary>
        /// Corner Cases
        /// </summary>
        Corner = 0xA5,
        /// <summary>
        /// No Cases
        /// </summary>
        None = 0,
        /// <summary>
        /// Top-Left
        /// </summary>
        TopLeft = 1,
        /// <summary>
        /// Top-Center
        /// </summary>
        TopCenter = 2,
        /// <summary>
        /// Top-Right
        /// </summary>
        TopRight = 4,
        /// <summary>
        /// Middle-Left
        /// </summary>
        MiddleLeft = 8,
        /// <summary>
        /// Middle-Right
        /// </summary>
        MiddleRight = 16,
        /// <summary>
        /// Bottom-Left
        /// </summary>
        BottomLeft = 32,
        /// <summary>
        /// Bottom-Center
        /// </summary>
        BottomCenter = 64,
        /// <summary>
        /// Bottom-Right
        /// </summary>
        BottomRight = 128,
    }
}
