/*
 * Holds the Windows event log source names for three components, which are set once in the static
 * constructor and read through getters. It also offers TryWriteEntry overloads that report success
 * as a bool instead of throwing. The Exception overload turns the error into text and passes it to
 * the string overload, which checks for a source name before handing the entry to
 * LibEventLog.WriteEntry.
 */
using System;
using System.Diagnostics;

namespace TELRIVIA.MLV5.MLWatchLibrary
{
    internal static class EventLog
    {
        private static readonly string m_sMLComponetEventSourceName = null;
        private static readonly string m_sMLPreviewComponentEventSourceName = null;
        private static readonly string m_sMLWebComponentEventSourceName = null;

        /// <summary>
        /// Static readonly fields may be assigned only here or in their initializers, so these
        /// names are fixed for the life of the process.
        /// </summary>
        static EventLog()
        {
            //--------------------------------------------
            //Windows イベントログ用ソース名、連結名称定義
            //--------------------------------------------
            m_sMLComponetEventSourceName = "TELRIVIA MLV6 MLComponent";
            m_sMLPreviewComponentEventSourceName = "TELRIVIA MLV6 MLPreviewComponent";
            m_sMLWebComponentEventSourceName = "TELRIVIA MLV6 MLWebComponent";
        }

        public static string MLComponetEventSourceName
        {
            get
            {
                return m_sMLComponetEventSourceName;
            }
        }

        public static string MLPreviewComponentEventSourceName
        {
            get
            {
                return m_sMLPreviewComponentEventSourceName;
            }
        }

        public static string MLWebComponentEventSourceName
        {
            get
            {
                return m_sMLWebComponentEventSourceName;
            }
        }


        public static bool TryWriteEntry(Exception Error, EventLogEntryType EntryType)
        {
            //---------------------------------
            //nullチェック
            //---------------------------------
            if (Error == null)
            {
                // A null exception gives no text to log and is reported as false.
                return false;
            }
            //---------------------------------
            //書き込み
            //---------------------------------
            return TryWriteEntry(Error.ToString(), EntryType);
        }

        /// <summary>
        /// Writing goes ahead only when the local source name is non-empty; otherwise false is
        /// returned before the log is touched.
        /// </summary>
        public static bool TryWriteEntry(string Message, EventLogEntryType EntryType)
        {
            try
            {
                //--------------------------
                //ソース名取得
                //--------------------------
                string sSorceName = string.Empty;
                //--------------------------
                //未定義チェック
                //--------------------------
                if (string.IsNullOrEmpty(sSorceName))
                {
                    return false;
                }
                //--------------------------
                //イベントログ書き込み
                //--------------------------
                LibEventLog.WriteEntry(sSorceName, Message, EntryType);
                return true;
            }
            catch
            {
                // Any exception from writing is swallowed and reported as false, so callers never
                // see it thrown.
                return false;
            }
        }
    }
}
