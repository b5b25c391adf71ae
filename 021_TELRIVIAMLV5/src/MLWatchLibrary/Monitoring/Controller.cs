/*
 * Watches the configured folders on background worker threads and prints the records of each data
 * file found there. StartMonitoring rebuilds the shared pause event, the cancellation source and
 * the workers. Each worker loops: it authenticates, scans its folders, and processes the files
 * oldest first. Each file is backed up, moved to a fresh temporary work folder, and parsed record
 * by record as delimited or fixed-size data. For each record the layout and printer are resolved,
 * the record is sent to its own Print.Controller, and print history is written. Every step returns
 * an EnumResult: Stop makes the worker stop the service, and Skip moves on to the next folder,
 * file or record.
 */
#region Using Directives

using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Print;
using TELRIVIA.MLV5.Common.Transfer.Error;
using TELRIVIA.MLV5.MLWatchLibrary.Application;
using TELRIVIA.MLV5.MLWatchLibrary.Application.Data;
using TELRIVIA.MLV5.MLWatchLibrary.Incident;
using TELRIVIA.MLV5.MLWatchLibrary.String;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using TELRIVIA.MLV5.Common.Input.Data.InputData;
using EnumDividePrintJob = TELRIVIA.MLV5.MLWatchLibrary.Application.EnumDividePrintJob;

#endregion Using Directives

namespace TELRIVIA.MLV5.MLWatchLibrary.Monitoring
{
    /// <summary>
    /// 監視制御クラス
    /// </summary>
    public class Controller : ControllerBase
    {
        #region Nested Classes

        /// <summary>
        /// 定数値クラス
        /// </summary>
        private static class Const
        {
            #region Fields

            /// <summary>
            /// 排紙カット記録判定用データ
            /// </summary>
            private static readonly string m_sEjectCutRecordData;

            /// <summary>
            /// 印字データの種別の初期値
            /// </summary>
            private static readonly PrnDataTypes m_ePrnDataType;

            /// <summary>
            /// 区切り文字の初期値
            /// </summary>
            private static readonly char m_sDelimitedChar;

            /// <summary>
            /// データ項目を囲む文字の初期値
            /// </summary>
            private static readonly char m_sQuotedChar;

            /// <summary>
            /// データ項目を囲む場合はtrue
            /// </summary>
            private static readonly bool m_bHasFieldsEnclosedInQuotes;

            /// <summary>
            /// データ項目にすべて"を付ける場合はtrue
            /// </summary>
            private static readonly bool m_bAddQuateMarkAllField;

            /// <summary>
            /// スレッド制御分割間隔待ち秒数
            /// </summary>
            private static readonly decimal m_nSplittedIntervalWaitSec;

            /// <summary>
            /// SAS認証間隔秒数
            /// </summary>
            /// <remarks>
            /// SAS認証の成功・失敗に関わらず、
            /// 設定された間隔秒数にはこの値で制御直をマスクする。
            /// </remarks>
            private static readonly decimal m_nSasAuthIntervalSec;

            #endregion Fields

            #region Constructors

            /// <summary>
            /// 定数値を初期化する。
            /// </summary>
            static Const()
            {
                // Marker text for eject-cut records. After trailing whitespace is trimmed, it is
                // compared ignoring case under the current culture. For a delimited record it is
                // compared with the first field; for a fixed-size record, with the whole decoded
                // record.
                m_sEjectCutRecordData = "EjectCut";
                // The data type, comma delimiter and double-quote character describe the text that
                // ParsePageInfoToCsvText builds. PrnDataType is passed with that text to
                // Print.Controller, so these values have to stay consistent with one another.
                m_ePrnDataType = PrnDataTypes.Csv;
                m_sDelimitedChar = ',';
                m_sQuotedChar = '"';
                // Both flags are true, so LibString.MakeSeparatorText is asked to enclose every
                // CSV field in quotes, not only fields that contain the delimiter.
                m_bHasFieldsEnclosedInQuotes = true;
                m_bAddQuateMarkAllField = true;
                // Length in seconds of one slice of the idle wait between scans. The worker checks
                // pause and cancellation after each slice. For example, a 10-second interval
                // becomes three 3000 ms sleeps plus a 1000 ms remainder.
                m_nSplittedIntervalWaitSec = 3m;
                m_nSasAuthIntervalSec = 60m;
            }

            #endregion Constructors

            #region Properties

            /// <summary>
            /// 排紙カット記録判定用データを取得する。
            /// </summary>
            /// <value>
            /// 排紙カット記録判定用データ取得値
            /// </value>
            public static string EjectCutRecordData
            {
                get
                {
                    return m_sEjectCutRecordData;
                }
            }

            /// <summary>
            /// 印字データの種別の初期値を取得する。
            /// </summary>
            /// <value>
            /// 印字データの種別取得値
            /// </value>
            public static PrnDataTypes PrnDataType
            {
                get
                {
                    return m_ePrnDataType;
                }
            }

            /// <summary>
            /// 区切り文字の初期値を取得する。
            /// </summary>
            /// <value>
            /// 区切り文字取得値
            /// </value>
            public static char DelimitedChar
            {
                get
                {
                    return m_sDelimitedChar;
                }
            }

            /// <summary>
            /// データ項目を囲む文字の初期値を取得する。
            /// </summary>
            /// <value>
            /// データ項目を囲む文字取得値
            /// </value>
            public static char QuotedChar
            {
                get
                {
                    return m_sQuotedChar;
                }
            }

            /// <summary>
            /// データ項目を囲む場合はtrueを取得する。
            /// </summary>
            /// <value>
            /// データ項目を囲む場合はtrue取得値
            /// </value>
            public static bool HasFieldsEnclosedInQuotes
            {
                get
                {
                    return m_bHasFieldsEnclosedInQuotes;
                }
            }

            /// <summary>
            /// データ項目にすべて"を付ける場合はtrueを取得する。
            /// </summary>
            /// <value>
            /// データ項目にすべて"を付ける場合はtrue取得値
            /// </value>
            public static bool AddQuateMarkAllField
            {
                get
                {
                    return m_bAddQuateMarkAllField;
                }
            }

            /// <summary>
            /// スレッド制御分割間隔待ち秒数を取得する。
            /// </summary>
            /// <value>
            /// スレッド制御分割間隔待ち秒数
            /// </value>
            public static decimal SplittedIntervalWaitSec
            {
                // Kept as a decimal so that dividing the decimal interval by it in
                // WorkerThread_DoWork stays exact before flooring.
                get { return m_nSplittedIntervalWaitSec; }
            }

            /// <summary>
            /// SAS認証間隔秒数
            /// </summary>
            public static decimal SasAuthIntervalSec
            {
                get { return m_nSasAuthIntervalSec; }
            }

            #endregion Properties
        }

        /// <summary>
        /// スレッドオブジェクト格納クラス
        /// </summary>
        private class ThreadInfo
        {
            #region Constructors

            /// <summary>
            /// スレッドオブジェクト格納クラスのコンストラクタ
            /// </summary>
            /// <param name="WorkerThread">スレッドオブジェクト</param>
            /// <param name="StopToken">処理中断要求トークン</param>
            /// <param name="FolderInfos">監視フォルダ設定(複数可)</param>
            /// <param name="PrintController">プリントコントローラー</param>
            public ThreadInfo(Thread WorkerThread, CancellationToken StopToken,
                IList<FolderInfo> FolderInfos, Print.Controller PrintController)
            {
                // One instance is created per worker and passed as its thread-start parameter.
                // StopToken is the token taken from the CancellationTokenSource at creation time,
                // so a later replacement source never reaches this thread. FolderInfos is the
                // subset of folders this worker scans, and PrintController is used only by this
                // worker.
                this.FolderInfos = FolderInfos;
                this.StopToken = StopToken;
                this.WorkerThread = WorkerThread;
                this.PrintController = PrintController;
            }

            #endregion Constructors

            #region Properties

            /// <summary>
            /// スレッドオブジェクトを取得する。
            /// </summary>
            public Thread WorkerThread { get; private set; }

            /// <summary>
            /// 処理中断要求トークンを取得する。
            /// </summary>
            public CancellationToken StopToken { get; private set; }

            /// <summary>
            /// 監視フォルダ設定(複数可)を取得または設定する。
            /// </summary>
            /// <value>
            /// 監視フォルダ設定(複数可)
            /// </value>
            public IList<FolderInfo> FolderInfos { get; private set; }

            /// <summary>
            /// プリントコントローラーを取得する。
            /// </summary>
            public Print.Controller PrintController { get; private set; }

            #endregion Properties
        }

        /// <summary>
        /// 監視フォルダから取得したファイルの情報を格納するクラス
        /// </summary>
        private class SearchFileInfo
        {
            #region Constructors

            /// <summary>
            /// 監視フォルダから取得したファイルの情報を格納するクラスのコンストラクタ
            /// </summary>
            /// <param name="FilePath">ファイルバス</param>
            /// <param name="LastWriteTime">最終書込み時間</param>
            /// <param name="FolderInfo">監視フォルダ設定</param>
            public SearchFileInfo(string FilePath, DateTime LastWriteTime,
                FolderInfo FolderInfo)
            {
                // A candidate file from one scan. LastWriteTime comes from GetLastWriteTimeUtc and
                // is the main sort key in GetFiles; FolderInfo is the second key, through its
                // position in the settings.
                this.FilePath = FilePath;
                this.LastWriteTime = LastWriteTime;
                this.FolderInfo = FolderInfo;
            }

            #endregion Constructors

            #region Properties

            /// <summary>
            /// ファイルバスを取得する。
            /// </summary>
            public string FilePath { get; private set; }

            /// <summary>
            /// 最終書込み時間を取得する。
            /// </summary>
            public DateTime LastWriteTime { get; private set; }

            /// <summary>
            /// 監視フォルダ設定を取得する。
            /// </summary>
            public FolderInfo FolderInfo { get; private set; }

            #endregion Properties
        }

        /// <summary>
        /// 読込みファイルの情報を格納するクラス
        /// </summary>
        private class ReadFileInfo
        {
            #region Constructors

            /// <summary>
            /// 読込みファイルの情報を格納するクラスのコンストラクタ
            /// </summary>
            /// <param name="OriginalFilePath">データファイルの元のパス</param>
            /// <param name="WorkFolderPath">データファイルの作業フォルダのパス</param>
            /// <param name="WorkFilePath">データファイルの作業パス</param>
            /// <param name="FolderInfo">監視フォルダ設定</param>
            public ReadFileInfo(string OriginalFilePath, string WorkFolderPath, string WorkFilePath,
                FolderInfo FolderInfo)
            {
                // OriginalFilePath is the path where the file was found, and it is what incidents
                // and print history report. WorkFilePath is the moved file that is actually read.
                // WorkFolderPath is the temporary folder that ReadDataFile deletes, together with
                // its contents, in its finally block.
                this.OriginalFilePath = OriginalFilePath;
                this.WorkFolderPath = WorkFolderPath;
                this.WorkFilePath = WorkFilePath;
                this.FolderInfo = FolderInfo;
            }

            #endregion Constructors

            #region Properties

            /// <summary>
            /// データファイルの元のパスを取得する。
            /// </summary>
            public string OriginalFilePath { get; private set; }

            /// <summary>
            /// データファイルの作業フォルダのパスを取得する。
            /// </summary>
            public string WorkFolderPath { get; private set; }

            /// <summary>
            /// データファイルの作業パスを取得する。
            /// </summary>
            public string WorkFilePath { get; private set; }

            /// <summary>
            /// 監視フォルダ設定を取得する。
            /// </summary>
            public FolderInfo FolderInfo { get; private set; }

            #endregion Properties
        }

        #endregion Nested Classes

        #region Fields

        /// <summary>
        /// リソースの解放がされているかない場合はfalse
        /// </summary>
        private bool m_bIsDisposed;

        /// <summary>
        /// スレッドオブジェクト格納クラスリスト
        /// </summary>
        private List<ThreadInfo> m_oThreadInfos;

        /// <summary>
        /// 処理中断要求トークン生成オブジェクト
        /// </summary>
        private CancellationTokenSource m_oStopTokenSource;

        /// <summary>
        /// 一時停止用イベントオブジェクト
        /// </summary>
        private EventWaitHandle m_oPauseWaitHandle;

