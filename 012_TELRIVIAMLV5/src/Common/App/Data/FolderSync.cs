namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// 同期フォルダ 1 件分の設定
    /// </summary>
    public class FolderSync : MLDataBase
    {
        private FolderSyncItem m_eItem;
        /// <summary>
        /// Defaults to true, so new entries and entries whose source omits the value can be
        /// browsed.
        /// </summary>
        private bool m_bCanBrowse = true;

        /// <summary>
        /// 対象フォルダ
        /// </summary>
        public FolderSyncItem Item
        {
            get { return m_eItem; }
            set
            {
                // An equal value returns early, so setting the same value raises no
                // PropertyChanged.
                if (m_eItem == value) return;
                m_eItem = value;
                base.NotifyPropertyChanged("Item");
            }
        }

        /// <summary>
        /// ファイル管理で参照できるか
        /// </summary>
        public bool CanBrowse
        {
            get { return m_bCanBrowse; }
            set
            {
                if (m_bCanBrowse == value) return;
                m_bCanBrowse = value;
                base.NotifyPropertyChanged("CanBrowse");
            }
        }

        public override object Clone()
        {
            // Both settings go through the public setters on a fresh instance.
            return new FolderSync { Item = m_eItem, CanBrowse = m_bCanBrowse };
        }
    }
}
