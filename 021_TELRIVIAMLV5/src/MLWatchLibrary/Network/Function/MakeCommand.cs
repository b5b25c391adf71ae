/*
 * Builds printer command output for each data record of a request and saves one transaction log
 * per record, which GetStatus and GetCommand later read back. ParseReceivedMessage publishes an ID
 * and validates the layout, printer, print parameters, data and command type; only a fully valid
 * request marks the background work Unstarted. Execute then writes either one shared command file
 * for all records or one file per record, running the per-record Execute for each. The reply and
 * the background work may finish in either order, so OnGotSendMessage and the finally block of
 * Execute both check shared state under m_oSyncObject, and the one that finishes second disposes.
 */
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.MLWatchLibrary.Incident;
using TELRIVIA.MLV5.MLWatchLibrary.Network.Data;
using TELRIVIA.MLV5.MLWatchLibrary.Network.Response;
using System;
using System.IO;

namespace TELRIVIA.MLV5.MLWatchLibrary.Network.Function
{
    internal class MakeCommand : OutputBase
    {
        private static class PrivateConst
        {
            /// <summary>
            /// Six request fields: function, layout file, data type, data value, print parameters
            /// and command type.
            /// </summary>
            public const int ReceiveMessageCount = 6;
            public const int SendMessageCount = 5;

            public static class ReceiveMessageIndex
            {
                public const int Function = 0;
                public const int LayoutFile = 1;
                public const int DataType = 2;
                public const int DataValue = 3;
                public const int PrintParam = 4;
                public const int CommandType = 5;
            }

            /// <summary>
            /// Reply field positions; the fourth field carries the record count rather than a
            /// record number.
            /// </summary>
            public static class SendMessageIndex
            {
                public const int Function = 0;
                public const int ResponseCode = 1;
                public const int ID = 2;
                public const int RecordCount = 3;
                public const int Dummy = 4;
            }
        }

        /// <summary>
        /// Per-record arguments, extended with the command file path and any exception raised while
        /// preparing that path, so the record's transaction log can still be written with an error
        /// code.
        /// </summary>
        private class MakeCommandExecuteArgs : ExecuteArgs
        {
            public MakeCommandExecuteArgs(string CommandFilePath, Exception InvokerException, int RecordNumber, int RecordCount, PrintRecord RecordValue) : base(RecordNumber, RecordCount, RecordValue)
            {
                this.CommandFilePath = CommandFilePath;
                this.InvokerException = InvokerException;
            }

            public string CommandFilePath { get; private set; }
            public Exception InvokerException { get; private set; }
        }

        private bool m_bIsDisposed;
        /// <summary>
        /// Guards m_eBackgroundStatus and m_bIsAlreadySendMessage, so the decision to dispose sees
        /// both values together.
        /// </summary>
        private object m_oSyncObject;
        /// <summary>
        /// Set once the reply has been taken; Execute disposes at its end only when this is already
        /// true.
        /// </summary>
        private bool m_bIsAlreadySendMessage;
        /// <summary>
        /// Starts as Invalid, becomes Unstarted after a fully valid parse, Running during Execute
        /// and Stopped when Execute ends.
        /// </summary>
        private EnumBackgroundStatus m_eBackgroundStatus;
        private EnumCommandType m_eCommandType;
        /// <summary>
        /// Raw command type text from the request, stored in each transaction log so GetCommand can
        /// parse it again.
        /// </summary>
        private string m_sCommandTypeText;

        public MakeCommand(string FunctionTypeString)
        {
            m_oResponse = new MakeCommandResponse(FunctionTypeString);
            m_oSyncObject = new object();
            m_eBackgroundStatus = EnumBackgroundStatus.Invalid;
        }
        ~MakeCommand()
        {
            Dispose(false);
        }

        private MakeCommandResponse MakeCommandResponse => m_oResponse as MakeCommandResponse;

        public override void Initialize(RootControllerBase RootController)
        {
            base.Initialize(RootController);
        }

