using System.Collections.ObjectModel;
using System.Linq;

namespace TELRIVIA.MLV5.Common.App.Data
{
    /// <summary>
    /// サーバーとのフォルダ同期設定
    /// </summary>
    public class SyncSettings : MLDataBase
    {
        private ObservableCollection<FolderSync> m_arrFolderSyncOptions = new ObservableCollection<FolderSync>();

        /// <summary>
        /// フォルダごとの同期設定
        /// </summary>
        public ObservableCollection<FolderSync> FolderSyncOptions
        {
            get { return m_arrFolderSyncOptions; }
            set
            {
                // Null becomes an empty collection, so lookups and Clone never meet a null list.
                m_arrFolderSyncOptions = value ?? new ObservableCollection<FolderSync>();
                base.NotifyPropertyChanged("FolderSyncOptions");
            }
        }

        /// <summary>
        /// 指定フォルダの同期設定を返す（未登録なら既定値で追加する）
        /// </summary>
        public FolderSync GetFolderSyncItemSettings(FolderSyncItem eItem)
        {
            // Null entries are skipped. If an item appears more than once, only the first entry is
            // returned and the rest are ignored.
            FolderSync oFolderSync = m_arrFolderSyncOptions.FirstOrDefault(o => o != null && o.Item == eItem);
            if (oFolderSync == null)
            {
                // This lookup has a side effect: a missing item is added with default values,
                // which changes the collection and raises CollectionChanged. Do not call it while
                // enumerating FolderSyncOptions.
                oFolderSync = new FolderSync { Item = eItem };
                m_arrFolderSyncOptions.Add(oFolderSync);
            }
            return oFolderSync;
        }

        public override object Clone()
        {
            SyncSettings oClone = new SyncSettings();
            foreach (FolderSync oItem in m_arrFolderSyncOptions)
            {
                // Each entry is cloned, and null entries are kept, so the order and the count
                // match the source.
                oClone.m_arrFolderSyncOptions.Add(oItem == null ? null : oItem.Clone() as FolderSync);
            }
            return oClone;
        }
    }
}
