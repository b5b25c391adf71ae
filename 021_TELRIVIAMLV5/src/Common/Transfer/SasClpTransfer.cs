/*
 * Wraps ClpApi printer and print-job calls on top of SasTransfer. Each session-based method first
 * checks the session id and looks up the authenticate response stored for the calling thread id.
 * It then builds a request from the transfer settings, the device info and that access token, and
 * sends it through a new ClpApi tagged with the thread id. The session id works as a chain: the
 * caller passes the current one in and gets the response's NextSessionId back through the out
 * parameter for its next call. The class enforces no order between calls, and Passcode and
 * UploadFile send neither token nor session id.
 */
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Transfer.Data;
using TELRIVIA.MLV5.Common.Transfer.Sas;
using TELRIVIA.MLV5.Common.Transfer.SasClp;
using System;
using System.Collections.Generic;
using System.Net;

namespace TELRIVIA.MLV5.Common.Transfer
{
    /// <summary>
    /// Declares no fields of its own; mDctAuthenticateResponse, SASTransferSettings and mDeviceInfo
    /// are not declared here, so they come from SasTransfer and are shared by every method below.
    /// </summary>
    public class SasClpTransfer : SasTransfer
    {
        #region "Constructor"

        /// <summary>
        /// Hands the connection, proxy and device settings straight to SasTransfer; nothing else is
        /// set up, so all request-building state lives in the base class.
        /// </summary>
        public SasClpTransfer(SASConnectionSettings value, ProxyInfoSettings proxy, DeviceInfo deviceInfo)
            : base(value, proxy, deviceInfo)
        {
        }

        #endregion

        #region "Method"

        /// <summary>
        /// Returns null when no response is stored for threadId; every session-based method below
        /// turns that null into an InvalidOperationException.
        /// </summary>
        public AuthenticateResponse GetAuthenticateResponse(string threadId)
        {
            AuthenticateResponse response = null;

            if (mDctAuthenticateResponse.ContainsKey(threadId))
            {
                // Runs only after ContainsKey succeeds, and keeps the value of the entry whose key
                // equals threadId by case-sensitive ordinal string comparison; if no key matches
                // that way, null is returned.
                foreach (var data in mDctAuthenticateResponse)
                {
                    if (threadId.Equals(data.Key))
                    {
                        response = data.Value;
                    }
                }
            }
            return response;
        }

        #region "Method.Printer"

        public PrintersResponse GetPrinterList(string threadId, string sessionId, out string nextSessionId, int groupId = 0, int includeChildGroup = 0)
        {
            // The session id is checked before the token lookup, so a blank or whitespace session
            // id raises ArgumentNullException even for a thread that has no authenticate response;
            // every session-based method here keeps this order.
            if (string.IsNullOrWhiteSpace(sessionId))
            { throw new ArgumentNullException(nameof(sessionId)); }

            AuthenticateResponse authenticateResopnse = GetAuthenticateResponse(threadId);

            if (authenticateResopnse == null)
            { throw new InvalidOperationException(); }

            // Gives the out parameter a value before anything is sent; on a normal return it is
            // overwritten by the response's NextSessionId.
            nextSessionId = string.Empty;

            PrintersRequest request = new PrintersRequest();

            request.SetValues(SASTransferSettings, mDeviceInfo);
            request.AccessToken = authenticateResopnse.AccessToken;
            request.SessionId = sessionId;
            request.group_id = groupId;
            request.include_child_group = includeChildGroup;

            // A new ClpApi is created per call and tagged with the caller's thread id; no client
            // is kept between calls.
            ClpApi clpApi = new ClpApi();

            // ThreadId
            clpApi.ThreadId = threadId;

            PrintersResponse response = null;

            // groupId chooses the request shape. A non-zero value sends the PrintersRequest with
            // group_id and include_child_group. The default 0 sends a plain Sas.Request carrying
            // only the settings, the access token and the session id. For example, groupId 0 with
            // includeChildGroup 1 posts the plain request, and the 1 is not carried by anything
            // that is sent.
            if (groupId != 0)
            {
                response = clpApi.Printers(request);
            }
            else
            {
                Request request2 = new TELRIVIA.MLV5.Common.Transfer.Sas.Request();
                request2.SetValues(SASTransferSettings, mDeviceInfo);
                request2.AccessToken = authenticateResopnse.AccessToken;
                request2.SessionId = sessionId;

                response = clpApi.Printers(request2);
            }

            // Copies NextSessionId out so the caller can pass it into its next call; every
            // session-based method here ends with the same hand-over.
            nextSessionId = response.NextSessionId;

            return response;
        }

