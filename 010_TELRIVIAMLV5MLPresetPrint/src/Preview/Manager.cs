/*
 * Runs print preview for preset printing in two modes. Realtime mode lays out only the focused
 * record, through OnExecuteRealtimePreview. Manual mode hands a job to a background worker thread:
 * PreviewManualStart gathers the print targets, puts a PreviewArgs in one shared slot under a lock
 * and pulses the worker. DoWork takes the job, runs the layout and posts PreviewThreadCompleted to
 * the dispatcher, which parses the result, swaps in the new preview data and resets the running
 * status. Initialize must run before any manual start, since it starts the worker.
 */
using System;

using System.Collections.Generic;
using System.Windows;
using System.Threading;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Common.Preview;
using TELRIVIA.MLV5.Common.Preview.UI.View;
using TELRIVIA.MLV5.Common.Print;

using LibFile = TELRIVIA.MLV5.Common.File.Library;
using MessageBoxText = TELRIVIA.MLV5.Common.Preview.StringResource.MessageBoxText;

using TELRIVIA.MLV5.MLPresetPrint.App;
using TELRIVIA.MLV5.MLPresetPrint.File;
using TELRIVIA.MLV5.MLPresetPrint.Printer;
using TELRIVIA.MLV5.MLPresetPrint.Preview.UI.View;
using TELRIVIA.MLV5.MLPresetPrint.Print;
using TELRIVIA.MLV5.MLPresetPrint.Windows;

namespace TELRIVIA.MLV5.MLPresetPrint.Preview
{
    public class Manager : TELRIVIA.MLV5.Common.Preview.ManagerBase
    {
        #region Private Definition

        /// <summary>
        /// Snapshot of one manual preview job, built on the caller's side and read only by the
        /// worker once it takes the job from the shared slot.
        /// </summary>
        private class PreviewArgs
        {
            public CancellationToken CancelToken { get; set; }
            /// <summary>
            /// Callback the worker posts to the dispatcher when the job ends; if it is null, nobody
            /// is told the result and the running status is never reset.
            /// </summary>
            public PreviewThreadCompletedEvent PreviewThreadCompletedEvent { get; set; }
            public bool IsTrial { get; set; }
            public List<object> PrintTargetRecords { get; set; }
            public List<int> PrintTargetQuantities { get; set; }
            public EnumShowPrintPrompt ShowPrintPrompt { get; set; }
        }

        #endregion

        #region Private Data

        /// <summary>
        /// Running flag behind IsRun; it is set when a manual start is accepted and cleared in the
        /// completion callback's finally block.
        /// </summary>
        private bool m_bIsRun = false;
        /// <summary>
        /// Guards m_oPreviewArgs and serves as the monitor that the worker waits on and
        /// PreviewManualStart pulses.
        /// </summary>
        private readonly object m_oLockObject = new object();
        private Thread m_oPreviewThread;
        /// <summary>
        /// Replaced on every manual start; PreviewCancel signals it, and the token it issues
        /// travels in PreviewArgs to the layout run.
        /// </summary>
        private CancellationTokenSource m_oCancelTokenSource = null;
        /// <summary>
        /// This is set by PreviewManualStart and cleared by the worker when it takes the job, so a
        /// non-null value means a job is waiting.
        /// </summary>
        private PreviewArgs m_oPreviewArgs = null;
        /// <summary>
        /// Preset file resource for the view's current input item, loaded in
        /// PreviewView_OnInputItemFileChanged; the zoom and rotation settings are read from it and
        /// written back to it.
        /// </summary>
        private PresetPrintFileResource m_oPreviewPresetFileResource = null;

        #endregion

        #region Public Event

        public event PreviewStatusChangedEventHandler PreviewStatusChanged;

        #endregion

        #region Public Constructor

        public Manager()
        {
            this.IsInitialized = false;
        }

        #endregion

        #region Public Property

        public bool IsRun
        {
            get
            {
                return this.m_bIsRun;
            }
        }
        /// <summary>
        /// The getter hides the parser and returns null whenever the base reports no preview data,
        /// so callers (Clear included) never see a stale parser.
        /// </summary>
        public override PreviewDataParser PreviewDataParser
        {
            get
            {
                if (base.HasPreviewData)
                {
                    return m_oPreviewDataParser;
                }
                else
                {
                    return null;
                }
            }
            protected set
            {
                m_oPreviewDataParser = value;
            }
        }

