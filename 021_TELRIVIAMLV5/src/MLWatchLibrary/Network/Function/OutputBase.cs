/*
 * Shared base for the print-type handlers: it checks a request's layout, print parameters and
 * data, then drives a print controller one record at a time. Initialize creates a Print.Controller
 * after the base check, whatever the base result. The validators fill the protected fields (layout
 * path, print settings, data type, records, input-item map) that the per-record helpers read
 * later. SetPrnData passes one record to the controller and Output prints it. WritePrintHistory
 * writes an entry and NotifyExecuteFailed raises an incident. These per-record helpers report
 * through a TransactionLog's ResponseCode rather than Response. OnGotSendMessage disposes the
 * handler, which releases the controller.
 */
using TELRIVIA.MLV5.Common.Print;
using TELRIVIA.MLV5.MLWatchLibrary.Application;
using TELRIVIA.MLV5.MLWatchLibrary.Application.Data;
using TELRIVIA.MLV5.MLWatchLibrary.Incident;
using TELRIVIA.MLV5.MLWatchLibrary.Network.Data;
using TELRIVIA.MLV5.MLWatchLibrary.Network.Response;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FileData = TELRIVIA.MLV5.Common.File.Data;
using InputLib = TELRIVIA.MLV5.Common.Input.Library;
using LibFile = TELRIVIA.MLV5.Common.File.Library;

namespace TELRIVIA.MLV5.MLWatchLibrary.Network.Function
{
    /// <summary>
    /// Adds the layout, data and print-controller steps shared by the handlers that print.
    /// </summary>
    internal abstract class OutputBase : FunctionBase
    {
        #region メンバ変数

        /// <summary>
        /// Owned by this instance: created in Initialize and released only in Dispose(true).
        /// </summary>
        protected Print.Controller m_oPrintController;

        protected string m_sLayoutPath;
        /// <summary>
        /// Keys are 1-based field positions in a data record; WritePrintHistory subtracts 1 before
        /// indexing, and the values are not read here.
        /// </summary>
        protected SortedList<int, string> m_oInputItemHistorys;
        protected EnumDataType m_eDataType;
        protected string m_sDataFilePath;
        protected PrintSettings m_oPrintSettings;
        /// <summary>
        /// Holds the parsed data: one entry for an inline record, or one entry per line of a data
        /// file.
        /// </summary>
        protected List<PrintRecord> m_oDataRecords;

        /// <summary>
        /// Kept separate from FunctionBase's private flag so each level releases its own resources
        /// once.
        /// </summary>
        private bool m_bIsDisposed;

        #endregion

        #region RootControllerBase

        public OutputBase()
            : base()
        {
        }

        ~OutputBase()
        {
            Dispose(false);
        }

        #endregion

        #region IController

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
            // The base call runs first so m_oRootController is set before the controller is
            // initialized with the same root.
            base.Initialize(RootController);

            // 印刷制御用インスタンスを生成
            m_oPrintController = new Print.Controller();
            m_oPrintController.Initialize(RootController);
        }

        #endregion

        #region FunctionBase

        ///-------------------------------------------------------------------
        /// <summary>
        ///     受信メッセージを解析します。</summary>
        ///-------------------------------------------------------------------
        public override void ParseReceivedMessage()
        {
        }

        ///-------------------------------------------------------------------
        /// <summary>
        ///     関数に対応した処理を実行します。</summary>
        ///-------------------------------------------------------------------
        public override void Execute()
        {
            // スレッド カルチャ情報の初期化
            System.Threading.Thread.CurrentThread.CurrentCulture = RootController.ApplicationController.Culture;
            // The formatting and UI cultures both come from application settings and apply to the
            // calling thread. A subclass that overrides Execute gets them only by calling
            // base.Execute.
            System.Threading.Thread.CurrentThread.CurrentUICulture = RootController.ApplicationController.UICulture;
        }

        ///-------------------------------------------------------------------
        /// <summary>
        ///     クライアントに送信するメッセージを出力します。</summary>
        ///-------------------------------------------------------------------
        public override string GetSendMessage()
        {
            // The reply carries only the function type string; subclasses that return more must
            // override this.
            return Response.FunctionTypeString;
        }