        /// <summary>
        /// Looks up one printer by clp_device_id, using the same session and token steps as
        /// GetPrinterList but without the group branch.
        /// </summary>
        public PrintersDeviceIdResponse GetPrinterDetail(string threadId, string sessionId, out string nextSessionId, int deviceId)
        {
            if (string.IsNullOrWhiteSpace(sessionId))
            { throw new ArgumentNullException(nameof(sessionId)); }

            AuthenticateResponse authenticateResopnse = GetAuthenticateResponse(threadId);

            if (authenticateResopnse == null)
            { throw new InvalidOperationException(); }

            nextSessionId = string.Empty;

            PrintersDeviceIdRequest request = new PrintersDeviceIdRequest();

            request.SetValues(SASTransferSettings, mDeviceInfo);
            request.AccessToken = authenticateResopnse.AccessToken;
            request.SessionId = sessionId;
            // Device-keyed calls (this one, PrintPause and PrintResume) send clp_device_id, while
            // the print-job calls send print_req_id.
            request.clp_device_id = deviceId;

            ClpApi clpApi = new ClpApi();

            // ThreadId
            clpApi.ThreadId = threadId;

            PrintersDeviceIdResponse response = clpApi.PrintersDeviceId(request);

            nextSessionId = response.NextSessionId;

            return response;
        }

        #endregion

        #region "Method.Print"

        /// <summary>
        /// Starts a print request for a device, with saveFile and documentName copied into the
        /// request as given.
        /// </summary>
        public PrintRequestResponse PrintRequest(string threadId, string sessionId, out string nextSessionId, int saveFile, int deviceId, string documentName)
        {
            if (string.IsNullOrWhiteSpace(sessionId))
            { throw new ArgumentNullException(nameof(sessionId)); }

            AuthenticateResponse authenticateResopnse = GetAuthenticateResponse(threadId);

            if (authenticateResopnse == null)
            { throw new InvalidOperationException(); }

            nextSessionId = string.Empty;

            PrintRequestRequest request = new PrintRequestRequest();

            request.SetValues(SASTransferSettings, mDeviceInfo);
            request.AccessToken = authenticateResopnse.AccessToken;
            request.SessionId = sessionId;
            request.save_file = saveFile;
            request.clp_device_id = deviceId;
            request.document_name = documentName;
            // scan_virus has no parameter and is always sent as 0.
            request.scan_virus = 0;

            ClpApi clpApi = new ClpApi();

            // ThreadId
            clpApi.ThreadId = threadId;

            PrintRequestResponse response = clpApi.PrintRequest(request);

            nextSessionId = response.NextSessionId;

            return response;
        }

        /// <summary>
        /// Sends the print request id together with the caller's list of file infos in one request.
        /// </summary>
        public UploadCompleteResponse UploadCompleteRequest(string threadId, string sessionId, out string nextSessionId, int printReqId, List<UploadCompleteResponseFileInfo> fileInfos)
        {
            if (string.IsNullOrWhiteSpace(sessionId))
            { throw new ArgumentNullException(nameof(sessionId)); }

            AuthenticateResponse authenticateResopnse = GetAuthenticateResponse(threadId);

            if (authenticateResopnse == null)
            { throw new InvalidOperationException(); }

            nextSessionId = string.Empty;

            UploadCompleteRequest request = new UploadCompleteRequest();

            request.SetValues(SASTransferSettings, mDeviceInfo);
            request.AccessToken = authenticateResopnse.AccessToken;
            request.SessionId = sessionId;
            request.print_req_id = printReqId;
            request.file_infos = fileInfos;

            ClpApi clpApi = new ClpApi();

            // ThreadId
            clpApi.ThreadId = threadId;

            UploadCompleteResponse response = clpApi.UploadComplete(request);

            nextSessionId = response.NextSessionId;

            return response;
        }

