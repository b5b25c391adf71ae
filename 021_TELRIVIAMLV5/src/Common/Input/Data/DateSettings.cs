/*
 * Holds the settings for an automatic date field: which date it starts from, whether and how an
 * offset is added or subtracted, and the display format, kept in a nested DateTimeFormatSettings.
 * Each property setter stores the value and raises NotifyPropertyChanged only when the value
 * differs from the stored one, so assigning the same value twice notifies once. Clone builds a new
 * instance through these setters and deep-copies the nested format settings.
 */
using System;


namespace TELRIVIA.MLV5.Common.Input.Data
{
    /// <summary>
    /// 自動日時用の入力設定情報を格納するデータクラスです。
    /// </summary>
    [Serializable]
    public class DateSettings : MLDataBase
    {
		public DateSettings()
            : base()
        {
        }

        /// <summary>
        /// Starts as a fresh, empty format, so a new instance never has a null format; it can still
        /// be set to null later, and Clone keeps that null.
        /// </summary>
        private DateTimeFormatSettings m_oDateTimeFormatSettings = new DateTimeFormatSettings();

        /// <summary>
        /// 日時の書式設定情報
        /// </summary>
        public DateTimeFormatSettings DateTimeFormatSettings
        {
            get { return m_oDateTimeFormatSettings; }
            set 
            {
                if (value != m_oDateTimeFormatSettings)
                {
                    m_oDateTimeFormatSettings = value;
                    NotifyPropertyChanged("DateTimeFormatSettings");
                }
            }
        }

        private EnumTargetDate m_eTargetDate;

        /// <summary>
        /// 取得元日付
        /// </summary>
        public EnumTargetDate TargetDate
        {
            get { return m_eTargetDate; }
            set
            {
                if (value != m_eTargetDate)
                {
                    m_eTargetDate = value;
                    NotifyPropertyChanged("TargetDate");
                }
            }
        }

        private Boolean m_bIsAddDate;

        /// <summary>
        /// 指定日付に加算する
        /// </summary>
        public Boolean IsAddDate
        {
            get { return m_bIsAddDate; }
            set
            {
                if (value != m_bIsAddDate)
                {
                    m_bIsAddDate = value;
                    NotifyPropertyChanged("IsAddDate");
                }
            }
        }

        private EnumAddTarget m_eAddTarget;

        /// <summary>
        /// 加算 印字周期(印字タスク指定)
        /// </summary>
        public EnumAddTarget AddTarget
        {
            get { return m_eAddTarget; }
            set
            {
                if (value != m_eAddTarget)
                {
                    m_eAddTarget = value;
                    NotifyPropertyChanged("AddTarget");
                }
            }
        }

        private EnumCalculateDate m_eCalculateDate;

        /// <summary>
        /// 加算または減算
        /// </summary>
        public EnumCalculateDate CalculateDate
        {
            get { return m_eCalculateDate; }
            set
            {
                if (value != m_eCalculateDate)
                {
                    m_eCalculateDate = value;
                    NotifyPropertyChanged("CalculateDate");
                }
            }
        }

        /// <summary>
        /// オブジェクトの複製を作成する
        /// </summary>
        /// <returns>複製されたオブジェクト</returns>
        public override Object Clone()
        {
            // The enum and Boolean values are copied through the setters. The nested format is
            // handled below because it is a reference that must not be shared between the original
            // and the copy.
            DateSettings oClone = new DateSettings()
            {
                TargetDate = this.TargetDate,
                IsAddDate = this.IsAddDate,
                AddTarget = this.AddTarget,
                CalculateDate = this.CalculateDate,
            };

            if (this.DateTimeFormatSettings != null)
            {
                // DateTimeFormatSettings.Clone copies only Format, and its Format setter analyses
                // the text again with the system default code page. The copy's derived flags and
                // lengths can therefore differ from an original that was analysed through
                // SetFormat with another code page.
                oClone.DateTimeFormatSettings = this.DateTimeFormatSettings.Clone() as DateTimeFormatSettings;
            }
            else
            {
                oClone.DateTimeFormatSettings = null;
            }

            return oClone;
        }
    }
}
