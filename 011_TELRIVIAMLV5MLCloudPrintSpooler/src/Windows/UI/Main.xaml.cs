/*
 * Shows the cloud printer list and keeps it current. Printers are fetched through the shared
 * SasClpManager singleton, and the window polls that singleton's progress flags. RefreshPrinters
 * stops the one-minute periodic timer, starts the fetch and starts the one-second grid timer. On
 * each tick, TimerProc_GridRefresh copies the fetched data into the grid's backing list and
 * updates the status bar. When the list and detail fetches are both finished, it stops itself,
 * saves a printer snapshot if there was no error, and restarts the periodic timer. The window also
 * handles WM_COPYDATA messages and sorts the backing list itself when a column header asks for it.
 */
using DevExpress.Xpf.Core;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.CloudPrinter;
using TELRIVIA.MLV5.Common.CloudPrinter.Data;
using TELRIVIA.MLV5.Common.Log;
using TELRIVIA.MLV5.Common.Transfer;
using TELRIVIA.MLV5.Common.Transfer.Sas;
using TELRIVIA.MLV5.Controls;
using static TELRIVIA.MLV5.MLCloudPrintSpooler.Manager;
using TELRIVIA.MLV5.MLCloudPrintSpooler.Windows.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;

namespace TELRIVIA.MLV5.MLCloudPrintSpooler.Windows.UI
{
    public partial class Main : ThemedWindow
    {
        #region Fields

        /// <summary>
        /// Lets the group filter dropdown bind to its items. The value is null until the
        /// constructor sets the default item list, and the grid timer replaces it after each fetch.
        /// </summary>
        public static readonly DependencyProperty GroupFilterItemsProperty =
            DependencyProperty.Register("GroupFilterItems", typeof(ArrayOfGroupFilterItem), typeof(Main), new PropertyMetadata(null));

        /// <summary>
        /// Created with a reference to this window and used as its DataContext. It supplies
        /// RefreshCommand and the group filter state, and it raises SASAPIStatusChanged.
        /// </summary>
        private MainViewModel _viewModel;
        /// <summary>
        /// Polls the manager once a second while a fetch is running. Its IsEnabled value also
        /// serves as the "fetch in progress" flag read by IsGridRefresh and IsCanPeriodicUpdate.
        /// The timer is created in Loaded, so it is null before that.
        /// </summary>
        private DispatcherTimer _timerGridRefresh = null;
        /// <summary>
        /// Starts a printer re-fetch with bUpdate true once a minute. RefreshPrinters and
        /// RefreshJobs stop it, and the grid timer restarts it when a fetch is complete.
        /// </summary>
        private DispatcherTimer _timerPeriodicUpdate = null;

        /// <summary>
        /// Serves as the grid's ItemsSource and is always changed in place with Clear and AddRange,
        /// so the same instance stays bound. Being a plain List, it raises no change events, so the
        /// grid only shows changes after RefreshData or EndDataUpdate.
        /// </summary>
        private List<SasClpDataPrinter> _printers = new List<SasClpDataPrinter>();
        /// <summary>
        /// The periodic tick clears this flag before it asks for a refresh, and the grid timer sets
        /// it again once the fetch completes. While it is false, further periodic ticks start
        /// nothing.
        /// </summary>
        private bool _canPeriodicUpdate = true;

        #endregion

        #region Constructor

        public Main()
        {
            // Must run first, because the constructor uses named controls such as drpGroupFilter
            // right after it.
            InitializeComponent();

            // The view model gets this window so its commands can act on the grid and the status.
            _viewModel = new MainViewModel(this);
            DataContext = _viewModel;

            //-- スレッドID.
            _viewModel.ThreadId = Manager.App.GetSasThreadIDPrefix() +
                                  Manager.App.SasThreadIDCharacter;

            //-- ソフトウェア名.
            SasClpManager.GetInstance.SoftwareName = Common.Transfer.StaticConst.SOFTWARENAME;

            //-- フィルター初期化.
            this.GroupFilterItems = ArrayOfGroupFilterItem.CreateDefaultItem(null);
            drpGroupFilter.DisplayMember = "DisplayGroupName";
            drpGroupFilter.ValueMember = "GroupName";

            //-- 前回のアクセスで取得したフィルターを設定する.
            string sErrCode;
            // The error code is not checked here. Only a non-null LastGroupFilter is used, to
            // restore the previous selection.
            Manager.App.LoadLastGroupFilter(out sErrCode);
            if (Manager.App.LastGroupFilter != null)
            {
                _viewModel.GroupFilterValue = Manager.App.LastGroupFilter.GroupName;
            }

            // The view model's status notifications go to SASAPI_StatusChanged, which re-evaluates
            // commands in this window and in the job windows.
            _viewModel.SASAPIStatusChanged += new MainViewModel.SASAPIStatusChangedEventHandler(SASAPI_StatusChanged);

            //-- ウィンドウのタイトルを設定する.
            this.Title = GetResourceString("Title.Main");
        }

        #endregion

        #region Events