        /// <summary>
        /// Sends the print request id with the number of files, fileCount, passed as given.
        /// </summary>
        public PrintRequestCompleteResponse PrintRequestComplete(string threadId, string sessionId, out string nextSessionId, int printReqId, int fileCount)
        {
            if (string.IsNullOrWhiteSpace(sessionId))
            { throw new ArgumentNullException(nameof(sessionId)); }

            AuthenticateResponse authenticateResopnse = GetAuthenticateResponse(threadId);

            if (authenticateResopnse == null)
            { throw new InvalidOperationException(); }

            nextSessionId = string.Empty;

            PrintRequestCompleteRequest request = new PrintRequestCompleteRequest();

            request.SetValues(SASTransferSettings, mDeviceInfo);
            request.AccessToken = authenticateResopnse.AccessToken;
            request.SessionId = sessionId;
            request.print_req_id = printReqId;
            request.file_count = fileCount;

            ClpApi clpApi = new ClpApi();

            // ThreadId
            clpApi.ThreadId = threadId;

            // The ClpApi method here is RequestComplete, while the request and response types keep
            // the PrintRequestComplete name.
            PrintRequestCompleteResponse response = clpApi.RequestComplete(request);

            nextSessionId = response.NextSessionId;

            return response;
        }

        /// <summary>
        /// Keys the request by both the print request id and a single fileName, so it is sent once
        /// per file name.
        /// </summary>
        public DownloadCompleteResponse DownloadComplete(string threadId, string sessionId, out string nextSessionId, int printReqId, string fileName)
        {
            if (string.IsNullOrWhiteSpace(sessionId))
            { throw new ArgumentNullException(nameof(sessionId)); }

            AuthenticateResponse authenticateResopnse = GetAuthenticateResponse(threadId);

            if (authenticateResopnse == null)
            { throw new InvalidOperationException(); }

            nextSessionId = string.Empty;

            DownloadCompleteRequest request = new DownloadCompleteRequest();

            request.SetValues(SASTransferSettings, mDeviceInfo);
            request.AccessToken = authenticateResopnse.AccessToken;
            request.SessionId = sessionId;
            request.print_req_id = printReqId;
            request.file_name = fileName;

            ClpApi clpApi = new ClpApi();

            // ThreadId
            clpApi.ThreadId = threadId;

            DownloadCompleteResponse response = clpApi.DownloadComplete(request);

            nextSessionId = response.NextSessionId;

            return response;
        }

        /// <summary>
        /// Sends only the print request id besides the session data, and returns the
        /// RefreshUrlResponse for that request.
        /// </summary>
        public RefreshUrlResponse RefreshUrl(string threadId, string sessionId, out string nextSessionId, int printReqId)
        {
            if (string.IsNullOrWhiteSpace(sessionId))
            { throw new ArgumentNullException(nameof(sessionId)); }

            AuthenticateResponse authenticateResopnse = GetAuthenticateResponse(threadId);

            if (authenticateResopnse == null)
            { throw new InvalidOperationException(); }

            nextSessionId = string.Empty;

            RefreshUrlRequest request = new RefreshUrlRequest();

            request.SetValues(SASTransferSettings, mDeviceInfo);
            request.AccessToken = authenticateResopnse.AccessToken;
            request.SessionId = sessionId;
            request.print_req_id = printReqId;

            ClpApi clpApi = new ClpApi();

            // ThreadId
            clpApi.ThreadId = threadId;

            RefreshUrlResponse response = clpApi.RefreshUrl(request);

            nextSessionId = response.NextSessionId;

            return response;
        }

        /// <summary>
        /// Same steps as RefreshUrl, keyed only by print request id, calling ClpApi.PrintFinish.
        /// </summary>
        public PrintFinishResponse PrintFinish(string threadId, string sessionId, out string nextSessionId, int printReqId)
        {
            if (string.IsNullOrWhiteSpace(sessionId))
            { throw new ArgumentNullException(nameof(sessionId)); }

            AuthenticateResponse authenticateResopnse = GetAuthenticateResponse(threadId);

            if (authenticateResopnse == null)
            { throw new InvalidOperationException(); }

            nextSessionId = string.Empty;

            PrintFinishRequest request = new PrintFinishRequest();

            request.SetValues(SASTransferSettings, mDeviceInfo);
            request.AccessToken = authenticateResopnse.AccessToken;
            request.SessionId = sessionId;
            request.print_req_id = printReqId;

            ClpApi clpApi = new ClpApi();

            // ThreadId
            clpApi.ThreadId = threadId;

            PrintFinishResponse response = clpApi.PrintFinish(request);

            nextSessionId = response.NextSessionId;

            return response;
        }

