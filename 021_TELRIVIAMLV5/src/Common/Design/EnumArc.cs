using System.Windows;
using TELRIVIA.MLV5.Common.Design;

namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumeration encompassing the types of arc
    /// </summary>
    public enum EnumArc
    {
        /// <summary>
        /// Full circle
        /// </summary>
        [DisplayString(ResourceKey="EnumArc.FullCircle")]
        FullCircle,
        /// <summary>
        /// Upper right quadrant
        /// </summary>
        [DisplayString(ResourceKey="EnumArc.UpperRightQuadrant")]
        UpperRightQuadrant,
        /// <summary>
        /// Lower right quadrant
        /// </summary>
        [DisplayString(ResourceKey="EnumArc.LowerRightQuadrant")]
        LowerRightQuadrant,
        /// <summary>
        /// Lower left quadrant
        /// </summary>
        [DisplayString(ResourceKey="EnumArc.LowerLeftQuadrant")]
        LowerLeftQuadrant,
        /// <summary>
        /// Upper left quadrant
        /// </summary>
        [DisplayString(ResourceKey="EnumArc.UpperLeftQuadrant")]
        UpperLeftQuadrant,
        /// <summary>
        /// Right semicircle
        /// </summary>
        [DisplayString(ResourceKey="EnumArc.RightSemicircle")]
        RightSemicircle,
        /// <summary>
        /// Lower semicircle
        /// </summary>
        [DisplayString(ResourceKey="EnumArc.LowerSemicircle")]
        LowerSemicircle,
        /// <summary>
        /// Left semicircle
        /// </summary>
        [DisplayString(ResourceKey="EnumArc.LeftSemicircle")]
        LeftSemicircle,
        /// <summary>
        /// Upper semicircle
        /// </summary>
        [DisplayString(ResourceKey="EnumArc.UpperSemicircle")]
        UpperSemicircle
    }
}
