/*
 * Keeps the display data for one cloud printer and picks, per property, which of its sources to
 * read. The sources are a cached PrinterListItem, a first-stage pair of group and device
 * responses, and a second-stage device-id response. A printer built from a list item stays in
 * cache mode and reads only that item. Otherwise each getter checks how far the responses have
 * arrived: nothing yet, group and device only (IsCLP_API_001Complete), or all three
 * (IsDataComplete). It then falls back to the list item or to a "getting information" text while
 * data is missing. Callers normally call SetPrintersResponse and then SetPrintersDeviceIdResponse.
 * Each setter raises one empty-named PropertyChanged so bound views re-read every getter.
 */
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Transfer.SasClp;
using TELRIVIA.MLV5.MLWatchLibrary.String;
using System.Collections.Generic;
using System.ComponentModel;
using System;

namespace TELRIVIA.MLV5.Common.CloudPrinter
{
    /// <summary>
    /// Most string getters share the same layered decision. First _useCache, fixed by the
    /// constructor. Then which responses are present. Then the device_status of the first-stage
    /// device response, where 1 shows device details and 0 shows blanks. A getter that dereferences
    /// _printersResponseDevice or _printersDeviceIdResponse does so only after a completeness check
    /// that rules out null.
    /// </summary>
    public class SasClpDataPrinter : INotifyPropertyChanged
    {
        /// <summary>
        /// Codes that GetStatusString searches for inside the free-text detail_status of the
        /// device-id response. The search uses substring Contains, not equality, so a code can sit
        /// anywhere in that text.
        /// </summary>
        private class Const
        {
            /// <summary>
            /// Marker after which GetStatusString reads exactly two characters as the error number,
            /// so "EN07" yields "07" and then 7.
            /// </summary>
            public const string ErrorNumber = "EN";

            /// <summary>
            /// Because several of these codes can appear in one detail_status, the order of the
            /// Contains tests in GetStatusString decides which one wins, not the order declared
            /// here.
            /// </summary>
            public struct PrinterStatus
            {
                public const string Waiting = "PS0";
                public const string Peeling = "PS1";
                public const string Analyzing = "PS2";
                public const string Printing = "PS3";
                public const string Offline = "PS4";
                /// <summary>
                /// When this code is present, GetStatusString parses the error number and ignores
                /// pause_status and every other code.
                /// </summary>
                public const string Error = "PS5";
            }
        }
        /// <summary>プロパティの値が変更されたときに発生</summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /********************************************************************************
         *  メンバー変数                                                            
         ********************************************************************************/
        private PrintersResponseGroup _printersResponseGroup;
        /// <summary>
        /// Device part of the first-stage response. Its device_status gates the device-level
        /// properties: 1 shows name, serial, jobs, pause and device state, and 0 shows blank
        /// strings. It also supplies the account name, login id, last login time and the device id.
        /// </summary>
        private PrintersResponseDevice _printersResponseDevice;
        /// <summary>
        /// Second-stage response, null until SetPrintersDeviceIdResponse is called with a value.
        /// Its presence is what turns IsDataComplete true, and it is the only source for IsOnline,
        /// IsPause and the detailed status text.
        /// </summary>
        private PrintersDeviceIdResponse _printersDeviceIdResponse;
        /// <summary>
        /// Cached list entry. In cache mode it is the only source. In live mode it is the fallback
        /// shown while responses are missing, so values can appear before any response arrives.
        /// </summary>
        private PrinterListItem _printerListItem;

        /// <summary>
        /// Set only in the constructors. No method changes it, so a printer created from a list
        /// item keeps reading the list item even after SetPrintersResponse is called.
        /// </summary>
        private bool _useCache;
        /// <summary>
        /// Group name handed in with the first-stage responses. GroupName returns it only once both
        /// group and device responses are non-null.
        /// </summary>
        private string _groupName;
        /// <summary>
        /// Set by the constructors, from the constructor argument or from the list item, and
        /// exposed read-only through IsParentGroup.
        /// </summary>
        private bool _isParentGroup;

