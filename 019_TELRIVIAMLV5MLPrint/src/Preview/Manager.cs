/*
 * Builds print previews for the open label file and keeps the preview view in step with that file.
 * ShowPreviewLayout and ShowPreviewSort do their checks on the UI thread: saved input, license
 * edition, an optional settings dialog, the base-date range and the print targets. They then place
 * a LayoutArgs or SortArgs job in m_oPreviewThreadArg and pulse m_oLockObject to wake the one
 * background STA worker that DoWork runs. The worker runs the layout, posts a PreviewResult back
 * through the dispatcher to PreviewThreadCompleted, and that method parses the data, swaps
 * PreviewDataParser, deletes the old data folder and clears the busy state. ShowPreview(bool, out
 * string) and OnExecuteRealtimePreview do the same kind of work synchronously, the latter for a
 * single focused row. Initialize must run before any queued job can be picked up, because it
 * starts the worker thread.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;


using TELRIVIA.MLV5.Common.App;
using static TELRIVIA.MLV5.Common.App.ExcelSpecification;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Preview;
using TELRIVIA.MLV5.Common.Preview.UI.View;
using TELRIVIA.MLV5.Common.Print;
using TELRIVIA.MLV5.Common.Print.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Windows;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLPrint.App;
using TELRIVIA.MLV5.MLPrint.Error;
using TELRIVIA.MLV5.MLPrint.File;
using TELRIVIA.MLV5.MLPrint.Input;
using TELRIVIA.MLV5.MLPrint.Log;
using TELRIVIA.MLV5.MLPrint.Preview.UI.View;
using TELRIVIA.MLV5.MLPrint.Printer;
using TELRIVIA.MLV5.MLPrint.Print;
using TELRIVIA.MLV5.MLPrint.Print.Data;
using TELRIVIA.MLV5.MLPrint.Print.UI.Dialog;
using TELRIVIA.MLV5.MLPrint.Windows;
using EnumOperationMode = TELRIVIA.MLV5.MLPrint.App.EnumOperationMode;
using ManagerBase = TELRIVIA.MLV5.Common.Preview.ManagerBase;
using InputData = TELRIVIA.MLV5.Common.Input.Data.InputData;

namespace TELRIVIA.MLV5.MLPrint.Preview
{
    /// <summary>
    /// プレビュー管理クラス
    /// </summary>
    public class Manager : ManagerBase
    {
        #region "プライベートメンバー変数"
        /// <summary>
        ///  印刷処理の中？
        /// </summary>
        private bool m_bIsRun;
        /// <summary>
        /// プレビュー実行用スレッド
        /// </summary>
        private Thread m_oPreviewThread;
        /// <summary>
        /// キャンセル実行用オブジェクト
        /// </summary>
        private CancellationTokenSource m_oCancelTokenSource;
        /// <summary>
        /// プレビュー実行用オブジェクト格納変数
        /// </summary>
        private object m_oPreviewThreadArg;
        /// <summary>
        /// ロック用オブジェクト
        /// </summary>
        private object m_oLockObject = new object();
        /// <summary>
        /// リアルタイム開の時に使用するフラグ。
        /// </summary>
        private bool m_bIsRunRealTimeOpenPage;
        #endregion
        #region "イベント"
        /// <summary>
        /// Raised with no arguments by UpdatePrintStatus each time the busy state is set or
        /// cleared; subscribers read IsRun to learn the new state.
        /// </summary>
        public event PreviewStatusChangedEventHandler PreviewStatusChanged;
        #endregion

        #region "コンストラクタ"
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Manager()
        {
            // Stays false until Initialize has completed base initialization and started the
            // preview worker thread.
            this.IsInitialized = false;
        }
        #endregion

        #region "パブリックメソッド"
        /// <summary>
        /// プロパティ
        /// </summary>
        #region "印刷処理の中"
        public bool IsRun => m_bIsRun;
        #endregion
        #region "プレビューデータ"
        /// <summary>
        /// プレビューデータパーサー
        /// </summary>
        public override PreviewDataParser PreviewDataParser
        {
            // Yields null whenever HasPreviewData is false, even if a parser object is still
            // stored, so callers get the same answer for "no data" and "no parser".
            get
            {
                return this.HasPreviewData ? m_oPreviewDataParser : null;
            }
            // Stores the parser, then re-evaluates the image-print command; the null-chain check
            // lets this run before the main window or its view model exists, in which case only
            // the field changes.
            protected set
            {
                m_oPreviewDataParser = value;
                // コマンドの実行可否の更新処理
                if (MLPrint.Manager.Window == null || MLPrint.Manager.Window.MainViewModel == null ||
                    MLPrint.Manager.Window.MainViewModel.HomeCommand == null ||
                    MLPrint.Manager.Window.MainViewModel.HomeCommand.PrintImageCommand == null) return;

                MLPrint.Manager.Window.MainViewModel.HomeCommand.PrintImageCommand.UpdateCanExecute();
                // The value passed is the result of PrintImageCanExecute, which depends on this
                // property, the application status and whether the view is visible.
                MLPrint.Manager.Window.RefreshCanExecute(EnumKeyOperation.ImagePrint, this.PrintImageCanExecute());
            }
        }
        #endregion

        #region "リアルタイム開"

        /// <summary>
        /// True only while PreviewRealtimeOpenClosePage is inside its synchronous ShowPreview call;
        /// the finally block there resets it even when that call throws.
        /// </summary>
        public bool IsRunRealTimeOpenPage => m_bIsRunRealTimeOpenPage;

        #endregion


        /// <summary>
        /// プレビューを生成する
        /// </summary>
        public void CreateUIElement()
        {
            // When the application is set not to create UI elements, no view is built here and no
            // handlers are attached.
            if (!MLPrint.Manager.App.IsCreateUIElement) return;
            this.PreviewView = new PreviewView(new PreviewViewModel());
            this.PreviewView.OnSheetRotated += this.PreviewView_OnSheetRotated;
            // These two handlers copy rotation, zoom ratio and auto-zoom changes made in the view
            // back into the open file's preview settings.
            this.PreviewView.ViewModel.PropertyChanged += this.ViewModel_PropertyChanged;
        }

        /// <summary>
        /// 初期設定
        /// </summary>
        /// <param name="sError">エラーメッセージ</param>
        /// <returns>True:成功、False:失敗</returns>
        public override bool Initialize(out string sError)
        {
            // Base initialization must succeed first; on failure the worker thread is never
            // started and IsInitialized stays false.
            if (!base.Initialize(out sError)) return false;
            // Starts the single worker that waits for jobs posted by ShowPreviewLayout and
            // ShowPreviewSort; without it those jobs would be stored in m_oPreviewThreadArg but
            // never run.
            this.CreatePreviewThread();
            this.IsInitialized = true;
            return true;
        }

        /// <summary>
        /// イベント初期設定
        /// </summary>
        public void InitializeEvents()
        {
            // From then on, closing the file drops the parser and deletes its preview data folder
            // through File_Closed.
            MLPrint.Manager.File.Closed += this.File_Closed;
        }

        /// <summary>
        /// プレビューの種類を変更する
        /// </summary>
        /// <returns>処理結果</returns>
        public EnumResult ChangePreviewType()
        {
            // Realtime is the default; the Manual option or a sort-type file forces Manual, so
            // sort files never get realtime preview.
            EnumPreviewType ePreviewType = EnumPreviewType.RealTime;
            if (MLPrint.Manager.App.OptionData.PrintSettings.PreviewType == EnumPreviewType.Manual || MLPrint.Manager.File.FileType == EnumFileType.Sort)
                ePreviewType = EnumPreviewType.Manual;
            // Without a view model there is nothing to switch, and the call still reports OK.
            if (this.ViewModel == null) return EnumResult.OK;
            // On a real change the realtime page is closed and the preview data is cleared, unless
            // the base date is out of range, in which case the current data is kept; the two
            // preview commands are then re-evaluated.
            if (this.ViewModel.PreviewType != ePreviewType)
            {
                this.ViewModel.PreviewType = ePreviewType;
                this.ViewModel.IsRealtimeOpenPage = false;
                if (!MLPrint.Manager.Print.IsBaseDateLimitError()) this.Clear();
                MLPrint.Manager.Window.MainViewModel.HomeCommand.PreviewCommand.UpdateCanExecute();
                MLPrint.Manager.Window.MainViewModel.HomeCommand.PreviewRealtimeOpenPageCommand.UpdateCanExecute();
            }
            // In realtime mode with the page closed the view is refreshed even when the type did
            // not change, so an option change still redraws it.
            if (this.ViewModel.PreviewType == EnumPreviewType.RealTime && !this.ViewModel.IsRealtimeOpenPage)
                this.PreviewView.Refresh(true);
            return EnumResult.OK;
        }
        /// <summary>
        /// プレビューデータなどのクリア
        /// </summary>
        public void Clear()
        {
            // The folder path is read before the parser is reset, because afterwards the getter
            // returns null and the folder could no longer be found.
            string sPreviewDataFolderPath = string.Empty;
            if (this.PreviewDataParser != null) sPreviewDataFolderPath = this.PreviewDataParser.PreviewDataFolder;
            this.PreviewDataParser = null;
            if (this.PreviewView != null)
            {
                // Close runs before Refresh(false) here; File_Closed makes the same two calls in
                // the opposite order.
                this.PreviewView.Close();
                this.PreviewView.Refresh(false);
            }
            // The folder is deleted only after the view has been closed and refreshed, and only
            // when a parser with a folder path existed.
            if (!string.IsNullOrEmpty(sPreviewDataFolderPath)) TELRIVIA.MLV5.Common.File.Library.DeleteFolder(sPreviewDataFolderPath);
        }
        /// <summary>
        /// プレビューを表示する
        /// </summary>
        /// <returns>処理結果</returns>
        public EnumResult ShowPreview()
        {
            // Routes by operation mode: Closed throws, layout mode depends on the preview type
            // option, sort mode goes to ShowPreviewSort, and any other mode returns Cancel without
            // doing anything.
            switch (MLPrint.Manager.App.OperationMode)
            {
                case EnumOperationMode.Closed:
                    throw new NotImplementedException();
                // In layout mode with the realtime option the command toggles the realtime open
                // page instead of starting the threaded layout preview.
                case EnumOperationMode.PrintLayout:
                    // ホーム呼出のプレビュー操作はリアルタイム開を使用する
                    if (MLPrint.Manager.App.OptionData.PrintSettings.PreviewType == EnumPreviewType.RealTime)
                        /*レイアウトプレビュー*/
                        return MLPrint.Manager.Preview.PreviewRealtimeOpenClosePage();
                    else
                        /*ソートプレビュー*/
                        return this.ShowPreviewLayout();
                case EnumOperationMode.PrintSort:
                    return this.ShowPreviewSort();
                default:
                    break;
            }
            return EnumResult.Cancel;
        }
        /// <summary>
        /// プレビューを表示する
        /// </summary>
        /// <returns>処理結果</returns>
        public EnumResult ShowPreviewLayout()
        {
            // Returns OK as soon as the job is handed to the worker, not when the preview exists;
            // the real outcome reaches the user later through PreviewThreadCompleted.
            string sError;
            // The input is saved first so that GetPrintTraget below works from the current edit
            // state, passed on as sInputData.
            string sInputData = MLPrint.Manager.Input.SaveData();
            EnumOperateEdition eOperateEdition = MLPrint.Manager.App.AuthorizeLicense(false);
            // The title is refreshed right after authorizing, before any license message, so it
            // reflects the edition just obtained.
            MLPrint.Manager.Window.UpdateMainWindowTitle();
            // Online license outside a trial start: the rules depend on the print destination.
            // Otherwise trial warns and continues, print edition continues silently, and any other
            // edition is refused.
            if (MLPrint.Manager.App.IsOnlineLicense && !MLPrint.Manager.App.IsStartTrial)
            {
                // Cloud printer: a trial edition gets a warning but goes on, a print edition goes
                // on silently, and any other edition is refused with Cancel.
                if (MLPrint.Manager.File.MLFile.PrintDestination == EnumPrintDestination.CloudPrinter)
                {
                    if (AuthenticateBase.IsTrialEdition(eOperateEdition))
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(TELRIVIA.MLV5.Common.Print.StringResource.MessageBoxText.AuthenticateCloudPrintNotAllow, MessageBoxButton.OK, default(MessageBoxResult?), "#AppName#");
                    }
                    else if (AuthenticateBase.IsPrintOperateEdition(eOperateEdition))
                    {
                    }
                    else
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(TELRIVIA.MLV5.Common.Print.StringResource.MessageBoxText.AuthenticateNotAllow, MessageBoxButton.OK, default(MessageBoxResult?), "#AppName#");
                        return EnumResult.Cancel;
                    }
                }
                else
                {
                    // Local printer: a trial edition is warned only when its local-printer license
                    // has expired and still goes on; editions that are neither trial nor print are
                    // refused.
                    if (AuthenticateBase.IsTrialEdition(eOperateEdition))
                    {
                        if (MLPrint.Manager.App.IsLicenseExpiredLocalPrinter)
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(TELRIVIA.MLV5.Common.Print.StringResource.MessageBoxText.AuthenticateLocalPrintNotAllow, MessageBoxButton.OK, default(MessageBoxResult?), "#AppName#");
                        }
                    }
                    else if (AuthenticateBase.IsPrintOperateEdition(eOperateEdition))
                    {
                    }
                    else
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(TELRIVIA.MLV5.Common.Print.StringResource.MessageBoxText.AuthenticateNotAllow, MessageBoxButton.OK, default(MessageBoxResult?), "#AppName#");
                        return EnumResult.Cancel;
                    }
                }
            }
            else if (AuthenticateBase.IsTrialEdition(eOperateEdition))
            {
                // This warning does not stop the preview; only the final else branch returns
                // Cancel.
                MessageBoxBase.ShowWarnningLevelMessage(TELRIVIA.MLV5.Common.Preview.StringResource.MessageBoxText.AuthenticateTrial, MessageBoxButton.OK, default(MessageBoxResult?), "#AppName#");
            }
            else if (AuthenticateBase.IsPrintOperateEdition(eOperateEdition))
            {
            }
            else
            {
                MessageBoxBase.ShowWarnningLevelMessage(TELRIVIA.MLV5.Common.Preview.StringResource.MessageBoxText.AuthenticateNotAllow, MessageBoxButton.OK, default(MessageBoxResult?), "#AppName#");
                return EnumResult.Cancel;
            }
            // The parameter object is built from the file's printer, cloud and print settings plus
            // the input's page count, row count and visible rows, all read at this moment.
            string sDefaultPrinter = MLPrint.Manager.File.MLFile.DefaultPrinter;
            PrintSettings oPrintSettings = MLPrint.Manager.File.MLFile.InputSettings.PrintOperationSettings.PrintSettings;
            int iTotalPageNumber = MLPrint.Manager.Input.TotalPageNumber;
            int iRowValueCount = MLPrint.Manager.Input.RowValueCount;
            List<int> oVisibleRowNumbers = MLPrint.Manager.Input.GetVisibleRowNumbers(false);
            string sCloudPrinterName = MLPrint.Manager.File.MLFile.CloudPrinterName;
            string sCloudPrinterDeviceName = MLPrint.Manager.File.MLFile.CloudPrinterDeviceName;
            int iCloudPrinterDeviceID = MLPrint.Manager.File.MLFile.CloudPrinterDeviceID;
            EnumPrintDestination ePrintDestination = MLPrint.Manager.File.MLFile.PrintDestination;
            string sCloudPrinterGroupID = MLPrint.Manager.File.MLFile.CloudPrinterGroupID;
            string sCloudPrinterGroupName = MLPrint.Manager.File.MLFile.CloudPrinterGroupName;
            PrintLayoutParam oPrintLayoutParam = PrintLayoutParam.Create(false,
                sDefaultPrinter, oPrintSettings, iTotalPageNumber, iRowValueCount, oVisibleRowNumbers,
                MLPrint.Manager.File.MLFile.DesignSettings, sCloudPrinterName, sCloudPrinterDeviceName, iCloudPrinterDeviceID,
                ePrintDestination, sCloudPrinterGroupName, sCloudPrinterGroupID);

            #region Create Thread For Print Layout 

            // The dialog is optional; when CanShowPrintLayout is false the parameter goes to
            // GetPrintTraget exactly as built.
            if (MLPrint.Manager.Print.CanShowPrintLayout)
            {
                // 印刷レイアウトダイアログを表示する
                try
                {
                    // The dialog is a singleton that receives the parameter as DataContext; any
                    // result other than OK ends the preview and returns that result.
                    TELRIVIA.MLV5.MLPrint.Print.UI.Dialog.PrintLayout.GetInstance().DataContext = oPrintLayoutParam;
                    EnumResult eResult = TELRIVIA.MLV5.MLPrint.Print.UI.Dialog.PrintLayout.GetInstance().ShowPrintLayoutDialog();
                    if (eResult != EnumResult.OK)
                    {
                        return eResult;
                    }
                }
                finally
                {
                    // The finally block clears the singleton's DataContext so it no longer holds
                    // this parameter, and sets EnablePrinterDriver from the device type, even when
                    // the dialog was cancelled or threw.
                    TELRIVIA.MLV5.MLPrint.Print.UI.Dialog.PrintLayout.GetInstance().DataContext = null;
                    MLPrint.Manager.Printer.EnablePrinterDriver = (MLPrint.Manager.File.MLFile.DesignSettings.DeviceType != EnumDeviceType.TelriviaPrinter);
                }
            }

            DateTime dBaseDate, dTargetDate;
            // Fills in the base date and the current date; the preview is cancelled only when the
            // range check fails and GenerateBaseDateRangeErrorMessage also returns true.
            MLPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out dBaseDate, out dTargetDate);
            // 基準日設定値と現在日付の差の判定
            if (MLPrint.Manager.Print.IsBaseDateLimitError(dBaseDate, dTargetDate) && MLPrint.Manager.Date.GenerateBaseDateRangeErrorMessage(dBaseDate, dTargetDate))
            {
                return EnumResult.Cancel;
            }

            PrintTargetInfo oPrintTargetInfo;
            InputData.InputCheckErrorData oInputCheckError;
            // The layout overload gets false as its last argument, while the realtime path passes
            // true. On failure sError is shown and DoInputCheckError receives the saved input and
            // the error data.
            if (MLPrint.Manager.Print.GetPrintTraget(sInputData, oPrintLayoutParam, out oPrintTargetInfo, out sError, out oInputCheckError, false) != EnumGetPrintTragetResult.OK)
            {
                MessageBoxBase.ShowWarnningLevelMessage(sError, MessageBoxButton.OK, default(MessageBoxResult?), "#AppName#");
                MLPrint.Manager.Input.DoInputCheckError(sInputData, oInputCheckError);
                return EnumResult.Cancel;
            }

            // A total of zero or less means the selection has nothing to preview.
            if (oPrintTargetInfo.TotalPrintNumber <= 0)
            {
                MessageBoxBase.ShowWarnningLevelMessage(TELRIVIA.MLV5.Common.Preview.StringResource.MessageBoxText.PreviewTargetEmpty, MessageBoxButton.OK, default(MessageBoxResult?), "#AppName#");
                return EnumResult.Cancel;
            }

            // The log and error lists are emptied before the job so they show only the entries
            // from this run.
            MLPrint.Manager.Log.Clear();
            MLPrint.Manager.Error.Clear();

            if (!MLPrint.Manager.Window.IsLogViewPanelClosed)
            {
                MLPrint.Manager.Window.ActiveListWindow(EnumListWindow.Log);
            }

            // Turns on the busy state (progress bar, IsRun, PreviewStatusChanged); the matching
            // UpdatePrintStatus(false) is in the finally block of PreviewThreadCompleted.
            this.UpdatePrintStatus(true);

            // The previous token source is disposed and replaced, so PreviewCancel always targets
            // the newest job; DoWork reads m_oCancelTokenSource.Token when it builds the run.
            if (m_oCancelTokenSource != null) m_oCancelTokenSource.Dispose();
            m_oCancelTokenSource = new CancellationTokenSource();
            // The job captures the file path, field infos, MLFile, parameter and targets as they
            // are now, plus PreviewThreadCompleted as the callback that the worker posts back to
            // the UI thread.
            LayoutArgs oLayoutArgs = new LayoutArgs
            {
                CancelToken = m_oCancelTokenSource.Token,
                PreviewThreadCompletedEvent = new PreviewThreadCompletedEvent(this.PreviewThreadCompleted),
                FilePath = MLPrint.Manager.File.FilePath,
                FieldInfos = MLPrint.Manager.Input.FieldInfos,
                MLFile = MLPrint.Manager.File.MLFile,
                Param = oPrintLayoutParam,
                PrintTargetInfo = oPrintTargetInfo
            };

            // The argument is written and the worker is pulsed under the same lock it waits on, so
            // it wakes only after this block releases the lock and then finds the new argument
            // set.
            lock (m_oLockObject)
            {
                m_oPreviewThreadArg = oLayoutArgs;
                // スレッドを起動する
                Monitor.PulseAll(m_oLockObject);
            }

            #endregion

            // OK here means queued; failures during generation are reported later by
            // PreviewThreadCompleted.
            return EnumResult.OK;
        }
        /// <summary>
        /// プレビューを表示する
        /// </summary>
        /// <returns>処理結果</returns>
        public EnumResult ShowPreviewSort()
        {
            // Follows the same sequence as ShowPreviewLayout, but uses SelectSortDataParam, the
            // sort selection dialog and a SortArgs job.
            string sError;
            // 入力データ保存
            string sInputData = MLPrint.Manager.Input.SaveData();
            EnumOperateEdition eOperateEdition = MLPrint.Manager.App.AuthorizeLicense(false);
            // The edition is also kept in OperateEditionPrintSort for the sort path.
            MLPrint.Manager.App.OperateEditionPrintSort = eOperateEdition;
            MLPrint.Manager.Window.UpdateMainWindowTitle();
            // ライセンス判定
            if (MLPrint.Manager.App.IsOnlineLicense && !MLPrint.Manager.App.IsStartTrial)
            {
                // Online license outside a trial start: only trial or print editions may continue,
                // and a trial gets no warning on this path.
                if ((!AuthenticateBase.IsTrialEdition(eOperateEdition) && !AuthenticateBase.IsPrintOperateEdition(eOperateEdition)))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(TELRIVIA.MLV5.Common.Preview.StringResource.MessageBoxText.AuthenticateNotAllow, MessageBoxButton.OK, default(MessageBoxResult?), "#AppName#");
                    return EnumResult.Cancel;
                }
            }
            else
            {
                // Otherwise trial warns and continues, print edition continues, and anything else
                // is refused.
                if (AuthenticateBase.IsTrialEdition(eOperateEdition))
                {
                    MessageBoxBase.ShowWarnningLevelMessage(TELRIVIA.MLV5.Common.Preview.StringResource.MessageBoxText.AuthenticateTrial, MessageBoxButton.OK, default(MessageBoxResult?), "#AppName#");
                }
                else if (AuthenticateBase.IsPrintOperateEdition(eOperateEdition))
                {
                }
                else
                {
                    MessageBoxBase.ShowWarnningLevelMessage(TELRIVIA.MLV5.Common.Preview.StringResource.MessageBoxText.AuthenticateNotAllow, MessageBoxButton.OK, default(MessageBoxResult?), "#AppName#");

                    return EnumResult.Cancel;
                }
            }

            // 印刷設定、入力データ情報取得
            PrintSettings oPrintSettings = MLPrint.Manager.File.MLFile.InputSettings.PrintOperationSettings.PrintSettings;
            int iTotalPageNumber = MLPrint.Manager.Input.TotalPageNumber;
            int iRowValueCount = MLPrint.Manager.Input.RowValueCount;
            List<int> oVisibleRowNumbers = MLPrint.Manager.Input.GetVisibleRowNumbers(false);
            // Unlike the layout parameter, this one carries only the print settings and the
            // input's page, row and visible-row data, with no printer or cloud values.
            SelectSortDataParam oSelectSortDataParam = SelectSortDataParam.Create(oPrintSettings,
                iTotalPageNumber, iRowValueCount, oVisibleRowNumbers);

            // When the dialog is shown, any result other than OK ends the preview and is returned
            // to the caller.
            if (MLPrint.Manager.Print.CanShowSelectSortData)
            {
                // 整列プレビューダイアログを表示する
                SelectSortData.GetInstance().DataContext = oSelectSortDataParam;
                EnumResult eResult = SelectSortData.GetInstance().ShowSelectSortDataDialog(true);
                if (eResult != EnumResult.OK) return eResult;
            }

            DateTime dBaseDate, dTargetDate;
            MLPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out dBaseDate, out dTargetDate);
            // 基準日設定値と現在日付の差の判定
            if (MLPrint.Manager.Print.IsBaseDateLimitError(dBaseDate, dTargetDate) && MLPrint.Manager.Date.GenerateBaseDateRangeErrorMessage(dBaseDate, dTargetDate))
            {
                return EnumResult.Cancel;
            }
            PrintTargetInfo oPrintTargetInfo;
            InputData.InputCheckErrorData oInputCheckError;
            // The sort overload of GetPrintTraget takes no trailing boolean; on failure the error
            // is shown and input check errors are applied as in the layout path.
            if (MLPrint.Manager.Print.GetPrintTraget(sInputData, oSelectSortDataParam, out oPrintTargetInfo, out sError, out oInputCheckError) != EnumGetPrintTragetResult.OK)
            {
                MessageBoxBase.ShowWarnningLevelMessage(sError, MessageBoxButton.OK, default(MessageBoxResult?), "#AppName#");
                MLPrint.Manager.Input.DoInputCheckError(sInputData, oInputCheckError);
                return EnumResult.Cancel;
            }

            // A total of zero or less means there is nothing to preview.
            if (oPrintTargetInfo.TotalPrintNumber <= 0)
            {
                MessageBoxBase.ShowWarnningLevelMessage(TELRIVIA.MLV5.Common.Preview.StringResource.MessageBoxText.PreviewTargetEmpty, MessageBoxButton.OK, default(MessageBoxResult?), "#AppName#");
                return EnumResult.Cancel;
            }

            MLPrint.Manager.Log.Clear();
            MLPrint.Manager.Error.Clear();

            if (!MLPrint.Manager.Window.IsLogViewPanelClosed)
            {
                MLPrint.Manager.Window.ActiveListWindow(EnumListWindow.Log);
            }

            // Busy state on; PreviewThreadCompleted clears it once the worker's result has been
            // posted back.
            this.UpdatePrintStatus(true);

            if (m_oCancelTokenSource != null) m_oCancelTokenSource.Dispose();
            m_oCancelTokenSource = new CancellationTokenSource();
            // Same fields as LayoutArgs; the Param here is the sort parameter, which DoWork
            // detects by the SortArgs type.
            SortArgs oSortArgs = new SortArgs
            {
                CancelToken = m_oCancelTokenSource.Token,
                PreviewThreadCompletedEvent = new PreviewThreadCompletedEvent(this.PreviewThreadCompleted),
                FilePath = MLPrint.Manager.File.FilePath,
                FieldInfos = MLPrint.Manager.Input.FieldInfos,
                MLFile = MLPrint.Manager.File.MLFile,
                Param = oSelectSortDataParam,
                PrintTargetInfo = oPrintTargetInfo
            };

            // Same handshake as the layout path: set the argument, then wake the waiting worker
            // while holding the lock.
            lock (m_oLockObject)
            {
                m_oPreviewThreadArg = oSortArgs;
                // スレッドを起動する
                Monitor.PulseAll(m_oLockObject);
            }
            return EnumResult.OK;
        }
        /// <summary>
        /// プレビューを表示する
        /// </summary>
        /// <param name="bIsAutoPrint">自動プレビュー判定（エラー時ダイアログ表示...）</param>
        /// <param name="sError"></param>
        /// <returns></returns>
        public bool ShowPreview(bool bIsAutoPrint, out string sError)
        {
            // Synchronous variant: it runs the layout or sort on the calling thread, shows no
            // dialogs, previews the whole data, and reports most problems through sError instead
            // of message boxes.
            sError = string.Empty;

            //使用するデータの取得
            string sInputData = MLPrint.Manager.Input.SaveData();

            //ライセンスの認定を行う
            EnumOperateEdition eOperateEdition = MLPrint.Manager.App.AuthorizeLicense(false);
            MLPrint.Manager.Window.UpdateMainWindowTitle();

            //ライセンス認証の判定
            if (MLPrint.Manager.App.IsOnlineLicense && !MLPrint.Manager.App.IsStartTrial)
            {
                // Mirrors the license matrix of ShowPreviewLayout, but trial warnings go into
                // sError and processing continues, so sError can hold text even when the method
                // returns true.
                if (MLPrint.Manager.File.MLFile.PrintDestination == EnumPrintDestination.CloudPrinter)
                {
                    if (AuthenticateBase.IsTrialEdition(eOperateEdition))
                    {
                        sError = TELRIVIA.MLV5.Common.Preview.StringResource.MessageBoxText.AuthenticateCloudPrintNotAllow;
                    }
                    else if (AuthenticateBase.IsPrintOperateEdition(eOperateEdition))
                    {
                    }
                    else
                    {
                        sError = TELRIVIA.MLV5.Common.Preview.StringResource.MessageBoxText.AuthenticateNotAllow;
                        return false;
                    }
                }
                else
                {
                    if (AuthenticateBase.IsTrialEdition(eOperateEdition))
                    {
                        // A trial on a local printer gets a message only when its local-printer
                        // license has expired, and the method still continues.
                        if (MLPrint.Manager.App.IsLicenseExpiredLocalPrinter) sError = TELRIVIA.MLV5.Common.Preview.StringResource.MessageBoxText.AuthenticateLocalPrintNotAllow;
                    }
                    else if (AuthenticateBase.IsPrintOperateEdition(eOperateEdition))
                    {
                    }
                    else
                    {
                        sError = TELRIVIA.MLV5.Common.Preview.StringResource.MessageBoxText.AuthenticateNotAllow;
                        return false;
                    }
                }
            }
            else if (!AuthenticateBase.IsPrintOperateEdition(eOperateEdition) && !AuthenticateBase.IsTrialEdition(eOperateEdition))
            {
                // Outside an online license, anything other than a print or trial edition is
                // refused; a trial gets no message on this path.
                sError = TELRIVIA.MLV5.Common.Preview.StringResource.MessageBoxText.AuthenticateNotAllow;
                return false;
            }
            // The trial flag passed to the run is turned off for a local printer when
            // IsIgnoreTrialEdition is set.
            bool bIsTrial = MLPrint.Manager.App.IsTrialEdition;
            if (MLPrint.Manager.File.MLFile.PrintDestination == EnumPrintDestination.LocalPrinter && MLPrint.Manager.App.IsIgnoreTrialEdition) bIsTrial = false;

            // Modes other than layout and sort skip both branches and fall through to return true
            // with nothing generated.
            if (MLPrint.Manager.App.OperationMode == EnumOperationMode.PrintLayout)
            {
                //レイアウトプレビューの場合
                string sDefaultPrinter = MLPrint.Manager.File.MLFile.DefaultPrinter;
                PrintSettings oPrintSettings = MLPrint.Manager.File.MLFile.InputSettings.PrintOperationSettings.PrintSettings;
                int iTotalPageNumber = MLPrint.Manager.Input.TotalPageNumber;
                int iRowValueCount = MLPrint.Manager.Input.RowValueCount;
                List<int> oVisibleRowNumbers = MLPrint.Manager.Input.GetVisibleRowNumbers(false);
                string sCloudPrinterName = MLPrint.Manager.File.MLFile.CloudPrinterName;
                string sCloudPrinterDeviceName = MLPrint.Manager.File.MLFile.CloudPrinterDeviceName;
                int iCloudPrinterDeviceID = MLPrint.Manager.File.MLFile.CloudPrinterDeviceID;
                EnumPrintDestination ePrintDestination = MLPrint.Manager.File.MLFile.PrintDestination;
                string sCloudPrinterGroupID = MLPrint.Manager.File.MLFile.CloudPrinterGroupID;
                string sCloudPrinterGroupName = MLPrint.Manager.File.MLFile.CloudPrinterGroupName;
                PrintLayoutParam oPrintLayoutParam = PrintLayoutParam.Create(false,
                    sDefaultPrinter, oPrintSettings, iTotalPageNumber, iRowValueCount, oVisibleRowNumbers,
                    MLPrint.Manager.File.MLFile.DesignSettings, sCloudPrinterName,
                    sCloudPrinterDeviceName, iCloudPrinterDeviceID, ePrintDestination, sCloudPrinterGroupName, sCloudPrinterGroupID);

                // Forces all data, overriding the data type and unit stored in the print settings
                // for this preview.
                oPrintLayoutParam.PrintDataType = EnumPrintDataType.All;
                oPrintLayoutParam.PrintDataUnit = EnumPrintDataUnit.All;

                DateTime dBaseDate, dTargetDate;
                MLPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out dBaseDate, out dTargetDate);
                // 基準日設定値と現在日付の差の判定
                if (MLPrint.Manager.Print.IsBaseDateLimitError(dBaseDate, dTargetDate) && MLPrint.Manager.Date.GenerateBaseDateRangeErrorMessage(dBaseDate, dTargetDate))
                {
                    return false;
                }
                PrintTargetInfo oPrintTargetInfo;
                InputData.InputCheckErrorData oInputCheckError;
                if (MLPrint.Manager.Print.GetPrintTraget(sInputData, oPrintLayoutParam, out oPrintTargetInfo, out sError, out oInputCheckError, false) != EnumGetPrintTragetResult.OK)
                {
                    // The input-check warning and DoInputCheckError run only for interactive calls
                    // that produced error data; otherwise the caller gets only sError and false.
                    if (oInputCheckError != null && !bIsAutoPrint)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(sError, MessageBoxButton.OK, default(MessageBoxResult?), "#AppName#");
                        MLPrint.Manager.Input.DoInputCheckError(sInputData, oInputCheckError);
                    }
                    return false;
                }

                if (oPrintTargetInfo.TotalPrintNumber <= 0)
                {
                    sError = TELRIVIA.MLV5.Common.Preview.StringResource.MessageBoxText.PreviewTargetEmpty;
                    return false;
                }

                MLPrint.Manager.Log.Clear();
                MLPrint.Manager.Error.Clear();

                if (!MLPrint.Manager.Window.IsLogViewPanelClosed)
                {
                    MLPrint.Manager.Window.ActiveListWindow(EnumListWindow.Log);
                }

                // Busy state on; the finally block below clears it, but the driver check returns
                // before that try block, so it resets the state itself.
                this.UpdatePrintStatus(true);
                MLPrint.Manager.Printer.EnablePrinterDriver = (MLPrint.Manager.File.MLFile.DesignSettings.DeviceType != EnumDeviceType.TelriviaPrinter);

                //プリンタードライバー名が無い場合の処理
                if (MLPrint.Manager.File.MLFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter && MLPrint.Manager.Printer.Printers.PrinterInfo(MLPrint.Manager.File.MLFile.DefaultPrinter) == null)
                {
                    if (!MLPrint.Manager.Printer.HasEnablePrinterDriver(MLPrint.Manager.File.MLFile.DesignSettings.ColorPrinterSettings.DriverName))
                    {
                        UpdatePrintStatus(false);
                        return false;
                    }
                    // Sheet width and height, given in millimetres, are converted to dots at the
                    // file's PrinterDpm.
                    IntSize szPrintPaper = new IntSize
                    {
                        Width = TELRIVIA.MLV5.Common.Design.Library.MmToDot(MLPrint.Manager.File.MLFile.DesignSettings.PrinterDpm, MLPrint.Manager.File.MLFile.DesignSettings.SheetSettings.SheetWidth),
                        Height = TELRIVIA.MLV5.Common.Design.Library.MmToDot(MLPrint.Manager.File.MLFile.DesignSettings.PrinterDpm, MLPrint.Manager.File.MLFile.DesignSettings.SheetSettings.SheetHeight)
                    };
                    MLPrint.Manager.Printer.SetNotFoundPrinterDriver(MLPrint.Manager.File.MLFile.DefaultPrinter, MLPrint.Manager.File.MLFile.DesignSettings.PrinterDpm, szPrintPaper);
                }

                try
                {
                    string sPrinterName;
                    // For the printer-model device type the printer is looked up by model name;
                    // for every other type it is looked up by the file's default printer name.
                    if (MLPrint.Manager.File.MLFile.DesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
                        sPrinterName = MLPrint.Manager.File.MLFile.DesignSettings.PrinterModel;
                    else
                        sPrinterName = MLPrint.Manager.File.MLFile.DefaultPrinter;
                    // The dates are read again so the run uses the time at which the layout
                    // actually starts; the earlier values were only for the range check.
                    MLPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out dBaseDate, out dTargetDate);

                    // Captured before the run; its folder and page numbers are used to clear
                    // input-check errors once the run succeeds.
                    PreviewInputCheckInfo oPreviewInputCheckInfo = this.GetPreviewInputCheckInfo(oPrintTargetInfo);

                    bool isDetach = false;
                    MLFileSettings mlFileSettings = null;
                    // DetachPrintingInfo is read only for files that pass IsFileVersionAtLeast(1,
                    // MLV6); when it is set, the open file's MLFileSettings goes to the run.
                    if (MLPrint.Manager.File.MLFile.IsFileVersionAtLeast(1, EnumMLFileFormat.MLV6))
                    {
                        isDetach = MLPrint.Manager.File.MLFile.InputSettings.PrintOperationSettings.PrintSettings.DetachPrintingInfo;
                        if (isDetach) mlFileSettings = MLPrint.Manager.File.MLFileSettings;
                    }
                    // A null token is passed, so PreviewCancel has no effect on this synchronous
                    // run.
                    TELRIVIA.MLV5.Common.Print.PrintLayout oPrintLayout = new TELRIVIA.MLV5.Common.Print.PrintLayout(null,
                        MLPrint.Manager.File.FilePath,
                        null,
                        MLPrint.Manager.File.MLFile,
                        MLPrint.Manager.Input.FieldInfos,
                        oPrintTargetInfo,
                        dBaseDate,
                        dTargetDate,
                        isDetach,
                        mlFileSettings,
                        oPrintLayoutParam.PrinterName,
                        MLPrint.Manager.Printer.Printers[sPrinterName],
                        false,
                        string.Empty,
                        true,
                        bIsTrial,
                        false,
                        oPrintLayoutParam.CloudPrinterName,
                        oPrintLayoutParam.CloudPrinterDeviceName,
                        oPrintLayoutParam.CloudPrinterDeviceID,
                        oPrintLayoutParam.PrintDestination,
                        oPrintLayoutParam.CloudPrinterGroupName,
                        oPrintLayoutParam.CloudPrinterGroupFilter,
                        MLPrint.Manager.App.GetSasThreadIDPrefix() + MLPrint.Manager.App.SasPrintThreadIDCharacter,
                        oPrintLayoutParam.CloudPrinterGroupID, false, false, false);

                    // Input-check errors are cleared only after an OK run, but the preview data is
                    // parsed whatever the run returned.
                    if (oPrintLayout.Run() == EnumResult.OK)
                    {
                        MLPrint.Manager.Print.ClearInputCheckError(oPreviewInputCheckInfo.PrintDataFolder, oPreviewInputCheckInfo.PageNumberInfo);
                    }

                    PreviewDataParser oPreviewDataParser = new PreviewDataParser(oPrintLayout.PreviewDataFileInfo, MLPrint.Manager.Printer);
                    // If parsing fails the method returns false and the previously set parser
                    // stays in place.
                    if (!oPreviewDataParser.Parse())
                    {
                        sError = TELRIVIA.MLV5.Common.Preview.StringResource.MessageBoxText.ParsePreviewDataFailed;
                        return false;
                    }

                    // The setter re-evaluates the image-print command; Refresh(true) then redraws
                    // the view from the new data.
                    this.PreviewDataParser = oPreviewDataParser;
                    this.PreviewView.Refresh(true);
                }
                finally
                {
                    // Clears the busy state on every exit from the try block, including the parse
                    // failure return and any exception.
                    UpdatePrintStatus(false);
                }


            }
            else if (MLPrint.Manager.App.OperationMode == EnumOperationMode.PrintSort)
            {
                // Sort branch: the same checks as the layout branch, but using SelectSortDataParam
                // and PrintMultiLayout.
                PrintSettings oPrintSetting = MLPrint.Manager.File.MLFile.InputSettings.PrintOperationSettings.PrintSettings;
                int iTotalPageNumber = MLPrint.Manager.Input.TotalPageNumber;
                int iRowValueCount = MLPrint.Manager.Input.RowValueCount;
                List<int> oVisibleRowNumbers = MLPrint.Manager.Input.GetVisibleRowNumbers(false);

                SelectSortDataParam oSelectSortDataParam = SelectSortDataParam.Create(oPrintSetting,
                         iTotalPageNumber, iRowValueCount, oVisibleRowNumbers);

                // All data is forced here too, whatever the saved settings say.
                oSelectSortDataParam.PrintDataType = EnumPrintDataType.All;
                oSelectSortDataParam.PrintDataUnit = EnumPrintDataUnit.All;

                DateTime dBaseDate, dTargetDate;
                MLPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out dBaseDate, out dTargetDate);
                // 基準日設定値と現在日付の差の判定
                if (MLPrint.Manager.Print.IsBaseDateLimitError(dBaseDate, dTargetDate) && MLPrint.Manager.Date.GenerateBaseDateRangeErrorMessage(dBaseDate, dTargetDate))
                {
                    return false;
                }
                PrintTargetInfo oPrintTargetInfo;
                InputData.InputCheckErrorData oInputCheckError;
                // On failure it returns false with the sError from GetPrintTraget and shows no
                // input-check dialog, unlike the layout branch.
                if (MLPrint.Manager.Print.GetPrintTraget(sInputData, oSelectSortDataParam, out oPrintTargetInfo, out sError, out oInputCheckError) != EnumGetPrintTragetResult.OK)
                    return false;

                if (oPrintTargetInfo.TotalPrintNumber <= 0)
                {
                    sError = TELRIVIA.MLV5.Common.Preview.StringResource.MessageBoxText.PreviewTargetEmpty;
                    return false;
                }

                MLPrint.Manager.Log.Clear();
                MLPrint.Manager.Error.Clear();

                if (!MLPrint.Manager.Window.IsLogViewPanelClosed)
                {
                    MLPrint.Manager.Window.ActiveListWindow(EnumListWindow.Log);
                }

                // The try block that follows guarantees the busy state is cleared again.
                this.UpdatePrintStatus(true);
                try
                {
                    DateTime dPrintStartDate, dTargetDate1;
                    MLPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out dPrintStartDate, out dTargetDate1);

                    PreviewInputCheckInfo oPreviewInputCheckInfo = this.GetPreviewInputCheckInfo(oPrintTargetInfo);

                    // Runs with no cancel token, a local-printer destination, blank cloud values
                    // and a device ID of -1.
                    PrintMultiLayout oPrintMultiLayout = new PrintMultiLayout(null,
                        MLPrint.Manager.File.FilePath,
                        MLPrint.Manager.File.MLFile,
                        MLPrint.Manager.Input.FieldInfos,
                        oPrintTargetInfo,
                        dPrintStartDate,
                        dTargetDate1,
                        string.Empty,
                        null,
                        true,
                        bIsTrial,
                        false,
                        "",
                        "",
                        -1,
                        EnumPrintDestination.LocalPrinter,
                        "",
                        "",
                        null,
                        MLPrint.Manager.App.GetSasThreadIDPrefix() + MLPrint.Manager.App.SasThreadIDCharacter,
                        false, false, false, false, false);

                    // As in the layout branch, input-check errors are cleared only on an OK run,
                    // while parsing happens regardless.
                    if (oPrintMultiLayout.Run() == EnumResult.OK)
                    {
                        MLPrint.Manager.Print.ClearInputCheckError(oPreviewInputCheckInfo.PrintDataFolder, oPreviewInputCheckInfo.PageNumberInfo);
                    }

                    PreviewDataParser oPreviewDataParser = new PreviewDataParser(oPrintMultiLayout.PreviewDataFileInfo, MLPrint.Manager.Printer);
                    if (!oPreviewDataParser.Parse())
                    {
                        sError = TELRIVIA.MLV5.Common.Preview.StringResource.MessageBoxText.ParsePreviewDataFailed;
                        return false;
                    }

                    this.PreviewDataParser = oPreviewDataParser;
                    // This branch refreshes with false, whereas the layout branch passes true.
                    this.PreviewView.Refresh(false);

                }
                finally
                {
                    UpdatePrintStatus(false);
                }
            }
            return true;
        }
        /// <summary>
        /// プレビュー生成に使用する情報を作る
        /// </summary>
        /// <param name="oPrintTargetInfo"></param>
        /// <returns></returns>
        private PreviewInputCheckInfo GetPreviewInputCheckInfo(PrintTargetInfo oPrintTargetInfo)
        {
            // Returns null when the target info or its page list is null; otherwise it returns the
            // data folder plus each target page number in list order.
            PreviewInputCheckInfo oOut = null;
            if (oPrintTargetInfo != null && oPrintTargetInfo.Pages != null)
            {
                oOut = new PreviewInputCheckInfo();
                oOut.PrintDataFolder = oPrintTargetInfo.DataFolder;

                foreach (PrintTargetPageInfo item in oPrintTargetInfo.Pages)
                {
                    oOut.PageNumberInfo.Add(item.Page);
                }
            }

            return oOut;
        }

        /// <summary>
        /// リアルタイム開プレビューの条件を確認する
        /// </summary>
        /// <returns></returns>
        public bool IsEnabledBaseDateRealtimePreview()
        {
            // With time input set, preview is enabled when the realtime page is closed or the user
            // has entered input; without time input it is always enabled.
            bool isEnabled = false;
            if (MLPrint.Manager.Date.IsTimeInputSet)
            {
                //前提条件（『基準日を使用する』にチェックが入っている）
                //クローズ状態の場合はリアルタイム開状態でもreturn trueを返す
                isEnabled = !this.ViewModel.IsRealtimeOpenPage || MLPrint.Manager.Date.HasUserInput;
            }
            else
            {
                //クローズ状態の場合はreturn trueを返す
                isEnabled = true;
            }
            return isEnabled;
        }

        /// <summary>
        /// リアルタイム開状態を確認する
        /// </summary>
        /// <returns></returns>
        public void ShowRealtimePreviewLayout()
        {
            // Works only in realtime mode; an open realtime page is closed, and its data cleared
            // unless the base date is out of range, before the view is refreshed with true.
            if (this.ViewModel.PreviewType != EnumPreviewType.RealTime) return;
            //リアルタイム開状態の場合、クローズ状態に戻す
            if (this.ViewModel.IsRealtimeOpenPage)
            {
                this.ViewModel.IsRealtimeOpenPage = false;
                if (!MLPrint.Manager.Print.IsBaseDateLimitError()) this.Clear();
            }

            this.PreviewView.Refresh(true);
        }
        /// <summary>
        /// プレビュー処理実行時に呼ばれるメソッド
        /// </summary>
        /// <param name="oPreviewWorkInfos">プレビュー情報作成用パラメータ</param>
        /// <returns>処理結果</returns>
        public override EnumResult OnExecuteRealtimePreview(out List<PreviewWorkInfo> oPreviewWorkInfos)
        {
            // The out list is never null; every Cancel path returns it empty.
            oPreviewWorkInfos = new List<PreviewWorkInfo>();
            // Sort files never produce a realtime preview.
            if (MLPrint.Manager.File.FileType == EnumFileType.Sort) return EnumResult.Cancel;

            string sLayoutPath = MLPrint.Manager.File.FilePath;
            MLFile oLayout = MLPrint.Manager.File.MLFile;
            // With no loaded file or no path there is nothing to lay out.
            if (oLayout == null || string.IsNullOrEmpty(sLayoutPath)) return EnumResult.Cancel;

            // Uses RealTimePreviewSaveData instead of SaveData, the call the other preview paths
            // use.
            string sInput = MLPrint.Manager.Input.RealTimePreviewSaveData();
            // ファイルのプレビュー設定をビューに反映しておく
            this.SetPreviewSettings();

            // The global information file is optional; a relative path is resolved against the
            // layout file's path and loaded with GetReferFile, and the hash is not used.
            MLFile oGlobal = null;
            string sGlobalPath = oLayout.DesignSettings.GlobalInformationFile;
            if (!string.IsNullOrEmpty(sGlobalPath))
            {
                if (!System.IO.Path.IsPathRooted(sGlobalPath))
                {
                    sGlobalPath = LibString.GetRootedPathFromBasePath(sLayoutPath, sGlobalPath);
                }
                string sGlobalHash;
                oGlobal = MLPrint.Manager.File.GetReferFile(sGlobalPath, out sGlobalHash);
            }

            List<int> oSelectPage = new List<int>();
            oSelectPage.Add(1);

            DateTime dPrintStartDate, dTargetDate;

            // The first out value, which the other calls name the base date, is stored in
            // dTargetDate here and passed in the same argument position as dBaseDate in the other
            // PrintLayout calls.
            MLPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out dTargetDate, out dPrintStartDate);
            // Uses the argument-less range check, then the message call, and cancels only when
            // both return true.
            if (MLPrint.Manager.Print.IsBaseDateLimitError() && MLPrint.Manager.Date.GenerateBaseDateRangeErrorMessage(dTargetDate, dPrintStartDate)) return EnumResult.Cancel;


            string sPrinterName;
            // Same printer-name rule as the other paths: model name for the printer-model device
            // type, default printer name otherwise.
            if (MLPrint.Manager.File.MLFile.DesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
                sPrinterName = MLPrint.Manager.File.MLFile.DesignSettings.PrinterModel;
            else
                sPrinterName = MLPrint.Manager.File.MLFile.DefaultPrinter;

            //印刷設定の情報を更新

            string sDefaultPrinter = MLPrint.Manager.File.MLFile.DefaultPrinter;
            PrintSettings oPrintSettings = MLPrint.Manager.File.MLFile.InputSettings.PrintOperationSettings.PrintSettings;
            int iTotalPageNumber = MLPrint.Manager.Input.TotalPageNumber;
            int iRowValueCount = MLPrint.Manager.Input.RowValueCount;
            List<int> oVisibleRowNumbers = MLPrint.Manager.Input.GetVisibleRowNumbers(false);
            string sCloudPrinterName = MLPrint.Manager.File.MLFile.CloudPrinterName;
            string sCloudPrinterDeviceName = MLPrint.Manager.File.MLFile.CloudPrinterDeviceName;
            int iCloudPrinterDeviceID = MLPrint.Manager.File.MLFile.CloudPrinterDeviceID;
            EnumPrintDestination ePrintDestination = MLPrint.Manager.File.MLFile.PrintDestination;
            string sCloudPrinterGroupID = MLPrint.Manager.File.MLFile.CloudPrinterGroupID;
            string sCloudPrinterGroupName = MLPrint.Manager.File.MLFile.CloudPrinterGroupName;
            PrintLayoutParam oPrintLayoutParam = PrintLayoutParam.Create(false,
                sDefaultPrinter, oPrintSettings, iTotalPageNumber, iRowValueCount, oVisibleRowNumbers,
                MLPrint.Manager.File.MLFile.DesignSettings, sCloudPrinterName,
                sCloudPrinterDeviceName, iCloudPrinterDeviceID, ePrintDestination, sCloudPrinterGroupName, sCloudPrinterGroupID);


            //プレビュー対象の情報を作る
            InputData.PageInfo oCurrentPageInfo = MLPrint.Manager.Input.ViewModel.CurrentPageInfo;
            int iCurPage = MLPrint.Manager.Input.ViewModel.CurrentPageNumber;
            // The keyboard-focused row handle is an index into the visible-row list, whose entries
            // are 1-based row numbers.
            int rowHandle = MLPrint.Manager.Input.GetView().RealtimePreviewKeyBoardFocusedRowHandle;
            int curRow = 0;
            // Example with visible rows [2, 5, 9]: handle 1 gives curRow 4 and RowRange "5";
            // handle 3 is past the end, so curRow is 3 and RowRange "4"; an empty list leaves
            // curRow 0 and RowRange "1".
            if (oVisibleRowNumbers.Count > 0 && oVisibleRowNumbers.Count > rowHandle)
            {
                curRow = oVisibleRowNumbers[rowHandle] - 1;
            }
            else if (oVisibleRowNumbers.Count > 0 && oVisibleRowNumbers.Count <= rowHandle)
            {
                curRow = rowHandle;
            }
            // Narrows the target to one row; RowRange is 1-based, so curRow is incremented.
            oPrintLayoutParam.PrintDataUnit = EnumPrintDataUnit.RowRange;
            oPrintLayoutParam.PrintDataType = EnumPrintDataType.All;
            oPrintLayoutParam.RowRange = (curRow + 1).ToString();

            string sError = string.Empty;
            InputData.InputCheckErrorData oInputCheckError;
            PrintTargetInfo oPrintTargetInfo;
            // The realtime overload of GetPrintTraget receives true as its last argument; its out
            // target info goes to RealTimePreviewRun.
            MLPrint.Manager.Print.GetPrintTraget(sInput, oPrintLayoutParam, out oPrintTargetInfo, out sError, out oInputCheckError, true);

            // The run and the returned work item both use this clone, so CodePageName and Layout
            // come from the copy, not from the open file object.
            MLFile oTmpLayout = oLayout.Clone() as MLFile;

            bool isDetach = false;
            MLFileSettings mlFileSettings = null;
            if (oTmpLayout.IsFileVersionAtLeast(1, EnumMLFileFormat.MLV6))
            {
                isDetach = oTmpLayout.InputSettings.PrintOperationSettings.PrintSettings.DetachPrintingInfo;
                // The detached settings are looked up for the clone and the layout path; whether
                // they exist is not used.
                if (isDetach) mlFileSettings = MLPrint.Manager.File.GetMLFileSettings(oTmpLayout, sLayoutPath, out bool isExist);
            }

            // RealTimePreviewRun gets the current page info, the targets, the global file, the
            // page number and the row index, and returns the generated field values in outFields.
            EnumResult eResult = new TELRIVIA.MLV5.Common.Print.PrintLayout(null, sLayoutPath, null, oTmpLayout,
                MLPrint.Manager.Input.FieldInfos,
                null,
                dTargetDate, dPrintStartDate,
                isDetach,
                mlFileSettings,
                oPrintLayoutParam.PrinterName,
                MLPrint.Manager.Printer.Printers[sPrinterName],
                false, string.Empty, true, false,
                false,
                oPrintLayoutParam.CloudPrinterName,
                oPrintLayoutParam.CloudPrinterDeviceName,
                oPrintLayoutParam.CloudPrinterDeviceID,
                oPrintLayoutParam.PrintDestination,
                oPrintLayoutParam.CloudPrinterGroupName,
                oPrintLayoutParam.CloudPrinterGroupFilter,
                MLPrint.Manager.App.GetSasThreadIDPrefix() + MLPrint.Manager.App.SasPrintThreadIDCharacter,
                oPrintLayoutParam.CloudPrinterGroupID, false, false, false).RealTimePreviewRun(oCurrentPageInfo, oPrintTargetInfo, oGlobal, null, null, iCurPage, curRow, out string[] outFields); //データ格納ファイル名
            // When the run fails, the empty list set at the start goes back to the caller together
            // with that result.
            if (eResult != EnumResult.OK) return eResult;

            // A single work item is built with the layout file as both layout and body and no sort
            // file.
            PreviewWorkInfo oInfo = new PreviewWorkInfo();
            oInfo.Fields = outFields;
            oInfo.SortFilePath = string.Empty;
            oInfo.LayoutFilePath = sLayoutPath;
            oInfo.BodyLayoutFilePath = sLayoutPath;
            oInfo.BodyLayoutCodePage = oTmpLayout.CodePageName;
            oInfo.Layout = oTmpLayout;
            oInfo.Global = oGlobal;

            oPreviewWorkInfos = new List<PreviewWorkInfo> { oInfo };

            return eResult;
        }
        /// <summary>
        /// リアルタイム開ボタンの押下処理
        /// </summary>
        public EnumResult PreviewRealtimeOpenClosePage()
        {
            // Works only in realtime mode; each call flips the page between open and closed.
            if (this.ViewModel.PreviewType != EnumPreviewType.RealTime) return EnumResult.Cancel;
            //ボタン押下時はリアルタイム開->クローズか、クローズ->リアルタイム開しかない
            this.ViewModel.IsRealtimeOpenPage = !this.ViewModel.IsRealtimeOpenPage;
            // Data is cleared on both transitions unless the base date is out of range.
            if (!MLPrint.Manager.Print.IsBaseDateLimitError()) this.Clear();
            //リアルタイム開状態の時はプレビュー情報を作る
            if (this.ViewModel.IsRealtimeOpenPage)
            {
                try
                {
                    this.m_bIsRunRealTimeOpenPage = true;
                    // Builds the preview synchronously; on success the log is shown and the
                    // preview window is activated, and the sError text is not used here.
                    if (this.ShowPreview(false, out string sError))
                    {
                        MLPrint.Manager.Log.ViewModel.ShowLog();
                        MLPrint.Manager.Window.ActivePrevieWindow();
                        return EnumResult.OK;
                    }
                    return EnumResult.Cancel;
                }
                finally
                {
                    this.m_bIsRunRealTimeOpenPage = false;
                }
            }
            else
            {
                // Closing the page only refreshes the view.
                this.PreviewView.Refresh(true);
                return EnumResult.OK;
            }
        }

        /// <summary>
        /// レイアウト設定変更時に呼ぶ関数
        /// </summary>
        public void OnModifyLayoutSetting()
        {
            // Only a realtime preview reacts to layout changes.
            if (this.ViewModel == null) return;
            if (this.ViewModel.PreviewType != EnumPreviewType.RealTime) return;

            //リアルタイムプレビュー開の状態の場合は、新規にプレビューを生成し直す
            if (this.ViewModel.IsRealtimeOpenPage)
            {
                // An open realtime page is closed, and its data cleared unless the base date is
                // out of range, so the next open builds data from the changed layout.
                this.ViewModel.IsRealtimeOpenPage = false;
                if (!MLPrint.Manager.Print.IsBaseDateLimitError()) this.Clear();
            }

            this.PreviewView.Refresh(true);
        }
        /// <summary>
        /// プレビュー表示を印刷イメージ印刷する実行可否を返す
        /// </summary>
        /// <returns>プレビュー表示を印刷イメージ印刷が実行可能ならTrue</returns>
        public bool PrintImageCanExecute()
        {
            // Requires a non-closed mode, the Default application status (so not during a running
            // preview), preview data and a visible view.
            if (MLPrint.Manager.App.OperationMode != EnumOperationMode.Closed &&
                MLPrint.Manager.App.ApplicationStatus == EnumApplicationStatus.Default &&
                MLPrint.Manager.Preview.HasPreviewData && this.PreviewView != null &&
                this.PreviewView.IsVisible)
                return true;
            return false;
        }
        /// <summary>
        /// プレビュー表示を印刷イメージ印刷する
        /// </summary>
        /// <returns>プレビュー表示を印刷イメージ印刷成功ならTrue</returns>
        public bool PrintImageExecute()
        {
            try
            {
                // The user may print all pages only; page range entry is disabled.
                PrintDialog oPrintDialog = new PrintDialog();
                oPrintDialog.PageRangeSelection = PageRangeSelection.AllPages;
                oPrintDialog.UserPageRangeEnabled = false;
                bool? bResult = oPrintDialog.ShowDialog();
                // ShowDialog returns false or null when the user cancels; both end here with
                // false.
                if (bResult != true) return false;
                // Current is zero-based, so page 0 becomes page 1 in the range; the document is
                // one page built from the view's canvas at the printer's printable size.
                FixedDocument oDoc = this.CreateImagePrintDoc(PageRangeSelection.UserPages, new PageRange(m_oPreviewDataParser.Current + 1),
                    oPrintDialog.PrintableAreaWidth, oPrintDialog.PrintableAreaHeight);
                // A null or empty document, for example when the canvas could not be created,
                // aborts without printing.
                if (oDoc == null || oDoc.Pages == null || oDoc.Pages.Count <= 0) return false;
                // The file path is used as the print job description.
                oPrintDialog.PrintDocument(oDoc.DocumentPaginator, MLPrint.Manager.File.FilePath);
            }
            finally
            {
                // Focus returns to the main window even when printing throws.
                Application.Current.MainWindow.Focus();
            }
            return true;
        }
        /// <summary>
        /// Same conditions as PrintImageCanExecute, plus the application's AllowExcelAutomation
        /// setting.
        /// </summary>
        public bool ExcelAutomationCanExecute()
        {
            if (MLPrint.Manager.App.OperationMode != EnumOperationMode.Closed &&
                MLPrint.Manager.App.ApplicationStatus == EnumApplicationStatus.Default &&
                MLPrint.Manager.Preview.HasPreviewData && this.PreviewView != null &&
                this.PreviewView.IsVisible && MLPrint.Manager.App.AllowExcelAutomation)
                return true;
            return false;
        }
        public bool ExcelAutomationExecute(EnumAutomationType AutomationType)
        {
            // Delegates fully to the view; its result is returned unchanged.
            return this.PreviewView.ExecuteExcelAutomation(AutomationType);
        }
        /// <summary>
        /// プレビュー時のキャンセル
        /// </summary>
        /// <returns></returns>
        public bool PreviewCancel()
        {
            // Only requests cancellation while a preview is running; true means the token was
            // signalled, not that the worker has stopped.
            if (m_oCancelTokenSource != null && MLPrint.Manager.App.ApplicationStatus == EnumApplicationStatus.RunningPreview)
            {
                m_oCancelTokenSource.Cancel();
                return true;
            }
            return false;
        }

        #endregion

        #region "プライベートメソッド"

        #region "プレビュー設定ファイルの値を各ViewModelに反映するメソッド"

        /// <summary>
        /// Copies the file's zoom, auto-fit and rotation into the view; does nothing when either
        /// the file or the view is missing.
        /// </summary>
        public void SetPreviewSettings()
        {
            if (MLPrint.Manager.File.MLFile == null || this.PreviewView == null)
                return;

            //ズーム倍率
            this.PreviewView.ViewModel.ZoomRatio = MLPrint.Manager.File.MLFile.InputSettings.PreviewSettings.ZoomRatio;
            //画面に合わせるチェックBOXの状態
            this.PreviewView.ViewModel.IsAutoZoom = MLPrint.Manager.File.MLFile.InputSettings.PreviewSettings.AdjustScreen;
            //回転状態
            this.PreviewView.SetSheetRotation(MLPrint.Manager.File.MLFile.InputSettings.PreviewSettings.SheetRotation);
        }

        #region "オプション設定変更時"

        public void OnModifyOptionSetting()
        {
            // Option changes can switch between realtime and manual, so the preview type is
            // re-evaluated.
            this.ChangePreviewType();
        }
        #endregion
        #endregion
        /// <summary>
        /// 印刷状態を更新する
        /// </summary>
        /// <param name="bIsRun">印刷実行中フラグ</param>
        private void UpdatePrintStatus(bool bIsRun)
        {
            // The progress bar, IsRun and the event always change together; every path that sets
            // true has a matching reset to false.
            MLPrint.Manager.Window.StatusBarViewModel.IsProgressBarVisible = bIsRun;
            m_bIsRun = bIsRun;
            if (this.PreviewStatusChanged != null) this.PreviewStatusChanged();
        }
        /// <summary>
        /// 印刷イメージ印刷用FixedDocumentを生成する
        /// </summary>
        /// <param name="eSelection">ページ範囲選択</param>
        /// <param name="oPageRange">ページ番号範囲</param>
        /// <param name="nPrintableAreaWidth">プリンタの印刷領域幅</param>
        /// <param name="nPrintableAreaHeight">プリンタの印刷領域高さ</param>
        /// <returns>印刷イメージ印刷用FixedDocument</returns>
        private FixedDocument CreateImagePrintDoc(PageRangeSelection eSelection, PageRange oPageRange,
            double nPrintableAreaWidth, double nPrintableAreaHeight)
        {
            // Builds a one-page document from the view's canvas, placed at the top-left corner and
            // sized to the printable area.
            FixedDocument oDocument = new FixedDocument();
            Canvas oCanvas;
            try
            {
                // Any exception while creating the canvas yields null, which makes
                // PrintImageExecute return false.
                oCanvas = this.PreviewView.CreateImageCanvas();
            }
            catch
            {
                return null;
            }
            FixedPage oPage = new FixedPage();
            FixedPage.SetTop(oCanvas, 0);
            FixedPage.SetLeft(oCanvas, 0);
            oPage.Width = nPrintableAreaWidth;
            oPage.Height = nPrintableAreaHeight;
            oPage.Children.Add(oCanvas);

            Size sz = new Size(nPrintableAreaWidth, nPrintableAreaHeight);
            // The page is never shown on screen, so it is measured, arranged and laid out by hand
            // before it is printed.
            oPage.Measure(sz);
            oPage.Arrange(new Rect(new Point(), sz));
            oPage.UpdateLayout();

            PageContent oContent = new PageContent();
            ((System.Windows.Markup.IAddChild)oContent).AddChild(oPage);

            // The paginator page size matches the printable area given by the print dialog.
            oDocument.DocumentPaginator.PageSize = new Size(nPrintableAreaWidth, nPrintableAreaHeight);
            oDocument.Pages.Add(oContent);

            return oDocument;
        }
        /// <summary>
        /// スレッド生成
        /// </summary>
        private void CreatePreviewThread()
        {
            // One long-lived worker thread serves every queued preview job.
            m_oPreviewThread = new Thread(new ThreadStart(this.DoWork));
            // As a background thread it does not keep the process alive when the application
            // exits.
            m_oPreviewThread.IsBackground = true;
            // STA, the apartment WPF objects need, and it must be set before Start.
            m_oPreviewThread.SetApartmentState(ApartmentState.STA);
            m_oPreviewThread.Start();
        }
        #endregion
        #region "イベントハンドラ"
        /// <summary>
        /// ファイルが閉じられた
        /// </summary>
        private void File_Closed(MLFile oMLFile)
        {
            // Same clean-up as Clear, with Refresh(false) running before Close.
            string sPreviewDataFolderPath = string.Empty;
            if (this.PreviewDataParser != null) sPreviewDataFolderPath = this.PreviewDataParser.PreviewDataFolder;
            this.PreviewDataParser = null;
            if (this.PreviewView != null)
            {
                this.PreviewView.Refresh(false);
                this.PreviewView.Close();
            }
            if (!string.IsNullOrEmpty(sPreviewDataFolderPath)) TELRIVIA.MLV5.Common.File.Library.DeleteFolder(sPreviewDataFolderPath);
        }
        #region "プレビュースレッド"
        /// <summary>
        /// スレッド処理
        /// </summary>
        private void DoWork()
        {
            // The worker copies the UI thread's culture so formatting and resources match what the
            // user sees.
            Thread.CurrentThread.CurrentCulture = Application.Current.Dispatcher.Thread.CurrentCulture;
            Thread.CurrentThread.CurrentUICulture = Application.Current.Dispatcher.Thread.CurrentUICulture;

            // Each pass handles at most one job after a wake-up.
            while (true)
            {
                // Wait can only be called while the thread holds the monitor; it releases the
                // monitor while blocked and takes it back after a PulseAll from a Show method.
                Monitor.Enter(m_oLockObject);
                // バッファが空ならブロックして待つ
                Monitor.Wait(m_oLockObject);

                // The lock is taken again on the same object; this works because the thread
                // already owns the monitor.
                lock (m_oLockObject)
                {
                    EnumResult eResult;
                    PreviewResult oResult = new PreviewResult();
                    // The trial flag is read for each job; only layout jobs apply the
                    // local-printer IsIgnoreTrialEdition exception.
                    bool bIsTrial = MLPrint.Manager.App.IsTrialEdition;
                    // Dispatches on the job type; any other value, including null, reaches the
                    // InvalidOperationException at the end.
                    if (m_oPreviewThreadArg is LayoutArgs)
                    {
                        LayoutArgs oLayoutArgs = m_oPreviewThreadArg as LayoutArgs;
                        try
                        {
                            if (oLayoutArgs.Param.PrintDestination == EnumPrintDestination.LocalPrinter && MLPrint.Manager.App.IsIgnoreTrialEdition)
                                bIsTrial = false;
                            // Driver use is switched off only for the printer-model device type.
                            MLPrint.Manager.Printer.EnablePrinterDriver = (oLayoutArgs.MLFile.DesignSettings.DeviceType != EnumDeviceType.TelriviaPrinter);

                            //プリンタードライバー名が無い場合の処理
                            if (oLayoutArgs.MLFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter && MLPrint.Manager.Printer.Printers.PrinterInfo(oLayoutArgs.MLFile.DefaultPrinter) == null)
                            {
                                // This continue skips the rest of this job and goes to the next
                                // turn of the while(true) loop. The finally below still posts the
                                // completion to the UI thread and clears the argument, and the
                                // preview thread then waits for the next request.
                                if (!MLPrint.Manager.Printer.HasEnablePrinterDriver(oLayoutArgs.MLFile.DesignSettings.ColorPrinterSettings.DriverName)) continue;
                                IntSize szPrintPaper = new IntSize
                                {
                                    Width = TELRIVIA.MLV5.Common.Design.Library.MmToDot(oLayoutArgs.MLFile.DesignSettings.PrinterDpm, oLayoutArgs.MLFile.DesignSettings.SheetSettings.SheetWidth),
                                    Height = TELRIVIA.MLV5.Common.Design.Library.MmToDot(oLayoutArgs.MLFile.DesignSettings.PrinterDpm, oLayoutArgs.MLFile.DesignSettings.SheetSettings.SheetHeight)
                                };
                                MLPrint.Manager.Printer.SetNotFoundPrinterDriver(oLayoutArgs.MLFile.DefaultPrinter, oLayoutArgs.MLFile.DesignSettings.PrinterDpm, szPrintPaper);
                            }

                            string sPrinterName;
                            if (oLayoutArgs.MLFile.DesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
                                sPrinterName = oLayoutArgs.MLFile.DesignSettings.PrinterModel;
                            else
                                sPrinterName = oLayoutArgs.MLFile.DefaultPrinter;
                            DateTime dBaseDate, dTargetDate;
                            // The dates are taken when the worker starts the job, not when it was
                            // queued.
                            MLPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out dBaseDate, out dTargetDate);

                            PreviewInputCheckInfo oPreviewInputCheckInfo = this.GetPreviewInputCheckInfo(oLayoutArgs.PrintTargetInfo);

                            bool isDetach = false;
                            MLFileSettings mlFileSettings = null;
                            if (oLayoutArgs.MLFile.IsFileVersionAtLeast(1, EnumMLFileFormat.MLV6))
                            {
                                isDetach = oLayoutArgs.MLFile.InputSettings.PrintOperationSettings.PrintSettings.DetachPrintingInfo;
                                if (isDetach) mlFileSettings = MLPrint.Manager.File.GetMLFileSettings(oLayoutArgs.MLFile, oLayoutArgs.FilePath, out bool isExist);
                            }

                            // Uses the token of the current m_oCancelTokenSource, so PreviewCancel
                            // can stop this run.
                            TELRIVIA.MLV5.Common.Print.PrintLayout oPrintLayout = new TELRIVIA.MLV5.Common.Print.PrintLayout(m_oCancelTokenSource.Token,
                                oLayoutArgs.FilePath,
                                null,
                                oLayoutArgs.MLFile,
                                oLayoutArgs.FieldInfos,
                                oLayoutArgs.PrintTargetInfo,
                                dBaseDate,
                                dTargetDate,
                                isDetach,
                                mlFileSettings,
                                oLayoutArgs.Param.PrinterName,
                                MLPrint.Manager.Printer.Printers[sPrinterName],
                                false, string.Empty, true, bIsTrial,
                                false,
                                oLayoutArgs.Param.CloudPrinterName,
                                oLayoutArgs.Param.CloudPrinterDeviceName,
                                oLayoutArgs.Param.CloudPrinterDeviceID,
                                oLayoutArgs.Param.PrintDestination,
                                oLayoutArgs.Param.CloudPrinterGroupName,
                                oLayoutArgs.Param.CloudPrinterGroupFilter,
                                MLPrint.Manager.App.GetSasThreadIDPrefix() + MLPrint.Manager.App.SasPrintThreadIDCharacter,
                                oLayoutArgs.Param.CloudPrinterGroupID, false, false, false);

                            // The result and the PreviewDataFileInfo are packed into a
                            // PreviewResult for the UI thread.
                            eResult = oPrintLayout.Run();

                            oResult = new PreviewResult
                            {
                                Result = eResult,
                                PreviewDataFileInfo = oPrintLayout.PreviewDataFileInfo,
                                PreviewInputCheckInfo = oPreviewInputCheckInfo
                            };
                        }
                        catch (Exception ex)
                        {
                            // An exception is not rethrown; it travels in the result and is
                            // reported by PreviewThreadCompleted.
                            oResult = new PreviewResult { Exception = ex };
                        }
                        finally
                        {
                            // The completion is posted to the dispatcher with BeginInvoke, so
                            // PreviewThreadCompleted runs later on the UI thread. Because of that,
                            // the PreviewView and the status bar are never touched from this
                            // thread. The callback is posted on success, on exception and on the
                            // early continue above.
                            if (oLayoutArgs.PreviewThreadCompletedEvent != null) Application.Current.Dispatcher.BeginInvoke(oLayoutArgs.PreviewThreadCompletedEvent, oResult);
                            // Reset while the lock is still held, so the next wake-up does not see
                            // this finished job.
                            m_oPreviewThreadArg = null;
                            LibSystemResource.ReleaseUIElementOnBackgroundSTA();
                        }
                    }
                    else if (m_oPreviewThreadArg is SortArgs)
                    {
                        SortArgs oSortArgs = m_oPreviewThreadArg as SortArgs;
                        // For sort jobs the dates and input-check info are taken before the try
                        // block.
                        DateTime dPrintStartDate, dTargetDate;
                        MLPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out dPrintStartDate, out dTargetDate);

                        PreviewInputCheckInfo oPreviewInputCheckInfo = this.GetPreviewInputCheckInfo(oSortArgs.PrintTargetInfo);

                        try
                        {
                            // Same fixed local-printer values as the synchronous sort path, but
                            // with the current cancel token.
                            PrintMultiLayout oPrintMultiLayout = new PrintMultiLayout(m_oCancelTokenSource.Token,
                                oSortArgs.FilePath,
                                oSortArgs.MLFile,
                                oSortArgs.FieldInfos,
                                oSortArgs.PrintTargetInfo,
                                dPrintStartDate,
                                dTargetDate,
                                string.Empty,
                                null,
                                true,
                                bIsTrial,
                                false,
                                "",
                                "",
                                -1,
                                EnumPrintDestination.LocalPrinter,
                                "",
                                "",
                                null,
                                MLPrint.Manager.App.GetSasThreadIDPrefix() + MLPrint.Manager.App.SasThreadIDCharacter,
                                false, false, false, false, false);

                            eResult = oPrintMultiLayout.Run();

                            oResult = new PreviewResult
                            {
                                Result = eResult,
                                PreviewDataFileInfo = oPrintMultiLayout.PreviewDataFileInfo,
                                PreviewInputCheckInfo = oPreviewInputCheckInfo
                            };
                        }
                        catch (Exception ex)
                        {
                            oResult = new PreviewResult { Exception = ex };
                        }
                        finally
                        {
                            // As with layout jobs, the completion is posted to the UI thread and
                            // the argument is cleared.
                            if (oSortArgs.PreviewThreadCompletedEvent != null) Application.Current.Dispatcher.BeginInvoke(oSortArgs.PreviewThreadCompletedEvent, oResult);
                            m_oPreviewThreadArg = null;
                            LibSystemResource.ReleaseUIElementOnBackgroundSTA();
                        }
                    }
                    else
                    {
                        // Thrown for any other argument, including null.
                        throw new InvalidOperationException();
                    }
                }
            }
        }
        /// <summary>
        /// プレビュー処理完了時のイベント処理
        /// </summary>
        /// <param name="e">プレビュー処理結果</param>
        private void PreviewThreadCompleted(PreviewResult e)
        {
            try
            {
                // The log is shown first, even for a null or failed result.
                MLPrint.Manager.Log.ViewModel.ShowLog();
                // A null result only clears the busy state in the finally block.
                if (e == null) return;
                if (e.Exception != null)
                {
                    // HandleException runs first; a message box then shows a generic text when the
                    // exception message is empty, or text built from the exception otherwise.
                    this.HandleException(e.Exception, false);
                    if (string.IsNullOrEmpty(e.Exception.Message))
                        MessageBoxBase.ShowWarnningLevelMessage(TELRIVIA.MLV5.Common.Preview.StringResource.MessageBoxText.CreatePreviewDataFailed,
                            MessageBoxButton.OK, default(MessageBoxResult?), "#AppName#");
                    else
                        MessageBoxBase.ShowWarnningLevelMessage(TELRIVIA.MLV5.Common.Preview.StringResource.MessageBoxText.GetPreviewException(e.Exception),
                            MessageBoxButton.OK, default(MessageBoxResult?), "#AppName#");

                    return;
                }
                switch (e.Result)
                {
                    // A parse failure warns and keeps the existing parser and its folder.
                    case EnumResult.OK:
                        // プレビューデータを既存プレビューデータに上書きする（追加されるデータ用のファイルも上書きすること）
                        PreviewDataParser oPreviewDataParser = new PreviewDataParser(e.PreviewDataFileInfo, MLPrint.Manager.Printer);
                        if (!oPreviewDataParser.Parse())
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(TELRIVIA.MLV5.Common.Preview.StringResource.MessageBoxText.ParsePreviewDataFailed,
                                MessageBoxButton.OK, default(MessageBoxResult?), "#AppName#");
                            break;
                        }
                        // The old data folder is deleted before the swap, so only the newest data
                        // set stays on disk.
                        if (this.PreviewDataParser != null && !string.IsNullOrEmpty(this.PreviewDataParser.PreviewDataFolder)) TELRIVIA.MLV5.Common.File.Library.DeleteFolder(this.PreviewDataParser.PreviewDataFolder);
                        this.PreviewDataParser = oPreviewDataParser;
                        // Input-check errors are cleared only when page info was collected.
                        if (e.PreviewInputCheckInfo != null) MLPrint.Manager.Print.ClearInputCheckError(e.PreviewInputCheckInfo.PrintDataFolder, e.PreviewInputCheckInfo.PageNumberInfo);
                        this.PreviewView.Refresh(true);
                        MLPrint.Manager.Window.ActivePrevieWindow();
                        break;
                    // Cancel, including a cancel through PreviewCancel, shows the generic failure
                    // message.
                    case EnumResult.Cancel:
                        MessageBoxBase.ShowWarnningLevelMessage(TELRIVIA.MLV5.Common.Preview.StringResource.MessageBoxText.CreatePreviewDataFailed,
                            MessageBoxButton.OK, default(MessageBoxResult?), "#AppName#");
                        break;
                    // Error shows no message here.
                    case EnumResult.Error:
                        break;
                    default:
                        break;
                }
            }
            finally
            {
                // Always clears the busy state that ShowPreviewLayout or ShowPreviewSort set.
                UpdatePrintStatus(false);
            }

        }
        #endregion
        /// <summary>
        /// プレビュービューのシート回転変更イベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PreviewView_OnSheetRotated(object sender, EventArgs e)
        {
            // Rotation is written back only when a view model exists, a preview is showing and a
            // file is loaded.
            if (this.PreviewView == null) return;
            if (this.PreviewView.ViewModel == null) return;

            if (!this.PreviewView.ViewModel.IsPreview) return;

            if (MLPrint.Manager.File.MLFile == null) return;

            // The file is updated and UpdateEdit is called only when the rotation really differs,
            // so SetPreviewSettings pushing the file's own value back does not count as an edit.
            if (!(MLPrint.Manager.File.MLFile.InputSettings.PreviewSettings.SheetRotation.Equals(this.PreviewView.GetSheetRotation())))
            {
                MLPrint.Manager.File.MLFile.InputSettings.PreviewSettings.SheetRotation = this.PreviewView.GetSheetRotation();
                MLPrint.Manager.File.UpdateEdit();
            }
        }
        /// <summary>
        /// プレビュービューのViewModel変更イベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (this.PreviewView == null) return;
            if (this.PreviewView.ViewModel == null) return;

            if (!this.PreviewView.ViewModel.IsPreview) return;

            if (MLPrint.Manager.File.MLFile == null) return;

            // Only zoom ratio and auto-zoom are saved; any other property change is ignored.
            switch (e.PropertyName)
            {
                case "ZoomRatio":
                    // As with rotation, the write and the UpdateEdit call happen only when the
                    // value differs from the file's.
                    if (!(MLPrint.Manager.File.MLFile.InputSettings.PreviewSettings.ZoomRatio.Equals(this.PreviewView.ViewModel.ZoomRatio)))
                    {
                        MLPrint.Manager.File.MLFile.InputSettings.PreviewSettings.ZoomRatio = this.PreviewView.ViewModel.ZoomRatio;
                        MLPrint.Manager.File.UpdateEdit();
                    }
                    break;
                case "IsAutoZoom":
                    // Auto-zoom is stored in the file's AdjustScreen setting, again only when it
                    // changes.
                    if (!(MLPrint.Manager.File.MLFile.InputSettings.PreviewSettings.AdjustScreen.Equals(this.PreviewView.ViewModel.IsAutoZoom)))
                    {
                        MLPrint.Manager.File.MLFile.InputSettings.PreviewSettings.AdjustScreen = this.PreviewView.ViewModel.IsAutoZoom;
                        MLPrint.Manager.File.UpdateEdit();
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region "内部クラス"
        /// <summary>
        /// レイアウト実行引数
        /// </summary>
        private class LayoutArgs
        {
            /// <summary>
            /// プレビュー実行中断を検知するためのCancellationToken
            /// </summary>
            public CancellationToken CancelToken { get; set; }
            /// <summary>
            /// プレビュースレッド完了時のイベントデリゲート
            /// </summary>
            public PreviewThreadCompletedEvent PreviewThreadCompletedEvent { get; set; }
            /// <summary>
            /// レイアウトファイルのフルパス
            /// </summary>
            public string FilePath { get; set; }
            /// <summary>
            /// フィールド情報（フィールド名、キー）
            /// </summary>
            public SortedList<string, InputData.FieldInfo> FieldInfos { get; set; }
            /// <summary>
            /// ラベルファイルの情報
            /// </summary>
            public MLFile MLFile { get; set; }
            /// <summary>
            /// 印刷処理で使用する情報
            /// </summary>
            public PrintLayoutParam Param { get; set; }
            /// <summary>
            /// プレビュー対象となる情報
            /// </summary>
            public PrintTargetInfo PrintTargetInfo { get; set; }
        }
        /// <summary>
        /// 整列プレビュー実行引数
        /// </summary>
        private class SortArgs
        {
            /// <summary>
            /// プレビュー実行中断を検知するためのCancellationToken
            /// </summary>
            public CancellationToken CancelToken { get; set; }
            /// <summary>
            /// プレビュースレッド完了時のイベントデリゲート
            /// </summary>
            public PreviewThreadCompletedEvent PreviewThreadCompletedEvent { get; set; }
            /// <summary>
            /// レイアウトファイルのフルパス
            /// </summary>
            public string FilePath { get; set; }
            /// <summary>
            /// フィールド情報（フィールド名、キー）
            /// </summary>
            public SortedList<string, InputData.FieldInfo> FieldInfos { get; set; }
            /// <summary>
            /// ラベルファイルの情報
            /// </summary>
            public MLFile MLFile { get; set; }
            /// <summary>
            /// 印刷処理で使用する情報
            /// </summary>
            public SelectSortDataParam Param { get; set; }
            /// <summary>
            /// プレビュー対象となる情報
            /// </summary>
            public PrintTargetInfo PrintTargetInfo { get; set; }
        }
        #endregion
    }
}
