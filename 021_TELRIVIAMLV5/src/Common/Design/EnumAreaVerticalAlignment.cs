namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants that indicate the vertical alignment of the area
    /// </summary>
    public enum EnumAreaVerticalAlignment
    {
        /// <summary>
        /// Top
        /// </summary>
        [DisplayString(ResourceKey="EnumAlignment.Top")]
        Top,
        /// <summary>
        /// Middle
        /// </summary>
        [DisplayString(ResourceKey="EnumAlignment.Middle")]
        Middle,
        /// <summary>
        /// Bottom
        /// </summary>
        [DisplayString(ResourceKey="EnumAlignment.Bottom")]
        Bottom,
        /// <summary>
        /// Even
        /// </summary>
        [DisplayString(ResourceKey="EnumAlignment.Even")]
        Even
    }
}
