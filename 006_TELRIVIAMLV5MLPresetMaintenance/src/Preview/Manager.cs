/*
 * Runs print preview for the preset screen in two modes. Manual previews run on one background STA
 * thread. PreviewManualStart publishes a PreviewArgs under m_oLockObject and pulses; DoWork takes
 * it, runs PrintPresetLayout.Run and posts the result to the UI dispatcher. There,
 * PreviewThreadCompleted parses the data, swaps the parser, deletes the previous work folder and
 * ends the running state. Realtime previews run synchronously in OnExecuteRealtimePreview for the
 * focused record. The On* handlers answer record, view, option and layout changes by switching
 * type, clearing or refreshing, and the view handlers write zoom and rotation back to the open
 * file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Print;
using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Common.Preview;
using TELRIVIA.MLV5.MLPresetMaintenance.App;
using TELRIVIA.MLV5.Common.Preset.Data;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLPresetMaintenance.Preset.UI;
using TELRIVIA.MLV5.MLPresetMaintenance.Print;

namespace TELRIVIA.MLV5.MLPresetMaintenance.Preview
{
    /// <summary>
    /// Manager
    /// </summary>
    public class Manager : TELRIVIA.MLV5.Common.Preview.ManagerBase
    {
        /// <summary>
        /// Private Member Variables
        /// </summary>
        private bool m_bIsRun;
        /// <summary>
        /// Started by CreatePreviewThread from Initialize. DoWork never returns, so this background
        /// thread lives until the process ends.
        /// </summary>
        private Thread m_oPreviewThread;
        /// <summary>
        /// Guards m_oPreviewArgs; it is also the monitor the worker waits on and PreviewManualStart
        /// pulses.
        /// </summary>
        private readonly object m_oLockObject = new object();
        /// <summary>
        /// Replaced on each manual start, so PreviewCancel only signals the token handed to the
        /// latest request.
        /// </summary>
        private CancellationTokenSource m_oCancelTokenSource;

        /// <summary>
        /// PreviewArgs Class
        /// </summary>
        private class PreviewArgs
        {
            /// <summary>
            /// 取消トークン
            /// </summary>
            public CancellationToken CancelToken { get; set; }
            /// <summary>
            /// PreviewThread完了通知イベント
            /// </summary>
            public PreviewThreadCompletedEvent PreviewThreadCompletedEvent { get; set; }
            /// <summary>
            /// テスト印刷フラグ
            /// </summary>
            public bool IsTrial { get; set; }
            /// <summary>
            /// 印刷対象レコードリスト
            /// </summary>
            public List<object> PrintTargetRecords { get; set; }
            /// <summary>
            /// 印刷対象数量リスト
            /// </summary>
            public List<int> PrintTargetQuantities { get; set; }
        }

        /// <summary>
        /// The manual request shared between the UI thread and the worker; null means there is
        /// nothing to do. A newer request overwrites one not yet taken, so only the latest runs.
        /// </summary>
        private PreviewArgs m_oPreviewArgs;

        /// <summary>
        /// PreviewStatusChanged Event
        /// </summary>
        public event PreviewStatusChangedEventHandler PreviewStatusChanged;

        /// <summary>
        /// Constructor
        /// </summary>
        public Manager()
        {
            // Stays false until Initialize has succeeded and started the worker thread.
            IsInitialized = false;
        }

        /// <summary>
        /// Properties
        /// </summary>
        public bool IsRun
        {
            get { return m_bIsRun; }
        }
        public override PreviewDataParser PreviewDataParser
        {
            get
            {
                // The stored parser is hidden whenever HasPreviewData is false, so callers see
                // null instead of the stored value.
                if (!HasPreviewData)
                {
                    return null;
                }
                return m_oPreviewDataParser;
            }
            protected set
            {
                m_oPreviewDataParser = value;
            }
        }

        /// <summary>
        /// プレビューパネルのUIエレメント作成
        /// </summary>
        public void CreateUIElement()
        {
            // When the application creates no UI elements, PreviewView stays unset;
            // SetPreviewSettings and Clear check for that.
            if (!MLPresetMaintenance.Manager.App.IsCreateUIElement)
            {
                return;
            }

            // プレビューUI
            this.PreviewView = new TELRIVIA.MLV5.Common.Preview.UI.View.PreviewView(new TELRIVIA.MLV5.MLPresetMaintenance.Preview.UI.View.PreviewViewModel());

            // These subscriptions carry zoom, auto-zoom and rotation changes made in the preview
            // back to the open file's settings.
            this.PreviewView.OnSheetRotated += PreviewView_OnSheetRotated;
            this.PreviewView.ViewModel.PropertyChanged += ViewModel_PropertyChanged;
        }

        /// <summary>
        /// マネージャーの初期化
        /// </summary>
        /// <param name="sError"></param>
        /// <returns></returns>
        public override bool Initialize(out string sError)
        {
            // The worker thread is started only after the base initialization succeeds.
            if (!base.Initialize(out sError))
            {
                return false;
            }

            // PreviewThread生成
            CreatePreviewThread();

            this.IsInitialized = true;

            return true;
        }

        /// <summary>
        /// Closing the file clears the preview and deletes its work folder.
        /// </summary>
        public void InitializeEvents()
        {
            MLPresetMaintenance.Manager.File.Closed += File_Closed;
        }

        /// <summary>
        /// プレビュータイプ変更
        /// </summary>
        /// <returns></returns>
        public EnumResult ChangePreviewType()
        {
            // List view always forces manual preview; otherwise the option setting picks manual or
            // realtime.
            EnumPreviewType oNextPreviewType;

            // ビューによる判断
            if (MLPresetMaintenance.Manager.Preset.PresetDataViewModel.DataViewType == EnumDataView.ListView)
            {
                oNextPreviewType = EnumPreviewType.Manual;
            }
            // オプション設定による判断
            else if (MLPresetMaintenance.Manager.App.OptionData.PrintSettings.PreviewType == EnumPreviewType.Manual)
            {
                oNextPreviewType = EnumPreviewType.Manual;
            }
            // リアルタイム
            else
            {
                oNextPreviewType = EnumPreviewType.RealTime;
            }

            // プレビュータイプ変更
            if (this.ViewModel.PreviewType != oNextPreviewType)
            {
                // On an actual type change, the open-page state is reset and the old preview
                // cleared. The ribbon's cancel, manual and open-page commands then re-query
                // CanExecute.
                this.ViewModel.PreviewType = oNextPreviewType;
                this.ViewModel.IsRealtimeOpenPage = false;

                // プレビュークリア
                this.Clear();

                // リボン更新
                MLPresetMaintenance.Manager.Window.MainViewModel.EditCommand.PreviewCancelCommand.UpdateCanExecute();
                MLPresetMaintenance.Manager.Window.MainViewModel.EditCommand.PreviewManualCommand.UpdateCanExecute();
                MLPresetMaintenance.Manager.Window.MainViewModel.EditCommand.PreviewRealtimeOpenPageCommand.UpdateCanExecute();
            }

            // リアルタイムプレビュー
            if (this.ViewModel.PreviewType == EnumPreviewType.RealTime &&
                 !this.ViewModel.IsRealtimeOpenPage)
            {
                // This runs whether or not the type changed, so it also refreshes an existing
                // realtime preview.
                this.PreviewView.Refresh(true);
            }

            return EnumResult.OK;
        }

        /// <summary>
        /// 手動プレビュー開始
        /// </summary>
        /// <returns></returns>
        public EnumResult PreviewManualStart()
        {
            // printer
            List<object> lstTargetRecord;
            List<int> lstTargetQuantity;
            bool bTrial;
            // The print manager supplies targets, quantities and the trial flag. A non-OK result
            // returns before the running state or the worker is touched.
            EnumResult oResult = MLPresetMaintenance.Manager.Print.GetPrintTarget(EnumPrintType.PreviewManual, out bTrial, out lstTargetRecord, out lstTargetQuantity);
            if (oResult != EnumResult.OK)
            {
                return oResult;
            }

            // プレビュー設定反映
            SetPreviewSettings();

            // プレビュー状態更新
            UpdatePreviewStatus(true);

            // The running state set just above is cleared only in PreviewThreadCompleted. Each
            // request gets its own token source; the previous one is disposed first.
            if (this.m_oCancelTokenSource != null)
            {
                this.m_oCancelTokenSource.Dispose();
            }

            // Preview引数
            this.m_oCancelTokenSource = new CancellationTokenSource();
            // PreviewThreadCompleted is the callback that DoWork posts back to the dispatcher when
            // the run ends.
            PreviewArgs oPreviewArgs = new PreviewArgs()
            {
                CancelToken = this.m_oCancelTokenSource.Token,
                PreviewThreadCompletedEvent = PreviewThreadCompleted,
                IsTrial = bTrial,
                PrintTargetRecords = lstTargetRecord,
                PrintTargetQuantities = lstTargetQuantity,
            };

            // Publishing the args and pulsing under the same lock wakes a worker blocked in
            // Monitor.Wait. If the worker is busy, it picks up this request when the current run
            // ends.
            lock (this.m_oLockObject)
            {
                this.m_oPreviewArgs = oPreviewArgs;
                Monitor.PulseAll(this.m_oLockObject);
            }

            return EnumResult.OK;
        }

        /// <summary>
        /// プレビューキャンセル
        /// </summary>
        /// <returns></returns>
        public EnumResult PreviewCancel()
        {
            // Cancel applies only while the application status is RunningPreview and a start has
            // created a token source; otherwise Error is returned and nothing is signalled.
            if (this.m_oCancelTokenSource == null || MLPresetMaintenance.Manager.App.ApplicationStatus != EnumApplicationStatus.RunningPreview)
            {
                return EnumResult.Error;
            }

            //キャンセル実行
            this.m_oCancelTokenSource.Cancel();

            return EnumResult.OK;
        }

        /// <summary>
        /// リアルタイムプレビュー実行
        /// </summary>
        /// <param name="oPreviewWorkInfos"></param>
        /// <returns></returns>
        public override EnumResult OnExecuteRealtimePreview(out List<PreviewWorkInfo> oPreviewWorkInfos)
        {
            // The out list is set first, so every early return hands back an empty list.
            oPreviewWorkInfos = new List<PreviewWorkInfo>();

            // レコード
            string sLayoutFullPath = MLPresetMaintenance.Manager.Preset.PresetDataViewModel.FocusedRecordLayoutFilePath;
            PresetRecord oPresetRecord = MLPresetMaintenance.Manager.Preset.PresetDataViewModel.FocusedRecord;
            MLFile oLayoutFile = MLPresetMaintenance.Manager.Preset.PresetDataViewModel.FocusedRecordLayoutFile;
            // Both a focused record and its layout file are required; if either is null, Error is
            // returned.
            if (oPresetRecord == null || oLayoutFile == null)
            {
                return EnumResult.Error;
            }

            SetPreviewSettings();

            // 共通情報ファイル
            MLFile oMLFileGlobalInfromationFile = null;
            // An empty setting leaves the global file null. A relative path is resolved against
            // the layout's full path through GetRootedPathFromBasePath.
            string sGlobalInformationFile = oLayoutFile.DesignSettings.GlobalInformationFile;
            if (!string.IsNullOrEmpty(sGlobalInformationFile))
            {
                if (!Path.IsPathRooted(sGlobalInformationFile))
                {
                    //ベースパスのファイルのフルパスを作成
                    sGlobalInformationFile = LibString.GetRootedPathFromBasePath(sLayoutFullPath, sGlobalInformationFile);
                }
                // 参照ファイルロード
                string sError;
                oMLFileGlobalInfromationFile = MLPresetMaintenance.Manager.File.GetReferFile(sGlobalInformationFile, out sError);
            }

            // Preview引数作成
            List<object> lstTargetRecord = new List<object>() { oPresetRecord };
            // The realtime preview renders the focused record exactly once. It gets no
            // cancellation token, so PreviewCancel has no effect on it.
            List<int> lstTargetQuantity = new List<int>() { 1 };
            DateTime dtNow = DateTime.Now;
            PrintPresetLayout oPreview = new PrintPresetLayout(
                oCancelToken: null,
                oTargetRecords: lstTargetRecord,
                oTargetPrintQuantities: lstTargetQuantity,
                dtBaseTime: dtNow,
                dtSystemTime: dtNow,
                bIsPrintTest: true,
                bPreview: true,
                bIsTrial: false,
                eShowPrintPrompt: EnumShowPrintPrompt.Always  // オブジェクト作成
                );


            // プレビュー用 レイアウトファイルコピーを取得
            MLFile oLayoutFileForPreview = oLayoutFile.Clone() as MLFile;

            // プレビュー実行
            EnumResult oResult = oPreview.RunRealtimePreview(sLayoutFullPath, oLayoutFileForPreview, oMLFileGlobalInfromationFile, out string[] sFields);
            // A non-OK result from RunRealtimePreview is returned with the out list still empty.
            if (oResult != EnumResult.OK)
            {
                return oResult;
            }

            // プレビュー作業ファイルフルパスとファイルロケーションを作成
            string sSortFilePath = MLPresetMaintenance.Manager.File.FileType == EnumFileType.Sort
                ? MLPresetMaintenance.Manager.File.FilePath : string.Empty;

            // プレビューデータ取得
            PreviewWorkInfo oNewPreviewWorkInfo = new PreviewWorkInfo()
            {
                Fields = sFields,
                SortFilePath = sSortFilePath,

                LayoutFilePath = sLayoutFullPath,
                BodyLayoutFilePath = sLayoutFullPath,
                BodyLayoutCodePage = oLayoutFileForPreview.CodePageName,
                Layout = oLayoutFileForPreview,
                Global = oMLFileGlobalInfromationFile
            };

            // SortFilePath is filled only when the open file is a sort file. LayoutFilePath and
            // BodyLayoutFilePath both take the focused record's layout path.
            oPreviewWorkInfos = new List<PreviewWorkInfo>() { oNewPreviewWorkInfo };

            return oResult;
        }

        /// <summary>
        /// プレビューのページ表示/非表示を切り替え
        /// </summary>
        public EnumResult PreviewRealtimeOpenClosePage()
        {
            // Opening or closing the page applies only in realtime mode; manual mode returns Error
            // without changing state.
            if (this.ViewModel.PreviewType != EnumPreviewType.RealTime)
            {
                return EnumResult.Error;
            }

            // ページ表示/非表示
            this.ViewModel.IsRealtimeOpenPage = !this.ViewModel.IsRealtimeOpenPage;

            // プレビュークリア
            Clear();

            // Opening the page goes through the manual worker path, so its result arrives later
            // through PreviewThreadCompleted; closing only redraws.
            if (this.ViewModel.IsRealtimeOpenPage)
            {
                // 手動プレビュー開始
                return PreviewManualStart();
            }
            // クリアのみ
            else
            {
                this.PreviewView.Refresh(true);
                return EnumResult.OK;
            }
        }

        /// <summary>
        /// プレビューデータクリア
        /// </summary>
        public void Clear()
        {
            // The folder is read before the parser is dropped; afterwards PreviewDataParser
            // returns null and the path would be lost.
            string sPreviewDataFolder = string.Empty;
            if (this.PreviewDataParser != null)
            {
                sPreviewDataFolder = this.PreviewDataParser.PreviewDataFolder;
            }

            this.PreviewDataParser = null;
            if (this.PreviewView != null)
            {
                this.PreviewView.Close();
                this.PreviewView.Refresh(false);
            }

            // プレビュー作業フォルダ削除
            if (!string.IsNullOrEmpty(sPreviewDataFolder))
            {
                // The work folder is deleted only after the view has been closed.
                Common.File.Library.DeleteFolder(sPreviewDataFolder);
            }
        }

        /// <summary>
        /// 現在選択しているレイアウトのプレビュー設定を反映
        /// </summary>
        public void SetPreviewSettings()
        {
            // This needs both an open file and a view. It copies settings from the file into the
            // view, the reverse of the two view handlers below. Values set here already match the
            // file, so those handlers do not mark it edited.
            if (MLPresetMaintenance.Manager.File.MLFile == null || this.PreviewView == null)
            {
                return;
            }

            this.PreviewView.ViewModel.ZoomRatio = MLPresetMaintenance.Manager.File.MLFile.InputSettings.PreviewSettings.ZoomRatio;
            this.PreviewView.ViewModel.IsAutoZoom = MLPresetMaintenance.Manager.File.MLFile.InputSettings.PreviewSettings.AdjustScreen;

            this.PreviewView.SetSheetRotation(MLPresetMaintenance.Manager.File.MLFile.InputSettings.PreviewSettings.SheetRotation);
        }

        /// <summary>
        /// パレットレコード位置移動時処理
        /// </summary>
        public void OnMovePresetPage()
        {
            // リアルタイムプレビュー以外
            if (this.ViewModel.PreviewType != EnumPreviewType.RealTime)
            {
                // A manual preview is left as it is when the focused record moves.
                return;
            }

            // プレビュー表示ページ
            if (this.ViewModel.IsRealtimeOpenPage)
            {
                // プレビュー表示ページ -> 閉じる
                this.ViewModel.IsRealtimeOpenPage = false;

                // プレビュークリア
                Clear();
            }

            // プレビュー表示中のレイアウトファイルパスとパレットで選択しているレイアウトファイルパスが異なる場合はプレビュー消去
            if (this.ViewModel.FrontViewModel != null)
            {
                // A preview showing a different layout from the newly focused record's is cleared;
                // EqualsFilePath decides whether the paths match.
                string sFrontViewModelLayoutFilePath = this.ViewModel.FrontViewModel.BodyLayoutFullPath;
                string sPresetFocusedRecordLayoutFilePath = MLPresetMaintenance.Manager.Preset.PresetDataViewModel.FocusedRecordLayoutFilePath;
                if (!Common.File.Library.EqualsFilePath(sFrontViewModelLayoutFilePath, sPresetFocusedRecordLayoutFilePath))
                {
                    // プレビュークリア
                    Clear();
                }
            }

            // リフレッシュ
            this.PreviewView.Refresh(true);
        }

        /// <summary>
        /// パレットView変更時処理
        /// </summary>
        public void OnChangePresetView()
        {
            // プレビュータイプ変更
            ChangePreviewType();
        }

        /// <summary>
        /// パレット内容変更時処理
        /// </summary>
        public void OnModifyPresetData()
        {
            // リアルタイムプレビュー以外
            if (this.ViewModel.PreviewType != EnumPreviewType.RealTime)
            {
                // Same sequence as OnMovePresetPage: close an open page, clear if the layout
                // differs, then refresh.
                return;
            }

            // プレビュー表示ページ
            if (this.ViewModel.IsRealtimeOpenPage)
            {
                // プレビュー表示ページ -> 閉じる
                this.ViewModel.IsRealtimeOpenPage = false;

                // プレビュークリア
                Clear();
            }

            // プレビュー表示中のレイアウトファイルパスとパレットで選択しているレイアウトファイルパスが異なる場合はプレビュー消去
            if (this.ViewModel.FrontViewModel != null)
            {
                string sFrontViewModelLayoutFilePath = this.ViewModel.FrontViewModel.BodyLayoutFullPath;
                string sPresetFocusedRecordLayoutFilePath = MLPresetMaintenance.Manager.Preset.PresetDataViewModel.FocusedRecordLayoutFilePath;
                if (!Common.File.Library.EqualsFilePath(sFrontViewModelLayoutFilePath, sPresetFocusedRecordLayoutFilePath))
                {
                    // プレビュークリア
                    Clear();
                }
            }

            // リフレッシュ
            this.PreviewView.Refresh(true);
        }

        /// <summary>
        /// オプション設定変更時処理
        /// </summary>
        public void OnModifyOptionSetting()
        {
            // プレビュータイプ変更
            ChangePreviewType();
        }

        /// <summary>
        /// レイアウト設定変更時処理
        /// </summary>
        public void OnModifyLayoutSetting()
        {
            // リアルタイムプレビュー以外
            if (this.ViewModel.PreviewType != EnumPreviewType.RealTime)
            {
                // Unlike the record handlers, this makes no layout path comparison; it only closes
                // an open page and refreshes.
                return;
            }

            // プレビュー表示ページ
            if (this.ViewModel.IsRealtimeOpenPage)
            {
                // プレビュー表示ページ -> 閉じる
                this.ViewModel.IsRealtimeOpenPage = false;

                // プレビュークリア
                Clear();
            }
            // 表示更新
            this.PreviewView.Refresh(true);
        }

        /// <summary>
        /// プレビュー状態更新
        /// </summary>
        /// <param name="bIsRun"></param>
        private void UpdatePreviewStatus(bool bIsRun)
        {
            // プログレスバー
            MLPresetMaintenance.Manager.Window.StatusBarViewModel.IsProgressBarVisible = bIsRun;

            // IsRun mirrors the progress bar. The event is raised after the new value is stored,
            // so subscribers read the updated state.
            m_bIsRun = bIsRun;

            // イベント発動
            this.PreviewStatusChanged?.Invoke();
            return;
        }

        /// <summary>
        /// PreviewThread生成
        /// </summary>
        private void CreatePreviewThread()
        {
            m_oPreviewThread = new Thread(DoWork);

            // Background, so it does not keep the process alive. STA, as WPF requires for threads
            // that create UI objects; the worker releases those after each run.
            m_oPreviewThread.IsBackground = true;
            m_oPreviewThread.SetApartmentState(ApartmentState.STA);
            m_oPreviewThread.Start();
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        /// <param name="oMLFile"></param>
        private void File_Closed(MLFile oMLFile)
        {
            Clear();
        }

        #region Event

        /// <summary>
        /// Do Work
        /// </summary>
        private void DoWork()
        {
            //Current Culture
            Thread.CurrentThread.CurrentCulture = Application.Current.Dispatcher.Thread.CurrentCulture;

            //Current UI Culture
            Thread.CurrentThread.CurrentUICulture = Application.Current.Dispatcher.Thread.CurrentUICulture;

            // After copying the UI thread's culture so the preview formats values like the UI, the
            // loop runs forever, handling one request per pass.
            while (true)
            {
                // The lock is held only while waiting for and taking a request; the preview runs
                // outside it, so a new start never blocks on a running preview.
                PreviewArgs oPreviewArgs;
                lock (this.m_oLockObject)
                {
                    // The condition is re-checked after every wake-up, so a pulse with no request
                    // leaves the thread waiting.
                    while (this.m_oPreviewArgs == null)
                    {
                        Monitor.Wait(this.m_oLockObject);
                    }

                    // Argパラメータコピー
                    oPreviewArgs = m_oPreviewArgs;
                }

                {

                    // 結果格納変数
                    PreviewResult oResult = new PreviewResult();

                    // Any exception from building or running the preview is stored in the result,
                    // so the callback still gets a result and the loop keeps running.
                    try
                    {
                        // オブジェクト作成
                        DateTime dtNow = DateTime.Now;
                        // The base time and system time are the same moment, taken when this run
                        // starts.
                        var oPreview = new PrintPresetLayout(
                            oCancelToken: oPreviewArgs.CancelToken,
                            oTargetRecords: oPreviewArgs.PrintTargetRecords,
                            oTargetPrintQuantities: oPreviewArgs.PrintTargetQuantities,
                            dtBaseTime: dtNow,
                            dtSystemTime: dtNow,
                            bIsPrintTest: true,
                            bPreview: true,
                            bIsTrial: oPreviewArgs.IsTrial,
                            eShowPrintPrompt: EnumShowPrintPrompt.Always
                            );

                        // プレビュー実処理
                        var oPreviewResult = oPreview.Run();
                        oResult = new PreviewResult()
                        {
                            Result = oPreviewResult,
                            PreviewDataFileInfo = oPreview.PreviewDataFileInfo
                        };

                    }
                    catch (Exception oException)
                    {
                        oResult.Exception = oException;
                    }
                    finally
                    {
                        // プレビュー作成スレッド完了イベント実行
                        if (oPreviewArgs.PreviewThreadCompletedEvent != null)
                        {
                            // BeginInvoke queues the completion on the UI thread without waiting,
                            // so the worker can clear this request and take the next one
                            // meanwhile.
                            Application.Current.Dispatcher.BeginInvoke(oPreviewArgs.PreviewThreadCompletedEvent, oResult);
                        }

                        // 処理終了したのでクリア
                        lock (this.m_oLockObject)
                        {
                            // The request is cleared only if it is still the one just run. If
                            // PreviewManualStart published a newer one meanwhile, it stays set and
                            // the next pass runs it without waiting.
                            if (this.m_oPreviewArgs == oPreviewArgs)
                            {
                                this.m_oPreviewArgs = null;
                            }
                        }

                        // バックグラウンドスレッドのUIエレメント解放
                        LibSystemResource.ReleaseUIElementOnBackgroundSTA();
                    }
                }
            }
        }

        /// <summary>
        /// プレビュー処理完了イベント
        /// </summary>
        private void PreviewThreadCompleted(PreviewResult e)
        {
            // Runs on the UI thread. The finally ends the running state on every path, including a
            // null result, an exception or a parse failure.
            try
            {
                // パラメータ未設定
                if (e == null)
                {
                    return;
                }

                // 例外発生時
                if (e.Exception != null)
                {
                    // The exception goes to HandleException and is then shown, with generic text
                    // when it has no message.
                    HandleException(e.Exception, false);

                    // メッセージなし
                    if (string.IsNullOrEmpty(e.Exception.Message))
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(Common.Preview.StringResource.MessageBoxText.CreatePreviewDataFailed, MessageBoxButton.OK, null, "#AppName#");
                    }
                    // メッセージあり
                    else
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(Common.Preview.StringResource.MessageBoxText.GetPreviewException(e.Exception), MessageBoxButton.OK, null, "#AppName#");
                    }

                    return;
                }

                // プレビュー作成結果
                switch (e.Result)
                {
                    // 正常時
                    case EnumResult.OK:
                        // 新プレビューデータ取得
                        var oNewPreviewDataParser = new PreviewDataParser(e.PreviewDataFileInfo, MLPresetMaintenance.Manager.Printer);

                        // プレビューデータ解析
                        if (!oNewPreviewDataParser.Parse())
                        {
                            // プレビューデータ解析失敗
                            MessageBoxBase.ShowWarnningLevelMessage(Common.Preview.StringResource.MessageBoxText.ParsePreviewDataFailed, MessageBoxButton.OK, null, "#AppName#");
                            return;
                        }

                        // 前回のプレビュー作業フォルダを削除
                        if (this.PreviewDataParser != null && !string.IsNullOrEmpty(this.PreviewDataParser.PreviewDataFolder))
                        {
                            // The old work folder is deleted only after the new data has parsed;
                            // on a parse failure the current parser and its folder are kept.
                            Common.File.Library.DeleteFolder(this.PreviewDataParser.PreviewDataFolder);
                        }

                        // オブジェクト変更
                        this.PreviewDataParser = oNewPreviewDataParser;

                        // プレビュー表示
                        this.PreviewView.Refresh(true);

                        // ウィンドウアクティブ
                        MLPresetMaintenance.Manager.Window.ActivePrevieWindow();

                        break;

                    // 失敗時
                    case EnumResult.Error:
                        // プレビューデータ作成失敗
                        MessageBoxBase.ShowWarnningLevelMessage(Common.Preview.StringResource.MessageBoxText.CreatePreviewDataFailed, MessageBoxButton.OK, null, "#AppName#");
                        // Results other than OK and Error show nothing; the running state is still
                        // ended.
                        break;
                }
            }
            finally
            {
                // プレビュー状態更新
                UpdatePreviewStatus(false);
            }
        }

        #region プレビューイベント

        /// <summary>
        /// シート回転時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PreviewView_OnSheetRotated(object sender, EventArgs e)
        {
            // Each guard returns silently; the rotation is written back only while a preview is
            // shown and a file is open.
            if (this.PreviewView == null)
            {
                return;
            }
            if (this.PreviewView.ViewModel == null)
            {
                return;
            }
            if (!this.PreviewView.ViewModel.IsPreview)
            {
                return;
            }
            if (MLPresetMaintenance.Manager.File.MLFile == null)
            {
                return;
            }

            // The file is marked edited only when the rotation actually differs, so re-applying
            // the file's own value flags no change.
            if (!MLPresetMaintenance.Manager.File.MLFile.InputSettings.PreviewSettings.SheetRotation.Equals(
                    this.PreviewView.GetSheetRotation()))
            {
                MLPresetMaintenance.Manager.File.MLFile.InputSettings.PreviewSettings.SheetRotation =
                    this.PreviewView.GetSheetRotation();
                MLPresetMaintenance.Manager.File.UpdateIsEditingMLFile();
            }
        }


        /// <summary>
        /// プレビューViewModelのプロパティ変更時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (this.PreviewView == null)
            {
                return;
            }
            if (this.PreviewView.ViewModel == null)
            {
                return;
            }
            if (!this.PreviewView.ViewModel.IsPreview)
            {
                return;
            }
            if (MLPresetMaintenance.Manager.File.MLFile == null)
            {
                return;
            }

            // 上側部分のプロパティ変更時
            switch (e.PropertyName)
            {
                // ズームレベル
                case "ZoomRatio":
                    // Zoom and auto-zoom follow the same compare-then-write pattern; other
                    // property names are ignored.
                    if (MLPresetMaintenance.Manager.File.MLFile.InputSettings.PreviewSettings.ZoomRatio !=
                        this.PreviewView.ViewModel.ZoomRatio)
                    {
                        MLPresetMaintenance.Manager.File.MLFile.InputSettings.PreviewSettings.ZoomRatio =
                            this.PreviewView.ViewModel.ZoomRatio;
                        MLPresetMaintenance.Manager.File.UpdateIsEditingMLFile();
                    }
                    break;

                // ズームレベル自動調節
                case "IsAutoZoom":
                    if (MLPresetMaintenance.Manager.File.MLFile.InputSettings.PreviewSettings.AdjustScreen !=
                        this.PreviewView.ViewModel.IsAutoZoom)
                    {
                        MLPresetMaintenance.Manager.File.MLFile.InputSettings.PreviewSettings.AdjustScreen =
                            this.PreviewView.ViewModel.IsAutoZoom;
                        MLPresetMaintenance.Manager.File.UpdateIsEditingMLFile();
                    }
                    break;
            }
        }

        #endregion
        #endregion
    }
}
