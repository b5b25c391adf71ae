/*
 * Shows a modal license-problem dialog and lets the user pick how the application proceeds. It
 * takes the settings, authentication result, edition and error details given to the constructor
 * and turns them into one of several screen states by setting the visibility of the radio buttons,
 * buttons, offline-expiry grid and labels. InitDisplay builds the starting screen on load and
 * again on Return; btnOther_Click switches to a HASP-or-trial choice screen, and btnOffline_Click
 * switches to an offline screen or closes the dialog. Retry, Next and Offline call Manager.App to
 * authenticate or to set start flags and the edition, then close with DialogResult true, while
 * Finish and Close end with false. The fields hold the constructor input and any error text
 * refreshed by a retry; m_bExecuteOffline, once set by the Offline button, changes what
 * InitDisplay shows afterwards.
 */
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Transfer.Error;
using TELRIVIA.MLV5.Controls;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;

namespace TELRIVIA.MLV5.Common.App.UI.Dialog
{
    /// <summary>
    /// CheckAuthorizeLicense.xaml の相互作用ロジック
    /// </summary>
    public partial class CheckAuthorizeLicense : ThemedWindowBase
    {
        /// <summary>
        /// Settings read by every screen builder. InitDisplay reads its License with no null check
        /// whenever the result is not LicenseNotSelected, and btnRetry_Click and btnOther_Click
        /// read it unconditionally, so it must be non-null in those cases; only the offline paths
        /// test it for null.
        /// </summary>
        private LicenseAuthenticationSettings m_oLicenseAuthenticationSettings = null;
        /// <summary>
        /// Edition passed in by the caller. CanTrial returns false when this is NotAllow, and
        /// InitDisplay passes it to AuthenticateBase.IsOperateEdition to decide whether a
        /// successful check still needs the Guide03 screen.
        /// </summary>
        private EnumOperateEdition m_eOperateEdition = EnumOperateEdition.NotAllow;
        /// <summary>
        /// Assigned only in the constructor and never changed by a retry, so InitDisplay and
        /// GetSoftwareErrorMessage always branch on the first result even after a later retry has
        /// failed.
        /// </summary>
        private EnumLicenseAuthResult m_eLicenseAuthResult = EnumLicenseAuthResult.NotCheck;
        /// <summary>
        /// Inserted into the GuideOnline01 text and shown as the warning when an online retry
        /// fails; btnRetry_Click replaces it when the retry returns error data.
        /// </summary>
        private string m_sOnlineErrorMessage = string.Empty;
        /// <summary>
        /// This status and the message below it are what DetailErrorInfo shows. The Detail button
        /// appears on the online screens only when at least one of the two is non-empty.
        /// </summary>
        private string m_sDetailDialogStatus = string.Empty;
        /// <summary>
        /// Also read by IsEnableOfflineButton, where particular contents turn the Offline button
        /// off.
        /// </summary>
        private string m_sDetailDialogMessage = string.Empty;
        private string m_sOnlineEdition = string.Empty;
        /// <summary>
        /// Set to true by the Offline button and never reset in this class, so every later Return
        /// for a license type outside HASP, SoftwareKey and Trial rebuilds the offline screen
        /// whatever the stored result is.
        /// </summary>
        private bool m_bExecuteOffline = false;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CheckAuthorizeLicense(LicenseAuthenticationSettings licenseAuthenticationSettings, EnumOperateEdition eOperateEdition, EnumLicenseAuthResult eLicenseAuthResult, AuthenticationErrorData oAuthenticationErrorData)
        {
            // Must run before SetResources, which assigns content and styles to the named controls
            // that this call creates.
            InitializeComponent();

            SetResources();

            // The settings object is stored as given, not copied, so later reads of
            // OnlineAuthenticationInfo see any change the caller makes to it.
            m_oLicenseAuthenticationSettings = licenseAuthenticationSettings;
            m_eOperateEdition = eOperateEdition;
            m_eLicenseAuthResult = eLicenseAuthResult;
            // With null error data the four strings stay empty. In that case the Detail button
            // stays hidden and IsEnableOfflineButton returns true.
            if (oAuthenticationErrorData != null)
            {
                m_sOnlineErrorMessage = oAuthenticationErrorData.ErrorMessage;
                m_sDetailDialogStatus = oAuthenticationErrorData.DetailStatus;
                m_sDetailDialogMessage = oAuthenticationErrorData.DetailMessage;
                m_sOnlineEdition = oAuthenticationErrorData.Edition;
            }

            // Picks the help topic that btnHelp_Click opens. Any application type not listed
            // leaves HelpId unassigned by this constructor.
            switch (Manager.App.ApplicationType)
            {
                case EnumApplicationType.MLDesign:
                    this.HelpId = "MLDesign_Dialog_App_CheckAuthorizeLicense";
                    break;
                case EnumApplicationType.MLSort:
                    this.HelpId = "MLSort_Dialog_App_CheckAuthorizeLicense";
                    break;
                case EnumApplicationType.MLConvert:
                    this.HelpId = "MLConvert_Dialog_App_CheckAuthorizeLicense";
                    break;
                case EnumApplicationType.MLPresetMaintenance:
                    this.HelpId = "MLPresetMaintenance_Dialog_App_CheckAuthorizeLicense";
                    break;
                case EnumApplicationType.MLPrint:
                    this.HelpId = "MLPrint_Dialog_App_CheckAuthorizeLicense";
                    break;
                case EnumApplicationType.MLPresetPrint:
                    this.HelpId = "MLPresetPrint_Dialog_App_CheckAuthorizeLicense";
                    break;
            }

            // スプラッシュを出している場合はタスクバーに表示する
            this.ShowInTaskbar = true;
        }

