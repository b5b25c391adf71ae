/*
 * Wraps each SAS web call behind one method that first looks up the access token stored for the
 * calling thread id, then builds a request from the shared transfer settings and device info and
 * runs the matching Sas call object with that thread id. Authenticate must run first for a thread
 * id, since every other call throws InvalidOperationException when no response is stored under
 * that id. GetGroupTree must run before GetAllFilesByOwnGroup, because it fills the group tree
 * that the file list is filtered against. Upload is split into PutBegin then PutComplete, and
 * download into DownloadBegin then DownloadComplete.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Net;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Transfer.Sas;
using TELRIVIA.MLV5.Common.Transfer.Data;

namespace TELRIVIA.MLV5.Common.Transfer
{
    public class SasTransfer
    {
        /// <summary>
        /// Connection settings copied into every request through SetValues; set by the constructor
        /// or SetSASTransferSettings.
        /// </summary>
        private SASTransferSettings mSASTransferSettings;
        protected Transfer.Data.DeviceInfo mDeviceInfo;
        /// <summary>
        /// Null until GetGroupTree succeeds; it then holds the last group tree returned, which is
        /// shared by all thread ids.
        /// </summary>
        private Sas.Group[] mGroupTree;


        public SASTransferSettings SASTransferSettings
        {
            get { return mSASTransferSettings; }
        }

        /// <summary>
        /// One authentication result per thread id, replaced on each Authenticate call for that id
        /// and dropped by RemoveAuthenticateResponse.
        /// </summary>
        public Dictionary<string, AuthenticateResponse> mDctAuthenticateResponse = new Dictionary<string, AuthenticateResponse>();

        public SasTransfer(SASConnectionSettings value, ProxyInfoSettings proxy, Transfer.Data.DeviceInfo deviceInfo)
        {
            // An object that is already a SASTransferSettings is used as given, so the proxy
            // argument is not applied in this branch.
            if ((object)value is SASTransferSettings) { this.SetSASTransferSettings((SASTransferSettings)(object)value); }
            else
            {
                // Otherwise the connection fields are copied into new settings, with SasCompanyId
                // going to CompanyId and the proxy attached.
                this.SetSASTransferSettings(new SASTransferSettings { Address = value.Address, CompanyId = value.SasCompanyId, LoginId = value.LoginId, Password = value.Password, DeviceName = value.DeviceName, ProxyInfoSettings = proxy });
            }
            this.SetDeviceInfo(deviceInfo);
        }

        public void SetSASTransferSettings(SASTransferSettings value)
        {
            this.mSASTransferSettings = value;
        }

        public void SetDeviceInfo(Transfer.Data.DeviceInfo value)
        {
            this.mDeviceInfo = value;
        }

        public AuthenticateResponse GetAuthenticateResponse(string threadId)
        {
            AuthenticateResponse ret = null;
            // Returns null when nothing is stored for the id; callers treat null as "not
            // authenticated" and throw.
            if (mDctAuthenticateResponse.ContainsKey(threadId))
            {
                foreach (KeyValuePair<string, AuthenticateResponse> kvp in this.mDctAuthenticateResponse)
                {
                    if (threadId.Equals(kvp.Key))
                    {
                        ret = kvp.Value;
                        break;
                    }
                }
            }
            return ret;
        }
        public AuthenticateResponse Authenticate(string threadId)
        {
            // The thread id is sent in the request and also set on the call object.
            AuthenticateRequest request = new AuthenticateRequest();
            request.SetValues(this.mSASTransferSettings, this.mDeviceInfo);
            request.thread_id = threadId;
            Sas.Authenticate wc = new Sas.Authenticate();
            wc.SetRequest(request);
            wc.ThreadId = threadId;
            AuthenticateResponse response = wc.Execute();

            // The response is stored whatever its status, so a failed login still counts as
            // present for GetAuthenticateResponse.
            if (!this.mDctAuthenticateResponse.ContainsKey(threadId))
                this.mDctAuthenticateResponse.Add(threadId, response);
            else
            {
                foreach (KeyValuePair<string, AuthenticateResponse> kvp in this.mDctAuthenticateResponse)
                {
                    if (threadId.Equals(kvp.Key))
                    {
                        this.mDctAuthenticateResponse[kvp.Key] = response;
                        break;
                    }
                }
            }
            return response;
        }
        /// <summary>
        /// Stricter than the null checks in the other calls: true only when the stored response
        /// exists, has Status 200 and has a non-blank access token.
        /// </summary>
        public bool IsAuthenticated(string threadId)
        {
            foreach (KeyValuePair<string, AuthenticateResponse> kvp in this.mDctAuthenticateResponse)
            {
                if (kvp.Key.Equals(threadId))
                {
                    if (kvp.Value != null && kvp.Value.Status == (int)HttpStatusCode.OK && !string.IsNullOrWhiteSpace(kvp.Value.AccessToken))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Returns false when no entry existed for the id.
        /// </summary>
        public bool RemoveAuthenticateResponse(string threadId)
        {
            return this.mDctAuthenticateResponse.Remove(threadId);
        }

        /// <summary>
        /// Filters are optional: a blank directory or file name leaves that request field unset.
        /// </summary>
        private GetListResponse GetAllFiles(string threadId, string sessionId, string directory = null, string fileName = null)
        {
            if (string.IsNullOrWhiteSpace(sessionId))
                throw new ArgumentNullException("sessionId");
            AuthenticateResponse auth = this.GetAuthenticateResponse(threadId);
            if (auth == null)
                throw new InvalidOperationException();
            GetListRequest request = new GetListRequest();
            request.SetValues(this.mSASTransferSettings, this.mDeviceInfo);
            request.AccessToken = auth.AccessToken;
            request.SessionId = sessionId;
            if (!string.IsNullOrWhiteSpace(directory))
                request.Directory = directory;
            if (!string.IsNullOrWhiteSpace(fileName))
            {
                // A file name is split into name and extension without the dot, e.g.
                // "report.final.pdf" gives "report.final" and "pdf".
                request.FileName = Path.GetFileNameWithoutExtension(fileName);
                request.Extension = Path.GetExtension(fileName).TrimStart(new char[] { '.' });
            }
            GetList wc = new GetList();
            wc.SetRequest(request);
            wc.ThreadId = threadId;
            return wc.Execute();
        }
        /// <summary>
        /// 自分の所属グループで配信されているファイルを取得する
        /// </summary>
        public ValueTuple<SasFile[], string> GetAllFilesByOwnGroup(string threadId, string sessionId, string directory = null, string fileName = null)
        {
            GetListResponse response = this.GetAllFiles(threadId, sessionId, directory, fileName);
            List<string> groupIDs = new List<string>();
            foreach (var item in this.mGroupTree)
                groupIDs.Add(item.Id.ToString());
            // Keeps a file when any of its delivery group ids equals one of the group tree ids as
            // a string, e.g. tree ids 3 and 7 keep a file with ids "7" and "9". The tuple also
            // carries the session id the list call returned.
            return new ValueTuple<SasFile[], string>(response.Files.Where(f => f.DeliveryGroupId.Intersect(groupIDs).Count() > 0).ToArray(), response.NextSessionId);
        }
        /// <summary>
        /// Starts an upload for fileId. The server-side name comes from newFileName when given,
        /// otherwise from the local path.
        /// </summary>
        public PutBeginResponse PutBegin(string threadId, string sessionId, string fileId, string localFilePath, string directory, string newFileName = null)
        {
            if (string.IsNullOrWhiteSpace(sessionId))
                throw new ArgumentNullException("sessionId");
            if (string.IsNullOrWhiteSpace(fileId))
                throw new ArgumentNullException("fileId");
            if (string.IsNullOrWhiteSpace(localFilePath))
                throw new ArgumentNullException("localFilePath");
            AuthenticateResponse auth = this.GetAuthenticateResponse(threadId);
            if (auth == null)
                throw new InvalidOperationException();
            string fileName = Path.GetFileName(localFilePath);
            string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(localFilePath);
            if (!string.IsNullOrWhiteSpace(newFileName))
            {
                // With local path "C:\data\a.csv" and newFileName "b.txt", FileName is "b.txt" and
                // NameWithoutExtension is "b", while LocalFilePath still points at a.csv.
                fileName = newFileName;
                fileNameWithoutExtension = Path.GetFileNameWithoutExtension(newFileName);
            }
            PutBeginRequest request = new PutBeginRequest();
            request.FileName = fileName;
            request.NameWithoutExtension = fileNameWithoutExtension;
            request.LocalFilePath = localFilePath;
            request.SetValues(this.mSASTransferSettings, this.mDeviceInfo);
            request.AccessToken = auth.AccessToken;
            request.SessionId = sessionId;
            request.Directory = directory;
            request.FileId = fileId;
            // Unlike the other requests, this one also takes the login id from the authentication
            // response.
            request.LoginId = auth.LoginId;
            PutBegin wc = new PutBegin();
            wc.SetRequest(request);
            wc.ThreadId = threadId;
            return wc.Execute();
        }
        /// <summary>
        /// Finishes an upload started by PutBegin for the same fileId.
        /// </summary>
        public PutCompleteResponse PutComplete(string threadId, string sessionId, string fileId)
        {
            if (string.IsNullOrWhiteSpace(sessionId))
                throw new ArgumentNullException("sessionId");
            if (string.IsNullOrWhiteSpace(fileId))
                throw new ArgumentNullException("fileId");
            AuthenticateResponse auth = this.GetAuthenticateResponse(threadId);
            if (auth == null)
                throw new InvalidOperationException();
            PutCompleteRequest request = new PutCompleteRequest();
            request.SetValues(this.mSASTransferSettings, this.mDeviceInfo);
            request.AccessToken = auth.AccessToken;
            request.SessionId = sessionId;
            request.FileId = fileId;
            PutComplete wc = new PutComplete();
            wc.SetRequest(request);
            wc.ThreadId = threadId;
            return wc.Execute();
        }
        /// <summary>
        /// All three of sessionId, fileId and createUrl must be non-blank.
        /// </summary>
        public DownloadBeginResponse DownloadBegin(string threadId, string sessionId, string fileId, string createUrl)
        {
            if (string.IsNullOrWhiteSpace(sessionId))
                throw new ArgumentNullException("sessionId");
            if (string.IsNullOrWhiteSpace(fileId))
                throw new ArgumentNullException("fileId");
            if (string.IsNullOrWhiteSpace(createUrl))
                throw new ArgumentNullException("createUrl");
            AuthenticateResponse auth = this.GetAuthenticateResponse(threadId);
            if (auth == null)
                throw new InvalidOperationException();
            DownloadBeginRequest request = new DownloadBeginRequest();
            request.SetValues(this.mSASTransferSettings, this.mDeviceInfo);
            request.AccessToken = auth.AccessToken;
            request.SessionId = sessionId;
            request.FileId = fileId;
            request.CreateUrl = createUrl;
            DownloadBegin wc = new DownloadBegin();
            wc.SetRequest(request);
            wc.ThreadId = threadId;
            return wc.Execute();
        }
        /// <summary>
        /// requestSessionId and statusKind are passed through unchecked, so they may be null or
        /// blank.
        /// </summary>
        public DownloadCompleteResponse DownloadComplete(string threadId, string sessionId, string requestSessionId, string fileId, string statusKind)
        {
            if (string.IsNullOrWhiteSpace(sessionId))
                throw new ArgumentNullException("sessionId");
            if (string.IsNullOrWhiteSpace(fileId))
                throw new ArgumentNullException("fileId");
            AuthenticateResponse auth = this.GetAuthenticateResponse(threadId);
            if (auth == null)
                throw new InvalidOperationException();
            DownloadCompleteRequest request = new DownloadCompleteRequest();
            request.SetValues(this.mSASTransferSettings, this.mDeviceInfo);
            request.AccessToken = auth.AccessToken;
            request.SessionId = sessionId;
            request.RequestSessionId = requestSessionId;
            request.StatusKind = statusKind;
            request.FileId = fileId;
            DownloadComplete wc = new DownloadComplete();
            wc.SetRequest(request);
            wc.ThreadId = threadId;
            return wc.Execute();
        }
        public GetGroupTreeResponse GetGroupTree(string threadId, string sessionId)
        {
            if (string.IsNullOrWhiteSpace(sessionId))
                throw new ArgumentNullException("sessionId");
            AuthenticateResponse auth = this.GetAuthenticateResponse(threadId);
            if (auth == null)
                throw new InvalidOperationException();
            GetGroupTreeRequest request = new GetGroupTreeRequest();
            request.SetValues(this.mSASTransferSettings, this.mDeviceInfo);
            request.AccessToken = auth.AccessToken;
            request.SessionId = sessionId;
            GetGroupTree wc = new GetGroupTree();
            wc.SetRequest(request);
            wc.ThreadId = threadId;
            GetGroupTreeResponse response = wc.Execute();
            // Stored for GetAllFilesByOwnGroup; each call replaces the previous tree.
            this.mGroupTree = response.GroupTree;
            return response;
        }
        /// <summary>
        /// Only sessionId is checked here, so fileId is sent as given. The next session id from the
        /// response is also returned through the out parameter.
        /// </summary>
        public DeleteFileResponse DeleteFile(string threadId, string sessionId, string fileId, out string nextSessionId)
        {
            if (string.IsNullOrWhiteSpace(sessionId))
                throw new ArgumentNullException("sessionId");
            AuthenticateResponse auth = this.GetAuthenticateResponse(threadId);
            if (auth == null)
                throw new InvalidOperationException();
            DeleteFileRequest request = new DeleteFileRequest() { AccessToken = auth.AccessToken, SessionId = sessionId, FileId = fileId };
            request.SetValues(this.mSASTransferSettings, this.mDeviceInfo);
            DeleteFile wc = new DeleteFile();
            wc.SetRequest(request);
            wc.ThreadId = threadId;
            DeleteFileResponse response = wc.Execute();
            nextSessionId = response.NextSessionId;
            return response;
        }
        /// <summary>
        /// An empty files array passes the null check and is sent as is. forcedUpdate defaults to
        /// 0.
        /// </summary>
        public FilesNotificationResponse FilesNotificationResponse(string threadId, string sessionId, int[] files, int forcedUpdate = 0)
        {
            if (string.IsNullOrWhiteSpace(sessionId))
                throw new ArgumentNullException("sessionId");
            if (files == null)
                throw new ArgumentNullException("files");
            AuthenticateResponse auth = this.GetAuthenticateResponse(threadId);
            if (auth == null)
                throw new InvalidOperationException();
            FilesNotificationRequest request = new FilesNotificationRequest();
            request.SetValues(this.mSASTransferSettings, this.mDeviceInfo);
            request.AccessToken = auth.AccessToken;
            request.SessionId = sessionId;
            request.Files = files;
            request.ForcedUpdate = forcedUpdate;
            FilesNotification wc = new FilesNotification();
            wc.SetRequest(request);
            wc.ThreadId = threadId;
            return wc.Execute();
        }
    }
}
