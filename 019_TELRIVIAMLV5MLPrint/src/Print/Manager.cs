/*
 * Runs printing for the two operation modes, layout printing and sort printing. It covers the
 * license checks, collecting what to print, running the print and cleaning up. The interactive
 * entry points check everything on the UI thread, then hand a LayoutArgs or SortArgs job to one
 * background STA worker: they store it in m_oPrintThreadArg under m_oLockObject and pulse the
 * monitor. The worker runs the print and posts a PrintResult back to the UI dispatcher, where
 * PrintThreadCompleted reloads data or cancels leftover jobs and clears the running state. The
 * auto-print overloads instead run synchronously on the caller's thread and report problems
 * through an out error string rather than message boxes. Initialize must run first so that the
 * worker exists to receive pulses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;

using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Print;
using TELRIVIA.MLV5.Common.Print.Data;
using static TELRIVIA.MLV5.Common.Print.StringResource;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLPrint.App;
using TELRIVIA.MLV5.MLPrint.LayoutList.Data;
using TELRIVIA.MLV5.MLPrint.Print.Data;
using TELRIVIA.MLV5.MLPrint.Print.UI.Dialog;
using TELRIVIA.MLV5.MLPrint.Printer;
using TELRIVIA.MLV5.MLPrint.Windows;
using EnumOperationMode = TELRIVIA.MLV5.MLPrint.App.EnumOperationMode;
using ManagerBase = TELRIVIA.MLV5.Common.Print.ManagerBase;
using ArrayOfCounterItem = TELRIVIA.MLV5.Common.Print.Data.ArrayOfCounterItem;
using InputData = TELRIVIA.MLV5.Common.Input.Data.InputData;
using PrintJob = TELRIVIA.MLV5.Common.Component.PrintJob;

namespace TELRIVIA.MLV5.MLPrint.Print
{
    /// <summary>
    /// 印刷に関する処理を行います。
    /// </summary>
    public class Manager : ManagerBase
    {
        /// <summary>
        /// True between UpdatePrintStatus(true) and UpdatePrintStatus(false). It is exposed through
        /// IsRun and mirrored by the status bar progress bar, which the same call toggles.
        /// </summary>
        private bool m_bIsRun;

        /// <summary>
        /// Serves as both the lock around m_oPrintThreadArg and the signal. The print entry points
        /// pulse it after storing a job argument, and DoWork waits on it between jobs.
        /// </summary>
        private readonly object m_oLockObject = new object();

        /// <summary>
        /// The single worker thread, created by CreatePrintThread during Initialize. It lives for
        /// the whole process because DoWork loops forever.
        /// </summary>
        private Thread m_oPrintThread;
        /// <summary>
        /// Replaced for every background job, after the previous source is disposed. PrintCancel
        /// cancels it while the application status is RunningPrint, and its token reaches the print
        /// object through the job argument.
        /// </summary>
        private CancellationTokenSource m_oCancelTokenSource;
        /// <summary>
        /// The pending job for the worker: a LayoutArgs or a SortArgs, written under the lock by
        /// the interactive PrintLayout or PrintSort. DoWork sets it back to null when the job ends.
        /// </summary>
        private object m_oPrintThreadArg;

        /// <summary>
        /// Set only through UpdateCloudPrintCancel. While it is true, PrintCancelCanExecute refuses
        /// cloud cancellation; it resets the flag itself once the application status is Default
        /// again.
        /// </summary>
        private bool m_bIsCloudPrintCancel;

        /// <summary>
        /// Temporary folder created on the first cloud layout print and reused for later ones.
        /// DeleteCloudPrintPrintedFolder removes it from disk.
        /// </summary>
        private string m_sCloudPrintPrintedFolder;

        /// <summary>
        /// Raised by UpdatePrintStatus every time the running state is set, on whichever thread
        /// made that call.
        /// </summary>
        public event PrintStatusChangedEventHandler PrintStatusChanged;

        /// <summary>
        /// IsInitialized stays false until Initialize has run the base initialization and started
        /// the worker thread.
        /// </summary>
        public Manager()
        {
            IsInitialized = false;
        }

        public bool IsRun
        {
            get { return m_bIsRun; }
        }

        public bool IsCloudPrintCancel
        {
            get { return m_bIsCloudPrintCancel; }
        }

        /// <summary>
        /// Decides whether the interactive layout print shows its print-condition dialog. Any one
        /// trigger is enough: the file asks for the dialog, the data unit is a page or row range,
        /// rows are selected or filtered, or the stored destination printer fails validation. With
        /// no file loaded it returns false.
        /// </summary>
        public bool CanShowPrintLayout
        {
            get
            {
                MLFile oFile = MLPrint.Manager.File.MLFile;

                if (oFile == null)
                {
                    return false;
                }

                if (oFile.InputSettings.PrintOperationSettings.OtherSettings.IsPrintDialog)
                {
                    return true;
                }
                if (oFile.InputSettings.PrintOperationSettings.PrintSettings.PrintDataUnit == EnumPrintDataUnit.PageRange)
                {
                    return true;
                }
                if (oFile.InputSettings.PrintOperationSettings.PrintSettings.PrintDataUnit == EnumPrintDataUnit.RowRange)
                {
                    return true;
                }
                if (MLPrint.Manager.Input.HasSelectedRow)
                {
                    return true;
                }
                if (MLPrint.Manager.Input.IsFiltered)
                {
                    return true;
                }
                // Local destinations are validated by default printer and device type, cloud
                // destinations by cloud printer name, device type and device ID. So an unusable
                // stored printer forces the dialog, where another one can be chosen.
                if (oFile.PrintDestination != EnumPrintDestination.CloudPrinter)
                {
                    if (!MLPrint.Manager.Print.IsValidPrinter(oFile.DefaultPrinter, oFile.DesignSettings.DeviceType))
                    {
                        return true;
                    }
                }
                else
                {
                    if (!MLPrint.Manager.Print.IsValidCloudPrinter(oFile.CloudPrinterName, oFile.DesignSettings.DeviceType, oFile.CloudPrinterDeviceID, true))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Sort-print counterpart of CanShowPrintLayout with fewer triggers. Only a page or row
        /// range unit, selected rows or an active filter open the sort data dialog; the file's
        /// dialog flag and printer validity are not considered here.
        /// </summary>
        public bool CanShowSelectSortData
        {
            get
            {
                MLFile oFile = MLPrint.Manager.File.MLFile;

                if (oFile == null)
                {
                    return false;
                }

                if (oFile.InputSettings.PrintOperationSettings.PrintSettings.PrintDataUnit == EnumPrintDataUnit.PageRange)
                {
                    return true;
                }
                if (oFile.InputSettings.PrintOperationSettings.PrintSettings.PrintDataUnit == EnumPrintDataUnit.RowRange)
                {
                    return true;
                }
                if (MLPrint.Manager.Input.HasSelectedRow)
                {
                    return true;
                }
                if (MLPrint.Manager.Input.IsFiltered)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Order matters here. The base initialization must succeed before the worker thread
        /// starts, and IsInitialized is set last. A failed base call therefore returns false with
        /// no worker thread and the manager still uninitialized.
        /// </summary>
        public override bool Initialize(out string sError)
        {
            if (!base.Initialize(out sError))
            {
                return false;
            }

            CreatePrintThread();

            IsInitialized = true;

            return true;
        }

        /// <summary>
        /// Routes a print request by operation mode to the interactive layout or sort print. Closed
        /// mode throws NotImplementedException, and any other unlisted mode returns Error without
        /// printing anything.
        /// </summary>
        public EnumResult PrintStart()
        {
            switch (MLPrint.Manager.App.OperationMode)
            {
                case EnumOperationMode.Closed:
                    throw new NotImplementedException();
                case EnumOperationMode.PrintLayout:
                    return PrintLayout();
                case EnumOperationMode.PrintSort:
                    return PrintSort();
                default:
                    return EnumResult.Error;
            }
        }

        /// <summary>
        /// Interactive layout print. It saves the input data to a template folder, checks the
        /// license and shows the dialog when needed. It then validates the base date and the print
        /// targets and queues a LayoutArgs job for the worker. The method returns OK as soon as the
        /// job is handed over; the real outcome arrives later in PrintThreadCompleted.
        /// </summary>
        public EnumResult PrintLayout()
        {
            string sError;
            InputData.InputCheckErrorData oInputCheckErrorData;

            // The folder returned by SaveData is the data source for GetPrintTraget and for the
            // input-check error handling further down. This overload does not delete it.
            string sTemplateDataFolder = MLPrint.Manager.Input.SaveData();

            // License authorization runs before the title refresh so the main window title can
            // reflect the edition just determined.
            EnumOperateEdition eLicenseOperateEdition = MLPrint.Manager.App.AuthorizeLicense();

            MLPrint.Manager.Window.UpdateMainWindowTitle();

            // Online licenses outside the trial start. A trial edition is warned but allowed to
            // continue, while an edition that is neither trial nor print operator stops with
            // Error. For cloud destinations the trial warning is always shown; for local ones only
            // when the local trial license has expired.
            if (MLPrint.Manager.App.IsOnlineLicense && !MLPrint.Manager.App.IsStartTrial)
            {
                if (MLPrint.Manager.File.MLFile.PrintDestination == EnumPrintDestination.CloudPrinter)
                {
                    // クラウド印刷
                    if (AuthenticateBase.IsTrialEdition(eLicenseOperateEdition))
                    {
                        //体験版
                        MessageBoxBase.ShowWarnningLevelMessage(
                            MessageBoxText.AuthenticateCloudPrintNotAllow,
                            Caption: "#AppName#");
                    }
                    else if (!AuthenticateBase.IsPrintOperateEdition(eLicenseOperateEdition))
                    {
                        //印刷オペレーター・認証エラー
                        MessageBoxBase.ShowWarnningLevelMessage(
                            MessageBoxText.AuthenticateNotAllow,
                            Caption: "#AppName#");
                        return EnumResult.Error;
                    }
                }
                else
                {
                    // ローカル印刷
                    if (AuthenticateBase.IsTrialEdition(eLicenseOperateEdition))
                    {
                        // 体験版
                        if (MLPrint.Manager.App.IsLicenseExpiredLocalPrinter)
                        {
                            //体験版使用ライセンスの有効期限切れの場合（一回使用済み）
                            MessageBoxBase.ShowWarnningLevelMessage(
                                MessageBoxText.AuthenticateLocalPrintNotAllow,
                                Caption: "#AppName#");
                        }
                    }
                    else if (!AuthenticateBase.IsPrintOperateEdition(eLicenseOperateEdition))
                    {
                        //印刷オペレーター・認証エラー
                        MessageBoxBase.ShowWarnningLevelMessage(
                            MessageBoxText.AuthenticateNotAllow,
                            Caption: "#AppName#");
                        return EnumResult.Error;
                    }
                }
            }
            else
            {
                //体験版認証済1回目・未認証
                if (AuthenticateBase.IsTrialEdition(eLicenseOperateEdition))
                {
                    // Offline or trial-start licenses. A trial edition only gets the trial notice
                    // and printing continues; any other edition that is not a print operator is
                    // refused.
                    MessageBoxBase.ShowWarnningLevelMessage(
                        MessageBoxText.AuthenticateTrial,
                        Caption: "#AppName#");
                }
                else if (!AuthenticateBase.IsPrintOperateEdition(eLicenseOperateEdition))
                {
                    //印刷オペレーター・認証エラー
                    MessageBoxBase.ShowWarnningLevelMessage(
                        MessageBoxText.AuthenticateNotAllow,
                        Caption: "#AppName#");
                    return EnumResult.Error;
                }
            }

            // Snapshot of the current file's printer, print settings and input state, used to
            // build the dialog parameter. The dialog later edits oPrintLayoutParam, not these
            // locals.
            string sDefaultPrinter = MLPrint.Manager.File.MLFile.DefaultPrinter;
            PrintSettings oPrintSettings = MLPrint.Manager.File.MLFile.InputSettings.PrintOperationSettings.PrintSettings;
            int nTotalPageNumber = MLPrint.Manager.Input.TotalPageNumber;
            int nRowValueCount = MLPrint.Manager.Input.RowValueCount;
            List<int> lstVisibleRowNumbers = MLPrint.Manager.Input.GetVisibleRowNumbers();
            string sCloudPrinterName = MLPrint.Manager.File.MLFile.CloudPrinterName;
            string sCloudPrinterDeviceName = MLPrint.Manager.File.MLFile.CloudPrinterDeviceName;
            int nCloudPrinterDeviceID = MLPrint.Manager.File.MLFile.CloudPrinterDeviceID;
            EnumPrintDestination ePrintDestination = MLPrint.Manager.File.MLFile.PrintDestination;
            string sCloudPrinterGroupName = MLPrint.Manager.File.MLFile.CloudPrinterGroupName;
            string sCloudPrinterGroupID = MLPrint.Manager.File.MLFile.CloudPrinterGroupID;

            PrintLayoutParam oPrintLayoutParam = PrintLayoutParam.Create(
                true,
                sDefaultPrinter,
                oPrintSettings,
                nTotalPageNumber,
                nRowValueCount,
                lstVisibleRowNumbers,
                MLPrint.Manager.File.MLFile.DesignSettings,
                sCloudPrinterName,
                sCloudPrinterDeviceName,
                nCloudPrinterDeviceID,
                ePrintDestination,
                sCloudPrinterGroupName,
                sCloudPrinterGroupID);

            // The printer driver flag is false only for the one device type compared here and true
            // for all other types. It is computed from the parameter's design settings before the
            // dialog opens.
            MLPrint.Manager.Printer.EnablePrinterDriver = oPrintLayoutParam.DesignSettings.DeviceType != EnumDeviceType.TelriviaPrinter;

            DateTime oBaseDateTime;
            DateTime oSystemDateTime;
            PrintTargetInfo oPrintTargetInfo;
            LayoutArgs oArgs;

            // The whole block is skipped when no dialog is needed. The print then uses the
            // parameter exactly as created above, and file output is never offered.
            if (CanShowPrintLayout)
            {
                try
                {
                    // プリンタ未接続の場合はエラー
                    const int DefaultPrinter = 0;
                    bool bError = false;
                    try
                    {
                        // DefaultPrinter is zero, so the test reads Count < 1, meaning no
                        // installed printers at all. Enumerating printers can throw, and any
                        // exception is treated the same as an empty list.
                        if (System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count < DefaultPrinter + 1)
                        { bError = true; }
                    }
                    catch { bError = true; }
                    if (bError)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(
                            MessageBoxText.InstalledPrintersNotFound,
                            Caption: "#AppName#");
                        return EnumResult.Error;
                    }

                    // 印刷条件指定ダイアログ
                    UI.Dialog.PrintLayout.GetInstance().DataContext = oPrintLayoutParam;
                    // The dialog singleton reads and edits oPrintLayoutParam through its
                    // DataContext. Any result other than OK, such as Cancel, is returned unchanged
                    // to the caller and nothing is queued.
                    EnumResult eResult = UI.Dialog.PrintLayout.GetInstance().ShowPrintLayoutDialog();
                    if (eResult != EnumResult.OK)
                    {
                        return eResult;
                    }
                }
                finally
                {
                    // The finally runs on every exit, including the no-printer return. It detaches
                    // the parameter from the singleton dialog and recomputes the driver flag from
                    // the file's own design settings, whatever the dialog changed.
                    UI.Dialog.PrintLayout.GetInstance().DataContext = null;
                    MLPrint.Manager.Printer.EnablePrinterDriver = MLPrint.Manager.File.MLFile.DesignSettings.DeviceType != EnumDeviceType.TelriviaPrinter;
                }

                // Applies only when the dialog chose file output. A cancelled file picker turns
                // the whole print into Cancel; otherwise the chosen path is stored on the
                // parameter for the worker.
                if (oPrintLayoutParam.IsOutputFile)
                {
                    // 印刷出力ファイル選択
                    string sOutputFilePath;
                    if (base.SelectOutputFile(oPrintLayoutParam.DesignSettings.DeviceType, out sOutputFilePath) == EnumResult.OK)
                    {
                        oPrintLayoutParam.OutputFilePath = sOutputFilePath;
                    }
                    else
                    {
                        return EnumResult.Cancel;
                    }
                }
            }

            // 基準日限度エラーチェック
            MLPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out oBaseDateTime, out oSystemDateTime);
            // A base date outside the allowed range aborts only when
            // GenerateBaseDateRangeErrorMessage returns true. When it returns false, printing goes
            // on despite the range error.
            if (IsBaseDateLimitError(oBaseDateTime, oSystemDateTime))
            {
                if (MLPrint.Manager.Date.GenerateBaseDateRangeErrorMessage(oBaseDateTime, oSystemDateTime)) return EnumResult.Error;
            }

            // 印刷対象取得
            if (GetPrintTraget(sTemplateDataFolder, oPrintLayoutParam, out oPrintTargetInfo, out sError, out oInputCheckErrorData)
                != EnumGetPrintTragetResult.OK)
            {
                // Target collection failed. The message is shown first, then DoInputCheckError
                // gets the template folder and the error data. That data is null for failures
                // other than input-check errors, such as a missing print-number object.
                MessageBoxBase.ShowWarnningLevelMessage(
                    sError,
                    Caption: "#AppName#");
                MLPrint.Manager.Input.DoInputCheckError(sTemplateDataFolder, oInputCheckErrorData);
                return EnumResult.Error;
            }
            // Collection can succeed with nothing to print, for example when every quantity is
            // zero or every row is filtered out. That case is reported as an empty target instead
            // of being queued.
            if (oPrintTargetInfo.TotalPrintNumber <= 0)
            {
                MessageBoxBase.ShowWarnningLevelMessage(
                    MessageBoxText.PrintTargetEmpty,
                    Caption: "#AppName#");
                return EnumResult.Error;
            }

            // The log and error lists are cleared only after every check has passed, so an aborted
            // attempt keeps the previous run's log.
            MLPrint.Manager.Log.Clear();
            MLPrint.Manager.Error.Clear();

            if (!MLPrint.Manager.Window.IsLogViewPanelClosed)
            {
                // ログパネルを前面に移動
                MLPrint.Manager.Window.ActiveListWindow(EnumListWindow.Log);
            }

            // 状態を変更
            UpdatePrintStatus(true);

            // Each job gets a fresh token source. The one from the previous job is disposed before
            // it is replaced, so only the current job's token can be cancelled.
            if (m_oCancelTokenSource != null)
            {
                m_oCancelTokenSource.Dispose();
            }
            m_oCancelTokenSource = new CancellationTokenSource();
            // Captures everything the worker needs: the open layout stream, the field definitions,
            // the collected targets and the completion callback, which the worker posts back to
            // the UI dispatcher.
            oArgs = new LayoutArgs()
            {
                CancelToken = m_oCancelTokenSource.Token,

                PrintThreadCompletedEvent = PrintThreadCompleted,

                FilePath = MLPrint.Manager.File.FilePath,
                LayoutStream = MLPrint.Manager.File.FileStream,
                FieldInfos = MLPrint.Manager.Input.FieldInfos,
                MLFile = MLPrint.Manager.File.MLFile,
                Param = oPrintLayoutParam,
                PrintTargetInfo = oPrintTargetInfo,
            };

            // Cloud jobs need the printed-file folder to exist before the worker starts. A folder
            // creation error aborts the print with a message box.
            if (oPrintLayoutParam != null && oPrintLayoutParam.PrintDestination == EnumPrintDestination.CloudPrinter)
            {
                SetCloudPrintPrintedFolder(out sError);
                if (!string.IsNullOrEmpty(sError))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(
                        sError,
                        Caption: "#AppName#");
                    return EnumResult.Error;
                }
            }

            // Hand-off to the worker. The argument is published under the same monitor DoWork
            // waits on, and PulseAll wakes the waiting worker, which proceeds once this thread
            // leaves the lock.
            lock (m_oLockObject)
            {
                m_oPrintThreadArg = oArgs;
                Monitor.PulseAll(m_oLockObject);
            }

            // Returns before any printing has happened. The running state set above stays on until
            // PrintThreadCompleted clears it on the dispatcher.
            return EnumResult.OK;
        }

        /// <summary>
        /// Synchronous auto-print variant. It reports problems through sError instead of message
        /// boxes and runs the print on the calling thread with no cancel token. Printer or
        /// destination changes made along the way are written back to the layout file or to
        /// detached settings. The finally always clears the running state and deletes both
        /// temporary data folders.
        /// </summary>
        public EnumResult PrintLayout(
            bool bIsPrintReadOnlyAccess,
            string sPrinterName,
            EnumPrintDestination ePrintDestination,
            string sCloudPrinterName,
            string sCloudPrinterDeviceName,
            int nCloudPrinterDeviceId,
            bool bCloudPrintReload,
            bool bCloudPrintShowSelectPrinter,
            bool bNotSetPrintDestination,
            out string sError)
        {
            EnumResult eResult = EnumResult.OK;

            string sTemplateDataFolder = string.Empty;
            string sDataFolder = string.Empty;
            sError = string.Empty;

            try
            {
                sTemplateDataFolder = MLPrint.Manager.Input.SaveData();

                EnumOperateEdition eLicenseOperateEdition = MLPrint.Manager.App.AuthorizeLicense();

                MLPrint.Manager.Window.UpdateMainWindowTitle();

                if (MLPrint.Manager.App.IsOnlineLicense && !MLPrint.Manager.App.IsStartTrial)
                {
                    if (ePrintDestination == EnumPrintDestination.CloudPrinter)
                    {
                        // bNotSetPrintDestination skips the trial checks. A trial edition only
                        // records warning text and continues; GetPrintTraget clears sError when it
                        // starts, so that text survives only if the run stops before target
                        // collection.
                        if (AuthenticateBase.IsTrialEdition(eLicenseOperateEdition) && !bNotSetPrintDestination)
                        {
                            //クラウド印刷
                            //体験版
                            sError = MessageBoxText.AuthenticateCloudPrintNotAllow;
                        }
                        else if (!AuthenticateBase.IsPrintOperateEdition(eLicenseOperateEdition))
                        {
                            //印刷オペレーター・認証エラー
                            sError = MessageBoxText.AuthenticateNotAllow;
                            return EnumResult.Error;
                        }
                    }
                    else
                    {
                        //ローカル印刷
                        if (AuthenticateBase.IsTrialEdition(eLicenseOperateEdition) && !bNotSetPrintDestination)
                        {
                            if (MLPrint.Manager.App.IsLicenseExpiredLocalPrinter)
                            {
                                //体験版使用ライセンスの有効期限切れの場合（一回使用済み）
                                sError = MessageBoxText.AuthenticateLocalPrintNotAllow;
                            }
                        }
                        else if (!AuthenticateBase.IsPrintOperateEdition(eLicenseOperateEdition))
                        {
                            //印刷オペレーター・認証エラー
                            sError = MessageBoxText.AuthenticateNotAllow;
                            return EnumResult.Error;
                        }
                    }
                }
                else
                {
                    // Offline or trial-start licenses reject only editions that are neither print
                    // operator nor trial. No warning text is set for a trial here.
                    if (!AuthenticateBase.IsPrintOperateEdition(eLicenseOperateEdition) &&
                        !AuthenticateBase.IsTrialEdition(eLicenseOperateEdition))
                    {
                        //印刷オペレーター・認証エラー
                        sError = MessageBoxText.AuthenticateNotAllow;
                        return EnumResult.Error;
                    }
                }

                string sDefaultPrinter = string.Empty;
                string sMyCloudPrinterName = string.Empty;
                string sMyCloudPrinterDeviceName = string.Empty;
                int nMyCloudPrinterDeviceID = -1;
                string sMyCloudPrinterGroupName = string.Empty;
                string sMyCloudPrinterGroupID = string.Empty;

                // Local destination: an empty or null sPrinterName falls back to the file's
                // default printer.
                if (ePrintDestination != EnumPrintDestination.CloudPrinter)
                {
                    sDefaultPrinter = string.IsNullOrEmpty(sPrinterName) ? MLPrint.Manager.File.MLFile.DefaultPrinter : sPrinterName;
                }
                else
                {
                    //クラウドプリンターの場合
                    if (string.IsNullOrEmpty(sCloudPrinterName) && string.IsNullOrEmpty(sCloudPrinterDeviceName) && nCloudPrinterDeviceId == -1)
                    {
                        // No cloud printer was given at all: both names are empty and the ID is
                        // -1. The file's stored cloud printer and group name are used, but the
                        // group ID is left empty rather than copied.
                        sMyCloudPrinterName = MLPrint.Manager.File.MLFile.CloudPrinterName;
                        sMyCloudPrinterDeviceName = MLPrint.Manager.File.MLFile.CloudPrinterDeviceName;
                        nMyCloudPrinterDeviceID = MLPrint.Manager.File.MLFile.CloudPrinterDeviceID;
                        sMyCloudPrinterGroupName = MLPrint.Manager.File.MLFile.CloudPrinterGroupName;
                        sMyCloudPrinterGroupID = string.Empty;
                    }
                    else
                    {
                        // A name starting with '/' is a group path whose last segment is the
                        // printer. For '/Sales/East/P1' the split gives 'P1', Substring(0, 14 - 2
                        // - 1) gives '/Sales/East', and dropping the first character leaves the
                        // group 'Sales/East'. For '/P1' the group stays empty.
                        if (!string.IsNullOrEmpty(sCloudPrinterName) && sCloudPrinterName.StartsWith("/"))
                        {
                            string sFullPath = sCloudPrinterName;
                            string[] lstSplitName = sCloudPrinterName.Split('/');
                            sMyCloudPrinterName = lstSplitName[lstSplitName.Length - 1];
                            sMyCloudPrinterGroupName = sFullPath.Substring(0, sFullPath.Length - sMyCloudPrinterName.Length - 1);
                            sMyCloudPrinterGroupName = !string.IsNullOrEmpty(sMyCloudPrinterGroupName) && sMyCloudPrinterGroupName.Length > 0 ? sMyCloudPrinterGroupName.Remove(0, 1) : sMyCloudPrinterGroupName;
                            sMyCloudPrinterGroupID = string.Empty;
                        }
                        else
                        {
                            // A plain name is used as the printer name. The device name and ID
                            // below are taken as passed, and the group stays empty.
                            sMyCloudPrinterName = sCloudPrinterName;
                        }
                        sMyCloudPrinterDeviceName = sCloudPrinterDeviceName;
                        nMyCloudPrinterDeviceID = nCloudPrinterDeviceId;
                    }
                }

                PrintSettings oPrintSettings = MLPrint.Manager.File.MLFile.InputSettings.PrintOperationSettings.PrintSettings;
                int nTotalPageNumber = MLPrint.Manager.Input.TotalPageNumber;
                int nRowValueCount = MLPrint.Manager.Input.RowValueCount;
                List<int> lstVisibleRowNumbers = MLPrint.Manager.Input.GetVisibleRowNumbers();
                EnumPrintDestination eMyPrintDestination = ePrintDestination;

                // Built like the interactive parameter but from the resolved values. The cloud
                // group ID passed here is always empty in this overload, because every branch
                // above leaves it empty.
                PrintLayoutParam oPrintLayoutParam = PrintLayoutParam.Create(
                    true,
                    sDefaultPrinter,
                    oPrintSettings,
                    nTotalPageNumber,
                    nRowValueCount,
                    lstVisibleRowNumbers,
                    MLPrint.Manager.File.MLFile.DesignSettings,
                    sMyCloudPrinterName,
                    sMyCloudPrinterDeviceName,
                    nMyCloudPrinterDeviceID,
                    eMyPrintDestination,
                    sMyCloudPrinterGroupName,
                    sMyCloudPrinterGroupID);

                // オートプリント設定を保管
                bool bSelectPrinter;
                // bSaveAutoPrint starts true when the requested destination differs from the
                // file's. The file's destination is then overwritten in memory so the selector and
                // the print see the requested one; it is written to disk only after a successful
                // print.
                bool bSaveAutoPrint = !(MLPrint.Manager.File.MLFile.PrintDestination == eMyPrintDestination);
                bool bSaveCloudPrinter_Name = false;
                bool bSaveCloudPrinter_DeviceID = false;
                bool bSaveCloudPrinter_DeviceName = false;
                bool bSaveCloudPrinter_GroupID = false;
                bool bSaveCloudPrinter_GroupName = false;
                bool bSaveCloudPrinter_GroupFilter = false;
                MLPrint.Manager.File.MLFile.PrintDestination = eMyPrintDestination;

                if (eMyPrintDestination != EnumPrintDestination.CloudPrinter)
                {
                    // bSelectPrinter means the printer in use differs from the file's stored
                    // default, so it must be saved after printing.
                    bSelectPrinter = oPrintLayoutParam.PrinterName != MLPrint.Manager.File.MLFile.DefaultPrinter;
                    // The selector opens when the chosen printer is invalid for the design's
                    // device type, or when no printer was passed and the file asks for the print
                    // dialog.
                    bool bShowPrinterSelector = !IsValidPrinter(oPrintLayoutParam.PrinterName, MLPrint.Manager.File.MLFile.DesignSettings.DeviceType);

                    //プリンターが未選択のときプリンター選択ダイアログを表示する
                    if (!bShowPrinterSelector && string.IsNullOrEmpty(sPrinterName) && MLPrint.Manager.File.MLFile.InputSettings.PrintOperationSettings.OtherSettings.IsPrintDialog)
                    {
                        bShowPrinterSelector = true;
                    }

                    if (bShowPrinterSelector)
                    {
                        //
                        //プリンターが未選択のときプリンター選択ダイアログを表示する
                        //
                        string sPrevDefaultPrinter = MLPrint.Manager.File.MLFile.DefaultPrinter;
                        // Cancelling the selector cancels the whole auto print, and the finally
                        // still deletes the template folder. The default printer is compared
                        // before and after, so only a real change is saved later.
                        if (SelectPrinter(true, bNotSetPrintDestination) != EnumResult.OK)
                        {
                            return EnumResult.Cancel;
                        }
                        bSelectPrinter = sPrevDefaultPrinter != MLPrint.Manager.File.MLFile.DefaultPrinter;
                        oPrintLayoutParam.PrinterName = MLPrint.Manager.File.MLFile.DefaultPrinter;

                        // 印刷先が変更されていたら、共有ファイルに記録する
                        if (bNotSetPrintDestination)
                        {
                            // With bNotSetPrintDestination, the selector may switch the file to a
                            // cloud destination. Every cloud field is then flagged for saving and
                            // copied into the parameter, so the print goes to the newly chosen
                            // cloud printer.
                            if (MLPrint.Manager.File.MLFile.PrintDestination == EnumPrintDestination.CloudPrinter)
                            {
                                //共有ファイルへ原本から記録する
                                bSaveAutoPrint = true;
                                bSaveCloudPrinter_Name = true;
                                bSaveCloudPrinter_DeviceID = true;
                                bSaveCloudPrinter_DeviceName = true;
                                bSaveCloudPrinter_GroupID = true;
                                bSaveCloudPrinter_GroupName = true;
                                bSaveCloudPrinter_GroupFilter = true;

                                // 印刷先
                                oPrintLayoutParam.PrintDestination = MLPrint.Manager.File.MLFile.PrintDestination;
                                oPrintLayoutParam.CloudPrinterName = MLPrint.Manager.File.MLFile.CloudPrinterName;
                                oPrintLayoutParam.CloudPrinterDeviceName = MLPrint.Manager.File.MLFile.CloudPrinterDeviceName;
                                oPrintLayoutParam.CloudPrinterDeviceID = MLPrint.Manager.File.MLFile.CloudPrinterDeviceID;
                                oPrintLayoutParam.CloudPrinterGroupID = MLPrint.Manager.File.MLFile.CloudPrinterGroupID;
                                oPrintLayoutParam.CloudPrinterGroupName = MLPrint.Manager.File.MLFile.CloudPrinterGroupName;
                                oPrintLayoutParam.CloudPrinterGroupFilter = MLPrint.Manager.File.MLFile.CloudPrinterGroupFilter;
                            }
                        }
                    }
                    else
                    {
                        //プリンターが選択されているとき
                        //ファイル記録と、オプションへアクセス
                        if (MLPrint.Manager.File.MLFile.DefaultPrinter != oPrintLayoutParam.PrinterName)
                        {
                            // A valid, explicitly chosen printer becomes the file's default in
                            // memory. bSelectPrinter was computed before this assignment, so it
                            // still records that the default changed.
                            MLPrint.Manager.File.MLFile.DefaultPrinter = oPrintLayoutParam.PrinterName;
                        }
                    }
                }
                else
                {
                    // Cloud destination: a cloud printer name that differs from the file's counts
                    // as a printer change.
                    bSelectPrinter = oPrintLayoutParam.CloudPrinterName != MLPrint.Manager.File.MLFile.CloudPrinterName;

                    // クラウドプリンターの初期値
                    string sNewCloudPrinterName; int nNewCloudPrinterDeviceID; string sNewCloudPrinterDeviceName; string sNewCloudPrinterGroupName; string sNewCloudPrinterGroupID;
                    // Validates the requested cloud printer, optionally reloading the printer
                    // list. It also returns replacement identity values, which seed the selector
                    // if one is shown.
                    bool bShowPrinterSelector = !IsValidCloudPrinterForAutoPrint(
                        oPrintLayoutParam.CloudPrinterName,
                        oPrintLayoutParam.CloudPrinterGroupName,
                        MLPrint.Manager.File.MLFile.DesignSettings.DeviceType,
                        oPrintLayoutParam.CloudPrinterDeviceID,
                        bCloudPrintReload,
                        out sNewCloudPrinterName,
                        out sNewCloudPrinterDeviceName,
                        out nNewCloudPrinterDeviceID,
                        out sNewCloudPrinterGroupName,
                        out sNewCloudPrinterGroupID);

                    //クラウドプリンターが未選択のときプリンター選択ダイアログを表示する
                    if (!bShowPrinterSelector && string.IsNullOrEmpty(sMyCloudPrinterName) && nMyCloudPrinterDeviceID == -1 && MLPrint.Manager.File.MLFile.InputSettings.PrintOperationSettings.OtherSettings.IsPrintDialog)
                    {
                        bShowPrinterSelector = true;
                    }

                    //この印刷で常にプリンター選択ダイアログを表示する
                    bShowPrinterSelector |= bCloudPrintShowSelectPrinter;
                    // The selector opens when validation failed, when no cloud printer was passed
                    // and the file asks for the dialog, or whenever bCloudPrintShowSelectPrinter
                    // is set.
                    if (bShowPrinterSelector)
                    {
                        //
                        //クラウドプリンター＆プリンター未選択のときプリンター選択ダイアログを表示する
                        //
                        var sPrevCloudPrinterName = MLPrint.Manager.File.MLFile.CloudPrinterName;
                        // The previous values are kept so that each cloud field is saved only if
                        // the selector changed it. The file is pre-filled with the validated
                        // replacements, and an empty group filter becomes '(ALL_Groups)'.
                        var sPrevCloudPrinterDeviceName = MLPrint.Manager.File.MLFile.CloudPrinterDeviceName;
                        var nPrevCloudPrinterDeviceID = MLPrint.Manager.File.MLFile.CloudPrinterDeviceID;
                        var sPrevCloudPrinterGroupID = MLPrint.Manager.File.MLFile.CloudPrinterGroupID;
                        var sPrevCloudPrinterGroupName = MLPrint.Manager.File.MLFile.CloudPrinterGroupName;
                        var sPrevCloudPrinterGroupFilter = MLPrint.Manager.File.MLFile.CloudPrinterGroupFilter;
                        MLPrint.Manager.File.MLFile.CloudPrinterGroupName = sNewCloudPrinterGroupName;
                        MLPrint.Manager.File.MLFile.CloudPrinterName = sNewCloudPrinterName;
                        MLPrint.Manager.File.MLFile.CloudPrinterDeviceName = sNewCloudPrinterDeviceName;
                        MLPrint.Manager.File.MLFile.CloudPrinterDeviceID = nNewCloudPrinterDeviceID;
                        MLPrint.Manager.File.MLFile.CloudPrinterGroupID = sNewCloudPrinterGroupID;
                        MLPrint.Manager.File.MLFile.CloudPrinterGroupFilter = string.IsNullOrEmpty(sPrevCloudPrinterGroupFilter) ? "(ALL_Groups)" : sPrevCloudPrinterGroupFilter;

                        // Cancelling the selector ends the auto print as Cancel before any target
                        // collection. The pre-filled values stay in the file in memory.
                        if (SelectPrinter(true, bNotSetPrintDestination) != EnumResult.OK)
                        {
                            return EnumResult.Cancel;
                        }
                        // One flag per field, true only where the selector's final value differs
                        // from the value held before pre-filling. SaveCloudPrinterSetting later
                        // writes just those fields.
                        bSaveCloudPrinter_Name = sPrevCloudPrinterName != MLPrint.Manager.File.MLFile.CloudPrinterName;
                        bSaveCloudPrinter_DeviceName = sPrevCloudPrinterDeviceName != MLPrint.Manager.File.MLFile.CloudPrinterDeviceName;
                        bSaveCloudPrinter_DeviceID = nPrevCloudPrinterDeviceID != MLPrint.Manager.File.MLFile.CloudPrinterDeviceID;
                        bSaveCloudPrinter_GroupID = sPrevCloudPrinterGroupID != MLPrint.Manager.File.MLFile.CloudPrinterGroupID;
                        bSaveCloudPrinter_GroupName = sPrevCloudPrinterGroupName != MLPrint.Manager.File.MLFile.CloudPrinterGroupName;
                        bSaveCloudPrinter_GroupFilter = sPrevCloudPrinterGroupFilter != MLPrint.Manager.File.MLFile.CloudPrinterGroupFilter;

                        // 印刷先
                        oPrintLayoutParam.CloudPrinterName = MLPrint.Manager.File.MLFile.CloudPrinterName;
                        // The parameter takes the selector's final cloud identity, so the print
                        // goes where the selector left the file.
                        oPrintLayoutParam.CloudPrinterDeviceName = MLPrint.Manager.File.MLFile.CloudPrinterDeviceName;
                        oPrintLayoutParam.CloudPrinterDeviceID = MLPrint.Manager.File.MLFile.CloudPrinterDeviceID;
                        oPrintLayoutParam.CloudPrinterGroupID = MLPrint.Manager.File.MLFile.CloudPrinterGroupID;
                        oPrintLayoutParam.CloudPrinterGroupName = MLPrint.Manager.File.MLFile.CloudPrinterGroupName;
                        oPrintLayoutParam.CloudPrinterGroupFilter = MLPrint.Manager.File.MLFile.CloudPrinterGroupFilter;
                    }
                }

                // 基準日前後エラーチェック
                DateTime oBaseDateTime;
                DateTime oSystemDateTime;
                // Same base-date rule as the interactive path: only a true return from
                // GenerateBaseDateRangeErrorMessage stops the print.
                MLPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out oBaseDateTime, out oSystemDateTime);
                if (IsBaseDateLimitError(oBaseDateTime, oSystemDateTime))
                {
                    if (MLPrint.Manager.Date.GenerateBaseDateRangeErrorMessage(oBaseDateTime, oSystemDateTime)) return EnumResult.Error;
                }

                // 印刷対象取得
                PrintTargetInfo oPrintTargetInfo;
                InputData.InputCheckErrorData oInputCheckErrorData;
                // Unlike the interactive path, target errors are neither shown nor passed to
                // DoInputCheckError. The sError set by GetPrintTraget goes back to the caller as
                // it is.
                if (GetPrintTraget(sTemplateDataFolder, oPrintLayoutParam, out oPrintTargetInfo, out sError, out oInputCheckErrorData) != EnumGetPrintTragetResult.OK)
                {
                    return EnumResult.Error;
                }
                if (oPrintTargetInfo.TotalPrintNumber <= 0)
                {
                    sError = MessageBoxText.PrintTargetEmpty;
                    return EnumResult.Error;
                }

                MLPrint.Manager.Log.Clear();
                MLPrint.Manager.Error.Clear();

                if (!MLPrint.Manager.Window.IsLogViewPanelClosed)
                {
                    // ログパネルを前面に移動
                    MLPrint.Manager.Window.ActiveListWindow(EnumListWindow.Log);
                }

                // 状態を変更
                UpdatePrintStatus(true);

                // The driver flag is recomputed from the file here, after any selector run,
                // because the print below uses the file's device type.
                MLPrint.Manager.Printer.EnablePrinterDriver = MLPrint.Manager.File.MLFile.DesignSettings.DeviceType != EnumDeviceType.TelriviaPrinter;

                // ラベル印刷時 印刷機能切替未対応

                if (
                    MLPrint.Manager.File.MLFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter &&
                    MLPrint.Manager.Printer.Printers.PrinterInfo(MLPrint.Manager.File.MLFile.DefaultPrinter) == null)
                {
                    //印刷機能未切り替え
                    if (!MLPrint.Manager.Printer.HasEnablePrinterDriver(MLPrint.Manager.File.MLFile.DesignSettings.ColorPrinterSettings.DriverName))
                    {
                        // For a color device whose default printer has no printer info, the
                        // design's driver must be enabled. Otherwise the print returns Error with
                        // sError still empty.
                        return EnumResult.Error;
                    }

                    //シート幅・高
                    IntSize size;

                    // The sheet width and height from the sheet settings are converted with
                    // MmToDot using the design's PrinterDpm. The resulting size is registered for
                    // the printer that has no info, so the print can proceed.
                    size = new IntSize()
                    {
                        Width = Common.Design.Library.MmToDot(MLPrint.Manager.File.MLFile.DesignSettings.PrinterDpm, MLPrint.Manager.File.MLFile.DesignSettings.SheetSettings.SheetWidth),
                        Height = Common.Design.Library.MmToDot(MLPrint.Manager.File.MLFile.DesignSettings.PrinterDpm, MLPrint.Manager.File.MLFile.DesignSettings.SheetSettings.SheetHeight)
                    };

                    MLPrint.Manager.Printer.SetNotFoundPrinterDriver(MLPrint.Manager.File.MLFile.DefaultPrinter, MLPrint.Manager.File.MLFile.DesignSettings.PrinterDpm, size);
                }

                // 印刷
                //印刷先選択に合わせてプリンター名を取得
                string sFAXPrinterName;
                // The printer object is looked up by the design's PrinterModel for the device type
                // that turns the driver flag off, and by the default printer name for every other
                // type.
                if (MLPrint.Manager.File.MLFile.DesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
                {
                    sFAXPrinterName = MLPrint.Manager.File.MLFile.DesignSettings.PrinterModel;
                }
                else
                {
                    sFAXPrinterName = MLPrint.Manager.File.MLFile.DefaultPrinter;
                }
                // isTrialEdition marks the output as trial. It is cleared for local printing when
                // the application is set to ignore the trial edition.
                bool isTrialEdition = AuthenticateBase.IsTrialEdition(eLicenseOperateEdition);

                if (ePrintDestination == EnumPrintDestination.LocalPrinter && MLPrint.Manager.App.IsIgnoreTrialEdition)
                {
                    //トライアル版ではエラーを表示しない
                    isTrialEdition = false;
                }

                DateTime oMyBaseDateTime;
                DateTime oMySystemDateTime;
                // The base and system dates are read again right before printing, so the print
                // uses current values rather than those from the range check.
                MLPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out oMyBaseDateTime, out oMySystemDateTime);
                bool bDetachPrintingInfo;
                // bDetachPrintingInfo reports whether printing information is kept in separate
                // settings rather than in the layout file. It decides where every write-back below
                // goes.
                MLFileSettings oSettings = MLPrint.Manager.File.GetMLFileSettings(out bDetachPrintingInfo);

                Common.Print.PrintLayout oPrintLayout = new Common.Print.PrintLayout(
                    oCancelToken: null,
                    sLayoutPath: MLPrint.Manager.File.FilePath,
                    oLayoutStream: MLPrint.Manager.File.FileStream,
                    oLayoutFile: MLPrint.Manager.File.MLFile,
                    oFieldInfos: MLPrint.Manager.Input.FieldInfos,
                    oPrintTargetInfo: oPrintTargetInfo,
                    dtBaseTime: oMyBaseDateTime,
                    dtSystemTime: oMySystemDateTime,
                    bDetachPrintingInfo: bDetachPrintingInfo,
                    oMLFileSettings: oSettings,
                    sPrinterName: oPrintLayoutParam.PrinterName,
                    oPrinter: MLPrint.Manager.Printer.Printers[sFAXPrinterName],
                    bIsOutputFile: false,
                    sOutputFilePath: string.Empty,
                    bPreview: false,
                    bIsTrial: isTrialEdition,
                    bIsShownSampleCaption: false,
                    sCloudPrinterName: oPrintLayoutParam.CloudPrinterName,
                    sCloudPrinterDeviceName: oPrintLayoutParam.CloudPrinterDeviceName,
                    nCloudPrinterDeviceID: oPrintLayoutParam.CloudPrinterDeviceID,
                    ePrintDestination: oPrintLayoutParam.PrintDestination,
                    sCloudPrinterGroupName: oPrintLayoutParam.CloudPrinterGroupName,
                    sCloudPrinterGroupFilter: oPrintLayoutParam.CloudPrinterGroupFilter,
                    sCloudPrinterThreadId: MLPrint.Manager.App.GetSasThreadIDPrefix() + MLPrint.Manager.App.SasPrintThreadIDCharacter,
                    sCloudPrinterGroupId: oPrintLayoutParam.CloudPrinterGroupID,
                    bAutoPrint: true,
                    bIsCloudPrintTestPrintName: false,
                    bIsPrintReadOnlyAccess: bIsPrintReadOnlyAccess
                     );

                // Runs synchronously with a null cancel token and bAutoPrint true, so PrintCancel
                // cannot stop this print through m_oCancelTokenSource.
                eResult = oPrintLayout.Run();

                // The print's new data folder is kept for deletion in the finally. The settings
                // object is taken back from the print, so the write-backs below update the
                // instance the print worked with.
                sDataFolder = oPrintLayout.NewDataFolder;
                oSettings = oPrintLayout.MLFileSettings;

                // オートプリントのときプリンタが未選択状態から変更されていたら、共有ファイルに記録する
                if ((eResult == EnumResult.OK) && bSelectPrinter && !bIsPrintReadOnlyAccess)
                {
                    // プリンタ変更
                    if (bDetachPrintingInfo)
                    {
                        oSettings.DefaultPrinter = MLPrint.Manager.File.MLFile.DefaultPrinter;
                    }
                    else
                    {
                        string sError2;
                        if (!Common.File.Library.SaveDefaultPrinter(MLPrint.Manager.File.FileStream, MLPrint.Manager.File.MLFile, out sError2))
                        {
                            sError = sError2;
                            return EnumResult.Error;
                        }
                    }
                }

                // A changed destination is saved to the layout stream even when printing
                // information is detached. The detached settings receive the destination too, but
                // only after the stream save has succeeded.
                if ((eResult == EnumResult.OK) && bSaveAutoPrint && !bIsPrintReadOnlyAccess)
                {
                    string sError2;
                    if (!Common.File.Library.SavePrintDestination(MLPrint.Manager.File.FileStream, MLPrint.Manager.File.MLFile, out sError2))
                    {
                        sError = sError2;
                        return EnumResult.Error;
                    }
                    else
                    {
                        if (bDetachPrintingInfo)
                        {
                            oSettings.PrintDestination = MLPrint.Manager.File.MLFile.PrintDestination;
                        }
                    }
                }

                // オートプリントのときクラウドプリンタが未選択状態から変更されていたら、共有ファイルに記録する
                if (bSaveCloudPrinter_Name || bSaveCloudPrinter_DeviceName || bSaveCloudPrinter_DeviceID || bSaveCloudPrinter_GroupName || bSaveCloudPrinter_GroupFilter || bSaveCloudPrinter_GroupID)
                {
                    // クラウドプリンタ変更
                    string sError2;
                    // Only flagged fields are written, and this block does not depend on the print
                    // result or on read-only access. After a successful save, the detached
                    // settings get all six cloud values copied from the file.
                    if (!Common.File.Library.SaveCloudPrinterSetting(
                        MLPrint.Manager.File.FileStream,
                        MLPrint.Manager.File.MLFile,
                        bSaveCloudPrinter_Name,
                        bSaveCloudPrinter_DeviceName,
                        bSaveCloudPrinter_DeviceID,
                        bSaveCloudPrinter_GroupName,
                        bSaveCloudPrinter_GroupFilter,
                        bSaveCloudPrinter_GroupID,
                        out sError2))
                    {
                        sError = sError2;
                        return EnumResult.Error;
                    }
                    else
                    {
                        if (bDetachPrintingInfo)
                        {
                            oSettings.CloudPrinterDeviceID = MLPrint.Manager.File.MLFile.CloudPrinterDeviceID;
                            oSettings.CloudPrinterDeviceName = MLPrint.Manager.File.MLFile.CloudPrinterDeviceName;
                            oSettings.CloudPrinterGroupID = MLPrint.Manager.File.MLFile.CloudPrinterGroupID;
                            oSettings.CloudPrinterGroupFilter = MLPrint.Manager.File.MLFile.CloudPrinterGroupFilter;
                            oSettings.CloudPrinterGroupName = MLPrint.Manager.File.MLFile.CloudPrinterGroupName;
                            oSettings.CloudPrinterName = MLPrint.Manager.File.MLFile.CloudPrinterName;
                        }
                    }
                }

                // 採番状態をファイルに記録する
                if (bDetachPrintingInfo && oSettings != null)
                {
                    string sErrorLocal;
                    // The detached settings, which the print may have updated with numbering
                    // state, are saved last. Any error text lands in sErrorLocal and is not
                    // reported.
                    oSettings.Save(out sErrorLocal);
                }

                return eResult;
            }
            catch (System.Exception e)
            {
                // Any exception becomes Error carrying the exception message; the finally still
                // runs.
                sError = e.Message;
                return EnumResult.Error;
            }
            finally
            {
                // 印刷ログパネルを表示
                MLPrint.Manager.Log.ViewModel.ShowLog();
                // 残処理
                UpdatePrintStatus(false);

                // Cleanup runs on every exit, including early license and cancel returns. The log
                // panel is shown, the running state is cleared, and the SaveData template folder
                // and the print's new data folder are deleted when set.
                if (!string.IsNullOrEmpty(sTemplateDataFolder))
                {
                    Common.File.Library.DeleteFolder(sTemplateDataFolder);
                }
                if (!string.IsNullOrEmpty(sDataFolder))
                {
                    Common.File.Library.DeleteFolder(sDataFolder);
                }
            }
        }

        /// <summary>
        /// Interactive sort print, the multi-layout counterpart of PrintLayout(). It runs the same
        /// license, base-date and target checks and an optional sort data dialog, then queues a
        /// SortArgs job for the worker. The edition found here is also stored on the application as
        /// OperateEditionPrintSort.
        /// </summary>
        public EnumResult PrintSort()
        {
            string sError;
            InputData.InputCheckErrorData oInputCheckErrorData;

            string sTemplateDataFolder = MLPrint.Manager.Input.SaveData();

            EnumOperateEdition eLicenseOperateEdition = MLPrint.Manager.App.AuthorizeLicense();
            // 入力データ・ソート印刷切替用の印刷機能・認証グレード
            MLPrint.Manager.App.OperateEditionPrintSort = eLicenseOperateEdition;

            MLPrint.Manager.Window.UpdateMainWindowTitle();

            // Online licenses outside the trial start reject only editions that are neither trial
            // nor print operator. There are no destination-specific trial warnings as in the
            // layout path.
            if (MLPrint.Manager.App.IsOnlineLicense && !MLPrint.Manager.App.IsStartTrial)
            {
                if (!AuthenticateBase.IsTrialEdition(eLicenseOperateEdition) && !AuthenticateBase.IsPrintOperateEdition(eLicenseOperateEdition))
                {
                    //印刷オペレーター・認証エラー
                    MessageBoxBase.ShowWarnningLevelMessage(
                        MessageBoxText.AuthenticateNotAllow,
                        Caption: "#AppName#");
                    return EnumResult.Error;
                }
            }
            else
            {
                //体験版認証済1回目・未認証
                if (AuthenticateBase.IsTrialEdition(eLicenseOperateEdition))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(
                        MessageBoxText.AuthenticateTrial,
                        Caption: "#AppName#");
                }
                else if (!AuthenticateBase.IsPrintOperateEdition(eLicenseOperateEdition))
                {
                    //印刷オペレーター・認証エラー
                    MessageBoxBase.ShowWarnningLevelMessage(
                        MessageBoxText.AuthenticateNotAllow,
                        Caption: "#AppName#");
                    return EnumResult.Error;
                }
            }

            PrintSettings oPrintSettings = MLPrint.Manager.File.MLFile.InputSettings.PrintOperationSettings.PrintSettings;
            int nTotalPageNumber = MLPrint.Manager.Input.TotalPageNumber;
            int nRowValueCount = MLPrint.Manager.Input.RowValueCount;
            List<int> lstVisibleRowNumbers = MLPrint.Manager.Input.GetVisibleRowNumbers();

            SelectSortDataParam oSelectSortDataParam = SelectSortDataParam.Create(
                    oPrintSettings,
                    nTotalPageNumber,
                    nRowValueCount,
                    lstVisibleRowNumbers);

            DateTime oBaseDateTime;
            DateTime oSystemDateTime;
            PrintTargetInfo oPrintTargetInfo;
            SortArgs oArgs;

            // The dialog edits oSelectSortDataParam, and any result other than OK is returned
            // unchanged. Unlike the layout path, there is no installed-printer check and no
            // file-output step.
            if (CanShowSelectSortData)
            {
                SelectSortData.GetInstance().DataContext = oSelectSortDataParam;
                EnumResult eResult = SelectSortData.GetInstance().ShowSelectSortDataDialog(false);
                if (eResult != EnumResult.OK)
                {
                    return eResult;
                }
            }

            // 基準日限度エラーチェック
            MLPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out oBaseDateTime, out oSystemDateTime);
            if (IsBaseDateLimitError(oBaseDateTime, oSystemDateTime))
            {
                if (MLPrint.Manager.Date.GenerateBaseDateRangeErrorMessage(oBaseDateTime, oSystemDateTime)) return EnumResult.Error;
            }

            // 印刷対象取得
            if (GetPrintTraget(sTemplateDataFolder, oSelectSortDataParam, out oPrintTargetInfo, out sError, out oInputCheckErrorData)
                != EnumGetPrintTragetResult.OK)
            {
                MessageBoxBase.ShowWarnningLevelMessage(
                    sError,
                    Caption: "#AppName#");
                MLPrint.Manager.Input.DoInputCheckError(sTemplateDataFolder, oInputCheckErrorData);
                return EnumResult.Error;
            }
            if (oPrintTargetInfo.TotalPrintNumber <= 0)
            {
                MessageBoxBase.ShowWarnningLevelMessage(
                    MessageBoxText.PrintTargetEmpty,
                    Caption: "#AppName#");
                return EnumResult.Error;
            }

            MLPrint.Manager.Log.Clear();
            MLPrint.Manager.Error.Clear();

            if (!MLPrint.Manager.Window.IsLogViewPanelClosed)
            {
                // ログパネルを前面に移動
                MLPrint.Manager.Window.ActiveListWindow(EnumListWindow.Log);
            }

            // 状態を変更
            UpdatePrintStatus(true);

            // Same token lifecycle as the layout path. SortArgs carries no layout stream, and no
            // cloud printed-file folder is prepared here.
            if (m_oCancelTokenSource != null)
            {
                m_oCancelTokenSource.Dispose();
            }
            m_oCancelTokenSource = new CancellationTokenSource();
            oArgs = new SortArgs()
            {
                CancelToken = m_oCancelTokenSource.Token,

                PrintThreadCompletedEvent = PrintThreadCompleted,

                FilePath = MLPrint.Manager.File.FilePath,
                FieldInfos = MLPrint.Manager.Input.FieldInfos,
                MLFile = MLPrint.Manager.File.MLFile,
                Param = oSelectSortDataParam,
                PrintTargetInfo = oPrintTargetInfo,
            };

            // Published and pulsed exactly like LayoutArgs. DoWork tells the two job kinds apart
            // by their runtime type.
            lock (m_oLockObject)
            {
                m_oPrintThreadArg = oArgs;
                Monitor.PulseAll(m_oLockObject);
            }

            return EnumResult.OK;
        }

        /// <summary>
        /// Synchronous auto sort print with a single printer choice. It resolves a local printer or
        /// a cloud identity from the arguments, collects targets and runs PrintMultiLayout on the
        /// calling thread, reporting errors in sError. bIsUseLayoutPrintDestination skips the trial
        /// checks and the trial-ignore override. The finally clears the running state and deletes
        /// the temporary folders.
        /// </summary>
        public EnumResult PrintSort(
            bool bIsPrintReadOnlyAccess,
            string sPrinterName,
            string sCloudPrinterName,
            string sCloudPrinterDeviceName,
            int nCloudPrinterDeviceID,
            EnumPrintDestination ePrintDestination,
            bool bCloudPrintReload,
            bool bIsCloudPrintShowDialog,
            bool bIsUseLayoutPrintDestination,
            out string sError)
        {
            EnumResult eResult = EnumResult.OK;

            string sTemplateDataFolder = string.Empty;
            string sDataFolder = string.Empty;
            sError = string.Empty;

            try
            {
                sTemplateDataFolder = MLPrint.Manager.Input.SaveData();

                EnumOperateEdition eLicenseOperateEdition = MLPrint.Manager.App.AuthorizeLicense();
                // 入力データ・ソート印刷切替用の印刷機能・認証グレード
                MLPrint.Manager.App.OperateEditionPrintSort = eLicenseOperateEdition;

                MLPrint.Manager.Window.UpdateMainWindowTitle();

                if (MLPrint.Manager.App.IsOnlineLicense && !MLPrint.Manager.App.IsStartTrial)
                {

                    if (ePrintDestination == EnumPrintDestination.CloudPrinter)
                    {
                        if (AuthenticateBase.IsTrialEdition(eLicenseOperateEdition) && !bIsUseLayoutPrintDestination)
                        {
                            //クラウド印刷
                            //体験版
                            sError = MessageBoxText.AuthenticateCloudPrintNotAllow;
                        }
                        else if (!AuthenticateBase.IsPrintOperateEdition(eLicenseOperateEdition))
                        {
                            //印刷オペレーター・認証エラー
                            sError = MessageBoxText.AuthenticateNotAllow;
                            return EnumResult.Error;
                        }
                    }
                    else
                    {
                        //ローカル印刷
                        if (AuthenticateBase.IsTrialEdition(eLicenseOperateEdition) && !bIsUseLayoutPrintDestination)
                        {
                            if (MLPrint.Manager.App.IsLicenseExpiredLocalPrinter)
                            {
                                //体験版使用ライセンスの有効期限切れの場合（一回使用済み）
                                sError = MessageBoxText.AuthenticateLocalPrintNotAllow;
                            }
                        }
                        else if (!AuthenticateBase.IsPrintOperateEdition(eLicenseOperateEdition))
                        {
                            //印刷オペレーター・認証エラー
                            sError = MessageBoxText.AuthenticateNotAllow;
                            return EnumResult.Error;
                        }
                    }
                }
                else
                {
                    if (!AuthenticateBase.IsPrintOperateEdition(eLicenseOperateEdition) &&
                        !AuthenticateBase.IsTrialEdition(eLicenseOperateEdition))
                    {
                        //印刷オペレーター・認証エラー
                        sError = MessageBoxText.AuthenticateNotAllow;
                        return EnumResult.Error;
                    }
                }

                // When the out flag is set and no printer is passed, the printer comes from
                // oSettings.DefaultPrinter instead of the file's default printer.
                MLFileSettings oSettings = MLPrint.Manager.File.GetMLFileSettings(out bool bIsReferBaseFile);
                string sDefaultPrinter = string.Empty;
                string sMyCloudPrinterName = string.Empty;
                string sMyCloudPrinterDeviceName = string.Empty;
                int nMyCloudPrinterDeviceID = -1;
                string sMyCloudPrinterGroupName = string.Empty;
                string sMyCloudPrinterGroupID = string.Empty;

                if (ePrintDestination != EnumPrintDestination.CloudPrinter)
                {
                    if (string.IsNullOrEmpty(sPrinterName))
                    {
                        sDefaultPrinter = MLPrint.Manager.File.MLFile.DefaultPrinter;
                        if (bIsReferBaseFile && string.IsNullOrEmpty(sPrinterName))
                        {
                            sDefaultPrinter = oSettings.DefaultPrinter;
                        }
                    }
                    else
                    {
                        sDefaultPrinter = sPrinterName;
                    }
                }
                else
                {
                    //クラウドプリンターの場合
                    if (!string.IsNullOrEmpty(sCloudPrinterName) && sCloudPrinterName.StartsWith("/"))
                    {
                        // Same '/' group-path split as the layout auto print: for '/A/P' the
                        // printer is 'P' and the group is 'A'. Unlike that path, nothing falls
                        // back to the file's cloud printer when no cloud printer is passed.
                        string sFullPath = sCloudPrinterName;
                        string[] lstSplitName = sCloudPrinterName.Split('/');
                        sMyCloudPrinterName = lstSplitName[lstSplitName.Length - 1];
                        sMyCloudPrinterGroupName = sFullPath.Substring(0, sFullPath.Length - sMyCloudPrinterName.Length - 1);
                        sMyCloudPrinterGroupName = !string.IsNullOrEmpty(sMyCloudPrinterGroupName) && sMyCloudPrinterGroupName.Length > 0 ? sMyCloudPrinterGroupName.Remove(0, 1) : sMyCloudPrinterGroupName;
                        sMyCloudPrinterGroupID = string.Empty;
                    }
                    else
                    {
                        sMyCloudPrinterName = sCloudPrinterName;
                    }
                    sMyCloudPrinterDeviceName = sCloudPrinterDeviceName;
                    nMyCloudPrinterDeviceID = nCloudPrinterDeviceID;
                }

                PrintSettings oPrintSettings = MLPrint.Manager.File.MLFile.InputSettings.PrintOperationSettings.PrintSettings;
                int nTotalPageNumber = MLPrint.Manager.Input.TotalPageNumber;
                int nRowValueCount = MLPrint.Manager.Input.RowValueCount;
                List<int> lstVisibleRowNumbers = MLPrint.Manager.Input.GetVisibleRowNumbers();

                SelectSortDataParam oSelectSortDataParam = SelectSortDataParam.Create(
                        oPrintSettings,
                        nTotalPageNumber,
                        nRowValueCount,
                        lstVisibleRowNumbers);

                // 基準日限度エラーチェック
                DateTime oBaseDateTime;
                DateTime oSystemDateTime;
                MLPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out oBaseDateTime, out oSystemDateTime);
                if (IsBaseDateLimitError(oBaseDateTime, oSystemDateTime))
                {
                    if (MLPrint.Manager.Date.GenerateBaseDateRangeErrorMessage(oBaseDateTime, oSystemDateTime)) return EnumResult.Error;
                }

                // 印刷対象取得
                PrintTargetInfo oPrintTargetInfo;
                InputData.InputCheckErrorData oInputCheckErrorData;
                if (GetPrintTraget(sTemplateDataFolder, oSelectSortDataParam, out oPrintTargetInfo, out sError, out oInputCheckErrorData) != EnumGetPrintTragetResult.OK)
                {
                    return EnumResult.Error;
                }
                if (oPrintTargetInfo.TotalPrintNumber <= 0)
                {
                    sError = MessageBoxText.PrintTargetEmpty;
                    return EnumResult.Error;
                }

                MLPrint.Manager.Log.Clear();
                MLPrint.Manager.Error.Clear();

                if (!MLPrint.Manager.Window.IsLogViewPanelClosed)
                {
                    // ログパネルを前面に移動
                    MLPrint.Manager.Window.ActiveListWindow(EnumListWindow.Log);
                }

                // 状態を変更
                UpdatePrintStatus(true);

                bool isTrialEdition = AuthenticateBase.IsTrialEdition(eLicenseOperateEdition);

                // The trial marking is cleared for local printing when the application ignores the
                // trial edition, unless bIsUseLayoutPrintDestination is set.
                if (ePrintDestination == EnumPrintDestination.LocalPrinter && MLPrint.Manager.App.IsIgnoreTrialEdition && !bIsUseLayoutPrintDestination)
                {
                    //トライアル版ではエラーを表示しない
                    isTrialEdition = false;
                }

                DateTime oMyBaseDateTime;
                DateTime oMySystemDateTime;
                MLPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out oMyBaseDateTime, out oMySystemDateTime);

                // 印刷
                PrintMultiLayout oPrintLayout = new PrintMultiLayout(
                    null,
                    MLPrint.Manager.File.FilePath,
                    MLPrint.Manager.File.MLFile,
                    MLPrint.Manager.Input.FieldInfos,
                    oPrintTargetInfo,
                    oMyBaseDateTime,
                    oMySystemDateTime,
                    sDefaultPrinter,
                    null,
                    false,
                    isTrialEdition,
                    string.IsNullOrEmpty(sDefaultPrinter),
                    sMyCloudPrinterName,
                    sMyCloudPrinterDeviceName,
                    nMyCloudPrinterDeviceID,
                    ePrintDestination,
                    sMyCloudPrinterGroupID,
                    sMyCloudPrinterGroupName,
                    null,
                    MLPrint.Manager.App.GetSasThreadIDPrefix() + MLPrint.Manager.App.SasThreadIDCharacter,
                    true,
                    bCloudPrintReload,
                    bIsCloudPrintShowDialog,
                    bIsUseLayoutPrintDestination,
                    bIsPrintReadOnlyAccess
                    );

                // The job has no cancel token. Its flag after isTrialEdition is true exactly when
                // sDefaultPrinter is empty, which is always the case for cloud destinations. The
                // new data folder is kept so the finally deletes it.
                eResult = oPrintLayout.Run();

                sDataFolder = oPrintLayout.NewDataFolder;

                return eResult;
            }
            catch (System.Exception e)
            {
                sError = e.Message;
                return EnumResult.Error;
            }
            finally
            {
                // 印刷ログパネルを表示
                MLPrint.Manager.Log.ViewModel.ShowLog();
                // 残処理
                UpdatePrintStatus(false);

                if (!string.IsNullOrEmpty(sTemplateDataFolder))
                {
                    Common.File.Library.DeleteFolder(sTemplateDataFolder);
                }
                if (!string.IsNullOrEmpty(sDataFolder))
                {
                    Common.File.Library.DeleteFolder(sDataFolder);
                }
            }
        }

        /// <summary>
        /// Synchronous auto sort print driven by two destination lists instead of one printer.
        /// oDestination and oCloudPrintDestination go to PrintMultiLayout, and the single-printer
        /// fields are empty with a local destination and device ID -1. Errors come back in sError,
        /// and the finally clears the running state.
        /// </summary>
        public EnumResult PrintSort(
            bool bIsPrintReadOnlyAccess,
            SortedList<string, string> oDestination,
            SortedList<string, AutoPrintCloudDstFileData> oCloudPrintDestination,
            bool bCloudPrintReload,
            bool bIsCloudPrintShowDialog,
            out string sError)
        {
            sError = string.Empty;

            try
            {
                // The template folder from SaveData is the source for target collection, just as
                // in the other print entry points.
                string sTemplateDataFolder = MLPrint.Manager.Input.SaveData();

                EnumOperateEdition eLicenseOperateEdition = MLPrint.Manager.App.AuthorizeLicense();
                // 入力データ・ソート印刷切替用の印刷機能・認証グレード
                MLPrint.Manager.App.OperateEditionPrintSort = eLicenseOperateEdition;

                MLPrint.Manager.Window.UpdateMainWindowTitle();

                if (MLPrint.Manager.App.IsOnlineLicense && !MLPrint.Manager.App.IsStartTrial)
                {
                    if (!AuthenticateBase.IsTrialEdition(eLicenseOperateEdition) && !AuthenticateBase.IsPrintOperateEdition(eLicenseOperateEdition))
                    {
                        //印刷オペレーター・認証エラー
                        sError = MessageBoxText.AuthenticateNotAllow;
                        return EnumResult.Error;
                    }
                }
                else
                {
                    if (!AuthenticateBase.IsPrintOperateEdition(eLicenseOperateEdition) &&
                        !AuthenticateBase.IsTrialEdition(eLicenseOperateEdition))
                    {
                        //印刷オペレーター・認証エラー
                        sError = MessageBoxText.AuthenticateNotAllow;
                        return EnumResult.Error;
                    }
                }

                PrintSettings oPrintSettings = MLPrint.Manager.File.MLFile.InputSettings.PrintOperationSettings.PrintSettings;
                int nTotalPageNumber = MLPrint.Manager.Input.TotalPageNumber;
                int nRowValueCount = MLPrint.Manager.Input.RowValueCount;
                List<int> lstVisibleRowNumbers = MLPrint.Manager.Input.GetVisibleRowNumbers();

                SelectSortDataParam oSelectSortDataParam = SelectSortDataParam.Create(
                        oPrintSettings,
                        nTotalPageNumber,
                        nRowValueCount,
                        lstVisibleRowNumbers);

                // 基準日限度エラーチェック
                DateTime oBaseDateTime;
                DateTime oSystemDateTime;
                MLPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out oBaseDateTime, out oSystemDateTime);
                if (IsBaseDateLimitError(oBaseDateTime, oSystemDateTime))
                {
                    if (MLPrint.Manager.Date.GenerateBaseDateRangeErrorMessage(oBaseDateTime, oSystemDateTime)) return EnumResult.Error;
                }

                // 印刷対象取得
                PrintTargetInfo oPrintTargetInfo;
                InputData.InputCheckErrorData oInputCheckErrorData;
                if (GetPrintTraget(sTemplateDataFolder, oSelectSortDataParam, out oPrintTargetInfo, out sError, out oInputCheckErrorData) != EnumGetPrintTragetResult.OK)
                {
                    return EnumResult.Error;
                }
                if (oPrintTargetInfo.TotalPrintNumber <= 0)
                {
                    sError = MessageBoxText.PrintTargetEmpty;
                    return EnumResult.Error;
                }

                MLPrint.Manager.Log.Clear();
                MLPrint.Manager.Error.Clear();

                if (!MLPrint.Manager.Window.IsLogViewPanelClosed)
                {
                    // ログパネルを前面に移動
                    MLPrint.Manager.Window.ActiveListWindow(EnumListWindow.Log);
                }

                // 状態を変更
                UpdatePrintStatus(true);

                bool isTrialEdition = AuthenticateBase.IsTrialEdition(eLicenseOperateEdition);
                // A non-empty oDestination clears the trial marking when the application ignores
                // the trial edition. A null oDestination throws here, and the catch turns that
                // into Error with the exception message.
                if (oDestination.Count > 0 && MLPrint.Manager.App.IsIgnoreTrialEdition)
                {
                    //トライアル版ではエラーを表示しない
                    isTrialEdition = false;
                }

                //印刷オプション設定に従った基準日を算出
                DateTime oMyBaseDateTime;
                DateTime oMySystemDateTime;
                MLPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out oMyBaseDateTime, out oMySystemDateTime);

                // 印刷
                return new PrintMultiLayout(
                    null,
                    MLPrint.Manager.File.FilePath,
                    MLPrint.Manager.File.MLFile,
                    MLPrint.Manager.Input.FieldInfos,
                    oPrintTargetInfo,
                    oMyBaseDateTime,
                    oMySystemDateTime,
                    string.Empty,
                    oDestination,
                    false,
                    isTrialEdition,
                    false,
                    string.Empty,
                    string.Empty,
                    -1,
                    EnumPrintDestination.LocalPrinter,
                    string.Empty,
                    string.Empty,
                    oCloudPrintDestination,
                    MLPrint.Manager.App.GetSasThreadIDPrefix() + MLPrint.Manager.App.SasThreadIDCharacter,
                    true,
                    bCloudPrintReload,
                    bIsCloudPrintShowDialog,
                    false,
                    bIsPrintReadOnlyAccess).Run();
            }
            catch (System.Exception e)
            {
                sError = e.Message;
                return EnumResult.Error;
            }
            finally
            {
                // 印刷ログパネルを表示
                MLPrint.Manager.Log.ViewModel.ShowLog();
                // 残処理
                UpdatePrintStatus(false);
            }
        }

        /// <summary>
        /// Tells whether the cancel command can run, and outputs the printer identity that a cancel
        /// would target. Sort mode takes it from the layout of the current input page, layout mode
        /// from the open file. While the application status is RunningPrint, a fallback of true
        /// applies whenever no valid local printer is found.
        /// </summary>
        public bool PrintCancelCanExecute(
            out string PrinterCaption,
            out EnumDeviceType DeviceType,
            out EnumPrintDestination PrintDestination,
            out int CloudPrinterDeviceId,
            out string CloudPrinterCaption,
            out string CloudPrinterLayoutPath,
            out string CloudPrinterLayoutName)
        {
            // Defaults returned on every early exit: empty names, device ID -1, a local
            // destination and the first device type.
            PrinterCaption = string.Empty;
            DeviceType = EnumDeviceType.TelriviaPrinter;
            PrintDestination = EnumPrintDestination.LocalPrinter;
            CloudPrinterDeviceId = -1;
            CloudPrinterCaption = string.Empty;
            CloudPrinterLayoutPath = string.Empty;
            CloudPrinterLayoutName = string.Empty;

            // With no application manager there is no operation mode to check, so cancel is
            // unavailable.
            if (MLPrint.Manager.App == null)
            {
                return false;
            }

            switch (MLPrint.Manager.App.OperationMode)
            {
                case EnumOperationMode.PrintLayout:
                case EnumOperationMode.PrintSort:
                    break;
                default:
                    return false;
            }

            bool bHasMLCPBFlag = false;
            // bHasMLCPBFlag is true only while the application status is RunningPrint. Every early
            // return below falls back to it.
            switch (MLPrint.Manager.App.ApplicationStatus)
            {
                case EnumApplicationStatus.RunningPrint:
                    //MLP実行中or MLCPB実行中 判定
                    bHasMLCPBFlag = true;
                    break;
            }

            if (MLPrint.Manager.App.OperationMode == EnumOperationMode.PrintSort)
            {
                if (MLPrint.Manager.LayoutList == null || MLPrint.Manager.Input == null)
                {
                    return bHasMLCPBFlag;
                }

                // Sort mode: the layout behind the current input page supplies the printer. If the
                // layout or its referred file is missing, or the file is not a layout, the method
                // returns the fallback and keeps the default outputs.
                LayoutItem oLayout = MLPrint.Manager.LayoutList.GetLayout(MLPrint.Manager.Input.CurrentPageNumber);
                if (oLayout == null)
                {
                    return bHasMLCPBFlag;
                }

                MLFile oFile = MLPrint.Manager.File.GetReferFile(oLayout.FullPath);
                if (oFile == null)
                {
                    return bHasMLCPBFlag;
                }
                if (oFile.FileType != EnumFileType.Layout)
                {
                    return bHasMLCPBFlag;
                }

                PrinterCaption = oFile.DefaultPrinter;
                DeviceType = oFile.DesignSettings.DeviceType;
                PrintDestination = oFile.PrintDestination;
                CloudPrinterDeviceId = oFile.CloudPrinterDeviceID;
                CloudPrinterCaption = oFile.CloudPrinterName;
                CloudPrinterLayoutPath = oLayout.FullPath;
                CloudPrinterLayoutName = oLayout.Name;
            }
            else
            {
                PrinterCaption = MLPrint.Manager.File.MLFile.DefaultPrinter;
                DeviceType = MLPrint.Manager.File.MLFile.DesignSettings.DeviceType;
                PrintDestination = MLPrint.Manager.File.MLFile.PrintDestination;
                CloudPrinterDeviceId = MLPrint.Manager.File.MLFile.CloudPrinterDeviceID;
                CloudPrinterCaption = MLPrint.Manager.File.MLFile.CloudPrinterName;
                CloudPrinterLayoutPath = MLPrint.Manager.File.FilePath;
                CloudPrinterLayoutName = Path.GetFileNameWithoutExtension(MLPrint.Manager.File.FilePath);
            }

            // Local destination: a printer that is valid for the device type makes cancel possible
            // even when no print is running, so that PrintCancel can clear its jobs.
            if (PrintDestination != EnumPrintDestination.CloudPrinter)
            {
                if (MLPrint.Manager.Print.IsValidPrinter(PrinterCaption, DeviceType))
                {
                    return true;
                }

                return bHasMLCPBFlag;
            }
            else
            {
                // Cloud destination: cancel needs a running print and no cloud cancel already in
                // progress. Returning to the Default status resets the in-progress flag, so a
                // later print can be cancelled again.
                if (MLPrint.Manager.App.ApplicationStatus == EnumApplicationStatus.Default)
                {
                    m_bIsCloudPrintCancel = false;
                }

                //MLCPのステータスがキャンセル中はキャンセルの操作を受け付けない
                return bHasMLCPBFlag && !m_bIsCloudPrintCancel;
            }
        }

        /// <summary>
        /// While a background print runs, this only signals the token and returns false; the job
        /// then ends and PrintThreadCompleted does the rest. Otherwise it asks for confirmation and
        /// clears the local printer's jobs, returning true only if that succeeds. For cloud
        /// destinations it returns true without cancelling anything itself.
        /// </summary>
        public bool PrintCancel()
        {
            if (m_oCancelTokenSource != null && MLPrint.Manager.App.ApplicationStatus == EnumApplicationStatus.RunningPrint)
            {
                m_oCancelTokenSource.Cancel();
                return false;
            }

            {
                string sPrinterCaption;
                EnumDeviceType eDeviceType;
                EnumPrintDestination ePrintDestination;
                int nCloudPrinterDeviceID;
                string sCloudPrinterCaption;
                string sCloudPrinterLayoutPath;
                string sCloudPrinterLayoutName;
                if (!MLPrint.Manager.Print.PrintCancelCanExecute(out sPrinterCaption, out eDeviceType, out ePrintDestination, out nCloudPrinterDeviceID, out sCloudPrinterCaption, out sCloudPrinterLayoutPath, out sCloudPrinterLayoutName))
                {
                    return false;
                }
                if (ePrintDestination != EnumPrintDestination.CloudPrinter)
                {
                    if (string.IsNullOrEmpty(sPrinterCaption))
                    {
                        return false;
                    }

                    // The device type that turns the driver flag off uses the send-cancel prompt
                    // and passes true to CancelPrintJob. Color printers use the job-cancel prompt
                    // and pass false. Other types cannot be cancelled, and declining the prompt
                    // returns false without a message.
                    switch (eDeviceType)
                    {
                        case EnumDeviceType.TelriviaPrinter:
                            if (MessageBoxBase.ShowWarnningLevelMessage(MessageBoxText.GetSendCancelPrompt(sPrinterCaption), MessageBoxButton.OKCancel, Caption: "#AppName#") == MessageBoxResult.OK)
                            {
                                if (PrintJob.CancelPrintJob(sPrinterCaption, true) == PrintJob.EnumClearResult.Success)
                                {
                                    return true;
                                }

                                MessageBoxBase.ShowErrorLevelMessage(MessageBoxText.SendCancelFailed, Caption: "#AppName#");
                            }
                            return false;
                        case EnumDeviceType.ColorPrinter:
                            if (MessageBoxBase.ShowWarnningLevelMessage(MessageBoxText.GetCancelJobPrompt(sPrinterCaption), MessageBoxButton.OKCancel, Caption: "#AppName#") == MessageBoxResult.OK)
                            {
                                if (PrintJob.CancelPrintJob(sPrinterCaption, false) == PrintJob.EnumClearResult.Success)
                                {
                                    return true;
                                }

                                MessageBoxBase.ShowErrorLevelMessage(MessageBoxText.CancelJobFailed, Caption: "#AppName#");
                            }
                            return false;
                        default:
                            return false;
                    }
                }
                else
                {
                    // Only a known cloud printer name yields true; no cloud job is touched in this
                    // method.
                    if (string.IsNullOrEmpty(sCloudPrinterCaption))
                    {
                        return false;
                    }
                    return true;
                }
            }
        }

        /// <summary>
        /// Runs the printer selector for the layout in effect. Layout mode edits the open file in
        /// memory and refreshes commands, edit state and preview. Sort mode opens the current
        /// page's layout in edit mode, runs the selector on it, stores the result as detached
        /// printing information or through a partial save, and registers the file as the referred
        /// file. Any other mode throws InvalidOperationException.
        /// </summary>
        public EnumResult SelectPrinter(bool bIsAutoPrint, bool bNotSetPrintDestination = false)
        {
            string sError;
            string sFilePath = string.Empty;
            MLFile oFile = null;
            FileStream fsMLFile = null;
            // bReferVersion is set by OpenEditMode and decides in the finally whether the opened
            // stream is closed here.
            bool bReferVersion = true;
            OpenEditModeError eOpenError = OpenEditModeError.OK;

            try
            {
                if (MLPrint.Manager.App.OperationMode == EnumOperationMode.PrintLayout)
                {
                    sFilePath = MLPrint.Manager.File.FilePath;
                    oFile = MLPrint.Manager.File.MLFile;

                    // The file's settings are fetched in place for the selector; the out flag is
                    // discarded in layout mode.
                    EnumResult eResult = base.SelectLayoutPrinter(true, sFilePath, oFile, true, bIsAutoPrint, false, bNotSetPrintDestination, MLPrint.Manager.File.GetMLFileSettings(oFile, sFilePath, out _));
                    if (eResult != EnumResult.OK)
                    {
                        return eResult;
                    }

                    // After a successful selection, the commands are re-evaluated, the file is
                    // marked edited and the preview is told that the layout settings changed.
                    MLPrint.Manager.Window.MainViewModel.HomeCommand.AllCommandCanExecute();
                    MLPrint.Manager.File.UpdateEdit();
                    MLPrint.Manager.Preview.OnModifyLayoutSetting();
                    return eResult;
                }
                else if (MLPrint.Manager.App.OperationMode == EnumOperationMode.PrintSort)
                {
                    // Same installed-printer check as the interactive layout print: Count < 1 or
                    // an enumeration exception means there are no printers.
                    const int DefaultPrinter = 0;
                    bool bError = false;
                    try
                    {
                        if (System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count < DefaultPrinter + 1)
                        { bError = true; }
                    }
                    catch { bError = true; }
                    if (bError)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(
                            MessageBoxText.InstalledPrintersNotFound,
                            Caption: "#AppName#");
                        return EnumResult.Error;
                    }

                    LayoutItem oLayout = MLPrint.Manager.LayoutList.GetLayout(MLPrint.Manager.Input.CurrentPageNumber);
                    if (oLayout == null)
                    {
                        MessageBoxBase.ShowErrorLevelMessage(
                            MessageBoxText.GetLayoutFailed,
                            Caption: "#AppName#");
                        return EnumResult.Error;
                    }

                    sFilePath = oLayout.FullPath;
                    // Opening the layout for editing can fail. If the open state is OpenedEditOK
                    // and the cause is FileOpenFailed, a not-allowed warning is shown; any other
                    // failure shows the open error with the path.
                    if (!MLPrint.Manager.File.OpenEditMode(sFilePath, out fsMLFile, out bReferVersion, out oFile, out sError, out eOpenError))
                    {
                        bool bOpenWrite = false;
                        if (MLPrint.Manager.File.OpenState == Common.File.EnumOpenState.OpenedEditOK)
                        {
                            bOpenWrite = true;
                        }

                        // 修正モードで開こうとして失敗した理由が、修正モードの可能チェックで失敗
                        // 閲覧モードで開いて処理が継続できるパターン
                        if ((eOpenError == OpenEditModeError.FileOpenFailed) && (bOpenWrite))
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(
                                MessageBoxText.SortSelectPrinterNotAllow,
                                Caption: "#AppName#");
                            return EnumResult.Error;
                        }

                        MessageBoxBase.ShowErrorLevelMessage(
                            MessageBoxText.GetOpenFileFailed(sFilePath, sError),
                            Caption: "#AppName#");
                        return EnumResult.Error;
                    }

                    // The referenced item must be a layout file. Other file types are rejected
                    // before the selector runs.
                    if (oFile.FileType != EnumFileType.Layout)
                    {
                        MessageBoxBase.ShowErrorLevelMessage(
                            MessageBoxText.GetLayoutMismatch(sFilePath),
                            Caption: "#AppName#");
                        return EnumResult.Error;
                    }

                    MLFileSettings oSettings = MLPrint.Manager.File.GetMLFileSettings(oFile, sFilePath, out bool bIsReferBaseFile);
                    // Unlike layout mode, the current file is also passed as the last argument,
                    // next to the layout opened for editing.
                    EnumResult eResult = base.SelectLayoutPrinter(true, sFilePath, oFile, true, bIsAutoPrint, false, bNotSetPrintDestination, oSettings, MLPrint.Manager.File.MLFile);
                    if (eResult != EnumResult.OK)
                    {
                        return eResult;
                    }

                    // When the settings come from a base file, the printing information is
                    // detached into separate settings and the in-memory file is registered as the
                    // referred file. Otherwise the layout is saved partially through the open
                    // stream.
                    if (bIsReferBaseFile)
                    {
                        EnumResult eResult2 = MLPrint.Manager.File.DetachPrintingInfo(oFile, sFilePath, out oSettings);
                        if (eResult2 != EnumResult.OK)
                        {
                            return eResult2;
                        }

                        MLPrint.Manager.File.SetReferFile(sFilePath, oFile);
                    }
                    else
                    {
                        // A partial save result other than OK or Error is neither registered nor
                        // reported, and the selector result is still returned.
                        EnumResult eResult2 = MLPrint.Manager.File.SaveMLFilePartially(fsMLFile, oFile, out sError);
                        if (eResult2 == EnumResult.OK)
                        {
                            MLPrint.Manager.File.SetReferFile(sFilePath, oFile);
                        }
                        else if (eResult2 == EnumResult.Error)
                        {
                            MessageBoxBase.ShowErrorLevelMessage(
                                MessageBoxText.GetSaveFailed(sError),
                                Caption: "#AppName#");
                            return EnumResult.Error;
                        }

                        MLPrint.Manager.Window.MainViewModel.HomeCommand.AllCommandCanExecute();
                        return eResult;
                    }

                    MLPrint.Manager.Window.MainViewModel.HomeCommand.AllCommandCanExecute();
                    return eResult;
                }

                throw new InvalidOperationException();
            }
            finally
            {
                // The edit-mode stream is closed here only when OpenEditMode reported
                // bReferVersion as true.
                if ((fsMLFile != null) && (bReferVersion))
                {
                    Common.File.Library.CloseMLFile(fsMLFile);
                }
            }
        }

        /// <summary>
        /// Opens the print-adjust settings for the layout in effect, following the same two-mode
        /// pattern as SelectPrinter. Layout mode edits the open file and refreshes edit state and
        /// preview. Sort mode opens the current page's layout in edit mode, edits it and saves it
        /// partially. The first argument to SetLayoutPrintAdjust is false in layout mode and true
        /// in sort mode.
        /// </summary>
        public EnumResult SetPrintDetail()
        {
            string sError;
            string sFilePath = string.Empty;
            MLFile oFile = null;
            FileStream fsMLFile = null;
            bool bReferVersion = true;
            OpenEditModeError eOpenError = OpenEditModeError.OK;

            try
            {
                if (MLPrint.Manager.App.OperationMode == EnumOperationMode.PrintLayout)
                {
                    sFilePath = MLPrint.Manager.File.FilePath;
                    oFile = MLPrint.Manager.File.MLFile;

                    EnumResult eResult = base.SetLayoutPrintAdjust(false, sFilePath, oFile);
                    if (eResult != EnumResult.OK)
                    {
                        return eResult;
                    }

                    MLPrint.Manager.File.UpdateEdit();
                    MLPrint.Manager.Preview.OnModifyLayoutSetting();
                    return eResult;
                }
                else if (MLPrint.Manager.App.OperationMode == EnumOperationMode.PrintSort)
                {
                    LayoutItem oLayout = MLPrint.Manager.LayoutList.GetLayout(MLPrint.Manager.Input.CurrentPageNumber);
                    if (oLayout == null)
                    {
                        MessageBoxBase.ShowErrorLevelMessage(
                            MessageBoxText.GetLayoutFailed,
                            Caption: "#AppName#");
                        return EnumResult.Error;
                    }

                    sFilePath = oLayout.FullPath;
                    if (!MLPrint.Manager.File.OpenEditMode(sFilePath, out fsMLFile, out bReferVersion, out oFile, out sError, out eOpenError))
                    {
                        bool bOpenWrite = false;
                        if (MLPrint.Manager.File.OpenState == Common.File.EnumOpenState.OpenedEditOK)
                        {
                            bOpenWrite = true;
                        }

                        // 修正モードで開こうとして失敗した理由が、修正モードの可能チェックで失敗
                        // 閲覧モードで開いて処理が継続できるパターン
                        if ((eOpenError == OpenEditModeError.FileOpenFailed) && (bOpenWrite))
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(
                                MessageBoxText.SortPrintDetailNotAllow,
                                Caption: "#AppName#");
                            return EnumResult.Error;
                        }

                        MessageBoxBase.ShowErrorLevelMessage(
                            MessageBoxText.GetOpenFileFailed(sFilePath, sError),
                            Caption: "#AppName#");
                        return EnumResult.Error;
                    }

                    if (oFile.FileType != EnumFileType.Layout)
                    {
                        MessageBoxBase.ShowErrorLevelMessage(
                            MessageBoxText.GetLayoutMismatch(sFilePath),
                            Caption: "#AppName#");
                        return EnumResult.Error;
                    }

                    EnumResult eResult = base.SetLayoutPrintAdjust(true, sFilePath, oFile);
                    if (eResult != EnumResult.OK)
                    {
                        return eResult;
                    }

                    // Partial save: OK registers the file as the referred file, and Error shows
                    // the save message and returns Error. Any other result is ignored, and the
                    // adjust result is returned.
                    EnumResult eResult2 = MLPrint.Manager.File.SaveMLFilePartially(fsMLFile, oFile, out sError);
                    if (eResult2 == EnumResult.OK)
                    {
                        MLPrint.Manager.File.SetReferFile(sFilePath, oFile);
                    }
                    else if (eResult2 == EnumResult.Error)
                    {
                        MessageBoxBase.ShowErrorLevelMessage(
                            MessageBoxText.GetSaveFailed(sError),
                            Caption: "#AppName#");
                        return EnumResult.Error;
                    }

                    return eResult;
                }

                throw new InvalidOperationException();
            }
            finally
            {
                if ((fsMLFile != null) && (bReferVersion))
                {
                    Common.File.Library.CloseMLFile(fsMLFile);
                }
            }
        }

        /// <summary>
        /// Edits the layout's numbering sequence. It uses the same mode split, edit-mode open,
        /// file-type check and partial save as SetPrintDetail, but calls SetLayoutSequence.
        /// </summary>
        public EnumResult SetCounterValue()
        {
            string sError;
            string sFilePath = string.Empty;
            MLFile oFile = null;
            FileStream fsMLFile = null;
            bool bReferVersion = true;
            OpenEditModeError eOpenError = OpenEditModeError.OK;

            try
            {
                if (MLPrint.Manager.App.OperationMode == EnumOperationMode.PrintLayout)
                {
                    sFilePath = MLPrint.Manager.File.FilePath;
                    oFile = MLPrint.Manager.File.MLFile;

                    EnumResult eResult = base.SetLayoutSequence(false, sFilePath, oFile);
                    if (eResult != EnumResult.OK)
                    {
                        return eResult;
                    }

                    MLPrint.Manager.File.UpdateEdit();
                    MLPrint.Manager.Preview.OnModifyLayoutSetting();
                    return eResult;
                }
                else if (MLPrint.Manager.App.OperationMode == EnumOperationMode.PrintSort)
                {
                    LayoutItem oLayout = MLPrint.Manager.LayoutList.GetLayout(MLPrint.Manager.Input.CurrentPageNumber);
                    if (oLayout == null)
                    {
                        MessageBoxBase.ShowErrorLevelMessage(
                            MessageBoxText.GetLayoutFailed,
                            Caption: "#AppName#");
                        return EnumResult.Error;
                    }

                    sFilePath = oLayout.FullPath;
                    if (!MLPrint.Manager.File.OpenEditMode(sFilePath, out fsMLFile, out bReferVersion, out oFile, out sError, out eOpenError))
                    {
                        bool bOpenWrite = false;
                        if (MLPrint.Manager.File.OpenState == Common.File.EnumOpenState.OpenedEditOK)
                        {
                            bOpenWrite = true;
                        }

                        // 修正モードで開こうとして失敗した理由が、修正モードの可能チェックで失敗
                        // 閲覧モードで開いて処理が継続できるパターン
                        if ((eOpenError == OpenEditModeError.FileOpenFailed) && (bOpenWrite))
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(
                                MessageBoxText.SortSequenceNotAllow,
                                Caption: "#AppName#");
                            return EnumResult.Error;
                        }

                        MessageBoxBase.ShowErrorLevelMessage(
                            MessageBoxText.GetOpenFileFailed(sFilePath, sError),
                            Caption: "#AppName#");
                        return EnumResult.Error;
                    }

                    if (oFile.FileType != EnumFileType.Layout)
                    {
                        MessageBoxBase.ShowErrorLevelMessage(
                            MessageBoxText.GetLayoutMismatch(sFilePath),
                            Caption: "#AppName#");
                        return EnumResult.Error;
                    }

                    EnumResult eResult = base.SetLayoutSequence(true, sFilePath, oFile);
                    if (eResult != EnumResult.OK)
                    {
                        return eResult;
                    }

                    EnumResult eResult2 = MLPrint.Manager.File.SaveMLFilePartially(fsMLFile, oFile, out sError);
                    if (eResult2 == EnumResult.OK)
                    {
                        MLPrint.Manager.File.SetReferFile(sFilePath, oFile);
                    }
                    else if (eResult2 == EnumResult.Error)
                    {
                        MessageBoxBase.ShowErrorLevelMessage(
                            MessageBoxText.GetSaveFailed(sError),
                            Caption: "#AppName#");
                        return EnumResult.Error;
                    }

                    return eResult;
                }

                throw new InvalidOperationException();
            }
            finally
            {
                if ((fsMLFile != null) && (bReferVersion))
                {
                    Common.File.Library.CloseMLFile(fsMLFile);
                }
            }
        }

        /// <summary>
        /// Reads the current base and system dates and applies the two-sided range check to them.
        /// </summary>
        public bool IsBaseDateLimitError()
        {
            DateTime oBaseDateTime;
            DateTime oSystemDateTime;
            MLPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out oBaseDateTime, out oSystemDateTime);
            return IsBaseDateLimitError(oBaseDateTime, oSystemDateTime);
        }

        /// <summary>
        /// True when the base date fails either the lower or the upper limit relative to the system
        /// time. Both checks always run.
        /// </summary>
        public bool IsBaseDateLimitError(DateTime oBaseTime, DateTime oSystemTime)
        {
            bool bLower = MLPrint.Manager.Date.IsBaseTimeLowerError(oBaseTime, oSystemTime);
            bool bUpper = MLPrint.Manager.Date.IsBaseTimeUpperError(oBaseTime, oSystemTime);

            return bLower || bUpper;
        }

        /// <summary>
        /// Deletes the cloud printed-file folder if one was created; the stored path itself is
        /// kept.
        /// </summary>
        public void DeleteCloudPrintPrintedFolder()
        {
            if (!string.IsNullOrEmpty(m_sCloudPrintPrintedFolder))
            {
                Common.File.Library.DeleteFolder(m_sCloudPrintPrintedFolder);
            }
        }

        /// <summary>
        /// Re-evaluating the commands makes the cancel command reflect the new flag at once, since
        /// PrintCancelCanExecute reads it.
        /// </summary>
        public void UpdateCloudPrintCancel(bool bCancel)
        {
            m_bIsCloudPrintCancel = bCancel;
            MLPrint.Manager.Window.MainViewModel.HomeCommand.AllCommandCanExecute();
        }

        /// <summary>
        /// Overload for the layout print parameter. It forwards data unit, data type, page and row
        /// ranges, filter state and visible rows, plus the realtime preview flag.
        /// </summary>
        public EnumGetPrintTragetResult GetPrintTraget(
            string sDataFolder,
            PrintLayoutParam oParam,
            out PrintTargetInfo oPrintTargetInfo,
            out string sError,
            out InputData.InputCheckErrorData oInputCheckErrorData,
            bool bRealtimePreview = false)
        {
            return GetPrintTraget(
                    sDataFolder,
                    oParam.PrintDataUnit,
                    oParam.PrintDataType,
                    oParam.PageRange,
                    oParam.RowRange,
                    oParam.IsFiltered,
                    oParam.VisibleRowNumbers,
                    out oPrintTargetInfo,
                    out sError,
                    out oInputCheckErrorData,
                    bRealtimePreview);
        }

        /// <summary>
        /// Overload for the sort print parameter. It always uses the default realtime preview value
        /// of false.
        /// </summary>
        public EnumGetPrintTragetResult GetPrintTraget(
            string sDataFolder,
            SelectSortDataParam oParam,
            out PrintTargetInfo oPrintTargetInfo,
            out string sError,
            out InputData.InputCheckErrorData oInputCheckErrorData)
        {
            return GetPrintTraget(
                    sDataFolder,
                    oParam.PrintDataUnit,
                    oParam.PrintDataType,
                    oParam.PageRange,
                    oParam.RowRange,
                    oParam.IsFiltered,
                    oParam.VisibleRowNumbers,
                    out oPrintTargetInfo,
                    out sError,
                    out oInputCheckErrorData);
        }

        /// <summary>
        /// Builds the print target for the chosen data unit by calling GetPrintTargetPage per page
        /// and summing the quantities. A page whose quantity is zero is left out of Pages. The
        /// first failing page ends collection with its result, and for All and PageRange the pages
        /// already checked are attached to the input-check error data.
        /// </summary>
        public EnumGetPrintTragetResult GetPrintTraget(
            string sDataFolder,
            EnumPrintDataUnit ePrintDataUnit,
            EnumPrintDataType ePrintDataType,
            string sPageRage,
            string sRowRage,
            bool bIsFiltered,
            List<int> oVisibleRowNumbers,
            out PrintTargetInfo oPrintTargetInfo,
            out string sError,
            out InputData.InputCheckErrorData oInputCheckErrorData,
            bool bRealtimePreview = false)
        {
            // The target starts empty and records the data folder it was read from. A data unit
            // not listed in the switch returns OK with a total of zero.
            oPrintTargetInfo = new PrintTargetInfo(sDataFolder);
            sError = string.Empty;
            EnumGetPrintTragetResult eResult;
            int nTotalNumber;
            List<PrintTargetRowInfo> oTargetRowInfos;

            List<int> lstPage = new List<int>();

            oInputCheckErrorData = null;
            switch (ePrintDataUnit)
            {
                case EnumPrintDataUnit.All:
                    // All visits every page from 1 to TotalPageNumber. For three pages with
                    // quantities 2, 0 and 5, Pages holds pages 1 and 3 and TotalPrintNumber is 7.
                    for (int nPage = 1; nPage <= MLPrint.Manager.Input.TotalPageNumber; nPage++)
                    {
                        eResult = GetPrintTargetPage(sDataFolder, nPage, ePrintDataUnit, ePrintDataType, sRowRage, bIsFiltered, oVisibleRowNumbers, out nTotalNumber, out oTargetRowInfos, out sError, out oInputCheckErrorData);
                        if (eResult != EnumGetPrintTragetResult.OK)
                        {
                            if (oInputCheckErrorData != null)
                            {
                                // lstPage holds only the pages that passed before this one, so the
                                // error handler knows which pages were already checked.
                                oInputCheckErrorData.CheckedPage = lstPage;
                            }

                            return eResult;
                        }
                        if (nTotalNumber > 0)
                        {
                            oPrintTargetInfo.TotalPrintNumber += nTotalNumber;
                            oPrintTargetInfo.Pages.Add(new PrintTargetPageInfo(nPage, oTargetRowInfos, nTotalNumber));
                        }

                        lstPage.Add(nPage);
                    }
                    break;
                case EnumPrintDataUnit.CurrentPage:
                    {
                        // CurrentPage and RowRange read only the current input page and do not
                        // attach a checked-page list to the error data.
                        int nPage = MLPrint.Manager.Input.CurrentPageNumber;
                        eResult = GetPrintTargetPage(sDataFolder, nPage, ePrintDataUnit, ePrintDataType, sRowRage, bIsFiltered, oVisibleRowNumbers, out nTotalNumber, out oTargetRowInfos, out sError, out oInputCheckErrorData);
                        if (eResult != EnumGetPrintTragetResult.OK)
                        {
                            return eResult;
                        }
                        if (nTotalNumber > 0)
                        {
                            oPrintTargetInfo.TotalPrintNumber += nTotalNumber;
                            oPrintTargetInfo.Pages.Add(new PrintTargetPageInfo(nPage, oTargetRowInfos, nTotalNumber));
                        }
                    }
                    break;
                case EnumPrintDataUnit.PageRange:
                    {
                        // The range units require IsCreateUIElement. Without it they fail with a
                        // range-selection message and read no page.
                        if (!MLPrint.Manager.App.IsCreateUIElement)
                        {
                            sError = MessageBoxText.PrintTargetPageRangeSelected;
                            return EnumGetPrintTragetResult.GetPrintNumberError;
                        }

                        // Pages are visited in the order ParsePageString returns them. If that
                        // list repeats a page, the page is read and counted again.
                        int[] arPage = LibString.ParsePageString(sPageRage);
                        foreach (int nPage in arPage)
                        {
                            eResult = GetPrintTargetPage(sDataFolder, nPage, ePrintDataUnit, ePrintDataType, sRowRage, bIsFiltered, oVisibleRowNumbers, out nTotalNumber, out oTargetRowInfos, out sError, out oInputCheckErrorData);
                            if (eResult != EnumGetPrintTragetResult.OK)
                            {
                                if (oInputCheckErrorData != null)
                                {
                                    oInputCheckErrorData.CheckedPage = lstPage;
                                }

                                return eResult;
                            }
                            if (nTotalNumber > 0)
                            {
                                oPrintTargetInfo.TotalPrintNumber += nTotalNumber;
                                oPrintTargetInfo.Pages.Add(new PrintTargetPageInfo(nPage, oTargetRowInfos, nTotalNumber));
                            }

                            lstPage.Add(nPage);
                        }
                    }
                    break;
                case EnumPrintDataUnit.RowRange:
                    {
                        if (!MLPrint.Manager.App.IsCreateUIElement)
                        {
                            sError = MessageBoxText.PrintTargetRowRangeSelected;
                            return EnumGetPrintTragetResult.GetPrintNumberError;
                        }

                        int nPage = MLPrint.Manager.Input.CurrentPageNumber;
                        // Only the row-range path forwards bRealtimePreview. The row range itself
                        // is applied inside GetPrintTargetPage.
                        eResult = GetPrintTargetPage(sDataFolder, nPage, ePrintDataUnit, ePrintDataType, sRowRage, bIsFiltered, oVisibleRowNumbers, out nTotalNumber, out oTargetRowInfos, out sError, out oInputCheckErrorData, bRealtimePreview);
                        if (eResult != EnumGetPrintTragetResult.OK)
                        {
                            return eResult;
                        }
                        if (nTotalNumber > 0)
                        {
                            oPrintTargetInfo.TotalPrintNumber += nTotalNumber;
                            oPrintTargetInfo.Pages.Add(new PrintTargetPageInfo(nPage, oTargetRowInfos, nTotalNumber));
                        }
                    }
                    break;
            }

            return EnumGetPrintTragetResult.OK;
        }

        /// <summary>
        /// Computes one page's print quantity from its saved input data. The quantity comes from
        /// the print-number field directly or from its expression. It counts only after the page or
        /// row passes CheckInputData. Header-only layouts add one quantity per page and list no
        /// rows; row layouts add a quantity per eligible row and list each counted row in
        /// oTargetRowInfos.
        /// </summary>
        public EnumGetPrintTragetResult GetPrintTargetPage(
            string sDataFolder,
            int nPage,
            EnumPrintDataUnit ePrintDataUnit,
            EnumPrintDataType ePrintDataType,
            string sRowRage,
            bool bIsFiltered,
            List<int> oVisibleRowNumbers,
            out int nTotalNumber,
            out List<PrintTargetRowInfo> oTargetRowInfos,
            out string sError,
            out InputData.InputCheckErrorData oInputCheckErrorData,
            bool bRealtimePreview = false)
        {
            nTotalNumber = 0;
            oTargetRowInfos = new List<PrintTargetRowInfo>();
            sError = string.Empty;
            Common.Input.Data.Input oInputErrorObject = null;
            oInputCheckErrorData = null;

            // 印刷数入力対象取得
            Common.Input.Data.Input oPrintNumberObject = MLPrint.Manager.Input.GetInputObjects().GetPrintNumberObject();
            // Without a print-number input object no quantity can be determined, so the page fails
            // as a target error.
            if (oPrintNumberObject == null)
            {
                sError = MessageBoxText.PrintTargetError;
                return EnumGetPrintTragetResult.GetPrintNumberError;
            }

            SortedList<string, InputData.FieldInfo> oFieldInfos = MLPrint.Manager.Input.FieldInfos;
            int nHeaderFieldIndex;
            int nRowFieldIndex;
            // The nRowFieldIndex reported by ParseFieldInfos chooses the branch below: zero means
            // the page is handled as header-only.
            Common.Input.Library.ParseFieldInfos(oFieldInfos, out nHeaderFieldIndex, out nRowFieldIndex);

            // データファイル指定チェック
            if (!oFieldInfos.ContainsKey(oPrintNumberObject.ObjectID) || (oFieldInfos[oPrintNumberObject.ObjectID].IsRow != oPrintNumberObject.IsRow))
            {
                // The print-number object must be in the field list with the same header or row
                // kind. Otherwise its value cannot be located in the saved page data.
                sError = MessageBoxText.PrintTargetError;
                return EnumGetPrintTragetResult.GetPrintNumberError;
            }

            // The field index found here locates the quantity in both header and row value lists.
            int nPrintNumberFieldIndex = oFieldInfos[oPrintNumberObject.ObjectID].FieldIndex;
            // All input objects are fetched once and reused for every expression evaluation on
            // this page.
            List<Common.Input.Data.Input> lstObjects = MLPrint.Manager.Input.GetInputItems(EnumGetInputItemsMask.All);

            // 現ページの入力データ
            InputData.PageInfo oInputPageInfo;
            try
            {
                // Any exception while loading the page file is reported as a target error instead
                // of being propagated.
                MLPrint.Manager.Input.LoadPageInfoFile(sDataFolder, nPage, oFieldInfos, out oInputPageInfo);
            }
            catch
            {
                sError = MessageBoxText.PrintTargetError;
                return EnumGetPrintTragetResult.GetPrintNumberError;
            }

            // The version check result is passed to MLCalculateInput so expressions are evaluated
            // for the file's format.
            bool bIsMLFileVersion6Layout = MLPrint.Manager.File.IsMLFileVersionAtLeast(6, EnumMLFileFormat.MLV6);

            // Header-only branch: a row print-number object cannot be used here. The page's
            // executed flag filters by data type: All always qualifies, RePrint only executed
            // pages, NoPrint only pages not yet executed.
            if (nRowFieldIndex == 0)
            {
                // 帳票指定なら
                if (oPrintNumberObject.IsRow)
                {
                    sError = MessageBoxText.PrintTargetError;
                    return EnumGetPrintTragetResult.GetPrintNumberError;
                }

                if ((ePrintDataType == EnumPrintDataType.All)
                    || (ePrintDataType == EnumPrintDataType.RePrint && oInputPageInfo.HeaderValues.IsPrintExecuted)
                    || (ePrintDataType == EnumPrintDataType.NoPrint && !oInputPageInfo.HeaderValues.IsPrintExecuted))
                {
                    // 帳票指定で処理済、未処理のチェックをしないといけない
                    if (!oPrintNumberObject.IsUsingPrintNumberSettings)
                    {
                        // 直入力の場合
                        int nPrintQuantity;
                        // Direct entry: the header value is parsed, and only a quantity above zero
                        // is checked and counted. A header value of 3 adds 3 to the total and no
                        // row entry.
                        Common.Input.Library.TryParsePrintQuantity(oInputPageInfo.HeaderValues.Values[nPrintNumberFieldIndex], out nPrintQuantity);
                        DateTime oBaseDateTime;
                        DateTime oSystemDateTime;
                        MLPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out oBaseDateTime, out oSystemDateTime);
                        if (nPrintQuantity > 0)
                        {
                            // The page is validated with row arguments 1 and 0. A failure records
                            // the page with row -1 in the error data and stops collection.
                            if (!MLPrint.Manager.Input.CheckInputData(MLPrint.Manager.File.MLFile, MLPrint.Manager.File.GlobalFile, oFieldInfos, oInputPageInfo, 1, oBaseDateTime, 0, out sError, out oInputErrorObject, out string sCheckBarcodeError))
                            {
                                oInputCheckErrorData = new InputData.InputCheckErrorData(nPage, -1, oInputErrorObject);
                                return EnumGetPrintTragetResult.CheckInputDataError;
                            }

                            nTotalNumber += nPrintQuantity;
                        }
                    }
                    else
                    {
                        // 計算式に計算不能な文字列がないかチェック
                        ArrayOfInputValueItem lstInputValue = new ArrayOfInputValueItem();
                        // Expression path: every input object must be a header object and
                        // contributes its header value. A row object aborts the page as a target
                        // error.
                        foreach (Common.Input.Data.Input oLayoutInputObject in lstObjects)
                        {
                            string sInputValue;
                            if (!oLayoutInputObject.IsRow)
                            {
                                // 帳票
                                int nFieldIndex = oFieldInfos[oLayoutInputObject.ObjectID].FieldIndex;
                                sInputValue = oInputPageInfo.HeaderValues.Values[nFieldIndex];
                            }
                            else
                            {
                                sError = MessageBoxText.PrintTargetError;
                                return EnumGetPrintTragetResult.GetPrintNumberError;
                            }

                            lstInputValue.Add(new InputValueItem(oLayoutInputObject.ObjectID, sInputValue, oLayoutInputObject.InputMaxLength));
                        }

                        // The calculator receives the expression, every input object and the
                        // file's code page name.
                        MLCalculateInput oCalculator = new MLCalculateInput(oPrintNumberObject.PrintNumberSettings.Expression, lstObjects, MLPrint.Manager.File.CodePageName, bIsMLFileVersion6Layout);

                        // 印刷数計算が変数関数に依存しなければ入力チェック不要
                        if (oPrintNumberObject.PrintNumberSettings.CanCalculatePrintNumber(oPrintNumberObject.ObjectID, lstInputValue, MLPrint.Manager.File.CodePageName))
                        {
                            // The expression is evaluated only when CanCalculatePrintNumber allows
                            // it. A result that cannot be calculated or parsed adds nothing and is
                            // not an error.
                            if (oCalculator.Run(lstInputValue, false, true, out string sResult, out sError))
                            {
                                int nPrintQuantity;
                                if (Common.Input.Library.TryParsePrintQuantity(sResult, out nPrintQuantity))
                                {
                                    // Results outside 1..999999 are skipped: 0 or 1000000 add
                                    // nothing, while 250 adds 250 once the input check passes.
                                    if (1 <= nPrintQuantity && nPrintQuantity <= 999999 && nPrintQuantity > 0)
                                    {
                                        DateTime oBaseDateTime;
                                        DateTime oSystemDateTime;
                                        MLPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out oBaseDateTime, out oSystemDateTime);
                                        if (!MLPrint.Manager.Input.CheckInputData(MLPrint.Manager.File.MLFile, MLPrint.Manager.File.GlobalFile, oFieldInfos, oInputPageInfo, 1, oBaseDateTime, 0, out sError, out oInputErrorObject, out string sCheckBarcodeError))
                                        {
                                            oInputCheckErrorData = new InputData.InputCheckErrorData(nPage, -1, oInputErrorObject);
                                            return EnumGetPrintTragetResult.CheckInputDataError;
                                        }

                                        nTotalNumber += nPrintQuantity;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Row branch: for RowRange, the parsed row numbers form the set of allowed rows.
                List<int> lstRowRange = new List<int>();
                if (ePrintDataUnit == EnumPrintDataUnit.RowRange)
                {
                    int[] arPage = LibString.ParsePageString(sRowRage);
                    foreach (int nPage2 in arPage)
                    {
                        lstRowRange.Add(nPage2);
                    }
                }

                // Realtime preview of a page that has no rows yet treats it as a single row 1, and
                // only for data type All. The quantity then comes from header values alone.
                if (bRealtimePreview && oInputPageInfo.RowValues.Count == 0)
                {
                    int nRowIndex = 1;

                    if (ePrintDataType == EnumPrintDataType.All)
                    {
                        // Direct entry reads the header value only for a header print-number
                        // object. A row print-number object leaves the quantity at 0, so nothing
                        // is added.
                        if (!oPrintNumberObject.IsUsingPrintNumberSettings)
                        {
                            int nPrintQuantity_RealtimeEdit = 0;

                            // 直入力の場合
                            if (!oPrintNumberObject.IsRow)
                            {
                                Common.Input.Library.TryParsePrintQuantity(oInputPageInfo.HeaderValues.Values[nPrintNumberFieldIndex], out nPrintQuantity_RealtimeEdit);
                            }

                            if (nPrintQuantity_RealtimeEdit > 0)
                            {
                                DateTime oBaseDateTime;
                                DateTime oSystemDateTime;
                                MLPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out oBaseDateTime, out oSystemDateTime);
                                if (!MLPrint.Manager.Input.CheckInputData(MLPrint.Manager.File.MLFile, MLPrint.Manager.File.GlobalFile, oFieldInfos, oInputPageInfo, nRowIndex, oBaseDateTime, nRowIndex, out sError, out oInputErrorObject, out string sCheckBarcodeError))
                                {
                                    oInputCheckErrorData = new InputData.InputCheckErrorData(nPage, nRowIndex, oInputErrorObject);
                                    return EnumGetPrintTragetResult.CheckInputDataError;
                                }

                                oTargetRowInfos.Add(new PrintTargetRowInfo(nRowIndex, nPrintQuantity_RealtimeEdit));

                                nTotalNumber += nPrintQuantity_RealtimeEdit;
                            }
                        }
                        else
                        {
                            // 計算式に計算不能な文字列がないかチェック
                            ArrayOfInputValueItem lstInputValue = new ArrayOfInputValueItem();
                            // Only header objects contribute values here. Row objects are skipped
                            // instead of failing, since the page has no row data to read.
                            foreach (Common.Input.Data.Input oLayoutInputObject in lstObjects)
                            {
                                string sInputValue;
                                if (!oLayoutInputObject.IsRow)
                                {
                                    // 帳票
                                    int nFieldIndex = oFieldInfos[oLayoutInputObject.ObjectID].FieldIndex;
                                    sInputValue = oInputPageInfo.HeaderValues.Values[nFieldIndex];

                                    lstInputValue.Add(new InputValueItem(oLayoutInputObject.ObjectID, sInputValue, oLayoutInputObject.InputMaxLength));
                                }
                            }

                            MLCalculateInput oCalculator = new MLCalculateInput(oPrintNumberObject.PrintNumberSettings.Expression, lstObjects, MLPrint.Manager.File.CodePageName, bIsMLFileVersion6Layout);
                            // 印刷数計算が変数関数に依存しなければ入力チェック不要
                            if (oPrintNumberObject.PrintNumberSettings.CanCalculatePrintNumber(oPrintNumberObject.ObjectID, lstInputValue, MLPrint.Manager.File.CodePageName))
                            {
                                if (oCalculator.Run(lstInputValue, false, true, out string sResult, out sError))
                                {
                                    int nPrintQuantity;
                                    if (Common.Input.Library.TryParsePrintQuantity(sResult, out nPrintQuantity))
                                    {
                                        if (1 <= nPrintQuantity && nPrintQuantity <= 999999 && nPrintQuantity > 0)
                                        {
                                            DateTime oBaseDateTime;
                                            DateTime oSystemDateTime;
                                            MLPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out oBaseDateTime, out oSystemDateTime);
                                            if (!MLPrint.Manager.Input.CheckInputData(MLPrint.Manager.File.MLFile, MLPrint.Manager.File.GlobalFile, oFieldInfos, oInputPageInfo, nRowIndex, oBaseDateTime, nRowIndex, out sError, out oInputErrorObject, out string sCheckBarcodeError))
                                            {
                                                oInputCheckErrorData = new InputData.InputCheckErrorData(nPage, nRowIndex, oInputErrorObject);
                                                return EnumGetPrintTragetResult.CheckInputDataError;
                                            }

                                            oTargetRowInfos.Add(new PrintTargetRowInfo(nRowIndex, nPrintQuantity));

                                            nTotalNumber += nPrintQuantity;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Row numbers are 1-based while RowValues is 0-based, hence the -1 indexing.
                    // lstCheckedRow collects the rows that passed the input check and is attached
                    // to the error data on failure.
                    List<int> lstCheckedRow = new List<int>();
                    // 行指定なら
                    for (int nRowIndex = 1; nRowIndex <= oInputPageInfo.RowValues.Count; nRowIndex++)
                    {
                        // CurrentPage drops filtered-out rows. RowRange drops rows outside the
                        // range, then filtered-out rows. All and PageRange keep every row.
                        if (ePrintDataUnit == EnumPrintDataUnit.CurrentPage)
                        {
                            if (bIsFiltered && !oVisibleRowNumbers.Contains(nRowIndex))
                            {
                                continue;
                            }
                        }
                        else if (ePrintDataUnit == EnumPrintDataUnit.RowRange)
                        {
                            if (!lstRowRange.Contains(nRowIndex))
                            {
                                continue;
                            }
                            if (bIsFiltered && !oVisibleRowNumbers.Contains(nRowIndex))
                            {
                                continue;
                            }
                        }

                        // Each row's own executed flag selects it by data type, just as the header
                        // flag does in the header-only branch.
                        if ((ePrintDataType == EnumPrintDataType.All)
                            || (ePrintDataType == EnumPrintDataType.RePrint && oInputPageInfo.RowValues[nRowIndex - 1].IsPrintExecuted)
                            || (ePrintDataType == EnumPrintDataType.NoPrint && !oInputPageInfo.RowValues[nRowIndex - 1].IsPrintExecuted))
                        {
                            if (!oPrintNumberObject.IsUsingPrintNumberSettings)
                            {
                                int nPrintQuantity;
                                // A header print-number object gives every row the same quantity:
                                // header 2 with three eligible, non-blank rows totals 6. A row
                                // print-number object reads each row's own field.
                                if (!oPrintNumberObject.IsRow)
                                {
                                    // 直入力の帳票の値をセット
                                    nPrintQuantity = 0;
                                    Common.Input.Library.TryParsePrintQuantity(oInputPageInfo.HeaderValues.Values[nPrintNumberFieldIndex], out nPrintQuantity);
                                }
                                else
                                {
                                    // 直入力の行の値をセット
                                    nPrintQuantity = 0;
                                    // A row value that does not parse, or parses to zero or less,
                                    // skips the row without an input check.
                                    Common.Input.Library.TryParsePrintQuantity(oInputPageInfo.RowValues[nRowIndex - 1].Values[nPrintNumberFieldIndex], out nPrintQuantity);
                                }

                                if (nPrintQuantity > 0)
                                {
                                    DateTime oBaseDateTime;
                                    DateTime oSystemDateTime;
                                    MLPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out oBaseDateTime, out oSystemDateTime);
                                    if (!MLPrint.Manager.Input.CheckInputData(MLPrint.Manager.File.MLFile, MLPrint.Manager.File.GlobalFile, oFieldInfos, oInputPageInfo, nRowIndex, oBaseDateTime, nRowIndex, out sError, out oInputErrorObject, out string sCheckBarcodeError))
                                    {
                                        oInputCheckErrorData = new InputData.InputCheckErrorData(nPage, nRowIndex, oInputErrorObject);
                                        oInputCheckErrorData.CheckedRow = lstCheckedRow;
                                        return EnumGetPrintTragetResult.CheckInputDataError;
                                    }
                                    lstCheckedRow.Add(nRowIndex);

                                    // The row counts only if IsPrintTargetRow accepts it. The
                                    // input check has already run, so a blank row is still
                                    // validated and recorded as checked.
                                    if (IsPrintTargetRow(nRowIndex - 1, oPrintNumberObject, oFieldInfos, oInputPageInfo))
                                    {
                                        oTargetRowInfos.Add(new PrintTargetRowInfo(nRowIndex, nPrintQuantity));

                                        nTotalNumber += nPrintQuantity;
                                    }
                                }
                            }
                            else
                            {
                                // 計算式に計算不能な文字列がないかチェック
                                ArrayOfInputValueItem lstInputValue = new ArrayOfInputValueItem();
                                // For each row, the expression sees header values for header
                                // objects and this row's values for row objects.
                                foreach (Common.Input.Data.Input oLayoutInputObject in lstObjects)
                                {
                                    string sInputValue;
                                    if (!oLayoutInputObject.IsRow)
                                    {
                                        // 帳票
                                        int nFieldIndex = oFieldInfos[oLayoutInputObject.ObjectID].FieldIndex;
                                        sInputValue = oInputPageInfo.HeaderValues.Values[nFieldIndex];
                                    }
                                    else
                                    {
                                        // 行
                                        int nFieldIndex = oFieldInfos[oLayoutInputObject.ObjectID].FieldIndex;
                                        sInputValue = oInputPageInfo.RowValues[nRowIndex - 1].Values[nFieldIndex];
                                    }

                                    lstInputValue.Add(new InputValueItem(oLayoutInputObject.ObjectID, sInputValue, oLayoutInputObject.InputMaxLength));
                                }

                                // A new calculator is built per row from the same expression and
                                // objects; only the value list changes between rows.
                                MLCalculateInput oCalculator = new MLCalculateInput(oPrintNumberObject.PrintNumberSettings.Expression, lstObjects, MLPrint.Manager.File.CodePageName, bIsMLFileVersion6Layout);
                                // 印刷数計算が変数関数に依存しなければ入力チェック不要
                                if (oPrintNumberObject.PrintNumberSettings.CanCalculatePrintNumber(oPrintNumberObject.ObjectID, lstInputValue, MLPrint.Manager.File.CodePageName))
                                {
                                    if (oCalculator.Run(lstInputValue, false, true, out string sResult, out sError))
                                    {
                                        int nPrintQuantity;
                                        if (Common.Input.Library.TryParsePrintQuantity(sResult, out nPrintQuantity))
                                        {
                                            if (1 <= nPrintQuantity && nPrintQuantity <= 999999 && nPrintQuantity > 0)
                                            {
                                                DateTime oBaseDateTime;
                                                DateTime oSystemDateTime;
                                                MLPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out oBaseDateTime, out oSystemDateTime);
                                                if (!MLPrint.Manager.Input.CheckInputData(MLPrint.Manager.File.MLFile, MLPrint.Manager.File.GlobalFile, oFieldInfos, oInputPageInfo, nRowIndex, oBaseDateTime, nRowIndex, out sError, out oInputErrorObject, out string sCheckBarcodeError))
                                                {
                                                    oInputCheckErrorData = new InputData.InputCheckErrorData(nPage, nRowIndex, oInputErrorObject);
                                                    oInputCheckErrorData.CheckedRow = lstCheckedRow;
                                                    return EnumGetPrintTragetResult.CheckInputDataError;
                                                }
                                                lstCheckedRow.Add(nRowIndex);

                                                if (IsPrintTargetRow(nRowIndex - 1, oPrintNumberObject, oFieldInfos, oInputPageInfo))
                                                {
                                                    oTargetRowInfos.Add(new PrintTargetRowInfo(nRowIndex, nPrintQuantity));

                                                    nTotalNumber += nPrintQuantity;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return EnumGetPrintTragetResult.OK;
        }

        /// <summary>
        /// Decides whether a row contributes when the quantity does not come from the row itself. A
        /// row print-number object accepts every row, and so does a layout without row fields.
        /// Otherwise the row must exist and have at least one row field that is neither empty nor
        /// all spaces. Fields '' and '  ' reject the row; ' A ' accepts it.
        /// </summary>
        private bool IsPrintTargetRow(int RowIndex, Common.Input.Data.Input PrintNumberObject, SortedList<string, InputData.FieldInfo> FieldInfos, InputData.PageInfo oPageInfo)
        {
            if (PrintNumberObject.IsRow)
            {
                return true;
            }

            //ヘッダー・計算式利用
            IEnumerable<int> oRowFieldIndex = FieldInfos.Where(oFieldInfo => oFieldInfo.Value.IsRow).Select(oFieldInfo => oFieldInfo.Value.FieldIndex);
            if (oRowFieldIndex == null || oRowFieldIndex.Count() < 1)
            {
                return true;
            }
            if (oPageInfo.RowValues == null || oPageInfo.RowValues.Count < RowIndex + 1)
            {
                return false;
            }
            if (oPageInfo.RowValues[RowIndex] == null)
            {
                return false;
            }

            // Spaces are removed only for the blank test; the values themselves are only counted.
            IEnumerable<string> values = oRowFieldIndex
                .Where(nRowFieldIndex => !string.IsNullOrEmpty(oPageInfo.RowValues[RowIndex].Values[nRowFieldIndex]) && !string.IsNullOrEmpty(oPageInfo.RowValues[RowIndex].Values[nRowFieldIndex].Replace(" ", "")))
                .Select(nRowFieldIndex => oPageInfo.RowValues[RowIndex].Values[nRowFieldIndex]);

            if (values == null || values.Count() < 1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Resets input-error marks, first on the current page and then on the listed pages in a
        /// data folder. For each page it loads the page file, sets every header and row error mark
        /// to '0' and saves it back. The loop stops at the first page that has neither check file,
        /// leaving later pages untouched.
        /// </summary>
        public void ClearInputCheckError(string sDataFolder, List<int> lstPage)
        {
            MLPrint.Manager.Input.ClearCurrentPageInfoInputCheckError();

            if (!string.IsNullOrEmpty(sDataFolder) && lstPage != null && lstPage.Count > 0)
            {
                int nPage;
                for (int i = 0; i < lstPage.Count; i++)
                {
                    nPage = lstPage[i];

                    bool bHeaderFile = false;
                    // The two file names are built from the page number, so page 4 looks for
                    // InputCheckHeader_4.csv and InputCheckRow_4.csv.
                    if (System.IO.File.Exists(Path.Combine(sDataFolder, string.Format("InputCheckHeader_{0}.csv", nPage))))
                    {
                        bHeaderFile = true;
                    }
                    bool bRowFile = false;
                    if (System.IO.File.Exists(Path.Combine(sDataFolder, string.Format("InputCheckRow_{0}.csv", nPage))))
                    {
                        bRowFile = true;
                    }

                    if (!bHeaderFile && !bRowFile)
                    {
                        break;
                    }

                    InputData.PageInfo oPageInfo;
                    MLPrint.Manager.Input.LoadPageInfoFile(sDataFolder, nPage, MLPrint.Manager.Input.FieldInfos, out oPageInfo);
                    if (oPageInfo != null)
                    {
                        if (oPageInfo.HeaderValues.HasInputErrors.Count > 0)
                        {
                            for (int j = 0; j < oPageInfo.HeaderValues.HasInputErrors.Count; j++)
                            {
                                oPageInfo.HeaderValues.HasInputErrors[j] = "0";
                            }
                        }
                        foreach (InputData.RowValueItem oRowValueItem in oPageInfo.RowValues)
                        {
                            if (oRowValueItem.HasInputErrors.Count > 0)
                            {
                                for (int j = 0; j < oRowValueItem.HasInputErrors.Count; j++)
                                {
                                    oRowValueItem.HasInputErrors[j] = "0";
                                }
                            }
                        }
                    }
                    // Because the loop breaks when neither file exists, the flag passed here is
                    // always true.
                    MLPrint.Manager.Input.SavePageInfoFile(sDataFolder, nPage, MLPrint.Manager.Input.FieldInfos, oPageInfo, bHeaderFile || bRowFile);
                }
            }
        }

        /// <summary>
        /// The single place where the running state changes. It also toggles the status bar
        /// progress bar and raises PrintStatusChanged for any listeners.
        /// </summary>
        private void UpdatePrintStatus(bool bIsRun)
        {
            MLPrint.Manager.Window.StatusBarViewModel.IsProgressBarVisible = bIsRun;
            m_bIsRun = bIsRun;
            if (PrintStatusChanged != null)
            {
                PrintStatusChanged();
            }
        }

        /// <summary>
        /// The worker is a background thread, so it does not keep the process alive. It uses the
        /// STA apartment, matching the ReleaseUIElementOnBackgroundSTA call after each job.
        /// </summary>
        private void CreatePrintThread()
        {
            // 印刷実行スレッドを起動する
            m_oPrintThread = new Thread(new ThreadStart(DoWork));
            m_oPrintThread.IsBackground = true;
            m_oPrintThread.SetApartmentState(ApartmentState.STA);
            m_oPrintThread.Start();
        }

        /// <summary>
        /// The folder is created only once. Later calls reuse the same path and leave sError empty.
        /// </summary>
        private void SetCloudPrintPrintedFolder(out string sError)
        {
            sError = string.Empty;

            if (string.IsNullOrEmpty(m_sCloudPrintPrintedFolder))
            {
                m_sCloudPrintPrintedFolder = Common.File.Library.GetNewTempFolder();
                Common.File.Library.CreateFolder(m_sCloudPrintPrintedFolder, out sError);
            }
        }

        /// <summary>
        /// Worker loop: it waits for a pulse, runs the queued LayoutArgs or SortArgs job and posts
        /// a PrintResult to the UI dispatcher. Exceptions from the print are caught into
        /// PrintResult.Exception. The finally posts the result, clears m_oPrintThreadArg and
        /// releases UI elements held on this thread. Any other argument type, including null,
        /// throws InvalidOperationException.
        /// </summary>
        private void DoWork()
        {
            // Culture and UI culture are copied from the UI thread, so formatting and messages on
            // this thread match the UI.
            Thread.CurrentThread.CurrentCulture = System.Windows.Application.Current.Dispatcher.Thread.CurrentCulture;
            Thread.CurrentThread.CurrentUICulture = System.Windows.Application.Current.Dispatcher.Thread.CurrentUICulture;

            while (true)
            {
                // Wait releases the monitor until a print entry point pulses, then reacquires it.
                // The nested lock re-enters on the same thread, since Monitor locks are reentrant.
                Monitor.Enter(m_oLockObject);
                Monitor.Wait(m_oLockObject);

                lock (m_oLockObject)
                {
                    EnumResult eResult;
                    PrintResult oPrintResult = new PrintResult();

                    // The trial flag starts from the application's edition for each job. It is
                    // cleared for local destinations when the trial edition is ignored.
                    bool isTrialEdition = MLPrint.Manager.App.IsTrialEdition;

                    if (m_oPrintThreadArg is LayoutArgs)
                    {
                        LayoutArgs oArgs = m_oPrintThreadArg as LayoutArgs;

                        try
                        {
                            // Same driver setup as the auto print, but taken from the job's
                            // captured file instead of the manager's current file.
                            MLPrint.Manager.Printer.EnablePrinterDriver = oArgs.MLFile.DesignSettings.DeviceType != EnumDeviceType.TelriviaPrinter;

                            // ラベル印刷時 印刷機能切替未対応
                            if (
                                oArgs.MLFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter &&
                                MLPrint.Manager.Printer.Printers.PrinterInfo(oArgs.MLFile.DefaultPrinter) == null)
                            {
                                //印刷機能未切り替え
                                if (!MLPrint.Manager.Printer.HasEnablePrinterDriver(oArgs.MLFile.DesignSettings.ColorPrinterSettings.DriverName))
                                {
                                    // With no enabled driver, continue skips the print. The
                                    // finally still posts the initial, empty PrintResult and
                                    // clears the argument.
                                    continue;
                                }

                                //シート幅・高
                                IntSize size;

                                size = new IntSize()
                                {
                                    Width = Common.Design.Library.MmToDot(oArgs.MLFile.DesignSettings.PrinterDpm, oArgs.MLFile.DesignSettings.SheetSettings.SheetWidth),
                                    Height = Common.Design.Library.MmToDot(oArgs.MLFile.DesignSettings.PrinterDpm, oArgs.MLFile.DesignSettings.SheetSettings.SheetHeight)
                                };

                                MLPrint.Manager.Printer.SetNotFoundPrinterDriver(oArgs.MLFile.DefaultPrinter, oArgs.MLFile.DesignSettings.PrinterDpm, size);
                            }

                            // 印刷
                            //印刷先選択に合わせてプリンター名を取得
                            string sFAXPrinterName;
                            // The printer key is the design's PrinterModel for the device type
                            // that turns the driver flag off, and the file's default printer
                            // otherwise.
                            if (oArgs.MLFile.DesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
                            {
                                sFAXPrinterName = oArgs.MLFile.DesignSettings.PrinterModel;
                            }
                            else
                            {
                                sFAXPrinterName = oArgs.MLFile.DefaultPrinter;
                            }

                            DateTime oBaseDateTime;
                            DateTime oSystemDateTime;
                            MLPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out oBaseDateTime, out oSystemDateTime);
                            // File output chosen in the dialog is passed as the output-file flag,
                            // together with its path.
                            bool bCloudPagePrint = oArgs.Param.IsOutputFile;
                            bool bDetachPrintingInfo = false;
                            MLFileSettings oSettings = null;
                            // Detached printing information is used only for files that pass this
                            // version check and whose print settings enable it.
                            if (oArgs.MLFile.IsFileVersionAtLeast(1, EnumMLFileFormat.MLV6, false))
                            {
                                // 印刷情報を分離する場合にはファイルで保持する
                                bDetachPrintingInfo = oArgs.MLFile.InputSettings.PrintOperationSettings.PrintSettings.DetachPrintingInfo;
                                if (bDetachPrintingInfo)
                                {
                                    oSettings = MLPrint.Manager.File.GetMLFileSettings(oArgs.MLFile, oArgs.FilePath, out bool bIsReferBaseFile);
                                }
                            }

                            if (oArgs.MLFile.PrintDestination == EnumPrintDestination.LocalPrinter && MLPrint.Manager.App.IsIgnoreTrialEdition)
                            {
                                //トライアル版ではエラーを表示しない
                                isTrialEdition = false;
                            }

                            Common.Print.PrintLayout oPrintLayout = new Common.Print.PrintLayout(
                                    oCancelToken: oArgs.CancelToken,
                                    sLayoutPath: oArgs.FilePath,
                                    oLayoutStream: oArgs.LayoutStream,
                                    oLayoutFile: oArgs.MLFile,
                                    oFieldInfos: oArgs.FieldInfos,
                                    oPrintTargetInfo: oArgs.PrintTargetInfo,
                                    dtBaseTime: oBaseDateTime,
                                    dtSystemTime: oSystemDateTime,
                                    bDetachPrintingInfo: bDetachPrintingInfo,
                                    oMLFileSettings: bDetachPrintingInfo ?
                                            oSettings : null,
                                    sPrinterName: oArgs.Param.PrinterName,
                                    oPrinter: MLPrint.Manager.Printer.Printers[sFAXPrinterName],
                                    bIsOutputFile: bCloudPagePrint,
                                    sOutputFilePath: oArgs.Param.OutputFilePath,
                                    bPreview: false,
                                    bIsTrial: isTrialEdition,
                                    bIsShownSampleCaption: false,
                                    sCloudPrinterName: oArgs.Param.CloudPrinterName,
                                    sCloudPrinterDeviceName: oArgs.Param.CloudPrinterDeviceName,
                                    nCloudPrinterDeviceID: oArgs.Param.CloudPrinterDeviceID,
                                    ePrintDestination: oArgs.Param.PrintDestination,
                                    sCloudPrinterGroupName: oArgs.Param.CloudPrinterGroupName,
                                    sCloudPrinterGroupFilter: oArgs.Param.CloudPrinterGroupFilter,
                                    sCloudPrinterThreadId: MLPrint.Manager.App.GetSasThreadIDPrefix() + MLPrint.Manager.App.SasPrintThreadIDCharacter,
                                    sCloudPrinterGroupId: oArgs.Param.CloudPrinterGroupID,
                                    bAutoPrint: false,
                                    bIsCloudPrintTestPrintName: false,
                                    bIsPrintReadOnlyAccess: false);

                            // Runs with the job's cancel token, so PrintCancel can stop it.
                            // bAutoPrint is false and read-only access is off.
                            eResult = oPrintLayout.Run();

                            // The printer names go into the result so that PrintThreadCompleted
                            // can cancel leftover jobs on the same printer.
                            oPrintResult = new PrintResult()
                            {
                                Result = eResult,
                                NewDataFolder = oPrintLayout.NewDataFolder,
                                PrinterName = oArgs.Param.PrinterName,
                                CloudPrinterName = oArgs.Param.CloudPrinterName,
                            };

                            // 採番情報をファイルに記録する
                            if ((eResult == EnumResult.OK) && bDetachPrintingInfo && oSettings != null)
                            {
                                // After a successful print, the counter items are rebuilt from the
                                // layout's folder, and the settings object becomes the file
                                // manager's current MLFileSettings.
                                string sOutputFolder;
                                var oGlobalInformationFile = MLPrint.Manager.File.GlobalFile;
                                sOutputFolder = Path.GetDirectoryName(oArgs.FilePath);
                                oSettings.CounterItems = Common.Print.Data.ArrayOfCounterItem.Create(sOutputFolder, oArgs.MLFile, null);

                                MLPrint.Manager.File.MLFileSettings = oSettings;
                            }
                        }
                        catch (Exception ex)
                        {
                            oPrintResult.Exception = ex;
                        }
                        finally
                        {
                            // UIスレッドへ通知
                            if (oArgs.PrintThreadCompletedEvent != null)
                                Application.Current.Dispatcher.BeginInvoke(oArgs.PrintThreadCompletedEvent, oPrintResult);
                            // Clearing the argument marks the worker idle; the next entry point
                            // stores a new job.
                            m_oPrintThreadArg = null;

                            //Bug814 対策
                            LibSystemResource.ReleaseUIElementOnBackgroundSTA();
                        }
                    }
                    else if (m_oPrintThreadArg is SortArgs)
                    {
                        SortArgs oArgs = m_oPrintThreadArg as SortArgs;

                        try
                        {
                            DateTime oBaseDateTime;
                            DateTime oSystemDateTime;
                            MLPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out oBaseDateTime, out oSystemDateTime);
                            // 印刷情報を分離する場合にはファイルで保持する
                            bool bDetachPrintingInfo = false;
                            MLFileSettings oSettings = null;
                            try
                            {
                                // Any exception while working out detached information is ignored,
                                // and the job prints without it.
                                bDetachPrintingInfo = oArgs.MLFile.IsMLV6Layout() && oArgs.MLFile.InputSettings.PrintOperationSettings.PrintSettings.DetachPrintingInfo;
                                if (bDetachPrintingInfo)
                                {
                                    oSettings = MLPrint.Manager.File.GetMLFileSettings(oArgs.MLFile, oArgs.FilePath, out bool bIsReferBaseFile);
                                }
                            }
                            catch (Exception)
                            {
                            }

                            if (oArgs.MLFile.PrintDestination == EnumPrintDestination.LocalPrinter && MLPrint.Manager.App.IsIgnoreTrialEdition)
                            {
                                //トライアル版ではエラーを表示しない
                                isTrialEdition = false;
                            }

                            // 印刷
                            PrintMultiLayout oPrintLayout = new PrintMultiLayout(
                                    oArgs.CancelToken,
                                    oArgs.FilePath,
                                    oArgs.MLFile,
                                    oArgs.FieldInfos,
                                    oArgs.PrintTargetInfo,
                                    oBaseDateTime,
                                    oSystemDateTime,
                                    string.Empty,
                                    null,
                                    false,
                                    isTrialEdition,
                                    !oArgs.MLFile.InputSettings.PrintOperationSettings.OtherSettings.IsPrintDialog,
                                    string.Empty,
                                    string.Empty,
                                    -1,
                                    EnumPrintDestination.LocalPrinter,
                                    string.Empty,
                                    string.Empty,
                                    null,
                                    MLPrint.Manager.App.GetSasThreadIDPrefix() + MLPrint.Manager.App.SasThreadIDCharacter,
                                    false,
                                    false,
                                    false,
                                    false,
                                    false);

                            // Sort jobs print with a local destination and no single printer name.
                            // The flag after isTrialEdition is true when the file does not ask for
                            // the print dialog.
                            eResult = oPrintLayout.Run();

                            // The printer names are empty for sort jobs, so a cancel resolves the
                            // printer through PrintCancelCanExecute instead.
                            oPrintResult = new PrintResult()
                            {
                                Result = eResult,
                                NewDataFolder = oPrintLayout.NewDataFolder,
                                PrinterName = string.Empty,
                                CloudPrinterName = string.Empty,
                            };

                            // 採番情報をファイルに記録する
                            if ((eResult == EnumResult.OK) && bDetachPrintingInfo && oSettings != null)
                            {
                                if (oArgs.MLFile != null && oArgs.MLFile.DesignSettings != null && !string.IsNullOrEmpty(oArgs.MLFile.DesignSettings.GlobalInformationFile))
                                {
                                    string sGlobalInformationFile = LibString.GetRootedPathFromBaseFolder(Path.GetDirectoryName(oArgs.FilePath), oArgs.MLFile.DesignSettings.GlobalInformationFile);
                                    try
                                    {
                                        string sError;
                                        using (FileStream fs = Common.File.Library.OpenMLFile(sGlobalInformationFile, EnumOpenMode.Refer, out sError))
                                        {
                                            EnumFileType eFileType = (new XmlCorrectingDeserializer(typeof(MLFile)).Deserialize(fs) as MLFile).FileType;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }

                                string sOutputFolder;
                                sOutputFolder = Path.GetDirectoryName(oArgs.FilePath);
                                // As in the layout job, the counter items are rebuilt from the
                                // layout folder after a successful print, and the settings are
                                // handed to the file manager.
                                oSettings.CounterItems = ArrayOfCounterItem.Create(sOutputFolder, oArgs.MLFile, null);

                                MLPrint.Manager.File.MLFileSettings = oSettings;
                            }
                        }
                        catch (Exception ex)
                        {
                            oPrintResult.Exception = ex;
                        }
                        finally
                        {
                            // UIスレッドへ通知
                            if (oArgs.PrintThreadCompletedEvent != null)
                                Application.Current.Dispatcher.BeginInvoke(oArgs.PrintThreadCompletedEvent, oPrintResult);
                            m_oPrintThreadArg = null;

                            //Bug814 対策
                            LibSystemResource.ReleaseUIElementOnBackgroundSTA();
                        }
                    }
                    else
                    {
                        // 類推できる事象が発生しなかった場合
                        throw new InvalidOperationException();
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the UI dispatcher after each background job. An exception is handled and
        /// reported first. Otherwise OK reloads the input data from the print's new data folder,
        /// Error shows the print error, and Cancel clears leftover jobs on the printer used. The
        /// finally clears the running state and, if the option asks for it, resets the base date to
        /// the system date.
        /// </summary>
        private void PrintThreadCompleted(PrintResult e)
        {
            try
            {
                // 印刷ログパネルを表示
                MLPrint.Manager.Log.ViewModel.ShowLog();

                // A null result returns here; the finally still clears the running state.
                if (e == null)
                {
                    return;
                }

                if (e.Exception != null)
                {
                    // A non-empty exception message is shown inside the print-exception text. An
                    // empty message falls back to the generic print error.
                    HandleException(e.Exception, false);
                    if (string.IsNullOrEmpty(e.Exception.Message))
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(
                            MessageBoxText.PrintError,
                            Caption: "#AppName#");
                    }
                    else
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(
                            MessageBoxText.GetPrintException(e.Exception.Message),
                            Caption: "#AppName#");
                    }
                    return;
                }

                switch (e.Result)
                {
                    case EnumResult.OK:
                        string sError;
                        // After a successful print the input data is reloaded from the print's new
                        // data folder. If reading fails, that folder is deleted.
                        if (!MLPrint.Manager.Input.ReadData(true, e.NewDataFolder, out sError))
                        {
                            Common.File.Library.DeleteFolder(e.NewDataFolder);
                        }
                        else
                        {
                            Common.File.Library.DeleteFolder(sError);
                        }

                        break;
                    case EnumResult.Error:
                        MessageBoxBase.ShowWarnningLevelMessage(
                            MessageBoxText.PrintError,
                            Caption: "#AppName#");
                        break;
                    case EnumResult.Cancel:
                        string sPrinterCaption = string.Empty;
                        EnumDeviceType eDeviceType = EnumDeviceType.TelriviaPrinter;
                        EnumPrintDestination ePrintDestination = EnumPrintDestination.LocalPrinter;
                        int nCloudPrinterDeviceId = -1;
                        string sCloudPrinterCaption = string.Empty;
                        string sCloudPrinterLayoutPath = string.Empty;
                        string sCloudPrinterLayoutName = string.Empty;
                        string sCloudThreadIDPrefix = string.Empty;
                        // Layout mode takes the printer name from the result and the device type
                        // and destination from the open file. Sort mode reuses
                        // PrintCancelCanExecute to resolve the current page's layout printer.
                        if (MLPrint.Manager.App.OperationMode == EnumOperationMode.PrintLayout)
                        {
                            sPrinterCaption = e.PrinterName;
                            eDeviceType = MLPrint.Manager.File.MLFile.DesignSettings.DeviceType;
                            ePrintDestination = MLPrint.Manager.File.MLFile.PrintDestination;
                            if (ePrintDestination == EnumPrintDestination.CloudPrinter)
                            {
                                sCloudPrinterCaption = e.CloudPrinterName;
                                nCloudPrinterDeviceId = e.CloudPrinterDeviceID;
                                sCloudPrinterLayoutPath = MLPrint.Manager.File.FilePath;
                                sCloudPrinterLayoutName = System.IO.Path.GetFileNameWithoutExtension(MLPrint.Manager.File.FilePath);
                                sCloudThreadIDPrefix = MLPrint.Manager.App.GetSasThreadIDPrefix() + MLPrint.Manager.App.SasThreadIDCharacter;
                            }
                        }
                        else if (MLPrint.Manager.App.OperationMode == EnumOperationMode.PrintSort)
                        {
                            PrintCancelCanExecute(out sPrinterCaption, out eDeviceType, out ePrintDestination, out nCloudPrinterDeviceId, out sCloudPrinterCaption, out sCloudPrinterLayoutPath, out sCloudPrinterLayoutName);
                        }

                        // Local jobs are cleared only on a printer that is valid for the device
                        // type. The device type that turns the driver flag off passes true and all
                        // others pass false. Cloud jobs are cancelled by caption, layout name,
                        // path, device ID and thread prefix.
                        if (ePrintDestination != EnumPrintDestination.CloudPrinter)
                        {
                            if (MLPrint.Manager.Print.IsValidPrinter(sPrinterCaption, eDeviceType))
                            {
                                bool bSubmitOnly = true;
                                if (eDeviceType == EnumDeviceType.TelriviaPrinter)
                                {
                                    bSubmitOnly = true;
                                }
                                else
                                {
                                    bSubmitOnly = false;
                                }
                                PrintJob.CancelPrintJob(sPrinterCaption, bSubmitOnly);
                            }
                        }
                        else
                        {
                            if (MLPrint.Manager.Print.IsValidCloudPrinter(sCloudPrinterCaption, eDeviceType, nCloudPrinterDeviceId, false))
                            {
                                CloudPrintJob.CancelCloudPrintJob(sCloudPrinterCaption, sCloudPrinterLayoutName, sCloudPrinterLayoutPath, nCloudPrinterDeviceId, sCloudThreadIDPrefix);
                            }
                        }

                        break;
                }
            }
            finally
            {
                UpdatePrintStatus(false);
                // Bug#257823対応
                if (MLPrint.Manager.App.OptionData.OtherSettings.IsRestoreToSystemDate)
                {
                    MLPrint.Manager.Date.ViewModel.SetBaseDateToSystemDate();
                }
            }
        }

        #region 内部クラス
        /// <summary>
        /// Job data for a layout print, captured on the UI thread before the hand-off: cancel
        /// token, completion callback, file path and open stream, field definitions, file, dialog
        /// parameter and collected targets.
        /// </summary>
        private class LayoutArgs
        {
            public CancellationToken CancelToken { get; set; }

            public PrintThreadCompletedEvent PrintThreadCompletedEvent { get; set; }

            public string FilePath { get; set; }
            public FileStream LayoutStream { get; set; }
            public SortedList<string, InputData.FieldInfo> FieldInfos { get; set; }
            public MLFile MLFile { get; set; }
            public PrintLayoutParam Param { get; set; }
            public PrintTargetInfo PrintTargetInfo { get; set; }
        }

        /// <summary>
        /// Job data for a sort print. It matches LayoutArgs but has no layout stream and carries
        /// the sort data parameter instead.
        /// </summary>
        private class SortArgs
        {
            public CancellationToken CancelToken { get; set; }

            public PrintThreadCompletedEvent PrintThreadCompletedEvent { get; set; }

            public string FilePath { get; set; }
            public SortedList<string, InputData.FieldInfo> FieldInfos { get; set; }
            public MLFile MLFile { get; set; }
            public SelectSortDataParam Param { get; set; }
            public PrintTargetInfo PrintTargetInfo { get; set; }
        }

        /// <summary>
        /// Outcome posted from the worker to PrintThreadCompleted: either an exception, or a result
        /// with the new data folder and the printer names used.
        /// </summary>
        private class PrintResult
        {
            public Exception Exception { get; set; }
            public EnumResult Result { get; set; }

            public string NewDataFolder { get; set; }
            public string PrinterName { get; set; }

            public string CloudPrinterName { get; set; }
            public string CloudPrinterDeviceName { get; set; }
            public int CloudPrinterDeviceID { get; set; }
        }

        /// <summary>
        /// Signature of the completion callback. It is carried in the job arguments and invoked
        /// through Dispatcher.BeginInvoke on the UI thread.
        /// </summary>
        private delegate void PrintThreadCompletedEvent(PrintResult e);
        #endregion
    }
}