        /// <summary>
        /// 画面ロード時の処理
        /// </summary>
        private void MyLoaded(object sender, RoutedEventArgs e)
        {
            // Load handler. It builds the starting screen first and then deals with the splash, so
            // the dialog is already laid out when it comes to the front. Any exception goes to
            // HandleException.
            try
            {
                // 初期表示
                InitDisplay();

                // スプラッシュを出している場合は破棄し、画面を手前に表示する
                if (DXSplashScreen.IsActive)
                {
                    // Activate comes after the splash is closed so that the dialog, not the
                    // splash, ends up in front.
                    DXSplashScreen.Close();
                    this.Activate();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }

        /// <summary>
        /// 詳細ボタンが押されたときの処理
        /// </summary>
        private void btnDetail_Click(object sender, RoutedEventArgs e)
        {
            // Opens a modal child dialog with the current detail strings, which may be the ones
            // from the latest online retry rather than from the constructor.
            DetailErrorInfo oDetailsErrorDialog = new DetailErrorInfo(m_sDetailDialogStatus, m_sDetailDialogMessage);
            oDetailsErrorDialog.ShowDialog();
        }

        /// <summary>
        /// その他ボタンが押されたときの処理
        /// </summary>
        private void btnOther_Click(object sender, RoutedEventArgs e)
        {
            // ガイドメッセージ
            this.textGuide.Text = GetString("Guide02.Content");

            // ライセンスの種類、試用の可否によって表示・非表示を切り替える
            if (LicenseAuthenticationSettings.IsFileExists() && m_oLicenseAuthenticationSettings.License == LicenseAuthenticationType.HASP)
            {
                // With a settings file present and a HASP license, HASP is not offered again and
                // trial is preselected. Otherwise both options are shown and HASP is preselected.
                // btnNext_Click acts on whichever option is checked.
                this.rdoHASP.Visibility = Visibility.Collapsed;
                this.rdoTrial.Visibility = Visibility.Visible;
                this.rdoTrial.IsChecked = true;
            }
            else
            {
                this.rdoHASP.Visibility = Visibility.Visible;
                this.rdoTrial.Visibility = Visibility.Visible;
                this.rdoHASP.IsChecked = true;
            }
            // Hides the trial option when CanTrial is false but keeps the checked state set above.
            if (!CanTrial())
            {
                this.rdoTrial.Visibility = Visibility.Collapsed;
            }
            // Choice screen: only Return and Next remain visible, and the offline grid and the
            // complement label are hidden so no online details are left over from an earlier
            // screen.
            this.btnOther.Visibility = Visibility.Collapsed;
            this.btnReturn.Visibility = Visibility.Visible;
            this.btnFinish.Visibility = Visibility.Collapsed;
            this.btnRetry.Visibility = Visibility.Collapsed;
            this.btnClose.Visibility = Visibility.Collapsed;
            this.btnNext.Visibility = Visibility.Visible;
            this.btnOffline.Visibility = Visibility.Collapsed;
            this.btnDetail.Visibility = Visibility.Collapsed;
            this.grdOfflineExpirationDate.Visibility = Visibility.Collapsed;
            this.lblOnlineComplement.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 戻るボタンが押されたときの処理
        /// </summary>
        private void btnReturn_Click(object sender, RoutedEventArgs e)
        {
            // Rebuilds the screen from the constructor state and m_bExecuteOffline. Radio-button
            // checks set by the choice screen are not reset, but InitDisplay hides both radio
            // buttons.
            InitDisplay();
        }

        /// <summary>
        /// 完了ボタンが押されたときの処理
        /// </summary>
        private void btnFinish_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Ends the dialog as not authorized; ShowDialog returns false to the caller.
                this.DialogResult = false;
                this.Close();
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }

        /// <summary>
        /// 再試行ボタンが押されたときの処理
        /// </summary>
        private void btnRetry_Click(object sender, RoutedEventArgs e)
        {
            // ライセンスの種類によって実施する認証を切り替える
            if (m_oLicenseAuthenticationSettings.License == LicenseAuthenticationType.HASP)
            {
                // HASP retry passes false for this flag, the same value btnNext_Click uses. Only a
                // HaspSuccess result closes the dialog; any other result shows a fixed warning and
                // leaves the current screen in place.
                bool bExecOnlineAuthenticate = false;
                EnumLicenseAuthResult eHASPAuthenticateLicenseInfo = EnumLicenseAuthResult.NotCheck;

                Manager.App.AuthenticateHASP(bExecOnlineAuthenticate, out eHASPAuthenticateLicenseInfo);

                if (eHASPAuthenticateLicenseInfo == EnumLicenseAuthResult.HaspSuccess)
                {
                    try
                    {
                        // Setting DialogResult on a WPF window throws InvalidOperationException if
                        // the window was not opened with ShowDialog; the catch sends that to
                        // HandleException instead of letting it escape the click handler.
                        this.DialogResult = true;
                        this.Close();
                    }
                    catch (Exception ex)
                    {
                        HandleException(ex, true);
                    }
                }
                else
                {
                    // The dialog stays open on the same screen, so the user can retry again or
                    // choose another button.
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("MessageBoxText.W_FailedAuthentication"), MessageBoxButton.OK, null, "#AppName#");
                }
            }
            else if (m_oLicenseAuthenticationSettings.License == LicenseAuthenticationType.Online)
            {
                // Online retry. Any License value other than HASP or Online does nothing when
                // Retry is clicked.
                EnumLicenseAuthResult eOnlineAuthenticateLicenseInfo = EnumLicenseAuthResult.NotCheck;
                AuthenticationErrorData oAuthenticationErrorData = null;
                // The thread id sent with the request is the application prefix followed by
                // Manager.App.SasThreadIDCharacter.
                string sSasThreadId = Manager.App.GetSasThreadIDPrefix() + Manager.App.SasThreadIDCharacter;

                Manager.App.AuthenticateOnline(false, sSasThreadId, out eOnlineAuthenticateLicenseInfo, out oAuthenticationErrorData);
                // Messages are replaced only when error data comes back. On a failure with no
                // error data the earlier message is shown again, and m_sOnlineEdition is not
                // updated here.
                if (oAuthenticationErrorData != null)
                {
                    m_sOnlineErrorMessage = oAuthenticationErrorData.ErrorMessage;
                    m_sDetailDialogStatus = oAuthenticationErrorData.DetailStatus;
                    m_sDetailDialogMessage = oAuthenticationErrorData.DetailMessage;
                }

                if (eOnlineAuthenticateLicenseInfo == EnumLicenseAuthResult.OnlineAuthSuccess)
                {
                    try
                    {
                        this.DialogResult = true;
                        this.Close();
                    }
                    catch (Exception ex)
                    {
                        HandleException(ex, true);
                    }
                }
                else
                {
                    // Shows the stored online error text. If no error data was ever received, this
                    // is the empty string it started with.
                    MessageBoxBase.ShowWarnningLevelMessage(m_sOnlineErrorMessage, MessageBoxButton.OK, null, "#AppName#");
                }
            }
        }

        /// <summary>
        /// 閉じるボタンが押されたときの処理
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same outcome as Finish: the dialog closes with false.
                this.DialogResult = false;
                this.Close();
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }

