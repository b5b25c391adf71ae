namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants which specify the Outline to use to the contents of the table's cell.
    /// </summary>
    public enum EnumOutlineShape
    {
        /// <summary>
        /// Standard Font
        /// </summary>
        [DisplayString(ResourceKey="EnumOutlineShape.Standard")]
        Standard,
        /// <summary>
        /// Reverse Font
        /// </summary>
        [DisplayString(ResourceKey="EnumOutlineShape.Reverse")]
        Reverse,
        /// <summary>
        /// Gray 1
        /// </summary>
        [DisplayString(ResourceKey="EnumOutlineShape.Gray1")]
        Gray1,
        /// <summary>
        /// Gray 2
        /// </summary>
        [DisplayString(ResourceKey="EnumOutlineShape.Gray2")]
        Gray2,
        /// <summary>
        /// Gray 3
        /// </summary>
        [DisplayString(ResourceKey="EnumOutlineShape.Gray3")]
        Gray3,
        /// <summary>
        /// Shade
        /// </summary>
        [DisplayString(ResourceKey="EnumOutlineShape.Shade")]
        Shade,
        /// <summary>
        /// Reverse/Shade
        /// </summary>
        [DisplayString(ResourceKey="EnumOutlineShape.Reverse_Shade")]
        Reverse_Shade,
        /// <summary>
        /// Mirror
        /// </summary>
        [DisplayString(ResourceKey="EnumOutlineShape.Mirror")]
        Mirror,
        /// <summary>
        /// Italic
        /// </summary>
        [DisplayString(ResourceKey="EnumOutlineShape.Italic")]
        Italic,
        /// <summary>
        /// Reverse/Shade/Italic
        /// </summary>
        [DisplayString(ResourceKey="EnumOutlineShape.Reverse_Shade_Italic")]
        Reverse_Shade_Italic
    }
}
