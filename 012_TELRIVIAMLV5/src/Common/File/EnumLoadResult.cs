namespace TELRIVIA.MLV5.Common.File
{
    /// <summary>
    /// Load result of file
    /// </summary>
    public enum EnumLoadResult
    {
        /// <summary>
        /// Success
        /// </summary>
        OK,

        /// <summary>
        /// Success with waring
        /// These case target file is missing or changed
        /// </summary>
        Warning,

        /// <summary>
        /// Load error, with close target file
        /// </summary>
        TargetClosed,

        /// <summary>
        /// Error
        /// </summary>
        Error
    }
}
