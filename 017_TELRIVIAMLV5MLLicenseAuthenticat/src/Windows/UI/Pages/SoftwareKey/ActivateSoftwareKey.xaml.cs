/*
 * Runs a two-step software-key licensing wizard inside ctrlContent: a product-code page that
 * publishes an install code, then an activation-key page, which is either the plain or the
 * simplified variant depending on the app setting. The constructor loads the stored license into
 * DataContext. It then picks the starting page from activation status, the evaluation cache and
 * expiry, and calls MovePage to set buttons, help id, step highlight and focus. NextPage either
 * activates from the typed key or, in simplified mode, runs an online activation on a worker
 * thread. That worker stores its result in fields and raises ExecuteNextPage on the UI thread, and
 * a later NextPage call, with the flag still set, applies the returned key. A WM_COPYDATA hook
 * lets another process push an activation key into the current settings.
 */
using DevExpress.Xpf.Editors;
using TELRIVIA.MLV5.Authenticate;
using TELRIVIA.MLV5.Common.App.UI.Dialog;
using TELRIVIA.MLV5.Common.Transfer.Error;
using TELRIVIA.MLV5.Common.Transfer.License;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLLicenseAuthentication.App;
using TELRIVIA.MLV5.MLLicenseAuthentication.App.CLIArguments.Extensions;
using TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Control;
using TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Pages.SoftwareKey.ActivationPages;
using TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Pages.SoftwareKey.Controls;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Threading;

namespace TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Pages.SoftwareKey
{
    using Manager = TELRIVIA.MLV5.MLLicenseAuthentication.Manager;

    /// <summary>
    /// ActivateSoftwareKey.xaml 的互動邏輯
    /// </summary>
    public partial class ActivateSoftwareKey : WizardUserControl
    {
        /// <summary>
        /// Markers searched for in the license content returned by the online activation; the text
        /// after each marker is cut at a fixed length in NextPage.
        /// </summary>
        private class Const
        {
            /// 啟動金鑰的 Tag 名稱
            public const string ActivationKeyTag = "<ActivationKey>";
            /// <summary>
            /// Followed by a 10-character date string that NextPage parses with DateTime.Parse into
            /// MyData.ExpirationDate.
            /// </summary>
            public const string ExpirationDateTag = "<ExpirationDate>";
        }

        #region Variable

        /// <summary>
        /// Ordered wizard steps: index 0 is the product-code page and index 1 is whichever
        /// activation-key page the app setting selects, so PageCount is 2 after construction.
        /// </summary>
        List<UserControl> m_oPages;

        InputProductCode m_oInputProductCodePage;

        /// <summary>
        /// Both key pages are created and subscribed, but only one of them is added to m_oPages;
        /// IndexOf on the other returns -1.
        /// </summary>
        InputActivationKey m_oInputActivationKeyPage;

        InputActivationKeySimplify m_oInputActivationKeySimplifyPage;

        /// <summary>
        /// Progress window for the online activation; closing it cancels the background task and
        /// restores the buttons and processing flags.
        /// </summary>
        ProgressMessage _oProgressMessage;

        /// <summary>
        /// Result of the online activation, written by the worker task and read on the UI thread by
        /// the second NextPage pass.
        /// </summary>
        ActivateResponse m_oActivateAPIResponse;

        /// <summary>
        /// True unless the request threw or answered with status 400 or 500.
        /// </summary>
        bool m_bActivateAPIResult;

        /// <summary>
        /// Converted error text shown by the second NextPage pass when m_bActivateAPIResult is
        /// false.
        /// </summary>
        string m_sActivateAPIErrorMessage = string.Empty;

        #endregion

        #region Event Handler

        /// <summary>
        /// Raised after a successful activation from a key page, or by the worker task once the
        /// online request ends; SetExecutNextPage assigns at most one handler.
        /// </summary>
        internal override event EventHandler ExecuteNextPage;

        #endregion

        #region Constructor
        
