/*
 * Answers a status request for one record of a transaction log. It shares request checking with
 * GetCommand: three fields give the function, an ID that resolves the log files, and a record
 * number. Execute only loads the log, so the whole outcome is the response code set by
 * GetStatusBase.LoadTransactionLog, and no payload is added. The reply has five tab-separated
 * fields ending in a Dummy field. After the reply is taken the instance disposes itself, and
 * OutputEventLog raises a success or failure incident.
 */
using TELRIVIA.MLV5.MLWatchLibrary.Incident;
using TELRIVIA.MLV5.MLWatchLibrary.Network.Response;

namespace TELRIVIA.MLV5.MLWatchLibrary.Network.Function
{
    internal class GetStatus : GetStatusBase
    {
        private static class PrivateConst
        {
            /// <summary>
            /// Number of request fields checked by DoValidateMessageCount.
            /// </summary>
            public const int ReceiveMessageCount = 3;
            public const int SendMessageCount = 5;

            public static class ReceiveMessageIndex
            {
                public const int Function = 0;
                public const int ID = 1;
                public const int RecordNumber = 2;
            }

            /// <summary>
            /// Reply field positions; Dummy fills the fifth slot that GetCommand uses for command
            /// data.
            /// </summary>
            public static class SendMessageIndex
            {
                public const int Function = 0;
                public const int ResponseCode = 1;
                public const int ID = 2;
                public const int RecordNumber = 3;
                public const int Dummy = 4;
            }
        }

        private bool m_bIsDisposed;

        public GetStatus(string FunctionTypeString)
        {
            m_oResponse = new GetStatusResponse(FunctionTypeString);
        }
        ~GetStatus()
        {
            Dispose(false);
        }

        private GetStatusResponse GetStatusResponse => m_oResponse as GetStatusResponse;

        public override void ParseReceivedMessage()
        {
            if (!DoValidateMessageCount(PrivateConst.ReceiveMessageCount)) return;
            if (!DoValidateIdNumber(PrivateConst.ReceiveMessageIndex.ID, out m_oLogFiles)) return;
            // Any false result ends parsing early; the out values are the state LoadTransactionLog
            // reads in Execute.
            if (!DoValidateRecordNumber(PrivateConst.ReceiveMessageIndex.RecordNumber, m_oLogFiles, out m_nRecordNumber, out m_nRecordCount)) return;
        }

        public override void Execute()
        {
            // The return value is ignored because nothing follows the load; the result is already
            // recorded on the response.
            LoadTransactionLog();
        }

        public override string GetSendMessage()
        {
            var oResp = GetStatusResponse;
            return LibString.MakeSeparatorText(new string[]
            {
                oResp.FunctionTypeString,
                oResp.CodeText,
                oResp.IDText,
                oResp.RecordNumberText,
                oResp.Dummy,
            }, '\t', '"', false, false);
        }

        public override void OnGotSendMessage()
        {
            Dispose();
        }

        public override void OutputEventLog()
        {
            // Reads the same response object through the base Response property, cast to
            // GetStatusResponse.
            var oResp = Response as GetStatusResponse;
            if (oResp.IsSuccess)
            {
                object[] oParam = new object[]
                {
                    m_sReceivedMessage,
                    oResp.FunctionTypeString,
                    oResp.IDText,
                    oResp.RecordNumberText,
                    oResp.CodeText,
                };
                m_oRootController.IncidentController.OnOccured(EnumIncidentKeys.NetworkWatchGetStatusResponseSuccessed, oParam);
            }
            else
            {
                // On failure the response message is added as a sixth incident parameter.
                object[] oParam = new object[]
                {
                    m_sReceivedMessage,
                    oResp.FunctionTypeString,
                    oResp.IDText,
                    oResp.RecordNumberText,
                    oResp.CodeText,
                    oResp.Message,
                };
                m_oRootController.IncidentController.OnOccured(EnumIncidentKeys.NetworkWatchGetStatusResponseFailed, oParam);
            }
        }

        protected override void Dispose(bool bDisposing)
        {
            // The flag records only the first call, while base.Dispose runs on every call.
            if (m_bIsDisposed)
            {
                base.Dispose(bDisposing);
                return;
            }
            m_bIsDisposed = true;
            base.Dispose(bDisposing);
        }
    }
}