        public override void ParseReceivedMessage()
        {
            var oResp = MakeCommandResponse;
            // A false result from this or any later step ends parsing and leaves the background
            // status Invalid.
            if (!PublishIdNumber()) return;
            if (!DoValidateMessageCount(PrivateConst.ReceiveMessageCount)) return;
            if (!DoValidateLayoutFile(PrivateConst.ReceiveMessageIndex.LayoutFile)) return;
            // Command output is refused on a color printer with code 14,
            // LayoutNotAvailableColorMakeCommand.
            if (m_oPrintController.IsColorPrinter())
            {
                oResp.SetCode(ResponseCode.LayoutNotAvailableColorMakeCommand);
                return;
            }
            if (!DoValidatePrintParameter(PrivateConst.ReceiveMessageIndex.PrintParam)) return;
            if (!DoValidatePrintData(PrivateConst.ReceiveMessageIndex.DataType, PrivateConst.ReceiveMessageIndex.DataValue)) return;
            // The record count is set before the command type check, so the reply for a rejected
            // command type still carries the number of records read.
            oResp.RecordCount = m_oDataRecords.Count;
            if (!DoValidateCommandType()) return;
            lock (m_oSyncObject)
            {
                m_eBackgroundStatus = EnumBackgroundStatus.Unstarted;
            }
        }

        public override void Execute()
        {
            try
            {
                // base.Execute runs before the status becomes Running; if anything throws, the
                // finally block still marks Stopped.
                base.Execute();
                lock (m_oSyncObject)
                {
                    m_eBackgroundStatus = EnumBackgroundStatus.Running;
                }
                if (IsExecuteRecord())
                {
                    ExecuteEachRecord();
                }
                else
                {
                    ExecuteEachRequested();
                }
            }
            finally
            {
                // If the reply has already gone out, this block disposes. Otherwise
                // OnGotSendMessage decides later through IsBackgroundFinished.
                lock (m_oSyncObject)
                {
                    m_eBackgroundStatus = EnumBackgroundStatus.Stopped;
                    if (m_bIsAlreadySendMessage)
                    {
                        Dispose();
                    }
                }
            }
        }

        public override string GetSendMessage()
        {
            var oResp = MakeCommandResponse;
            return LibString.MakeSeparatorText(new string[]
            {
                oResp.FunctionTypeString,
                oResp.CodeText,
                oResp.IDText,
                oResp.RecordCountText,
                oResp.Dummy,
            }, '\t', '"', false, false);
        }

        public override void OnGotSendMessage()
        {
            lock (m_oSyncObject)
            {
                m_bIsAlreadySendMessage = true;
                // When the background work has not finished, disposal is left to the finally block
                // of Execute.
                if (IsBackgroundFinished(m_eBackgroundStatus)) Dispose();
            }
        }

        public override void OutputEventLog()
        {
            var oResp = MakeCommandResponse;
            if (oResp.IsSuccess)
            {
                object[] oParam = new object[]
                {
                    m_sReceivedMessage,
                    oResp.FunctionTypeString,
                    oResp.IDText,
                    oResp.RecordCountText,
                    oResp.CodeText,
                };
                m_oRootController.IncidentController.OnOccured(EnumIncidentKeys.NetworkWatchMakeCommandResponseSuccessed, oParam);
            }
            else
            {
                // On failure the response message is added as a sixth incident parameter.
                object[] oParam = new object[]
                {
                    m_sReceivedMessage,
                    oResp.FunctionTypeString,
                    oResp.IDText,
                    oResp.RecordCountText,
                    oResp.CodeText,
                    oResp.Message,
                };
                m_oRootController.IncidentController.OnOccured(EnumIncidentKeys.NetworkWatchMakeCommandResponseFailed, oParam);
            }
        }

        protected override void Dispose(bool bDisposing)
        {
            if (m_bIsDisposed)
            {
                base.Dispose(bDisposing);
                return;
            }
            m_bIsDisposed = true;
            base.Dispose(bDisposing);
        }

        /// <summary>
        /// Reads the sixth request field and accepts only the four known command types. An empty
        /// field gives CommandTypeNotAssigned, any other parsed type gives CommandTypeNotDefined,
        /// and an exception while reading or parsing gives RequestInvalidFormat.
        /// </summary>
        private bool DoValidateCommandType()
        {
            m_eCommandType = EnumCommandType.Unknown;
            m_sCommandTypeText = string.Empty;
            try
            {
                m_sCommandTypeText = m_oReceivedMessage[PrivateConst.ReceiveMessageIndex.CommandType];
                if (string.IsNullOrEmpty(m_sCommandTypeText))
                {
                    Response.SetCode(ResponseCode.CommandTypeNotAssigned);
                    return false;
                }
                m_eCommandType = ParseCommandType(m_sCommandTypeText);
                switch (m_eCommandType)
                {
                    case EnumCommandType.FileEachRequested:
                    case EnumCommandType.FileEachRecord:
                    case EnumCommandType.CommamdBinary:
                    case EnumCommandType.CommamdBase64:
                        return true;
                    default:
                        Response.SetCode(ResponseCode.CommandTypeNotDefined);
                        return false;
                }
            }
            catch (Exception)
            {
                Response.SetCode(ResponseCode.RequestInvalidFormat);
                return false;
            }
        }

