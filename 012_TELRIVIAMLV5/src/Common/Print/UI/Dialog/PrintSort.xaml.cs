/*
 * Shows a modal print dialog where the user picks a local printer or a cloud printer and ends with
 * OK, skip or cancel. One window instance is shared and reused: its result sits in m_eResult, and
 * Closing is turned into Hide. ShowPrintSortDialog fills the bound lists from the PrintSortParam
 * DataContext and decides which print destinations are offered. It seeds the cloud list from a
 * locally saved printer list and asks SasClpManager for fresh data. A one-second timer then
 * watches that fetch, rebuilds the printer and group drop-downs and saves the list, while a
 * one-minute timer starts forced refreshes. For color printers a PrintTicket is also kept, edited
 * through the Property command and written back on OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.CloudPrinter;
using TELRIVIA.MLV5.Common.CloudPrinter.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Print.Data;
using TELRIVIA.MLV5.Common.Printer.Data;
using TELRIVIA.MLV5.Controls;
using static TELRIVIA.MLV5.Manager;

namespace TELRIVIA.MLV5.Common.Print.UI.Dialog
{
    /// <summary>
    ///     PrintSort.xaml の相互作用ロジック
    /// </summary>
    public partial class PrintSort : ThemedWindowBase
    {
        #region コマンド

        /// <summary>
        /// Static routed commands, shared by every PrintSort instance; each has an Executed and a
        /// CanExecute handler further down in this class.
        /// </summary>
        public static RoutedCommand PropertyCommand = new RoutedCommand();
        public static RoutedCommand OKCommand = new RoutedCommand();
        public static RoutedCommand SkipCommand = new RoutedCommand();
        public static RoutedCommand CancelCommand = new RoutedCommand();

        #endregion

        #region 変数

        /// <summary>
        /// Created lazily by GetInstance and never cleared here, so every showing reuses the same
        /// window together with its timers, thread ID and print ticket.
        /// </summary>
        private static PrintSort         m_oPrintSortDialog = null;
        /// <summary>
        /// Returned by ShowPrintSortDialog; it is reset to Cancel before each showing, so leaving
        /// through the window frame (Closing) also yields Cancel.
        /// </summary>
        private        EnumResult        m_eResult          = EnumResult.Cancel;
        /// <summary>
        /// Set just before ShowDialog and cleared by the first Activated event, so the printer
        /// drop-down gets focus once per showing and not on later reactivations.
        /// </summary>
        private        bool              m_bIsLoad;
        /// <summary>
        /// Cleared for the preset applications; while false, ShowPrintSortDialog skips all cloud
        /// setup and removes the cloud destination from the choices.
        /// </summary>
        private        bool              m_bIsCloudPrint = true;
        /// <summary>
        /// One-second poll of the cloud printer fetch; its IsEnabled state is what IsRunningSASAPI
        /// and IsCanPeriodicUpdate treat as "a fetch is in progress".
        /// </summary>
        private        DispatcherTimer   _timerGridRefresh;
        /// <summary>
        /// Thread ID passed to SasClpManager.GetPrinters, built once from the application's prefix
        /// plus its dialog character and kept across showings.
        /// </summary>
        private        string            m_sSasThreadId;
        /// <summary>
        /// Printer name the current m_oPrintTicket was built for; PropertyCommandExecuted rebuilds
        /// the ticket when MyData.PrinterName differs from it.
        /// </summary>
        private        string            m_sPrinterName = string.Empty;
        /// <summary>
        /// Snapshot of the manager's printer list, refreshed by the grid timer when the count
        /// changes and copied in full when the fetch completes.
        /// </summary>
        private        List<SasClpDataPrinter> _printers                        = new List<SasClpDataPrinter>();
        /// <summary>
        /// One-minute timer whose tick forces a new cloud fetch when IsCanPeriodicUpdate allows it.
        /// </summary>
        private        DispatcherTimer   _timerPeriodicUpdate;
        /// <summary>
        /// Cleared when a periodic refresh starts and set back to true only by
        /// TimerProc_GridRefresh once both accesses finish, so later one-minute ticks do nothing
        /// while it is false.
        /// </summary>
        private        bool              _canPeriodicUpdate                     = true;
        /// <summary>
        /// Makes UpdatePrinterAndGroupFilter run once per fetch cycle. It is set after that call
        /// and cleared when the fetch completes and on each showing.
        /// </summary>
        private bool m_bIsUpdatedPrinterInfoWithCLPAPI001 = false;
        /// <summary>
        /// Ticket edited through the printer driver's property sheet; on OK for color printers it
        /// is converted back to PrinterSettings and stored in DesignSettings.
        /// </summary>
        private PrintTicket              m_oPrintTicket;

        #endregion

        #region 定数

        /// <summary>
        /// Resource keys passed to GetString for the window title, warning messages and group
        /// filter labels.
        /// </summary>
        private class Const
        {
            #region リソースキー

            internal struct ResourceKeys
            {
                internal struct Window
                {
                    public const string Title       = "Window.Title";
                    public const string PresetTitle = "Window.Preset.Title";
                }

                internal struct MessageBoxText
                {
                    public const string W_NotSelected          = "MessageBoxText.W_NotSelected";
                    /// <summary>
                    /// The key GetString looks up for the warning text about updating the cloud
                    /// printer.
                    /// </summary>
                    public const string W_UpdateCloudPrinter = "MessageBoxText.W_UpdateCloudPrinter";
                }
                internal struct GroupFilter
                {
                    public const string All = "GroupFilterItemAll.Content";
                    /// <summary>
                    /// Looked up in UpdatePrinterAndGroupFilter to find the own-group entry by
                    /// matching its display text.
                    /// </summary>
                    public const string Own = "GroupFilterItemOwn.Content";
                }
            }

            #endregion
        }

        #endregion

        #region プロパティ

        /// <summary>
        ///     マイデータ取得
        /// </summary>
        private PrintSortParam MyData => DataContext as PrintSortParam;

        /// <summary>
        /// Destination combo items; ShowPrintSortDialog first sets the full enum list, and
        /// SetPrintDestinationFilter may replace it with a list missing one destination.
        /// </summary>
        public static readonly DependencyProperty PrintDestinationItemsProperty =
            DependencyProperty.Register("PrintDestinationItems", typeof(List<ComboBoxEditItem>), typeof(PrintSort));

        public List<ComboBoxEditItem> PrintDestinationItems
        {
            get => GetValue(PrintDestinationItemsProperty) as List<ComboBoxEditItem>;
            private set => SetValue(PrintDestinationItemsProperty, value);
        }

        /// <summary>
        /// Local printer list. ShowPrintSortDialog fills it from one factory for color printers and
        /// another for all other devices, and it is matched by Name against MyData.PrinterName.
        /// </summary>
        private static readonly DependencyProperty PrinterItemsProperty =
            DependencyProperty.Register("PrinterItems", typeof(ArrayOfPrinterItem), typeof(PrintSort));

        private ArrayOfPrinterItem PrinterItems
        {
            get => GetValue(PrinterItemsProperty) as ArrayOfPrinterItem;
            set => SetValue(PrinterItemsProperty, value);
        }

        /// <summary>
        /// Cloud printer list. It is always replaced by a new collection rather than changed in
        /// place, so the binding receives a new value each time.
        /// </summary>
        private static readonly DependencyProperty CloudPrinterItemsProperty =
            DependencyProperty.Register("CloudPrinterItems", typeof(ArrayOfCloudPrinterItem), typeof(PrintSort));

        private ArrayOfCloudPrinterItem CloudPrinterItems
        {
            get => GetValue(CloudPrinterItemsProperty) as ArrayOfCloudPrinterItem;
            set => SetValue(CloudPrinterItemsProperty, value);
        }

        /// <summary>
        /// Group filter choices, built from the cached list on showing and rebuilt from live
        /// manager data by UpdatePrinterAndGroupFilter.
        /// </summary>
        public static readonly DependencyProperty GroupFilterItemsProperty =
            DependencyProperty.Register("GroupFilterItems", typeof(ArrayOfGroupFilterItem), typeof(PrintSort));

        public ArrayOfGroupFilterItem GroupFilterItems
        {
            get => (ArrayOfGroupFilterItem) GetValue(GroupFilterItemsProperty);
            private set => SetValue(GroupFilterItemsProperty, value);
        }

        /// <summary>
        /// Display-only strings defaulting to empty; the refresh methods write them in finally
        /// blocks, so an early return clears any stale value.
        /// </summary>
        private static readonly DependencyProperty DriverNameProperty =
            DependencyProperty.Register("DriverName", typeof(string), typeof(PrintSort), new PropertyMetadata(string.Empty));

        private string DriverName
        {
            get => GetValue(DriverNameProperty) as string;
            set => SetValue(DriverNameProperty, value);
        }
        
        private static readonly DependencyProperty PortNameProperty =
            DependencyProperty.Register("PortName", typeof(string), typeof(PrintSort), new PropertyMetadata(string.Empty));

        private string PortName
        {
            get => GetValue(PortNameProperty) as string;
            set => SetValue(PortNameProperty, value);
        }
        
        private static readonly DependencyProperty ModelNameProperty =
            DependencyProperty.Register("ModelName", typeof(string), typeof(PrintSort), new PropertyMetadata(string.Empty));

        private string ModelName
        {
            get => GetValue(ModelNameProperty) as string;
            set => SetValue(ModelNameProperty, value);
        }
        
        private static readonly DependencyProperty SerialNumberProperty =
            DependencyProperty.Register("SerialNumber", typeof(string), typeof(PrintSort), new PropertyMetadata(string.Empty));

        private string SerialNumber
        {
            get => GetValue(SerialNumberProperty) as string;
            set => SetValue(SerialNumberProperty, value);
        }

        /// <summary>
        /// Status text of the selected cloud printer; it is set to empty for local printing.
        /// </summary>
        private static readonly DependencyProperty PrinterStatusProperty =
            DependencyProperty.Register("PrinterStatus", typeof(string), typeof(PrintSort), new PropertyMetadata(string.Empty));

        private string PrinterStatus
        {
            get => GetValue(PrinterStatusProperty) as string;
            set => SetValue(PrinterStatusProperty, value);
        }
        
        /// <summary>
        /// Written by RefresModelNameAndPortName, while PortName is written by
        /// RefresDriverNameAndPortName; both come from the same PrinterItem.
        /// </summary>
        private static readonly DependencyProperty LocalPortNameProperty =
            DependencyProperty.Register("LocalPortName", typeof(string), typeof(PrintSort), new PropertyMetadata(string.Empty));

        private string LocalPortName
        {
            get => GetValue(LocalPortNameProperty) as string;
            set => SetValue(LocalPortNameProperty, value);
        }

        /// <summary>
        /// 定周期更新が可能か取得する
        /// </summary>
        public bool IsCanPeriodicUpdate
        {
            // True only when data exists, the destination is CloudPrinter, no grid poll is running
            // and _canPeriodicUpdate is set. For example, with LocalPrinter selected the
            // one-minute tick does nothing.
            get
            {
                if (MyData != null)
                {
                    if (MyData.PrintDestination == EnumPrintDestination.CloudPrinter)
                    {
                        if (_timerGridRefresh == null || !_timerGridRefresh.IsEnabled)
                        {
                            if (_canPeriodicUpdate)
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
        }


        /// <summary>
        /// SAS API実行中
        /// </summary>
        public bool IsRunningSASAPI
        {
            // Reflects only whether this dialog's grid-refresh timer is running, not the state of
            // SasClpManager itself.
            get
            {
                if (_timerGridRefresh == null || !_timerGridRefresh.IsEnabled)
                {
                    return false;
                }
                return true;
            }
        }


        #endregion

        #region コンストラクタ

        /// <summary>
        ///     コンストラクタ
        /// </summary>
        public PrintSort()
        {
            // Builds the XAML content before Title and HelpId are set.
            InitializeComponent();

            // The two preset applications get the preset title and have cloud printing turned off;
            // every other application type keeps the normal title.
            EnumApplicationType eApplicationType = TELRIVIA.MLV5.Manager.App.ApplicationType;
            if (eApplicationType == EnumApplicationType.MLPresetMaintenance ||
                eApplicationType == EnumApplicationType.MLPresetPrint)
            {
                Title = GetString(Const.ResourceKeys.Window.PresetTitle);
                m_bIsCloudPrint = false;
            }
            else
            {
                Title = GetString(Const.ResourceKeys.Window.Title);
            }

            // Application types not listed here leave HelpId at whatever the base window provides.
            switch (TELRIVIA.MLV5.Manager.App.ApplicationType)
            {
                case EnumApplicationType.MLPrint:
                    HelpId = "MLPrint_Dialog_Print_PrintSort";
                    break;
                case EnumApplicationType.MLPresetMaintenance:
                    HelpId = "MLPresetMaintenance_Dialog_Print_Preset";
                    break;
                case EnumApplicationType.MLPresetPrint:
                    HelpId = "MLPresetPrint_Dialog_Print_PrintPreset";
                    break;
            }

            // Subscribed once here, because the same instance is reused through GetInstance.
            Loaded += PrintSort_Loaded;
        }

        #endregion

        #region メソッド

        /// <summary>
        ///     インスタンス取得
        /// </summary>
        /// <returns>ダイアログのインスタンス</returns>
        public static PrintSort GetInstance()
        {
            // Creates the window on the first call only; later calls return the same window, and
            // the window is hidden rather than closed, so it stays usable.
            if (m_oPrintSortDialog == null)
            {
                m_oPrintSortDialog = new PrintSort();
            }
            return m_oPrintSortDialog;
        }

        /// <summary>
        ///     ダイアログ表示
        /// </summary>
        /// <returns>結果</returns>
        public EnumResult ShowPrintSortDialog()
        {
            // Requires DataContext to be a PrintSortParam with DesignSettings set; MyData is null
            // otherwise and this line would throw.
            bool bIsColorPrinter = MyData.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter;

            // Layout is updated and then the size is reset to the minimum, so every showing starts
            // at the minimum size however the window was last resized.
            UpdateLayout();
            Width  = MinWidth;
            Height = MinHeight;

            if (!bIsColorPrinter)
            {
                // Non-color devices and color printers get their local printer lists from
                // different factories.
                PrinterItems = ArrayOfPrinterItem.Create();
            }
            else
            {
                PrinterItems = ArrayOfPrinterItem.CreatePrinterDriver();
            }

            PrintDestinationItems = DisplayStringAttributeApp.CreateComboBoxEditItemsForEnum(typeof(EnumPrintDestination));

            // Cloud setup runs unless cloud printing is disabled, the layout is MLV5, or this is
            // an auto-print with LocalPrinter explicitly set. Example: auto-print, destination
            // LocalPrinter, destination set goes to the else branch, which forces local and
            // removes the cloud choice.
            if (m_bIsCloudPrint && !MyData.IsMLV5Layout &&
                (!MyData.IsAutoPrint || MyData.PrintDestination != EnumPrintDestination.LocalPrinter || MyData.IsNotSetPrintDestination))
            {
                // For auto-print with CloudPrinter explicitly set, the local choice is removed so
                // the user can only confirm a cloud printer.
                if (MyData.IsAutoPrint && MyData.PrintDestination == EnumPrintDestination.CloudPrinter && !MyData.IsNotSetPrintDestination)
                {
                    SetPrintDestinationFilter(EnumPrintDestination.LocalPrinter);
                }

                // Both timers are created once, on the first showing that reaches the cloud path.
                // RefreshPrinters uses them unchecked, so it must only be called after this point.
                if (_timerGridRefresh == null)
                {
                    _timerGridRefresh = new DispatcherTimer();
                    _timerGridRefresh.Interval = TimeSpan.FromMilliseconds(1000d);
                    _timerGridRefresh.Tick += TimerProc_GridRefresh;
                }

                if (_timerPeriodicUpdate == null)
                {
                    _timerPeriodicUpdate = new DispatcherTimer();
                    // One minute (0 h, 1 min, 0 s) between periodic refresh ticks.
                    _timerPeriodicUpdate.Interval = new TimeSpan(0, 1, 0);
                    _timerPeriodicUpdate.Tick += TimerProc_PeriodicUpdate;
                }

                //ローカルに保存したプリンター情報を読み込む
                SASPrinterListInfo oPrinterListInfo = null;
                // Reads the printer list saved by an earlier completed fetch. Without that file
                // the group drop-down's display and value members are set here directly.
                if (SASPrinterListInfo.IsFileExists())
                {
                    oPrinterListInfo = SASPrinterListInfo.Load();
                }
                else
                {
                    drpGroupFilter.DisplayMember = "DisplayGroupName";
                    drpGroupFilter.ValueMember   = "GroupName";
                }

                // Built from the cached info, which is null when no file exists.
                GroupFilterItems = ArrayOfGroupFilterItem.CreateDefaultItem(oPrinterListInfo);
                MyData.IsEnableGroupFilter = true;

                // Built once; later showings reuse the same thread ID.
                if (m_sSasThreadId == null)
                {
                    m_sSasThreadId = TELRIVIA.MLV5.Manager.App.GetSasThreadIDPrefix() + TELRIVIA.MLV5.Manager.App.SasDialogThreadIDCharacter;
                }

                // When the cached list lacks the stored selection, all five selection fields are
                // cleared, with DeviceID -1 meaning "no printer".
                if (oPrinterListInfo != null)
                {
                    CloudPrinterItems = ArrayOfCloudPrinterItem.CreateFromCache(oPrinterListInfo);
                    if (CloudPrinterItems.GetItem(MyData.CloudPrinterDeviceID, MyData.CloudPrinterName) == null)
                    {
                        MyData.CloudPrinterName       = string.Empty;
                        MyData.CloudPrinterDeviceID   = -1;
                        MyData.CloudPrinterDeviceName = string.Empty;
                        MyData.CloudPrinterGroupID    = string.Empty;
                        MyData.CloudPrinterGroupName  = string.Empty;
                    }
                }
                else
                {
                    // Without a cache the list holds exactly one entry: the stored selection, or a
                    // -1 placeholder when nothing is stored.
                    CloudPrinterItems = new ArrayOfCloudPrinterItem();
                    if (MyData.CloudPrinterDeviceID != -1)
                    {
                        CloudPrinterItems.Add(new CloudPrinterItem(MyData.CloudPrinterDeviceID, MyData.CloudPrinterName, MyData.CloudPrinterDeviceName, MyData.CloudPrinterGroupName, MyData.CloudPrinterGroupID));
                    }
                    else
                    {
                        CloudPrinterItems.Add(new CloudPrinterItem(-1, string.Empty, string.Empty, string.Empty, string.Empty));
                    }
                }

                // Either starts a fetch or, when the manager already holds printers, builds the
                // lists from that data right away.
                RefreshPrinters(false);
            }
            else
            {
                // Cloud printing is not offered, so the destination is forced to local and the
                // cloud choice removed.
                MyData.PrintDestination = EnumPrintDestination.LocalPrinter;
                SetPrintDestinationFilter(EnumPrintDestination.CloudPrinter);
            }

            // These read MyData.PrintDestination, so they must run after every branch above has
            // set or forced it.
            ChangeAddCloudPrinterVisibility();
            RefresDriverNameAndPortName();
            RefresModelNameAndPortName();
            SetPrinterStatus();
            UpdateHASPNote();
            // Cleared so the first progress tick of the new fetch rebuilds the printer and group
            // lists.
            m_bIsUpdatedPrinterInfoWithCLPAPI001 = false;

            // For color printers the ticket comes from DesignSettings.OutputPrintTicket if one was
            // saved; otherwise it is built from printer settings for the current printer. The
            // cloud choice is removed even if the cloud branch ran above.
            if (bIsColorPrinter)
            {
                m_sPrinterName = MyData.PrinterName;
                if (MyData.DesignSettings.OutputPrintTicket == null)
                {
                    PrinterSettings oPrinterSettings = MyData.DesignSettings
                        .CreateOutputPrinterSettings(MyData.PrinterName, Manager.Printer.GetDriverName(MyData.PrinterName));
                    m_oPrintTicket = Manager.Printer.ConvertPrinterSettingsToPrintTicker(oPrinterSettings);
                }
                else
                {
                    m_oPrintTicket = MyData.DesignSettings.OutputPrintTicket;
                }
                SetPrintDestinationFilter(EnumPrintDestination.CloudPrinter);
            }

            // ShowDialog blocks until a command handler or Closing hides the window; m_bIsLoad is
            // cleared afterwards in case Activated never ran.
            m_eResult = EnumResult.Cancel;
            m_bIsLoad = true;
            ShowDialog();
            m_bIsLoad = false;

            return m_eResult;
        }

        /// <summary>
        ///     ダイアログを隠す
        /// </summary>
        private void HideDialog()
        {
            Hide();
        }

        /// <summary>
        ///     ドライバー名とポート名を更新する
        /// </summary>
        private void RefresDriverNameAndPortName()
        {
            // Start empty; the finally block writes these even on the early returns, so the labels
            // are cleared when there is no data or printer list.
            string sDriverName = string.Empty;
            string sPortName   = string.Empty;
            try
            {
                if (MyData == null)
                {
                    return;
                }
                if (PrinterItems == null)
                {
                    return;
                }

                // First item whose Name exactly equals MyData.PrinterName; no match leaves both
                // values empty.
                PrinterItem oPrinterItem = PrinterItems.Where(oItem => oItem.Name.Equals(MyData.PrinterName)).FirstOrDefault();
                if (oPrinterItem != null)
                {
                    sDriverName = oPrinterItem.DriverName;
                    sPortName   = oPrinterItem.PortName;
                }
            }
            finally
            {
                DriverName = sDriverName;
                PortName   = sPortName;
            }
        }

        /// <summary>
        ///     機種名、ポート名、シリアル番号を更新する
        /// </summary>
        private void RefresModelNameAndPortName()
        {
            string sModelName    = string.Empty;
            string sPortName     = string.Empty;
            string sSerialNumber = string.Empty;
            try
            {
                if (MyData == null)
                {
                    return;
                }

                // For local printing the model label shows the local item's DriverName, and its
                // port goes to LocalPortName.
                if (MyData.IsMLV5Layout || MyData.PrintDestination == EnumPrintDestination.LocalPrinter)
                {
                    if (PrinterItems == null)
                    {
                        return;
                    }

                    PrinterItem oPrinterItem = PrinterItems.Where(oItem => oItem.Name.Equals(MyData.PrinterName)).FirstOrDefault();
                    if (oPrinterItem != null)
                    {
                        sModelName = oPrinterItem.DriverName;
                        sPortName  = oPrinterItem.PortName;
                    }
                }
                else if (MyData.PrintDestination == EnumPrintDestination.CloudPrinter)
                {
                    // Live manager data is preferred. A match by DeviceId also copies the printer
                    // name, group name and group ID into MyData; no match sets DeviceID to -1,
                    // dropping the selection.
                    SasClpManager oCloudPrintManager = SasClpManager.GetInstance;
                    if (oCloudPrintManager.IsSasClpPrinters && oCloudPrintManager.Data.Printers.Count > 0)
                    {
                        bool bFound = false;
                        foreach (SasClpDataPrinter oCloudPrinter in oCloudPrintManager.Data.Printers)
                        {
                            if (oCloudPrinter.DeviceId.Equals(MyData.CloudPrinterDeviceID))
                            {
                                sModelName    = oCloudPrinter.DeviceName;
                                sSerialNumber = oCloudPrinter.DeviceSerialNo;
                                MyData.CloudPrinterName      = oCloudPrinter.PrinterName;
                                MyData.CloudPrinterGroupName = oCloudPrinter.GroupName;
                                MyData.CloudPrinterGroupID   = oCloudPrinter.GroupId;
                                bFound = true;
                                break;
                            }
                        }
                        if (!bFound)
                        {
                            MyData.CloudPrinterDeviceID = -1;
                        }
                    }
                    else if (SASPrinterListInfo.IsFileExists())
                    {
                        SASPrinterListInfo oPrinterListInfo = SASPrinterListInfo.Load();
                        if (oPrinterListInfo != null && oPrinterListInfo.PrinterList != null)
                        {
                            foreach (PrinterListItem oListItem in oPrinterListInfo.PrinterList)
                            {
                                if (oListItem.DeviceId.Equals(MyData.CloudPrinterDeviceID))
                                {
                                    sModelName    = oListItem.DeviceName;
                                    sSerialNumber = oListItem.DeviceSerialNo;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // In the cloud branches sPortName stays empty, so LocalPortName is cleared for
                // cloud printers.
                ModelName     = sModelName;
                LocalPortName = sPortName;
                SerialNumber  = sSerialNumber;
            }
        }

        /// <summary>
        ///     プリンターの状態を設定する
        /// </summary>
        private void SetPrinterStatus()
        {
            // Unlike the refresh methods, a null MyData returns before the property is written, so
            // the previous status stays shown.
            string sStatus = string.Empty;
            if (MyData == null)
            {
                return;
            }

            if (MyData.IsMLV5Layout || MyData.PrintDestination == EnumPrintDestination.LocalPrinter)
            {
                sStatus = string.Empty;
            }
            else if (MyData.PrintDestination == EnumPrintDestination.CloudPrinter)
            {
                SasClpManager oCloudPrintManager = SasClpManager.GetInstance;
                // Same lookup order as RefresModelNameAndPortName: live manager data first, then
                // the saved list file, matched by DeviceId.
                if (oCloudPrintManager.IsSasClpPrinters && oCloudPrintManager.Data.Printers.Count > 0)
                {
                    foreach (SasClpDataPrinter oCloudPrinter in oCloudPrintManager.Data.Printers)
                    {
                        if (oCloudPrinter.DeviceId.Equals(MyData.CloudPrinterDeviceID))
                        {
                            sStatus = oCloudPrinter.Status;
                            break;
                        }
                    }
                }
                else if (SASPrinterListInfo.IsFileExists())
                {
                    SASPrinterListInfo oPrinterListInfo = SASPrinterListInfo.Load();
                    if (oPrinterListInfo != null && oPrinterListInfo.PrinterList != null)
                    {
                        foreach (PrinterListItem oListItem in oPrinterListInfo.PrinterList)
                        {
                            if (oListItem.DeviceId.Equals(MyData.CloudPrinterDeviceID))
                            {
                                sStatus = oListItem.Status;
                                break;
                            }
                        }
                    }
                }
            }

            PrinterStatus = sStatus;
        }

        /// <summary>
        ///     印刷先に応じた表示非表示の切り替え
        /// </summary>
        private void ChangeAddCloudPrinterVisibility()
        {
            if (MyData == null)
            {
                return;
            }

            // MLV5 layouts always get the local layout whatever the destination; a destination
            // that is neither value leaves visibility unchanged.
            if (MyData.IsMLV5Layout || MyData.PrintDestination == EnumPrintDestination.LocalPrinter)
            {
                grdLocalPrinterName.Visibility        = Visibility.Visible;
                grdLocalPortName.Visibility           = Visibility.Visible;
                grdCloudPrinterName.Visibility        = Visibility.Collapsed;
                grdPrinterStatus.Visibility           = Visibility.Collapsed;
                grdSerialNumber.Visibility            = Visibility.Collapsed;
                grdCloudPrinterGroupFilter.Visibility = Visibility.Collapsed;
                lblCurrentCloudModelName.Visibility   = Visibility.Collapsed;
                lblCurrentLocalModelName.Visibility   = Visibility.Visible;
            }
            else if (MyData.PrintDestination == EnumPrintDestination.CloudPrinter)
            {
                grdLocalPrinterName.Visibility        = Visibility.Collapsed;
                grdLocalPortName.Visibility           = Visibility.Collapsed;
                grdCloudPrinterName.Visibility        = Visibility.Visible;
                grdPrinterStatus.Visibility           = Visibility.Visible;
                grdSerialNumber.Visibility            = Visibility.Visible;
                grdCloudPrinterGroupFilter.Visibility = Visibility.Visible;
                lblCurrentCloudModelName.Visibility   = Visibility.Visible;
                lblCurrentLocalModelName.Visibility   = Visibility.Collapsed;
            }
        }

        /// <summary>
        ///     印刷先の選択肢から指定の印刷先を除外する
        /// </summary>
        /// <param name="eRemovePrintDestination">除外する印刷先</param>
        private void SetPrintDestinationFilter(EnumPrintDestination eRemovePrintDestination)
        {
            // The list is rebuilt in full each time, so only one destination is ever missing. If
            // the current destination is the one removed, it switches to the other so the combo
            // keeps a valid selection.
            List<ComboBoxEditItem> oItems = DisplayStringAttributeApp.CreateComboBoxEditItemsForEnum(typeof(EnumPrintDestination));
            Predicate<ComboBoxEditItem> oComboBoxFilter = null;

            if (eRemovePrintDestination == EnumPrintDestination.CloudPrinter)
            {
                oComboBoxFilter = o => (EnumPrintDestination)o.Tag != EnumPrintDestination.CloudPrinter;
                if (MyData.PrintDestination == EnumPrintDestination.CloudPrinter)
                {
                    MyData.PrintDestination = EnumPrintDestination.LocalPrinter;
                }
            }
            else if (eRemovePrintDestination == EnumPrintDestination.LocalPrinter)
            {
                oComboBoxFilter = o => (EnumPrintDestination)o.Tag != EnumPrintDestination.LocalPrinter;
                if (MyData.PrintDestination == EnumPrintDestination.LocalPrinter)
                {
                    MyData.PrintDestination = EnumPrintDestination.CloudPrinter;
                }
            }

            if (oComboBoxFilter != null)
            {
                oItems = oItems.Where(o => oComboBoxFilter(o)).ToList();
            }

            PrintDestinationItems = oItems;
        }

        /// <summary>
        ///     クラウドプリンター情報を更新する
        /// </summary>
        /// <param name="bForceUpdate">強制更新</param>
        private void RefreshPrinters(bool bForceUpdate = false)
        {
            // A fetch is needed when the manager has no printers and no poll is running, when
            // forced, or while the manager is already fetching. Otherwise the else branch builds
            // the lists from the data already held.
            SasClpManager oCloudPrintManager = SasClpManager.GetInstance;

            if ((!oCloudPrintManager.IsSasClpPrinters && !IsRunningSASAPI) || bForceUpdate || oCloudPrintManager.IsGettingPrinter)
            {
                // After the previous access has finished, a new GetPrinters call starts. The
                // progress bar shows, the periodic timer pauses, the grid poll starts and the
                // group filter is disabled until the poll rebuilds it.
                if (oCloudPrintManager.IsSasAccessFinish)
                {
                    UpdatePrinterList(true);
                    _timerPeriodicUpdate.Stop();
                    oCloudPrintManager.GetPrinters(m_sSasThreadId, bForceUpdate, false);
                    _timerGridRefresh.Start();
                    MyData.IsEnableGroupFilter = false;
                }
                else if (!bForceUpdate && oCloudPrintManager.IsGettingPrinter)
                {
                    UpdatePrinterList(true);
                    if (_timerPeriodicUpdate.IsEnabled)
                    {
                        _timerPeriodicUpdate.Stop();
                    }
                    if (!_timerGridRefresh.IsEnabled)
                    {
                        _timerGridRefresh.Start();
                    }
                    MyData.IsEnableGroupFilter = false;
                }
                else if (!_timerGridRefresh.IsEnabled)
                {
                    _timerPeriodicUpdate.Start();
                }
            }
            else
            {
                bool bNotExistPrinter = false;
                // Flags a stored selection that is missing from the manager data, so Create can
                // add an entry for it.
                if (MyData != null && !ArrayOfCloudPrinterItem.IsExistPrinter(MyData.CloudPrinterDeviceID, MyData.CloudPrinterName))
                {
                    bNotExistPrinter = true;
                }
                CloudPrinterItems = ArrayOfCloudPrinterItem.Create(bNotExistPrinter);
                UpdateCloudPrinterDropDown();
                RefresModelNameAndPortName();
                SetPrinterStatus();
                if (!_timerGridRefresh.IsEnabled)
                {
                    _timerPeriodicUpdate.Start();
                }
            }

            // A forced refresh hides the server icon until the poll reports an exception;
            // otherwise the icon follows MyData.IsCannotConnectToServer.
            if (bForceUpdate)
            {
                ShowCannotConnectToServerIcon(false);
                return;
            }
            ShowCannotConnectToServerIcon(MyData.IsCannotConnectToServer);
        }

        /// <summary>
        ///     プリンター一覧取得中表示の切り替え
        /// </summary>
        /// <param name="bStart">取得開始</param>
        private void UpdatePrinterList(bool bStart)
        {
            pbeCloudPrinterProgress.Visibility = bStart ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        ///     サーバー接続不可アイコンの表示切り替え
        /// </summary>
        /// <param name="bShow">表示</param>
        private void ShowCannotConnectToServerIcon(bool bShow = true)
        {
            // Uses Hidden rather than Collapsed. OKCommandCanExecute tests for Visibility.Hidden
            // exactly, so any other hidden state would keep OK disabled for cloud printers.
            imgCannotConnectToServer.Visibility = bShow ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        ///     最後に現れる文字列を削除する
        /// </summary>
        /// <param name="source">対象文字列</param>
        /// <param name="target">削除する文字列</param>
        /// <returns>削除後の文字列</returns>
        private string RemoveAtLast(string source, string target)
        {
            // Returns source unchanged when either string is empty or target is longer. Example:
            // ("Sales(Own_Group)", "(Own_Group)") becomes "Sales". The only caller checks Contains
            // first, so LastIndexOf finds a position.
            if (string.IsNullOrEmpty(source) || string.IsNullOrEmpty(target) || source.Length < target.Length)
            {
                return source;
            }
            return source.Remove(source.LastIndexOf(target), target.Length);
        }

        /// <summary>
        ///     グループフィルターに応じてクラウドプリンターの選択肢を更新する
        /// </summary>
        private void UpdateCloudPrinterDropDown()
        {
            // Nothing happens while no group filter is set.
            if (MyData == null || string.IsNullOrEmpty(MyData.CloudPrinterGroupFilter))
            {
                return;
            }
            if (CloudPrinterItems == null)
            {
                return;
            }

            ArrayOfCloudPrinterItem oNewItems = new ArrayOfCloudPrinterItem();
            Predicate<CloudPrinterItem> oComboBoxFilter = null;
            // Filtering always starts from the full list built from manager data, not from the
            // current CloudPrinterItems, so switching groups never narrows an already-filtered
            // list.
            List<CloudPrinterItem> oItems = ArrayOfCloudPrinterItem.Create(false).ToList();
            string sGroupFilter = MyData.CloudPrinterGroupFilter;

            // A filter value matching no group display name is replaced by the group whose GroupId
            // contains the selected printer's group ID, or by "(ALL_Groups)". An empty
            // CloudPrinterGroupID matches the first item, because every string contains the empty
            // string.
            if (GroupFilterItems != null && !"(ALL_Groups)".Equals(sGroupFilter) &&
                GroupFilterItems.Where(oItem => oItem.DisplayGroupName.Contains(sGroupFilter)).FirstOrDefault() == null)
            {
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
                string sOwnGroup = "(Own_Group)";
                // Example: filter "Sales(Own_Group)" becomes "Sales", keeping printers whose
                // GroupName is "Sales" plus the -1 placeholder entry.
                sGroupFilter = !string.IsNullOrEmpty(sGroupFilter) && sGroupFilter.Contains(sOwnGroup) ? RemoveAtLast(sGroupFilter, sOwnGroup) : sGroupFilter;
                oComboBoxFilter = o => o.GroupName.Equals(sGroupFilter) || o.DeviceId == -1;
            }

            if (oComboBoxFilter != null)
            {
                oItems = oItems.Where(o => oComboBoxFilter(o)).ToList();
            }

            if (oItems != null && oItems.Count() > 0)
            {
                foreach (CloudPrinterItem oItem in oItems)
                {
                    oNewItems.Add(oItem);
                }
            }

            // Replaced even when empty, so the drop-down then has no items.
            CloudPrinterItems = oNewItems;

            SasClpManager oCloudPrintManager = SasClpManager.GetInstance;
            if (oCloudPrintManager.IsSasClpPrinters && oCloudPrintManager.Data.Printers.Count > 0)
            {
                foreach (SasClpDataPrinter oCloudPrinter in oCloudPrintManager.Data.Printers)
                {
                    // The selected printer is looked up by both DeviceId and name. If it lies
                    // outside the active group its DeviceID is set to -1 to clear the selection,
                    // and its group ID is refreshed either way.
                    if (oCloudPrinter.DeviceId.Equals(MyData.CloudPrinterDeviceID) && oCloudPrinter.PrinterName.Equals(MyData.CloudPrinterName))
                    {
                        if (!sGroupFilter.Equals("(ALL_Groups)") && !oCloudPrinter.GroupName.Equals(sGroupFilter))
                        {
                            MyData.CloudPrinterDeviceID = -1;
                        }
                        MyData.CloudPrinterGroupID = oCloudPrinter.GroupId;
                        return;
                    }
                }
            }
        }

        /// <summary>
        ///     HASP注釈を更新する
        /// </summary>
        private void UpdateHASPNote()
        {
            // Only online licenses change IsTrial. Local printing with an expired local-printer
            // license takes the trial state from the edition and shows the local-print note. Cloud
            // printing clears IsTrial but leaves the note text unchanged.
            if (TELRIVIA.MLV5.Manager.App.IsOnlineLicense)
            {
                if (MyData.PrintDestination == EnumPrintDestination.LocalPrinter)
                {
                    if (TELRIVIA.MLV5.Manager.App.IsLicenseExpiredLocalPrinter)
                    {
                        MyData.IsTrial   = TELRIVIA.MLV5.Manager.App.IsTrialEdition;
                        txtHASPNote.Text = GetString("NoAutheticateNoteLocalPrint.Content");
                        return;
                    }
                    MyData.IsTrial   = false;
                    txtHASPNote.Text = GetString("NoAutheticateNote.Content");
                    return;
                }
                if (MyData.PrintDestination == EnumPrintDestination.CloudPrinter)
                {
                    MyData.IsTrial = false;
                }
            }
            else
            {
                // Offline licenses always show the plain note and leave IsTrial as it was.
                txtHASPNote.Text = GetString("NoAutheticateNote.Content");
            }
        }

        /// <summary>
        ///     プリンター・グループフィルタの更新
        /// </summary>
        private void UpdatePrinterAndGroupFilter()
        {
            SasClpManager oCloudPrintManager = SasClpManager.GetInstance;

            // Rebuilt from live data, clearing all five selection fields when the stored printer
            // is not in the new list.
            CloudPrinterItems = ArrayOfCloudPrinterItem.Create(true);
            if (CloudPrinterItems.GetItem(MyData.CloudPrinterDeviceID, MyData.CloudPrinterName) == null)
            {
                MyData.CloudPrinterName       = string.Empty;
                MyData.CloudPrinterDeviceID   = -1;
                MyData.CloudPrinterDeviceName = string.Empty;
                MyData.CloudPrinterGroupID    = string.Empty;
                MyData.CloudPrinterGroupName  = string.Empty;
            }

            string sParentGroupId   = string.Empty;
            string sParentGroupName = string.Empty;
            // The first printer flagged as parent group supplies the parent group ID and name; if
            // there is none, both stay empty.
            SasClpDataPrinter oParentGroupPrinter = oCloudPrintManager.Data.Printers.Where(oItem => oItem.IsParentGroup).FirstOrDefault();
            if (oParentGroupPrinter != null)
            {
                sParentGroupId   = oParentGroupPrinter.GroupId;
                sParentGroupName = oParentGroupPrinter.GroupName;
            }

            GroupFilterItems = ArrayOfGroupFilterItem.AddItem(oCloudPrintManager.Data.Printers, sParentGroupId, sParentGroupName);

            if (MyData != null)
            {
                // With no filter yet, the own-group entry is chosen by its localized display text,
                // falling back to "(ALL_Groups)".
                if (string.IsNullOrEmpty(MyData.CloudPrinterGroupFilter))
                {
                    GroupFilterItem oOwnItem = GroupFilterItems.Where(oItem => oItem.DisplayGroupName.Contains(GetString(Const.ResourceKeys.GroupFilter.Own))).FirstOrDefault();
                    MyData.CloudPrinterGroupFilter = "";
                    MyData.CloudPrinterGroupFilter = oOwnItem != null ? oOwnItem.GroupName : "(ALL_Groups)";
                }
                else
                {
                    string sTemp = MyData.CloudPrinterGroupFilter;
                    // A stored filter that no longer matches a group is remapped the same way as
                    // in UpdateCloudPrinterDropDown.
                    if (GroupFilterItems != null && !"(ALL_Groups)".Equals(sTemp) &&
                        GroupFilterItems.Where(oItem => oItem.DisplayGroupName.Contains(sTemp)).FirstOrDefault() == null)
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
                    // Writing an empty string first makes the next assignment a change from the
                    // previous value even when sTemp equals the old filter.
                    MyData.CloudPrinterGroupFilter = "";
                    MyData.CloudPrinterGroupFilter = sTemp;
                }
                MyData.IsEnableGroupFilter = true;
            }
        }

        #endregion

        #region　イベント(クラスの宣言直下に入れておいてください）

        #region Loaded

        /// <summary>
        ///    Windowロード処理
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント引数</param>
        private void PrintSort_Loaded(object sender, RoutedEventArgs e)
        {
            //「レイアウト名」のRowのサイズから、「用紙センサー設定」のRowにサイズを設定する
            rwdPaperSensorSizeDummy.Height = new GridLength(rwdLayoutName.ActualHeight, GridUnitType.Pixel);
        }

        #endregion

        #region Activated

        /// <summary>
        /// アクティベート
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント引数</param>
        private void ThemedWindowBase_Activated(object sender, EventArgs e)
        {
            // Focus goes to the printer drop-down only on the first activation of a showing;
            // clearing the flag stops later reactivations from moving focus.
            if (MyData == null)
            {
                return;
            }

            if (m_bIsLoad)
            {
                drpPrinter.Focus();
            }

            m_bIsLoad = false;
        }

        #endregion

        #region Closing

        /// <summary>
        ///     終了処理
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント引数</param>
        private void ThemedWindowBase_Closing(object sender, CancelEventArgs e)
        {
            // Both timers stop before hiding, so no polling runs while the dialog is invisible.
            // The close is cancelled so the shared instance survives, and the result keeps its
            // value, Cancel unless a command changed it.
            if( _timerGridRefresh != null )
            {
                _timerGridRefresh.Stop();
            }
            if (_timerPeriodicUpdate != null)
            {
                _timerPeriodicUpdate.Stop();
            }

            e.Cancel = true;
            HideDialog();
        }
        #endregion

        #region PropertyCommand
        /// <summary>
        ///     プロパティコマンド実行処理
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント引数</param>
        private void PropertyCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The driver property sheet is opened with the owning window's handle as parent.
            var oInteropHelper = new WindowInteropHelper(Window.GetWindow(this));
            IntPtr oHwnd = oInteropHelper.Handle;

            // When the selected printer changed since the ticket was built, a fresh ticket is made
            // from LayoutDesignSettings for the new printer and its driver before the sheet edits
            // it by reference.
            if (MyData.PrinterName != m_sPrinterName)
            {
                m_sPrinterName = MyData.PrinterName;
                PrinterSettings oPrinterSettings = MyData.DesignSettings.LayoutDesignSettings
                    .CreateOutputPrinterSettings(m_sPrinterName, Manager.Printer.GetDriverName(m_sPrinterName));
                m_oPrintTicket = Manager.Printer.ConvertPrinterSettingsToPrintTicker(oPrinterSettings);
            }

            Manager.Printer.GetPrinterDriverProperties(oHwnd, m_sPrinterName, ref m_oPrintTicket);
        }

        /// <summary>
        ///     プロパティコマンド実行可能処理
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント引数</param>
        private void PropertyCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Disabled by default; enabled for file output, or when the selected printer is valid
            // for the device type.
            e.CanExecute = false;

            if (!IsLoaded)
            {
                return;
            }
            if (MyData == null)
            {
                return;
            }

            if (MyData.IsOutputFile)
            {
                e.CanExecute = true;
                return;
            }
            
            if (Manager.Print.IsValidPrinter(MyData.PrinterName, MyData.DesignSettings.DeviceType))
            {
                e.CanExecute = true;
            }
        }
        #endregion

        #region OKCommand

        /// <summary>
        ///     OKコマンド実行処理
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント引数</param>
        private void OKCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Equivalent to grpAddCloudPrinter not visible or destination LocalPrinter; in any
            // other state the cloud printer is validated instead.
            if(grpAddCloudPrinter.Visibility != Visibility.Visible ||
               (grpAddCloudPrinter.Visibility == Visibility.Visible && MyData.PrintDestination == EnumPrintDestination.LocalPrinter))
            {
                if (!MyData.IsOutputFile)
                {
                    if (Manager.Print.IsValidPrinter(MyData.PrinterName, MyData.DesignSettings.DeviceType) == false)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_NotSelected));
                        return;
                    }
                }
                // For color printers the edited ticket is converted back to PrinterSettings, the
                // driver settings are updated and the ticket is saved for the next showing.
                if (MyData.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter)
                {
                    System.Drawing.Printing.PrinterSettings oUpdatedPrinterSettings = Manager.Printer.ConvertPrintTicketToPrinterSettigns(MyData.PrinterName, m_oPrintTicket);
                    MyData.DesignSettings.UpdatePrinterDriver(oUpdatedPrinterSettings, Manager.Printer.GetDriverName(MyData.PrinterName), true);
                    MyData.DesignSettings.OutputPrintTicket = m_oPrintTicket;
                }
            }
            else
            {
                if (!MyData.IsOutputFile)
                {
                    if (Manager.Print.IsValidCloudPrinter(MyData.CloudPrinterName, MyData.DesignSettings.DeviceType, MyData.CloudPrinterDeviceID, false) == false)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_NotSelected));
                        return;
                    }
                }
            }

            // A warning returns early above and leaves the dialog open; only here does OK set its
            // result, and hiding the window ends ShowDialog.
            MyData.IsSkip = false;
            m_eResult     = EnumResult.OK;
            HideDialog();
        }

        /// <summary>
        ///     OKコマンド実行可能処理
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント引数</param>
        private void OKCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            
            if (IsLoaded == false)
            {
                return;
            }

            if (MyData == null)
            {
                return;
            }
            
            // Mirrors OKCommandExecuted, but the cloud branch has no IsOutputFile shortcut and
            // also needs the server icon Hidden, so a failed fetch keeps OK disabled.
            if (grpAddCloudPrinter.Visibility != Visibility.Visible || 
                grpAddCloudPrinter.Visibility == Visibility.Visible && 
                MyData.PrintDestination == EnumPrintDestination.LocalPrinter)
            {
                if (MyData.IsOutputFile)
                {
                    e.CanExecute = true;
                    return;
                }

                if (Manager.Print.IsValidPrinter(MyData.PrinterName, MyData.DesignSettings.DeviceType))
                {
                    e.CanExecute = true;
                }
            }
            else
            {
                if (Manager.Print.IsValidCloudPrinter(MyData.CloudPrinterName, MyData.DesignSettings.DeviceType, MyData.CloudPrinterDeviceID, false))
                {
                    if (imgCannotConnectToServer.Visibility == Visibility.Hidden)
                    {
                        e.CanExecute = true;
                    }
                }
            }
        }

        #endregion

        #region SkipCommand

        /// <summary>
        ///     スキップコマンド実行処理
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント引数</param>
        private void SkipCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Result is OK like the OK command, so callers tell a skip apart only through
            // MyData.IsSkip.
            MyData.IsSkip = true;
            m_eResult     = EnumResult.OK;
            HideDialog();
        }

        /// <summary>
        ///     スキップコマンド実行可能処理
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント引数</param>
        private void SkipCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;

            if (IsLoaded == false)
            {
                return;
            }
            if (MyData == null)
            {
                return;
            }
            // Skip is available only when the parameter object allows it.
            if (!MyData.CanSkip)
            {
                return;
            }

            e.CanExecute = true;
        }

        #endregion

        #region CancelCommand

        /// <summary>
        ///     キャンセルコマンド実行処理
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント引数</param>
        private void CancelCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Hides without touching MyData, so the caller receives Cancel.
            m_eResult = EnumResult.Cancel;
            HideDialog();
        }

        /// <summary>
        ///     キャンセルコマンド実行可能処理
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベント引数</param>
        private void CancelCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Cancel is always available, even before loading or without data.
            e.CanExecute = true;
        }

        #endregion

        #region ダイアログ

        /// <summary>
        /// プリンタUpdated
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drpPrinter_Updated(object sender, EventArgs e)
        {
            // DriverNameとPortName変更
            RefresDriverNameAndPortName();
            // RefresDriverNameAndPortName must run first because DriverName is read on the next
            // line; the ticket is then rebuilt for the newly selected printer.
            PrinterSettings oPrinterSettings = MyData.DesignSettings
                .CreateOutputPrinterSettings(MyData.PrinterName, DriverName);
            m_oPrintTicket = Manager.Printer.ConvertPrinterSettingsToPrintTicker(oPrinterSettings);
        }

        /// <summary>
        /// ローカルプリンタUpdated
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drpLocalPrinter_Updated(object sender, EventArgs e)
        {
            // Same as drpPrinter_Updated, and also refreshes the model and local port labels.
            RefresDriverNameAndPortName();
            RefresModelNameAndPortName();
            PrinterSettings oPrinterSettings = MyData.DesignSettings
                .CreateOutputPrinterSettings(MyData.PrinterName, DriverName);
            m_oPrintTicket = Manager.Printer.ConvertPrinterSettingsToPrintTicker(oPrinterSettings);
        }

        /// <summary>
        /// クラウドプリンタUpdated
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drpCloudPrinter_Updated(object sender, EventArgs e)
        {
            // Both the model/serial labels and the status are looked up again for the newly chosen
            // cloud printer.
            RefresModelNameAndPortName();
            SetPrinterStatus();
        }

        /// <summary>
        /// クラウドプリンタEditValueChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drpCloudPrinter_EditValueChanged(object sender, EventArgs e)
        {
            RefresModelNameAndPortName();
            SetPrinterStatus();
        }

        /// <summary>
        /// プリントフィルタⅡ, Ⅲ, Ⅳの印刷先Updated
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drpPrintDestination_Updated(object sender, EventArgs e)
        {
            //ドライバー名、ポート名、機種名、ポート名、シリアル番号取得
            RefresDriverNameAndPortName();
            // The labels, the layout switch, the status and the license note all depend on the new
            // destination, so they are refreshed together.
            RefresModelNameAndPortName();

            //追加クラウドプリンターの表示非表示切り替え
            ChangeAddCloudPrinterVisibility();

            //プリンターの状態表示処理
            SetPrinterStatus();

            //HASP注釈変更
            UpdateHASPNote();
        }
        #endregion

        /// <summary>
        /// クラウドプリンターフィルター選択変化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void drpGroupFilter_EditValueChanged(object sender, EventArgs e)
        {
            // Refilters the cloud printer list for the newly chosen group.
            UpdateCloudPrinterDropDown();
        }

        #region 定周期更新処理

        /// <summary>
        /// クラウドプリンタグリッド表示更新定周期処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimerProc_GridRefresh(object sender, EventArgs e)
        {
            // Runs each second while a fetch is polled. The snapshot is copied when the printer
            // count changes; once the printer list is in but details are pending, the lists are
            // rebuilt once and the labels each tick; when both are done the poll finishes.
            SasClpManager oCloudPrintManager = SasClpManager.GetInstance;

            bool bUpdated = false;

            if (oCloudPrintManager.IsSasClpPrinters)
            {
                List<SasClpDataPrinter> oCloudPrinters = oCloudPrintManager.Data.Printers;
                if (oCloudPrinters.Count != _printers.Count)
                {
                    _printers.Clear();
                    _printers.AddRange(oCloudPrinters);
                }
            }

            if (oCloudPrintManager.IsSasPrinterListAccessFinish && !oCloudPrintManager.IsSasPrinterDetailAccessFinish)
            {
                if (!m_bIsUpdatedPrinterInfoWithCLPAPI001)
                {
                    UpdatePrinterAndGroupFilter();
                    m_bIsUpdatedPrinterInfoWithCLPAPI001 = true;
                }
                RefresModelNameAndPortName();
                SetPrinterStatus();
            }

            if (oCloudPrintManager.IsSasPrinterListAccessFinish && oCloudPrintManager.IsSasPrinterDetailAccessFinish)
            {
                // Stopped first so this completion block runs only once per fetch.
                _timerGridRefresh.Stop();

                //プリンター・グループフィルタの更新(コンボボックス)
                if (!m_bIsUpdatedPrinterInfoWithCLPAPI001)
                {
                    
                    UpdatePrinterAndGroupFilter();
                    m_bIsUpdatedPrinterInfoWithCLPAPI001 = true;
                }

                Exception oCloudPrintException = oCloudPrintManager.GetSasAccessException;
                if (oCloudPrintException != null)
                {
                    // The icon is only turned on here; RefreshPrinters turns it off at the start
                    // of each forced refresh.
                    ShowCannotConnectToServerIcon();
                }

                _printers.Clear();
                _printers.AddRange(oCloudPrintManager.Data.Printers);

                //「再試行」ボタンの有効無効の切り替え
                CommandManager.InvalidateRequerySuggested();
                
                //プリンター情報をローカルに保存
                if (oCloudPrintException == null)
                {
                    // Saved only when no exception occurred, so the cache file keeps the last
                    // successfully fetched list.
                    SASPrinterListInfo data = new SASPrinterListInfo();
                    foreach (SasClpDataPrinter oCloudPrinter in oCloudPrintManager.Data.Printers)
                    {
                        PrinterListItem oListItem = new PrinterListItem()
                        {
                            DeviceId = oCloudPrinter.DeviceId,
                            PrinterName = oCloudPrinter.PrinterName,
                            DeviceName = oCloudPrinter.DeviceName,
                            DeviceSerialNo = oCloudPrinter.DeviceSerialNo,
                            GroupName = oCloudPrinter.GroupName,
                            Status = oCloudPrinter.Status,
                            JobNum = oCloudPrinter.JobNum,
                            GroupId = oCloudPrinter.GroupId,
                            LoginId = oCloudPrinter.LoginId,
                            LastLoginAt = oCloudPrinter.LastLoginAt,
                            PauseStatus = oCloudPrinter.PauseStatus,
                            DeviceStatus = oCloudPrinter.DeviceStatus,
                            IsParentGroup = oCloudPrinter.IsParentGroup
                        };
                        data.PrinterList.Add(oListItem);

                    }
                    data.Save(false);
                }
                // Completion: labels are refreshed, progress hidden, the flag reset for the next
                // cycle and the one-minute timer restarted.
                bUpdated = true;
                _canPeriodicUpdate = true;
            }

            if (bUpdated)
            {
                RefresModelNameAndPortName();
                SetPrinterStatus();
                UpdatePrinterList(false);
                m_bIsUpdatedPrinterInfoWithCLPAPI001 = false;
                _timerPeriodicUpdate.Start();
            }
        }

        /// <summary>
        /// 定周期更新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimerProc_PeriodicUpdate(object sender, EventArgs e)
        {
            // Clearing _canPeriodicUpdate before the forced refresh blocks later ticks until
            // TimerProc_GridRefresh sees the fetch complete.
            if (IsCanPeriodicUpdate)
            {
                _canPeriodicUpdate = false;

                //「再試行」ボタンの有効無効の切り替え
                CommandManager.InvalidateRequerySuggested();

                RefreshPrinters(true);
            }
        }

        #endregion

        #endregion

        #region ヘルプボタン

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Errors from showing help go to the window's HandleException instead of
                // propagating out of the click handler.
                TELRIVIA.MLV5.Manager.App.ShowHelp(HelpId);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        #endregion
    }
}
