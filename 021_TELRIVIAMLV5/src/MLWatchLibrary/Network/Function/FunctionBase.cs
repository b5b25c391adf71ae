/*
 * Turns one tab-delimited request line into a handler object and gives those handlers shared
 * validation helpers. Create splits the message on tabs and reads field 0 as a two-letter function
 * code. It builds the matching subclass, falling back to Unknown, then stores the stop token, raw
 * text and split fields on it. Subclasses supply the parse, execute, send and log steps. The
 * validators share one contract: on failure they set a code on Response and return false, so a
 * caller can stop at the first false. Initialize reads Response right after base.Initialize, so
 * m_oResponse must be assigned by that point.
 */
using TELRIVIA.MLV5.MLWatchLibrary.Application.Data;
using TELRIVIA.MLV5.MLWatchLibrary.Incident;
using TELRIVIA.MLV5.MLWatchLibrary.Network.Data;
using TELRIVIA.MLV5.MLWatchLibrary.Network.Response;
using System;

namespace TELRIVIA.MLV5.MLWatchLibrary.Network.Function
{
    /// <summary>
    /// Holds the parsed request and the shared checks; Create is the only path shown that fills the
    /// received-message fields.
    /// </summary>
    internal abstract class FunctionBase : ControllerBase
    {
        #region 定数クラス

        /// <summary>
        /// IsBackgroundFinished counts Unstarted and Running as unfinished; Invalid and Stopped
        /// both count as finished.
        /// </summary>
        protected enum EnumBackgroundStatus
        {
            Invalid,
            Unstarted,
            Running,
            Stopped,
        }

        protected static class Const
        {
            public static class FunctionType
            {
                /// <summary>
                /// ParseFunctionType compares these codes ordinally and case-sensitively, so "op"
                /// maps to Unknown, not Output.
                /// </summary>
                public const string Output = "OP";
                public const string GetStatus = "GS";
                public const string MakeCommand = "MC";
                public const string GetCommand = "GC";
            }

            public static class MessageFormat
            {
                /// <summary>
                /// Create splits the message on this character with plain string.Split, so every
                /// tab starts a new field whatever quoting the field holds.
                /// </summary>
                public const Char DelimitedChar = '\t';
                public const Char QuotedChar = '\"';
                public const bool HasFieldsEnclosedInQuotes = false;
                public const bool AddQuateMarkAllField = false;
                public const bool IsTrimSpaceTab = false;
            }

            public static class PrintParamFormat
            {
                /// <summary>
                /// DoValidatePrintParameter splits the print-parameter field on this comma with
                /// string.Split.
                /// </summary>
                public const Char DelimitedChar = ',';
                public const Char QuotedChar = '"';
                public const bool HasFieldsEnclosedInQuotes = false;
                public const bool AddQuateMarkAllField = false;
                public const bool IsTrimSpaceTab = false;
            }

            public static class DataValueFormat
            {
                /// <summary>
                /// Configures the reader in DoValidateDataFile; unlike the other formats, quoted
                /// fields are enabled here.
                /// </summary>
                public const Char DelimitedChar = ',';
                public const Char QuotedChar = '"';
                public const bool HasFieldsEnclosedInQuotes = true;
                public const bool AddQuateMarkAllField = false;
                public const bool IsTrimSpaceTab = false;
            }

            public static class ReceiveMessageIndex
            {
                /// <summary>
                /// The function code is always the first tab-separated field.
                /// </summary>
                public const int Function = 0;
            }

            public static class PrintParamIndex
            {
                /// <summary>
                /// Positions inside the comma-split print-parameter field. For ",,3" the split
                /// gives ["", "", "3"], so only Speed is overridden and Cut and Darkness keep their
                /// defaults.
                /// </summary>
                public const int Cut = 0;
                public const int Darkness = 1;
                public const int Speed = 2;
                public const int OffsetX = 3;
                public const int OffsetY = 4;
            }
        }

        #endregion

        #region メンバ変数

        /// <summary>
        /// Set by Create and polled once per line while a data file is read, so cancellation can
        /// end a long read.
        /// </summary>
        protected System.Threading.CancellationToken m_oStopToken;

        protected ResponseBase m_oResponse;

        /// <summary>
        /// The raw text is kept for incident arguments; the split array is what the validators
        /// index into.
        /// </summary>
        protected string m_sReceivedMessage;
        protected string[] m_oReceivedMessage;

        /// <summary>
        /// Private to this level; OutputBase keeps its own flag, so each level tracks its own first
        /// Dispose call.
        /// </summary>
        private bool m_bIsDisposed;

