namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants which specify the character entry control method
    /// </summary>
    public enum EnumCharControl
    {
        /// <summary>
        /// None
        /// </summary>
        [DisplayString(ResourceKey="EnumCharControl.None")]
        None,
        /// <summary>
        /// Wrap
        /// </summary>
        [DisplayString(ResourceKey="EnumCharControl.Wrap")]
        Wrap,
        /// <summary>
        /// Shrink Font Size
        /// </summary>
        [DisplayString(ResourceKey="EnumCharControl.Shrink")]
        Shrink,
        /// <summary>
        /// Shrink Font Width
        /// </summary>
        [DisplayString(ResourceKey="EnumCharControl.ShrinkWidth")]
        ShrinkWidth,
        /// <summary>
        /// Fit in Area
        /// </summary>
        [DisplayString(ResourceKey="EnumCharControl.Area")]
        Area
    }
}
