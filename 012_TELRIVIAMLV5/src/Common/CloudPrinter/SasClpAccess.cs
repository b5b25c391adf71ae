/*
 * Wraps a cloud-print transfer client so that each request sends the session id the service
 * returned on the caller's previous request. All instances share static state. The transfer
 * settings, device info and transfer object are loaded or built on first use, and a locked
 * dictionary maps each caller-supplied thread id to its next session id. Most request methods
 * follow one sequence: pick a thread id (a throwaway random one when none is given or a cleared
 * session is asked for), authenticate it if needed, read its next session id, call the transfer
 * client, then store the next session id that came back, either from the response or from a
 * SasException's error response. The request methods catch failures, return null and leave the
 * exception in ErrorException. ClearServerSettings drops the settings, the transfer object and the
 * session ids, so the next call rebuilds them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Transfer;
using TELRIVIA.MLV5.Common.Transfer.Data;
using TELRIVIA.MLV5.Common.Transfer.Sas;
using TELRIVIA.MLV5.Common.Transfer.SasClp;

namespace TELRIVIA.MLV5.Common.CloudPrinter
{
    /// <summary>
    /// Instances differ only in SoftwareName and ErrorException; everything else is static, so two
    /// instances share one transfer object and one set of session ids, while each keeps its own
    /// ErrorException.
    /// </summary>
    public class SasClpAccess
	{
		/// <summary>
		/// Copied into the transfer settings only when those are created, so changing it once
		/// shared settings exist has no effect until the settings are rebuilt.
		/// </summary>
		public string SoftwareName { get; set; }

		/// <summary>
		/// Null until set through the public SetTransferSettings or loaded from the saved server
		/// connection settings file. It stays null when no file exists or the saved settings are
		/// not SAS settings, and building the transfer object then throws on its ProxyInfoSettings.
		/// </summary>
		private static SASTransferSettings _transferSettings = null;
        /// <summary>
        /// Built once from the settings and device info present at that moment, then reused by
        /// every instance; new settings reach it only after ClearServerSettings sets it back to
        /// null.
        /// </summary>
        private static SasClpTransfer _sasCplTransfer = null;
        /// <summary>
        /// Loaded or generated once per process and never reset, not even by ClearServerSettings.
        /// </summary>
        private static DeviceInfo _deviceInfo = null;

        /// <summary>
        /// Set to null at the start of each request method, Authenticate and SetSasTransfer, then
        /// holds the exception that ended that call; the request methods return null in that case
        /// instead of throwing.
        /// </summary>
        public Exception ErrorException { get; private set; }

        private static string _sasNextSessionId;
        /// <summary>
        /// Maps a caller's thread id to the next session id the service expects for that caller.
        /// Every access locks on the dictionary itself, so callers on different threads can
        /// share it.
        /// </summary>
        private static Dictionary<string, string> _sasDictNextSessionId = new Dictionary<string, string>();

        /// <summary>
        /// Builds a 20-character id from a 67-character set that includes a space and the
        /// characters @ . - _. Callers use it as a one-use thread id and remove its dictionary
        /// entry when their call ends.
        /// </summary>
        public string GetSasClpThreadIdRandomCharacter()
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789@.-_ ";
            var buffer = new char[20];
            // Each call seeds its own generator from a new Guid's hash, so ids made in quick
            // succession are unlikely to share a seed and repeat.
            Random random = new Random(Guid.NewGuid().GetHashCode());
            for (int i = 0; i < buffer.Length; i++)
            {
                // random.Next(chars.Length) returns 0 to 66, so every index is inside the set.
                buffer[i] = chars[random.Next(chars.Length)];
            }
            return new string(buffer);
        }

        /// <summary>
        /// Returns the printer list for threadId's session, or null with ErrorException set. An
        /// empty threadId or bClearSession true makes the call use a fresh random id, which
        /// authenticates from scratch and is forgotten afterwards. A stored id with false reuses
        /// that caller's session and advances it.
        /// </summary>
        public PrintersResponse GetPrinterList(string threadId, bool bClearSession)
        {
            PrintersResponse printersResponse = null;

            // Example: GetPrinterList("A", true) ignores "A" entirely, and A's stored session id
            // is neither read nor updated. Only the random id's entry is created, then removed at
            // the end.
            if (string.IsNullOrEmpty(threadId) || bClearSession)
            {
                bClearSession = true;
                threadId = GetSasClpThreadIdRandomCharacter();
            }

            try
            {
                ErrorException = null;
                string nextSessionId = string.Empty;

                // Authentiticate
                this.Authenticate(threadId, false);

                // Authenticate catches its own request failures into ErrorException instead of
                // throwing, so the exception is rethrown here to reach the catch blocks below; a
                // SasException then still gets its error response's next session id stored.
                if (this.ErrorException != null)
                {
                    throw this.ErrorException;
                }

                // Read only after Authenticate, because a new authentication stores a fresh next
                // session id for this thread id; reading earlier would send an empty or outdated
                // one.
                nextSessionId = GetNextSessionIdFromDictionary(threadId);
                // The value written to the out parameter is not used further, since the response's
                // own NextSessionId is what gets stored next.
                printersResponse = _sasCplTransfer.GetPrinterList(threadId, nextSessionId, out nextSessionId, 0, 0); // 1. Get printer List

                // This store keeps the session chain going: the next call with the same threadId
                // sends this id.
                SetNextSessionIdToDictionary(threadId, printersResponse.NextSessionId);
            }
            catch (SasException ex)
            {
                // Stores the next session id carried by the error response, which can also arrive
                // here from the rethrown authentication failure; without this the dictionary would
                // keep the id already sent in this call.
                SetNextSessionIdToDictionary(threadId, ex.ErrorResponse.NextSessionId);
                this.ErrorException = ex;
            }
            catch (Exception ex)
            {
                // Any other failure leaves the stored session id as it was.
                this.ErrorException = ex;
            }

            // Runs after both success and caught failure, so a one-use random id does not stay in
            // the dictionary.
            if(bClearSession)
            {
                RemoveThredIdFromDictionary(threadId);
            }

            return printersResponse;
        }

        /// <summary>
        /// Same session sequence as GetPrinterList, but asks the transfer client for the detail of
        /// the single device deviceId and returns it as that printer's job list.
        /// </summary>
        public PrintersDeviceIdResponse GetPrinterJobList(string threadId, int deviceId, bool bClearSession)
        {
            PrintersDeviceIdResponse printerJobListResponse = null;

            if (string.IsNullOrEmpty(threadId) || bClearSession)
            {
                bClearSession = true;
                threadId = GetSasClpThreadIdRandomCharacter();
            }

            try
            {
                this.ErrorException = null;
                string nextSessionId = string.Empty;

                //Authentiticate
                this.Authenticate(threadId, false);

                if (this.ErrorException != null)
                {
                    throw this.ErrorException;
                }

                nextSessionId = GetNextSessionIdFromDictionary(threadId);
                // As elsewhere, the response's NextSessionId is stored rather than the out value.
                printerJobListResponse = _sasCplTransfer.GetPrinterDetail(threadId, nextSessionId, out nextSessionId, deviceId); // 4. Get Printer Job List
                SetNextSessionIdToDictionary(threadId, printerJobListResponse.NextSessionId);
            }
            catch (SasException ex)
            {
                SetNextSessionIdToDictionary(threadId, ex.ErrorResponse.NextSessionId);
                this.ErrorException = ex;
            }
            catch (Exception ex)
            {
                this.ErrorException = ex;
            }

            if (bClearSession)
            {
                RemoveThredIdFromDictionary(threadId);
            }

            return printerJobListResponse;
        }

        /// <summary>
        /// Sends a print request for documentName to printer deviceId, with saveFile passed through
        /// unchanged, and returns the service's response.
        /// </summary>
        public PrintRequestResponse PrintRequest(string threadId, int saveFile, int deviceId, string documentName, bool bClearSession)
        {
            PrintRequestResponse printRequestResponse = null;

            if (string.IsNullOrEmpty(threadId) || bClearSession)
            {
                bClearSession = true;
                threadId = GetSasClpThreadIdRandomCharacter();
            }

            try
            {
                this.ErrorException = null;
                string nextSessionId = string.Empty;

                //Authentiticate
                this.Authenticate(threadId, false);

                if (this.ErrorException != null)
                {
                    throw this.ErrorException;
                }

                nextSessionId = GetNextSessionIdFromDictionary(threadId);
                printRequestResponse = _sasCplTransfer.PrintRequest(threadId, nextSessionId, out nextSessionId, saveFile, deviceId, documentName);
                SetNextSessionIdToDictionary(threadId, printRequestResponse.NextSessionId);
            }
            catch (SasException ex)
            {
                SetNextSessionIdToDictionary(threadId, ex.ErrorResponse.NextSessionId);
                this.ErrorException = ex;
            }
            catch (Exception ex)
            {
                this.ErrorException = ex;
            }

            if (bClearSession)
            {
                RemoveThredIdFromDictionary(threadId);
            }

            return printRequestResponse;
        }

        /// <summary>
        /// Reports the files in fileInfos as uploaded for print request printReqId; the list goes
        /// to the transfer client as given, with no check here for null or empty.
        /// </summary>
        public UploadCompleteResponse UploadCompleteRequest(string threadId, int printReqId, List<UploadCompleteResponseFileInfo> fileInfos, bool bClearSession)
        {
            UploadCompleteResponse uploadCompleteResponse = null;

            if (string.IsNullOrEmpty(threadId) || bClearSession)
            {
                bClearSession = true;
                threadId = GetSasClpThreadIdRandomCharacter();
            }

            try
            {
                this.ErrorException = null;
                string nextSessionId = string.Empty;

                //Authentiticate
                this.Authenticate(threadId, false);

                if (this.ErrorException != null)
                {
                    throw this.ErrorException;
                }

                nextSessionId = GetNextSessionIdFromDictionary(threadId);
                uploadCompleteResponse = _sasCplTransfer.UploadCompleteRequest(threadId, nextSessionId, out nextSessionId, printReqId, fileInfos);
                SetNextSessionIdToDictionary(threadId, uploadCompleteResponse.NextSessionId);
            }
            catch (SasException ex)
            {
                SetNextSessionIdToDictionary(threadId, ex.ErrorResponse.NextSessionId);
                this.ErrorException = ex;
            }
            catch (Exception ex)
            {
                this.ErrorException = ex;
            }

            if (bClearSession)
            {
                RemoveThredIdFromDictionary(threadId);
            }

            return uploadCompleteResponse;
        }

        /// <summary>
        /// Reports print request printReqId as complete with fileCount files, both passed through
        /// unchanged.
        /// </summary>
        public PrintRequestCompleteResponse PrintRequestComplete(string threadId, int printReqId, int fileCount, bool bClearSession)
        {
            PrintRequestCompleteResponse printRequestCompleteResponse = null;

            if (string.IsNullOrEmpty(threadId) || bClearSession)
            {
                bClearSession = true;
                threadId = GetSasClpThreadIdRandomCharacter();
            }

            try
            {
                this.ErrorException = null;
                string nextSessionId = string.Empty;

                //Authentiticate
                this.Authenticate(threadId, false);

                if (this.ErrorException != null)
                {
                    throw this.ErrorException;
                }

                nextSessionId = GetNextSessionIdFromDictionary(threadId);
                printRequestCompleteResponse = _sasCplTransfer.PrintRequestComplete(threadId, nextSessionId, out nextSessionId, printReqId, fileCount);
                SetNextSessionIdToDictionary(threadId, printRequestCompleteResponse.NextSessionId);
            }
            catch (SasException ex)
            {
                SetNextSessionIdToDictionary(threadId, ex.ErrorResponse.NextSessionId);
                this.ErrorException = ex;
            }
            catch (Exception ex)
            {
                this.ErrorException = ex;
            }

            if (bClearSession)
            {
                RemoveThredIdFromDictionary(threadId);
            }

            return printRequestCompleteResponse;
        }

        /// <summary>
        /// Reports fileName of print request printReqId as downloaded, through the transfer
        /// client's DownloadComplete.
        /// </summary>
        public DownloadCompleteResponse DownloadCompleteRequest(string threadId, int printReqId, string fileName, bool bClearSession)
        {
            DownloadCompleteResponse downloadCompleteResponse = null;

            if (string.IsNullOrEmpty(threadId) || bClearSession)
            {
                bClearSession = true;
                threadId = GetSasClpThreadIdRandomCharacter();
            }

            try
            {
                this.ErrorException = null;
                string nextSessionId = string.Empty;

                //Authentiticate
                this.Authenticate(threadId, false);

                if (this.ErrorException != null)
                {
                    throw this.ErrorException;
                }

                nextSessionId = GetNextSessionIdFromDictionary(threadId);
                downloadCompleteResponse = _sasCplTransfer.DownloadComplete(threadId, nextSessionId, out nextSessionId, printReqId, fileName);
                SetNextSessionIdToDictionary(threadId, downloadCompleteResponse.NextSessionId);
            }
            catch (SasException ex)
            {
                SetNextSessionIdToDictionary(threadId, ex.ErrorResponse.NextSessionId);
                this.ErrorException = ex;
            }
            catch (Exception ex)
            {
                this.ErrorException = ex;
            }

            if (bClearSession)
            {
                RemoveThredIdFromDictionary(threadId);
            }

            return downloadCompleteResponse;
        }

        /// <summary>
        /// Asks the transfer client to refresh the URL for print request printReqId and returns its
        /// response.
        /// </summary>
        public RefreshUrlResponse RefreshUrl(string threadId, int printReqId, bool bClearSession)
        {
            RefreshUrlResponse refreshUrlResponse = null;

            if (string.IsNullOrEmpty(threadId) || bClearSession)
            {
                bClearSession = true;
                threadId = GetSasClpThreadIdRandomCharacter();
            }

            try
            {
                this.ErrorException = null;
                string nextSessionId = string.Empty;

                //Authentiticate
                this.Authenticate(threadId, false);

                if (this.ErrorException != null)
                {
                    throw this.ErrorException;
                }

                nextSessionId = GetNextSessionIdFromDictionary(threadId);
                refreshUrlResponse = _sasCplTransfer.RefreshUrl(threadId, nextSessionId, out nextSessionId, printReqId);
                SetNextSessionIdToDictionary(threadId, refreshUrlResponse.NextSessionId);
            }
            catch (SasException ex)
            {
                SetNextSessionIdToDictionary(threadId, ex.ErrorResponse.NextSessionId);
                this.ErrorException = ex;
            }
            catch (Exception ex)
            {
                this.ErrorException = ex;
            }

            if (bClearSession)
            {
                RemoveThredIdFromDictionary(threadId);
            }

            return refreshUrlResponse;
        }

        /// <summary>
        /// Sends the finish call for print request printReqId under the caller's session.
        /// </summary>
        public PrintFinishResponse PrintFinish(string threadId, int printReqId, bool bClearSession)
        {
            PrintFinishResponse printFinishResponse = null;

            if (string.IsNullOrEmpty(threadId) || bClearSession)
            {
                bClearSession = true;
                threadId = GetSasClpThreadIdRandomCharacter();
            }

            try
            {
                this.ErrorException = null;
                string nextSessionId = string.Empty;

                //Authentiticate
                this.Authenticate(threadId, false);

                if (this.ErrorException != null)
                {
                    throw this.ErrorException;
                }

                nextSessionId = GetNextSessionIdFromDictionary(threadId);
                printFinishResponse = _sasCplTransfer.PrintFinish(threadId, nextSessionId, out nextSessionId, printReqId);
                SetNextSessionIdToDictionary(threadId, printFinishResponse.NextSessionId);
            }
            catch (SasException ex)
            {
                SetNextSessionIdToDictionary(threadId, ex.ErrorResponse.NextSessionId);
                this.ErrorException = ex;
            }
            catch (Exception ex)
            {
                this.ErrorException = ex;
            }

            if (bClearSession)
            {
                RemoveThredIdFromDictionary(threadId);
            }

            return printFinishResponse;
        }

        /// <summary>
        /// Sends a pause for printer deviceId under the caller's session.
        /// </summary>
        public PrintPauseResponse PrintPause(string threadId, int deviceId, bool bClearSession)
        {
            PrintPauseResponse printPauseResponse = null;

            if (string.IsNullOrEmpty(threadId) || bClearSession)
            {
                bClearSession = true;
                threadId = GetSasClpThreadIdRandomCharacter();
            }

            try
            {
                this.ErrorException = null;
                string nextSessionId = string.Empty;

                //Authentiticate
                this.Authenticate(threadId, false);

                if (this.ErrorException != null)
                {
                    throw this.ErrorException;
                }

                nextSessionId = GetNextSessionIdFromDictionary(threadId);
                printPauseResponse = _sasCplTransfer.PrintPause(threadId, nextSessionId, out nextSessionId, deviceId);
                // Unlike the other request methods, this stores the id the transfer client wrote
                // to the out parameter, not the response's NextSessionId.
                SetNextSessionIdToDictionary(threadId, nextSessionId);
            }
            catch (SasException ex)
            {
                SetNextSessionIdToDictionary(threadId, ex.ErrorResponse.NextSessionId);
                this.ErrorException = ex;
            }
            catch (Exception ex)
            {
                this.ErrorException = ex;
            }

            if (bClearSession)
            {
                RemoveThredIdFromDictionary(threadId);
            }

            return printPauseResponse;
        }

        /// <summary>
        /// Sends a resume for printer deviceId, the counterpart of PrintPause.
        /// </summary>
        public PrintResumeResponse PrintResume(string threadId, int deviceId, bool bClearSession)
        {
            PrintResumeResponse printResumeResponse = null;

            if (string.IsNullOrEmpty(threadId) || bClearSession)
            {
                bClearSession = true;
                threadId = GetSasClpThreadIdRandomCharacter();
            }

            try
            {
                this.ErrorException = null;
                string nextSessionId = string.Empty;

                //Authentiticate
                this.Authenticate(threadId, false);

                if (this.ErrorException != null)
                {
                    throw this.ErrorException;
                }

                nextSessionId = GetNextSessionIdFromDictionary(threadId);
                printResumeResponse = _sasCplTransfer.PrintResume(threadId, nextSessionId, out nextSessionId, deviceId);
                SetNextSessionIdToDictionary(threadId, printResumeResponse.NextSessionId);
            }
            catch (SasException ex)
            {
                SetNextSessionIdToDictionary(threadId, ex.ErrorResponse.NextSessionId);
                this.ErrorException = ex;
            }
            catch (Exception ex)
            {
                this.ErrorException = ex;
            }

            if (bClearSession)
            {
                RemoveThredIdFromDictionary(threadId);
            }

            return printResumeResponse;
        }

        /// <summary>
        /// Cancels print request printReqId; it takes a request id, where PrintPause and
        /// PrintResume take a device id.
        /// </summary>
        public PrintCancelResponse PrintCancel(string threadId, int printReqId, bool bClearSession)
        {
            PrintCancelResponse printCancelResponse = null;

            if (string.IsNullOrEmpty(threadId) || bClearSession)
            {
                bClearSession = true;
                threadId = GetSasClpThreadIdRandomCharacter();
            }

            try
            {
                this.ErrorException = null;
                string nextSessionId = string.Empty;

                //Authentiticate
                this.Authenticate(threadId, false);

                if (this.ErrorException != null)
                {
                    throw this.ErrorException;
                }

                nextSessionId = GetNextSessionIdFromDictionary(threadId);
                printCancelResponse = _sasCplTransfer.PrintCancel(threadId, nextSessionId, out nextSessionId, printReqId);
                SetNextSessionIdToDictionary(threadId, printCancelResponse.NextSessionId);
            }
            catch (SasException ex)
            {
                SetNextSessionIdToDictionary(threadId, ex.ErrorResponse.NextSessionId);
                this.ErrorException = ex;
            }
            catch (Exception ex)
            {
                this.ErrorException = ex;
            }

            if (bClearSession)
            {
                RemoveThredIdFromDictionary(threadId);
            }

            return printCancelResponse;
        }

        /// <summary>
        /// Sends companyId, loginId and password to the transfer client without calling
        /// Authenticate and without sending any stored session id. The next session id from the
        /// response is stored under threadId, so a caller-supplied threadId with bClearSession
        /// false keeps it for later requests.
        /// </summary>
        public PasscodeResponse Passcode(string threadId, string companyId, string loginId, string password, bool bClearSession)
        {
            PasscodeResponse response = null;

            if (string.IsNullOrEmpty(threadId) || bClearSession)
            {
                bClearSession = true;
                threadId = GetSasClpThreadIdRandomCharacter();
            }

            try
            {
                this.ErrorException = null;

                // Needed because Passcode may be the first call made, before anything has built
                // the transfer object.
                SetSasTransfer();

                response = _sasCplTransfer.Passcode(threadId, companyId, loginId, password);

                SetNextSessionIdToDictionary(threadId, response.NextSessionId);
            }
            catch (SasException ex)
            {
                SetNextSessionIdToDictionary(threadId, ex.ErrorResponse.NextSessionId);
                this.ErrorException = ex;
            }
            catch (Exception ex)
            {
                this.ErrorException = ex;
            }

            if (bClearSession)
            {
                RemoveThredIdFromDictionary(threadId);
            }

            return response;
        }

        /// <summary>
        /// Uploads the file at filePath to directoryUrl and returns the raw HttpWebResponse. It
        /// neither authenticates nor builds the transfer object, so an earlier call must have
        /// created it; otherwise the failure is left in ErrorException and null is returned.
        /// </summary>
        public System.Net.HttpWebResponse UploadFile(string threadId, string directoryUrl, string filePath, bool bClearSession)
        {
            var httpWebResponse = default(System.Net.HttpWebResponse);

            if (string.IsNullOrEmpty(threadId) || bClearSession)
            {
                bClearSession = true;
                threadId = GetSasClpThreadIdRandomCharacter();
            }

            try
            {
                this.ErrorException = null;

                // A successful upload stores no next session id; only a SasException below touches
                // the dictionary.
                httpWebResponse = _sasCplTransfer.UploadFile(threadId, directoryUrl, filePath);
            }
            catch (SasException ex)
            {
                SetNextSessionIdToDictionary(threadId, ex.ErrorResponse.NextSessionId);
                this.ErrorException = ex;
            }
            catch (Exception ex)
            {
                this.ErrorException = ex;
            }

            if (bClearSession)
            {
                RemoveThredIdFromDictionary(threadId);
            }

            return httpWebResponse;
        }

        /// <summary>
        /// Makes sure the settings, device info and transfer object exist, then asks the transfer
        /// object whether threadId is authenticated. Unlike the request methods, it catches
        /// nothing, leaves ErrorException alone and passes an empty threadId through unchanged.
        /// </summary>
        public bool IsAuthenticated(string threadId)
        {
			SetTransferSettings();
			SetDeviceInfo();

			// The transfer object is created lazily from whatever settings are loaded at that
			// point. It is built with the cached _deviceInfo, which is loaded just above if no
			// call has loaded it before.
			if (_sasCplTransfer == null)
            {
                _sasCplTransfer = new SasClpTransfer(_transferSettings, _transferSettings.ProxyInfoSettings, _deviceInfo);
            }

            return _sasCplTransfer.IsAuthenticated(threadId);
        }

        /// <summary>
        /// Returns the authenticate response the transfer object holds for threadId, creating the
        /// transfer object first if needed; Authenticate uses it when no new authentication is
        /// required.
        /// </summary>
        public AuthenticateResponse GetAuthenticateResponce(string threadId)
        {
			SetTransferSettings();
			SetDeviceInfo();

			if (_sasCplTransfer == null)
            {
                _sasCplTransfer = new SasClpTransfer(_transferSettings, _transferSettings.ProxyInfoSettings, _deviceInfo);
            }

            return _sasCplTransfer.GetAuthenticateResponse(threadId);
        }

        /// <summary>
        /// Authenticates threadId only when needed and returns the new or held authenticate
        /// response. A new authentication happens when the transfer object has none for threadId,
        /// when no next session id is stored for it, or when bForceSASAuthentication is true. A
        /// failed authentication request goes into ErrorException and returns null, but a failure
        /// while building the transfer object is thrown.
        /// </summary>
        public AuthenticateResponse Authenticate(string threadId, bool bForceSASAuthentication = false)
        {
			AuthenticateResponse authenticateResponse = null;

			bool bClearSession = false;
			this.ErrorException = null;
			SetTransferSettings();
			SetDeviceInfo();

			// An empty threadId gets a random one, which is authenticated and then dropped
			// together with its held response at the end, so the returned response is not kept for
			// later calls.
			if (string.IsNullOrEmpty(threadId))
			{
				bClearSession = true;
				threadId = GetSasClpThreadIdRandomCharacter();
			}

			if (_sasCplTransfer == null)
			{
				_sasCplTransfer = new SasClpTransfer(_transferSettings, _transferSettings.ProxyInfoSettings, _deviceInfo);
			}

			// Empty when no chain exists for this id or its stored value was null or empty. For
			// example, a request method called with bClearSession true brings a new random id,
			// finds nothing here, and so always authenticates.
			string NextSessionId = GetNextSessionIdFromDictionary(threadId);

			if (!_sasCplTransfer.IsAuthenticated(threadId) || string.IsNullOrEmpty(NextSessionId) || bForceSASAuthentication)
			{
				try
				{
					// The new NextSessionId replaces whatever was stored, starting a new chain for
					// threadId.
					authenticateResponse = _sasCplTransfer.Authenticate(threadId);
					SetNextSessionIdToDictionary(threadId, authenticateResponse.NextSessionId);
				}
				catch (Exception exception)
				{
					// Only failures of the authentication request itself are caught; callers check
					// ErrorException.
					this.ErrorException = exception;
				}
			}
			else
			{
				// authenticateResponse is still null on this path, so this fetches the response
				// held from an earlier authentication.
				if (_sasCplTransfer.IsAuthenticated(threadId) && authenticateResponse == null)
				{
					authenticateResponse = this.GetAuthenticateResponce(threadId);
				}
			}

			// Cleans up only ids generated in this method; a random id passed in by a request
			// method is removed from the dictionary by that method.
			if (bClearSession == true)
			{
				_sasCplTransfer.RemoveAuthenticateResponse(threadId);
				RemoveThredIdFromDictionary(threadId);
			}

			return authenticateResponse;
		}

        /// <summary>
        /// Forgets the settings, the transfer object and every stored session id. The next call
        /// loads settings from the saved file, or uses those given to SetTransferSettings after
        /// this, and every thread id authenticates again. Device info is kept.
        /// </summary>
        public void ClearServerSettings()
        {
            _transferSettings = null;
            _sasCplTransfer = null;
            // Locked like every other dictionary access, since request methods on other threads
            // may be reading or writing it.
            lock (_sasDictNextSessionId) _sasDictNextSessionId.Clear();
        }

        /// <summary>
        /// Makes sure the settings, device info and transfer object exist without authenticating;
        /// Passcode calls it before its request.
        /// </summary>
        public void SetSasTransfer()
        {
			this.ErrorException = null;
			SetTransferSettings();
			SetDeviceInfo();

			if (_sasCplTransfer == null)
			{
				_sasCplTransfer = new SasClpTransfer(_transferSettings, _transferSettings.ProxyInfoSettings, _deviceInfo);
			}
		}

		#region Setting Space
		/// <summary>
		/// Set Transfer Settings
		/// </summary>
		/// <param name="serverConnectionSettings">A connection setting for server</param>
		public void SetTransferSettings(ServerConnectionSettings serverConnectionSettings)
        {
            // A null argument leaves the current settings untouched.
            if (serverConnectionSettings == null)
            {
                return;
            }

            // Settings of any other connection type are ignored and the current ones kept. New
            // settings replace the shared ones for all instances, but a transfer object already
            // built keeps the old ones, so call ClearServerSettings first for them to take effect.
            if (serverConnectionSettings.ConnectionSettings is SASConnectionSettings)
            {
                _transferSettings = new SASTransferSettings(serverConnectionSettings.ConnectionSettings as SASConnectionSettings, serverConnectionSettings.ProxyInfoSettings);
				// The SoftwareName of the instance making this call is the one stored in the
				// shared settings.
				_transferSettings.SoftwareName = this.SoftwareName;
			}
        }

        /// <summary>
        /// Set Transfer Settings from the saved server connection settings, if they exist and none are set yet.
        /// </summary>
        private void SetTransferSettings()
        {
            // Acts only while no settings exist, so settings given through the public overload are
            // not overwritten from the file.
            if (_transferSettings == null)
            {
                // With no saved file the settings stay null, and building the transfer object then
                // throws.
                if (ServerConnectionSettings.IsFileExists())
                {
                    ServerConnectionSettings serverConnectionSettings = ServerConnectionSettings.Load();
                    // A saved file holding another connection type also leaves the settings null.
                    if (serverConnectionSettings.ConnectionSettings is SASConnectionSettings)
                    {
                        _transferSettings = new SASTransferSettings(serverConnectionSettings.ConnectionSettings as SASConnectionSettings, serverConnectionSettings.ProxyInfoSettings);
						_transferSettings.SoftwareName = this.SoftwareName;
					}
                }
            }
        }

        /// <summary>
        /// Loads the saved device info once; when none is saved, generates a device serial number
        /// and tries to save it.
        /// </summary>
        private void SetDeviceInfo()
        {
            if (_deviceInfo == null)
            {
                DeviceInfo deviceInfo;

                if (DeviceInfo.Exists())
                {
                    deviceInfo = DeviceInfo.Load();
                }
                else
                {
                    deviceInfo = new DeviceInfo();
                    deviceInfo.GenerateDeviceSerialNo();
                    try
                    {
                        // A failed save is ignored: the generated info is still cached for this
                        // process, but a later process finds no saved file and generates a new
                        // serial number.
                        deviceInfo.Save();
                    }
                    catch (Exception) { }
                }

                _deviceInfo = deviceInfo;
            }
        }

        /// <summary>
        /// Returns the stored next session id for threadId, or an empty string when none is stored;
        /// the key comparison is the same ordinal string match a dictionary lookup uses.
        /// </summary>
        private string GetNextSessionIdFromDictionary(string threadId)
        {
            string strNextSessionId = string.Empty;

            // The lock covers the whole loop, so no writer can change the dictionary while it is
            // enumerated.
            lock (_sasDictNextSessionId)
            foreach (KeyValuePair<string, string> kvp in _sasDictNextSessionId)
            {
                if (threadId.Equals(kvp.Key))
                {
                    strNextSessionId = kvp.Value;
                    break;
                }
            }

            return strNextSessionId;
        }

        /// <summary>
        /// Adds or replaces the next session id for threadId. A null or empty value is stored as
        /// is, which makes the next Authenticate for this id authenticate again.
        /// </summary>
        private void SetNextSessionIdToDictionary(string threadId, string nextSessionId)
        {
            lock (_sasDictNextSessionId)
            {
            if (_sasDictNextSessionId.ContainsKey(threadId) == false)
            {
                _sasDictNextSessionId.Add(threadId, nextSessionId);
                return;
            }

            // The keys are copied to an array first because assigning through the indexer while
            // enumerating the live key collection can invalidate the enumerator. The key is known
            // to exist at this point, so the loop always finds it, with the same result as a
            // direct indexer assignment.
            var copyKeys = _sasDictNextSessionId.Keys;
            var keys = new String[copyKeys.Count];
            copyKeys.CopyTo(keys, 0);

            foreach (var key in keys)
            {
                if (threadId.Equals(key))
                {
                    _sasDictNextSessionId[key] = nextSessionId;
                    break;
                }
            }

            return;
            }
        }

        /// <summary>
        /// Removes threadId's stored session id under the lock; an id with no entry is left alone,
        /// so removing twice does nothing more.
        /// </summary>
        private void RemoveThredIdFromDictionary(string threadId)
        {
            lock (_sasDictNextSessionId)
            if (_sasDictNextSessionId.ContainsKey(threadId) == true)
            {
                _sasDictNextSessionId.Remove(threadId);
            }
        }
        #endregion
    }
}
