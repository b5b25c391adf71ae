/*
 * Answers a request for the command data stored in a transaction log. ParseReceivedMessage checks
 * the three request fields and, through GetStatusBase, fills the log file list, record number and
 * record count. Execute then loads the matching transaction log and, only if that left the
 * response successful, copies the stored command into the response. GetSendMessage builds the
 * tab-separated reply, whose last field is CommandData1, while binary payloads are handed out
 * separately through GetCommandData2. Once the reply has been taken, OnGotSendMessage disposes the
 * instance, and OutputEventLog reports success or failure as an incident.
 */
using TELRIVIA.MLV5.MLWatchLibrary.Incident;
using TELRIVIA.MLV5.MLWatchLibrary.Network.Data;
using TELRIVIA.MLV5.MLWatchLibrary.Network.Response;
using System;

namespace TELRIVIA.MLV5.MLWatchLibrary.Network.Function
{
    internal class GetCommand : GetStatusBase
    {
        private static class PrivateConst
        {
            /// <summary>
            /// Field count handed to DoValidateMessageCount for the request: function, ID and
            /// record number.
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
            /// Reply field positions, matching the order of the array built in GetSendMessage.
            /// </summary>
            public static class SendMessageIndex
            {
                public const int Function = 0;
                public const int ResponseCode = 1;
                public const int ID = 2;
                public const int RecordNumber = 3;
                public const int CommandData1 = 4;
            }
        }

        private bool m_bIsDisposed;

        public GetCommand(string FunctionTypeString)
        {
            m_oResponse = new GetCommandResponse(FunctionTypeString);
        }
        ~GetCommand()
        {
            Dispose(false);
        }

        /// <summary>
        /// Typed view of the shared response; the constructor stores a GetCommandResponse in
        /// m_oResponse, so the as-cast yields it.
        /// </summary>
        private GetCommandResponse GetCommandResponse => m_oResponse as GetCommandResponse;

        public override void ParseReceivedMessage()
        {
            if (!DoValidateMessageCount(PrivateConst.ReceiveMessageCount)) return;
            // Any false result ends parsing early; the out values become the state
            // LoadTransactionLog reads in Execute.
            if (!DoValidateIdNumber(PrivateConst.ReceiveMessageIndex.ID, out m_oLogFiles)) return;
            if (!DoValidateRecordNumber(PrivateConst.ReceiveMessageIndex.RecordNumber, m_oLogFiles, out m_nRecordNumber, out m_nRecordCount)) return;
        }

        public override void Execute()
        {
            // LoadTransactionLog returns Response.IsSuccess, so command data is only filled when
            // the log load left the response successful.
            if (!LoadTransactionLog()) return;
            SetCommandData();
        }

        public override string GetSendMessage()
        {
            var oResp = GetCommandResponse;
            return LibString.MakeSeparatorText(new string[]
            {
                oResp.FunctionTypeString,
                oResp.CodeText,
                oResp.IDText,
                oResp.RecordNumberText,
                oResp.CommandData1,
            }, '\t', '"', false, false);
        }

        /// <summary>
        /// Raw bytes decoded for the binary command type; null for the other types or after an
        /// error in SetCommandData.
        /// </summary>
        public byte[] GetCommandData2()
        {
            return GetCommandResponse.CommandData2;
        }

        public override void OnGotSendMessage()
        {
            Dispose();
        }

        public override void OutputEventLog()
        {
            var oResp = GetCommandResponse;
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
                m_oRootController.IncidentController.OnOccured(EnumIncidentKeys.NetworkWatchGetCommandResponseSuccessed, oParam);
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
                m_oRootController.IncidentController.OnOccured(EnumIncidentKeys.NetworkWatchGetCommandResponseFailed, oParam);
            }
        }

        protected override void Dispose(bool bDisposing)
        {
            // The flag is set only on the first call, but base.Dispose runs on every call, so
            // repeated calls are left to the base class.
            if (m_bIsDisposed)
            {
                base.Dispose(bDisposing);
                return;
            }
            m_bIsDisposed = true;
            base.Dispose(bDisposing);
        }

        private void SetCommandData()
        {
            var oResp = GetCommandResponse;
            try
            {
                // Nothing is filled when loading already failed or no log record was loaded.
                if (Response.IsFailed) return;
                if (m_oTransactionLog == null) return;
                // The command type text was stored in the log by MakeCommand, and its parsed value
                // picks how the payload is returned.
                switch (ParseCommandType(m_oTransactionLog.CommandType))
                {
                    case EnumCommandType.FileEachRecord:
                    // File-based types keep no command in the log, so both payload fields are left
                    // empty.
                    case EnumCommandType.FileEachRequested:
                        {
                            oResp.CommandData1 = string.Empty;
                            oResp.CommandData2 = null;
                            break;
                        }
                    case EnumCommandType.CommamdBase64:
                        {
                            // The stored Base64 text goes into the reply unchanged.
                            oResp.CommandData1 = m_oTransactionLog.Command;
                            oResp.CommandData2 = null;
                            break;
                        }
                    case EnumCommandType.CommamdBinary:
                        {
                            // The Base64 text is decoded to bytes and the reply carries only their
                            // count; for example, 4 stored characters that decode to 3 bytes give
                            // CommandData1 "3".
                            oResp.CommandData2 = Convert.FromBase64String(m_oTransactionLog.Command);
                            oResp.CommandData1 = oResp.CommandData2.Length.ToString();
                            break;
                        }
                    default:
                        throw new InvalidOperationException();
                }
            }
            catch (Exception e)
            {
                // Invalid Base64 text or an unknown type ends up here; the exception becomes the
                // message parameter, and both payload fields are cleared.
                oResp.SetCode(ResponseCode.UndefinedError, new object[] { e });
                oResp.CommandData1 = string.Empty;
                oResp.CommandData2 = null;
            }
        }
    }
}
