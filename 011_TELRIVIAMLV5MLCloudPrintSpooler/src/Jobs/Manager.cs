/*
 * Keeps one job-list window per printer device ID, and opens, updates or forgets those windows on
 * request. The device-ID overload of ShowJobWindow finds the printer in the SasClpManager data,
 * waiting for loading if needed, then passes it to the printer overload. That overload creates the
 * window the first time an ID is seen and otherwise restores and activates the stored one. The
 * dictionary is the shared state: IsJobWindowVisible counts its entries, the update and refresh
 * methods act only on visible windows in it, and CloseJobWindow removes an entry so the next show
 * builds a new window.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace TELRIVIA.MLV5.MLCloudPrintSpooler.Jobs
{
    /// <summary>
    /// ジョブ（印刷待ち）機能の管理クラス
    /// </summary>
    public class Manager : Common.CommonManagerBase
    {
        #region 定数・変数定義

        // ジョブ（印刷待ち）を表示するウィンドウ（デバイスIDをKeyに保持する）
        private Dictionary<int, UI.JobsWindow> m_dicJobWindows = new Dictionary<int, UI.JobsWindow>();

        // ジョブ（印刷待ち）一覧ウィンドウのいずれかが表示されているか判定するプロパティ
        public bool IsJobWindowVisible
        {
            get
            {
                // This counts stored entries, not actual visibility, so a hidden window still
                // counts as true until CloseJobWindow removes its ID.
                return this.m_dicJobWindows.Count > 0;
            }
        }

        #endregion

        #region 初期化処理

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Manager() : base()
        {
        }

        /// <summary>
        /// 管理クラスの初期化処理
        /// </summary>
        /// <param name="sError">エラーメッセージ</param>
        /// <returns>true:成功する / false:成功しない</returns>
        public override bool Initialize(out string sError)
        {
            // The out parameter must be assigned before any return; the base call then overwrites
            // it with its own message.
            sError = string.Empty;

            // 親クラスの処理を実施
            if (!base.Initialize(out sError))
            {
                // A base failure is passed up with the base message, because this class has no
                // initialization of its own.
                return false;
            }

            return true;
        }

        #endregion

        #region 処理

        /// <summary>
        /// ジョブ（印刷待ち）一覧ウィンドウを表示する
        /// </summary>
        /// <param name="printer">SasClpDataPrinter(SAS-CLPデータ保持クラス)</param>
        /// <returns>表示 true：開始、false：終了（初期化エラーやその他エラー発生時）</returns>
        public bool ShowJobWindow(Common.CloudPrinter.SasClpDataPrinter printer)
        {
            // A device ID of 0 is rejected here, so 0 never becomes a dictionary key.
            if (printer == null || printer.DeviceId == 0)
            {
                return false;
            }

            // ウィンドウ表示管理用のDictionaryに情報がない場合は枠を作る
            if (!this.m_dicJobWindows.ContainsKey(printer.DeviceId))
            {
                // ジョブ（印刷待ち）一覧ウィンドウの作成
                var jobsWindow = new UI.JobsWindow();
                // SASプリンタ情報を設定する
                jobsWindow.Printer = printer;
                // The window is keyed by device ID, so a later call with another printer object
                // that has the same ID reuses this window, which keeps its first Printer.
                this.m_dicJobWindows.Add(printer.DeviceId, jobsWindow);
            }

            // ウィンドウの表示（既存を表示）
            try
            {
                // ジョブウィンドウを取得
                UI.JobsWindow jobsWindow = this.m_dicJobWindows[printer.DeviceId];
                // 最小化中はウィンドウを戻して前面化する
                if (jobsWindow.WindowState == System.Windows.WindowState.Minimized)
                {
                    // The window is restored before Show and Activate so that a minimized window
                    // comes back to the front instead of staying iconized.
                    jobsWindow.WindowState = System.Windows.WindowState.Normal;
                }

                jobsWindow.Show();
                jobsWindow.Activate();
            }
            catch (Exception ex)
            {
                // Any exception from showing the window is reported and false is returned, but the
                // dictionary entry stays in place.
                Controls.MessageBoxBase.ShowErrorLevelMessage(Common.Windows.StringResource.MessageBoxText.GetShowMainFailed(ex), System.Windows.MessageBoxButton.OK, default, "#AppName#");
                return false;
            }

            return true;
        }

        /// <summary>
        /// ジョブ（印刷待ち）一覧ウィンドウを表示する
        /// </summary>
        /// <param name="nDeviceId">デバイスID</param>
        /// <param name="sPrinterName">プリンタ名(IPアドレスもしくはMACアドレス) エラー時表示用</param>
        /// <returns>表示 true：開始、false：終了（初期化エラーやその他エラー発生時）</returns>
        public bool ShowJobWindow(int nDeviceId, string sPrinterName = null)
        {
            // SAS-CLPアクセス情報を取得
            var clpManager = Common.CloudPrinter.SasClpManager.GetInstance;

            // 指定したデバイスIDのSasClpDataPrinter(SAS-CLPデータ保持クラス)情報
            Common.CloudPrinter.SasClpDataPrinter clpPrinter = null;

            // 表示結果
            bool bResult;

            string sErrorMessage = string.Empty;

            // SasClpDataPrinterにIDで検索する
            clpManager.GetPrintersFromCache();
            // If the cache read did not finish, the method relies on the server access and waits
            // for it to complete.
            if (!clpManager.IsCacheAccessFinish)
            {
                // キャッシュアクセスが終わっていない
                if (clpManager.IsSasAccessFinish)
                {
                    // プリンタクラウドサーバアクセスが終わっている場合は再取得する
                    clpManager.GetPrintersOnlyPrinterList(string.Empty, false, true);
                }

                // プリンタ検索処理100秒待機
                int nCount = 0;
                // The loop polls every 100 ms and gives up after 1000 polls (about 100 s). On
                // timeout it returns false and shows no message, even when sPrinterName is given.
                while (!clpManager.IsSasAccessFinish)
                {
                    System.Threading.Thread.Sleep(100);
                    nCount++;
                    if (nCount >= 1000)
                    {
                        return false;
                    }
                }
            }

            // キャッシュからプリンタ情報を取得
            if (clpManager.Data.Printers != null && clpManager.Data.Printers.Count > 0)
            {
                // The first printer whose DeviceId matches is used, and any later duplicates are
                // ignored.
                foreach (var printer in clpManager.Data.Printers)
                {
                    if (printer.DeviceId.Equals(nDeviceId))
                    {
                        clpPrinter = printer;
                        break;
                    }
                }
            }

            // 指定したデバイスID情報が取得できていたら表示
            bResult = clpPrinter != null &&
                this.ShowJobWindow(clpPrinter);

            // Error messages are shown only when a printer name is passed, so callers that pass
            // null get a silent false.
            if (!bResult && !string.IsNullOrEmpty(sPrinterName))
            {
                // 表示時アクセスエラー時
                Exception exAccess = clpManager.GetSasAccessException;
                if (exAccess != null)
                {
                    // The status comes from the ErrorResponse of a SasException or the HTTP
                    // response of a WebException, and stays 0 otherwise. For example, 503 selects
                    // the server message plus the status, 404 selects the unauthenticated message,
                    // and 0 falls to the network message.
                    int nStatus = 0;
                    if (exAccess is Common.Transfer.Sas.SasException ex)
                    {
                        nStatus = (ex.ErrorResponse != null) ? ex.ErrorResponse.Status : nStatus;
                    }
                    else if (exAccess is System.Net.WebException exWeb)
                    {
                        nStatus = (exWeb.Response is System.Net.HttpWebResponse web) ? (int)web.StatusCode : nStatus;
                    }

                    // SATOSAS.BasicErrorに設定されているステータスコードがあったりする
                    if (nStatus >= 500)
                    {
                        // サーバ未起動
                        sErrorMessage = MLCloudPrintSpooler.Manager.App.GetString("MessageBoxText.E_UnconnectedServer") + MLCloudPrintSpooler.Manager.App.GetString("MessageBoxText.E_HttpStatus", nStatus);
                    }
                    else if (nStatus >= 400)
                    {
                        // プリンタ未検出
                        sErrorMessage = MLCloudPrintSpooler.Manager.App.GetString("MessageBoxText.E_Unauthenticated") + MLCloudPrintSpooler.Manager.App.GetString("MessageBoxText.E_HttpStatus", nStatus);
                    }
                    else
                    {
                        // ネットワーク系でエラー発生時
                        sErrorMessage = MLCloudPrintSpooler.Manager.App.GetString("MessageBoxText.E_UnconnectedNetwork");
                    }
                }
                else
                {
                    // ネットワークエラーでは無い場合はプリンタ検出処理が失敗
                    sErrorMessage = MLCloudPrintSpooler.Manager.App.GetString("MessageBoxText.E_PrinterNotFound", sPrinterName);
                }

                if (!string.IsNullOrEmpty(sErrorMessage))
                {
                    Controls.MessageBoxBase.ShowErrorLevelMessage(sErrorMessage, System.Windows.MessageBoxButton.OK, default, MLCloudPrintSpooler.Manager.App.GetString("Context.AppName"));
                }
            }

            return bResult;
        }

        /// <summary>
        /// 表示している全てのジョブ（印刷待ち）一覧ウィンドウの全コマンドの使用可能状態を更新する
        /// </summary>
        public void UpdateJobWindowAllCommandCanExecute()
        {
            // Only visible windows whose DataContext is a JobsWindowModel have their command
            // availability re-evaluated; null and hidden entries are skipped.
            foreach (var jobWindow in this.m_dicJobWindows.Values)
            {
                if (jobWindow == null)
                {
                    continue; ;
                }

                if (jobWindow.IsVisible)
                {
                    if (jobWindow.DataContext is UI.JobsWindowModel jobsWindowModel)
                    {
                        jobsWindowModel.AllCommandCanExecute();
                    }
                }
            }
        }

        /// <summary>
        /// 表示しているジョブ（印刷待ち）一覧ウィンドウを更新する
        /// </summary>
        public void RefreshJobWindow()
        {
            foreach (var jobWindow in this.m_dicJobWindows.Values)
            {
                if (jobWindow == null)
                {
                    continue;
                }

                if (jobWindow.IsVisible)
                {
                    // Only visible windows reload their job list; hidden entries stay in the
                    // dictionary without being refreshed.
                    jobWindow.RefreshJobs(true);
                }
            }
        }

        /// <summary>
        /// ジョブ（印刷待ち）一覧ウィンドウをDictionaryから削除する
        /// </summary>
        /// <param name="nTargetId">削除対象のデバイスID</param>
        public void CloseJobWindow(int nTargetId)
        {
            // This only forgets the window and does not close it; an ID that is not stored is
            // ignored.
            if (this.m_dicJobWindows.ContainsKey(nTargetId))
            {
                this.m_dicJobWindows.Remove(nTargetId);
            }
        }

        #endregion
    }
}
