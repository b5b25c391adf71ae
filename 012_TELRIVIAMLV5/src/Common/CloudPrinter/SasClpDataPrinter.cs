/*
 * Wraps one cloud printer's data for a data-bound view, answering each display property either
 * from a cached PrinterListItem or from up to three API records that arrive in stages. The cache
 * constructor fixes the object in cache mode. The other constructors start in live mode, where
 * SetPrintersResponse supplies the group and device records and SetPrintersDeviceIdResponse later
 * supplies the device-ID record and its job list. Getters test IsCLP_API_001Complete (group and
 * device present) and IsDataComplete (all three present) to pick a source, and fall back to the
 * optional list item or a getting-information text while data is missing. GetStatusString turns
 * the device-ID record's status fields and detail_status codes into a display string, and both
 * setters raise PropertyChanged so bindings re-read the values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using TELRIVIA.MLV5.Common.Transfer.SasClp;
using TELRIVIA.MLV5.Common.App.Data;
using System.Management;

namespace TELRIVIA.MLV5.Common.CloudPrinter
{
    /// <summary>
    /// The mode is fixed at construction, because _useCache is assigned only in the constructors. A
    /// cached object keeps reading its PrinterListItem even if the response setters are later
    /// called on it, except in the getters that never test _useCache: LoginId, LastLoginAt,
    /// PauseStatus and DeviceStatus.
    /// </summary>
    public class SasClpDataPrinter : INotifyPropertyChanged
    {
        /// <summary>
        /// プロパティの値が変更された際に発生するイベント
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #region メンバ変数

        /// <summary>
        /// Group record from the first API stage, set only through SetPrintersResponse. When it and
        /// _printersResponseDevice are both non-null, IsCLP_API_001Complete is true.
        /// </summary>
        private PrintersResponseGroup _printersResponseGroup;
        /// <summary>
        /// Device record from the same stage. Its device_status (Connected or NotConnected) decides
        /// whether the device name, serial number and job count are shown or blanked.
        /// </summary>
        private PrintersResponseDevice _printersResponseDevice;
        /// <summary>
        /// Device-ID record from the later stage. It stays null until SetPrintersDeviceIdResponse
        /// receives a non-null response, and it is the source of device_name, device_serialno and
        /// the status fields read by GetStatusString, IsOnline and IsPause.
        /// </summary>
        private PrintersDeviceIdResponse _printersDeviceIdResponse;
        /// <summary>
        /// Optional list entry. In cache mode it is the only data source; in live mode it supplies
        /// values while records are still missing. When null, getters yield 0 or the
        /// getting-information text.
        /// </summary>
        private PrinterListItem _printerListItem;
        /// <summary>
        /// True only when the object is built from a PrinterListItem. It selects the cache branch
        /// in most getters.
        /// </summary>
        private bool _useCache;
        /// <summary>
        /// Group name handed to SetPrintersResponse. In live mode GroupName returns this value
        /// instead of reading any field of the group record.
        /// </summary>
        private string _groupName;
        /// <summary>
        /// Copied from the list item or from the constructor argument, and never changed
        /// afterwards.
        /// </summary>
        private bool _isParentGroup;
#endregion
        #region プロパティ

        /// <summary>
        /// デバイスID
        /// </summary>
        public int DeviceId
        {
            // Returns 0 as the no-data value. In live mode the device record's clp_device_id takes
            // over as soon as both first-stage records exist; before that, the list item's id is
            // used if an item was given.
            get
            {
                if (_useCache == true)
                {
                    if (_printerListItem == null)
                    {
                        return 0;
                    }
                    else
                    {
                        return _printerListItem.DeviceId;
                    }
                }
                else
                {
                    if (IsCLP_API_001Complete == true)
                    {
                        return _printersResponseDevice.clp_device_id;
                    }
                    if (_printerListItem == null)
                    {
                        return 0;
                    }
                    else
                    {
                        return _printerListItem.DeviceId;
                    }
                }
            }
        }

        /// <summary>
        /// プリンター名
        /// </summary>
        public string PrinterName
        {
            // Live mode ignores the list item here. Until the first-stage records arrive, the
            // getting-information text is shown even when a cached item exists; afterwards the
            // device record's account_name is used.
            get
            {
                if (_useCache == true)
                {
                    if (_printerListItem == null)
                    {
                        return StringResource.Status.GettingInformation;
                    }
                    else
                    {
                        return _printerListItem.PrinterName;
                    }
                }
                else
                {
                    if (IsCLP_API_001Complete == true)
                    {
                        return _printersResponseDevice.account_name;
                    }
                    return StringResource.Status.GettingInformation;
                }
            }
        }

        /// <summary>
        /// デバイス名
        /// </summary>
        public string DeviceName
        {
            // Live mode resolves this in three tiers. With all three records, a Connected device
            // shows device_name and anything else gives an empty string. With only the first-stage
            // records, NotConnected blanks the name and otherwise the list item is consulted. With
            // no records, the list item is used, and its own Unconnected status blanks the name.
            get
            {
                if (_useCache == true)
                {
                    if (_printerListItem == null)
                    {
                        return StringResource.Status.GettingInformation;
                    }
                    else
                    {
                        // This compares against the localized Unconnected text, so an item whose
                        // Status holds that string shows no device name. The item's Status must be
                        // non-null here, or Equals throws.
                        if (_printerListItem.Status.Equals(StringResource.Status.Unconnected))
                        {
                            return string.Empty;
                        }
                        else
                        {
                            return _printerListItem.DeviceName;
                        }
                    }
                }
                else
                {
                    if (IsDataComplete == true)
                    {
                        // IsDataComplete guarantees both the device and device-ID records are
                        // present, so both can be read directly in this branch.
                        if (_printersResponseDevice.device_status == (int)EnumPrinterResponseDeviceStatus.Connected)
                        {
                            return _printersDeviceIdResponse.device_name;
                        }
                        else
                        {
                            return string.Empty;
                        }
                    }
                    else
                    {
                        if (IsDataComplete == false && IsCLP_API_001Complete == true)
                        {
                            // An unconnected device shows a blank name at once instead of waiting
                            // for a device-ID record.
                            if (_printersResponseDevice != null &&
                                _printersResponseDevice.device_status == (int)EnumPrinterResponseDeviceStatus.NotConnected)
                            {
                                return string.Empty;
                            }
                            else
                            {
                                // The device is connected but the device-ID record has not arrived
                                // yet. The list item's name bridges the gap, or the
                                // getting-information text is shown if no item was given.
                                if(_printerListItem == null)
                                {
                                    return StringResource.Status.GettingInformation;
                                }
                                else
                                {
                                    return _printerListItem.DeviceName;
                                }
                            }
                        }
                        else
                        {
                            if (_printerListItem == null)
                            {
                                return StringResource.Status.GettingInformation;
                            }
                            else
                            {
                                if (_printerListItem.Status.Equals(StringResource.Status.Unconnected))
                                {
                                    return string.Empty;
                                }
                                else
                                {
                                    return _printerListItem.DeviceName;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// シリアル番号
        /// </summary>
        public string DeviceSerialNo
        {
            // Follows the same tiers as DeviceName, reading device_serialno from the device-ID
            // record and DeviceSerialNo from the list item. A change to one getter's rules usually
            // needs the same change in the other.
            get
            {
                if (_useCache == true)
                {
                    if (_printerListItem == null)
                    {
                        return StringResource.Status.GettingInformation;
                    }
                    else
                    {
                        if (_printerListItem.Status.Equals(StringResource.Status.Unconnected))
                        {
                            return string.Empty;
                        }
                        else
                        {
                            return _printerListItem.DeviceSerialNo;
                        }
                    }
                }
                else
                {
                    if (IsDataComplete == true)
                    {
                        // Only Connected shows the serial; every other device_status value gives
                        // an empty string.
                        if (_printersResponseDevice.device_status == (int)EnumPrinterResponseDeviceStatus.Connected)
                        {
                            return _printersDeviceIdResponse.device_serialno;
                        }
                        else
                        {
                            return string.Empty;
                        }
                    }
                    else
                    {
                        if (IsDataComplete == false && IsCLP_API_001Complete == true)
                        {
                            if (_printersResponseDevice != null &&
                                _printersResponseDevice.device_status == (int)EnumPrinterResponseDeviceStatus.NotConnected)
                            {
                                return string.Empty;
                            }
                            else
                            {
                                if (_printerListItem == null)
                                {
                                    return StringResource.Status.GettingInformation;
                                }
                                else
                                {
                                    return _printerListItem.DeviceSerialNo;
                                }
                            }
                        }
                        else
                        {
                            if (_printerListItem == null)
                            {
                                return StringResource.Status.GettingInformation;
                            }
                            else
                            {
                                if (_printerListItem.Status.Equals(StringResource.Status.Unconnected))
                                {
                                    return string.Empty;
                                }
                                else
                                {
                                    return _printerListItem.DeviceSerialNo;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// グループ名
        /// </summary>
        public string GroupName
        {
            // In live mode after the first stage, this returns the name handed to
            // SetPrintersResponse, which is null if the caller passed null. Before that stage it
            // returns the list item's group name or the getting-information text.
            get
            {
                if (_useCache == true)
                {
                    if (_printerListItem == null)
                    {
                        return StringResource.Status.GettingInformation;
                    }
                    else
                    {
                        return _printerListItem.GroupName;
                    }
                }
                else
                {
                    if (IsCLP_API_001Complete == true)
                    {
                        // Comes from the stored argument, not from the group record, so the caller
                        // decides what text is shown here.
                        return _groupName;
                    }
                    else
                    {
                        if (_printerListItem == null)
                        {
                            return StringResource.Status.GettingInformation;
                        }
                        else
                        {
                            return _printerListItem.GroupName;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ステータス
        /// </summary>
        public string Status
        {
            // In cache mode the item's status text is returned as stored. In live mode with all
            // three records, GetStatusString decodes the device-ID record. With only the first
            // stage, a NotConnected device or a missing list item goes to
            // GetDeviceIdResponseStatusString, giving Unconnected or Connecting. A connected
            // device with a list item keeps the item's status until the device-ID record arrives.
            get
            {
                if (_useCache == true)
                {
                    if (_printerListItem == null)
                    {
                        return StringResource.Status.GettingInformation;
                    }
                    else
                    {
                        return _printerListItem.Status;
                    }
                }
                else
                {
                    string strReturn = string.Empty;
                    if (IsDataComplete == true)
                    {
                        strReturn = GetStatusString();
                    }
                    else
                    {
                        if (IsDataComplete == false &&
                            IsCLP_API_001Complete == true)
                        {
                            if (_printersResponseDevice != null &&
                                _printersResponseDevice.device_status == (int)EnumPrinterResponseDeviceStatus.NotConnected)
                            {
                                return GetDeviceIdResponseStatusString();
                            }
                            else
                            {
                                // A connected device with no list item reaches
                                // GetDeviceIdResponseStatusString, which returns the Connecting
                                // text.
                                if(_printerListItem == null)
                                {
                                    return GetDeviceIdResponseStatusString();
                                }
                                else
                                {
                                    return _printerListItem.Status;
                                }
                            }
                        }
                        else
                        {
                            // No records yet, so the list item or the getting-information text is
                            // used, matching the fallback of the other getters.
                            if (_printerListItem == null)
                            {
                                strReturn = StringResource.Status.GettingInformation;
                            }
                            else
                            {
                                strReturn = _printerListItem.Status;
                            }
                        }
                    }
                    return strReturn;
                }
            }
        }

        /// <summary>
        /// JOB数
        /// </summary>
        public string JobNum
        {
            // Returns a string so the same property can carry a count, an empty value or the
            // getting-information text. With all records and a Connected device it is the size of
            // Jobs; for example, three print_reqs entries give "3". NotConnected devices and items
            // with the Unconnected status give an empty string.
            get
            {
                if (_useCache == true)
                {
                    if (_printerListItem == null)
                    {
                        return StringResource.Status.GettingInformation;
                    }
                    else
                    {
                        if (_printerListItem.Status.Equals(StringResource.Status.Unconnected))
                        {
                            return string.Empty;
                        }
                        else
                        {
                            return _printerListItem.JobNum;
                        }
                    }
                }
                else
                {
                    if (IsDataComplete == true)
                    {
                        if (_printersResponseDevice.device_status == (int)EnumPrinterResponseDeviceStatus.Connected)
                        {
                            return Jobs.Count.ToString();
                        }
                        else
                        {
                            return string.Empty;
                        }
                    }
                    else
                    {
                        // The device is connected but the device-ID record is still missing, so
                        // the list item's job count bridges the gap.
                        if (IsDataComplete == false && IsCLP_API_001Complete == true)
                        {
                            if (_printersResponseDevice != null &&
                                _printersResponseDevice.device_status == (int)EnumPrinterResponseDeviceStatus.NotConnected)
                            {
                                return string.Empty;
                            }
                            else
                            {
                                if(_printerListItem == null)
                                {
                                    return StringResource.Status.GettingInformation;
                                }
                                else
                                {
                                    return _printerListItem.JobNum;
                                }
                            }
                        }
                        else
                        {
                            if (_printerListItem == null)
                            {
                                return StringResource.Status.GettingInformation;
                            }
                            else
                            {
                                if (_printerListItem.Status.Equals(StringResource.Status.Unconnected))
                                {
                                    return string.Empty;
                                }
                                else
                                {
                                    return _printerListItem.JobNum;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// グループID
        /// </summary>
        public string GroupId
        {
            // Unlike the other live-mode getters, this returns an empty string before the first
            // stage and never consults the list item. Afterwards it formats the group record's
            // group_id with ToString.
            get
            {
                if (_useCache == true)
                {
                    if (_printerListItem == null)
                    {
                        return StringResource.Status.GettingInformation;
                    }
                    else
                    {
                        return _printerListItem.GroupId;
                    }
                }
                else
                {
                    if (IsCLP_API_001Complete == true)
                    {
                        // IsCLP_API_001Complete guarantees the group record is non-null here.
                        return _printersResponseGroup.group_id.ToString();
                    }
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// ログインID
        /// </summary>
        public string LoginId
        {
            // Does not check _useCache, so a cached object returns an empty string unless
            // SetPrintersResponse has been called on it.
            get
            {
                if (IsCLP_API_001Complete == true)
                {
                    return _printersResponseDevice.login_id;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 最終ログイン時間
        /// </summary>
        public string LastLoginAt
        {
            // Same rule as LoginId: the device record's last_login_at as received, or an empty
            // string when there is no first-stage data.
            get
            {
                if (IsCLP_API_001Complete == true)
                {
                    return _printersResponseDevice.last_login_at;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 一時停止状態
        /// </summary>
        public string PauseStatus
        {
            // Ignores both the list item and cache mode. It stays blank until all three records
            // are present and the device record is Connected, then GetPauseStatusString picks the
            // pause or cancel text. The IsDataComplete test comes first, so the device record is
            // non-null when its status is read.
            get
            {
                if (IsDataComplete == false)
                {
                    return string.Empty;
                }
                if (_printersResponseDevice.device_status != (int)EnumPrinterResponseDeviceStatus.Connected)
                {
                    return string.Empty;
                }
                return GetPauseStatusString();
            }
        }

        /// <summary>
        /// デバイス状態
        /// </summary>
        public string DeviceStatus
        {
            // Uses the same guards as PauseStatus, then GetDeviceStatusString maps the device-ID
            // record's device_status to an online or offline printer-status text.
            get
            {
                if (IsDataComplete == false)
                {
                    return string.Empty;
                }
                if (_printersResponseDevice.device_status != (int)EnumPrinterResponseDeviceStatus.Connected)
                {
                    return string.Empty;
                }
                return GetDeviceStatusString();
            }
        }

        /// <summary>
        /// 親グループ
        /// </summary>
        public bool IsParentGroup
        {
            get
            {
                return _isParentGroup;
            }
        }
        #endregion


        #region メンバー変数
        /// <summary>
        /// Jobs built from the device-ID record's print_reqs. The list is emptied and refilled on
        /// every SetPrintersDeviceIdResponse call, so entries do not pile up across repeated calls.
        /// JobNum shows its count, and as a public field it can also be changed directly by
        /// callers.
        /// </summary>
        public List<SasCplDataPrinterJob> Jobs = new List<SasCplDataPrinterJob>();

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SasClpDataPrinter()
        {
            // Starts in live mode with no records, so every getter shows its no-data value until
            // SetPrintersResponse is called.
            _printersResponseGroup = null;
            _printersResponseDevice = null;
            _printersDeviceIdResponse = null;
            _printerListItem = null;
            _useCache = false;
            _isParentGroup = false;
            Jobs.Clear();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SasClpDataPrinter(PrinterListItem printerListItem)
        {
            // printerListItem must be non-null, because its IsParentGroup is read below. In this
            // mode the display properties need no response setter.
            _printersResponseGroup = null;
            _printersResponseDevice = null;
            _printersDeviceIdResponse = null;
            _printerListItem = printerListItem;
            _useCache = true;
            _isParentGroup = printerListItem.IsParentGroup;
        }

        /// <summary>
        /// Live mode seeded with first-stage records, while the optional list item serves values
        /// until the device-ID record supplies them. The records are assigned through
        /// SetPrintersResponse, whose notification reaches no handler because none can be attached
        /// during construction.
        /// </summary>
        public SasClpDataPrinter(PrintersResponseGroup group, PrintersResponseDevice device, string groupName, bool bIsParentGroup ,PrinterListItem printerListItem = null)
        {
            _printersResponseGroup = null;
            _printersResponseDevice = null;
            _printersDeviceIdResponse = null;
            _printerListItem = printerListItem;
            _useCache = false;
            _isParentGroup = bIsParentGroup;
            Jobs.Clear();
            SetPrintersResponse(group, device, groupName);
        }



        /// <summary>
        /// 接続中
        /// </summary>
        public bool IsOnline
        {
            // Any device_status other than Offline counts as online, so an unexpected code also
            // returns true. With no device-ID record the result is false.
            get
            {
                if (_printersDeviceIdResponse == null)
                {
                    //_printersDeviceIdResponse == nullならオフラインとして扱う
                    return false;
                }
                if (_printersDeviceIdResponse.device_status != (int)EnumPrinterResponseDeviceIdStatus.Offline)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 一時停止
        /// </summary>
        public bool IsPause
        {
            get
            {
                if (_printersDeviceIdResponse == null)
                {
                    return false;
                }
                // Any non-zero pause_status counts as paused; false when no device-ID record has
                // been set.
                if (_printersDeviceIdResponse.pause_status != 0)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// データ取得完了
        /// </summary>
        public bool IsDataComplete
        {
            get
            {
                // All three records must be non-null. The live-mode getters that read the
                // device-ID record test this first.
                if (_printersResponseGroup != null &&
                    _printersResponseDevice != null &&
                    _printersDeviceIdResponse != null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// CLP-API-001データ取得完了
        /// </summary>
        public bool IsCLP_API_001Complete
        {
            get
            {
                // True once SetPrintersResponse has stored non-null group and device records; the
                // device-ID record is not needed.
                if (_printersResponseGroup != null &&
                    _printersResponseDevice != null)
                {
                    return true;
                }
                return false;
            }
        }

        #endregion

        #region パブリックメソッド

        /// <summary>
        /// プリンタ情報設定
        /// </summary>
        /// <param name="group">グループAPIレスポンス</param>
        /// <param name="device">デバイスレスポンス</param>
        /// <param name="groupName">接続の場合はグループ名</param>
        public void SetPrintersResponse(PrintersResponseGroup group, PrintersResponseDevice device, string groupName)
        {
            // Passing null for either record turns IsCLP_API_001Complete, and so IsDataComplete,
            // back to false, and the getters fall back to the list item or placeholder texts. The
            // method can be called again to refresh the first-stage data.
            _printersResponseGroup = group;
            _printersResponseDevice = device;
            _groupName = groupName;
            // Raised after all three fields are stored, so handlers see the whole new set at once.
            NotifyPropertyChanged();
        }

        /// <summary>
        /// デバイスID情報設定
        /// </summary>
        /// <param name="response">デバイスIDレスポンス</param>
        public void SetPrintersDeviceIdResponse(PrintersDeviceIdResponse response)
        {
            // Cleared first, so a null response or one without print_reqs leaves an empty job list
            // instead of jobs from an earlier call.
            Jobs.Clear();
            if (response != null)
            {
                // Each print_reqs entry becomes one SasCplDataPrinterJob, in the order received.
                if (response.print_reqs != null)
                {
                    foreach (PrintRequestResponsePrintReq jobPrintReqs in response.print_reqs)
                    {
                        Jobs.Add(new SasCplDataPrinterJob(jobPrintReqs));
                    }
                }
            }
            // Stored after Jobs is rebuilt. A null response makes IsDataComplete false again,
            // which returns the getters to their partial-data branches.
            _printersDeviceIdResponse = response;
            NotifyPropertyChanged();
        }

        /// <summary>
        /// ステータス文字列取得
        /// </summary>
        /// <returns>ステータス文字列</returns>
        public string GetStatusString()
        {
            // Public, so callers can decode the device-ID record even when IsDataComplete is
            // false; with no record the result is Unknown. When detail_status is null, only
            // device_status and pause_status decide the text.
            string strReturn = string.Empty;
            if (_printersDeviceIdResponse != null)
            {
                if (_printersDeviceIdResponse.detail_status == null)
                {
                    // With no detail text, Connected together with Pause gives Pause, Offline
                    // gives Unconnected, and any other combination gives Unknown.
                    if (_printersDeviceIdResponse.device_status == (int)EnumPrinterResponseDeviceStatus.Connected &&
                        _printersDeviceIdResponse.pause_status == (int)EnumPrintersResponseDeviceIdPauseStatus.Pause)
                    {
                        strReturn = StringResource.Status.Pause;
                    }
                    else if (_printersDeviceIdResponse.device_status == (int)EnumPrinterResponseDeviceIdStatus.Offline)
                    {
                        strReturn = StringResource.Status.Unconnected;
                    }
                    else
                    {
                        strReturn = StringResource.Status.Unknown;
                    }
                }
                else
                {
                    // When detail text is present, an Offline device_status wins over any codes in
                    // detail_status. Only an Online status reaches the code checks; any other
                    // device_status leaves the result empty.
                    if (_printersDeviceIdResponse.device_status == (int)EnumPrinterResponseDeviceIdStatus.Offline)
                    {
                        strReturn = StringResource.Status.Unconnected;
                    }
                    else if (_printersDeviceIdResponse.device_status == (int)EnumPrinterResponseDeviceIdStatus.Online)
                    {
                        // Codes are checked in a fixed order, and detail_status is searched with
                        // Contains, so when several codes occur the first match wins. The order
                        // is: the error code, then pause_status, then the offline code, then the
                        // peeling, analyzing or printing codes (all shown as Printing), and last
                        // the waiting code.
                        if (_printersDeviceIdResponse.detail_status.Contains(Const.PrinterStatus.Error))
                        {
                            string strEn = _printersDeviceIdResponse.detail_status;
                            // The two characters right after the error-number marker hold the
                            // error number. For example, with a detail_status of "PS5,EN07",
                            // IndexOf finds the marker at 4 and Substring starts at 6, yielding
                            // "07". That parses to 7 and selects Error07.
                            string strSubErrorCode = strEn.Substring(strEn.IndexOf(Const.ErrorNumber) + 2, 2);
                            if (string.IsNullOrEmpty(strSubErrorCode))
                            {
                                return strReturn;
                            }
                            int enumstatusErrorCode;
                            // A non-numeric pair such as "0A" fails int.Parse and becomes -1,
                            // which falls to the default case.
                            try
                            {
                                enumstatusErrorCode = int.Parse(strSubErrorCode);
                            }
                            catch
                            {
                                enumstatusErrorCode = -1;
                            }

                            // Numbers 0 to 81 each map to their own message wrapped by
                            // StringResource.Status.Error. Any other value, including the -1 parse
                            // fallback and two-digit numbers above 81, gets the wrapped Unknown
                            // text.
                            switch (enumstatusErrorCode)
                            {
                                case 0: strReturn = StringResource.Status.Error(StringResource.Status.Error00); break;
                                case 1: strReturn = StringResource.Status.Error(StringResource.Status.Error01); break;
                                case 2: strReturn = StringResource.Status.Error(StringResource.Status.Error02); break;
                                case 3: strReturn = StringResource.Status.Error(StringResource.Status.Error03); break;
                                case 4: strReturn = StringResource.Status.Error(StringResource.Status.Error04); break;
                                case 5: strReturn = StringResource.Status.Error(StringResource.Status.Error05); break;
                                case 6: strReturn = StringResource.Status.Error(StringResource.Status.Error06); break;
                                case 7: strReturn = StringResource.Status.Error(StringResource.Status.Error07); break;
                                case 8: strReturn = StringResource.Status.Error(StringResource.Status.Error08); break;
                                case 9: strReturn = StringResource.Status.Error(StringResource.Status.Error09); break;
                                case 10: strReturn = StringResource.Status.Error(StringResource.Status.Error10); break; 
                                case 11: strReturn = StringResource.Status.Error(StringResource.Status.Error11); break;
                                case 12: strReturn = StringResource.Status.Error(StringResource.Status.Error12); break;
                                case 13: strReturn = StringResource.Status.Error(StringResource.Status.Error13); break;
                                case 14: strReturn = StringResource.Status.Error(StringResource.Status.Error14); break;
                                case 15: strReturn = StringResource.Status.Error(StringResource.Status.Error15); break;
                                case 16: strReturn = StringResource.Status.Error(StringResource.Status.Error16); break;
                                case 17: strReturn = StringResource.Status.Error(StringResource.Status.Error17); break;
                                case 18: strReturn = StringResource.Status.Error(StringResource.Status.Error18); break;
                                case 19: strReturn = StringResource.Status.Error(StringResource.Status.Error19); break;
                                case 20: strReturn = StringResource.Status.Error(StringResource.Status.Error20); break;
                                case 21: strReturn = StringResource.Status.Error(StringResource.Status.Error21); break;
                                case 22: strReturn = StringResource.Status.Error(StringResource.Status.Error22); break;
                                case 23: strReturn = StringResource.Status.Error(StringResource.Status.Error23); break;
                                case 24: strReturn = StringResource.Status.Error(StringResource.Status.Error24); break;
                                case 25: strReturn = StringResource.Status.Error(StringResource.Status.Error25); break;
                                case 26: strReturn = StringResource.Status.Error(StringResource.Status.Error26); break;
                                case 27: strReturn = StringResource.Status.Error(StringResource.Status.Error27); break;
                                case 28: strReturn = StringResource.Status.Error(StringResource.Status.Error28); break;
                                case 29: strReturn = StringResource.Status.Error(StringResource.Status.Error29); break;
                                case 30: strReturn = StringResource.Status.Error(StringResource.Status.Error30); break;
                                case 31: strReturn = StringResource.Status.Error(StringResource.Status.Error31); break;
                                case 32: strReturn = StringResource.Status.Error(StringResource.Status.Error32); break;
                                case 33: strReturn = StringResource.Status.Error(StringResource.Status.Error33); break;
                                case 34: strReturn = StringResource.Status.Error(StringResource.Status.Error34); break;
                                case 35: strReturn = StringResource.Status.Error(StringResource.Status.Error35); break;
                                case 36: strReturn = StringResource.Status.Error(StringResource.Status.Error36); break;
                                case 37: strReturn = StringResource.Status.Error(StringResource.Status.Error37); break;
                                case 38: strReturn = StringResource.Status.Error(StringResource.Status.Error38); break;
                                case 39: strReturn = StringResource.Status.Error(StringResource.Status.Error39); break;
                                case 40: strReturn = StringResource.Status.Error(StringResource.Status.Error40); break;
                                case 41: strReturn = StringResource.Status.Error(StringResource.Status.Error41); break;
                                case 42: strReturn = StringResource.Status.Error(StringResource.Status.Error42); break;
                                case 43: strReturn = StringResource.Status.Error(StringResource.Status.Error43); break;
                                case 44: strReturn = StringResource.Status.Error(StringResource.Status.Error44); break;
                                case 45: strReturn = StringResource.Status.Error(StringResource.Status.Error45); break;
                                case 46: strReturn = StringResource.Status.Error(StringResource.Status.Error46); break;
                                case 47: strReturn = StringResource.Status.Error(StringResource.Status.Error47); break;
                                case 48: strReturn = StringResource.Status.Error(StringResource.Status.Error48); break;
                                case 49: strReturn = StringResource.Status.Error(StringResource.Status.Error49); break;
                                case 50: strReturn = StringResource.Status.Error(StringResource.Status.Error50); break;
                                case 51: strReturn = StringResource.Status.Error(StringResource.Status.Error51); break;
                                case 52: strReturn = StringResource.Status.Error(StringResource.Status.Error52); break;
                                case 53: strReturn = StringResource.Status.Error(StringResource.Status.Error53); break;
                                case 54: strReturn = StringResource.Status.Error(StringResource.Status.Error54); break;
                                case 55: strReturn = StringResource.Status.Error(StringResource.Status.Error55); break;
                                case 56: strReturn = StringResource.Status.Error(StringResource.Status.Error56); break;
                                case 57: strReturn = StringResource.Status.Error(StringResource.Status.Error57); break;
                                case 58: strReturn = StringResource.Status.Error(StringResource.Status.Error58); break;
                                case 59: strReturn = StringResource.Status.Error(StringResource.Status.Error59); break;
                                case 60: strReturn = StringResource.Status.Error(StringResource.Status.Error60); break;
                                case 61: strReturn = StringResource.Status.Error(StringResource.Status.Error61); break;
                                case 62: strReturn = StringResource.Status.Error(StringResource.Status.Error62); break;
                                case 63: strReturn = StringResource.Status.Error(StringResource.Status.Error63); break;
                                case 64: strReturn = StringResource.Status.Error(StringResource.Status.Error64); break;
                                case 65: strReturn = StringResource.Status.Error(StringResource.Status.Error65); break;
                                case 66: strReturn = StringResource.Status.Error(StringResource.Status.Error66); break;
                                case 67: strReturn = StringResource.Status.Error(StringResource.Status.Error67); break;
                                case 68: strReturn = StringResource.Status.Error(StringResource.Status.Error68); break;
                                case 69: strReturn = StringResource.Status.Error(StringResource.Status.Error69); break;
                                case 70: strReturn = StringResource.Status.Error(StringResource.Status.Error70); break;
                                case 71: strReturn = StringResource.Status.Error(StringResource.Status.Error71); break;
                                case 72: strReturn = StringResource.Status.Error(StringResource.Status.Error72); break;
                                case 73: strReturn = StringResource.Status.Error(StringResource.Status.Error73); break;
                                case 74: strReturn = StringResource.Status.Error(StringResource.Status.Error74); break;
                                case 75: strReturn = StringResource.Status.Error(StringResource.Status.Error75); break;
                                case 76: strReturn = StringResource.Status.Error(StringResource.Status.Error76); break;
                                case 77: strReturn = StringResource.Status.Error(StringResource.Status.Error77); break;
                                case 78: strReturn = StringResource.Status.Error(StringResource.Status.Error78); break;
                                case 79: strReturn = StringResource.Status.Error(StringResource.Status.Error79); break;
                                case 80: strReturn = StringResource.Status.Error(StringResource.Status.Error80); break;
                                case 81: strReturn = StringResource.Status.Error(StringResource.Status.Error81); break;
                                default: strReturn = StringResource.Status.Error(StringResource.Status.Unknown); break;
                            }
                        }
                        else if (_printersDeviceIdResponse.pause_status == (int)EnumPrintersResponseDeviceIdPauseStatus.Pause)
                        {
                            // Reached only when no error code is present. A paused online printer
                            // shows Pause even if its detail text also holds a printing or waiting
                            // code.
                            strReturn = StringResource.Status.Pause;
                        }
                        else if (_printersDeviceIdResponse.detail_status.Contains(Const.PrinterStatus.Offline))
                        {
                            strReturn = StringResource.Status.Offline;
                        }
                        else if (_printersDeviceIdResponse.detail_status.Contains(Const.PrinterStatus.Peeling) ||
                            _printersDeviceIdResponse.detail_status.Contains(Const.PrinterStatus.Analyzing) ||
                            _printersDeviceIdResponse.detail_status.Contains(Const.PrinterStatus.Printing))
                        {
                            strReturn = StringResource.Status.Printing;
                        }
                        else if (_printersDeviceIdResponse.detail_status.Contains(Const.PrinterStatus.Waiting))
                        {
                            // The waiting-for-print-request code is shown as the Online text.
                            strReturn = StringResource.Status.Online;
                        }
                        else
                        {
                            strReturn = StringResource.Status.Unknown;
                        }
                    }
                }
            }
            else
            {
                strReturn = StringResource.Status.Unknown;
            }
            return strReturn;
        }

        /// <summary>
        /// 未接続の表示をする、「CLP-API-001」で 取得データに device_status が 0 を返却された場合はデバイス情報が空で返却されます、
        /// device_status が 0 の場合は device_status に接続中、デバイス名、シリアル番号は空文字、接続状態は device_status が 1 になるまでは対応する文言
        /// 確認中などの意味をもつ文言、 device_status が 1に切り替わった場合 「CLP-API-005」での取得データが表示されます。
        /// </summary>
        /// <returns></returns>
        private string GetDeviceIdResponseStatusString()
        {
            string strReturn = string.Empty;
            // Used by Status only while the device-ID record is missing. It returns Unconnected by
            // default and when no device record exists, and Connecting when the device record
            // reports Connected.
            strReturn = StringResource.Status.Unconnected;
            if (_printersResponseDevice != null)
            {
                if (_printersResponseDevice.device_status == (int)EnumPrinterResponseDeviceStatus.Connected)
                {
                    strReturn = StringResource.Status.Connecting;
                }
            }
            return strReturn;
        }

        /// <summary>
        /// 一時停止(取消)文字列取得
        /// </summary>
        /// <returns>一時停止(取消)文字列</returns>
        private string GetPauseStatusString()
        {
            string strReturn = string.Empty;
            // Defaults to the cancel text. Only the exact Pause value switches it to the pause
            // text, so other non-zero codes still read as cancel here, even though IsPause reports
            // them as paused.
            strReturn = StringResource.Status.PauseStatusCancel;
            if (_printersDeviceIdResponse != null)
            {
                if (_printersDeviceIdResponse.pause_status == (int)EnumPrintersResponseDeviceIdPauseStatus.Pause)
                {
                    strReturn = StringResource.Status.PauseStatusPause;
                }
            }
            return strReturn;
        }

        /// <summary>
        /// デバイス情報文字列取得
        /// </summary>
        /// <returns>デバイス情報文字列</returns>
        private string GetDeviceStatusString()
        {
            string strReturn = string.Empty;
            // Defaults to the offline text, and only the Online value switches it, so any other
            // device_status reads as offline. It is reached only through DeviceStatus, after that
            // getter's guards.
            strReturn = StringResource.Status.PrinterStatusOffline;
            if (_printersDeviceIdResponse != null)
            {
                if (_printersDeviceIdResponse.device_status == (int)EnumPrinterResponseDeviceIdStatus.Online)
                {
                    strReturn = StringResource.Status.PrinterStatusOnline;
                }
            }
            return strReturn;
        }

        #endregion

        #region 定数
        /// <summary>
        /// 定数
        /// </summary>
        private class Const
        {
            /// <summary>
            /// エラー文字列判定
            /// </summary>
            public const string ErrorNumber = "EN";

            /// <summary>
            /// プリンタステータス
            /// </summary>
            public struct PrinterStatus
            {
                /// <summary>
                /// Matched with Contains against detail_status in GetStatusString, so their
                /// position in the text does not matter; only the order of the checks there does.
                /// </summary>
                public const string Waiting = "PS0";                //"プリント要求待機中"
                public const string Peeling = "PS1";                //"ピーリング中"
                public const string Analyzing = "PS2";              //"解析中"
                public const string Printing = "PS3";               //"プリント中"
                public const string Offline = "PS4";                //"オフライン"
                public const string Error = "PS5";                  //"エラー発生(詳細情報あり)"
            }
        }
        #endregion

        /// <summary>
        /// Both setters call this with the default argument instead of once per property, because a
        /// new record can change almost every displayed value. WPF bindings treat an empty property
        /// name as a change to every property of the object.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName = "")
        {
            // The null check skips raising when nothing is subscribed, as during the live-mode
            // constructor.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
