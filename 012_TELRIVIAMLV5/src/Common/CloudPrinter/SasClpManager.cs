/*
 * Keeps one shared manager that fetches cloud printer lists, per-device job lists and
 * print-request results through a SasClpAccess object, and stores each response in a SasClpData
 * object exposed by Data. A printer list can first be filled from a cached printer-list file and
 * is then refreshed from the server on a background task. The full refresh fetches the list and
 * then, unless the access object reports an error, fetches jobs device by device. Completion flags
 * for the list step, the detail step, the cache load and a per-device job dictionary let callers
 * poll IsSasAccessFinish and the related properties. The print and upload wrappers call the access
 * object on the caller's thread and swallow exceptions, so callers read results from Data and
 * errors from GetSasAccessException.
 */
using System;
using System.Collections.Generic;
using System.Net;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Transfer.Sas;
using TELRIVIA.MLV5.Common.Transfer.SasClp;
using System.Threading.Tasks;

namespace TELRIVIA.MLV5.Common.CloudPrinter
{
    /// <summary>
    /// The constructor is protected, so callers get the shared object from GetInstance or through a
    /// subclass, and the virtual print and upload methods can be replaced there.
    /// </summary>
    public class SasClpManager
    {
        protected SasClpData _data; 
        protected SasClpAccess _access;
        /// <summary>
        /// Guards _dictSasJobAccessFinish, which background job tasks write to and
        /// SasJobAccessFinish reads from another thread.
        /// </summary>
        object m_oLockDictSasJobAccessFinish = new object();

        /// <summary>
        /// Set false at the start of each cache-related call and set true only after a cached
        /// printer list has been loaded and stored.
        /// </summary>
        protected bool _cacheAccessFinish;  // キャッシュファイルアクセス完了判定
        private static SasClpManager _instance;

        // for SAS Access Finish
        private bool _printerListAccessFinish;
        /// <summary>
        /// Both flags start true, so IsSasAccessFinish reports finished before any fetch.
        /// SasGetPrintersFromSAS clears both flags, while the list-only path clears only the list
        /// flag.
        /// </summary>
        private bool _printerDetailAccessFinish;

        /// <summary>
        /// True while a background printer-list task is running; callers read it through
        /// IsGettingPrinter.
        /// </summary>
        private bool _printerGettingPrinter;

        /// <summary>
        /// Maps a device id to whether its latest job fetch has finished. Entries are added on the
        /// first request and are not removed here, so a device stays tracked after its fetch ends.
        /// </summary>
        Dictionary<int, bool> _dictSasJobAccessFinish;
        /// <summary>
        /// Device ids whose jobs are fetched in the detail step even when the device is marked
        /// unconnected. Callers fill this list through DeviceIdForJobWindow, which returns this
        /// same list object.
        /// </summary>
        List<int> _deviceIdListAllwaysGettingJobs;

        protected SasClpManager()
        {
            _data = new SasClpData();
            _access = new SasClpAccess();
            _printerListAccessFinish = true;
            _printerDetailAccessFinish = true;
            _dictSasJobAccessFinish = new Dictionary<int, bool>();
            _cacheAccessFinish = false;

            _deviceIdListAllwaysGettingJobs = new List<int>();
        }

        /// <summary>
        /// Creates the instance on first access; every later read returns that same object.
        /// </summary>
        public static SasClpManager GetInstance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SasClpManager();
                }

