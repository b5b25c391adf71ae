/*
 * Runs preset printing: it picks the printer, the print adjustment and the sequence for the
 * current layout or sorted-layout file, and it starts print-call and reservation prints. A print
 * start first runs GetPrintTarget on the calling thread. That step commits edits, checks the
 * license, the base date, the quantities and the input data, and may regroup records by layout.
 * The result is packed into a PrintArgs and handed over through m_oPrintArgs to one background STA
 * thread, which Initialize creates. That thread waits on m_oLockObject, runs PrintPresetLayout,
 * and posts a PrintResult to the UI dispatcher. There, PrintThreadCompleted reports the outcome,
 * clears print jobs or deletes reservations, and resets the running status. Initialize must
 * succeed before a print is started, because until then no thread takes the queued arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;

using DevExpress.Xpf.Ribbon;

using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Component;
using TELRIVIA.MLV5.Common.Print;
using static TELRIVIA.MLV5.Common.Print.StringResource;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLPresetPrint.Print.UI.Dialog;
using TELRIVIA.MLV5.MLPresetPrint.Windows;
using WPFSubWindow = System.Windows.Window;

namespace TELRIVIA.MLV5.MLPresetPrint.Print
{
    using Input = TELRIVIA.MLV5.Common.Input.Data.Input;

    /// <summary>
    /// The layout dialogs come from the ManagerBase methods SelectLayoutPrinter,
    /// SetLayoutPrintAdjust and SetLayoutSequence. The shared application state is reached through
    /// the static MLPresetPrint.Manager facades (File, Preset, App, Window, Date, Input, Log).
    /// </summary>
    public class Manager : TELRIVIA.MLV5.Common.Print.ManagerBase
    {
        /// <summary>
        /// UpdatePrintStatus raises this with no arguments, once when a job is queued and again
        /// when its result has been handled. Handlers read IsRun to learn the new state.
        /// </summary>
        public event PrintStatusChangedEventHandler PrintStatusChanged;

        /// <summary>
        /// Set to true in PrintPresetStart before the job is queued. It is set back to false only
        /// in the finally of PrintThreadCompleted, so it also covers the time the job waits for the
        /// worker.
        /// </summary>
        private bool m_bIsRun;
        /// <summary>
        /// The single worker created by CreatePrintThread. It runs the endless loop in DoWork.
        /// </summary>
        private Thread m_oPrintThread;
        /// <summary>
        /// The monitor for Monitor.Wait and PulseAll, and the lock around every read and write of
        /// m_oPrintArgs.
        /// </summary>
        private readonly object m_oLockObject = new object(); //コンストラクタで作成
        /// <summary>
        /// PrintPresetStart replaces this for each job. PrintCancel calls Cancel on it only while
        /// the application status is RunningPrint, and the token reaches PrintPresetLayout through
        /// PrintArgs.CancelToken.
        /// </summary>
        private CancellationTokenSource m_oCancelTokenSource;

        /// <summary>
        /// The handoff slot between threads. A non-null value means a job is waiting;
        /// PrintPresetStart sets it and DoWork takes it and nulls it, always under m_oLockObject.
        /// </summary>
        private PrintArgs m_oPrintArgs;
        /// <summary>
        /// A concrete delegate type, so that Dispatcher.BeginInvoke can take PrintThreadCompleted
        /// together with its PrintResult argument.
        /// </summary>
        private delegate void PrintThreadCompletedEvent(PrintResult e);
        private class PrintArgs                                             //印刷スレッドへの引数
        {
            public CancellationToken CancelToken { get; set; }              //印刷停止判定トークン
            public PrintThreadCompletedEvent PrintThreadCompletedEvent { get; set; }    //印刷スレッド完了後にメイン（UI）スレッドで印刷結果の反映を行うイベント 
            public EnumPrintType PrintType { get; set; }                    //印刷請求か印刷プレビューか
            public bool IsTrial { get; set; }                               //試用モードかどうか
            public List<object> PrintTargetRecords { get; set; }            //印刷対象のプリセットレコード
            /// <summary>
            /// This list runs in parallel with PrintTargetRecords: entry i is the sheet count for
            /// record i. GetPrintTarget keeps the two lists aligned, including when it reorders
            /// them.
            /// </summary>
            public List<int> PrintTargetQuantities { get; set; }            //印刷対象レコードの印刷枚数
            public EnumShowPrintPrompt ShowPrintPrompt { get; set; }        //印刷中の印刷画面設計プロンプト表示設定
        }

        /// <summary>
        /// When Exception is set, the worker never assigned Result, so PrintThreadCompleted checks
        /// Exception first and ignores Result.
        /// </summary>
        private class PrintResult                                           //印刷スレッド完了通知のイベントハンドラ（引数）
        {
            public Exception Exception { get; set; }
            public EnumResult Result { get; set; }
            public EnumPrintType PrintType { get; set; }                    //印刷請求か印刷プレビューか
            public List<object> PrintTargetRecords { get; set; }            //印刷対象のプリセットレコード
        }

        /// <summary>
        /// GetPrintTarget uses this only to keep each record paired with its quantity while it
        /// groups and reorders the two parallel lists.
        /// </summary>
        private class PrintGroupByLayout                                   //印刷ボタン押下時点の印刷対象レコードに含まれる印刷画面設計でグループ化するときのデータ構造
        {
            public object PrintTargetRecord { get; set; }            //印刷対象のプリセットレコード
            public int PrintTargetQuantity { get; set; }            //印刷対象レコードの印刷枚数
            public string LayoutFilePath { get; set; }              //印刷実行時に使用する印刷画面設計のファイル名
            public string SortFilePath { get; set; }                //印刷実行時に使用するデータ並び替えファイルのファイル名
        }






        /// <summary>
        /// No worker thread exists yet; the thread is started by Initialize.
        /// </summary>
        public Manager()
        {
            IsInitialized = false;
        }

        #region IManager メンバ

        public bool IsRun
        {
            get { return m_bIsRun; }
        }

        /// <summary>
        /// The base class is initialized first. If it fails, the base error is returned in sError,
        /// no thread is created and IsInitialized stays false.
        /// </summary>
        public override bool Initialize(out string sError)
        {
            if (!base.Initialize(out sError))
            {
                return false;
            }
            CreatePrintThread();             //印刷スレッド作成
            IsInitialized = true;
            return true;
        }

        /// <summary>
        /// Layout files have their own printer changed. Sort files have the printer of the layout
        /// they reference changed. Any other file type returns Error without showing a dialog.
        /// </summary>
        public EnumResult SelectPrinter()
        {
            switch (MLPresetPrint.Manager.File.FileType)
            {
                case EnumFileType.Layout:
                    return SelectLayoutPrinter();
                case EnumFileType.Sort:
                    return SelectSortedLayoutPrinter();
                default:
                    return EnumResult.Error;
            }
        }

        /// <summary>
        /// Uses the same Layout/Sort dispatch as SelectPrinter, but for the print adjustment
        /// dialog.
        /// </summary>
        public EnumResult SetPrintAdjust()
        {
            switch (MLPresetPrint.Manager.File.FileType)
            {
                case EnumFileType.Layout:
                    return SetLayoutPrintAdjust();
                case EnumFileType.Sort:
                    return SetSortedLayoutPrintAdjust();
                default:
                    return EnumResult.Error;
            }
        }

        /// <summary>
        /// Uses the same Layout/Sort dispatch as SelectPrinter, but for the print sequence dialog.
        /// </summary>
        public EnumResult SetSequence()
        {
            switch (MLPresetPrint.Manager.File.FileType)
            {
                case EnumFileType.Layout:
                    return SetLayoutSequence();
                case EnumFileType.Sort:
                    return SetSortedLayoutSequence();
                default:
                    return EnumResult.Error;
            }
        }

        /// <summary>
        /// Returns OK as soon as the job is queued, not when printing ends. The end is signalled by
        /// PrintStatusChanged and handled in PrintThreadCompleted.
        /// </summary>
        public EnumResult PrintCallStart()
        {
            return PrintPresetStart(EnumPrintType.PrintCall);
        }

        /// <summary>
        /// Same as PrintCallStart, but for reservation printing. After a successful print, this
        /// type may trigger DeleteReservations.
        /// </summary>
        public EnumResult PrintReservationStart()
        {
            return PrintPresetStart(EnumPrintType.PrintReservation);
        }

        /// <summary>
        /// Decides whether the cancel command is available and returns the focused record's default
        /// printer and device type. If a facade is missing or the check returns early, the outputs
        /// stay as an empty caption and TelriviaPrinter. A preview run always gives false.
        /// Otherwise the result is true when the printer is valid, and true only while a print runs
        /// when it is not. Example: idle with an invalid printer gives false; printing with no
        /// layout file gives true and an empty caption.
        /// </summary>
        public bool PrintCancelCanExecute(out string PrinterCaption, out EnumDeviceType DeviceType)
        {
            PrinterCaption = string.Empty;
            DeviceType = EnumDeviceType.TelriviaPrinter;

            if (MLPresetPrint.Manager.App == null)
            {
                return false;
            }

            if (MLPresetPrint.Manager.File == null)
            {
                return false;
            }

            if (MLPresetPrint.Manager.Preset == null)
            {
                return false;
            }
            if (MLPresetPrint.Manager.Preset.PresetDataViewModel == null)
            {
                return false;
            }

            // True only while a print is running, so cancel stays available even when the focused
            // record's printer cannot be checked.
            bool bCancelEnable = false;
            switch (MLPresetPrint.Manager.App.ApplicationStatus)
            {
                case App.EnumApplicationStatus.RunningPrint:
                    {
                        bCancelEnable = true;
                        break;
                    }
                case App.EnumApplicationStatus.RunningPreview:
                    {
                        return false;
                    }
                default:
                    {
                        bCancelEnable = false;
                        break;
                    }

            }

            // ChangeCurrentMLFile changes the current-file state shared by the other facades. The
            // path is saved here so that the finally can switch back on every return path.
            string sCurrentMLFilePath = MLPresetPrint.Manager.File.FilePath;
            try
            {
                // Switches to the file of the focused grid row, so the layout read below belongs
                // to that row and not to the previously current file.
                MLPresetPrint.Manager.File.ChangeCurrentMLFile(MLPresetPrint.Manager.Preset.PresetDataViewModel.FocusedRecordMLFilePath);

                MLFile oLayoutFile = MLPresetPrint.Manager.File.GetCurrentLayoutFile();
                if (oLayoutFile == null)
                {
                    // Without a layout file, no printer is known and the outputs keep their
                    // defaults.
                    return bCancelEnable;
                }

                PrinterCaption = oLayoutFile.DefaultPrinter;
                DeviceType = oLayoutFile.DesignSettings.DeviceType;

                if (MLPresetPrint.Manager.Print.IsValidPrinter(PrinterCaption, DeviceType))
                {
                    return true;
                }
                else
                {
                    return bCancelEnable;
                }
            }
            finally
            {
                MLPresetPrint.Manager.File.ChangeCurrentMLFile(sCurrentMLFilePath);
            }

        }

        /// <summary>
        /// Works in two modes. While a print runs, it only signals the token, and the worker stops
        /// with a Cancel result that PrintThreadCompleted handles. Otherwise, after the user
        /// confirms, it clears the queued jobs on the focused record's printer.
        /// </summary>
        public EnumResult PrintCancel()
        {
            // Returns OK at once: Cancel only requests the stop, and the print is still finishing
            // on the worker thread.
            if (m_oCancelTokenSource != null && MLPresetPrint.Manager.App.ApplicationStatus == App.EnumApplicationStatus.RunningPrint)
            {
                m_oCancelTokenSource.Cancel();
                return EnumResult.OK;
            }

            string sPrinterCaption;
            EnumDeviceType enDeviceType;
            if (!PrintCancelCanExecute(out sPrinterCaption, out enDeviceType))
            {
                return EnumResult.Error;
            }
            // Reached, for example, when a print is running but the focused record has no layout
            // file: the check passed, but no printer name is known.
            if (string.IsNullOrEmpty(sPrinterCaption))
            {
                return EnumResult.Error;
            }

            switch (enDeviceType)
            {
                // TelriviaPrinter passes true to CancelPrintJob and ColorPrinter passes false.
                // PrintThreadCompleted uses the same split for its bIsLocal argument.
                case EnumDeviceType.TelriviaPrinter:
                    {
                        if (MessageBoxBase.ShowWarnningLevelMessage(MessageBoxText.GetSendCancelPrompt(sPrinterCaption), MessageBoxButton.OKCancel)
                                                                                                                                != MessageBoxResult.OK)
                        {
                            return EnumResult.Cancel;
                        }

                        if (PrintJob.CancelPrintJob(sPrinterCaption, true) != PrintJob.EnumClearResult.OK)
                        {
                            MessageBoxBase.ShowErrorLevelMessage(MessageBoxText.SendCancelFailed, MessageBoxButton.OK);
                            return EnumResult.Error;
                        }

                        return EnumResult.OK;
                    }
                case EnumDeviceType.ColorPrinter:
                    {
                        if (MessageBoxBase.ShowWarnningLevelMessage(MessageBoxText.GetCancelJobPrompt(sPrinterCaption), MessageBoxButton.OKCancel)
                                                                                                                            != MessageBoxResult.OK)
                        {
                            return EnumResult.Cancel;
                        }

                        if (PrintJob.CancelPrintJob(sPrinterCaption, false) != PrintJob.EnumClearResult.OK)
                        {
                            MessageBoxBase.ShowErrorLevelMessage(MessageBoxText.CancelJobFailed, MessageBoxButton.OK);
                            return EnumResult.Error;
                        }

                        return EnumResult.OK;
                    }
                // Other device types clear no jobs but still report OK.
                default:
                    {
                        return EnumResult.OK;
                    }
            }
        }

        /// <summary>
        /// Builds and checks everything a print needs, in this order: commit edits, license, target
        /// records, base date, quantity and input check for each record, and optional regrouping by
        /// layout. The outputs start as trial, two empty lists and no prompt, so every early return
        /// leaves them in that state. Any failure shows its own message and returns a non-OK
        /// result, which the caller passes on without printing.
        /// </summary>
        public EnumResult GetPrintTarget(EnumPrintType PrintType,
                                         out bool IsTrial,
                                         out List<object> PrintTargetRecords,
                                         out List<int> PrintTargetQuantities,
                                         out EnumShowPrintPrompt ShowPrintPrompt)

        {
            string sErrorMessage = null;
            Input oErrorCheckData = null;
            string sErrorItemName = null;

            IsTrial = true;
            PrintTargetRecords = new List<object>();
            PrintTargetQuantities = new List<int>();
            ShowPrintPrompt = EnumShowPrintPrompt.None;

            //印刷実行前のデータ確定処理
            //印刷請求の場合、複数行データ中のカーソルの行をコミットして他の選択中の行にも適用
            //印刷予約の場合、予約データの編集中をコミットして予約一覧へ内容反映
            switch (PrintType)
            {
                // A failed commit (for example invalid cell input) stops the print with the
                // commit's own result.
                case EnumPrintType.PrintCall:
                    {
                        EnumResult eResult = MLPresetPrint.Manager.Preset.CommitEditingFocusedData();
                        if (eResult != EnumResult.OK)
                        {
                            return eResult;
                        }
                        break;
                    }
                case EnumPrintType.PrintReservation:
                    {
                        EnumResult eResult = MLPresetPrint.Manager.Preset.CommitEditingFocusedData();
                        if (eResult != EnumResult.OK)
                        {
                            return eResult;
                        }
                        break;
                    }
                // Preview and any other type only post the editor value, and they need a focused
                // record whose data has been called. Otherwise a warning is shown and Error
                // returned.
                default:
                    {
                        MLPresetPrint.Manager.Preset.PostEditor();

                        Common.Preset.Data.ReserveRecord oPreviewRecord = MLPresetPrint.Manager.Preset.PresetDataViewModel.FocusedRecord;
                        if (oPreviewRecord == null || oPreviewRecord.IsDataCalled == false)
                        {
                            MessageBoxBase.ShowWarnningLevelMessage(Common.Preset.StringResource.MessageBoxText.NotCalledReservationRecord, MessageBoxButton.OK);
                            return EnumResult.Error;
                        }

                        break;
                    }
            }

            //使用権の検証
            EnumOperateEdition eOperateEdition = MLPresetPrint.Manager.App.AuthorizeLicense(false);
            // The title is refreshed right after AuthorizeLicense, so it shows the edition just
            // returned.
            MLPresetPrint.Manager.Window.UpdateMainWindowTitle();
            // With an online license not in trial start: a print edition prints in full; a trial
            // edition prints in full unless the local-printer license has expired, in which case
            // it prints as trial with a warning; anything else is refused. Offline or in trial
            // start: a print edition prints in full, a trial edition prints as trial with a
            // notice, and anything else is refused.
            if (MLPresetPrint.Manager.App.IsOnlineLicense && !MLPresetPrint.Manager.App.IsStartTrial)
            {
                if (AuthenticateBase.IsPrintOperateEdition(eOperateEdition))
                {
                    IsTrial = false;
                }
                else if (AuthenticateBase.IsTrialEdition(eOperateEdition))
                {
                    if (MLPresetPrint.Manager.App.IsLicenseExpiredLocalPrinter)
                    {
                        IsTrial = true;
                        MessageBoxBase.ShowWarnningLevelMessage(MessageBoxText.AuthenticateLocalPrintNotAllow, MessageBoxButton.OK);
                    }
                    else
                    {
                        IsTrial = false;
                    }
                }
                else
                {
                    MessageBoxBase.ShowWarnningLevelMessage(MessageBoxText.AuthenticateNotAllow, MessageBoxButton.OK);
                    return EnumResult.Error;
                }
            }
            else
            {
                if (AuthenticateBase.IsPrintOperateEdition(eOperateEdition))
                {
                    IsTrial = false;
                }
                else if (AuthenticateBase.IsTrialEdition(eOperateEdition))
                {
                    IsTrial = true;
                    MessageBoxBase.ShowWarnningLevelMessage(MessageBoxText.AuthenticateTrial, MessageBoxButton.OK);
                }
                else
                {
                    MessageBoxBase.ShowWarnningLevelMessage(MessageBoxText.AuthenticateNotAllow, MessageBoxButton.OK);
                    return EnumResult.Error;
                }
            }

            //印刷対象レコードの取得
            List<Common.Preset.Data.ReserveRecord> oPrintTargetReservedRecords = null;
            // PrintCall and PreviewPage take the grid's selected rows. Reservation takes all
            // reserve records, copied into a new list so that later changes to ReserveRecords do
            // not affect this one.
            switch (PrintType)
            {
                case EnumPrintType.PrintCall:
                case EnumPrintType.PreviewPage:
                    {
                        //印刷請求の場合、ActiveEditorが変更されていないことが前提となるのでグリッドの選択行から印刷対象を取得する
                        oPrintTargetReservedRecords = MLPresetPrint.Manager.Preset.PresetDataViewModel.SelectedRecords;
                        break;
                    }
                default:
                    {
                        //印刷予約の場合、ツールバーの押下であれば入力の応じて行が編集モードになるため印刷対象データはすべての予約データになる
                        oPrintTargetReservedRecords = new List<Common.Preset.Data.ReserveRecord>(MLPresetPrint.Manager.Preset.PresetDataViewModel.ReserveRecords);
                        break;
                    }
            }

            // Null entries and records still flagged IsStatusNew are dropped. The records are
            // typed as object to match PrintArgs and PrintResult.
            IEnumerable<object> oPrintTargetRecordsQuery = oPrintTargetReservedRecords
                                                                .Where((oRecord) => { return oRecord != null && oRecord.IsStatusNew == false; })
                                                                .Select((oRecord) => { return oRecord as object; });
            if (oPrintTargetRecordsQuery != null)
            {
                PrintTargetRecords = oPrintTargetRecordsQuery.ToList();
            }
            // For example, a selection made up only of new rows leaves the list empty, so nothing
            // is printed and a warning is shown.
            if (PrintTargetRecords == null ||
                PrintTargetRecords.Count < 1)
            {
                MessageBoxBase.ShowWarnningLevelMessage(MessageBoxText.PrintTargetEmpty, MessageBoxButton.OK);
                return EnumResult.Error;
            }

            //基準日の検証
            DateTime oBaseTime;
            DateTime oSystemTime;
            MLPresetPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out oBaseTime, out oSystemTime);
            // A base date out of range stops the print only when GenerateBaseDateRangeErrorMessage
            // returns true. When it returns false, the checks go on with the same dates.
            if (IsBaseDateLimitError(oBaseTime, oSystemTime))
            {
                if (MLPresetPrint.Manager.Date.GenerateBaseDateRangeErrorMessage(oBaseTime, oSystemTime))
                {
                    return EnumResult.Error;
                }
            }

            //枚数0印刷設定の初期化
            int? nPrintQuantity = null;
            // Checks each record against its own ML file. The current file is switched to the
            // record's path and restored in the finally on every iteration, including the early
            // returns. nPrintQuantity holds the count the user entered, asked at most once and
            // then reused.
            foreach (object oItem in PrintTargetRecords)
            {
                string sPreviousMLFilePath = MLPresetPrint.Manager.File.FilePath;
                try
                {
                    // Every entry came from a ReserveRecord list, so this cast gives a
                    // ReserveRecord for each item.
                    Common.Preset.Data.ReserveRecord oRecord = oItem as Common.Preset.Data.ReserveRecord;
                    Common.Preset.Data.FieldSettings oFieldSettings = MLPresetPrint.Manager.Preset.GetFieldSettings(oRecord.MLFilePath);
                    MLPresetPrint.Manager.File.ChangeCurrentMLFile(oRecord.MLFilePath);

                    string sCodePageName = MLPresetPrint.Manager.File.MLFile.CodePageName;
                    ArrayOfInputObject oInputObjects = MLPresetPrint.Manager.File.MLFile.InputSettings.InputObjects;
                    // The file version decides whether null columns are allowed, and
                    // GetPrintQuantity uses that when it reads the quantity from the input values.
                    bool bIsCanNullColumn = MLPresetPrint.Manager.File.IsMLFileVersionAtLeast(6, Common.App.EnumMLFileFormat.MLV6);

                    int nTargetPrintQuantity = Common.Preset.Data.PresetRecordBase.GetPrintQuantity(oFieldSettings, oRecord.InputValues,
                                                                                                    sCodePageName, oInputObjects, bIsCanNullColumn);
                    // A count below 1 stops PrintCall and PreviewPage. For a reservation, the
                    // first such record opens SetPrintQuantity, and its answer is used for this
                    // record and for every later one below 1. Example: quantities 3, 0, 0 with an
                    // answer of 2 give [3, 2, 2]; cancelling the dialog returns its result.
                    if (nTargetPrintQuantity < 1)
                    {
                        if (nPrintQuantity == null)
                        {
                            switch (PrintType)
                            {
                                case EnumPrintType.PrintCall:
                                case EnumPrintType.PreviewPage:
                                    {
                                        MessageBoxBase.ShowWarnningLevelMessage(Common.Preset.StringResource.MessageBoxText.PrintEmptyQuantityFaild, MessageBoxButton.OK);
                                        return EnumResult.Error;
                                    }
                                default:
                                    {
                                        SetPrintQuantity oSetPrintQuantity = new SetPrintQuantity();
                                        EnumResult eResult = oSetPrintQuantity.ShowDialog();
                                        if (eResult != EnumResult.OK)
                                        {
                                            return eResult;
                                        }
                                        nPrintQuantity = oSetPrintQuantity.GetPrintQuantity();
                                        break;
                                    }
                            }
                        }
                        // nPrintQuantity is non-null here, because the branch above either set it
                        // or returned.
                        nTargetPrintQuantity = (int)nPrintQuantity;
                    }
                    // Added in step with the records, so index i stays the count for
                    // PrintTargetRecords[i].
                    PrintTargetQuantities.Add(nTargetPrintQuantity);

                    int nCheckRow = 0;
                    bool bIsListOneRecordView = MLPresetPrint.Manager.Preset.IsPageView();    //レコードモード   一覧
                    int nRowIndex = MLPresetPrint.Manager.Preset.PresetDataViewModel.ReserveRecords.IndexOf(oRecord);       //予約データ上の位置
                    // Turns the 0-based IndexOf result into a 1-based row number, with 0 for not
                    // found. Example: index 4 gives row 5, and -1 gives 0. The row is passed to
                    // CheckInputData only when not in page view; in page view the check row stays
                    // 0.
                    nRowIndex = (nRowIndex != -1) ? (nRowIndex + 1) : 0;
                    if (!bIsListOneRecordView)
                    {
                        nCheckRow = nRowIndex;       //一覧モードの場合の参照行     -1:参照行なし  1～:一覧上の行位置)  -この時点では対象プリセットレコードが非選択状態
                    }

                    //入力ミスチェックの実行
                    DateTime oCheckBaseTime;
                    DateTime oCheckSystemTime;
                    // The dates are read again for each record, so each check uses the current
                    // base and system time.
                    MLPresetPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out oCheckBaseTime, out oCheckSystemTime);
                    // The check stops at the first record that fails: the message is shown, the
                    // field is marked through DoInputCheckError and Error is returned. Earlier
                    // records have already had their error marks cleared.
                    if (!MLPresetPrint.Manager.Input.CheckInputData(MLPresetPrint.Manager.File.MLFile,
                                                      MLPresetPrint.Manager.File.GlobalFile,
                                                      oFieldSettings,
                                                      oRecord.InputValues, oCheckBaseTime,
                                                      nCheckRow,
                                                      out sErrorMessage,
                                                      out oErrorCheckData,
                                                      out sErrorItemName))
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(sErrorMessage, MessageBoxButton.OK);

                        bool bSelect = true;        //プレビュー印刷か予約一覧の行編集なので非選択状態のプリセットレコードを選択状態にする
                        // PrintCall and PreviewPage work on rows the user already selected, so
                        // only a reservation print selects the failing row.
                        if ((PrintType == EnumPrintType.PrintCall) || (PrintType == EnumPrintType.PreviewPage) )
                        {
                            bSelect = false;
                        }
                        MLPresetPrint.Manager.Preset.DoInputCheckError(oErrorCheckData, oRecord, oFieldSettings, nRowIndex, bSelect);

                        return EnumResult.Error;
                    }

                    // Clears any error mark left by an earlier failed check on this record.
                    if (oRecord != null)
                    {
                        MLPresetPrint.Manager.Preset.ClearInputCheckError(oRecord);
                    }
                }
                finally
                {
                    MLPresetPrint.Manager.File.ChangeCurrentMLFile(sPreviousMLFilePath);
                }
            }

            // Groups by the pair of layout path and sort path; Tuple compares by value, so records
            // with equal paths share a group. More than one group opens the multiple-layout
            // dialog, and cancelling it returns its result.
            IEnumerable<IGrouping<Tuple<string, string>, object>> oQueryGroupByLayout = PrintTargetRecords.GroupBy(oItem => new Tuple<string, string>((oItem as Common.Preset.Data.ReserveRecord).LayoutFilePath, (oItem as Common.Preset.Data.ReserveRecord).SortFilePath));
            if (oQueryGroupByLayout != null && oQueryGroupByLayout.Count() > 1)
            {
                SetMultipleLayoutPrintAction oSetMultipleLayoutPrintAction = new SetMultipleLayoutPrintAction();
                EnumResult eResult = oSetMultipleLayoutPrintAction.ShowDialog();
                if (eResult != EnumResult.OK)
                {
                    return eResult;
                }

                // When GroupByLayout is chosen, records with the same paths are placed together.
                // Groups follow the order in which each key first appears, and records keep their
                // order within a group. Example: layouts A, B, A with quantities 1, 2, 3 become A,
                // A, B with 1, 3, 2.
                if (oSetMultipleLayoutPrintAction.GetDataSort() == EnumSortReserveData.GroupByLayout)
                {
                    // Each record is wrapped with its quantity, so that reordering the records
                    // moves their counts with them.
                    List<PrintGroupByLayout> oPrintGroupByLayouts = new List<PrintGroupByLayout>(PrintTargetRecords.Count);
                    for (int i = 0; i < PrintTargetRecords.Count; i++)
                    {
                        PrintGroupByLayout oPrintGroupByLayout = new PrintGroupByLayout();
                        oPrintGroupByLayout.PrintTargetRecord = PrintTargetRecords[i];
                        oPrintGroupByLayout.PrintTargetQuantity = PrintTargetQuantities[i];
                        oPrintGroupByLayout.LayoutFilePath = (PrintTargetRecords[i] as Common.Preset.Data.ReserveRecord).LayoutFilePath;
                        oPrintGroupByLayout.SortFilePath = (PrintTargetRecords[i] as Common.Preset.Data.ReserveRecord).SortFilePath;
                        oPrintGroupByLayouts.Add(oPrintGroupByLayout);
                    }

                    IEnumerable<IGrouping<Tuple<string, string>, PrintGroupByLayout>> oQueryGroupByLayout_Seq = oPrintGroupByLayouts.GroupBy(oItem => new Tuple<string, string>(oItem.LayoutFilePath, oItem.SortFilePath));
                    List<object> oTmpRecords = new List<object>();
                    List<int> oTmpQuantities = new List<int>();
                    foreach (IGrouping<Tuple<string, string>, PrintGroupByLayout> oGrouping in oQueryGroupByLayout_Seq)
                    {
                        foreach (object oGroupingItem in oGrouping)
                        {
                            if (oGroupingItem is PrintGroupByLayout)
                            {
                                PrintGroupByLayout oPrintGroupByLayout = oGroupingItem as PrintGroupByLayout;
                                oTmpRecords.Add(oPrintGroupByLayout.PrintTargetRecord);
                                oTmpQuantities.Add(oPrintGroupByLayout.PrintTargetQuantity);
                            }
                        }
                    }
                    // Both lists are replaced together, keeping the index pairing for PrintArgs.
                    PrintTargetRecords = oTmpRecords;
                    PrintTargetQuantities = oTmpQuantities;
                }

                // The dialog's prompt setting applies whether or not the records were reordered.
                // With a single layout group, ShowPrintPrompt stays None.
                ShowPrintPrompt = oSetMultipleLayoutPrintAction.GetPrintPromp();
            }
            return EnumResult.OK;
        }

        /// <summary>
        /// Same check as the overload, using the current base and system time.
        /// </summary>
        public bool IsBaseDateLimitError()
        {
            DateTime oBaseTime;
            DateTime oSystemTime;
            MLPresetPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out oBaseTime, out oSystemTime);

            return IsBaseDateLimitError(oBaseTime, oSystemTime);
        }

        /// <summary>
        /// The non-short-circuit | runs both checks. The result is true if the base time breaks
        /// either the lower or the upper limit.
        /// </summary>
        public bool IsBaseDateLimitError(DateTime oBaseTime, DateTime oSystemTime)
        {
            bool bIsLower = MLPresetPrint.Manager.Date.IsBaseTimeLowerError(oBaseTime, oSystemTime);
            bool bIsUpper = MLPresetPrint.Manager.Date.IsBaseTimeUpperError(oBaseTime, oSystemTime);
            return bIsLower | bIsUpper;
        }

        #endregion

        #region MLファイル関連コントロール
        /// <summary>
        /// Changes the printer of the open layout file. When the printing info is held in a
        /// separate settings file, that file's DefaultPrinter is copied onto the layout before the
        /// dialog. After the dialog, the chosen printer is copied back and the settings file saved.
        /// </summary>
        private EnumResult SelectLayoutPrinter()
        {
            try
            {
                string sFilePath = MLPresetPrint.Manager.File.FilePath;
                MLFile oLayoutFile = MLPresetPrint.Manager.File.MLFile;
                MLFileSettings oMLFileSettings = null;
                if (oLayoutFile.IsDetachPrintingInfo())
                {
                    Exception ex = null;
                    oMLFileSettings = MLFileSettings.Load(sFilePath, string.Empty, out ex);
                    if (oMLFileSettings != null)
                    {
                        oLayoutFile.DefaultPrinter = oMLFileSettings.DefaultPrinter;
                    }
                }

                //プリンタドライバを設定
                EnumResult eResult = base.SelectLayoutPrinter(true, sFilePath, oLayoutFile, false, false, false, false, oMLFileSettings, null);
                if (eResult != EnumResult.OK)
                {
                    return eResult;
                }

                // oMLFileSettings is used here only when the detached branch above loaded it. If
                // Load returned null, this line dereferences that null, and the catch below
                // handles the exception.
                if (oLayoutFile.IsDetachPrintingInfo())
                {
                    oMLFileSettings.DefaultPrinter = oLayoutFile.DefaultPrinter;
                    string sError;
                    oMLFileSettings.Save(out sError, false);
                }

                // After the change: the editing flag, the preview, the state of the home commands
                // and the driver name in the status bar are refreshed, so the UI shows the new
                // printer.
                MLPresetPrint.Manager.File.UpdateIsEditingMLFile();
                MLPresetPrint.Manager.Preview.OnModifyLayoutSetting();
                MLPresetPrint.Manager.Window.MainViewModel.HomeCommand.AllCommandCanExecute();
                MLPresetPrint.Manager.Window.SetStatusBarDriverName();

                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                // Any exception is passed to HandleException with true and turned into Error; no
                // exception reaches the caller.
                HandleException(ex, true);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// Changes the printer of the layout referenced by the current sort file. OpenSortedLayout
        /// returns its path, an open stream, whether that stream should be closed here, and the
        /// loaded layout. After the dialog, the layout is saved through the stream and registered
        /// with SetReferFile, and the UI is refreshed as for a plain layout.
        /// </summary>
        private EnumResult SelectSortedLayoutPrinter()
        {
            System.IO.FileStream oStream = null;
            bool bAutoClose = true;
            try
            {
                string sLayoutFilePath;
                MLFile oReferenceMLFile;
                EnumResult eAcquireRersult = MLPresetPrint.Manager.File.OpenSortedLayout(out sLayoutFilePath,
                                                                           out oStream, out bAutoClose,
                                                                           out oReferenceMLFile);
                if (eAcquireRersult != EnumResult.OK)
                {
                    return eAcquireRersult;
                }

                // bIsDedicatedFile tells whether this layout keeps its printing info in its own
                // settings file, and so which save path is used below.
                MLFileSettings oRerenceFileSettings = MLPresetPrint.Manager.File.GetMLFileSettings(oReferenceMLFile, sLayoutFilePath, out bool bIsDedicatedFile);
                // The clone keeps the layout as it was before the dialog changes it.
                // SaveSortedLayoutDetach receives it next to the changed layout.
                MLFile oOriginalLayoutFileSettingsClone = oReferenceMLFile.Clone() as MLFile;

                //プリンタドライバを設定
                EnumResult eSelectPrinterResult = base.SelectLayoutPrinter(true, sLayoutFilePath,
                                                                      oReferenceMLFile, false, false, false, false,
                                                                      oRerenceFileSettings,
                                                                      MLPresetPrint.Manager.File.MLFile);
                if (eSelectPrinterResult != EnumResult.OK)
                {
                    return eSelectPrinterResult;
                }

                if (bIsDedicatedFile)
                {
                    EnumResult eSaveLayoutDetachResult = MLPresetPrint.Manager.File.SaveSortedLayoutDetach(sLayoutFilePath, oStream,
                                                                                             oReferenceMLFile, oOriginalLayoutFileSettingsClone);
                    if (eSaveLayoutDetachResult != EnumResult.OK)
                    {
                        return eSaveLayoutDetachResult;
                    }
                }
                else
                {
                    EnumResult eSaveResult = MLPresetPrint.Manager.File.SaveSortedLayout(sLayoutFilePath, oStream, oReferenceMLFile);
                    if (eSaveResult != EnumResult.OK)
                    {
                        return eSaveResult;
                    }
                }

                MLPresetPrint.Manager.File.SetReferFile(sLayoutFilePath, oReferenceMLFile);
                MLPresetPrint.Manager.Preview.OnModifyLayoutSetting();
                MLPresetPrint.Manager.Window.MainViewModel.HomeCommand.AllCommandCanExecute();
                MLPresetPrint.Manager.Window.SetStatusBarDriverName();

                // This is OK at this point, because every non-OK result has already returned.
                return eSelectPrinterResult;
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
                return EnumResult.Error;
            }
            finally
            {
                // The stream is closed only when OpenSortedLayout gave one and asked for it to be
                // closed. When bAutoClose is false, the stream is left open.
                if ((oStream != null) && bAutoClose)
                {
                    Common.File.Library.CloseMLFile(oStream);
                }
            }

        }
        #endregion

        #region プリンタドライバ設定
        /// <summary>
        /// Runs the base print-adjustment dialog on the open layout file. On OK it marks the file
        /// as edited and refreshes the preview.
        /// </summary>
        private EnumResult SetLayoutPrintAdjust()
        {
            try
            {
                string sMLFilePath = MLPresetPrint.Manager.File.FilePath;
                MLFile oLayoutFile = MLPresetPrint.Manager.File.MLFile;
                EnumResult eSetPrintAdjustResult = base.SetLayoutPrintAdjust(true, sMLFilePath, oLayoutFile);
                if (eSetPrintAdjustResult != EnumResult.OK)
                {
                    return eSetPrintAdjustResult;
                }

                MLPresetPrint.Manager.File.UpdateIsEditingMLFile();
                MLPresetPrint.Manager.Preview.OnModifyLayoutSetting();

                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
                return EnumResult.Error;
            }
        }

        /// <summary>
        /// Same as SetLayoutPrintAdjust, but for the layout referenced by the sort file: open it
        /// through its stream, run the dialog, save it, register it with SetReferFile, refresh the
        /// preview, and close the stream in the finally when bAutoClose is set.
        /// </summary>
        private EnumResult SetSortedLayoutPrintAdjust()
        {
            System.IO.FileStream oStream = null;
            bool bAutoClose = true;
            try
            {
                string sLayoutFilePath;
                MLFile oMLFile;
                EnumResult eGetResult = MLPresetPrint.Manager.File.OpenSortedLayout(out sLayoutFilePath,
                                                                      out oStream, out bAutoClose,
                                                                      out oMLFile);
                if (eGetResult != EnumResult.OK)
                {
                    return eGetResult;
                }

                EnumResult eSetPrintAdjustResult = base.SetLayoutPrintAdjust(true, sLayoutFilePath, oMLFile);
                if (eSetPrintAdjustResult != EnumResult.OK)
                {
                    return eSetPrintAdjustResult;
                }

                EnumResult eSaveResult = MLPresetPrint.Manager.File.SaveSortedLayout(sLayoutFilePath, oStream, oMLFile);
                if (eSaveResult != EnumResult.OK)
                {
                    return eSaveResult;
                }

                MLPresetPrint.Manager.File.SetReferFile(sLayoutFilePath, oMLFile);
                MLPresetPrint.Manager.Preview.OnModifyLayoutSetting();

                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
                return EnumResult.Error;
            }
            finally
            {
                if ((oStream != null) && bAutoClose)
                {
                    Common.File.Library.CloseMLFile(oStream);
                }
            }
        }

        /// <summary>
        /// Runs the base sequence dialog on the open layout file. On OK it marks the file as edited
        /// and refreshes the preview.
        /// </summary>
        private EnumResult SetLayoutSequence()
        {
            try
            {
                string sMLFilePath = MLPresetPrint.Manager.File.FilePath;
                MLFile oLayoutFile = MLPresetPrint.Manager.File.MLFile;
                EnumResult eSetSequence = base.SetLayoutSequence(true, sMLFilePath, oLayoutFile);
                if (eSetSequence != EnumResult.OK)
                {
                    return eSetSequence;
                }

                MLPresetPrint.Manager.File.UpdateIsEditingMLFile();
                MLPresetPrint.Manager.Preview.OnModifyLayoutSetting();

                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
                return EnumResult.Error;
            }
        }


        /// <summary>
        /// Sequence counterpart of SetSortedLayoutPrintAdjust. It opens, edits, saves and registers
        /// the layout with the same stream handling.
        /// </summary>
        private EnumResult SetSortedLayoutSequence()
        {
            System.IO.FileStream oStream = null;
            bool bAutoClose = true;
            try
            {
                string sLayoutFilePath;
                MLFile oReferenceMLFile;
                EnumResult eAcquereResult = MLPresetPrint.Manager.File.OpenSortedLayout(out sLayoutFilePath,
                                                                          out oStream, out bAutoClose,
                                                                          out oReferenceMLFile);
                if (eAcquereResult != EnumResult.OK)
                {
                    return eAcquereResult;
                }

                EnumResult eSetSequenceResult = base.SetLayoutSequence(true, sLayoutFilePath, oReferenceMLFile);
                if (eSetSequenceResult != EnumResult.OK)
                {
                    return eSetSequenceResult;
                }

                EnumResult eSaveResult = MLPresetPrint.Manager.File.SaveSortedLayout(sLayoutFilePath, oStream, oReferenceMLFile);
                if (eSaveResult != EnumResult.OK)
                {
                    return eSaveResult;
                }

                MLPresetPrint.Manager.File.SetReferFile(sLayoutFilePath, oReferenceMLFile);
                MLPresetPrint.Manager.Preview.OnModifyLayoutSetting();

                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
                return EnumResult.Error;
            }
            finally
            {
                if ((oStream != null) && bAutoClose)
                {
                    Common.File.Library.CloseMLFile(oStream);
                }
            }
        }
        #endregion

        /// <summary>
        /// The worker must be STA because WPF objects can only be created on STA threads, and the
        /// worker frees UI elements on its own thread. As a background thread, its endless loop
        /// does not keep the process alive.
        /// </summary>
        private void CreatePrintThread()
        {
            m_oPrintThread = new Thread(DoWork); //印刷スレッド用
            m_oPrintThread.IsBackground = true;
            m_oPrintThread.SetApartmentState(ApartmentState.STA);
            m_oPrintThread.Start();
        }

        /// <summary>
        /// The progress bar and m_bIsRun are updated before the event is raised, so handlers
        /// already see the new IsRun value.
        /// </summary>
        private void UpdatePrintStatus(bool bIsRun)
        {
            MLPresetPrint.Manager.Window.StatusBarViewModel.IsProgressBarVisible = bIsRun;
            m_bIsRun = bIsRun;
            if (PrintStatusChanged != null)
            {
                PrintStatusChanged();
            }
        }

        /// <summary>
        /// Validates on the calling thread, then hands the job to the worker. Log and error lists
        /// are cleared and the log panel is activated unless it was closed. The status is then
        /// marked running, a new cancellation source is made and the arguments are published. If
        /// GetPrintTarget fails, its result is returned and nothing else changes.
        /// </summary>
        private EnumResult PrintPresetStart(EnumPrintType PrintType)
        {
            bool bIsTrial;
            List<object> oPrintRecords;
            List<int> oPrintQuantities;
            EnumShowPrintPrompt ShowPrintPrompt;
            EnumResult eGetPrintTargetResult = GetPrintTarget(PrintType, out bIsTrial, out oPrintRecords, out oPrintQuantities, out ShowPrintPrompt);
            if (eGetPrintTargetResult != EnumResult.OK)
            {
                return eGetPrintTargetResult;
            }

            // For a reservation print, the reserved rows may be removed from the list in
            // PrintThreadCompleted, once the print has finished successfully.

            MLPresetPrint.Manager.Log.Clear();
            MLPresetPrint.Manager.Error.Clear();
            if (!MLPresetPrint.Manager.Window.IsLogViewPanelClosed)
            {
                MLPresetPrint.Manager.Window.ActiveListWindow(EnumListWindow.Log);
            }

            UpdatePrintStatus(true);

            // Each job gets a new source, so a cancel requested for an earlier print does not
            // carry over to this one.
            if (m_oCancelTokenSource != null)
            {
                m_oCancelTokenSource.Dispose();
            }
            m_oCancelTokenSource = new CancellationTokenSource();

            PrintArgs oArgs = new PrintArgs { CancelToken = m_oCancelTokenSource.Token,
                                              PrintThreadCompletedEvent = PrintThreadCompleted,
                                              PrintType = PrintType,
                                              IsTrial = bIsTrial,
                                              PrintTargetRecords = oPrintRecords,
                                              PrintTargetQuantities = oPrintQuantities,
                                              ShowPrintPrompt = ShowPrintPrompt };
            // PulseAll wakes DoWork if it is blocked in Monitor.Wait. If the worker is still
            // printing, it finds the new arguments on its next pass through the loop.
            lock (m_oLockObject)
            {
                m_oPrintArgs = oArgs;
                Monitor.PulseAll(m_oLockObject);
            }
            return EnumResult.OK;
        }

        /// <summary>
        /// The DeleteReservations print option decides the outcome: Delete removes the printed
        /// records, Prompt asks with Yes/No, and any other value keeps them. Only ReserveRecord
        /// entries are passed to DeleteReserveRecord, with false as its second argument.
        /// </summary>
        private void DeleteReservations(List<object> PrintRecords)
        {
            if (PrintRecords == null)
            {
                return;
            }

            bool bDelete = false;
            switch (MLPresetPrint.Manager.App.OptionData.PrintSettings.DeleteReservations)
            {
                case EnumDeleteReservations.Delete:
                    bDelete = true;
                    break;
                case EnumDeleteReservations.Prompt:
                    if (MessageBoxBase.ShowQuestionLevelMessage(Common.Preset.StringResource.MessageBoxText.DeleteReservationsAfterPrintPrompt, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        bDelete = true;
                    }
                    break;
            }

            if (bDelete)
            {
                List<Common.Preset.Data.ReserveRecord> oDeleteRecords = new List<Common.Preset.Data.ReserveRecord>();
                foreach (object oRecord in PrintRecords)
                {
                    if (oRecord is Common.Preset.Data.ReserveRecord)
                    {
                        oDeleteRecords.Add(oRecord as Common.Preset.Data.ReserveRecord);
                    }
                }
                MLPresetPrint.Manager.Preset.PresetDataViewModel.DeleteReserveRecord(oDeleteRecords, false);
            }
        }

        private void DoWork() //印刷スレッド用
        {
            // Both cultures are copied from the dispatcher thread, so text and dates formatted
            // during printing match the UI thread's culture.
            Thread.CurrentThread.CurrentCulture = Application.Current.Dispatcher.Thread.CurrentCulture;
            Thread.CurrentThread.CurrentUICulture = Application.Current.Dispatcher.Thread.CurrentUICulture;
            // The worker waits for a pulse from PrintPresetStart and then prints with the
            // arguments stored in m_oPrintArgs. A job started while another is still printing
            // waits in m_oPrintArgs until that one ends. The lock is held only while waiting and
            // taking the arguments, and is released before printing.
            while (true)
            {
                PrintArgs oArgs;
                lock (m_oLockObject)
                {
                    while (m_oPrintArgs == null)
                    {
                        Monitor.Wait(m_oLockObject);
                    }
                    // This is a local copy taken under the lock. m_oPrintArgs is cleared here, so
                    // PrintPresetStart may set the next job while this one prints.
                    oArgs = m_oPrintArgs;
                    m_oPrintArgs = null;
                }
                {
                    // Created before the try so the catch can store the exception in it. On
                    // success it is replaced by a new instance carrying Result.
                    PrintResult oResult = new PrintResult();
                    try
                    {
                        DateTime oBaseTime;
                        DateTime oSystemTime;
                        // The dates are read when printing starts, not when the job was queued.
                        MLPresetPrint.Manager.Date.GetDateTimeForBaseDateAndNow(out oBaseTime, out oSystemTime);

                        //プレビュー、印刷で参照行はなし
                        EnumResult eResult = new PrintPresetLayout(oArgs.CancelToken,
                                                                   oArgs.PrintTargetRecords,
                                                                   oArgs.PrintTargetQuantities,
                                                                   oBaseTime, oSystemTime,
                                                                   false, false,
                                                                   oArgs.IsTrial,
                                                                   oArgs.ShowPrintPrompt).Run();

                        oResult = new PrintResult { Result = eResult };
                    }
                    catch (Exception ex)
                    {
                        oResult.Exception = ex;
                    }
                    finally
                    {
                        // Runs in both the success and the exception case, so PrintThreadCompleted
                        // always receives the print type and records.
                        oResult.PrintType = oArgs.PrintType;
                        oResult.PrintTargetRecords = oArgs.PrintTargetRecords;
                        if (oArgs.PrintThreadCompletedEvent != null)
                        {
                            // BeginInvoke queues the handler on the UI thread and does not wait
                            // for it. The worker goes straight on to release its UI elements and
                            // wait for the next job.
                            Application.Current.Dispatcher.BeginInvoke(oArgs.PrintThreadCompletedEvent, oResult);
                        }

                        LibSystemResource.ReleaseUIElementOnBackgroundSTA();    //UIElementのメインスレッド以外での解放
                    }
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread for each finished job. The log is shown first, then the outcome is
        /// handled. An exception goes to HandleException with false and a warning showing its
        /// message (or the generic print error). OK on a reservation print deletes reservations,
        /// Cancel clears leftover jobs on the focused printer, and Error shows a warning. The
        /// finally always resets the running status.
        /// </summary>
        private void PrintThreadCompleted(PrintResult e)
        {
            try
            {
                MLPresetPrint.Manager.Log.ViewModel.ShowLog();
                // A null result skips the handling, but the finally still resets the status and
                // the date.
                if (e == null)
                {
                    return;
                }

                if (e.Exception != null)
                {
                    HandleException(e.Exception, false);
                    if (string.IsNullOrEmpty(e.Exception.Message))
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(MessageBoxText.PrintError, MessageBoxButton.OK);
                    }
                    else
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(MessageBoxText.GetPrintException(e.Exception.Message), MessageBoxButton.OK);
                    }
                }
                else
                {
                    switch (e.Result)
                    {
                        case EnumResult.OK:
                            // A finished reservation print may remove the printed rows.
                            if (e.PrintType == EnumPrintType.PrintReservation)
                            {
                                DeleteReservations(e.PrintTargetRecords);
                            }
                            break;
                        case EnumResult.Cancel:
                            {
                                string sPrinterCaption;
                                EnumDeviceType enDeviceType;
                                // Only the out values are used. They describe the focused record's
                                // layout printer and keep their defaults when it has none, and the
                                // validity check below then decides whether jobs are cleared.
                                PrintCancelCanExecute(out sPrinterCaption, out enDeviceType);
                                if (!MLPresetPrint.Manager.Print.IsValidPrinter(sPrinterCaption, enDeviceType))
                                {
                                    //何もしない
                                    //ガイダンスが表示されている状態などで停止ボタンを押してもプリンタジョブへ送信済みデータが残るだけである。
                                }
                                else
                                {
                                    // Chosen with the same device-type split as PrintCancel:
                                    // TelriviaPrinter passes true and every other type false.
                                    bool bIsLocal = true;
                                    if (enDeviceType == EnumDeviceType.TelriviaPrinter)
                                    {
                                        bIsLocal = true;
                                    }
                                    else
                                    {
                                        bIsLocal = false;
                                    }
                                    PrintJob.CancelPrintJob(sPrinterCaption, bIsLocal);
                                }
                            }
                            break;
                        case EnumResult.Error:
                            MessageBoxBase.ShowWarnningLevelMessage(MessageBoxText.PrintError, MessageBoxButton.OK);
                            break;
                    }
                }
            }
            finally
            {
                //ステータスバー制御
                UpdatePrintStatus(false);
                // With RestoreToSystemDate enabled, the base date goes back to the system date
                // after every outcome, including errors and cancels.
                if (MLPresetPrint.Manager.App.OptionData.PrintSettings.RestoreToSystemDate)
                {
                    MLPresetPrint.Manager.Date.ViewModel.SetBaseDateToSystemDate();
                }
            }
        }

    }
}
