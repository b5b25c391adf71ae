/*
 * Shared base for the two functions that read back a stored transaction log. A subclass's
 * ParseReceivedMessage fills m_oLogFiles, m_nRecordNumber and m_nRecordCount. LoadTransactionLog
 * then reads those fields to find and load the log, copies its record number onto the response and
 * sets the response code. The default overrides reply with the function type alone and report an
 * undefined request, so a subclass has to override them to do real work.
 */
using TELRIVIA.MLV5.MLWatchLibrary.Incident;
using TELRIVIA.MLV5.MLWatchLibrary.Network.Data;
using TELRIVIA.MLV5.MLWatchLibrary.Network.Response;
using System;
using System.IO;

namespace TELRIVIA.MLV5.MLWatchLibrary.Network.Function
{
    internal abstract class GetStatusBase : FunctionBase
    {
        protected string[] m_oLogFiles;
        protected int m_nRecordNumber;
        protected int m_nRecordCount;
        /// <summary>
        /// The last log loaded by LoadTransactionLog, or null when none was loaded; GetCommand
        /// reads it afterwards.
        /// </summary>
        protected TransactionLog m_oTransactionLog;

        private bool m_bIsDisposed;

        public GetStatusBase()
        {
        }
        ~GetStatusBase()
        {
            Dispose(false);
        }

        public override void Initialize(RootControllerBase RootController)
        {
            base.Initialize(RootController);
        }

        public override void ParseReceivedMessage()
        {
        }

        public override void Execute()
        {
        }

        public override string GetSendMessage()
        {
            return Response.FunctionTypeString;
        }

        public override void OnGotSendMessage()
        {
            Dispose();
        }

        public override void OutputEventLog()
        {
            m_oRootController.IncidentController.OnOccured(EnumIncidentKeys.NetworkWatchUndefinedRequest, new object[] { m_sReceivedMessage });
        }

        protected bool LoadTransactionLog()
        {
            m_oTransactionLog = null;
            // A record number below 1 means scanning every record. For example, number 0 with
            // count 5 scans records 1 to 5, while number 2 scans only record 2.
            int nRecordNumberStart = m_nRecordNumber < 1 ? 1 : m_nRecordNumber;
            int nRecordNumberLast = m_nRecordNumber < 1 ? m_nRecordCount : m_nRecordNumber;
            for (int n = nRecordNumberStart; n <= nRecordNumberLast; n++)
            {
                try
                {
                    if (m_oStopToken != null)
                    {
                        // Cancellation is thrown as OperationCanceledException, which the general
                        // catch below turns into UndefinedError.
                        if (m_oStopToken.IsCancellationRequested) throw new OperationCanceledException();
                    }
                    // Missing records are skipped. Each load replaces the previous one, so the
                    // highest-numbered record that exists and loads is the one kept.
                    if (!TransactionLog.Exists(Response.ID, n, m_nRecordCount)) continue;
                    m_oTransactionLog = TransactionLog.Load(Response.ID, n, m_nRecordCount);
                    if (Response is GetStatusResponse)
                    {
                        (Response as GetStatusResponse).RecordNumber = m_oTransactionLog.RecordNo;
                    }
                    else if (Response is GetCommandResponse)
                    {
                        (Response as GetCommandResponse).RecordNumber = m_oTransactionLog.RecordNo;
                    }
                }
                catch (IOException) { continue; }
                catch (Exception e)
                {
                    // An IOException only skips that record and keeps any earlier load; any other
                    // exception ends the scan with UndefinedError and the exception as parameter.
                    Response.SetCode(ResponseCode.UndefinedError, new object[] { e });
                    return Response.IsSuccess;
                }
            }
            string sFunction;
            // The function code passed to SetCode depends on the subclass; any other subclass
            // throws here.
            if (this is GetStatus)
                sFunction = "OP";
            else if (this is GetCommand)
                sFunction = "MC";
            else
                throw new InvalidOperationException();
            Response.SetCode(m_oTransactionLog, sFunction);
            return Response.IsSuccess;
        }
    }
}
