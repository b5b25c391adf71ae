using System.Diagnostics;
using System.Security;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// イベントログクラス
    /// </summary>
    public class LibEventLog
    {

        /// <summary>
        /// イベントログの出力
        /// </summary>
        /// <param name="SourceName">イベントソース名</param>
        /// <param name="Message">メッセージ</param>
        /// <param name="EntryType">イベントログ(メッセージタイプを指定)</param>
        public static void WriteEntry(string SourceName, string Message, EventLogEntryType EntryType)
        {
            WriteEntry(SourceName, string.Empty, Message, EntryType);
        }


        /// <summary>
        /// イベントログの出力
        /// </summary>
        /// <param name="SourceName">イベントソース名</param>
        /// <param name="LogName">ログ名</param>
        /// <param name="Message">メッセージ</param>
        /// <param name="EntryType">イベントログ(メッセージタイプを指定)</param>
        public static void WriteEntry(string SourceName, string LogName, string Message, EventLogEntryType EntryType)
        {
            // ソースの作成
            try
            {
                // Creating a source needs administrative rights and fails silently here. The write
                // below still throws if the source does not exist.
                CreateEventSource(SourceName, LogName);
            }
            catch
            {
                // ソースの作成は失敗しても何もしない
            }



            // ログを記録
            EventLog.WriteEntry(SourceName, Message, EntryType);
        }

        /// <summary>
        /// イベントログの作成
        /// </summary>
        /// <param name="SourceName"></param>
        public static void CreateEventSource(string SourceName)
        {
            CreateEventSource(SourceName, string.Empty);
        }


        /// <summary>
        /// イベントログの作成
        /// </summary>
        /// <param name="SourceName">イベントソース名</param>
        /// <param name="LogName">ログ名</param>
        public static void CreateEventSource(string SourceName, string LogName)
        {
            // ソースの作成
            if (!EventLog.SourceExists(SourceName))
            {
                // An empty log name makes a new source register under the Application log.
                // SourceExists searches every log, so a source already registered under another
                // log name is not moved.
                EventLog.CreateEventSource(SourceName, LogName);
            }
        }
    }
}