        ///-------------------------------------------------------------------
        /// <summary>
        ///     メッセージ送信後の処理を行います。</summary>
        ///-------------------------------------------------------------------
        public override void OnGotSendMessage()
        {
            // Sending completes the handler's life: the print controller is released here and the
            // object is not meant to be reused.
            Dispose();
        }

        ///-------------------------------------------------------------------
        /// <summary>
        ///     メッセージに対応するイベントログを出力します。</summary>
        ///-------------------------------------------------------------------
        public override void OutputEventLog()
        {
            // 未定義のリクエスト
            m_oRootController.IncidentController.OnOccured(
                EnumIncidentKeys.NetworkWatchUndefinedRequest,
                new object[] { m_sReceivedMessage });
        }

        /// <summary>
        /// The controller is released only on an explicit Dispose; the finalizer path skips managed
        /// objects.
        /// </summary>
        protected override void Dispose(bool bDisposing)
        {
            if (m_bIsDisposed)
            {
                base.Dispose(bDisposing);
                return;
            }

            // Dispose managed resources.
            if (bDisposing)
            {
                if (m_oPrintController != null)
                {
                    // 印刷制御用インスタンスを破棄
                    m_oPrintController.Dispose();
                    // Clearing the field lets code that checks for null see that the controller is
                    // gone.
                    m_oPrintController = null;
                }
            }

            m_bIsDisposed = true;

            base.Dispose(bDisposing);
        }

        #endregion

        #region クラスメソッド

        ///-------------------------------------------------------------------
        /// <summary>
        ///     レイアウトファイルを検証します。</summary>
        ///-------------------------------------------------------------------
        protected bool DoValidateLayoutFile(int MessageIndex)
        {
            #region レスポンスパラメータ Index:MessageIndex 設定レイアウトパス

            // Cleared first so a failed validation never leaves a stale path from an earlier call.
            m_sLayoutPath = string.Empty;

            try
            {
                string stringValue = m_oReceivedMessage[MessageIndex];

                if (string.IsNullOrEmpty(stringValue))
                {
                    Response.SetCode(ResponseCode.LayoutNotAssigned);
                    return false;
                }

                string layoutPath = stringValue;

                // 拡張子がない場合は追加
                if (!System.IO.Path.HasExtension(layoutPath))
                {
                    // A bare name gets ".mllayx": "label" becomes "label.mllayx". Any dot counts
                    // as an extension, so "v1.2" is left unchanged.
                    layoutPath = System.IO.Path.ChangeExtension(layoutPath, ".mllayx");
                }

                // Only relative paths are combined with the configured layout folder below; rooted
                // paths are used as given.
                m_sLayoutPath = layoutPath;

                // フルパスでない場合はフォルダパスの結合
                if (!System.IO.Path.IsPathRooted(m_sLayoutPath))
                {
                    // レイアウトフォルダパス取得
                    string folderPath = m_oRootController.ApplicationController.MLWatchSettings.NetworkWatchSettings.LayoutFolderPath;

                    // フルパスでない場合はフォルダパスの結合
                    m_sLayoutPath = LibString.GetRootedPathFromBaseFolder(folderPath, m_sLayoutPath);
                }

                // ファイルパス文字数制限
                if (NetworkWatchSettings.FilePathMaxLength < m_sLayoutPath.Length)
                {
                    // The length limit is checked after resolving, so a long layout folder counts
                    // toward it.
                    Response.SetCode(ResponseCode.LayoutPathOutOfRange);
                    return false;
                }

                // ファイルの存在確認
                if (!System.IO.File.Exists(m_sLayoutPath))
                {
                    Response.SetCode(ResponseCode.LayoutNotExists);
                    return false;
                }

                // The layout is both existing and short enough at this point; its contents are
                // checked and loaded next.
                if (!DoValidateLayoutFile())
                {
                    return false;
                }
            }
            catch
            {
                // Any exception, including an index past the end of the request, is reported as
                // RequestInvalidFormat.
                Response.SetCode(ResponseCode.RequestInvalidFormat);
                return false;
            }

            #endregion

            return true;
        }