        /// <summary>
        /// 次へボタンが押されたときの処理
        /// </summary>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // HASPが選択されている場合
            if (this.rdoHASP.IsChecked == true)
            {
                // HASP chosen on the choice screen. The result comes back through the out
                // parameter and only HaspSuccess continues.
                bool bExecOnlineAuthenticate = false;
                EnumLicenseAuthResult eHASPAuthenticateLicenseInfo = EnumLicenseAuthResult.NotCheck;

                // HASP認証を行う
                Manager.App.AuthenticateHASP(bExecOnlineAuthenticate, out eHASPAuthenticateLicenseInfo);

                // 認証あれば後の処理を、エラーならメッセージを表示して処理を終了する
                if (eHASPAuthenticateLicenseInfo == EnumLicenseAuthResult.HaspSuccess)
                {
                    // HASPドライバーを起動してダイアログを閉じる
                    Manager.App.IsStartHASP = true;
                    // Manager.App.IsStartHASP is set just above, before DialogResult, so the flag
                    // is already set when ShowDialog returns true.
                    try
                    {
                        this.DialogResult = true;
                        this.Close();
                    }
                    catch (Exception ex)
                    {
                        HandleException(ex, true);
                    }
                }
                else
                {
                    // On failure the HASP guide text is shown as a warning and the dialog stays on
                    // the choice screen.
                    MessageBoxBase.ShowWarnningLevelMessage(GetString("GuideHasp01.Content"), MessageBoxButton.OK, null, "#AppName#");
                    return;
                }
            }

            // 試用が選択されている場合
            else
            {
                try
                {
                    // Trial chosen. Both the trial flag and the Trial edition are set before
                    // DialogResult, so they stay set even if closing throws into the catch below.
                    Manager.App.IsStartTrial = true;
                    Manager.App.SetOperateEdition(EnumOperateEdition.Trial);
                    this.DialogResult = true;
                    this.Close();
                }
                catch (Exception ex)
                {
                    HandleException(ex, true);
                }
            }
        }