        /// <summary>
        /// Pauses by device id, not by print request id.
        /// </summary>
        public PrintPauseResponse PrintPause(string threadId, string sessionId, out string nextSessionId, int deviceId)
        {
            if (string.IsNullOrWhiteSpace(sessionId))
            { throw new ArgumentNullException(nameof(sessionId)); }

            AuthenticateResponse authenticateResopnse = GetAuthenticateResponse(threadId);

            if (authenticateResopnse == null)
            { throw new InvalidOperationException(); }

            nextSessionId = string.Empty;

            PrintPauseRequest request = new PrintPauseRequest();

            request.SetValues(SASTransferSettings, mDeviceInfo);
            request.AccessToken = authenticateResopnse.AccessToken;
            request.SessionId = sessionId;
            request.clp_device_id = deviceId;

            ClpApi clpApi = new ClpApi();

            // ThreadId
            clpApi.ThreadId = threadId;

            PrintPauseResponse response = clpApi.PrintPause(request);

            nextSessionId = response.NextSessionId;

            return response;
        }

        /// <summary>
        /// Mirror of PrintPause: same device-id key and session steps, calling ClpApi.PrintResume.
        /// </summary>
        public PrintResumeResponse PrintResume(string threadId, string sessionId, out string nextSessionId, int deviceId)
        {
            if (string.IsNullOrWhiteSpace(sessionId))
            { throw new ArgumentNullException(nameof(sessionId)); }

            AuthenticateResponse authenticateResopnse = GetAuthenticateResponse(threadId);

            if (authenticateResopnse == null)
            { throw new InvalidOperationException(); }

            nextSessionId = string.Empty;

            PrintResumeRequest request = new PrintResumeRequest();

            request.SetValues(SASTransferSettings, mDeviceInfo);
            request.AccessToken = authenticateResopnse.AccessToken;
            request.SessionId = sessionId;
            request.clp_device_id = deviceId;

            ClpApi clpApi = new ClpApi();

            // ThreadId
            clpApi.ThreadId = threadId;

            PrintResumeResponse response = clpApi.PrintResume(request);

            nextSessionId = response.NextSessionId;

            return response;
        }

        /// <summary>
        /// Cancels by print request id, unlike PrintPause and PrintResume, which key on a device.
        /// </summary>
        public PrintCancelResponse PrintCancel(string threadId, string sessionId, out string nextSessionId, int printReqId)
        {
            if (string.IsNullOrWhiteSpace(sessionId))
            { throw new ArgumentNullException(nameof(sessionId)); }

            AuthenticateResponse authenticateResopnse = GetAuthenticateResponse(threadId);

            if (authenticateResopnse == null)
            { throw new InvalidOperationException(); }

            nextSessionId = string.Empty;

            PrintCancelRequest request = new PrintCancelRequest();

            request.SetValues(SASTransferSettings, mDeviceInfo);
            request.AccessToken = authenticateResopnse.AccessToken;
            request.SessionId = sessionId;
            request.print_req_id = printReqId;

            ClpApi clpApi = new ClpApi();

            // ThreadId
            clpApi.ThreadId = threadId;

            PrintCancelResponse response = clpApi.PrintCancel(request);

            nextSessionId = response.NextSessionId;

            return response;
        }

        #endregion

        #region "Method.Passcode"

        /// <summary>
        /// Needs no stored authenticate response and no session id. It sends the company id, login
        /// id and password with the transfer settings, then returns the ClpApi response directly,
        /// so there is no nextSessionId to chain.
        /// </summary>
        public PasscodeResponse Passcode(string threadId, string companyId, string loginId, string password)
        {
            PasscodeRequest request = new PasscodeRequest();

            request.SetValues(SASTransferSettings, mDeviceInfo);
            request.company_id = companyId;
            request.login_id = loginId;
            request.password = password;

            ClpApi clpApi = new ClpApi();

            // ThreadId
            clpApi.ThreadId = threadId;

            return clpApi.Passcode(request);
        }

        #endregion

        #region "Method.HttpPutFile"

        /// <summary>
        /// Sends the local file at filePath to directoryUrl through HttpPutFile, with the transfer
        /// settings but no access token or session id. The returned HttpWebResponse is IDisposable
        /// and is not closed here, so the caller must dispose it.
        /// </summary>
        public HttpWebResponse UploadFile(string threadId, string directoryUrl, string filePath)
        {
            HttpPutFileRequest request = new HttpPutFileRequest();

            request.SetValues(SASTransferSettings, mDeviceInfo);
            request.LocalFilePath = filePath;
            request.UploadUrl = directoryUrl;

            HttpPutFile httpPutFile = new HttpPutFile();
            httpPutFile.SetRequest(request);
            // ThreadId
            httpPutFile.ThreadId = threadId;

            return httpPutFile.Execute();
        }


        #endregion

        #endregion
    }
}
