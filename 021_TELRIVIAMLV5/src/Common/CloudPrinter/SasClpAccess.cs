/*
 * Wraps one shared SasClpTransfer client for a cloud print service and tracks a session ID for
 * each thread ID. The service calls cover printer lists, printer details, print requests, upload
 * and download completion, URL refresh, pause, resume, cancel and finish. Most public operations
 * pick or generate a thread ID, call Authenticate so that settings, device info, the client and a
 * session ID exist, then pass the stored session ID to the transfer call and store the next
 * session ID it returns. Settings, device info, client and dictionary are static, so every
 * instance shares them. Failures are not thrown; they are recorded in ErrorException.
 */
using System;
using System.Collections.Generic;
using System.Net;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Transfer;
using TELRIVIA.MLV5.Common.Transfer.Data;
using TELRIVIA.MLV5.Common.Transfer.Sas;
using TELRIVIA.MLV5.Common.Transfer.SasClp;

namespace TELRIVIA.MLV5.Common.CloudPrinter
{
    public partial class SasClpAccess
    {
        /// <summary>
        /// Shared connection settings, loaded lazily from the saved server connection file by the
        /// private SetTransferSettings or replaced by the public overload; null until one of these
        /// runs.
        /// </summary>
        private static SASTransferSettings _transferSettings = null;
        /// <summary>
        /// Shared transfer client built from _transferSettings and _deviceInfo; Authenticate and
        /// SetSasTransfer rebuild it whenever CompareTransferSettings reports the settings changed.
        /// </summary>
        private static SasClpTransfer _sasCplTransfer = null;
        /// <summary>
        /// Shared device information, loaded or generated once by SetDeviceInfo and never reset,
        /// not even by ClearServerSettings.
        /// </summary>
        private static DeviceInfo _deviceInfo = null;
        /// <summary>
        /// Maps each thread ID to the session ID to send on that thread's next request; every
        /// access locks on the dictionary itself because all instances share it.
        /// </summary>
        private static Dictionary<String, String> _sasDictNextSessionId = new Dictionary<string, string>();

        /// <summary>Software Name in the request header.</summary>
        public string SoftwareName { get; set; }

        private static string _sasNextSessionId;

        /// <summary>Error exception</summary>
        public Exception ErrorException { get; private set; } = null;

        /// <summary>
        /// Thread ID random character.
        /// </summary>
        /// <returns></returns>
        public string GetSasClpThreadIdRandomCharacter()
        {
            // Alphabet of 67 characters: 26 upper-case letters, 26 lower-case letters, 10 digits,
            // and the five characters @ . - _ and space.
            var chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789@.-_ ";
            var stringChars = new char[20];
            // Seeding from a new GUID's hash gives each call its own seed, so IDs made in quick
            // succession do not repeat the same sequence.
            var random = new Random(Guid.NewGuid().GetHashCode());

            // Fills 20 characters, so an ID has 67^20 possible values and a collision with another
            // live thread ID in the dictionary is very unlikely.
            for (var i = 0; i < stringChars.Length; i++)
            {
                stringChars[i] = chars[random.Next(chars.Length)];
            }

            var finalString = new String(stringChars);
            return finalString;
        }

        /// <summary>
        /// Gets printer information.
        /// </summary>
        /// <param name="threadId">Thread ID</param>
        /// <param name="bClearSession">true: Initializes the session. false: Use saved session.</param>
        /// <returns>PrintersResponse</returns>
        public PrintersResponse GetPrinterList(string threadId, bool bClearSession)
        {
            PrintersResponse resPrinterList = null;
            // The non-short-circuit | evaluates both sides, which is harmless here. An empty
            // threadId or a true bClearSession both switch to a fresh random ID whose session is
            // discarded at the end, so a supplied ID is ignored when bClearSession is true.
            if (string.IsNullOrEmpty(threadId) | bClearSession)
            {
                bClearSession = true;
                threadId = GetSasClpThreadIdRandomCharacter();
            }

            try
            {
                ErrorException = null;
                String nextSessionId = String.Empty;
                // Authenticate does not throw; it leaves any failure in ErrorException. If the
                // thread has no stored session ID yet, it logs in and stores the first one in the
                // dictionary.
                this.Authenticate(threadId, false);
                // Rethrowing routes an authentication failure through the catch blocks below, so a
                // SasException still updates the dictionary and sets ErrorException.
                if (ErrorException != null)
                {
                    throw ErrorException;
                }

                // Reads the session ID that Authenticate or the previous call stored for this
                // thread. Example: thread T1 holds S1, so S1 is sent and the response's S2
                // replaces it.
                nextSessionId = GetNextSessionIdFromDictionary(threadId);

                // The two zero arguments go to the transfer client unchanged; the out value is
                // overwritten here, but the dictionary is updated from the response below.
                resPrinterList = _sasCplTransfer.GetPrinterList(threadId, nextSessionId, out nextSessionId, 0, 0);
                // Storing the response's next session ID keeps the chain going, because the next
                // call on this thread must present it.
                SetNextSessionIdToDictionary(threadId, resPrinterList.NextSessionId);
            }
            catch (SasException se)
            {
                // A server-side error response still carries a next session ID, so the chain is
                // advanced even on failure; other exceptions leave the stored ID unchanged.
                SetNextSessionIdToDictionary(threadId, se.ErrorResponse.NextSessionId);
                ErrorException = se;
            }
            catch (Exception ex)
            {
                ErrorException = ex;
            }

            // Runs after both success and failure, so a throwaway thread ID never stays in the
            // shared dictionary.
            if (bClearSession)
            {
                RemoveThredIdFromDictionary(threadId);
            }

            return resPrinterList;
        }

