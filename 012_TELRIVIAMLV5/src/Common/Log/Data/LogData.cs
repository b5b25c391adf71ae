/*
 * Stores one log entry: the time of an event, plus an event name and an event type, each with its
 * own remark. These are exposed as properties and copied field by field by Clone. ArrayOfLogData
 * reads these properties to build one text line per entry.
 */
using System;

namespace TELRIVIA.MLV5.Common.Log.Data
{
    /// <summary>
    /// 로그 데이터
    /// </summary>
    public class LogData : MLDataBase
    {
        #region 맴버 변수
        /// <summary>
        /// 이벤트 발생 시간
        /// </summary>
        private DateTime m_oTime;

        /// <summary>
        /// 이벤트 명
        /// </summary>
        private string m_sEventName;

        /// <summary>
        /// 이벤트 비고
        /// </summary>
        private string m_sEventNameRemarks;

        /// <summary>
        /// 이벤트 분류명
        /// </summary>
        private string m_sEventType;

        /// <summary>
        /// 이벤트 분류 비고
        /// </summary>
        private string m_sEventTypeRemarks;
        #endregion


        #region 생성자

        /// <summary>
        /// 생성자
        /// </summary>
        public LogData()
        {
        }

        /// <summary>
        /// 생성자
        /// </summary>
        public LogData(DateTime oTime, string sEventName, string sEventType)
        {
            // The parameterless constructor leaves all four strings null, while this one sets both
            // remark fields to string.Empty. GetLogText skips null and empty strings alike, so
            // either form prints the same line.
            m_oTime = oTime;

            m_sEventName = sEventName;
            m_sEventNameRemarks = string.Empty;

            m_sEventType = sEventType;
            m_sEventTypeRemarks = string.Empty;
        }
        #endregion
        

        #region 프로퍼티
        /// <summary>
        /// 이벤트 발생 시간
        /// </summary>
        public DateTime Time
        {
            get { return m_oTime; }
            set
            {
                // As in every setter here, the field is written only when the value differs. No
                // notification or other side effect is attached, so the stored result is the same
                // as a plain assignment.
                if (value != m_oTime)
                {
                    m_oTime = value;
                }
            }
        }

        /// <summary>
        /// 이벤트 명
        /// </summary>
        public string EventName
        {
            get { return m_sEventName; }
            set
            {
                if (value != m_sEventName)
                {
                    m_sEventName = value;
                }
            }
        }

        /// <summary>
        /// 이벤트 비고
        /// </summary>
        public string EventNameRemarks
        {
            get { return m_sEventNameRemarks; }
            set
            {
                if (value != m_sEventNameRemarks)
                {
                    m_sEventNameRemarks = value;
                }
            }
        }

        /// <summary>
        /// 이벤트 분류명
        /// </summary>
        public string EventType
        {
            get { return m_sEventType; }
            set
            {
                if (value != m_sEventType)
                {
                    m_sEventType = value;
                }
            }
        }
        /// <summary>
        /// 이벤트 분류 비고
        /// </summary>
        public string EventTypeRemarks
        {
            get { return m_sEventTypeRemarks; }
            set
            {
                if (value != m_sEventTypeRemarks)
                {
                    m_sEventTypeRemarks = value;
                }
            }
        }
        #endregion


        #region 구현

        /// <summary>
        /// Clone 메소드
        /// Shallow Copy 방식으로 복제
        /// </summary>
        public override object Clone()
        {
            // The copy is built through the parameterless constructor and then the public setters,
            // so all five values are copied, including null strings. Strings are immutable in
            // .NET, so sharing the same instances cannot let a change to one object show in the
            // other.
            LogData oLogData = new LogData();

            // DateTime is a value type, so the copy holds its own time value.
            oLogData.Time = this.Time;
            oLogData.EventName = this.EventName;
            oLogData.EventNameRemarks = this.EventNameRemarks;
            oLogData.EventType = this.EventType;
            oLogData.EventTypeRemarks = this.EventTypeRemarks;

            return oLogData;
        }
        #endregion
    }
}