        #endregion

        #region 作成メソッド

        ///-------------------------------------------------------------------
        /// <summary>
        ///     受信メッセージの関数に対応したインスタンスを作成します。</summary>
        ///-------------------------------------------------------------------
        public static FunctionBase Create(System.Threading.CancellationToken StopToken, string ReceivedMessage)
        {
            // ReceivedMessage must not be null, because Split is called on it directly.
            FunctionBase oFunction = null;

            string[] oMessageItem = ReceivedMessage.Split(Const.MessageFormat.DelimitedChar);

            // An empty message splits into one empty field, which gives "" and then Unknown, so
            // even a blank line gets a handler.
            string StringFunctionType = GetFunctionType(oMessageItem);

            EnumFunctionType eCommandType = ParseFunctionType(StringFunctionType);

            switch (eCommandType)
            {
                case EnumFunctionType.Output:
                    oFunction = new Output(StringFunctionType);
                    break;
                case EnumFunctionType.GetStatus:
                    oFunction = new GetStatus(StringFunctionType);
                    break;
                case EnumFunctionType.MakeCommand:
                    oFunction = new MakeCommand(StringFunctionType);
                    break;
                case EnumFunctionType.GetCommand:
                    oFunction = new GetCommand(StringFunctionType);
                    break;
                // The default label shares the Unknown branch, so every enum value yields an
                // object and oFunction is never null below.
                default:
                case EnumFunctionType.Unknown:
                    oFunction = new Unknown(StringFunctionType);
                    break;
            }

            // These fields are assigned only after construction, so subclass constructors cannot
            // rely on them.
            oFunction.m_oStopToken = StopToken;
            oFunction.m_sReceivedMessage = ReceivedMessage;
            oFunction.m_oReceivedMessage = oMessageItem;

            return oFunction;
        }

        #endregion

        #region ベース抽象メソッド

        ///-------------------------------------------------------------------
        /// <summary>
        ///     受信メッセージを解析します。</summary>
        ///-------------------------------------------------------------------
        public abstract void ParseReceivedMessage();

        ///-------------------------------------------------------------------
        /// <summary>
        ///     関数に対応した処理を実行します。</summary>
        ///-------------------------------------------------------------------
        public abstract void Execute();

        ///-------------------------------------------------------------------
        /// <summary>
        ///     クライアントに送信するメッセージを出力します。</summary>
        ///-------------------------------------------------------------------
        public abstract string GetSendMessage();

        ///-------------------------------------------------------------------
        /// <summary>
        ///     メッセージ送信後の処理を行います。</summary>
        ///-------------------------------------------------------------------
        public abstract void OnGotSendMessage();

        ///-------------------------------------------------------------------
        /// <summary>
        ///     メッセージに対応するイベントログを出力します。</summary>
        ///-------------------------------------------------------------------
        public abstract void OutputEventLog();

        #endregion

        #region ベース 抽象クラス

        public FunctionBase()
        {
            m_bIsDisposed = false;
        }

        ~FunctionBase()
        {
            // ファイナライザは破棄漏れを意味します。
            Dispose(false);
        }

        #endregion

        /// <summary>
        /// Read-only view of m_oResponse; this class never assigns that field itself.
        /// </summary>
        public ResponseBase Response
        {
            get
            {
                return m_oResponse;
            }
        }

        #region オーバーライドメソッド

        ///-------------------------------------------------------------------
        /// <summary>
        ///     初期化を行います。</summary>
        /// <param name="RootController">
        ///     全コントローラの基底となるインスタンス。</param>
        /// <remarks>
        ///     以下の場合に例外が発生します </remarks>
        ///-------------------------------------------------------------------
        public override void Initialize(RootControllerBase RootController)
        {
            // The base call comes first so that m_oRootController is available to the edition
            // check below.
            base.Initialize(RootController);

            // A failure already recorded on Response keeps its code; the edition check runs only
            // while nothing has failed.
            if (this.Response.IsFailed)
            {
                return;
            }

            if (!AuthenticateBase.IsAvailableNetworkWatch(m_oRootController.ApplicationController.OperateEdition))
            {
                // 動作エディション未対応: 利用不可のため、エラーで確定。
                this.Response.SetCode(2);
                return;
            }
        }

        protected override void Dispose(bool bDisposing)
        {
            if (m_bIsDisposed)
            {
                base.Dispose(bDisposing);
                return;
            }

            // This level holds no resources of its own; the flag only records that the first call
            // has happened.
            m_bIsDisposed = true;

            base.Dispose(bDisposing);
        }

