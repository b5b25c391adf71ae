namespace TELRIVIA.MLV5.Common.File
{
    /// <summary>
    /// Path type of image file object
    /// </summary>
    public enum EnumPathType
    {
        /// <summary>
        /// Relative
        /// </summary>
        [DisplayString(ResourceKey = "EnumPathType.Relative")]
        Relative = 0,

        /// <summary>
        /// Absolute
        /// </summary>
        [DisplayString(ResourceKey = "EnumPathType.Absolute")]
        Absolute = 1
    }
}
