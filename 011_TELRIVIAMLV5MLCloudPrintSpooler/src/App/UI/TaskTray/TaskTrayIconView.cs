/*
 * Keeps a system-tray icon whose context menu has one entry per printer device with print data
 * registered through this view, and prunes that menu against the server every 20 seconds.
 * SetNewPrinterMenu registers the data with Manager.App, adds or renames the device's entry,
 * rebuilds the menu and recreates the NotifyIcon. The timer's Tick runs RefreshTaskTray, which
 * asks SasClpManager for printers and jobs and drops devices whose jobs are gone. m_bTaskRunning
 * marks a refresh in progress: ticks skip while it is set and SetNewPrinterMenu waits for it to
 * clear. When the last entry goes, the icon is removed and the application may shut down.
 */
using TELRIVIA.MLV5.Common.CloudPrinter;
using TELRIVIA.MLV5.Common.CloudPrinter.Data;
using TELRIVIA.MLV5.Common.MLFileManager.IO;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Forms;

namespace TELRIVIA.MLV5.MLCloudPrintSpooler.App.UI.TaskTray
{
    using Manager = TELRIVIA.MLV5.MLCloudPrintSpooler.Manager;

    public class TaskTrayIconView
    {
        #region 変数

        private NotifyIcon m_oAppIcon;
        private Icon m_oIconImage;

        private ContextMenuStrip m_oPrinterMenu;

        /// <summary>
        /// Maps a device id to its menu item and the click handler that opens that device's job
        /// window. The handler is kept so that a double-click on the icon can invoke every entry's
        /// handler.
        /// </summary>
        private Dictionary<int, (ToolStripItem, EventHandler)> m_dicMenuItems = new Dictionary<int, (ToolStripItem, EventHandler)>();
        /// <summary>
        /// Fixed items shown after the printers under a separator, keyed by their display text so
        /// each is added once.
        /// </summary>
        private Dictionary<string, (ToolStripItem, EventHandler)> m_dicBottomApplicationMenuItems = new Dictionary<string, (ToolStripItem, EventHandler)>();

        /// <summary>
        /// Each method that changes the menu stops this timer first and restarts it afterwards, so
        /// no refresh tick runs in the middle of a menu change on the dispatcher thread.
        /// </summary>
        private DispatcherTimer _timerPeriodicUpdate;
        /// <summary>
        /// Set for the whole of RefreshTaskTray, including its awaits, and cleared on every exit
        /// path that returns normally.
        /// </summary>
        private bool m_bTaskRunning = false;
        /// <summary>
        /// Thread id passed to each SasClpManager request from this view: the prefix followed by
        /// GetSasThreadIdRandomCharacter(18), built once per instance.
        /// </summary>
        private string _ThreadId = (Manager.App.GetSasThreadIDPrefix() + MLV5.Common.App.ManagerBase.GetSasThreadIdRandomCharacter(18));
        #endregion
        public TaskTrayIconView()
        {
            // The icon comes from a relative application resource, which must exist:
            // GetResourceStream returns null when it is not found.
            Stream oStream = System.Windows.Application.GetResourceStream(new Uri("Images\\App\\MLCloudPrintSpooler.ico", UriKind.Relative)).Stream;
            m_oIconImage = new Icon(oStream);

            // 定期
            this._timerPeriodicUpdate = new DispatcherTimer();
            this._timerPeriodicUpdate.Interval = new TimeSpan(0, 0, 20); // 20秒
            // The timer is only created here; ViewNewIcon starts it, so no refresh runs before the
            // first icon is shown.
            this._timerPeriodicUpdate.Tick += this.TimerProc_PeriodicUpdate;
        }
        public bool IsVisible
        {
            get
            {
                // True while a NotifyIcon object is held; DeleteIcon disposes it and sets the
                // field to null.
                return (m_oAppIcon != null);
            }
        }
        public void ViewNewIcon()
        {
            // Stop followed by the Start at the end resets the timer, so the next refresh comes a
            // full 20 seconds after the icon is recreated.
            if ((this._timerPeriodicUpdate != null) && this._timerPeriodicUpdate.IsEnabled)
            {
                this._timerPeriodicUpdate.Stop();
            }

            // Callers use DeleteIcon first so the earlier NotifyIcon is disposed, and must rebuild
            // m_oPrinterMenu before this, since the current menu object is attached here.
            this.m_oAppIcon = new NotifyIcon()
            {
                Visible = true,
                Icon = m_oIconImage,
                Text = MLV5.MLCloudPrintSpooler.Manager.App.GetString("Context.AppName"),
                ContextMenuStrip = m_oPrinterMenu
            };
            this.m_oAppIcon.MouseDoubleClick += Icon_DoubleClick;

            this._timerPeriodicUpdate.Start();
        }