        ///-------------------------------------------------------------------
        /// <summary>
        ///     印刷パラメータを検証します。</summary>
        ///-------------------------------------------------------------------
        protected bool DoValidatePrintParameter(int MessageIndex)
        {
            try
            {
                // Starts from the application's print settings; non-empty request values then
                // override single entries.
                m_oPrintSettings = RootController.ApplicationController.MLWatchSettings.PrintSettings.Clone() as PrintSettings;

                string stringValue = m_oReceivedMessage[MessageIndex];
                string[] oParams = null;
                // An empty field leaves oParams null, and each setter then applies the settings'
                // own values.
                if (!string.IsNullOrEmpty(stringValue))
                {
                    oParams = stringValue.Split(Function.FunctionBase.Const.PrintParamFormat.DelimitedChar);
                }

                // Every setter also pushes its value to the controller, so all four controller
                // calls run even when no parameters are given.
                SetPrintSettingsCut(oParams);
                SetPrintSettingsDarkness(oParams);
                SetPrintSettingsSpeed(oParams);
                SetPrintSettingsOffset(oParams);

                return true;
            }
            catch
            {
                // Any exception from parsing or from the controller setters becomes
                // PrintSettingsInvalidFormat.
                Response.SetCode(ResponseCode.PrintSettingsInvalidFormat);
            }

            return false;
        }

        ///-------------------------------------------------------------------
        /// <summary>
        ///     印刷データを検証します。</summary>
        ///-------------------------------------------------------------------
        protected bool DoValidatePrintData(int DataTypeMessageIndex, int DataValueMessageIndex)
        {
            #region レスポンスパラメータ Index:2 - 3 レコードデータ

            // Reset first so a failed validation never leaves records from an earlier request.
            m_oDataRecords = new List<PrintRecord>();

            // データ タイプ取得
            if (!DoValidateDataType(DataTypeMessageIndex))
            {
                return false;
            }

            try
            {
                string stringValue = m_oReceivedMessage[DataValueMessageIndex];

                if (string.IsNullOrEmpty(stringValue))
                {
                    Response.SetCode(ResponseCode.DataValueNotAssigned);
                    return false;
                }

                switch (m_eDataType)
                {
                    case EnumDataType.CsvRecord:
                        return DoValidateDataRecord(stringValue);
                    case EnumDataType.CsvFile:
                        if (!DoValidateDataFilePath(stringValue))
                        {
                            return false;
                        }

                        return DoValidateDataFile();
                    default:
                        // DoValidateDataType accepts only the two types above; this throw goes to
                        // the catch and becomes RequestInvalidFormat.
                        throw new System.InvalidOperationException();
                }
            }
            catch
            {
                Response.SetCode(ResponseCode.RequestInvalidFormat);
                return false;
            }

            #endregion
        }

        protected bool SetPrnData(ExecuteArgs oArgs, TransactionLog oLog)
        {
            try
            {
                // The record's fields are joined again as comma-separated text with a double-quote
                // character, matching DataValueFormat.
                string dataText = LibString.MakeSeparatorText(oArgs.RecordValue.RecordValue, ',', '"', true, false);
                m_oPrintController.SetPrnData(PrnDataTypes.Csv, dataText);
            }
            catch
            {
                // A failure is recorded only on the log. The return value is read back from
                // oLog.IsSuccess, so a log that had already failed also returns false.
                oLog.ResponseCode = 33;
            }

            return oLog.IsSuccess;
        }

        protected bool Output(ExecuteArgs oArgs, TransactionLog oLog, out string sComponentError, out Exception oUndefinedError)
        {
            sComponentError = string.Empty;
            oUndefinedError = null;

            try
            {
                // True when this is the last record: with a count of 3, record 3 gives true and
                // record 2 gives false.
                bool lastPrint = oArgs.RecordCount <= oArgs.RecordNumber;

                int printReturnValue = m_oPrintController.Output(lastPrint, out sComponentError);

                // The controller's return value is negated, so -5 becomes response code 5.
                oLog.ResponseCode = -printReturnValue;

                if (oLog.IsSuccess)
                {
                    // The timestamp is taken only on success; if the controller has no value, the
                    // exception is caught below.
                    oLog.SetDateTime(m_oPrintController.LastPrintedSystemDateTime.Value);
                }
            }
            catch (Exception e)
            {
                oUndefinedError = e;
                // An unexpected exception is handed back through the out parameter for
                // NotifyExecuteFailed.
                oLog.ResponseCode = 62;
            }

            return oLog.IsSuccess;
        }

