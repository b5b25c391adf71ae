/*
 * Holds the latest responses from SAS cloud printer operations together with a printer list keyed
 * by device ID. The list is built either from a nested group response, walked recursively so each
 * printer carries its slash-joined group path, or from a stored printer list, and each build ends
 * by dropping printers that share a login ID with a more recently logged-in one. Per-device
 * responses are kept in a second dictionary and pushed onto the matching printer, so a printer
 * receives one only if it is already listed when that response is set. Clear resets only the group
 * response and the per-device dictionary; the printer list and response properties keep their
 * values.
 */
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Transfer.Sas;
using TELRIVIA.MLV5.Common.Transfer.SasClp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace TELRIVIA.MLV5.Common.CloudPrinter
{
    /// <summary>
    /// SASクラウドプリンタインターフェースレスポンスデータクラス
    /// </summary>
    /// <see cref="TELRIVIA.MLV5.Common.CloudPrinter.SasClpController"/>
    /// <see cref="TELRIVIA.MLV5.Common.HttpAccess.SasClpAccess"/>
    public class SasClpData
    {
        /// <summary>
        /// 複数グループのプリンタ情報を保持しているクラスへの参照を保持
        /// </summary>
        private PrintersResponse _printersResponce;

        /// <summary>
        /// デバイスIDごとのプリンタ情報への参照を保持
        /// </summary>
        private Dictionary<int, PrintersDeviceIdResponse> _dicPrintersDeviceIdResponse;

        /// <summary>
        /// プリンタリスト情報
        /// </summary>
        private Dictionary<int, SasClpDataPrinter> _dicPrinters;

        /// <summary>
        /// 参加者情報一覧
        /// </summary>
        private List<SasClpDataDeviceIdAndAccount> _SasClpDataDeviceIdAndAccountList;

        /// <summary>
        /// 複数グループのプリンタ情報を保持しているクラスへの参照
        /// </summary>
        public PrintersResponse PrintersResponse
        {
            // Set only by the PrintersResponse overload of SetPrintersResponse and reset by Clear;
            // the printer-list overload leaves it as it was.
            get { return _printersResponce; }
        }

        /// <summary>
        /// 参加者情報一覧
        /// </summary>
        public List<SasClpDataDeviceIdAndAccount> SasClpDataDeviceIdAndAccountList
        {
            // Returns the very list passed to SetSasClpDataDeviceIdAndAccountList, null until
            // then; Clear does not reset it.
            get { return _SasClpDataDeviceIdAndAccountList; }
        }

        /// <summary>
        /// デバイスIDごとのプリンタ情報への参照
        /// </summary>
        public Dictionary<int, PrintersDeviceIdResponse> PrintersDeviceIdResponseDict
        {
            // Null after construction or Clear until SetPrintersDeviceIdResponse creates it, so
            // callers must handle null; PrintersDeviceIdResponse(int) returns null in that case
            // instead.
            get { return _dicPrintersDeviceIdResponse; }
        }

        /// <summary>
        /// プリンタ印刷データ登録のレスポンス情報
        /// </summary>
        public PrintRequestResponse PrintRequestResponse { get; set; }

        /// <summary>
        /// プリンタ印刷データ登録完了のレスポンス情報
        /// </summary>
        public UploadCompleteResponse UploadCompleteResponse { get; set; }

        /// <summary>
        /// プリンタ印刷データ登録完了のレスポンス情報
        /// </summary>
        public PrintRequestCompleteResponse PrintRequestCompleteResponse { get; set; }

        /// <summary>
        /// プリンタ印刷データ取得完了端末通知のレスポンス情報
        /// </summary>
        public DownloadCompleteResponse DownloadCompleteResponse { get; set; }

        /// <summary>
        /// プリンタ印刷データ再取得のレスポンス情報
        /// </summary>
        public RefreshUrlResponse RefreshUrlResponse { get; set; }

        /// <summary>
        /// プリンタ印刷終了のレスポンス情報
        /// </summary>
        public PrintFinishResponse PrintFinishResponse { get; set; }

        /// <summary>
        /// プリンタ一時停止のレスポンス情報
        /// </summary>
        public PrintPauseResponse PrintPauseResponse { get; set; }

        /// <summary>
        /// プリンタ再開のレスポンス情報
        /// </summary>
        public PrintResumeResponse PrintResumeResponse { get; set; }

        /// <summary>
        /// プリンタ印刷キャンセルのレスポンス情報
        /// </summary>
        public PrintCancelResponse PrintCancelResponse { get; set; }

        /// <summary>
        /// Like the other response properties, it is assigned from outside and left untouched by
        /// Clear.
        /// </summary>
        public PasscodeResponse PasscodeResponse { get; set; }

        /// <summary>
        /// URLファイル登録のレスポンス情報（HTTP情報）
        /// </summary>
        public HttpWebResponse UploadFileResponse { get; set; }


        /// <summary>
        /// Clear only nulls fields that already start null, so a new instance has every field and
        /// property null.
        /// </summary>
        public SasClpData()
        {
            Clear();
        }

        #region ◇パブリック関数

        public List<SasClpDataPrinter> Printers
        {
            get
            {
                // Null before the first SetPrintersResponse; an empty list is returned instead.
                if (_dicPrinters == null)
                {
                    return new List<SasClpDataPrinter>();
                }
                // A new list is built on each read, so adding or removing items in it does not
                // change the dictionary; entries follow the dictionary's enumeration order.
                return _dicPrinters.Values.ToList();
            }
        }

        /// <summary>
        /// Returns the matching printer's Jobs, or an empty list when there is no printer list, the
        /// device ID is unknown or Jobs is null; the finally block only fills in the empty list and
        /// does not suppress an exception.
        /// </summary>
        public List<SasCplDataPrinterJob> PrinterJobs(int deviceId)
        {
            List<SasCplDataPrinterJob> oJobList = null;
            try
            {
                if (_dicPrinters != null)
                {
                    if (_dicPrinters.ContainsKey(deviceId))
                    {
                        oJobList = _dicPrinters[deviceId].Jobs;
                    }
                }
            }
            finally
            {
                if (oJobList == null)
                {
                    oJobList = new List<SasCplDataPrinterJob>();
                }
            }
            return oJobList;
        }

        public PrintersDeviceIdResponse PrintersDeviceIdResponse(int deviceId)
        {
            PrintersDeviceIdResponse oPrintersDeviceIdResponse = null;
            try
            {
                // The indexer throws KeyNotFoundException for an unknown device ID and
                // NullReferenceException while the dictionary is still null; both are caught, so
                // the method returns null.
                oPrintersDeviceIdResponse = _dicPrintersDeviceIdResponse[deviceId];
            }
            catch
            {
                oPrintersDeviceIdResponse = null;
            }
            return oPrintersDeviceIdResponse;
        }

        /// <summary>
        /// Rebuilds the printer list from the group tree, removes login-ID duplicates, and only
        /// then stores the response; a null response throws at response.groups before any field
        /// changes.
        /// </summary>
        public void SetPrintersResponse(PrintersResponse response)
        {
            _dicPrinters = GetCplPrinters(response.groups);

            RemoveDuplicatedData();

            _printersResponce = response;
        }

        /// <summary>
        /// Same rebuild from a stored printer list, leaving the group response field as it was. A
        /// repeated DeviceId makes Dictionary.Add throw inside GetCplPrinters, so the previous
        /// printer list stays in place.
        /// </summary>
        public void SetPrintersResponse(ArrayOfPrinterListItem PrinterList)
        {
            _dicPrinters = GetCplPrinters(PrinterList);

            RemoveDuplicatedData();
        }

        /// <summary>
        /// Adds or replaces the per-device response, then passes it to the listed printer with that
        /// ID. If the printer list is still null, ContainsKey throws after the dictionary was
        /// already updated; the exception is swallowed, so the response is stored but reaches no
        /// printer.
        /// </summary>
        public void SetPrintersDeviceIdResponse(int deviceId, PrintersDeviceIdResponse response)
        {
            try
            {
                if (_dicPrintersDeviceIdResponse == null)
                {
                    _dicPrintersDeviceIdResponse = new Dictionary<int, PrintersDeviceIdResponse>();
                }
                if (_dicPrintersDeviceIdResponse.ContainsKey(deviceId))
                {
                    _dicPrintersDeviceIdResponse[deviceId] = response;
                }
                else
                {
                    _dicPrintersDeviceIdResponse.Add(deviceId, response);
                }

                if (_dicPrinters.ContainsKey(deviceId))
                {
                    SasClpDataPrinter oCplPrinter = _dicPrinters[deviceId];
                    if (oCplPrinter != null)
                    {
                        oCplPrinter.SetPrintersDeviceIdResponse(response);
                    }
                }
            }
            catch
            { }
        }

        public void SetPrintersDeviceIdResponse(SasClpDataPrinter cplPrinter, PrintersDeviceIdResponse response)
        {
            try
            {
                // A null printer throws at DeviceId inside this try and is swallowed, so nothing
                // is stored.
                SetPrintersDeviceIdResponse(cplPrinter.DeviceId, response);
            }
            catch
            { }
        }

        public void SetSasClpDataDeviceIdAndAccountList(List<SasClpDataDeviceIdAndAccount> lstSasClpDataDeviceIdAndAccount)
        {
            // Keeps the caller's list reference, so later changes the caller makes to that list
            // show through the property.
            _SasClpDataDeviceIdAndAccountList = lstSasClpDataDeviceIdAndAccount;
        }

        /// <summary>
        /// Leaves the printer list, the participant list and every response property untouched.
        /// </summary>
        public void Clear()
        {
            _printersResponce = null;
            _dicPrintersDeviceIdResponse = null;
        }
        #endregion

        #region ◇プライベート関数

        /// <summary>
        /// Recursively collects the printers of one group and all its descendants. A root call
        /// passes an empty parent, so the path is just group_name1; a child named B under root A
        /// gets A/B, and its own children A/B/C. Printers from child groups overwrite same-ID
        /// entries of the parent, so a device listed under both A and A/B ends up with the A/B
        /// entry.
        /// </summary>
        private Dictionary<int, SasClpDataPrinter> GetCplPrinters(PrintersResponseGroup groups, string parentGroupName = "")
        {
            Dictionary<int, SasClpDataPrinter> dics = new Dictionary<int, SasClpDataPrinter>();
            string groupName = string.Empty;

            // Loaded again on every recursive call; used only to attach a stored list item to
            // newly created printers.
            SASPrinterListInfo oSASPrinterListInfo = SASPrinterListInfo.Load();

            if (groups != null)
            {
                groupName = string.IsNullOrEmpty(parentGroupName) ? groups.group_name1 : parentGroupName + "/" + groups.group_name1;

                if (groups.devices != null)
                {
                    foreach (PrintersResponseDevice dev in groups.devices)
                    {
                        // The dictionary is new for this call, so this branch is taken only when
                        // one group lists the same device ID twice; the existing printer is then
                        // updated instead of replaced.
                        if (dics.ContainsKey(dev.clp_device_id))
                        {
                            dics[dev.clp_device_id].SetPrintersResponse(groups, dev, groupName);
                        }
                        else
                        {
                            // True only for devices of the root group.
                            bool bIsNoParentGroupName = string.IsNullOrEmpty(parentGroupName) ? true : false;
                            
                            PrinterListItem oPrinterListItem = null;
                            if (oSASPrinterListInfo != null)
                            {
                                if (oSASPrinterListInfo.PrinterList != null)
                                {
                                    // The loop does not stop at a match, so when the stored list
                                    // holds the same device ID more than once the last one is
                                    // used; with no match the item stays null.
                                    foreach (var items in oSASPrinterListInfo.PrinterList)
                                    {
                                        if(dev.clp_device_id == items.DeviceId)
                                        {
                                            oPrinterListItem = items;
                                        }
                                    }
                                }
                            }
                                 
                            dics.Add(dev.clp_device_id, new SasClpDataPrinter(groups, dev, groupName, bIsNoParentGroupName, oPrinterListItem));
                        }
                    }
                }

                if (groups.children_groups != null)
                {
                    foreach (PrintersResponseGroup grp in groups.children_groups)
                    {
                        // Child results are merged after the group's own devices, so entries from
                        // deeper groups win on the same ID.
                        Dictionary<int, SasClpDataPrinter> child = GetCplPrinters(grp, groupName);
                        foreach (int key in child.Keys)
                        {
                            if (dics.ContainsKey(key))
                            {
                                dics[key] = child[key];
                            }
                            else
                            {
                                dics.Add(key, child[key]);
                            }
                        }
                    }
                }
            }

            return dics;
        }

        /// <summary>
        /// Builds printers directly from stored list items; a duplicate DeviceId makes Add throw
        /// ArgumentException, and a null list throws on enumeration.
        /// </summary>
        private Dictionary<int, SasClpDataPrinter> GetCplPrinters(ArrayOfPrinterListItem PrinterList)
        {
            Dictionary<int, SasClpDataPrinter> dics = new Dictionary<int, SasClpDataPrinter>();
            foreach (PrinterListItem item in PrinterList)
            {
                dics.Add(item.DeviceId, new SasClpDataPrinter(item));
            }
            return dics;
        }

        /// <summary>
        /// Drops every printer whose LoginId matches another printer with a later LastLoginAt. Each
        /// pair is compared once: i tracks data1's position, j walks the later positions, and
        /// ToList()[j] relies on the dictionary enumerating in the same order, which holds because
        /// nothing is removed until the loop ends. Keys are only collected here, since removing
        /// from a Dictionary while enumerating it throws InvalidOperationException.
        /// </summary>
        private void RemoveDuplicatedData()
        {
            if (_dicPrinters.Count > 0)
            {
                int i = 0;
                List<int> removeKeys = new List<int>();

                foreach (KeyValuePair<int, SasClpDataPrinter> data1 in _dicPrinters)
                {
                    for (int j = i + 1; j < _dicPrinters.Count ; j++)
                    {
                        // A null LoginId on the first printer of a pair is never treated as a
                        // duplicate.
                        if (data1.Value.LoginId != null && data1.Value.LoginId.Equals(_dicPrinters.ToList()[j].Value.LoginId))
                        {
                            // Missing or unparsable LastLoginAt values stay at DateTime.MinValue,
                            // so such a printer loses to any duplicate whose time parses.
                            DateTime loginTime1 = DateTime.MinValue, loginTime2 = DateTime.MinValue;
                            
                            try
                            {
                                if(!string.IsNullOrEmpty(data1.Value.LastLoginAt))
                                {
                                    loginTime1 = DateTime.Parse(data1.Value.LastLoginAt);
                                }
                            }
                            catch { }
                            try
                            {
                                if (!string.IsNullOrEmpty(_dicPrinters.ToList()[j].Value.LastLoginAt))
                                {
                                    loginTime2 = DateTime.Parse(_dicPrinters.ToList()[j].Value.LastLoginAt);
                                }
                            }
                            catch { }

                            // Equal times, including both unparsable, remove neither, so both
                            // duplicates survive. Example: keys 3 and 7 share a LoginId and 3
                            // logged in earlier, so 3 is removed; with three printers sharing one
                            // LoginId, every one except the latest is removed.
                            if (loginTime1 < loginTime2)
                            {
                                // A key can lose against several partners; the Contains check
                                // keeps it listed once.
                                if (!removeKeys.Contains(data1.Key))
                                {
                                    removeKeys.Add(data1.Key);
                                }
                            }
                            else if (loginTime2 < loginTime1)
                            {
                                if (!removeKeys.Contains(_dicPrinters.ToList()[j].Key))
                                {
                                    removeKeys.Add(_dicPrinters.ToList()[j].Key);
                                }
                            }
                        }
                    }
                    i++;
                }

                foreach (int key in removeKeys)
                {
                    _dicPrinters.Remove(key);
                }
            }
        }
        #endregion
    }
}
