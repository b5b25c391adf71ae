namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// EnumOutsidePaletteVisibility
    /// </summary>
    public enum EnumOutsidePaletteVisibility
    {
        /// <summary>
        /// Collapsed
        /// </summary>
        [DisplayString(ResourceKey="EnumOutsidePaletteVisibility.Collapsed")]
        Collapsed,
        /// <summary>
        /// VisibleAtRightSide
        /// </summary>
        [DisplayString(ResourceKey="EnumOutsidePaletteVisibility.VisibleAtRightSide")]
        VisibleAtRightSide,        
        /// <summary>
        /// VisibleAtBottomSide
        /// </summary>
        [DisplayString(ResourceKey="EnumOutsidePaletteVisibility.VisibleAtBottomSide")]
        VisibleAtBottomSide,        
    }
}