        protected void NotifyExecuteFailed(ExecuteArgs oArgs, TransactionLog oLog, string sComponentError, Exception oUndefinedError)
        {
            try
            {
                object[] attachments = null;
                // An exception takes priority over the component error text as the message
                // attachment; with neither, no attachment is passed.
                if (oUndefinedError != null)
                {
                    attachments = new object[] { oUndefinedError };
                }
                else if (!string.IsNullOrEmpty(sComponentError))
                {
                    attachments = new object[] { sComponentError };
                }

                string Message = ResponseCode.GetMessage(Response.FunctionType, oLog.ResponseCode, attachments);
                oLog.Message = Message;

                object[] arguments = new object[] { m_sReceivedMessage, oLog.Type, oLog.ID, oLog.RecordNo, oLog.ResponseCode, oLog.Message };
                EnumIncidentKeys eType;
                // Only the Output and MakeCommand function types have an incident key. Any other
                // type throws into the catch and is reported as UnexpectedIncident.
                switch (Response.FunctionType)
                {
                    case EnumFunctionType.Output:
                        eType = EnumIncidentKeys.NetworkWatchOutputExecuteFailed;
                        break;
                    case EnumFunctionType.MakeCommand:
                        eType = EnumIncidentKeys.NetworkWatchMakeCommandExecuteFailed;
                        break;
                    default:
                        throw new InvalidOperationException();
                }

                RootController.IncidentController.OnOccured(eType, arguments);
            }
            catch (Exception e)
            {
                // On failure the log's code and message are replaced, and the function-specific
                // incident is not raised.
                oUndefinedError = e;

                object[] attachments = new object[] { oUndefinedError };
                oLog.ResponseCode = 62;
                string Message = ResponseCode.GetMessage(Response.FunctionType, oLog.ResponseCode, attachments);
                oLog.Message = Message;

                // 未発見のエラー
                RootController.IncidentController.OnOccured(
                    EnumIncidentKeys.UnexpectedIncident, attachments);
            }
        }

        protected void SetPrintHistoryHandler()
        {
            // A history handler exists only when the history event-log type may be written;
            // WritePrintHistory checks for it before doing anything.
            bool bCanWrite = m_oRootController.ApplicationController.MLWatchSettings.ServiceSettings.CanWriteEventLog(
                PrintHistorySettings.EventLogType);
            if (bCanWrite)
            {
                m_oPrintController.PrintHistoryHandler = new PrintHistoryHandler();
            }
            else
            {
                m_oPrintController.PrintHistoryHandler = null;
            }
        }

        protected void WritePrintHistory(ExecuteArgs oArgs, TransactionLog oLog)
        {
            try
            {
                if (!m_oPrintController.HasPrintHistoryHandler)
                {
                    // 印刷履歴の制御インスタンスが存在しない場合はスキップ。
                    return;
                }

                // 印刷履歴のレコードに出力するメッセージ（バーコードデータ）を整形。
                List<string> printHistoryData = new List<string>();

                // 出力日時
                printHistoryData.Add(oLog.Date);
                // The entry columns follow the Add order: date, time, layout path, print quantity,
                // ID, record number, base date, then the input items and the printed design
                // values.
                printHistoryData.Add(oLog.Time);

                // レイアウトファイル
                printHistoryData.Add(m_sLayoutPath);

                // 印刷枚数
                printHistoryData.Add(m_oPrintController.LastPrintQty.Value.ToString());

                // トランザクション ID
                printHistoryData.Add(oLog.ID);

                // トランザクション開始からのレコード番号
                printHistoryData.Add(oLog.RecordNo.ToString());

                // 当日の日付
                printHistoryData.Add(m_oPrintController.LastPrintedBaseDateTime.Value.ToString("yyyy/MM/dd"));

                // 入力オブジェクトのデータ
                string[] dataItems = oArgs.RecordValue.RecordValue;
                // If either the record or the input-item map is null, the input-item columns are
                // left out, so entries can differ in column count.
                if (dataItems != null && m_oInputItemHistorys != null)
                {
                    foreach (var kvpItem in m_oInputItemHistorys)
                    {
                        string strValue = string.Empty;
                        // Keys are 1-based: key 1 reads dataItems[0]. A key beyond the record
                        // still adds an empty string, so the column stays in place.
                        var itemIndex = kvpItem.Key - 1;
                        if (0 <= itemIndex && itemIndex < dataItems.Length)
                        {
                            strValue = dataItems[itemIndex];
                        }
                        printHistoryData.Add(strValue);
                    }
                }

                // 印刷された入力オブジェクトのデータ
                var record = m_oPrintController.PrintHistoryHandler.DequeueRecord();
                // Takes the next record queued by the handler; its design values are appended
                // after the input items.
                if (record.DesignData.Any())
                {
                    printHistoryData.AddRange(record.DesignData.Select(item => item.Value));
                }

                // 印刷履歴のエントリを出力。
                string logText = LibString.MakeSeparatorText(printHistoryData, '\t', '"', true, false);
                // Entries are tab-separated, unlike the comma-separated print data.
                m_oRootController.ApplicationController.MLWatchSettings.PrintHistorySettings.WriteHistory(
                    m_oRootController.ApplicationController, logText);
            }
            catch (Exception e)
            {
                // 印刷履歴のエントリの出力エラー
                object[] attachments = new object[] { m_sReceivedMessage, oLog.Type, oLog.ID, oLog.RecordNo, e };
                // History failures are reported as incidents and never thrown back to the printing
                // loop.
                RootController.IncidentController.OnOccured(
                    EnumIncidentKeys.NetworkWatchPrintHistoryWriteEntryFailed, attachments);
            }
        }

