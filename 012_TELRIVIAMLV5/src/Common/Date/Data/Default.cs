using System;

namespace TELRIVIA.MLV5.Common.Date.Data
{
    /// <summary>
    /// 基準日付設定ダイアログのデータ
    /// </summary>
    public class Default : MLDataBase
    {
        private DateTime m_dtBaseDate = DateTime.Now;
        private bool m_bHasUserInput;
        private bool m_bIsUsingSystemDate;

        /// <summary>基準日付</summary>
        public DateTime BaseDate
        {
            get { return m_dtBaseDate; }
            set
            {
                if (m_dtBaseDate != value)
                {
                    m_dtBaseDate = value;
                    NotifyPropertyChanged("BaseDate");
                }
            }
        }

        /// <summary>利用者が日付を入力したか</summary>
        public bool HasUserInput
        {
            get { return m_bHasUserInput; }
            set
            {
                if (m_bHasUserInput != value)
                {
                    m_bHasUserInput = value;
                    NotifyPropertyChanged("HasUserInput");
                }
            }
        }

        /// <summary>システム日付を使うか</summary>
        public bool IsUsingSystemDate
        {
            get { return m_bIsUsingSystemDate; }
            set
            {
                if (m_bIsUsingSystemDate != value)
                {
                    m_bIsUsingSystemDate = value;
                    NotifyPropertyChanged("IsUsingSystemDate");
                }
            }
        }

        public override object Clone()
        {
            return new Default { BaseDate = m_dtBaseDate, HasUserInput = m_bHasUserInput, IsUsingSystemDate = m_bIsUsingSystemDate };
        }
    }
}
