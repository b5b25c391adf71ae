/*
 * Wraps each SAS cloud printer operation of the inherited access object in a blocking call bounded
 * by a timeout. Each public request method creates its own CancellationTokenSource, starts a
 * private async worker that runs the synchronous access call on a thread-pool task, and hands that
 * task to CheckClpTimeout, which waits up to Timeout milliseconds. The worker stores the response
 * in the matching property of the inherited data object, or null if the wait has already given up,
 * and catches every exception itself. CheckClpTimeout then throws a TimeoutException on expiry, or
 * rethrows the exception exposed by the inherited GetSasAccessException, so callers read results
 * from the data object only after a method returns normally.
 */
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Transfer.Sas;
using TELRIVIA.MLV5.Common.Transfer.SasClp;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace TELRIVIA.MLV5.Common.CloudPrinter
{
    /// <summary>
    /// SASクラウドプリンタインターフェース操作メインクラス
    /// </summary>
    /// <see cref="TELRIVIA.MLV5.Common.CloudPrinter.SasClpData"/>
    /// <see cref="TELRIVIA.MLV5.Common.HttpAccess.SasClpAccess"/>
    public class SasClpController : SasClpManager
    {
        /// <summary>
        /// Single shared instance, created on the first read of GetInstance and returned on every
        /// later read.
        /// </summary>
        private static SasClpController _instance;

        /// <summary>
        /// Wait limit in milliseconds for CheckClpTimeout; the default of 10000 lets an access call
        /// run 10 seconds before a TimeoutException is thrown, so a call needing 12 seconds fails
        /// after 10.
        /// </summary>
        private int _nTimeout = 10000;

        /// <summary>
        /// Private so that instances come only from GetInstance.
        /// </summary>
        private SasClpController() { }

        /// <summary>
        /// SasCplControllerインスタンス
        /// </summary>
        public static SasClpController GetInstance
        {
            get
            {
                // Only the first access creates the object; every later access returns that same
                // object.
                if (_instance == null)
                {
                    _instance = new SasClpController();
                }
                return _instance;
            }
        }

        #region ◇パブリック変数

        /// <summary>
        /// タイムアウト指定
        /// </summary>
        public int Timeout
        {
            get { return _nTimeout; }
            // Read on each call by CheckClpTimeout, so a new value applies from the next request;
            // it is passed straight to Task.Wait, where -1 waits without limit and any other
            // negative value throws ArgumentOutOfRangeException.
            set { _nTimeout = value; }
        }
        #endregion
        
        #region ◇パブリック関数

        /// <summary>
        /// Registers a print request and blocks until it completes or Timeout elapses; the result
        /// is left in the data object's PrintRequestResponse, and failure is reported by a thrown
        /// TimeoutException or the recorded access exception rather than a return value.
        /// </summary>
        public void PrintRequest(string threadId, int saveFile, int deviceId, string documentName, bool bClearSession = false)
        {
            // A fresh source per call, so cancelling it after one timeout never affects another
            // request.
            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
            CancellationToken cancellationToken = cancellationTokenSource.Token;
            Task task = SasPrintRequestAsync(threadId, saveFile, deviceId, documentName, bClearSession, cancellationToken);
            // Must follow the task start, since CheckClpTimeout only waits on work that is already
            // running.
            CheckClpTimeout(task, cancellationTokenSource);
        }

        /// <summary>
        /// Same blocking pattern as PrintRequest; the result goes to UploadCompleteResponse.
        /// </summary>
        public void UploadCompleteRequest(string threadId, int printReqId, List<UploadCompleteResponseFileInfo> fileInfos, bool bClearSession = false)
        {
            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
            CancellationToken cancellationToken = cancellationTokenSource.Token;
            Task task = SasUploadCompleteRequestAsync(threadId, printReqId, fileInfos, bClearSession, cancellationToken);
            CheckClpTimeout(task, cancellationTokenSource);
        }

        /// <summary>
        /// Same blocking pattern; the result goes to PrintRequestCompleteResponse.
        /// </summary>
        public void PrintRequestComplete(string threadId, int printReqId, int fileCount, bool bClearSession = false)
        {
            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
            CancellationToken cancellationToken = cancellationTokenSource.Token;
            Task task = SasPrintRequestCompleteAsync(threadId, printReqId, fileCount, bClearSession, cancellationToken);
            CheckClpTimeout(task, cancellationTokenSource);
        }

        /// <summary>
        /// Same blocking pattern; the result goes to PrintResumeResponse.
        /// </summary>
        public void PrintResume(string threadId, int deviceId, bool bClearSession = false)
        { 
            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
            CancellationToken cancellationToken = cancellationTokenSource.Token;
            Task task = SasPrintResumeAsync(threadId, deviceId, bClearSession, cancellationToken);
            CheckClpTimeout(task, cancellationTokenSource);
        }

        /// <summary>
        /// Same blocking pattern; the result goes to PrintPauseResponse.
        /// </summary>
        public void PrintPause(string threadId, int deviceId, bool bClearSession = false)
        {
            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
            CancellationToken cancellationToken = cancellationTokenSource.Token;
            Task task = SasPrintPauseAsync(threadId, deviceId, bClearSession, cancellationToken);
            CheckClpTimeout(task, cancellationTokenSource);
        }

        /// <summary>
        /// Same blocking pattern; the result goes to PrintCancelResponse.
        /// </summary>
        public void PrintCancel(string threadId, int printReqId, bool bClearSession = false)
        {
            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
            CancellationToken cancellationToken = cancellationTokenSource.Token;
            Task task = SasPrintCancelAsync(threadId, printReqId, bClearSession, cancellationToken);
            CheckClpTimeout(task, cancellationTokenSource);
        }

        /// <summary>
        /// Same blocking pattern; the raw HTTP response goes to UploadFileResponse.
        /// </summary>
        public void UploadFile(string threadId, string directoryUrl, string filePath, bool bClearSession = false)
        {
            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
            CancellationToken cancellationToken = cancellationTokenSource.Token;
            Task task = SasUploadFileAsync(threadId, directoryUrl, filePath, bClearSession, cancellationToken);
            CheckClpTimeout(task, cancellationTokenSource);
        }

        /// <summary>
        /// クラウドプリンタサービス(SAS)に関する通信設定を登録します。
        /// </summary>
        /// <param name="oSASConnectionSettings"></param>
        /// <param name="oProxyInfoSettings"></param>
        public void SetTransferSettings(SASConnectionSettings oSASConnectionSettings, ProxyInfoSettings oProxyInfoSettings)
        {
            // Calls the access object directly on the caller's thread, without the task and
            // timeout used by the request methods.
            this._access.SetTransferSettings(oSASConnectionSettings, oProxyInfoSettings);
        }
        #endregion

        #region ◇プライベート関数

        /// <summary>
        /// Runs the synchronous access call on the thread pool so that CheckClpTimeout can stop
        /// waiting for it. The token passed to Task.Run only keeps the work from starting if it is
        /// already cancelled; afterwards it decides whether the response is kept, and it never
        /// interrupts the access call itself.
        /// </summary>
        private async Task SasPrintRequestAsync(string threadId, int saveFile, int deviceId, string documentName, bool bClearSession, CancellationToken cancellationToken)
        {
            // ConfigureAwait(false) keeps the continuation off the caller's synchronization
            // context; because the caller blocks in Task.Wait, resuming on that context could
            // deadlock a UI thread.
            await Task.Run(() =>
            {
                try
                {
                    // Any exception from this call is caught below, so the task still completes
                    // normally and the stored property is not assigned by this call; the failure
                    // reaches the caller only through GetSasAccessException in CheckClpTimeout.
                    PrintRequestResponse responce = this._access.PrintRequest(threadId, saveFile, deviceId, documentName, bClearSession);
                    // True once CheckClpTimeout has given up; the late response is then discarded
                    // and null stored, so a caller that already got a TimeoutException never finds
                    // a result from that request.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        this._data.PrintRequestResponse = null;
                    }
                    else
                    {
                        this._data.PrintRequestResponse = responce;
                    }
                }
                catch { }
                finally { }
            }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Same pattern as SasPrintRequestAsync, storing into UploadCompleteResponse.
        /// </summary>
        private async Task SasUploadCompleteRequestAsync(string threadId, int printReqId, List<UploadCompleteResponseFileInfo> fileInfos, bool bClearSession, CancellationToken cancellationToken)
        {
            await Task.Run(() =>
            {
                try
                {
                    UploadCompleteResponse responce = this._access.UploadCompleteRequest(threadId, printReqId, fileInfos, bClearSession);
                    if (cancellationToken.IsCancellationRequested)
                    {
                        this._data.UploadCompleteResponse = null;
                    }
                    else
                    {
                        this._data.UploadCompleteResponse = responce;
                    }
                }
                catch { }
                finally { }
            }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Same pattern as SasPrintRequestAsync, storing into PrintRequestCompleteResponse.
        /// </summary>
        private async Task SasPrintRequestCompleteAsync(string threadId, int printReqId, int fileCount, bool bClearSession, CancellationToken cancellationToken)
        {
            await Task.Run(() =>
            {
                try
                {
                    PrintRequestCompleteResponse responce = this._access.PrintRequestComplete(threadId, printReqId, fileCount, bClearSession);
                    if (cancellationToken.IsCancellationRequested)
                    {
                        this._data.PrintRequestCompleteResponse = null;
                    }
                    else
                    {
                        this._data.PrintRequestCompleteResponse = responce;
                    }
                }
                catch { }
                finally { }
            }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Same pattern as SasPrintRequestAsync, storing into PrintPauseResponse.
        /// </summary>
        private async Task SasPrintPauseAsync(string threadId, int deviceId, bool bClearSession, CancellationToken cancellationToken)
        {
            await Task.Run(() =>
            {
                try
                {
                    PrintPauseResponse  responce = this._access.PrintPause(threadId, deviceId, bClearSession);
                    if (cancellationToken.IsCancellationRequested)
                    {
                        this._data.PrintPauseResponse = null;
                    }
                    else
                    {
                        this._data.PrintPauseResponse= responce;
                    }
                }
                catch { }
                finally { }
            }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Same pattern as SasPrintRequestAsync, storing into PrintResumeResponse.
        /// </summary>
        private async Task SasPrintResumeAsync(string threadId, int deviceId, bool bClearSession, CancellationToken cancellationToken)
        {
            await Task.Run(() =>
            {
                try
                {
                    PrintResumeResponse responce = this._access.PrintResume(threadId, deviceId, bClearSession);
                    if (cancellationToken.IsCancellationRequested)
                    {
                        this._data.PrintResumeResponse = null;
                    }
                    else
                    {
                        this._data.PrintResumeResponse = responce;
                    }
                }
                catch { }
                finally { }
            }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Same pattern as SasPrintRequestAsync, storing into PrintCancelResponse.
        /// </summary>
        private async Task SasPrintCancelAsync(string threadId, int printReqId, bool bClearSession, CancellationToken cancellationToken)
        {
            await Task.Run(() =>
            {
                try
                {
                    PrintCancelResponse responce = this._access.PrintCancel(threadId, printReqId, bClearSession);
                    if (cancellationToken.IsCancellationRequested)
                    {
                        this._data.PrintCancelResponse = null;
                    }
                    else
                    {
                        this._data.PrintCancelResponse = responce;
                    }
                }
                catch { }
                finally { }
            }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Same pattern as SasPrintRequestAsync, storing the HttpWebResponse as returned into
        /// UploadFileResponse.
        /// </summary>
        private async Task SasUploadFileAsync(string threadId, string directoryUrl, string filePath, bool bClearSession, CancellationToken cancellationToken)
        {
            await Task.Run(() =>
            {
                try
                {
                    HttpWebResponse responce = this._access.UploadFile(threadId, directoryUrl, filePath, bClearSession);
                    if (cancellationToken.IsCancellationRequested)
                    {
                        this._data.UploadFileResponse = null;
                    }
                    else
                    {
                        this._data.UploadFileResponse = responce;
                    }
                }
                catch { }
                finally { }
            }, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Same pattern, but hands the response back to the caller instead of storing it; the
        /// result stays null when the access call throws or finishes after the token was cancelled.
        /// </summary>
        private async Task<AuthenticateResponse> AuthenticateAsync(string threadId, bool bForceSASAuthentication, CancellationToken cancellationToken)
        {
            AuthenticateResponse oAuthenticateResponse = null;
            await Task.Run(() =>
            {
                try
                {
                    oAuthenticateResponse = this._access.Authenticate(threadId, false);
                    if (cancellationToken.IsCancellationRequested)
                    {
                        oAuthenticateResponse = null;
                    }
                }
                catch { }
                finally { }
            }, cancellationToken).ConfigureAwait(false);
            return oAuthenticateResponse;
        }

        /// <summary>
        /// Waits on the worker task for up to Timeout milliseconds and turns the outcome into
        /// exceptions; it returns normally only when the task finished in time and no access
        /// exception is recorded.
        /// </summary>
        private void CheckClpTimeout(Task oTask, CancellationTokenSource cancellationTokenSource)
        {
            bool judgment = oTask.Wait(this._nTimeout);
            if (judgment == false)
            {
                // Marks the token so the still-running worker stores null instead of its response;
                // the access call itself keeps running in the background.
                cancellationTokenSource?.Cancel();
                // Thrown before the access exception is checked, so on expiry any recorded access
                // error goes unreported.
                throw new System.TimeoutException("SAS CONNECT TIMEOUT");
            }

            // GetSasAccessException is inherited from the base class; when set it takes precedence
            // over the task's own exception.
            if (GetSasAccessException != null)
            {
                // The SasException and WebException checks and the final throw all rethrow the
                // same object; only the static type at each throw differs.
                SasException oSasEx = GetSasAccessException as SasException;
                if (oSasEx != null)
                {
                    throw oSasEx;
                }

                WebException oWebEx = GetSasAccessException as WebException;
                if (oWebEx != null)
                {
                    throw oWebEx;
                }

                throw GetSasAccessException;
            }
            else if (oTask.Exception != null)
            {
                // Reached only when no access exception is recorded; Task.Exception is an
                // AggregateException wrapping the task's failures.
                throw oTask.Exception;
            }
        }
        #endregion
    }
}