                return _instance;
            }
        }

        public SasClpData Data
        {
            get { return _data; }
        }
        
        /// <summary>
        /// True once a printer response has been stored, whether it came from the cache or from the
        /// server.
        /// </summary>
        public bool IsSasClpPrinters
        {
            get
            {
                if (_data == null) return false;

                return (_data.PrintersResponse != null);
            }
        }

        public Exception GetSasAccessException
        {
            get
            {
                return _access.ErrorException;
            }
        }

        public List<int> DeviceIdForJobWindow
        {
            get
            {
                return _deviceIdListAllwaysGettingJobs;
            }
        }

        /// <summary>
        /// True only when the list step, the detail step and every tracked job fetch have finished.
        /// With no tracked devices, the job check counts as finished.
        /// </summary>
        public bool IsSasAccessFinish
        {
            get
            {
                return (_printerListAccessFinish && _printerDetailAccessFinish && SasJobAccessFinish() );
            }
        }

        public bool IsSasPrinterListAccessFinish
        {
            get
            {
                return _printerListAccessFinish;
            }
        }

        public bool IsSasPrinterDetailAccessFinish
        {
            get
            {
                return _printerDetailAccessFinish;
            }
        }

        public bool IsCacheAccessFinish
        {
            get { return _cacheAccessFinish; }
        }

        public bool IsGettingPrinter
        {
            get { return _printerGettingPrinter; }
        }

        public String SoftwareName
        {
            get { return _access.SoftwareName; }
            set { _access.SoftwareName = value; }
        }

        #region SASアクセス

        /// <summary>
        /// Loads the cached list first when the cache file exists and bUpdate is false, so Data has
        /// printers right away. It then always starts a background server refresh that replaces
        /// them, and returns before that refresh ends.
        /// </summary>
        public void GetPrinters(string threadId, bool bUpdate = false, bool bClearSession = false)
        {
            _cacheAccessFinish = false;

            if (SASPrinterListInfo.IsFileExists() && bUpdate == false)
            {
                SasGetPrintersFromCache();
            }

            SasGetPrintersFromSAS(threadId, bClearSession);
        }

        /// <summary>
        /// プリンター登録時のプリンターリスト取得
        /// </summary>
        /// <param name="bUpdate"></param>
        public void GetPrintersOnlyPrinterList(string threadId, bool bUpdate = false, bool bClearSession = false)
        {
            // Same cache-then-server order as GetPrinters, but the server step fetches only the
            // list and leaves the detail flag and per-device jobs unchanged.
            _cacheAccessFinish = false;

            if (SASPrinterListInfo.IsFileExists() && bUpdate == false)
            {
                SasGetPrintersFromCache();
            }

            SasGetPrintersFromSASOnlyPrinterList(threadId, bClearSession);
        }

        public void GetPrinterJobs(string threadId, int deviceId, bool bClearSession = false)
        {
            // ジョブ取得の要求ごとにfinish通知を行わず、同じデバイスの場合はジョブの結果を上書きする
            UpdateDictSasJobAccessFinish(deviceId, false);

            // The flag was set false before this task starts, so a poll made right after this call
            // already sees the device as busy. The task sets it true when the fetch ends, even on
            // failure, because SasGetPrinterJobs swallows exceptions.
            Task.Run(() =>
            {
                SasGetPrinterJobs(threadId, deviceId, bClearSession);
                UpdateDictSasJobAccessFinish(deviceId, true);
            });
        }

        /// <summary>
        /// Reads only the cache and makes no server call. Returns false when the file is missing,
        /// cannot be loaded or holds no printer list.
        /// </summary>
        public bool GetPrintersFromCache()
        {
            bool bRet = false;

            _cacheAccessFinish = false;

            if (SASPrinterListInfo.IsFileExists())
            {
                bRet = SasGetPrintersFromCache();
            }

            return bRet;
        }

        /// <summary>
        /// 指定のデバイスIDのジョブ取得が完了しているか確認
        /// </summary>
        /// <param name="nDeviceId"></param>
        /// <returns></returns>
        public bool SasJobAccessFinish(int nDeviceId = -1)
        {
            // Starts true, so an empty dictionary or a device id not yet recorded counts as
            // finished. The default of -1 checks all devices: entries {3:true, 7:false} give
            // false, and {3:true} gives true.
            bool bRet = true;

            lock (m_oLockDictSasJobAccessFinish)
            {
                if (nDeviceId == -1)
                {
                    // 全てのジョブを対象として、取得中がなければ完了。1つあっても取得中はアクセス中
                    foreach (bool bJobAccessFinish in _dictSasJobAccessFinish.Values)
                    {
                        if (bJobAccessFinish == false)
                        {
                            bRet = false;
                            break;
                        }
                    }
                }
                else
                {
                    // 指定のデバイスが記録されているか
                    if (_dictSasJobAccessFinish.ContainsKey(nDeviceId) == true)
                    {
                        bRet = _dictSasJobAccessFinish[nDeviceId];
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// These wrappers run on the caller's thread and return nothing. Each one stores its result
        /// in the matching Data property, and the Sas* helper swallows any exception, so errors
        /// show only through GetSasAccessException.
        /// </summary>
        public virtual void PrintRequest(string threadId, int saveFile, int deviceId, string documentName, bool bClearSession = false)
        {
            SasPrintRequest(threadId, saveFile, deviceId, documentName, bClearSession);
        }

        public void DownloadCompleteRequest(string threadId, int printReqId, string fileName, bool bClearSession = false)
        {
            SasDownloadCompleteRequest(threadId, printReqId, fileName, bClearSession);
        }

        public virtual void UploadCompleteRequest(string threadId, int printReqId, List<UploadCompleteResponseFileInfo> fileInfos, bool bClearSession = false)
        {
            SasUploadCompleteRequest(threadId, printReqId, fileInfos, bClearSession);
        }

        public virtual void PrintRequestComplete(string threadId, int printReqId, int fileCount, bool bClearSession = false)
        {
            SasPrintRequestComplete(threadId, printReqId, fileCount, bClearSession);
        }

        public void RefreshUrl(string threadId, int printReqId, bool bClearSession = false)
        {
            SasRefreshUrl(threadId, printReqId, bClearSession);
        }

        public void PrintFinish(string threadId, int printReqId, bool bClearSession = false)
        {
            SasPrintFinish(threadId, printReqId, bClearSession);
        }

        public void PrintResume(string threadId, int deviceId, bool bClearSession = false)
        {
            SasPrintResume(threadId, deviceId, bClearSession);
        }

        public void PrintPause(string threadId, int deviceId, bool bClearSession = false)
        {
            SasPrintPause(threadId, deviceId, bClearSession);
        }

        public void PrintCancel(string threadId, int printReqId, bool bClearSession = false)
        {
            SasPrintCancel(threadId, printReqId, bClearSession);
        }

        public void Passcode(string threadId, string companyId, string loginId, string password, bool bClearSession = false)
        {
            SasPasscode(threadId, companyId, loginId, password, bClearSession);
        }

        public virtual void UploadFile(string threadId, string directoryUrl, string filePath, bool bClearSession = false)
        {
            SasUploadFile(threadId, directoryUrl, filePath, bClearSession);
        }

        /// <summary>
        /// Passes straight to the access object and, unlike the request wrappers, returns the
        /// response directly instead of storing it in Data.
        /// </summary>
        public AuthenticateResponse Autenticate(string threadId, bool bForceSASAuthentication = false)
        {
            return _access.Authenticate(threadId, bForceSASAuthentication);
        }

        public void SetTransferSettings(ServerConnectionSettings serverConnectionSettings)
        {
            _access.SetTransferSettings(serverConnectionSettings);
        }

        public string GetSasThreadIdRandomCharacter()
        {
            return _access.GetSasClpThreadIdRandomCharacter();
        }

        public bool IsAuthenticated(string threadId)
        {
            return _access.IsAuthenticated(threadId);
        }

        public AuthenticateResponse GetAuthenticateResponse(String threadId)
        {
            return _access.GetAuthenticateResponce(threadId);
        }

        /// <summary>
        /// 設定をクリア
        /// </summary>
        public void ClearServerSettings()
        {
            _access.ClearServerSettings();
        }

        #endregion

        #region 内部処理
        /// <summary>
        /// For entries that share a LoginId, flags the DeviceId of every entry that has a later
        /// LastLoginAt entry with the same login. Example: device 1 (login A, 10:00) and device 2
        /// (login A, 11:00) give device 1 flagged and removed, and device 2 kept. Entries with
        /// equal times are both kept. Removal is by DeviceId, so every row with a flagged id is
        /// removed.
        /// </summary>
        protected void RemoveDuplicatedData(ref List<SasClpDataDeviceIdAndAccount> oList)
        {
            if (oList.Count > 0)
            {
                int nCnt = 0;

                List<int> oDuplicatedList = new List<int>();

                foreach (SasClpDataDeviceIdAndAccount oColIdList in oList)
                {
                    // Compares each entry with every entry in the list, so an older entry is
                    // flagged whether it appears before or after the newer one. Comparing an entry
                    // with itself never flags it, because the times are equal.
                    for (int i = 0; i < oList.Count; i++)
                    {
                        if (oColIdList.LoginId.Equals(oList[i].LoginId))
                        {
                            // DateTime.Parse throws on a LastLoginAt it cannot read. The exception
                            // leaves this method, and the caller's catch then skips storing the
                            // new device list.
                            DateTime OldTime = DateTime.Parse(oColIdList.LastLoginAt);
                            DateTime NewTime = DateTime.Parse(oList[i].LastLoginAt);

                            if (OldTime < NewTime)
                            {
                                if (!oDuplicatedList.Contains(oColIdList.DeviceId))
                                {
                                    oDuplicatedList.Add(oColIdList.DeviceId);
                                }
                            }
                        }
                    }

                    nCnt++;
                }

                // Removal is done after the scan so the list is not changed while the foreach is
                // enumerating it.
                foreach (int nDeviceId in oDuplicatedList)
                {
                    oList.RemoveAll(x => x.DeviceId == nDeviceId);
                }
            }
        }

        /// <summary>
        /// Sets _cacheAccessFinish only when a list is stored. Any exception from loading is
        /// swallowed and reported as false. The cached list is converted without
        /// RemoveDuplicatedData.
        /// </summary>
        protected bool SasGetPrintersFromCache()
        {
            try
            {
                SASPrinterListInfo oSASPrinterListInfo;
                oSASPrinterListInfo = SASPrinterListInfo.Load();

                if (oSASPrinterListInfo != null && oSASPrinterListInfo.PrinterList != null)
                {
                    _data.SetPrintersResponse(oSASPrinterListInfo.PrinterList);

                    List<SasClpDataDeviceIdAndAccount> oList = GetSasClpDataDeviceIdAndAccountList(oSASPrinterListInfo.PrinterList);
                    _data.SetSasClpDataDeviceIdAndAccountList(oList);

                    _cacheAccessFinish = true;

                    return true;
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// SasClpDataDeviceIdAndAccount を取得
        /// </summary>
        /// <param name="groups"></param>
        /// <param name="parentGroupName"></param>
        /// <returns></returns>
        protected List<SasClpDataDeviceIdAndAccount> GetSasClpDataDeviceIdAndAccountList(PrintersResponseGroup groups, string parentGroupName = "")
        {
            // Walks the group tree depth-first: it adds this group's devices, then each child
            // group's devices, joining group names with "/". For example, group "A" with child "B"
            // gives the names "A" and "A/B".
            List<SasClpDataDeviceIdAndAccount> oList = new List<SasClpDataDeviceIdAndAccount>();

            string sGroupName = string.Empty;
            string sGroupId = string.Empty;

            if (groups != null)
            {
                if (groups.devices != null)
                {
                    // When this group has no device list, sGroupName stays empty, so its child
                    // groups are named without this group's prefix.
                    sGroupName = string.IsNullOrEmpty(parentGroupName) ? groups.group_name1 : parentGroupName + "/" + groups.group_name1;
                    // A negative group_id becomes an empty GroupId string.
                    sGroupId   = (groups.group_id < 0) ? string.Empty : groups.group_id.ToString();

                    foreach (var device in groups.devices)
                    {
                        SasClpDataDeviceIdAndAccount info = new SasClpDataDeviceIdAndAccount();
                        info.DeviceId       = device.clp_device_id;
                        info.AccountName    = device.account_name;
                        info.GroupName      = sGroupName;
                        info.GroupId        = sGroupId;
                        info.LoginId        = device.login_id;
                        info.LastLoginAt    = device.last_login_at;
                        // A device_status of 0 marks the device unconnected. SasGetPrinterDetails
                        // skips job fetches for such devices unless their id is in
                        // _deviceIdListAllwaysGettingJobs.
                        info.Unconnected    = (device.device_status == 0);

                        oList.Add(info);
                    }
                }
                if (groups.children_groups != null)
                {
                    foreach (var Childgroups in groups.children_groups)
                    {
                        List<SasClpDataDeviceIdAndAccount> oChildList = GetSasClpDataDeviceIdAndAccountList(Childgroups, sGroupName);
                        oList.AddRange(oChildList);
                    }
                }
            }

            return oList;
        }

        /// <summary>
        /// SasClpDataDeviceIdAndAccount を取得
        /// </summary>
        /// <param name="oPrinterList"></param>
        /// <returns></returns>
        protected List<SasClpDataDeviceIdAndAccount> GetSasClpDataDeviceIdAndAccountList(ArrayOfPrinterListItem oPrinterList)
        {
            // Copies the flat cached items one to one. Unconnected is not set here, because the
            // cached items carry no device status in this mapping.
            List<SasClpDataDeviceIdAndAccount> oList = new List<SasClpDataDeviceIdAndAccount>();

            if (oPrinterList != null)
            {
                foreach (PrinterListItem printer in oPrinterList)
                {
                    SasClpDataDeviceIdAndAccount info = new SasClpDataDeviceIdAndAccount();
                    info.DeviceId = printer.DeviceId;
                    info.AccountName = printer.PrinterName;
                    info.GroupName = printer.GroupName;
                    info.GroupId = printer.GroupId;
                    info.LoginId = printer.LoginId;
                    info.LastLoginAt = printer.LastLoginAt;

                    oList.Add(info);
                }
            }

            return oList;
        }

        /// <summary>
        /// Adds the device on first use and overwrites it afterwards, so repeated requests for the
        /// same device share one entry.
        /// </summary>
        protected void UpdateDictSasJobAccessFinish(int nDeviceId, bool bJobAccessFinish)
        {
            lock (m_oLockDictSasJobAccessFinish)
            {
                if (_dictSasJobAccessFinish.ContainsKey(nDeviceId) == false)
                {
                    _dictSasJobAccessFinish.Add(nDeviceId, bJobAccessFinish);
                }
                else
                {
                    _dictSasJobAccessFinish[nDeviceId] = bJobAccessFinish;
                }
            }
        }

        #endregion

        #region SASアクセス

        /// <summary>
        /// The raw response is stored first, and the device list is then rebuilt from
        /// Data.PrintersResponse and deduplicated. Any exception along the way skips storing the
        /// device list.
        /// </summary>
        private void SasGetPrinters(string threadId, bool bClearSession)
        {
            try
            {
                PrintersResponse oPrinters = _access.GetPrinterList(threadId, bClearSession);
                _data.SetPrintersResponse(oPrinters);

                List<SasClpDataDeviceIdAndAccount> oList = GetSasClpDataDeviceIdAndAccountList(_data.PrintersResponse.groups);
                RemoveDuplicatedData(ref oList);
                _data.SetSasClpDataDeviceIdAndAccountList(oList);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Runs on the background refresh task and fetches jobs for one device at a time. A missing
        /// threadId is replaced by one generated by the access object, so every request in this
        /// loop uses the same id.
        /// </summary>
        private void SasGetPrinterDetails(string threadId)
        {
            try
            {
                List<SasClpDataDeviceIdAndAccount> oList = GetSasClpDataDeviceIdAndAccountList(_data.PrintersResponse.groups);
                RemoveDuplicatedData(ref oList);

                if (string.IsNullOrEmpty(threadId))
                {
                    threadId = GetSasThreadIdRandomCharacter();
                }

                foreach (SasClpDataDeviceIdAndAccount item in oList)
                {
                    // オフライン一覧から表示しているジョブ情報はプリンター一覧取得時は取得しない
                    if (_deviceIdListAllwaysGettingJobs.Contains(item.DeviceId) == true || item.Unconnected == false )
                    {
                        SasGetPrinterJobs(threadId, item.DeviceId, false);

                        // Stops at the first device after which the access object holds an error,
                        // so the remaining devices are not requested.
                        if (_access.ErrorException != null)
                        {
                            return;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        private void SasGetPrintersFromSAS(string threadId, bool bClearSession)
        {
            // Both flags are cleared on the caller's thread before the task starts, so a poll
            // right after GetPrinters sees the fetch as pending.
            _printerListAccessFinish = false;
            _printerDetailAccessFinish = false;

            Task.Run(() =>
            {
                _printerGettingPrinter = true;

                SasGetPrinters(threadId, bClearSession);
                _printerListAccessFinish = true;

                // When the list request fails, the detail step is skipped, but its flag is still
                // set true so IsSasAccessFinish can become true.
                if (_access.ErrorException != null)
                {
                    _printerDetailAccessFinish = true;
                    _printerGettingPrinter = false;
                    return;
                }

                SasGetPrinterDetails(threadId);
                _printerDetailAccessFinish = true;

                _printerGettingPrinter = false;
            });
        }

        /// <summary>
        /// プリンター登録画面からのプリンター一覧取得
        /// </summary>
        /// <param name="threadId"></param>
        /// <param name="bClearSession"></param>
        private void SasGetPrintersFromSASOnlyPrinterList(string threadId, bool bClearSession)
        {
            // Only the list flag is cleared; the detail flag keeps whatever value it last had.
            _printerListAccessFinish = false;

            Task.Run(() =>
            {
                _printerGettingPrinter = true;

                SasGetPrinters(threadId, bClearSession);

                _printerGettingPrinter = false;
                _printerListAccessFinish = true;
            });
        }
        /// <summary>
        /// Stores the result only when it is non-null, so a failed or empty fetch leaves that
        /// device's entry in Data untouched.
        /// </summary>
        private void SasGetPrinterJobs(string threadId, int deviceId, bool bClearSession)
        {
            try
            {
                PrintersDeviceIdResponse oPrintersDeviceId = _access.GetPrinterJobList(threadId, deviceId, bClearSession);
                if (oPrintersDeviceId != null)
                {
                    _data.SetPrintersDeviceIdResponse(deviceId, oPrintersDeviceId);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Each Sas* request helper below follows one pattern: call the access object, assign its
        /// response to the matching Data property, and swallow exceptions. When an exception is
        /// thrown, that property keeps its previous value.
        /// </summary>
        private void SasPrintRequest(string threadId, int saveFile, int deviceId, string documentName, bool bClearSession)
        {
            try
            {
                PrintRequestResponse oPrintRequest = _access.PrintRequest(threadId, saveFile, deviceId, documentName, bClearSession);
                _data.PrintRequestResponse = oPrintRequest;
            }
            catch
            {
            }
        }

        private void SasDownloadCompleteRequest(string threadId, int printReqId, string fileName, bool bClearSession)
        {
            try
            {
                DownloadCompleteResponse oDownloadComplete = _access.DownloadCompleteRequest(threadId, printReqId, fileName, bClearSession);
                _data.DownloadCompleteResponse = oDownloadComplete;
            }
            catch
            {
            }
        }

        private void SasUploadCompleteRequest(string threadId, int printReqId, List<UploadCompleteResponseFileInfo> fileInfos, bool bClearSession)
        {
            try
            {
                UploadCompleteResponse oUploadComplete = _access.UploadCompleteRequest(threadId, printReqId, fileInfos, bClearSession);
                _data.UploadCompleteResponse = oUploadComplete;
            }
            catch
            {
            }
        }

        private void SasPrintRequestComplete(string threadId, int printReqId, int fileCount, bool bClearSession)
        {
            try
            {
                PrintRequestCompleteResponse oPrintRequestComplete = _access.PrintRequestComplete(threadId, printReqId, fileCount, bClearSession);
                _data.PrintRequestCompleteResponse = oPrintRequestComplete;
            }
            catch
            {
            }
        }

        private void SasRefreshUrl(string threadId, int printReqId, bool bClearSession)
        {
            try
            {
                RefreshUrlResponse oRefreshUrlResponse = _access.RefreshUrl(threadId, printReqId, bClearSession);
                _data.RefreshUrlResponse = oRefreshUrlResponse;
            }
            catch
            {
            }
        }

        private void SasPrintFinish(string threadId, int printReqId, bool bClearSession)
        {
            try
            {
                PrintFinishResponse oPrintFinishResponse = _access.PrintFinish(threadId, printReqId, bClearSession);
                _data.PrintFinishResponse = oPrintFinishResponse;
            }
            catch
            {
            }
        }

        private void SasPrintPause(string threadId, int deviceId, bool bClearSession)
        {
            try
            {
                PrintPauseResponse oPrintPauseResponse = _access.PrintPause(threadId, deviceId, bClearSession);
                _data.PrintPauseResponse = oPrintPauseResponse;
            }
            catch
            {
            }
        }

        private void SasPrintResume(string threadId, int deviceId, bool bClearSession)
        {
            try
            {
                PrintResumeResponse oPrintResumeResponse = _access.PrintResume(threadId, deviceId, bClearSession);
                _data.PrintResumeResponse = oPrintResumeResponse;
            }
            catch
            {
            }
        }

        private void SasPrintCancel(string threadId, int printReqId, bool bClearSession)
        {
            try
            {
                PrintCancelResponse oPrintCancelResponse = _access.PrintCancel(threadId, printReqId, bClearSession);
                _data.PrintCancelResponse = oPrintCancelResponse;
            }
            catch
            {
            }
        }

        private void SasPasscode(string threadId, string companyId, string loginId, string password, bool bClearSession)
        {
            try
            {
                PasscodeResponse oPasscodeResponse = _access.Passcode(threadId, companyId, loginId, password, bClearSession);
                _data.PasscodeResponse = oPasscodeResponse;
            }
            catch
            {
            }
        }

        private void SasUploadFile(string threadId, string directoryUrl, string filePath, bool bClearSession)
        {
            try
            {
                // Unlike the other helpers, this one stores the raw HttpWebResponse rather than a
                // parsed response type.
                HttpWebResponse oHttpWebResponse = _access.UploadFile(threadId, directoryUrl, filePath, bClearSession);
                _data.UploadFileResponse = oHttpWebResponse;
            }
            catch
            {
            }
        }

        #endregion
    }
}
