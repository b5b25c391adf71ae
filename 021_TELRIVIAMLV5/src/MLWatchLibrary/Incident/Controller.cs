/*
 * Turns an incident key into a message, a follow-up result and an event log entry type. It records
 * the latest result and message for GetLastError, and writes an event log entry when the root
 * controller's application type is EnumApplicationType.MLWatch. OnOccured drives the flow:
 * GetIncidentMessage looks the key up in the static IncidentDictionary, which Initialize fills.
 * The result and message are then stored under m_oLock, and WriteEventLog picks a source name from
 * the service settings and filters by level. Until the shared table has been filled, each lookup
 * fails and falls back to the unexpected-incident text with Stop.
 */
using System;
using System.Windows;
//
using TELRIVIA.MLV5.MLWatchLibrary.Application;
using TELRIVIA.MLV5.MLWatchLibrary.Application.Data;
using TELRIVIA.MLV5.MLWatchLibrary.String;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.MLWatchLibrary.Incident;
//
using System.Diagnostics;
namespace TELRIVIA.MLV5.MLWatchLibrary.Incident
{
    /// <summary>
    /// Incidentコントローラ
    /// </summary>
    public class Controller : ControllerBase
    {
        #region Constantsフィールド:
        /// <summary>
        /// フォルダ監視用イベントログソース(MLV6MLWatch Folder)
        /// </summary>
        private const string m_sFolderWatchEventSourceName = "MLV6MLWatch Folder";
        /// <summary>
        /// ネットワーク監視用イベントログソース(MLV6MLWatch Network)
        /// </summary>
        private const string m_sNetworkWatchEventSourceName = "MLV6MLWatch Network";
        #endregion

        #region Fieldsフィールド:
        /// <summary>
        ///  破棄済みか否か
        /// </summary>
        private bool m_bIsDisposed;
        #endregion

        #region Locksフィールド:
        /// <summary>
        /// スレッドロックオブジェクト
        /// </summary>
        private object m_oLock;
        #endregion
        
        #region アプリケーションエラー情報フィールド:
        /// <summary>
        /// 最終アプリケーションエラー結果
        /// </summary>
        private EnumResult m_eLastResult;
        /// <summary>
        ///  最終アプリケーションエラーメッセージ 
        /// </summary>
        private string m_sLastMessage;
        #endregion

        #region Constructorsメソッド:
        /// <summary>
        ///  コンストラクタ
        /// </summary>
        public Controller()
            : base()
        {
            // Starts with an OK result and an empty message, so GetLastError called before any
            // incident reports no error.
            m_bIsDisposed = false;
            m_oLock = new object();
            m_eLastResult = EnumResult.OK;
            m_sLastMessage = string.Empty;
        }
        /// <summary>
        /// デストラクタ
        /// </summary>
        ~Controller()
        {
            // Runs on finalization with bDisposing false; Dispose below forwards that flag to the
            // base class.
            Dispose(false);
        }
        #endregion

        #region Initializeメソッド:
        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="RootController">IncidentRootControllerオブジェクト</param>
        public override void Initialize(RootControllerBase RootController)
        {
            base.Initialize(RootController);
            // The dictionary is static and shared by every Controller, so initializing any
            // instance clears and rebuilds the same table for all of them.
            IncidentDictionary.Initialize();
        }
        #endregion

