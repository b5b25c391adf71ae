/*
 * Code-behind for a WPF user control that shows and drives the Windows service named by
 * MLWatchServiceName, edits the watch type, log level and service startup type, and opens Event
 * Viewer. Initialize wires everything once: it binds the shared MLWatchSettings as DataContext,
 * looks up the service controller, and starts a BackgroundWorker that polls the service every
 * second and redraws the status on the UI thread. A second worker carries out start, stop, pause,
 * continue and restart, one request at a time. Each routed command's CanExecute handler reads the
 * controller's cached status and that worker's IsBusy flag, so the commands follow the state the
 * poller last saw. The startup type is read through WMI plus a registry value, and written through
 * either the WMI ChangeStartMode method or sc.exe.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.ServiceProcess;
using System.Management;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using DevExpress.Xpf.Editors;

using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLWatchLibrary.Application;
using TELRIVIA.MLV5.MLWatchLibrary.Application.Data;
using TELRIVIA.MLV5.MLWatchLibrary.Incident;

namespace TELRIVIA.MLV5.MLWatchSettingTool.Windows.UI.Controls
{
    public partial class Service : UserControl
    {
        /// <summary>
        /// Holds the literal names used with WMI and the uninstall registry, exposed as read-only
        /// getters over static readonly fields. The return-code table is filled once by the static
        /// constructor and read by SetStartTypeCommandExecuted to turn a nonzero ChangeStartMode
        /// result into an exception message.
        /// </summary>
        private static class Const
        {
            /// <summary>
            /// IsInstallMLWebAPI compares this with each uninstall entry's DisplayName for exact,
            /// case-sensitive equality, so any other spelling or added suffix does not match.
            /// </summary>
            private static readonly System.String m_sMLWebAPIInstallProductName = "Multi LABELIST V6 WebApi";
            public static System.String MLWebAPIInstallProductName { get { return m_sMLWebAPIInstallProductName; } }

            /// <summary>
            /// Used both as the Win32_Service property read in GetStartupType and as the input
            /// parameter name filled before ChangeStartMode is invoked.
            /// </summary>
            private static readonly System.String m_sWmiServiceStartModeProperty = "StartMode";
            public static System.String WmiServiceStartModeProperty { get { return m_sWmiServiceStartModeProperty; } }

            /// <summary>
            /// Passed to both GetMethodParameters and InvokeMethod, so the parameter object and the
            /// call refer to the same WMI method.
            /// </summary>
            private static readonly System.String m_sWmiServiceChangeStartModeMethod = "ChangeStartMode";
            public static System.String WmiServiceChangeStartModeMethod { get { return m_sWmiServiceChangeStartModeMethod; } }

            /// <summary>
            /// Keyed by the UInt32 returnValue of ChangeStartMode, with entries 0 through 24 and no
            /// gaps. A code not in the table makes the indexer throw, and that exception's message
            /// is what the user then sees in the warning.
            /// </summary>
            private static readonly System.Collections.Generic.SortedList<System.UInt32, System.String> m_oWmiServiceChangeStartModeMethodReturns;
            static Const()
            {
                m_oWmiServiceChangeStartModeMethodReturns = new SortedList<UInt32, String>();
                m_oWmiServiceChangeStartModeMethodReturns.Add(0, "The request was accepted.");
                m_oWmiServiceChangeStartModeMethodReturns.Add(1, "The request is not supported.");
                m_oWmiServiceChangeStartModeMethodReturns.Add(2, "The user did not have the necessary access.");
                m_oWmiServiceChangeStartModeMethodReturns.Add(3, "The service cannot be stopped because other services that are running are dependent on it.");
                m_oWmiServiceChangeStartModeMethodReturns.Add(4, "The requested control code is not valid, or it is unacceptable to the service.");
                m_oWmiServiceChangeStartModeMethodReturns.Add(5, "The requested control code cannot be sent to the service because the state of the service (Win32_BaseService State property) is equal to 0, 1, or 2.");
                m_oWmiServiceChangeStartModeMethodReturns.Add(6, "The service has not been started.");
                m_oWmiServiceChangeStartModeMethodReturns.Add(7, "The service did not respond to the start request in a timely fashion.");
                m_oWmiServiceChangeStartModeMethodReturns.Add(8, "Unknown failure when starting the service.");
                m_oWmiServiceChangeStartModeMethodReturns.Add(9, "The directory path to the service executable file was not found.");
                m_oWmiServiceChangeStartModeMethodReturns.Add(10, "The service is already running.");
                m_oWmiServiceChangeStartModeMethodReturns.Add(11, "The database to add a new service is locked.");
                m_oWmiServiceChangeStartModeMethodReturns.Add(12, "A dependency this service relies on has been removed from the system.");
                m_oWmiServiceChangeStartModeMethodReturns.Add(13, "The service failed to find the service needed from a dependent service.");
                m_oWmiServiceChangeStartModeMethodReturns.Add(14, "The service has been disabled from the system.");
                m_oWmiServiceChangeStartModeMethodReturns.Add(15, "The service does not have the correct authentication to run on the system.");
                m_oWmiServiceChangeStartModeMethodReturns.Add(16, "This service is being removed from the system.");
                m_oWmiServiceChangeStartModeMethodReturns.Add(17, "The service has no execution thread.");
                m_oWmiServiceChangeStartModeMethodReturns.Add(18, "The service has circular dependencies when it starts.");
                m_oWmiServiceChangeStartModeMethodReturns.Add(19, "A service is running under the same name.");
                m_oWmiServiceChangeStartModeMethodReturns.Add(20, "The service name has invalid characters.");
                m_oWmiServiceChangeStartModeMethodReturns.Add(21, "Invalid parameters have been passed to the service.");
                m_oWmiServiceChangeStartModeMethodReturns.Add(22, "The account under which this service runs is either invalid or lacks the permissions to run the service.");
                m_oWmiServiceChangeStartModeMethodReturns.Add(23, "The service exists in the database of services available from the system.");
                m_oWmiServiceChangeStartModeMethodReturns.Add(24, "The service is currently paused in the system.");
            }
            public static System.Collections.Generic.SortedList<System.UInt32, System.String> WmiServiceChangeStartModeMethodReturns
            {
                get
                {
                    return m_oWmiServiceChangeStartModeMethodReturns;
                }
            }
        }

        /// <summary>
        /// Carries the requested operation into m_oServiceControllThread through RunWorkerAsync;
        /// the DoWork handler throws ArgumentException for any argument that is not this type.
        /// </summary>
        private class ServiceControllThreadArgs
        {
            public enum EnumOperate
            {
                Start,
                Stop,
                Pause,
                Continue,
                Restart
            }

            public ServiceControllThreadArgs(EnumOperate Operate)
            {
                this.Operate = Operate;
            }

            /// <summary>
            /// Set only by the constructor, so the operation cannot change while the worker is
            /// carrying it out.
            /// </summary>
            public EnumOperate Operate { get; private set; }
        }

        #region Fields

        /// <summary>
        /// Set by Initialize; gives access to the settings, the window controller that saves them,
        /// and the edition passed to watch-type validation.
        /// </summary>
        RootController m_oRootControlelr = null;

        /// <summary>
        /// Null when the service was not found, and CanUseServiceController plus every command
        /// guard test for that. Its Status is a cached value that changes only when Refresh is
        /// called, which the status worker does once per second.
        /// </summary>
        ServiceController m_oMLWatchServiceController = null;

        /// <summary>
        /// Polling worker whose loop has no exit; it reports progress after each refresh so the UI
        /// thread can redraw the status.
        /// </summary>
        BackgroundWorker m_oServiceStatusRefreshThread = null;
        /// <summary>
        /// Created only when the service exists and reused for each operation. A BackgroundWorker
        /// runs one job at a time, which is why each service CanExecute handler checks
        /// IsBusyServiceControllThread.
        /// </summary>
        BackgroundWorker m_oServiceControllThread      = null;
        /// <summary>
        /// Runs the Event Viewer launch off the UI thread; while it is busy the launch command is
        /// disabled.
        /// </summary>
        BackgroundWorker m_oEventViewerControlThread   = null;

        /// <summary>
        /// Pairs the start-mode text read back from WMI (ValueOnGet) with the text passed to
        /// ChangeStartMode (ValueOnSet); for automatic start these differ, Auto versus Automatic.
        /// </summary>
        class StartupValue
        {
            public StartupValue(String valueOnGet, String valueOnSet)
            {
                ValueOnGet = valueOnGet;
                ValueOnSet = valueOnSet;
            }
            public String ValueOnGet { get; set; }
            public String ValueOnSet { get; set; }
        }

        /// <summary>
        /// Filled by CreateChangeStartModeValueConverter; while it is null, both
        /// TryParseChangeStartModeValue overloads return false.
        /// </summary>
        Dictionary<ServiceStartMode, StartupValue> m_oChangeStartModeValueConverter = null;

        #endregion

        #region Commands

        public static RoutedCommand StartCommand = null;
        public static RoutedCommand StopCommand = null;
        public static RoutedCommand PauseCommand = null;
        public static RoutedCommand ContinueCommand = null;
        public static RoutedCommand RestartCommand = null;
        public static RoutedCommand SetStartTypeCommand = null;
        public static RoutedCommand LauntchEventViewerCommand = null;

        /// <summary>
        /// Creates one RoutedCommand per user action; it runs once from the static constructor, so
        /// the static fields are non-null before any instance is built.
        /// </summary>
        private static void CreateCommands()
        {
            StartCommand = new RoutedCommand();
            StopCommand = new RoutedCommand();
            PauseCommand = new RoutedCommand();
            ContinueCommand = new RoutedCommand();
            RestartCommand = new RoutedCommand();
            SetStartTypeCommand = new RoutedCommand();
            LauntchEventViewerCommand = new RoutedCommand();
        }
        #endregion

        #region Constructor, Destructor

        static Service()
        {
            CreateCommands();
        }

        /// <summary>
        /// InitializeComponent only builds the visual tree; nothing touches the service until
        /// Initialize is called with a RootController.
        /// </summary>
        public Service()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties

        /// <summary>
        /// True once GetMLWatchService has found the service. Every service-control command and the
        /// startup-type command stay disabled while it is false.
        /// </summary>
        public Boolean CanUseServiceController
        {
            get
            {
                return (m_oMLWatchServiceController != null);
            }
        }

        /// <summary>
        /// Unlike the cached Status read elsewhere, this calls Refresh first, so each read queries
        /// the service again. It returns null instead of throwing when no service was found.
        /// </summary>
        public Nullable<ServiceControllerStatus> ServiceStatus
        {
            get
            {
                if (CanUseServiceController == false)
                    return null;
                m_oMLWatchServiceController.Refresh();
                return m_oMLWatchServiceController.Status;
            }
        }

        /// <summary>
        /// False before StartServiceControll has created the worker, so callers need not test the
        /// field for null first.
        /// </summary>
        public Boolean IsBusyServiceControllThread
        {
            get
            {
                return (m_oServiceControllThread != null) && (m_oServiceControllThread.IsBusy);
            }
        }

        /// <summary>
        /// The settings object is the DataContext itself; the getter yields null if DataContext
        /// holds anything else, and both validators return early in that case.
        /// </summary>
        MLWatchSettings MyData
        {
            get { return DataContext as MLWatchSettings; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Registered as a dependency property so bindings can read the list that
        /// CreateWatchTypeItems assigns.
        /// </summary>
        static readonly DependencyProperty WatchTypeItemsProperty = DependencyProperty.Register("WatchTypeItems", typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>), typeof(Service), new PropertyMetadata());
        List<DevExpress.Xpf.Editors.ComboBoxEditItem> WatchTypeItems
        {
            get { return GetValue(WatchTypeItemsProperty) as List<DevExpress.Xpf.Editors.ComboBoxEditItem>; }
            set { SetValue(WatchTypeItemsProperty, value); }
        }

        /// <summary>
        /// Registered under the name StartupType, which matches the CLR wrapper below rather than
        /// the field name. The default Disabled is what remains when GetStartupType cannot read or
        /// map the current mode.
        /// </summary>
        static readonly DependencyProperty ServiceStartModeProperty = DependencyProperty.Register("StartupType", typeof(ServiceStartMode), typeof(Service),
                                                                        new PropertyMetadata(ServiceStartMode.Disabled));
        ServiceStartMode StartupType
        {
            get { return (ServiceStartMode)GetValue(ServiceStartModeProperty); }
            set { SetValue(ServiceStartModeProperty, value); }
        }

        static readonly DependencyProperty StartupTypeItemsProperty = DependencyProperty.Register("StartupTypeItems", typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>), typeof(Service), new PropertyMetadata());
        List<DevExpress.Xpf.Editors.ComboBoxEditItem> StartupTypeItems
        {
            get { return GetValue(StartupTypeItemsProperty) as List<DevExpress.Xpf.Editors.ComboBoxEditItem>; }
            set { SetValue(StartupTypeItemsProperty, value); }
        }

        static readonly DependencyProperty LogLevelItemsProperty = DependencyProperty.Register("LogLevelItems", typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>), typeof(Service), new PropertyMetadata());
        List<DevExpress.Xpf.Editors.ComboBoxEditItem> LogLevelItems
        {
            get { return GetValue(LogLevelItemsProperty) as List<DevExpress.Xpf.Editors.ComboBoxEditItem>; }
            set { SetValue(LogLevelItemsProperty, value); }
        }

        /// <summary>
        /// False before InitEventViewerControlThread has run, so the launch command's guard needs
        /// no separate null test.
        /// </summary>
        Boolean IsBusyEventViewerControllThread
        {
            get
            {
                return (m_oEventViewerControlThread != null) && (m_oEventViewerControlThread.IsBusy);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Order matters here. Settings are bound first because UpdateMLWebAPIIconVisibility reads
        /// MyData.ServiceSettings, and the controller is looked up before the workers that use it,
        /// which are created only when it was found. The converter must exist before
        /// GetStartupType, otherwise parsing fails and StartupType keeps its Disabled default.
        /// SetUiString runs last and ends with a first RefreshServiceStatusUi.
        /// </summary>
        public void Initialize(RootController RootControlelr)
        {
            m_oRootControlelr = RootControlelr;

            BindMLWatchSettings();
            UpdateMLWebAPIIconVisibility();

            GetMLWatchService();
            if (CanUseServiceController == true)
            {
                StartServiceStatusRefreshThread();
                StartServiceControll();
            }

            InitEventViewerControlThread();

            CreateWatchTypeItems();
            CreateStartupTypeItems();
            CreateChangeStartModeValueConverter();
            GetStartupType();
            CreateLogLevelItems();

            SetUiString();
        }

        /// <summary>
        /// Reads the settings object from the application controller again on each call, so a
        /// replaced settings instance is picked up.
        /// </summary>
        public void BindMLWatchSettings()
        {
            MyData = m_oRootControlelr.ApplicationController.MLWatchSettings;
        }

        /// <summary>
        /// Asks the watch-type combo first and returns as soon as it answers true, so the log-level
        /// combo is asked only when the first did not. The result is true when either one did.
        /// </summary>
        public Boolean ShowInvalidMessage()
        {
            if (drpWatchType.ShowMessageBox() == true)
                return true;
            if (drpLogLevel.ShowMessageBox() == true)
                return true;
            return false;
        }

        /// <summary>
        /// Applies the localized ServiceString texts to the labels and buttons, and calls
        /// RefreshServiceStatusUi so the status text is filled now instead of on the poller's next
        /// report.
        /// </summary>
        private void SetUiString()
        {
            lblWatchType.Content = ServiceString.WatchTypeLabel;
            
            imgMLWebAPINotInstall.ToolTip = ServiceString.MLWebAPINotInstallIconToolTip;
            lblStatus.Content = ServiceString.StatusLabel;
            RefreshServiceStatusUi();

            lblOperation.Content = ServiceString.ServiceOperationLabel;
            btnStart.Content = ServiceString.ServiceOperationStart;
            btnStop.Content = ServiceString.ServiceOperationStop;
            btnPause.Content = ServiceString.ServiceOperationPause;
            btnContinue.Content = ServiceString.ServiceOperationContinue;

            lblStartupType.Content = ServiceString.StartupTypeLabel;
            btnStartupTypeApply.Content = ServiceString.StartupTypeSetButtonContent;

            lblEventLog.Content = ServiceString.EventLogLabel;
            btnEventViewer.Content = ServiceString.EventViewrLaunchButtonContent;

            lblLogLevel.Content = ServiceString.EventLogLevelLabel;
        }

        /// <summary>
        /// Each item shows a localized string and keeps the enum value in Tag;
        /// drpWatchType_Validate relies on this pairing to map a displayed string back to an
        /// EnumWatchType.
        /// </summary>
        private void CreateWatchTypeItems()
        {
            WatchTypeItems = new List<ComboBoxEditItem>();
            WatchTypeItems.Add(new ComboBoxEditItem() { Content = ServiceString.WatchTypeFolder, Tag = EnumWatchType.Folder });
            WatchTypeItems.Add(new ComboBoxEditItem() { Content = ServiceString.WatchTypeNetwork, Tag = EnumWatchType.Network });
        }

        /// <summary>
        /// Same Content and Tag pairing as the watch-type list; drpLogLevel_Validate uses it to map
        /// text back to an EnumLogLevel.
        /// </summary>
        private void CreateLogLevelItems()
        {
            LogLevelItems = new List<ComboBoxEditItem>();
            LogLevelItems.Add(new ComboBoxEditItem() { Content = ServiceString.EventLogLevelWarning, Tag = EnumLogLevel.Warning });
            LogLevelItems.Add(new ComboBoxEditItem() { Content = ServiceString.EventLogLevelInformation, Tag = EnumLogLevel.Information });
        }

        /// <summary>
        /// Shows the not-installed icon only when the watch type is network and neither the native
        /// nor the Wow6432Node uninstall key has an entry with the expected display name. For
        /// example, with a network watch and the entry present only under Wow6432Node, the first
        /// lookup returns false and the second true, so the flag stays true and the icon is
        /// collapsed.
        /// </summary>
        private void UpdateMLWebAPIIconVisibility()
        {
            if (MyData.ServiceSettings.IsNetworkWatch == false)
            {
                imgMLWebAPINotInstall.Visibility = Visibility.Collapsed;
                return;
            }

            // Starts as collapsed and is cleared only after both registry locations fail the
            // lookup.
            Boolean bIsInstallIconCollapsed = true;

            String sUninstallRegistryKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
            if (IsInstallMLWebAPI(sUninstallRegistryKey) == false)
            {
                // Uninstall entries written by 32-bit installers on 64-bit Windows are kept under
                // this Wow6432Node path.
                sUninstallRegistryKey = @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall";
                if (IsInstallMLWebAPI(sUninstallRegistryKey) == false)
                {
                    bIsInstallIconCollapsed = false;
                }
            }
            imgMLWebAPINotInstall.Visibility = bIsInstallIconCollapsed ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Scans every subkey of the given uninstall key under HKEY_LOCAL_MACHINE and returns true
        /// for the first one whose DisplayName string equals Const.MLWebAPIInstallProductName. A
        /// missing key, a key with no subkeys, or any registry exception all yield false, so a
        /// caller cannot tell an error apart from absence.
        /// </summary>
        private Boolean IsInstallMLWebAPI(String UninstallRegistryKey)
        {
            try
            {
                using (Microsoft.Win32.RegistryKey oUninstallRegistryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(UninstallRegistryKey))
                {
                    if (oUninstallRegistryKey == null)
                        return false;

                    String[] sUninatllSubKeyNames = oUninstallRegistryKey.GetSubKeyNames();
                    if ((sUninatllSubKeyNames == null) || (sUninatllSubKeyNames.Length < 1))
                        return false;

                    foreach (String sUninstallSubKeyName in sUninatllSubKeyNames)
                    {
                        using (Microsoft.Win32.RegistryKey oUninstallSubKey = oUninstallRegistryKey.OpenSubKey(sUninstallSubKeyName))
                        {
                            // A subkey listed a moment ago can fail to open; skipping it keeps the
                            // scan going over the rest.
                            if (oUninstallSubKey == null)
                                continue;

                            String[] sUninstallValueNames = oUninstallSubKey.GetValueNames();
                            if ((sUninstallValueNames == null) || (sUninstallValueNames.Length < 1))
                                continue;

                            // Checking the value names first skips entries without a DisplayName;
                            // the as String cast also turns a non-string value into null, which
                            // never equals the product name.
                            if (sUninstallValueNames.Contains("DisplayName") == false)
                                continue;

                            if (oUninstallSubKey.GetValue("DisplayName") as String == Const.MLWebAPIInstallProductName)
                                return true;

                        }
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Disposes any previous controller, then walks the full service list and keeps the one
        /// whose ServiceName equals MLWatchServiceName. An exception from one entry is ignored so
        /// the search continues. If the enumeration itself fails, the field ends up null, which the
        /// rest of the control treats as not installed.
        /// </summary>
        private void GetMLWatchService()
        {
            try
            {
                if (m_oMLWatchServiceController != null)
                {
                    m_oMLWatchServiceController.Dispose();
                    m_oMLWatchServiceController = null;
                }

                foreach (ServiceController oServiceController in ServiceController.GetServices())
                {
                    try
                    {
                        if (oServiceController.ServiceName == TELRIVIA.MLV5.MLWatchLibrary.Application.Const.MLWatchServiceName)
                        {
                            m_oMLWatchServiceController = oServiceController;
                            break;
                        }
                    }
                    catch
                    {

                    }
                }
            }
            catch
            {
                m_oMLWatchServiceController = null;
            }
        }

        /// <summary>
        /// Starts the poller right away. The worker has no cancellation support, so the loop in its
        /// DoWork handler runs for as long as the process does.
        /// </summary>
        private void StartServiceStatusRefreshThread()
        {
            m_oServiceStatusRefreshThread = new BackgroundWorker();
            m_oServiceStatusRefreshThread.WorkerReportsProgress = true;
            m_oServiceStatusRefreshThread.DoWork += new DoWorkEventHandler(m_oServiceStatusRefreshThread_DoWork);
            m_oServiceStatusRefreshThread.ProgressChanged += new ProgressChangedEventHandler(m_oServiceStatusRefreshThread_ProgressChanged);
            m_oServiceStatusRefreshThread.RunWorkerAsync();
        }

        /// <summary>
        /// Only configures the worker; nothing runs until a command's Executed handler calls
        /// RunWorkerAsync with a ServiceControllThreadArgs. Cancellation is enabled because the
        /// restart wait loops honor CancelAsync from the timeout prompt.
        /// </summary>
        private void StartServiceControll()
        {
            m_oServiceControllThread = new BackgroundWorker();
            m_oServiceControllThread.WorkerSupportsCancellation = true;
            m_oServiceControllThread.WorkerReportsProgress = true;
            m_oServiceControllThread.DoWork += new DoWorkEventHandler(m_oServiceControllThread_DoWork);
            m_oServiceControllThread.ProgressChanged += new ProgressChangedEventHandler(m_oServiceControllThread_ProgressChanged);
            m_oServiceControllThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(m_oServiceControllThread_RunWorkerCompleted);
        }

        /// <summary>
        /// Builds the status text, progress-bar visibility and startup-type combo state from the
        /// controller's cached Status without refreshing it; the poller refreshes just before each
        /// call. The bar shows for the pending states and for Running, and stays hidden for Stopped
        /// and Paused. When there is no controller, the not-installed text appears and the
        /// startup-type combo is disabled.
        /// </summary>
        private void RefreshServiceStatusUi()
        {
            String sStatusLabelContent = String.Empty;
            Boolean bPgbStatusIsVisible = false;

            Boolean bIsEnabledDrpStartupType = false;

            if (m_oMLWatchServiceController == null)
            {
                sStatusLabelContent = ServiceString.StatusNotInstalled;
                bPgbStatusIsVisible = false;
                bIsEnabledDrpStartupType = false;
            }
            else
            {
                bIsEnabledDrpStartupType = true;

                // A status not listed here leaves the empty text and a hidden bar.
                switch (m_oMLWatchServiceController.Status)
                {
                    case ServiceControllerStatus.ContinuePending:
                        sStatusLabelContent = ServiceString.StatusContinuePending;
                        bPgbStatusIsVisible = true;
                        break;
                    case ServiceControllerStatus.Paused:
                        sStatusLabelContent = ServiceString.StatusPaused;
                        bPgbStatusIsVisible = false;
                        break;
                    case ServiceControllerStatus.PausePending:
                        sStatusLabelContent = ServiceString.StatusPausePending;
                        bPgbStatusIsVisible = true;
                        break;
                    case ServiceControllerStatus.Running:
                        sStatusLabelContent = ServiceString.StatusRunning;
                        bPgbStatusIsVisible = true;
                        break;
                    case ServiceControllerStatus.StartPending:
                        sStatusLabelContent = ServiceString.StatusStartPending;
                        bPgbStatusIsVisible = true;
                        break;
                    case ServiceControllerStatus.Stopped:
                        sStatusLabelContent = ServiceString.StatusStopped;
                        bPgbStatusIsVisible = false;
                        break;
                    case ServiceControllerStatus.StopPending:
                        sStatusLabelContent = ServiceString.StatusStopPending;
                        bPgbStatusIsVisible = true;
                        break;
                }
            }

            txtStatus.Text = sStatusLabelContent;
            pgbStatus.Visibility = bPgbStatusIsVisible ? Visibility.Visible : Visibility.Collapsed;

            drpStartupType.IsEnabled = bIsEnabledDrpStartupType;

            // Status changes do not come from user input, so without this WPF would not run the
            // CanExecute handlers again until the next input event.
            CommandManager.InvalidateRequerySuggested(); // to update command buttons
        }

        /// <summary>
        /// When the settings have unsaved edits, asks Yes, No or Cancel. Cancel aborts; Yes
        /// refreshes the folder settings and saves, and aborts if saving fails; No starts the
        /// service with the edits left unsaved. Any exception, including RunWorkerAsync refusing
        /// because the worker is busy, is swallowed without a message.
        /// </summary>
        private void StartCommandExecuted(Object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (m_oRootControlelr.ApplicationController.MLWatchSettings.IsEdit == true)
                {
                    MessageBoxResult enumSelect = MessageBoxBase.ShowQuestionLevelMessage(ServiceString.IsFileSaveOnServiceStartPromptMessage, MessageBoxButton.YesNoCancel, MessageBoxResult.Cancel);
                    if (enumSelect == MessageBoxResult.Cancel)
                    {
                        return;
                    }

                    if (enumSelect == MessageBoxResult.Yes)
                    {
                        m_oRootControlelr.WindowController.RefreshFolderSettings();
                        if (m_oRootControlelr.WindowController.SaveMLWatchSettings() == false)
                        {
                            // If you fail to save the settings file.
                            return;
                        }
                    }
                }

                // The worker issues Start and returns without waiting for Running; the poller
                // shows the transition.
                ServiceControllThreadArgs oThreadArgs = new ServiceControllThreadArgs(ServiceControllThreadArgs.EnumOperate.Start);
                m_oServiceControllThread.RunWorkerAsync(oThreadArgs);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Start is allowed only when a controller exists, no operation is in progress, and the
        /// cached status is exactly Stopped.
        /// </summary>
        private void StartCommandCanExecute(Object sender, CanExecuteRoutedEventArgs e)
        {
            // command execute default value
            e.CanExecute = false;

            try
            {
                if (CanUseServiceController == false)
                    return;

                if (IsBusyServiceControllThread == true)
                    return; // another operation is processed

                if (m_oMLWatchServiceController.Status != ServiceControllerStatus.Stopped)
                    return; // [Stop Pending], [Running] or something case it is impossible to start

                e.CanExecute = true;
            }
            catch
            {
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// Same pattern as start but without the unsaved-settings prompt; a busy worker makes
        /// RunWorkerAsync throw, and that is ignored.
        /// </summary>
        private void StopCommandExecuted(Object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ServiceControllThreadArgs oThreadArgs = new ServiceControllThreadArgs(ServiceControllThreadArgs.EnumOperate.Stop);
                m_oServiceControllThread.RunWorkerAsync(oThreadArgs);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Stop needs the service to accept stop requests and to be Running or Paused; any other
        /// status, pending ones included, keeps the default false.
        /// </summary>
        private void StopCommandCanExecute(Object sender, CanExecuteRoutedEventArgs e)
        {
            // command execute default value
            e.CanExecute = false;

            try
            {
                if (CanUseServiceController == false)
                    return;

                if (IsBusyServiceControllThread == true)
                    return; // another operation is processed

                if (m_oMLWatchServiceController.CanStop == false)
                    return;

                switch (m_oMLWatchServiceController.Status)
                {
                    case ServiceControllerStatus.Running:    // Running
                    case ServiceControllerStatus.Paused:
                        e.CanExecute = true;
                        break;
                }
            }
            catch
            {
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// Queues a pause request on the control worker; a busy worker makes RunWorkerAsync throw,
        /// which is ignored.
        /// </summary>
        private void PauseCommandExecuted(Object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ServiceControllThreadArgs oThreadArgs = new ServiceControllThreadArgs(ServiceControllThreadArgs.EnumOperate.Pause);
                m_oServiceControllThread.RunWorkerAsync(oThreadArgs);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Pause needs CanPauseAndContinue and a cached status of Running.
        /// </summary>
        private void PauseCommandCanExecute(Object sender, CanExecuteRoutedEventArgs e)
        {
            // command execute default value
            e.CanExecute = false;

            try
            {
                if (CanUseServiceController == false)
                    return;

                if (IsBusyServiceControllThread == true)
                    return; // another operation is processed

                if (m_oMLWatchServiceController.CanPauseAndContinue == false) //  if you canntot pause, there is no way to cxontinune
                    return;

                if (m_oMLWatchServiceController.Status != ServiceControllerStatus.Running)
                    return; // impossible to pause case that other status

                e.CanExecute = true;
            }
            catch
            {
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// Queues a continue request on the control worker; like the others, it returns once the
        /// call is issued.
        /// </summary>
        private void ContinueCommandExecuted(Object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ServiceControllThreadArgs oThreadArgs = new ServiceControllThreadArgs(ServiceControllThreadArgs.EnumOperate.Continue);
                m_oServiceControllThread.RunWorkerAsync(oThreadArgs);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Mirrors the pause check but requires the cached status to be Paused.
        /// </summary>
        private void ContinueCommandCanExecute(Object sender, CanExecuteRoutedEventArgs e)
        {
            // command execute default value
            e.CanExecute = false;

            try
            {
                if (CanUseServiceController == false)
                    return;

                if (IsBusyServiceControllThread == true)
                    return; // another operation is processed

                if (m_oMLWatchServiceController.CanPauseAndContinue == false) // If it is not pause, there is no way to continue.
                    return;

                if (m_oMLWatchServiceController.Status != ServiceControllerStatus.Paused) 
                    return; // possible only when it is [Pause]

                e.CanExecute = true;
            }
            catch
            {
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// Unlike the other operations, the worker stays busy for the whole stop-then-start
        /// sequence, so every service-control command stays disabled until it ends or is cancelled.
        /// </summary>
        private void RestartCommandExecuted(Object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ServiceControllThreadArgs oThreadArgs = new ServiceControllThreadArgs(ServiceControllThreadArgs.EnumOperate.Restart);
                m_oServiceControllThread.RunWorkerAsync(oThreadArgs);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Uses the same test as stop, because the restart sequence begins with a Stop call.
        /// </summary>
        private void RestartCommandCanExecute(Object sender, CanExecuteRoutedEventArgs e)
        {
            // command execute default value
            e.CanExecute = false;

            try
            {
                if (CanUseServiceController == false)
                    return;

                if (IsBusyServiceControllThread == true)
                    return;

                if (m_oMLWatchServiceController.CanStop == false)
                    return;

                switch (m_oMLWatchServiceController.Status)
                {
                    case ServiceControllerStatus.Running:    // Running
                    case ServiceControllerStatus.Paused:
                        e.CanExecute = true;
                        break;
                }
            }
            catch
            {
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// The first entry's Tag is ServiceStartMode.System while its label is the
        /// delayed-automatic string. CreateChangeStartModeValueConverter and
        /// SetStartTypeCommandExecuted pair the same enum value with delayed start, so the three
        /// must change together.
        /// </summary>
        private void CreateStartupTypeItems()
        {
            StartupTypeItems = new List<ComboBoxEditItem>();
            StartupTypeItems.Add(new ComboBoxEditItem() { Content = ServiceString.StartupTypeDelayedAuto, Tag = ServiceStartMode.System });
            StartupTypeItems.Add(new ComboBoxEditItem() { Content = ServiceString.StartupTypeAutomatic, Tag = ServiceStartMode.Automatic });
            StartupTypeItems.Add(new ComboBoxEditItem() { Content = ServiceString.StartupTypeManual, Tag = ServiceStartMode.Manual });
            StartupTypeItems.Add(new ComboBoxEditItem() { Content = ServiceString.StartupTypeDisabled, Tag = ServiceStartMode.Disabled });
        }

        /// <summary>
        /// Maps each selectable start mode to its read and write strings. For example, Automatic is
        /// read back as Auto but written as Automatic, while ServiceStartMode.System is read back
        /// as DelayedAuto, text that GetStartupType produces from Auto plus a registry flag.
        /// </summary>
        private void CreateChangeStartModeValueConverter()
        {
            // https://docs.microsoft.com/en-us/windows/win32/cimwin32prov/change-method-in-class-win32-service
            // WmiClassMethod

            m_oChangeStartModeValueConverter = new Dictionary<ServiceStartMode, StartupValue>();
            m_oChangeStartModeValueConverter.Add(ServiceStartMode.System,    new StartupValue("DelayedAuto", "DelayedAuto"));
            m_oChangeStartModeValueConverter.Add(ServiceStartMode.Automatic, new StartupValue("Auto",        "Automatic"));
            m_oChangeStartModeValueConverter.Add(ServiceStartMode.Manual,    new StartupValue("Manual",      "Manual"));
            m_oChangeStartModeValueConverter.Add(ServiceStartMode.Disabled,  new StartupValue("Disabled",    "Disabled"));
        }

        /// <summary>
        /// Reverse lookup: finds the mode whose read string (IsGet true) or write string equals
        /// StartMode exactly, case included. It succeeds only when exactly one entry matches. With
        /// the current table each column's strings are unique, so no match is the only failure, and
        /// the out value is then Disabled.
        /// </summary>
        private Boolean TryParseChangeStartModeValue(Boolean IsGet, String StartMode, out ServiceStartMode ServiceStartMode)
        {
            ServiceStartMode = ServiceStartMode.Disabled;

            if (m_oChangeStartModeValueConverter == null)
                return false;

            IEnumerable<ServiceStartMode> oEnumerable = m_oChangeStartModeValueConverter
                                                            .Where(oItem =>
                                                            {
                                                                if ((IsGet == true) && (oItem.Value.ValueOnGet == StartMode))
                                                                    return true;
                                                                if ((IsGet == false) && (oItem.Value.ValueOnSet == StartMode))
                                                                    return true;
                                                                return false;
                                                            })
                                                            .Select(oItem => oItem.Key);
            if (oEnumerable == null || oEnumerable.Count() != 1)
                return false;

            ServiceStartMode = oEnumerable.First();
            return true;
        }

        /// <summary>
        /// Forward lookup: returns the read or write string for a mode, or false with an empty
        /// string when the mode is not in the table, for example Boot.
        /// </summary>
        private Boolean TryParseChangeStartModeValue(Boolean IsGet, ServiceStartMode ServiceStartMode, out String StartMode)
        {
            StartMode = String.Empty;
            if (m_oChangeStartModeValueConverter == null)
                return false;
            StartupValue oConvertValue;
            if (m_oChangeStartModeValueConverter.TryGetValue(ServiceStartMode, out oConvertValue) == false)
                return false;
            if (IsGet == true)
                StartMode = oConvertValue.ValueOnGet;
            else
                StartMode = oConvertValue.ValueOnSet;
            return true;
        }

        /// <summary>
        /// Reads the service's StartMode through WMI, turns Auto into DelayedAuto when the
        /// service's registry key has DelayedAutostart set to 1, then maps the text back into
        /// StartupType. Example: WMI gives Auto and the flag is 1, so RawStartMode becomes
        /// DelayedAuto and StartupType becomes ServiceStartMode.System; with no flag it stays Auto
        /// and becomes Automatic. Any failure, or text not in the table, leaves StartupType
        /// unchanged.
        /// </summary>
        private void GetStartupType()
        {
            try
            {
                using (ManagementObject oManagementObjService = new ManagementObject(new ManagementPath($"Win32_Service.Name='{TELRIVIA.MLV5.MLWatchLibrary.Application.Const.MLWatchServiceName}'")))
                {
                    // StartMode : Auto, Disabled, Manual, System-Driver, NTSA(Network Service Access), autoStarttype, systemStartStartType
                    // Which one is the proper for "Disabled" ?: Disabled
                    // Which one is the proper for "Manual" ?: Manual
                    // Which one is the proper for "Automatic" ?: Auto
                    // Which one is the proper for "Automatic(Delayed Start)" ?: DelayedAuto -> Auto + DelayedAutostart(REG_DWORD)

                    String RawStartMode = oManagementObjService[Const.WmiServiceStartModeProperty] as String;

                    // The registry read has its own catch, so a missing key or a non-integer flag
                    // only skips the delayed-start step instead of discarding the WMI value.
                    try
                    {
                        using (Microsoft.Win32.RegistryKey oRegistryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey($"System\\CurrentControlSet\\Services\\{TELRIVIA.MLV5.MLWatchLibrary.Application.Const.MLWatchServiceName}"))
                        {
                            if (oRegistryKey != null)
                            {
                                object oDelayedAutostartValue = oRegistryKey.GetValue("DelayedAutostart");
                                // The null test has to come first, because the cast to int would
                                // throw on a missing value.
                                if ((oDelayedAutostartValue != null) && ((int)oDelayedAutostartValue == 1) && (RawStartMode.Equals("Auto")))
                                {
                                    // https://learn.microsoft.com/ja-jp/windows/win32/api/winsvc/nf-winsvc-changeserviceconfig2w

                                    RawStartMode = "DelayedAuto";
                                }
                            }
                        }
                    }
                    catch
                    {
                        // Supervene as it is because it is okay.
                    }

                    ServiceStartMode ConvertedStartMode;
                    // Unmapped text returns without touching StartupType, so the combo keeps its
                    // previous selection.
                    if (TryParseChangeStartModeValue(true, RawStartMode, out ConvertedStartMode) == false)
                        return;

                    StartupType = ConvertedStartMode;
                }
            }
            catch
            {
                //Supervene as it is because it is okay.
            }
        }

        /// <summary>
        /// Writes StartupType back to the service. Manual and Disabled go through WMI
        /// ChangeStartMode, and a nonzero returnValue is turned into an exception whose text comes
        /// from the Const table. Automatic and the System entry go through sc.exe: a query confirms
        /// the service exists, then config sets start= auto or start= delayed-auto. Every failure
        /// reaches the single catch and is shown as a warning. Because the method is async void,
        /// the UI thread stays responsive while sc.exe runs, and callers get nothing to await.
        /// </summary>
        private async void SetStartTypeCommandExecuted(Object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                String sPath = $"Win32_Service.Name='{TELRIVIA.MLV5.MLWatchLibrary.Application.Const.MLWatchServiceName}'";
                using (ManagementObject oManagementObjService = new ManagementObject(new ManagementPath(sPath)))
                {
                    using (ManagementBaseObject oMethodInParams = oManagementObjService.GetMethodParameters(Const.WmiServiceChangeStartModeMethod))
                    {
                        String sConvertedStartMode;
                        // The return value is not checked; the converted string is only used in
                        // the Manual and Disabled branch, and both of those modes are in the
                        // table.
                        TryParseChangeStartModeValue(false, StartupType, out sConvertedStartMode);
                        if ((StartupType == ServiceStartMode.Manual)
                         || (StartupType == ServiceStartMode.Disabled))
                        {
                            oMethodInParams[Const.WmiServiceStartModeProperty] = sConvertedStartMode;

                            using (ManagementBaseObject oMethodOutParams = oManagementObjService.InvokeMethod(Const.WmiServiceChangeStartModeMethod, oMethodInParams, null))
                            {
                                Object oReturnValue = oMethodOutParams["returnValue"];
                                // A returnValue that is not a UInt32 is not treated as a failure.
                                if (oReturnValue is UInt32)
                                {
                                    UInt32 nReturnValue = (UInt32)oReturnValue;
                                    if (nReturnValue != 0)
                                    {
                                        throw new InvalidOperationException(Const.WmiServiceChangeStartModeMethodReturns[nReturnValue]);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // In "ChangeStartMode", "delayed start" does not apply to some programs, so apply it by platform "sc.exe".
                            String sCurrentDirectory = Environment.CurrentDirectory;
                            try
                            {
                                // The process-wide working directory is switched to the
                                // application folder for the sc.exe runs and is restored in
                                // finally, even when a nonzero exit code throws.
                                Environment.CurrentDirectory = System.AppDomain.CurrentDomain.BaseDirectory;
                                // Quoting keeps a service name that contains spaces as a single
                                // argument.
                                String serviceNameQuoted = $"\"{TELRIVIA.MLV5.MLWatchLibrary.Application.Const.MLWatchServiceName}\"";
                                // A nonzero exit from query means the service could not be
                                // queried; the else branch below reports it without changing any
                                // configuration.
                                Int32 nExitCode = await RunScAsync($"query {serviceNameQuoted}");
                                if (nExitCode == 0)
                                {
                                    if (StartupType == ServiceStartMode.System)
                                        nExitCode = await RunScAsync($"config {serviceNameQuoted} start= delayed-auto");
                                    else
                                        nExitCode = await RunScAsync($"config {serviceNameQuoted} start= auto");

                                    if (nExitCode != 0)
                                    {
                                        // The exit code is read as a Win32 error number to get a
                                        // system message; if that message is empty, the raw code
                                        // is shown instead, for example ExitCode:5.
                                        System.ComponentModel.Win32Exception oOsException = new System.ComponentModel.Win32Exception(nExitCode);
                                        if ((oOsException != null) && (String.IsNullOrEmpty(oOsException.Message) == false))
                                        {
                                            throw new InvalidOperationException(oOsException.Message);
                                        }
                                        else
                                        {
                                            throw new InvalidOperationException($"ExitCode:{nExitCode}");
                                        }
                                    }
                                }
                                else
                                {
                                    System.ComponentModel.Win32Exception oOsException = new System.ComponentModel.Win32Exception(nExitCode);
                                    if ((oOsException != null) && (String.IsNullOrEmpty(oOsException.Message) == false))
                                    {
                                        throw new InvalidOperationException(oOsException.Message);
                                    }
                                    else
                                    {
                                        throw new InvalidOperationException($"ExitCode:{nExitCode}");
                                    }
                                }
                            }
                            finally
                            {
                                Environment.CurrentDirectory = sCurrentDirectory;
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                MessageBoxBase.ShowWarnningLevelMessage(String.Format(ServiceString.StartTypeSetFailed, exp.Message));
            }
        }

        /// <summary>
        /// Runs sc.exe with no window and both output streams redirected, reads each stream to its
        /// end, waits for exit on a pool thread so the awaiting thread is not blocked, and returns
        /// the exit code. The output text is discarded, so only the exit code reaches the caller.
        /// </summary>
        private async Task<int> RunScAsync(String args)
        {
            using (var p = new Process
            {
                StartInfo = new ProcessStartInfo
                {
                    FileName = "sc.exe",
                    Arguments = args,
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                },
                EnableRaisingEvents = true
            })
            {
                p.Start();
                await p.StandardOutput.ReadToEndAsync();
                await p.StandardError.ReadToEndAsync();
                await Task.Run(() => p.WaitForExit());
                return p.ExitCode;
            }
        }


        /// <summary>
        /// Unlike the service-control commands, this ignores the control worker's busy state and
        /// the current status; it only needs the service to have been found.
        /// </summary>
        private void SetStartTypeCommandCanExecute(Object sender, CanExecuteRoutedEventArgs e)
        {
            // command execute default value
            e.CanExecute = false;

            try
            {
                if (CanUseServiceController == false)
                    return;

                e.CanExecute = true;
            }
            catch
            {
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// Creates the worker once; LauntchEventViewerCommandExecuted reuses it for each launch.
        /// </summary>
        private void InitEventViewerControlThread()
        {
            m_oEventViewerControlThread = new BackgroundWorker();
            m_oEventViewerControlThread.DoWork += new DoWorkEventHandler(m_oEventViewerControllThread_DoWork);
            m_oEventViewerControlThread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(m_oEventViewerControllThread_RunWorkerCompleted);
        }

        /// <summary>
        /// Copies the UI thread's cultures so any localized text produced here matches the UI. It
        /// registers the event source under EventLogName if missing, asks which log that source
        /// writes to on the local machine, and opens Event Viewer on that log, or with no arguments
        /// when the log does not exist. The one-second sleep keeps the worker busy after the
        /// launch, which keeps the launch command disabled for that time.
        /// </summary>
        private void m_oEventViewerControllThread_DoWork(object sender, DoWorkEventArgs e)
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = Application.Current.Dispatcher.Thread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = Application.Current.Dispatcher.Thread.CurrentUICulture;

            if (System.Diagnostics.EventLog.SourceExists(TELRIVIA.MLV5.MLWatchLibrary.Incident.EventLog.EventSourceName) == false)
            {
                System.Diagnostics.EventLog.CreateEventSource(TELRIVIA.MLV5.MLWatchLibrary.Incident.EventLog.EventSourceName, TELRIVIA.MLV5.MLWatchLibrary.Incident.EventLog.EventLogName);
            }

            String sEventLogName = System.Diagnostics.EventLog.LogNameFromSourceName(TELRIVIA.MLV5.MLWatchLibrary.Incident.EventLog.EventSourceName, ".");
            if (System.Diagnostics.EventLog.Exists(sEventLogName) == true)
            {
                // For a log named MyLog, this builds the arguments /c:"MyLog".
                String sEventViewerArgs = String.Format("/c:\"{0}\"", sEventLogName);
                Process.Start("eventvwr", sEventViewerArgs);
            }
            else
            {
                Process.Start("eventvwr");
            }
            System.Threading.Thread.Sleep(1000);
        }

        /// <summary>
        /// An exception thrown in DoWork, such as a failure creating the event source, arrives in
        /// e.Error and is shown as a warning; success and cancellation show nothing.
        /// </summary>
        private void m_oEventViewerControllThread_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled == true)
                return;

            if (e.Error == null)
                return;

            MessageBoxBase.ShowWarnningLevelMessage(e.Error.Message);
        }

        /// <summary>
        /// RunWorkerAsync throws while a previous launch is still running; that and any other
        /// failure to start are shown with the LauntchEventViewerFailed format.
        /// </summary>
        private void LauntchEventViewerCommandExecuted(Object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                m_oEventViewerControlThread.RunWorkerAsync();
            }
            catch (Exception exp)
            {
                MessageBoxBase.ShowWarnningLevelMessage(String.Format(ServiceString.LauntchEventViewerFailed, exp.Message));
            }
        }

        /// <summary>
        /// Enabled whenever the Event Viewer worker is idle, whether or not the service was found.
        /// </summary>
        private void LauntchEventViewerCommandCanExecute(Object sender, CanExecuteRoutedEventArgs e)
        {
            // command execute default value
            e.CanExecute = false;

            try
            {
                if (IsBusyEventViewerControllThread == false)
                {
                    e.CanExecute = true;
                }
            }
            catch
            {
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// Marks the shared settings as edited, which StartCommandExecuted checks before starting
        /// the service. Only a change from drpWatchType updates the icon, because the watch type is
        /// the only editor value that check reads.
        /// </summary>
        private void Setting_Updated(object sender, EventArgs e)
        {
            // These guards cover calls made before Initialize has set the root controller and the
            // settings.
            if (m_oRootControlelr == null) return;
            if (m_oRootControlelr.ApplicationController == null) return;
            if (m_oRootControlelr.ApplicationController.MLWatchSettings == null) return;

            m_oRootControlelr.ApplicationController.MLWatchSettings.IsEdit = true;

            if (sender == this.drpWatchType)
            {
                // If the watch-type is "Network", show the MLWebAPI-not-install-icon.
                UpdateMLWebAPIIconVisibility();
            }
        }

        /// <summary>
        /// Checks the watch-type value with ServiceSettings.DoValidateWatchType and the running
        /// edition. e.Value may arrive as the enum or as the displayed text; text is matched
        /// against each item's Content, and the first match's Tag is used. Unmatched text keeps the
        /// value (EnumWatchType)(-1) for the validator to judge. e is changed only on failure, so
        /// the early returns leave it untouched, and a failure is shown as a warning.
        /// </summary>
        private void drpWatchType_Validate(Object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            Boolean bResult = true;
            const DevExpress.XtraEditors.DXErrorProvider.ErrorType oErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning;
            String sErrorMessage = String.Empty;
            try
            {
                // Confirm case that some controls are null.
                if (m_oRootControlelr == null) return;
                if (m_oRootControlelr.ApplicationController == null) return;
                if (MyData == null) return;
                if (e.Value == null) return;

                // "e.Value" value is "EnumWatchType" or "String(Watch Type)".
                EnumWatchType tWatchType = (EnumWatchType)(-1);
                if (e.Value is EnumWatchType)
                    tWatchType = (EnumWatchType)e.Value;
                else if (e.Value is String)
                {
                    // The corresponding Watch-Type is obtained from the value of "ComboboxEditorItem".
                    IEnumerable<EnumWatchType> oEnumerable = WatchTypeItems.Where(oItem => { return object.Equals(oItem.Content, e.Value); })
                                                                           .Select(oItem => (EnumWatchType)oItem.Tag);
                    if (oEnumerable != null &&
                        oEnumerable.Count() > 0)
                    {
                        tWatchType = oEnumerable.First();
                    }
                }

                List<String> sInvalidDetails = new List<string>();
                bResult = ServiceSettings.DoValidateWatchType(m_oRootControlelr.ApplicationController.OperateEdition, tWatchType, out sInvalidDetails);
                if (bResult == false)
                {
                    sErrorMessage = InvalidMessageFormat.Conbine(sInvalidDetails);
                }
            }
            catch (Exception exp)
            {
                // An exception is reported through the editor as a warning with its message
                // instead of escaping the event handler.
                bResult = false;
                sErrorMessage = exp.Message;
            }
            finally
            {
                if (bResult == false)
                {
                    e.IsValid = bResult;
                    e.ErrorType = oErrorType;
                    e.ErrorContent = sErrorMessage;
                }
            }
        }

        /// <summary>
        /// Same flow as the watch-type validator, except that DoValidateLogLevel takes only the
        /// level, so the root controller is not needed.
        /// </summary>
        private void drpLogLevel_Validate(Object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
            Boolean bResult = true;
            const DevExpress.XtraEditors.DXErrorProvider.ErrorType oErrorType = DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning;
            String sErrorMessage = String.Empty;
            try
            {
                // Confirm case that some controls are null.
                if (MyData == null) return;
                if (e.Value == null) return;

                // "e.Value" value is "EnumLogLevel" or "String(Log Level)".
                EnumLogLevel tLogLevel = (EnumLogLevel)(-1);
                if (e.Value is EnumLogLevel)
                    tLogLevel = (EnumLogLevel)e.Value;
                else if (e.Value is String)
                {
                    // The corresponding Log-Level is obtained from the value of "ComboboxEditorItem".
                    IEnumerable<EnumLogLevel> oEnumerable = LogLevelItems.Where(oItem => { return object.Equals(oItem.Content, e.Value); })
                                                                         .Select(oItem => (EnumLogLevel)oItem.Tag);
                    if (oEnumerable != null &&
                        oEnumerable.Count() > 0)
                    {
                        tLogLevel = oEnumerable.First();
                    }
                }

                List<String> sInvalidDetails = new List<string>();
                bResult = ServiceSettings.DoValidateLogLevel(tLogLevel, out sInvalidDetails);
                if (bResult == false)
                {
                    sErrorMessage = InvalidMessageFormat.Conbine(sInvalidDetails);
                }
            }
            catch (Exception exp)
            {
                bResult = false;
                sErrorMessage = exp.Message;
            }
            finally
            {
                if (bResult == false)
                {
                    e.IsValid = bResult;
                    e.ErrorType = oErrorType;
                    e.ErrorContent = sErrorMessage;
                }
            }
        }

        /// <summary>
        /// Runs on a pool thread with no way out of the loop. Each pass refreshes the controller's
        /// cached status and reports progress, which BackgroundWorker raises on the UI thread,
        /// where RefreshServiceStatusUi reads the new values. Refresh errors are ignored and the
        /// next pass tries again.
        /// </summary>
        private void m_oServiceStatusRefreshThread_DoWork(object sender, DoWorkEventArgs e)
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = Application.Current.Dispatcher.Thread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = Application.Current.Dispatcher.Thread.CurrentUICulture;

            while (true)
            {
                try
                {
                    // continue still runs the finally block, so a missing controller waits one
                    // second per pass instead of spinning.
                    if (m_oMLWatchServiceController == null)
                        continue;

                    m_oMLWatchServiceController.Refresh();
                    // The percentage is unused; only the notification matters.
                    m_oServiceStatusRefreshThread.ReportProgress(0);
                }
                catch
                {
                }
                finally
                {
                    System.Threading.Thread.Sleep(1000);
                }
            }
        }

        private void m_oServiceStatusRefreshThread_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            RefreshServiceStatusUi();
        }

        /// <summary>
        /// Issues the requested control call on a worker thread. Start, Stop, Pause and Continue
        /// return right after the call, while Restart stops, waits for Stopped, starts, then waits
        /// for Running. Each wait retries in 10-second slices; after every timeout it reports
        /// progress, which shows the timeout prompt, sleeps five seconds and checks whether the
        /// user chose to cancel. An exception from a control call ends the worker and is shown by
        /// RunWorkerCompleted.
        /// </summary>
        private void m_oServiceControllThread_DoWork(object sender, DoWorkEventArgs e)
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = Application.Current.Dispatcher.Thread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = Application.Current.Dispatcher.Thread.CurrentUICulture;

            ServiceControllThreadArgs oThreadArgs = e.Argument as ServiceControllThreadArgs;
            // A missing or wrong argument becomes e.Error and is shown as a warning.
            if (oThreadArgs == null)
                throw new ArgumentException();

            ServiceControllerStatus? enumTemiinatedServiceReady = null;
            switch (oThreadArgs.Operate)
            {
                case ServiceControllThreadArgs.EnumOperate.Start:
                    m_oMLWatchServiceController.Start();
                    enumTemiinatedServiceReady = ServiceControllerStatus.Running;
                    break;
                case ServiceControllThreadArgs.EnumOperate.Stop:
                    m_oMLWatchServiceController.Stop();
                    enumTemiinatedServiceReady = ServiceControllerStatus.Stopped;
                    break;
                case ServiceControllThreadArgs.EnumOperate.Pause:
                    m_oMLWatchServiceController.Pause();
                    enumTemiinatedServiceReady = ServiceControllerStatus.Paused;
                    break;
                case ServiceControllThreadArgs.EnumOperate.Continue:
                    m_oMLWatchServiceController.Continue();
                    enumTemiinatedServiceReady = ServiceControllerStatus.Running;
                    break;
                case ServiceControllThreadArgs.EnumOperate.Restart:
                    m_oMLWatchServiceController.Stop();
                    enumTemiinatedServiceReady = ServiceControllerStatus.Stopped;
                    break;
                default:
                    return;
            }

            // Only Start and Continue reach this point with Running, so a folder-settings refresh
            // on the main window is queued right after those calls; BeginInvoke does not wait for
            // it to finish.
            if (enumTemiinatedServiceReady == ServiceControllerStatus.Running)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The main window belongs to the UI thread, so it is touched only inside the
                    // dispatcher callback.
                    var oMainWindow = Application.Current.MainWindow as MainWindow;

                    if (oMainWindow != null && oMainWindow.IsAvailableCloudPrinter)
                    {
                        //CloudPrinter 설치된 SmartWatch (윈도우 설정 > 앱 > 앱 및 기능)
                        oMainWindow.RefreshFolderSettings();
                    }

                }));
            }

            // Here the controller has already been asked to stop, and enumTemiinatedServiceReady
            // holds Stopped for the first wait.
            if (oThreadArgs.Operate == ServiceControllThreadArgs.EnumOperate.Restart)
            {
                // 'Stop' status makes 'Start'
                while (true)
                {
                    try
                    {
                        if (m_oServiceControllThread.CancellationPending == true)
                        {
                            e.Cancel = true;
                            return;
                        }
                        // WaitForStatus throws when the 10-second timeout passes; the catch turns
                        // that into a prompt and another attempt.
                        m_oMLWatchServiceController.WaitForStatus(enumTemiinatedServiceReady.Value, new TimeSpan(0, 0, 10));
                    }
                    catch
                    {
                        // ReportProgress returns at once, so the prompt appears on the UI thread
                        // while this thread sleeps. An answer given during the sleep is seen right
                        // after it; a later answer is seen on the next pass.
                        m_oServiceControllThread.ReportProgress(0);
                        System.Threading.Thread.Sleep(5000);

                        if (m_oServiceControllThread.CancellationPending == true)
                        {
                            e.Cancel = true;
                            return;
                        }
                        continue;
                    }
                    break;
                }

                // Reached only after WaitForStatus returned with the service Stopped.
                m_oMLWatchServiceController.Start();
                enumTemiinatedServiceReady = ServiceControllerStatus.Running;

                while (true)
                {
                    try
                    {
                        if (m_oServiceControllThread.CancellationPending == true)
                        {
                            e.Cancel = true;
                            // break leaves the loop and ends the method with e.Cancel set, as
                            // return does in the first loop.
                            break;
                        }
                        m_oMLWatchServiceController.WaitForStatus(enumTemiinatedServiceReady.Value, new TimeSpan(0, 0, 10));
                    }
                    catch
                    {
                        m_oServiceControllThread.ReportProgress(0);
                        System.Threading.Thread.Sleep(5000);

                        if (m_oServiceControllThread.CancellationPending == true)
                        {
                            e.Cancel = true;
                            break;
                        }
                        continue;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Shown after each wait timeout during a restart. No asks the worker to stop, while Yes
        /// does nothing and waiting resumes, so every timeout opens another prompt.
        /// </summary>
        private void m_oServiceControllThread_ProgressChanged(Object sender, ProgressChangedEventArgs e)
        {
            // PROMPT
            if (MessageBoxBase.ShowQuestionLevelMessage(ServiceString.StatusChangeTimeoutPrompt, MessageBoxButton.YesNo) == MessageBoxResult.No) // Cancel
            {
                try
                {
                    m_oServiceControllThread.CancelAsync();
                }
                catch  
                { 
                }
            }
        }

        /// <summary>
        /// A cancelled restart ends with no message, and normal completion shows nothing either. An
        /// exception from DoWork, such as a control call the service rejected, is shown as a
        /// warning.
        /// </summary>
        private void m_oServiceControllThread_RunWorkerCompleted(Object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled == true)
                return;

            if (e.Error == null)
                return;

            MessageBoxBase.ShowWarnningLevelMessage(e.Error.Message);
        }
        #endregion
    }
}
