using System.Windows;

namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants which specify the line end point
    /// </summary>
    public enum EnumEndPointType
    {
        /// <summary>
        /// none
        /// </summary>
        [DisplayString(ResourceKey="EnumEndPointType.None")]
        None,
        /// <summary>
        /// triangle
        /// </summary>
        [DisplayString(ResourceKey="EnumEndPointType.Triangle")]
        Triangle,
        /// <summary>
        /// circle
        /// </summary>
        [DisplayString(ResourceKey="EnumEndPointType.Circle")]
        Circle
    }
}
