namespace TELRIVIA.MLV5.Common.File
{
    /// <summary>
    /// Save result of file
    /// </summary>
    public enum EnumSaveResult
    {
        /// <summary>
        /// Success is the first member and so has value 0, the enum default.
        /// </summary>
        OK,

        /// <summary>
        /// File open error
        /// </summary>
        OpenError,

        /// <summary>
        /// File save error
        /// </summary>
        SaveError,

        /// <summary>
        /// File copy error
        /// </summary>
        CopyError,
    }
}
