/*
 * Holds one creation entry and a list of later modification entries for an object, and raises
 * change notifications through the inherited NotifyPropertyChanged whenever either one is
 * replaced. Clone builds a new instance and copies each part through that part's own Clone method,
 * keeping null where the source holds null.
 */
using System;

namespace TELRIVIA.MLV5.Common.File.Data
{
    /// <summary>
    /// 개체를 표현하는 클래스입니다.
    /// </summary>
    [Serializable]
 
    public class UpdateHistory : MLDataBase
    {
        /// <summary>
        /// 생성 이력 정보
        /// </summary>
        private UpdateHistoryItem m_oCreate;
        public UpdateHistoryItem Create
        {
            get => m_oCreate;
            // Notification fires only when the new value differs under !=, so assigning the
            // current value again raises nothing.
            set { if (value != m_oCreate) { m_oCreate = value; NotifyPropertyChanged("Create"); } }
        }

        /// <summary>
        /// 수정 이력 정보
        /// </summary>
        private ArrayOfUpdateHistoryItem m_oLogs = new ArrayOfUpdateHistoryItem();
        public ArrayOfUpdateHistoryItem Logs
        {
            get => m_oLogs;
            set { if (value != m_oLogs) { m_oLogs = value; NotifyPropertyChanged("Logs"); } }
        }

        /// <summary>
        /// 개체를 복제합니다.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // The new instance starts with its own empty Logs list, which the steps below replace
            // or set to null.
            UpdateHistory item = new UpdateHistory();

            if (this.Create != null) item.Create = this.Create.Clone() as UpdateHistoryItem;
            else item.Create = null;

            // The setter accepts null even though the field starts as an empty list, so the
            // source's Logs may be null and is checked here.
            if (this.Logs != null) item.Logs = this.Logs.Clone() as ArrayOfUpdateHistoryItem;
            else item.Logs = null;

            return item;
        }      
    }
}