        #endregion

        #region Public Method

        /// <summary>
        /// Builds the preview view and subscribes to its file-change, rotation and view-model
        /// property events, but only when the application is set to create UI elements; otherwise
        /// no view is made here.
        /// </summary>
        public void CreateUIElement()
        {
            if (MLPresetPrint.Manager.App.IsCreateUIElement)
            {
                base.PreviewView = new PreviewView(new UI.View.PreviewViewModel());
                base.PreviewView.OnInputItemFileChanged += new EventHandler<OnInputItemFileChangedEventArgs>(this.PreviewView_OnInputItemFileChanged);
                base.PreviewView.OnSheetRotated += new EventHandler(this.PreviewView_OnSheetRotated);
                base.PreviewView.ViewModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.ViewModel_PropertyChanged);
            }
        }
        /// <summary>
        /// The base must initialize first; only on success is the worker thread started and the
        /// manager marked initialized, so a failed base initialize leaves no thread running.
        /// </summary>
        public override bool Initialize(out string sError)
        {
            if (!base.Initialize(out sError))
            {
                return false;
            }

            this.CreatePreviewThread();
            this.IsInitialized = true;
            return true;
        }
        /// <summary>
        /// Picks the preview mode. List view always forces Manual, and page view follows the option
        /// setting: page view with the option on RealTime gives RealTime. The clear and command
        /// refresh happen only when the mode actually changes.
        /// </summary>
        public EnumResult ChangePreviewType()
        {
            EnumPreviewType oNewPreviewType;

            if (MLPresetPrint.Manager.Preset.PresetDataViewModel.DataViewType == EnumDataView.ListView)
            {
                oNewPreviewType = EnumPreviewType.Manual;
            }
            else
            {
                if (MLPresetPrint.Manager.App.OptionData.PrintSettings.PreviewType == EnumPreviewType.Manual)
                {
                    oNewPreviewType = EnumPreviewType.Manual;
                }
                else
                {
                    oNewPreviewType = EnumPreviewType.RealTime;
                }
            }

            if (base.ViewModel.PreviewType != oNewPreviewType)
            {
                base.ViewModel.PreviewType = oNewPreviewType;
                // A mode switch always closes the realtime open page, so the next realtime preview
                // starts from the single-record view.
                base.ViewModel.IsRealtimeOpenPage = false;

                // While the base-date limit is in error, the existing preview data is kept and not
                // cleared; the same rule applies in every method below that calls Clear.
                if (!MLPresetPrint.Manager.Print.IsBaseDateLimitError())
                {
                    this.Clear();
                }

                MLPresetPrint.Manager.Window.MainViewModel.HomeCommand.PreviewCancelCommand.UpdateCanExecute();
                MLPresetPrint.Manager.Window.MainViewModel.HomeCommand.PreviewManualCommand.UpdateCanExecute();
                MLPresetPrint.Manager.Window.MainViewModel.HomeCommand.PreviewRealtimeOpenPageCommand.UpdateCanExecute();
            }

            // Runs even when the mode did not change, so a realtime preview is redrawn on each
            // call.
            if (base.ViewModel.PreviewType == EnumPreviewType.RealTime && !base.ViewModel.IsRealtimeOpenPage)
            {
                base.PreviewView.Refresh(true);
            }

            return EnumResult.OK;
        }
        /// <summary>
        /// Starts a manual preview. The targets are gathered here first, and if GetPrintTarget
        /// returns anything but OK the method returns it before logs, errors or status are touched.
        /// Any data view type other than page or list leaves the print type as None.
        /// </summary>
        public EnumResult PreviewManualStart()
        {
            bool bIsTrial;
            List<object> oReserveRecords;
            List<int> oPrintQuantities;
            EnumShowPrintPrompt eShowPrintPrompt;
            var ePrintType = EnumPrintType.None;
            var oResult = EnumResult.OK;

            switch (MLPresetPrint.Manager.Preset.PresetDataViewModel.DataViewType)
            {
                case EnumDataView.PageView:
                    ePrintType = EnumPrintType.PreviewPage;
                    break;
                case EnumDataView.ListView:
                    ePrintType = EnumPrintType.PreviewList;
                    break;
            }

            oResult = MLPresetPrint.Manager.Print.GetPrintTarget(ePrintType, out bIsTrial, out oReserveRecords, out oPrintQuantities, out eShowPrintPrompt);

            if (oResult != EnumResult.OK)
            {
                return oResult;
            }

            MLPresetPrint.Manager.Log.Clear();
            MLPresetPrint.Manager.Error.Clear();

            if (!MLPresetPrint.Manager.Window.IsLogViewPanelClosed)
            {
                MLPresetPrint.Manager.Window.ActiveListWindow(EnumListWindow.Log);
            }

            // Zoom and rotation are applied and the running status is raised before the job is
            // queued, so the progress bar shows before the worker can finish.
            this.SetPreviewSettings();
            this.UpdatePreviewStatus(true);

            // Each start gets a fresh cancellation source; the old one is disposed first, so only
            // the newest job can be cancelled through PreviewCancel.
            if (m_oCancelTokenSource != null)
            {
                this.m_oCancelTokenSource.Dispose();
            }
            m_oCancelTokenSource = new CancellationTokenSource();

            var oPreviewArgs = new PreviewArgs
            {
                CancelToken = this.m_oCancelTokenSource.Token,
                PreviewThreadCompletedEvent = this.PreviewThreadCompleted,
                IsTrial = bIsTrial,
                PrintTargetRecords = oReserveRecords,
                PrintTargetQuantities = oPrintQuantities,
                ShowPrintPrompt = eShowPrintPrompt,
            };

            // The slot holds one job. A second start before the worker takes the first replaces
            // it, so only the newest pending job runs. PulseAll wakes the worker waiting in
            // DoWork.
            lock (this.m_oLockObject)
            {
                this.m_oPreviewArgs = oPreviewArgs;
                Monitor.PulseAll(this.m_oLockObject);
            }

            return EnumResult.OK;
        }
        /// <summary>
        /// Cancels only while the application reports a running preview and a source exists;
        /// otherwise it returns Cancel and nothing is signalled.
        /// </summary>
        public EnumResult PreviewCancel()
        {
            if (this.m_oCancelTokenSource != null && MLPresetPrint.Manager.App.ApplicationStatus == EnumApplicationStatus.RunningPreview)
            {
                this.m_oCancelTokenSource.Cancel();
                return EnumResult.OK;
            }
            else
            {
                return EnumResult.Cancel;
            }
        }
        /// <summary>
        /// Builds the realtime preview for the focused record alone, with a print quantity of 1, no
        /// cancellation token and no trial flag. It returns Cancel when there is no focused record,
        /// no current layout or no layout path. The list is filled only on success.
        /// </summary>
        public override EnumResult OnExecuteRealtimePreview(out List<PreviewWorkInfo> oPreviewWorkInfos)
        {
            oPreviewWorkInfos = new List<PreviewWorkInfo>();
            var sLayoutFilePath = MLPresetPrint.Manager.Preset.PresetDataViewModel.FocusedRecordLayoutFilePath;
            var oFocusedRecord = MLPresetPrint.Manager.Preset.PresetDataViewModel.FocusedRecord;
            var oLayout = MLPresetPrint.Manager.File.GetCurrentLayoutFile();

            if (oFocusedRecord == null || oLayout == null || string.IsNullOrEmpty(sLayoutFilePath))
            {
                return EnumResult.Cancel;
            }

            this.SetPreviewSettings();

            MLFile oGlobal = null;
            var sGlobalFile = oLayout.DesignSettings.GlobalInformationFile;

            if (!string.IsNullOrEmpty(sGlobalFile))
            {
                var sMessage = string.Empty;

                // A relative global information file path is resolved against the layout file's
                // path before it is loaded.
                if (!System.IO.Path.IsPathRooted(sGlobalFile))
                {
                    sGlobalFile = LibString.GetRootedPathFromBasePath(sLayoutFilePath, sGlobalFile);
                }

                oGlobal = MLPresetPrint.Manager.File.GetReferFile(sGlobalFile, out sMessage);
            }

            var oDataSource = new List<object>
            {
                oFocusedRecord
            };
            var oPrintQuantities = new List<int>
            {
                1
            };

            DateTime oBaseDateFrom;
            DateTime oBaseDateTo;
            MLPresetPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out oBaseDateFrom, out oBaseDateTo);
            // A base-date limit error stops the preview only when
            // GenerateBaseDateRangeErrorMessage returns true; otherwise the preview still runs
            // with the dates just read.
            if (MLPresetPrint.Manager.Print.IsBaseDateLimitError())
            {
                if (MLPresetPrint.Manager.Date.GenerateBaseDateRangeErrorMessage(oBaseDateFrom, oBaseDateTo))
                {
                    return EnumResult.Cancel;
                }
            }

