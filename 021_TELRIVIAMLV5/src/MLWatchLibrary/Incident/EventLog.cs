/*
 * Supplies a fixed event source name and event log name, set once by the static constructor and
 * exposed only through read-only getters.
 */
namespace TELRIVIA.MLV5.MLWatchLibrary.Incident
{
    /// <summary>イベント ログ関連の情報を扱うクラス</summary>
    public static class EventLog
    {
        /// <summary>イベントソース名</summary>
        private readonly static string m_sEventSourceName;

        /// <summary>イベントログ名</summary>
        private readonly static string m_sEventLogName;

        /// <summary>スタティックコンストラクタ</summary>
        static EventLog()
        {
            // The source and the log share one name, and the runtime runs this constructor before
            // either property is first read.
            m_sEventSourceName = "MLV6MLWatch";
            m_sEventLogName = "MLV6MLWatch";
        }

        /// <summary>イベントソース名を取得する</summary>
        public static string EventSourceName
        {
            get { return m_sEventSourceName; }
        }


        /// <summary>イベントログ名を取得する</summary>
        public static string EventLogName
        {
            get { return m_sEventLogName; }
        }
    }
}