        /// <summary>
        /// Gets detailed printer information.
        /// </summary>
        /// <param name="threadId">Thread ID</param>
        /// <param name="deviceId">Device ID</param>
        /// <param name="bClearSession">true: Initializes the session. false: Use saved session.</param>
        /// <returns>PrintersDeviceIdResponse</returns>
        public PrintersDeviceIdResponse GetPrinterJobList(string threadId, int deviceId, bool bClearSession)
        {
            PrintersDeviceIdResponse resPrinterJobList = null;
            // Same session flow as GetPrinterList: a random one-off thread ID when none is given
            // or bClearSession is true, authenticate, send the stored session ID, store the
            // returned one.
            if (string.IsNullOrEmpty(threadId) | bClearSession)
            {
                bClearSession = true;
                threadId = GetSasClpThreadIdRandomCharacter();
            }

            try
            {
                ErrorException = null;
                String nextSessionId = String.Empty;
                this.Authenticate(threadId, false);
                if (ErrorException != null)
                {
                    throw ErrorException;
                }

                nextSessionId = GetNextSessionIdFromDictionary(threadId);

                // Asks for the details of one device; the response's NextSessionId becomes the
                // thread's next session ID.
                resPrinterJobList = _sasCplTransfer.GetPrinterDetail(threadId, nextSessionId, out nextSessionId, deviceId);
                SetNextSessionIdToDictionary(threadId, resPrinterJobList.NextSessionId);
            }
            catch (SasException se)
            {
                SetNextSessionIdToDictionary(threadId, se.ErrorResponse.NextSessionId);
                ErrorException = se;
            }
            catch (Exception ex)
            {
                ErrorException = ex;
            }

            if (bClearSession)
            {
                RemoveThredIdFromDictionary(threadId);
            }

            return resPrinterJobList;

        }

        /// <summary>
        /// Request printing.
        /// </summary>
        /// <param name="threadId">Thread ID</param>
        /// <param name="saveFile">1:Do not save your files,2:Save to MLWa</param>
        /// <param name="deviceId">Device ID</param>
        /// <param name="documentName">Document name</param>
        /// <param name="bClearSession">true: Initializes the session. false: Use saved session.</param>
        /// <returns>PrintRequestResponse</returns>
        public PrintRequestResponse PrintRequest(string threadId, int saveFile, int deviceId, string documentName, bool bClearSession)
        {
            PrintRequestResponse resPrintRequest = null;
            // Replaces the thread ID with a one-off random ID when it is empty or a clean session
            // is requested.
            if (string.IsNullOrEmpty(threadId) | bClearSession)
            {
                bClearSession = true;
                threadId = GetSasClpThreadIdRandomCharacter();
            }

            try
            {
                ErrorException = null;
                String nextSessionId = String.Empty;
                this.Authenticate(threadId, false);
                if (ErrorException != null)
                {
                    throw ErrorException;
                }

                nextSessionId = GetNextSessionIdFromDictionary(threadId);

                // saveFile and deviceId go to the transfer client unchanged; on success the
                // response's NextSessionId is stored for this thread.
                resPrintRequest = _sasCplTransfer.PrintRequest(threadId, nextSessionId, out nextSessionId, saveFile, deviceId, documentName);
                SetNextSessionIdToDictionary(threadId, resPrintRequest.NextSessionId);
            }
            catch (SasException se)
            {
                SetNextSessionIdToDictionary(threadId, se.ErrorResponse.NextSessionId);
                ErrorException = se;
            }
            catch (Exception ex)
            {
                ErrorException = ex;
            }

            if (bClearSession)
            {
                RemoveThredIdFromDictionary(threadId);
            }

            return resPrintRequest;
        }

