namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants which specify the method of two-dimensional image input
    /// </summary>
    public enum EnumEntryMethod
    {
        /// <summary>
        /// Import from current screen
        /// </summary>
        [DisplayString(ResourceKey="EnumEntryMethod.Capture")]
        Capture,
        /// <summary>
        /// Specify path
        /// </summary>
        [DisplayString(ResourceKey="EnumEntryMethod.Path")]
        Path
    }
}
