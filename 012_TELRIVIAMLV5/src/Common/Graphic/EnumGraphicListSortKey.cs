namespace TELRIVIA.MLV5.Common.Graphic
{
    /// <summary>
    /// Sort key of the image list
    /// </summary>
    public enum EnumGraphicListSortKey
    {
        /// <summary>
        /// Number
        /// </summary>
        Number,

        /// <summary>
        /// Name
        /// </summary>
        Name
    }
}