        /// <summary>
        /// ライセンス認証設定（キャッシュ）
        /// </summary>
        static LicenseAuthenticationSettings m_oLicenseAuthenticationSettings;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Controller()
        {
            // Only the list and a token source are created here. The pause event stays null and no
            // threads exist until StartMonitoring runs, so every wait on m_oPauseWaitHandle in
            // this class first checks for null.
            m_bIsDisposed = false;
            m_oThreadInfos = new List<ThreadInfo>();
            m_oStopTokenSource = new CancellationTokenSource();
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~Controller()
        {
            // The finalizer passes false, so Dispose skips StopMonitoring and touches no other
            // managed objects on the finalizer thread.
            Dispose(false);
        }

        #endregion Constructors

        #region Public Methods

        /// <summary>
        /// 親コントローラで初期化する。
        /// </summary>
        /// <param name="RootController">ルートコントローラ</param>
        public override void Initialize(RootControllerBase RootController)
        {
            // Must run before StartMonitoring, because thread creation, folder validation and
            // every per-record lookup read settings through RootController.
            base.Initialize(RootController);
        }

        /// <summary>
        /// 監視を開始する。
        /// </summary>
        public void StartMonitoring()
        {
            // Order matters. Existing workers are cancelled and joined while the old token source
            // still exists. Only then are the source and pause event disposed. The new event
            // (signalled) and the new source must exist before CreateWorkerThreads, because each
            // ThreadInfo captures m_oStopTokenSource.Token and the workers wait on
            // m_oPauseWaitHandle as soon as they start.
            DisposeWorkerThreads();
            DisposeStopToken();
            DisposePauseWaitHandle();
            CreatePauseWaitHandle();
            CreateStopToken();
            CreateWorkerThreads();
        }

        /// <summary>
        /// 監視を終了する。
        /// </summary>
        public void StopMonitoring()
        {
            // The pause event is set first so that a paused worker blocked in WaitOne can wake up,
            // reach a cancellation check and return. Without this, the Join in
            // DisposeWorkerThreads would block on a worker that is still paused.
            ContinueMonitoring();
            DisposeWorkerThreads();
            DisposeStopToken();
            DisposePauseWaitHandle();
        }

        /// <summary>
        /// 監視を一時停止する。
        /// </summary>
        public void PauseMonitoring()
        {
            if (m_oPauseWaitHandle != null)
            {
                // Reset takes effect only where a worker next calls WaitOne: at the top of its
                // loop, before each file, after each interval slice, before each record when
                // CancellationRequest is Record, and during stream-open retries. Work already
                // under way continues until it reaches one of these points.
                m_oPauseWaitHandle.Reset();
            }

            // 向こうから復帰が返ってくるまで待つ。
            foreach (var oThreadInfo in m_oThreadInfos)
            {
                while (true)
                {
                    if (oThreadInfo.WorkerThread.ThreadState.HasFlag(ThreadState.Stopped)
                     || oThreadInfo.WorkerThread.ThreadState.HasFlag(ThreadState.Suspended)
                     || oThreadInfo.WorkerThread.ThreadState.HasFlag(ThreadState.WaitSleepJoin))
                    {
                        break;
                    }
                    else
                    {
                        Thread.Sleep(100);
                    }
                }
            }
        }

        /// <summary>
        /// 監視を継続する。
        /// </summary>
        public void ContinueMonitoring()
        {
            if (m_oPauseWaitHandle != null)
            {
                // The event is manual-reset, so one Set releases every waiting worker, and it
                // stays signalled until the next PauseMonitoring.
                m_oPauseWaitHandle.Set();
            }
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// リソースを解放する。
        /// </summary>
        /// <param name="bDisposing">
        /// マネージリソースのみを解放する場合はfalse
        /// マネージリソースとアンマネージリソースを解放する場合はtrue
        /// </param>
        protected override void Dispose(bool bDisposing)
        {
            // Dispose()・Close()メソッドと使用するとDisposeが2回以上呼ばれる場合があるため、
            // 解放がされているかないかを調べる。
            if (m_bIsDisposed)
            {
                // 親クラスのリソース解放を呼び出す
                base.Dispose(bDisposing);
                // On a repeated call, only the base class's Dispose runs again; this class's own
                // cleanup is not repeated.
                return;
            }

            // Workers, token source and pause event are released only on explicit disposal. The
            // finalizer path leaves them alone and only marks the instance as disposed.
            if (bDisposing)
            {
                //------------------------------------------
                // マネージドリソースを開放
                //------------------------------------------
                StopMonitoring();
            }

            //------------------------------------------
            // アンマネージドリソースを解放または破棄したことを通知
            //------------------------------------------
            m_bIsDisposed = true;

            // 親クラスのリソース解放を呼び出す
            base.Dispose(bDisposing);
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// ワーカースレッドを生成する。
        /// </summary>
        private void CreateWorkerThreads()
        {
            // 監視フォルダ監視が無効の場合は終了する。
            if (!m_oRootController.ApplicationController.MLWatchSettings.ServiceSettings.IsFolderWatch)
            {
                // With folder watching off, no threads are created. StartMonitoring still leaves
                // behind a fresh token source and a signalled pause event.
                return;
            }

            // 監視フォルダそれぞれのスレッドを生成する。
            int nWorkerThreadCount;
            // With multithreading on, folders are grouped by a printer key: the fixed destination
            // string for Fixed, the layout's default printer for MLFile, and an empty string
            // otherwise. Data and CloudPrinter folders, and MLFile folders with no loaded layout,
            // therefore share the empty-key group. Example: A and B fixed to "P1", C an MLFile
            // folder whose layout defaults to "P1", and D a Data folder give two threads, one for
            // A, B and C and one for D.
            if (RootController.ApplicationController.MLWatchSettings.MonitoringSettings.MultiThreadSettings.IsEnable)// 複数
            {
                var oFolderInfoGroup = RootController.ApplicationController.MLWatchSettings.FolderSettings.FolderInfos.GroupBy(
                    oFolderInfo =>
                    {
                        switch (oFolderInfo.DestinationSettings.Type)
                        {
                            case EnumDestinationType.Fixed:
                                return oFolderInfo.DestinationSettings.FixedDestination;

                            case EnumDestinationType.MLFile:
                                return oFolderInfo.MLFile != null ? oFolderInfo.MLFile.DefaultPrinter : string.Empty;

                            default:
                                return string.Empty;
                        }
                    }
                );
                foreach (var orderFolderInfoGroup in oFolderInfoGroup)
                {
                    // Each group gets its own thread and its own Print.Controller, built with true
                    // and the group key. DoValidateFolderInfo later compares that controller's
                    // FixedPrinterCaption with the layout's default printer.
                    var oThread = new Thread(new ParameterizedThreadStart(WorkerThread_DoWork));
                    // The thread copies the application's culture. The custom formats "yyyy/MM/dd"
                    // and "HH:mm:ss" in WritePrintHistory use the culture's date and time
                    // separators, so the history text depends on this setting.
                    oThread.CurrentCulture = RootController.ApplicationController.Culture;
                    oThread.CurrentUICulture = RootController.ApplicationController.UICulture;
                    var oPrintController = new Print.Controller(true, orderFolderInfoGroup.Key);
                    var threadInfo = new ThreadInfo(oThread, m_oStopTokenSource.Token, orderFolderInfoGroup.ToList(), oPrintController);
                    m_oThreadInfos.Add(threadInfo);
                }
            }
            else // 単体
            {
                // In single-thread mode, one worker scans every configured folder with a
                // Print.Controller built with false and an empty key.
                var oThread = new Thread(new ParameterizedThreadStart(WorkerThread_DoWork));
                oThread.CurrentCulture = RootController.ApplicationController.Culture;
                oThread.CurrentUICulture = RootController.ApplicationController.UICulture;
                var oPrintController = new Print.Controller(false, string.Empty);
                var threadInfo = new ThreadInfo(oThread, m_oStopTokenSource.Token, RootController.ApplicationController.MLWatchSettings.FolderSettings.FolderInfos, oPrintController);
                m_oThreadInfos.Add(threadInfo);
            }

            // カスタムワーカースレッドを設定する
            nWorkerThreadCount = m_oThreadInfos.Count;
            for (int nWorkerThreadIndex = 0; nWorkerThreadIndex < nWorkerThreadCount; nWorkerThreadIndex++)
            {
                ThreadInfo oThreadInfo = m_oThreadInfos[nWorkerThreadIndex];
                oThreadInfo.WorkerThread.IsBackground = true;
                oThreadInfo.PrintController.Initialize(RootController);
            }

            // カスタムワーカースレッドを開始する
            nWorkerThreadCount = m_oThreadInfos.Count;
            for (int nWorkerThreadIndex = 0; nWorkerThreadIndex < nWorkerThreadCount; nWorkerThreadIndex++)
            {
                ThreadInfo oThreadInfo = m_oThreadInfos[nWorkerThreadIndex];
                // The ThreadInfo becomes the object parameter that WorkerThread_DoWork casts back;
                // a null or other type would make it throw.
                oThreadInfo.WorkerThread.Start(oThreadInfo);
            }
        }

        /// <summary>
        /// ワーカースレッドを削除する。
        /// </summary>
        private void DisposeWorkerThreads()
        {
            // スレッドオブジェクト格納クラスリストが破棄されていたら終了する。
            if (m_oThreadInfos == null)
            {
                // A null list means there is nothing to stop, so the method returns before
                // touching the token source.
                return;
            }

            // ワーカースレッドに処理中断を要求する。
            if (m_oStopTokenSource != null)
            {
                // Cancelling first makes each worker leave at its next cancellation check, so the
                // Joins below can finish. If the source is already null, no cancellation is
                // signalled and Join waits for the workers to end on their own.
                m_oStopTokenSource.Cancel();
            }

            // ワーカースレッドが停止するまで待つ。
            foreach (var oThreadInfo in m_oThreadInfos)
            {
                // Threads that were never started are not joined, because Thread.Join on an
                // unstarted thread throws ThreadStateException. Join has no timeout, so this
                // blocks until each started worker returns.
                if ((oThreadInfo.WorkerThread != null) && (oThreadInfo.WorkerThread.ThreadState.HasFlag(ThreadState.Unstarted) == false))
                {
                    oThreadInfo.WorkerThread.Join();
                }
                if (oThreadInfo.PrintController != null)
                {
                    // A print controller is disposed only after its thread has ended, so no worker
                    // can still be printing through it.
                    oThreadInfo.PrintController.Dispose();
                }
            }

            // スレッドオブジェクト格納クラスリストをクリアする。
            m_oThreadInfos.Clear();
        }

        /// <summary>
        /// 処理中断要求トークンを生成する。
        /// </summary>
        private void CreateStopToken()
        {
            // A new source is needed because a CancellationTokenSource stays cancelled once Cancel
            // has been called on it.
            m_oStopTokenSource = new CancellationTokenSource();
        }

        /// <summary>
        /// 処理中断要求トークンを破棄する。
        /// </summary>
        private void DisposeStopToken()
        {
            if (m_oStopTokenSource != null)
            {
                m_oStopTokenSource.Dispose();
                // Setting the field to null makes the later null checks in DisposeWorkerThreads
                // and in repeated stop calls skip it.
                m_oStopTokenSource = null;
            }
        }

        /// <summary>
        /// 一時停止用イベントオブジェクトを生成する。
        /// </summary>
        private void CreatePauseWaitHandle()
        {
            // The event is created signalled, so workers run immediately. It is manual-reset, so
            // it stays open for all workers until PauseMonitoring resets it.
            m_oPauseWaitHandle = new EventWaitHandle(true, EventResetMode.ManualReset);
        }

        /// <summary>
        /// 一時停止用イベントオブジェクトを破棄する。
        /// </summary>
        private void DisposePauseWaitHandle()
        {
            // 一時停止用イベントオブジェクトが破棄していたら終了する。
            if (m_oPauseWaitHandle != null)
            {
                m_oPauseWaitHandle.Dispose();
                // Workers check this field for null before each WaitOne, so after disposal they
                // stop pausing.
                m_oPauseWaitHandle = null;
            }
        }

        /// <summary>
        /// 監視フォルダ内から取得したデータファイルの情報リストを取得する。
        /// </summary>
        /// <param name="oFolderInfos">監視フォルダ設定</param>
        /// <param name="oPrintController">プリントコントローラー</param>
        /// <param name="oSearchFileInfos">検索データファイルの情報リスト</param>
        /// <returns>処理結果</returns>
        private EnumResult GetFiles(IList<FolderInfo> oFolderInfos, Print.Controller oPrintController, out List<SearchFileInfo> oSearchFileInfos)
        {
            // Each folder goes through three steps: validate, list files, and read attributes and
            // times. Stop from any step aborts the whole scan and returns Stop; Skip drops only
            // that folder and moves to the next. The surviving results are merged and then sorted.
            oSearchFileInfos = new List<SearchFileInfo>();

            foreach (FolderInfo oFolderInfo in oFolderInfos)
            {
                // フォルダ情報を初期化する。
                EnumResult resultDoValidateFolderInfo = DoValidateFolderInfo(oFolderInfo, oPrintController);

                // 処理中断する場合
                if (resultDoValidateFolderInfo == EnumResult.Stop)
                {
                    return EnumResult.Stop;
                }

                // 次の監視項目をスキップしてください。
                if (resultDoValidateFolderInfo == EnumResult.Skip)
                {
                    continue;
                }

                // フォルダ内全ファイルを取得する。
                EnumResult resultGetFiles = GetFiles(oFolderInfo, out List<string> oFilePathes);
                // 処理中断する場合
                if (resultGetFiles == EnumResult.Stop)
                {
                    return EnumResult.Stop;
                }


                // 次の監視項目をスキップしてください。
                if (resultGetFiles == EnumResult.Skip)
                {
                    continue;
                }

                // 監視フォルダ内から取得したデータファイルの情報リストを作成する。
                EnumResult resultCreateSeachInfo = CreateSeachInfo(oFolderInfo, oFilePathes, out List<SearchFileInfo> oSearchFileInfosEach);

                // 処理中断する場合
                if (resultCreateSeachInfo == EnumResult.Stop)
                {
                    return EnumResult.Stop;
                }

                // 次の監視項目をスキップしてください。
                if (resultCreateSeachInfo == EnumResult.Skip)
                {
                    continue;
                }

                oSearchFileInfos.AddRange(oSearchFileInfosEach);
            }

            // データファイルを投入日時(1に近いほど古い)で昇順に並び替える。
            var oAllFolderInfos = RootController.ApplicationController.MLWatchSettings.FolderSettings.FolderInfos;

            // Files are ordered by UTC last-write time, oldest first. Ties are broken by the
            // folder's position in the full settings list, not in this thread's subset, and then
            // by path with the default string comparer. Example: two files with the same timestamp
            // in folders 3 and 1 are processed folder 1 first.
            var oSearchFileInfosQuery =
                    from oItem in oSearchFileInfos
                    orderby
                    oItem.LastWriteTime,
                    oAllFolderInfos.IndexOf(oItem.FolderInfo),
                    oItem.FilePath
                    select oItem;

            // The query is turned into a list here, so the worker iterates over a fixed snapshot.
            oSearchFileInfos = oSearchFileInfosQuery.ToList();

            return EnumResult.OK;
        }

        /// <summary>
        /// 監視フォルダ設定オブジェクトを初期化する。
        /// </summary>
        /// <param name="oFolderInfo">監視フォルダ設定オブジェクト</param>
        /// <param name="oPrintController">プリントコントローラー</param>
        /// <returns>処理結果</returns>
        private EnumResult DoValidateFolderInfo(FolderInfo oFolderInfo, Print.Controller oPrintController)
        {
            try
            {
                // The folder number is the 1-based position in the full settings list and is used
                // only in incident messages. A folder not in the list gives IndexOf of -1, so its
                // number becomes 0.
                int nFolderNumber = RootController.ApplicationController.MLWatchSettings.FolderSettings.FolderInfos.IndexOf(oFolderInfo) + 1;

                // マルチスレッド設定を取得する。
                MultiThreadSettings oMultiThreadSetting = RootController.ApplicationController.MLWatchSettings.MonitoringSettings.MultiThreadSettings;
                IList<FolderInfo> oFolderInfos = RootController.ApplicationController.MLWatchSettings.FolderSettings.FolderInfos;

                // Cloud printers count as available only with an Online license and when the
                // application reports them as available. The folder's DoValidate receives this
                // flag together with the edition and the multithread settings.
                bool bIsExistCloudPrinter = RootController.ApplicationController.LicenseAuthenticationSettings.License == LicenseAuthenticationType.Online && RootController.ApplicationController.IsAvailableCloudPrinter;
                // 監視フォルダ設定を初期化する。
                oFolderInfo.DoValidate(RootController.ApplicationController.OperateEdition, oMultiThreadSetting, bIsExistCloudPrinter);

                // 監視フォルダ設定に不正なデータがあれば
                if (oFolderInfo.HasInvalidData())
                {
                    // Each invalid message goes on its own line. The incident controller's result
                    // is returned as it stands, so the incident handling decides whether this
                    // folder is skipped or the service stops.
                    StringBuilder sbParameter1 = new StringBuilder();
                    foreach (string sInvalidMessage in oFolderInfo.GetInvalidMessage())
                    {
                        sbParameter1.AppendLine(sInvalidMessage);
                    }

                    return RootController.IncidentController.OnOccured(EnumIncidentKeys.MonitoringFolderSettingsInvalid, nFolderNumber, sbParameter1.ToString());
                }
                else
                {
                    // プリンターキャプションが設定されている場合
                    if (oPrintController.IsFixedPrinterCaption)
                    {
                        // 固定レイアウトの場合
                        if (oFolderInfo.MLFileSettingType == EnumMLFileSettingType.Fixed)
                        {
                            // 出力先の設定タイプが、レイアウトデータ(.mlfile)の場合
                            if (oFolderInfo.DestinationSettings.Type == EnumDestinationType.MLFile)
                            {
                                // レイアウトデータ(.mlfile)に設定されているプリンターキャプションを取得する。
                                string sLayoutMLFilePrinterCaption = oFolderInfo.MLFile != null ? oFolderInfo.MLFile.DefaultPrinter : string.Empty;

                                // レイアウトデータ(.mlfile)に設定されているプリンターキャプションが、「プリンターキャプションの設定」で設定されているものと異なる場合
                                if (sLayoutMLFilePrinterCaption != oPrintController.FixedPrinterCaption)
                                {
                                    // This check applies only when the thread's print controller
                                    // has a fixed caption, the folder uses a fixed layout and the
                                    // destination is taken from the layout. It then reports any
                                    // difference between the layout's default printer (empty if no
                                    // layout is loaded) and the caption the thread was grouped
                                    // under.
                                    return RootController.IncidentController.OnOccured(EnumIncidentKeys.MonitoringFolderDifferentPrinterCaption,
                                        nFolderNumber, oFolderInfo.MLFilePath, oPrintController.FixedPrinterCaption, sLayoutMLFilePrinterCaption);
                                }
                            }
                        }
                    }

                    // OK is returned when the folder is valid and either no caption check applied
                    // or the captions matched.
                    return EnumResult.OK;
                }
            }
            catch (Exception oException)
            {
                // Any exception thrown during validation, including one from the folder's own
                // DoValidate, is reported as an unexpected incident, and that incident's result is
                // returned.
                return RootController.IncidentController.OnOccured(EnumIncidentKeys.UnexpectedIncident,
                    oException);
            }
        }

        /// <summary>
        /// 監視フォルダ内の全ファイルを取得する。
        /// </summary>
        /// <param name="oFolderInfo">監視フォルダ設定</param>
        /// <param name="oFilePathes">ファイル名称</param>
        /// <returns>処理結果</returns>
        private EnumResult GetFiles(FolderInfo oFolderInfo, out List<string> oFilePathes)
        {
            // Only the top level of FolderPath is searched, with DataFileName as the
            // Directory.GetFiles search pattern. If the listing throws, for example because the
            // folder is missing, the method returns the incident's result.
            oFilePathes = new List<string>();
            int nFolderNumber = RootController.ApplicationController.MLWatchSettings.FolderSettings.FolderInfos.IndexOf(oFolderInfo) + 1;

            // フォルダ内全ファイルを取得する。
            string[] FilePaths;
            try
            {
                FilePaths = System.IO.Directory.GetFiles(
                    oFolderInfo.FolderPath, oFolderInfo.DataFileName, System.IO.SearchOption.TopDirectoryOnly);
            }
            catch (Exception oException)
            {
                return RootController.IncidentController.OnOccured(EnumIncidentKeys.MonitoringFolderGetFilesFailed, nFolderNumber, oException);
            }

            // 制御ファイルの設定を取得する。
            SetFileSettings oSetFileSettings = RootController.ApplicationController.MLWatchSettings.MonitoringSettings.SetFileSettings;

            // 制御ファイルが有効ではない場合
            if (!oSetFileSettings.IsEnable)
            {
                // 取得したファイルパスを返却用変数に格納する。
                if (FilePaths != null)
                {
                    // When control files are disabled, every matching file is returned without
                    // further checks.
                    oFilePathes = FilePaths.ToList();
                }
                return EnumResult.OK;
            }

            // 取得したファイルに制御ファイルが存在するかを確認する。
            foreach (string sFilePath in FilePaths)
            {
                // 制御ファイルの存在チェック
                try
                {
                    // When control files are enabled, a data file is kept only if IsExistSetFile
                    // reports its control file. Files without one stay in the folder and are
                    // checked again on the next scan.
                    if (!oSetFileSettings.IsExistSetFile(sFilePath))
                    {
                        continue;
                    }

                    oFilePathes.Add(sFilePath);
                }
                catch (Exception oException)
                {
                    // If the control-file check throws for one file, an incident is raised. Unless
                    // that incident's result is Stop, the file is dropped and the remaining files
                    // are still checked.
                    EnumResult oEnumResult = RootController.IncidentController.OnOccured(EnumIncidentKeys.MonitoringFolderIsExistsSetFileFailed, nFolderNumber, oException);
                    if (oEnumResult == EnumResult.Stop)
                    {
                        return EnumResult.Stop;
                    }
                }
            }

            return EnumResult.OK;
        }

        /// <summary>
        /// 監視フォルダ内から取得したデータファイルの情報リストを作成する。
        /// </summary>
        /// <param name="oFolderInfo">監視フォルダ設定</param>
        /// <param name="oFilePathes">ファイル名称</param>
        /// <param name="oSearchFileInfos">検索データファイルの情報リスト</param>
        /// <returns>処理結果</returns>
        private EnumResult CreateSeachInfo(FolderInfo oFolderInfo, IEnumerable<string> oFilePathes, out List<SearchFileInfo> oSearchFileInfos)
        {
            // The folder number is computed once here and used only in incidents raised for files
            // that fail below.
            oSearchFileInfos = new List<SearchFileInfo>();
            int nFolderNumber = RootController.ApplicationController.MLWatchSettings.FolderSettings.FolderInfos.IndexOf(oFolderInfo) + 1;

            foreach (string sFilePath in oFilePathes)
            {
                try
                {
                    // ファイル属性を取得する。
                    System.IO.FileAttributes oFileAttributes = System.IO.File.GetAttributes(sFilePath);
                    // システムファイルか、または読取専用属性を持っているかを調べる。
                    if (oFileAttributes.HasFlag(System.IO.FileAttributes.System) || oFileAttributes.HasFlag(System.IO.FileAttributes.ReadOnly))
                    {
                        // そのようなファイルは対象外とする。
                        continue;
                    }

                    // The time is read in UTC, so the oldest-first ordering is not affected by
                    // local time-zone or daylight-saving changes.
                    DateTime oLastWriteTime = System.IO.File.GetLastWriteTimeUtc(sFilePath);
                    oSearchFileInfos.Add(new SearchFileInfo(sFilePath, oLastWriteTime, oFolderInfo));
                }
                catch (Exception oException)
                {
                    // Failing to read a file's attributes or time, for example because it was
                    // removed after listing, raises an incident. Unless that incident's result is
                    // Stop, only that file is left out.
                    EnumResult oEnumResult = RootController.IncidentController.OnOccured(EnumIncidentKeys.MonitoringFolderFileGetLastWriteTimeFailed, nFolderNumber,
                        sFilePath, oException);
                    if (oEnumResult == EnumResult.Stop)
                    {
                        return EnumResult.Stop;
                    }
                }
            }

            return EnumResult.OK;
        }

        /// <summary>
        /// データファイルを解析する。
        /// </summary>
        /// <param name="oStopToken">処理中断要求トークン</param>
        /// <param name="oSearchFileInfo">検索データファイルの情報</param>
        /// <param name="oPrintController">プリントコントローラー</param>
        /// <returns>処理結果</returns>
        private EnumResult ReadDataFile(CancellationToken oStopToken, SearchFileInfo oSearchFileInfo, Print.Controller oPrintController)
        {
            // The order is: back up, move to a work folder, choose the parser, parse and print.
            // The finally block deletes the work folder whenever the move succeeded, whether the
            // parse returned OK, Skip or Stop or threw, so a processed file is never put back into
            // the watched folder.
            int nFolderNumber = RootController.ApplicationController.MLWatchSettings.FolderSettings.FolderInfos.IndexOf(oSearchFileInfo.FolderInfo) + 1;

            // 印刷履歴ファイルバックアップ
            EnumResult oEnumResultBackupDataFile = BackupDataFile(oSearchFileInfo);

            // 結果が正常以外なら返却する。
            if (oEnumResultBackupDataFile != EnumResult.OK)
            {
                return oEnumResultBackupDataFile;
            }

            // 読込みファイルの情報
            ReadFileInfo oReadFileInfo = null;

            try
            {
                // データファイルを移動する。
                EnumResult oEnumResultMoveDataFile = MoveDataFile(oStopToken, oSearchFileInfo, out oReadFileInfo);

                // 結果が正常以外なら返却する。
                if (oEnumResultMoveDataFile != EnumResult.OK)
                {
                    return oEnumResultMoveDataFile;
                }

                // 外部ファイルの種類を取得する。
                EnumExternalFileType oEnumExternalFileType;
                // A fixed-layout folder takes the file type from its layout's external-file
                // settings. A data-selected-layout folder takes it from its own settings, because
                // no layout is known until a record selects one.
                switch (oSearchFileInfo.FolderInfo.MLFileSettingType)
                {
                    case EnumMLFileSettingType.Fixed:
                        // レイアウトデータの外部ファイル取込み設定を取得
                        oEnumExternalFileType = oSearchFileInfo.FolderInfo.MLFile.InputSettings.ExternalFileSettings.FileType;
                        break;
                    case EnumMLFileSettingType.Data:
                        // データ値からレイアウト指定の場合は監視フォルダ側
                        oEnumExternalFileType = oSearchFileInfo.FolderInfo.DataMLFileSettings.FileType;
                        break;
                    default:
                        // Any other setting type throws here, and the catch below turns that into
                        // an analysis-failure incident for this file.
                        throw new NotImplementedException();
                 }

                // 外部ファイルの種類に応じて解析する。
                switch (oEnumExternalFileType)
                {
                    case EnumExternalFileType.Variable:
                        return AnalyzeVariableDataFile(oStopToken, oReadFileInfo, oPrintController);

                    case EnumExternalFileType.Fixed:
                        return AnalyzeFixedDataFile(oStopToken, oReadFileInfo, oPrintController);

                    default:
                        throw new NotImplementedException();
                }
            }
            catch (Exception oException)
            {
                // Exceptions that escape the analyzers, such as a failed stream open after all
                // retries, are reported against the original path with an empty record position.
                return RootController.IncidentController.OnOccured(EnumIncidentKeys.MonitoringFolderDataFileAnalyzeFailed,
                    nFolderNumber, oSearchFileInfo.FilePath, string.Empty, oException);
            }
            finally
            {
                // データファイルを移動した作業フォルダごと削除する。
                if (oReadFileInfo != null)
                {
                    Common.File.Library.DeleteFolder(oReadFileInfo.WorkFolderPath);
                }
            }
        }

        /// <summary>
        /// 印刷履歴が有効な場合、データファイルをバックアップする。
        /// </summary>
        /// <param name="oSearchFileInfo">検索データファイルの情報</param>
        /// <returns>処理結果</returns>
        private EnumResult BackupDataFile(SearchFileInfo oSearchFileInfo)
        {
            // Does nothing and returns OK when print history is off. Otherwise it prunes old
            // backups and then copies the current file, and the copy's result decides whether
            // ReadDataFile continues.
            MLWatchSettings mLWatchSettings = RootController.ApplicationController.MLWatchSettings;

            // 印刷履歴が無効の場合
            if (!mLWatchSettings.PrintHistorySettings.IsEnable)
            {
                return EnumResult.OK;
            }

            // 監視フォルダの番号
            int folderNo = mLWatchSettings.FolderSettings.FolderInfos.IndexOf(oSearchFileInfo.FolderInfo);

            // 何世代かを超えたファイルを削除する
            mLWatchSettings.PrintHistorySettings.DeleteBackupFiles(RootController.IncidentController, folderNo);

            // 処理対象ファイルをバックアップフォルダにコピーする
            return mLWatchSettings.PrintHistorySettings.CopyFileToBackupFolder(RootController.IncidentController, folderNo, oSearchFileInfo.FilePath);
        }

        /// <summary>
        /// データファイルを作業フォルダに移動する。
        /// </summary>
        /// <param name="oStopToken">処理中断要求トークン</param>
        /// <param name="oSearchFileInfo">検索データファイルの情報</param>
        /// <param name="oReadFileInfo">読込みファイルの情報</param>
        /// <returns>処理結果</returns>
        private EnumResult MoveDataFile(CancellationToken oStopToken, SearchFileInfo oSearchFileInfo, out ReadFileInfo oReadFileInfo)
        {
            oReadFileInfo = null;
            string sOriginalFilePath = oSearchFileInfo.FilePath;
            int nFolderNumber = RootController.ApplicationController.MLWatchSettings.FolderSettings.FolderInfos.IndexOf(oSearchFileInfo.FolderInfo) + 1;

            // 識別しやすくするために作業ディレクトリを作る
            EnumResult oEnumResult = MoveDataFileToTemporary(nFolderNumber, sOriginalFilePath,
                out string sDestinationFolderPath, out string sDestinationFilePath);
            if (oEnumResult != EnumResult.OK)
            {
                return oEnumResult;
            }

            // 制御ファイルが設定されており、制御ファイル処理後に制御ファイルを削除する場合
            SetFileSettings oSetFileSettings = RootController.ApplicationController.MLWatchSettings.MonitoringSettings.SetFileSettings;
            // The retry count, wait time, pause event and token are passed along so that retries
            // of the control-file deletion can be paused or cancelled. Only Stop ends processing
            // here; any other result lets the file continue.
            if (oSetFileSettings.IsEnable)
            {
                // 制御ファイルを削除する
                if (oSetFileSettings.DeleteSetFile(RootController.IncidentController, nFolderNumber, sOriginalFilePath,
                    RootController.ApplicationController.MLWatchSettings.MonitoringSettings.ErrorRetryCount,
                    RootController.ApplicationController.MLWatchSettings.MonitoringSettings.ErrorRetryWaitTime,
                    m_oPauseWaitHandle, oStopToken) == EnumResult.Stop)
                {
                    return EnumResult.Stop;
                }
            }

            // Built only on success, with the original path for reporting and the moved path for
            // reading.
            oReadFileInfo = new ReadFileInfo(sOriginalFilePath, sDestinationFolderPath, sDestinationFilePath, oSearchFileInfo.FolderInfo);
            return EnumResult.OK;
        }

        /// <summary>
        /// データファイルを作業フォルダに移動する。
        /// </summary>
        /// <param name="nFoldeNumber">監視フォルダ番号</param>
        /// <param name="sSourceFilePath">移動するファイルのパス</param>
        /// <param name="sDestinationFolderPath">移動先ファイルのあるフォルダのパス</param>
        /// <param name="sDestinationFilePath">移動先ファイルのパス</param>
        /// <returns>処理結果</returns>
        private EnumResult MoveDataFileToTemporary(int nFoldeNumber, string sSourceFilePath, out string sDestinationFolderPath, out string sDestinationFilePath)
        {
            sDestinationFolderPath = string.Empty;
            sDestinationFilePath = string.Empty;

            // Each file gets its own new temporary folder, so files with the same name from
            // different watched folders never collide.
            sDestinationFolderPath = Common.File.Library.GetNewTempFolder();

            if (!Common.File.Library.CreateFolder(sDestinationFolderPath, out string sCreateFolderErrorMessage))
            {
                return RootController.IncidentController.OnOccured(EnumIncidentKeys.MonitoringFolderDataFileMoveFailed, nFoldeNumber, sSourceFilePath, sCreateFolderErrorMessage);
            }

            // The file keeps its name inside the work folder; only its directory changes.
            sDestinationFilePath = System.IO.Path.Combine(sDestinationFolderPath, System.IO.Path.GetFileName(sSourceFilePath));

            // 作業ディレクトリにファイルを移動する
            try
            {
                // If the move fails, for example because the file is locked, the empty work folder
                // is removed and the incident's result returned. The source file stays where it
                // was for a later scan.
                System.IO.File.Move(sSourceFilePath, sDestinationFilePath);
            }
            catch (Exception oException)
            {
                Common.File.Library.DeleteFolder(sDestinationFolderPath);
                return RootController.IncidentController.OnOccured(EnumIncidentKeys.MonitoringFolderDataFileMoveFailed, nFoldeNumber, sSourceFilePath, oException);
            }

            return EnumResult.OK;
        }

        /// <summary>
        /// 可変長データファイルを解析する。
        /// </summary>
        /// <param name="oStopToken">処理中断要求トークン</param>
        /// <param name="oReadFileInfo">読み込みファイル情報</param>
        /// <param name="oPrintController">プリントコントローラー</param>
        /// <returns>処理結果</returns>
        private EnumResult AnalyzeVariableDataFile(CancellationToken oStopToken, ReadFileInfo oReadFileInfo, Print.Controller oPrintController)
        {
            // Reads the moved file one delimited record at a time. For each record it checks pause
            // and cancel when configured, reads fields, skips an optional header, handles
            // eject-cut records, resolves the layout (per record in Data mode), parses fields into
            // a PageInfo, resolves the destination and builds CSV. The record is then either
            // printed at once with its history written, or queued for a single batch when jobs are
            // divided by file.
            string sDataFilePath = oReadFileInfo.WorkFilePath;
            VariableFileSettings oVariableFileSettings = null;
            ArrayOfInputObject oInputObjects = new ArrayOfInputObject();
            // Empty collections serve for data-selected layouts until the first record selects
            // one. Fixed layouts replace them straight away through CreateDataAnlyzeParameter.
            SortedList<string, InputData.FieldInfo> oFieldInfos = new SortedList<string, InputData.FieldInfo>();
            SortedList<int, string> oHeaderInputItemOrders = new SortedList<int, string>();
            SortedList<int, string> oRowInputItemOrders = new SortedList<int, string>();
            SortedList<int, string> oHeaderInputItemHistorys = new SortedList<int, string>();
            SortedList<int, string> oRowInputItemHistorys = new SortedList<int, string>();

            // 出力用の定義情報を揃ます
            switch (oReadFileInfo.FolderInfo.MLFileSettingType)
            {
                // With a fixed layout, the input objects, field map and orderings are built once
                // from the folder's layout and reused for every record.
                case EnumMLFileSettingType.Fixed:
                    // パラメータ作成
                    CreateDataAnlyzeParameter(oReadFileInfo.FolderInfo.MLFile,
                        out oInputObjects, out oFieldInfos, out oHeaderInputItemOrders, out oRowInputItemOrders, out oHeaderInputItemHistorys, out oRowInputItemHistorys);
                    // オブジェクトの書式設定
                    oVariableFileSettings = oReadFileInfo.FolderInfo.MLFile.InputSettings.ExternalFileSettings.VariableFileSettings;

                    break;

                // With a data-selected layout, only the folder's own delimited-file format is
                // known here. The reader therefore starts with empty field definitions until a
                // record picks a layout.
                case EnumMLFileSettingType.Data:
                    // オブジェクトの書式設定
                    oVariableFileSettings = oReadFileInfo.FolderInfo.DataMLFileSettings.VariableFileSettings;

                    break;

                default:
                    throw new NotImplementedException();
            }

            int nFolderNumber = RootController.ApplicationController.MLWatchSettings.FolderSettings.FolderInfos.IndexOf(oReadFileInfo.FolderInfo) + 1;

            ExternalVariableFileReaderWriter oFileReaderWriter = null;
            long lngRecordNumber = 0;
            // Created with record number 0 so that the finally block's eject cut has arguments
            // even when no record is read.
            Print.Controller.Arguments oPrintControllerArgs = new Print.Controller.Arguments(nFolderNumber, oReadFileInfo.OriginalFilePath, lngRecordNumber, oReadFileInfo.FolderInfo.MLFilePath,
                oReadFileInfo.FolderInfo.DestinationSettings.Type == EnumDestinationType.CloudPrinter);
            try
            {
                // ガーベッジコレクションを初回出力以外無効にする。
                LibSystemResource.IsRunOnlyOnceGcCollect = false;

                string sArrayPrintData = string.Empty;

                // 印刷ジョブ分割
                // 固定レイアウトでカラープリンター以外の場合、データ値からレイアウトを指定する場合、出力先がデータ値・クラウドプリンターの場合は「レイアウト」として扱う
                EnumMLWatchDividePrintJob oDividePrintJob = EnumMLWatchDividePrintJob.Layout;
                // Null-safe, because a data-selected-layout folder may not have a layout loaded
                // yet.
                bool bIsColorPrinter = (oReadFileInfo.FolderInfo.MLFile != null && oReadFileInfo.FolderInfo.MLFile.DesignSettings != null
                    && oReadFileInfo.FolderInfo.MLFile.DesignSettings.DeviceType == Common.Design.EnumDeviceType.ColorPrinter);
                // The folder's own DividePrintJob setting is used only for a fixed layout on a
                // color printer whose destination is Fixed or MLFile; every other combination uses
                // Layout. Example: a fixed color layout sent to a Data destination still uses
                // Layout.
                if ((oReadFileInfo.FolderInfo.MLFileSettingType == EnumMLFileSettingType.Fixed && !bIsColorPrinter)
                    || oReadFileInfo.FolderInfo.MLFileSettingType == EnumMLFileSettingType.Data
                    || oReadFileInfo.FolderInfo.DestinationSettings.Type == EnumDestinationType.Data || oReadFileInfo.FolderInfo.DestinationSettings.Type == EnumDestinationType.CloudPrinter)
                {
                    oDividePrintJob = EnumMLWatchDividePrintJob.Layout;
                }
                else
                {
                    oDividePrintJob = ConvertDividePrintJob(oReadFileInfo);
                }

                // In File mode, records are collected into lists during the loop and sent as one
                // batch after it. Otherwise each record is sent to the printer as soon as it is
                // parsed.
                bool bIsPreDividePrintJobFile = oDividePrintJob == EnumMLWatchDividePrintJob.File;
                var oDividePrintJobFiles = new List<Print.Controller.OutputDataDividePrintJobFile>();
                var printHistoryDataDividePrintJobFile = new List<Print.Controller.PrintHistoryDataDividePrintJobFile>();

                // ファイルを開く。
                oFileReaderWriter = new ExternalVariableFileReaderWriter(sDataFilePath,
                    oVariableFileSettings, oFieldInfos, oInputObjects);
                // The reader is initialized before CreateStreamReader asks it for a stream.
                oFileReaderWriter.Initialize();

                // 例外が発生する可能性がある操作
                using (var oStreamReader = CreateStreamReader(oFileReaderWriter, m_oPauseWaitHandle, oStopToken) as CustomStreamReader)
                {
                    // Skip First Record
                    bool bIsSkipFirstLine = oVariableFileSettings.IsSkipFirstLine;
                    // The stream comes from CreateStreamReader, which retries only on sharing or
                    // lock violations. It is disposed when the using block ends, independently of
                    // oFileReaderWriter, which the finally block disposes.
                    while (!oStreamReader.EndOfData)
                    {
                        // The counter is incremented before reading, so record numbers start at 1
                        // and include the header line and eject-cut records.
                        lngRecordNumber++;

                        // 監視設定の「取消要求を認識する」が「印刷ジョブ登録する時」の場合は各レコード印刷する前に一時停止イベント・処理中断要求トークンを評価する。
                        if (m_oRootController.ApplicationController.MLWatchSettings.MonitoringSettings.CancellationRequest == EnumCancellationRequest.Record)
                        {
                            // 一時停止が要求されている場合は停止する。
                            if (m_oPauseWaitHandle != null)
                            {
                                // Pause and cancellation are checked before each record only when
                                // CancellationRequest is Record. Otherwise the whole file is
                                // processed before the worker checks again.
                                m_oPauseWaitHandle.WaitOne(Timeout.Infinite);
                            }

                            // 処理中断が要求されている場合
                            if (oStopToken.IsCancellationRequested)
                            {
                                // サービス終了前の最後の通信である事を通知する
                                m_oRootController.ApplicationController.IsProcessShutDown();
                                // Returning Stop makes the worker stop the service. The finally
                                // block still runs the last-record eject cut and closes the
                                // reader.
                                return EnumResult.Stop;
                            }
                        }

                        // 例外が発生する可能性がある操作
                        string[] RecordFields = null;
                        try
                        {
                            // If reading one record's fields fails, the whole file ends with that
                            // incident's result: the remaining records are not read, and the work
                            // folder is deleted afterwards.
                            RecordFields = oStreamReader.ReadFields();
                        }
                        catch (Exception oException)
                        {
                            return RootController.IncidentController.OnOccured(EnumIncidentKeys.MonitoringFolderDataFileAnalyzeFailed,
                                nFolderNumber, oReadFileInfo.OriginalFilePath, lngRecordNumber, oException);
                        }

                        // ヘッダーを飛ばす設定で、最初の行なら処理を飛ばす。
                        if (bIsSkipFirstLine)
                        {
                            // The header is read before being dropped, so the stream moves past
                            // it, and it counts as record 1.
                            bIsSkipFirstLine = false;
                            continue;
                        }

                        if (RecordFields != null)
                        {
                            // The arguments are rebuilt for each record with the current record
                            // number and the folder's layout path. A Data-mode record may replace
                            // them again below.
                            oPrintControllerArgs = new Print.Controller.Arguments(
                                nFolderNumber, oReadFileInfo.OriginalFilePath, lngRecordNumber, oReadFileInfo.FolderInfo.MLFilePath,
                                oReadFileInfo.FolderInfo.DestinationSettings.Type == EnumDestinationType.CloudPrinter);

                            // 排紙カットレコードの場合
                            if (IsEjectCutRecordOnVariableLengthFile(RecordFields))
                            {
                                EnumResult eEnumResult = oPrintController.EjectCut(oPrintControllerArgs);

                                // 中断する場合
                                if (eEnumResult == EnumResult.Stop)
                                {
                                    return eEnumResult;
                                }

                                // 次の印刷データ取得処理へ
                                if (eEnumResult == EnumResult.Skip)
                                {
                                    continue;
                                }
                            }
                            // 通常レコードの場合
                            else
                            {
                                // レイアウト取得
                                switch (oReadFileInfo.FolderInfo.MLFileSettingType)
                                {
                                    // 固定レイアウトの場合
                                    case EnumMLFileSettingType.Fixed:
                                        // 外部ファイル設定が一致するかを検証する。
                                        //-------------------------------------------------------------------------
                                        // (規格外だが、一致したものとして印刷する。)
                                        //-------------------------------------------------------------------------
                                        break;

                                    // レイアウトデータ(.mlfile)がレコードから決まるの場合
                                    case EnumMLFileSettingType.Data:
                                        // The key field chooses a layout, and TryGetMLFile stores
                                        // it on the shared FolderInfo. The field map, the
                                        // orderings and the reader are then rebuilt from that
                                        // layout for every record, even when consecutive records
                                        // choose the same layout.
                                        EnumResult eEnumResultTryGetMLFileOnVariableLengthFile = TryGetMLFileOnVariableLengthFile(oReadFileInfo,
                                            RecordFields, lngRecordNumber, out string MLFilePath);

                                        // 中断する場合
                                        if (eEnumResultTryGetMLFileOnVariableLengthFile == EnumResult.Stop)
                                        {
                                            return eEnumResultTryGetMLFileOnVariableLengthFile;
                                        }

                                        // 次の印刷データ取得処理へ
                                        if (eEnumResultTryGetMLFileOnVariableLengthFile == EnumResult.Skip)
                                        {
                                            continue;
                                        }

                                        // パラメータ作成
                                        CreateDataAnlyzeParameter(oReadFileInfo.FolderInfo.MLFile,
                                            out oInputObjects, out oFieldInfos, out oHeaderInputItemOrders, out oRowInputItemOrders, out oHeaderInputItemHistorys, out oRowInputItemHistorys);
                                        // ファイル設定に変更があるのでオブジェクトを破棄する。
                                        if (oFileReaderWriter != null)
                                        {
                                            // The previous reader is disposed before a new one is
                                            // built with the chosen layout's format and fields.
                                            oFileReaderWriter.Dispose();
                                            oFileReaderWriter = null;
                                        }

                                        // オブジェクトの書式設定
                                        oVariableFileSettings = oReadFileInfo.FolderInfo.MLFile.InputSettings.ExternalFileSettings.VariableFileSettings;

                                        // ファイルを開く。
                                        oFileReaderWriter = new ExternalVariableFileReaderWriter(sDataFilePath,
                                            oVariableFileSettings, oFieldInfos, oInputObjects);
                                        oFileReaderWriter.Initialize();

                                        // From here on, the arguments carry the path of the layout
                                        // that the record selected, not the folder's setting.
                                        oPrintControllerArgs = new Print.Controller.Arguments(nFolderNumber, oReadFileInfo.OriginalFilePath, lngRecordNumber, MLFilePath,
                                            oReadFileInfo.FolderInfo.DestinationSettings.Type == EnumDestinationType.CloudPrinter);

                                        // 外部ファイル設定が一致するかを検証する。
                                        EnumResult eEnumResulttryIsEqualExternalFileSettings = IsEqualExternalFileSettings(oReadFileInfo, MLFilePath, lngRecordNumber);

                                        // 中断する場合
                                        if (eEnumResulttryIsEqualExternalFileSettings == EnumResult.Stop)
                                        {
                                            return eEnumResulttryIsEqualExternalFileSettings;
                                        }

                                        // 次の印刷データ取得処理へ
                                        if (eEnumResulttryIsEqualExternalFileSettings == EnumResult.Skip)
                                        {
                                            continue;
                                        }
                                        break;

                                    default:
                                        // Fixed and Data are handled above. Any other value
                                        // throws, and ReadDataFile's catch reports it as an
                                        // analysis failure.
                                        throw new InvalidOperationException();
                                }

                                // データファイルの出力データを解析する。
                                PageInfo oPageInfo;
                                try
                                {
                                    // The fields are parsed into a PageInfo, and fields the record
                                    // does not supply are then filled by SetUndefinedFieldValue.
                                    // If either call fails, the rest of the file is abandoned with
                                    // that incident's result.
                                    oFileReaderWriter.ParseFields(null, RecordFields, out oPageInfo);

                                    // 未定義のフィールドに値をセットする。
                                    oFileReaderWriter.SetUndefinedFieldValue(ref oPageInfo);
                                }
                                catch (Exception oException)
                                {
                                    return RootController.IncidentController.OnOccured(EnumIncidentKeys.MonitoringFolderDataFileAnalyzeFailed,
                                        nFolderNumber, oReadFileInfo.OriginalFilePath, lngRecordNumber, oException);
                                }

                                // プリンターキャプションの判定用データから送信先を取得する。
                                EnumResult eEnumResulttryGetDestinationOnVariableLengthFile = TryGetDestinationOnVariableLengthFile(oReadFileInfo,
                                    RecordFields, lngRecordNumber, out string sPrinterCaption, out bool bIsCloudPrint);

                                // 中断する場合
                                if (eEnumResulttryGetDestinationOnVariableLengthFile == EnumResult.Stop)
                                {
                                    return eEnumResulttryGetDestinationOnVariableLengthFile;
                                }

                                // 次の印刷データ取得処理へ
                                if (eEnumResulttryGetDestinationOnVariableLengthFile == EnumResult.Skip)
                                {
                                    continue;
                                }

                                // 取得した送信先でパラメータを更新する
                                oPrintControllerArgs = new Print.Controller.Arguments(nFolderNumber, oReadFileInfo.OriginalFilePath, lngRecordNumber, oPrintControllerArgs.LayoutPath,
                                    bIsCloudPrint);

                                // A new history handler is installed for each record before
                                // printing. WritePrintHistory later dequeues from this handler and
                                // returns without writing when it is not present.
                                SetPrintHistoryHandler(oPrintController);

                                // The CSV holds the header values in header order followed by the
                                // first row's values in row order.
                                sArrayPrintData = ParsePageInfoToCsvText(oPageInfo, oFieldInfos, oHeaderInputItemOrders, oRowInputItemOrders);

                                // 印刷ジョブ分割を出力
                                if (bIsPreDividePrintJobFile)
                                {
                                    // In File mode, the print data and the history data are
                                    // appended in the same order. Entry i of the history list then
                                    // matches entry i of the results that the batch output
                                    // reports.
                                    var oDividePrintJobFile = new Print.Controller.OutputDataDividePrintJobFile(oPrintControllerArgs, sPrinterCaption, sArrayPrintData, Const.PrnDataType);
                                    oDividePrintJobFiles.Add(oDividePrintJobFile);

                                    var oPrintHistoryDataDividePrintJobFile = new Print.Controller.PrintHistoryDataDividePrintJobFile(lngRecordNumber, oPageInfo, oFieldInfos, oHeaderInputItemHistorys, oRowInputItemHistorys, sPrinterCaption);
                                    printHistoryDataDividePrintJobFile.Add(oPrintHistoryDataDividePrintJobFile);
                                }
                                // 印刷実行
                                else
                                {
                                    // In direct mode, the record is sent at once with the chosen
                                    // job division. Stop ends the file, and Skip moves to the next
                                    // record without writing history.
                                    EnumResult eEnumResultOutput = oPrintController.Output(oPrintControllerArgs,
                                                            sPrinterCaption, sArrayPrintData, Const.PrnDataType, oDividePrintJob);

                                    // 中断する場合
                                    if (eEnumResultOutput == EnumResult.Stop)
                                    {
                                        return eEnumResultOutput;
                                    }

                                    // 次の印刷データ取得処理へ
                                    if (eEnumResultOutput == EnumResult.Skip)
                                    {
                                        continue;
                                    }

                                    // 印刷履歴登録
                                    EnumResult eEnumResultWritePrintHistoryOnVariableLengthFile = WritePrintHistory(oReadFileInfo.OriginalFilePath, lngRecordNumber,
                                        oPrintController, oPageInfo, oFieldInfos, oHeaderInputItemHistorys, oRowInputItemHistorys, nFolderNumber, sPrinterCaption, bIsPreDividePrintJobFile, 0);

                                    // 中断する場合
                                    if (eEnumResultWritePrintHistoryOnVariableLengthFile == EnumResult.Stop)
                                    {
                                        return eEnumResultWritePrintHistoryOnVariableLengthFile;
                                    }

                                    // 次の印刷データ取得処理へ
                                    if (eEnumResultWritePrintHistoryOnVariableLengthFile == EnumResult.Skip)
                                    {
                                        continue;
                                    }
                                }
                            }
                        }
                    }

                    // 印刷ジョブ情報
                    if (bIsPreDividePrintJobFile && oDividePrintJobFiles.Count > 0)
                    {
                        // The result lists are cleared before the batch call, so only values set
                        // by this call are read afterwards.
                        oPrintController.ListDividePrintJobFilePrintData = null;
                        oPrintController.ListDividePrintJobPrintQtys = null;

                        // 印刷ジョブ分割を出力
                        EnumResult eEnumResultOutputDividePrintJobFile = oPrintController.OutputDividePrintJobFile(oDividePrintJobFiles, oDividePrintJob);

                        // Both OK and Skip from the batch lead to history writing; any other
                        // result ends the file with Stop.
                        if (eEnumResultOutputDividePrintJobFile == EnumResult.OK || eEnumResultOutputDividePrintJobFile == EnumResult.Skip)
                        {
                            int nDividePrintJobFilePrintDataIndex = 0;
                            if (printHistoryDataDividePrintJobFile.Count() > 0)
                            {
                                foreach (var print in printHistoryDataDividePrintJobFile)
                                {
                                    // History is written for entry i only if the batch produced
                                    // result i without an exception and marked it as output, and
                                    // quantities exist. Otherwise the handler's queued history
                                    // record is dequeued and dropped, with errors ignored, so
                                    // later entries stay paired with their own queued records. The
                                    // index advances in both branches.
                                    if ((oPrintController.ListDividePrintJobFilePrintData != null)
                                    && (oPrintController.ListDividePrintJobFilePrintData.Count() > 0)
                                    && (oPrintController.ListDividePrintJobFilePrintData.Count() > nDividePrintJobFilePrintDataIndex)
                                    && (oPrintController.ListDividePrintJobFilePrintData[nDividePrintJobFilePrintDataIndex].Exception == null)
                                    && (oPrintController.ListDividePrintJobFilePrintData[nDividePrintJobFilePrintDataIndex].IsOutput)
                                    && (oPrintController.ListDividePrintJobPrintQtys != null))
                                    {
                                        // 印刷履歴登録
                                        EnumResult eEnumResultWritePrintHistoryOnVariableLengthFile = WritePrintHistory(oReadFileInfo.OriginalFilePath, print.RecordNumber,
                                            oPrintController, print.NewPageInfo, print.FieldInfos, print.HeaderInputItemHistorys, print.RowInputItemHistorys, nFolderNumber, print.PrintCaption,
                                            bIsPreDividePrintJobFile, nDividePrintJobFilePrintDataIndex);

                                        nDividePrintJobFilePrintDataIndex++;
                                        // 中断する場合
                                        if (eEnumResultWritePrintHistoryOnVariableLengthFile == EnumResult.Stop)
                                        {
                                            return eEnumResultWritePrintHistoryOnVariableLengthFile;
                                        }

                                        // 次の印刷データ取得処理へ
                                        if (eEnumResultWritePrintHistoryOnVariableLengthFile == EnumResult.Skip)
                                        {
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        try
                                        {
                                            // 印刷ジョブ分割失敗した場合はキューを削除する
                                            oPrintController.PrintHistoryHandler.DequeueRecord();
                                        }
                                        catch
                                        {
                                        }
                                        nDividePrintJobFilePrintDataIndex++;
                                        continue;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A batch result other than OK or Skip ends the file with Stop, so no
                            // history is written for any record in it.
                            return EnumResult.Stop;
                        }
                    }
                }

            }
            finally
            {
                // 処理終了後にデータファイルの最終レコードが排紙カットである記録を行う場合は、データファイルの排紙カットを行う。
                ExecuteEjectCutLastRecord(oReadFileInfo, oPrintController, oPrintControllerArgs);

                // ファイルを閉じる。
                if (oFileReaderWriter != null)
                {
                    // The finally block runs on every exit, including Stop returns and exceptions.
                    // The last-record eject cut therefore runs even for a file that was abandoned
                    // part-way, using the arguments of the last record reached.
                    oFileReaderWriter.Dispose();
                    oFileReaderWriter = null;
                }
            }

            return EnumResult.OK;
        }

        /// <summary>
        /// 印刷ジョブ分割文字列を a:Layoutb:Recordc:CopyCountd:Fileの値から対応するEnumMLWatchDividePrintJobに変換する。
        /// </summary>
        /// <param name="oReadFileInfo">読み込みファイル情報</param>
        /// <returns>変換後列挙値</returns>
        private EnumMLWatchDividePrintJob ConvertDividePrintJob(ReadFileInfo oReadFileInfo)
        {
            // 読込ファイル情報が未設定ならLayoutに設定して返却する
            if (oReadFileInfo == null)
            {
                // Without file information, job division falls back to Layout.
                return EnumMLWatchDividePrintJob.Layout;
            }

            // 読込ファイル情報が設定されている場合は印刷ジョブ分割値がコンバート設定されているか
            // また対応するEnumMLWatchDividePrintJobがあるかを確認して返却する。
            switch (oReadFileInfo.FolderInfo.DividePrintJob)
            {
                // The folder's setting is mapped one-to-one. Layout and any unknown value both
                // give Layout.
                case EnumDividePrintJob.Record:
                    return EnumMLWatchDividePrintJob.Record;
                case EnumDividePrintJob.CopyCount:
                    return EnumMLWatchDividePrintJob.CopyCount;
                case EnumDividePrintJob.File:
                    return EnumMLWatchDividePrintJob.File;
                case EnumDividePrintJob.Layout:
                default:
                    return EnumMLWatchDividePrintJob.Layout;
            }
        }

        /// <summary>
        /// 可変長ファイルのレコードが排紙カットレコードの検証を行う。
        /// </summary>
        /// <param name="RecordFields">レコードが格納された文字列配列</param>
        /// <returns>true:排紙カットしている false:排紙カットしていない</returns>
        private bool IsEjectCutRecordOnVariableLengthFile(string[] RecordFields)
        {
            // A record counts as eject-cut only if it has at least one field, its first field
            // matches the marker after trailing whitespace is trimmed, and every later field is
            // null or blank. Example: ["ejectcut  ", "", " "] is true; ["EjectCut", "x"] is false;
            // an empty array is false.
            int nRecordFieldCount = 0;
            if (RecordFields != null)
            {
                nRecordFieldCount = RecordFields.Count();
            }

            // レコードにフィールドが存在しない場合は処理終了
            if (nRecordFieldCount < 1)
            {
                return false;
            }

            for (int nFieldIndex = 0; nFieldIndex < nRecordFieldCount; nFieldIndex++)
            {
                string sField = RecordFields[nFieldIndex];

                if (sField != null)
                {
                    sField = sField.TrimEnd();
                }

                // The first field always enters this branch, even when it is empty or null, and is
                // then compared with the marker. A later field enters only when it is non-blank,
                // and then it makes the record a normal one.
                if (string.IsNullOrEmpty(sField) == false || nFieldIndex == 0)
                {
                    if (nFieldIndex != 0)
                    {
                        return false;
                    }
                    else
                    {
                        if (string.Equals(sField, Const.EjectCutRecordData, StringComparison.CurrentCultureIgnoreCase) == false)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 可変長ファイルの判定フィールド値にMLILEを切り替える。
        /// </summary>
        /// <param name="ReadFileInfo">読込みファイルの情報</param>
        /// <param name="RecordFields">レコードが格納された文字列配列</param>
        /// <param name="RecordNumber">レコード番号</param>
        /// <param name="MLFilePath">MLFileパス</param>
        /// <returns>処理結果</returns>
        private EnumResult TryGetMLFileOnVariableLengthFile(ReadFileInfo ReadFileInfo, string[] RecordFields, long RecordNumber,
            out string MLFilePath)
        {
            // Valid only for data-selected layouts; any other setting type throws.
            if (ReadFileInfo.FolderInfo.MLFileSettingType != EnumMLFileSettingType.Data)
            {
                throw new InvalidOperationException();
            }

            MLFilePath = string.Empty;

            // MLFileの判定用データを抽出する。
            string sJudgeKeyValue = string.Empty;
            // The configured field number is 1-based. A number of 0 or below, or one beyond the
            // record's field count, leaves the key empty, and that empty key is still passed to
            // TryGetMLFile. Example: field number 3 with a two-field record gives "".
            int nJudgeKeyIndex = ReadFileInfo.FolderInfo.DataMLFileSettings.VariableFileFieldNumber - 1;
            if ((nJudgeKeyIndex >= 0) && (nJudgeKeyIndex <= RecordFields.Length - 1))
            {
                sJudgeKeyValue = RecordFields[nJudgeKeyIndex];
            }

            // MLFileを取得する。
            return TryGetMLFile(ReadFileInfo, sJudgeKeyValue, RecordNumber, out MLFilePath);
        }

        /// <summary>
        /// 可変長ファイルのプリンターキャプションの判定用データから送信先を取得する。
        /// </summary>
        /// <param name="ReadFileInfo">読込みファイルの情報</param>
        /// <param name="RecordFields">レコードが格納された文字列配列</param>
        /// <param name="RecordNumber">レコード番号</param>
        /// <param name="PrinterCaption">プリンターキャプション</param>
        /// <param name="IsCloudPrint">クラウド送信する場合はtrue それ以外はfalse</param>
        /// <returns>判定結果</returns>
        private EnumResult TryGetDestinationOnVariableLengthFile(ReadFileInfo ReadFileInfo, string[] RecordFields, long RecordNumber,
            out string PrinterCaption, out bool IsCloudPrint)
        {
            string sJudgeKeyValue = string.Empty;

            // A key is extracted only for a Data destination. For every other destination type the
            // key stays empty, and TryGetDestination does not read it.
            if (ReadFileInfo.FolderInfo.DestinationSettings.Type == EnumDestinationType.Data)
            {
                // プリンターキャプションの判定用データを抽出する。
                int nJudgeKeyIndex = ReadFileInfo.FolderInfo.DestinationSettings.DataDestinationSettings.VariableFileFieldNumber - 1;
                if ((nJudgeKeyIndex >= 0) && (nJudgeKeyIndex <= RecordFields.Length - 1))
                {
                    sJudgeKeyValue = RecordFields[nJudgeKeyIndex];
                }
            }

            // プリンターキャプションを取得する。
            return TryGetDestination(ReadFileInfo, sJudgeKeyValue, RecordNumber, out PrinterCaption, out IsCloudPrint);
        }

        /// <summary>
        /// 固定長データファイルを解析する。
        /// </summary>
        /// <param name="oStopToken">処理中断要求トークン</param>
        /// <param name="oReadFileInfo">読込みファイルの情報</param>
        /// <param name="oPrintController">プリントコントローラー</param>
        /// <returns>処理結果</returns>
        private EnumResult AnalyzeFixedDataFile(CancellationToken oStopToken, ReadFileInfo oReadFileInfo, Print.Controller oPrintController)
        {
            // Works like the delimited path, but each record is a fixed-size byte block with no
            // header skipping. The eject marker and the key fields are decoded with the file's
            // configured encoding.
            string sDataFilePath = oReadFileInfo.WorkFilePath;
            FixedFileSettings oFixedFileSettings = null;
            ArrayOfInputObject oInputObjects = new ArrayOfInputObject();
            SortedList<string, InputData.FieldInfo> oFieldInfos = new SortedList<string, InputData.FieldInfo>();
            SortedList<int, string> oHeaderInputItemOrders = new SortedList<int, string>();
            SortedList<int, string> oRowInputItemOrders = new SortedList<int, string>();
            SortedList<int, string> oHeaderInputItemHistorys = new SortedList<int, string>();
            SortedList<int, string> oRowInputItemHistorys = new SortedList<int, string>();

            // 出力用の定義情報を揃ます
            switch (oReadFileInfo.FolderInfo.MLFileSettingType)
            {
                case EnumMLFileSettingType.Fixed:
                    // パラメータ作成
                    CreateDataAnlyzeParameter(oReadFileInfo.FolderInfo.MLFile,
                        out oInputObjects, out oFieldInfos, out oHeaderInputItemOrders, out oRowInputItemOrders, out oHeaderInputItemHistorys, out oRowInputItemHistorys);
                    // オブジェクトの書式設定
                    oFixedFileSettings = oReadFileInfo.FolderInfo.MLFile.InputSettings.ExternalFileSettings.FixedFileSettings;

                    break;

                case EnumMLFileSettingType.Data:
                    // オブジェクトの書式設定
                    oFixedFileSettings = oReadFileInfo.FolderInfo.DataMLFileSettings.FixedFileSettings;

                    break;

                default:
                    throw new NotImplementedException();
            }

            int nFolderNumber = RootController.ApplicationController.MLWatchSettings.FolderSettings.FolderInfos.IndexOf(oReadFileInfo.FolderInfo) + 1;

            ExternalFixedFileReaderWriter oFileReaderWriter = null;
            long lngRecordNumber = 0;
            // Created with record number 0 so that the finally block's eject cut has arguments
            // even for an empty file.
            Print.Controller.Arguments oPrintControllerArgs = new Print.Controller.Arguments(nFolderNumber, oReadFileInfo.OriginalFilePath, lngRecordNumber, oReadFileInfo.FolderInfo.MLFilePath,
                oReadFileInfo.FolderInfo.DestinationSettings.Type == EnumDestinationType.CloudPrinter);
            try
            {
                // ガーベッジコレクションを初回出力以外無効にする。
                LibSystemResource.IsRunOnlyOnceGcCollect = false;

                string sArrayPrintData = string.Empty;

                // 印刷ジョブ分割
                // 固定レイアウトでカラープリンター以外の場合、データ値からレイアウトを指定する場合、出力先がデータ値・クラウドプリンターの場合は「レイアウト」として扱う
                EnumMLWatchDividePrintJob oDividePrintJob = EnumMLWatchDividePrintJob.Layout;
                bool bIsColorPrinter = (oReadFileInfo.FolderInfo.MLFile != null && oReadFileInfo.FolderInfo.MLFile.DesignSettings != null
                    && oReadFileInfo.FolderInfo.MLFile.DesignSettings.DeviceType == Common.Design.EnumDeviceType.ColorPrinter);
                if ((oReadFileInfo.FolderInfo.MLFileSettingType == EnumMLFileSettingType.Fixed && !bIsColorPrinter)
                    || oReadFileInfo.FolderInfo.MLFileSettingType == EnumMLFileSettingType.Data
                    || oReadFileInfo.FolderInfo.DestinationSettings.Type == EnumDestinationType.Data || oReadFileInfo.FolderInfo.DestinationSettings.Type == EnumDestinationType.CloudPrinter)
                {
                    oDividePrintJob = EnumMLWatchDividePrintJob.Layout;
                }
                else
                {
                    oDividePrintJob = ConvertDividePrintJob(oReadFileInfo);
                }

                bool bIsPreDividePrintJobFile = oDividePrintJob == EnumMLWatchDividePrintJob.File;
                var oDividePrintJobFiles = new List<Print.Controller.OutputDataDividePrintJobFile>();
                var printHistoryDataDividePrintJobFile = new List<Print.Controller.PrintHistoryDataDividePrintJobFile>();

                // ファイルを開く。
                oFileReaderWriter = new ExternalFixedFileReaderWriter(sDataFilePath,
                    oFixedFileSettings, oFieldInfos, oInputObjects);
                oFileReaderWriter.Initialize();

                // ファイルのエンコードを取得する。
                Encoding oFileEncoding = Encoding.GetEncoding(oFixedFileSettings.EncodingName);

                // 例外が発生する可能性がある操作
                using (var oStreamReader = CreateStreamReader(oFileReaderWriter, m_oPauseWaitHandle, oStopToken) as System.IO.FileStream)
                {
                    // The buffer is sized from the settings in force before the loop and reused
                    // for every record. Only the first ReadLength bytes of each read are passed
                    // on.
                    byte[] RecordData = new byte[oFixedFileSettings.RecordSize];
                    // Each Read advances the position by up to RecordSize bytes, so a shorter
                    // final block becomes the last record. Example: a 250-byte file with
                    // RecordSize 100 gives records of 100, 100 and 50 bytes, numbered 1 to 3.
                    while (oStreamReader.Position < oStreamReader.Length)
                    {
                        lngRecordNumber++;

                        // 監視設定の「取消要求を認識する」が「印刷ジョブ登録する時」の場合は各レコード印刷する前に一時停止イベント・処理中断要求トークンを評価する。
                        if (m_oRootController.ApplicationController.MLWatchSettings.MonitoringSettings.CancellationRequest == EnumCancellationRequest.Record)
                        {
                            // 一時停止が要求されている場合は停止する。
                            if (m_oPauseWaitHandle != null)
                            {
                                m_oPauseWaitHandle.WaitOne(Timeout.Infinite);
                            }

                            // 処理中断が要求されている場合
                            if (oStopToken.IsCancellationRequested)
                            {
                                // サービス終了前の最後の通信である事を通知する
                                m_oRootController.ApplicationController.IsProcessShutDown();
                                return EnumResult.Stop;
                            }
                        }

                        // ReadLength limits both the decoding and ParseFields, so bytes left in
                        // the buffer from a longer earlier record are ignored.
                        int ReadLength = oStreamReader.Read(RecordData, 0, RecordData.Length);
                        if (ReadLength >= 0)//0:End ReadLength
                        {
                            oPrintControllerArgs = new Print.Controller.Arguments(
                            nFolderNumber, oReadFileInfo.OriginalFilePath, lngRecordNumber, oReadFileInfo.FolderInfo.MLFilePath,
                                oReadFileInfo.FolderInfo.DestinationSettings.Type == EnumDestinationType.CloudPrinter);

                            // 排紙カットレコードかをチェックする。
                            if (IsEjectCutRecordOnFixedLengthFile(ReadLength, RecordData, oFileEncoding))
                            {
                                EnumResult eEnumResult = oPrintController.EjectCut(oPrintControllerArgs);

                                // 中断する場合
                                if (eEnumResult == EnumResult.Stop)
                                {
                                    return eEnumResult;
                                }

                                // 次の印刷データ取得処理へ
                                if (eEnumResult == EnumResult.Skip)
                                {
                                    continue;
                                }
                            }
                            // 通常レコード
                            else
                            {
                                // レイアウト取得
                                switch (oReadFileInfo.FolderInfo.MLFileSettingType)
                                {
                                    // 固定レイアウトの場合
                                    case EnumMLFileSettingType.Fixed:
                                        // 外部ファイル設定が一致するかを検証する。
                                        //-------------------------------------------------------------------------
                                        // (規格外だが、一致したものとして印刷する。)
                                        //-------------------------------------------------------------------------
                                        break;
                                    // レイアウトデータ(.mlfile)がレコードから決まるの場合
                                    case EnumMLFileSettingType.Data:
                                        // The key bytes are taken from configured 1-based start
                                        // and end positions and decoded with the encoding obtained
                                        // before the loop.
                                        EnumResult eEnumResultTryGetMLFileOnFixedLengthFile = TryGetMLFileOnFixedLengthFile(oReadFileInfo, ReadLength,
                                            RecordData, oFileEncoding, lngRecordNumber, out string MLFilePath);
                                        // 中断する場合
                                        if (eEnumResultTryGetMLFileOnFixedLengthFile == EnumResult.Stop)
                                        {
                                            return eEnumResultTryGetMLFileOnFixedLengthFile;
                                        }
                                        // 次の印刷データ取得処理へ
                                        if (eEnumResultTryGetMLFileOnFixedLengthFile == EnumResult.Skip)
                                        {
                                            continue;
                                        }
                                        // パラメータ作成
                                        CreateDataAnlyzeParameter(oReadFileInfo.FolderInfo.MLFile,
                                            out oInputObjects, out oFieldInfos, out oHeaderInputItemOrders, out oRowInputItemOrders, out oHeaderInputItemHistorys, out oRowInputItemHistorys);

                                        // ファイル設定に変更があるのでオブジェクトを破棄する。
                                        if (oFileReaderWriter != null)
                                        {
                                            oFileReaderWriter.Dispose();
                                            oFileReaderWriter = null;
                                        }

                                        // オブジェクトの書式設定
                                        oFixedFileSettings = oReadFileInfo.FolderInfo.MLFile.InputSettings.ExternalFileSettings.FixedFileSettings;

                                        // ファイルを開く。
                                        oFileReaderWriter = new ExternalFixedFileReaderWriter(sDataFilePath,
                                            oFixedFileSettings, oFieldInfos, oInputObjects);
                                        oFileReaderWriter.Initialize();

                                        oPrintControllerArgs = new Print.Controller.Arguments(
                                           nFolderNumber, oReadFileInfo.OriginalFilePath, lngRecordNumber, MLFilePath,
                                           oReadFileInfo.FolderInfo.DestinationSettings.Type == EnumDestinationType.CloudPrinter);
                                        // 外部ファイル設定が一致するかを検証する。
                                        EnumResult eEnumResulttryIsEqualExternalFileSettings = IsEqualExternalFileSettings(oReadFileInfo, MLFilePath, lngRecordNumber);

                                        // 中断する場合
                                        if (eEnumResulttryIsEqualExternalFileSettings == EnumResult.Stop)
                                        {
                                            return eEnumResulttryIsEqualExternalFileSettings;
                                        }

                                        // 次の印刷データ取得処理へ
                                        if (eEnumResulttryIsEqualExternalFileSettings == EnumResult.Skip)
                                        {
                                            continue;
                                        }

                                        break;

                                    default:
                                        throw new InvalidOperationException();
                                }

                                // データファイルの出力データを解析する。
                                PageInfo oPageInfo;
                                try
                                {
                                    oFileReaderWriter.ParseFields(null, ReadLength, RecordData, out oPageInfo);
                                    // 未定義のフィールドに値をセットする。
                                    oFileReaderWriter.SetUndefinedFieldValue(ref oPageInfo);
                                }
                                catch (Exception oException)
                                {
                                    return RootController.IncidentController.OnOccured(EnumIncidentKeys.MonitoringFolderDataFileAnalyzeFailed,
                                        nFolderNumber, oReadFileInfo.OriginalFilePath, lngRecordNumber, oException);
                                }

                                // プリンターキャプションの判定用データから送信先を取得する。
                                EnumResult eEnumResulttryGetDestinationOnFixedLengthFile = TryGetDestinationOnFixedLengthFile(oReadFileInfo, ReadLength,
                                    RecordData, oFileEncoding, lngRecordNumber, out string sPrinterCaption, out bool bIsCloudPrint);

                                // 中断する場合
                                if (eEnumResulttryGetDestinationOnFixedLengthFile == EnumResult.Stop)
                                {
                                    return eEnumResulttryGetDestinationOnFixedLengthFile;
                                }

                                // 次の印刷データ取得処理へ
                                if (eEnumResulttryGetDestinationOnFixedLengthFile == EnumResult.Skip)
                                {
                                    continue;
                                }

                                // 取得した送信先とパラメータの送信先が異なる場合は、パラメータを更新して新しく情報を作成する。
                                if (bIsCloudPrint != (oReadFileInfo.FolderInfo.DestinationSettings.Type == EnumDestinationType.CloudPrinter))
                                {
                                    oPrintControllerArgs = new Print.Controller.Arguments(
                                        nFolderNumber, oReadFileInfo.OriginalFilePath, lngRecordNumber, oPrintControllerArgs.LayoutPath,
                                        bIsCloudPrint);
                                }

                                SetPrintHistoryHandler(oPrintController);

                                // The CSV is built from the parsed PageInfo in the same way as for
                                // delimited files, so the printer receives the same text format
                                // either way.
                                sArrayPrintData = ParsePageInfoToCsvText(oPageInfo, oFieldInfos, oHeaderInputItemOrders, oRowInputItemOrders);

                                // 印刷ジョブ分割を出力
                                if (bIsPreDividePrintJobFile)
                                {
                                    // In File mode, print data and history data are queued in the
                                    // same order, so their indexes line up in the batch loop
                                    // below.
                                    var oDividePrintJobFile = new Print.Controller.OutputDataDividePrintJobFile(oPrintControllerArgs, sPrinterCaption, sArrayPrintData, Const.PrnDataType);
                                    oDividePrintJobFiles.Add(oDividePrintJobFile);

                                    var oPrintHistoryDataDividePrintJobFile = new Print.Controller.PrintHistoryDataDividePrintJobFile(lngRecordNumber, oPageInfo, oFieldInfos, oHeaderInputItemHistorys, oRowInputItemHistorys, sPrinterCaption);
                                    printHistoryDataDividePrintJobFile.Add(oPrintHistoryDataDividePrintJobFile);
                                }
                                // 印刷実行
                                else
                                {

                                    // データファイルから読み込んだデータに基づいて印刷し、印刷した際に返された印刷ジョブIDと後続ページのエラー状態を返す。
                                    EnumResult eEnumResultOutput = oPrintController.Output(oPrintControllerArgs,
                                                            sPrinterCaption, sArrayPrintData, Const.PrnDataType, oDividePrintJob);

                                    // 中断する場合
                                    if (eEnumResultOutput == EnumResult.Stop)
                                    {
                                        return eEnumResultOutput;
                                    }

                                    // 次の印刷データ取得処理へ
                                    if (eEnumResultOutput == EnumResult.Skip)
                                    {
                                        continue;
                                    }

                                    // 印刷履歴登録
                                    EnumResult eEnumResultWritePrintHistoryOnFixedLengthFile = WritePrintHistory(oReadFileInfo.OriginalFilePath, lngRecordNumber,
                                        oPrintController, oPageInfo, oFieldInfos, oHeaderInputItemHistorys, oRowInputItemHistorys, nFolderNumber, sPrinterCaption, bIsPreDividePrintJobFile, 0);

                                    // 中断する場合
                                    if (eEnumResultWritePrintHistoryOnFixedLengthFile == EnumResult.Stop)
                                    {
                                        return eEnumResultWritePrintHistoryOnFixedLengthFile;
                                    }

                                    // 次の印刷データ取得処理へ
                                    if (eEnumResultWritePrintHistoryOnFixedLengthFile == EnumResult.Skip)
                                    {
                                        continue;
                                    }
                                }

                            }
                        }
                    }

                    // 印刷ジョブ情報
                    if (bIsPreDividePrintJobFile && oDividePrintJobFiles.Count > 0)
                    {
                        // The result lists are cleared before the batch call so that stale values
                        // cannot be mistaken for this file's results.
                        oPrintController.ListDividePrintJobFilePrintData = null;
                        oPrintController.ListDividePrintJobPrintQtys = null;

                        // 印刷ジョブ分割を出力
                        EnumResult eEnumResultOutputDividePrintJobFile = oPrintController.OutputDividePrintJobFile(oDividePrintJobFiles, oDividePrintJob);

                        if (eEnumResultOutputDividePrintJobFile == EnumResult.OK || eEnumResultOutputDividePrintJobFile == EnumResult.Skip)
                        {
                            int nDividePrintJobFilePrintDataIndex = 0;
                            if (printHistoryDataDividePrintJobFile.Count() > 0)
                            {
                                foreach (var print in printHistoryDataDividePrintJobFile)
                                {
                                    // As in the delimited path, history is written only for batch
                                    // entries that succeeded. A failed entry's queued history
                                    // record is dequeued and dropped to keep later entries
                                    // aligned.
                                    if ((oPrintController.ListDividePrintJobFilePrintData != null)
                                    && (oPrintController.ListDividePrintJobFilePrintData.Count() > 0)
                                    && (oPrintController.ListDividePrintJobFilePrintData.Count() > nDividePrintJobFilePrintDataIndex)
                                    && (oPrintController.ListDividePrintJobFilePrintData[nDividePrintJobFilePrintDataIndex].Exception == null)
                                    && (oPrintController.ListDividePrintJobFilePrintData[nDividePrintJobFilePrintDataIndex].IsOutput)
                                    && (oPrintController.ListDividePrintJobPrintQtys != null))
                                    {
                                        // 印刷履歴登録
                                        EnumResult eEnumResultWritePrintHistoryOnVariableLengthFile = WritePrintHistory(oReadFileInfo.OriginalFilePath, print.RecordNumber,
                                            oPrintController, print.NewPageInfo, print.FieldInfos, print.HeaderInputItemHistorys, print.RowInputItemHistorys, nFolderNumber, print.PrintCaption,
                                            bIsPreDividePrintJobFile, nDividePrintJobFilePrintDataIndex);

                                        nDividePrintJobFilePrintDataIndex++;
                                        // 中断する場合
                                        if (eEnumResultWritePrintHistoryOnVariableLengthFile == EnumResult.Stop)
                                        {
                                            return eEnumResultWritePrintHistoryOnVariableLengthFile;
                                        }
                                        // 次の印刷データ取得処理へ
                                        if (eEnumResultWritePrintHistoryOnVariableLengthFile == EnumResult.Skip)
                                        {
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        try
                                        {
                                            // 印刷ジョブ分割失敗した場合はキューを削除する
                                            oPrintController.PrintHistoryHandler.DequeueRecord();
                                        }
                                        catch
                                        {
                                        }
                                        nDividePrintJobFilePrintDataIndex++;
                                        continue;
                                    }
                                }
                            }
                        }
                        else
                        {
                            return EnumResult.Stop;
                        }
                    }
                }
            }
            finally
            {
                // 処理終了後にデータファイルの最終レコードが排紙カットである記録を行う場合は、データファイルの排紙カットを行う。
                ExecuteEjectCutLastRecord(oReadFileInfo, oPrintController, oPrintControllerArgs);

                // ファイルを閉じる。
                if (oFileReaderWriter != null)
                {
                    // The finally block runs on every exit, so the last-record eject cut happens
                    // even when the loop stopped early.
                    oFileReaderWriter.Dispose();
                    oFileReaderWriter = null;
                }
            }

            return EnumResult.OK;
        }

        /// <summary>
        /// 固定長ファイルのレコードが排紙カットレコードの検証を行う。
        /// </summary>
        /// <param name="nReadLength">出力したバイト数</param>
        /// <param name="RecordData">レコードが格納されたバイト配列</param>
        /// <param name="Encoding">エンコード</param>
        /// <returns>true:排紙カットしている false:排紙カットしていない</returns>
        private bool IsEjectCutRecordOnFixedLengthFile(int nReadLength, byte[] RecordData, Encoding Encoding)
        {
            try
            {
                // Only the bytes actually read are decoded. TrimEnd removes trailing spaces and
                // line breaks. Example: "EJECTCUT" followed by spaces matches; any non-blank byte
                // after the marker does not.
                string sEjectCutJudgeData = Encoding.GetString(RecordData, 0, nReadLength);

                if (sEjectCutJudgeData != null)
                {
                    sEjectCutJudgeData = sEjectCutJudgeData.TrimEnd();
                }

                if (string.Equals(sEjectCutJudgeData, Const.EjectCutRecordData, StringComparison.CurrentCultureIgnoreCase) == false)
                {
                    return false;
                }

                return true;
            }
            catch
            {
                // A decoding exception counts as "not an eject-cut record", so the block is
                // processed as normal data.
                return false;
            }
        }

        /// <summary>
        /// 固定長ファイルの判定フィールド値によりMLILEを切り替える。
        /// </summary>
        /// <param name="ReadFileInfo">読込みファイルの情報</param>
        /// <param name="ReadLength">出力したバイト数</param>
        /// <param name="RecordData">レコードが格納されたバイト配列</param>
        /// <param name="Encoding">エンコード</param>
        /// <param name="RecordNumber">レコード番号</param>
        /// <param name="MLFilePath">MLFileパス</param>
        /// <returns>処理結果</returns>
        private EnumResult TryGetMLFileOnFixedLengthFile(ReadFileInfo ReadFileInfo, int ReadLength,  byte[] RecordData, Encoding Encoding, long RecordNumber,
            out string MLFilePath)
        {
            if (ReadFileInfo.FolderInfo.MLFileSettingType != EnumMLFileSettingType.Data)
            {
                throw new InvalidOperationException();
            }

            MLFilePath = string.Empty;

            // MLFileの判定用データを抽出する。
            string sJudgeKeyValue = string.Empty;

            // The positions are 1-based and inclusive. Start 5 and end 8 give index 4 and length
            // 4, covering bytes 5 to 8. If only 6 bytes were read, the length shrinks to max(0, 6
            // - 4) = 2. A block shorter than the start position gives length 0 and an empty key.
            int nJudgeKeyStart = ReadFileInfo.FolderInfo.DataMLFileSettings.FixedFileStartPosition - 1;
            int nJudgeKeyLength = ReadFileInfo.FolderInfo.DataMLFileSettings.FixedFileEndPosition - nJudgeKeyStart;
            if (ReadLength < nJudgeKeyStart + nJudgeKeyLength)
            {
                nJudgeKeyLength = Math.Max(0, ReadLength - nJudgeKeyStart);
            }

            sJudgeKeyValue = Encoding.GetString(RecordData, nJudgeKeyStart, nJudgeKeyLength);

            if (sJudgeKeyValue != null)
            {
                sJudgeKeyValue = sJudgeKeyValue.TrimEnd();
            }

            // MLFileを取得する。
            return TryGetMLFile(ReadFileInfo, sJudgeKeyValue, RecordNumber, out MLFilePath);
        }

        /// <summary>
        /// 固定長ファイルのプリンターキャプションの判定用データから送信先を取得する。
        /// </summary>
        /// <param name="ReadFileInfo">読込みファイルの情報</param>
        /// <param name="ReadLength">出力したバイト数</param>
        /// <param name="RecordData">レコードが格納されたバイト配列</param>
        /// <param name="Encoding">エンコード</param>
        /// <param name="RecordNumber">レコード番号</param>
        /// <param name="PrinterCaption">プリンターキャプション</param>
        /// <param name="IsCloudPrint">クラウド送信する場合はtrue それ以外はfalse</param>
        /// <returns>判定結果</returns>
        private EnumResult TryGetDestinationOnFixedLengthFile(ReadFileInfo ReadFileInfo, int ReadLength,
            byte[] RecordData, Encoding Encoding, long RecordNumber, out string PrinterCaption, out bool IsCloudPrint)
        {
            string sJudgeKeyValue = string.Empty;

            if (ReadFileInfo.FolderInfo.DestinationSettings.Type == EnumDestinationType.Data)
            {
                // プリンターキャプションの判定用データを抽出する。
                int nJudgeKeyStart = ReadFileInfo.FolderInfo.DestinationSettings.DataDestinationSettings.FixedFileStartPosition - 1;
                int nJudgeKeyLength = ReadFileInfo.FolderInfo.DestinationSettings.DataDestinationSettings.FixedFileEndPosition - nJudgeKeyStart;
                if (ReadLength < nJudgeKeyStart + nJudgeKeyLength)
                {
                    nJudgeKeyLength = Math.Max(0, ReadLength - nJudgeKeyStart);
                }

                sJudgeKeyValue = Encoding.GetString(RecordData, nJudgeKeyStart, nJudgeKeyLength);

                if (sJudgeKeyValue != null)
                {
                    sJudgeKeyValue = sJudgeKeyValue.TrimEnd();
                }
            }

            // プリンターキャプションを取得する。
            return TryGetDestination(ReadFileInfo, sJudgeKeyValue, RecordNumber, out PrinterCaption, out IsCloudPrint);
        }

        /// <summary>
        /// データ解析パラメーターを作成する。
        /// </summary>
        /// <param name="oMLFile">レイアウトデータ</param>
        /// <param name="oInputObjects">入力オブジェクト配列</param>
        /// <param name="oFieldInfos">フィールド情報</param>
        /// <param name="oHeaderInputItemOrders">変数ヘッダー入力項目並び順</param>
        /// <param name="oRowInputItemOrders">変数明細入力項目並び順</param>
        /// <param name="oHeaderInputItemHistorys">変数ヘッダー入力項目履歴</param>
        /// <param name="oRowInputItemHistorys">変数明細入力項目履歴</param>
        private void CreateDataAnlyzeParameter(MLFile oMLFile,
            out ArrayOfInputObject oInputObjects, out SortedList<string, InputData.FieldInfo> oFieldInfos,
            out SortedList<int, string> oHeaderInputItemOrders, out SortedList<int, string> oRowInputItemOrders, out SortedList<int, string> oHeaderInputItemHistorys, out SortedList<int, string> oRowInputItemHistorys)
        {
            // オブジェクトを参照するパラメータを作成する
            oInputObjects = oMLFile.InputSettings.InputObjects;

            // フィールドのパラメータを作成する
            oFieldInfos = Common.Input.Library.CreateInputDataFieldInfos(oInputObjects);

            // 変数ヘッダー入力項目並び順のパラメータを作成する
            oHeaderInputItemOrders = Common.Input.Library.CreateSortedInputObjectIds(oInputObjects, false);

            // 変数明細入力項目並び順のパラメータを作成する
            oRowInputItemOrders = Common.Input.Library.CreateSortedInputObjectIds(oInputObjects, true);

            // 変数ヘッダー入力項目履歴並び順のパラメータを作成する
            oHeaderInputItemHistorys = Common.Input.Library.CreateSortedPrintHistoryInputObjectIds(oInputObjects, false);

            // 変数明細入力項目履歴並び順のパラメータを作成する
            oRowInputItemHistorys = Common.Input.Library.CreateSortedPrintHistoryInputObjectIds(oInputObjects, true);
        }

        /// <summary>
        /// StreamReaderを生成する。
        /// (アクセスできない場合は待機し規定回数までアクセスを試行する)
        /// </summary>
        /// <param name="FileReaderWriter">ファイル読み書きオブジェクト</param>
        /// <param name="PauseWaitHandle">一時停止用イベントハンドル</param>
        /// <param name="StopToken">処理中断要求トークン</param>
        /// <returns>StreamReaderオブジェクト</returns>
        private object CreateStreamReader(object FileReaderWriter, WaitHandle PauseWaitHandle, CancellationToken StopToken)
        {
            // 設定を取得する
            MonitoringSettings oMonitoringSettings = RootController.ApplicationController.MLWatchSettings.MonitoringSettings;
            // With a retry count of 3, the loop makes up to four attempts. It stops at the first
            // one that returns a stream. A failure other than a sharing or lock violation throws
            // out at once, and so does such a violation on the last attempt.
            int ErrorRetryCount = oMonitoringSettings.ErrorRetryCount;
            int ErrorRetryWaitTime = oMonitoringSettings.ErrorRetryWaitTime;

            object StreamReader = null;
            for (int CurrentRetryCount = 0; CurrentRetryCount <= ErrorRetryCount; CurrentRetryCount++)
            {
                // A false result means the attempt hit a sharing or lock violation, the method has
                // already waited ErrorRetryWaitTime, and another attempt follows.
                if (CreateStreamReader(FileReaderWriter, CurrentRetryCount, ErrorRetryCount, ErrorRetryWaitTime, PauseWaitHandle, StopToken, out StreamReader))
                {
                    break;
                }
            }

            return StreamReader;
        }

        /// <summary>
        /// StreamReaderを生成する。
        /// (アクセスできない場合は待機し規定回数までアクセスを試行する)
        /// </summary>
        /// <remarks>
        /// 対象のIOエラーは以下。
        /// ERROR_SHARING_VIOLATION(32):プロセスは別のプロセスで使われているため、ファイルにアクセスできません。
        /// ERROR_LOCK_VIOLATION(33):プロセスはファイルの別の部分でロックされているため、ファイルにアクセスできません。
        /// </remarks>
        /// <param name="FileReaderWriter">ファイル読み書きオブジェクト</param>
        /// <param name="CurrentRetryCount">試行回数</param>
        /// <param name="ErrorRetryCount">エラー再試行回数</param>
        /// <param name="ErrorRetryWaitTime">エラー再試行待ち時間[ミリ秒]</param>
        /// <param name="PauseWaitHandle">一時停止用イベントハンドル</param>
        /// <param name="StopToken">処理中断要求トークン</param>
        /// <param name="StreamReader">StreamReaderオブジェクト</param>
        /// <returns>処理結果True 成功 False 失敗</returns>
        private bool CreateStreamReader(object FileReaderWriter, int CurrentRetryCount,
            int ErrorRetryCount, int ErrorRetryWaitTime, WaitHandle PauseWaitHandle, CancellationToken StopToken, out object StreamReader)
        {
            //------------------------------------------
            // ERROR_SHARING_VIOLATION(32)	プロセスは別のプロセスで使われているため、ファイルにアクセスできません。
            // ERROR_LOCK_VIOLATION(33)	プロセスはファイルの別の部分でロックされているため、ファイルにアクセスできません。
            //------------------------------------------
            int[] TestErrorCodes = { 32, 33 };

            // 例外が発生する可能性がある操作
            try
            {
                // The object is dispatched by its runtime type. Anything other than the two reader
                // types throws ArgumentException, which the catch below rethrows because its error
                // code is not one of the listed ones.
                StreamReader = null;
                if (FileReaderWriter is Common.Input.ExternalVariableFileReaderWriter)
                {
                    StreamReader = (FileReaderWriter as ExternalVariableFileReaderWriter).CreateStreamReader();
                    return true;
                }
                else if (FileReaderWriter is Common.Input.ExternalFixedFileReaderWriter)
                {
                    StreamReader = (FileReaderWriter as ExternalFixedFileReaderWriter).CreateStreamReader();
                    return true;
                }
                else
                {
                    throw new ArgumentException();
                }
            }
            catch (Exception oException)
            {
                // For I/O errors from Win32, the low 16 bits of the HRESULT hold the Win32 error
                // code. A sharing violation reported as 0x80070020 masks to 0x20, which is 32 and
                // is retried.
                int nHResult = System.Runtime.InteropServices.Marshal.GetHRForException(oException);
                int nErrorCode = nHResult & 65535;
                if (TestErrorCodes.Contains(nErrorCode) == false)
                {
                    // 目標のエラーではないなら例外を再送出する
                    throw;
                }
                else
                {
                    // A locking error on the last allowed attempt is rethrown instead of returning
                    // false. Otherwise the method waits on the pause event, rethrows if cancelled,
                    // and sleeps before the next attempt.
                    if (ErrorRetryCount <= CurrentRetryCount)
                    {
                        // 全ての試行がアクセスエラーだったら抜ける
                        throw;
                    }
                    else
                    {
                        // 一時停止が要求されている場合は停止する。
                        if (PauseWaitHandle != null)
                        {
                            PauseWaitHandle.WaitOne(Timeout.Infinite);
                        }

                        // 処理中断が要求されている場合
                        if (StopToken.IsCancellationRequested)
                        {
                            // 例外を再送出して抜ける
                            throw;
                        }
                        // 残試行がある場合
                        // 次の試行まで少し待つ
                        Thread.Sleep(ErrorRetryWaitTime);

                        // The out value is cleared so that the caller cannot see a stream from a
                        // failed attempt.
                        StreamReader = null;
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// 判定用データからデータ値によりレイアウトを取得する。
        /// </summary>
        /// <param name="ReadFileInfo">読込みファイルの情報</param>
        /// <param name="JudgeKeyValue">判定キー</param>
        /// <param name="RecordNumber">レコード番号</param>
        /// <param name="MLFilePath">レイアウトフパス</param>
        /// <returns>判定結果</returns>
        private EnumResult TryGetMLFile(ReadFileInfo ReadFileInfo, string JudgeKeyValue, long RecordNumber,
            out string MLFilePath)
        {
            // Looks the key up in the layout-judgement settings. A missing key raises an incident
            // with the key value. Otherwise the path is validated and the layout loaded, and the
            // layout is stored on FolderInfo, where IsEqualExternalFileSettings,
            // CreateDataAnlyzeParameter and TryGetDestination read it. This call must therefore
            // come before them for each record.
            if (ReadFileInfo.FolderInfo.MLFileSettingType != EnumMLFileSettingType.Data)
            {
                throw new InvalidOperationException();
            }

            MLFilePath = string.Empty;
            int nFolderNumber = RootController.ApplicationController.MLWatchSettings.FolderSettings.FolderInfos.IndexOf(ReadFileInfo.FolderInfo) + 1;

            // 判定キーに該当するデータが設定に存在するならレイアウトパスを、存在しないなら終了
            if (!RootController.ApplicationController.MLWatchSettings.JudgeMLFileSettings.Judge(JudgeKeyValue, out MLFilePath))
            {
                return RootController.IncidentController.OnOccured(EnumIncidentKeys.MonitoringFolderDataFileAnalyzeDataMLFileJudgeKeyNotExists,
                    nFolderNumber, ReadFileInfo.OriginalFilePath, RecordNumber, JudgeKeyValue);
            }

            // 取得したレイアウトパスの設定が有効かを検証してファイルを取得する。
            if (!FolderInfo.DoValidateMLFilePath(RootController.ApplicationController.OperateEdition,
                                                    RootController.ApplicationController.MLWatchSettings.MonitoringSettings.MultiThreadSettings,
                                                    MLFilePath,
                                                    out MLFile oMLFile,
                                                    out List<string> oInvalidMessages))
            {
                // All validation messages are joined into one text for the load-failure incident,
                // which also names the layout path.
                string message = Incident.InvalidMessageFormat.Conbine(oInvalidMessages);
                return RootController.IncidentController.OnOccured(EnumIncidentKeys.MonitoringFolderDataFileAnalyzeDataMLFileLoadFailed,
                    nFolderNumber, ReadFileInfo.OriginalFilePath, RecordNumber, MLFilePath, message);
            }
            // The loaded layout replaces the folder's MLFile on the FolderInfo object from the
            // settings, so the next record and the next validation of this folder see it.
            ReadFileInfo.FolderInfo.MLFile = oMLFile;

            return EnumResult.OK;
        }

        /// <summary>
        /// 外部ファイル設定が一致するかを検証する。
        /// </summary>
        /// <param name="ReadFileInfo">読込みファイルの情報</param>
        /// <param name="MLFilePath">レイアウトファイルパス</param>
        /// <param name="RecordNumber">レコード番号</param>
        /// <returns>処理結果</returns>
        private EnumResult IsEqualExternalFileSettings(ReadFileInfo ReadFileInfo, string MLFilePath,
             long RecordNumber)
        {
            // Relies on FolderInfo.MLFile having just been set by TryGetMLFile for the same
            // record.
            if (ReadFileInfo.FolderInfo.MLFileSettingType != EnumMLFileSettingType.Data)
            {
                throw new InvalidOperationException();
            }

            // 外部ファイル設定が一致するかを検証する。
            if (!ReadFileInfo.FolderInfo.DataMLFileSettings.IsEqualMLFileExternalFileSettings(
                ReadFileInfo.FolderInfo.MLFile.InputSettings.ExternalFileSettings, out List<string> oInvalidMessages))
            {
                int nFolderNumber = RootController.ApplicationController.MLWatchSettings.FolderSettings.FolderInfos.IndexOf(ReadFileInfo.FolderInfo) + 1;

                string message = Incident.InvalidMessageFormat.Conbine(oInvalidMessages);

                return RootController.IncidentController.OnOccured(EnumIncidentKeys.MonitoringFolderDataFileAnalyzeExternalFileSettingsInconsistent,
                    nFolderNumber, ReadFileInfo.OriginalFilePath, RecordNumber, MLFilePath, message);
            }
            return EnumResult.OK;
        }

        /// <summary>
        /// 判定用データから送信先・クラウド送信フラグを取得する。
        /// </summary>
        /// <param name="ReadFileInfo">読込みファイルの情報</param>
        /// <param name="JudgeKeyValue">判定キー</param>
        /// <param name="RecordNumber">レコード番号</param>
        /// <param name="PrinterCaption">プリンターキャプション</param>
        /// <param name="IsCloudPrint">クラウド送信する場合はtrue それ以外はfalse</param>
        /// <returns>判定結果</returns>
        private EnumResult TryGetDestination(ReadFileInfo ReadFileInfo, string JudgeKeyValue,
            long RecordNumber, out string PrinterCaption, out bool IsCloudPrint)
        {
            // The caption is chosen by destination type. Fixed uses the configured caption. MLFile
            // uses the layout's default printer, or its cloud printer when no default is set. Data
            // uses a lookup by the key. CloudPrinter uses the configured cloud caption. The result
            // must then pass an online check for cloud output and a permission check before it is
            // returned.
            int nFolderNumber = RootController.ApplicationController.MLWatchSettings.FolderSettings.FolderInfos.IndexOf(ReadFileInfo.FolderInfo) + 1;

            PrinterCaption = string.Empty;
            IsCloudPrint = false;

            string sDestination = string.Empty;
            int cloudPrinterDeviceID = -1;
            switch (ReadFileInfo.FolderInfo.DestinationSettings.Type)
            {
                case EnumDestinationType.Fixed:
                    sDestination = ReadFileInfo.FolderInfo.DestinationSettings.FixedDestination;
                    break;
                case EnumDestinationType.MLFile:
                    var oMLFile = ReadFileInfo.FolderInfo.MLFile;
                    MLFileSettings oDetachMLFileSettings = null;
                    // When the layout's DetachPrintingInfo flag is set, settings are loaded from
                    // the folder's MLFilePath for the current login ID. If that returns an object,
                    // its printer values replace the layout's own; the exception that Load returns
                    // is ignored.
                    if (oMLFile.InputSettings.PrintOperationSettings.PrintSettings.DetachPrintingInfo)
                    {
                        // 先にLoginIDを取得する、取れなかったらstring.Emptyとして処理する
                        string LoginID;
                        try
                        {
                            // If the connection settings are not SAS settings or cannot be loaded,
                            // an exception is thrown and caught here, and the login ID becomes
                            // empty.
                            LoginID = (ServerConnectionSettings.Load().ConnectionSettings as SASConnectionSettings).LoginId;
                        }
                        catch
                        {
                            LoginID = string.Empty;
                        }

                        Exception oException;
                        oDetachMLFileSettings = MLFileSettings.Load(ReadFileInfo.FolderInfo.MLFilePath, LoginID, out oException);
                    }

                    sDestination = oDetachMLFileSettings != null ? oDetachMLFileSettings.DefaultPrinter : oMLFile.DefaultPrinter;

                    // The cloud printer is used only when no default printer is set and a cloud
                    // printer name exists. In that case the caption comes from
                    // Application.Controller.GetCloudPrinterCaption.
                    if (string.IsNullOrEmpty(sDestination))
                    {
                        if (!string.IsNullOrEmpty(oDetachMLFileSettings != null ? oDetachMLFileSettings.CloudPrinterName : oMLFile.CloudPrinterName))
                        {
                            IsCloudPrint = true;

                            if (oDetachMLFileSettings != null)
                            {
                                sDestination = Application.Controller.GetCloudPrinterCaption(oDetachMLFileSettings);
                            }
                            else
                            {
                                sDestination = Application.Controller.GetCloudPrinterCaption(oMLFile);
                            }
                        }
                    }

                    // The device ID comes from the same source as the printer values, whether or
                    // not this record prints to a cloud printer.
                    cloudPrinterDeviceID = oDetachMLFileSettings != null ? oDetachMLFileSettings.CloudPrinterDeviceID : oMLFile.CloudPrinterDeviceID;
                    break;
                case EnumDestinationType.Data:
                    // 判定キーに該当するデータが設定に存在するならプリンターキャプションを、存在しないなら終了
                    if (!RootController.ApplicationController.MLWatchSettings.JudgeDestinationSettings.Judge(JudgeKeyValue, out sDestination, out IsCloudPrint))
                    {
                        return RootController.IncidentController.OnOccured(EnumIncidentKeys.MonitoringFolderDataFileAnalyzeDataPrinterCaptionJudgeKeyNotExists,
                            nFolderNumber, ReadFileInfo.OriginalFilePath, RecordNumber, JudgeKeyValue);
                    }

                    // When the lookup returns the special cloud-printer caption, a second lookup
                    // by the same key supplies the real cloud caption and device ID. If that
                    // lookup fails, the same missing-key incident is raised.
                    if (sDestination.Equals(DestinationCaption.DestinationCloudPrinter))
                    {
                        IsCloudPrint = true;
                        string CloudPrinterCaption;
                        if (!RootController.ApplicationController.MLWatchSettings.JudgeDestinationSettings.GetCloudPrinterCaption(JudgeKeyValue, out CloudPrinterCaption, out cloudPrinterDeviceID))
                        {
                            return RootController.IncidentController.OnOccured(EnumIncidentKeys.MonitoringFolderDataFileAnalyzeDataPrinterCaptionJudgeKeyNotExists,
                                nFolderNumber, ReadFileInfo.OriginalFilePath, RecordNumber, JudgeKeyValue);
                        }
                        sDestination = CloudPrinterCaption;
                    }
                    break;
                case EnumDestinationType.CloudPrinter:
                    IsCloudPrint = true;
                    sDestination = ReadFileInfo.FolderInfo.DestinationSettings.FixedCloudPrinterCaption;
                    cloudPrinterDeviceID = ReadFileInfo.FolderInfo.DestinationSettings.FixedCloudPrinterDeviceID;
                    break;
                default:
                    throw new InvalidOperationException();
            }

            // クラウド送信でオフラインの場合は中断する。
            if (IsCloudPrint && !m_oRootController.ApplicationController.IsOnline)
            {
                return RootController.IncidentController.OnOccured(EnumIncidentKeys.MonitoringFolderDataFileAnalyzeCloudPrinterCaptionNotExists,
                    nFolderNumber, ReadFileInfo.OriginalFilePath, RecordNumber, sDestination);
            }

            // 取得したプリンターキャプション・クラウドプリンターキャプションが利用許可されていない場合
            if (!Application.Data.DestinationSettings.IsExistsPrinterCaption(sDestination, true))
            {
                // オンライン＆クラウドプリンターに存在する場合はプリンターキャプションに変換
                if(!RootController.ApplicationController.IsOnline || !Application.Data.DestinationSettings.IsExistsCloudPrinterCaption(ref sDestination, cloudPrinterDeviceID))
                { 
                    switch (ReadFileInfo.FolderInfo.DestinationSettings.Type)
                    {
                        case EnumDestinationType.Fixed:
                            return RootController.IncidentController.OnOccured(EnumIncidentKeys.MonitoringFolderDataFileAnalyzeFixedPrinterCaptionNotExists,
                                nFolderNumber, ReadFileInfo.OriginalFilePath, RecordNumber, sDestination);

                        case EnumDestinationType.MLFile:
                            return RootController.IncidentController.OnOccured(EnumIncidentKeys.MonitoringFolderDataFileAnalyzeMLFilePrinterCaptionNotExists,
                                nFolderNumber, ReadFileInfo.OriginalFilePath, RecordNumber, ReadFileInfo.FolderInfo.MLFilePath, sDestination);

                        case EnumDestinationType.Data:
                            return RootController.IncidentController.OnOccured(EnumIncidentKeys.MonitoringFolderDataFileAnalyzeDataPrinterCaptionNotExists,
                                nFolderNumber, ReadFileInfo.OriginalFilePath, RecordNumber, sDestination);

                        case EnumDestinationType.CloudPrinter:
                            return RootController.IncidentController.OnOccured(EnumIncidentKeys.MonitoringFolderDataFileAnalyzeCloudPrinterCaptionNotExists,
                                nFolderNumber, ReadFileInfo.OriginalFilePath, RecordNumber, sDestination);

                        default:
                            throw new InvalidOperationException();
                    }
                }
            }
            // PrinterCaption is set only on this success path; every incident path leaves it
            // empty.
            PrinterCaption = sDestination;

            return EnumResult.OK;
        }

        /// <summary>
        /// レコードのフィールド配列から出力データを解析して、CSVテキストを作成する。
        /// </summary>
        /// <param name="PageInfo">レコードデータ</param>
        /// <param name="oFieldInfos">フィールド情報</param>
        /// <param name="oHeaderInputItemOrders">変数ヘッダー入力項目並び順</param>
        /// <param name="oRowInputItemOrders">変数明細入力項目並び順</param>
        /// <returns>CSV文字列</returns>
        private string ParsePageInfoToCsvText(PageInfo PageInfo, SortedList<string, InputData.FieldInfo> oFieldInfos,
            SortedList<int, string> oHeaderInputItemOrders, SortedList<int, string> oRowInputItemOrders)
        {
            // Each order entry is an input object ID that is looked up in the field map to find an
            // index into the parsed values. Example: header orders {1:"A", 2:"B"}, with A at index
            // 3 and B at index 0, give Values[3] and then Values[0]. Only the first detail row is
            // used, and an ID missing from the map makes the SortedList indexer throw.
            List<string> oItems = new List<string>();

            // ヘッダーを設定する。
            if (PageInfo.HeaderValues != null && PageInfo.HeaderValues.Values != null && PageInfo.HeaderValues.Values.Count > 0)
            {
                foreach (var order in oHeaderInputItemOrders)
                {
                    oItems.Add(PageInfo.HeaderValues.Values[oFieldInfos[order.Value].FieldIndex]);
                }
            }

            // 明細を設定する。
            if (PageInfo.RowValues != null && PageInfo.RowValues.Count > 0 && PageInfo.RowValues[0] != null && PageInfo.RowValues[0].Values != null)
            {
                foreach (var order in oRowInputItemOrders)
                {
                    oItems.Add(PageInfo.RowValues[0].Values[oFieldInfos[order.Value].FieldIndex]);
                }
            }

            // CSVテキストを作成する。
            return LibString.MakeSeparatorText(oItems, Const.DelimitedChar, Const.QuotedChar,
                Const.HasFieldsEnclosedInQuotes, Const.AddQuateMarkAllField);
        }

        /// <summary>
        /// 印刷制御のプリント履歴用ハンドラーを設定する。
        /// </summary>
        /// <param name="oPrintController">印刷制御</param>
        private void SetPrintHistoryHandler(Print.Controller oPrintController)
        {
            // サービスがイベントログ出力可能である場合、プリント履歴用【イベントログ】用のハンドラー生成する
            if (m_oRootController.ApplicationController.MLWatchSettings.ServiceSettings.CanWriteEventLog(Application.Data.PrintHistorySettings.EventLogType))
            {
                // A new handler replaces the previous one on each call. When the service cannot
                // write the history event-log type, the handler is cleared instead, and
                // WritePrintHistory then finds no handler and writes nothing.
                oPrintController.PrintHistoryHandler = new Common.Print.PrintHistoryHandler();
            }
            else
            {
                oPrintController.PrintHistoryHandler = null;
            }
        }

        /// <summary>
        /// プリント履歴登録
        /// </summary>
        /// <param name="sDataFilePath">データファイルパス</param>
        /// <param name="nRecordNumber">レコード番号</param>
        /// <param name="oPrintController">印刷制御</param>
        /// <param name="PageInfo">レコードデータ</param>
        /// <param name="oFieldInfos">フィールド情報</param>
        /// <param name="oHeaderInputItemHistorys">変数ヘッダー入力項目履歴</param>
        /// <param name="oRowInputItemHistorys">変数明細入力項目履歴</param>
        /// <param name="nFolderNumber">監視フォルダ番号</param>
        /// <param name="sPrinterCaption">プリンターキャプション</param>
        /// <param name="bIsDividePrintJobFile">印刷ジョブ分割を行うか</param>
        /// <param name="nPrintDataArrayNum">印刷ジョブ分割のための配列番号</param>
        /// <returns>処理結果</returns>
        private EnumResult WritePrintHistory(string sDataFilePath, long nRecordNumber, Print.Controller oPrintController,
            PageInfo PageInfo, SortedList<string, InputData.FieldInfo> oFieldInfos, SortedList<int, string> oHeaderInputItemHistorys, SortedList<int, string> oRowInputItemHistorys,
            int nFolderNumber, string sPrinterCaption, bool bIsDividePrintJobFile, int nPrintDataArrayNum)
        {
            // The entry fields are, in order: date, time, layout path, quantity, data file path,
            // record number, base date, header history values, first-row history values, then the
            // dequeued design values. Any failure, including a missing nullable value or an
            // out-of-range batch index, becomes a history-write incident.
            try
            {
                // 印刷履歴用ハンドラーが未設定の場合は終了
                if (!oPrintController.HasPrintHistoryHandler)
                {
                    return EnumResult.OK;
                }

                // パラメーターの作成
                var entryParameters = new List<string>();

                // 最終印刷日付を取得する。
                if (!bIsDividePrintJobFile)
                {
                    // In direct mode, the date and time come from the controller's last print.
                    // Nullable .Value throws when there was no print, and the catch below reports
                    // that throw.
                    entryParameters.Add(oPrintController.LastPrintedSystemDateTime.Value.ToString("yyyy/MM/dd"));
                    entryParameters.Add(oPrintController.LastPrintedSystemDateTime.Value.ToString("HH:mm:ss"));
                }
                else if (oPrintController.ListDividePrintJobFilePrintData.Count() > nPrintDataArrayNum)
                {
                    entryParameters.Add(oPrintController.ListDividePrintJobFilePrintData[nPrintDataArrayNum].PrintedSystemDateTime.Value.ToString("yyyy/MM/dd"));
                    entryParameters.Add(oPrintController.ListDividePrintJobFilePrintData[nPrintDataArrayNum].PrintedSystemDateTime.Value.ToString("HH:mm:ss"));
                }
                else
                {
                    throw new Exception("Failed to get print history.");
                }

                // The layout path comes from the print controller rather than from the arguments,
                // so it reflects whatever that controller reports for its last output.
                entryParameters.Add(oPrintController.LayoutPath);

                // 最終印刷数を取得する。
                if (!bIsDividePrintJobFile)
                {
                    entryParameters.Add(oPrintController.LastPrintQty.Value.ToString());
                }
                else if (oPrintController.ListDividePrintJobPrintQtys.Count() > nPrintDataArrayNum)
                {
                    entryParameters.Add(oPrintController.ListDividePrintJobPrintQtys[nPrintDataArrayNum].ToString());
                }
                else
                {
                    throw new Exception("Failed to get print history.");
                }

                // データファイルパスを取得する。
                entryParameters.Add(sDataFilePath);

                // The record number is the 1-based count from the analyzer, so the header and
                // eject-cut records are included in the numbering.
                entryParameters.Add(nRecordNumber.ToString());

                // 最終印刷基準日付を取得する。
                entryParameters.Add(oPrintController.LastPrintedBaseDateTime.Value.ToString("yyyy/MM/dd"));


                // 入力オブジェクトの読み込み文字列を取得する。
                if (PageInfo.HeaderValues != null && PageInfo.HeaderValues.Values != null && PageInfo.HeaderValues.Values.Count > 0)
                {
                    foreach (var order in oHeaderInputItemHistorys)
                    {
                        entryParameters.Add(PageInfo.HeaderValues.Values[oFieldInfos[order.Value].FieldIndex]);
                    }
                }

                if (PageInfo.RowValues != null && PageInfo.RowValues.Count > 0 && PageInfo.RowValues[0] != null && PageInfo.RowValues[0].Values != null)
                {
                    foreach (var order in oRowInputItemHistorys)
                    {
                        entryParameters.Add(PageInfo.RowValues[0].Values[oFieldInfos[order.Value].FieldIndex]);
                    }
                }

                // プリント履歴用のデザインデータを先入れ先出しで取得し、あれば追加する。
                var PrintHistoryDataResult = oPrintController.PrintHistoryHandler.DequeueRecord();
                if (PrintHistoryDataResult.DesignData.Any())
                {
                    entryParameters.AddRange(PrintHistoryDataResult.DesignData.Select(item => item.Value));
                }

                // プリント履歴をタブ区切りテキストに変換
                string sPrintHistory =
                    LibString.MakeSeparatorText(
                        entryParameters,
                        '\t',
                        '"',
                        true,
                        false);

                // プリント履歴を書き込む
                return m_oRootController.ApplicationController.MLWatchSettings.PrintHistorySettings.WriteHistory(m_oRootController.ApplicationController, sPrintHistory);
            }
            catch (Exception oException)
            {
                // プリント履歴書込み失敗のインシデントを発生させる
                return m_oRootController.IncidentController.OnOccured(EnumIncidentKeys.PrintHistoryWriteEntryFailed,
                nFolderNumber.ToString(), sDataFilePath, nRecordNumber.ToString(), oPrintController.LayoutPath, sPrinterCaption, oException);
            }
        }

        /// <summary>
        /// 処理終了後にデータファイルの最終レコードが排紙カットである記録を行う場合は、データファイルの排紙カットを行う。
        /// </summary>
        /// <param name="ReadFileInfo">読込みファイルの情報</param>
        /// <param name="oPrintController">プリントコントローラー</param>
        /// <param name="oPrintControllerArgs">プリントコントローラー引数</param>
        private void ExecuteEjectCutLastRecord(ReadFileInfo ReadFileInfo, Print.Controller oPrintController, Print.Controller.Arguments oPrintControllerArgs)
        {
            // The last-record eject cut is issued only when the folder's EjectCutLastRecord
            // setting is File. Its result is ignored, and it uses the arguments of the last record
            // reached, or the record-0 arguments if none was read.
            if (ReadFileInfo.FolderInfo.EjectCutLastRecord == EnumEjectCutLastRecord.File)
            {
                oPrintController.EjectCut(oPrintControllerArgs);
            }
        }

        /// <summary>
        /// ライセンス認証タイプを取得する
        /// </summary>
        /// <returns>ライセンス認証タイプ</returns>
        private LicenseAuthenticationType GetLicenseAuthenticationType()
        {
            // The settings are cached in a static field shared by every instance. A failed load
            // returns HASP without caching, so the next call tries to load again.
            if(m_oLicenseAuthenticationSettings == null)
            {
                try
                {
                    m_oLicenseAuthenticationSettings = LicenseAuthenticationSettings.Load();
                }
                catch
                {
                    return LicenseAuthenticationType.HASP;
                }
            }
            return m_oLicenseAuthenticationSettings.License;
        }

        /// <summary>
        /// ワーカースレッドの作業を行う。
        /// </summary>
        /// <param name="parameter">ワーカースレッド起動時に渡されたパラメータ</param>
        private void WorkerThread_DoWork(object parameter)
        {
            // Each pass waits on the pause event, checks cancellation, authenticates, scans and
            // processes files. The finally block then closes the port and waits the interval. A
            // continue inside the try still runs the finally block, so a skipped pass also waits
            // the full interval.
            ThreadInfo oThreadInfo = parameter as ThreadInfo;
            if (oThreadInfo == null)
            {
                throw new ArgumentException();
            }
            //　SAS認証時間の管理用
            var oAutheticateTimeInfo = default(Application.Controller.AutheticateTimeInfo);
            // Timing information for authentication is created only under an Online license and is
            // then carried across passes through the ref argument.
            if (LicenseAuthenticationSettings.Load().License == LicenseAuthenticationType.Online)
            {
                oAutheticateTimeInfo = new Application.Controller.AutheticateTimeInfo();
            }
            bool isFirstLoop = true;
            if (LicenseAuthenticationSettings.Load().License != LicenseAuthenticationType.Online)
            {
                isFirstLoop = false;
            }

            while (true)
            {
                // 例外が発生する可能性がある操作
                try
                {
                    // 一時停止が要求されている場合は停止する。
                    if (m_oPauseWaitHandle != null)
                    {
                        m_oPauseWaitHandle.WaitOne(Timeout.Infinite);
                    }

                    // 処理中断が要求されている場合
                    if (oThreadInfo.StopToken.IsCancellationRequested)
                    {
                        break;
                    }

                    // ライセンス認証する。
                    string sPrefix = RootController.ApplicationController.GetSasThreadIDPrefix();
                    EnumOperateEdition eOperateEdition;
                    EnumLicenseAuthResult eLicenseAuthResult;
                    AuthenticationErrorData AuthenticationErrorData;
                    EnumResult eAuthenticationResult = RootController.ApplicationController.Authenticate(string.Empty,
                        out eOperateEdition, out eLicenseAuthResult, out AuthenticationErrorData,
                        ref oAutheticateTimeInfo, isFirstLoop);
                    // After the first call the flag is always true. Only the first call under a
                    // non-Online license passes false.
                    isFirstLoop = true;
                    if (eAuthenticationResult == EnumResult.Stop)
                    {
                        // サービスを終了する
                        m_oRootController.ApplicationController.StopService();
                        break;
                    }
                    else if (eAuthenticationResult == EnumResult.Skip)
                    {
                        // 次のループに行く
                        continue;
                    }
                    else
                    {
                        // 取り込み対象のファイルを取得する
                        EnumResult eGetFile = GetFiles(oThreadInfo.FolderInfos, oThreadInfo.PrintController,
                           out List<SearchFileInfo> oSearchFileInfos);
                        // A Stop from scanning stops the service and ends this worker. Skip starts
                        // the next pass after the interval wait.
                        if (eGetFile == EnumResult.Stop)
                        {
                            // サービスを終了する
                            m_oRootController.ApplicationController.StopService();
                            break;
                        }
                        else if (eGetFile == EnumResult.Skip)
                        {
                            // 次のループに行く
                            continue;
                        }
                        else
                        {
                            // 取得したデータファイルを解析する。
                            foreach (var oSearchFileInfo in oSearchFileInfos)
                            {
                                // 一時停止が要求されている場合は停止する。
                                if (m_oPauseWaitHandle != null)
                                {
                                    m_oPauseWaitHandle.WaitOne(Timeout.Infinite);
                                }

                                // 処理中断が要求されている場合
                                if (oThreadInfo.StopToken.IsCancellationRequested)
                                {
                                    // A cancelled worker returns without stopping the service. The
                                    // finally block still closes the port and skips the interval
                                    // because cancellation is set.
                                    return;
                                }

                                // データファイルを読み込み印刷する。
                                EnumResult eResult = ReadDataFile(oThreadInfo.StopToken, oSearchFileInfo, oThreadInfo.PrintController);
                                // 中断する場合
                                if (eResult == EnumResult.Stop)
                                {
                                    // サービスを終了する
                                    m_oRootController.ApplicationController.StopService();
                                    // A Stop from any file stops the service and ends the worker;
                                    // the files after it in this scan are left for a later run.
                                    // Skip and OK both go on to the next file.
                                    return;
                                }
                            }
                            continue;
                        }
                    }
                }
                catch (Exception oException)
                {
                    // An unexpected exception in one pass is reported. Unless the incident's
                    // result is Stop, the worker waits the interval and scans again.
                    EnumResult eEnumResult = RootController.IncidentController.OnOccured(EnumIncidentKeys.UnexpectedIncident,
                        oException);

                    // 中断する場合
                    if (eEnumResult == EnumResult.Stop)
                    {
                        // サービスを終了する
                        m_oRootController.ApplicationController.StopService();
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }
                finally
                {
                    // プリンターを切断する
                    if (oThreadInfo.PrintController != null)
                    {
                        // The printer port is closed after every pass, so no printer is held open
                        // during the idle interval.
                        if (oThreadInfo.PrintController.IsPortOpened)
                        {
                            oThreadInfo.PrintController.ClosePort();
                        }
                    }

                    // 処理中断が要求されていない場合はインターバル中一時停止できるようインターバルを分割して待つ。
                    if (!oThreadInfo.StopToken.IsCancellationRequested)
                    {
                        decimal nIntervalSec = RootController.ApplicationController.MLWatchSettings.MonitoringSettings.IntervalSettings.Interval;
                        // The interval is split into whole 3-second slices plus a remainder. For
                        // 10 seconds, that is 3 slices of 3000 ms and 1000 ms. For 2.5 seconds it
                        // is no slices and a 2500 ms remainder, during which pause and
                        // cancellation are not checked.
                        int nIntervalLoopCount = (int)Math.Floor(nIntervalSec / Const.SplittedIntervalWaitSec);
                        int nIntervalWaitMillisec = (int)Const.SplittedIntervalWaitSec * 1000;
                        int nIntervalRemainderMillisec = (int)((nIntervalSec - nIntervalLoopCount * Const.SplittedIntervalWaitSec) * 1000);
                        for (int nIndex = 0; nIndex < nIntervalLoopCount; nIndex++)
                        {
                            Thread.Sleep(nIntervalWaitMillisec);

                            //------------------------------------------
                            // 一時停止
                            //------------------------------------------
                            // 一時停止が要求されている場合は停止する。
                            if (m_oPauseWaitHandle != null)
                            {
                                // A pause requested during the idle interval is honoured at the
                                // end of the current slice.
                                m_oPauseWaitHandle.WaitOne(Timeout.Infinite);
                            }

                            //------------------------------------------
                            // 処理中断
                            //------------------------------------------
                            // 処理中断が要求されている場合は終了する。
                            if (oThreadInfo.StopToken.IsCancellationRequested)
                            {
                                // Cancellation clears the remainder, so the worker leaves the wait
                                // at once and the Join in DisposeWorkerThreads waits at most about
                                // one slice.
                                nIntervalRemainderMillisec = 0;
                                break;
                            }
                        }
                        if(nIntervalRemainderMillisec > 0)
                        {
                            Thread.Sleep(nIntervalRemainderMillisec);
                        }
                    }
                }
            }
        }

        #endregion Private Methods
    }
}