        /// <summary>
        /// プリンタメニューの追加
        /// </summary>
        /// <param name="tasktrayPrintData">タスクトレイプリントデータ</param>
        public void SetNewPrinterMenu(TasktrayPrintData tasktrayPrintData)
        {
            try
            {
                if ((this._timerPeriodicUpdate != null) && this._timerPeriodicUpdate.IsEnabled)
                {
                    this._timerPeriodicUpdate.Stop();
                }

                // A null argument returns without changes, but the finally block still restarts
                // the timer.
                if (tasktrayPrintData == null)
                {
                    return;
                }
                // The data is registered with Manager.App before the menu changes, so the next
                // RefreshTaskTray compares it against the server's jobs.
                Manager.App.AddTasktrayPrintData(tasktrayPrintData);
                // m_dicMenuItems is null after DeleteIcon(true); a fresh menu and dictionary are
                // started in that case.
                if ((m_oPrinterMenu == null) || (m_dicMenuItems == null))
                {
                    m_oPrinterMenu = new ContextMenuStrip();
                    m_dicMenuItems = new Dictionary<int, (ToolStripItem, EventHandler)>();
                }

                // This waits in one-second steps until the refresh finishes. Each step keeps
                // processing dispatcher work, so the RefreshTaskTray continuations can still run
                // when this loop is on the same thread.
                while (m_bTaskRunning == true)
                {
                    DispatcherFrame oWaitFrame = new DispatcherFrame();
                    // Constructing a DispatcherTimer with a callback starts it at once. Stopping
                    // it after PushFrame returns keeps it from firing again into a finished frame.
                    DispatcherTimer oWaitTimer = new DispatcherTimer(new TimeSpan(0, 0, 1), DispatcherPriority.Background, (oS, oE) => { oWaitFrame.Continue = false; }, Dispatcher.CurrentDispatcher);
                    Dispatcher.PushFrame(oWaitFrame);
                    oWaitTimer.Stop();
                }

                // Same device and same account name: nothing changes, and the return still passes
                // through finally. Different name: the old entry leaves the dictionary and a new
                // item with the new name is added below.
                if (m_dicMenuItems.ContainsKey(tasktrayPrintData.DeviceId))
                {
                    int nDeleteKey = -1;
                    foreach (KeyValuePair<int, (ToolStripItem, EventHandler)> oItem in m_dicMenuItems)
                    {
                        if (oItem.Key == tasktrayPrintData.DeviceId)
                        {
                            // string.Equals here is an ordinal, case-sensitive comparison of the
                            // new account name with the existing item's text.
                            if (tasktrayPrintData.AccountName.Equals(oItem.Value.Item1.Text))
                            {
                                //アカウント名が同じ場合は何もしない
                                return;
                            }
                            else
                            {
                                //アカウント名が異なる場合はアカウント名を変更
                                nDeleteKey = tasktrayPrintData.DeviceId;

                                break;
                            }
                        }
                    }

                    if (nDeleteKey != -1)
                    {
                        m_dicMenuItems.Remove(nDeleteKey);
                    }

                    //Workリストのプリンタ情報からアカウント名を取得して
                    //タスクトレイプリント(電文)リストのプリンタ情報もアカウント名を変更
                    Manager.App.ChangeAccountNameTasktrayPrintData(tasktrayPrintData);
                }

                var sAccountName = tasktrayPrintData.AccountName;
                EventHandler oEH = (object sender, EventArgs e) =>
                {
                    Manager.Job.ShowJobWindow(tasktrayPrintData.DeviceId, null);
                };
                ToolStripItem oTsi = m_oPrinterMenu.Items.Add(sAccountName, null, oEH);

                // Add cannot hit a duplicate key: an existing key either returned above or was
                // removed.
                m_dicMenuItems.Add(tasktrayPrintData.DeviceId, (oTsi, oEH));

                string sShowPrinters = MLV5.MLCloudPrintSpooler.Manager.App.GetString("Context.ShowPrinters");
                // The show-printers item is added once for this view's lifetime, keyed by its
                // localized text; an empty or null text skips it.
                if (!string.IsNullOrEmpty(sShowPrinters) && !m_dicBottomApplicationMenuItems.ContainsKey(sShowPrinters))
                {
                    EventHandler oShowMainEH = (object sender, EventArgs e) =>
                    {
                        Manager.Window.ShowMain();

                        //* 表示する場所がないのでスレッドIDを作る必要ないが
                        //* 前のやり方と同じようにスレッドIDを作る
                        string _threadId = (Manager.App.GetSasThreadIDPrefix() + Manager.App.SasThreadIDCharacter);
                        Manager.Window.Main.RefreshPrinters("sThreadId", false);
                    };
                    ToolStripItem oShowMainTsi = m_oPrinterMenu.Items.Add(sShowPrinters, null, oShowMainEH);

                    m_dicBottomApplicationMenuItems.Add(sShowPrinters, (oShowMainTsi, oShowMainEH));
                }

                if (m_dicMenuItems.Count > 0)
                {
                    // Rebuilding from the dictionaries drops the replaced item of a renamed device
                    // and moves the fixed items after all printers.
                    UpdatePrinterMenu();
                }

                // The icon is removed and recreated so that the new NotifyIcon carries the rebuilt
                // menu.
                if (IsVisible)
                {
                    DeleteIcon(false);
                }
                ViewNewIcon();
            }
            finally
            {
                // This runs on every exit, including the early returns and exceptions, so the
                // timer never stays stopped after this method.
                if ((this._timerPeriodicUpdate != null) && !this._timerPeriodicUpdate.IsEnabled)
                {
                    this._timerPeriodicUpdate.Start();
                }
            }
        }

