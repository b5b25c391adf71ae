namespace TELRIVIA.MLV5.MLFileManager.Windows
{
    /// <summary>
    /// クリップボードに置いた項目の操作(コピー/切り取り)
    /// </summary>
    public enum ItemOperationType
    {
        /// <summary>
        /// WndProc parses these by name from the type value of a ClearStack message, so renaming
        /// them breaks that message.
        /// </summary>
        Copy = 0,
        Cut = 1,
    }
}