        /// <summary>
        /// FileEachRequested writes all records into one file; the other three types write one file
        /// per record.
        /// </summary>
        private bool IsExecuteRecord()
        {
            switch (m_eCommandType)
            {
                case EnumCommandType.FileEachRequested: return false;
                case EnumCommandType.FileEachRecord: return true;
                case EnumCommandType.CommamdBinary: return true;
                case EnumCommandType.CommamdBase64: return true;
                default: throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Writes every record into a single command file whose path is built with record number 0
        /// and the total record count.
        /// </summary>
        private void ExecuteEachRequested()
        {
            if (m_oDataRecords == null) return;
            int nRecordCount = m_oDataRecords.Count;
            string sCommandFilePath = string.Empty;
            // Errors from building the path or creating its directory are not thrown. They are
            // passed to each record's Execute, which logs UndefinedError for that record.
            Exception oInvokerException = null;
            try
            {
                sCommandFilePath = Network.Data.Command.GetFilePath(RootController.ApplicationController.MLWatchSettings.NetworkWatchSettings.CommandFolderPath, Response.ID, 0, nRecordCount, m_eCommandType);
            }
            catch (Exception e)
            {
                oInvokerException = e;
            }
            try
            {
                if (!string.IsNullOrEmpty(sCommandFilePath))
                {
                    string sDirectory = Path.GetDirectoryName(sCommandFilePath);
                    if (!Directory.Exists(sDirectory)) Directory.CreateDirectory(sDirectory);
                }
            }
            catch (Exception e)
            {
                oInvokerException = e;
            }
            try
            {
                string sOpenedFilePath;
                // The file stays open across all records and is closed in the finally block,
                // including after cancellation.
                m_oPrintController.OpenFile(sCommandFilePath, true, out sOpenedFilePath);
                for (int n = 0; n < m_oDataRecords.Count; n++)
                {
                    if (m_oStopToken != null)
                    {
                        // Cancellation stops before the next record; records already executed keep
                        // their saved logs.
                        if (m_oStopToken.IsCancellationRequested) return;
                    }
                    PrintRecord oRecValue = m_oDataRecords[n];
                    // Record numbers in the logs are 1-based: the first data record is record 1 of
                    // nRecordCount.
                    int nRecordNumber = n + 1;
                    MakeCommandExecuteArgs oArgs = new MakeCommandExecuteArgs(sCommandFilePath, oInvokerException, nRecordNumber, nRecordCount, oRecValue);
                    Execute(oArgs);
                }
            }
            finally
            {
                m_oPrintController.Close();
            }
        }

        /// <summary>
        /// Writes one command file per record, each path built from that record's number and the
        /// total count, with the same capture of path and directory errors as the shared-file
        /// variant.
        /// </summary>
        private void ExecuteEachRecord()
        {
            if (m_oDataRecords == null) return;
            int nRecordCount = m_oDataRecords.Count;
            for (int n = 0; n < m_oDataRecords.Count; n++)
            {
                if (m_oStopToken != null)
                {
                    if (m_oStopToken.IsCancellationRequested) return;
                }
                PrintRecord oRecValue = m_oDataRecords[n];
                int nRecordNumber = n + 1;
                string sCommandFilePath = string.Empty;
                Exception oInvokerException = null;
                try
                {
                    sCommandFilePath = Network.Data.Command.GetFilePath(RootController.ApplicationController.MLWatchSettings.NetworkWatchSettings.CommandFolderPath, Response.ID, nRecordNumber, nRecordCount, m_eCommandType);
                }
                catch (Exception e)
                {
                    oInvokerException = e;
                }
                try
                {
                    if (!string.IsNullOrEmpty(sCommandFilePath))
                    {
                        string sDirectory = Path.GetDirectoryName(sCommandFilePath);
                        if (!Directory.Exists(sDirectory)) Directory.CreateDirectory(sDirectory);
                    }
                }
                catch (Exception e)
                {
                    oInvokerException = e;
                }
                try
                {
                    string sOpenedFilePath;
                    m_oPrintController.OpenFile(sCommandFilePath, true, out sOpenedFilePath);
                    MakeCommandExecuteArgs oArgs = new MakeCommandExecuteArgs(sCommandFilePath, oInvokerException, nRecordNumber, nRecordCount, oRecValue);
                    Execute(oArgs);
                }
                finally
                {
                    m_oPrintController.Close();
                    // For the Binary and Base64 types, the file is deleted after closing whether
                    // or not the record succeeded; on success its content was already copied into
                    // the transaction log.
                    if (IsCopyCommandToLog())
                    {
                        Library.DeleteFile(sCommandFilePath);
                    }
                }
            }
        }

        /// <summary>
        /// Runs one record and always ends by saving its transaction log, which holds the command
        /// type text and the final response code.
        /// </summary>
        private void Execute(MakeCommandExecuteArgs oArgs)
        {
            TransactionLog oLog = new TransactionLog(Response.FunctionTypeString, Response.ID, oArgs.RecordNumber);
            oLog.CommandType = m_sCommandTypeText;
            string sLabelFilePathOnPrinter = string.Empty;
            Exception oUndefinedError = null;
            try
            {
                // A path or directory error from the caller fails the record without producing any
                // output.
                if (oArgs.InvokerException != null)
                {
                    oUndefinedError = oArgs.InvokerException;
                    oLog.ResponseCode = ResponseCode.UndefinedError;
                    return;
                }
                // On a false result from SetPrnData the record stops here, and the finally block
                // still handles notification and saving.
                if (!SetPrnData(oArgs, oLog))
                {
                    return;
                }
                SetPrintHistoryHandler();
                Output(oArgs, oLog, out sLabelFilePathOnPrinter, out oUndefinedError);
            }
            finally
            {
                // The print controller is closed before the command file is read back into the
                // log.
                if (oLog.IsSuccess && IsCopyCommandToLog())
                {
                    m_oPrintController.Close();
                    // A failed copy sets UndefinedError on the log before the success check below.
                    // The out parameter replaces whatever Output put in oUndefinedError with the
                    // copy's own result.
                    CopyCommandToLog(oArgs, oLog, out oUndefinedError);
                }
                if (oLog.IsSuccess)
                {
                    WritePrintHistory(oArgs, oLog);
                }
                else
                {
                    NotifyExecuteFailed(oArgs, oLog, sLabelFilePathOnPrinter, oUndefinedError);
                }
                // The record count is saved with the log; GetStatusBase passes the same count to
                // TransactionLog.Exists and Load.
                TrySaveTransactionLog(oLog, oArgs.RecordCount);
            }
        }

        /// <summary>
        /// Only the Binary and Base64 types store the command file content in the transaction log.
        /// </summary>
        private bool IsCopyCommandToLog()
        {
            switch (m_eCommandType)
            {
                case EnumCommandType.FileEachRequested: 
                case EnumCommandType.FileEachRecord: 
                    return false;
                case EnumCommandType.CommamdBinary: 
                case EnumCommandType.CommamdBase64:
                    return true;
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Reads the whole command file into memory and stores it on the log as Base64. Any failure
        /// sets UndefinedError on the log and hands back the exception.
        /// </summary>
        private void CopyCommandToLog(MakeCommandExecuteArgs oArgs, TransactionLog oLog, out Exception oUndefinedError)
        {
            oUndefinedError = null;
            try
            {
                using (FileStream oStream = new FileStream(oArgs.CommandFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // Reads in chunks of 1048576 bytes and grows the array after each read. For
                    // example, reads of 1048576, 1048576 and 524288 bytes build a 2621440-byte
                    // array before a read of 0 ends the loop.
                    int BUFFER_LENGTH = 1048576;
                    byte[] bytesData = new byte[0];
                    byte[] buffer = new byte[BUFFER_LENGTH];
                    int nRead = 0;
                    while (true)
                    {
                        nRead = oStream.Read(buffer, 0, buffer.Length);
                        if (nRead == 0) break;
                        byte[] bytesNew = new byte[bytesData.Length + nRead];
                        Array.Copy(bytesData, bytesNew, bytesData.Length);
                        Array.Copy(buffer, 0, bytesNew, bytesData.Length, nRead);
                        bytesData = bytesNew;
                    }
                    // Base64 turns n bytes into 4·ceil(n/3) characters, for example 3 bytes into
                    // 4. The decode that follows discards its result; only an exception from it
                    // matters, and that goes to the catch.
                    oLog.Command = Convert.ToBase64String(bytesData);
                    Convert.FromBase64String(oLog.Command);
                }
            }
            catch (Exception e)
            {
                oUndefinedError = e;
                oLog.ResponseCode = ResponseCode.UndefinedError;
            }
        }
    }
}
