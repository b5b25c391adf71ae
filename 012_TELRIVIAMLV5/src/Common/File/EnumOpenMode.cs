namespace TELRIVIA.MLV5.Common.File
{
    /// <summary>
    /// Open mode of file
    /// </summary>
    public enum EnumOpenMode
    {
        /// <summary>
        /// Edit mode
        /// </summary>
        Edit,

        /// <summary>
        /// Refer only mode
        /// </summary>
        Refer,
    }
}
