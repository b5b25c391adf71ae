namespace TELRIVIA.MLV5.MLFileManager.Windows
{
    /// <summary>
    /// 名前の変更ができなかった理由
    /// </summary>
    public enum ItemEditOperationError
    {
        /// <summary>
        /// Another item already uses the requested name.
        /// </summary>
        NameAlreadyExists = 0,
        NameTooLong = 1,
    }
}
