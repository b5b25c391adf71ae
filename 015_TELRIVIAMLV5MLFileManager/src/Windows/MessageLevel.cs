namespace TELRIVIA.MLV5.MLFileManager.Windows
{
    /// <summary>
    /// メインウィンドウが出すメッセージの重要度
    /// </summary>
    public enum MessageLevel
    {
        Information = 0,
        Warning = 1,
        /// <summary>
        /// ShowMessageBox shows Error, and any value it does not list, as an error message.
        /// </summary>
        Error = 2,
    }
}
