/*
 * Drives the passcode step of an online license wizard. The user enters a passcode, it is checked
 * locally, and authentication then runs on a background task while a progress window blocks the
 * wizard buttons. NextPage is entered twice per attempt, and IsHandle_ExecuteNextPage tells the
 * two calls apart. The first call validates the passcode and starts the request. When the request
 * finishes, the ExecuteNextPage handler registered through SetExecutNextPage is raised on the UI
 * thread. The second call then reads the response and next page saved in fields and chooses the
 * page to show. A separate button reissues the passcode after the user confirms.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.App.UI.Dialog;
using TELRIVIA.MLV5.Common.Transfer.Sas;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLLicenseAuthentication.App;
using TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Control;

namespace TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Pages.Online
{
    using Manager = TELRIVIA.MLV5.MLLicenseAuthentication.Manager;

    /// <summary>
    /// Passcode.xaml の相互作用ロジック
    /// </summary>
    public partial class Passcode : WizardUserControl
    {
        /// <summary>
        /// パスコードの桁数。
        /// </summary>
        private const int PASSCODE_MIN_LENGTH = 6;
        /// <summary>
        /// Minimum and maximum are equal, so only passcodes of exactly six characters pass the
        /// length check.
        /// </summary>
        private const int PASSCODE_MAX_LENGTH = 6;
        /// <summary>
        /// Allows digits and uppercase ASCII letters only; any lowercase letter or symbol fails the
        /// match.
        /// </summary>
        private const string PASSCODE_FORMAT = @"^[0-9A-Z]+$";

        /// <summary>
        /// SAS認証処理の応答結果
        /// </summary>
        private AuthenticateResponse _oResponce = null;

        /// <summary>
        /// 遷移先の次ページ
        /// </summary>
        private WizardUserControl _oNextPage = null;

        /// <summary>
        /// 処理中メッセージ
        /// </summary>
        private ProgressMessage _oProgressMessage = null;

        /// <summary>
        /// Raised from the background task once authentication returns, unless the progress window
        /// was closed first.
        /// </summary>
        internal override event EventHandler ExecuteNextPage;

        public ServerConnectionSettings MyData
        {
            get
            {
                return this.DataContext as ServerConnectionSettings;
            }
            set
            {
                this.DataContext = value;
            }
        }

        public Passcode()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The login id shown in the guide text stays empty when the connection settings are not
        /// SAS settings.
        /// </summary>
        public Passcode(ServerConnectionSettings serverConnectionSettings)
            : this()
        {
            this.InitializeComponent();

            string sLoginId = string.Empty;

            if (serverConnectionSettings.ConnectionSettings is SASConnectionSettings)
            {
                sLoginId = (serverConnectionSettings.ConnectionSettings as SASConnectionSettings).LoginId;
            }

            this.guideContent.Content = GetString(@"Guide.Content", sLoginId);

            this.btnBack_Visibility = Visibility.Visible;
            this.btnNext_Visibility = Visibility.Visible;

            this.HelpId = "MLLicenseAuthentication_Window_Main_Online_Passcode";

            this.tbePasscode.Focus();

            // Binding target for the passcode field; MyData reads it back as
            // ServerConnectionSettings.
            this.DataContext = serverConnectionSettings;
        }

        /// <summary>
        /// Returns this to stay on the page while validation fails or the request is running. The
        /// real destination is chosen only on the second call, made after ExecuteNextPage fires.
        /// </summary>
        public override WizardUserControl NextPage()
        {
            WizardUserControl oNextPage = this;

            if (false == this.IsHandle_ExecuteNextPage)
            {
                string passcode = @"";
                // Clears the results of a previous attempt so the second call never reads stale
                // values.
                this._oResponce = null;
                this._oNextPage = null;

                // The passcode is read from the app-wide server settings, not from DataContext. A
                // non-SAS connection leaves it empty, which fails validation.
                if (Manager.App.ServerConnectionSettings.ConnectionSettings is SASConnectionSettings)
                {
                    passcode = (Manager.App.ServerConnectionSettings.ConnectionSettings as SASConnectionSettings).Passcode;
                }

                if (false == DoValidatePasscode(passcode))
                {
                    return this;
                }

                // Resets and reloads the transfer settings so the request uses the current
                // connection values.
                if (null != Manager.App.SasClpManager)
                {
                    Manager.App.SasClpManager.ClearServerSettings();
                    Manager.App.SasClpManager.SetTransferSettings(Manager.App.ServerConnectionSettings);
                }

                if (null == Manager.App.LicenseAuthenticationSettings.OnlineAuthenticationInfo)
                {
                    Manager.App.LicenseAuthenticationSettings.OnlineAuthenticationInfo = new OnlineAuthenticationInfo();
                }

                // Set before the task starts so that SetExecutNextPage accepts a handler and the
                // next NextPage call takes the result branch.
                this.IsHandle_ExecuteNextPage = true;

                (Manager.App.MainWindow as Main).UpdateButtonEnabled(false);

                Manager.App.IsProccessing = true;

                CancellationTokenSource oCancellationTokenSource = new CancellationTokenSource();
                CancellationToken oCancellationToken = oCancellationTokenSource.Token;

                this._oProgressMessage = new ProgressMessage(Manager.App.Name, GetString(@"ProgressMessage.Message"));
                // Closing the progress window, either by the user or by the second NextPage call,
                // undoes the busy state. Cancelling the token stops ExecuteNextPage from being
                // raised, and stops the task only if it has not started running yet.
                this._oProgressMessage.Closed += delegate (object s, EventArgs ea)
                {
                    oCancellationTokenSource.Cancel();

                    this.IsHandle_ExecuteNextPage = false;

                    (Manager.App.MainWindow as Main).UpdateButtonEnabled(true);

                    Manager.App.IsProccessing = false;
                };

                this._oProgressMessage.Show();

                string sThreadId = Manager.App.GetSasThreadIDPrefix() + Manager.App.SasThreadIDCharacter;

                // SASAuthentication may replace oNextPage through ref; that value is kept in
                // _oNextPage for the second call.
                Task.Run(() =>
                {
                    // SAS認証処理を実行
                    this._oResponce = App.SASAccess.SASAuthentication(sThreadId, Manager.App.ServerConnectionSettings, ref oNextPage, true);
                    this._oNextPage = oNextPage;

                    // Copied to a local so the null check and the invoke see the same handler.
                    EventHandler oEvent = this.ExecuteNextPage;

                    if (null != oEvent && false == oCancellationToken.IsCancellationRequested)
                    {
                        // The handler drives the UI, so it is marshalled to the main window's
                        // dispatcher instead of running on the pool thread.
                        Manager.App.MainWindow.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            oEvent.Invoke(this, EventArgs.Empty);
                        }));
                    }
                }, oCancellationToken);
            }
            else
            {
                // Second pass: takes the page chosen during authentication and ends the busy
                // state.
                oNextPage = this._oNextPage;

                this.IsHandle_ExecuteNextPage = false;

                (Manager.App.MainWindow as Main).UpdateButtonEnabled(true);

                if (null != this._oProgressMessage)
                {
                    this._oProgressMessage.Close();
                }
                Manager.App.IsProccessing = false;


                // Authentication asked for a different page, so the wizard moves there directly.
                if (null != oNextPage && this != oNextPage)
                {
                    return oNextPage;
                }

                // Null means no follow-up page. If authentication returned this same page, neither
                // branch runs and the wizard stays where it is.
                if (null == oNextPage)
                {
                    // オンライン認証更新・オンライン更新ライセンス画面を表示しない場合は認証結果画面を表示する

                    EnumSASEditionType enumEditionType = OnlineAuthenticationInfo.convertEdition(this._oResponce.edition);

                    // The edition and time of this authentication are stored before the result
                    // page is built.
                    Manager.App.LicenseAuthenticationSettings.OnlineAuthenticationInfo.SASEditionType = enumEditionType;
                    Manager.App.LicenseAuthenticationSettings.OnlineAuthenticationInfo.LastAuthenticationTime = DateTime.Now;

                    Manager.App.IsRebootService = true;

                    // The restore prompt receives the same edition and raw response before the
                    // result page, which displays the edition name.
                    Manager.App.PromptRestoreOptionSettingsFiles(enumEditionType, this._oResponce, true);

                    oNextPage = new AuthenticationResult(enumEditionType.ToString());
                }
            }

            return oNextPage;
        }

        /// <summary>
        /// Attaches a handler only while a request is in flight and only if none is set yet, so
        /// repeated calls never stack handlers.
        /// </summary>
        public override void SetExecutNextPage(EventHandler handler)
        {
            if (this.IsHandle_ExecuteNextPage)
            {
                if (null == this.ExecuteNextPage)
                {
                    this.ExecuteNextPage = handler;
                }
            }
        }

        /// <summary>
        /// パスコード未受信時のパスコード再発行処理
        /// </summary>
        /// <returns></returns>
        private async Task IssuePasscodeTask()
        {
            // Follows the same busy pattern as NextPage but is awaited directly. Closing the
            // window after the call re-enables the buttons through the Closed handler.
            ProgressMessage oProgressMessage = new ProgressMessage(Manager.App.Name, GetString(@"ProgressMessage.Message"));

            (Manager.App.MainWindow as Main).UpdateButtonEnabled(false);

            Manager.App.IsProccessing = true;

            oProgressMessage.Closed += delegate (object s, EventArgs ea)
            {
                (Manager.App.MainWindow as Main).UpdateButtonEnabled(true);

                Manager.App.IsProccessing = false;
            };

            oProgressMessage.Show();

            await Task.Run(() =>
            {
                App.SASAccess.SASIssuePasscode(Manager.App.GetSasThreadIDPrefix() + Manager.App.SasThreadIDCharacter, Manager.App.ServerConnectionSettings);
            });

            // Runs on the UI thread after the await, which triggers the Closed handler.
            oProgressMessage.Close();
        }

        /// <summary>
        /// パスコードのフォーマットチェック
        /// （英数字を６桁で入力できる）
        /// </summary>
        /// <param name="passcode"></param>
        /// <returns></returns>
        private bool DoValidatePasscode(string passcode)
        {
            // Null and empty both count as length zero, so they fail the length check without
            // reaching the regex.
            int pscLength = string.IsNullOrEmpty(passcode) ? 0 : passcode.Length;

            // 桁チェック
            if ((pscLength < Passcode.PASSCODE_MIN_LENGTH) || (Passcode.PASSCODE_MAX_LENGTH < pscLength))
            {
                // The warning text is formatted with the minimum length. For example, "AB12C" has
                // length 5 and stops here; "ab12cd" passes the length check but fails the regex;
                // "AB12CD" returns true.
                MessageBoxBase.ShowWarnningLevelMessage(string.Format(GetString(@"MessageBoxText.W_SasPasscodeOutOfLength"), Passcode.PASSCODE_MIN_LENGTH), MessageBoxButton.OK);
                return false;
            }

            // フォーマットチェック（半角英数字のみ）
            Regex formatChk = new Regex(PASSCODE_FORMAT);
            if (false == formatChk.IsMatch(passcode))
            {
                MessageBoxBase.ShowWarnningLevelMessage(GetString(@"MessageBoxText.W_SasPasscodeInvalidFormat"), MessageBoxButton.OK);
                return false;
            }

            return true;
        }

        /// <summary>
        /// パスコードテキスト欄のタッチ押下時、Windows10の日本語入力欄を起動しない
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbePasscode_GotFocus(object sender, RoutedEventArgs e)
        {
            TextEditBase textbox = sender as TextEditBase;
            // The visible field is a composite control, so the IME is switched off on its inner
            // TextBox named PART_Editor. Nothing happens if that part is not found.
            DependencyObject input = LibUI.FindChild(textbox, typeof(System.Windows.Controls.TextBox), "PART_Editor");
            if (null == input)
            {
                return;
            }
            input.SetValue(InputMethod.IsInputMethodEnabledProperty, false);
        }

        private void btnUnreceivedEmail_Click(object sender, RoutedEventArgs e)
        {
            // Without bound SAS settings there is no login id to show, so the click does nothing.
            if (null == MyData || null == MyData.ConnectionSettings)
            {
                return;
            }

            if (MyData.ConnectionSettings is SASConnectionSettings)
            {
                SASConnectionSettings connectionSettings = MyData.ConnectionSettings as SASConnectionSettings;

                // メッセージ「パスコードがメールアドレス：XXXX宛に届いていませんか？」
                // メッセージ「再発行を行います。よろしいですか？」
                if (MessageBoxResult.Yes == MessageBoxBase.ShowWarnningLevelMessage(GetString(@"MessageBoxText.W_UnreceivedEmail", connectionSettings.LoginId), MessageBoxButton.YesNo, MessageBoxResult.No))
                {
                    // The confirmation defaults to No. The reissue task is started without being
                    // awaited, so the click handler returns while the progress window is still
                    // open.
                    this.IssuePasscodeTask();
                }
            }
        }
    }
}