        #endregion

        #region Accessors
        public ArrayOfGroupFilterItem GroupFilterItems
        {
            // Reads the dependency property, so bindings on the dropdown see each value that is
            // assigned.
            get { return (ArrayOfGroupFilterItem)this.GetValue(GroupFilterItemsProperty); }
            // The setter is private, so only this window replaces the filter list: the constructor
            // sets the default, and the grid timer rebuilds it from fetched printers.
            private set { SetValue(GroupFilterItemsProperty, value); }
        }
        #endregion

        #region Methods
        /// <summary>
        /// SourceInitialized is the first point at which the HWND exists. Hooking here means
        /// WM_COPYDATA arrives even while the window has never been shown or is hidden.
        /// </summary>
        private void ThemedWindow_SourceInitialized(object sender, EventArgs e)
        {
            //-- ウィンドウメッセージ（非表示のままでも受ける）.
            HwndSource hwndSource = PresentationSource.FromVisual(this) as HwndSource;
            if (hwndSource != null)
            {
                // Every window message for this HWND now passes through WndProc before WPF handles
                // it.
                hwndSource.AddHook(WndProc);
            }
        }

        /// <summary>
        /// The timers are created here rather than in the constructor, and the first printer fetch
        /// starts once the grid is loaded.
        /// </summary>
        private void ThemedWindow_Loaded(object sender, RoutedEventArgs e)
        {
            //-- タイマー初期化.
            _timerGridRefresh = new DispatcherTimer();
            // One-second poll of the fetch progress flags.
            _timerGridRefresh.Interval = new TimeSpan(0, 0, 1); // 1sec.
            _timerGridRefresh.Tick += new EventHandler(TimerProc_GridRefresh);

            _timerPeriodicUpdate = new DispatcherTimer();
            // One-minute interval between automatic re-fetches.
            _timerPeriodicUpdate.Interval = new TimeSpan(0, 1, 0); // 1min.
            _timerPeriodicUpdate.Tick += new EventHandler(TimerProc_PeriodicUpdate);

            // The progress bar stays hidden until a fetch reports progress.
            StatusProgressBar.IsVisible = false;

            //-- 出力先のデータソースを登録する.
            //-- ※ コントロールの作成直後にセットしないとダメ.
            gridCtrl.ItemsSource = _printers;

            // Builds the thread id the same way as the constructor: the prefix followed by the
            // thread id character.
            string sThreadId = string.Concat(Manager.App.GetSasThreadIDPrefix(), Manager.App.SasThreadIDCharacter);
            // The first fetch passes bUpdate as false. Only the periodic timer passes true.
            RefreshPrinters(sThreadId);
        }

        /// <summary>
        /// While a job window is open or the tray icon is visible, closing the window only hides
        /// it. The window object and its message hook stay alive, and a later "mwo" message can
        /// show it again.
        /// </summary>
        private void ThemedWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (Job.IsJobWindowVisible || Manager.App.TaskTrayIcon.IsVisible)
            {
                e.Cancel = true;
                this.Hide();
            }

            // The timers are stopped and the filter is saved whether the close was cancelled or
            // not. A later RefreshPrinters starts the grid timer again, and completion restarts
            // the periodic timer.
            if (_timerGridRefresh != null) { _timerGridRefresh.Stop(); }
            if (_timerPeriodicUpdate != null) { _timerPeriodicUpdate.Stop(); }
            // Saves Manager.App.LastGroupFilter, which drpGroupFilter_EditValueChanged keeps up to
            // date.
            Manager.App.SaveLastGroupFilter();
        }