        public ActivateSoftwareKey()
        {
            InitializeComponent();

            this.btnBack_Visibility = Visibility.Visible;
            this.btnNext_Visibility = Visibility.Visible;

            // set initial help id
            this.HelpId = "MLLicenseAuthentication_Window_Main_Software_InputProductCode";

            // Must run before page selection, because MyData reads DataContext, which this call
            // sets.
            SetLicenseSettings();

            // Used below to resume an unfinished evaluation activation at the key-entry step
            // instead of the product-code step.
            MLLicenseAuthentication.App.LicenseActivationCache oGeneratedSoftwareKeysCache = MLLicenseAuthentication.App.GeneratedSoftwareKeysCache.Retrieve();

            // new pages
            this.m_oInputProductCodePage = new InputProductCode();
            this.m_oInputActivationKeyPage = new InputActivationKey();
            this.m_oInputActivationKeySimplifyPage = new InputActivationKeySimplify();
            
            // A key page raising ExecuteActivation runs ActivateLicense and, on success, forwards
            // ExecuteNextPage.
            this.m_oInputActivationKeyPage.ExecuteActivation += this.m_oInputActivationKeyPage_ExecuteActivation;
            this.m_oInputActivationKeySimplifyPage.ExecuteActivation += this.m_oInputActivationKeySimplifyPage_ExecuteActivation;

            // add collection
            this.m_oPages = new List<UserControl>();
            this.m_oPages.Add(this.m_oInputProductCodePage);
            // Only the variant in use joins the list, so IsLastPage and the step indexes see
            // exactly two pages.
            if (MLLicenseAuthentication.Manager.App.IsUseLicenceSimplify)
            {
                this.m_oPages.Add(this.m_oInputActivationKeySimplifyPage);
            }
            else
            {
                this.m_oPages.Add(this.m_oInputActivationKeyPage);
            }

            // Not activated: start at the key page when an evaluation license has a cached product
            // code, else at the product-code page. Activated: start over at the product-code page
            // if expired, else at the key page.
            if (this.MyData.ActualStatus!=Status.Activated)
            {
                 if (this.MyData.IsEvaluationLicense&&oGeneratedSoftwareKeysCache!=null &&!string.IsNullOrWhiteSpace(oGeneratedSoftwareKeysCache.ProductCode) )
                {
                    // 開發版授權檔且已有產品代碼和安裝碼暫存 且沒有完成授權但有產品代碼值即是來自授權啟動畫面 則 跳至授權第二步(輸入啟動金鑰)
                    if (MLLicenseAuthentication.Manager.App.IsUseLicenceSimplify)
                    {
                        ctrlContent.Content=m_oInputActivationKeySimplifyPage;
                    }
                    else
                    {
                        ctrlContent.Content = m_oInputActivationKeyPage;
                    }

                }
                else
                {
                    ctrlContent.Content = m_oInputProductCodePage;
                }
               
            }
            else
            {

                // A license whose ExpirationDate is DateTime.MinValue never counts as expired
                // here, so it goes to the key page.
                if (this.MyData.IsLicenseExpired && this.MyData.ExpirationDate != DateTime.MinValue )
                {
                    // 授權期限到期或還不是開始時間 則 跳至授權第一步(輸入固定機碼)
                    ctrlContent.Content = m_oInputProductCodePage;
                }

                else
                {
                    // 使用序號啟動 則 跳至授權第二步(輸入啟動金鑰)
                    if (MLLicenseAuthentication.Manager.App.IsUseLicenceSimplify)
                    {
                        ctrlContent.Content = m_oInputActivationKeySimplifyPage;
                    }
                    else
                    {
                        ctrlContent.Content = m_oInputActivationKeyPage;
                    }
                }
                
            }
            // move
            int nPageIndex = this.m_oPages.IndexOf(this.CurrentPage);
            // Content is already set, so CurrentPageIndex equals the target. MovePage therefore
            // skips the republish prompt and PublishInstallCode, and only updates buttons, help
            // id, highlight and focus.
            this.MovePage(nPageIndex);
        }

        #endregion

        #region Public Property

        /// <summary>
        /// Exposes the same object held in DataContext; MovePage and SetLicenseSettings can replace
        /// it.
        /// </summary>
        public LicenseSettings LicenseSettings
        {
            get
            {
                return this.MyData;
            }
        }

        #endregion

        #region Private Property

        /// <summary>
        /// Data
        /// </summary>
        LicenseSettings MyData
        {
            get
            {
                // Null when DataContext is not a LicenseSettings; most members dereference MyData
                // without a check.
                return this.DataContext as LicenseSettings;
            }
        }
        
        /// <summary>
        /// 目前的授權頁面
        /// </summary>
        UserControl CurrentPage
        {
            get
            {
                // Whatever page object ctrlContent currently shows, or null if it holds something
                // else.
                return this.ctrlContent.Content as UserControl;
            }
        }

        /// <summary>
        /// 目前的授權頁面的Index
        /// </summary>
        int CurrentPageIndex
        {
            get
            {
                UserControl oPage = this.CurrentPage;
                // -1 both for an empty content area and for a page not in m_oPages.
                if ( oPage == null ) return -1;

                return this.m_oPages.IndexOf( oPage );
            }
        }

        /// <summary>
        /// 是否為最後授權頁面
        /// </summary>
        bool IsLastPage
        {
            get
            {
                // With two pages, true only when the current index is 1.
                return ( this.CurrentPageIndex == ( this.PageCount - 1 ) );
            }
        }

        /// <summary>
        /// 授權頁面數
        /// </summary>
        int PageCount
        {
            get
            {
                if ( this.m_oPages == null )
                    return 0;
                else
                    return this.m_oPages.Count;
            }
        }

        /// <summary>
        /// Set to true only by ActivateLicense and ActivateLicenseAPI; NextPage skips a second
        /// local activation once it is set.
        /// </summary>
        bool IsAuthenticated
        {
            get;
            set;
        }

