using System;

namespace TELRIVIA.MLV5.Common.Date.Data
{
    /// <summary>
    /// 基準日付設定の内容(基準日付設定ダイアログのデータ)
    /// </summary>
    public class Default : MLDataBase
    {
        /// <summary>
        /// The default includes the time of day at construction.
        /// </summary>
        private DateTime m_dtBaseDate = DateTime.Now;
        private bool m_bHasUserInput;
        private bool m_bIsUsingSystemDate = true;

        /// <summary>基準日付</summary>
        public DateTime BaseDate
        {
            get { return m_dtBaseDate; }
            set { if (value != m_dtBaseDate) { m_dtBaseDate = value; NotifyPropertyChanged("BaseDate"); } }
        }

        /// <summary>利用者が日付を入力したか</summary>
        public bool HasUserInput
        {
            get { return m_bHasUserInput; }
            set { if (value != m_bHasUserInput) { m_bHasUserInput = value; NotifyPropertyChanged("HasUserInput"); } }
        }

        /// <summary>システム日付を使うか</summary>
        public bool IsUsingSystemDate
        {
            get { return m_bIsUsingSystemDate; }
            set { if (value != m_bIsUsingSystemDate) { m_bIsUsingSystemDate = value; NotifyPropertyChanged("IsUsingSystemDate"); } }
        }

        /// <summary>
        /// 複製
        /// </summary>
        public override object Clone()
        {
            // Copies the fields directly, so the copy raises no notifications and keeps the
            // original BaseDate rather than taking a new Now.
            return new Default() { m_dtBaseDate = m_dtBaseDate, m_bHasUserInput = m_bHasUserInput, m_bIsUsingSystemDate = m_bIsUsingSystemDate };
        }
    }
}