        /// <summary>
        /// Upload complete request.
        /// </summary>
        /// <param name="threadId">Thread ID</param>
        /// <param name="printReqId">Print request ID</param>
        /// <param name="fileInfos">File information</param>
        /// <param name="bClearSession">true: Initializes the session. false: Use saved session.</param>
        /// <returns>UploadCompleteResponse</returns>
        public UploadCompleteResponse UploadCompleteRequest(string threadId, int printReqId, List<UploadCompleteResponseFileInfo> fileInfos, bool bClearSession)
        {
            UploadCompleteResponse resUploadComplete = null;
            // Same thread ID selection as the other operations; the one-off ID and its session
            // entry are removed before returning.
            if (string.IsNullOrEmpty(threadId) | bClearSession)
            {
                bClearSession = true;
                threadId = GetSasClpThreadIdRandomCharacter();
            }

            try
            {
                ErrorException = null;
                String nextSessionId = String.Empty;
                this.Authenticate(threadId, false);
                if (ErrorException != null)
                {
                    throw ErrorException;
                }

                nextSessionId = GetNextSessionIdFromDictionary(threadId);

                // fileInfos is handed to the transfer client as given; the dictionary then takes
                // the response's NextSessionId.
                resUploadComplete = _sasCplTransfer.UploadCompleteRequest(threadId, nextSessionId, out nextSessionId, printReqId, fileInfos);
                SetNextSessionIdToDictionary(threadId, resUploadComplete.NextSessionId);
            }
            catch (SasException se)
            {
                SetNextSessionIdToDictionary(threadId, se.ErrorResponse.NextSessionId);
                ErrorException = se;
            }
            catch (Exception ex)
            {
                ErrorException = ex;
            }

            if (bClearSession)
            {
                RemoveThredIdFromDictionary(threadId);
            }

            return resUploadComplete;
        }

        /// <summary>
        /// Print request completed.
        /// </summary>
        /// <param name="threadId">Thread ID</param>
        /// <param name="printReqId">Print request ID</param>
        /// <param name="fileCount">File count</param>
        /// <param name="bClearSession">true: Initializes the session. false: Use saved session.</param>
        /// <returns>PrintRequestCompleteResponse</returns>
        public PrintRequestCompleteResponse PrintRequestComplete(string threadId, int printReqId, int fileCount, bool bClearSession)
        {
            PrintRequestCompleteResponse resPrintReqComplete = null;
            // Same thread ID selection; pass an existing thread ID with bClearSession false to
            // keep the session chain across the print steps.
            if (string.IsNullOrEmpty(threadId) | bClearSession)
            {
                bClearSession = true;
                threadId = GetSasClpThreadIdRandomCharacter();
            }

            try
            {
                ErrorException = null;
                String nextSessionId = String.Empty;
                this.Authenticate(threadId, false);
                if (ErrorException != null)
                {
                    throw ErrorException;
                }

                nextSessionId = GetNextSessionIdFromDictionary(threadId);


                // Reports the print request as complete with its file count; the response's
                // NextSessionId is saved for the next step.
                resPrintReqComplete = _sasCplTransfer.PrintRequestComplete(threadId, nextSessionId, out nextSessionId, printReqId, fileCount);
                SetNextSessionIdToDictionary(threadId, resPrintReqComplete.NextSessionId);
            }
            catch (SasException se)
            {
                SetNextSessionIdToDictionary(threadId, se.ErrorResponse.NextSessionId);
                ErrorException = se;
            }
            catch (Exception ex)
            {
                ErrorException = ex;
            }

            if (bClearSession)
            {
                RemoveThredIdFromDictionary(threadId);
            }

            return resPrintReqComplete;
        }

        /// <summary>
        /// Download,Upload complete request.
        /// </summary>
        /// <param name="threadId">Thread ID</param>
        /// <param name="printReqId">Print request ID</param>
        /// <param name="fileName">File name</param>
        /// <param name="bClearSession">true: Initializes the session. false: Use saved session.</param>
        /// <returns>DownloadCompleteResponse</returns>
        public DownloadCompleteResponse DownloadCompleteRequest(string threadId, int printReqId, string fileName, bool bClearSession)
        {
            DownloadCompleteResponse resDownloaduComplete = null;
            // Same thread ID selection as the other operations.
            if (string.IsNullOrEmpty(threadId) | bClearSession)
            {
                bClearSession = true;
                threadId = GetSasClpThreadIdRandomCharacter();
            }

            try
            {
                ErrorException = null;
                String nextSessionId = String.Empty;
                this.Authenticate(threadId, false);
                if (ErrorException != null)
                {
                    throw ErrorException;
                }

                nextSessionId = GetNextSessionIdFromDictionary(threadId);

                // Calls the transfer client's DownloadComplete with the print request ID and file
                // name; the response's NextSessionId is stored.
                resDownloaduComplete = _sasCplTransfer.DownloadComplete(threadId, nextSessionId, out nextSessionId, printReqId, fileName);
                SetNextSessionIdToDictionary(threadId, resDownloaduComplete.NextSessionId);
            }
            catch (SasException se)
            {
                SetNextSessionIdToDictionary(threadId, se.ErrorResponse.NextSessionId);
                ErrorException = se;
            }
            catch (Exception ex)
            {
                ErrorException = ex;
            }

            if (bClearSession)
            {
                RemoveThredIdFromDictionary(threadId);
            }

            return resDownloaduComplete;
        }

