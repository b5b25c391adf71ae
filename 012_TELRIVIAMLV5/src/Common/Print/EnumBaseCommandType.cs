namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// Values are explicit and paired by suffix: each Load is one above its base and each Save is
    /// two above it.
    /// </summary>
    public enum EnumBaseCommandType
    {
        /// <summary>
        /// Standard
        /// </summary>
        Standard = 0,
        /// <summary>
        /// FORMOVERLAY:L
        /// </summary>
        FormoverlayLoad = 1,
        /// <summary>
        /// FORMOVERLAY:S
        /// </summary>
        FormoverlaySave = 2,
        /// <summary>
        /// Expanded
        /// </summary>
        Expanded = 3,
        /// <summary>
        /// Expanded:L
        /// </summary>
        ExpandedLoad = 4,
        /// <summary>
        /// Expanded:S
        /// </summary>
        ExpandedSave = 5,
        /// <summary>
        /// FrontSideData
        /// </summary>
        FrontSide = 6,
        /// <summary>
        /// BackSideData
        /// </summary>
        BackSide = 7
    }
}
