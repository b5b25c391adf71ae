namespace TELRIVIA.MLV5.Common.File
{
    /// <summary>
    /// Retrieved locatio of file
    /// </summary>
    public enum EnumFileRetrievedLocation
    {
        /// <summary>
        /// Local
        /// </summary>
        Local,

        /// <summary>
        /// Server
        /// </summary>
        Server
    }
}