        ///-------------------------------------------------------------------
        /// <summary>
        ///     レイアウトファイルの内容を検証します。</summary>
        ///-------------------------------------------------------------------
        private bool DoValidateLayoutFile()
        {
            #region レスポンス code:11 レイアウトファイル破損

            try
            {
                // The layout is loaded into the controller before the cache check, so a controller
                // failure lands in the catch as UndefinedError.
                m_oPrintController.SetLayout(m_sLayoutPath);

                FileData.MLFile oLayout = null;
                string sErrorMessage;
                // A file the cache cannot read, or one that is not a layout file, gives the same
                // numeric response code.
                if (!MLFileCacheController.GetMLFile(m_sLayoutPath, out oLayout, out sErrorMessage))
                {
                    Response.SetCode(11);
                    return false;
                }

                if (oLayout == null || oLayout.FileType != EnumFileType.Layout)
                {
                    Response.SetCode(11);
                    return false;
                }

                // Builds the 1-based input-item map that WritePrintHistory uses to choose which
                // data fields to log.
                m_oInputItemHistorys = InputLib.CreateSortedPrintHistoryInputObjectIds(oLayout.InputSettings.InputObjects, null);
            }
            catch (Exception e)
            {
                Response.SetCode(ResponseCode.UndefinedError, new object[] { e });
                return false;
            }

            #endregion

            return true;
        }

        /// <summary>
        /// Each setter checks the array length before indexing: "A,B" sets Cut and Darkness, while
        /// Speed and both offsets keep their settings.
        /// </summary>
        private void SetPrintSettingsCut(string[] oParams)
        {
            // 切取
            if (oParams != null && 0 < oParams.Length)
            {
                var stringValue = oParams[Const.PrintParamIndex.Cut];
                if (!string.IsNullOrEmpty(stringValue))
                {
                    m_oPrintSettings.Cut = stringValue;
                }
            }
            m_oPrintController.SetCut(m_oPrintSettings.Cut);
        }

        private void SetPrintSettingsDarkness(string[] oParams)
        {
            // 濃度
            if (oParams != null && 1 < oParams.Length)
            {
                var stringValue = oParams[Const.PrintParamIndex.Darkness];
                if (!string.IsNullOrEmpty(stringValue))
                {
                    m_oPrintSettings.Darkness = stringValue;
                }
            }
            m_oPrintController.SetDarkness(m_oPrintSettings.Darkness);
        }

        private void SetPrintSettingsSpeed(string[] oParams)
        {
            // 速度
            if (oParams != null && 2 < oParams.Length)
            {
                var stringValue = oParams[Const.PrintParamIndex.Speed];
                if (!string.IsNullOrEmpty(stringValue))
                {
                    m_oPrintSettings.Speed = stringValue;
                }
            }
            m_oPrintController.SetSpeed(m_oPrintSettings.Speed);
        }

