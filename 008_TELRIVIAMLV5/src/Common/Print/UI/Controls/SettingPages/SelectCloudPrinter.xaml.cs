namespace TELRIVIA.MLV5.Common.Print.UI.Controls.SettingPages
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using System.Windows.Input;
    using System.Reflection;
    using System.IO;
    using System.Diagnostics;
    using TELRIVIA.MLV5.MLWatchUILibrary.Common.Common.Print.UI.Controls.SettingPages;
    using TELRIVIA.MLV5.Common.Print.Data;
    using TELRIVIA.MLV5.Common.CloudPrinter;
    using TELRIVIA.MLV5.Common.Printer.Data;
    using TELRIVIA.MLV5.Common.CloudPrinter.Data;
    using TELRIVIA.MLV5.Common.App.Data;
    using TELRIVIA.MLV5.Controls;

    /// <summary>
    /// SelectCloudPrinterクラス
    /// </summary>
    public partial class SelectCloudPrinter
        : TELRIVIA.MLV5.Controls.LingualUserControl
    {
        #region [const]
        /// <summary>
        /// Nested structs only group string constants under paths such as
        /// Const.ResourceKeys.StatusText.Completed; they hold no instance data.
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
                    // SAS接続開始
                    public const string SasStart = "StatusBar.SasStart";

                    // プリンター一覧を取得中
                    public const string GetttingPrinter = "StatusBar.GetttingPrinter";

                    // プリンター詳細を取得中
                    public const string GetttingPrinterDetail = "StatusBar.GetttingPrinterDetail";

                    // 完了
                    public const string Completed = "StatusBar.Completed";

                    // サーバーに接続できないネットワークエラー
                    public const string UnconnectedNetwork = "StatusBar.UnconnectedNetwork";

                    // サーバーサイドエラー
                    public const string UnconnectedServer = "StatusBar.UnconnectedServer";

                    // 認証エラー
                    public const string Unauthenticated = "StatusBar.Unauthenticated";
                }
            }
        }
        #endregion

        #region [DependencyProperty]
        /// <summary>
        /// [DependencyProperty Definition] SASグループフィルタアイテム
        /// </summary>
        public static readonly DependencyProperty GroupFilterItemsProperty =
            DependencyProperty.Register(
                "GroupFilterItems",
                typeof(ArrayOfGroupFilterItem),
                typeof(SelectCloudPrinter),
                new PropertyMetadata(null));
        /// <summary>
        /// [DependencyProperty Definition] SASグループフィルタアイテム
        /// </summary>
        public ArrayOfGroupFilterItem GroupFilterItems
        {
            get
            {
                return (ArrayOfGroupFilterItem)GetValue(GroupFilterItemsProperty);
            }

            // The setter is private, so only this control replaces the filter items: the
            // constructor sets defaults, and the DataContext handler and
            // CreatePrinterAndUpdateGroupFilter set items built from the fetched printers.
            private set
            {
                SetValue(GroupFilterItemsProperty, value);
            }
        }
        #endregion

        #region [field]
        /// <summary>
        /// Timer for Grid Refresh
        /// </summary>
        private DispatcherTimer _timerGridRefresh;

        /// <summary>
        /// SAS認証スレッドID
        /// </summary>
        private string m_sSasThreadId = null;

        /// <summary>
        /// SAS認証スレッドID
        /// </summary>
        private string m_sSasDialogThreadId = null;

        /// <summary>
        /// ソート・グループ前の選択クラウド印刷対象プリンタ
        /// </summary>
        private SasClpDataPrinter m_oBackupSelectedItem = null;

        /// <summary>
        /// クラウド印刷対象プリンタデータソース
        /// </summary>
        private List<SasClpDataPrinter> _printers = new List<SasClpDataPrinter>();
        #endregion

        #region [event]
        /// <summary>
        /// UpdatePrinterのデレゲート
        /// </summary>
        public delegate void UpdatePrintereDelegate(bool bStart);
        /// <summary>
        /// クラウド印刷対象プリンタの取得の開始終了用イベント
        /// </summary>
        public event UpdatePrintereDelegate UpdatePrinterEvent;

        /// <summary>
        /// UpdatePrinterのデレゲート
        /// </summary>
        public delegate void UpdatePeriodicPrinter(bool bStart);
        /// <summary>
        /// クラウド印刷対象プリンタの定期更新用のイベント
        /// </summary>
        public event UpdatePeriodicPrinter UpdatePeriodicPrinterEvent;
        #endregion

        #region [Constructor]
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SelectCloudPrinter(string sasThreadId, string sasDialogThreadId)
        {
            // InitializeComponent must run first, because every named element assigned below
            // (label, grid columns, grid, drop-down, status label) is created by it and is null
            // before.
            this.InitializeComponent();

            // 動的リソース名直挿し
            this.lblGroupFilter.Content = SelectCloudPrinterString.LblGroupFilter_Content;
            // Column headers come from the localized string class rather than from the XAML.
            this.grdColPrinterName.Header = SelectCloudPrinterString.GridHeader_PrinterName;
            this.grdColGroupName.Header = SelectCloudPrinterString.GridHeader_GroupName;
            this.grdColDeviceName.Header = SelectCloudPrinterString.GridHeader_DeviceName;
            this.grdColDeviceSerialNo.Header = SelectCloudPrinterString.GridHeader_DeviceSerialNo;
            this.grdColStatus.Header = SelectCloudPrinterString.GridHeader_Status;
            this.grdColDetail.Header = SelectCloudPrinterString.GridHeader_Detail;
            // Detail buttons in the grid reuse the application-wide BaseButtonStyle under the
            // local key DetailButtonStyle, so Application.Current must already hold that resource
            // when this control is built.
            this.Resources["DetailButtonStyle"] = Application.Current.Resources["BaseButtonStyle"];

            // The timer is created stopped; RefreshPrinters starts it, and TimerProc_GridRefresh
            // stops it once the list and detail stages both report finished.
            this._timerGridRefresh = new DispatcherTimer();
            // With a one-second interval the grid is rebuilt at most once per second while a fetch
            // runs.
            this._timerGridRefresh.Interval = TimeSpan.FromMilliseconds(1000);
            this._timerGridRefresh.Tick += TimerProc_GridRefresh;

            // The grid stays bound to this same list object for the control's lifetime; every
            // later update clears and refills _printers and then calls RefreshData instead of
            // assigning a new list, so the binding never has to be renewed.
            this.gridCtrl.ItemsSource = _printers;

            // m_sSasThreadId is the id IsValidCloudPrinter passes to GetPrinters when it has to
            // fetch synchronously.
            this.m_sSasThreadId = sasThreadId;
            this.m_sSasDialogThreadId = sasDialogThreadId;

            // oInfo stays null when no cached printer list file exists, and CreateDefaultItem then
            // receives null.
            SASPrinterListInfo oInfo = null;
            if (SASPrinterListInfo.IsFileExists() == true)
            {
                oInfo = SASPrinterListInfo.Load();
            }
            else
            {
                // The drop-down shows DisplayGroupName and stores GroupName as its value; this
                // member mapping is set here only in the branch without a cache file.
                this.drpGroupFilter.DisplayMember = "DisplayGroupName";
                this.drpGroupFilter.ValueMember = "GroupName";
            }

            // Default filter items are built from the cache when one was loaded, so the drop-down
            // has entries before any server access finishes.
            this.GroupFilterItems = ArrayOfGroupFilterItem.CreateDefaultItem(oInfo);
        }
        #endregion

        #region [Proerty]
        /// <summary>
        /// 選択しているプリンタ
        /// </summary>
        /// <returns></returns>
        public object SelectPrinter
        {
            // Returns the grid's SelectedItem as a raw object, null when no row is selected;
            // callers must cast it to SasClpDataPrinter themselves.
            get { return this.gridCtrl.SelectedItem; }
        }

        /// <summary>
        /// プリンタが選択済み
        /// </summary>
        public bool IsSelectedPrinter
        {
            get
            {
                // Once BackupSelectedItem has stored a printer, this property stays true even with
                // an empty grid selection, because nothing in this class sets the backup back to
                // null.
                object oSelectedItem;
                this.gridView.GetSelectedItem(out oSelectedItem);
                return ((oSelectedItem != null) || (this.m_oBackupSelectedItem != null));
            }
        }

        /// <summary>
        /// 一覧更新処理 Timer
        /// </summary>
        public DispatcherTimer TimerGridRefresh
        {
            // Returns the polling timer object itself, so callers can start, stop or inspect it
            // directly.
            get { return this._timerGridRefresh; }
        }

        /// <summary>
        /// 定期取得処理が実行してもよいかを示すフラグ
        /// </summary>
        private bool m_bCanPeriodicUpdate = true;
        /// <summary>
        /// 定期取得処理が実行してもよいかを示すフラグを取得する.
        /// </summary>
        /// <returns></returns>
        public bool CanPeriodicUpdate
        {
            // False from the first timer tick of a fetch until a tick sees both stages finished;
            // RefreshPrinters sets it true again on the authentication-failure path.
            get { return this.m_bCanPeriodicUpdate; }
        }
        #endregion

        #region [Private Proerty]
        /// <summary>
        /// データソース
        /// </summary>
        private SelectPrinterParam MyData
        {
            // Null when DataContext is not a SelectPrinterParam; the methods that use it expect
            // the data context to have been set to one already.
            get { return this.DataContext as SelectPrinterParam; }
        }
        #endregion

        #region [Public Method]
        /// <summary>
        /// メッセージボックス
        /// </summary>
        /// <param name="eDeviceType">デバイス種別</param>
        public bool ShowMessageBox(Common.Design.EnumDeviceType eDeviceType)
        {
            // Checkバッチ用 未選択状態？
            if (this.IsValidCloudPrinter(
                this.MyData.CloudPrinterName,
                eDeviceType,
                this.MyData.CloudPrinterDeviceID) == false)
            {
                // IsValidCloudPrinter is called without bIsGetPrinter here, so no synchronous
                // fetch happens: a missing list or a printer name and device id not found in it
                // both lead to this warning.
                MessageBoxBase.ShowWarnningLevelMessage(SelectCloudPrinterString.MessageBoxText_W_NotSelected);
                // True means the stored printer failed validation and the warning was shown.
                return true;
            }
            // False means the stored printer passed validation and nothing was shown.
            return false;
        }

        /// <summary>
        /// プリンター一覧の更新
        /// </summary>
        /// <param name="sSASThreadID"></param>
        /// <param name="sSASDisalogThreadID"></param>
        /// <param name="bForceUpdate">強制更新するかどうかを示す値</param>
        public void RefreshPrinters(string sSASThreadID, string sSASDisalogThreadID, bool bForceUpdate = false)
        {
            // The same singleton serves IsValidCloudPrinter, the DataContext handler and the
            // timer, so the fetch state read below is shared with them.
            var oSasManager = Common.CloudPrinter.SasClpManager.GetInstance;

            // Set when Autenticate throws, so the failure branch below runs even if
            // IsAuthenticated would still report true.
            bool bBlankDataMode = false;

            // サーバー設定をクリアする
            oSasManager.ClearServerSettings();

            // get SAS printers
            try
            {
                // The status shows the fetching text before authenticating; on failure it is
                // overwritten by SetCannnotConnectedToServerMessage.
                this.lblStatus.Content = SelectCloudPrinterString.StatusBar_GetttingPrinter;
                 
                // Any exception from authentication is swallowed here and only recorded in
                // bBlankDataMode, so it never reaches the caller.
                oSasManager.Autenticate(sSASThreadID, false);
            }
            catch
            {
                // 認証し切れなかった
                // SAS認証以降のSAS通信やってたらやっぱり認証エラー。
                bBlankDataMode = true;
            }

            // クラウド印刷非対応プリンタが選択された状態 = SAS認証していない状態
            if (!oSasManager.IsAuthenticated(sSASThreadID) || bBlankDataMode)
            {
                // The status text is chosen from the manager's last access exception; with no
                // exception the label keeps the fetching text set above.
                this.SetCannnotConnectedToServerMessage(oSasManager.GetSasAccessException);
                // The cannot-connect icon is shown here, and the early return below skips the hide
                // at the end of the method, so it stays visible.
                this.ShowCannotConnectToServerIcon(true);
                // この瞬間表示中のクラウド印刷関連エラーは解除されているので、必要に応じて通知する。
                this.UpdatePeriodicPrinterEvent?.Invoke(true);

                // No timer was started on this path, so nothing else would set the flag back; it
                // is set true here so periodic updating is not left blocked.
                this.m_bCanPeriodicUpdate = true;
                // Returning here leaves the grid contents untouched; the previously shown printers
                // stay listed.
                return;
            }
            else if (!oSasManager.IsSasClpPrinters || bForceUpdate || oSasManager.IsGettingPrinter)
            {
                // SAS接続：レスポンスデータが存在しない

                // SASアクセスが終わってる => 再度停止して再取得
                if (oSasManager.IsSasAccessFinish)
                {
                    // 定期更新処理を停止する
                    this.UpdatePeriodicPrinterEvent?.Invoke(false);
                    // 取得処理を開始する
                    oSasManager.GetPrinters(sSASDisalogThreadID, bForceUpdate, false);
                    
                    // The timer is started after GetPrinters was issued, and its ticks poll the
                    // manager's flags until both stages report finished.
                    this._timerGridRefresh.Start();

                    // UpdatePrinterEvent(true) marks the start of a fetch; the timer raises
                    // UpdatePrinterEvent(false) when it ends.
                    this.UpdatePrinterEvent?.Invoke(true);
                    // Disabling the group filter also arms the one-time rebuild of the filter
                    // items in TimerProc_GridRefresh, which checks IsEnableGroupFilter before
                    // calling CreatePrinterAndUpdateGroupFilter.
                    this.MyData.IsEnableGroupFilter = false;
                }
                else
                {
                    // プリンタ取得中か、起動直後のアクセス中
                    if (!bForceUpdate && oSasManager.IsGettingPrinter)
                    {
                        // 定期更新処理を停止する
                        this.UpdatePeriodicPrinterEvent?.Invoke(false);

                        // Reached only while an access is still running; with bForceUpdate true
                        // neither branch runs, so no new fetch is issued and the timer is left as
                        // it is. The IsEnabled check keeps an already running timer from being
                        // started again.
                        if (!this._timerGridRefresh.IsEnabled)
                        {
                            this._timerGridRefresh.Start();
                        }

                        // 停止状態からのスタートであることを示し、設定OKイベントを発生させないことで、
                        // 取得済みの情報をもとにホストが表示上有効化され、待たせないで済む。
                        this.UpdatePrinterEvent?.Invoke(true);
                        // As in the branch above, clearing this flag lets the timer rebuild the
                        // group filter items once the list stage has finished.
                        this.MyData.IsEnableGroupFilter = false;
                    }
                }
            }
            else
            {
                // The manager already holds a list and no refresh was forced, so its printers are
                // copied directly and no timer is started.
                this._printers.Clear();
                this._printers.AddRange(oSasManager.Data.Printers);
                
                // RefreshData is needed because the grid does not see changes made to the plain
                // List behind it.
                this.gridCtrl.RefreshData();
                this.lblStatus.Content = SelectCloudPrinterString.StatusBar_Completed;
            }
            // Both the copy path and the fetch paths end here, so a cannot-connect icon left over
            // from an earlier failure is hidden.
            this.ShowCannotConnectToServerIcon(false);
        }

        /// <summary>
        /// 選択中設定のバックアップを行う
        /// </summary>
        public void BackupSelectedItem()
        {
            // Only a selected SasClpDataPrinter overwrites the backup; an empty selection keeps
            // the previously stored printer, which IsSelectedPrinter and the filtered reselection
            // in the timer then still use.
            object oSelectedItem;
            this.gridView.GetSelectedItem(out oSelectedItem);
            if (oSelectedItem != null && oSelectedItem is SasClpDataPrinter)
            {
                this.m_oBackupSelectedItem = oSelectedItem as SasClpDataPrinter;
            }
        }

        /// <summary>
        /// 指定されたプリンターを検索し、見つけたら選択状態にする。
        /// </summary>
        public void SelectSasClpDataPrinter()
        {
            // _printers is assigned once at construction, so this check only guards against that
            // field being null.
            if (this._printers == null) { return; }

            // A printer matches only when all five stored fields agree, including group id and
            // name; the first match in list order wins.
            var oFocReqPrinter = this._printers.FirstOrDefault(p =>
                p.PrinterName == this.MyData.CloudPrinterName &&
                p.DeviceId == this.MyData.CloudPrinterDeviceID &&
                p.DeviceName == this.MyData.CloudPrinterDeviceName &&
                p.GroupId == this.MyData.CloudPrinterGroupID &&
                p.GroupName == this.MyData.CloudPrinterGroupName);

            // When no printer matches, the current grid selection is left unchanged.
            if (oFocReqPrinter != null)
            {
                // Focusedを置いても反映されなかったのでItemを置く
                this.gridCtrl.CurrentItem = oFocReqPrinter;
                // CurrentItem is set first and SelectedItem afterwards, so the grid both moves to
                // the row and highlights it.
                this.gridCtrl.SelectedItem = oFocReqPrinter;
            }
        }

        /// <summary>
        /// プリンター一覧をクリアする
        /// </summary>
        public void ClearPrinters()
        {
            // The selection is cleared before the list is emptied, then the grid is redrawn; the
            // list object stays bound and the stored printer fields in MyData are not touched.
            if (this._printers != null)
            {
                this.gridView.ClearSelection();
                this._printers.Clear();
                this.gridCtrl.RefreshData();
            }
        }

        /// <summary>
        /// サーバー設定情報をクリアする
        /// </summary>
        public void ClearServerSettings()
        {
            // Same call RefreshPrinters makes before authenticating; here the instance is checked
            // for null first.
            var oSasManager = Common.CloudPrinter.SasClpManager.GetInstance;
            if (oSasManager != null)
            {
                oSasManager.ClearServerSettings();
            }
        }

        /// <summary>
        /// クラウド印刷対象プリンタ情報が妥当かどうかを判定する
        /// </summary>
        /// <param name="sPrinterName">プリンタ名</param>
        /// <param name="eDevieType">デバイス種別</param>
        /// <param name="nDeviceId">デバイスID</param>
        /// <returns></returns>
        public bool IsValidCloudPrinter(string sPrinterName, Common.Design.EnumDeviceType eDevieType, int nDeviceId, bool bIsGetPrinter = false)
        {
            // A null or empty printer name is rejected before the manager is consulted.
            if (string.IsNullOrEmpty(sPrinterName))
            {
                // プリンタ名が指定されていない場合
                return false;
            }
            else if (eDevieType == Common.Design.EnumDeviceType.ColorPrinter)
            {
                // PDFが指定された場合
                return false;
            }

            // Starts as valid and is only ever switched to false below; the final result depends
            // on the existence checks.
            bool bIsValid = true;

            // Check Cloud Printer
            SasClpManager oSasManager = SasClpManager.GetInstance;
            // SAS情報有無
            if (!oSasManager.IsSasClpPrinters || oSasManager.Data.Printers.Count < 0)
            {
                // Without bIsGetPrinter a missing list makes the result false; the existence check
                // below still runs but can only leave it false.
                if (!bIsGetPrinter)
                {
                    // その後の動作によって
                    bIsValid = false;
                }
                else
                {
                    // While another access is running the method returns false at once instead of
                    // waiting for it.
                    if (!oSasManager.IsSasAccessFinish)
                    {
                        // SASアクセス中(起動直後かな)
                        return false;
                    }

                    // 同期取得
                    oSasManager.GetPrinters(this.m_sSasThreadId, false, false);
                    // This wait blocks the calling thread, polling once per second, and ends only
                    // when the manager sets IsSasAccessFinish; on the dispatcher thread nothing
                    // else runs meanwhile.
                    while (!oSasManager.IsSasAccessFinish)
                    {
                        System.Threading.Thread.Sleep(1000);
                    }

                    // 無くても、不正なプリンタを指定しているだけ。
                    if (!oSasManager.IsSasAccessFinish)
                    {
                        return false;
                    }
                }

                // 存在確認
                var vRes = oSasManager.Data.Printers.Cast<SasClpDataPrinter>().Where(oItem => (oItem.PrinterName == sPrinterName && oItem.DeviceId == nDeviceId));

                // 存在しない
                if (vRes == null || !vRes.Any())
                {
                    // The printer must match on both name and device id; for example name "A" with
                    // device 3 against a list holding ("A", 5) and ("B", 3) matches nothing and
                    // gives false.
                    bIsValid = false;
                }
            }
            else
            {
                // 存在確認
                var vRes = oSasManager.Data.Printers.Cast<SasClpDataPrinter>().Where(oItem => (oItem.PrinterName == sPrinterName && oItem.DeviceId == nDeviceId));

                // 存在しない
                if (vRes == null || !vRes.Any())
                {
                    // Same name and device-id check as above, for the case where the manager
                    // already held a list.
                    bIsValid = false;
                }
            }

            // True only when the name is set, the type is not ColorPrinter and one listed printer
            // has both the given name and device id.
            return bIsValid;
        }

        /// <summary>
        /// サーバーにアクセスできない状態かどうか
        /// </summary>
        /// <returns></returns>
        public bool IsShowCannotConnectToServerIcon()
        {
            // The icon's visibility doubles as the record of the last connection failure;
            // ShowCannotConnectToServerIcon is the only place that changes it.
            return this.imgCannotConnectToServer.Visibility == Visibility.Visible;
        }
        #endregion

        #region [private Method]
        #region [event]
        /// <summary>
        /// DataContext が変更された
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LingualUserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The list is emptied on every data-context change; when the new context is not a
            // SelectPrinterParam nothing refills it here.
            this._printers.Clear();
            
            // The block below only runs when the new DataContext is a SelectPrinterParam.
            if (this.MyData != null)
            {
                int nIndex = 0;
                int nPocusIndex = -1;

                // Removing before adding keeps a single subscription when the same object is
                // assigned again, so MyData_PropertyChanged does not run twice per change.
                this.MyData.PropertyChanged -= this.MyData_PropertyChanged;
                this.MyData.PropertyChanged += this.MyData_PropertyChanged;

                SasClpManager oSasManager = SasClpManager.GetInstance;
                // Grid rows, printer items and group filter items are only built when the manager
                // already holds a non-empty list; otherwise they are left to the timer after a
                // refresh.
                if (oSasManager.IsSasClpPrinters && oSasManager.Data.Printers.Count > 0)
                {
                    // The manager's printers are copied into the bound list and the grid is told
                    // to redraw.
                    this._printers.AddRange(oSasManager.Data.Printers);
                    this.gridCtrl.RefreshData();

                    // 印刷対象プリンタ一覧作成：クラウド印刷しか存在しないため、全てCLDフラグをTrue
                    this.MyData.CloudPrinterItems = ArrayOfCloudPrinterItem.Create(false);

                    string sParentGroupID = string.Empty;
                    string sParentGroupName = string.Empty;
                    // The first printer flagged as a parent group supplies the parent group id and
                    // name; with none, both stay empty strings.
                    var stParent = oSasManager.Data.Printers
                        .Where(oItem => oItem.IsParentGroup == true)
                        .FirstOrDefault();
                    if (stParent != null)
                    {
                        sParentGroupID = stParent.GroupId;
                        sParentGroupName = stParent.GroupName;
                    }

                    // グループフィルター用 コンボボックスアイテムを作る
                    this.GroupFilterItems = ArrayOfGroupFilterItem.AddItem(oSasManager.Data.Printers, sParentGroupID, sParentGroupName);
                    // An empty group filter defaults to the all-groups token, which
                    // MyData_PropertyChanged turns into an unfiltered grid.
                    if (string.IsNullOrEmpty(this.MyData.CloudPrinterGroupFilter))
                    {
                        this.MyData.CloudPrinterGroupFilter = "(ALL_Groups)";
                    }
                    else
                    {
                        // The current filter is kept when it is the all-groups token or when some
                        // item's DisplayGroupName contains it; otherwise it is replaced by the
                        // item whose GroupId contains the stored CloudPrinterGroupID, or by all
                        // groups.
                        string sTemp = this.MyData.CloudPrinterGroupFilter;
                        // 現在のフィルタが「指定しているグループ」かどうか
                        if (this.GroupFilterItems != null
                            && !"(ALL_Groups)".Equals(sTemp)
                            && this.GroupFilterItems.Where(oItem => oItem.DisplayGroupName.Contains(sTemp)).FirstOrDefault() == null)
                        {
                            // 指定しているグループを見に行くが、取得ロジックがグループ指定してても違うものが見えていたので、
                            // SAS情報ではなく、所属グループで判定する。
                            var oFocItem = this.GroupFilterItems.Where(oItem => oItem.GroupId.Contains(this.MyData.CloudPrinterGroupID)).FirstOrDefault();
                            // 見つかったら、見つかったグループを選択させる
                            if (oFocItem != null)
                            {
                                // The filter value used is the found item's GroupName, not its
                                // display text.
                                sTemp = oFocItem.GroupName;
                            }
                            else
                            {
                                // 所属しているグループも少なくとも自分たちの見えているグループとは異なる
                                sTemp = "(ALL_Groups)";
                            }
                        }

                        // Writing empty first and then sTemp makes the property pass through a
                        // different value, so a setter that only notifies on change still notifies
                        // and MyData_PropertyChanged reapplies the grid filter.
                        this.MyData.CloudPrinterGroupFilter = string.Empty;
                        this.MyData.CloudPrinterGroupFilter = sTemp;
                    }

                    // The loop has no break, so the last printer matching device id and name wins;
                    // with matches at list indexes 2 and 5, nPocusIndex ends as 5.
                    foreach (SasClpDataPrinter oPrinter in oSasManager.Data.Printers)
                    {
                        if (oPrinter.DeviceId.Equals(this.MyData.CloudPrinterDeviceID)
                            && oPrinter.PrinterName.Equals(this.MyData.CloudPrinterName))
                        {
                            nPocusIndex = nIndex;
                        }
                        ++nIndex;
                    }

                    // 見つかった場合は、インデックスが取得できている
                    if (nPocusIndex != -1)
                    {
                        // The list index is converted to a grid row handle, since sorting and
                        // filtering can make the two differ.
                        int nRowIndex = this.gridCtrl.GetRowHandleByListIndex(nPocusIndex);
                        this.gridView.ClearSelection();
                        this.gridView.SelectRow(nRowIndex);
                        this.gridView.FocusedRowHandle = nRowIndex;
                    }
                }

                // The group filter is enabled for any SelectPrinterParam context, whether or not a
                // list was available.
                this.MyData.IsEnableGroupFilter = true;
            }
        }

        /// <summary>
        /// 一覧更新処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimerProc_GridRefresh(object sender, System.EventArgs e)
        {
            // Each tick reads the manager's flags fresh; several branches below can apply on the
            // same tick and the later ones overwrite the status text.
            SasClpManager oSasManager = SasClpManager.GetInstance;

            bool isRefresh = false;
            Exception sasAccessExError = null;
            bool bTimerStopped = false;

            // Cleared on every tick and set true again only in the branch that sees both stages
            // finished.
            this.m_bCanPeriodicUpdate = false;

            // SAS接続前のキャッシュアクセス(プリンター一覧情報、プリンター詳細情報を取得する)
            if (oSasManager.IsCacheAccessFinish)
            {
                // A finished cache read is enough to redraw the grid even before any server stage
                // completes.
                isRefresh = true;
            }

            // 未アクセス？アクセス中？
            // とりあえずメッセージ
            if (!oSasManager.IsSasPrinterListAccessFinish)
            {
                // While the list stage is still running, the grid is redrawn with whatever the
                // manager holds so far.
                isRefresh = true;
                this.lblStatus.Content = SelectCloudPrinterString.StatusBar_GetttingPrinter;
            }

            // プリンター一覧情報を取得済み、まだプリンター詳細情報を取得していない
            if (oSasManager.IsSasPrinterListAccessFinish && !oSasManager.IsSasPrinterDetailAccessFinish)
            {
                // List received, details still pending: the status changes and the grid is
                // redrawn.
                isRefresh = true;
                this.lblStatus.Content = SelectCloudPrinterString.StatusBar_GetttingPrinterDetail;

                // The filter items are rebuilt only while IsEnableGroupFilter is false, which
                // RefreshPrinters set when starting the fetch; setting it true afterwards makes
                // this a one-time rebuild per fetch.
                if (!this.MyData.IsEnableGroupFilter)
                {
                    this.CreatePrinterAndUpdateGroupFilter();
                }
                this.MyData.IsEnableGroupFilter = true;
            }

            // 終わった？
            if (oSasManager.IsSasPrinterListAccessFinish && oSasManager.IsSasPrinterDetailAccessFinish)
            {
                // Both stages finished, which also covers a failed access, since the error is read
                // only here.
                isRefresh = true;

                // 取得終わったならタイマを止める
                this._timerGridRefresh.Stop();
                // bTimerStopped marks the final tick; selection restore and the
                // UpdatePeriodicPrinterEvent(true) call below run only when it is set.
                bTimerStopped = true;

                // エラー取得試行
                sasAccessExError = oSasManager.GetSasAccessException;
                // A failed access shows the reason and the cannot-connect icon, and the completed
                // text is not shown.
                if (sasAccessExError != null)
                {
                    this.SetCannnotConnectedToServerMessage(sasAccessExError);
                    this.ShowCannotConnectToServerIcon(true);
                }
                else
                {
                    // Success keeps the icon as it was; RefreshPrinters already hid it when the
                    // fetch was started.
                    this.lblStatus.Content = SelectCloudPrinterString.StatusBar_Completed;
                }

                // 印刷対象プリンタ一覧取得が完了したので、これ以上Timerで呼ばないように。
                this.UpdatePrinterEvent?.Invoke(false);

                // Same one-time guard as in the detail branch, so the filter items are still built
                // when both stages finished between two ticks.
                if (!this.MyData.IsEnableGroupFilter)
                {
                    this.CreatePrinterAndUpdateGroupFilter();
                }
                this.MyData.IsEnableGroupFilter = true;

                #region [Mod] DataPath: 修正 2016-5-11
                // The cache file is written only after an access without error, so a failed fetch
                // never overwrites a previously saved list.
                if (sasAccessExError == null)
                {
                    // Each fetched printer is copied field by field into a PrinterListItem,
                    // thirteen fields in all, and the collected list is saved.
                    SASPrinterListInfo oCacheData = new SASPrinterListInfo();
                    foreach (SasClpDataPrinter oCldPrnt in oSasManager.Data.Printers)
                    {
                        PrinterListItem oCacheItem = new PrinterListItem()
                        {
                            DeviceId = oCldPrnt.DeviceId,
                            PrinterName = oCldPrnt.PrinterName,
                            DeviceName = oCldPrnt.DeviceName,
                            DeviceSerialNo = oCldPrnt.DeviceSerialNo,
                            GroupName = oCldPrnt.GroupName,
                            Status = oCldPrnt.Status,
                            JobNum = oCldPrnt.JobNum,
                            GroupId = oCldPrnt.GroupId,
                            LoginId = oCldPrnt.LoginId,
                            LastLoginAt = oCldPrnt.LastLoginAt,
                            PauseStatus = oCldPrnt.PauseStatus,
                            DeviceStatus = oCldPrnt.DeviceStatus,
                            IsParentGroup = oCldPrnt.IsParentGroup
                        };

                        // Items are added in the manager's order, which is the order the next
                        // cache load will see.
                        oCacheData.PrinterList.Add(oCacheItem);
                    }

                    // キャッシュデータを更新しておく。保存する。
                    oCacheData.Save(false);
                }
                #endregion

                // 停止した旨を示す。
                this.m_bCanPeriodicUpdate = true;
            }

            // Nothing is redrawn on a tick where none of the flags above applied.
            if (isRefresh)
            {
                // The manager's list is read directly; its elements are the same objects that end
                // up in _printers.
                List<SasClpDataPrinter> printers = oSasManager.Data.Printers;
                // An empty grid takes the manager's list wholesale; Clear on an already empty list
                // only repeats the pattern used elsewhere.
                if (this._printers.Count == 0)
                {
                    this._printers.Clear();
                    this._printers.AddRange(printers);
                }
                else
                {
                    // SAS取得完了してるなら終了条件をみたしている => これ以上、一覧には追加しない。
                    if (oSasManager.IsSasPrinterListAccessFinish)
                    {
                        // Merge that keeps the grid's current order: each current row is replaced
                        // by the first fetched printer with the same DeviceId, rows without a
                        // match are dropped, and fetched printers not yet included are appended.
                        // For current [A(1), B(2)] and fetched [B'(2), C(3), A(1)], the result is
                        // [A, B', C].
                        List<SasClpDataPrinter> newPrinters = new List<SasClpDataPrinter>();

                        for (int i = 0; i < this._printers.Count; i++)
                        {
                            SasClpDataPrinter current = this._printers[i];
                            foreach (SasClpDataPrinter printer in printers)
                            {
                                if (current.DeviceId == printer.DeviceId)
                                {
                                    // A fetched object that differs from the current one replaces
                                    // it, so the row shows the newer data; the same object is kept
                                    // as it is.
                                    if (current != printer)
                                    {
                                        newPrinters.Add(printer);
                                    }
                                    else
                                    {
                                        newPrinters.Add(current);
                                    }
                                    break;
                                }
                            }
                        }
                        foreach (SasClpDataPrinter printer in printers)
                        {
                            // Contains compares through the element type's Equals, which decides
                            // whether a fetched printer counts as already placed.
                            if (!newPrinters.Contains(printer))
                            {
                                newPrinters.Add(printer);
                            }
                        }

                        // When the list stage has not finished, this refill is skipped and the
                        // grid keeps its previous rows on this tick.
                        this._printers.Clear();
                        this._printers.AddRange(newPrinters);
                    }
                }

                // RefreshData is called on every refreshing tick, also when the list itself was
                // not changed.
                this.gridCtrl.RefreshData();

                // The selection is restored only on the tick that stopped the timer, after the
                // final list is in place.
                if (bTimerStopped)
                {
                    // 表示中のSASにあるプリンターを選択状態にする
                    int i = 0;
                    // As in the DataContext handler, the loop has no break, so the last printer
                    // matching device id and name gives the index.
                    int nFocusedIndex = -1;
                    // main側にあるプリンタ名を探して
                    foreach (SasClpDataPrinter oPrinter in this._printers)
                    {
                        if (oPrinter.DeviceId.Equals(this.MyData.CloudPrinterDeviceID)
                            && oPrinter.PrinterName.Equals(this.MyData.CloudPrinterName))
                        {
                            nFocusedIndex = i;
                        }
                        ++i;
                    }

                    //プリンタ名が見つかった場合は、インデックスが取得できている
                    if (nFocusedIndex != -1)
                    {
                        // フィルタが掛かっている時は標準のフォーカス位置設定が効かない
                        if (!string.IsNullOrEmpty(this.gridCtrl.FilterString)
                            && !this.gridCtrl.FilterString.Equals("[GroupName] = "))
                        {
                            // Reaching here means a real group filter is active; the string
                            // "[GroupName] = " is what MyData_PropertyChanged writes for the
                            // all-groups choice, so it counts as unfiltered.
                            object oSelectItem;
                            this.gridView.GetSelectedItem(out oSelectItem);
                            bool bIsSelectedMachine = false;

                            // A selected item of any other type leaves oSelPrinter null, and the
                            // block below then runs only if nothing is selected.
                            SasClpDataPrinter oSelPrinter = null;
                            if (oSelectItem is SasClpDataPrinter)
                            {
                                oSelPrinter = oSelectItem as SasClpDataPrinter;
                            }

                            // 適用(バックアップ)実行時は、一覧再描画するのでプリンター名見る。
                            // それ以外は、現在の再描画制御ではGridからこない。
                            if (oSelectItem == null || (oSelPrinter != null && oSelPrinter.DeviceId != this.MyData.CloudPrinterDeviceID))
                            {
                                // フィルタ掛けられて選択状態が外れるとき。（印刷実行のタイミングでも新フィルタ対象なら発生）
                                for (int i2 = 0; i2 < this.gridCtrl.VisibleRowCount; i2++)
                                {
                                    // Visible rows are addressed by handles 0 to VisibleRowCount -
                                    // 1, so only rows that pass the current filter are searched.
                                    object rowItem = this.gridCtrl.GetRow(i2);
                                    if (rowItem != null && rowItem is SasClpDataPrinter)
                                    {
                                        SasClpDataPrinter dataItem = rowItem as SasClpDataPrinter;
                                        // While a backup exists, only the backup printer is
                                        // accepted: every other row is skipped, so the MyData
                                        // check below is never reached in that case.
                                        if (this.m_oBackupSelectedItem != null)
                                        {
                                            if (dataItem.DeviceId != this.m_oBackupSelectedItem.DeviceId
                                                || !dataItem.PrinterName.Equals(this.m_oBackupSelectedItem.PrinterName))
                                            {
                                                continue;
                                            }

                                            // The matching visible row is selected and focused,
                                            // and the group id and name in MyData are taken from
                                            // that row.
                                            this.gridView.ClearSelection();
                                            this.gridView.SelectRow(i2);
                                            this.gridView.FocusedRowHandle = i2;
                                            // グループ情報も同期する
                                            this.MyData.CloudPrinterGroupID = dataItem.GroupId;
                                            this.MyData.CloudPrinterGroupName = dataItem.GroupName; ;
                                            bIsSelectedMachine = true;
                                            break;
                                        }

                                        // Without a backup, the printer stored in MyData is
                                        // searched for by device id and name.
                                        if (dataItem.DeviceId == this.MyData.CloudPrinterDeviceID
                                            && dataItem.PrinterName.Equals(this.MyData.CloudPrinterName))
                                        {
                                            this.gridView.ClearSelection();
                                            this.gridView.SelectRow(i2);
                                            this.gridView.FocusedRowHandle = i2;
                                            // グループ情報も同期する
                                            this.MyData.CloudPrinterGroupID = dataItem.GroupId;
                                            this.MyData.CloudPrinterGroupName = dataItem.GroupName; ;
                                            bIsSelectedMachine = true;
                                            break;
                                        }
                                    }
                                }

                                // 再描画されてもやっぱり見つからないので -2147483648
                                if (!bIsSelectedMachine)
                                {
                                    // No visible row matched, so the selection is cleared and
                                    // MyData is reset to no printer, with device id -1, which
                                    // OpenJobWindow rejects and which matches no printer in a list
                                    // whose device ids are non-negative.
                                    this.gridView.ClearSelection();
                                    this.gridView.SelectRow(int.MinValue);
                                    this.gridView.FocusedRowHandle = int.MinValue;
                                    this.MyData.CloudPrinterName = string.Empty;
                                    this.MyData.CloudPrinterDeviceID = -1;
                                    this.MyData.CloudPrinterDeviceName = string.Empty;
                                    this.MyData.CloudPrinterGroupID = string.Empty;
                                    this.MyData.CloudPrinterGroupName = string.Empty;
                                }
                            }
                        }
                        // フィルタが掛かってない時は標準のフォーカス位置設定を効かせる
                        else
                        {
                            // Without a filter the list index maps straight to a row handle;
                            // int.MinValue means the grid has no row for it, and the stored
                            // printer fields are then cleared.
                            int nRowIndex = this.gridCtrl.GetRowHandleByListIndex(nFocusedIndex);
                            this.gridView.ClearSelection();
                            this.gridView.SelectRow(nRowIndex);
                            this.gridView.FocusedRowHandle = nRowIndex;
                            if (nRowIndex == int.MinValue)
                            {
                                this.MyData.CloudPrinterName = string.Empty;
                                this.MyData.CloudPrinterDeviceID = -1;
                                this.MyData.CloudPrinterDeviceName = string.Empty;
                                this.MyData.CloudPrinterGroupID = string.Empty;
                                this.MyData.CloudPrinterGroupName = string.Empty;
                            }
                        }
                    }
                }

                // 全体的にSASの一覧情報を取得できていれば
                if (bTimerStopped)
                {
                    // 定期更新処理を再開してもいいことを通知する。/
                    this.UpdatePeriodicPrinterEvent?.Invoke(true);
                }
            }
        }

        /// <summary>
        /// プリンター一覧取得完了時にプリンター情報を作って、グループフィルタの選択肢を増やす。
        /// </summary>
        private void CreatePrinterAndUpdateGroupFilter()
        {
            // Rebuilds the printer items and the group filter items from the manager's current
            // list; called from the timer once per fetch while IsEnableGroupFilter is false.
            var oSasManager = SasClpManager.GetInstance;
            this.MyData.CloudPrinterItems = ArrayOfCloudPrinterItem.Create(false);

            string sParentGroupID = string.Empty;
            string sParentGroupName = string.Empty;
            // The first printer flagged as a parent group supplies the parent group id and name;
            // with none, both stay empty strings.
            var stParent = oSasManager.Data.Printers
                .Where(oItem => oItem.IsParentGroup == true)
                .FirstOrDefault();
            if (stParent != null)
            {
                sParentGroupID = stParent.GroupId;
                sParentGroupName = stParent.GroupName;
            }

            this.GroupFilterItems = ArrayOfGroupFilterItem.AddItem(oSasManager.Data.Printers, sParentGroupID, sParentGroupName);
            // With no filter chosen yet, the own-group item is preferred, and all groups is used
            // when no item's DisplayGroupName contains the own-group text.
            if (this.MyData != null && string.IsNullOrEmpty(this.MyData.CloudPrinterGroupFilter))
            {
                // Matching is done with Contains on the display text, so the first item whose
                // display name includes the own-group label is taken.
                var vtRes = this.GroupFilterItems
                            .Where(oItem => oItem.DisplayGroupName.Contains(SelectCloudPrinterString.GroupFilterItemOwn_Content))
                            .FirstOrDefault();

                // 一旦空にする
                this.MyData.CloudPrinterGroupFilter = string.Empty;
                // 自分のグループ表示で設定
                this.MyData.CloudPrinterGroupFilter = vtRes != null ? vtRes.GroupName : "(ALL_Groups)";
            }
            else
            {
                // With a filter already set, the same keep-or-replace rule as in the DataContext
                // handler decides the value.
                if (this.MyData is SelectPrinterParam)
                {
                    // The filter is kept when it is the all-groups token or contained in some
                    // item's DisplayGroupName; otherwise the item whose GroupId contains
                    // CloudPrinterGroupID, or all groups, is used.
                    string sTemp = this.MyData.CloudPrinterGroupFilter;
                    // 現在のフィルタが「指定しているグループ」かどうか
                    if (this.GroupFilterItems != null
                                            && !"(ALL_Groups)".Equals(sTemp)
                                            && this.GroupFilterItems.Where(oItem => oItem.DisplayGroupName.Contains(sTemp)).FirstOrDefault() == null)
                    {
                        // 指定しているグループを見に行くが、取得ロジックがグループ指定してても違うものが見えていたので、
                        // SAS情報ではなく、所属グループで判定する。
                        var oFocItem = this.GroupFilterItems.Where(oItem => oItem.GroupId.Contains(this.MyData.CloudPrinterGroupID)).FirstOrDefault();
                        // 見つかったら、見つかったグループを選択させる
                        if (oFocItem != null)
                        {
                            // The filter value used is the found item's GroupName, not its display
                            // text.
                            sTemp = oFocItem.GroupName;
                        }
                        else
                        {
                            // 所属しているグループも少なくとも自分たちの見えているグループとは異なる
                            sTemp = "(ALL_Groups)";
                        }
                    }

                    // Empty, then the value, for the same change-notification reason as in the
                    // branch above.
                    this.MyData.CloudPrinterGroupFilter = string.Empty;
                    this.MyData.CloudPrinterGroupFilter = sTemp;
                }
            }
        }

        /// <summary>
        /// Removes only the last occurrence of target; for source "Sales(Own_Group)" and target
        /// "(Own_Group)", LastIndexOf gives 5 and the result is "Sales".
        /// </summary>
        private string RemoveAtLast(string source, string target)
        {
            // Null or empty inputs, or a target longer than the source, return the source
            // unchanged; a target that does not occur at all would make LastIndexOf return -1, so
            // the only caller checks Contains first.
            if (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(target) || source.Length < target.Length)
            {
                return source;
            }

            return source.Remove(source.LastIndexOf(target), target.Length);
        }
        #endregion

        #region [ew]Job Window
        /// <summary>
        /// ジョブ確認画面起動用のプロセスを実行する
        /// </summary>
        /// <returns>EnumResult</returns>
        private TELRIVIA.MLV5.EnumResult OpenJobWindow(int DeviceId)
        {
            // Any exception while building or starting the process is passed to HandleException
            // and reported as an Error result.
            try
            {
                // デバイスIDが不正値の場合
                if (DeviceId < 0)
                {
                    // パラメータが不正なので早期リターン
                    return TELRIVIA.MLV5.EnumResult.Error;
                }

                // カレントディレクトリからではスプーラアプリケーションが見つからないため、フルパスで指定する。
                Process p = new Process();
                // The directory comes from the executing assembly's location, turned from a URI
                // into a local path, so the spooler is expected next to this assembly.
                string sAsmDir = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath);
                p.StartInfo.FileName = Path.Combine(sAsmDir, "MLCloudPrintSpooler.exe");

                // ジョブ情報取得：ジョブ一覧を取得する
                string arg = string.Format("/jw {0}", DeviceId.ToString());
                // The device id becomes the argument, for example device 12 gives "/jw 12".
                p.StartInfo.Arguments = arg;

                // 終了判定の為にイベントを登録する
                p.Exited += this.OpenJobWindow_Exited;
                // EnableRaisingEvents must be true for the Exited handler to fire at all.
                p.EnableRaisingEvents = true;
                // OK is returned as soon as the process has started; its exit is not awaited.
                p.Start();
                return TELRIVIA.MLV5.EnumResult.OK;
            }
            catch (Exception ex)
            {
                // Exceptions are handed to the base control's handler instead of being rethrown,
                // so callers only see the Error result.
                this.HandleException(ex, true);
                return TELRIVIA.MLV5.EnumResult.Error;
            }
        }

        /// <summary>
        /// ジョブ情報確認画面終了時の処理
        /// </summary>
        /// <param name="sender">起動プロセス</param>
        /// <param name="e"></param>
        private void OpenJobWindow_Exited(object sender, EventArgs e)
        {
            // ジョブ情報確認画面起動用のプロセスより、ジョブ情報確認画面が終了した場合の処理は不要のため、未処理とする
        }
        #endregion

        #region [ew]function
        /// <summary>
        /// サーバーに接続できない理由をステータスに表示する。
        /// </summary>
        /// <param name="oException"></param>
        private void SetCannnotConnectedToServerMessage(Exception oException)
        {
            // A null exception leaves the status label as it was.
            if (oException != null)
            {
                // The code stays 0 when no HTTP status can be read, which leads to the network
                // message below.
                int nHttpStatusCode = 0;

                // 認証エラー や ブラウザ エラー はそれぞれ設定
                var oResException = oException as Transfer.Sas.SasException;
                // For a SasException the status comes from its ErrorResponse; without an
                // ErrorResponse the code stays 0.
                if (oResException != null)
                {
                    nHttpStatusCode = oResException.ErrorResponse != null ? oResException.ErrorResponse.Status : nHttpStatusCode;
                }
                else
                {
                    // 一応参考として。
                    var oException1 = oException as System.Net.WebException;
                    // A WebException carries the status in its HttpWebResponse; without a response
                    // the code stays 0.
                    if (oException1 != null)
                    {
                        var oException2 = (System.Net.HttpWebResponse)oException1.Response;
                        nHttpStatusCode = oException2 != null ? (int)oException2.StatusCode : nHttpStatusCode;
                    }
                }

                // サーバー側のエラーで取得に失敗しているケース
                if (nHttpStatusCode >= 500)
                {
                    // Server errors: for example 503 shows the server-error text formatted with
                    // 503.
                    this.lblStatus.Content = string.Format(SelectCloudPrinterString.StatusBar_UnconnectedServer, nHttpStatusCode);
                    return;
                }

                // 認証が失敗しているケースならこの時点で表示内容を示す
                if (nHttpStatusCode >= 400)
                {
                    // 400 to 499 count as authentication failures, for example 401 shows the
                    // unauthenticated text formatted with 401.
                    this.lblStatus.Content = string.Format(SelectCloudPrinterString.StatusBar_Unauthenticated, nHttpStatusCode);
                    return;
                }

                // それ以外はネットワークエラーとして（情報が不足しているため、サーバーエラーとの区別はつかない。）
                this.lblStatus.Content = SelectCloudPrinterString.StatusBar_UnconnectedNetwork;
            }
        }
        /// <summary>
        /// サーバーに接続できないことを示すアイコンを表示するか
        /// </summary>
        /// <param name="bShow"></param>
        private void ShowCannotConnectToServerIcon(bool bShow = true)
        {
            // Collapsed rather than Hidden, so the hidden icon takes no layout space;
            // IsShowCannotConnectToServerIcon reads this same value.
            this.imgCannotConnectToServer.Visibility = bShow ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion

        #region [ew]event
        /// <summary>
        /// 選択行の切り替え
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // int.MinValue means the click did not land on a data row, such as the header or the
            // empty area, and then nothing is stored.
            int nRowHandle = this.gridView.GetRowHandleByMouseEventArgs(e);
            if (nRowHandle != int.MinValue)
            {
                // This runs in the Preview phase, so the selected item may still be the row
                // selected before this click. The item is read from the clicked row instead.
                object oitem = this.gridCtrl.GetRow(nRowHandle);
                if (oitem is SasClpDataPrinter)
                {
                    var printer = oitem as SasClpDataPrinter;
                    if (printer != null)
                    {
                        // All five fields are copied together, so the stored device id, name and
                        // group always describe the same clicked row.
                        this.MyData.CloudPrinterDeviceID = printer.DeviceId;
                        this.MyData.CloudPrinterDeviceName = printer.DeviceName;
                        this.MyData.CloudPrinterName = printer.PrinterName;
                        this.MyData.CloudPrinterGroupID = printer.GroupId;
                        this.MyData.CloudPrinterGroupName = printer.GroupName;
                    }
                }
            }
        }
        /// <summary>
        /// 詳細ボタンイベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridViewPrinterDetailColumn_Click(object sender, RoutedEventArgs e)
        {
            // The job window opens for the selected row, which may differ from the row whose
            // button was clicked; without a selection nothing happens.
            object oSelectedItem;
            if (!this.gridView.GetSelectedItem(out oSelectedItem))
                return;

            var oClpDataPrinter = oSelectedItem as SasClpDataPrinter;
            if (oClpDataPrinter != null)
            {
                // The returned EnumResult is ignored; errors are already handled inside
                // OpenJobWindow.
                this.OpenJobWindow(oClpDataPrinter.DeviceId);
            }
        }

        /// <summary>
        /// ソートイベントハンドラ
        /// </summary>
        /// <param name="eOldSortOrder"></param>
        /// <param name="oOldSortedColumn"></param>
        /// <param name="eNewSortOrder"></param>
        /// <param name="oNewSortedColumn"></param>
        private void gridView_RequestSort(TELRIVIA.MLV5.EnumSortOrder eOldSortOrder, MlGridColumn oOldSortedColumn, TELRIVIA.MLV5.EnumSortOrder eNewSortOrder, MlGridColumn oNewSortedColumn)
        {
            // A null new column means no sort was requested, and the list is left unchanged.
            if (oNewSortedColumn == null)
            {
                return;
            }
            // The column's Name, not its header text, chooses the sort key in SortExecute.
            this.SortExecute(eNewSortOrder, oNewSortedColumn.Name);
        }

        /// <summary>
        /// ソート実行
        /// </summary>
        /// <param name="bAscending">[in] EnumSortOrder</param>
        /// <param name="sSortColumnName">[in] ソート対象の列名</param>
        private bool SortExecute(TELRIVIA.MLV5.EnumSortOrder bAscending, string sSortColumnName)
        {
            // Returns true only when a known column name produced a new order.
            bool result = false;
            var temp = this.Cursor;
            // The wait cursor is shown during the sort and the previous cursor is restored in
            // finally, even if sorting throws.
            this.Cursor = Cursors.Wait;
            try
            {
                // BeginDataUpdate and the EndDataUpdate in finally bracket the refill, so the grid
                // redraws once at the end and is never left in update mode.
                this.gridCtrl.BeginDataUpdate();
                List<SasClpDataPrinter> _sortPrinters = null;

                var _orderPrinters = (IOrderedEnumerable<SasClpDataPrinter>)null;
                switch ((sSortColumnName))
                {
                    case "grdColDeviceId":
                        if (bAscending == TELRIVIA.MLV5.EnumSortOrder.Ascending)
                        {
                            _orderPrinters = _printers.OrderBy(oSortItem => oSortItem.DeviceId);
                        }
                        else
                        {
                            _orderPrinters = _printers.OrderByDescending(oSortItem => oSortItem.DeviceId);
                        }
                        break;
                    case "grdColPrinterName":
                        if (bAscending == TELRIVIA.MLV5.EnumSortOrder.Ascending)
                        {
                            _orderPrinters = _printers.OrderBy(oSortItem => oSortItem.PrinterName);
                        }
                        else
                        {
                            _orderPrinters = _printers.OrderByDescending(oSortItem => oSortItem.PrinterName);
                        }
                        break;
                    case "grdColDeviceName":
                        if (bAscending == TELRIVIA.MLV5.EnumSortOrder.Ascending)
                        {
                            _orderPrinters = _printers.OrderBy(oSortItem => oSortItem.DeviceName);
                        }
                        else
                        {
                            _orderPrinters = _printers.OrderByDescending(oSortItem => oSortItem.DeviceName);
                        }
                        break;
                    case "grdColGroupName":
                        if (bAscending == TELRIVIA.MLV5.EnumSortOrder.Ascending)
                        {
                            _orderPrinters = _printers.OrderBy(oSortItem => oSortItem.GroupName);
                        }
                        else
                        {
                            _orderPrinters = _printers.OrderByDescending(oSortItem => oSortItem.GroupName);
                        }
                        break;
                    case "grdColStatus":
                        if (bAscending == TELRIVIA.MLV5.EnumSortOrder.Ascending)
                        {
                            _orderPrinters = _printers.OrderBy(oSortItem => oSortItem.Status);
                        }
                        else
                        {
                            _orderPrinters = _printers.OrderByDescending(oSortItem => oSortItem.Status);
                        }
                        break;
                    case "grdColDeviceSerialNo":
                        if (bAscending == TELRIVIA.MLV5.EnumSortOrder.Ascending)
                        {
                            _orderPrinters = _printers.OrderBy(oSortItem => oSortItem.DeviceSerialNo);
                        }
                        else
                        {
                            _orderPrinters = _printers.OrderByDescending(oSortItem => oSortItem.DeviceSerialNo);
                        }
                        break;
                    // Any other column name, such as the detail column, leaves _orderPrinters
                    // null, so the list keeps its order and the method returns false.
                    default:
                        break;
                }

                if (_orderPrinters != null)
                {
                    // ToList must run before Clear, because OrderBy reads _printers lazily;
                    // clearing first would leave nothing to sort and empty the grid.
                    _sortPrinters = _orderPrinters.ToList();
                    this._printers.Clear();
                    this._printers.AddRange(_sortPrinters);
                    result = true;
                }
            }
            finally
            {
                this.gridCtrl.EndDataUpdate();
                this.Cursor = temp;
            }
            return result;
        }

        /// <summary>
        /// データソースのプロパティが更新された
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MyData_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only group filter changes are handled; every other property change is ignored.
            if (e.PropertyName == "CloudPrinterGroupFilter")
            {
                SelectPrinterParam oParam = null;
                if (sender is SelectPrinterParam)
                {
                    oParam = sender as SelectPrinterParam;
                }

                if (oParam != null && this.gridCtrl != null)
                {
                    // ALL_Groups, Own_Group の識別文字列
                    string sAllGroup = "(ALL_Groups)";
                    string sOwnGroup = "(Own_Group)";

                    string sFilterString = (!string.IsNullOrEmpty(oParam.CloudPrinterGroupFilter)
                        && oParam.CloudPrinterGroupFilter.Equals(sAllGroup))
                        ? string.Empty
                        : oParam.CloudPrinterGroupFilter;
                    // The own-group suffix is removed before filtering; for example
                    // "Sales(Own_Group)" becomes "Sales".
                    sFilterString = (!string.IsNullOrEmpty(sFilterString) && sFilterString.Contains(sOwnGroup))
                        ? this.RemoveAtLast(sFilterString, sOwnGroup)
                        : sFilterString;
                    // Non-empty values are quoted with single quotes doubled, so "O'Neil" becomes
                    // 'O''Neil' and the final string is "[GroupName] = 'O''Neil'".
                    sFilterString = string.IsNullOrEmpty(sFilterString) ? sFilterString : string.Format("'{0}'", sFilterString.Replace("'", "''"));

                    this.gridCtrl.FilterString = string.Format("[GroupName] = {0}", sFilterString);
                }
            }
        }

        /// <summary>
        /// 指定のグループ変更処理（ドロップダウンリスト変更）に成功した
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drpGroupFilter_Updated(object sender, EventArgs e)
        {
            // When the new group filter hides the selected row, the grid reports no selection and
            // the stored printer is cleared to empty strings and device id -1.
            object oSelectedItem;
            this.gridView.GetSelectedItem(out oSelectedItem);
            if (oSelectedItem == null)
            {
                this.gridView.ClearSelection();
                // int.MinValue is used as the row handle meaning no row, both for the selection
                // and for the focus.
                this.gridView.SelectRow(int.MinValue);
                this.gridView.FocusedRowHandle = int.MinValue;
                this.MyData.CloudPrinterName = string.Empty;
                this.MyData.CloudPrinterDeviceID = -1;
                this.MyData.CloudPrinterDeviceName = string.Empty;
                this.MyData.CloudPrinterGroupID = string.Empty;
                this.MyData.CloudPrinterGroupName = string.Empty;
            }
        }
        #endregion
        #endregion
    }
}
