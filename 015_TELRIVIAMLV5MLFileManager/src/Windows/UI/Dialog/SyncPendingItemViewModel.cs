namespace TELRIVIA.MLV5.MLFileManager.Windows.UI.Dialog
{
    /// <summary>
    /// 同期待ちリストの1行
    /// </summary>
    public class SyncPendingItemViewModel
    {
        public int No { get; set; }

        public string Name { get; set; }

        public string Path { get; set; }

        /// <summary>
        /// This is kept as display text, not as a date.
        /// </summary>
        public string UpdatedAt { get; set; }

        public string UpdatedBy { get; set; }
    }
}
