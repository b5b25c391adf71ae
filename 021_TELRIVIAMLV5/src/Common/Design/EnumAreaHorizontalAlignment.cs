namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants that indicate horizontal alignment of an area
    /// </summary>
    public enum EnumAreaHorizontalAlignment
    {
        /// <summary>
        /// Left
        /// </summary>
        [DisplayString(ResourceKey="EnumAlignment.Left")]
        Left,
        /// <summary>
        /// Center
        /// </summary>
        [DisplayString(ResourceKey="EnumAlignment.Center")]
        Center,
        /// <summary>
        /// Right
        /// </summary>
        [DisplayString(ResourceKey="EnumAlignment.Right")]
        Right,
        /// <summary>
        /// Even
        /// </summary>
        [DisplayString(ResourceKey="EnumAlignment.Even")]
        Even
    }
}