        private void SetPrintSettingsOffset(string[] oParams)
        {
            // X
            if (oParams != null && 3 < oParams.Length)
            {
                var stringValue = oParams[Const.PrintParamIndex.OffsetX];
                if (!string.IsNullOrEmpty(stringValue))
                {
                    m_oPrintSettings.OffsetX = stringValue;
                }
            }
            // Y
            if (oParams != null && 4 < oParams.Length)
            {
                var stringValue = oParams[Const.PrintParamIndex.OffsetY];
                if (!string.IsNullOrEmpty(stringValue))
                {
                    m_oPrintSettings.OffsetY = stringValue;
                }
            }
            // Both offsets are sent in one call, even when only one was overridden.
            m_oPrintController.SetOffset(m_oPrintSettings.OffsetX, m_oPrintSettings.OffsetY);
        }

        ///-------------------------------------------------------------------
        /// <summary>
        ///     データ タイプを検証します。</summary>
        ///-------------------------------------------------------------------
        private bool DoValidateDataType(int MessageIndex)
        {
            #region レスポンスパラメータ Index:2-1 データ タイプ

            // Starts at Unknown so a failure leaves no stale type for DoValidatePrintData's
            // switch.
            m_eDataType = EnumDataType.Unknown;

            try
            {
                string stringValue = m_oReceivedMessage[MessageIndex];

                if (string.IsNullOrEmpty(stringValue))
                {
                    Response.SetCode(ResponseCode.DataTypeNotAssigned);
                    return false;
                }

                // Only "0" and "1" survive the switch below; any other non-empty text gives
                // DataTypeNotDefined.
                m_eDataType = ParseDataType(stringValue);

                switch (m_eDataType)
                {
                    case EnumDataType.CsvRecord:
                    case EnumDataType.CsvFile:
                        break;
                    default:
                        Response.SetCode(ResponseCode.DataTypeNotDefined);
                        return false;
                }
            }
            catch
            {
                Response.SetCode(ResponseCode.RequestInvalidFormat);
                return false;
            }

            #endregion

            return true;
        }

        ///-------------------------------------------------------------------
        /// <summary>
        ///     データファイルのパスを検証します。</summary>
        ///-------------------------------------------------------------------
        private bool DoValidateDataFilePath(string DataFileName)
        {
            #region レスポンスパラメータ Index:2-2 対象ファイルパス

            // Resolved the same way as the layout path, with ".csv" as the extension added to a
            // bare name and the data folder used as the base.
            m_sDataFilePath = DataFileName;

            try
            {
                // 拡張子がない場合は追加
                if (!System.IO.Path.HasExtension(m_sDataFilePath))
                {
                    m_sDataFilePath = System.IO.Path.ChangeExtension(m_sDataFilePath, ".csv");
                }

                // フルパスでない場合はフォルダパスの結合
                if (!System.IO.Path.IsPathRooted(m_sDataFilePath))
                {
                    // データフォルダパス取得
                    string folderPath = m_oRootController.ApplicationController.MLWatchSettings.NetworkWatchSettings.DataFolderPath;

                    // フルパスでない場合はフォルダパスの結合
                    m_sDataFilePath = LibString.GetRootedPathFromBaseFolder(folderPath, m_sDataFilePath);
                }

                // ファイルパス文字数制限
                if (NetworkWatchSettings.FilePathMaxLength < m_sDataFilePath.Length)
                {
                    // The limit applies to the full resolved path, including the data folder.
                    Response.SetCode(ResponseCode.DataValueFilePathOutOfRange);
                    return false;
                }

                // ファイルの存在確認
                if (!System.IO.File.Exists(m_sDataFilePath))
                {
                    Response.SetCode(ResponseCode.DataValueFileNotExists);
                    return false;
                }

                // ファイルサイズの確認
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(m_sDataFilePath);
                // A zero-byte file is rejected before any reading is attempted.
                if (fileInfo.Length < 1)
                {
                    Response.SetCode(ResponseCode.DataValueFileEmpty);
                    return false;
                }
            }
            catch
            {
                Response.SetCode(ResponseCode.RequestInvalidFormat);
                return false;
            }

            #endregion

            return true;
        }

