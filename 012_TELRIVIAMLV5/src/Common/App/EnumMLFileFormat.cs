namespace TELRIVIA.MLV5.Common.App
{
    /// <summary>
    /// ML File Format
    /// </summary>
    public enum EnumMLFileFormat
    {
        /// <summary>
        /// ML Version 5
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileFormat.MLV5")]
        MLV5,

        /// <summary>
        /// ML Version 6
        /// </summary>
        [DisplayString(ResourceKey = "EnumMLFileFormat.MLV6")]
        MLV6,
    }
}