        /// <summary>
        /// オフラインボタンが押されたときの処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOffline_Click(object sender, RoutedEventArgs e)
        {
            // Stays empty unless the grace period has passed, so the expiry label is blank on the
            // other offline paths.
            string sLastAuthenticationTimeAfterAddition = string.Empty;
            DateTime dtLastAuthenticationTime = new DateTime();
            // The current local time is compared with the stored last authentication time.
            DateTime curTime = DateTime.Now;

            // Recorded before any branch so that a later Return shows the offline screen again
            // instead of the online-failure screen.
            m_bExecuteOffline = true;
            if (m_oLicenseAuthenticationSettings != null && m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo != null)
            {
                if (m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo.LastAuthenticationTime != null)
                {
                    dtLastAuthenticationTime = m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo.LastAuthenticationTime.Value;
                    // Only a last authentication time that lies in the past is checked against the
                    // grace period; a time equal to or after now falls to the LblLastTime message.
                    if (curTime > dtLastAuthenticationTime)
                    {
                        TimeSpan timeSpan = curTime - dtLastAuthenticationTime;
                        // The grace period is 72 hours and the test is strict. With the last
                        // success at Monday 10:00, Thursday 09:00 is 71 h and the dialog closes in
                        // offline mode, Thursday 10:00 is exactly 72 h and is still accepted, and
                        // Thursday 11:00 is 73 h and gets the expired screen.
                        if (timeSpan.TotalHours > 72d)
                        {
                            // Expiry shown is the last success plus 72 hours, formatted with the
                            // "g" short date and short time pattern of the current culture.
                            sLastAuthenticationTimeAfterAddition = dtLastAuthenticationTime.AddHours(72d).ToString("g");

                            this.textGuide.Text = GetString("GuideOnline01.Content", m_sOnlineErrorMessage);
                            this.lblOnlineComplement.Content = GetString("LblExpirationDate.Content");
                        }
                        else
                        {
                            // Offline start is accepted. The edition comes from the stored SAS
                            // edition type only when one is recorded; otherwise Manager.App keeps
                            // whatever edition it already has.
                            Manager.App.SetIsStartOffline(true);
                            // ダイアログの OperateEdition を設定してダイアログを閉じる
                            if (m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo.SASEditionType != null)
                            {
                                Manager.App.SetOperateEdition(ConvertEdition(m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo.SASEditionType));
                            }
                            this.DialogResult = true;
                            this.Close();
                            // Returning here skips the offline screen layout below, since the
                            // dialog has already closed.
                            return;
                        }
                    }
                    else
                    {
                        // Last authentication time is now or later, so the grace period is not
                        // applied and the screen explains the last-time condition instead.
                        this.textGuide.Text = GetString("GuideOnline01.Content", m_sOnlineErrorMessage);
                        this.lblOnlineComplement.Content = GetString("LblLastTime.Content");
                    }
                }
                else
                {
                    // No successful online authentication has been recorded, so offline start is
                    // refused.
                    this.textGuide.Text = GetString("GuideOnline01.Content", m_sOnlineErrorMessage);
                    this.lblOnlineComplement.Content = GetString("LblLastTime.Content");
                }
            }
            else
            {
                // No settings or no online authentication info, so offline start is refused for
                // the same reason.
                this.textGuide.Text = GetString("GuideOnline01.Content", m_sOnlineErrorMessage);
                this.lblOnlineComplement.Content = GetString("LblLastTime.Content");
            }

            // Offline screen shared by every refusal above: Other and Close are offered, and
            // Offline itself is hidden so it cannot be clicked again.
            this.rdoHASP.Visibility = Visibility.Collapsed;
            this.rdoTrial.Visibility = Visibility.Collapsed;
            this.btnOther.Visibility = Visibility.Visible;
            this.btnReturn.Visibility = Visibility.Collapsed;
            this.btnFinish.Visibility = Visibility.Collapsed;
            this.btnRetry.Visibility = Visibility.Collapsed;
            this.btnClose.Visibility = Visibility.Visible;
            this.btnNext.Visibility = Visibility.Collapsed;
            this.btnOffline.Visibility = Visibility.Collapsed;
            // Detail is offered when either detail string has text.
            this.btnDetail.Visibility = (!string.IsNullOrEmpty(m_sDetailDialogStatus) || !string.IsNullOrEmpty(m_sDetailDialogMessage)) ? Visibility.Visible : Visibility.Collapsed;
            this.grdOfflineExpirationDate.Visibility = Visibility.Visible;
            // Empty except for the over-72-hours case, where it holds the computed expiry time.
            this.lblOfflineExpirationDateValue.Content = sLastAuthenticationTimeAfterAddition;
            this.lblOnlineComplement.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// リソースを設定する
        /// </summary>
        private void SetResources()
        {
            // The dialog title is the application name.
            this.Title = Manager.App.Name;
            // The string and button dictionaries are merged before the lookups below. The
            // BaseButtonStyle and HeaderButtonStyle lookups on this.Resources depend on
            // ButtonResource.xaml having been merged first.
            this.Resources.MergedDictionaries.Add(LibResource.GetDictionary("Common/App/UI/Dialog/CheckAuthorizeLicenseString.xaml"));
            this.Resources.MergedDictionaries.Add(LibResource.GetDictionary("Controls/ButtonResource.xaml"));
            this.btnOther.Content = GetString("BtnOther.Content");
            this.btnReturn.Content = GetString("BtnReturn.Content");
            this.btnFinish.Content = GetString("BtnFinish.Content");
            this.btnRetry.Content = GetString("BtnRetry.Content");
            this.btnClose.Content = GetString("BtnClose.Content");
            this.btnNext.Content = GetString("BtnNext.Content");
            this.btnOffline.Content = GetString("BtnOffline.Content");
            this.btnDetail.Content = GetString("BtnDetail.Content");

            // スタイルを設定
            this.btnOther.Style = (Style)this.Resources["BaseButtonStyle"];
            // Every action button shares one style. The help button, set last, uses the header
            // style instead.
            this.btnReturn.Style = (Style)this.Resources["BaseButtonStyle"];
            this.btnFinish.Style = (Style)this.Resources["BaseButtonStyle"];
            this.btnRetry.Style = (Style)this.Resources["BaseButtonStyle"];
            this.btnClose.Style = (Style)this.Resources["BaseButtonStyle"];
            this.btnNext.Style = (Style)this.Resources["BaseButtonStyle"];
            this.btnOffline.Style = (Style)this.Resources["BaseButtonStyle"];
            this.btnDetail.Style = (Style)this.Resources["BaseButtonStyle"];
            this.btnHelp.Style = (Style)this.Resources["HeaderButtonStyle"];

            // ラジオボタンの文言を設定
            this.rdoHASP.Content = GetString("RdoHASP.Content");
            // Radio-button labels are set here even though they are visible only on the choice
            // screen.
            this.rdoTrial.Content = GetString("RdoTrial.Content");

            // Caption of the offline-expiry grid; the value label beside it is filled per screen.
            this.lblOfflineExpirationDate.Content = GetString("LblOfflineExpirationDate.Content");
        }

        /// <summary>
        /// 初期表示を行う
        /// </summary>
        private void InitDisplay()
        {
            // 認証方式が選択されている場合
            if (m_eLicenseAuthResult != EnumLicenseAuthResult.LicenseNotSelected)
            {
                // HASPの場合
                if (m_oLicenseAuthenticationSettings.License == LicenseAuthenticationType.HASP)
                {
                    // 認証に成功した場合でまだOperateEditionが設定されていない場合
                    if (m_eLicenseAuthResult == EnumLicenseAuthResult.HaspSuccess && !AuthenticateBase.IsOperateEdition(m_eOperateEdition))
                    {
                        // エラー内容と次へボタンを表示して、操作メニューは無しにする
                        this.textGuide.Text = GetString("Guide03.Content", Manager.App.Name);
                        // InitDisplay branches first on whether a license type was selected, then
                        // on settings.License, then on the result. This branch handles a
                        // HaspSuccess whose edition is not an operate edition: it shows Guide03
                        // with the application name and offers only Other and Close.
                        this.rdoHASP.Visibility = Visibility.Collapsed;
                        this.rdoTrial.Visibility = Visibility.Collapsed;
                        this.btnOther.Visibility = Visibility.Visible;
                        this.btnReturn.Visibility = Visibility.Collapsed;
                        this.btnFinish.Visibility = Visibility.Collapsed;
                        this.btnRetry.Visibility = Visibility.Collapsed;
                        this.btnClose.Visibility = Visibility.Visible;
                        this.btnNext.Visibility = Visibility.Collapsed;
                        this.btnOffline.Visibility = Visibility.Collapsed;
                        this.btnDetail.Visibility = Visibility.Collapsed;
                        this.grdOfflineExpirationDate.Visibility = Visibility.Collapsed;
                        this.lblOfflineExpirationDateValue.Content = string.Empty;
                        this.lblOnlineComplement.Visibility = Visibility.Collapsed;
                    }
                    // まだ認証していない場合
                    else
                    {
                        // HASPのガイドメッセージを表示して、HASPが選択されている画面にする
                        this.textGuide.Text = GetString("GuideHasp01.Content");
                        // Any other HASP result shows the HASP guide and offers Retry, Other and
                        // Close, so btnRetry_Click can run AuthenticateHASP again.
                        this.rdoHASP.Visibility = Visibility.Collapsed;
                        this.rdoTrial.Visibility = Visibility.Collapsed;
                        this.btnOther.Visibility = Visibility.Visible;
                        this.btnReturn.Visibility = Visibility.Collapsed;
                        this.btnFinish.Visibility = Visibility.Collapsed;
                        this.btnRetry.Visibility = Visibility.Visible;
                        this.btnClose.Visibility = Visibility.Visible;
                        this.btnNext.Visibility = Visibility.Collapsed;
                        this.btnOffline.Visibility = Visibility.Collapsed;
                        this.btnDetail.Visibility = Visibility.Collapsed;
                        this.grdOfflineExpirationDate.Visibility = Visibility.Collapsed;
                        this.lblOfflineExpirationDateValue.Content = string.Empty;
                        this.lblOnlineComplement.Visibility = Visibility.Collapsed;
                    }

                    // Applies to both HASP sub-cases: Other is hidden when trial is not allowed.
                    if (!CanTrial())
                    {
                        this.btnOther.Visibility = Visibility.Collapsed;
                    }
                }

                // ソフトキーが行われた場合
                else if (m_oLicenseAuthenticationSettings.License == LicenseAuthenticationType.SoftwareKey)
                {
                    // 認証に成功した場合でまだOperateEditionが設定されていない場合
                    if (m_eLicenseAuthResult == EnumLicenseAuthResult.HaspSuccess && !AuthenticateBase.IsOperateEdition(m_eOperateEdition))
                    {
                        // エラー内容と次へボタンを表示して、操作メニューは無しにする
                        this.textGuide.Text = GetString("Guide03.Content", Manager.App.Name);
                        // SoftwareKey license: the same HaspSuccess-without-edition test gives the
                        // Guide03 screen.
                        this.rdoHASP.Visibility = Visibility.Collapsed;
                        this.rdoTrial.Visibility = Visibility.Collapsed;
                        this.btnOther.Visibility = Visibility.Visible;
                        this.btnReturn.Visibility = Visibility.Collapsed;
                        this.btnFinish.Visibility = Visibility.Collapsed;
                        this.btnRetry.Visibility = Visibility.Collapsed;
                        this.btnClose.Visibility = Visibility.Visible;
                        this.btnNext.Visibility = Visibility.Collapsed;
                        this.btnOffline.Visibility = Visibility.Collapsed;
                        this.btnDetail.Visibility = Visibility.Collapsed;
                        this.grdOfflineExpirationDate.Visibility = Visibility.Collapsed;
                        this.lblOfflineExpirationDateValue.Content = string.Empty;
                        this.lblOnlineComplement.Visibility = Visibility.Collapsed;
                    }
                    // ライセンス認証に失敗した場合
                    else
                    {
                        // ソフトキーのガイドメッセージを表示する
                        this.textGuide.Text = GetSoftwareErrorMessage(false);
                        // Otherwise the text comes from GetSoftwareErrorMessage using the
                        // software-key label, and only Other and Close are offered.
                        this.rdoHASP.Visibility = Visibility.Collapsed;
                        this.rdoTrial.Visibility = Visibility.Collapsed;
                        this.btnOther.Visibility = Visibility.Visible;
                        this.btnReturn.Visibility = Visibility.Collapsed;
                        this.btnFinish.Visibility = Visibility.Collapsed;
                        this.btnRetry.Visibility = Visibility.Collapsed;
                        this.btnClose.Visibility = Visibility.Visible;
                        this.btnNext.Visibility = Visibility.Collapsed;
                        this.btnOffline.Visibility = Visibility.Collapsed;
                        this.btnDetail.Visibility = Visibility.Collapsed;
                        this.grdOfflineExpirationDate.Visibility = Visibility.Collapsed;
                        this.lblOfflineExpirationDateValue.Content = string.Empty;
                        this.lblOnlineComplement.Visibility = Visibility.Collapsed;

                        return;
                    }
                }
                // 評価版の場合
                else if (m_oLicenseAuthenticationSettings.License == LicenseAuthenticationType.Trial)
                {
                    // 認証に成功した場合でまだOperateEditionが設定されていない場合
                    if (m_eLicenseAuthResult == EnumLicenseAuthResult.HaspSuccess && !AuthenticateBase.IsOperateEdition(m_eOperateEdition))
                    {
                        // エラー内容と次へボタンを表示して、操作メニューは無しにする
                        this.textGuide.Text = GetString("Guide03.Content", Manager.App.Name);
                        // Trial license: the same HaspSuccess-without-edition test gives the
                        // Guide03 screen.
                        this.rdoHASP.Visibility = Visibility.Collapsed;
                        this.rdoTrial.Visibility = Visibility.Collapsed;
                        this.btnOther.Visibility = Visibility.Visible;
                        this.btnReturn.Visibility = Visibility.Collapsed;
                        this.btnFinish.Visibility = Visibility.Collapsed;
                        this.btnRetry.Visibility = Visibility.Collapsed;
                        this.btnClose.Visibility = Visibility.Visible;
                        this.btnNext.Visibility = Visibility.Collapsed;
                        this.btnOffline.Visibility = Visibility.Collapsed;
                        this.btnDetail.Visibility = Visibility.Collapsed;
                        this.grdOfflineExpirationDate.Visibility = Visibility.Collapsed;
                        this.lblOfflineExpirationDateValue.Content = string.Empty;
                        this.lblOnlineComplement.Visibility = Visibility.Collapsed;
                    }
                    // ライセンス認証に失敗した場合
                    else
                    {
                        // 評価版のガイドメッセージを表示する
                        this.textGuide.Text = GetSoftwareErrorMessage(true);
                        // Otherwise it builds the same error text with the evaluation label.
                        this.rdoHASP.Visibility = Visibility.Collapsed;
                        this.rdoTrial.Visibility = Visibility.Collapsed;
                        this.btnOther.Visibility = Visibility.Visible;
                        this.btnReturn.Visibility = Visibility.Collapsed;
                        this.btnFinish.Visibility = Visibility.Collapsed;
                        this.btnRetry.Visibility = Visibility.Collapsed;
                        this.btnClose.Visibility = Visibility.Visible;
                        this.btnNext.Visibility = Visibility.Collapsed;
                        this.btnOffline.Visibility = Visibility.Collapsed;
                        this.btnDetail.Visibility = Visibility.Collapsed;
                        this.grdOfflineExpirationDate.Visibility = Visibility.Collapsed;
                        this.lblOfflineExpirationDateValue.Content = string.Empty;
                        this.lblOnlineComplement.Visibility = Visibility.Collapsed;

                        return;
                    }
                }
                else
                {
                    // Any other License value, such as Online. The offline flag is tested first,
                    // so after an Offline click this branch wins over every result-based branch
                    // below.
                    if (m_bExecuteOffline)
                    {
                        string sLastAuthenticationTimeAfterAddition = string.Empty;
                        DateTime dtLastAuthenticationTime = new DateTime();
                        if (m_oLicenseAuthenticationSettings != null && m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo != null)
                        {
                            if (m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo.LastAuthenticationTime != null)
                            {
                                dtLastAuthenticationTime = m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo.LastAuthenticationTime.Value;
                                // Expiry here is always last success plus 72 hours with no
                                // grace-period check, and stays empty when no last time is
                                // recorded.
                                sLastAuthenticationTimeAfterAddition = dtLastAuthenticationTime.AddHours(72d).ToString("g");
                            }
                        }

                        // エラーメッセージ
                        this.textGuide.Text = GetString("GuideOnline01.Content", m_sOnlineErrorMessage);
                        this.rdoHASP.Visibility = Visibility.Collapsed;
                        this.rdoTrial.Visibility = Visibility.Collapsed;
                        this.btnOther.Visibility = Visibility.Visible;
                        this.btnReturn.Visibility = Visibility.Collapsed;
                        this.btnFinish.Visibility = Visibility.Collapsed;
                        this.btnRetry.Visibility = Visibility.Collapsed;
                        this.btnClose.Visibility = Visibility.Visible;
                        this.btnNext.Visibility = Visibility.Collapsed;
                        this.btnOffline.Visibility = Visibility.Collapsed;
                        // Detail stays available so the user can still read the online error after
                        // an offline refusal.
                        this.btnDetail.Visibility = (!string.IsNullOrEmpty(m_sDetailDialogStatus) || !string.IsNullOrEmpty(m_sDetailDialogMessage)) ? Visibility.Visible : Visibility.Collapsed;
                        this.grdOfflineExpirationDate.Visibility = Visibility.Visible;
                        this.lblOfflineExpirationDateValue.Content = sLastAuthenticationTimeAfterAddition;
                        this.lblOnlineComplement.Visibility = Visibility.Visible;
                        return;
                    }
                    // 認証に成功した場合でまだOperateEditionが設定されていない場合
                    else if ((m_eLicenseAuthResult == EnumLicenseAuthResult.HaspSuccess && !AuthenticateBase.IsOperateEdition(m_eOperateEdition)) ||
                        (m_eLicenseAuthResult == EnumLicenseAuthResult.OnlineEditionFailed))
                    {
                        // エラー内容と次へボタンを表示して、操作メニューは無しにする
                        this.textGuide.Text = GetString("Guide03.Content", Manager.App.Name);
                        this.rdoHASP.Visibility = Visibility.Collapsed;
                        this.rdoTrial.Visibility = Visibility.Collapsed;
                        this.btnOther.Visibility = Visibility.Visible;
                        this.btnReturn.Visibility = Visibility.Collapsed;
                        this.btnFinish.Visibility = Visibility.Collapsed;
                        this.btnRetry.Visibility = Visibility.Collapsed;
                        this.btnClose.Visibility = Visibility.Visible;
                        this.btnNext.Visibility = Visibility.Collapsed;
                        this.btnOffline.Visibility = Visibility.Collapsed;
                        this.btnDetail.Visibility = Visibility.Collapsed;
                        this.grdOfflineExpirationDate.Visibility = Visibility.Collapsed;
                        this.lblOfflineExpirationDateValue.Content = string.Empty;
                        this.lblOnlineComplement.Visibility = Visibility.Collapsed;
                        return;
                    }
                    else if (m_eLicenseAuthResult == EnumLicenseAuthResult.OnlineAuthFailed)
                    {
                        string sLastAuthenticationTimeAfterAddition = string.Empty;
                        DateTime dtLastAuthenticationTime = new DateTime();
                        // Starts from the detail message check and is then narrowed at the next
                        // step.
                        bool isOfflineButtonEnable = IsEnableOfflineButton();
                        if (m_oLicenseAuthenticationSettings != null && m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo != null)
                        {
                            if (m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo.LastAuthenticationTime != null)
                            {
                                dtLastAuthenticationTime = m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo.LastAuthenticationTime.Value;
                                sLastAuthenticationTimeAfterAddition = dtLastAuthenticationTime.AddHours(72d).ToString("g");
                            }
                        }
                        // Offline is enabled only if the detail message allows it and a last
                        // success time exists. For example, an empty detail message with no
                        // recorded last time leaves the button disabled and hides the grid and the
                        // complement label.
                        isOfflineButtonEnable = isOfflineButtonEnable && !string.IsNullOrEmpty(sLastAuthenticationTimeAfterAddition);

                        if (isOfflineButtonEnable)
                        {
                            // The complement text is set only when offline is allowed. Otherwise
                            // the label keeps its earlier content but is hidden below.
                            this.lblOnlineComplement.Content = GetString("LblEnableOffline.Content");
                        }

                        this.textGuide.Text = GetString("GuideOnline01.Content", m_sOnlineErrorMessage);
                        this.rdoHASP.Visibility = Visibility.Collapsed;
                        this.rdoTrial.Visibility = Visibility.Collapsed;
                        // Online-failure screen: Finish, Retry and Offline are offered, the last
                        // one possibly disabled, while Other and Close are hidden.
                        this.btnOther.Visibility = Visibility.Collapsed;
                        this.btnReturn.Visibility = Visibility.Collapsed;
                        this.btnFinish.Visibility = Visibility.Visible;
                        this.btnRetry.Visibility = Visibility.Visible;
                        this.btnClose.Visibility = Visibility.Collapsed;
                        this.btnNext.Visibility = Visibility.Collapsed;
                        this.btnOffline.Visibility = Visibility.Visible;
                        this.btnOffline.IsEnabled = isOfflineButtonEnable;
                        this.btnDetail.Visibility = (!string.IsNullOrEmpty(m_sDetailDialogStatus) || !string.IsNullOrEmpty(m_sDetailDialogMessage)) ? Visibility.Visible : Visibility.Collapsed;
                        this.grdOfflineExpirationDate.Visibility = isOfflineButtonEnable ? Visibility.Visible : Visibility.Collapsed;
                        this.lblOfflineExpirationDateValue.Content = sLastAuthenticationTimeAfterAddition;
                        this.lblOnlineComplement.Visibility = isOfflineButtonEnable ? Visibility.Visible : Visibility.Collapsed;
                        return;
                    }
                    else if (m_eLicenseAuthResult == EnumLicenseAuthResult.OnlineLicenseExpired)
                    {
                        // Expired online license: the expiry time and the LblExpirationDate
                        // caption are shown with Other and Close. Results that match none of these
                        // branches leave every control as it already was.
                        string sLastAuthenticationTimeAfterAddition = string.Empty;
                        DateTime dtLastAuthenticationTime = new DateTime();
                        if (m_oLicenseAuthenticationSettings != null && m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo != null)
                        {
                            if (m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo.LastAuthenticationTime != null)
                            {
                                dtLastAuthenticationTime = m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo.LastAuthenticationTime.Value;
                                sLastAuthenticationTimeAfterAddition = dtLastAuthenticationTime.AddHours(72d).ToString("g");
                            }
                        }

                        this.textGuide.Text = GetString("GuideOnline01.Content", m_sOnlineErrorMessage);
                        this.lblOnlineComplement.Content = GetString("LblExpirationDate.Content");
                        this.rdoHASP.Visibility = Visibility.Collapsed;
                        this.rdoTrial.Visibility = Visibility.Collapsed;
                        this.btnOther.Visibility = Visibility.Visible;
                        this.btnReturn.Visibility = Visibility.Collapsed;
                        this.btnFinish.Visibility = Visibility.Collapsed;
                        this.btnRetry.Visibility = Visibility.Collapsed;
                        this.btnClose.Visibility = Visibility.Visible;
                        this.btnNext.Visibility = Visibility.Collapsed;
                        this.btnOffline.Visibility = Visibility.Collapsed;
                        this.btnDetail.Visibility = (!string.IsNullOrEmpty(m_sDetailDialogStatus) || !string.IsNullOrEmpty(m_sDetailDialogMessage)) ? Visibility.Visible : Visibility.Collapsed;
                        this.grdOfflineExpirationDate.Visibility = Visibility.Visible;
                        this.lblOfflineExpirationDateValue.Content = sLastAuthenticationTimeAfterAddition;
                        this.lblOnlineComplement.Visibility = Visibility.Visible;
                        return;
                    }
                }
            }
            // 認証に失敗しているけど、実行した認証方式が未設定の場合
            else
            {
                // 認証方式選択と閉じる以外のボタンを非活性にする
                this.textGuide.Text = GetString("Guide01.Content");
                // No license type was selected: only Guide01, Other and Close are shown, and Other
                // leads to the HASP-or-trial choice.
                this.rdoHASP.Visibility = Visibility.Collapsed;
                this.rdoTrial.Visibility = Visibility.Collapsed;
                this.btnOther.Visibility = Visibility.Visible;
                this.btnReturn.Visibility = Visibility.Collapsed;
                this.btnFinish.Visibility = Visibility.Collapsed;
                this.btnRetry.Visibility = Visibility.Collapsed;
                this.btnClose.Visibility = Visibility.Visible;
                this.btnNext.Visibility = Visibility.Collapsed;
                this.btnOffline.Visibility = Visibility.Collapsed;
                this.btnDetail.Visibility = Visibility.Collapsed;
                this.grdOfflineExpirationDate.Visibility = Visibility.Collapsed;
                this.lblOfflineExpirationDateValue.Content = string.Empty;
                this.lblOnlineComplement.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 試用可能かどうかを返す
        /// </summary>
        private bool CanTrial()
        {
            // Trial is allowed only for the five listed application types and only when the passed
            // edition is not NotAllow. MLPresetPrint and unlisted types get false.
            bool bCanTrial = false;
            switch (Manager.App.ApplicationType)
            {
                case EnumApplicationType.MLDesign:
                case EnumApplicationType.MLSort:
                case EnumApplicationType.MLConvert:
                case EnumApplicationType.MLPresetMaintenance:
                case EnumApplicationType.MLPrint:
                    if (m_eOperateEdition != EnumOperateEdition.NotAllow)
                    {
                        bCanTrial = true;
                    }
                    break;
                case EnumApplicationType.MLPresetPrint:
                    break;
                default:
                    break;
            }
            return bCanTrial;
        }

        /// <summary>
        /// SAS版種別を OperateEdition に変換します。
        /// </summary>
        /// <param name="eSASEditionType">SAS版種別</param>
        /// <returns>OperateEdition</returns>
        private static EnumOperateEdition ConvertEdition(EnumSASEditionType? eSASEditionType)
        {
            // Lite is returned for null and for any value not matched below. For example, Plus
            // maps to Plus, and an unmatched value maps to Lite.
            EnumOperateEdition eEditionType = EnumOperateEdition.Lite;

            if (eSASEditionType != null)
            {
                switch (eSASEditionType)
                {
                    case EnumSASEditionType.Lite:
                        eEditionType = EnumOperateEdition.Lite;
                        break;
                    case EnumSASEditionType.Standard:
                        eEditionType = EnumOperateEdition.Standard;
                        break;
                    case EnumSASEditionType.Plus:
                        eEditionType = EnumOperateEdition.Plus;
                        break;
                    case EnumSASEditionType.Enterprise:
                        eEditionType = EnumOperateEdition.Enterprise;
                        break;
                }
            }

            return eEditionType;
        }

        /// <summary>
        /// オフラインボタンが押下可能かどうかを判定する
        /// </summary>
        /// <returns>押下可能な場合 true</returns>
        private bool IsEnableOfflineButton()
        {
            // An empty or null detail message allows offline. So does any message not caught by
            // the test below.
            if (string.IsNullOrEmpty(m_sDetailDialogMessage))
            {
                return true;
            }
            else
            {
                // Offline is refused when the detail message exactly equals this account text
                // (case-sensitive, with no trimming) or contains any of the four listed codes
                // anywhere. For example, a message with CLP-E0003 in the middle returns false.
                if (m_sDetailDialogMessage.Equals("error : The account doesn't exist.") ||
                    m_sDetailDialogMessage.Contains("CLP-E0001") || m_sDetailDialogMessage.Contains("CLP-E0002") ||
                    m_sDetailDialogMessage.Contains("CLP-E0003") || m_sDetailDialogMessage.Contains("CLP-E0004"))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// ソフトキーの場合メッセージの取得
        /// </summary>
        /// <param name="bEvaluation">評価版かどうか</param>
        private string GetSoftwareErrorMessage(bool bEvaluation)
        {
            // Each result maps to one of four resource keys. A literal number and the license
            // label are passed as format arguments; the Expired key receives only the label.
            string sErrorMessage = string.Empty;
            // The label names either the evaluation or the software-key license, so one set of
            // message keys serves both the SoftwareKey and Trial branches of InitDisplay.
            string sLicenseType = bEvaluation ? GetString("LicenseType.Evaluation.Content") : GetString("LicenseType.SoftwareKey.Content");
            switch (m_eLicenseAuthResult)
            {
                case EnumLicenseAuthResult.SoftwareKeyNotExistsFile:
                    sErrorMessage = GetString("GuideSoftwareKey.Initialized.Content", "1", sLicenseType);
                    break;
                case EnumLicenseAuthResult.SoftwareKeyInitialized:
                    sErrorMessage = GetString("GuideSoftwareKey.Initialized.Content", "2", sLicenseType);
                    break;
                case EnumLicenseAuthResult.SoftwareKeyDeactivated:
                    sErrorMessage = GetString("GuideSoftwareKey.Initialized.Content", "3", sLicenseType);
                    break;
                case EnumLicenseAuthResult.SoftwareKeyNotExistsKey:
                    sErrorMessage = GetString("GuideSoftwareKey.InitializedError.Content", "4", sLicenseType);
                    break;
                case EnumLicenseAuthResult.SoftwareKeyNotFailLoadLicense:
                    sErrorMessage = GetString("GuideSoftwareKey.InitializedError.Content", "5", sLicenseType);
                    break;
                case EnumLicenseAuthResult.SoftwareKeyInvalidSignature:
                    sErrorMessage = GetString("GuideSoftwareKey.InitializedError.Content", "6", sLicenseType);
                    break;
                case EnumLicenseAuthResult.SoftwareKeyPublished:
                    sErrorMessage = GetString("GuideSoftwareKey.Published.Content", "8", sLicenseType);
                    break;
                case EnumLicenseAuthResult.SoftwareKeyExpired:
                    // Unlike the other cases, the expired text receives only the license label,
                    // with no number argument.
                    sErrorMessage = GetString("GuideSoftwareKey.Expired.Content", sLicenseType);
                    break;
                case EnumLicenseAuthResult.SoftwareKeyAuthFailed:
                default:
                    // SoftwareKeyAuthFailed and any result not listed above share this message.
                    sErrorMessage = GetString("GuideSoftwareKey.InitializedError.Content", "7", sLicenseType);
                    break;
            }

            return sErrorMessage;
        }

        /// <summary>
        /// ヘルプボタンが押下されたときの処理
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens help for the HelpId chosen in the constructor; any exception goes to
                // HandleException.
                Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception ex)
            {
                HandleException(ex, true);
            }
        }
    }
}