        /********************************************************************************
         * プロパティー(他クラスへの公開)                                                               *
         ********************************************************************************/
        /// <summary>デバイスID</summary>
        public int DeviceId
        {
            // Returns 0 when no source is available, so callers must treat 0 as "unknown device"
            // rather than a real id.
            get
            {
                if ( _useCache == false )
                {
                    if ( IsCLP_API_001Complete == false )
                    {
                        if ( _printerListItem == null )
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
                        // Once both first-stage responses exist, the id comes from clp_device_id
                        // and the list item is no longer consulted, even if it holds a different
                        // id.
                        return _printersResponseDevice.clp_device_id;
                    }
                }
                else
                {
                    if ( _printerListItem == null )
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

        /// <summary>プリンタ名</summary>
        public string PrinterName
        {
            // Unlike DeviceId, live mode never falls back to the list item here. The account name
            // appears only after both first-stage responses are set, and until then the
            // getting-information text is shown.
            get
            {
                if ( _useCache == false )
                {
                    if ( IsCLP_API_001Complete == false )
                    {
                        return CloudPrinterString.Status_GettingInformation;
                    }
                    else
                    {
                        return _printersResponseDevice.account_name;
                    }
                }
                else
                {
                    if ( _printerListItem == null )
                    {
                        return CloudPrinterString.Status_GettingInformation;
                    }
                    else
                    {
                        return _printerListItem.PrinterName;
                    }
                }
            }
        }

        /// <summary>デバイス名</summary>
        public string DeviceName
        {
            // Three live-mode tiers: full data reads the name from the device-id response,
            // first-stage-only data keeps the list item value, and no data uses the list item with
            // an unconnected filter. Cache mode uses only that last rule.
            get
            {
                if ( _useCache == false )
                {
                    // Because IsDataComplete has just ruled out null for both device responses,
                    // the dereferences inside this branch cannot hit null.
                    if ( IsDataComplete == true )
                    {
                        if ( _printersResponseDevice.device_status == 1 )
                        {
                            // The online flag comes from the first-stage device response, but the
                            // name comes from the second-stage response. Any device_status other
                            // than 1, such as 0 or 2, yields an empty string.
                            return _printersDeviceIdResponse.device_name;
                        }
                        else
                        {
                            return string.Empty;
                        }
                    }
                    else
                    {
                        // Only the group and device responses are present. The device-id response
                        // has not arrived, so the previous list-item value is kept for an online
                        // device while the new details are fetched.
                        if ( IsDataComplete == false && IsCLP_API_001Complete == true )
                        {
                            // A non-zero device_status keeps showing the list item's name, or the
                            // getting-information text if there is no item. A device_status of
                            // exactly 0 is shown as blank because such a device has no details to
                            // show.
                            if ( _printersResponseDevice == null || _printersResponseDevice.device_status != 0 )
                            {
                                if ( _printerListItem == null )
                                {
                                    return CloudPrinterString.Status_GettingInformation;
                                }
                                else
                                {
                                    return _printerListItem.DeviceName;
                                }
                            }
                            else
                            {
                                return string.Empty;
                            }
                        }
                        else
                        {
                            // No first-stage response yet. The list item's value is shown unless
                            // its Status text equals the Unconnected text. The test compares
                            // display strings, so it works only if the item's Status holds exactly
                            // that CloudPrinterString value.
                            if ( _printerListItem == null )
                            {
                                return CloudPrinterString.Status_GettingInformation;
                            }
                            else
                            {
                                if ( _printerListItem.Status.Equals( CloudPrinterString.Status_Unconnected ) == false )
                                {
                                    return _printerListItem.DeviceName;
                                }
                                else
                                {
                                    return string.Empty;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Cache mode applies the same unconnected filter as the live no-data branch,
                    // so a cached unconnected printer shows a blank name rather than a stale one.
                    if ( _printerListItem == null )
                    {
                        return CloudPrinterString.Status_GettingInformation;
                    }
                    else
                    {
                        if ( _printerListItem.Status.Equals( CloudPrinterString.Status_Unconnected ) == false )
                        {
                            return _printerListItem.DeviceName;
                        }
                        else
                        {
                            return string.Empty;
                        }
                    }
                }
            }
        }

        /// <summary>デバイスシリアルNO.</summary>
        public string DeviceSerialNo
        {
            // Follows exactly the same tiers and fallbacks as DeviceName, reading the
            // serial-number fields instead of the name fields.
            get
            {
                if ( _useCache == false )
                {
                    if ( IsDataComplete == true )
                    {
                        if ( _printersResponseDevice.device_status == 1 )
                        {
                            // Like DeviceName, the serial comes from the second-stage response
                            // while the online test uses the first-stage device_status.
                            return _printersDeviceIdResponse.device_serialno;
                        }
                        else
                        {
                            return string.Empty;
                        }
                    }
                    else
                    {
                        if ( IsDataComplete == false && IsCLP_API_001Complete == true )
                        {
                            // With only first-stage data, a device_status of 0 blanks the serial,
                            // and any other value keeps the list item's serial while the device-id
                            // response is pending.
                            if ( _printersResponseDevice == null || _printersResponseDevice.device_status != 0 )
                            {
                                if ( _printerListItem == null )
                                {
                                    return CloudPrinterString.Status_GettingInformation;
                                }
                                else
                                {
                                    return _printerListItem.DeviceSerialNo;
                                }
                            }
                            else
                            {
                                return string.Empty;
                            }
                        }
                        else
                        {
                            if ( _printerListItem == null )
                            {
                                return CloudPrinterString.Status_GettingInformation;
                            }
                            else
                            {
                                // Blank for a list item whose status text is Unconnected,
                                // otherwise the cached serial.
                                if ( _printerListItem.Status.Equals( CloudPrinterString.Status_Unconnected ) == false )
                                {
                                    return _printerListItem.DeviceSerialNo;
                                }
                                else
                                {
                                    return string.Empty;
                                }
                            }
                        }
                    }
                }
                else
                {
                    if ( _printerListItem == null )
                    {
                        return CloudPrinterString.Status_GettingInformation;
                    }
                    else
                    {
                        if ( _printerListItem.Status.Equals( CloudPrinterString.Status_Unconnected ) == false )
                        {
                            return _printerListItem.DeviceSerialNo;
                        }
                        else
                        {
                            return string.Empty;
                        }
                    }
                }
            }
        }

        /// <summary>グループ名</summary>
        public string GroupName
        {
            // Group name, which is the list item's until the first stage completes and the stored
            // _groupName afterwards. Cache mode reads only the list item.
            get
            {
                if ( _useCache == false )
                {
                    if ( IsCLP_API_001Complete == false )
                    {
                        if ( _printerListItem == null )
                        {
                            return CloudPrinterString.Status_GettingInformation;
                        }
                        else
                        {
                            return _printerListItem.GroupName;
                        }
                    }
                    else
                    {
                        // This is the name passed to SetPrintersResponse, not a field of the group
                        // response. A null groupName passed there is returned as null.
                        return _groupName;
                    }
                }
                else
                {
                    if ( _printerListItem == null )
                    {
                        return CloudPrinterString.Status_GettingInformation;
                    }
                    else
                    {
                        return _printerListItem.GroupName;
                    }
                }
            }
        }

        /// <summary>状態</summary>
        public string Status
        {
            // Status text. With full data it is computed from the device-id response by
            // GetStatusString. Otherwise it comes from the list item or from the first-stage
            // device_status.
            get
            {
                if ( _useCache == false )
                {
                    // Starts empty. Every path in this branch either overwrites it or returns
                    // directly, so the empty value never leaves unchanged.
                    string result = string.Empty;

                    if ( IsDataComplete == true )
                    {
                        // Full data: the detailed status built by GetStatusString, which covers
                        // error numbers, pause, offline, printing and waiting.
                        result = GetStatusString();
                    }
                    else
                    {
                        if ( IsDataComplete == false && IsCLP_API_001Complete == true )
                        {
                            // First-stage data only. With a list item and a non-zero
                            // device_status, the item's status is kept. Without an item,
                            // GetDeviceIdResponseStatusString returns Connecting only for
                            // device_status 1. For example, device_status 2 with no item shows
                            // Unconnected.
                            if ( _printersResponseDevice == null || _printersResponseDevice.device_status != 0 )
                            {
                                if ( _printerListItem == null )
                                {
                                    return GetDeviceIdResponseStatusString();
                                }
                                else
                                {
                                    return _printerListItem.Status;
                                }
                            }
                            else
                            {
                                // device_status 0 always maps to the Unconnected text here,
                                // regardless of any cached item status.
                                return GetDeviceIdResponseStatusString();
                            }
                        }
                        else
                        {
                            // No response at all yet: the cached status if there is one, otherwise
                            // the getting-information text.
                            if(_printerListItem == null)
                            {
                                result = CloudPrinterString.Status_GettingInformation;
                            }
                            else
                            {
                                result = _printerListItem.Status;
                            }
                        }
                    }
                    
                    return result;
                }
                else
                {
                    if ( _printerListItem == null )
                    {
                        return CloudPrinterString.Status_GettingInformation;
                    }
                    else
                    {
                        return _printerListItem.Status;
                    }
                }
            }
        }

        /// <summary> 印刷ジョブ数</summary>
        public string JobNum
        {
            // Number of print jobs as text. With full data it is the count of Jobs built from the
            // device-id response; otherwise it comes from the list item under the same tiers as
            // DeviceName.
            get
            {
                if ( _useCache == false )
                {
                    if ( IsDataComplete == true )
                    {
                        if ( _printersResponseDevice.device_status == 1 )
                        {
                            // For example, a device-id response with three print_reqs entries
                            // yields Jobs.Count 3 and the string "3". A null print_reqs yields
                            // "0".
                            return Jobs.Count.ToString();
                        }
                        else
                        {
                            return string.Empty;
                        }
                    }
                    else
                    {
                        if ( IsDataComplete == false && IsCLP_API_001Complete == true )
                        {
                            // First-stage only: device_status 0 blanks the count, and any other
                            // value keeps the list item's cached count.
                            if ( _printersResponseDevice == null || _printersResponseDevice.device_status != 0 )
                            {
                                if ( _printerListItem == null )
                                {
                                    return CloudPrinterString.Status_GettingInformation;
                                }
                                else
                                {
                                    return _printerListItem.JobNum;
                                }
                            }
                            else
                            {
                                return string.Empty;
                            }
                        }
                        else
                        {
                            if ( _printerListItem == null )
                            {
                                return CloudPrinterString.Status_GettingInformation;
                            }
                            else
                            {
                                // A cached unconnected printer shows a blank count instead of its
                                // last known number.
                                if ( _printerListItem.Status.Equals( CloudPrinterString.Status_Unconnected ) == false )
                                {
                                    return _printerListItem.JobNum;
                                }
                                else
                                {
                                    return string.Empty;
                                }
                            }
                        }
                    }
                }
                else
                {
                    if ( _printerListItem == null )
                    {
                        return CloudPrinterString.Status_GettingInformation;
                    }
                    else
                    {
                        if ( _printerListItem.Status.Equals( CloudPrinterString.Status_Unconnected ) == false )
                        {
                            return _printerListItem.JobNum;
                        }
                        else
                        {
                            return string.Empty;
                        }
                    }
                }
            }
        }

        /// <summary>グループID</summary>
        public string GroupId
        {
            // In live mode this is empty, not the getting-information text, until the first stage
            // completes, and it never falls back to the list item. Cache mode uses the item's
            // GroupId.
            get
            {
                if ( _useCache == false )
                {
                    if ( IsCLP_API_001Complete == false )
                    {
                        return string.Empty;
                    }
                    else
                    {
                        // The numeric group_id from the group response, converted to its decimal
                        // string form.
                        return _printersResponseGroup.group_id.ToString();
                    }
                }
                else
                {
                    if ( _printerListItem == null )
                    {
                        return CloudPrinterString.Status_GettingInformation;
                    }
                    else
                    {
                        return _printerListItem.GroupId;
                    }
                }
            }
        }

        /// <summary>ログイン</summary>
        public string LoginId
        {
            // Ignores _useCache. A printer built only from a list item returns empty here until
            // SetPrintersResponse supplies both first-stage responses.
            get
            {
                if ( IsCLP_API_001Complete == false )
                {
                    return string.Empty;
                }
                else
                {
                    return _printersResponseDevice.login_id;
                }
            }
        }

        /// <summary>最終ログイン日時</summary>
        public string LastLoginAt
        {
            // Passed through as the string held in the device response, with no parsing or
            // formatting applied.
            get
            {
                if ( IsCLP_API_001Complete == false )
                {
                    return string.Empty;
                }
                else
                {
                    return _printersResponseDevice.last_login_at;
                }
            }
        }

        /// <summary>
        /// Empty unless all three responses are present and the first-stage device_status is
        /// exactly 1. Only then does GetPauseStatusString read pause_status from the second-stage
        /// response.
        /// </summary>
        public string PauseStatus
        {
            get
            {
                if ( IsDataComplete == false )
                {
                    return string.Empty;
                }
                if ( _printersResponseDevice.device_status != 1 )
                {
                    return string.Empty;
                }
                return GetPauseStatusString();
            }
        }

        /// <summary>
        /// Gated on the first-stage device_status being 1, but the helper then checks the
        /// second-stage device_status. So if the first says 1 and the second says 0, this returns
        /// the PrinterStatus_Offline text.
        /// </summary>
        public string DeviceStatus
        {
            get
            {
                if ( IsDataComplete == false )
                {
                    return string.Empty;
                }
                if ( _printersResponseDevice.device_status != 1 )
                {
                    return string.Empty;
                }
                return GetDeviceStatusString();
            }
        }

        /// <summary>
        /// Comes from the constructor argument or from the list item, and is never changed later.
        /// </summary>
        public bool IsParentGroup
        {
            get
            {
                return _isParentGroup;
            }
        }

        /// <summary>印刷ジョブリスト</summary>
        public List<SasCplDataPrinterJob> Jobs = new List<SasCplDataPrinterJob>();

        /********************************************************************************
         * コンストラクタ		                                                            
         ********************************************************************************/
        public SasClpDataPrinter()
        {
            // Live mode with no data. Text getters show the getting-information text or empty
            // strings, and DeviceId is 0, until the setters supply responses.
            _printersResponseGroup = null;
            _printersResponseDevice = null;
            _printersDeviceIdResponse = null;
            _printerListItem = null;
            _useCache = false;
            _isParentGroup = false;
            Jobs.Clear();
        }

        /// <summary>
        /// Cache mode. The list item must not be null, because its IsParentGroup is read here and
        /// every cache-mode getter reads only this item.
        /// </summary>
        public SasClpDataPrinter( PrinterListItem printerListItem )
        {
            _printersResponseGroup = null;
            _printersResponseDevice = null;
            _printersDeviceIdResponse = null;
            _printerListItem = printerListItem;
            // Locks every getter that tests _useCache onto the list item for the lifetime of this
            // object.
            _useCache = true;
            _isParentGroup = printerListItem.IsParentGroup;
        }

        /// <summary>
        /// Live mode with first-stage data supplied at construction. The optional list item serves
        /// as the fallback while the device-id response is still missing.
        /// </summary>
        public SasClpDataPrinter( PrintersResponseGroup group, PrintersResponseDevice device, string groupName, bool bIsParentGroup, PrinterListItem printerListItem = null )
        {
            _printersResponseGroup = null;
            _printersResponseDevice = null;
            _printersDeviceIdResponse = null;
            _printerListItem = printerListItem;
            _useCache = false;

            _isParentGroup = bIsParentGroup;
            Jobs.Clear();
            // Sets the group, device and name through the same setter used later. No handler can
            // be attached during construction, so its notification reaches no one.
            SetPrintersResponse( group, device, groupName );
        }

        /// <summary>
        /// Reads only the second-stage response and is false until it arrives. Any non-zero
        /// device_status counts as online, for example 2 gives true, whereas GetDeviceStatusString
        /// requires exactly 1.
        /// </summary>
        public bool IsOnline
        {
            get
            {
                if ( _printersDeviceIdResponse == null )
                {
                    return false;
                }
                else
                {
                    if ( _printersDeviceIdResponse.device_status == 0 )
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
        }

        /// <summary>
        /// False until the device-id response arrives. Any non-zero pause_status counts as paused,
        /// while GetPauseStatusString shows the pause text only for exactly 1.
        /// </summary>
        public bool IsPause
        {
            get
            {
                if ( _printersDeviceIdResponse == null )
                {
                    return false;
                }
                else
                {
                    if ( _printersDeviceIdResponse.pause_status == 0 )
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
        }

        /// <summary>
        /// True only when all three responses are non-null. Getters use it as the guard before
        /// dereferencing both device responses.
        /// </summary>
        public bool IsDataComplete
        {
            get
            {
                if ( _printersResponseGroup == null
                  || _printersResponseDevice == null
                  || _printersDeviceIdResponse == null )
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// True once both group and device responses from the first stage are non-null, whether or
        /// not the device-id response has arrived.
        /// </summary>
        public bool IsCLP_API_001Complete
        {
            get
            {
                if ( _printersResponseGroup == null
                  || _printersResponseDevice == null )
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Replaces the first-stage data and the group name. Passing null for group or device makes
        /// IsCLP_API_001Complete and IsDataComplete false again, so getters return to their
        /// fallbacks. Jobs and the device-id response are left untouched.
        /// </summary>
        public void SetPrintersResponse( PrintersResponseGroup group, PrintersResponseDevice device, string groupName )
        {
            _printersResponseGroup = group;
            _printersResponseDevice = device;
            _groupName = groupName;
            // The empty property name tells listeners that every property may have changed, since
            // most getters depend on these fields.
            NotifyPropertyChanged();
        }

        /// <summary>
        /// Replaces the second-stage data and rebuilds Jobs from it. A null response clears the
        /// jobs and makes IsDataComplete false.
        /// </summary>
        public void SetPrintersDeviceIdResponse( PrintersDeviceIdResponse response )
        {
            // Cleared first so repeated calls replace the job list instead of appending to it. A
            // null response or a null print_reqs leaves Jobs empty.
            Jobs.Clear();
            if ( response != null )
            {
                if ( response.print_reqs != null )
                {
                    foreach ( var child in response.print_reqs )
                    {
                        // Each request is wrapped in a SasCplDataPrinterJob in the order the
                        // response lists them.
                        Jobs.Add( new SasCplDataPrinterJob( child ) );
                    }
                }
            }
            // Both Jobs and the response field are updated before the notification, so handlers
            // see a job list that matches the stored response.
            _printersDeviceIdResponse = response;
            NotifyPropertyChanged();
        }

        /// <summary>状態を文字列として返す</summary>
        public string GetStatusString()
        {
            // Builds the detailed status text from the device-id response alone. It returns
            // Unknown when that response is missing, and an empty string when detail_status is set
            // but device_status is neither 0 nor 1, for example 2.
            string strStatus = string.Empty;
            if (_printersDeviceIdResponse != null)
            {
                // Without detail_status, only the device and pause flags decide. For example,
                // device 1 with pause 1 gives Pause, device 0 gives Unconnected, and device 1 with
                // pause 0 gives Unknown.
                if (_printersDeviceIdResponse.detail_status == null)
                {
                    if (_printersDeviceIdResponse.device_status == 1 && _printersDeviceIdResponse.pause_status == 1)
                    {
                        strStatus = CloudPrinterString.Status_Pause;
                    }
                    else if (_printersDeviceIdResponse.device_status == 0)
                    {
                        strStatus = CloudPrinterString.Status_Unconnected;
                    }
                    else
                    {
                        strStatus = CloudPrinterString.Status_Unknown;
                    }
                }
                else
                {
                    // With detail_status present, device_status 0 wins over any code in the text,
                    // and only device_status 1 goes on to examine the codes.
                    if (_printersDeviceIdResponse.device_status == 0)
                    {
                        strStatus = CloudPrinterString.Status_Unconnected;
                    }
                    else if (_printersDeviceIdResponse.device_status == 1)
                    {
                        // The error code is tested before pause_status, so a paused printer that
                        // also reports an error shows the error text.
                        if (_printersDeviceIdResponse.detail_status.Contains(Const.PrinterStatus.Error))
                        {
                            // The whole detail_status text is searched for the "EN" marker, and
                            // the two characters after it are taken as the error number.
                            string errorNumber = _printersDeviceIdResponse.detail_status;
                            // 「EN00」~の文字列からエラー番号を取得する
                            string errorNumberAfter = errorNumber.Substring(errorNumber.IndexOf(Const.ErrorNumber) + 2, 2);
                            if (string.IsNullOrEmpty(errorNumberAfter))
                            {
                                return strStatus;
                            }

                            int intErrorNumber;
                            try
                            {
                                // A non-numeric pair such as "0x" makes int.Parse throw. It is
                                // caught and turned into -1, which the switch sends to the default
                                // branch.
                                intErrorNumber = int.Parse(errorNumberAfter);
                            }
                            catch
                            {
                                intErrorNumber = -1;
                            }

                            // Each number from 0 to 81 selects the matching ErrorNN_Text and
                            // inserts it into the Status_Error format string as its only argument.
                            // For example, "EN07" gives 7, which gives Error07_Text.
                            switch (intErrorNumber)
                            {
                                case 0:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error00_Text);
                                    break;
                                case 1:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error01_Text);
                                    break;
                                case 2:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error02_Text);
                                    break;
                                case 3:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error03_Text);
                                    break;
                                case 4:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error04_Text);
                                    break;
                                case 5:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error05_Text);
                                    break;
                                case 6:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error06_Text);
                                    break;
                                case 7:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error07_Text);
                                    break;
                                case 8:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error08_Text);
                                    break;
                                case 9:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error09_Text);
                                    break;
                                case 10:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error10_Text);
                                    break;
                                case 11:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error11_Text);
                                    break;
                                case 12:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error12_Text);
                                    break;
                                case 13:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error13_Text);
                                    break;
                                case 14:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error14_Text);
                                    break;
                                case 15:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error15_Text);
                                    break;
                                case 16:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error16_Text);
                                    break;
                                case 17:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error17_Text);
                                    break;
                                case 18:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error18_Text);
                                    break;
                                case 19:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error19_Text);
                                    break;
                                case 20:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error20_Text);
                                    break;
                                case 21:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error21_Text);
                                    break;
                                case 22:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error22_Text);
                                    break;
                                case 23:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error23_Text);
                                    break;
                                case 24:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error24_Text);
                                    break;
                                case 25:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error25_Text);
                                    break;
                                case 26:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error26_Text);
                                    break;
                                case 27:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error27_Text);
                                    break;
                                case 28:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error28_Text);
                                    break;
                                case 29:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error29_Text);
                                    break;
                                case 30:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error30_Text);
                                    break;
                                case 31:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error31_Text);
                                    break;
                                case 32:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error32_Text);
                                    break;
                                case 33:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error33_Text);
                                    break;
                                case 34:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error34_Text);
                                    break;
                                case 35:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error35_Text);
                                    break;
                                case 36:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error36_Text);
                                    break;
                                case 37:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error37_Text);
                                    break;
                                case 38:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error38_Text);
                                    break;
                                case 39:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error39_Text);
                                    break;
                                case 40:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error40_Text);
                                    break;
                                case 41:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error41_Text);
                                    break;
                                case 42:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error42_Text);
                                    break;
                                case 43:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error43_Text);
                                    break;
                                case 44:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error44_Text);
                                    break;
                                case 45:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error45_Text);
                                    break;
                                case 46:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error46_Text);
                                    break;
                                case 47:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error47_Text);
                                    break;
                                case 48:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error48_Text);
                                    break;
                                case 49:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error49_Text);
                                    break;
                                case 50:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error50_Text);
                                    break;
                                case 51:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error51_Text);
                                    break;
                                case 52:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error52_Text);
                                    break;
                                case 53:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error53_Text);
                                    break;
                                case 54:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error54_Text);
                                    break;
                                case 55:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error55_Text);
                                    break;
                                case 56:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error56_Text);
                                    break;
                                case 57:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error57_Text);
                                    break;
                                case 58:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error58_Text);
                                    break;
                                case 59:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error59_Text);
                                    break;
                                case 60:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error60_Text);
                                    break;
                                case 61:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error61_Text);
                                    break;
                                case 62:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error62_Text);
                                    break;
                                case 63:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error63_Text);
                                    break;
                                case 64:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error64_Text);
                                    break;
                                case 65:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error65_Text);
                                    break;
                                case 66:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error66_Text);
                                    break;
                                case 67:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error67_Text);
                                    break;
                                case 68:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error68_Text);
                                    break;
                                case 69:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error69_Text);
                                    break;
                                case 70:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error70_Text);
                                    break;
                                case 71:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error71_Text);
                                    break;
                                case 72:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error72_Text);
                                    break;
                                case 73:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error73_Text);
                                    break;
                                case 74:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error74_Text);
                                    break;
                                case 75:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error75_Text);
                                    break;
                                case 76:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error76_Text);
                                    break;
                                case 77:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error77_Text);
                                    break;
                                case 78:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error78_Text);
                                    break;
                                case 79:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error79_Text);
                                    break;
                                case 80:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error80_Text);
                                    break;
                                case 81:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Error81_Text);
                                    break;
                                // Reached for -1 after a failed parse or for any number above 81,
                                // such as 82. It still reports an error, with the Unknown text in
                                // place of a specific message.
                                default:
                                    strStatus = string.Format(CloudPrinterString.Status_Error, CloudPrinterString.Status_Unknown);
                                    break;

                            }                                          
                        }
                        else
                        {
                            // Without an error code, pause_status 1 wins over every remaining
                            // code, so a paused printer that is also printing shows Pause.
                            if(_printersDeviceIdResponse.pause_status == 1)
                            {
                                strStatus = CloudPrinterString.Status_Pause;
                            }
                            else if(_printersDeviceIdResponse.detail_status.Contains(Const.PrinterStatus.Offline))
                            {
                                // The offline code is checked before the printing and waiting
                                // codes, so it wins when they appear together.
                                strStatus = CloudPrinterString.Status_Offline;
                            }
                            else if(_printersDeviceIdResponse.detail_status.Contains(Const.PrinterStatus.Peeling)
                                  ||_printersDeviceIdResponse.detail_status.Contains(Const.PrinterStatus.Analyzing)
                                  ||_printersDeviceIdResponse.detail_status.Contains(Const.PrinterStatus.Printing))
                            {
                                // Any of the three codes tested just above maps to the same
                                // Printing text, so the difference between them is not shown.
                                strStatus = CloudPrinterString.Status_Printing;
                            }
                            else if(_printersDeviceIdResponse.detail_status.Contains(Const.PrinterStatus.Waiting))
                            {
                                // The waiting code counts as online only when no pause, offline or
                                // printing code was found first.
                                strStatus = CloudPrinterString.Status_Online;
                            }
                            else
                            {
                                // detail_status holds none of the known codes, for example an
                                // empty string.
                                strStatus = CloudPrinterString.Status_Unknown;
                            }
                        }
                    }
                }
            }
            else
            {
                // No device-id response at all gives Unknown rather than an empty string.
                strStatus = CloudPrinterString.Status_Unknown;
            }

            return strStatus;
        }

        /// <summary>
        /// Text for the first-stage-only state. It gives Connecting when the device response
        /// reports device_status 1, and Unconnected for a null response or any other value.
        /// </summary>
        private string GetDeviceIdResponseStatusString()
        {
            string strStatus = string.Empty;
            strStatus = CloudPrinterString.Status_Unconnected;

            if ( _printersResponseDevice != null
              && _printersResponseDevice.device_status == 1 )
            {
                strStatus = CloudPrinterString.Status_Connecting;
            }

            return strStatus;
        }

        /// <summary>
        /// PauseStatus_Pause only for pause_status exactly 1. A missing response or any other
        /// value, such as 2, gives PauseStatus_Cancel.
        /// </summary>
        private string GetPauseStatusString()
        {
            string strStatus = string.Empty;
            strStatus = CloudPrinterString.PauseStatus_Cancel;

            if ( _printersDeviceIdResponse != null
              && _printersDeviceIdResponse.pause_status == 1 )
            {
                strStatus = CloudPrinterString.PauseStatus_Pause;
            }

            return strStatus;
        }

        /// <summary>
        /// PrinterStatus_Online only for a device-id response with device_status exactly 1. A
        /// missing response or any other value gives PrinterStatus_Offline.
        /// </summary>
        private string GetDeviceStatusString()
        {
            string strStatus = string.Empty;
            strStatus = CloudPrinterString.PrinterStatus_Offline;

            if( _printersDeviceIdResponse != null
             && _printersDeviceIdResponse.device_status == 1 )
            {
                strStatus = CloudPrinterString.PrinterStatus_Online;
            }

            return strStatus;
        }

        /// <summary>通知送信</summary>
        private void NotifyPropertyChanged( string propertyName = "" )
        {
            // Raises the event only when at least one handler is attached.
            if ( PropertyChanged != null )
            {
                // The default empty name is used by both setters. Under the INotifyPropertyChanged
                // convention an empty name means all properties changed, so bindings re-read every
                // getter.
                PropertyChanged( this, new PropertyChangedEventArgs(propertyName) );
            }
        }
    }
}
