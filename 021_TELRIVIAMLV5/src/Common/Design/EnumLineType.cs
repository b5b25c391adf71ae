using System;

namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants which specify the line type of line end point
    /// </summary>
    public enum EnumLineType
    {
        /// <summary>
        /// Solid
        /// </summary>
        [DisplayString(ResourceKey="EnumLineType.Solid")]
        Solid,
        /// <summary>
        /// Dot
        /// </summary>
        [DisplayString(ResourceKey="EnumLineType.Dot")]
        Dot,
        /// <summary>
        /// Dash
        /// </summary>
        [DisplayString(ResourceKey="EnumLineType.Dash")]
        Dash,
        /// <summary>
        /// Chain
        /// </summary>
        [DisplayString(ResourceKey="EnumLineType.Chain")]
        Chain,
        /// <summary>
        /// Double Chain
        /// </summary>
        [DisplayString(ResourceKey="EnumLineType.ChainDouble")]
        ChainDouble
    }
}
