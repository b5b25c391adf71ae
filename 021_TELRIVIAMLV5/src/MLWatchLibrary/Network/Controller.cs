/*
 * Runs the network watch service. After Initialize, StartMonitoring does the following when
 * network watching is enabled: it opens a TCP listener and starts three background threads that
 * all share one cancellation token. The listener thread accepts connections and gives each socket
 * its own SocketHandler, kept in a list guarded by m_oSyncObject. When multi-session printing is
 * off, handlers pass Output and MakeCommand functions back through AddPrintQueue into a queue, and
 * one print thread executes that queue in order. The third thread repeats authentication and file
 * deletion about once a minute. StopMonitoring cancels the token, stops the listener, disposes
 * every handler, joins the threads and drains the queue; pause and continue are that same stop and
 * start.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.MLWatchLibrary.Application.Data;
using TELRIVIA.MLV5.MLWatchLibrary.Incident;
using TELRIVIA.MLV5.MLWatchLibrary.Network.Data;
using TELRIVIA.MLV5.MLWatchLibrary.Network.Function;
using EnumIncidentKeys = TELRIVIA.MLV5.MLWatchLibrary.Incident.EnumIncidentKeys;

namespace TELRIVIA.MLV5.MLWatchLibrary.Network
{
    ///--------------------------------------------------------------------------------
    /// <summary>
    ///     化粧ボックスアプリケーション -ネットワークコントローラークラス</summary>
    ///--------------------------------------------------------------------------------
    public class Controller : ControllerBase
    {
        #region 定義

        /// <summary>
        /// Carries the stop token into a thread started with ParameterizedThreadStart, which can
        /// pass only one object. Each worker gets its own instance, but all hold the token of the
        /// same CancellationTokenSource, so one Cancel reaches every thread.
        /// </summary>
        private class ThreadArgument
        {
            #region 公開

            ///--------------------------------------------------------------------------------
            /// <summary>
            ///     コンストラクタ</summary>
            /// <remarks>
            ///     [用途] </remarks>
            /// <param name="StopToken">
            ///     停止処理用トークン</param>
            ///--------------------------------------------------------------------------------
            public ThreadArgument(CancellationToken StopToken)
            {
                this.StopToken = StopToken;
            }

            ///--------------------------------------------------------------------------------
            /// <summary>
            ///     停止処理用トークン</summary>
            ///--------------------------------------------------------------------------------
            public CancellationToken StopToken { get; private set; }
            #endregion
        }
        #endregion
        
        #region メンバー変数

        /// <summary>
        /// Set once the Dispose path has run, so a second Dispose only forwards to the base class.
        /// </summary>
        private bool m_bIsDisposed;
        /// <summary>
        /// Guards m_oSocketHandlers. The listener thread adds to that list,
        /// SocketHandler_OnDisposed removes from it on handler callbacks, and DisposeWorkerThreads
        /// empties it.
        /// </summary>
        private object m_oSyncObject;
        /// <summary>
        /// This thread blocks in AcceptSocket, and only stopping m_oTcpListener wakes it.
        /// </summary>
        private Thread m_oSocketLisnerThread;
        private TcpListener m_oTcpListener;
        /// <summary>
        /// Handlers of open connections. An entry leaves the list when its handler raises
        /// OnDisposed or when DisposeWorkerThreads takes it out.
        /// </summary>
        private List<SocketHandler> m_oSocketHandlers;
        private Thread m_oEnvironmentThread;
        /// <summary>
        /// Filled by AddPrintQueue from handler threads and emptied by the print thread;
        /// ConcurrentQueue lets both sides use it without m_oSyncObject.
        /// </summary>
        private ConcurrentQueue<FunctionBase> m_oPrintThreadQueue; // プリントスレッドキュー
        private Thread m_oPrintThread;
        // 停止処理用
        private CancellationTokenSource m_oStopTokenSource;
        #endregion

        #region 公開

        ///
        ///--------------------------------------------------------------------------------
        /// <summary>
        ///     コンストラクタ</summary>
        /// <remarks>
        ///     [用途] </remarks>
        ///</summary>
        ///--------------------------------------------------------------------------------
        public Controller()
        {
            m_bIsDisposed = false;
            // Created here as well, so a StopMonitoring before any start has a source to cancel
            // and dispose; StartMonitoring replaces it through CreateStopToken.
            m_oStopTokenSource = new CancellationTokenSource();
            m_oSyncObject = new object();
        }

        ///
        ///--------------------------------------------------------------------------------
        /// <summary>
        ///     デストラクタ</summary>
        /// <remarks>
        ///     [用途] </remarks>
        ///--------------------------------------------------------------------------------
        ~Controller()
        {
            Dispose(false);
        }

        ///--------------------------------------------------------------------------------
        /// <summary>
        ///     初期化処理</summary>
        /// <remarks>
        ///     [用途] </remarks>
        /// <param name="RootController">
        ///     RootController</param>
        ///--------------------------------------------------------------------------------
        public override void Initialize(RootControllerBase RootController)
        {
            // 基底クラスメソッドを実行
            base.Initialize(RootController);

            // The list and queue exist only after Initialize, so Initialize must run before
            // StartMonitoring. The listener thread and AddPrintQueue use them without null checks,
            // while DisposeWorkerThreads tolerates null.
            m_oSocketHandlers = new List<SocketHandler>();
            m_oPrintThreadQueue = new ConcurrentQueue<FunctionBase>();
        }

        ///--------------------------------------------------------------------------------
        /// <summary>
        ///     監視開始</summary>
        /// <remarks>
        ///     [用途] ネットワーク監視を開始する。</remarks>
        ///--------------------------------------------------------------------------------
        public void StartMonitoring()
        {
            // Stopping first makes a repeated start replace the old listener, threads and token
            // instead of leaving a second set running.
            StopMonitoring();

            // CreateWorkerThreads reads m_oStopTokenSource.Token, and StopMonitoring has just set
            // that field to null, so the token must be created before the threads.
            CreateStopToken();
            CreateWorkerThreads();
        }

        ///--------------------------------------------------------------------------------
        /// <summary>
        ///     監視終了</summary>
        /// <remarks>
        ///     [用途] ネットワーク監視を終了する。</remarks>
        ///--------------------------------------------------------------------------------
        public void StopMonitoring()
        {
            // Threads are joined before the token source is disposed, because the workers and
            // socket handlers read the token until they have ended.
            DisposeWorkerThreads();
            DisposeStopToken();
        }

        ///--------------------------------------------------------------------------------
        /// <summary>
        ///     監視を一時停止する</summary>
        /// <remarks>
        ///     [用途] </remarks>
        ///--------------------------------------------------------------------------------
        public void PauseMonitoring()
        {
            // Pausing is a full stop: open connections are closed, and print functions still
            // queued are disposed without running.
            StopMonitoring();
        }

        ///--------------------------------------------------------------------------------
        /// <summary>
        ///     一時停止した監視を再開する</summary>
        /// <remarks>
        ///     [用途] </remarks>
        ///--------------------------------------------------------------------------------
        public void ContinueMonitoring()
        {
            // Continuing is a full start with a new listener, new threads and a new token; nothing
            // from before the pause resumes.
            StartMonitoring();
        }

        #endregion
        #region プロテクト

        ///--------------------------------------------------------------------------------
        /// <summary>
        ///     リソース解放</summary>
        /// <remarks>
        ///     [用途] </remarks>
        /// <param name="bDisposing">
        ///     明示的に解放する場合 true</param>
        ///--------------------------------------------------------------------------------
        protected override void Dispose(bool bDisposing)
        {
            // A repeated Dispose skips the stop and only forwards to the base class.
            if (m_bIsDisposed)
            {
                // 基底クラスメソッドを実行
                base.Dispose(bDisposing);

                return;
            }

            // Only an explicit Dispose stops monitoring; from the finalizer the threads and
            // listener are left alone, since other managed objects may already have been
            // finalized.
            if (bDisposing)
            {
                // 監視を終了する。
                StopMonitoring();
            }

            m_bIsDisposed = true;

            // 基底クラスメソッドを実行
            base.Dispose(bDisposing);
        }
        #endregion

        #region プライベート

        ///--------------------------------------------------------------------------------
        /// <summary>
        ///     ワーカースレッドを作成する。</summary>
        /// <remarks>
        ///     [用途] </remarks>
        ///--------------------------------------------------------------------------------
        private void CreateWorkerThreads()
        {
            // With network watching off, no listener or thread is created. The token source made
            // by StartMonitoring still exists, and DisposeWorkerThreads copes with thread and
            // listener fields that were never set.
            if (!m_oRootController.ApplicationController.MLWatchSettings.ServiceSettings.IsNetworkWatch)
            {
                // サービス情報の「通信管理をおこなう」OFF
                return;
            }
            
            ThreadArgument oParameter;

            // ---------------------------------------------------
            // プリントスレッド
            // ---------------------------------------------------
            oParameter = new ThreadArgument(m_oStopTokenSource.Token);
            // Every worker is a background thread, so none keeps the process alive by itself. Each
            // copies the application culture and UI culture, so formatting and messages on it
            // follow the application settings.
            m_oPrintThread = new Thread(new ParameterizedThreadStart(PrintThread_DoWork));
            m_oPrintThread.IsBackground = true;
            m_oPrintThread.CurrentCulture = RootController.ApplicationController.Culture;
            m_oPrintThread.CurrentUICulture = RootController.ApplicationController.UICulture;
            m_oPrintThread.Start(oParameter);

            // ---------------------------------------------------
            // ソケットリスナースレッド
            // ---------------------------------------------------
            NetworkWatchSettings m_oNetworkWatchSettings = m_oRootController.ApplicationController.MLWatchSettings.NetworkWatchSettings;
            IPAddress oIPAddres = m_oNetworkWatchSettings.GetIPAddress();
            m_oTcpListener = new TcpListener(oIPAddres, m_oNetworkWatchSettings.PortNumber);
            // Start binds the address and port on the calling thread, so a bad address or a port
            // already in use throws here, out of StartMonitoring, rather than inside the listener
            // thread.
            m_oTcpListener.Start();

            oParameter = new ThreadArgument(m_oStopTokenSource.Token);
            m_oSocketLisnerThread = new Thread(new ParameterizedThreadStart(SocketLisnerThread_DoWork));
            m_oSocketLisnerThread.IsBackground = true;
            m_oSocketLisnerThread.CurrentCulture = RootController.ApplicationController.Culture;
            m_oSocketLisnerThread.CurrentUICulture = RootController.ApplicationController.UICulture;
            m_oSocketLisnerThread.Start(oParameter);

            // ---------------------------------------------------
            // 環境監視スレッド
            // ---------------------------------------------------
            oParameter = new ThreadArgument(m_oStopTokenSource.Token);
            m_oEnvironmentThread = new Thread(new ParameterizedThreadStart(EnvironmentThread_DoWork));
            m_oEnvironmentThread.IsBackground = true;
            m_oEnvironmentThread.CurrentCulture = RootController.ApplicationController.Culture;
            m_oEnvironmentThread.CurrentUICulture = RootController.ApplicationController.UICulture;
            m_oEnvironmentThread.Start(oParameter);
        }

        ///--------------------------------------------------------------------------------
        /// <summary>
        ///     ワーカースレッドを削除する。</summary>
        /// <remarks>
        ///     [用途] </remarks>
        ///--------------------------------------------------------------------------------
        private void DisposeWorkerThreads()
        {
            // ソケットリスナースレッド
            if (m_oStopTokenSource != null)
            {
                // Cancel comes first so every loop sees the request; without it the print thread's
                // loop never ends and the Join calls below never return.
                m_oStopTokenSource.Cancel();
            }
            if (m_oTcpListener != null)
            {
                // AcceptSocket blocks and never checks the token. Stopping the listener is what
                // wakes the listener thread: AcceptSocket then throws a SocketException, which the
                // thread ignores before ending.
                m_oTcpListener.Stop();
            }
            if (m_oSocketLisnerThread != null)
            {
                m_oSocketLisnerThread.Join();
            }
            m_oTcpListener = null;

            // Handlers are taken one at a time. Each is removed under the lock and disposed after
            // the lock is released; SocketHandler_OnDisposed, which takes the same lock, then
            // finds nothing left to remove.
            while (true)
            {
                SocketHandler oSocketHandler;

                // ソケットハンドラーが無くなるまで強制的に切断する。
                lock (m_oSyncObject)
                {
                    if (m_oSocketHandlers == null)
                    {
                        break;
                    }
                    if (m_oSocketHandlers.Count < 1) // ソケットハンドラーが無い場合
                    {
                        // 初期化途中でソケットリスナをストップしたケース
                        break;
                    }

                    // With handlers A and B open, the first pass removes and disposes A, the
                    // second does the same for B, and the third finds the list empty and leaves
                    // the loop.
                    oSocketHandler = m_oSocketHandlers[0];

                    // ソケットリスナは停止しているのでlockで
                    // ハンドラースレッドからアクセスされることはない
                    if (m_oSocketHandlers.Contains(oSocketHandler))
                    {
                        m_oSocketHandlers.Remove(oSocketHandler);
                    }
                }

                // ソケットハンドラー中でlock(m_oSyncObject)
                // するためソケットハンドラー中でlock
                // していない場合には正常にリソア開放される。
                oSocketHandler.Dispose();
            }

            // Handlers are disposed before the queue is drained, since they are the ones that call
            // AddPrintQueue.
            DisposePrintThreadAndQueue();

            // 環境監視
            if (m_oEnvironmentThread != null)
            {
                // The environment thread checks the token only between its 3-second sleeps, so
                // this Join can wait about that long. It waits longer while authentication or file
                // deletion is running.
                m_oEnvironmentThread.Join();
            }
        }

        ///--------------------------------------------------------------------------------
        /// <summary>
        /// プリントスレッドとプリントキューのリソース開放
        /// </summary>
        ///--------------------------------------------------------------------------------
        private void DisposePrintThreadAndQueue()
        {
            if (m_oPrintThread != null)
            {
                // When idle, the print thread ends within about 100 ms of cancellation; otherwise
                // it ends after the function it is executing returns.
                m_oPrintThread.Join();
            }
            if (m_oPrintThreadQueue != null)
            {
                while (true)
                {
                    FunctionBase oPrintFunction;

                    // Functions still waiting were accepted but never run; they are disposed here,
                    // and the queue is left empty for the next start.
                    if (!m_oPrintThreadQueue.TryDequeue(out oPrintFunction))
                    {
                        break;
                    }
                    if (oPrintFunction != null)
                    {
                        oPrintFunction.Dispose();
                    }
                }
            }
        }

        ///--------------------------------------------------------------------------------
        /// <summary>
        ///     停止処理用トークンを作成する。</summary>
        /// <remarks>
        ///     [用途] </remarks>
        ///--------------------------------------------------------------------------------
        private void CreateStopToken()
        {
            // A fresh source is made per start, because a cancelled CancellationTokenSource cannot
            // be reset.
            m_oStopTokenSource = new CancellationTokenSource();
        }

        ///--------------------------------------------------------------------------------
        /// <summary>
        ///     停止処理用トークンを削除する。</summary>
        /// <remarks>
        ///     [用途] </remarks>
        ///--------------------------------------------------------------------------------
        private void DisposeStopToken()
        {
            if (m_oStopTokenSource != null)
            {
                m_oStopTokenSource.Dispose();
                // Nulled so that a further stop before the next start skips Cancel and Dispose.
                m_oStopTokenSource = null;
            }
        }

        ///--------------------------------------------------------------------------------
        /// <summary>
        ///     プリントキューにデータを登録する。</summary>
        /// <remarks>
        ///     [用途] </remarks>
        /// <param name="oFunction">
        ///     機能クラス</param>
        ///--------------------------------------------------------------------------------
        private void AddPrintQueue(FunctionBase oFunction)
        {
            // A full queue rejects rather than waits. For example, with PrintQueueSize 5 and five
            // functions waiting, a sixth gets the Busy code and is not queued, and the handler's
            // reply then carries Busy.
            if (RootController.ApplicationController.MLWatchSettings.NetworkWatchSettings.PrintQueueSize
                <= m_oPrintThreadQueue.Count)
            {
                oFunction.Response.SetCode((int)EnumResponseCode.Busy); // サイズオーバーした場合ビジーに
                return;
            }

            m_oPrintThreadQueue.Enqueue(oFunction);
        }

        ///--------------------------------------------------------------------------------
        /// <summary>
        ///     プリントのワーカースレッドメソッド</summary>
        /// <remarks>
        ///     [用途] </remarks>
        /// <param name="parameter">
        ///     パラメーター</param>
        ///--------------------------------------------------------------------------------
        private void PrintThread_DoWork(object parameter)
        {
            try
            {
                ThreadArgument oParameter = parameter as ThreadArgument;
                if (oParameter == null)
                {
                    throw new ArgumentException();
                }

                // Idle poll interval in milliseconds: an empty queue is checked again every 100
                // ms.
                int nWaitTime = 100;

                while (true)
                {
                    CancellationToken oCancellationToken = oParameter.StopToken;

                    // Cancellation is seen only between functions; a function already executing
                    // runs to its end first.
                    if (oParameter.StopToken.IsCancellationRequested)
                    {
                        // 停止トークンの命令を受信した場合
                        return;
                    }

                    FunctionBase oFunction;

                    // Functions run one at a time, in arrival order, across all connections, so
                    // queued jobs from different sessions never run side by side on this thread.
                    if (m_oPrintThreadQueue == null ||
                        m_oPrintThreadQueue.Count < 1)
                    {
                        System.Threading.Thread.Sleep(nWaitTime);
                    }
                    else if (m_oPrintThreadQueue.TryDequeue(out oFunction))
                    {
                        if (oFunction != null)
                        {
                            oFunction.Execute();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown by a function's Execute, ends printing for
                // good: it is reported as an unexpected incident and the whole service is stopped.
                RootController.IncidentController.OnOccured(
                    EnumIncidentKeys.UnexpectedIncident, ex);
                RootController.ApplicationController.StopService();
            }
        }

        ///--------------------------------------------------------------------------------
        /// <summary>
        ///     ソケットリスナーのワーカースレッドメソッド</summary>
        /// <remarks>
        ///     [用途] </remarks>
        /// <param name="parameter">
        ///     パラメーター</param>
        ///--------------------------------------------------------------------------------
        private void SocketLisnerThread_DoWork(object parameter)
        {
            try
            {
                ThreadArgument oParameter = parameter as ThreadArgument;
                if (oParameter == null)
                {
                    throw new ArgumentException();
                }

                while (true)
                {
                    CancellationToken oCancellationToken = oParameter.StopToken;

                    if (oParameter.StopToken.IsCancellationRequested)
                    {
                        // 停止トークンの命令を受信した場合
                        return;
                    }

                    // Blocks until a client connects or the listener is stopped; after a stop it
                    // throws SocketException, which is caught below, and the thread ends.
                    Socket oSocket = m_oTcpListener.AcceptSocket();

                    SocketHandler oSocketHandler = new SocketHandler();

                    // ソケットハンドラー中で
                    // lock(m_oSyncObject)するため
                    // ここでlockするとlock中に
                    // ソケットハンドラースレッドが
                    // 停止してデットロックするので
                    // 単独処理内でlockする。
                    lock (m_oSyncObject)
                    {
                        // The handler enters the list before it starts reading, so
                        // DisposeWorkerThreads can close it from the moment it owns the socket.
                        m_oSocketHandlers.Add(oSocketHandler);
                    }

                    oSocketHandler.OnDisposed += new EventHandler(SocketHandler_OnDisposed);
                    // Every handler shares the controller's stop token and receives AddPrintQueue
                    // as its way to queue Output and MakeCommand work.
                    oSocketHandler.Initialize(
                        m_oRootController,
                        oSocket,
                        oParameter.StopToken,
                        AddPrintQueue);
                    oSocketHandler.Start();
                }
            }
            catch (SocketException) // ソケットのエラーは無視
            {
            }
            catch (ThreadAbortException) // スレッドアボートは無視
            {
            }
            catch (Exception ex)
            {
                // Other failures on this thread also report an unexpected incident and stop the
                // service.
                RootController.IncidentController.OnOccured(
                    EnumIncidentKeys.UnexpectedIncident, ex);
                RootController.ApplicationController.StopService();
            }
        }

        ///--------------------------------------------------------------------------------
        /// <summary>
        ///     ソケットのリソース開放時のイベント</summary>
        /// <remarks>
        ///     [用途] </remarks>
        /// <param name="sender">
        ///     イベント送信者</param>
        /// <param name="e">
        ///     イベントデータ</param>
        ///--------------------------------------------------------------------------------
        private void SocketHandler_OnDisposed(object sender, EventArgs e)
        {
            try
            {
                SocketHandler oSocketHandler = sender as SocketHandler;
                if (oSocketHandler == null)
                {
                    return;
                }

                // Unsubscribing drops the reference this handler's event holds to the controller.
                oSocketHandler.OnDisposed -= new EventHandler(SocketHandler_OnDisposed);

                lock (m_oSyncObject)
                {
                    // Contains makes this a no-op when DisposeWorkerThreads has already removed
                    // the handler.
                    if (m_oSocketHandlers.Contains(oSocketHandler))
                    {
                        m_oSocketHandlers.Remove(oSocketHandler);
                    }
                }
            }
            catch
            {
                // 例外は発生させない
            }
        }

        ///--------------------------------------------------------------------------------
        /// <summary>
        ///     環境のワーカースレッドメソッド</summary>
        /// <remarks>
        ///     [用途] </remarks>
        /// <param name="parameter">
        ///     パラメータ</param>
        ///--------------------------------------------------------------------------------
        private void EnvironmentThread_DoWork(object parameter)
        {
            // Seconds between authentication rounds; the wait is cut into 3-second sleeps so
            // cancellation is noticed quickly.
            const int nInterval = 60;

            try
            {
                ThreadArgument oParameter = parameter as ThreadArgument;
                if (oParameter == null)
                {
                    throw new ArgumentException();
                }

                NetworkWatchSettings oNetworkWatchSettings = RootController.ApplicationController.MLWatchSettings.NetworkWatchSettings;
                decimal nLoopSplitRate = 3;
                // 60 / 3 gives 20 iterations of 3000 ms each, 60 seconds in all. Math.Floor keeps
                // the count whole when the division is uneven; 50 / 3, for example, would give 16.
                int nloopInterval = (int)Math.Floor(nInterval / nLoopSplitRate);
                int nIntervalmSec = (int)nLoopSplitRate * 1000;

                // オンライン認証中のタイミング制御用
                Application.Controller.AutheticateTimeInfo tAuthenticatTiming = null;
                // The timing object exists only for online licenses; for other licenses null is
                // passed by ref to Authenticate.
                if (LicenseAuthenticationSettings.Load().License == LicenseAuthenticationType.Online)
                {
                    tAuthenticatTiming = new Application.Controller.AutheticateTimeInfo();
                }

                while (true)
                {
                    EnumOperateEdition eOperateEdition;
                    EnumLicenseAuthResult eResult;
                    TELRIVIA.MLV5.Common.Transfer.Error.AuthenticationErrorData oAuthErrorData;

                    // tAuthenticatTiming is passed by ref, so whatever Authenticate sets in it
                    // carries over from one round to the next.
                    if (RootController.ApplicationController.Authenticate(string.Empty, out eOperateEdition, out eResult, out oAuthErrorData, ref tAuthenticatTiming, true) == EnumResult.Stop)
                    {
                        // 認証エラーの場合
                        // サービスを終了する。
                        m_oRootController.ApplicationController.StopService();
                        // スレッドはこのまま放置して終了させてしまうとDisposeWorkerThreads中で
                        // リソース解放のためJoinしているが解放されずデッドロックしてしまうのでここで終了させる。
                        return;
                    }

                    // ファイル削除処理
                    TransactionLog.DeleteFiles(
                            oParameter.StopToken,
                            RootController.IncidentController,
                            oNetworkWatchSettings);
                    // Both deletion passes run once per round, only after authentication has not
                    // asked to stop.
                    Data.Command.DeleteFiles(
                            oParameter.StopToken,
                            RootController.IncidentController,
                            oNetworkWatchSettings);

                    // 1分間隔で認証する
                    for (int i = 0; i < nloopInterval; i++)
                    {
                        // Sleeping at the end means the first round runs at once on start. The
                        // next round follows about a minute later, plus the time the work took.
                        Thread.Sleep(nIntervalmSec);

                        CancellationToken oCancellationToken = oParameter.StopToken;

                        if (oParameter.StopToken.IsCancellationRequested)
                        {
                            // 停止トークンの命令を受信した場合
                            return;
                        }
                    }
                }
            }
            catch (ThreadAbortException) // スレッドアボートは無視
            {
            }
            catch (Exception ex)
            {
                // Any other failure, including one from authentication or file deletion, reports
                // an unexpected incident and stops the service.
                RootController.IncidentController.OnOccured(
                    EnumIncidentKeys.UnexpectedIncident, ex);
                RootController.ApplicationController.StopService();
            }
        }

        #endregion
    }
}