        /// <summary>
        /// Url update
        /// </summary>
        /// <param name="threadId">Thread ID</param>
        /// <param name="printReqId">Print request ID</param>
        /// <param name="bClearSession">true: Initializes the session. false: Use saved session.</param>
        /// <returns>RefreshUrlResponse</returns>
        public RefreshUrlResponse RefreshUrl(string threadId, int printReqId, bool bClearSession)
        {
            RefreshUrlResponse resRefreshUrl = null;
            // Same thread ID selection; a one-off thread is authenticated fresh and then dropped.
            if (string.IsNullOrEmpty(threadId) | bClearSession)
            {
                bClearSession = true;
                threadId = GetSasClpThreadIdRandomCharacter();
            }

            try
            {
                ErrorException = null;
                String nextSessionId = String.Empty;
                this.Authenticate(threadId, false);
                if (ErrorException != null)
                {
                    throw ErrorException;
                }

                nextSessionId = GetNextSessionIdFromDictionary(threadId);

                // Requests refreshed URLs for the print request; the new session ID comes from the
                // response's NextSessionId.
                resRefreshUrl = _sasCplTransfer.RefreshUrl(threadId, nextSessionId, out nextSessionId, printReqId);
                SetNextSessionIdToDictionary(threadId, resRefreshUrl.NextSessionId);

            }
            catch (SasException se)
            {
                SetNextSessionIdToDictionary(threadId, se.ErrorResponse.NextSessionId);
                ErrorException = se;
            }
            catch (Exception ex)
            {
                ErrorException = ex;
            }

            if (bClearSession)
            {
                RemoveThredIdFromDictionary(threadId);
            }

            return resRefreshUrl;
        }

        /// <summary>
        /// End of print
        /// </summary>
        /// <param name="threadId">Thread ID</param>
        /// <param name="printReqId">Print request ID</param>
        /// <param name="bClearSession">true: Initializes the session. false: Use saved session.</param>
        /// <returns>PrintFinishResponse</returns>
        public PrintFinishResponse PrintFinish(string threadId, int printReqId, bool bClearSession)
        {
            PrintFinishResponse resPrintFinish = null;
            // Same thread ID selection as the other operations.
            if (string.IsNullOrEmpty(threadId) | bClearSession)
            {
                bClearSession = true;
                threadId = GetSasClpThreadIdRandomCharacter();
            }

            try
            {
                ErrorException = null;
                String nextSessionId = String.Empty;
                this.Authenticate(threadId, false);
                if (ErrorException != null)
                {
                    throw ErrorException;
                }

                nextSessionId = GetNextSessionIdFromDictionary(threadId);

                // Ends the print request; the response's NextSessionId is stored so later calls on
                // this thread can continue.
                resPrintFinish = _sasCplTransfer.PrintFinish(threadId, nextSessionId, out nextSessionId, printReqId);
                SetNextSessionIdToDictionary(threadId, resPrintFinish.NextSessionId);
            }
            catch (SasException se)
            {
                SetNextSessionIdToDictionary(threadId, se.ErrorResponse.NextSessionId);
                ErrorException = se;
            }
            catch (Exception ex)
            {
                ErrorException = ex;
            }

            if (bClearSession)
            {
                RemoveThredIdFromDictionary(threadId);
            }

            return resPrintFinish;
        }

        /// <summary>
        /// Pause
        /// </summary>
        /// <param name="threadId">Thread ID</param>
        /// <param name="deviceId">Device ID</param>
        /// <param name="bClearSession">true: Initializes the session. false: Use saved session.</param>
        /// <returns>PrintPauseResponse</returns>
        public PrintPauseResponse PrintPause(string threadId, int deviceId, bool bClearSession)
        {
            PrintPauseResponse resPrintPause = null;
            // Same thread ID selection; the pause targets a device ID, not a print request.
            if (string.IsNullOrEmpty(threadId) | bClearSession)
            {
                bClearSession = true;
                threadId = GetSasClpThreadIdRandomCharacter();
            }

            try
            {
                ErrorException = null;
                String nextSessionId = String.Empty;
                this.Authenticate(threadId, false);
                if (ErrorException != null)
                {
                    throw ErrorException;
                }

                nextSessionId = GetNextSessionIdFromDictionary(threadId);

                resPrintPause = _sasCplTransfer.PrintPause(threadId, nextSessionId, out nextSessionId, deviceId);
                // Unlike the other operations, this stores the session ID from the out parameter
                // of the transfer call instead of reading it from the response object.
                SetNextSessionIdToDictionary(threadId, nextSessionId);
            }
            catch (SasException se)
            {
                SetNextSessionIdToDictionary(threadId, se.ErrorResponse.NextSessionId);
                ErrorException = se;
            }
            catch (Exception ex)
            {
                ErrorException = ex;
            }

            if (bClearSession)
            {
                RemoveThredIdFromDictionary(threadId);
            }

            return resPrintPause;
        }

