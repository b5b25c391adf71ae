namespace TELRIVIA.MLV5.Common.Design
{
    /// <summary>
    /// Enumeration encompassing the allow the free direction of graphics
    /// </summary>
    public enum EnumFreeDirection
    {
        /// <summary>
        /// NorthWest-SouthEast
        /// </summary>
        NWSE,
        /// <summary>
        /// SouthWest-NorthEast
        /// </summary>
        SWNE,
        /// <summary>
        /// NorthEast-SouthWest
        /// </summary>
        NESW,
        /// <summary>
        /// SouthEast-NorthWest
        /// </summary>
        SENW
    }
}
