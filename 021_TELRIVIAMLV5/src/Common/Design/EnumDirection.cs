namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants which specify the direction and orientation of graphics
    /// </summary>
    public enum EnumDirection
    {
        /// <summary>
        /// Horizontal
        /// </summary>
        [DisplayString(ResourceKey="EnumDirection.Horizontal")]
        Horizontal,
        /// <summary>
        /// Vertical
        /// </summary>
        [DisplayString(ResourceKey="EnumDirection.Vertical")]
        Vertical,
        /// <summary>
        /// Free
        /// </summary>
        [DisplayString(ResourceKey="EnumDirection.Free")]
        Free
    }
}
