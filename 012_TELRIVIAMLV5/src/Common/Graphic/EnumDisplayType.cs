namespace TELRIVIA.MLV5.Common.Graphic
{
    /// <summary>
    /// Graphic object display type
    /// </summary>
    public enum EnumDisplayType
    {
        /// <summary>
        /// Detail
        /// </summary>
        [DisplayString(ResourceKey = "EnumDisplayType.Detail")]
        Detail,

        /// <summary>
        /// Icon
        /// </summary>
        [DisplayString(ResourceKey = "EnumDisplayType.Icon")]
        Icon
    }
}
