/*
 * Hosts the maintenance settings editor: a category list on the left picks which page control is
 * shown, together with its guide text and help id. UpdateBindings attaches the pages to parts of
 * App.MaintenanceSettings. OK and Apply validate the pages and then save. With an online license,
 * the file manager service is started or stopped and the settings are saved on a background task,
 * while a progress window is shown and the window's buttons are disabled. Closing is refused
 * during a save or a license authentication. A window message hook accepts an
 * import-environment-settings command sent by WM_COPYDATA.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.ComponentModel;
using System.Runtime.InteropServices;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.App.UI.Dialog;
using TELRIVIA.MLV5.Common.MLFileManager;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLMaintenance.Window.UI
{
    using static TELRIVIA.MLV5.MLMaintenance.Manager;
    using Manager = TELRIVIA.MLV5.MLMaintenance.Manager;

    /// <summary>
    /// Main.xaml 的互動邏輯
    /// </summary>
    public partial class Main : ThemedWindowBase
    {
        #region === 常數定義 ===

        /// <summary>資源識別子常數定義</summary>
        private class Const
        {
            /// <summary>資源識別子</summary>
            public struct ResourceKey
            {
                /// <summary>視窗</summary>
                public struct Window
                {
                    /// <summary>標題</summary>
                    public const string Title = "Window.Title";
                }

                /// <summary>訊息方塊訊息</summary>
                public struct MessageBoxText
                {
                    /// <summary>Q_取消編輯</summary>
                    public const string Q_CancelDialog = "MessageBoxText.Q_CancelDialog";

                    /// <summary>W_警告關閉主要視窗</summary>
                    public const string W_WarnClosingMainWindow = "MessageBoxText.W_WarnClosingMainWindow";
                }
            }
        }


        #endregion

        #region === 成員宣告 ===

        #region [參考物件宣告]

        /// <summary>
        /// Each page control is created once per window and reused: ShowCategory only swaps these
        /// instances into usrCategory, so their state carries over when the user switches
        /// categories.
        /// </summary>
        private Launch m_oLaunch = new Launch();
        private Language m_oLanguage = new Language();
        private Tax m_oTax = new Tax();
        private History m_oHistory = new History();
        private MLWatch m_oMLWatch = new MLWatch();
        private Info m_oInfo = new Info();
        private Default m_oDefault = new Default();
        private License m_oLicense = new License();
        private BaseDate m_oBaseDate = new BaseDate();
        private Server m_oServer = new Server();
        private Backup m_oBackup = new Backup();
        private Debug m_oDebug = new Debug();

		#endregion

        #region [變數宣告]

        /// <summary>
        /// Set just before the selection is reverted in lstCategory_EditValueChanged, so that the
        /// change event raised by the revert is skipped once, with no validation and no
        /// ShowCategory.
        /// </summary>
        private bool m_bCancel = false;
        /// <summary>
        /// Set only after a successful save from OK; when true, the Closing handler skips the
        /// cancel confirmation.
        /// </summary>
        private bool m_bDialogResult = false;
        /// <summary>
        /// Snapshot of the settings taken when the window loads; MFFileManagerServiceStart_Stop
        /// compares the server HomeFolder against it to detect a folder change.
        /// </summary>
        private MaintenanceSettings m_oOldMaintenanceSettings;
        /// <summary>
        /// True while the background save runs; cleared by the progress window's Closed handler;
        /// while true, the Closing handler blocks the close.
        /// </summary>
        private bool m_bSavingMaintenanceSettings = false;
        private MessageBoxCheck m_oWarnClosingMainWindow;

        #endregion

        #endregion

        #region === 方法定義 ===
        /// <summary>
		/// 初始化 <see cref="Main"/> 類別之新執行個體。
		/// </summary>
		public Main()
		{
			InitializeComponent();
			
            // Pads the user tax list with blank entries up to 20. For example, 17 entries gets 3
            // new UserTax objects, and 20 or more are left untouched. This runs before
            // UpdateBindings so the Tax grid binds to the padded list.
            if (App.MaintenanceSettings.UserTaxes.Count < 20)//每次進來都要做，確保每個使用者都是20筆
			{
				int iCalc = 20 - App.MaintenanceSettings.UserTaxes.Count;
				for (int iIndex = 0; iIndex < iCalc; iIndex++)
				{
					App.MaintenanceSettings.UserTaxes.Add(new UserTax());
				}
			}
			UpdateBindings();
			// Runs after the bindings are set so the Server page and its list item reflect the
			// current license mode.
			ToggleOnlineLicenseFeaturesIsEnabledProperty();
		}

        /// <summary>
        /// 更新 Is Enabled 屬性狀態(需要連線到 Online 相關功能)
        /// </summary>
        public void ToggleOnlineLicenseFeaturesIsEnabledProperty()
        {
            // Without an online license both the Server page and its category item are disabled.
            bool bEnabled = App.IsOnlineLicense;
            this.m_oServer.IsEnabled = bEnabled;
            this.itmServer.IsEnabled = bEnabled;
            if (bEnabled)
            {
                this.itmServer.ToolTip = null;
            }
            else
            {
                this.itmServer.ToolTip = this.GetString("ToolTip.OnlineLicenseOnly.Content");
            }
            // A disabled element shows no tooltip by default, so ShowOnDisabled is switched on
            // only while the item is disabled, letting the online-only hint appear.
            ToolTipService.SetShowOnDisabled(this.itmServer, !bEnabled);
        }

        /// <summary>
        /// 更新綁定
        /// </summary>
        public void UpdateBindings()
        {
            // The contexts are cleared before being reassigned because WPF raises no DataContext
            // change when the same object is set again; clearing forces every binding to re-read
            // after the settings were reloaded.
            this.m_oLaunch.DataContext = null;
            this.m_oLanguage.DataContext = null;
            this.m_oDefault.DataContext = null;
            this.m_oTax.grdCtrl.ItemsSource = null;
            this.m_oHistory.DataContext = null;
            this.m_oBaseDate.DataContext = null;
            this.m_oServer.DataContext = null;
            this.m_oBackup.DataContext = null;
            this.m_oDebug.DataContext = null;

            // The Launch page gets a clone, so its edits stay off the shared settings until
            // ConfirmExecute calls m_oLaunch.UpdateMaintenanceSettings; the other pages bind to
            // the live objects, and their edits change App.MaintenanceSettings in memory at once.
            this.m_oLaunch.DataContext = App.MaintenanceSettings.Clone() as MaintenanceSettings;
            this.m_oLanguage.DataContext = App.MaintenanceSettings;
            // The language list is refreshed after the new DataContext is in place so it reads the
            // current settings.
            m_oLanguage.UpdateLanguageList();
            this.m_oDefault.DataContext = App.MaintenanceSettings.DefaultSetting;
            this.m_oTax.grdCtrl.ItemsSource = App.MaintenanceSettings.UserTaxes;
            this.m_oHistory.DataContext = App.MaintenanceSettings.PrintHistoryInfo;
            this.m_oBaseDate.DataContext = App.MaintenanceSettings.BaseDateSetting;
            this.m_oServer.DataContext = App.MaintenanceSettings.ServerSettings;
            this.m_oBackup.DataContext = App.MaintenanceSettings.BackupSettings;
            this.m_oDebug.DataContext = App.MaintenanceSettings.DebugSettings;
        }

        /// <summary>
        /// Locks or unlocks the content area and the OK, Cancel and Apply buttons together during
        /// the background save; the help button is not affected.
        /// </summary>
        public void UpdateButtonEnabled(bool bEnabled)
        {
            this.grdContent.IsEnabled = bEnabled;
            this.btnOK.IsEnabled = bEnabled;
            this.btnCancel.IsEnabled = bEnabled;
            this.btnApply.IsEnabled = bEnabled;
        }

        /// <summary>
        ///    [公用] 更新進度條視覺狀態
        /// </summary>
        /// <param name="bStart">啟始狀態(顯示或隱藏進度條)</param>
        public void UpdateProgressBarView(bool bStart)
        {
            this.pbeSaveMaintenanceSettings.Visibility = (bStart == true ? Visibility.Visible : Visibility.Collapsed);
        }

        /// <summary>
        /// Matches the selected list item against each category item in turn; a selection that
        /// matches no branch leaves the current page, guide text and help id unchanged.
        /// </summary>
        private void ShowCategory()
        {
            //非控制項InitializeComponent執行中時執行
            if (this.IsInitialized == false)
            {
                // Selection events can fire while InitializeComponent is still building the list,
                // before the other controls exist; the Loaded handler calls this again once
                // initialization is done.
                return;
            }

            if (this.lstCategory.SelectedItem == this.itmLaunch)
            {
                this.ctlContent.GuideText = this.GetString("Launch.GuideText");
                this.usrCategory.Content = this.m_oLaunch;
                this.HelpId = "MLMaintenance_Window_Main_Launch";
            }
            else if (this.lstCategory.SelectedItem == this.itmLanguage)
            {
                // The language list is rebuilt every time the Language page is shown, not only
                // when it is first created.
                this.m_oLanguage.InitializeLanguageList();
                this.ctlContent.GuideText = this.GetString("Language.GuideText");
                this.usrCategory.Content = this.m_oLanguage;
                this.HelpId = "MLMaintenance_Window_Main_Language";
            }
            else if (this.lstCategory.SelectedItem == this.itmDefault)
            {
                this.ctlContent.GuideText = this.GetString("Default.GuideText");
                this.usrCategory.Content = this.m_oDefault;
                this.HelpId = "MLMaintenance_Window_Main_Default";
            }
            else if (this.lstCategory.SelectedItem == this.itmTax)
            {
                this.ctlContent.GuideText = this.GetString("Tax.GuideText");
                this.usrCategory.Content = this.m_oTax;
                this.HelpId = "MLMaintenance_Window_Main_Tax";
            }
            else if (this.lstCategory.SelectedItem == this.itmHistory)
            {
                this.ctlContent.GuideText = this.GetString("History.GuideText");
                this.usrCategory.Content = this.m_oHistory;
                this.HelpId = "MLMaintenance_Window_Main_History";
            }
            else if (this.lstCategory.SelectedItem == this.itmMLWatch)
            {
                this.ctlContent.GuideText = this.GetString("MLWatch.GuideText");
                this.usrCategory.Content = this.m_oMLWatch;
                this.HelpId = "MLMaintenance_Window_Main_MLWatch";
            }
            else if (this.lstCategory.SelectedItem == this.itmInfo)
            {
                this.ctlContent.GuideText = this.GetString("Info.GuideText");
                this.usrCategory.Content = this.m_oInfo;
                this.HelpId = "MLMaintenance_Window_Main_Info";
            }
            else if (this.lstCategory.SelectedItem == this.itmLicense)
            {
                this.ctlContent.GuideText = this.GetString("License.GuideText");
                this.usrCategory.Content = this.m_oLicense;
                this.HelpId = "MLMaintenance_Window_Main_License";
            }
            else if (this.lstCategory.SelectedItem == this.itmBaseDate)
            {
                this.ctlContent.GuideText = this.GetString("BaseDate.GuideText");
                this.usrCategory.Content = this.m_oBaseDate;
                this.HelpId = "MLMaintenance_Window_Main_BaseDateTime";
            }
            else if (this.lstCategory.SelectedItem == this.itmServer)
            {
                this.ctlContent.GuideText = this.GetString("Server.GuideText");
                this.usrCategory.Content = this.m_oServer;
                this.HelpId = "MLMaintenance_Window_Main_Server";
            }
            else if (this.lstCategory.SelectedItem == this.itmBackup)
            {
                this.ctlContent.GuideText = this.GetString("Backup.GuideText");
                this.usrCategory.Content = this.m_oBackup;
                this.HelpId = "MLMaintenance_Window_Main_Backup";
            }
        }

        /// <summary>
        /// 若從非網路啟動 + MFFile啟動中，更改為非網路啟動 → 將MFFile強制 Stop。
        /// 若從非網路啟動 + MFFile停止中，更改為網路啟動   → 將MFFile強制 Start。
        /// </summary>
        private void MFFileManagerServiceStart_Stop()
        {
            // Service handling applies only to the online license; otherwise it returns at once,
            // and the HomeFolder check below is skipped as well.
            if (App.LicenseAuthenticationSettings.License != LicenseAuthenticationType.Online)
            {
                return;
            }

            if (App.MaintenanceSettings.ServerSettings.UseFileManager)
            {
                // Starting clears the cache folders first and then starts the service, while
                // stopping stops the service before clearing, so the folders are never emptied
                // under a running service. A failure is passed to HandleException and the method
                // goes on to the HomeFolder check.
                if (ServiceManager.IsStopped())
                {
                    try
                    {
                        CommonIO.ClearCacheRootAndCachePendingFolder();

                        ServiceManager.Start();
                    }
                    catch (Exception ex)
                    {
                        this.HandleException(ex, false);
                    }
                }
            }
            else
            {
                if (ServiceManager.IsRunning())
                {
                    try
                    {
                        ServiceManager.Stop();

                        CommonIO.ClearCacheRootAndCachePendingFolder();
                    }
                    catch (Exception ex)
                    {
                        this.HandleException(ex, false);
                    }
                }
            }

            // A HomeFolder change, compared without regard to case, forces a stop, a cache clear
            // and a restart. Any exception in this block, including one from the comparison
            // itself, is swallowed.
            try
            {
                //檔案管理員的HomeFolder有修改時先Stop,在清空,再開啟
                if (!m_oOldMaintenanceSettings.ServerSettings.HomeFolder.Equals(App.MaintenanceSettings.ServerSettings.HomeFolder, StringComparison.OrdinalIgnoreCase))
                {
                    if (ServiceManager.IsRunning())
                    {
                        ServiceManager.Stop();
                    }

                    CommonIO.ClearCacheRootAndCachePendingFolder();

                    // For example, with UseFileManager on, the service already running and the
                    // folder changed: the first block does nothing, and this block stops the
                    // service, clears the cache and starts it again. With UseFileManager off, the
                    // service stays stopped.
                    if (App.MaintenanceSettings.ServerSettings.UseFileManager && ServiceManager.IsStopped())
                    {
                        ServiceManager.Start();
                    }
                }
            }
            catch(Exception){}
        }
        #endregion

        #region === 事件處理函式 ===

        /// <summary>
        /// 訊息連線小程式傳訊
        /// </summary>
        /// <param name="hwnd">Window handle sending the message.</param>
        /// <param name="msg">The message ID.</param>
        /// <param name="wParam">Additional message information.</param>
        /// <param name="lParam">Additional message information.</param>
        /// <param name="handled">A value that indicates whether the message was handled.</param>
        /// <returns>Standard WndProc return value.</returns>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Only WM_COPYDATA with a zero wParam is acted on. handled is never set, so WPF goes
            // on processing every message, this one included.
            const int WM_COPYDATA = 0x004A;
            if (msg != WM_COPYDATA || wParam != IntPtr.Zero)
            {
                return IntPtr.Zero;
            }
            // lParam points to the sender's COPYDATASTRUCT; it is copied into the managed struct
            // so that lpData can be read as text.
            COPYDATASTRUCT cs = (COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(COPYDATASTRUCT));
            if (string.IsNullOrWhiteSpace(cs.lpData))
            {
                return IntPtr.Zero;
            }
            // The command prefix is matched case-insensitively, and the file name follows it after
            // a space.
            if (cs.lpData.StartsWith(App.CommandParamExecuteImportEnvironmentSettings, StringComparison.InvariantCultureIgnoreCase))
            {
                string sFileName;
                Main mainWindow = null;

                try
                {
                    // Everything after the first space is used as the file name, so a path may
                    // contain spaces. A missing token gives an empty file name, and the
                    // import is still attempted.
                    sFileName = cs.lpData.Split(new char[] { ' ' }, 2)[1];
                }
                catch
                {
                    sFileName = string.Empty;
                }

                // Uses the first Main window the application has open, which need not be this
                // instance; if none is found the command is dropped.
                foreach (var item in Application.Current.Windows)
                {
                    if (item.GetType() == typeof(Main))
                    {
                        mainWindow = item as Main;
                        break;
                    }
                }
                if (mainWindow != null)
                {
                    // The import is queued at Background priority so the message handler returns
                    // to the sender before the import runs; the application is reloaded only when
                    // the import reports success.
                    base.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (Manager.Window.ImportEnvironmentSettings(mainWindow, sFileName))
                        {
                            Manager.Window.ReloadMLMaintenance();
                        }
                    }), System.Windows.Threading.DispatcherPriority.Background);
                }
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// [事件處理] 視窗讀取完成
        /// </summary>
        /// <param name="sender">事件的物件</param>
        /// <param name="e">事件的資訊</param>
        private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
        {
            // After the splash screen closes, the window is activated so it comes to the front and
            // has focus.
            if (DXSplashScreen.IsActive)
            {
                DXSplashScreen.Close();
                this.Activate();
            }

            this.Title = this.GetString(Const.ResourceKey.Window.Title, App.InstallEditionName);

            // Taken at load time and later used as the baseline for the HomeFolder comparison
            // during a save.
            this.m_oOldMaintenanceSettings = App.MaintenanceSettings.Clone() as MaintenanceSettings;

            this.m_oLicense.Edition = App.OperateEdition;

            // ShowCategory returned early during InitializeComponent, so the first page is shown
            // here.
            this.ShowCategory();

            this.m_oLicense.ReloadLicense();

            // Focus is deferred through the dispatcher so it is applied after loading completes
            // and is not taken back by the startup work.
            base.Dispatcher.BeginInvoke(new Action(() => lstCategory.Focus()));

            // The command-line activation flag is consumed once here and reset.
            if (App.CommandLineActivation)
            {
                App.CommandLineActivation = false;
            }
        }

        /// <summary>[事件處理] '值改變'</summary>
        /// <param name="sender">事件的物件</param>
        /// <param name="e">事件的資訊</param>
        private void lstCategory_EditValueChanged(object sender, EditValueChangedEventArgs e)
        {
            // Swallows the event raised by a programmatic revert, then clears the flag so the next
            // user change is handled normally.
            if (this.m_bCancel == true)
            {
                this.m_bCancel = false;
                return;
            }

            string sMessage;

            // Only the page being left is validated, and only for Default, Tax and History;
            // e.OldValue is matched against each item's Content. On failure the warning is shown
            // and the failing page stays displayed, since ShowCategory is not called. The
            // selection is then moved back through the dispatcher, with m_bCancel set first so the
            // event caused by the revert is ignored.
            if (this.itmDefault.Content.Equals(e.OldValue) && this.m_oDefault.Validate(out sMessage) == false)
            {
                MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK);

                base.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.m_bCancel = true;
                    this.lstCategory.SelectedItem = this.itmDefault;
                    this.itmDefault.Focus();
                }));
            }
            else if (this.itmTax.Content.Equals(e.OldValue) && this.m_oTax.Validate(out sMessage) == false)
            {
                MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK);

                base.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.m_bCancel = true;
                    this.lstCategory.SelectedItem = this.itmTax;
                    this.itmTax.Focus();
                }));
            }
            else if (this.itmHistory.Content.Equals(e.OldValue) && this.m_oHistory.Validate(out sMessage) == false)
            {
                MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK);

                base.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.m_bCancel = true;
                    this.lstCategory.SelectedItem = this.itmHistory;
                    this.itmHistory.Focus();
                }));
            }
            else
            {
                this.ShowCategory();
            }
        }

        /// <summary>確認執行</summary>
        /// <param name="bIsClose">是否需要關閉</param>
        private async Task ConfirmExecute(bool bIsClose)
        {
            // Validates the Default, Tax, History, BaseDate and Server pages in that order; the
            // first failure is shown, and the method returns without saving anything.
            string sMessage;

            if (this.m_oDefault.Validate(out sMessage) == false)
            {
                MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK);
                return;
            }

            if (this.m_oTax.Validate(out sMessage) == false)
            {
                MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK);
                return;
            }

            if (this.m_oHistory.Validate(out sMessage) == false)
            {
                MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK);
                return;
            }

            if (this.m_oBaseDate.Validate(out sMessage) == false)
            {
                MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK);
                return;
            }

            if (this.m_oServer.Validate(out sMessage) == false)
            {
                MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK);
                return;
            }

            // Copies the Launch page's cloned edits back before saving.
            m_oLaunch.UpdateMaintenanceSettings();

            //建立歷程資料夾
            this.m_oHistory.CreateDirectory();

            bool bSaveMaintenanceSettings = false;
            // Online saves run off the UI thread. The progress window's Closed handler cancels the
            // token, clears the saving flag and re-enables the buttons, whether the window closes
            // from the finally block or otherwise. Its close button is hidden, so the normal route
            // is the finally block.
            if (App.IsOnlineLicense)
            {
                UpdateButtonEnabled(false);
                this.m_bSavingMaintenanceSettings = true;
                CancellationTokenSource oCancellationTokenSource = new CancellationTokenSource();
                CancellationToken oCancellationToken = oCancellationTokenSource.Token;
                ProgressMessage oProgress = new ProgressMessage(App.Name, this.GetString("ProgressMessage.Message"));
                oProgress.Closed += (s, ea) =>
                {
                    oCancellationTokenSource.Cancel();
                    m_bSavingMaintenanceSettings = false;
                    UpdateButtonEnabled(true);
                };
                oProgress.UpdateCloseButtonVisibility(false);
                oProgress.Show();
                try
                {
                    await Task.Run(() =>
                    {
                        MFFileManagerServiceStart_Stop();
                        // The result is true only if the save succeeded and no cancellation was
                        // requested; the token is checked only after SaveMaintenanceSettings
                        // returns, so an in-progress save is not interrupted.
                        bSaveMaintenanceSettings = App.SaveMaintenanceSettings() && !oCancellationToken.IsCancellationRequested;
                    }, oCancellationToken);
                }
                finally
                {
                    // Closing in finally runs the Closed handler even when the task throws, so the
                    // buttons come back. The exception then leaves ConfirmExecute, whose task the
                    // click handlers discard.
                    oProgress?.Close();
                }
            }
            else
            {
                // Without an online license the save runs synchronously on the UI thread, and the
                // file manager service is not touched.
                bSaveMaintenanceSettings = App.SaveMaintenanceSettings();
            }

            // Apply keeps the window open; OK closes it only after a successful save.
            // m_bDialogResult is set before Close so the Closing handler does not ask for
            // confirmation.
            if (bSaveMaintenanceSettings && bIsClose)
            {
                this.m_bDialogResult = true;
                this.Close();
            }
        }

        /// <summary>[事件處理] '按下'</summary>
        /// <param name="sender">事件的物件</param>
        /// <param name="e">事件的資訊</param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // The task is discarded, so the click returns at once while validation and saving
            // continue asynchronously.
            _ = ConfirmExecute(true);
        }

        /// <summary>[事件處理] '按下'</summary>
        /// <param name="sender">事件的物件</param>
        /// <param name="e">事件的資訊</param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closing goes through ThemedWindowBase_Closing, which may ask for confirmation or
            // refuse to close.
            this.Close();
        }

        /// <summary>[事件處理] '按下'</summary>
        /// <param name="sender">事件的物件</param>
        /// <param name="e">事件的資訊</param>
        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            _ = ConfirmExecute(false);
        }

        private void ThemedWindowBase_Closing(object sender, CancelEventArgs e)
        {
            // While a save or a license authentication is running, a topmost warning is shown
            // modally and the close is always cancelled.
            if (this.m_bSavingMaintenanceSettings == true ||
                this.m_oLicense.IsAuthenticating == true)
            {
                string sMessage = this.GetString(Const.ResourceKey.MessageBoxText.W_WarnClosingMainWindow);
                MessageBoxImage icon = MessageBoxImage.Exclamation;
                string sStackTrace = null;
                this.m_oWarnClosingMainWindow = new MessageBoxCheck(sMessage, icon, sStackTrace);
                this.m_oWarnClosingMainWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                this.m_oWarnClosingMainWindow.Topmost = true;
                this.m_oWarnClosingMainWindow.ShowDialog();
                e.Cancel = true;
            }
            else if (this.m_bDialogResult == false)
            {
                // A hidden window closes without prompting. The question defaults to No, and
                // answering No keeps the window open.
                if (this.IsVisible == true)
                {
                    if (MessageBoxBase.ShowQuestionLevelMessage(this.GetString("MessageBoxText.Q_CancelDialog"), MessageBoxButton.YesNo, MessageBoxResult.No) == MessageBoxResult.No)
                    {
                        e.Cancel = true;
                    }
                }
            }
        }

        private void ThemedWindowBase_SourceInitialized(object sender, System.EventArgs e)
        {
            // SourceInitialized is the first point at which the window's HWND exists, so the
            // message hook is attached here.
            HwndSource source = PresentationSource.FromVisual(this) as HwndSource;
            source?.AddHook(new HwndSourceHook(WndProc));
        }

        /// <summary>[事件處理] '按下'</summary>
        /// <param name="sender">事件的物件</param>
        /// <param name="e">事件的資訊</param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens help for the HelpId last set by ShowCategory, i.e. the page currently
                // shown; a failure is passed to HandleException.
                App.ShowHelp(this.HelpId);
            }
            catch (System.Exception ex)
            {
                this.HandleException(ex, true);
            }
        }
        #endregion
    }
}
