namespace TELRIVIA.MLV5.MLFileManager.Native.FileOperations
{
    /// <summary>
    /// FileOperation が進捗として知らせる出来事
    /// </summary>
    public enum FileOperationProgress
    {
        /// <summary>
        /// FileOperation reports only PostCopyItem. Values are fixed explicitly.
        /// </summary>
        PreCopyItem = 0,
        PostCopyItem = 1,
    }
}