        #endregion

        #region クラスメソッド

        /// <summary>
        /// Null is turned into an empty string, which matches none of the codes and falls through
        /// to Unknown.
        /// </summary>
        protected static EnumFunctionType ParseFunctionType(string stringValue)
        {
            if (string.IsNullOrEmpty(stringValue))
            {
                stringValue = string.Empty;
            }

            System.StringComparison comparisonType = System.StringComparison.Ordinal;

            if (string.Equals(Const.FunctionType.Output, stringValue, comparisonType))
            {
                return EnumFunctionType.Output;
            }

            if (string.Equals(Const.FunctionType.GetStatus, stringValue, comparisonType))
            {
                return EnumFunctionType.GetStatus;
            }

            if (string.Equals(Const.FunctionType.MakeCommand, stringValue, comparisonType))
            {
                return EnumFunctionType.MakeCommand;
            }

            if (string.Equals(Const.FunctionType.GetCommand, stringValue, comparisonType))
            {
                return EnumFunctionType.GetCommand;
            }

            return EnumFunctionType.Unknown;
        }

        /// <summary>
        /// Only the exact strings "0" and "1" are accepted; " 0", "00" or null all give Unknown,
        /// and DoValidateDataType rejects Unknown.
        /// </summary>
        protected static EnumDataType ParseDataType(string stringValue)
        {
            System.StringComparison comparisonType = System.StringComparison.Ordinal;

            if (string.Equals("0", stringValue, comparisonType))
            {
                return EnumDataType.CsvRecord;
            }

            if (string.Equals("1", stringValue, comparisonType))
            {
                return EnumDataType.CsvFile;
            }

            return EnumDataType.Unknown;
        }

        /// <summary>
        /// Unlike the function codes, these are compared ignoring case, so "f0" and "F0" both give
        /// FileEachRecord.
        /// </summary>
        protected static EnumCommandType ParseCommandType(string stringValue)
        {
            System.StringComparison comparisonType = System.StringComparison.OrdinalIgnoreCase;

            if (string.Equals("F0", stringValue, comparisonType))
            {
                return EnumCommandType.FileEachRecord;
            }

            if (string.Equals("F2", stringValue, comparisonType))
            {
                return EnumCommandType.FileEachRequested;
            }

            if (string.Equals("C0", stringValue, comparisonType))
            {
                return EnumCommandType.CommamdBinary;
            }

            if (string.Equals("C1", stringValue, comparisonType))
            {
                return EnumCommandType.CommamdBase64;
            }

            return EnumCommandType.Unknown;
        }

        /// <summary>
        /// Guards against a null or too-short array by returning an empty string, which
        /// ParseFunctionType maps to Unknown.
        /// </summary>
        protected static string GetFunctionType(string[] oMessageItem)
        {
            string stringValue = string.Empty;

            int MessageIndex = Const.ReceiveMessageIndex.Function;
            if (oMessageItem != null && MessageIndex < oMessageItem.Length)
            {
                stringValue = oMessageItem[MessageIndex];
            }

            return stringValue;
        }

        ///-------------------------------------------------------------------
        /// <summary>
        ///     識別番号を発行します。</summary>
        ///-------------------------------------------------------------------
        protected bool PublishIdNumber()
        {
            #region レスポンスパラメータ Index:1 識別番号

            // Any exception from PublishID becomes IdNumberCannotPublish plus false, and
            // Response.ID is left unassigned in that case.
            try
            {
                Response.ID = IdNumber.PublishID();
                return true;
            }
            catch
            {
                Response.SetCode(ResponseCode.IdNumberCannotPublish);
            }

            return false;

            #endregion
        }

        ///-------------------------------------------------------------------
        /// <summary>
        ///     受信メッセージの項目数を検証します。</summary>
        ///-------------------------------------------------------------------
        protected bool DoValidateMessageCount(int MessageCount)
        {
            // The field count must match exactly. A trailing tab adds an empty field: "GS\t1A\t"
            // splits into 3 fields and fails a check for 2.
            if (m_oReceivedMessage == null || (m_oReceivedMessage.Length != MessageCount))
            {
                Response.SetCode(ResponseCode.RequestInvalidFormat);
                return false;
            }

            return true;
        }

