namespace TELRIVIA.MLV5.MLFileManager.Windows
{
    /// <summary>
    /// 一覧の項目の種類
    /// </summary>
    public enum FileType
    {
        /// <summary>
        /// Every item in the list is one of these two kinds.
        /// </summary>
        File = 0,
        Folder = 1,
    }
}
