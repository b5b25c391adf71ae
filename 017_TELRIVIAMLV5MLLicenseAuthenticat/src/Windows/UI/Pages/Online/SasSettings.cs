/*
 * A wizard page that collects SAS server connection settings and authenticates against the server
 * in two passes of NextPage. The first pass validates the settings and shows a progress window. It
 * then runs SASAuthentication on a background task and, unless cancelled, raises ExecuteNextPage
 * on the UI thread. The second pass, taken while IsHandle_ExecuteNextPage is set, closes the
 * progress window and chooses the next page from the stored results. CheckServereSetting compares
 * the edited settings with the stored copy loaded in WizardUserControl_Loaded and sets the app's
 * save and reboot flags.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
//
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.App.UI.Dialog;
using TELRIVIA.MLV5.Common.Transfer.Sas;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLLicenseAuthentication.App;
using TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Control;

namespace TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Pages.Online {
	using Manager = TELRIVIA.MLV5.MLLicenseAuthentication.Manager;

	/// <summary>
	/// SasSettings.xaml の相互作用ロジック
	/// </summary>
	public partial class SasSettings : WizardUserControl {
		/// <summary>
		/// Length limits are inclusive and count UTF-16 chars; null or empty input counts as length
		/// 0.
		/// </summary>
		private const int COMPANY_ID_MIN_LENGTH = 3;
		private const int COMPANY_ID_MAX_LENGTH = 64;
		private const string COMPANY_ID_FORMAT = @"^[0-9a-zA-Z@.\-_ ]+$";
		private const int LOGIN_ID_MIN_LENGTH = 4;
		private const int LOGIN_ID_MAX_LENGTH = 64;
		private const string LOGIN_ID_FORMAT = @"^[0-9a-zA-Z@.\-_ ]+$";
		private const int PASSWORD_MIN_LENGTH = 8;
		private const int PASSWORD_MAX_LENGTH = 100;
		/// <summary>
		/// Printable ASCII from '!' to '~', so a space or any non-ASCII character fails.
		/// </summary>
		private const string PASSWORD_FORMAT = @"^[!-~]*$";
		private const int DEVICENAME_MIN_LENGTH = 1;
		private const int DEVICENAME_MAX_LENGTH = 256;

		/// <summary>Get, set DataContext.</summary>
		public ServerConnectionSettings MyData
		{
			get { return this.DataContext as ServerConnectionSettings; }
			set { this.DataContext = value; }
		}

		/// <summary>Get, set ProxyInfoSettings.</summary>
		public ProxyInfoSettings ProxyInfoSettings
		{
			get;
			set;
		}

		/// <summary>
		/// Snapshot of the stored settings, replaced on Loaded; compared in CheckServereSetting to
		/// detect edits.
		/// </summary>
		ServerConnectionSettings _oldServerSettings = new ServerConnectionSettings();

		#region public override event EventHandler ExecuteNextPage

		/// <summary>
		/// 「次ページ」が押されたときのイベント
		/// </summary>
		internal override event EventHandler ExecuteNextPage;

		#endregion public override event EventHandler ExecuteNextPage

		/// <summary>
		/// Results of the background authentication, written by the task in the first pass and read
		/// in the second.
		/// </summary>
		AuthenticateResponse _oResponce = null;
		WizardUserControl _oNextPage = null;
		ProgressMessage _oProgressMessage = null;

		public SasSettings() {
			InitializeComponent();
		}

		/// <summary>
		/// インスタンスの作成
		/// </summary>
		public SasSettings(ServerConnectionSettings serverConnectionSettings) : this() {
			this.btnBack_Visibility = Visibility.Visible;
			this.btnNext_Visibility = Visibility.Visible;
			this.HelpId = "MLLicenseAuthentication_Window_Main_Online_SasSettings";

			this.DataContext = serverConnectionSettings;
		}

		#region public override WizardUserControl NextPage()

		/// <summary>
		/// 「次ページ」ボタン後の、表示するページを返す。
		/// </summary>
		public override WizardUserControl NextPage() {
			// Defaults to this page and is passed by ref to SASAuthentication, which may replace
			// it.
			WizardUserControl oNextPage = this;

			// First pass: validate, then start authentication in the background.
			if (IsHandle_ExecuteNextPage == false) {
				_oResponce = null;
				_oNextPage = null;
				// Validation reads the app-wide settings; a failure shows a warning and returns
				// this, so the page does not change.
				var sasSetting = App.SASAccess.GetSASTransferSettings(Manager.App.ServerConnectionSettings, false);
				if (!DoValidateSasSettings(sasSetting)) {
					return this;
				}

				if (Manager.App.SasClpManager != null) {
					Manager.App.SasClpManager.ClearServerSettings();
					Manager.App.SasClpManager.SetTransferSettings(Manager.App.ServerConnectionSettings);
				}

				if (Manager.App.LicenseAuthenticationSettings.OnlineAuthenticationInfo == null) {
					Manager.App.LicenseAuthenticationSettings.OnlineAuthenticationInfo = new OnlineAuthenticationInfo();
				}

				// These flags are reset by the progress window's Closed handler, whether the user
				// closes it or the second pass does.
				Manager.App.IsProccessing = true;
				IsHandle_ExecuteNextPage = true;
				((Windows.UI.Main)Manager.App.MainWindow).UpdateButtonEnabled(false);

				var oCancellationTokenSource = new CancellationTokenSource();
				var oCancellationToken = oCancellationTokenSource.Token;

				// Progress
				_oProgressMessage = new ProgressMessage(Manager.App.Name, GetString("ProgressMessage.Message"));
				// Closing the window cancels the token, so the task either never starts or skips
				// raising ExecuteNextPage, and the page returns to idle.
				_oProgressMessage.Closed += (s, ea) => {
					oCancellationTokenSource.Cancel();

					IsHandle_ExecuteNextPage = false;
					((Windows.UI.Main)Manager.App.MainWindow).UpdateButtonEnabled(true);
					Manager.App.IsProccessing = false;
				};
				_oProgressMessage.Show();

				var sThreadId = Manager.App.GetSasThreadIDPrefix() + Manager.App.SasThreadIDCharacter;

				Task.Run(() => {
					// Runs off the UI thread; the token is not passed into SASAuthentication, so
					// cancelling does not stop a call already running.
					_oResponce = App.SASAccess.SASAuthentication(sThreadId, Manager.App.ServerConnectionSettings, ref oNextPage, false);
					_oNextPage = oNextPage;
					var eventHandler = this.ExecuteNextPage;
					if (eventHandler != null) {
						if (!oCancellationToken.IsCancellationRequested) {
							// BeginInvoke marshals the event back to the UI thread so the handler
							// can update the wizard.
							Manager.App.MainWindow.Dispatcher.BeginInvoke(new Action(() => eventHandler(this, EventArgs.Empty)));
						}
					}
				}, oCancellationToken);
			} else {
				// Second pass: use the page chosen by the background call and undo the busy state.
				oNextPage = _oNextPage;

				IsHandle_ExecuteNextPage = false;
				((Windows.UI.Main)Manager.App.MainWindow).UpdateButtonEnabled(true);
				if (_oProgressMessage != null) {
					_oProgressMessage.Close();
				}
				Manager.App.IsProccessing = false;

				// Authentication chose some other page: go there, flagging a save if settings
				// changed but not a service reboot.
				if (oNextPage != null && this != oNextPage) {
					CheckServereSetting(false);
					return oNextPage;
				}

				// Past the check above, this holds only when SASAuthentication left the page null;
				// if it left this page, the wizard stays here.
				if ((oNextPage == null) || (this != oNextPage)) {
					// The edition from the response is stored with the current time, restore of
					// option files is offered, and the result page shows the edition name.
					var sasEdition = OnlineAuthenticationInfo.convertEdition(_oResponce.edition);
					CheckServereSetting(true);
					Manager.App.LicenseAuthenticationSettings.OnlineAuthenticationInfo.SASEditionType = sasEdition;
					Manager.App.LicenseAuthenticationSettings.OnlineAuthenticationInfo.LastAuthenticationTime = DateTime.Now;
					Manager.App.PromptRestoreOptionSettingsFiles(sasEdition, _oResponce, false);
					oNextPage = new AuthenticationResult(sasEdition.ToString());
				}
			}
			return oNextPage;
		}

		#endregion public override WizardUserControl NextPage()

		#region public override void SetExecutNextPage(EventHandler handler)

		/// <summary>
		/// 次画面への遷移を実施するイベントを設定する
		/// </summary>
		/// <param name="handler">イベント</param>
		public override void SetExecutNextPage(EventHandler handler) {
			// Only takes effect while authentication is in progress and no handler is set yet, so
			// it must follow the first pass and keeps the first handler given.
			if (IsHandle_ExecuteNextPage) {
				if (ExecuteNextPage == null) {
					ExecuteNextPage = handler;
				}
			}
		}

		#endregion

		/// <summary>
		/// SAS settingのチェック
		/// </summary>
		/// <returns></returns>
		private bool DoValidateSasSettings(SASTransferSettings sasSettings) {
			// Checks run in the order address, company ID, login ID, password, device name; the
			// first failure shows its one warning and stops.
			if (!DoValidateAddress(((SASConnectionSettings)sasSettings).Address)) {
				return false;
			}

			if (!DoValidateCompanyId(sasSettings.CompanyId)) {
				return false;
			}

			if (!DoValidateLoginId(((SASConnectionSettings)sasSettings).LoginId)) {
				return false;
			}

			if (!DoValidatePassword(((SASConnectionSettings)sasSettings).Password)) {
				return false;
			}

			if (!DoValidateDeviceName(((SASConnectionSettings)sasSettings).DeviceName)) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// sas address check
		/// </summary>
		/// <returns></returns>
		private bool DoValidateAddress(string address) {
			if (string.IsNullOrEmpty(address)) {
				MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_SasAddressEmpty"));
				return false;
			}

			bool bResult = false;
			// Needs an absolute URI with scheme http or https, compared case-insensitively; a
			// value with scheme ftp, or one that does not parse, gets the invalid-format warning.
			if (Uri.TryCreate(address, UriKind.Absolute, out Uri uri)) {
				string[] searchStrings = { "https", "http" };
				foreach (var item in searchStrings) {
					if (string.Equals(item, uri.Scheme, StringComparison.InvariantCultureIgnoreCase)) {
						bResult = true;
						break;
					}
				}
			}
			if (bResult == false) {
				MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_SasAddressInvalidFormat"));
				return false;
			}

			return true;
		}

		/// <summary>
		/// sas companyId check
		/// </summary>
		/// <returns></returns>
		private bool DoValidateCompanyId(string companyId) {
			int length = string.IsNullOrEmpty(companyId) ? 0 : companyId.Length;
			if (length < COMPANY_ID_MIN_LENGTH || COMPANY_ID_MAX_LENGTH < length) {
				MessageBoxBase.ShowWarnningLevelMessage(string.Format(GetString("MessageBoxText.W_SasCompanyIdOutOfLength"), COMPANY_ID_MIN_LENGTH, COMPANY_ID_MAX_LENGTH));
				return false;
			}

			// Letters, digits, '@', '.', '-', '_' and space only.
			Regex regex = new Regex(COMPANY_ID_FORMAT);
			if (regex.IsMatch(companyId) == false) {
				MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_SasCompanyIdInvalidFormat"));
				return false;
			}

			return true;
		}

		/// <summary>
		/// sas loginId check
		/// </summary>
		/// <returns></returns>
		private bool DoValidateLoginId(string loginId) {
			int length = string.IsNullOrEmpty(loginId) ? 0 : loginId.Length;
			if (length < LOGIN_ID_MIN_LENGTH || LOGIN_ID_MAX_LENGTH < length) {
				MessageBoxBase.ShowWarnningLevelMessage(string.Format(GetString("MessageBoxText.W_SasLoginIdOutOfLength"), LOGIN_ID_MIN_LENGTH, LOGIN_ID_MAX_LENGTH));
				return false;
			}

			Regex regex = new Regex(LOGIN_ID_FORMAT);
			if (regex.IsMatch(loginId) == false) {
				MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_SasLoginIdInvalidFormat"));
				return false;
			}

			return true;
		}

		/// <summary>
		/// sas password check
		/// </summary>
		/// <returns></returns>
		private bool DoValidatePassword(string password) {
			int length = string.IsNullOrEmpty(password) ? 0 : password.Length;
			if (length < PASSWORD_MIN_LENGTH || PASSWORD_MAX_LENGTH < length) {
				MessageBoxBase.ShowWarnningLevelMessage(string.Format(GetString("MessageBoxText.W_SasPasswordOutOfLength"), PASSWORD_MIN_LENGTH, PASSWORD_MAX_LENGTH));
				return false;
			}

			Regex regex = new Regex(PASSWORD_FORMAT);
			// Both a character-set failure and a policy failure show the same invalid-format
			// warning.
			if ((regex.IsMatch(password) == false) || (DoValidatedPasswordPolicy(password) == false)) {
				MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_SasPasswordInvalidFormat"));
				return false;
			}

			return true;
		}

		/// <summary>
		/// パスワードポリシーの整合性チェック
		/// </summary>
		/// <param name="sPassword"></param>
		/// <returns></returns>
		private bool DoValidatedPasswordPolicy(string sPassword) {
			bool bUpperCaseChar = false;
			bool bLowerCaseChar = false;
			int iNumericCount = 0;


			// Example: "abcdefg1" fails (no uppercase, one digit); "Abcdefg12" passes (uppercase
			// A, lowercase letters, two digits).
			foreach(var c in sPassword) {
				// The else-if chain puts each char in at most one class; symbols count toward
				// none.
				if(char.IsUpper(c)) {
					bUpperCaseChar = true;
				}
				else if(char.IsLower(c)) {
					bLowerCaseChar = true;
				}
				else if(char.IsNumber(c)) {
					iNumericCount++;
				}
			}

			if ((!bUpperCaseChar || !bLowerCaseChar) || iNumericCount < 2)
			{
				return false;
			}
			return true;
			 

		}


		/// <summary>
		/// sas deviceName check
		/// </summary>
		/// <returns></returns>
		private bool DoValidateDeviceName(string deviceName) {
			// Only the length is checked; any characters are allowed.
			int length = string.IsNullOrEmpty(deviceName) ? 0 : deviceName.Length;
			if (length < DEVICENAME_MIN_LENGTH || DEVICENAME_MAX_LENGTH < length) {
				MessageBoxBase.ShowWarnningLevelMessage(string.Format(GetString("MessageBoxText.W_SasDeviceNameOutOfLength"), DEVICENAME_MIN_LENGTH, DEVICENAME_MAX_LENGTH));
				return false;
			}

			return true;
		}

		/// <summary>
		/// サーバー設定処理
		/// </summary>
		/// <returns></returns>
		private void CheckServereSetting(bool bSetReboot) {
			// The SAS-specific fields are reached through a SASConnectionSettings cast of both
			// current and stored settings.
			SASConnectionSettings setting = this.MyData.ConnectionSettings as SASConnectionSettings;
			SASConnectionSettings oldSetting = this._oldServerSettings.ConnectionSettings as SASConnectionSettings;
			if (this.MyData.ServerType == EnumServerType.SAS) {
				// Any difference in address, company ID, login ID, device name or password marks
				// the SAS settings for saving.
				if ((string.Equals(setting.Address, oldSetting.Address) == false) ||
					(string.Equals(setting.SasCompanyId, oldSetting.SasCompanyId) == false) ||
					(string.Equals(setting.LoginId, oldSetting.LoginId) == false) ||
					(string.Equals(setting.DeviceName, oldSetting.DeviceName) == false) ||
					(string.Equals(setting.Password, oldSetting.Password) == false)) {
					// The flag is only ever set here, never cleared.
					Manager.App.IsSaveSASConnectionSettings = true;
				} else if ((this.MyData.ProxyInfoSettings.ProxyType != this._oldServerSettings.ProxyInfoSettings.ProxyType) ||
						((this.MyData.ProxyInfoSettings.ProxyAddress != null || this._oldServerSettings.ProxyInfoSettings.ProxyAddress != null) && 
						(string.Equals(this.MyData.ProxyInfoSettings.ProxyAddress, this._oldServerSettings.ProxyInfoSettings.ProxyAddress) == false)) ||
						(this.MyData.ProxyInfoSettings.ProxyPortNumber != this._oldServerSettings.ProxyInfoSettings.ProxyPortNumber) ||
						(this.MyData.ProxyInfoSettings.ProxyAuthenticationEnabled != this._oldServerSettings.ProxyInfoSettings.ProxyAuthenticationEnabled) ||
						((this.MyData.ProxyInfoSettings.ProxyUser != null || this._oldServerSettings.ProxyInfoSettings.ProxyUser != null) &&
						(string.Equals(this.MyData.ProxyInfoSettings.ProxyUser, this._oldServerSettings.ProxyInfoSettings.ProxyUser) == false)) ||
						((this.MyData.ProxyInfoSettings.ProxyPassword != null || this._oldServerSettings.ProxyInfoSettings.ProxyPassword != null) &&
						(string.Equals(this.MyData.ProxyInfoSettings.ProxyPassword, this._oldServerSettings.ProxyInfoSettings.ProxyPassword) == false)) ){
					Manager.App.IsSaveSASConnectionSettings = true;
				}

				// Reboot is requested only for the SAS server type and only from the path where
				// authentication left the page null.
				if(bSetReboot) {
					Manager.App.IsRebootService = true;
				}
			}
			return;
		}

		private void WizardUserControl_Loaded(object sender, RoutedEventArgs e) {
			// Reloads the stored settings as the comparison baseline, then binds the app's live
			// settings in place of the constructor's DataContext.
			this._oldServerSettings = ServerConnectionSettings.Load();
			this.DataContext = Manager.App.ServerConnectionSettings;
		}

		private void btnSetProxy_Click(object sender, RoutedEventArgs e) {
			// Opens the proxy dialog modally, owned by the window that hosts this page.
			Proxy dlg = new Proxy();
			Window wmain = Window.GetWindow(this);
			dlg.ShowDialog(wmain);
			return;
		}
	}
}
