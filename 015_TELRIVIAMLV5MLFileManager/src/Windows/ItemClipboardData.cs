using System;
using System.Collections.Generic;

namespace TELRIVIA.MLV5.MLFileManager.Windows
{
    /// <summary>
    /// クリップボード(DataFormats.Serializable)で渡すコピー/切り取りの項目
    /// </summary>
    [Serializable]
    public class ItemClipboardData
    {
        /// <summary>
        /// This travels through the clipboard as a serialized object, so FileViewModel must be
        /// serializable too.
        /// </summary>
        public IEnumerable<FileViewModel> Items { get; set; }

        public ItemOperationType OperationType { get; set; }
    }
}
