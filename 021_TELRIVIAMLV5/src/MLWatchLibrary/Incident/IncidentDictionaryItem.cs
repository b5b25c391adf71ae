/*
 * Holds one incident's message text, severity level and follow-up result, fixed at construction,
 * and turns them into an event log entry type and a formatted message.
 */
using System;
using System.Diagnostics;
//
using TELRIVIA.MLV5.MLWatchLibrary.String;
//
namespace TELRIVIA.MLV5.MLWatchLibrary.Incident
{
    /// <summary>
    /// インシデントディクショナリ要素クラス
    /// </summary>
    public class IncidentDictionaryItem
    {
        #region Constructors:
        /// <summary>
        ///  構築処理
        /// </summary>
        /// <param name="Message">メッセージ</param>
        /// <param name="Level">レベル</param>
        /// <param name="FollowingOperation">次の操作</param>
        public IncidentDictionaryItem(string Message, EnumIncidentLevel Level, EnumResult FollowingOperation)
        {
            // The setters are private, so an item does not change after it is built here.
            this.Message = Message;
            this.Level = Level;
            this.FollowingOperation = FollowingOperation;
        }
        #endregion

        #region Properties:
        /// <summary>
        /// メッセージ
        /// </summary>
        public string Message { get; private set; }
        /// <summary>
        ///  レベル 
        /// </summary>
        public EnumIncidentLevel Level { get; private set; }
        /// <summary>
        ///  次の操作
        /// </summary>
        public EnumResult FollowingOperation { get; private set; }
        #endregion

        #region Public Methods:
        /// <summary>
        /// イベントエントリータイプ取得
        /// </summary>
        /// <returns>イベントエントリータイプ</returns>
        public System.Diagnostics.EventLogEntryType GetEntryType()
        {
            // Maps each of the three incident levels to the event log entry type of the same name.
            switch (Level)
            {
                // 情報
                case EnumIncidentLevel.Information:
                    return System.Diagnostics.EventLogEntryType.Information;
                // 警告
                case EnumIncidentLevel.Warning:
                    return System.Diagnostics.EventLogEntryType.Warning;
                // エラー
                case EnumIncidentLevel.Error:
                    return System.Diagnostics.EventLogEntryType.Error;
                // 予期しない状態
                default:
                    // Any other level value, such as an integer cast to EnumIncidentLevel, throws
                    // here; Controller.GetIncidentMessage then falls back to Error and Stop.
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// メッセージ取得
        /// </summary>
        /// <returns>メッセージ</returns>
        public string GetMessage()
        {
            return GetMessage((object[])null);
        }
        /// <summary>
        /// メッセージ取得
        /// </summary>
        /// <param name="MessageArguments">メッセージ内引数</param>
        /// <returns>メッセージ</returns>
        public string GetMessage( object[] MessageArguments )
        {
            // A null array means no formatting: the text is returned as stored, so braces in it
            // are not parsed.
            if (MessageArguments == null)
            {
                return Message ;
            }

            // Placeholders are positional. For example, Message "x {0}" with arguments {"a"} gives
            // "x a". A placeholder beyond the array, such as {1} with one argument, throws
            // FormatException. An empty but non-null array still goes through formatting.
            return string.Format(Message, MessageArguments);
        }
        #endregion
    }
}