        /// <summary>
        /// Reads the stored license again instead of using MyData, so it reflects what has been
        /// saved; any load failure or exception yields false.
        /// </summary>
        public bool IsLicenseActivated
        {
            get
            {
                if (TELRIVIA.MLV5.Authenticate.LicenseSettings.Exists())
                {
                    try
                    {
                        Exception exception;
                        // The out exception is not inspected; only a non-null result with
                        // Activated status counts.
                        TELRIVIA.MLV5.Authenticate.LicenseSettings oTestSettings = TELRIVIA.MLV5.Authenticate.LicenseSettings.Load(out exception);
                        if (oTestSettings != null && oTestSettings.ActualStatus == Status.Activated)
                        {
                            return true;
                        }
                        return false;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
                return false;
            }
        }

        #endregion

        #region Event

        #endregion

        #region Private Function

        /// <summary>
        /// 處理WizardUserControl的下一頁Button事件
        /// </summary>
        /// <returns></returns>
        public override WizardUserControl NextPage()
        {
            // Local activation branch: the last page in standard mode, or in simplified mode with
            // the other-PC option checked. The key is activated from MyData.ActivationKey unless
            // already authenticated, and on success the wizard moves to the result step.
            if (this.IsLastPage && (!MLLicenseAuthentication.Manager.App.IsUseLicenceSimplify ||
                                    (MLLicenseAuthentication.Manager.App.IsUseLicenceSimplify && this.CurrentPage==this.m_oInputActivationKeySimplifyPage && this.m_oInputActivationKeySimplifyPage.rdoAnotherPC !=null && this.m_oInputActivationKeySimplifyPage.rdoAnotherPC.IsChecked == true )))
            {

                if (this.IsAuthenticated == false)
                {

                    // Timed licenses are not activated from a typed key here; a warning is shown
                    // and the wizard stays on this page.
                    if (this.MyData.IsTimedLicense)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(
                            MLV5.MLLicenseAuthentication.App.StringResource.Message.ActivationKey.NotSelectFile,
                            MessageBoxButton.OK, null, "#AppName#");
                        return this;
                    }

                    if (this.ActivateLicense() == false)
                    {
                        return this;
                    }
                }

                // The edition name is passed to the result step.
                return new AuthenticationResult(this.MyData.Edition.ToString());
            }

            // Reached on the last page only in simplified mode without the other-PC option, which
            // uses the online activation.
            if (this.IsLastPage)
            {
                // Two passes share IsHandle_ExecuteNextPage and IsProccessing. The first click
                // finds one of them false, sets both, starts the request and returns. A later call
                // with both still true takes the else branch and consumes the stored result.
                if (!IsHandle_ExecuteNextPage || !MLLicenseAuthentication.Manager.App.IsProccessing)
                {
                    MLLicenseAuthentication.Manager.App.IsProccessing = true;
                    IsHandle_ExecuteNextPage = true;
                    (MLLicenseAuthentication.Manager.App.MainWindow as Main).UpdateButtonEnabled(false);

                    System.Threading.CancellationTokenSource cancellationTokenSource = new System.Threading.CancellationTokenSource();
                    System.Threading.CancellationToken cancellationToken = cancellationTokenSource.Token;

                    // The Closed handler also runs when the second pass closes this window, so
                    // state is reset either way.
                    this._oProgressMessage = new ProgressMessage(
                        MLLicenseAuthentication.Manager.App.Name, this.GetString("ProgressMessage.Message"));
                    this._oProgressMessage.Closed += (s, ea) =>
                    {
                        cancellationTokenSource.Cancel();
                        IsHandle_ExecuteNextPage = false;
                        (MLLicenseAuthentication.Manager.App.MainWindow as Main).UpdateButtonEnabled(true);

                        MLLicenseAuthentication.Manager.App.IsProccessing = false;
                    };
                    this._oProgressMessage.Show();

                    // Read into locals on the UI thread before the task starts, so the worker does
                    // not read the data-bound object.
                    string sProductCode = this.MyData.ProductCode.Clone() as string;
                    string sInstallCode = this.MyData.InstallCode.Clone() as string;

                    System.Threading.Tasks.Task.Run(() =>
                    {

                        // Reset at the start of every run so a previous failure or response does
                        // not carry over.
                        this.m_bActivateAPIResult = true;
                        this.m_sActivateAPIErrorMessage = string.Empty;
                        this.m_oActivateAPIResponse = null;

                        try
                        {
                            string sPCName = System.Environment.MachineName;
                            // A placeholder name is sent when the machine name is empty.
                            if (string.IsNullOrEmpty(sPCName))
                            {
                                sPCName = "dummy_name";
                            }
                            this.m_oActivateAPIResponse = MLLicenseAuthentication.Manager.App.LicenseTransfer.Activate(sProductCode, sInstallCode, sPCName, string.Empty);

                            // Only 400 and 500 mark failure; any other status code is treated as
                            // success and its response is used by the second pass.
                            if (this.m_oActivateAPIResponse.StatusCode == 400 || this.m_oActivateAPIResponse.StatusCode == 500)
                            {
                                this.m_bActivateAPIResult = false;
                                this.m_sActivateAPIErrorMessage = Common.Transfer.Error.ConvertLicenseError.ConvertSoftwareLicenseAPIErrorToErrorMessage(this.m_oActivateAPIResponse.StatusCode, this.m_oActivateAPIResponse.Message);
                            }

                        }
                        catch (Exception objError)
                        {
                            this.m_bActivateAPIResult = false;
                            this.m_sActivateAPIErrorMessage = Common.Transfer.Error.ConvertLicenseError.ConvertExceptionToErrorMessage(objError);
                        }

                        // Copied to a local before the null check. The event is raised only if the
                        // progress window was not closed, and it is marshalled to the main window
                        // dispatcher. If the user closes the window first, the fields are set but
                        // no event follows.
                        EventHandler oEvent = this.ExecuteNextPage;
                        if (oEvent != null && !cancellationToken.IsCancellationRequested)
                        {
                            MLLicenseAuthentication.Manager.App.MainWindow.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                oEvent(this, EventArgs.Empty);
                            }));
                        }

                    },
                    cancellationToken);
                    // Returns this so the wizard stays on the current page while the request runs.
                    return this;

                }
                else
                {
                    // Second pass: UI state is restored before the stored result is applied.
                    IsHandle_ExecuteNextPage =  false;
                    (MLLicenseAuthentication.Manager.App.MainWindow as Main).UpdateButtonEnabled(true);
                    if (this._oProgressMessage != null)
                    {
                        this._oProgressMessage.Close();
                    }

                    MLLicenseAuthentication.Manager.App.IsProccessing = false;

                    if (this.m_bActivateAPIResult)
                    {
                        string sLicenseKey = string.Empty;


                        // Timed license: the key and expiry are cut out of the returned content.
                        // Example: with "<ActivationKey>" at index 0, the key is the 31 characters
                        // from index 15 with dashes removed; "<ExpirationDate>" is 16 characters,
                        // and the 10 characters after it are parsed.
                        if (this.MyData.IsTimedLicense)
                        {
                            string sLicenseContent = this.m_oActivateAPIResponse.LicenseKey.Clone() as string;
                            string sExpDateStr = string.Empty;
                            DateTime? dtExpDate = null;
                            if (!string.IsNullOrEmpty(sLicenseContent))
                            {
                                int nStartIndex = sLicenseContent.IndexOf(Const.ActivationKeyTag);
                                // 目前原廠秘書還不會直接給啟用金鑰，先以 31 碼替代
                                if (nStartIndex >= 0)
                                {
                                    try
                                    {
                                        // If fewer than 31 characters follow the tag, Substring
                                        // throws and the key stays empty.
                                        sLicenseKey = sLicenseContent.Substring(nStartIndex + Const.ActivationKeyTag.Length, 31).Replace("-", "");
                                    }
                                    catch
                                    { }
                                }


                                // 檢查授權效期
                                int nExpDateIndex = sLicenseContent.IndexOf(Const.ExpirationDateTag);
                                if (nExpDateIndex >= 0)
                                {
                                    try
                                    {
                                        // A short or unparseable date leaves dtExpDate null; a
                                        // parsed date is written to MyData before the key is
                                        // checked below.
                                        sExpDateStr = sLicenseContent.Substring(nExpDateIndex + Const.ExpirationDateTag.Length, 10);
                                        dtExpDate = DateTime.Parse(sExpDateStr);
                                        this.MyData.ExpirationDate = dtExpDate.Value;
                                    }
                                    catch { }
                                }
                            }
                            // Any missing piece shows a data error and stops before activation, so
                            // IsAuthenticated stays false.
                            if (string.IsNullOrEmpty(sLicenseKey) || string.IsNullOrEmpty(sExpDateStr) || !dtExpDate.HasValue)
                            {
                                MessageBoxBase.ShowWarnningLevelMessage(
                                GetString("Message.ActivationAPIError", GetString("ActivationAPIError.DataError")),
                                MessageBoxButton.OK, null, "#AppName#");
                                return this;
                            }
                        }
                        else
                        {
                            // For other license types the returned key is used as is.
                            sLicenseKey = this.m_oActivateAPIResponse.LicenseKey;

                        }

                        // Applies the key, saves through ActivateSoftwareKeys and sets
                        // IsAuthenticated on success.
                        if (this.ActivateLicenseAPI(sLicenseKey) == false)
                        {
                            return this;
                        }

                        return new AuthenticationResult(this.MyData.Edition.ToString());
                    }
                    else
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(
                        GetString("Message.ActivationAPIError", this.m_sActivateAPIErrorMessage),
                        MessageBoxButton.OK, null, "#AppName#");
                        return this;
                    }
                }
            }

            // Not the last page: advance one step. Leaving the product-code page publishes the
            // install code, and a failure keeps the current page.
            this.MovePage(this.CurrentPageIndex + 1);
            return this;
        }

        /// <summary>
        /// 處理WizardUserControl的上一頁Button事件
        /// </summary>
        /// <returns></returns>
        public override WizardUserControl BackPage()
        {
            // MovePage returns false only for an out-of-range index. Example: from index 0 the
            // target -1 fails, so the base class handles Back. MovePage also clears
            // IsHandle_ExecuteNextPage first, even when it returns false.
            if (this.MovePage(this.CurrentPageIndex - 1))
                return this;

            return base.BackPage();
        }

        /// <summary>
        /// 設定啟用授權
        /// </summary>
        /// <param name="handler">This delegate when is null, may raise ApplicationException.</param>
        public override void SetExecutNextPage(EventHandler handler)
        {
            // A handler is accepted only while the flag is set, which is when a timed license is
            // on a key page or an online request is in flight. Once assigned, later calls do not
            // replace it.
            if (this.IsHandle_ExecuteNextPage)
            {
                if (this.ExecuteNextPage == null)
                {
                    this.ExecuteNextPage = handler;
                }
            }
        }

        /// <summary>
        /// 判斷授權作業是否可以輸入啟動金鑰
        /// </summary>
        public bool CanInputLicenseKey()
        {
            // A pushed key is accepted only after both product code and install code exist in the
            // current settings.
            if (this.MyData == null)
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(this.MyData.InstallCode) || string.IsNullOrWhiteSpace(this.MyData.ProductCode))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 設定啟動金鑰
        /// </summary>
        /// <param name="licenseKey">啟動金鑰</param>
        /// <exception cref="System.ArgumentNullException">無法上傳啟動金鑰</exception>
        public void InputLicenseKey(string licenseKey)
        {
            try
            {
                // An empty or whitespace key is reported through HandleException and not rethrown,
                // so callers see no exception.
                if (string.IsNullOrWhiteSpace(licenseKey))
                {
                    throw new ArgumentNullException("licenseKey");
                }

                // Assigned synchronously through the dispatcher, so the activation that follows reads
                // this key and a caller on another thread can set it.
                // The key is stored upper-cased.
                base.Dispatcher.Invoke(new Action(() =>
                {
                    this.MyData.ActivationKey = licenseKey.ToUpperInvariant();
                }));
            }
            catch (Exception ex)
            {
                base.HandleException(ex, false);
            }
        }

        /// <summary>
        /// 進行啟動
        /// </summary>
        public bool PerformLicenseActivation()
        {
            // Runs the same local activation as the key pages, using the key already stored in
            // MyData.ActivationKey.
            return ActivateLicense(false);
        }

        /// <summary>
        /// 處理 Windows Message
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="msg"></param>
        /// <param name="wParam"></param>
        /// <param name="lParam"></param>
        /// <param name="handled"></param>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref Boolean handled)
        {
            // Always returns zero and never sets handled, so WPF keeps passing the message along.
            switch (msg)
            {
                // 接收到 WM_COPYDATA  的處理
                case (int)Manager.WM_COPYDATA:
                    // Only WM_COPYDATA messages with a zero wParam are read.
                    if (wParam == IntPtr.Zero)
                    {
                        // The payload string is read from the COPYDATASTRUCT that lParam points
                        // to.
                        Manager.COPYDATASTRUCT myCDS = (Manager.COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(Manager.COPYDATASTRUCT));

                        if (string.IsNullOrWhiteSpace(myCDS.lpData))
                        {
                            return IntPtr.Zero;
                        }

                        // The prefix is compared case-insensitively.
                        if (myCDS.lpData.StartsWith("/url", StringComparison.InvariantCultureIgnoreCase))
                        {
                            ActivateSoftwareKey oInnerThis = this;

                            string sLicenseKey = string.Empty;

                            // A key is not injected once the stored license is already activated.
                            if (oInnerThis.IsLicenseActivated)
                            {
                                return IntPtr.Zero;
                            }

                            // Expects "<function>&LicenseKey=<key>". With fewer parts, or a
                            // different function or parameter name, the key stays empty. The text
                            // is lower-cased, and InputLicenseKey upper-cases the key again.
                            myCDS.lpData.TryGetLicenseKey(out sLicenseKey);

                            // If parsing left the key empty, InputLicenseKey reports an
                            // ArgumentNullException through HandleException and the settings are
                            // unchanged.
                            if (oInnerThis.CanInputLicenseKey())
                            {
                                oInnerThis.InputLicenseKey(sLicenseKey);
                            }
                        }
                    }
                    break;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// 移動至某頁
        /// </summary>
        /// <param name="nTargetPageIndex">要眺轉的目標頁面的Index</param>
        /// <returns>處理結果</returns>
        private bool MovePage(int nTargetPageIndex)
        {
            // Cleared on every call, including out-of-range targets; the timed key-page case below
            // sets it again.
            IsHandle_ExecuteNextPage = false;

            try
            {
                // Out-of-range targets leave the page and buttons unchanged and report false.
                if (nTargetPageIndex < 0 || (this.PageCount - 1) < nTargetPageIndex)
                    return false;

                // Going back to the product-code step from another step asks whether to republish.
                // Answering No keeps the current page and returns true, so BackPage does not fall
                // through to the base class.
                if ((this.CurrentPageIndex != 0) && (nTargetPageIndex == 0))
                {
                    if (MessageBoxBase.ShowWarnningLevelMessage(StringResource.Message.ProductCode.IsExecuteRepublish, MessageBoxButton.YesNo, MessageBoxResult.No, "#AppName#") != MessageBoxResult.Yes)
                    {
                        // In simplified timed mode, Next is shown again unless the other-PC option
                        // is checked.
                        if(Manager.App.IsUseLicenceSimplify&&
                            this.CurrentPage == this.m_oInputActivationKeySimplifyPage
                            && MyData.IsTimedLicense)
                        {
                            if (this.m_oInputActivationKeySimplifyPage.rdoAnotherPC != null && this.m_oInputActivationKeySimplifyPage.rdoAnotherPC.IsChecked == true)
                            {
                                this.btnNext_Visibility = System.Windows.Visibility.Collapsed;
                            }
                            else
                            {
                                this.btnNext_Visibility = System.Windows.Visibility.Visible;
                            }

                        }

                        return true;
                    }

                    // Answering Yes replaces DataContext with fresh settings that keep only the
                    // evaluation history and deactivation key, so codes and the activation key are
                    // cleared.
                    LicenseSettings oOldSettings = this.DataContext as LicenseSettings;

                    EvaluationHistory evaluationHistory = null;
                    string sDeactivationKey = string.Empty;

                    if (oOldSettings != null)
                    {
                        if (oOldSettings.EvaluationHistory != null)
                        {
                            evaluationHistory = oOldSettings.EvaluationHistory;
                        }
                        sDeactivationKey = oOldSettings.DeactivationKey;
                    }

                    var oSettings = new LicenseSettings();

                    if (evaluationHistory != null)
                    {
                        oSettings.EvaluationHistory = evaluationHistory;
                    }
                    oSettings.DeactivationKey = sDeactivationKey;

                    this.DataContext = oSettings;

                    this.HelpId = "MLLicenseAuthentication_Window_Main_Software_InputProductCode";
                }

                // Moving away from the product-code page publishes the install code first; on
                // failure the page stays and true is returned so callers do not treat it as a bad
                // index.
                if ((this.CurrentPageIndex != nTargetPageIndex) && (this.CurrentPage == this.m_oInputProductCodePage))
                {
                    if (this.PublishInstallCode() == false)
                        return true;
                }

                this.ctrlContent.Content = this.m_oPages[nTargetPageIndex];

                // True whenever the target page is in m_oPages, since Content was just assigned
                // from that list.
                if (this.CurrentPageIndex == nTargetPageIndex)
                {
                    if (MLLicenseAuthentication.Manager.App.IsUseLicenceSimplify)
                    {
                        this.btnNext_Visibility = System.Windows.Visibility.Visible;

                    }
                    else
                    {
                        // In standard mode a timed license hides Next on the key page.
                        this.btnNext_Visibility = ((this.CurrentPage == this.m_oInputActivationKeyPage) && (this.MyData.IsTimedLicense) ? Visibility.Collapsed : Visibility.Visible);
                    }


                    // Lets SetExecutNextPage accept a handler while a timed license is on a key
                    // page.
                    if (this.CurrentPage == this.m_oInputActivationKeyPage || this.CurrentPage == this.m_oInputActivationKeySimplifyPage)
                    {
                        if (this.MyData.IsTimedLicense)
                        {
                            IsHandle_ExecuteNextPage = true;
                        }
                    }
                }

                // Help id follows the page and, on key pages, whether the license is timed or
                // permanent.
                if (this.CurrentPage != this.m_oInputProductCodePage)
                {
                    if (this.MyData.LicenseType == LicenseType.Timed)
                    {
                        this.HelpId = "MLLicenseAuthentication_Window_Main_Software_InputActivationKeyTimed";
                    }
                    else
                    {
                        this.HelpId = "MLLicenseAuthentication_Window_Main_Software_InputActivationKeyPermanent";
                    }
                }
                else
                {
                    this.HelpId = "MLLicenseAuthentication_Window_Main_Software_InputProductCode";
                }
                this.UpdateProcedure();

            }
            finally
            {
                // Runs in finally so focus is updated even on early returns.
                this.UpdateKeyboardFocus();
            }

            return true;
        }

        /// <summary>
        /// 設定keyboard focus
        /// </summary>
        /// <returns></returns>
        private void UpdateKeyboardFocus()
        {
            Object oCurrentPage = this.CurrentPage;

            UIElement nFocusTargetControl = null;

            if (oCurrentPage == this.m_oInputProductCodePage)
            {
                nFocusTargetControl = this.m_oInputProductCodePage.txtProductCode;
            }
            else if (oCurrentPage == this.m_oInputActivationKeyPage)
            {
                // A timed license focuses the activation-file button instead of the key text box.
                if (this.MyData == null || this.MyData.IsTimedLicense == false)
                {
                    nFocusTargetControl = this.m_oInputActivationKeyPage.txtActivationKey;
                }
                else
                {
                    nFocusTargetControl = this.m_oInputActivationKeyPage.btnSelectActivationFile;
                }
            }
            else if (oCurrentPage == this.m_oInputActivationKeySimplifyPage)
            {
                nFocusTargetControl = this.m_oInputActivationKeySimplifyPage.rdoInternet;
            }

            if (nFocusTargetControl == null)
                return;

            // 必須要透過 Dispatcher 設定 Focus，否則無法 work (因為前面呼叫的流程可能使用 Invoke、BeginInvoke…)
            // Focus 使用最低的優先權處理 
            this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                System.Windows.Input.Keyboard.Focus(nFocusTargetControl);
            }));
        }

        /// <summary>
        /// 更新程序
        /// </summary>
        /// <returns></returns>
        private void UpdateProcedure()
        {
            Object oCurrentPage = this.CurrentPage;

            // Highlights the step label of the visible page; the key label tracks whichever key
            // page the mode uses.
            this.lblInputProductCode.IsHighlighted = (oCurrentPage == this.m_oInputProductCodePage);
            if (MLLicenseAuthentication.Manager.App.IsUseLicenceSimplify)
            {
                this.lblInputActivationKey.IsHighlighted = (oCurrentPage == this.m_oInputActivationKeySimplifyPage);
            }
            else
            {
                this.lblInputActivationKey.IsHighlighted = (oCurrentPage == this.m_oInputActivationKeyPage);
            }
            
        }

        /// <summary>
        /// Loads the stored license into DataContext. Load errors are reported without rethrowing,
        /// and the finally block always assigns DataContext, even null when loading threw.
        /// </summary>
        private void SetLicenseSettings()
        {
            LicenseSettings oData = null;

            try
            {
                Exception objError;
                oData = LicenseSettings.Load(out objError);

                if (objError != null)
                {
                    base.HandleException(objError, false);
                }
            }
            catch (Exception ex)
            {
                base.HandleException(ex, false);
            }
            finally
            {
                // Fresh settings replace the loaded ones when none loaded, they are not activated,
                // or they are activated but expired with a real expiry date; valid activated
                // settings are kept as loaded.
                if (oData == null || oData.ActualStatus != Status.Activated ||
                    (oData.ActualStatus == Status.Activated && oData.IsLicenseExpired && oData.ExpirationDate != DateTime.MinValue)
                    )
                {
                    LicenseSettings oOldLicenseSettings = oData;
                    EvaluationHistory evaluationHistory = null;
                    string sDeactivationKey = string.Empty;

                    if (oData != null)
                    {
                        if (oData.EvaluationHistory != null)
                        {
                            evaluationHistory = oData.EvaluationHistory;
                        }
                        if (!string.IsNullOrWhiteSpace(oData.DeactivationKey))
                        {
                            sDeactivationKey = oData.DeactivationKey;
                        }
                    }

                    oData = new LicenseSettings();

                    if (evaluationHistory != null)
                    {
                        oData.EvaluationHistory = evaluationHistory;
                        // The license type is carried over only when evaluation history exists;
                        // that history came from the old settings, so they are non-null here.
                        oData.LicenseType = oOldLicenseSettings.LicenseType;
                    }

                    // For an evaluation license, the product code is restored only if it matches
                    // the cached product code, which lets the constructor resume at the key step.
                    if (oOldLicenseSettings != null && oOldLicenseSettings.IsEvaluationLicense)
                    {
                        LicenseActivationCache oGeneratedSoftwareKeysCache = GeneratedSoftwareKeysCache.Retrieve();
                        if (oGeneratedSoftwareKeysCache != null && !string.IsNullOrWhiteSpace(oOldLicenseSettings.ProductCode) &&
                            oOldLicenseSettings.ProductCode == oGeneratedSoftwareKeysCache.ProductCode)
                        {
                            oData.ProductCode = oGeneratedSoftwareKeysCache.ProductCode;
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(sDeactivationKey))
                    {
                        // Copied only when the old settings had a non-blank deactivation key.
                        oData.DeactivationKey = oOldLicenseSettings.DeactivationKey;
                    }

                }
                this.DataContext = oData;
            }
        }

        /// <summary>
        /// 產生安裝碼
        /// </summary>
        /// <returns>產生結果</returns>
        private Boolean PublishInstallCode()
        {
            try
            {
                // A validation error on the product-code box becomes the length message in the
                // catch below.
                if (this.m_oInputProductCodePage.txtProductCode.HasValidationError)
                {
                    throw new ArgumentException(StringResource.Message.ProductCode.InvalidLength);
                }

                Boolean bResult = MLLicenseAuthentication.App.ActivateSoftwareKeys.PublishInstallCode(this.MyData.ProductCode, this.MyData);

                // The install code is taken from the cache only when the cache has both values and
                // belongs to the same product code.
                LicenseActivationCache oGeneratedSoftwareKeysCache = GeneratedSoftwareKeysCache.Retrieve();
                if (oGeneratedSoftwareKeysCache != null &&
                    (!oGeneratedSoftwareKeysCache.IsEitherActivationPropertyEmpty()) &&
                    oGeneratedSoftwareKeysCache.ProductCode == this.MyData.ProductCode)
                {
                    this.MyData.InstallCode = oGeneratedSoftwareKeysCache.InstallCode;
                }

                return bResult;
            }
            catch (Exception ex)
            {
                // Any exception is shown as a warning and reported as failure, so MovePage stays
                // on the product-code page.
                MessageBoxBase.ShowWarnningLevelMessage(ex.Message, MessageBoxButton.OK, null, "#AppName#");
                return false;
            }
        }

        /// <summary>
        /// 啟用授權
        /// </summary>
        /// <returns>啟用授權結果</returns>
        private Boolean ActivateLicense(bool bShowMessage =true)
        {
            try
            {
                // Checks the key text box of whichever key page the mode uses before activating.
                if (MLLicenseAuthentication.Manager.App.IsUseLicenceSimplify)
                {
                    if (this.m_oInputActivationKeySimplifyPage.txtActivationKey.HasValidationError)
                    {
                        throw new ArgumentException(StringResource.Message.ActivationKey.InvalidLength);
                    }
                }
                else if (this.m_oInputActivationKeyPage.txtActivationKey.HasValidationError)
                {
                    throw new ArgumentException(StringResource.Message.ActivationKey.InvalidLength);
                }

                // The key comes from MyData.ActivationKey, which either the text box or
                // InputLicenseKey fills.
                if (MLLicenseAuthentication.App.ActivateSoftwareKeys.ActivateLicense( this.MyData.ActivationKey, this.MyData, true) == false)
                {
                    return false;
                }

                this.IsAuthenticated = true;

                return true;
            }
            catch (Exception ex)
            {
                // Any exception, including validation, is shown to the user and returns false
                // without setting IsAuthenticated.
                MessageBoxBase.ShowWarnningLevelMessage(ex.Message, MessageBoxButton.OK, null, "#AppName#");
                return false;
            }
        }

        /// <summary>
        /// 啟用授權
        /// </summary>
        /// <returns>啟用授權結果</returns>
        private Boolean ActivateLicenseAPI( string sLicenseKey)
        {
            try
            {
                // Same activation as ActivateLicense, but with the key from the online response
                // and no text-box validation.
                if (MLLicenseAuthentication.App.ActivateSoftwareKeys.ActivateLicense( sLicenseKey, this.MyData, true) == false)
                {
                    return false;
                }

                this.IsAuthenticated = true;

                return true;
            }
            catch (Exception ex)
            {
                MessageBoxBase.ShowWarnningLevelMessage( ex.Message, MessageBoxButton.OK, null, "#AppName#" );
                return false;
            }
        }

        /// <summary>
        /// On success ExecuteNextPage is raised synchronously on the calling thread; on failure
        /// ActivateLicense has already shown the message.
        /// </summary>
        private void m_oInputActivationKeyPage_ExecuteActivation(object sender, EventArgs e)
        {
            if (this.ActivateLicense() == false)
            {
                return;
            }

            EventHandler oEvent = this.ExecuteNextPage;
            if (oEvent != null)
            {
                oEvent(this, EventArgs.Empty);
            }


        }

        /// <summary>
        /// Same flow as the standard key page's handler.
        /// </summary>
        private void m_oInputActivationKeySimplifyPage_ExecuteActivation(object sender, EventArgs e)
        {
            if (this.ActivateLicense() == false)
            {
                return;
            }

            EventHandler oEvent = this.ExecuteNextPage;
            if (oEvent != null)
            {
                oEvent(this, EventArgs.Empty);
            }


        }

        #endregion

        #region Control Event

        /// <summary>
        /// Done on Loaded because PresentationSource.FromVisual needs the control attached to a
        /// window.
        /// </summary>
        private void WizardUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // 設定 WndProc 的訊息路線
            ((HwndSource)PresentationSource.FromVisual(this)).AddHook(new HwndSourceHook(WndProc));
        }
        #endregion

    }
}
