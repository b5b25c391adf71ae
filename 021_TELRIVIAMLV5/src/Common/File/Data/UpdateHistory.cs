/*
 * Holds an update history made of one creation entry and a collection of log entries. Each is
 * exposed through a setter that calls NotifyPropertyChanged with the property's name only when the
 * new value differs from the stored one. Clone builds a new instance and fills it through those
 * same setters, copying each part by its own Clone.
 */
using System;

namespace TELRIVIA.MLV5.Common.File.Data
{
    /// <summary>
    /// 更新履歴クラス
    /// </summary>
    [Serializable]
    public class UpdateHistory : MLDataBase
    {
        /// <summary>
        /// 作成時
        /// </summary>
        private UpdateHistoryItem m_oCreate = null;
        /// <summary>
        /// 作成時
        /// </summary>
        public UpdateHistoryItem Create
        {
            get { return m_oCreate; }
            set
            {
                // An assignment equal to the current value returns without notifying; null is
                // accepted and stored, so Logs can become null despite its initial collection.
                if (value != m_oCreate)
                {
                    m_oCreate = value;
                    // 変更を通知する
                    NotifyPropertyChanged("Create");
                }
            }
        }

        /// <summary>
        /// 更新ログ
        /// </summary>
        private ArrayOfUpdateHistoryItem m_oLogs = new ArrayOfUpdateHistoryItem();
        /// <summary>
        /// 更新ログ
        /// </summary>
        public ArrayOfUpdateHistoryItem Logs
        {
            get { return m_oLogs; }
            set
            {
                if (value != m_oLogs)
                {
                    m_oLogs = value;
                    // 変更を通知する
                    NotifyPropertyChanged("Logs");
                }
            }
        }

        /// <summary>
        /// クローンを作成する
        /// </summary>
        /// <returns>クローン</returns>
        public override object Clone()
        {
            var oClone = new UpdateHistory();
            // The as cast yields null if the item's Clone returns another type, so the copy's
            // Create can then be null.
            if (Create != null) { oClone.Create = Create.Clone() as UpdateHistoryItem; }
            else { oClone.Create = null; }
            if (Logs != null) { oClone.Logs = Logs.Clone() as ArrayOfUpdateHistoryItem; }
            else { oClone.Logs = null; }
            return oClone;
        }
    }
}
