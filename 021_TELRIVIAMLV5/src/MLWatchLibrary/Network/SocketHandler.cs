/*
 * Serves one accepted TCP connection with a request-reply cycle over a NetworkStream. Reads
 * complete in OnReadCompleted, and AnalyzeMessage collects bytes until a frame between STX and ETX
 * is whole. ExecuteFunction then turns the text into a function object, runs it or hands it off,
 * and builds the framed reply, which SendResponse writes; OnWriteCompleted returns to waiting and
 * reads again. Only one read or write is outstanding at a time, so requests on a connection are
 * answered in order. Output and MakeCommand run either on this handler's own Task or in the
 * controller's print queue, depending on the multi-session setting, and an I/O error disposes the
 * handler, closing its socket.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.MLWatchLibrary.Network.Data;
using TELRIVIA.MLV5.MLWatchLibrary.Incident;
using TELRIVIA.MLV5.MLWatchLibrary.Network.Function;

namespace TELRIVIA.MLV5.MLWatchLibrary.Network
{
    /// <summary>
    /// ソケットハンドラークラス
    /// </summary>
    ///--------------------------------------------------------------------------------
    internal class SocketHandler : ControllerBase
    {
        /// <summary>
        /// 定数
        /// </summary>
        ///--------------------------------------------------------------------------------
        private static class Const
        {
            /// <summary>
            /// STX
            /// </summary>
            ///--------------------------------------------------------------------------------
            public const char STX = '\x02';

            /// <summary>
            /// ETX
            /// </summary>
            ///--------------------------------------------------------------------------------
            public const char ETX = '\x03';

            /// <summary>
            /// 受信バッファサイズ
            /// </summary>
            ///--------------------------------------------------------------------------------
            public const int ReceiveBufferSize = 8192;

            /// <summary>
            /// メッセージバッファ初期サイズ
            /// </summary>
            ///--------------------------------------------------------------------------------
            public const int MessageDefalutCapacity = 1024;
        }

        /// <summary>
        /// Receive state: ReceiveWait until an STX is seen, ReceiveContinue while the frame is
        /// incomplete, ReceiveComplete once ETX has arrived. Only OnWriteCompleted moves it back to
        /// ReceiveWait.
        /// </summary>
        private enum EnumStatus
        {
            /// <summary>
            /// 受信待ち
            /// </summary>
            ReceiveWait,

            /// <summary>
            /// 受信継続中
            /// </summary>
            ReceiveContinue,

            /// <summary>
            /// 受信完了
            /// </summary>
            ReceiveComplete,
        }

        #region メンバー

        /// <summary>
        /// リソース開放フラグ
        /// </summary>
        ///--------------------------------------------------------------------------------
        private bool m_bIsDisposed;

        /// <summary>
        /// 同期用オブジェクト
        /// </summary>
        ///--------------------------------------------------------------------------------
        private object m_oSyncObject;

        /// <summary>
        /// 対象ソケット
        /// </summary>
        ///--------------------------------------------------------------------------------
        private Socket m_oSocket;

        /// <summary>
        /// 停止トークン
        /// </summary>
        ///--------------------------------------------------------------------------------
        private CancellationToken m_oStopToken;

        /// <summary>
        /// 処理ステータス
        /// </summary>
        ///--------------------------------------------------------------------------------
        private EnumStatus m_eStatus;

        /// <summary>
        /// 受信バッファ
        /// </summary>
        ///--------------------------------------------------------------------------------
        private byte[] m_oReceiveBuffer;

        /// <summary>
        /// NetworkStream
        /// </summary>
        ///--------------------------------------------------------------------------------
        private NetworkStream m_oNetworkStream;

        /// <summary>
        /// デリゲート
        /// </summary>
        ///--------------------------------------------------------------------------------
        private AsyncCallback m_oOnReadCompleted;

        /// <summary>
        /// デリゲート
        /// </summary>
        ///--------------------------------------------------------------------------------
        private AsyncCallback m_oOnWriteCompleted;

        /// <summary>
        /// メッセージの文字コード
        /// </summary>
        ///--------------------------------------------------------------------------------
        private Encoding m_oMessageEncoding;

        /// <summary>
        /// 受信メッセージバッファ
        /// </summary>
        ///--------------------------------------------------------------------------------
        private byte[] m_oReceiveMessage;

        /// <summary>
        /// 受信したメッセージバッファ
        /// </summary>
        ///--------------------------------------------------------------------------------
        private string m_sActualReceivedMessage;

        /// <summary>
        /// 送信メッセージバッファ
        /// </summary>
        ///--------------------------------------------------------------------------------
        private StringBuilder m_oSendMessage;

        /// <summary>
        /// 送信データバッファ
        /// </summary>
        ///--------------------------------------------------------------------------------
        private byte[] m_oSendCommand; // FXにコマンドデータだけ送信する仕様に対応したプロパティ

        //// マルチセッション対応

        /// <summary>
        /// Outputスレッド
        /// </summary>
        ///--------------------------------------------------------------------------------
        private Task m_oOutputThread;

        /// <summary>
        /// MakeCommandスレッド
        /// </summary>
        ///--------------------------------------------------------------------------------
        private Task m_oMakeCommandThread;

        /// <summary>
        /// プリントキューに詰めるイベント
        /// </summary>
        ///--------------------------------------------------------------------------------
        private Action<FunctionBase> m_oOnAddPrintQueue;

        /// <summary>
        /// 受信待ち中か
        /// </summary>
        ///--------------------------------------------------------------------------------
        private bool IsReceiveWait
        {
            get
            {
                lock (m_oSyncObject)
                {
                    // Status reads take m_oSyncObject because AnalyzeMessage and OnWriteCompleted
                    // change the status from I/O callback threads.
                    return (m_eStatus == EnumStatus.ReceiveWait);
                }
            }
        }

        /// <summary>
        /// 受信継続中か
        /// </summary>
        ///--------------------------------------------------------------------------------
        private bool IsReceiveContinue
        {
            get
            {
                lock (m_oSyncObject)
                {
                    return (m_eStatus == EnumStatus.ReceiveContinue);
                }
            }
        }

        /// <summary>
        /// 受信完了しているか
        /// </summary>
        ///--------------------------------------------------------------------------------
        private bool IsReceiveComplete
        {
            get
            {
                lock (m_oSyncObject)
                {
                    return (m_eStatus == EnumStatus.ReceiveComplete);
                }
            }
        }

        /// <summary>
        /// 応答メッセージがあるか
        /// </summary>
        ///--------------------------------------------------------------------------------
        private bool HasSendMesage
        {
            get
            {
                lock (m_oSyncObject)
                {
                    if (m_oSendMessage == null)
                    {
                        return false;
                    }
                    // SendResponse clears the builder, so this is true only between
                    // ExecuteFunction appending a reply and that reply being sent.
                    return m_oSendMessage.Length > 0;
                }
            }
        }

        #endregion

        #region 公開

        /// <summary>
        /// コンストラクタ
        /// </summary>
        ///--------------------------------------------------------------------------------
        public SocketHandler()
        {
            m_bIsDisposed = false;
            // One lock guards the status, buffers, reply and tasks. The code takes it again while
            // already holding it (ExecuteOutput calls IsThreadAlived), which works because a C#
            // lock is reentrant on the same thread.
            m_oSyncObject = new object();
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ///--------------------------------------------------------------------------------
        ~SocketHandler()
        {
            // From the finalizer only the flag is set; the socket and tasks are not touched.
            Dispose(false);
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        ///--------------------------------------------------------------------------------
        /// <param name="RootController">ルートコントローラー</param>
        /// <param name="Socket">対象ソケット</param>
        /// <param name="StopToken">停止トークン</param>
        ///--------------------------------------------------------------------------------
        public void Initialize(
            RootControllerBase RootController,
            Socket Socket,
            CancellationToken StopToken,
            Action<FunctionBase> OnAddPrintQueue)
        {
            //基底クラスメソッドを実行
            base.Initialize(RootController);

            m_oSocket = Socket;
            m_oStopToken = StopToken;
            m_eStatus = EnumStatus.ReceiveWait;
            // Each read fills at most 8192 bytes; a longer frame arrives over several reads and is
            // joined in m_oReceiveMessage.
            m_oReceiveBuffer = new byte[Const.ReceiveBufferSize];
            m_oNetworkStream = new NetworkStream(m_oSocket);
            // The callbacks are built once and reused for every read and write.
            m_oOnReadCompleted = new AsyncCallback(OnReadCompleted);
            m_oOnWriteCompleted = new AsyncCallback(OnWriteCompleted);
            // Frames are decoded and replies encoded with the encoding from the network watch
            // settings, so both ends must use the same one.
            m_oMessageEncoding = m_oRootController.ApplicationController.MLWatchSettings.NetworkWatchSettings.GetMessageEncoding();
            m_oReceiveMessage = new byte[0];
            m_sActualReceivedMessage = string.Empty;
            m_oSendMessage = new StringBuilder(Const.MessageDefalutCapacity);
            m_oSendCommand = null;
            // Used for Output and MakeCommand when multi-session printing is off; the controller
            // passes its AddPrintQueue here.
            m_oOnAddPrintQueue = OnAddPrintQueue;
        }

        /// <summary>
        /// 開始処理
        /// </summary>
        ///--------------------------------------------------------------------------------
        public void Start()
        {
            // Initialize must come first, since the socket, stream and buffers used here and by
            // the read are set there.
            m_oRootController.IncidentController.OnOccured(EnumIncidentKeys.NetworkWatchSocketAccepted, m_oSocket.RemoteEndPoint);
            BeginRead();
        }

        #endregion

        #region プロテクト

        /// <summary>
        /// 解放
        /// </summary>
        ///--------------------------------------------------------------------------------
        /// <param name="bDisposing">明示的に解放する場合 true</param>
        ///--------------------------------------------------------------------------------
        protected override void Dispose(bool bDisposing)
        {
            // The whole dispose runs under m_oSyncObject, so it cannot interleave with
            // AnalyzeMessage, the reply building or the execute methods.
            lock (m_oSyncObject)
            {
                if (m_bIsDisposed)
                {
                    // 基底クラスメソッドを実行
                    base.Dispose(bDisposing);
                    return;
                }

                if (bDisposing)
                {
                    // Closing the socket makes a pending read or write end with an error. Its
                    // callback then calls Dispose, waits for this lock, and finds the handler
                    // already disposed.
                    DisposeSocket();
                    // Waits for any Output or MakeCommand task of this connection to finish before
                    // the handler counts as disposed.
                    DisposeWorkerThreads();
                }

                m_bIsDisposed = true;

                // 基底クラスメソッドを実行
                base.Dispose(bDisposing);
            }
        }

        #endregion

        #region プライベート

        /// <summary>
        /// ソケットリソース削除
        /// </summary>
        ///--------------------------------------------------------------------------------
        private void DisposeSocket()
        {
            try
            {
                if (m_oNetworkStream != null)
                {
                    // Any exception while closing is swallowed, so disposal always goes on to the
                    // worker tasks.
                    m_oNetworkStream.Close();
                    m_oNetworkStream.Dispose();
                }
                if (m_oSocket != null)
                {
                    m_oSocket.Close();
                    m_oSocket.Dispose();
                }
            }
            catch
            {
                //リソース解放中の例外は発生させない
            }
        }

        /// <summary>
        /// ワーカースレッド削除
        /// </summary>
        ///--------------------------------------------------------------------------------
        private void DisposeWorkerThreads()
        {
            // マルチセッション対応

            // OutputCommand専用スレッド
            if (m_oOutputThread != null)
            {
                try
                {
                    // Wait rethrows a faulted task's exception wrapped in AggregateException; it
                    // is ignored here so that the task's Dispose still runs.
                    m_oOutputThread.Wait();
                }
                catch
                {
                }
                try
                {
                    m_oOutputThread.Dispose();
                }
                catch
                {
                    // リソース解放中の例外は発生させない
                }
            }

            // MakeCommand専用スレッド
            if (m_oMakeCommandThread != null)
            {
                try
                {
                    m_oMakeCommandThread.Wait();
                }
                catch
                {
                }
                try
                {
                    m_oMakeCommandThread.Dispose();
                }
                catch
                {
                    // リソース解放中の例外は発生させない
                }
            }
        }

        /// <summary>
        /// 受信開始
        /// </summary>
        ///--------------------------------------------------------------------------------
        private bool BeginRead()
        {
            try
            {
                // Reads up to the full buffer; OnReadCompleted runs when some bytes arrive or the
                // stream ends.
                m_oNetworkStream.BeginRead(
                    m_oReceiveBuffer,
                    0,
                    m_oReceiveBuffer.Length,
                    m_oOnReadCompleted,
                    null);

                return true;
            }
            catch (System.IO.IOException ex)
            {
                // 受信タイムアウトまたは受信エラーの場合
                Dispose();
                // I/O and disposed-object errors close the connection without an incident; only
                // other exceptions are reported before closing.
                return false;
            }
            catch (System.ObjectDisposedException ex)
            {
                // 送信エラーの場合
                Dispose();
                return false;
            }
            catch (Exception ex)
            {
                m_oRootController.IncidentController.OnOccured(
                    EnumIncidentKeys.NetworkWatchCommunicationReceiveFailed,
                    ex);
                Dispose();
                return false;
            }
        }

        /// <summary>
        /// 送信開始
        /// </summary>
        ///--------------------------------------------------------------------------------
        private bool BeginWrite(byte[] oSendMessage)
        {
            try
            {
                // The whole array is written from offset 0, and OnWriteCompleted then starts the
                // next read.
                m_oNetworkStream.BeginWrite(
                    oSendMessage,
                    0,
                    oSendMessage.Length,
                    m_oOnWriteCompleted,
                    null);

                return true;
            }
            catch (System.IO.IOException ex)
            {
                // 受信タイムアウトまたは受信エラーの場合
                Dispose();
                return false;
            }
            catch (System.ObjectDisposedException ex)
            {
                // 送信エラーの場合
                Dispose();
                return false;
            }
            catch (Exception ex)
            {
                m_oRootController.IncidentController.OnOccured(
                    EnumIncidentKeys.NetworkWatchCommunicationSendFailed,
                    ex);
                Dispose();
                return false;
            }
        }

        /// <summary>
        /// メッセージ解析
        /// </summary>
        ///--------------------------------------------------------------------------------
        private void AnalyzeMessage(int ReceivedLength)
        {
            lock (m_oSyncObject)
            {
                // A zero or negative length adds nothing and leaves the state unchanged.
                if (ReceivedLength < 1)
                {
                    return;
                }

                // Earlier partial bytes and this read are joined, and the whole buffer is decoded
                // again. A multi-byte character split across two reads therefore decodes correctly
                // once both halves are present.
                byte[] oMessageBody = new byte[m_oReceiveMessage.Length + ReceivedLength];

                Array.Copy(m_oReceiveMessage, oMessageBody, m_oReceiveMessage.Length);
                Array.Copy(m_oReceiveBuffer, 0, oMessageBody, m_oReceiveMessage.Length, ReceivedLength);

                string sMessageBody = m_oMessageEncoding.GetString(oMessageBody);

                int nSTXIndex = sMessageBody.IndexOf(Const.STX);
                // Until an STX appears nothing is kept, because m_oReceiveMessage is not updated;
                // these bytes are not part of the next attempt.
                if (nSTXIndex < 0) // STXがまだ見つからない場合
                {
                    return;
                }

                if (!IsReceiveContinue)
                {
                    m_eStatus = EnumStatus.ReceiveContinue;
                }

                // From here on the joined bytes are kept for the next read.
                m_oReceiveMessage = oMessageBody;

                // Example: reads "\x02AB" then "C\x03". The first finds STX at 0, with the body
                // starting at 1 and 2 characters long; there is no ETX yet, so the bytes are kept.
                // The second decodes "\x02ABC\x03", finds ETX at 4, and takes Substring(1, 3),
                // which is "ABC".
                int nMessageIndex = nSTXIndex + 1;
                int nMessageLength = sMessageBody.Length - nMessageIndex;

                if (nMessageLength < 1)
                {
                    //メッセージ本体の最初の文字を受けた状態
                    return;
                }

                int nETXIndex = sMessageBody.IndexOf(Const.ETX, nMessageIndex);
                if (nETXIndex < 0) // ETXがまだ見つからない場合
                {
                    //ETXが受信できていない状態
                    return;
                }

                nMessageLength = nETXIndex - nMessageIndex;

                m_sActualReceivedMessage = sMessageBody.Substring(nMessageIndex, nMessageLength);

                // The byte store is emptied for the next frame. The status change stops
                // OnReadCompleted from reading again until the reply has been sent.
                m_oReceiveMessage = new byte[0];

                m_eStatus = EnumStatus.ReceiveComplete;
            }
        }

        /// <summary>
        /// レスポンス送信
        /// </summary>
        ///--------------------------------------------------------------------------------
        private void SendResponse()
        {
            byte[] oMessageBody;

            lock (m_oSyncObject)
            {
                // The text reply uses the same encoding as receiving; clearing the builder makes
                // HasSendMesage false again.
                byte[] oSendResponseMessage = m_oMessageEncoding.GetBytes(m_oSendMessage.ToString());

                m_oSendMessage.Clear();

                if (m_oSendCommand != null
                    && m_oSendCommand.Length > 0)
                {
                    // FXにコマンドデータだけ送信する仕様に対応
                    try
                    {
                        // Raw command bytes follow the text reply, which already ends in ETX. For
                        // example, a 12-byte reply and 5 command bytes give 17 bytes, with the
                        // command starting at offset 12.
                        oMessageBody = new byte[oSendResponseMessage.Length + m_oSendCommand.LongLength];
                        oSendResponseMessage.CopyTo(oMessageBody, 0);
                        m_oSendCommand.CopyTo(oMessageBody, oSendResponseMessage.Length);
                    }
                    catch (Exception ex)
                    {
                        RootController.IncidentController.OnOccured(EnumIncidentKeys.UnexpectedIncident, ex);
                        // If joining fails, the failure is reported and the text reply is sent
                        // alone.
                        oMessageBody = oSendResponseMessage;
                    }
                }
                else
                {
                    oMessageBody = oSendResponseMessage;
                }
                // Cleared every time, so command bytes go out with one reply only.
                m_oSendCommand = null;
            }

            // The write starts outside the lock; OnWriteCompleted takes the lock when it resets
            // the status.
            BeginWrite(oMessageBody);
        }

        /// <summary>
        /// 受信メッセージをもとに機能クラスを実行する
        /// </summary>
        ///--------------------------------------------------------------------------------
        private void ExecuteFunction()
        {
            string sReceivedMessage;

            lock (m_oSyncObject)
            {
                // 受信メッセージを別変数に移して受信メッセージ持ち機能クラス生成中にロックを必要としない様に修正

                sReceivedMessage = m_sActualReceivedMessage;
                // The frame text is taken and cleared under the lock, so creating and running the
                // function below needs no lock.
                m_sActualReceivedMessage = string.Empty;
            }

            #region 受信メッセージをもとに各処理

            // Every function gets this connection's stop token, which is the controller's shared
            // token.
            FunctionBase oFunction = FunctionBase.Create(
                m_oStopToken,
                sReceivedMessage);

            oFunction.Initialize(RootController);

            try
            {
                // Returning here still runs the finally block, so even a request that could not be
                // understood gets a framed reply carrying its error code.
                if (oFunction.Response.IsFailed)
                {
                    // メッセージの解析に失敗した場合何もしない
                    return;
                }

                // Each type has its own rule about which busy task blocks it. A function of none
                // of these types is not executed but still gets a reply.
                if (oFunction is Output) // Output
                {
                    ExecuteOutput((Output)oFunction);
                }
                else if (oFunction is GetStatus) // GetStatus
                {
                    ExecuteGetStatus((GetStatus)oFunction);
                }
                else if (oFunction is MakeCommand) // MakeCommand
                {
                    ExecuteMakeCommand((MakeCommand)oFunction);
                }
                else if (oFunction is GetCommand) // GetCommand
                {
                    ExecuteGetCommand((GetCommand)oFunction);
                }
            }
            finally
            {
                lock (m_oSyncObject)
                {
                    // The reply is built for every outcome: busy, parse failure, queued or
                    // finished.
                    oFunction.OutputEventLog();

                    //応答メッセージを作成する。
                    m_oSendMessage.Append(Const.STX);
                    // The reply is framed like the request, as STX + text + ETX. With a Task or
                    // the print queue, GetSendMessage reflects the state when the execute method
                    // returned, not the finished job.
                    m_oSendMessage.Append(oFunction.GetSendMessage());
                    m_oSendMessage.Append(Const.ETX);

                    if (oFunction is GetCommand)
                    {
                        // FXにコマンドデータだけ送信する仕様に対応
                        m_oSendCommand = ((GetCommand)oFunction).GetCommandData2();
                    }

                    oFunction.OnGotSendMessage();
                }
            }

            #endregion
        }

        /// <summary>
        /// OutputCommand機能
        /// </summary>
        ///--------------------------------------------------------------------------------
        private void ExecuteOutput(Output oFunction)
        {
            // マルチセッション対応

            lock (m_oSyncObject)
            {
                // Output is refused while either this connection's Output or MakeCommand task is
                // still running; IsThreadAlived then sets AccessModeTimeOut, and the reply carries
                // it.
                if (IsThreadAlived(
                        oFunction,
                        m_oOutputThread,
                        m_oMakeCommandThread))
                {
                    // スレッド中の場合
                    return;
                }

                // Parsing happens only once the function is allowed to run.
                oFunction.ParseReceivedMessage();
                if (oFunction.Response.IsFailed)
                {
                    // 受信メッセージの解析に失敗した場合
                    return;
                }

                if (m_oRootController.ApplicationController.MLWatchSettings.NetworkWatchSettings.IsMultiSessionPrint)
                {
                    // Reaching here means the previous task, if any, has completed, which
                    // Task.Dispose requires; it is then replaced by a new one.
                    if (m_oOutputThread != null)
                    {
                        try
                        {
                            m_oOutputThread.Dispose();
                        }
                        catch
                        {
                            //リソース解放中の例外は発生させない
                        }
                        m_oOutputThread = null;
                    }
                    // The task runs Execute on the thread pool, and ExecuteFunction goes on to
                    // build the reply without waiting for it.
                    m_oOutputThread = new Task(oFunction.Execute);
                    m_oOutputThread.Start();
                }
                else
                {
                    // Without multi-session printing the controller's print queue runs the
                    // function; a full queue sets Busy on the response before the reply is built.
                    m_oOnAddPrintQueue.Invoke(oFunction);
                }
            }
        }

        /// <summary>
        /// GetStatus機能
        /// </summary>
        ///--------------------------------------------------------------------------------
        private void ExecuteGetStatus(GetStatus oFunction)
        {
            // マルチセッション対応

            if (IsThreadAlived(
                    oFunction,
                    m_oMakeCommandThread))
            {
                // スレッド中の場合
                return;
            }

            // GetStatus is blocked only by a running MakeCommand task, so status can be read while
            // this connection's Output task is printing.
            oFunction.ParseReceivedMessage();
            if (oFunction.Response.IsFailed)
            {
                // 受信メッセージの解析に失敗した場合
                return;
            }

            // Runs synchronously on the read callback thread, so the reply waits for it.
            oFunction.Execute();
        }

        /// <summary>
        /// MakeCommand機能
        /// </summary>
        ///--------------------------------------------------------------------------------
        private void ExecuteMakeCommand(MakeCommand oFunction)
        {
            // マルチセッション対応

            lock (m_oSyncObject)
            {
                // Same rule as Output: refused while either task of this connection is running.
                if (IsThreadAlived(
                        oFunction,
                        m_oOutputThread,
                        m_oMakeCommandThread))
                {
                    // スレッド中の場合
                    return;
                }

                oFunction.ParseReceivedMessage();
                if (oFunction.Response.IsFailed)
                {
                    // 受信メッセージの解析に失敗した場合
                    return;
                }

                if (m_oRootController.ApplicationController.MLWatchSettings.NetworkWatchSettings.IsMultiSessionPrint)
                {
                    if (m_oMakeCommandThread != null)
                    {
                        try
                        {
                            m_oMakeCommandThread.Dispose();
                        }
                        catch
                        {
                            //リソース解放中の例外は発生させない
                        }
                        m_oMakeCommandThread = null;
                    }

                    // Started like the Output task; its reply is built before it finishes.
                    m_oMakeCommandThread = new Task(oFunction.Execute);
                    m_oMakeCommandThread.Start();
                }
                else
                {
                    m_oOnAddPrintQueue.Invoke(oFunction);
                }
            }
        }

        /// <summary>
        /// GetCommand機能
        /// </summary>
        ///--------------------------------------------------------------------------------
        private void ExecuteGetCommand(GetCommand oFunction)
        {
            // マルチセッション対応

            if (IsThreadAlived(
                    oFunction,
                    m_oOutputThread))
            {
                // スレッド中の場合
                return;
            }

            // GetCommand is blocked only by a running Output task, the opposite pairing to
            // GetStatus. It runs synchronously, and ExecuteFunction then adds its command bytes to
            // the reply.
            oFunction.ParseReceivedMessage();
            if (oFunction.Response.IsFailed)
            {
                // 受信メッセージの解析に失敗した場合
                return;
            }

            oFunction.Execute();
        }

        ///--------------------------------------------------------------------------------
        /// <summary>
        ///     スレッドが動いている場合はスレッド中エラーを設定する。</summary>
        /// <remarks>
        ///     [用途] </remarks>
        /// <param name="oFunction">
        ///     機能クラス</param>
        /// <param name="oThreads">
        ///     任意のスレッド（配列で指定）</param>
        /// <returns>
        ///     動いている場合はtrue、動いていない場合はfalseを返す。</returns>
        ///--------------------------------------------------------------------------------
        private bool IsThreadAlived(FunctionBase oFunction, params Task[] oThreads)
        {
            // Null tasks and completed ones, including faulted or cancelled ones, do not count as
            // busy. The first running task found sets AccessModeTimeOut; for example, with Output
            // done and MakeCommand running, the result is true.
            lock (m_oSyncObject)
            {
                foreach (Task oThread in oThreads)
                {
                    if (oThread != null && !oThread.IsCompleted)
                    {
                        oFunction.Response.SetCode((int)EnumResponseCode.AccessModeTimeOut);
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// 受信完了イベント
        /// </summary>
        ///--------------------------------------------------------------------------------
        private void OnReadCompleted (IAsyncResult ar)
        {
            try
            {
                // Async callbacks run on a runtime thread rather than the one that set up the
                // handler, so the application culture is set again on each call.
                Thread.CurrentThread.CurrentCulture = RootController.ApplicationController.Culture;
                Thread.CurrentThread.CurrentUICulture = RootController.ApplicationController.UICulture;

                if (m_oNetworkStream == null) // リソースが解放されている場合
                {
                    return;
                }
                int nReceivedLength = m_oNetworkStream.EndRead(ar);
                // A read of zero bytes means the peer closed its side, so the handler reports the
                // disconnect and disposes itself.
                if (nReceivedLength < 1)
                {
                    // 接続解除が検知された場合
                    m_oRootController.IncidentController.OnOccured(
                        EnumIncidentKeys.NetworkWatchSocketDisconnected,
                        m_oSocket.RemoteEndPoint);
                    Dispose();
                    return;
                }

                AnalyzeMessage(nReceivedLength);

                // While the frame is incomplete, another read is posted and this callback ends;
                // the next chunk arrives in a new callback.
                if (!IsReceiveComplete)
                {
                    BeginRead(); // 再帰
                    return;
                }
            }
            catch (System.IO.IOException ex)
            {
                // 受信タイムアウトまたは受信エラーの場合
                Dispose();
                return;
            }
            catch (System.ObjectDisposedException ex)
            {
                // 送信エラーの場合
                Dispose();
                return;
            }
            catch (Exception ex)
            {
                m_oRootController.IncidentController.OnOccured(
                    EnumIncidentKeys.NetworkWatchCommunicationReceiveFailed,
                    ex);
                Dispose();
                return;
            }

            // Reached only with a complete frame. No read is pending now, so nothing more is
            // received until the reply has been written.
            ExecuteFunction();

            if (HasSendMesage)
            {
                // After ExecuteFunction returns normally, the builder holds at least STX and ETX,
                // so a reply is written here.
                SendResponse();
            }
        }

        /// <summary>
        /// 送信完了イベント
        /// </summary>
        ///--------------------------------------------------------------------------------
        private void OnWriteCompleted(IAsyncResult ar)
        {
            try
            {
                Thread.CurrentThread.CurrentCulture = RootController.ApplicationController.Culture;
                Thread.CurrentThread.CurrentUICulture = RootController.ApplicationController.UICulture;
                // EndWrite surfaces any write error, which closes the connection in the same way
                // as a read error.
                m_oNetworkStream.EndWrite(ar);
            }
            catch (System.IO.IOException ex)
            {
                // 受信タイムアウトまたは受信エラーの場合
                Dispose();
                return;
            }
            catch (System.ObjectDisposedException ex)
            {
                // 送信エラーの場合
                Dispose();
                return;
            }
            catch (Exception ex)
            {
                m_oRootController.IncidentController.OnOccured(
                    EnumIncidentKeys.NetworkWatchCommunicationSendFailed,
                    ex);
                Dispose();
                return;
            }
            lock (m_oSyncObject)
            {
                // Back to waiting for the next STX; this is the only place that leaves
                // ReceiveComplete.
                m_eStatus = EnumStatus.ReceiveWait;
            }
            // The next request is read only after the previous reply has been fully written.
            BeginRead();
        }

        #endregion
    }
}