            var oShowPrintPrompt = EnumShowPrintPrompt.None;

            var oPrintPresetLayout = new PrintPresetLayout(null, oDataSource, oPrintQuantities, oBaseDateFrom, oBaseDateTo, false, true, false, oShowPrintPrompt);
            
            // The layout is run on a clone, and that clone (not the current layout object) becomes
            // the work info's Layout and supplies its code page.
            var oCloneLayout = oLayout.Clone() as MLFile;
            
            string[] sSerif = null;

            var oResult = oPrintPresetLayout.RunRealtimePreview(sLayoutFilePath, oCloneLayout, oGlobal, out sSerif);
            
            if (oResult != EnumResult.OK)
            {
                return oResult;
            }

            // The same layout path serves as both layout and body layout, and Fields carries the
            // field strings produced by the realtime run.
            var oPreviewWorkInfo = new PreviewWorkInfo
            {
                Fields = sSerif,
                SortFilePath = oFocusedRecord.SortFilePath,
                LayoutFilePath = sLayoutFilePath,
                BodyLayoutFilePath = sLayoutFilePath,
                BodyLayoutCodePage = oCloneLayout.CodePageName,
                Layout = oCloneLayout,
                Global = oGlobal,
            };

            oPreviewWorkInfos = new List<PreviewWorkInfo> () 
            { 
                oPreviewWorkInfo 
            };

