namespace TELRIVIA.MLV5.MLFileManager.Native.FileOperations
{
    /// <summary>
    /// FileOperation の進捗1件: 出来事、できた項目の名前(衝突で付け直した名前を含む)、その親フォルダー
    /// </summary>
    public class FileOperationResult
    {
        public FileOperationProgress Event { get; set; }

        /// <summary>
        /// Only the name, not a path. Parent plus Item gives the full path.
        /// </summary>
        public string Item { get; set; }

        public string Parent { get; set; }
    }
}
