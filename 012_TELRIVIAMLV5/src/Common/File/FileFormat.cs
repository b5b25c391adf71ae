namespace TELRIVIA.MLV5.Common.File
{
    /// <summary>
    /// Format of file
    /// </summary>
    public enum FileFormat
    {
        /// <summary>
        /// Storage format of a file; XML is 0 and is the default value.
        /// </summary>
        XML,
        Binary,

        /// <summary>
        /// The name the file-manager service uses for the serialized (binary) settings file.
        /// </summary>
        Serial = Binary,
    }
}