        /// <summary>
        /// Resume
        /// </summary>
        /// <param name="threadId">Thread ID</param>
        /// <param name="deviceId">Device ID</param>
        /// <param name="bClearSession">true: Initializes the session. false: Use saved session.</param>
        /// <returns>PrintResumeResponse</returns>
        public PrintResumeResponse PrintResume(string threadId, int deviceId, bool bClearSession)
        {
            PrintResumeResponse resPrintResume = null;
            // Same thread ID selection; resume targets a device ID, like PrintPause.
            if (string.IsNullOrEmpty(threadId) | bClearSession)
            {
                bClearSession = true;
                threadId = GetSasClpThreadIdRandomCharacter();
            }

            try
            {
                ErrorException = null;
                String nextSessionId = String.Empty;
                this.Authenticate(threadId, false);
                if (ErrorException != null)
                {
                    throw ErrorException;
                }

                nextSessionId = GetNextSessionIdFromDictionary(threadId);

                // Stores the response's NextSessionId for this thread.
                resPrintResume = _sasCplTransfer.PrintResume(threadId, nextSessionId, out nextSessionId, deviceId);
                SetNextSessionIdToDictionary(threadId, resPrintResume.NextSessionId);
            }
            catch (SasException se)
            {
                SetNextSessionIdToDictionary(threadId, se.ErrorResponse.NextSessionId);
                ErrorException = se;
            }
            catch (Exception ex)
            {
                ErrorException = ex;
            }

            if (bClearSession)
            {
                RemoveThredIdFromDictionary(threadId);
            }

            return resPrintResume;
        }

        /// <summary>
        /// Cancel print
        /// </summary>
        /// <param name="threadId">Thread ID</param>
        /// <param name="printReqId">Print request ID</param>
        /// <param name="bClearSession">true: Initializes the session. false: Use saved session.</param>
        /// <returns>PrintCancelResponse</returns>
        public PrintCancelResponse PrintCancel(string threadId, int printReqId, bool bClearSession)
        {
            PrintCancelResponse resPrintCancel = null;
            // Same thread ID selection as the other operations.
            if (string.IsNullOrEmpty(threadId) | bClearSession)
            {
                bClearSession = true;
                threadId = GetSasClpThreadIdRandomCharacter();
            }

            try
            {
                ErrorException = null;
                String nextSessionId = String.Empty;
                this.Authenticate(threadId, false);
                if (ErrorException != null)
                {
                    throw ErrorException;
                }

                nextSessionId = GetNextSessionIdFromDictionary(threadId);

                // Cancels the print request; the response's NextSessionId is saved for the thread.
                resPrintCancel = _sasCplTransfer.PrintCancel(threadId, nextSessionId, out nextSessionId, printReqId);
                SetNextSessionIdToDictionary(threadId, resPrintCancel.NextSessionId);
            }
            catch (SasException se)
            {
                SetNextSessionIdToDictionary(threadId, se.ErrorResponse.NextSessionId);
                ErrorException = se;
            }
            catch (Exception ex)
            {
                ErrorException = ex;
            }

            if (bClearSession)
            {
                RemoveThredIdFromDictionary(threadId);
            }

            return resPrintCancel;
        }

        /// <summary>
        /// Determines if the check code is correct.
        /// </summary>
        /// <param name="threadId">Thread ID</param>
        /// <param name="companyId">Company ID</param>
        /// <param name="loginId">Login ID</param>
        /// <param name="password">password</param>
        /// <param name="bClearSession">true: Initializes the session. false: Use saved session.</param>
        /// <returns>PasscodeResponse</returns>
        public PasscodeResponse Passcode(string threadId, string companyId, string loginId, string password, bool bClearSession)
        {
            PasscodeResponse resPasscode = null;
            // Same thread ID selection; with a one-off ID the session ID stored below is discarded
            // at the end.
            if (string.IsNullOrEmpty(threadId) | bClearSession)
            {
                bClearSession = true;
                threadId = GetSasClpThreadIdRandomCharacter();
            }

            try
            {
                ErrorException = null;
                String nextSessionId = String.Empty;

                // Does not call Authenticate; it only makes sure settings, device info and a
                // client matching the settings exist, because the passcode check sends the
                // credentials itself.
                SetSasTransfer();

                // No session ID is passed in; the response's NextSessionId becomes the first
                // stored session ID for this thread.
                resPasscode = _sasCplTransfer.Passcode(threadId, companyId, loginId, password);
                SetNextSessionIdToDictionary(threadId, resPasscode.NextSessionId);
            }
            catch (SasException se)
            {
                // A SasException still stores the error response's next session ID before being
                // recorded.
                SetNextSessionIdToDictionary(threadId, se.ErrorResponse.NextSessionId);
                ErrorException = se;
            }
            catch (Exception ex)
            {
                ErrorException = ex;
            }

            if (bClearSession)
            {
                RemoveThredIdFromDictionary(threadId);
            }

            return resPasscode;
        }

