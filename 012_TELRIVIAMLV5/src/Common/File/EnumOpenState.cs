namespace TELRIVIA.MLV5.Common.File
{
    /// <summary>
    /// Open mode of current file
    /// </summary>
    public enum EnumOpenState
    {
        /// <summary>
        /// Closed
        /// </summary>
        Closed,

        /// <summary>
        /// Create
        /// </summary>
        CreateNew,

        /// <summary>
        /// Opened edit mode
        /// </summary>
        OpenedEditOK,

        /// <summary>
        /// Open refer only mode
        /// </summary>
        OpenedReferOnly,

        // Named by MLDesign (014)
        ListPrint,
        Exists,
        OpenedFile,
        OpenedPublishFile,
        OpenedBackupFile,
        /// <summary>開いていない（Closed の別名）</summary>
        NotOpen = Closed,
    }
}