        ///-------------------------------------------------------------------
        /// <summary>
        ///     データ レコードを検証します。</summary>
        ///-------------------------------------------------------------------
        private bool DoValidateDataRecord(string DataRecord)
        {
            #region レスポンスパラメータ Index:2-2 データ レコード

            // An inline value always produces exactly one record.
            m_oDataRecords = new List<PrintRecord>();

            try
            {
                // CSVデータ取得
                string[] oValueItems;
                // Parsed with comma delimiter and double-quote quoting; a false return and an
                // exception both give DataValueInvalidFormatRequest.
                if (!LibString.AnalyzeDelimitedText(DataRecord, ',', '"', true, false, out oValueItems))
                {
                    Response.SetCode(ResponseCode.DataValueInvalidFormatRequest);
                    return false;
                }

                m_oDataRecords.Add(new PrintRecord(oValueItems));
            }
            catch
            {
                Response.SetCode(ResponseCode.DataValueInvalidFormatRequest);
                return false;
            }

            #endregion

            return true;
        }

        ///-------------------------------------------------------------------
        /// <summary>
        ///     データファイルを検証します。</summary>
        ///-------------------------------------------------------------------
        private bool DoValidateDataFile()
        {
            // The whole file is read into this list before any printing, so memory use grows with
            // the file size.
            m_oDataRecords = new List<PrintRecord>();

            try
            {
                #region データフォルダに存在するデータファイル チェック（文字コードによって異なる）

                // The file encoding comes from the network-watch settings, so the same bytes can
                // give different field text under another setting.
                System.Text.Encoding encoding = RootController.ApplicationController.MLWatchSettings.NetworkWatchSettings.GetDataFileEncoding();

                using (CustomStreamReader reader = new CustomStreamReader(m_sDataFilePath, encoding))
                {
                    // The reader takes its delimiter, quote, quoted-field and trimming rules from
                    // DataValueFormat.
                    reader.DelimiteredCharacter = Function.FunctionBase.Const.DataValueFormat.DelimitedChar;
                    reader.QuotedCharacter = Function.FunctionBase.Const.DataValueFormat.QuotedChar;
                    reader.HasFieldsEnclosedInQuotes = Function.FunctionBase.Const.DataValueFormat.HasFieldsEnclosedInQuotes;
                    reader.TrimWhiteSpace = Function.FunctionBase.Const.DataValueFormat.IsTrimSpaceTab;
                    
                    while (!reader.EndOfData)
                    {
                        // トークンにより、指定されたスレッドが中止をリクエストしていることを確認します。
                        // ポーリング
                        try
                        {
                            // Checked before every line. Cancellation is caught here and reported
                            // as UndefinedError, not as the outer format error.
                            m_oStopToken.ThrowIfCancellationRequested();
                        }
                        catch (Exception e)
                        {
                            Response.SetCode(ResponseCode.UndefinedError, new object[] { e });
                            return false;
                        }

                        // CSVデータ取得
                        string[] oValueItems = reader.ReadFields();

                        // Each line becomes one record; a line the reader cannot split throws into
                        // the outer catch as DataValueInvalidFormatRequest.
                        m_oDataRecords.Add(new PrintRecord(oValueItems));
                    }
                }

                #endregion
            }
            catch
            {
                Response.SetCode(ResponseCode.DataValueInvalidFormatRequest);
                return false;
            }

            return true;
        }

        #endregion

        #region クラス

        /// <summary>
        /// Values are fixed by the constructor. Output compares RecordNumber with RecordCount to
        /// mark the last print, and SetPrnData and WritePrintHistory read RecordValue.
        /// </summary>
        protected class ExecuteArgs
        {
            public int RecordNumber
            {
                get;
                private set;
            }

            public int RecordCount
            {
                get;
                private set;
            }

            public PrintRecord RecordValue
            {
                get;
                private set;
            }

            public ExecuteArgs(int RecordNumber, int RecordCount, PrintRecord RecordValue)
            {
                this.RecordNumber = RecordNumber;
                this.RecordCount = RecordCount;
                this.RecordValue = RecordValue;
            }

        }

        #endregion
    }
}