        /// <summary>
        /// タスクトレイアイコンを削除する
        /// </summary>
        /// <param name="bExitView">true:表示終了</param>
        public void DeleteIcon(bool bExitView = false)
        {
            // This also ends periodic refresh until ViewNewIcon starts the timer again.
            if (this._timerPeriodicUpdate != null)
            {
                this._timerPeriodicUpdate.Stop();
            }

            if (this.m_oAppIcon != null)
            {
                this.m_oAppIcon.Dispose();
                this.m_oAppIcon = null;
            }

            if (bExitView == true)
            {
                // With the dictionary set to null, the next SetNewPrinterMenu starts a new menu.
                this.m_dicMenuItems = null;

                if (!Manager.Window.IsMainVisible &&
                    !Manager.Job.IsJobWindowVisible &&
                    !Manager.App.TaskTrayIcon.IsVisible)
                {
                    //表示されているものがない場合はアプリを終了する
                    System.Windows.Application.Current.Shutdown();
                }
            }
        }

        /// <summary>
        /// プリンタメニューの削除
        /// </summary>
        /// <returns>true:アイコン削除 false:アイコン削除しない</returns>
        private bool DeletePrinterMenu(List<int> _listDeleteKeys)
        {
            try
            {
                if ((this._timerPeriodicUpdate != null) && this._timerPeriodicUpdate.IsEnabled)
                {
                    this._timerPeriodicUpdate.Stop();
                }

                // DeletePrinterMenu returns true when no entries remain, leaving the icon in place
                // and the timer stopped for the caller to end the view. Otherwise it rebuilds the
                // menu and icon and returns false.
                foreach (int nDeleteKey in _listDeleteKeys)
                {
                    this.m_dicMenuItems.Remove(nDeleteKey);
                }

                if (m_dicMenuItems.Count > 0)
                {
                    UpdatePrinterMenu();
                    DeleteIcon(false);
                    ViewNewIcon();

                    return false;
                }
                else
                {
                    //m_dicMenuItems.Countが0以下はプリンタメニューなしで呼び出し元でtrueになる
                    return true;
                }
            }
            finally
            {
                // The timer restarts only while entries remain; with an empty menu it stays
                // stopped.
                if ((m_dicMenuItems.Count > 0) && (this._timerPeriodicUpdate != null) && !this._timerPeriodicUpdate.IsEnabled)
                {
                    this._timerPeriodicUpdate.Start();
                }
            }
        }