        /// <summary>
        /// Uploads a file.
        /// </summary>
        /// <param name="threadId">Thread ID</param>
        /// <param name="directoryUrl">Directory URL</param>
        /// <param name="filePath">File path</param>
        /// <param name="bClearSession">true: Initializes the session. false: Use saved session.</param>
        /// <returns>HttpWebResponse</returns>
        public HttpWebResponse UploadFile(string threadId, string directoryUrl, string filePath, bool bClearSession)
        {
            HttpWebResponse resHttpWeb = null;
            // Same thread ID selection, although the ID here only goes to the transfer client and
            // is not used for a session lookup.
            if (string.IsNullOrEmpty(threadId) | bClearSession)
            {
                bClearSession = true;
                threadId = GetSasClpThreadIdRandomCharacter();
            }

            try
            {
                ErrorException = null;
                // Uses whatever client is already shared and does not authenticate or build one;
                // if no earlier call built it, the call fails and the exception ends up in
                // ErrorException.
                resHttpWeb = _sasCplTransfer.UploadFile(threadId, directoryUrl, filePath);
            }
            catch (SasException se)
            {
                // Advances the session ID from a SAS error response, as the other operations do.
                SetNextSessionIdToDictionary(threadId, se.ErrorResponse.NextSessionId);
                ErrorException = se;
            }
            catch (Exception ex)
            {
                ErrorException = ex;
            }

            if (bClearSession)
            {
                RemoveThredIdFromDictionary(threadId);
            }

            return resHttpWeb;
        }

        #region Support methods

        /// <summary>
        /// Determines if the threads are authenticated.
        /// </summary>
        /// <param name="threadId">Thread ID</param>
        /// <returns>true: Authenticated. false: Not Authenticated</returns>
        public bool IsAuthenticated(string threadId)
        {
            // Loads settings and device info only if they are still null.
            SetTransferSettings();
            SetDeviceInfo();
            // Builds the client only when none exists; unlike Authenticate, it does not rebuild it
            // when settings changed.
            if (_sasCplTransfer == null)
            {
                _sasCplTransfer = new SasClpTransfer(_transferSettings, _transferSettings.ProxyInfoSettings, _deviceInfo);
            }

            // The client decides per thread ID whether it holds an authentication result.
            return _sasCplTransfer.IsAuthenticated(threadId);
        }

        /// <summary>
        /// Gets the Authentication information for the thread.
        /// </summary>
        /// <param name="threadId">Thread ID</param>
        /// <returns>AuthenticateResponse</returns>
        public AuthenticateResponse GetAuthenticateResponce(string threadId)
        {
            // Same lazy setup as IsAuthenticated, without any settings comparison.
            SetTransferSettings();
            SetDeviceInfo();
            if (_sasCplTransfer == null)
            {
                _sasCplTransfer = new SasClpTransfer(_transferSettings, _transferSettings.ProxyInfoSettings, _deviceInfo);
            }

            // Returns the authentication result the client keeps for this thread, without
            // contacting the server.
            return _sasCplTransfer.GetAuthenticateResponse(threadId);
        }

        /// <summary>
        /// Authenticate
        /// </summary>
        /// <param name="threadId">Thread ID</param>
        /// <param name="bForceSASAuthentication">
        /// true: Session information is reinitialized and authentication is retrieved.
        /// false: Do not need Session reset.
        /// </param>
        /// <returns>AuthenticateResponse</returns>
        public AuthenticateResponse Authenticate(string threadId, bool bForceSASAuthentication = false)
        {
            AuthenticateResponse resAuthenticate = null;
            bool bClearSession = false;
            // Cleared here so that callers can check it right after this method to see whether
            // authentication failed.
            ErrorException = null;

            SetTransferSettings();
            SetDeviceInfo();

            // An empty thread ID leads to a one-off login under a random ID; its cached response
            // and session entry are removed before returning.
            if (string.IsNullOrEmpty(threadId))
            {
                bClearSession = true;
                threadId = GetSasClpThreadIdRandomCharacter();
            }

            // Rebuilds the client when none exists or when any connection or proxy field differs
            // from the client's own settings, so edited settings take effect on the next call.
            if (_sasCplTransfer == null ||
                !CompareTransferSettings(_transferSettings))
            {
                _sasCplTransfer = new SasClpTransfer(_transferSettings, _transferSettings.ProxyInfoSettings, _deviceInfo);
            }

            // Returns an empty string when the thread has no stored session ID yet.
            String nextSessionId = GetNextSessionIdFromDictionary(threadId);
            // Logs in again when the client has no result for this thread, when no session ID is
            // stored, or when forced; the non-short-circuit | still evaluates both sides.
            if ((!_sasCplTransfer.IsAuthenticated(threadId) || string.IsNullOrEmpty(nextSessionId)) |
                bForceSASAuthentication)
            {
                // Errors are captured instead of thrown, so the caller must check ErrorException;
                // the returned response stays null on failure.
                try
                {
                    resAuthenticate = _sasCplTransfer.Authenticate(threadId);
                    SetNextSessionIdToDictionary(threadId, resAuthenticate.NextSessionId);
                }
                catch (Exception ex)
                {
                    ErrorException = ex;
                }
            }
            else if (_sasCplTransfer.IsAuthenticated(threadId) && resAuthenticate == null)
            {
                // The thread is already authenticated and has a session ID, so the cached result
                // is returned without a new login; resAuthenticate is always null at this point.
                resAuthenticate = GetAuthenticateResponce(threadId);
            }

            // Only true for the generated one-off ID; cleanup removes both the client's cached
            // result and the session entry.
            if (bClearSession)
            {
                _sasCplTransfer.RemoveAuthenticateResponse(threadId);
                RemoveThredIdFromDictionary(threadId);
            }

            return resAuthenticate;
        }

