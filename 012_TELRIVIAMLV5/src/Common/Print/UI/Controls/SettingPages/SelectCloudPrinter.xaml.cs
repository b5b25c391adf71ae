/*
 * Shows the cloud printers held by the shared SasClpManager in a grid, lets the user pick one, and
 * writes the pick into the SelectPrinterParam data context. RefreshPrinters authenticates with the
 * thread ID it is given. It then either copies the manager's cached printers into the grid at
 * once, or starts a background GetPrinters call and a one-second timer. Each tick of
 * TimerProc_GridRefresh reads the manager's progress flags, updates the status label and merges
 * the latest printers into _printers. When both the list and the detail fetch are done, the tick
 * stops the timer, saves the list to the local SASPrinterListInfo file and restores the selection.
 * The group filter drop-down writes CloudPrinterGroupFilter, and MyData_PropertyChanged turns that
 * value into the grid's FilterString, while two events tell the host when a fetch starts and ends
 * and when periodic refresh may resume.
 */
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.CloudPrinter;
using TELRIVIA.MLV5.Common.CloudPrinter.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Print.Data;
using TELRIVIA.MLV5.Common.Printer.Data;
using TELRIVIA.MLV5.Common.Transfer;
using TELRIVIA.MLV5.Common.Transfer.Sas;
using TELRIVIA.MLV5.Controls;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace TELRIVIA.MLV5.Common.Print.UI.Controls.SettingPages
{
    /// <summary>
    /// SelectCloudPrinter.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SelectCloudPrinter : LingualUserControl
    {
        // G/W의 경우 구매시 바로 연결이 되어있는 라이센스 때문에 다른 페이지 이동 시 로그인을 실행하기 위한 델리게이트
        public delegate void UpdatePrintereDelegate(
                bool bStart
            );

        // 페이지 로드 시 주기적으로 프린터를 업데이트 하기 위한 델리게이트
        public delegate void UpdatePeriodicPrinter(
                bool bStart
            );

        #region Event

        // G/W의 경우 구매시 바로 연결이 되어있는 라이센스 때문에 다른 페이지 이동 시 로그인을 실행하기 위한 이벤트
        public event UpdatePrintereDelegate UpdatePrinterEvent;

        // 페이지 로드 시 주기적으로 프린터를 업데이트 하기 위한 이벤트
        public event UpdatePeriodicPrinter UpdatePeriodicPrinterEvent;

        #endregion

        #region Property
        /// <summary>
        /// Items for the group filter drop-down. The constructor and each rebuild from the
        /// manager's printers replace the whole value, so bindings see every new list through the
        /// dependency property.
        /// </summary>
        public ArrayOfGroupFilterItem GroupFilterItems
        {
            get { return (ArrayOfGroupFilterItem)GetValue(GroupFilterItemsProperty); }
            private set { SetValue(GroupFilterItemsProperty, value); }
        }
        public static readonly DependencyProperty GroupFilterItemsProperty = DependencyProperty.Register("GroupFilterItems", typeof(ArrayOfGroupFilterItem), typeof(SelectCloudPrinter), new PropertyMetadata(null));

        /// <summary>
        /// The grid's ItemsSource for the control's whole life. It is a plain List, so after each
        /// Clear or AddRange the code calls gridCtrl.RefreshData, or wraps the change in
        /// Begin/EndDataUpdate, for the grid to show it. Its order is the list order that
        /// GetRowHandleByListIndex maps from.
        /// </summary>
        private List<SasClpDataPrinter> _printers = new List<SasClpDataPrinter>();

        /// <summary>
        /// Returns the grid's SelectedItem as it is, which is null when no row is selected.
        /// </summary>
        public object SelectPrinter
        {
            get
            {
                return this.gridCtrl.SelectedItem;
            }
        }

        /// <summary>
        /// True when the grid has a selected row or when BackupSelectedItem stored one earlier.
        /// Nothing in this class sets the backup back to null, so once it is set this stays true
        /// even with an empty selection.
        /// </summary>
        public bool IsSelectedPrinter
        {
            get
            {
                this.gridView.GetSelectedItem(out object aSelectItem);
                if (aSelectItem != null)
                {
                    return true; 
                }
                else if (m_oBackupSelectedItem != null)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Exposes the one-second polling timer so code outside this control can check IsEnabled or
        /// stop it.
        /// </summary>
        public DispatcherTimer TimerGridRefresh
        {
            get
            {
                return _timerGridRefresh;
            }
        }

        // 백그라운드 갱신을 실행해도 되는지 체크하기 위한 속성
        public bool CanPeriodicUpdate
        {
            // Set false at the start of each timer tick and true only when a tick sees both
            // fetches finished, or when RefreshPrinters fails to authenticate.
            get
            {
                return m_bCanPeriodicUpdate;
            }
        }
        #endregion

        /// <summary>
        /// Null when the DataContext is not a SelectPrinterParam. Most members dereference it
        /// without a check, so they need such a context to be set first.
        /// </summary>
        private SelectPrinterParam MyData
        {
            get { return this.DataContext as SelectPrinterParam; }
        }

        #region Constructor & Init SelectCloudPrinter

        /// <summary>
        /// Created once in the constructor. RefreshPrinters starts it, and only the tick that sees
        /// both fetches finished stops it.
        /// </summary>
        private DispatcherTimer _timerGridRefresh;

        private string m_sSasThreadId;
        private string m_sSasDialogThreadId;

        // 백그라운드 갱신을 실행해도 되는지 체크하기 위한 변수
        private bool m_bCanPeriodicUpdate = true;

        /// <summary>
        /// Loads the string and button resources before the GetString calls below need them, and
        /// creates the timer before any refresh can start it.
        /// </summary>
        public SelectCloudPrinter(string sasThreadId, string sasDialogThreadId)
        {
            InitializeComponent();

            Resources.MergedDictionaries.Add(LibResource.GetDictionary("Common/Print/UI/Controls/SettingPages/SelectCloudPrinterString.xaml"));
            Resources.MergedDictionaries.Add(LibResource.GetDictionary("Controls/ButtonResource.xaml"));

            lblGroupFilter.Content = GetString("LblGroupFilter.Content");

            grdColPrinterName.Header = GetString("GridHeader.PrinterName");
            grdColGroupName.Header = GetString("GridHeader.GroupName");
            grdColDeviceName.Header = GetString("GridHeader.DeviceName");
            grdColDeviceSerialNo.Header = GetString("GridHeader.DeviceSerialNo");
            grdColStatus.Header = GetString("GridHeader.Status");
            grdColDetail.Header = GetString("GridHeader.Detail");

            this.Resources["DetailButtonStyle"] = (Style)Application.Current.Resources["BaseButtonStyle"];

            _timerGridRefresh = new DispatcherTimer();
            _timerGridRefresh.Interval = TimeSpan.FromMilliseconds(1000);
            _timerGridRefresh.Tick += TimerProc_GridRefresh;

            // The grid is bound to this one list instance; all later code mutates _printers
            // instead of assigning a new list.
            this.gridCtrl.ItemsSource = _printers;

            m_sSasThreadId = sasThreadId;
            m_sSasDialogThreadId = sasDialogThreadId;

            // Seeds the group filter from the printer list the timer last saved to the local file,
            // so groups can appear before the server answers. With no file, CreateDefaultItem
            // receives null.
            SASPrinterListInfo aSASSrintInfo = null;
            if (SASPrinterListInfo.IsFileExists() == true)
            {
                aSASSrintInfo = SASPrinterListInfo.Load();
            }
            else
            {
                // 로컬 파일에 정보가 없을 경우 적용.
                this.drpGroupFilter.DisplayMember = "DisplayGroupName";
                this.drpGroupFilter.ValueMember = "GroupName";
            }

            GroupFilterItems = TELRIVIA.MLV5.Common.CloudPrinter.Data.ArrayOfGroupFilterItem.CreateDefaultItem(aSASSrintInfo);
        }
        #endregion // Constructor & Init SelectCloudPrinter

        #region Public Funcs
        /// <summary>
        /// Returns true after showing a warning when the stored name, device ID and the given
        /// device type do not form a valid cloud printer according to Manager.Print, so a caller
        /// can stop on true. Returns false without a message otherwise.
        /// </summary>
        public bool ShowMessageBox(EnumDeviceType eDeviceType)
        {
            if (Manager.Print.IsValidCloudPrinter(MyData.CloudPrinterName, eDeviceType, MyData.CloudPrinterDeviceID) == false)
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_NotSelected));

                return true;
            }

            return false;
        }

        /// <summary>
        /// Clears the manager's server settings, authenticates, then takes one of three paths:
        /// start a new fetch, keep polling one already running, or show cached data. bForceUpdate
        /// skips the cache and is passed on to GetPrinters.
        /// </summary>
        public void RefreshPrinters(string sSASThreadID, string sSASDisalogThreadID, bool bForceUpdate = false)
        {
            SasClpManager aManager = SasClpManager.GetInstance;
            bool bIgnoreError = false;
            aManager.ClearServerSettings();
            try
            {
                this.lblStatus.Content = GetString(Const.ResourceKeys.StatusText.SasStart);
                // Any exception here is swallowed; the failure is reported just below from
                // IsAuthenticated and the exception the manager keeps in GetSasAccessException.
                aManager.Autenticate(sSASThreadID);
            }
            catch
            {
                bIgnoreError = true;    // 예외로 프로그램이 종료되지 않도록 처리.
            }

            // SAS 서버 로그인을 수행할 수 없는 경우
            if (aManager.IsAuthenticated(sSASThreadID) == false || bIgnoreError == true)
            {
                // 마지막 호출한 예외 처리 메시지를 표시.
                SetCannnotConnectedToServerMessage(aManager.GetSasAccessException);
                // The error icon stays visible, because this early return skips the
                // ShowCannotConnectToServerIcon(false) at the end of the method.
                ShowCannotConnectToServerIcon(true);

                // 실패할 경우에도 정보를 새로 가져오려고함
                UpdatePeriodicPrinterEvent?.Invoke(true);
                // No fetch was started, so no timer tick will set this back; it is set here
                // instead so periodic updates can retry.
                m_bCanPeriodicUpdate = true;
                return;
            }

            // SasClpManager에 정보가 없거나 강제 갱신하거나 프린터를 가져오는 중인 경우
            if (!aManager.IsSasClpPrinters || bForceUpdate || aManager.IsGettingPrinter)
            {
                // IsSasAccessFinish means no access is in progress, so a new GetPrinters run can
                // start. Its result is discarded, and the timer follows its progress through the
                // manager's flags. When bForceUpdate is true and the previous access has not
                // finished, neither branch runs: no fetch starts and only the error icon is
                // hidden.
                if (aManager.IsSasAccessFinish)
                {
                    UpdatePeriodicPrinterEvent?.Invoke(false);
                    _ = aManager.GetPrinters(sSASDisalogThreadID, bForceUpdate);            // 리턴값 사용하지 않음.
                    _timerGridRefresh.Start();
                    UpdatePrinterEvent?.Invoke(true);
                    // Marks the group filter as stale. The timer rebuilds it with
                    // CreatePrinterAndUpdateGroupFilter once the list fetch has finished, then
                    // sets this back to true.
                    MyData.IsEnableGroupFilter = false;
                }
                else if (!bForceUpdate && aManager.IsGettingPrinter)
                {
                    // 프린터를 강제 업데이트 하지 않으며, 프린터를 가져오고 있는 경우에는 타이머만 실행
                    UpdatePeriodicPrinterEvent?.Invoke(false);  // 프린터를 주기적으로 업데이트 하지 않도록 함.
                    // Starts the timer only if it is not already running, so a fetch begun by an
                    // earlier call is still polled by a single timer.
                    if (!_timerGridRefresh.IsEnabled)
                    {
                        _timerGridRefresh.Start();
                    }
                    UpdatePrinterEvent?.Invoke(true);
                    MyData.IsEnableGroupFilter = false;
                }
            }
            else
            {
                // Cached path: the manager already holds printers and no fetch runs, so the grid
                // is filled at once and no timer is started.
                _printers.Clear();
                _printers.AddRange(aManager.Data.Printers);
                this.gridCtrl.RefreshData();

                this.lblStatus.Content = GetString(Const.ResourceKeys.StatusText.Completed);
            }

            // Reached on every path except failed authentication, and hides an icon left over from
            // an earlier failed refresh.
            ShowCannotConnectToServerIcon(false);
        }

        /// <summary>
        /// Row stored by BackupSelectedItem. While it is set, the filtered reselection in
        /// TimerProc_GridRefresh matches only this printer, by DeviceId and PrinterName.
        /// </summary>
        private SasClpDataPrinter m_oBackupSelectedItem;
       
        /// <summary>
        /// Stores the grid's selection if it is a SasClpDataPrinter. A null or other selection
        /// leaves the earlier backup unchanged.
        /// </summary>
        public void BackupSelectedItem()
        {
            this.gridView.GetSelectedItem(out object aSelectItem);
            if (aSelectItem != null && aSelectItem is SasClpDataPrinter)
            {
                m_oBackupSelectedItem = aSelectItem as SasClpDataPrinter;
            }
        }

        public void SelectSasClpDataPrinter()
        {
            if (_printers == null) return;
                    
            // Takes the first printer whose name, device ID, device name, group ID and group name
            // all equal the stored values. If no printer matches on all five, the grid selection
            // is left as it is.
            SasClpDataPrinter aPrinterItem = _printers.Where(p => p.PrinterName == MyData.CloudPrinterName && p.DeviceId == MyData.CloudPrinterDeviceID && p.DeviceName == MyData.CloudPrinterDeviceName && p.GroupId == MyData.CloudPrinterGroupID && p.GroupName == MyData.CloudPrinterGroupName).FirstOrDefault();
            if (aPrinterItem != null)
            {
                // Setting CurrentItem as well as SelectedItem also moves the grid's focused row to
                // the printer.
                this.gridCtrl.CurrentItem = aPrinterItem;
                this.gridCtrl.SelectedItem = aPrinterItem;
            }
        }

        /// <summary>
        /// Empties the selection and the grid rows only. The manager's own data is untouched, so a
        /// later cached refresh can fill them again.
        /// </summary>
        public void ClearPrinters()
        {
            if (_printers != null)
            {
                this.gridView.ClearSelection();
                _printers.Clear();
                this.gridCtrl.RefreshData();
            }
        }

        /// <summary>
        /// Clears settings on the shared manager, the same step RefreshPrinters takes before it
        /// authenticates.
        /// </summary>
        public void ClearServerSettings()
        {
            SasClpManager aManager = SasClpManager.GetInstance;
            if (aManager != null)
            {
                aManager.ClearServerSettings();
            }
        }

        // "CannotConnectToServerIcon"이 보여지는지 체크하는 함수
        public bool IsShowCannotConnectToServerIcon()
        {
            return (this.imgCannotConnectToServer.Visibility == System.Windows.Visibility.Visible);
        }
        #endregion // Public Funcs

        #region Private Methods
        /// <summary>
        /// Runs when a new data context is set. If the manager already has printers, it fills the
        /// grid from them, rebuilds the group filter, normalizes the stored filter value and
        /// reselects the stored printer. With no cached printers the grid stays empty, but the
        /// group filter is still enabled at the end.
        /// </summary>
        private void LingualUserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            _printers.Clear();

            if (this.MyData != null)
            {
                Int32 m_nCount = 0;
                Int32 m_nCountGridRec = -1;
                // Removing the handler before adding it keeps a single subscription when the same
                // SelectPrinterParam is set again, so each filter change is applied only once.
                this.MyData.PropertyChanged -= MyData_PropertyChanged;
                this.MyData.PropertyChanged += MyData_PropertyChanged;
                SasClpManager aManager = SasClpManager.GetInstance;
                if (aManager.IsSasClpPrinters == true && aManager.Data.Printers.Count > 0)
                {
                    _printers.AddRange(aManager.Data.Printers);
                    this.gridCtrl.RefreshData();

                    this.MyData.CloudPrinterItems = ArrayOfCloudPrinterItem.Create(false);

                    String sGroupId = String.Empty;
                    String sGroupName = String.Empty;
                    // The first printer flagged IsParentGroup supplies the group ID and name
                    // passed to AddItem; when there is none, empty strings are passed.
                    SasClpDataPrinter aItemOwnGroup = aManager.Data.Printers.Where(oItem => oItem.IsParentGroup == true).FirstOrDefault();
                    if (aItemOwnGroup != null)
                    {
                        sGroupId = aItemOwnGroup.GroupId;
                        sGroupName = aItemOwnGroup.GroupName;
                    }
                    GroupFilterItems = ArrayOfGroupFilterItem.AddItem(aManager.Data.Printers, sGroupId, sGroupName);
                    // Normalizes the stored filter. An empty value becomes "(ALL_Groups)". A value
                    // found as a substring of any item's DisplayGroupName is kept; for example, a
                    // stored "Dev" is kept if one display name contains "Dev". Otherwise the value
                    // becomes the GroupName of the first item whose GroupId contains the stored
                    // CloudPrinterGroupID, or "(ALL_Groups)" if none does. An empty
                    // CloudPrinterGroupID is contained in every string, so it picks the first
                    // item.
                    if (String.IsNullOrEmpty(MyData.CloudPrinterGroupFilter) == true)
                    {
                        this.MyData.CloudPrinterGroupFilter = "(ALL_Groups)";
                    }
                    else
                    {
                        String sTemp = MyData.CloudPrinterGroupFilter;
                        if (GroupFilterItems != null)
                        {
                            if ("(ALL_Groups)".Equals(sTemp) == false)
                            {
                                var oGroupFilterItemTemp = GroupFilterItems.Where(oItem => oItem.DisplayGroupName.Contains(sTemp)).FirstOrDefault();
                                if (oGroupFilterItemTemp == null)
                                {
                                    var oGroupFilterGroupId = GroupFilterItems.Where(oItem => oItem.GroupId.Contains(this.MyData.CloudPrinterGroupID)).FirstOrDefault();
                                    if (oGroupFilterGroupId != null)
                                    {
                                        sTemp = oGroupFilterGroupId.GroupName; // Group Name으로 변경함.
                                    }
                                    else
                                    {
                                        sTemp = "(ALL_Groups)";
                                    }
                                }
                            }
                        }
                        // Clearing first makes the final assignment differ from the current value,
                        // so MyData_PropertyChanged rebuilds the grid filter even when sTemp
                        // equals the old filter, as long as the setter notifies only on a change.
                        MyData.CloudPrinterGroupFilter = String.Empty;
                        MyData.CloudPrinterGroupFilter = sTemp;
                    }

                    // Refresh시 선택된 프린터 항목을 활성화함.
                    foreach (var aPrinterItem in aManager.Data.Printers)
                    {
                        // There is no break, so when several printers match, the last one's index
                        // wins. The value is a list index; it is converted to a row handle below
                        // because sorting or filtering can make the two differ.
                        if ((aPrinterItem.DeviceId.Equals(this.MyData.CloudPrinterDeviceID)) && (aPrinterItem.PrinterName.Equals(MyData.CloudPrinterName)))
                        {
                            m_nCountGridRec = m_nCount;
                        }
                        m_nCount++;
                    }

                    if (m_nCountGridRec != -1)
                    {
                        int nHandle = gridCtrl.GetRowHandleByListIndex(m_nCountGridRec);
                        this.gridView.ClearSelection();
                        this.gridView.SelectRow(nHandle);
                        this.gridView.FocusedRowHandle = nHandle;
                    }
                }

                // Set to true whether or not the cache had printers.
                this.MyData.IsEnableGroupFilter = true;
            }
        }

        /// <summary>
        /// Polls the manager once per second. Its flags are checked as stages: list fetch running,
        /// detail fetch running, both done. The last stage stops the timer, reports an error or
        /// completion, saves the list and reselects the stored printer. Whenever any stage or a
        /// finished cache read applies, the grid data is refreshed from the manager.
        /// </summary>
        private void TimerProc_GridRefresh(Object sender, EventArgs e)
        {
            SasClpManager aManager = SasClpManager.GetInstance;

            Boolean bIsUpdateDataContext = false;
            Boolean bIsGridRefresh = false;
            Boolean bIsGridFocus = false;
            Exception SasException = null;
            // Cleared on every tick; only the completion stage below sets it back to true, so
            // periodic updates stay blocked while a fetch is being polled.
            m_bCanPeriodicUpdate = false;
            
            // This flag alone is enough to refresh the grid on this tick, even when none of the
            // fetch stages below matches.
            if (aManager.IsCacheAccessFinish == true)
            {
                bIsUpdateDataContext = true;
            }

            if (aManager.IsSasPrinterListAccessFinish == false)
            {
                bIsUpdateDataContext = true;
                lblStatus.Content = GetString(Const.ResourceKeys.StatusText.GetttingPrinter);
            }

            if (aManager.IsSasPrinterListAccessFinish == true && aManager.IsSasPrinterDetailAccessFinish == false)
            {
                bIsUpdateDataContext = true;
                lblStatus.Content = GetString(Const.ResourceKeys.StatusText.GetttingPrinterDetail);

                // The printer list is complete at this stage, so the group filter is rebuilt from
                // it. Setting IsEnableGroupFilter to true afterwards stops later ticks from
                // rebuilding it again before completion.
                if (MyData.IsEnableGroupFilter == false)
                {
                    this.CreatePrinterAndUpdateGroupFilter();
                }
                MyData.IsEnableGroupFilter = true;
            }

            if (aManager.IsSasPrinterListAccessFinish == true && aManager.IsSasPrinterDetailAccessFinish == true)
            {
                // Stopping the timer first means this completion block runs on one tick only.
                _timerGridRefresh.Stop();
                bIsUpdateDataContext = true;
                // The exception the manager recorded decides between an error status and
                // "Completed". A failed fetch still re-enables the group filter and periodic
                // updates, but it skips saving the list.
                SasException = aManager.GetSasAccessException;
                if (SasException != null)
                {
                    SetCannnotConnectedToServerMessage(SasException);
                    ShowCannotConnectToServerIcon(true);
                }
                else
                {
                    lblStatus.Content = GetString(Const.ResourceKeys.StatusText.Completed);
                }

                UpdatePrinterEvent?.Invoke(false); // 프린터 업데이트가 끝나면 버튼의 이벤트를 false 로 설정
                // Runs when no earlier tick saw the detail stage, for example when both stages
                // ended between two ticks.
                if (MyData.IsEnableGroupFilter == false)
                {
                    this.CreatePrinterAndUpdateGroupFilter();
                }
                MyData.IsEnableGroupFilter = true;

                if (SasException == null)
                {
                    // Copies each printer field by field into a new SASPrinterListInfo and saves
                    // it. This is the file a later constructor call loads to seed the group
                    // filter.
                    SASPrinterListInfo aSasInfo = new SASPrinterListInfo();
                    foreach (var oItem in aManager.Data.Printers)
                    {
                        PrinterListItem printerListItem = new PrinterListItem()
                        {
                            DeviceId = oItem.DeviceId,
                            PrinterName = oItem.PrinterName,
                            DeviceName = oItem.DeviceName,
                            DeviceSerialNo = oItem.DeviceSerialNo,
                            GroupName = oItem.GroupName,
                            Status = oItem.Status,
                            JobNum = oItem.JobNum,
                            GroupId = oItem.GroupId,
                            LoginId = oItem.LoginId,
                            LastLoginAt = oItem.LastLoginAt,
                            PauseStatus = oItem.PauseStatus,
                            DeviceStatus = oItem.DeviceStatus,
                            IsParentGroup = oItem.IsParentGroup,
                        };
                        aSasInfo.PrinterList.Add(printerListItem);
                    }
                    aSasInfo.Save(false);
                }

                m_bCanPeriodicUpdate = true;

                bIsGridFocus = true;
            }

            if (bIsUpdateDataContext == true)
            {
                List<SasClpDataPrinter> aTempPrinters = aManager.Data.Printers;
                
                // An empty grid simply takes the manager's printers as they are.
                if (_printers.Count == 0)
                {
                    _printers.Clear();
                    _printers.AddRange(aTempPrinters);
                }
                else
                {
                    // Merging waits until the list fetch has finished; until then, a grid that
                    // already has rows keeps them unchanged.
                    if (aManager.IsSasPrinterListAccessFinish == true)
                    {
                        List<SasClpDataPrinter> aModifyPrinters = new List<SasClpDataPrinter>();

                        // Keeps the current grid order, swapping in the manager's printer with the
                        // same DeviceId. Example: grid [A id1, B id2] and manager [B' id2, C id3]
                        // give [B'], then the loop below appends C, so the result is [B', C]. A is
                        // dropped because the manager no longer lists id1.
                        for (int nCountPr = 0; nCountPr < _printers.Count; nCountPr++)
                        {
                            SasClpDataPrinter sasClpDataPrinter = _printers[nCountPr];
                            foreach (var aPrinterChild in aTempPrinters)
                            {
                                // ML Client에 Cache된 목록과 SAS에서 가져온 프린터 목록 병합
                                if (sasClpDataPrinter.DeviceId == aPrinterChild.DeviceId)
                                {                                    
                                    // Both branches add the printer for this DeviceId and stop at
                                    // the first match, so each grid row contributes at most one
                                    // entry.
                                    if(sasClpDataPrinter != aPrinterChild)
                                    {
                                        aModifyPrinters.Add(aPrinterChild);
                                        break;
                                    }
                                    else
                                    {
                                        aModifyPrinters.Add(sasClpDataPrinter);
                                        break;
                                    }
                                }
                            }
                        }

                        // 병합된 프린트 목록에 존재하지 않을 경우에는 그대로 추가
                        foreach (var aPrinterChild in aTempPrinters)
                        {
                            // Appends, in the manager's order, every printer the merge above did
                            // not already place.
                            if (aModifyPrinters.Contains(aPrinterChild) == false)
                            {
                                aModifyPrinters.Add(aPrinterChild);
                            }
                        }

                        _printers.Clear();
                        _printers.AddRange(aModifyPrinters);
                    }
                }
                // Needed after every change, because a List gives the grid no change notification.
                this.gridCtrl.RefreshData();
            }

            // Runs only on the completion tick. It looks for the stored printer in _printers and
            // selects it again.
            if (bIsGridFocus == true)
            {
                // Finds the last list index whose DeviceId and PrinterName match the stored
                // selection.
                int nCount = 0;
                int nCountGridRec = -1;
                foreach (var aPrinterItem in _printers)
                {
                    if ((aPrinterItem.DeviceId.Equals(MyData.CloudPrinterDeviceID)) && (aPrinterItem.PrinterName.Equals(MyData.CloudPrinterName)))
                    {
                        nCountGridRec = nCount;
                    }
                    nCount++;
                }

                // If the stored printer is not in the list, nothing is reselected here, but
                // UpdatePeriodicPrinterEvent is still raised below.
                if (nCountGridRec != -1)
                {
                    // Search Bar(GridFilter)를 사용하는 경우에 기존과 동일하게 셀렉트하도록 조건문 추가
                    if (!String.IsNullOrEmpty(this.gridCtrl.FilterString) && !this.gridCtrl.FilterString.Equals("[GroupName] = "))
                    {
                        // 프린터 그룹 필터에서 선택한 프린터 정보(SasClpDataPrinter 아이템)가 변경된 경우에
                        // 선택된 프린터가 있더라도 프린터 정보를 다시 가져오도록 체크하는 조건문 추가
                        gridView.GetSelectedItem(out object aSelectItem);
                        // A group filter is active here; "[GroupName] = " is the string
                        // MyData_PropertyChanged sets for all groups, so it is handled by the else
                        // branch.
                        Boolean bResult = false;
                        
                        SasClpDataPrinter oSelectPrinter = null;
                        if (aSelectItem is SasClpDataPrinter)
                        {
                            oSelectPrinter = aSelectItem as SasClpDataPrinter;
                        }

                        // Reselection runs only when nothing is selected, or when the selected
                        // row's DeviceId differs from the stored one. A selection that already
                        // matches is kept.
                        if (aSelectItem == null || (oSelectPrinter != null && oSelectPrinter.DeviceId != MyData.CloudPrinterDeviceID))
                        {
                            // Scans only the rows visible under the filter. When a backup exists,
                            // the continue skips the stored-parameter match, so only the backup
                            // printer can be picked.
                            for (int i = 0; i < gridCtrl.VisibleRowCount; i++)
                            {
                                object aRow = gridCtrl.GetRow(i);
                                if (aRow != null && aRow is SasClpDataPrinter)
                                {
                                    SasClpDataPrinter aSasClpDataPrinter = aRow as SasClpDataPrinter;
                                    if (m_oBackupSelectedItem != null)
                                    {
                                        if (aSasClpDataPrinter.DeviceId == m_oBackupSelectedItem.DeviceId && aSasClpDataPrinter.PrinterName.Equals(m_oBackupSelectedItem.PrinterName))
                                        {
                                            this.gridView.ClearSelection();
                                            this.gridView.SelectRow(i);
                                            this.gridView.FocusedRowHandle = i;
                                            // Group ID and name are copied back from the row, so
                                            // the stored selection follows the printer's current
                                            // group.
                                            MyData.CloudPrinterGroupID = aSasClpDataPrinter.GroupId;
                                            MyData.CloudPrinterGroupName = aSasClpDataPrinter.GroupName;
                                            bResult = true;
                                            break;
                                        }
                                        continue;

                                    }
                                    if (aSasClpDataPrinter.DeviceId == MyData.CloudPrinterDeviceID && aSasClpDataPrinter.PrinterName.Equals(MyData.CloudPrinterName))
                                    {
                                        this.gridView.ClearSelection();
                                        this.gridView.SelectRow(i);
                                        this.gridView.FocusedRowHandle = i;
                                        MyData.CloudPrinterGroupID = aSasClpDataPrinter.GroupId;
                                        MyData.CloudPrinterGroupName = aSasClpDataPrinter.GroupName;
                                        bResult = true;
                                        break;
                                    }
                                }
                            }

                            // No visible row matched. The selection is cleared and every stored
                            // printer field is reset, with -1 as the empty DeviceID and
                            // Int32.MinValue as the grid's invalid row handle.
                            if (bResult == false)
                            {
                                this.gridView.ClearSelection();
                                this.gridView.SelectRow(Int32.MinValue);
                                this.gridView.FocusedRowHandle = Int32.MinValue;

                                MyData.CloudPrinterName = String.Empty;
                                MyData.CloudPrinterDeviceID = -1;
                                MyData.CloudPrinterDeviceName = String.Empty;
                                MyData.CloudPrinterGroupID = String.Empty;
                                MyData.CloudPrinterGroupName = String.Empty;
                            }
                        }
                    }
                    else
                    {
                        // No group filter: the list index maps to a row handle. Int32.MinValue
                        // means the row is not shown in the grid, and the stored printer is then
                        // reset just as in the filtered case.
                        int nHandle = gridCtrl.GetRowHandleByListIndex(nCountGridRec);
                        this.gridView.ClearSelection();
                        this.gridView.SelectRow(nHandle);
                        this.gridView.FocusedRowHandle = nHandle;
                        if (nHandle == Int32.MinValue)
                        {
                            MyData.CloudPrinterName = String.Empty;
                            MyData.CloudPrinterDeviceID = -1;
                            MyData.CloudPrinterDeviceName = String.Empty;
                            MyData.CloudPrinterGroupID = String.Empty;
                            MyData.CloudPrinterGroupName = String.Empty;
                        }
                    }
                }

                // 프린터 정보가 갱신이 완료되면 프린터를 주기적으로 갱신하도록 변수 변경
                UpdatePeriodicPrinterEvent?.Invoke(true);
            }
        }

        /// <summary>
        /// Same rebuild as in LingualUserControl_DataContextChanged, with one difference. An empty
        /// stored filter becomes the GroupName of the first item whose DisplayGroupName contains
        /// the localized Own text, and falls back to "(ALL_Groups)" if there is none. The timer
        /// calls this while IsEnableGroupFilter is false.
        /// </summary>
        private void CreatePrinterAndUpdateGroupFilter()
        {
            SasClpManager aManager = SasClpManager.GetInstance;
            MyData.CloudPrinterItems = ArrayOfCloudPrinterItem.Create(false);

            String sGroupId = String.Empty;
            String sGroupName = String.Empty;
            SasClpDataPrinter aItemOwnGroup = aManager.Data.Printers.Where(oItem => oItem.IsParentGroup == true).FirstOrDefault();
            if (aItemOwnGroup != null)
            {
                sGroupId = aItemOwnGroup.GroupId;
                sGroupName = aItemOwnGroup.GroupName;
            }
            GroupFilterItems = ArrayOfGroupFilterItem.AddItem(aManager.Data.Printers, sGroupId, sGroupName);
            if (MyData != null && String.IsNullOrEmpty(MyData.CloudPrinterGroupFilter) == true)
            {
                var oGroupFilterItemOwn = GroupFilterItems.Where(oItem => oItem.DisplayGroupName.Contains(GetString(Const.ResourceKeys.GroupFilter.Own))).FirstOrDefault();
                // Clearing first makes the assignment below a change even when it repeats the old
                // value, so the grid filter is applied again.
                MyData.CloudPrinterGroupFilter = string.Empty;
                if (oGroupFilterItemOwn != null)
                {
                    MyData.CloudPrinterGroupFilter = oGroupFilterItemOwn.GroupName; // group id를 name 값으로 변환
                }
                else
                {
                    MyData.CloudPrinterGroupFilter = "(ALL_Groups)";
                }
            }
            else
            {
                // A non-empty stored value goes through the same substring and GroupId fallback as
                // in LingualUserControl_DataContextChanged.
                String sTemp = MyData.CloudPrinterGroupFilter;
                if (GroupFilterItems != null)
                {
                    if ("(ALL_Groups)".Equals(sTemp) == false)
                    {
                        var oGroupFilterItemTemp = GroupFilterItems.Where(oItem => oItem.DisplayGroupName.Contains(sTemp)).FirstOrDefault();
                        if (oGroupFilterItemTemp == null)
                        {
                            var oGroupFilterGroupId = GroupFilterItems.Where(oItem => oItem.GroupId.Contains(this.MyData.CloudPrinterGroupID)).FirstOrDefault();
                            if (oGroupFilterGroupId != null)
                            {
                                sTemp = oGroupFilterGroupId.GroupName; // Group Name으로 변경함.
                            }
                            else
                            {
                                sTemp = "(ALL_Groups)";
                            }
                        }
                    }
                }
                // Same clear-then-set step as above, so MyData_PropertyChanged rebuilds the grid
                // filter even for an unchanged value.
                MyData.CloudPrinterGroupFilter = String.Empty;
                MyData.CloudPrinterGroupFilter = sTemp;
            }
        }

        /// <summary>
        /// Removes the last occurrence of target from source. Example: "Dev(Own_Group)" with
        /// "(Own_Group)" gives LastIndexOf 3, removes 11 characters and leaves "Dev". Null or empty
        /// input, or a target longer than source, returns source unchanged. The target must occur
        /// in source, because LastIndexOf returns -1 otherwise and Remove throws; the only caller
        /// checks with Contains first.
        /// </summary>
        private String RemoveAtLast(String source, String target)
        {
            if (String.IsNullOrEmpty(source) || String.IsNullOrEmpty(target) || source.Length < target.Length)
            {
                return source;
            }

            return source.Remove(source.LastIndexOf(target), target.Length);
        }

        /// <summary>
        /// Picks a status text from the HTTP status in the exception. For example, a SasException
        /// whose ErrorResponse.Status is 503 gives UnconnectedServer with 503, 401 gives
        /// Unauthenticated with 401, and anything below 400 gives UnconnectedNetwork. A null
        /// exception leaves the label unchanged.
        /// </summary>
        private void SetCannnotConnectedToServerMessage(Exception oException)
        {
            if (oException != null)
            {
                int nStatusCode = 0;
                // A SasException without ErrorResponse, a WebException without Response, or any
                // other exception type keeps 0 and is shown as a network error.
                if (oException as SasException != null)
                {
                    nStatusCode = (oException as SasException).ErrorResponse == null ? nStatusCode : (oException as SasException).ErrorResponse.Status;
                }
                else if (oException as System.Net.WebException != null)
                {
                    HttpWebResponse oHttpWebResponse = (HttpWebResponse)(oException as System.Net.WebException).Response;
                    nStatusCode = oHttpWebResponse == null ? nStatusCode : (int)oHttpWebResponse.StatusCode;
                }

                // Status Code가 500대면 Server에서 발생하는 오류
                // Status Code가 400대면 Unauthenticated Error
                // 그 외에는 Network에서 발생하는 오류로 봄
                if (nStatusCode >= 500)
                {
                    // The status code is passed to GetString, which uses it as a format argument
                    // for the text.
                    lblStatus.Content = GetString(Const.ResourceKeys.StatusText.UnconnectedServer, nStatusCode);
                }
                else if (nStatusCode >= 400)
                {
                    lblStatus.Content = GetString(Const.ResourceKeys.StatusText.Unauthenticated, nStatusCode);
                }
                else
                {
                    lblStatus.Content = GetString(Const.ResourceKeys.StatusText.UnconnectedNetwork);
                }
            }
        }

        private void ShowCannotConnectToServerIcon(bool bShow = true)
        {
            imgCannotConnectToServer.Visibility = bShow ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion // Private Methods

        #region Event Handler
        /// <summary>
        /// When the press lands on a row, copies the grid's selected printer into the stored
        /// fields. Presses outside any row give Int32.MinValue and are ignored.
        /// </summary>
        private void gridView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            int nRow = this.gridView.GetRowHandleByMouseEventArgs(e);
            if (nRow != Int32.MinValue)
            {
                this.gridView.GetSelectedItem(out object aSelectItem);

                if (aSelectItem is SasClpDataPrinter)
                {
                    SasClpDataPrinter aPrinterItem = aSelectItem as SasClpDataPrinter;
                    if (aPrinterItem != null)
                    {
                        MyData.CloudPrinterDeviceID = aPrinterItem.DeviceId;
                        MyData.CloudPrinterDeviceName = aPrinterItem.DeviceName;
                        MyData.CloudPrinterName = aPrinterItem.PrinterName;
                        MyData.CloudPrinterGroupID = aPrinterItem.GroupId;
                        MyData.CloudPrinterGroupName = aPrinterItem.GroupName;
                    }
                }
            }
        }

        /// <summary>
        /// Opens the job window for the selected printer's device ID.
        /// </summary>
        private void gridViewPrinterDetailColumn_Click(object sender, RoutedEventArgs e)
        {

            // A false result means the grid has no selection, so there is nothing to open.
            if (this.gridView.GetSelectedItem(out object aSelectItem) == false)
            {

                return;
            }

            SasClpDataPrinter aPrinterItem = aSelectItem as SasClpDataPrinter;
            if (aPrinterItem != null)
            {
                // 프린터 상세 정보 창 열기
                Manager.Print.OpenJobWindow(aPrinterItem.DeviceId);
            }
        }

        /// <summary>
        /// A null new column does nothing; otherwise the sort is applied to _printers itself by the
        /// column's Name.
        /// </summary>
        private void gridView_RequestSort(EnumSortOrder eOldSortOrder, MlGridColumn oOldSortedColumn, EnumSortOrder eNewSortOrder, MlGridColumn oNewSortedColumn)
        {
            if (oNewSortedColumn == null)
            {
                return;
            }
            SortExecute(eNewSortOrder, oNewSortedColumn.Name);
        }

        /// <summary>
        /// Sorts _printers in place, so the list indexes that later reselection maps to row handles
        /// follow the chosen order. Returns true only when the column name is one handled below.
        /// The wait cursor and Begin/EndDataUpdate are undone in finally, even if sorting throws.
        /// </summary>
        private bool SortExecute(EnumSortOrder bAscending, string sSortColumnName)
        {
            bool bResult = false;
            Cursor aSaveCursor = this.Cursor;
            this.Cursor = System.Windows.Input.Cursors.Wait;

            try
            {
                // Holds back grid updates until EndDataUpdate, so the Clear and AddRange below
                // reach the grid as one change.
                this.gridCtrl.BeginDataUpdate();
                List<SasClpDataPrinter> aModifyPrinters = null;
                IOrderedEnumerable<SasClpDataPrinter> aSortedPrinters = null;

                // Keys are column Name values. Any other name leaves aSortedPrinters null, so the
                // list stays unchanged and false is returned.
                switch (sSortColumnName)
                {
                    case "grdColDeviceId":
                        {
                            if (bAscending == EnumSortOrder.Ascending)
                            {
                                aSortedPrinters = _printers.OrderBy(oSortItem => oSortItem.DeviceId);
                            }
                            else
                            {
                                aSortedPrinters = _printers.OrderByDescending(oSortItem => oSortItem.DeviceId);
                            }
                            break;
                        }

                    case "grdColPrinterName":
                        {
                            if (bAscending == EnumSortOrder.Ascending)
                            {
                                aSortedPrinters = _printers.OrderBy(oSortItem => oSortItem.PrinterName);
                            }
                            else
                            {
                                aSortedPrinters = _printers.OrderByDescending(oSortItem => oSortItem.PrinterName);
                            }
                            break;
                        }

                    case "grdColDeviceName":
                        {
                            if (bAscending == EnumSortOrder.Ascending)
                            {
                                aSortedPrinters = _printers.OrderBy(oSortItem => oSortItem.DeviceName);
                            }
                            else
                            {
                                aSortedPrinters = _printers.OrderByDescending(oSortItem => oSortItem.DeviceName);
                            }
                            break;
                        }
                    case "grdColGroupName":
                        {
                            if (bAscending == EnumSortOrder.Ascending)
                            {
                                aSortedPrinters = _printers.OrderBy(oSortItem => oSortItem.GroupName);
                            }
                            else
                            {
                                aSortedPrinters = _printers.OrderByDescending(oSortItem => oSortItem.GroupName);
                            }
                            break;
                        }
                    case "grdColStatus":
                        {
                            if (bAscending == EnumSortOrder.Ascending)
                            {
                                aSortedPrinters = _printers.OrderBy(oSortItem => oSortItem.Status);
                            }
                            else
                            {
                                aSortedPrinters = _printers.OrderByDescending(oSortItem => oSortItem.Status);
                            }
                            break;
                        }

                    case "grdColDeviceSerialNo":
                        {
                            if (bAscending == EnumSortOrder.Ascending)
                            {
                                aSortedPrinters = _printers.OrderBy(oSortItem => oSortItem.DeviceSerialNo);
                            }
                            else
                            {
                                aSortedPrinters = _printers.OrderByDescending(oSortItem => oSortItem.DeviceSerialNo);
                            }
                            break;
                        }
                }

                if (aSortedPrinters != null)
                {
                    // ToList must run before Clear: OrderBy is lazy over _printers, so clearing
                    // first would leave nothing to sort.
                    aModifyPrinters = aSortedPrinters.ToList();
                    _printers.Clear();
                    _printers.AddRange(aModifyPrinters);
                    bResult = true;
                }
            }
            finally
            {
                this.gridCtrl.EndDataUpdate();
                this.Cursor = aSaveCursor;
            }
            return bResult;

        }

        #endregion // Event Handler

        /// <summary>
        /// Turns the stored group filter into a grid FilterString. Example: "(ALL_Groups)" becomes
        /// empty and gives "[GroupName] = ". "Dev(Own_Group)" becomes "Dev" and gives "[GroupName]
        /// = 'Dev'". A plain "Dev" gives "[GroupName] = 'Dev'".
        /// </summary>
        private void MyData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CloudPrinterGroupFilter")
            {
                SelectPrinterParam myData = null;
                if (sender is SelectPrinterParam)
                {
                    myData = sender as SelectPrinterParam;
                }
                if (myData != null && gridCtrl != null)
                {
                    var gridFilterStringTarget = "(ALL_Groups)";
                    var gridFilterStringTargetOwn = "(Own_Group)";
                    String gridFilterString = String.IsNullOrEmpty(myData.CloudPrinterGroupFilter) == false && myData.CloudPrinterGroupFilter.Equals(gridFilterStringTarget) ? String.Empty : myData.CloudPrinterGroupFilter;
                    // RemoveAtLast is only called when the marker is present, so its LastIndexOf
                    // never returns -1 here.
                    gridFilterString = String.IsNullOrEmpty(gridFilterString) == false && gridFilterString.Contains(gridFilterStringTargetOwn) == true ? RemoveAtLast(gridFilterString, gridFilterStringTargetOwn) : gridFilterString; // Own Group Name에서 "(Own_Group)" 문자열 삭제
                    gridFilterString = String.IsNullOrEmpty(gridFilterString) == false ? String.Format("'{0}'", gridFilterString) : gridFilterString;
                    // An empty value gives "[GroupName] = ", which TimerProc_GridRefresh treats as
                    // no filter.
                    this.gridCtrl.FilterString = String.Format("[GroupName] = {0}", gridFilterString);
                }
            }
        }

        // Group filter 변경시 선택된 프린터가 없으면 프린터 선택을 초기화함
        private void drpGroupFilter_Updated(object sender, EventArgs e)
        {
            // A new filter that hides the selected row leaves no selected item. The stored printer
            // is then reset to empty, with DeviceID -1, so it does not name a printer the user can
            // no longer see.
            this.gridView.GetSelectedItem(out object aSelectItem);
            if (aSelectItem == null)
            {
                this.gridView.ClearSelection();
                this.gridView.SelectRow(Int32.MinValue);
                this.gridView.FocusedRowHandle = Int32.MinValue;

                MyData.CloudPrinterName = String.Empty;
                MyData.CloudPrinterDeviceID = -1;
                MyData.CloudPrinterDeviceName = String.Empty;
                MyData.CloudPrinterGroupID = String.Empty;
                MyData.CloudPrinterGroupName = String.Empty;
            }
        }

        /// <summary>
        /// Keys into the string dictionaries merged in the constructor, read through GetString. The
        /// UnconnectedServer and Unauthenticated texts take the HTTP status code as a format
        /// argument.
        /// </summary>
        private class Const
        {
            public struct ResourceKeys
            {
                public struct GroupFilter
                {
                    public const string All = "GroupFilterItemAll.Content";
                    public const string Own = "GroupFilterItemOwn.Content";
                }

                public struct MessageBoxText
                {
                    public const string W_NotSelected = "MessageBoxText.W_NotSelected";
                }

                public struct StatusText
                {
                    public const string SasStart = "StatusBar.SasStart";
                    public const string GetttingPrinter = "StatusBar.GetttingPrinter";
                    public const string GetttingPrinterDetail = "StatusBar.GetttingPrinterDetail";
                    public const string Completed = "StatusBar.Completed";
                    public const string UnconnectedNetwork = "StatusBar.UnconnectedNetwork";
                    public const string UnconnectedServer = "StatusBar.UnconnectedServer";
                    public const string Unauthenticated = "StatusBar.Unauthenticated";
                }
            }
        }
    }
}
