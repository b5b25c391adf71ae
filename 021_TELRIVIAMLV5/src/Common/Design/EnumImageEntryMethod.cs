namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumerated constants which specify image input method
    /// </summary>
    public enum EnumImageEntryMethod
    {
        /// <summary>
        /// From screen direct
        /// </summary>
        [DisplayString(ResourceKey="EnumImageEntryMethod.Capture")]
        Capture,
        /// <summary>
        /// From file name
        /// </summary>
        [DisplayString(ResourceKey="EnumImageEntryMethod.Path")]
        Path
    }
}