        #region Public Methods:
        /// <summary>
        /// Incident発生
        /// </summary>
        /// <param name="IncidentKey">Incidentサフィックス</param>
        /// <returns>このアプリケーションの処理結果</returns>
        public EnumResult OnOccured(EnumIncidentKeys IncidentKey)
        {
            // Passes a null argument array, which GetMessage treats as no formatting: the stored
            // text is returned as is, and braces in it are not parsed.
            return OnOccured(IncidentKey, (object[])null);
        }
        /// <summary>
        /// Incident発生
        /// </summary>
        /// <param name="IncidentKey">Incidentサフィックス</param>
        /// <param name="MessageArguments">メッセージ内引数</param>
        /// <returns>このアプリケーションの処理結果</returns>
        public EnumResult OnOccured( EnumIncidentKeys IncidentKey, params object[] MessageArguments )
        {
            // インシデントメッセージを取得する
            string sMessage = string.Empty;
            EnumResult eResult = EnumResult.Stop;
            EventLogEntryType eEventLogEntryType = EventLogEntryType.Error;
            // This call does not throw: lookup and formatting failures come back as the
            // unexpected-incident text with Stop and Error, and the preset values above are
            // overwritten in every case.
            GetIncidentMessage(IncidentKey, MessageArguments, out eResult, out sMessage, out eEventLogEntryType);

            // Result and message are replaced together under the lock, so GetLastError never pairs
            // one incident's result with another incident's message. Every incident overwrites
            // them, including Information ones with OK, so the stored pair is the last incident
            // rather than the last error.
            lock (m_oLock)
            {
                // 最終アプリケーションエラー結果
                m_eLastResult = eResult;
                // 最終アプリケーションエラーメッセージ
                m_sLastMessage = sMessage;
            }

            // アプリケーションタイプがMLWatchの場合
            if (this.RootController.ApplicationController.ApplicationType == EnumApplicationType.MLWatch)
            {
                // イベントログ書き込み
                WriteEventLog(sMessage, eEventLogEntryType);
            }

            // Returned whether or not an entry was logged: the follow-up operation of the
            // dictionary entry, or Stop when GetIncidentMessage fell back.
            return eResult;
        }
        /// <summary>
        ///  インシデントメッセージを取得する
        /// </summary>
        /// <param name="IncidentKey">インシデントキー</param>
        /// <param name="FollowingOperation">アプリケーションの処理結果</param>
        /// <param name="Message">メッセージ</param>
        /// <param name="EventLogEntryType">イベントエントリータイプ</param>
        public void GetIncidentMessage(EnumIncidentKeys IncidentKey, out EnumResult FollowingOperation, out string Message, out System.Diagnostics.EventLogEntryType EventLogEntryType)
        {
            // The null array means the message text is returned without string.Format, the same as
            // OnOccured without arguments.
            GetIncidentMessage( IncidentKey, (object[])null, out FollowingOperation, out Message, out EventLogEntryType);
        }
        /// <summary>
        /// インシデントメッセージを取得する
        /// </summary>
        /// <param name="IncidentKey">インシデントキー</param>
        /// <param name="MessageArguments">メッセージ内引数</param>
        /// <param name="FollowingOperation">アプリケーションの処理結果</param>
        /// <param name="Message">メッセージ</param>
        /// <param name="EventLogEntryType">イベントエントリータイプ</param>
        public void GetIncidentMessage( EnumIncidentKeys IncidentKey, object[] MessageArguments, out EnumResult FollowingOperation, out string Message, out System.Diagnostics.EventLogEntryType EventLogEntryType)
        {
            FollowingOperation = EnumResult.Stop;
            Message = string.Empty;
            EventLogEntryType = System.Diagnostics.EventLogEntryType.Error;

            try
            {
                // GetValue throws for a key that Initialize did not add. GetMessage throws
                // FormatException when the text needs more arguments than were given, and
                // GetEntryType throws for an unknown level. All three land in the catch below.
                IncidentDictionaryItem Item = IncidentDictionary.GetValue(IncidentKey);
                FollowingOperation = Item.FollowingOperation;
                Message = Item.GetMessage(MessageArguments);
                EventLogEntryType = Item.GetEntryType();
            }
            catch (Exception e)
            {
                // The exception is the only format argument, so its text ends up in the message.
                // FollowingOperation is reset to Stop even if it was already taken from the item
                // before the failure.
                Message = string.Format( IncidentMessage.UnexpectedIncident, e );
                FollowingOperation = EnumResult.Stop;
                EventLogEntryType = System.Diagnostics.EventLogEntryType.Error;
            }
        }
        /// <summary>
        /// 最終アプリケーションエラー情報取得
        /// </summary>
        /// <param name="Result">最終アプリケーションエラー結果</param>
        /// <param name="Message">最終アプリケーションエラーメッセージ</param>
        public void GetLastError(out EnumResult Result, out string Message)
        {
            // Both values are read under the same lock that OnOccured uses to write them, so the
            // pair returned belongs to one incident.
            lock (m_oLock)
            {
                Result = m_eLastResult;
                Message = m_sLastMessage;
            }
        }
        #endregion

        #region Protected Methods:
        /// <summary>
        /// 解放処理
        /// </summary>
        /// <param name="bDisposing">Disposeよる解放フラグ</param>
        protected override void Dispose(bool bDisposing)
        {
            // Dispose...
            if (m_bIsDisposed)
            {
                // Repeat calls skip the local work and only forward to the base Dispose.
                base.Dispose(bDisposing);
                return;
            }

            m_bIsDisposed = true;
            base.Dispose(bDisposing);
        }
        #endregion

        #region Private Methods:
        /// <summary>
        /// イベントログ書き込み
        /// </summary>
        /// <param name="Message">メッセージ</param>
        /// <param name="EntryType">イベントエントリータイプ</param>
        private void WriteEventLog(string Message, EventLogEntryType EntryType)
        {
            try
            {
                // Default source name. It is kept when any link in the settings chain is null or
                // the watch type is neither Folder nor Network; when the chain is broken, no level
                // filtering happens either.
                string sEventSourceName = EventLog.EventSourceName;
                if (m_oRootController != null)
                {
                    if (m_oRootController.ApplicationController != null)
                    {
                        if (m_oRootController.ApplicationController.MLWatchSettings != null)
                        {
                            ServiceSettings oServiceSettings = m_oRootController.ApplicationController.MLWatchSettings.ServiceSettings;
                            if (oServiceSettings != null)
                            {
                                // 引数のレベルが指定以下の場合
                                if (!oServiceSettings.CanWriteEventLog(EntryType))
                                {
                                    // Entries below the configured level are dropped here, before
                                    // a source name is chosen.
                                    return;
                                }

                                // 監視種別
                                switch (oServiceSettings.WatchType)
                                {
                                    // フォルダ監視
                                    case EnumWatchType.Folder:
                                        sEventSourceName = m_sFolderWatchEventSourceName;
                                        break;

                                    // ネットワーク監視
                                    case EnumWatchType.Network:
                                        sEventSourceName = m_sNetworkWatchEventSourceName;
                                        break;
                                }
                            }
                        }
                    }
                }

                // Writes to the shared event log name under the chosen source. Any exception here
                // or above is swallowed, so raising an incident never fails because of logging.
                LibEventLog.WriteEntry(
                    sEventSourceName,
                    EventLog.EventLogName,
                    Message,
                    EntryType
                );
            }
            catch
            {
            }
        }
        #endregion
    }
}