        /// <summary>
        /// Initializes the server account information.
        /// </summary>
        public void ClearServerSettings()
        {
            // Dropping the settings and client makes the next operation reload settings from the
            // saved file and build a new client; device info is kept.
            _transferSettings = null;
            _sasCplTransfer = null;
            // Clears every thread's session ID, so each later call on any thread must authenticate
            // again.
            lock (_sasDictNextSessionId) _sasDictNextSessionId.Clear();
        }

        /// <summary>
        /// SasClpTransfer settings
        /// </summary>
        public void SetSasTransfer()
        {
            // Clears any earlier error so that a later check of ErrorException reflects only this
            // setup and the call that follows.
            ErrorException = null;

            SetTransferSettings();
            SetDeviceInfo();

            // Same rebuild rule as Authenticate: a missing client or changed settings produce a
            // new client.
            if (_sasCplTransfer == null ||
            !CompareTransferSettings(_transferSettings))
            {
                _sasCplTransfer = new SasClpTransfer(_transferSettings, _transferSettings.ProxyInfoSettings, _deviceInfo);
            }
        }

        /// <summary>
        /// Sets server account information of SASTransferSettings.
        /// </summary>
        /// <param name="oSASConnectionSettings">SASConnectionSettings</param>
        /// <param name="oProxyInfoSettings">ProxyInfoSettings</param>
        public void SetTransferSettings(SASConnectionSettings oSASConnectionSettings, ProxyInfoSettings oProxyInfoSettings)
        {
            // A null connection setting leaves the current settings in place.
            if (oSASConnectionSettings == null)
            {
                return;
            }
            // Replaces the shared settings without setting SoftwareName or rebuilding the client;
            // the next Authenticate or SetSasTransfer sees the difference and rebuilds the client.
            _transferSettings = new SASTransferSettings(oSASConnectionSettings, oProxyInfoSettings);
        }

        /// <summary>
        /// Set server account information of SASTransferSettings using the saved server connection settings.
        /// </summary>
        private void SetTransferSettings()
        {
            // Settings already present, whether loaded earlier or set through the public overload,
            // are never reloaded here.
            if (_transferSettings == null)
            {
                // If the file is missing, the settings stay null.
                if (ServerConnectionSettings.IsFileExists())
                {
                    ServerConnectionSettings oSetting = ServerConnectionSettings.Load();

                    // Only SAS-type connection settings are used; any other type leaves the
                    // settings null.
                    if (oSetting.ConnectionSettings is SASConnectionSettings)
                    {
                        _transferSettings = new SASTransferSettings((oSetting.ConnectionSettings as SASConnectionSettings),
                                                                    oSetting.ProxyInfoSettings);
                        // SoftwareName is copied from this instance only when settings are loaded
                        // here, so it must be set before the first load.
                        _transferSettings.SoftwareName = SoftwareName;
                    }
                }
            }
        }

        /// <summary>
        /// Set device information of DeviceInfo.
        /// </summary>
        private void SetDeviceInfo()
        {
            // Runs once per process; later calls reuse the shared device info.
            if (_deviceInfo == null)
            {
                DeviceInfo deviceInfo = null;

                // A saved device info keeps the device serial number stable across runs.
                if (DeviceInfo.Exists())
                {
                    deviceInfo = DeviceInfo.Load();
                }
                else
                {
                    // Without a saved file, a new serial number is generated.
                    deviceInfo = new DeviceInfo();
                    deviceInfo.GenerateDeviceSerialNo();
                    // A failed save is ignored; the generated serial is still used in this
                    // process, but a new one is made on the next run because no file exists.
                    try
                    {
                        deviceInfo.Save();
                    }
                    catch (Exception) { }
                }

                _deviceInfo = deviceInfo;
            }
        }

        /// <summary>
        /// Session ID of thread matching
        /// </summary>
        /// <param name="threadId">Thread ID</param>
        /// <returns>Session ID</returns>
        private string GetNextSessionIdFromDictionary(string threadId)
        {
            // Stays empty when the thread has no entry, which Authenticate treats as needing a
            // login.
            String nextSessionId = String.Empty;
            // The lock covers only the following foreach, which is enough because the method only
            // reads.
            lock (_sasDictNextSessionId)
            foreach (KeyValuePair<String, String> pair in _sasDictNextSessionId)
            {
                // threadId must be non-null; the public operations and Authenticate replace null
                // or empty IDs with a generated one first.
                if (threadId.Equals(pair.Key))
                {
                    nextSessionId = pair.Value;
                    break;
                }
            }

            // Example: with {"T1": "S5"}, asking for "T1" gives "S5", and asking for "T2" gives an
            // empty string.
            return nextSessionId;
        }

