/*
 * Hosts the license wizard window. WizardUserControl pages are kept in a list whose last entry is
 * the page on screen. SetPage copies that page's button visibilities, default button, guide text
 * and help id into the window. Buttons and a page's own ExecuteNextPage event move forward through
 * NextPage or back through BackPage. A WM_COPYDATA hook lets another window pass a /url string
 * with a software key, which opens or fills the software key activation page. Closing saves
 * settings, runs the file manager service registration batch and clears cache folders, and may
 * restart the service on a background task before closing again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;

using Microsoft.Win32;

using DevExpress.Xpf.Editors;

using TELRIVIA.MLV5.Authenticate;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.App.UI.Dialog;
using TELRIVIA.MLV5.Common.MLFileManager;
using TELRIVIA.MLV5.Controls;

using TELRIVIA.MLV5.MLLicenseAuthentication.App;
using TELRIVIA.MLV5.MLLicenseAuthentication.App.CLIArguments.Extensions;

using TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Control;
using TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Pages;

namespace TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI
{
    using static TELRIVIA.MLV5.MLLicenseAuthentication.Manager;

    /// <summary>
    /// Main.xaml に対する相互作用ロジック
    /// </summary>
    public partial class Main : ThemedWindowBase
    {
        #region 定義

        private sealed class Const
        {
            public struct ResourceKey
            {
                public struct Window
                {
                    public const string Title = "Title.Main";
                }
            }
        }

        #endregion 定義

        private MainViewModel m_oViewModel;

        private SetBasic m_oSetBasic = new SetBasic();

        /// <summary>
        /// ResetPageStack seeds this list with m_oSetBasic, and CurrentPage reads its last entry,
        /// so the list must not be empty when a page is shown.
        /// </summary>
        private List<WizardUserControl> m_oPageStack = new List<WizardUserControl>();

        /// <summary>
        /// Set when the restart task starts, so the Close call made by that task skips the save and
        /// service steps that already ran.
        /// </summary>
        private bool m_bIsClosing = false;

        private WizardUserControl CurrentPage
        {
            get
            {
                return this.m_oPageStack[this.m_oPageStack.Count - 1];
            }
            set
            {
                // Setting a different page pushes it. If the page being left has IsAddPageStack
                // false, it is dropped first so Back skips it. For example, [SetBasic, A] with A
                // not stackable becomes [SetBasic, B] when B is set. Setting the same instance
                // changes nothing.
                if(CurrentPage != value)
                {
                    if(!CurrentPage.IsAddPageStack)
                    {
                        this.m_oPageStack.Remove(CurrentPage);
                    }
                    this.m_oPageStack.Add(value);
                }
            }
        }

        public Main()
        {
            InitializeComponent();

            this.m_oViewModel = new MainViewModel(this);
            this.DataContext = m_oViewModel;

            // Switching Topmost on and off brings the window to the front once without keeping it
            // above other windows.
            this.Topmost = true;
            this.Topmost = false;

            this.Title = GetString(Const.ResourceKey.Window.Title);

            //SAS_CLP のアプリケーション名を設定する。
            Common.CloudPrinter.SasClpManager.GetInstance.SoftwareName = "Multi LABELIST V6";

            // The field initializer leaves the list empty, so the first page must be added before
            // SetPage reads CurrentPage.
            ResetPageStack();

            SetPage();
        }

        public string GetResourceString(string sKey)
        {
            return LibString.ConvertEscapeSequence(FindResource(sKey) as string);
        }

        /// <summary>
        /// Turns the page content and every wizard button, Help included, on or off together while
        /// background work runs.
        /// </summary>
        public void UpdateButtonEnabled(bool bEnabled)
        {
            this.grdContent.IsEnabled = bEnabled;
            this.btnBack.IsEnabled = bEnabled;
            this.btnChangeDevice.IsEnabled = bEnabled;
            this.btnFinish.IsEnabled = bEnabled;
            this.btnHelp.IsEnabled = bEnabled;
            this.btnLater.IsEnabled = bEnabled;
            this.btnNext.IsEnabled = bEnabled;
            this.btnNo.IsEnabled = bEnabled;
            this.btnSaveExit.IsEnabled = bEnabled;
            this.btnYes.IsEnabled = bEnabled;
        }

        public void UpdateProgressBarView(bool bStart)
        {
            this.pbeSaveMaintenanceSettings.Visibility = bStart ? Visibility.Visible : Visibility.Collapsed;
        }

        public void UpdateVisibleNext(bool bVisible)
        {
            this.btnNext.Visibility = (bVisible) ? Visibility.Visible : Visibility.Collapsed;
        }

        private void NextPage(WizardUserControl oNextPage = null)
        {
            // With no argument, the current page chooses its successor. A null result leaves the
            // wizard where it is, and a page returning itself just refreshes.
            if(oNextPage == null)
            {
                oNextPage = CurrentPage.NextPage();
            }

            if(oNextPage == null)
            {
                return;
            }

            CurrentPage = oNextPage;

            // A page that can advance itself gets m_oNextPageExcetute after it becomes current, so
            // raising its event runs this method again.
            if(CurrentPage.IsHandle_ExecuteNextPage)
            {
                CurrentPage.SetExecutNextPage(this.m_oNextPageExcetute);
            }

            SetPage();
        }

        private void BackPage()
        {
            // The page is asked for its back target before it is removed. The current page is
            // always popped. A non-null result is then pushed, otherwise the previous entry is
            // shown. For example, [SetBasic, A, B] with B returning null gives [SetBasic, A].
            WizardUserControl oBackPage = CurrentPage.BackPage();

            this.m_oPageStack.Remove(CurrentPage);

            if(oBackPage != null)
            {
                CurrentPage = oBackPage;
            }

            SetPage();
        }

        private void SetPage()
        {
            this.btnBack.Visibility = CurrentPage.btnBack_Visibility;
            this.btnLater.Visibility = CurrentPage.btnLater_Visibility;
            this.btnChangeDevice.Visibility = CurrentPage.btnChangeDevice_Visibility;
            this.btnNext.Visibility = CurrentPage.btnNext_Visibility;
            this.btnFinish.Visibility = CurrentPage.btnFinish_Visibility;
            this.btnSaveExit.Visibility = CurrentPage.btnSaveExit_Visibility;
            this.btnYes.Visibility = CurrentPage.btnYes_Visibility;
            this.btnNo.Visibility = CurrentPage.btnNo_Visibility;

            this.usrPageContent.Content = CurrentPage;

            // Each visible button in this group is marked as default, so Enter triggers the page's
            // main action.
            if(this.btnNext.Visibility == Visibility.Visible)
            {
                this.btnNext.IsDefault = true;
            }

            if(this.btnFinish.Visibility == Visibility.Visible)
            {
                this.btnFinish.IsDefault = true;
            }

            if(this.btnSaveExit.Visibility == Visibility.Visible)
            {
                this.btnSaveExit.IsDefault = true;
            }

            if(this.btnYes.Visibility == Visibility.Visible)
            {
                this.btnYes.IsDefault = true;
            }

            if(this.btnChangeDevice.Visibility == Visibility.Visible)
            {
                this.btnChangeDevice.IsDefault = true;
            }

            // The first page shows only the base guide text. Later pages append the name of the
            // chosen license type, and a type not listed appends nothing.
            string sLicenseName = "";
            if(CurrentPage != this.m_oSetBasic)
            {
                switch(App.LicenseAuthenticationSettings.License)
                {
                    case LicenseAuthenticationType.HASP:
                        sLicenseName = GetString("HASP.Text");
                        break;
                    case LicenseAuthenticationType.SoftwareKey:
                        sLicenseName = GetString("SoftwareKey.Text");
                        break;
                    case LicenseAuthenticationType.Online:
                        sLicenseName = GetString("Online.Text");
                        break;
                    case LicenseAuthenticationType.Trial:
                        sLicenseName = GetString("Trial.Text");
                        break;
                }
            }
            ctlContent.GuideText = GetString("SetBasic.GuideText") + sLicenseName;
            // Kept for btnHelp_Click, which opens help for the page on screen.
            HelpId = CurrentPage.HelpId;
        }

        /// <summary>
        /// Replaces the list instead of clearing it, leaving the first page as the only entry.
        /// </summary>
        private void ResetPageStack()
        {
            this.m_oPageStack = new List<WizardUserControl>();

            this.m_oPageStack.Add(this.m_oSetBasic);
        }

        /// <summary>
        /// Message hook added in SourceInitialized. Only WM_COPYDATA with a zero wParam is acted
        /// on. Every path returns zero without setting handled.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch(msg)
            {
                case (int)WM_COPYDATA:
                    if(wParam == IntPtr.Zero)
                    {
                        COPYDATASTRUCT oCopyData = (COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(COPYDATASTRUCT));

                        if(string.IsNullOrWhiteSpace(oCopyData.lpData))
                        {
                            return IntPtr.Zero;
                        }

                        // Only data starting with /url, in any case, is acted on. It switches the
                        // license type to software key before anything else.
                        if(oCopyData.lpData.StartsWith("/url", StringComparison.InvariantCultureIgnoreCase))
                        {
                            Pages.SoftwareKey.ActivateSoftwareKey activateSoftwareKeyPage = null;

                            string sLicenseKey = string.Empty;

                            App.LicenseAuthenticationSettings.License = LicenseAuthenticationType.SoftwareKey;

                            try
                            {
                                // Null unless the activation page is the one on screen.
                                activateSoftwareKeyPage = CurrentPage as Pages.SoftwareKey.ActivateSoftwareKey;
                            }
                            catch
                            {
                                // Skip
                            }

                            // If the activation page on screen already holds an active license,
                            // the wizard goes straight to the result page for its edition without
                            // reading the key.
                            if(activateSoftwareKeyPage != null && activateSoftwareKeyPage.IsLicenseActivated)
                            {
                                string sLicenseActivatedPage = activateSoftwareKeyPage.LicenseSettings.Edition.ToString();
                                this.NextPage(new Pages.AuthenticationResult(sLicenseActivatedPage));
                                return IntPtr.Zero;
                            }

                            // A function part that does not match ends the handling. A missing or
                            // mismatched key part leaves the key empty but continues.
                            if(!oCopyData.lpData.TryGetLicenseKey(out sLicenseKey))
                            {
                                return IntPtr.Zero;
                            }

                            // On the activation page, the key is filled in and activation runs at
                            // once. The result page follows only on success; otherwise the page
                            // stays for the user.
                            if(activateSoftwareKeyPage != null && activateSoftwareKeyPage.CanInputLicenseKey())
                            {
                                activateSoftwareKeyPage.InputLicenseKey(sLicenseKey);

                                if(activateSoftwareKeyPage.PerformLicenseActivation())
                                {
                                    string sLicenseActivatedPage = activateSoftwareKeyPage.LicenseSettings.Edition.ToString();
                                    this.NextPage(new Pages.AuthenticationResult(sLicenseActivatedPage));
                                }

                                return IntPtr.Zero;
                            }

                            // From any other page, a new activation page is built and prefilled if
                            // it accepts input. The stack is reset so that the new page sits
                            // directly above the first page, and Back returns there instead of to
                            // the page that was open.
                            if(activateSoftwareKeyPage == null)
                            {
                                activateSoftwareKeyPage = new Pages.SoftwareKey.ActivateSoftwareKey();

                                if(activateSoftwareKeyPage.IsLicenseActivated)
                                {
                                    string sLicenseActivatedPage = activateSoftwareKeyPage.LicenseSettings.Edition.ToString();
                                    this.NextPage(new Pages.AuthenticationResult(sLicenseActivatedPage));
                                    return IntPtr.Zero;
                                }

                                if(activateSoftwareKeyPage.CanInputLicenseKey())
                                {
                                    activateSoftwareKeyPage.InputLicenseKey(sLicenseKey);
                                }

                                this.ResetPageStack();

                                this.NextPage(activateSoftwareKeyPage);
                            }
                        }
                    }
                    break;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Handler given to self-advancing pages. Raising it acts like pressing Next.
        /// </summary>
        private void m_oNextPageExcetute(object sender, EventArgs e)
        {
            NextPage();
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            BackPage();
        }

        private void btnLater_Click(object sender, RoutedEventArgs e)
        {
            // Without a saved license settings file, the user must confirm leaving
            // unauthenticated. No, the default answer, keeps the window open.
            if(!LicenseAuthenticationSettings.IsFileExists())
            {
                if(MessageBoxBase.ShowQuestionLevelMessage(MLLicenseAuthentication.App.StringResource.LicenseAuthentication.Initialized.Unauthenticated, MessageBoxButton.YesNo, MessageBoxResult.No) == MessageBoxResult.No)
                {
                    return;
                }
            }

            Close();
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            NextPage();
        }

        private void btnFinish_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnSaveExit_Click(object sender, RoutedEventArgs e)
        {
            // Marks the run as authenticated so Closing saves the license settings. Server
            // connection settings are saved only for online licensing.
            App.IsAuthenticated = true;
            if(App.LicenseAuthenticationSettings.License == LicenseAuthenticationType.Online)
            {
                App.IsSaveSASConnectionSettings = true;
            }
            Close();
        }

        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            NextPage();
        }

        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            BackPage();
        }

        private void btnChangeDevice_Click(object sender, RoutedEventArgs e)
        {
            // Only SASConnectionSettings are handled; any other connection type makes the button
            // do nothing.
            if(!((App.ServerConnectionSettings.ConnectionSettings is SASConnectionSettings) == true))
            {
                return;
            }
            SASConnectionSettings oSASConnectionSettings = App.ServerConnectionSettings.ConnectionSettings as SASConnectionSettings;

            bool bWantToIssuePasscode = true;
            // If a passcode was already issued, the user must confirm with Yes. Otherwise the
            // stored passcode is still cleared, but no new one is requested.
            if(App.IsIssuePasscode)
            {
                if(MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_PasscodeIssued", oSASConnectionSettings.LoginId), MessageBoxButton.YesNo, MessageBoxResult.No) != MessageBoxResult.Yes)
                {
                    bWantToIssuePasscode = false;
                }
            }

            oSASConnectionSettings.Passcode = string.Empty;

            if(bWantToIssuePasscode)
            {
                CancellationTokenSource oCancellationTokenSource = new CancellationTokenSource();
                CancellationToken oCancellationToken = oCancellationTokenSource.Token;

                this.UpdateButtonEnabled(false);

                App.IsProccessing = true;

                ProgressMessage oProgressMessage = new ProgressMessage(App.Name, GetString("ProgressMessage.Message"));
                // Closing the progress window cancels the token and turns the UI back on, so the
                // dispatcher callback below drops a late result.
                oProgressMessage.Closed += (s, ea) =>
                {
                    oCancellationTokenSource.Cancel();

                    this.UpdateButtonEnabled(true);

                    App.IsProccessing = false;
                };
                oProgressMessage.Show();

                Task.Run(() =>
                {
                    WizardUserControl oNextPage = null;
                    // Runs off the UI thread. The call may hand back a page to show instead of the
                    // default next page.
                    SASAccess.SASIssuePasscode(App.GetSasThreadIDPrefix() + App.SasThreadIDCharacter, App.ServerConnectionSettings, out oNextPage);

                    App.MainWindow.Dispatcher.Invoke(() =>
                    {
                        // Turned back on before the cancel check, so the UI is usable either way.
                        this.UpdateButtonEnabled(true);

                        if(oCancellationToken.IsCancellationRequested)
                        {
                            return;
                        }

                        oProgressMessage.Close();

                        // A returned page is shown directly. Otherwise the passcode counts as
                        // issued and the current page picks its successor.
                        if(oNextPage != null)
                        {
                            NextPage(oNextPage);
                        }
                        else
                        {
                            App.IsIssuePasscode = true;

                            NextPage();
                        }
                    });
                }, oCancellationToken);
            }
        }

        private void ThemedWindow_Closing(object sender, CancelEventArgs e)
        {
            // Closing is refused while background work runs. The restart task clears the flag
            // before it closes the window again.
            if(App.IsProccessing)
            {
                e.Cancel = true;
                return;
            }

            Exception eMLFMScRestartError = null;
            bool bCacheInitialized = false;

            // The save and service steps run only on the first Close after authentication. The
            // restart task's own Close comes back with m_bIsClosing set and skips them.
            if(App.IsAuthenticated && !this.m_bIsClosing)
            {
                App.LicenseAuthenticationSettings.Save();

                try
                {
                    // The service is stopped before its registration batch runs. The batch is
                    // skipped if the service is still running after the stop; a service not yet
                    // installed counts as stopped, so the batch creates it.
                    if(!ServiceManager.IsStopped())
                    {
                        ServiceManager.Stop();
                    }

                    if(ServiceManager.IsStopped())
                    {
                        try
                        {
                            System.Diagnostics.Process oProcess = new System.Diagnostics.Process();
                            // The batch files are looked up next to this assembly. Online
                            // licensing runs the Register batch, and other types run the Demand
                            // variant.
                            string sCurrentPath = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().EscapedCodeBase).LocalPath);
                            string sRegistBatch;

                            if(App.LicenseAuthenticationSettings.License == LicenseAuthenticationType.Online)
                            {
                                sRegistBatch = "MLFileManager.Service.Register.bat";
                            }
                            else
                            {
                                sRegistBatch = "MLFileManager.Service.Register.Demand.bat";
                            }

                            oProcess.StartInfo.FileName = System.IO.Path.Combine(sCurrentPath, sRegistBatch);
                            oProcess.Start();
                            // Waiting for the batch makes the cache clear, and any restart, happen
                            // only after registration finishes.
                            oProcess.WaitForExit();
                        }
                        catch(Exception exception)
                        {
                            // Kept so the restart task reports this error instead of restarting
                            // the service.
                            eMLFMScRestartError = exception;

                            HandleException(exception, false);
                        }
                    }

                    CommonIO.ClearCacheRootAndCachePendingFolder();
                    // Recorded so the restart task does not clear the cache a second time.
                    bCacheInitialized = true;
                }
                catch(Exception exception)
                {
                    eMLFMScRestartError = exception;

                    HandleException(exception, false);
                }
            }

            // Only on the first Close, matching the license save above.
            if(App.IsSaveSASConnectionSettings && !this.m_bIsClosing)
            {
                App.ServerConnectionSettings.Save();
            }

            // A pending service restart cancels this close. The work runs on a task while the
            // progress window shows with its close button hidden. When done, the task closes the
            // window again, re-entering this handler with IsProccessing false, IsRebootService
            // false and m_bIsClosing true.
            if(App.IsRebootService && ServiceManager.IsStopped())
            {
                this.UpdateButtonEnabled(false);

                App.IsRebootService = false;

                App.IsProccessing = true;

                this.m_bIsClosing = true;

                ProgressMessage oProgressMessage = new ProgressMessage(App.Name, GetString("ProgressMessage.Message"));

                oProgressMessage.UpdateCloseButtonVisibility(false);
                oProgressMessage.Show();

                Task.Run(() =>
                {
                    try
                    {
                        if(eMLFMScRestartError != null)
                        {
                            // Rethrowing sends an earlier registration or cache error to the
                            // single error message in finally, without touching the service.
                            throw eMLFMScRestartError;
                        }

                        if(!ServiceManager.IsStopped())
                        {
                            ServiceManager.Stop();
                        }

                        if(!bCacheInitialized)
                        {
                            CommonIO.ClearCacheRootAndCachePendingFolder();
                        }

                        ServiceManager.Start();
                    }
                    catch(Exception exception)
                    {
                        eMLFMScRestartError = exception;
                    }
                    finally
                    {
                        if(eMLFMScRestartError != null)
                        {
                            App.MainWindow.Dispatcher.Invoke(() =>
                            {
                                MessageBoxBase.ShowErrorLevelMessage(GetString("MessageBoxText.E_FileManagerServiceRestartFailed", eMLFMScRestartError.Message), MessageBoxButton.OK);
                            });
                        }
                    }

                    // Runs after the work whether or not it failed: it restores the UI, clears the
                    // busy flag, and closes the progress window and then the main window.
                    App.MainWindow.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        (App.MainWindow as Main).UpdateButtonEnabled(true);

                        App.IsProccessing = false;

                        oProgressMessage.Close();
                        App.MainWindow.Close();
                    }));
                });

                e.Cancel = true;
                return;
            }
        }

        private void ThemedWindowBase_SourceInitialized(object sender, EventArgs e)
        {            
            // The hook needs the native window handle, which exists from SourceInitialized onward.
            HwndSource hwndSource = PresentationSource.FromVisual(this) as HwndSource;

            if(hwndSource != null)
            {
                hwndSource.AddHook(WndProc);
            }
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Errors from opening help go to HandleException instead of escaping the click
                // handler.
                App.ShowHelp(HelpId);
            }
            catch(Exception exception)
            {
                HandleException(exception, true);
            }
        }
    }
}
