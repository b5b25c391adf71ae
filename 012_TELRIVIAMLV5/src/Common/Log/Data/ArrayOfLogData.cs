/*
 * Holds a list of log entries and turns it into display text. Clone copies the list entry by
 * entry. GetLogText joins the entries into one string, one line per entry, by rebuilding a
 * StringBuilder kept on the instance.
 */
using System.Linq;
using System.Text;

namespace TELRIVIA.MLV5.Common.Log.Data
{
    /// <summary>
    /// 로그 데이터 리스트
    /// </summary>
    public class ArrayOfLogData : MLDataCollectionBase<LogData>
    {
        /// <summary>
        /// Every GetLogText call reuses this builder and clears it first. The initial capacity of
        /// 512000 characters is set up front, so large logs need fewer buffer growths.
        /// </summary>
        StringBuilder m_oStringBuilder = new StringBuilder(512000);
        /// <summary>
        /// Clone 메소드
        /// Shallow Copy 방식으로 복제
        /// </summary>
        public override object Clone()
        {
            ArrayOfLogData arrInformationData = new ArrayOfLogData();

            // Each element goes through LogData.Clone, so the new list holds separate LogData
            // objects rather than the same references.
            foreach (var n in this)
            {
                arrInformationData.Add(n.Clone() as LogData);
            }

            return arrInformationData;
        }

        public string GetLogText()
        {
            m_oStringBuilder.Clear();

            foreach (var oLogData in this)
            {
                // The separator goes before every entry except the first. Two entries give
                // "line1\r\nline2" with no trailing newline, and an empty list gives an empty
                // string.
                if(m_oStringBuilder.Length > 0)
                {
                    m_oStringBuilder.Append("\r\n");
                }

                m_oStringBuilder.Append(oLogData.Time.ToString(Manager.Log.TimeFormat));
                // Each text field is added, after a single space, only when it is non-empty. For
                // example, EventName "Start", EventType "Run" and empty remarks give "<time> Start
                // Run".
                if (!string.IsNullOrEmpty(oLogData.EventName))
                {
                    m_oStringBuilder.Append(" ");
                    m_oStringBuilder.Append(oLogData.EventName);
                }
                if (!string.IsNullOrEmpty(oLogData.EventNameRemarks))
                {
                    m_oStringBuilder.Append(" ");
                    m_oStringBuilder.Append(oLogData.EventNameRemarks);
                }
                if (!string.IsNullOrEmpty(oLogData.EventType))
                {
                    m_oStringBuilder.Append(" ");
                    m_oStringBuilder.Append(oLogData.EventType);
                }
                if (!string.IsNullOrEmpty(oLogData.EventTypeRemarks))
                {
                    m_oStringBuilder.Append(" ");
                    m_oStringBuilder.Append(oLogData.EventTypeRemarks);
                }
            }

            return m_oStringBuilder.ToString();
        }
    }
}
