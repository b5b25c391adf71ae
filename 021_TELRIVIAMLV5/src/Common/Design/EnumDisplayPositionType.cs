using System.Windows;

namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumeration encompassing the display position of numeric or character
    /// </summary>
    public enum EnumDisplayPositionType
    {
        /// <summary>
        /// Top
        /// </summary>
        [DisplayString(ResourceKey="EnumDisplayPositionType.Top")]
        Top,
        /// <summary>
        /// Bottom
        /// </summary>
        [DisplayString(ResourceKey="EnumDisplayPositionType.Bottom")]
        Bottom,
        /// <summary>
        /// Left
        /// </summary>
        [DisplayString(ResourceKey="EnumDisplayPositionType.Left")]
        Left,
        /// <summary>
        /// Right
        /// </summary>
        [DisplayString(ResourceKey="EnumDisplayPositionType.Right")]
        Right
    }
}