        ///-------------------------------------------------------------------
        /// <summary>
        ///     識別番号を検証します。</summary>
        ///-------------------------------------------------------------------
        protected bool DoValidateIdNumber(int MessageIndex, out string[] TransactionLogFiles)
        {
            // The out value is cleared first so that every early return leaves it defined.
            TransactionLogFiles = null;

            #region リクエストパラメータ Index:0 識別番号

            try
            {
                // An index past the end throws here and the outer catch reports it as
                // RequestInvalidFormat.
                string stringValue = m_oReceivedMessage[MessageIndex];

                if (string.IsNullOrEmpty(stringValue))
                {
                    Response.SetCode(ResponseCode.IdNumberNotAssigned);
                    return false;
                }

                try
                {
                    // The ID is read as hexadecimal: "1A" gives 26. Nine hex digits overflow
                    // UInt32 and become IdNumberInvalid.
                    Response.ID = System.Convert.ToUInt32(stringValue, 16);
                }
                catch
                {
                    Response.SetCode(ResponseCode.IdNumberInvalid);
                    return false;
                }

                // Errors from the lookup are dropped, so a failed lookup and an ID with no log
                // files both end as IdNumberInvalid below.
                try
                {
                    TransactionLogFiles = TransactionLog.GetFiles(Response.ID);
                }
                catch
                {
                }

                if (TransactionLogFiles == null || TransactionLogFiles.Length < 1)
                {
                    Response.SetCode(ResponseCode.IdNumberInvalid);
                    return false;
                }
            }
            catch
            {
                Response.SetCode(ResponseCode.RequestInvalidFormat);
                return false;
            }

            return true;

            #endregion
        }

        ///-------------------------------------------------------------------
        /// <summary>
        ///     入力データ番号を検証します。</summary>
        ///-------------------------------------------------------------------
        protected bool DoValidateRecordNumber(int MessageIndex, string[] TransactionLogFiles, out int RecordNumber, out int RecordCount)
        {
            // Both outs start at zero so failure paths return defined values.
            RecordNumber = 0;
            RecordCount = 0;

            #region リクエストパラメータ Index:1 入力データ番号

            try
            {
                string stringValue = m_oReceivedMessage[MessageIndex];

                if (string.IsNullOrEmpty(stringValue))
                {
                    Response.SetCode(ResponseCode.RecordNumberNotAssigned);
                    return false;
                }

                try
                {
                    // Parsed as decimal, so "-1" gets through this parse and is rejected by the
                    // range check that follows.
                    RecordNumber = System.Convert.ToInt32(stringValue, 10);
                }
                catch
                {
                    Response.SetCode(ResponseCode.RecordNumberInvalid);
                    return false;
                }

                UInt32 iUniqueID = 0;
                int OperateKind = 0;
                int iRecordCount = 0;
                // The record count comes only from the first log file's name; the other files in
                // the array are not consulted.
                if (!TransactionLog.TryParseFileName(TransactionLogFiles[0], out iUniqueID, out OperateKind, out iRecordCount))
                {
                    Response.SetCode(ResponseCode.RecordNumberInvalid);
                    return false;
                }

                // ログファイルに存在するか
                if (RecordNumber < 0 || iRecordCount < RecordNumber)
                {
                    Response.SetCode(ResponseCode.RecordNumberInvalid);
                    return false;
                }

                // Reached only when 0 <= RecordNumber <= iRecordCount. With a count of 5, numbers
                // 0 through 5 pass and 6 fails.
                RecordCount = iRecordCount;
            }
            catch
            {
                Response.SetCode(ResponseCode.RequestInvalidFormat);
                return false;
            }

            #endregion

            return true;
        }

        /// <summary>
        /// A save failure is reported as an incident carrying the message, log type, ID, record
        /// number and exception, and the method returns false instead of throwing.
        /// </summary>
        protected bool TrySaveTransactionLog(TransactionLog Log, int RecordCount)
        {
            try
            {
                Log.Save(RecordCount);
                return true;
            }
            catch (Exception e)
            {
                object[] oArguments = new object[] { m_sReceivedMessage, Log.Type, Log.ID, Log.RecordNo, e };

                // トランザクション ログ の保存失敗
                RootController.IncidentController.OnOccured(
                    EnumIncidentKeys.NetworkWatchTransaactionLogSaveFailed, oArguments);

                return false;
            }
        }

        /// <summary>
        /// Any status other than Unstarted or Running returns true, so Invalid is treated as
        /// finished.
        /// </summary>
        protected static bool IsBackgroundFinished(EnumBackgroundStatus Status)
        {
            switch (Status)
            {
                case EnumBackgroundStatus.Unstarted:
                case EnumBackgroundStatus.Running:
                    return false;
                default:
                    break;
            }

            return true;
        }

        #endregion
    }
}
