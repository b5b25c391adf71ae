/*
 * Runs the modal print-options dialog, where the user picks a local printer or a cloud printer and
 * a page or row range before printing. A single window is created lazily by GetInstance and
 * reused: ShowPrintLayoutDialog fills the printer lists, sets up two DispatcherTimers and
 * subscribes to the DataContext's PropertyChanged, then blocks in ShowDialog until OK, Cancel or
 * closing hides the window. For the cloud destination, RefreshPrinters asks the shared
 * SasClpManager for the printer list, and a one-second poll (TimerProc_GridRefresh) takes in the
 * results and saves them to the SASPrinterListInfo cache file. A one-minute timer
 * (TimerProc_PeriodicUpdate) then forces another fetch. Routed-command CanExecute handlers enable
 * OK and the driver-properties button from the same state, and OKCommandExecuted validates the
 * destination and range before reporting OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Media;
using System.Printing;
using System.Xml.Linq;
using System.Windows.Threading;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.CloudPrinter;
using TELRIVIA.MLV5.Common.CloudPrinter.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Printer.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLPrint.Print.Data;

namespace TELRIVIA.MLV5.MLPrint.Print.UI.Dialog
{
    using static TELRIVIA.MLV5.MLPrint.Manager;
    using Manager = TELRIVIA.MLV5.MLPrint.Manager;
    // 6.2.0.0 #11399
    public partial class PrintLayout : ThemedWindowBase
    {
        /// <summary>
        /// Static routed commands. The OK, Cancel and Property commands match the Executed and
        /// CanExecute handlers of the same names further down.
        /// </summary>
        public static RoutedCommand OKCommand = new RoutedCommand();
        public static RoutedCommand SASSettingCommand = new RoutedCommand();
        public static RoutedCommand CancelCommand = new RoutedCommand();
        public static RoutedCommand PropertyCommand = new RoutedCommand();

        /// <summary>
        /// Working print ticket for color printers. ShowPrintLayoutDialog builds or loads it, a
        /// printer change rebuilds it, and the driver properties dialog edits it through a ref
        /// argument. On OK it is written back into DesignSettings.
        /// </summary>
        private PrintTicket m_oPrintTicket;
        /// <summary>
        /// Instance cached by GetInstance. Closing is cancelled and the window only hidden, so this
        /// one window serves every later show.
        /// </summary>
        private static PrintLayout m_oPrintLayoutDialog = null;
        /// <summary>
        /// Result handed back by ShowPrintLayoutDialog. It is reset to Cancel before each show and
        /// set to OK only at the end of OKCommandExecuted, after every check has passed.
        /// </summary>
        private EnumResult m_eResult = EnumResult.Cancel;
        /// <summary>
        /// True from just before ShowDialog until the first Activated event, so the initial focus
        /// is set once per show and not on every reactivation.
        /// </summary>
        private bool m_bIsLoad;

        /// <summary>
        /// Bindable list of print destinations. It is either the full enum list or the list with
        /// CloudPrinter filtered out by SetPrintDestinationFilter.
        /// </summary>
        public static readonly DependencyProperty PrintDestinationItemsProperty =
            DependencyProperty.Register(nameof(PrintDestinationItems), typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>), typeof(PrintLayout), new PropertyMetadata(null));

        /// <summary>
        /// Local printer list, from ArrayOfPrinterItem.Create or CreatePrinterDriver depending on
        /// device type.
        /// </summary>
        private static readonly DependencyProperty PrinterItemsProperty =
            DependencyProperty.Register(nameof(PrinterItems), typeof(ArrayOfPrinterItem), typeof(PrintLayout), new PropertyMetadata(null));

        /// <summary>
        /// Cloud printer list. It is replaced, never edited in place, so bindings see each rebuilt
        /// list as a new value.
        /// </summary>
        private static readonly DependencyProperty CloudPrinterItemsProperty =
            DependencyProperty.Register(nameof(CloudPrinterItems), typeof(ArrayOfCloudPrinterItem), typeof(PrintLayout), new PropertyMetadata(null));

        // 2018.07.28 CLPAPI001 add
        public static readonly DependencyProperty GroupFilterItemsProperty =
            DependencyProperty.Register(nameof(GroupFilterItems), typeof(ArrayOfGroupFilterItem), typeof(PrintLayout), new PropertyMetadata(null));

        /// <summary>
        /// The string labels below default to String.Empty. The Refres* methods assign them in
        /// finally blocks, so an early return resets them to empty.
        /// </summary>
        private static readonly DependencyProperty DriverNameProperty =
            DependencyProperty.Register(nameof(DriverName), typeof(string), typeof(PrintLayout), new PropertyMetadata(String.Empty));
        private static readonly DependencyProperty PortNameProperty =
            DependencyProperty.Register(nameof(PortName), typeof(string), typeof(PrintLayout), new PropertyMetadata(String.Empty));

        private static readonly DependencyProperty ModelNameProperty =
            DependencyProperty.Register(nameof(ModelName), typeof(string), typeof(PrintLayout), new PropertyMetadata(String.Empty));

        private static readonly DependencyProperty SerialNumberProperty =
            DependencyProperty.Register(nameof(SerialNumber), typeof(string), typeof(PrintLayout), new PropertyMetadata(String.Empty));

        private static readonly DependencyProperty PrinterStatusProperty =
            DependencyProperty.Register(nameof(PrinterStatus), typeof(string), typeof(PrintLayout), new PropertyMetadata(String.Empty));

        private static readonly DependencyProperty LocalPortNameProperty =
            DependencyProperty.Register(nameof(LocalPortName), typeof(string), typeof(PrintLayout), new PropertyMetadata(String.Empty));

        /// <summary>
        /// One-second poll that runs only while a SasClpManager fetch is in progress. Its IsEnabled
        /// state is what IsRunningSASAPI reports.
        /// </summary>
        private DispatcherTimer _timerGridRefresh;
        /// <summary>
        /// One-minute timer that forces a fresh cloud printer fetch through
        /// TimerProc_PeriodicUpdate.
        /// </summary>
        private DispatcherTimer _timerPeriodicUpdate;

        /// <summary>
        /// Last printer list seen from SasClpManager. The poll replaces it when the count changes
        /// and again when a fetch completes.
        /// </summary>
        private List<SasClpDataPrinter> _printers = new List<SasClpDataPrinter>();
        /// <summary>
        /// Identifier passed to SasClpManager.GetPrinters. It is built once from the App prefix
        /// plus the dialog character and kept for every later fetch.
        /// </summary>
        private string m_sSasThreadId;
        /// <summary>
        /// Cleared when a periodic tick starts a forced fetch and set again when the poll sees the
        /// fetch finish, so periodic ticks cannot start overlapping fetches.
        /// </summary>
        private bool _canPeriodicUpdate = true;
        /// <summary>
        /// Resource keys looked up through GetString.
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

                    public const string W_PageRange = "MessageBoxText.W_PageRange";

                    public const string W_RowRange = "MessageBoxText.W_RowRange";

                    public const string W_UpdateCloudPrinter = "MessageBoxText.W_UpdateCloudPrinter";
                }

                public struct Window
                {
                    public const string Title = "Window.Title";
                }
            }
        }

        /// <summary>
        /// Loads the XAML and takes the window title from resources. Per-show setup happens in
        /// ShowPrintLayoutDialog, not here.
        /// </summary>
        public PrintLayout()
        {
            InitializeComponent();
            this.Title = GetString(Const.ResourceKeys.Window.Title);
        }

        /// <summary>
        /// Null whenever DataContext is not a PrintLayoutParam. That is why many methods below
        /// return early on a null MyData.
        /// </summary>
        private PrintLayoutParam MyData
        {
            get { return this.DataContext as PrintLayoutParam; }
        }

        public List<DevExpress.Xpf.Editors.ComboBoxEditItem> PrintDestinationItems
        {
            get { return GetValue(PrintDestinationItemsProperty) as List<DevExpress.Xpf.Editors.ComboBoxEditItem>; }
            private set { SetValue(PrintDestinationItemsProperty, value); }
        }

        private ArrayOfPrinterItem PrinterItems
        {
            get { return GetValue(PrinterItemsProperty) as ArrayOfPrinterItem; }
            set { SetValue(PrinterItemsProperty, value); }
        }

        private ArrayOfCloudPrinterItem CloudPrinterItems
        {
            get { return GetValue(CloudPrinterItemsProperty) as ArrayOfCloudPrinterItem; }
            set { SetValue(CloudPrinterItemsProperty, value); }
        }

        // 2018.07.28 CLPAPI001 add
        public ArrayOfGroupFilterItem GroupFilterItems
        {
            get { return (ArrayOfGroupFilterItem)GetValue(GroupFilterItemsProperty); }
            private set { SetValue(GroupFilterItemsProperty, value); }
        }

        /// <summary>
        /// プリンタ ドライバ名
        /// </summary>
        private string DriverName
        {
            get { return GetValue(DriverNameProperty) as string; }
            set { SetValue(DriverNameProperty, value); }
        }
        /// <summary>
        /// プリンタ ポート名
        /// </summary>
        private string PortName
        {
            get { return GetValue(PortNameProperty) as string; }
            set { SetValue(PortNameProperty, value); }
        }

        /// <summary>
        /// プリンタ型番
        /// </summary>
        private string ModelName
        {
            get { return GetValue(ModelNameProperty) as string; }
            set { SetValue(ModelNameProperty, value); }
        }

        /// <summary>
        /// シリアル番号
        /// </summary>
        private string SerialNumber
        {
            get { return GetValue(SerialNumberProperty) as string; }
            set { SetValue(SerialNumberProperty, value); }
        }

        /// <summary>
        /// プリンタステータス
        /// </summary>
        private string PrinterStatus
        {
            get { return GetValue(PrinterStatusProperty) as string; }
            set { SetValue(PrinterStatusProperty, value); }
        }

        /// <summary>
        /// ローカルポート名
        /// </summary>
        private string LocalPortName
        {
            get { return GetValue(LocalPortNameProperty) as string; }
            set { SetValue(LocalPortNameProperty, value); }
        }

        /// <summary>
        /// グループフィルター一覧を自動更新可能な状態かどうか
        /// </summary>
        public bool IsCanPeriodicUpdate
        {
            get
            {
                // True only for the cloud destination, when no poll is running and no forced fetch
                // started by a periodic tick is still pending.
                if (MyData != null &&
                    MyData.PrintDestination == EnumPrintDestination.CloudPrinter &&
                     (_timerGridRefresh == null || _timerGridRefresh.IsEnabled == false) && _canPeriodicUpdate)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// SAS API を実行中かどうか
        /// </summary>
        public bool IsRunningSASAPI
        {
            get
            {
                // Uses the poll timer as the sign that a fetch is running. A timer never created
                // counts the same as a stopped one.
                if (_timerGridRefresh == null)
                {
                    return false;
                }

                if (_timerGridRefresh.IsEnabled == false)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// 印刷情報画面のインスタンスを取得します。
        /// </summary>
        /// <returns>印刷情報画面のインスタンス</returns>
        public static PrintLayout GetInstance()
        {
            // Lazy creation with no locking, so it relies on being called from the UI thread.
            if (m_oPrintLayoutDialog == null)
            {
                m_oPrintLayoutDialog = new PrintLayout();
            }

            return m_oPrintLayoutDialog;
        }

        /// <summary>
        /// 印刷情報選択画面を表示します。
        /// </summary>
        /// <returns></returns>
        public EnumResult ShowPrintLayoutDialog()
        {
            // Device type ColorPrinter selects the printer-driver list, the print-ticket handling
            // and the destination filter below.
            bool bIsPPLB = this.MyData.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter;

            //-- 6.0.0.0 #5573 add
            this.UpdateLayout();
            // Each show starts from the minimum size. The window is reused, so without this it
            // would keep whatever size the last show left.
            this.Width = this.MinWidth;
            this.Height = this.MinHeight;

            //-- 6.0.0.0 #5573 Modify
            if (MyData.CanPrinter)
            {
                // The guide text depends on whether this show can print or only preview.
                this.dlgContent.GuideText = GetString("Window.GuideText");
            }
            else
            {
                this.dlgContent.GuideText = GetString("Window.GuideTextPreview");
            }
            // Non-color devices list printers with Create, color devices with CreatePrinterDriver,
            // whose items carry driver and port names.
            if (!bIsPPLB)
            {
                this.PrinterItems = ArrayOfPrinterItem.Create();
            }
            else
            {
                this.PrinterItems = ArrayOfPrinterItem.CreatePrinterDriver();
            }

            //-- Add 2018.07.25 #10131
            if (MyData.IsMLV5Layout == false)
            {
                //-- ML_V5 #6987 begin
                if (MyData.CanPrinter)
                {
                    // Both timers are created and their Tick handlers attached only once. Later
                    // shows reuse them, so no handler is attached twice.
                    if (_timerGridRefresh == null)
                    {
                        _timerGridRefresh = new DispatcherTimer();
                        // Poll interval while a fetch runs: 1000 ms.
                        _timerGridRefresh.Interval = TimeSpan.FromMilliseconds(1000);
                        _timerGridRefresh.Tick += TimerProc_GridRefresh;
                    }
                    if (_timerPeriodicUpdate == null)
                    {
                        _timerPeriodicUpdate = new DispatcherTimer();
                        // Periodic refresh interval: 0 h, 1 min, 0 s.
                        _timerPeriodicUpdate.Interval = new TimeSpan(0, 1, 0);
                        _timerPeriodicUpdate.Tick += TimerProc_PeriodicUpdate;
                    }

                    SASPrinterListInfo oSasPrinterListInfo = null;
                    // The cached list from a previous successful fetch seeds the dropdowns before
                    // any server answer. With no cache file, oSasPrinterListInfo stays null.
                    if (SASPrinterListInfo.IsFileExists())
                    {
                        oSasPrinterListInfo = SASPrinterListInfo.Load();
                    }
                    else
                    {
                        drpGroupFilter.DisplayMember = "DisplayGroupName";
                        drpGroupFilter.ValueMember = "GroupName";
                    }

                    // The default group filter items are built from the cache, or from null when
                    // no cache file exists.
                    this.GroupFilterItems = ArrayOfGroupFilterItem.CreateDefaultItem(oSasPrinterListInfo);
                    this.MyData.IsEnableGroupFilter = true;

                    if (m_sSasThreadId == null)
                    {
                        m_sSasThreadId = App.GetSasThreadIDPrefix() + App.SasDialogThreadIDCharacter;
                    }
                    // With a cache, the saved selection is checked against it. If the device ID
                    // and name pair is not found, all five selection fields are cleared, with -1
                    // meaning no device.
                    if (oSasPrinterListInfo != null)
                    {
                        this.CloudPrinterItems = ArrayOfCloudPrinterItem.CreateFromCache(oSasPrinterListInfo);

                        // 6.0.0.0 #7040 add
                        if (CloudPrinterItems.GetItem(this.MyData.CloudPrinterDeviceID, this.MyData.CloudPrinterName) == null)
                        {
                            this.MyData.CloudPrinterName = string.Empty;
                            this.MyData.CloudPrinterDeviceID = -1;
                            this.MyData.CloudPrinterDeviceName = string.Empty;
                            this.MyData.CloudPrinterGroupID = string.Empty;
                            this.MyData.CloudPrinterGroupName = string.Empty;
                        }
                    }
                    else
                    {
                        // Without a cache, the list holds just the saved selection so the combo
                        // can still show it. When no device was saved, it holds a blank
                        // placeholder with ID -1.
                        this.CloudPrinterItems = new ArrayOfCloudPrinterItem();

                        // 6.0.0.0 #7206 Modify
                        if (MyData.CloudPrinterDeviceID != -1)
                        {
                            this.CloudPrinterItems.Add(new CloudPrinterItem(MyData.CloudPrinterDeviceID, MyData.CloudPrinterName, MyData.CloudPrinterDeviceName, MyData.CloudPrinterGroupName, MyData.CloudPrinterGroupID));
                        }
                        else
                        {
                            this.CloudPrinterItems.Add(new CloudPrinterItem(-1, string.Empty, string.Empty, string.Empty, string.Empty));
                        }
                    }
                    // Starts a fetch or reuses loaded data; see RefreshPrinters. The timers
                    // created above must exist before this call.
                    RefreshPrinters();
                }
                //-- ML_V5 #6987 end
            }
            else
            {
                //-- ダイアログ表示時のデフォルトは「ローカル印刷」とする
                MyData.PrintDestination = EnumPrintDestination.LocalPrinter;
                // For the MLV5 layout the destination was forced to local just above, and this
                // drops the cloud option from the list.
                SetPrintDestinationFilter();
            }
            //-- 6.0.0.0 #7166
            this.PrintDestinationItems = DisplayStringAttributeApp.CreateComboBoxEditItemsForEnum(typeof(EnumPrintDestination));
            // Visibility must be set before the two Refres* calls, because they return early
            // unless grpPrinter or grpAddCloudPrinter is visible.
            ChangeAddCloudPrinterVisibility();
            RefresDriverNameAndPortName();
            RefresModelNameAndPortName();
            SetPrinterStatus();
            // Sets the license note and IsTrial for the current destination.
            this.UpdateHASPNote();

            //-- #10231
            m_bIsUpdatedPrinterInfoWithCLPAPI001 = false;
            // Color-printer devices get the destination list without the cloud option, and a cloud
            // destination is switched to local.
            if (bIsPPLB)
            {
                SetPrintDestinationFilter();
            }
            //-- 印刷を実行する場合
            if (bIsPPLB && MyData.CanPrinter)
            {
                // A ticket saved in DesignSettings is reused. Otherwise one is built from the
                // output printer settings for the currently selected printer and its driver.
                if (MyData.DesignSettings.OutputPrintTicket == null)
                {
                    System.Drawing.Printing.PrinterSettings oPrinterSetting = MyData.DesignSettings.CreateOutputPrinterSettings(MyData.PrinterName, Printer.GetDriverName(MyData.PrinterName));
                    m_oPrintTicket = Printer.ConvertPrinterSettingsToPrintTicker(oPrinterSetting);
                    
                }
                else
                {
                    m_oPrintTicket = MyData.DesignSettings.OutputPrintTicket;
                    
                }
                
            }

            // Subscribed only while the dialog is up and removed after ShowDialog returns, so the
            // reused window never carries more than one handler.
            MyData.PropertyChanged += MyData_PropertyChanged;

            // Default result, so hiding through the window's close button reports Cancel.
            this.m_eResult = EnumResult.Cancel;

            m_bIsLoad = true;
            // Blocks until HideDialog hides the window from OK, Cancel or Closing.
            this.ShowDialog();
            MyData.PropertyChanged -= MyData_PropertyChanged;
            m_bIsLoad = false;

            return this.m_eResult;
        }

        /// <summary>
        /// ダイアログを非表示にします。
        /// </summary>
        private void HideDialog()
        {
            // Hides rather than closes, which ends ShowDialog while keeping the instance usable
            // for GetInstance.
            this.Hide();
        }

        /// <summary>
        /// 選択プリンタのプリンタドライブ名とプリンタポート名を更新します。
        /// </summary>
        private void RefresDriverNameAndPortName()
        {
            // Both labels are assigned in finally. Any early return, such as MyData null, no list
            // or grpPrinter not visible, leaves them empty.
            string sDriverName = string.Empty;
            string sPortName = string.Empty;

            try
            {
                if (MyData == null)
                {
                    return;
                }
                if (this.PrinterItems == null)
                {
                    return;
                }
                if (grpPrinter.Visibility != Visibility.Visible)
                {
                    return;
                }
                // Exact, case-sensitive match on printer name, taking the first hit. No match
                // leaves the labels empty.
                PrinterItem oPrinter = this.PrinterItems.Where(oItem => oItem.Name.Equals(MyData.PrinterName)).FirstOrDefault();
                if (oPrinter != null)
                {
                    sDriverName = oPrinter.DriverName;
                    sPortName = oPrinter.PortName;
                }
            }
            finally
            {
                this.DriverName = sDriverName;
                this.PortName = sPortName;
            }
        }

        /// <summary>
        /// 選択プリンタのプリンタ型番、プリンタポート名を更新します。
        /// </summary>
        private void RefresModelNameAndPortName()
        {
            // Same finally pattern for ModelName, LocalPortName and SerialNumber. The local branch
            // fills model and port, the cloud branches fill model and serial.
            string sDraiverName = string.Empty;
            string sPortName = string.Empty;
            string sSirealNumber = string.Empty;

            try
            {
                if (MyData == null)
                {
                    return;
                }
                if (this.grpAddCloudPrinter.Visibility != Visibility.Visible)
                {
                    return;
                }
                if (this.MyData.PrintDestination == EnumPrintDestination.LocalPrinter)
                {
                    if (PrinterItems == null)
                    {
                        return;
                    }
                    PrinterItem oPrinter = PrinterItems.Where(oItem => oItem.Name.Equals(MyData.PrinterName)).FirstOrDefault();
                    if (oPrinter != null)
                    {
                        sDraiverName = oPrinter.DriverName;
                        sPortName = oPrinter.PortName;
                    }
                }
                else if (this.MyData.PrintDestination == EnumPrintDestination.CloudPrinter)
                {
                    // CLPAPI003 追加
                    SasClpManager oSasClpManager = SasClpManager.GetInstance;
                    // Live data from SasClpManager wins over the cache. A match also copies name,
                    // device name, group name and group ID back into MyData.
                    if (oSasClpManager.IsSasClpPrinters && oSasClpManager.Data.Printers.Count > 0)
                    {
                        bool bIsChanged = false;
                        foreach (SasClpDataPrinter oPrinter in oSasClpManager.Data.Printers)
                        {
                            if (oPrinter.DeviceId.Equals(this.MyData.CloudPrinterDeviceID))
                            {
                                sDraiverName = oPrinter.DeviceName;
                                sSirealNumber = oPrinter.DeviceSerialNo;
                                this.MyData.CloudPrinterName = oPrinter.PrinterName;
                                this.MyData.CloudPrinterDeviceName = oPrinter.DeviceName;
                                this.MyData.CloudPrinterGroupName = oPrinter.GroupName;
                                this.MyData.CloudPrinterGroupID = oPrinter.GroupId;
                                bIsChanged = true;
                                break;
                            }
                        }
                        // A selected device missing from the live list is deselected with -1. If
                        // PrintLayoutParam raises PropertyChanged for this, MyData_PropertyChanged
                        // runs again while the dialog is shown.
                        if (bIsChanged == false)
                        {
                            this.MyData.CloudPrinterDeviceID = -1;
                        }
                    }
                    else if (SASPrinterListInfo.IsFileExists())
                    {
                        // Fallback to the cache file. Only model and serial labels are read here,
                        // and MyData is neither updated nor deselected.
                        SASPrinterListInfo oSasPrinterListInfo = SASPrinterListInfo.Load();
                        if (oSasPrinterListInfo != null && oSasPrinterListInfo.PrinterList != null)
                        {
                            foreach (PrinterListItem oPrinter in oSasPrinterListInfo.PrinterList)
                            {
                                if (oPrinter.DeviceId.Equals(this.MyData.CloudPrinterDeviceID))
                                {
                                    sDraiverName = oPrinter.DeviceName;
                                    sSirealNumber = oPrinter.DeviceSerialNo;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                this.ModelName = sDraiverName;
                this.LocalPortName = sPortName;
                this.SerialNumber = sSirealNumber;
            }
        }

        /// <summary>
        /// プリンタステータスを設定します。
        /// </summary>
        private void SetPrinterStatus()
        {
            // Unlike the Refres* methods, a null MyData returns before PrinterStatus is assigned,
            // so the previous status stays on screen.
            string sStatus = string.Empty;


            if (this.MyData == null)
            {
                return;
            }
            if (this.MyData.PrintDestination == EnumPrintDestination.LocalPrinter)
            {
                sStatus = string.Empty;
            }
            else if (this.MyData.PrintDestination == EnumPrintDestination.CloudPrinter)
            {
                // CLPAPI003 追加
                SasClpManager oSasClpManager = SasClpManager.GetInstance;
                // Status comes from the live manager data when it has printers, otherwise from the
                // cache file. A device found in neither gives an empty status.
                if (oSasClpManager.IsSasClpPrinters && oSasClpManager.Data.Printers.Count > 0)
                {
                    foreach (SasClpDataPrinter oPrinter in oSasClpManager.Data.Printers)
                    {
                        if (oPrinter.DeviceId.Equals(this.MyData.CloudPrinterDeviceID))
                        {
                            sStatus = oPrinter.Status;
                            break;
                        }
                    }
                }
                else if (SASPrinterListInfo.IsFileExists())
                {
                    SASPrinterListInfo oSasPrinterListInfo = SASPrinterListInfo.Load();
                    if (oSasPrinterListInfo != null && oSasPrinterListInfo.PrinterList != null)
                    {
                        foreach (PrinterListItem oPrinter in oSasPrinterListInfo.PrinterList)
                        {
                            if (oPrinter.DeviceId.Equals(this.MyData.CloudPrinterDeviceID))
                            {
                                sStatus = oPrinter.Status;
                                break;
                            }
                        }
                    }
                }
            }

            this.PrinterStatus = sStatus;
        }

        /// <summary>
        /// 「クラウドプリンタを追加」枠の表示状態を切り替えます。
        /// </summary>
        private void ChangeAddCloudPrinterVisibility()
        {
            // When CanPrinter is false both groups are collapsed. Otherwise exactly one is
            // visible: grpPrinter for the MLV5 layout, grpAddCloudPrinter for the rest.
            if (MyData == null)
            {
                return;
            }
            var oDestination = this.MyData.PrintDestination;
            if (this.MyData.CanPrinter == false)
            {
                this.grpAddCloudPrinter.Visibility = Visibility.Collapsed;
                this.grpPrinter.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.grpAddCloudPrinter.Visibility = (MyData.IsMLV5Layout)? Visibility.Collapsed: Visibility.Visible;
                this.grpPrinter.Visibility = (MyData.IsMLV5Layout) ? Visibility.Visible : Visibility.Collapsed;
            }


            // Row visibility follows only the destination: cloud shows name, status, serial and
            // group filter, and any other destination shows the local rows.
            if (oDestination == EnumPrintDestination.CloudPrinter)
            {
                this.grdLocalPrinterName.Visibility = Visibility.Collapsed;
                this.grdLocalPrinterProperty.Visibility = Visibility.Collapsed;
                this.grdLocalPortName.Visibility = Visibility.Collapsed;
                this.grdCloudPrinterName.Visibility = Visibility.Visible;
                this.grdPrinterStatus.Visibility = Visibility.Visible;
                this.grdSerialNumber.Visibility = Visibility.Visible;
                this.grdCloudPrinterGroupFilter.Visibility = Visibility.Visible;
            }
            else
            {
                this.grdLocalPrinterName.Visibility = Visibility.Visible;
                this.grdLocalPrinterProperty.Visibility = Visibility.Visible;
                this.grdLocalPortName.Visibility = Visibility.Visible;
                this.grdCloudPrinterName.Visibility = Visibility.Collapsed;
                this.grdPrinterStatus.Visibility = Visibility.Collapsed;
                this.grdSerialNumber.Visibility = Visibility.Collapsed;
                this.grdCloudPrinterGroupFilter.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// コンボボックスのフィルタを実施
        /// </summary>
        private void SetPrintDestinationFilter()
        {
            //-- Modify 2018.07.25 #10131 
            if (MyData == null)
            {
                return;
            }
            // Rebuilds the full destination list. The predicate keeps every item whose Tag is not
            // CloudPrinter.
            var lstPrintDestinationItems = DisplayStringAttributeApp.CreateComboBoxEditItemsForEnum(typeof(EnumPrintDestination));
            Predicate<DevExpress.Xpf.Editors.ComboBoxEditItem> oComboBoxFilter = null;
            oComboBoxFilter = (o => (EnumPrintDestination)o.Tag != EnumPrintDestination.CloudPrinter);
            // The destination is moved off CloudPrinter before the list loses that option, so the
            // bound value always stays in the list.
            if (this.MyData.PrintDestination == EnumPrintDestination.CloudPrinter)
            {
                this.MyData.PrintDestination = EnumPrintDestination.LocalPrinter;
            }

            if (oComboBoxFilter != null)
            {
                lstPrintDestinationItems = lstPrintDestinationItems.Where(o => oComboBoxFilter(o)).ToList();
            }
            //-- 6.0.0.0 #7166
            this.PrintDestinationItems = lstPrintDestinationItems;
        }

        /// <summary>
        /// クラウドプリンタ一覧を取得する
        /// </summary>
        /// <param name="bForceUpdate"></param>
        private void RefreshPrinters(bool bForceUpdate = false)
        {
            // A fetch is considered when no printers are loaded and no poll runs, or when forced,
            // or when the manager is already fetching. Otherwise the loaded data is reused. The
            // timers must already exist.
            SasClpManager oSasClpManager = SasClpManager.GetInstance;
            if ((oSasClpManager.IsSasClpPrinters == false && IsRunningSASAPI == false) || bForceUpdate || oSasClpManager.IsGettingPrinter)
            {
                // Manager idle: show progress, pause the periodic timer, start the fetch and poll
                // for its results. The group filter stays disabled until
                // UpdatePrinterAndGroupFilter re-enables it.
                if (oSasClpManager.IsSasAccessFinish)
                {
                    this.UpdatePrinterList(true);
                    _timerPeriodicUpdate.Stop();
                    oSasClpManager.GetPrinters(m_sSasThreadId, bForceUpdate, false);
                    _timerGridRefresh.Start();
                    this.MyData.IsEnableGroupFilter = false;
                }
                else if (bForceUpdate == false && oSasClpManager.IsGettingPrinter)
                {
                    // A fetch started elsewhere is still running, so the dialog attaches to it:
                    // progress shown, periodic paused, poll started if needed, and no second fetch
                    // requested.
                    this.UpdatePrinterList(true);
                    if (_timerPeriodicUpdate.IsEnabled)
                    {
                        _timerPeriodicUpdate.Stop();
                    }
                    if (_timerGridRefresh.IsEnabled == false)
                    {
                        _timerGridRefresh.Start();
                    }
                    this.MyData.IsEnableGroupFilter = false;
                }
                else
                {
                    // Forced while the manager is busy with another stage: nothing is fetched now
                    // and the periodic timer is rearmed to try again in a minute, unless a poll is
                    // running.
                    if (_timerGridRefresh.IsEnabled == false)
                    {
                        _timerPeriodicUpdate.Start();
                    }
                }
            }
            else
            {
                // Data already loaded: the list is rebuilt from the manager, with a blank item
                // added when the saved device ID and name pair no longer exists.
                bool bAddBlankItem = false;
                if (MyData != null && ArrayOfCloudPrinterItem.IsExistPrinter(MyData.CloudPrinterDeviceID, MyData.CloudPrinterName) == false)
                {
                    bAddBlankItem = true;
                }
                this.CloudPrinterItems = ArrayOfCloudPrinterItem.Create(bAddBlankItem);
                this.UpdateCloudPrinterDropDown();
                this.RefresModelNameAndPortName();
                this.SetPrinterStatus();

                if (_timerGridRefresh.IsEnabled == false)
                {
                    _timerPeriodicUpdate.Start();
                }
            }

            // A forced fetch hides the no-connection icon. The poll shows it again if the fetch
            // ends with an exception.
            if (bForceUpdate)
            {
                this.ShowCannotConnectToServerIcon(false);
            }
            else
            {
                this.ShowCannotConnectToServerIcon(MyData.IsCannotConnectToServer);
            }
        }

        /// <summary>
        /// クラウドプリンタの一覧表示状態を切り替えます。
        /// </summary>
        /// <param name="bStart"></param>
        private void UpdatePrinterList(bool bStart)
        {
            // Shows the progress indicator while a fetch is in progress and collapses it when
            // done.
            this.pbeCloudPrinterProgress.Visibility = (bStart) ? Visibility.Visible : Visibility.Collapsed;
        }

        private void ShowCannotConnectToServerIcon(bool bShow = true)
        {
            // Uses Hidden rather than Collapsed. OKCommandCanExecute tests for Hidden exactly, so
            // an icon in any other state keeps OK disabled for a cloud printer.
            this.imgCannotConnectToServer.Visibility = (bShow) ? Visibility.Visible : Visibility.Hidden;
        }

        private string RemoveAtLast(string source, string target)
        {
            // Removes the last occurrence of target. For example "Sales(Own_Group)" minus
            // "(Own_Group)" gives "Sales". The only caller checks Contains first.
            if (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(target) || source.Length < target.Length) return source;
            return source.Remove(source.LastIndexOf(target), target.Length);
        }

        /// <summary>
        /// クラウドプリンターリストのフィルター設定をする
        /// </summary>
        private void UpdateCloudPrinterDropDown()
        {
            // Nothing is filtered until a group filter is chosen, or while the cloud list has not
            // been created yet.
            if (String.IsNullOrEmpty(MyData.CloudPrinterGroupFilter))
            {
                return;
            }
            if (this.CloudPrinterItems == null)
            {
                return;
            }
            // SAS 問い合わせ有無に関わらず、必要なノードのみの情報を更新する

            ArrayOfCloudPrinterItem oPrinterItems = new ArrayOfCloudPrinterItem();
            Predicate<CloudPrinterItem> oComboBoxFilter = null;
            // Always starts from the full list without a blank item, not from the currently
            // filtered CloudPrinterItems. Switching groups can therefore widen the list again.
            List<CloudPrinterItem> lstCloudPrinterItems = ArrayOfCloudPrinterItem.Create(false).ToList();
            string sGroupFilter = MyData.CloudPrinterGroupFilter;

            // CLPAPI003 change start
            if (GroupFilterItems != null && !sGroupFilter.Equals("(ALL_Groups)") && GroupFilterItems.Where(oItem => oItem.DisplayGroupName.Contains(sGroupFilter)).FirstOrDefault() == null)
            {
                // A filter matching no group display name is remapped through the selected
                // printer's group ID, or falls back to "(ALL_Groups)". Assigning it back to MyData
                // can raise another CloudPrinterGroupFilter change.
                GroupFilterItem oGroupFilterItem = GroupFilterItems.Where(oItem => oItem.GroupId.Contains(MyData.CloudPrinterGroupID)).FirstOrDefault();
                if (oGroupFilterItem != null)
                {
                    sGroupFilter = oGroupFilterItem.GroupName;
                    MyData.CloudPrinterGroupFilter = sGroupFilter;
                }
                else
                {
                    sGroupFilter = "(ALL_Groups)";
                    MyData.CloudPrinterGroupFilter = sGroupFilter;
                }
            }

            if (!sGroupFilter.Equals("(ALL_Groups)"))
            {
                string sOwnGroupSuffix = "(Own_Group)";
                // The own-group entry carries the "(Own_Group)" suffix, which the group names on
                // printers do not. For example "Sales(Own_Group)" becomes "Sales", and the
                // predicate keeps "Sales" printers plus any ID -1 placeholder.
                sGroupFilter = !string.IsNullOrEmpty(sGroupFilter) && sGroupFilter.Contains(sOwnGroupSuffix) ? RemoveAtLast(sGroupFilter, sOwnGroupSuffix) : sGroupFilter;
                oComboBoxFilter = (o => o.GroupName.Equals(sGroupFilter) || o.DeviceId == -1);

            }

            // CLPAPI003 change end
            if (oComboBoxFilter != null)
            {
                lstCloudPrinterItems = lstCloudPrinterItems.Where(o => oComboBoxFilter(o)).ToList();
            }

            // Copied into a new collection and assigned, so the binding sees a replaced list
            // rather than an edited one.
            if (lstCloudPrinterItems != null && lstCloudPrinterItems.Count() > 0)
            {
                foreach (CloudPrinterItem oCloudPrinterItem in lstCloudPrinterItems)
                {
                    oPrinterItems.Add(oCloudPrinterItem);
                }
            }

            this.CloudPrinterItems = oPrinterItems;


            // CLPAPI003 内部情報更新処理
            SasClpManager oSasClpManager = SasClpManager.GetInstance;
            // If the selected device ID and name pair is in live data but outside the chosen
            // group, the selection is cleared with -1. The group ID is refreshed from live data
            // either way.
            if (oSasClpManager.IsSasClpPrinters && oSasClpManager.Data.Printers.Count > 0)
            {
                foreach (SasClpDataPrinter oPrinter in oSasClpManager.Data.Printers)
                {
                    if (oPrinter.DeviceId.Equals(this.MyData.CloudPrinterDeviceID) && oPrinter.PrinterName.Equals(this.MyData.CloudPrinterName))
                    {
                        if (!sGroupFilter.Equals("(ALL_Groups)"))
                        {
                            if (string.IsNullOrEmpty(oPrinter.GroupName) || !oPrinter.GroupName.Equals(sGroupFilter))
                            {
                                this.MyData.CloudPrinterDeviceID = -1;
                            }
                        }
                        this.MyData.CloudPrinterGroupID = oPrinter.GroupId;
                        break;
                    }
                }
            }
        }

        private void UpdateHASPNote()
        {
            // Online license with local destination: the note depends on expiry, and IsTrial
            // follows the trial edition only when expired. Cloud destination forces IsTrial false.
            // Offline: standard note, with IsTrial left untouched.
            if (App.IsOnlineLicense)
            {
                if (MyData.PrintDestination == EnumPrintDestination.LocalPrinter)
                {
                    if (App.IsLicenseExpiredLocalPrinter)
                    {
                        MyData.IsTrial = App.IsTrialEdition;
                        txtHASPNote.Text = GetString("NoAutheticateNoteLocalPrint.Content");
                    }
                    else
                    {
                        MyData.IsTrial = false;
                        txtHASPNote.Text = GetString("NoAutheticateNote.Content");
                    }

                }
                else if (MyData.PrintDestination == EnumPrintDestination.CloudPrinter)
                {
                    MyData.IsTrial = false;
                }
            }
            else
            {
                txtHASPNote.Text = GetString("NoAutheticateNote.Content");
            }
        }

        //-- 6.0.0.0 #7339 Add begin
        private bool m_bIsUpdatedPrinterInfoWithCLPAPI001 = false;
        /// <summary>
        /// Runs once per fetch, when the poll first sees the printer-list stage done. It rebuilds
        /// the cloud list with a blank item and clears a selection the new list lacks.
        /// </summary>
        private void UpdatePrinterAndGroupFilter()
        {
            SasClpManager oSasClpManager = SasClpManager.GetInstance;
            CloudPrinterItems = ArrayOfCloudPrinterItem.Create(true);

            // 6.0.0.0 #7040 add
            if (CloudPrinterItems.GetItem(this.MyData.CloudPrinterDeviceID, this.MyData.CloudPrinterName) == null)
            {
                this.MyData.CloudPrinterName = string.Empty;
                this.MyData.CloudPrinterDeviceID = -1;
                this.MyData.CloudPrinterDeviceName = string.Empty;
                this.MyData.CloudPrinterGroupID = string.Empty;
                this.MyData.CloudPrinterGroupName = string.Empty;
            }

            string sRootGroupID = string.Empty;
            string sRootGroupName = string.Empty;
            // The root group is taken from the first printer flagged IsParentGroup. Without one,
            // the root ID and name stay empty.
            SasClpDataPrinter oRootSasClpDataPrinter = oSasClpManager.Data.Printers.Where(oItem => oItem.IsParentGroup == true).FirstOrDefault();
            if (oRootSasClpDataPrinter != null)
            {
                sRootGroupID = oRootSasClpDataPrinter.GroupId;
                sRootGroupName = oRootSasClpDataPrinter.GroupName;
            }
            
            // XmlにPrinter郡を全件設定した上でドロップダウンを設定する
            GroupFilterItems = ArrayOfGroupFilterItem.AddItem(oSasClpManager.Data.Printers, sRootGroupID, sRootGroupName);
            if (MyData != null)
            {
                // グループフィルタが未設定時はCLPが選択中のプリンタが含まれているグループを設定する
                if (String.IsNullOrEmpty(MyData.CloudPrinterGroupFilter))
                {
                    // With no filter chosen yet, the item whose display name contains the
                    // own-group resource text is picked, else "(ALL_Groups)". The empty assignment
                    // first makes the final value differ from the previous one, so a change-only
                    // setter still notifies.
                    GroupFilterItem oGroupFilterItem = GroupFilterItems.Where(oItem => oItem.DisplayGroupName.Contains(GetString("GroupFilterItemOwn.Content"))).FirstOrDefault();
                    MyData.CloudPrinterGroupFilter = "";
                    MyData.CloudPrinterGroupFilter = (oGroupFilterItem != null) ? oGroupFilterItem.GroupName : "(ALL_Groups)";
                    
                }
                else
                {
                    // A stored filter is kept if some display name contains it. Otherwise it is
                    // remapped by group ID or set to "(ALL_Groups)", using the same
                    // empty-then-value reassignment to trigger UpdateCloudPrinterDropDown.
                    string sTemp = MyData.CloudPrinterGroupFilter;
                    if (GroupFilterItems != null && !sTemp.Equals("(ALL_Groups)") && GroupFilterItems.Where(oItem => oItem.DisplayGroupName.Contains(sTemp)).FirstOrDefault() == null)
                    {
                        GroupFilterItem oGroupFilterItem = GroupFilterItems.Where(oItem => oItem.GroupId.Contains(MyData.CloudPrinterGroupID)).FirstOrDefault();
                        if (oGroupFilterItem != null)
                        {
                            sTemp = oGroupFilterItem.GroupName;
                        }
                        else
                        {
                            sTemp = "(ALL_Groups)";
                        }
                    }
                    MyData.CloudPrinterGroupFilter = "";
                    MyData.CloudPrinterGroupFilter = sTemp;
                }
                this.MyData.IsEnableGroupFilter = true;
            }
        }
        //-- 6.0.0.0 #7339 Add end

        #region イベント

        /// <summary>
        /// 画面が表示されたときに発生するイベントです。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ThemedWindowBase_Activated(object sender, EventArgs e)
        {
            // Initial focus goes to the printer dropdown when printing is possible, else to OK.
            // Only the first activation per show does this.
            if (MyData == null)
            {
                return;
            }
            if (m_bIsLoad)
            {
                if (this.MyData.CanPrinter)
                {
                    this.drpPrinter.Focus();
                }
                else
                {
                    this.btnOK.Focus();
                }
            }

            m_bIsLoad = false;
        }

        private void ThemedWindowBase_Closing(object sender, CancelEventArgs e)
        {
            // Both timers stop so no tick runs against a hidden window, and the progress indicator
            // is reset for the next show.
            if (_timerGridRefresh != null)
            {
                _timerGridRefresh.Stop();
            }
            if (_timerPeriodicUpdate != null)
            {
                _timerPeriodicUpdate.Stop();
            }
            if (this.pbeCloudPrinterProgress.Visibility == Visibility.Visible)
            {
                this.pbeCloudPrinterProgress.Visibility = Visibility.Collapsed;
            }
            // The close is cancelled and the window hidden instead, keeping the cached instance
            // alive. m_eResult is untouched, normally Cancel.
            e.Cancel = true;
            this.HideDialog();
        }

        /// <summary>
        /// 印刷情報画面のプロパティが更新される度に発生するイベントです。
        /// </summary>
        /// <param name="sender">コントロール</param>
        /// <param name="e">イベント引数</param>
        private void MyData_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Keeps labels and state in step with edits made through bindings while the dialog is
            // shown.
            string sPropertyName = e.PropertyName;
            switch (sPropertyName)
            {
                case "PrinterName":
                case "CloudPrinterDeviceID":
                    //-- Modefy 2018.07.25 #10131 Modefy
                    RefresDriverNameAndPortName();
                    RefresModelNameAndPortName();
                    this.SetPrinterStatus();

                    // For color printers a printer change rebuilds the ticket from
                    // LayoutDesignSettings for the new printer. Edits made earlier through the
                    // properties dialog are replaced.
                    if (MyData.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter)
                    {
                        System.Drawing.Printing.PrinterSettings oPrinterSetting = MyData.DesignSettings.LayoutDesignSettings.CreateOutputPrinterSettings(MyData.PrinterName, Printer.GetDriverName(MyData.PrinterName));
                        m_oPrintTicket = Printer.ConvertPrinterSettingsToPrintTicker(oPrinterSetting);
                    }
                    break;
                case "PrintDestination":
                    // Group visibility does not depend on destination, so the Refres* calls can
                    // run before the row visibility switch here.
                    RefresDriverNameAndPortName();
                    RefresModelNameAndPortName();
                    this.ChangeAddCloudPrinterVisibility();
                    this.SetPrinterStatus();
                    this.UpdateHASPNote();
                    break;
                // Re-filters the cloud printer list to the chosen group.
                case "CloudPrinterGroupFilter":
                    this.UpdateCloudPrinterDropDown();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// プロパティが実行されると発生するイベントです。
        /// </summary>
        /// <param name="sender">コントロール</param>
        /// <param name="e">イベント引数</param>
        private void PropertyCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The dialog's window handle is passed as owner. The ticket goes by ref so the driver
            // dialog's changes land in m_oPrintTicket, which OK later saves.
            IntPtr hwnd = new System.Windows.Interop.WindowInteropHelper(System.Windows.Window.GetWindow(this)).Handle;
            Printer.GetPrinterDriverProperties(hwnd, MyData.PrinterName, ref m_oPrintTicket);
        }

        /// <summary>
        /// プロパティが実行できるかどうかを調べます。
        /// </summary>
        /// <param name="sender">コントロール</param>
        /// <param name="e">イベント引数</param>
        private void PropertyCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Starts disabled, and each failed check returns, so only a state passing every check
            // for its layout enables the button.
            e.CanExecute = false;

            if (!this.IsLoaded)
            {
                return;
            }

            //-- Add 2018.07.25 #10131
            //-- printer groupbox
            if (this.grpAddCloudPrinter.Visibility != Visibility.Visible)
            {
                // With the cloud group hidden, the button needs a color printer, no output to
                // file, a non-empty printer list and a printer that Manager.Print accepts.
                if (MyData == null)
                {
                    return;
                }
                if (MyData.DesignSettings == null || MyData.DesignSettings.DeviceType != EnumDeviceType.ColorPrinter)
                {
                    return;
                }
                //-- 「印刷したデータを保存する」がONの場合はプロパティを無効にする
                if (MyData.IsOutputFile)
                {
                    return;
                }
                if (PrinterItems == null || PrinterItems.Count < 1)
                {
                    return;
                }
                if (Manager.Print.IsValidPrinter(MyData.PrinterName, MyData.DesignSettings.DeviceType) == false)
                {
                    return;
                }
            }
            else
            {
                if (MyData == null)
                {
                    return;
                }
                // With the cloud group shown, a local destination needs the same checks except the
                // output-to-file one. A cloud destination never enables it.
                if (MyData.PrintDestination == EnumPrintDestination.LocalPrinter)
                {
                    if (MyData == null)
                    {
                        return;
                    }
                    if (MyData.DesignSettings == null || MyData.DesignSettings.DeviceType != EnumDeviceType.ColorPrinter)
                    {
                        return;
                    }
                    if (PrinterItems == null || PrinterItems.Count < 1)
                    {
                        return;
                    }
                    if (Manager.Print.IsValidPrinter(MyData.PrinterName, MyData.DesignSettings.DeviceType) == false)
                    {
                        return;
                    }
                }
                else if (this.MyData.PrintDestination == EnumPrintDestination.CloudPrinter)
                {
                    return;
                }
            }
            e.CanExecute = true;
        }

        /// <summary>
        /// OKボタンが実行されると発生するイベントです。
        /// </summary>
        /// <param name="sender">コントロール</param>
        /// <param name="e">イベント引数</param>
        private void OKCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            //-- 印刷先ドロップダウンが非表示、または印刷先がローカルプリンターの場合
            if (this.grpAddCloudPrinter.Visibility != Visibility.Visible ||
                ((this.grpAddCloudPrinter.Visibility == Visibility.Visible) && ((this.MyData.PrintDestination == EnumPrintDestination.LocalPrinter))))
            {
                // Preview-only shows skip printer validation. With output to file on, an unknown
                // printer is accepted.
                if (MyData.CanPrinter)
                {
                    //-- 「印刷したデータを保存する」がONの場合はプリンタ必須チェックを行わない
                    if ((MyData.IsOutputFile == false) &&
                        (Manager.Print.IsValidPrinter(MyData.PrinterName, MyData.DesignSettings.DeviceType) == false))
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_NotSelected"), MessageBoxButton.OK, null, "#AppName#");
                        return;
                    }

                    // Converts the working ticket back to printer settings and stores both the
                    // settings and the ticket in DesignSettings. This runs before the range
                    // checks, so a rejected range still leaves them updated.
                    if (MyData.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter)
                    {
                        System.Drawing.Printing.PrinterSettings oPrinterSetting = Printer.ConvertPrintTicketToPrinterSettigns(MyData.PrinterName, m_oPrintTicket);
                        MyData.DesignSettings.UpdatePrinterDriver(oPrinterSetting, Printer.GetDriverName(MyData.PrinterName), true);
                        MyData.DesignSettings.OutputPrintTicket = m_oPrintTicket;
                    }
                }
            }
            else
            {
                //-- 「印刷したデータを保存する」がONの場合はプリンタ必須チェックを行わない
                if ((MyData.CanPrinter) &&
                    (MyData.IsOutputFile == false) &&
                    (Manager.Print.IsValidCloudPrinter(MyData.CloudPrinterName, MyData.DesignSettings.DeviceType, MyData.CloudPrinterDeviceID, false) == false))
                {
                    // Cloud destination: the device must pass IsValidCloudPrinter unless printing
                    // is impossible or output goes to a file.
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_NotSelected"), MessageBoxButton.OK, null, "#AppName#");
                    return;
                }
            }



            //-- 印刷範囲のチェック
            switch (MyData.PrintDataUnit)
            {
                case EnumPrintDataUnit.PageRange:
                    // A true result from the text box's own message check aborts OK.
                    if (this.txtPage.ShowMessageBox())
                    {
                        return;
                    }
                    if (string.IsNullOrEmpty(MyData.PageRange))
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_PageRange"), MessageBoxButton.OK, null, "#AppName#");
                        return;
                    }
                    // A null result means the text could not be parsed as a page list.
                    int[] aPages = LibString.ParsePageString(MyData.PageRange);
                    if (aPages == null)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_PageRange"), MessageBoxButton.OK, null, "#AppName#");
                        return;
                    }
                    bool bIsValid = false;
                    // Accepted when at least one listed page is in 1..TotalPageNumber. With
                    // TotalPageNumber 2, "0,3" is rejected and "2,9" is accepted through page 2.
                    for (int i = 0; i < aPages.Length; i++)
                    {
                        if (aPages[i] > 0 && aPages[i] <= MyData.TotalPageNumber)
                        {
                            bIsValid = true;
                            break;
                        }
                    }
                    if (bIsValid == false)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_PageRange"), MessageBoxButton.OK, null, "#AppName#");
                        return;
                    }
                    break;
                case EnumPrintDataUnit.RowRange:
                    if (this.txtRow.ShowMessageBox())
                    {
                        return;
                    }
                    if (string.IsNullOrEmpty(MyData.RowRange))
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_RowRange"), MessageBoxButton.OK, null, "#AppName#");
                        return;
                    }
                    // Row ranges use the same parser as page ranges.
                    int[] aRows = LibString.ParsePageString(MyData.RowRange);
                    if (aRows == null)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_RowRange"), MessageBoxButton.OK, null, "#AppName#");
                        return;
                    }
                    bIsValid = false;
                    for (int i = 0; i < aRows.Length; i++)
                    {
                        // The first in-range row that is also visible accepts the range. For
                        // "0,5,7" with MaxRow 10 and visible rows {7}, row 5 is skipped and row 7
                        // accepts it.
                        if (aRows[i] > 0 && aRows[i] <= MyData.MaxRow)
                        {
                            if (MyData.VisibleRowNumbers != null && MyData.VisibleRowNumbers.Contains(aRows[i]))
                            {
                                bIsValid = true;
                                break;
                            }
                        }
                    }
                    if (bIsValid == false)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_RowRange"), MessageBoxButton.OK, null, "#AppName#");
                        return;
                    }
                    break;
            }
            // Reached only when destination and range checks have all passed.
            this.m_eResult = EnumResult.OK;
            this.HideDialog();
        }

        /// <summary>
        /// OKボタンが表示されるかどうか調べます。
        /// </summary>
        /// <param name="sender">コントロール</param>
        /// <param name="e">イベント</param>
        private void OKCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // OK stays disabled until the window has loaded and MyData is available.
            e.CanExecute = false;

            if (MyData == null)
            {
                return;
            }
            if (!this.IsLoaded)
            {
                return;
            }

            //-- 印刷先ドロップダウンが非表示の場合
            if (this.grpAddCloudPrinter.Visibility != Visibility.Visible)
            {
                //-- 「印刷したデータを保存する」がONの場合はプリンタの存在チェックを行わない
                if (MyData.IsOutputFile)
                {
                    // Output to file needs no printer, so OK is enabled regardless of selection.
                    e.CanExecute = true;
                }
                else if (MyData.CanPrinter == false || Manager.Print.IsValidPrinter(MyData.PrinterName, MyData.DesignSettings.DeviceType))
                {
                    e.CanExecute = true;
                }
            }
            else
            {
                //-- 「印刷したデータを保存する」がONの場合はプリンタの存在チェックを行わない
                if (MyData.IsOutputFile)
                {
                    e.CanExecute = true;
                }
                else if (this.MyData.PrintDestination == EnumPrintDestination.LocalPrinter)
                {
                    // A local printer must be valid unless the show is preview-only.
                    if ((MyData.CanPrinter == false || Manager.Print.IsValidPrinter(MyData.PrinterName, MyData.DesignSettings.DeviceType)))
                    {
                        e.CanExecute = true;
                    }
                }
                else if ((this.MyData.PrintDestination == EnumPrintDestination.CloudPrinter))
                {
                    //biCli-通信回線未成立の時、OKボタンは活性させない
                    if ((MyData.CanPrinter == false || Manager.Print.IsValidCloudPrinter(MyData.CloudPrinterName, 
                        MyData.DesignSettings.DeviceType, 
                        MyData.CloudPrinterDeviceID, 
                        false) ))
                    {
                        //6.0.0.0 9726 色々な場合のOK動作
                        if (this.imgCannotConnectToServer.Visibility == Visibility.Hidden) {
                            // A cloud printer also needs the no-connection icon hidden. After a
                            // failed fetch, OK stays disabled until a forced refresh hides the
                            // icon again.
                            e.CanExecute = true;
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Cancelボタンが実行されると発生するイベントです。
        /// </summary>
        /// <param name="sender">コントロール</param>
        /// <param name="e">イベント引数</param>
        private void CancelCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Explicit cancel; hiding ends ShowDialog with Cancel.
            this.m_eResult = EnumResult.Cancel;
            this.HideDialog();
        }

        /// <summary>
        /// Cancelボタンが表示されるかどうか調べます。
        /// </summary>
        /// <param name="sender">コントロール</param>
        /// <param name="e">イベント</param>
        private void CancelCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Cancel is available in every state.
            e.CanExecute = true;
        }

        /// <summary>
        /// 一定時間ごとにクラウドプリンタリストを更新します。
        /// </summary>
        private void TimerProc_GridRefresh(object sender, EventArgs e)
        {
            // Fires every second while a fetch runs and follows the manager through its list stage
            // and detail stage.
            SasClpManager oSasClpManager = SasClpManager.GetInstance;

            bool bPrintersUpdated = false;

            // The snapshot is replaced only when the printer count changes between ticks.
            if (oSasClpManager.IsSasClpPrinters)
            {
                List<SasClpDataPrinter> AfterPrinters = oSasClpManager.Data.Printers;
                if (AfterPrinters.Count != _printers.Count)
                {
                    _printers.Clear();
                    _printers.AddRange(AfterPrinters);
                }
            }            

            // List stage done, details pending: lists and group filter are rebuilt once per fetch,
            // guarded by the flag, while labels refresh every tick.
            if (oSasClpManager.IsSasPrinterListAccessFinish && !oSasClpManager.IsSasPrinterDetailAccessFinish)
            {
                // 6.0.0.0 #7339
                if (!m_bIsUpdatedPrinterInfoWithCLPAPI001)
                {
                    this.UpdatePrinterAndGroupFilter();
                    m_bIsUpdatedPrinterInfoWithCLPAPI001 = true;
                }

                RefresModelNameAndPortName();
                this.SetPrinterStatus();
            }

            // Both stages done: the poll stops, and the one-time rebuild runs here if the first
            // stage was never observed.
            if (oSasClpManager.IsSasPrinterListAccessFinish && oSasClpManager.IsSasPrinterDetailAccessFinish)
            {
                this._timerGridRefresh.Stop();
                // 6.0.0.0 #7339
                if (!m_bIsUpdatedPrinterInfoWithCLPAPI001)
                {
                    this.UpdatePrinterAndGroupFilter();
                    m_bIsUpdatedPrinterInfoWithCLPAPI001 = true;
                }

                Exception exAccess = oSasClpManager.GetSasAccessException;
                if (exAccess != null)
                {
                    // A fetch exception only shows the icon. Nothing here hides it, so a success
                    // after a failure keeps it until a forced RefreshPrinters.
                    ShowCannotConnectToServerIcon();
                }
                _printers.Clear();
                _printers.AddRange(oSasClpManager.Data.Printers);
                // Makes WPF requery CanExecute, so OK reflects the new printer data and icon state
                // without waiting for user input.
                CommandManager.InvalidateRequerySuggested();

                if (exAccess == null)
                {
                    // The cache is rewritten only after an error-free fetch, so a failed fetch
                    // leaves the previous cache file for the next show.
                    SASPrinterListInfo oSasPrinterListInfo = new SASPrinterListInfo();
                    foreach (SasClpDataPrinter oPrinter in oSasClpManager.Data.Printers)
                    {
                        var oItem = new PrinterListItem()
                        {
                            DeviceId = oPrinter.DeviceId,
                            PrinterName = oPrinter.PrinterName,
                            DeviceName = oPrinter.DeviceName,
                            DeviceSerialNo = oPrinter.DeviceSerialNo,
                            GroupName = oPrinter.GroupName,
                            Status = oPrinter.Status,
                            JobNum = oPrinter.JobNum,
                            GroupId = oPrinter.GroupId,
                            LoginId = oPrinter.LoginId,
                            LastLoginAt = oPrinter.LastLoginAt,
                            PauseStatus = oPrinter.PauseStatus,
                            DeviceStatus = oPrinter.DeviceStatus,
                            IsParentGroup = oPrinter.IsParentGroup
                        };
                        oSasPrinterListInfo.PrinterList.Add(oItem);
                    }
                    oSasPrinterListInfo.Save(false);
                }

                // Allows the next periodic tick to start a fetch again.
                bPrintersUpdated = true;
                _canPeriodicUpdate = true;
            }

            if (bPrintersUpdated)
            {
                // Final label refresh. The progress bar is collapsed and the flag reset so the
                // next fetch rebuilds lists again, then the one-minute timer is rearmed.
                RefresModelNameAndPortName();
                this.SetPrinterStatus();
                this.UpdatePrinterList(false);
                m_bIsUpdatedPrinterInfoWithCLPAPI001 = false;
                this._timerPeriodicUpdate.Start();
            }
        }

        /// <summary>
        /// 一定時間ごとに実行するタイマー制御
        /// </summary>
        private void TimerProc_PeriodicUpdate(object sender, EventArgs e)
        {
            // Ticks with a local destination or a running poll do nothing. The timer keeps ticking
            // either way.
            if (IsCanPeriodicUpdate)
            {
                // Blocks further periodic fetches and requeries commands before forcing a refresh.
                // The poll sets the flag back when the fetch completes.
                _canPeriodicUpdate = false;
                CommandManager.InvalidateRequerySuggested();
                this.RefreshPrinters(true);
            }
        }

        private void btnHelp_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Any exception from showing help goes to HandleException instead of escaping the
                // click handler.
                App.ShowHelp(this.HelpId);
            }
            catch (Exception oEx)
            {
                this.HandleException(oEx, true);
            }
        }

        #endregion
    }
}
