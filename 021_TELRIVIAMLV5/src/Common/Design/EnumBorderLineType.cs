using System;

namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants which specify the border line type of Cell
    /// </summary>
    public enum EnumBorderLineType
    {
        /// <summary>
        /// none
        /// </summary>
        [DisplayString(ResourceKey="EnumBorderLineType.None")]
        None,
        /// <summary>
        /// Solid
        /// </summary>
        [DisplayString(ResourceKey="EnumBorderLineType.Solid")]
        Solid,
        /// <summary>
        /// Dot
        /// </summary>
        [DisplayString(ResourceKey="EnumBorderLineType.Dot")]
        Dot,
        /// <summary>
        /// Dash
        /// </summary>
        [DisplayString(ResourceKey="EnumBorderLineType.Dash")]
        Dash,
        /// <summary>
        /// Chain
        /// </summary>
        [DisplayString(ResourceKey="EnumBorderLineType.Chain")]
        Chain,
        /// <summary>
        /// Double Chain
        /// </summary>
        [DisplayString(ResourceKey="EnumBorderLineType.ChainDouble")]
        ChainDouble
    }
}