        private void dxrMainWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only a bare F5 (no Ctrl, Shift or Alt) triggers a refresh. It goes through
            // RefreshCommand, so the command's CanExecute rules still apply.
            Key Key = e.Key;
            // All keys other than F5 leave the handler at once.
            if (Key != Key.F5) { return; }
            if ((Key.F5 == Key) && (Keyboard.Modifiers == 0))
            {
                // Takes the command from DataContext rather than from _viewModel.
                System.Windows.Input.ICommand cmd = (this.DataContext as MainViewModel).RefreshCommand;
                //--実行できる場合は実行する.
                if ((cmd != null) && cmd.CanExecute(this))
                {
                    // Runs only when CanExecute allows it, for example not while the command is
                    // disabled.
                    cmd.Execute(this);
                }
            }
        }

        /// <summary>
        /// [gridCtrl]の情報を更新中かを返します.
        /// </summary>
        public bool IsGridRefresh
        {
            // Reports whether a printer or job fetch is being polled.
            get
            {
                // Before Loaded has created the timer, no fetch can be running.
                if (_timerGridRefresh == null)
                {
                    return false;
                }
                // True from the start in RefreshPrinters or RefreshJobs until a tick sees both the
                // list and detail fetches finished.
                return _timerGridRefresh.IsEnabled;
            }
        }

        /// <summary>
        /// 定期的な情報更新可能判定を返します.
        /// </summary>
        /// <returns>定期的な情報更新可能判定</returns>
        public bool IsCanPeriodicUpdate
        {
            // A periodic re-fetch may start only when no grid poll is running (or the timer does
            // not exist yet) and the previous periodic request has completed.
            get
            {
                //-- 情報取得、情報更新中の場合、定期的な情報更新ができない状態とする.
                if ((_timerGridRefresh == null ||
                   _timerGridRefresh.IsEnabled == false) &&
                   _canPeriodicUpdate == true)
                {
                    // Both conditions hold, so a periodic re-fetch may start.
                    return true;
                }
                // A poll is running or a periodic request is still open.
                return false;
            }
        }

        /// <summary>
        /// クラウドプリンター一覧の情報を再取得する.
        /// </summary>
        /// <param name="sThreadId">スレッドID</param>
        /// <param name="bUpdate">更新フラグ</param>
        public void RefreshPrinters(string sThreadId, bool bUpdate = false)
        {
            // Every fetch goes through the one shared manager instance, whose flags the grid timer
            // polls.
            SasClpManager oSasClpManager = SasClpManager.GetInstance;
            // No new fetch starts while an earlier one has not finished.
            if (oSasClpManager.IsSasAccessFinish == false)
            {
                return;
            }

            // Nothing is fetched while the main window is hidden, so periodic ticks do nothing
            // then.
            if (Manager.Window.IsMainVisible == false)
            {
                return;
            }

            //-- SAS_APIセグメントメッセージを発信する.
            SASAPI_StatusChanged();

            // Shows the start text with the progress bar and without the error icon.
            StatusBarRefresh_Resource(Const.ResourceKeys.StatusText.SasStart, true, false);

            //--　定期的な情報更新をストップする.
            _timerPeriodicUpdate.Stop();

            //-- クラウドプリンターを取得.
            oSasClpManager.GetPrinters(sThreadId, bUpdate, false);

            // Starting the grid timer sets IsGridRefresh to true, which blocks periodic updates
            // until the fetch completes.
            _timerGridRefresh.Start();

            //-- ボタン類の変更.
            _viewModel.IsEnableGroupFilter = false;
            // The filter stays disabled until the grid timer re-enables it. The Refresh command is
            // re-evaluated because a fetch is now running.
            _viewModel.RefreshCommand.UpdateCanExecute();
        }

        /// <summary>
        /// クラウドプリントジョブ一覧の情報を再取得する.
        /// </summary>
        /// <param name="threadId">スレッドID</param>
        /// <param name="deviceId">デバイスID</param>
        public void RefreshJobs(string threadId, int deviceId)
        {
            // Same pattern as RefreshPrinters, except the job fetch is tracked per device. There
            // is no check on the main window's visibility.
            SasClpManager oSasClpManager = SasClpManager.GetInstance;
            // Nothing happens while this device's earlier job fetch is unfinished.
            if (oSasClpManager.SasJobAccessFinish(deviceId) == false)
            {
                return;
            }

            //-- SAS_APIセグメントメッセージを発信する.
            SASAPI_StatusChanged();

            // Uses the same start text as a printer fetch.
            StatusBarRefresh_Resource(Const.ResourceKeys.StatusText.SasStart, true, false);

            //--　定期的な情報更新をストップする.
            _timerPeriodicUpdate.Stop();

            //-- クラウドプリントジョブを取得.
            oSasClpManager.GetPrinterJobs(threadId, deviceId, true);

            // The same tick handler runs. It watches the printer list and detail flags, not any
            // job flag.
            _timerGridRefresh.Start();
        }

        /// <summary>
        /// based-Resourceから、指定キーの文字列を返す.
        /// </summary>
        /// <param name="sKey">Resourceのキー</param>
        /// <returns></returns>
        public string GetResourceString(string sKey)
        {
            // FindResource throws when the key is missing. The "as string" cast yields null for a
            // resource that is not a string. StatusBarRefresh_Resource catches these lookup
            // failures.
            return LibString.ConvertEscapeSequence(FindResource(sKey) as string);
        }

        /// <summary>
        /// メニュー、ボタンの有効/無効状態を更新する.
        /// </summary>
        private void SASAPI_StatusChanged()
        {
            //-- 本体、ジョブ共に再検索する.
            _viewModel.AllCommandCanExecute();
            // Command state is re-evaluated in both the main window and the job windows.
            Job.UpdateJobWindowAllCommandCanExecute();
        }

        /// <summary>
        /// WindowProc.
        /// </summary>
        /// <param name="hwnd">ウィンドウハンドル</param>
        /// <param name="msg">ウィンドウメッセージ</param>
        /// <param name="wParam">ウェルドウメッセージwParam</param>
        /// <param name="lParam">ウェルドウメッセージlParam</param>
        /// <param name="handled">処理の成否</param>
        /// <returns></returns>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Only WM_COPYDATA is handled. Every other message returns zero and is left to WPF.
            if (msg == App.Manager.WM_COPYDATA)
            {
                // The payload is read only when wParam is zero.
                if (wParam == IntPtr.Zero)
                {
                    // lParam is copied into COPYDATASTRUCT, and the command text is in lpData.
                    COPYDATASTRUCT cds = (COPYDATASTRUCT)System.Runtime.InteropServices.Marshal.PtrToStructure(lParam, typeof(COPYDATASTRUCT));
                    if (string.IsNullOrWhiteSpace(cds.lpData))
                    {
                        // An empty or whitespace payload is ignored.
                        return IntPtr.Zero;
                    }

                    // Prefixes are matched without regard to case. "mwo" shows the window if it is
                    // hidden, restores it to normal state, activates it and starts a printer
                    // fetch.
                    if (cds.lpData.StartsWith("mwo", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Normal state is restored only when the window was hidden. A window that
                        // is already visible is just activated.
                        if (Manager.Window.IsMainVisible == false)
                        {
                            Manager.Window.ShowMain();
                            Manager.Window.Main.WindowState = WindowState.Normal;
                        }
                        Manager.Window.Main.Activate();

                        string sThreadId = string.Concat(Manager.App.GetSasThreadIDPrefix(), Manager.App.SasThreadIDCharacter);
                        // This fetch passes bUpdate as false, like the initial load.
                        RefreshPrinters(sThreadId);
                    }
                    else if (cds.lpData.StartsWith("/jw", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Manager.App parses the device id and device name out of the same payload
                        // string.
                        int DeviceId = Manager.App.GetDeviceIdArg(cds.lpData);
                        string DeviceName = Manager.App.GetDeviceNameArg(cds.lpData);

                        Job.ShowJobWindow(DeviceId, DeviceName);
                    }
                    else if (cds.lpData.StartsWith("/ti", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Before Loaded, a tray payload is ignored.
                        if (this.IsLoaded == false) { return IntPtr.Zero; }
                        // Manager.App parses the tray payload into TasktrayPrintData, which then
                        // feeds the tray icon's new printer menu.
                        TasktrayPrintData oTasktrayPrintData = Manager.App.GetTasktrayArg(cds.lpData);
                        Manager.App.TaskTrayIcon.SetNewPrinterMenu(oTasktrayPrintData);
                    }
                }
                // Any WM_COPYDATA message returns lParam to the sender, whichever branch ran.
                return lParam;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// The checks below run in order, so a later matching state overwrites an earlier status.
        /// For example, while the list is still loading, only the "getting printer" text applies.
        /// Once the list and details are both done, the completion branch decides the text.
        /// </summary>
        private void TimerProc_GridRefresh(object sender, EventArgs e)
        {
            SasClpManager oSasClpManager = SasClpManager.GetInstance;

            bool bGridDataRefresh = false;
            Exception ex = null;
            string status = "";

            bool bProgressVisible = false;
            bool bIconVisible = false;
            bool bPeriodicUpdateStart = false;

            //-- キャッシュ取得中・・・.
            if (oSasClpManager.IsCacheAccessFinish == true)
            {
                // Finished cache data is shown even before the server fetch has finished.
                bGridDataRefresh = true;
            }

            //-- プリンター一覧取得中・・・.
            if (oSasClpManager.IsSasPrinterListAccessFinish == false)
            {
                // While the list is loading, the progress bar is shown, but existing rows are not
                // re-merged (see below).
                bGridDataRefresh = true;
                bProgressVisible = true;
                status = GetResourceString(Const.ResourceKeys.StatusText.GetttingPrinter);
            }

            //-- プリンター詳細情報取得中・・・.
            if (oSasClpManager.IsSasPrinterListAccessFinish == true &&
                oSasClpManager.IsSasPrinterDetailAccessFinish == false)
            {
                // The list has arrived but the details are still loading, so the rows are merged
                // and progress is still shown.
                bGridDataRefresh = true;
                bProgressVisible = true;
                status = GetResourceString(Const.ResourceKeys.StatusText.GetttingPrinterDetail);
            }

            //-- 情報取得完了・・・.
            if (oSasClpManager.IsSasPrinterListAccessFinish == true &&
                oSasClpManager.IsSasPrinterDetailAccessFinish == true)
            {
                //--　グリッド更新タイマーをストップする.
                _timerGridRefresh.Stop();
                // This tick is the last in the run, because the timer was stopped just before it.
                bGridDataRefresh = true;

                // A non-null exception from the manager marks the whole fetch as failed.
                ex = oSasClpManager.GetSasAccessException;
                bProgressVisible = false;
                if (ex != null)
                {
                    // A value of 0 means no HTTP status was found, for example when a WebException
                    // has no response.
                    int status_code = 0;
                    SasException sasex = ex as SasException;
                    if (sasex != null)
                    {
                        // A SasException takes its status from ErrorResponse when one is present.
                        status_code = sasex.ErrorResponse != null ? sasex.ErrorResponse.Status : status_code;
                    }
                    else
                    {
                        WebException webex = ex as WebException;
                        if (webex != null)
                        {
                            HttpWebResponse res = (HttpWebResponse)webex.Response;
                            // A WebException takes its status from the HTTP response when the
                            // server sent one.
                            status_code = res != null ? (int)res.StatusCode : status_code;
                        }
                    }

                    // For example, 503 gives the unconnected-server text formatted with 503, 401
                    // gives the unauthenticated text with 401, and 0 gives the unconnected-network
                    // text.
                    if (status_code >= 500)
                    {
                        //-- change status text.
                        status = string.Format(GetResourceString(Const.ResourceKeys.StatusText.UnconnectedServer), status_code);
                    }
                    else if (status_code >= 400)
                    {
                        status = string.Format(GetResourceString(Const.ResourceKeys.StatusText.Unauthenticated), status_code);
                    }
                    else
                    {
                        //-- change status text.
                        status = GetResourceString(Const.ResourceKeys.StatusText.UnconnectedNetwork);
                    }

                    // The error icon is shown only in this failure branch.
                    bIconVisible = true;
                }
                else
                {
                    //-- change status text.
                    status = GetResourceString(Const.ResourceKeys.StatusText.Completed);
                }

                //-- フォーカス行を選択し直す.
                int focusedRowHandle = gridView.FocusedRowHandle;
                // The focused row is selected again after new data arrives, so the selection and
                // the focus point at the same row.
                if (focusedRowHandle != DevExpress.Xpf.Grid.GridControl.InvalidRowHandle)
                {
                    // Clearing first leaves only the focused row selected.
                    gridView.ClearSelection();
                    gridView.SelectRow(focusedRowHandle);
                    gridView.FocusedRowHandle = focusedRowHandle;
                }

                // The snapshot is saved only after a successful fetch, so a failure keeps the
                // previous saved list.
                if (ex == null)
                {
                    //-- 最低限の情報を保存する.
                    SASPrinterListInfo sASPrinterListInfo = new SASPrinterListInfo();
                    // Each fetched printer is copied field by field into a PrinterListItem.
                    foreach (var item in oSasClpManager.Data.Printers)
                    {
                        PrinterListItem printerListItem = new PrinterListItem
                        {
                            DeviceId = item.DeviceId,
                            PrinterName = item.PrinterName,
                            DeviceName = item.DeviceName,
                            DeviceSerialNo = item.DeviceSerialNo,
                            GroupName = item.GroupName,
                            Status = item.Status,
                            JobNum = item.JobNum,
                            GroupId = item.GroupId,
                            LoginId = item.LoginId,
                            LastLoginAt = item.LastLoginAt,
                            PauseStatus = item.PauseStatus,
                            DeviceStatus = item.DeviceStatus,
                            IsParentGroup = item.IsParentGroup,
                        };
                        sASPrinterListInfo.PrinterList.Add(printerListItem);
                    }
                    // Save is called with false.
                    sASPrinterListInfo.Save(false);
                }

                //-- SAS_APIセグメントメッセージを発信する.
                SASAPI_StatusChanged();
                // Clearing the periodic block here lets the next one-minute tick fetch again.
                _canPeriodicUpdate = true;

                // The periodic timer is started at the end of the handler, after the grid and
                // status have been updated.
                bPeriodicUpdateStart = true;
            }

            // The table shows how the cache and the fetched data decide the list content. The
            // merge below keeps existing row order so the grid's scroll position is not lost.
            if (bGridDataRefresh == true)
            {
                //-- [cache avalable status]
                //--  cache  : data   : result
                //--  [none] : [has]  : list data
                //--  [has ] : [none] : empty list
                //--  [has ] : [has]  : list data
                //--  [none] : [none] : empty list
                List<SasClpDataPrinter> latestPrinters = oSasClpManager.Data.Printers;

                //-- 起動直後は、キャッシュの情報を表示する.
                //-- リストが空の場合も更新する.
                if (_printers.Count == 0)
                {
                    // When the list is empty (first display or after an empty result), it simply
                    // takes whatever the manager holds now, cached or fetched.
                    _printers.Clear();
                    _printers.AddRange(latestPrinters);
                }
                else
                {
                    //-- ※ ObservableCollectionは、AddRangeメソッドがないのでListで更新する.
                    if (oSasClpManager.IsSasPrinterListAccessFinish == true)
                    {
                        // Rows are merged only once the list fetch is finished. While it is
                        // running, the current rows are left unchanged.
                        List<SasClpDataPrinter> tmpPrinters = new List<SasClpDataPrinter>();

                        //-- スクロール状態を保持しつつ情報更新する.
                        //-- ※ Clearして再表示ではスクロール状態が戻る.
                        for (int i = 0; i < _printers.Count; i++)
                        {
                            // For each current row in its current order, the fetched printer with
                            // the same DeviceId is found. Current rows with no match are dropped.
                            SasClpDataPrinter TmpPrinter = _printers[i];
                            foreach(var LatestPrinter in latestPrinters)
                            {
                                if (TmpPrinter.DeviceId == LatestPrinter.DeviceId)
                                {
                                    // If the current entry differs from the fetched one, the
                                    // fetched object takes the row's place. Otherwise the current
                                    // entry is kept.
                                    if (TmpPrinter != LatestPrinter)
                                    {
                                        tmpPrinters.Add(LatestPrinter);
                                    }
                                    else
                                    {
                                        tmpPrinters.Add(TmpPrinter);
                                    }
                                    break;
                                }
                            }
                        }

                        //-- スクロールで見えていない追加分を足す.
                        foreach (var LatestPrinter in latestPrinters)
                        {
                            // Fetched printers not yet placed are appended. For example, current
                            // rows [id 1, id 2] and fetched [id 2, id 3] give [id 2, id 3].
                            if (tmpPrinters.Contains(LatestPrinter) == false)
                            {
                                tmpPrinters.Add(LatestPrinter);
                            }
                        }

                        // Changes the bound list in place so the grid keeps the same ItemsSource.
                        _printers.Clear();
                        _printers.AddRange(tmpPrinters);
                    }
                }

                // Needed because a List raises no change notifications.
                gridCtrl.RefreshData();

                string GroupId = string.Empty;
                string GroupName = string.Empty;
                // The first printer marked as parent group supplies the group id and name for the
                // filter. If there is none, both stay empty strings.
                var parentGroup = latestPrinters.Where(oItem => oItem.IsParentGroup == true).FirstOrDefault();
                if (parentGroup != null)
                {
                    GroupId = parentGroup.GroupId;
                    GroupName = parentGroup.GroupName;
                }

                //--フィルター再設定.
                this.GroupFilterItems = ArrayOfGroupFilterItem.AddItem(latestPrinters, GroupId, GroupName);

                // Re-enables the filter that RefreshPrinters disabled.
                _viewModel.IsEnableGroupFilter = true;

                // With no rows, every column's sort symbol is cleared.
                if (_printers.Count <= 0)
                {
                    //--すべての列ソート変更.
                    gridView.AllClearMlSortSymbol();
                }
            }

            // The status bar changes only when a status was set. A tick where only the cache is
            // ready leaves the previous text.
            if (!string.IsNullOrEmpty(status))
            {
                StatusBarRefresh_Text(status, bProgressVisible, bIconVisible);
            }

            //-- 定期的な情報更新をスタートする.
            if (bPeriodicUpdateStart)
            {
                // Periodic updates resume only after a completed fetch.
                _timerPeriodicUpdate.Start();
            }
        }

        /// <summary>
        /// Runs once a minute but acts only when IsCanPeriodicUpdate allows it.
        /// </summary>
        private void TimerProc_PeriodicUpdate(object sender, EventArgs e)
        {
            //-- 再取得前の状態を確認し再取得する.
            if (IsCanPeriodicUpdate)
            {
                // Cleared before the request so that further ticks wait until the grid timer
                // reports completion.
                _canPeriodicUpdate = false;
                string sThreadId = string.Concat(Manager.App.GetSasThreadIDPrefix(), Manager.App.SasThreadIDCharacter);
                // Passes bUpdate as true, which only periodic re-fetches do.
                RefreshPrinters(sThreadId, true);
            }
        }

        /// <summary>
        /// ステータスバーを更新する (Resource指定).
        /// </summary>
        private void StatusBarRefresh_Resource(string resource, bool progressVisible, bool iconVisible)
        {
            // If the lookup throws, the text stays empty. The finally block still updates the
            // status bar, so a missing key shows a blank status instead of failing.
            string resourceText = "";
            try
            {
                resourceText = GetResourceString(resource);
            }
            catch { }
            finally
            {
                StatusBarRefresh_Text(resourceText, progressVisible, iconVisible);
            }
        }

        /// <summary>
        /// ステータスバーを更新する.
        /// </summary>
        private void StatusBarRefresh_Text(string text, bool progressVisible, bool iconVisible)
        {
            // Sets the text and both indicators together in one call, so they always match.
            StatusText.Content = text;
            StatusProgressBar.IsVisible = progressVisible;
            StatusIcon.IsVisible = iconVisible;
        }

        /// <summary>
        /// Double-clicks on headers, the indicator column, borders, paths or layout grids are
        /// ignored. Only other elements, such as cells, open the job window for the grid's current
        /// row.
        /// </summary>
        private void gridView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var element = e.MouseDevice.DirectlyOver as FrameworkElement;
            if ((element is DevExpress.Xpf.Grid.GridColumnHeader) ||
                (element is DevExpress.Xpf.Grid.IndicatorColumnHeader) ||
                (element is DevExpress.Xpf.Core.DXBorder) ||
                (element is System.Windows.Shapes.Path) ||
                (element is System.Windows.Controls.Grid))
            {
                return;
            }

            // Casts DataContext to MainViewModel and does nothing when the cast fails.
            MainViewModel vm = this.DataContext as MainViewModel;
            if (vm != null)
            {
                vm.ShowJobsWindow(gridCtrl);
            }
        }

        /// <summary>
        /// The window sorts the rows itself. It is called with the old and new sort states, and
        /// only the new ones are used.
        /// </summary>
        private void gridView_RequestSort(EnumSortOrder eOldSortOrder, MlGridColumn oOldSortedColumn, EnumSortOrder eNewSortOrder, MlGridColumn oNewSortedColumn)
        {
            // If no new sort column is given, nothing is sorted.
            if (oNewSortedColumn == null) { return; }
            SortExecute(eNewSortOrder, oNewSortedColumn.Name);
        }

        /// <summary>
        /// Reorders _printers in place and returns true only when the column name matched a case
        /// below. Any other name leaves the order unchanged and returns false.
        /// </summary>
        private bool SortExecute(EnumSortOrder bAscending, string sSortColumnName)
        {
            const bool NG = false;
            const bool OK = true;

            bool bSortResult = NG;
            // The previous cursor is saved so the finally block can restore it even if sorting
            // throws.
            Cursor cursor = this.Cursor;
            this.Cursor = Cursors.Wait;
            try
            {
                //-- 画面描画を中止して要求をキューに入れておく.
                //-- EndDataUpdate()を呼ぶまで抑止する.
                gridCtrl.BeginDataUpdate();

                //--ソート前の一時領域を作る.
                List<SasClpDataPrinter> SortData = null;

                //--ソートする.
                switch (sSortColumnName)
                {
                // The cases compare against nameof of the column fields, so each column's Name
                // must equal its field name for a match.
                case nameof(this.grdColDeviceId):
                    if (bAscending == EnumSortOrder.Ascending)
                    {
                        SortData = _printers.OrderBy(oSortItem => oSortItem.DeviceId).ToList();
                    }
                    else
                    {
                        SortData = _printers.OrderByDescending(oSortItem => oSortItem.DeviceId).ToList();
                    }
                    break;

                case nameof(this.grdColPrinterName):
                    if (bAscending == EnumSortOrder.Ascending)
                    {
                        SortData = _printers.OrderBy(oSortItem => oSortItem.PrinterName).ToList();
                    }
                    else
                    {
                        SortData = _printers.OrderByDescending(oSortItem => oSortItem.PrinterName).ToList();
                    }
                    break;

                case nameof(this.grdColDeviceName):
                    if (bAscending == EnumSortOrder.Ascending)
                    {
                        SortData = _printers.OrderBy(oSortItem => oSortItem.DeviceName).ToList();
                    }
                    else
                    {
                        SortData = _printers.OrderByDescending(oSortItem => oSortItem.DeviceName).ToList();
                    }
                    break;

                case nameof(this.grdColDeviceSerialNo):
                    if (bAscending == EnumSortOrder.Ascending)
                    {
                        SortData = _printers.OrderBy(oSortItem => oSortItem.DeviceSerialNo).ToList();
                    }
                    else
                    {
                        SortData = _printers.OrderByDescending(oSortItem => oSortItem.DeviceSerialNo).ToList();
                    }
                    break;

                case nameof(this.grdColGroupName):
                    if (bAscending == EnumSortOrder.Ascending)
                    {
                        SortData = _printers.OrderBy(oSortItem => oSortItem.GroupName).ToList();
                    }
                    else
                    {
                        SortData = _printers.OrderByDescending(oSortItem => oSortItem.GroupName).ToList();
                    }
                    break;

                case nameof(this.grdColStatus):
                    if (bAscending == EnumSortOrder.Ascending)
                    {
                        SortData = _printers.OrderBy(oSortItem => oSortItem.Status).ToList();
                    }
                    else
                    {
                        SortData = _printers.OrderByDescending(oSortItem => oSortItem.Status).ToList();
                    }
                    break;

                case nameof(this.grdColJobNum):
                    if (bAscending == EnumSortOrder.Ascending)
                    {
                        //-- 数値として比較できるモノと数値として比較できないモノを、数値順と名前順に分けて昇順に戻す.
                        List<SasClpDataPrinter> tempSort = _printers.Where(oSortItem => int.TryParse(oSortItem.JobNum, out int i) == true).OrderBy(oSortItem => int.Parse(oSortItem.JobNum)).ToList();
                        // Numeric job counts come first in numeric order, then the other values in
                        // string order. For example, "10", "3" and "x" sort to "3", "10", "x".
                        List<SasClpDataPrinter> tmpSortNotNumeral = _printers.Where(oSortItem => int.TryParse(oSortItem.JobNum, out int i) == false).OrderBy(oSortItem => oSortItem.JobNum).ToList();
                        tempSort.AddRange(tmpSortNotNumeral);
                        SortData = tempSort;
                    }
                    else
                    {
                        //-- 数値として比較できないモノと数値として比較できるモノを、名前順と数値順に分けて降順に戻す.
                        List<SasClpDataPrinter> tempSort = _printers.Where(oSortItem => int.TryParse(oSortItem.JobNum, out int i) == true).OrderByDescending(oSortItem => int.Parse(oSortItem.JobNum)).ToList();
                        List<SasClpDataPrinter> tmpSortNotNumeral = _printers.Where(oSortItem => int.TryParse(oSortItem.JobNum, out int i) == false).OrderByDescending(oSortItem => oSortItem.JobNum).ToList();
                        // For descending order, the non-numeric values come first, then the
                        // numbers from high to low. The same example gives "x", "10", "3".
                        tmpSortNotNumeral.AddRange(tempSort);
                        SortData = tmpSortNotNumeral;
                    }
                    break;

                case nameof(this.grdColGroupId):
                    if (bAscending == EnumSortOrder.Ascending)
                    {
                        SortData = _printers.OrderBy(oSortItem => oSortItem.GroupId).ToList();
                    }
                    else
                    {
                        SortData = _printers.OrderByDescending(oSortItem => oSortItem.GroupId).ToList();
                    }
                    break;

                case nameof(this.grdColLoginId):
                    if (bAscending == EnumSortOrder.Ascending)
                    {
                        SortData = _printers.OrderBy(oSortItem => oSortItem.LoginId).ToList();
                    }
                    else
                    {
                        SortData = _printers.OrderByDescending(oSortItem => oSortItem.LoginId).ToList();
                    }
                    break;

                case nameof(this.grdColPauseStatus):
                    if (bAscending == EnumSortOrder.Ascending)
                    {
                        SortData = _printers.OrderBy(oSortItem => oSortItem.PauseStatus).ToList();
                    }
                    else
                    {
                        SortData = _printers.OrderByDescending(oSortItem => oSortItem.PauseStatus).ToList();
                    }
                    break;

                case nameof(this.grdColDeviceStatus):
                    if (bAscending == EnumSortOrder.Ascending)
                    {
                        SortData = _printers.OrderBy(oSortItem => oSortItem.DeviceStatus).ToList();
                    }
                    else
                    {
                        SortData = _printers.OrderByDescending(oSortItem => oSortItem.DeviceStatus).ToList();
                    }
                    break;

                case nameof(this.grdColIsParentGroup):
                    if (bAscending == EnumSortOrder.Ascending)
                    {
                        SortData = _printers.OrderBy(oSortItem => oSortItem.IsParentGroup).ToList();
                    }
                    else
                    {
                        SortData = _printers.OrderByDescending(oSortItem => oSortItem.IsParentGroup).ToList();
                    }
                    break;
                }

                //--ソート結果で並び変える.
                if (SortData != null)
                {
                    // Replaces the contents of the bound list. EndDataUpdate then redraws the grid
                    // once.
                    _printers.Clear();
                    _printers.AddRange(SortData);

                    bSortResult = OK;
                }
            }
            finally
            {
                //-- 画面の描画を再開する.
                gridCtrl.EndDataUpdate();

                // Restored in finally, whether sorting succeeded or not.
                this.Cursor = cursor;
            }

            return bSortResult;
        }

        private void drpGroupFilter_EditValueChanged(object sender, DevExpress.Xpf.Editors.EditValueChangedEventArgs e)
        {
            // Finds the item whose GroupName equals the new value. If the value is not a string or
            // no item matches, LastGroupFilter is left unchanged.
            GroupFilterItem selectedItem = GroupFilterItems.Where(oItem => oItem.GroupName == e.NewValue as string).FirstOrDefault();
            if (selectedItem != null)
            {
                //--前回処理.
                Manager.App.LastGroupFilter = selectedItem;
            }
        }

        /// <summary>
        /// The context menu opens only when the mouse is over a grid cell or row.
        /// </summary>
        private void PopupMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Starts as cancelled, so the menu is suppressed unless a cell or row is found below.
            bool isStopOpen = true;
            try
            {
                FrameworkElement element = Mouse.DirectlyOver as FrameworkElement;
                if (element != null)
                {
                    // A null DataContext throws here. The catch block then leaves the menu
                    // suppressed.
                    Type dataObject = element.DataContext.GetType();
                    if (dataObject == typeof(DevExpress.Xpf.Grid.EditGridCellData) || dataObject == typeof(DevExpress.Xpf.Grid.RowData))
                    {
                        isStopOpen = false;
                    }
                }
            }
            catch { }

            e.Cancel = isStopOpen;
        }
        #endregion

        /// <summary>
        /// Holds the resource keys for status bar texts. Each string must match a key in the
        /// window's resource dictionary, or the lookup fails.
        /// </summary>
        private class Const
        {
            internal Const() { }
            internal struct ResourceKeys
            {
                //-- Status bar text.
                internal struct StatusText
                {
                    internal const string SasStart = "StatusBar.SasStart";
                    internal const string GetttingPrinter = "StatusBar.GetttingPrinter";
                    internal const string GetttingPrinterDetail = "StatusBar.GetttingPrinterDetail";
                    internal const string Completed = "StatusBar.Completed";
                    internal const string UnconnectedNetwork = "StatusBar.UnconnectedNetwork";
                    internal const string UnconnectedServer = "StatusBar.UnconnectedServer";
                    internal const string Unauthenticated = "StatusBar.Unauthenticated";                    
                }
            }
        }    	
    }
}
