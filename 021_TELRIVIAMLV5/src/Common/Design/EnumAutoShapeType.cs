using System.Windows;

namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumeration encompassing the the type of AutoShape
    /// </summary>
    public enum EnumAutoShapeType
    {
        /// <summary>
        /// Star
        /// </summary>
        Star,
        /// <summary>
        /// Arrow
        /// </summary>
        Arrow
    }
}