        /// <summary>
        /// プリンタメニューの作成
        /// </summary>
        private void UpdatePrinterMenu()
        {
            // A new ContextMenuStrip is built on every call: printer items in dictionary
            // enumeration order, then a separator and the fixed items if there are any.
            this.m_oPrinterMenu = new ContextMenuStrip();

            foreach ((ToolStripItem, EventHandler) val in m_dicMenuItems.Values)
            {
                m_oPrinterMenu.Items.Add(val.Item1);
            }

            if (m_dicBottomApplicationMenuItems.Values.Count > 0)
            {
                // ToolStripItemCollection.Add treats the text "-" as a separator.
                m_oPrinterMenu.Items.Add("-");
                foreach ((ToolStripItem, EventHandler) val in m_dicBottomApplicationMenuItems.Values)
                {
                    m_oPrinterMenu.Items.Add(val.Item1);
                }
            }
        }

        /// <summary>
        /// タスクトレイのアイコンをダブルクリック
        /// </summary>
        private void Icon_DoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Only a left-button double-click acts, and it opens the job window for each listed
            // device in turn.
            if (e.Button == MouseButtons.Left)
            {
                foreach ((ToolStripItem, EventHandler) val in m_dicMenuItems.Values)
                {
                    val.Item2.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// タイマー定周期処理
        /// </summary>
        /// <param name="sender">タイマー</param>
        /// <param name="e">イベント</param>
        private async void TimerProc_PeriodicUpdate(Object sender, EventArgs e)
        {
            // A tick that arrives while a refresh is still awaiting is skipped rather than queued.
            if (m_bTaskRunning == false)
            {
                await RefreshTaskTray();
            }
        }

        private async Task RefreshTaskTray()
        {
            bool bExitView = false;
            // Set before the first await, so ticks and SetNewPrinterMenu see the refresh as
            // running from the start.
            m_bTaskRunning = true;

            // An empty menu ends the view at once without contacting the server.
            if (m_dicMenuItems.Keys.Count < 1)
            {
                // メニューのプリンタがなくなったので終了
                bExitView = true;
            }
            else
            {
                //サーバーからプリンターを取得する予約は出来るだけ取っておきたい

                // プリンタリストの取得
                SasClpManager sasMan = SasClpManager.GetInstance;
                // The cached printer list is tried first; a server request is made only when the
                // cache access did not finish.
                sasMan.GetPrintersFromCache();
                if (!sasMan.IsCacheAccessFinish)
                {
                    sasMan.GetPrintersOnlyPrinterList(_ThreadId, true, false);

                    // Polls once per second. On the 181st unfinished poll (about three minutes)
                    // this refresh is abandoned with the menu unchanged, and the next tick tries
                    // again.
                    int nTimeOutCnt = 0;
                    while (!sasMan.IsSasPrinterListAccessFinish)
                    {
                        await Task.Delay(1000);

                        nTimeOutCnt++;
                        if (nTimeOutCnt > 180)
                        {
                            m_bTaskRunning = false;

                            return;
                        }
                    }

                    // A reported access error also ends this refresh with the menu unchanged.
                    if (sasMan.GetSasAccessException != null)
                    {
                        m_bTaskRunning = false;

                        return;
                    }
                }

                // メニュープリンタにない場合は削除する為の変数
                var _listDeleteKeys = new List<int>();

                // Each menu device is matched against the server's printers; a device absent from
                // that list is not added to the delete list and stays in the menu.
                foreach (int _menuDeviceId in m_dicMenuItems.Keys)
                {
                    foreach (SasClpDataPrinter _printer in sasMan.Data.Printers)
                    {
                        if (_printer.DeviceId == _menuDeviceId)
                        {
                            //サーバーからプリンターに予約されたジョブの一覧を取得する

                            sasMan.GetPrinterJobs(_ThreadId, _menuDeviceId, false);

                            // The job request times out after 61 unfinished one-second polls. A
                            // timeout or an error abandons the whole refresh, so devices already
                            // marked in this round are not removed.
                            int nTimeOutCnt = 0;
                            while (!sasMan.SasJobAccessFinish(_menuDeviceId))
                            {
                                await Task.Delay(1000);

                                nTimeOutCnt++;
                                if (nTimeOutCnt > 60)
                                {
                                    m_bTaskRunning = false;

                                    return;
                                }
                            }

                            if (sasMan.GetSasAccessException != null)
                            {
                                m_bTaskRunning = false;

                                return;
                            }

                            bool bDelete = false;
                            List<TasktrayPrintData> lstDeleteData = new List<TasktrayPrintData>();

                            // With jobs on the server, tray data for this device and printer name
                            // is checked against the jobs' request ids. Example: device 3 has tray
                            // ReqIds 10 and 11 and the server holds only job 11: entry 10 is
                            // removed, and 11 keeps device 3 in the menu.
                            if (_printer.Jobs.Count > 0)
                            {
                                if (Manager.App.LstTasktrayPrintData.Count > 0)
                                {
                                    //サーバーのデータとタスクトレイデータと比較する
                                    //タスクトレイにいるがサーバーにいないデータがあれば削除する
                                    foreach (TasktrayPrintData tasktrayPrintData in Manager.App.LstTasktrayPrintData)
                                    {
                                        bool bExist = false; //サーバー上に存在するかのフラグ
                                        //デバイスIDとアカウント名が同一のプリンターがあればチェック対象とする
                                        if (_printer.DeviceId == tasktrayPrintData.DeviceId &&
                                            _printer.PrinterName.Equals(tasktrayPrintData.AccountName))
                                        {
                                            foreach (var job in _printer.Jobs)
                                            {
                                                if (job.GetPrintReq().print_req_id == tasktrayPrintData.ReqId)
                                                {
                                                    bExist = true;
                                                    break;
                                                }
                                            }

                                            if (!bExist)
                                            {
                                                //サーバーに存在しないタスクトレイデータは削除対象とする（ループを抜けて削除）
                                                lstDeleteData.Add(tasktrayPrintData);
                                            }
                                        }
                                    }

                                    //削除対象
                                    if (lstDeleteData.Count > 0)
                                    {
                                        // Removal waits until the scan of LstTasktrayPrintData has
                                        // finished, because removing items from that list during
                                        // the foreach would break its enumeration.
                                        foreach (TasktrayPrintData tasktrayPrintData in lstDeleteData)
                                        {
                                            Manager.App.RemoveTasktrayPrintData(tasktrayPrintData);
                                        }
                                    }

                                    //サーバーの中にタスクトレイ内のデータがなくなった場合
                                    //タスクトレイに該当するデータが無くなった場合は、タスクトレイメニューを削除
                                    if (Manager.App.LstTasktrayPrintData.Count < 1)
                                    {
                                        //タスクトレイデータが存在しない場合は削除
                                        bDelete = true;
                                    }
                                    else
                                    {
                                        if (Manager.App.LstTasktrayPrintData.FindAll(x => x.DeviceId == _menuDeviceId).Count < 1)
                                        {
                                            //タスクトレイデータが存在しない場合は削除
                                            bDelete = true;
                                        }
                                    }
                                }
                                else
                                {
                                    // Jobs exist but no tray data is registered at all, so the
                                    // device's entry is dropped.
                                    bDelete = true;
                                }
                            }
                            else
                            {
                                // No jobs on the server: the device is always dropped, and its
                                // tray data with the same device id and printer name is removed
                                // too.
                                bDelete = true;

                                if (Manager.App.LstTasktrayPrintData.Count > 0)
                                {
                                    foreach (TasktrayPrintData tasktrayPrintData in Manager.App.LstTasktrayPrintData)
                                    {
                                        if (_printer.DeviceId == tasktrayPrintData.DeviceId &&
                                            _printer.PrinterName.Equals(tasktrayPrintData.AccountName))
                                        {
                                            lstDeleteData.Add(tasktrayPrintData);
                                        }
                                    }

                                    if (lstDeleteData.Count > 0)
                                    {
                                        foreach (TasktrayPrintData tasktrayPrintData in lstDeleteData)
                                        {
                                            Manager.App.RemoveTasktrayPrintData(tasktrayPrintData);
                                        }
                                    }
                                }
                            }

                            // Either way the inner loop ends once the matching printer has been
                            // handled.
                            if (bDelete == false)
                            {
                                // メニュープリンタにあるので削除しない
                                break;
                            }
                            else
                            {
                                // メニュープリンタになかったので削除する
                                _listDeleteKeys.Add(_menuDeviceId);

                                break;
                            }
                        }
                    }
                }

                // DeletePrinterMenu returns true only when the menu has become empty, which then
                // ends the view below.
                if (_listDeleteKeys.Count > 0)
                {
                    //*
                    //* 全部削除で終了にする
                    //*
                    bExitView = DeletePrinterMenu(_listDeleteKeys);
                }
            }

            if (bExitView == true)
            {
                // DeleteIcon(true) sets the menu dictionary to null and shuts the application down
                // if the main window, the job window and the tray icon are all not visible.
                DeleteIcon(true);
            }

            // Reached on normal completion; the early returns above clear the flag themselves.
            m_bTaskRunning = false;
        }
    }
}