            return oResult;
        }
        /// <summary>
        /// Toggles the realtime open page, and works only in realtime mode. Opening it runs a full
        /// manual preview of the print targets; closing it redraws the single-record realtime view.
        /// </summary>
        public EnumResult PreviewRealtimeOpenClosePage()
        {
            if (base.ViewModel.PreviewType != EnumPreviewType.RealTime)
            {
                return EnumResult.Cancel;
            }

            base.ViewModel.IsRealtimeOpenPage = !base.ViewModel.IsRealtimeOpenPage;

            if (!MLPresetPrint.Manager.Print.IsBaseDateLimitError())
            {
                this.Clear();
            }

            if (base.ViewModel.IsRealtimeOpenPage)
            {
                return this.PreviewManualStart();
            }
            else
            {
                base.PreviewView.Refresh(true);
                return EnumResult.OK;
            }
        }
        /// <summary>
        /// Drops the preview data. The data folder is read first because once the parser is set to
        /// null the getter returns null. The view is then closed and refreshed, and the folder is
        /// deleted last.
        /// </summary>
        public void Clear()
        {
            var sPreviewDataFolder = string.Empty;

            if (this.PreviewDataParser != null)
            {
                sPreviewDataFolder = this.PreviewDataParser.PreviewDataFolder;
            }

            this.PreviewDataParser = null;

            if (base.PreviewView != null)
            {
                base.PreviewView.Close();
                base.PreviewView.Refresh(false);
            }

            if (!string.IsNullOrEmpty(sPreviewDataFolder))
            {
                LibFile.DeleteFolder(sPreviewDataFolder);
            }
        }
        /// <summary>
        /// On a page move in realtime mode, the open page is closed and the preview cleared. The
        /// shown data is also cleared when the front view's body layout differs from the newly
        /// focused record's layout. In every case it ends with a realtime refresh.
        /// </summary>
        public void OnMovePresetPage()
        {
            if (base.ViewModel.PreviewType != EnumPreviewType.RealTime)
            {
                return;
            }

            if (base.ViewModel.IsRealtimeOpenPage)
            {
                base.ViewModel.IsRealtimeOpenPage = false;

                if (!MLPresetPrint.Manager.Print.IsBaseDateLimitError())
                {
                    this.Clear();
                }
            }

            if (base.ViewModel.FrontViewModel != null)
            {
                var sOldLayoutFilePath = base.ViewModel.FrontViewModel.BodyLayoutFullPath;
                var sNewLayoutFilePath = MLPresetPrint.Manager.Preset.PresetDataViewModel.FocusedRecordLayoutFilePath;

                if (!LibFile.EqualsFilePath(sOldLayoutFilePath, sNewLayoutFilePath))
                {
                    if (!MLPresetPrint.Manager.Print.IsBaseDateLimitError())
                    {
                        this.Clear();
                    }
                }
            }

            base.PreviewView.Refresh(true);
        }
        public void OnChangePresetView()
        {
            this.ChangePreviewType();
        }
        /// <summary>
        /// Applies the same rules as OnMovePresetPage: close the open page and clear when the
        /// focused record's layout no longer matches the body layout on show, then refresh.
        /// </summary>
        public void OnModifyPresetData()
        {
            if (base.ViewModel.PreviewType != EnumPreviewType.RealTime)
            {
                return;
            }

            if (base.ViewModel.IsRealtimeOpenPage)
            {
                base.ViewModel.IsRealtimeOpenPage = false;

                if (!MLPresetPrint.Manager.Print.IsBaseDateLimitError())
                {
                    this.Clear();
                }
            }

            if (base.ViewModel.FrontViewModel != null)
            {
                var sOldLayoutFilePath = base.ViewModel.FrontViewModel.BodyLayoutFullPath;
                var sNewLayoutFilePath = MLPresetPrint.Manager.Preset.PresetDataViewModel.FocusedRecordLayoutFilePath;

                if (!LibFile.EqualsFilePath(sOldLayoutFilePath, sNewLayoutFilePath))
                {
                    if (!MLPresetPrint.Manager.Print.IsBaseDateLimitError())
                    {
                        this.Clear();
                    }
                }
            }

            base.PreviewView.Refresh(true);
        }
        public void OnModifyOptionSetting()
        {
            this.ChangePreviewType();
        }
        /// <summary>
        /// Unlike the page-move and data-change paths, this does no layout path comparison; only an
        /// open realtime page is closed and cleared before the refresh.
        /// </summary>
        public void OnModifyLayoutSetting()
        {
            if (base.ViewModel.PreviewType != EnumPreviewType.RealTime)
            {
                return;
            }

            if (base.ViewModel.IsRealtimeOpenPage)
            {
                base.ViewModel.IsRealtimeOpenPage = false;

                if (!MLPresetPrint.Manager.Print.IsBaseDateLimitError())
                {
                    this.Clear();
                }
            }

            base.PreviewView.Refresh(true);
        }

        #endregion

        #region Private Method

        /// <summary>
        /// Shows or hides the status bar progress bar, sets the running flag and raises
        /// PreviewStatusChanged, so listeners always see IsRun already updated.
        /// </summary>
        private void UpdatePreviewStatus(bool bIsRun)
        {
            MLPresetPrint.Manager.Window.StatusBarViewModel.IsProgressBarVisible = bIsRun;

            this.m_bIsRun = bIsRun;

            if (this.PreviewStatusChanged != null)
            {
                this.PreviewStatusChanged.Invoke();
            }
        }

        #region Thread

        /// <summary>
        /// The worker is a background thread, so its endless loop does not keep the process alive.
        /// It runs in the single-threaded apartment, which WPF requires on any thread that creates
        /// UI objects.
        /// </summary>
        private void CreatePreviewThread()
        {
            this.m_oPreviewThread = new Thread(this.DoWork);
            this.m_oPreviewThread.IsBackground = true;
            this.m_oPreviewThread.SetApartmentState(ApartmentState.STA);
            this.m_oPreviewThread.Start();
        }

        #endregion

        /// <summary>
        /// Copies zoom ratio, auto zoom and sheet rotation from the preset file resource into the
        /// view. It does nothing until both a view and a resource exist.
        /// </summary>
        private void SetPreviewSettings()
        {
            if (base.PreviewView == null)
            {
                return;
            }

            if (this.m_oPreviewPresetFileResource == null)
            {
                return;
            }

            base.PreviewView.ViewModel.ZoomRatio = this.m_oPreviewPresetFileResource.MLFile.InputSettings.PreviewSettings.ZoomRatio;
            base.PreviewView.ViewModel.IsAutoZoom = this.m_oPreviewPresetFileResource.MLFile.InputSettings.PreviewSettings.AdjustScreen;
            base.PreviewView.SetSheetRotation(this.m_oPreviewPresetFileResource.MLFile.InputSettings.PreviewSettings.SheetRotation);
        }

        #region Event Handler

        /// <summary>
        /// Worker loop, run for the life of the process. It copies the UI thread's cultures first
        /// so that formatting during layout matches the UI. It then waits for a job, runs it and
        /// always posts the result to the dispatcher.
        /// </summary>
        private void DoWork()
        {
            Thread.CurrentThread.CurrentCulture = System.Windows.Application.Current.Dispatcher.Thread.CurrentCulture;
            Thread.CurrentThread.CurrentUICulture = System.Windows.Application.Current.Dispatcher.Thread.CurrentUICulture;

            while (true)
            {
                // The lock is held only while waiting for and taking a job, so a new start never
                // blocks on a running preview.
                PreviewArgs oPreviewArgs;
                lock (this.m_oLockObject)
                {
                    while (this.m_oPreviewArgs == null)
                    {
                        Monitor.Wait(this.m_oLockObject);
                    }
                    oPreviewArgs = this.m_oPreviewArgs;
                    this.m_oPreviewArgs = null;
                }

                {
                    // A default result is created before the try, so the catch block has an object
                    // to attach the exception to.
                    var oPreviewResult = new PreviewResult();

                    try
                    {
                        var dtBaseDateFrom = default(DateTime);
                        var dtBaseDateTo = default(DateTime);

                        // The first out value goes in dtBaseDateTo and is passed as the
                        // constructor's first date argument, so the order matches the realtime
                        // path despite the variable names.
                        MLPresetPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out dtBaseDateTo, out dtBaseDateFrom);

                        var oPrintPresetLayout = new PrintPresetLayout(oPreviewArgs.CancelToken, oPreviewArgs.PrintTargetRecords, oPreviewArgs.PrintTargetQuantities, dtBaseDateTo, dtBaseDateFrom, false, true, oPreviewArgs.IsTrial, oPreviewArgs.ShowPrintPrompt);

                        var oResult = oPrintPresetLayout.Run();

                        oPreviewResult = new PreviewResult
                        {
                            Result = oResult,
                            PreviewDataFileInfo = oPrintPresetLayout.PreviewDataFileInfo,
                        };
                    }
                    catch (Exception e)
                    {
                        oPreviewResult.Exception = e;
                    }
                    finally
                    {
                        // This sits in finally, so the completion callback is posted on success
                        // and failure alike; BeginInvoke queues it on the UI thread without
                        // waiting for it.
                        if (oPreviewArgs.PreviewThreadCompletedEvent != null)
                        {
                            Application.Current.Dispatcher.BeginInvoke(oPreviewArgs.PreviewThreadCompletedEvent, oPreviewResult);
                        }

                        LibSystemResource.ReleaseUIElementOnBackgroundSTA();

                    }
                }
            }
        }
        /// <summary>
        /// Runs on the UI thread. It shows the log, reports an exception with a warning (a generic
        /// text when the message is empty) or installs the parsed preview data. The finally block
        /// clears the running status on every path, including a null result and a parse failure.
        /// </summary>
        private void PreviewThreadCompleted(PreviewResult e)
        {
            try
            {
                MLPresetPrint.Manager.Log.ViewModel.ShowLog();

                if (e == null)
                {
                    return;
                }

                if (e.Exception != null)
                {
                    this.HandleException(e.Exception, false);

                    if (string.IsNullOrEmpty(e.Exception.Message))
                    {
                        TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(MessageBoxText.CreatePreviewDataFailed,
                                                                                   MessageBoxButton.OK,
                                                                                   null,
                                                                                   "#AppName#");
                    }
                    else
                    {
                        TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(MessageBoxText.GetPreviewException(e.Exception),
                                                                                   MessageBoxButton.OK,
                                                                                   null,
                                                                                   "#AppName#");
                    }
                    return;
                }

                switch (e.Result)
                {
                    case EnumResult.OK:
                        // The new data is parsed before anything is replaced, so a parse failure
                        // leaves the previous preview and its folder untouched.
                        var oPreviewDataParser = new PreviewDataParser(e.PreviewDataFileInfo, MLPresetPrint.Manager.Printer);
                        if (!oPreviewDataParser.Parse())
                        {
                            TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(MessageBoxText.ParsePreviewDataFailed,
                                                                                       MessageBoxButton.OK,
                                                                                       null,
                                                                                       "#AppName#");
                            return;
                        }
                        // The previous data folder is deleted just before the new parser is
                        // installed; through the getter, this happens only while the base reports
                        // preview data.
                        if (PreviewDataParser != null && !string.IsNullOrEmpty(PreviewDataParser.PreviewDataFolder))
                        {
                            LibFile.DeleteFolder(PreviewDataParser.PreviewDataFolder);
                        }
                        this.PreviewDataParser = oPreviewDataParser;
                        base.PreviewView.Refresh(true);
                        MLPresetPrint.Manager.Window.ActivePrevieWindow();
                        break;
                    case EnumResult.Cancel:
                        // A cancelled run is reported as a failed preview, while Error shows nothing
                        // here.
                        TELRIVIA.MLV5.Controls.MessageBoxBase.ShowWarnningLevelMessage(MessageBoxText.CreatePreviewDataFailed,
                                                                                   MessageBoxButton.OK,
                                                                                   null,
                                                                                   "#AppName#");
                        break;
                    case EnumResult.Error:
                        break;
                    default:
                        break;
                }
            }
            finally
            {
                this.UpdatePreviewStatus(false);
            }
        }

        /// <summary>
        /// Loads the preset file resource for the new input item and pushes its stored zoom and
        /// rotation into the view.
        /// </summary>
        private void PreviewView_OnInputItemFileChanged(object sender, OnInputItemFileChangedEventArgs e)
        {
            MLPresetPrint.Manager.File.GetPresetFileResource(e.MLFilePath, out this.m_oPreviewPresetFileResource);

            this.SetPreviewSettings();
        }
        /// <summary>
        /// Writes the view's sheet rotation back into the preset file resource, but only while a
        /// preview is shown. The resource is flagged as edited only when the value really differs.
        /// </summary>
        private void PreviewView_OnSheetRotated(object sender, EventArgs e)
        {
            if (base.PreviewView == null)
            {
                return;
            }

            if (base.PreviewView.ViewModel == null)
            {
                return;
            }

            if (!base.PreviewView.ViewModel.IsPreview)
            {
                return;
            }

            if (this.m_oPreviewPresetFileResource == null)
            {
                return;
            }

            if (!this.m_oPreviewPresetFileResource.MLFile.InputSettings.PreviewSettings.SheetRotation.Equals(base.PreviewView.GetSheetRotation()))
            {
                this.m_oPreviewPresetFileResource.MLFile.InputSettings.PreviewSettings.SheetRotation = base.PreviewView.GetSheetRotation();
                this.m_oPreviewPresetFileResource.IsEditingMLFile = true;
            }
        }
        /// <summary>
        /// Writes zoom ratio and auto zoom changes back into the preset file resource while a
        /// preview is shown. Any change notice caused by SetPreviewSettings finds equal values
        /// here, so applying the file's settings does not flag the file as edited.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (base.PreviewView == null)
            {
                return;
            }

            if (base.PreviewView.ViewModel == null)
            {
                return;
            }

            if (!base.PreviewView.ViewModel.IsPreview)
            {
                return;
            }

            if (this.m_oPreviewPresetFileResource == null)
            {
                return;
            }

            switch (e.PropertyName)
            {
                case "ZoomRatio":
                    if (this.m_oPreviewPresetFileResource.MLFile.InputSettings.PreviewSettings.ZoomRatio != base.PreviewView.ViewModel.ZoomRatio)
                    {
                        this.m_oPreviewPresetFileResource.MLFile.InputSettings.PreviewSettings.ZoomRatio = base.PreviewView.ViewModel.ZoomRatio;
                        this.m_oPreviewPresetFileResource.IsEditingMLFile = true;
                    }
                    break;
                case "IsAutoZoom":
                    if (this.m_oPreviewPresetFileResource.MLFile.InputSettings.PreviewSettings.AdjustScreen != base.PreviewView.ViewModel.IsAutoZoom)
                    {
                        this.m_oPreviewPresetFileResource.MLFile.InputSettings.PreviewSettings.AdjustScreen = base.PreviewView.ViewModel.IsAutoZoom;
                        this.m_oPreviewPresetFileResource.IsEditingMLFile = true;
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion

        #endregion
    }
}