        /// <summary>
        /// Save matching Session ID to thread
        /// </summary>
        /// <param name="threadId">Thread ID</param>
        /// <param name="nextSessionId">Session ID</param>
        private void SetNextSessionIdToDictionary(string threadId, string nextSessionId)
        {
            // The lock's body is the whole following if/else, so the check and the write happen
            // atomically with respect to the other dictionary users.
            lock (_sasDictNextSessionId)
            if (!_sasDictNextSessionId.ContainsKey(threadId))
            {
                _sasDictNextSessionId.Add(threadId, nextSessionId);
            }
            else
            {
                // Copying the keys into an array first means that assigning a value inside the
                // loop does not modify a collection that is being enumerated.
                Dictionary<String, String>.KeyCollection colKeys = _sasDictNextSessionId.Keys;

                String[] sasKeys = new String[colKeys.Count];

                colKeys.CopyTo(sasKeys, 0);

                foreach (var key in sasKeys)
                {
                    if (threadId.Equals(key))
                    {
                        // Overwrites the stored session ID; the new value can be null if the
                        // response carried none.
                        _sasDictNextSessionId[key] = nextSessionId;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Removes a thread.
        /// </summary>
        /// <param name="threadId">Thread ID</param>
        private void RemoveThredIdFromDictionary(string threadId)
        {
            // Removing a missing thread ID does nothing, so cleanup can run even when no session
            // was ever stored.
            lock (_sasDictNextSessionId)
            if (_sasDictNextSessionId.ContainsKey(threadId))
            {
                _sasDictNextSessionId.Remove(threadId);
            }
        }

        /// <summary>
        /// Compares server account settings with saved values.
        /// </summary>
        /// <param name="sasTransferSettings">SASTransferSettings</param>
        /// <returns></returns>
        private bool CompareTransferSettings(SASTransferSettings sasTransferSettings)
        {
            // With no client or no client settings, the result is false, which makes the callers
            // build a new client.
            if (_sasCplTransfer == null || _sasCplTransfer.SASTransferSettings == null) return false;

            // A null comparison target also yields false, so the callers rebuild the client.
            if (sasTransferSettings == null) return false;

            // Ordinal string comparison of each connection and credential field; two nulls count
            // as equal, and any single difference means the settings changed.
            if (!String.Equals(_sasCplTransfer.SASTransferSettings.Address, sasTransferSettings.Address) ||
                !String.Equals(_sasCplTransfer.SASTransferSettings.CompanyId, sasTransferSettings.CompanyId) ||
                !String.Equals(_sasCplTransfer.SASTransferSettings.DeviceId, sasTransferSettings.DeviceId) ||
                !String.Equals(_sasCplTransfer.SASTransferSettings.DeviceName, sasTransferSettings.DeviceName) ||
                !String.Equals(_sasCplTransfer.SASTransferSettings.LoginId, sasTransferSettings.LoginId) ||
                !String.Equals(_sasCplTransfer.SASTransferSettings.Passcode, sasTransferSettings.Passcode) ||
                !String.Equals(_sasCplTransfer.SASTransferSettings.Password, sasTransferSettings.Password) ||
                !String.Equals(_sasCplTransfer.SASTransferSettings.SasCompanyId, sasTransferSettings.SasCompanyId))
                return false;

            // Proxy fields are compared with != on each property; ProxyInfoSettings must be
            // non-null on both sides.
            if (_sasCplTransfer.SASTransferSettings.ProxyInfoSettings.ProxyType != sasTransferSettings.ProxyInfoSettings.ProxyType ||
                _sasCplTransfer.SASTransferSettings.ProxyInfoSettings.ProxyAddress != sasTransferSettings.ProxyInfoSettings.ProxyAddress ||
                _sasCplTransfer.SASTransferSettings.ProxyInfoSettings.ProxyAuthenticationEnabled != sasTransferSettings.ProxyInfoSettings.ProxyAuthenticationEnabled ||
                _sasCplTransfer.SASTransferSettings.ProxyInfoSettings.ProxyPassword != sasTransferSettings.ProxyInfoSettings.ProxyPassword ||
                _sasCplTransfer.SASTransferSettings.ProxyInfoSettings.ProxyPortNumber != sasTransferSettings.ProxyInfoSettings.ProxyPortNumber ||
                _sasCplTransfer.SASTransferSettings.ProxyInfoSettings.ProxyUser != sasTransferSettings.ProxyInfoSettings.ProxyUser)
                return false;

            // All fields match, so the existing client and its per-thread authentication results
            // can be kept.
            return true;
        }
        #endregion
    }
}
