/*
 * Shows a modal licence-check window that explains why authentication did not give a usable
 * edition, and lets the user retry, start offline, choose another method, or close. It reports the
 * outcome through DialogResult: true after a handler accepts HASP, a trial, an online retry or an
 * offline start, and false from Finish and Close. Each constructor stores the settings, the result
 * and the error texts it is given. On load, InitDisplay picks the guide text and which buttons,
 * radio buttons and labels are visible from the licence type, the stored result and whether
 * offline start was tried. The Other, Offline and Return handlers only redraw the window, while
 * Retry and Next authenticate and close it. The handlers share state through the m_ fields: an
 * online retry refreshes the error texts, and m_bExecuteOffline, once set by Offline, changes what
 * InitDisplay draws for the online type.
 */
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.App.UI.Dialog;
using TELRIVIA.MLV5.Common.Transfer.Error;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLWatchLibrary.Application;
using TELRIVIA.MLV5.MLWatchUILibrary.Application;
using System;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.Common.App.UI.Dialog
{
    /// <summary>
    /// CheckAuthorizeLicense.xaml の相互作用ロジック
    /// </summary>
    public partial class CheckAuthorizeLicense : ThemedWindowBase
    {
        #region フィールド
        /// <summary>
        /// Holds the licence type and the stored online authentication info. Each constructor
        /// assigns it, and InitDisplay, Retry, Other and Offline read it.
        /// </summary>
        private LicenseAuthenticationSettings m_oLicenseAuthenticationSettings = null;

        /// <summary>
        /// The edition produced by the caller's authentication. InitDisplay only passes it to
        /// AuthenticateBase.IsOperateEdition, to tell an OK result whose edition may not run from a
        /// usable one.
        /// </summary>
        private EnumOperateEdition m_eOperateEdition = EnumOperateEdition.NotAllow;
        /// <summary>
        /// The caller's result, which selects InitDisplay's layout. Retry keeps its new result in a
        /// local, so after a failed retry the layout chosen from this field stays as it was.
        /// </summary>
        private EnumLicenseAuthResult m_eLicenseAuthResult = EnumLicenseAuthResult.OK;

        /// <summary>
        /// Online error text that is placed into GuideOnline01 and shown in the Retry warning. It
        /// stays empty unless error data was given to the constructor or returned by an online
        /// retry.
        /// </summary>
        private string m_sOnlineErrorMessage = string.Empty;
        /// <summary>
        /// The detail dialog shows this status text and the message below it. In the online layouts
        /// the Detail button is visible only when at least one of the two is non-empty.
        /// </summary>
        private string m_sDetailDialogStatus = string.Empty;
        /// <summary>
        /// Besides feeding the detail dialog, this text decides through IsEnableOfflineButton
        /// whether the Offline button is enabled.
        /// </summary>
        private string m_sDetailDialogMessage = string.Empty;
        private string m_sOnlineEdition = string.Empty;

        /// <summary>
        /// Set by the Offline button before any of its checks, and not cleared afterwards. From
        /// then on InitDisplay draws the offline layout for the online type.
        /// </summary>
        private bool m_bExecuteOffline = false;

        /// <summary>
        /// Assigned only by the second constructor, and CanTrial tests it for null.
        /// </summary>
        private Controller m_oController = null;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="licenseAuthenticationSettings">ライセンス認証設定</param>
        /// <param name="eOperateEdition">動作ｴﾃﾞｨｼｮﾝ</param>
        /// <param name="eLicenseAuthResult">認証結果</param>
        /// <param name="oAuthenticationErrorData">エラー情報</param>
        public CheckAuthorizeLicense(LicenseAuthenticationSettings licenseAuthenticationSettings, EnumOperateEdition eOperateEdition, EnumLicenseAuthResult eLicenseAuthResult, AuthenticationErrorData oAuthenticationErrorData)
        {
            // InitializeComponent must run before SetResources, because SetResources writes to the
            // named controls that the XAML creates.
            InitializeComponent();

            SetResources();

            m_oLicenseAuthenticationSettings = licenseAuthenticationSettings;
            m_eOperateEdition = eOperateEdition;
            m_eLicenseAuthResult = eLicenseAuthResult;

            // With null error data all texts stay empty. GuideOnline01 is then formatted with an
            // empty message, and the Detail button stays hidden.
            if (oAuthenticationErrorData != null)
            {
                m_sOnlineErrorMessage = oAuthenticationErrorData.ErrorMessage;
                m_sDetailDialogStatus = oAuthenticationErrorData.DetailStatus;
                m_sDetailDialogMessage = oAuthenticationErrorData.DetailMessage;
                m_sOnlineEdition = oAuthenticationErrorData.Edition;
            }

            this.ShowInTaskbar = true;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="oController">コントローラ</param>
        /// <param name="licenseAuthenticationSettings">ライセンス認証設定</param>
        /// <param name="eOperateEdition">動作ｴﾃﾞｨｼｮﾝ</param>
        /// <param name="eLicenseAuthResult">認証結果</param>
        /// <param name="oAuthenticationErrorData">エラー情報</param>
        public CheckAuthorizeLicense(Controller oController, LicenseAuthenticationSettings licenseAuthenticationSettings, EnumOperateEdition eOperateEdition, EnumLicenseAuthResult eLicenseAuthResult, AuthenticationErrorData oAuthenticationErrorData)
        {
            InitializeComponent();

            SetResources();

            // Retry, Next and Offline authenticate through m_oController when it is given; with the
            // other constructor the field stays null and they go through Manager.App.
            m_oController = oController;
            m_oLicenseAuthenticationSettings = licenseAuthenticationSettings;
            m_eOperateEdition = eOperateEdition;
            m_eLicenseAuthResult = eLicenseAuthResult;

            if (oAuthenticationErrorData != null)
            {
                m_sOnlineErrorMessage = oAuthenticationErrorData.ErrorMessage;
                m_sDetailDialogStatus = oAuthenticationErrorData.DetailStatus;
                m_sDetailDialogMessage = oAuthenticationErrorData.DetailMessage;
            }
            // btnHelp_Click passes HelpId to HelpInfo.ShowHelp, and this constructor is the one
            // that sets it here.
            this.HelpId = HelpIdDictionary.CheckAuthorizeLicenseDialog;
            this.ShowInTaskbar = true;
        }

        /// <summary>
        /// 表示完了イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MyLoaded(object sender, RoutedEventArgs e)
        {
            // Any exception from InitDisplay or from closing the splash screen is shown as a
            // warning, and the window stays open with whatever layout was reached.
            try
            {
                InitDisplay();

                // スプラッシュ画面を閉じる
                if (DevExpress.Xpf.Core.DXSplashScreen.IsActive)
                {
                    // If a DevExpress splash screen is still active, it is closed and this window
                    // is activated, so the dialog ends up in front rather than behind it.
                    DevExpress.Xpf.Core.DXSplashScreen.Close();
                    this.Activate();
                }
            }
            catch (Exception ex)
            {
                MessageBoxBase.ShowWarnningLevelMessage(ex.Message, MessageBoxButton.OK, null, "#AppName#");
            }
        }
        #endregion

        #region イベントハンドラ
        /// <summary>
        /// ｴﾗｰ内容(詳細)ボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDetail_Click(object sender, RoutedEventArgs e)
        {
            // ｴﾗｰ内容(詳細)ダイアログの表示
            DetailErrorInfo oDetailErrorInfo = new DetailErrorInfo(m_sDetailDialogStatus, m_sDetailDialogMessage);
            // ShowDialog blocks until the detail window closes, and its result is ignored. The
            // texts passed in are the latest ones, because an online retry updates them.
            oDetailErrorInfo.ShowDialog();
        }

        /// <summary>
        /// 他の方法で行うクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOther_Click(object sender, RoutedEventArgs e)
        {
            // Switches to the method-choice layout. The guide becomes Guide02, one of the two
            // radio buttons is checked, and Next and Return become the only action buttons.
            textGuide.Text = CheckAuthorizeLicenseString.Guide02;
            // Example: if the settings file exists and License is HASP, only Trial is shown and it
            // is checked. In every other case both options are shown and HASP is checked.
            if (LicenseAuthenticationSettings.IsFileExists() && m_oLicenseAuthenticationSettings.License == LicenseAuthenticationType.HASP)
            {
                rdoHASP.Visibility = Visibility.Collapsed;
                rdoTrial.Visibility = Visibility.Visible;
                rdoTrial.IsChecked = true;
            }
            else
            {
                rdoHASP.Visibility = Visibility.Visible;
                rdoTrial.Visibility = Visibility.Visible;
                rdoHASP.IsChecked = true;
            }

            // This runs after the choices above, so hiding the trial option overrides them; where
            // the trial is not offered, the first branch leaves no choice visible.
            if (!CanTrial())
            {
                rdoTrial.Visibility = Visibility.Collapsed;
            }
            // The expiry grid, the complement label and Detail are hidden as well, so nothing from
            // an online layout stays visible behind the choice.
            btnOther.Visibility = Visibility.Collapsed;
            btnReturn.Visibility = Visibility.Visible;
            btnFinish.Visibility = Visibility.Collapsed;
            btnRetry.Visibility = Visibility.Collapsed;
            btnClose.Visibility = Visibility.Collapsed;
            btnNext.Visibility = Visibility.Visible;
            btnOffline.Visibility = Visibility.Collapsed;
            btnDetail.Visibility = Visibility.Collapsed;
            grdOfflineExpirationDate.Visibility = Visibility.Collapsed;
            lblOnlineComplement.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// もどるクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReturn_Click(object sender, RoutedEventArgs e)
        {
            // Redraws from the stored constructor result rather than any later one. Once Offline
            // has been pressed, the online type returns to its offline layout instead of the first
            // one.
            InitDisplay();
        }

        /// <summary>
        /// 終了クリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFinish_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Setting DialogResult on a window that was not opened with ShowDialog throws
                // InvalidOperationException. The catch turns that into a warning instead of an
                // unhandled exception.
                this.DialogResult = false;

                this.Close();
            }
            catch (Exception ex)
            {
                MessageBoxBase.ShowWarnningLevelMessage(ex.Message, MessageBoxButton.OK, null, "#AppName#");
            }
        }

        /// <summary>
        /// 再接続クリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRetry_Click(object sender, RoutedEventArgs e)
        {
            // Only the HASP and Online types are retried. For any other licence type a click does
            // nothing, and the window stays as it is.
            if (m_oLicenseAuthenticationSettings.License == LicenseAuthenticationType.HASP)
            {
                EnumLicenseAuthResult eLicenseAuthResult = EnumLicenseAuthResult.OK;
                // AuthenticateHASP reports its result through the out parameter. The edition it
                // returns is stored with SetOperationEdition only when that result is OK.
                EnumOperateEdition eOperateEdition = AuthenticateHASP(out eLicenseAuthResult);
                if (eLicenseAuthResult == EnumLicenseAuthResult.OK)
                {
                    SetOperationEdition(eOperateEdition);
                    try
                    {
                        this.DialogResult = true;

                        this.Close();
                    }
                    catch (Exception ex)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(ex.Message, MessageBoxButton.OK, null, "#AppName#");
                    }
                }
                else
                {
                    // 認証に失敗しました。
                    MessageBoxBase.ShowWarnningLevelMessage(CheckAuthorizeLicenseString.FailedAuthentication, MessageBoxButton.OK, null, "#AppName#");
                    // On failure the window stays open with its layout unchanged, so Retry can be
                    // pressed again.
                    return;
                }
            }
            else if (m_oLicenseAuthenticationSettings.License == LicenseAuthenticationType.Online)
            {
                AuthenticationErrorData oAuthenticationErrorData = null;
                // The thread ID from GetSasThreadID is passed to AuthenticateOnline for this
                // attempt.
                string sThreadID = GetSasThreadID();
                EnumLicenseAuthResult eLicenseAuthResult = EnumLicenseAuthResult.OK;
                AuthenticateOnline(sThreadID, out eLicenseAuthResult, out oAuthenticationErrorData);
                // The error texts are replaced only when the retry returns error data; otherwise
                // the earlier texts stay. Both the warning below and later layouts and the Detail
                // dialog use them.
                if (oAuthenticationErrorData != null)
                {
                    m_sOnlineErrorMessage = oAuthenticationErrorData.ErrorMessage;
                    m_sDetailDialogStatus = oAuthenticationErrorData.DetailStatus;
                    m_sDetailDialogMessage = oAuthenticationErrorData.DetailMessage;
                }

                // On OK the window closes with true. On failure the window is not redrawn, so only
                // the warning carries the new message.
                if (eLicenseAuthResult == EnumLicenseAuthResult.OK)
                {
                    try
                    {
                        this.DialogResult = true;

                        this.Close();
                    }
                    catch (Exception ex)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(ex.Message, MessageBoxButton.OK, null, "#AppName#");
                    }
                }
                else
                {
                    // This message comes from the latest error data received, or is empty if none
                    // has been given so far.
                    MessageBoxBase.ShowWarnningLevelMessage(m_sOnlineErrorMessage, MessageBoxButton.OK, null, "#AppName#");
                }
            }
        }

        /// <summary>
        /// 閉じるボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Gives the same outcome as Finish. InitDisplay shows Close in most layouts and
                // shows Finish only after an online authentication failure.
                this.DialogResult = false;

                this.Close();
            }
            catch (Exception ex)
            {
                MessageBoxBase.ShowWarnningLevelMessage(ex.Message, MessageBoxButton.OK, null, "#AppName#");
            }
        }

        /// <summary>
        /// 次へクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // Next is visible only in the Other layout, which checks one radio button. IsChecked
            // is a bool?, which is why it is compared with true.
            if (rdoHASP.IsChecked == true)
            {
                EnumLicenseAuthResult eLicenseAuthResult = EnumLicenseAuthResult.OK;
                EnumOperateEdition eOperateEdition = AuthenticateHASP(out eLicenseAuthResult);
                if (eLicenseAuthResult == EnumLicenseAuthResult.OK)
                {
                    // On success the HASP start flag and the returned edition are recorded before
                    // the window closes with true.
                    SetIsStartHASP(true);
                    SetOperationEdition(eOperateEdition);
                    try
                    {
                        this.DialogResult = true;

                        this.Close();
                    }
                    catch (Exception ex)
                    {
                        MessageBoxBase.ShowWarnningLevelMessage(ex.Message, MessageBoxButton.OK, null, "#AppName#");
                    }
                }
                else
                {
                    // On failure the window stays in the choice layout and only the guide text
                    // changes, so the user can choose again or Return.
                    textGuide.Text = CheckAuthorizeLicenseString.GuideHasp01;
                    return;
                }
            }
            else
            {
                // Any choice other than HASP closes the dialog with DialogResult true without
                // authenticating here; the trial, where it is offered, starts as a trial.
                try
                {
                    // If StartTrial throws, DialogResult is never set. The exception is shown as a
                    // warning and the window stays open.
                    StartTrial();
                    this.DialogResult = true;

                    this.Close();
                }
                catch (Exception ex)
                {
                    MessageBoxBase.ShowWarnningLevelMessage(ex.Message, MessageBoxButton.OK, null, "#AppName#");
                }
            }
        }

        /// <summary>
        /// オフラインで開始クリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOffline_Click(object sender, RoutedEventArgs e)
        {
            // Stays empty unless the 72-hour window has lapsed. Whatever it holds is written to
            // the expiry label at the end.
            string sExpirationDate = string.Empty;
            DateTime dtLastAuthenticationTime = default;
            // The local time is read once and compared with the stored last online authentication
            // time.
            DateTime dtNow = DateTime.Now;

            // Set before the checks, so even a refused offline start makes later InitDisplay calls
            // draw the offline layout.
            m_bExecuteOffline = true;

            // With no settings, no online info or no stored last time, offline start is refused
            // and the last-time label is shown with an empty expiry.
            if (m_oLicenseAuthenticationSettings != null && m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo != null)
            {
                if (m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo.LastAuthenticationTime.HasValue)
                {
                    dtLastAuthenticationTime = m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo.LastAuthenticationTime.Value;

                    // A last time equal to or later than now skips the 72-hour test. It shows the
                    // last-time label and leaves the expiry empty.
                    if (dtNow > dtLastAuthenticationTime)
                    {
                        // Offline start is allowed for 72 hours after the last online
                        // authentication. Example: with the last authentication at 10:00, a press
                        // at 09:00 three days later is 71 hours and starts offline. A press at
                        // 11:00 is 73 hours, so the window shows 10:00 on that day as the expiry
                        // instead.
                        if ((dtNow - dtLastAuthenticationTime).TotalHours > 72.0d)
                        {
                            DateTime dtExpirationDate = dtLastAuthenticationTime.AddHours(72.0d);
                            // The "g" format is the current culture's short date and short time
                            // pattern.
                            sExpirationDate = dtExpirationDate.ToString("g");
                            textGuide.Text = string.Format(CheckAuthorizeLicenseString.GuideOnline01, m_sOnlineErrorMessage);
                            lblOnlineComplement.Content = CheckAuthorizeLicenseString.LblExpirationDate;
                        }
                        else
                        {
                            // オフラインで開始する
                            SetIsStartOffline(true);
                            // Without a stored edition type, the operation edition is left as it
                            // was.
                            if (m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo.SASEditionType.HasValue)
                            {
                                SetOperationEdition(ConvertEdition(m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo.SASEditionType));
                            }

                            this.DialogResult = true;
                            this.Close();

                            // The return skips the layout changes below, which apply only when
                            // offline start is refused.
                            return;
                        }
                    }
                    else
                    {
                        textGuide.Text = string.Format(CheckAuthorizeLicenseString.GuideOnline01, m_sOnlineErrorMessage);
                        lblOnlineComplement.Content = CheckAuthorizeLicenseString.LblLastTime;
                    }
                }
                else
                {
                    textGuide.Text = string.Format(CheckAuthorizeLicenseString.GuideOnline01, m_sOnlineErrorMessage);
                    lblOnlineComplement.Content = CheckAuthorizeLicenseString.LblLastTime;
                }
            }
            else
            {
                textGuide.Text = string.Format(CheckAuthorizeLicenseString.GuideOnline01, m_sOnlineErrorMessage);
                lblOnlineComplement.Content = CheckAuthorizeLicenseString.LblLastTime;
            }

            // Refused offline start gives the same layout as InitDisplay's offline branch: Other
            // and Close, the expiry grid and the complement label.
            rdoHASP.Visibility = Visibility.Collapsed;
            rdoTrial.Visibility = Visibility.Collapsed;
            btnOther.Visibility = Visibility.Visible;
            btnReturn.Visibility = Visibility.Collapsed;
            btnFinish.Visibility = Visibility.Collapsed;
            btnRetry.Visibility = Visibility.Collapsed;
            btnClose.Visibility = Visibility.Visible;
            btnNext.Visibility = Visibility.Collapsed;
            btnOffline.Visibility = Visibility.Collapsed;
            // Detail is visible when either the status or the message is non-empty. If both are
            // null or empty it is hidden.
            btnDetail.Visibility = (string.IsNullOrEmpty(m_sDetailDialogStatus) == false) || (string.IsNullOrEmpty(m_sDetailDialogMessage) == false) ? Visibility.Visible : Visibility.Collapsed;
            grdOfflineExpirationDate.Visibility = Visibility.Visible;
            lblOfflineExpirationDateValue.Content = sExpirationDate;
            lblOnlineComplement.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// ヘルプボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Opens help for HelpId. Any failure becomes a warning rather than escaping the
                // click handler.
                HelpInfo.ShowHelp(HelpId);
            }
            catch (Exception ex)
            {
                MessageBoxBase.ShowWarnningLevelMessage(ex.Message, MessageBoxButton.OK, null, "#AppName#");
            }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// リソースの設定
        /// </summary>
        private void SetResources()
        {
            // Fills the texts from the resource class and applies the application-wide styles. A
            // key missing from the application resources yields null, and that button keeps its
            // default style.
            this.Title = CheckAuthorizeLicenseString.Title;
            btnOther.Content = CheckAuthorizeLicenseString.BtnOther;
            btnReturn.Content = CheckAuthorizeLicenseString.BtnReturn;
            btnFinish.Content = CheckAuthorizeLicenseString.BtnFinish;
            btnRetry.Content = CheckAuthorizeLicenseString.BtnRetry;
            btnClose.Content = CheckAuthorizeLicenseString.BtnClose;
            btnNext.Content = CheckAuthorizeLicenseString.BtnNext;
            btnOffline.Content = CheckAuthorizeLicenseString.BtnOffline;
            btnDetail.Content = CheckAuthorizeLicenseString.BtnDetail;

            btnOther.Style = (Style)Application.Current.Resources["BaseButtonStyle"];
            btnReturn.Style = (Style)Application.Current.Resources["BaseButtonStyle"];
            btnFinish.Style = (Style)Application.Current.Resources["BaseButtonStyle"];
            btnRetry.Style = (Style)Application.Current.Resources["BaseButtonStyle"];
            btnClose.Style = (Style)Application.Current.Resources["BaseButtonStyle"];
            btnNext.Style = (Style)Application.Current.Resources["BaseButtonStyle"];
            btnOffline.Style = (Style)Application.Current.Resources["BaseButtonStyle"];
            btnDetail.Style = (Style)Application.Current.Resources["BaseButtonStyle"];
            // The Help button uses the header style, while all the action buttons share the base
            // style.
            btnHelp.Style = (Style)Application.Current.Resources["HeaderButtonStyle"];

            // The radio buttons and the expiry caption get their texts here. The expiry value
            // label is filled later by InitDisplay and Offline.
            rdoHASP.Content = CheckAuthorizeLicenseString.RdoHASP;
            rdoTrial.Content = CheckAuthorizeLicenseString.RdoTrial;
            lblOfflineExpirationDate.Content = CheckAuthorizeLicenseString.LblOfflineExpirationDate;
        }

        /// <summary>
        /// コントロールの初期化
        /// </summary>
        private void InitDisplay()
        {
            // Checked first because this layout depends on neither the licence type nor the
            // edition. It offers only Other and Close.
            if (m_eLicenseAuthResult == EnumLicenseAuthResult.LicenseNotSelected)
            {
                // 認証方式の選択時はガイドメッセージのみ表示する。
                textGuide.Text = CheckAuthorizeLicenseString.Guide01;
                rdoHASP.Visibility = Visibility.Collapsed;
                rdoTrial.Visibility = Visibility.Collapsed;
                btnOther.Visibility = Visibility.Visible;
                btnReturn.Visibility = Visibility.Collapsed;
                btnFinish.Visibility = Visibility.Collapsed;
                btnRetry.Visibility = Visibility.Collapsed;
                btnClose.Visibility = Visibility.Visible;
                btnNext.Visibility = Visibility.Collapsed;
                btnOffline.Visibility = Visibility.Collapsed;
                btnDetail.Visibility = Visibility.Collapsed;
                grdOfflineExpirationDate.Visibility = Visibility.Collapsed;
                lblOfflineExpirationDateValue.Content = string.Empty;
                lblOnlineComplement.Visibility = Visibility.Collapsed;
                return;
            }

            // Each non-online type draws one of two layouts. An OK result whose edition may not
            // run gets Guide03 with Other and Close. Any other result gets that type's own error
            // text.
            if (m_oLicenseAuthenticationSettings.License == LicenseAuthenticationType.HASP)
            {
                if (m_eLicenseAuthResult == EnumLicenseAuthResult.OK && AuthenticateBase.IsOperateEdition(m_eOperateEdition) == false)
                {
                    textGuide.Text = string.Format(CheckAuthorizeLicenseString.Guide03, CheckAuthorizeLicenseString.Title);
                    rdoHASP.Visibility = Visibility.Collapsed;
                    rdoTrial.Visibility = Visibility.Collapsed;
                    btnOther.Visibility = Visibility.Visible;
                    btnReturn.Visibility = Visibility.Collapsed;
                    btnFinish.Visibility = Visibility.Collapsed;
                    btnRetry.Visibility = Visibility.Collapsed;
                    btnClose.Visibility = Visibility.Visible;
                    btnNext.Visibility = Visibility.Collapsed;
                    btnOffline.Visibility = Visibility.Collapsed;
                    btnDetail.Visibility = Visibility.Collapsed;
                    grdOfflineExpirationDate.Visibility = Visibility.Collapsed;
                    lblOfflineExpirationDateValue.Content = string.Empty;
                    lblOnlineComplement.Visibility = Visibility.Collapsed;
                }
                else
                {
                    // A HASP failure is the only non-online layout that offers Retry, which runs
                    // HASP authentication again.
                    textGuide.Text = CheckAuthorizeLicenseString.GuideHasp01;
                    rdoHASP.Visibility = Visibility.Collapsed;
                    rdoTrial.Visibility = Visibility.Collapsed;
                    btnOther.Visibility = Visibility.Visible;
                    btnReturn.Visibility = Visibility.Collapsed;
                    btnFinish.Visibility = Visibility.Collapsed;
                    btnRetry.Visibility = Visibility.Visible;
                    btnClose.Visibility = Visibility.Visible;
                    btnNext.Visibility = Visibility.Collapsed;
                    btnOffline.Visibility = Visibility.Collapsed;
                    btnDetail.Visibility = Visibility.Collapsed;
                    grdOfflineExpirationDate.Visibility = Visibility.Collapsed;
                    lblOfflineExpirationDateValue.Content = string.Empty;
                    lblOnlineComplement.Visibility = Visibility.Collapsed;
                }
                // This applies to both HASP layouts. When no trial is available, Other is hidden,
                // leaving Close, plus Retry after a failure.
                if (CanTrial() == false)
                {
                    btnOther.Visibility = Visibility.Collapsed;
                    return;
                }
            }
            else if (m_oLicenseAuthenticationSettings.License == LicenseAuthenticationType.SoftwareKey)
            {
                if (m_eLicenseAuthResult == EnumLicenseAuthResult.OK && AuthenticateBase.IsOperateEdition(m_eOperateEdition) == false)
                {
                    textGuide.Text = string.Format(CheckAuthorizeLicenseString.Guide03, CheckAuthorizeLicenseString.Title);
                    rdoHASP.Visibility = Visibility.Collapsed;
                    rdoTrial.Visibility = Visibility.Collapsed;
                    btnOther.Visibility = Visibility.Visible;
                    btnReturn.Visibility = Visibility.Collapsed;
                    btnFinish.Visibility = Visibility.Collapsed;
                    btnRetry.Visibility = Visibility.Collapsed;
                    btnClose.Visibility = Visibility.Visible;
                    btnNext.Visibility = Visibility.Collapsed;
                    btnOffline.Visibility = Visibility.Collapsed;
                    btnDetail.Visibility = Visibility.Collapsed;
                    grdOfflineExpirationDate.Visibility = Visibility.Collapsed;
                    lblOfflineExpirationDateValue.Content = string.Empty;
                    lblOnlineComplement.Visibility = Visibility.Collapsed;
                }
                else
                {
                    // False selects the software-key licence-type name for the error message.
                    textGuide.Text = GetSoftwareErrorMessage(false);
                    rdoHASP.Visibility = Visibility.Collapsed;
                    rdoTrial.Visibility = Visibility.Collapsed;
                    btnOther.Visibility = Visibility.Visible;
                    btnReturn.Visibility = Visibility.Collapsed;
                    btnFinish.Visibility = Visibility.Collapsed;
                    btnRetry.Visibility = Visibility.Collapsed;
                    btnClose.Visibility = Visibility.Visible;
                    btnNext.Visibility = Visibility.Collapsed;
                    btnOffline.Visibility = Visibility.Collapsed;
                    btnDetail.Visibility = Visibility.Collapsed;
                    grdOfflineExpirationDate.Visibility = Visibility.Collapsed;
                    lblOfflineExpirationDateValue.Content = string.Empty;
                    lblOnlineComplement.Visibility = Visibility.Collapsed;
                }
            }
            else if (m_oLicenseAuthenticationSettings.License == LicenseAuthenticationType.Trial)
            {
                if (m_eLicenseAuthResult == EnumLicenseAuthResult.OK && AuthenticateBase.IsOperateEdition(m_eOperateEdition) == false)
                {
                    textGuide.Text = string.Format(CheckAuthorizeLicenseString.Guide03, CheckAuthorizeLicenseString.Title);
                    rdoHASP.Visibility = Visibility.Collapsed;
                    rdoTrial.Visibility = Visibility.Collapsed;
                    btnOther.Visibility = Visibility.Visible;
                    btnReturn.Visibility = Visibility.Collapsed;
                    btnFinish.Visibility = Visibility.Collapsed;
                    btnRetry.Visibility = Visibility.Collapsed;
                    btnClose.Visibility = Visibility.Visible;
                    btnNext.Visibility = Visibility.Collapsed;
                    btnOffline.Visibility = Visibility.Collapsed;
                    btnDetail.Visibility = Visibility.Collapsed;
                    grdOfflineExpirationDate.Visibility = Visibility.Collapsed;
                    lblOfflineExpirationDateValue.Content = string.Empty;
                    lblOnlineComplement.Visibility = Visibility.Collapsed;
                }
                else
                {
                    // True makes the same case messages name the evaluation licence type instead.
                    textGuide.Text = GetSoftwareErrorMessage(true);
                    rdoHASP.Visibility = Visibility.Collapsed;
                    rdoTrial.Visibility = Visibility.Collapsed;
                    btnOther.Visibility = Visibility.Visible;
                    btnReturn.Visibility = Visibility.Collapsed;
                    btnFinish.Visibility = Visibility.Collapsed;
                    btnRetry.Visibility = Visibility.Collapsed;
                    btnClose.Visibility = Visibility.Visible;
                    btnNext.Visibility = Visibility.Collapsed;
                    btnOffline.Visibility = Visibility.Collapsed;
                    btnDetail.Visibility = Visibility.Collapsed;
                    grdOfflineExpirationDate.Visibility = Visibility.Collapsed;
                    lblOfflineExpirationDateValue.Content = string.Empty;
                    lblOnlineComplement.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                // Every type except HASP, SoftwareKey and Trial lands here. After Offline has been
                // pressed, m_bExecuteOffline takes precedence over the stored result.
                if (m_bExecuteOffline)
                {
                    string sExpirationDate = string.Empty;
                    DateTime dtLastAuthenticationTime = default;
                    if (m_oLicenseAuthenticationSettings != null && m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo != null)
                    {
                        if (m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo.LastAuthenticationTime.HasValue)
                        {
                            dtLastAuthenticationTime = m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo.LastAuthenticationTime.Value;
                            // This layout always shows the last time plus 72 hours, whether or not
                            // that moment has passed. Without a stored last time the expiry is
                            // empty.
                            DateTime dtExpirationDate = dtLastAuthenticationTime.AddHours(72.0d);
                            sExpirationDate = dtExpirationDate.ToString("g");
                        }
                    }
                    textGuide.Text = string.Format(CheckAuthorizeLicenseString.GuideOnline01, m_sOnlineErrorMessage);
                    rdoHASP.Visibility = Visibility.Collapsed;
                    rdoTrial.Visibility = Visibility.Collapsed;
                    btnOther.Visibility = Visibility.Visible;
                    btnReturn.Visibility = Visibility.Collapsed;
                    btnFinish.Visibility = Visibility.Collapsed;
                    btnRetry.Visibility = Visibility.Collapsed;
                    btnClose.Visibility = Visibility.Visible;
                    btnNext.Visibility = Visibility.Collapsed;
                    btnOffline.Visibility = Visibility.Collapsed;
                    btnDetail.Visibility = (string.IsNullOrEmpty(m_sDetailDialogStatus) == false) || (string.IsNullOrEmpty(m_sDetailDialogMessage) == false) ? Visibility.Visible : Visibility.Collapsed;
                    grdOfflineExpirationDate.Visibility = Visibility.Visible;
                    lblOfflineExpirationDateValue.Content = sExpirationDate;
                    lblOnlineComplement.Visibility = Visibility.Visible;
                }
                else
                {
                    // OnlineEditionFailed gets the same Guide03 layout as an OK result whose
                    // edition may not run.
                    if ((m_eLicenseAuthResult == EnumLicenseAuthResult.OK && AuthenticateBase.IsOperateEdition(m_eOperateEdition) == false) ||
                        m_eLicenseAuthResult == EnumLicenseAuthResult.OnlineEditionFailed)
                    {
                        textGuide.Text = string.Format(CheckAuthorizeLicenseString.Guide03, CheckAuthorizeLicenseString.Title);
                        rdoHASP.Visibility = Visibility.Collapsed;
                        rdoTrial.Visibility = Visibility.Collapsed;
                        btnOther.Visibility = Visibility.Visible;
                        btnReturn.Visibility = Visibility.Collapsed;
                        btnFinish.Visibility = Visibility.Collapsed;
                        btnRetry.Visibility = Visibility.Collapsed;
                        btnClose.Visibility = Visibility.Visible;
                        btnNext.Visibility = Visibility.Collapsed;
                        btnOffline.Visibility = Visibility.Collapsed;
                        btnDetail.Visibility = Visibility.Collapsed;
                        grdOfflineExpirationDate.Visibility = Visibility.Collapsed;
                        lblOfflineExpirationDateValue.Content = string.Empty;
                        lblOnlineComplement.Visibility = Visibility.Collapsed;
                    }
                    else if (m_eLicenseAuthResult == EnumLicenseAuthResult.OnlineAuthFailed)
                    {
                        // For a failed authentication, Finish, Retry and Offline replace Other and
                        // Close, and Detail follows the error texts.
                        string sExpirationDate = string.Empty;
                        DateTime dtLastAuthenticationTime = default;

                        // Offline is enabled only when the detail message does not block it and a
                        // last authentication time is stored. The second condition is checked once
                        // the expiry string has been built.
                        bool bEnableOfflineButton = IsEnableOfflineButton();

                        if (m_oLicenseAuthenticationSettings != null && m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo != null)
                        {
                            if (m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo.LastAuthenticationTime.HasValue)
                            {
                                dtLastAuthenticationTime = m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo.LastAuthenticationTime.Value;
                                DateTime dtExpirationDate = dtLastAuthenticationTime.AddHours(72.0d);
                                sExpirationDate = dtExpirationDate.ToString("g");
                            }
                        }

                        // Example: an empty detail message with no stored last time gives an empty
                        // expiry string. Offline is then disabled, and the grid and complement
                        // label are hidden.
                        bEnableOfflineButton = bEnableOfflineButton && !string.IsNullOrEmpty(sExpirationDate);

                        if (bEnableOfflineButton)
                        {
                            // When offline is disabled, the label's content is not set here, but
                            // the label is collapsed below anyway.
                            lblOnlineComplement.Content = CheckAuthorizeLicenseString.LblEnableOffline;
                        }

                        textGuide.Text = string.Format(CheckAuthorizeLicenseString.GuideOnline01, m_sOnlineErrorMessage);
                        rdoHASP.Visibility = Visibility.Collapsed;
                        rdoTrial.Visibility = Visibility.Collapsed;
                        btnOther.Visibility = Visibility.Collapsed;
                        btnReturn.Visibility = Visibility.Collapsed;
                        btnFinish.Visibility = Visibility.Visible;
                        btnRetry.Visibility = Visibility.Visible;
                        btnClose.Visibility = Visibility.Collapsed;
                        btnNext.Visibility = Visibility.Collapsed;
                        btnOffline.Visibility = Visibility.Visible;
                        // The Offline button is visible either way, and only IsEnabled reflects
                        // the check. When pressed, the Offline handler still applies the 72-hour
                        // window itself.
                        btnOffline.IsEnabled = bEnableOfflineButton;
                        btnDetail.Visibility = (string.IsNullOrEmpty(m_sDetailDialogStatus) == false) || (string.IsNullOrEmpty(m_sDetailDialogMessage) == false) ? Visibility.Visible : Visibility.Collapsed;
                        grdOfflineExpirationDate.Visibility = (bEnableOfflineButton == true) ? Visibility.Visible : Visibility.Collapsed;
                        lblOfflineExpirationDateValue.Content = sExpirationDate;
                        lblOnlineComplement.Visibility = (bEnableOfflineButton == true) ? Visibility.Visible : Visibility.Collapsed;
                    }
                    else if (m_eLicenseAuthResult == EnumLicenseAuthResult.OnlineLicenseExpired)
                    {
                        // For an expired online licence, Other and Close are shown with the expiry
                        // label text and the last time plus 72 hours. The expiry is empty if no
                        // last time is stored.
                        string sExpirationDate = string.Empty;

                        var dtLastAuthenticationTime = default(DateTime);
                        if (m_oLicenseAuthenticationSettings != null && m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo != null)
                        {
                            if (m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo.LastAuthenticationTime.HasValue)
                            {
                                dtLastAuthenticationTime = m_oLicenseAuthenticationSettings.OnlineAuthenticationInfo.LastAuthenticationTime.Value;
                                DateTime dtExpirationDate = dtLastAuthenticationTime.AddHours(72.0d);
                                sExpirationDate = dtExpirationDate.ToString("g");
                            }
                        }
                        textGuide.Text = string.Format(CheckAuthorizeLicenseString.GuideOnline01, m_sOnlineErrorMessage);
                        lblOnlineComplement.Content = CheckAuthorizeLicenseString.LblExpirationDate;
                        rdoHASP.Visibility = Visibility.Collapsed;
                        rdoTrial.Visibility = Visibility.Collapsed;
                        btnOther.Visibility = Visibility.Visible;
                        btnReturn.Visibility = Visibility.Collapsed;
                        btnFinish.Visibility = Visibility.Collapsed;
                        btnRetry.Visibility = Visibility.Collapsed;
                        btnClose.Visibility = Visibility.Visible;
                        btnNext.Visibility = Visibility.Collapsed;
                        btnOffline.Visibility = Visibility.Collapsed;
                        btnDetail.Visibility = (string.IsNullOrEmpty(m_sDetailDialogStatus) == false) || (string.IsNullOrEmpty(m_sDetailDialogMessage) == false) ? Visibility.Visible : Visibility.Collapsed;
                        grdOfflineExpirationDate.Visibility = Visibility.Visible;
                        lblOfflineExpirationDateValue.Content = sExpirationDate;
                        lblOnlineComplement.Visibility = Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// トライアルライセンスの利用可否判定
        /// </summary>
        private bool CanTrial()
        {
            // The monitoring tool's dialog (given a controller) never offers the trial; the dialog
            // opened at start offers it by application type and edition.
            return m_oController == null && CanStartTrial();
        }

        /// <summary>
        /// ライセンス情報ファイル上のエディション種類をエディションに変換する。
        /// </summary>
        /// <param name="eSASEditionType"></param>
        /// <returns></returns>
        private EnumOperateEdition ConvertEdition(EnumSASEditionType? eSASEditionType)
        {
            // The stored edition type maps as the monitoring controller maps it; types it does
            // not list, and no stored type, give NotAllow.
            EnumOperateEdition eOperateEdition = EnumOperateEdition.NotAllow;
            // A null argument skips the lookup and returns NotAllow. The Offline handler checks
            // HasValue before calling, so it never reaches this case.
            if (eSASEditionType.HasValue == true)
            {
                eOperateEdition = Controller.ConvertEdition(eSASEditionType.Value);
            }
            return eOperateEdition;
        }

        /// <summary>
        /// オフラインボタン押下可能可否判定
        /// </summary>
        /// <returns></returns>
        private bool IsEnableOfflineButton()
        {
            // An empty or null detail message never blocks offline start.
            if (string.IsNullOrEmpty(m_sDetailDialogMessage))
            {
                return true;
            }

            // Offline start is blocked by an exact match of the account message or by the message
            // containing any of the four codes. Both Equals and Contains compare ordinally, so
            // case matters.
            if (m_sDetailDialogMessage.Equals("error : The account doesn't exist.") ||
                m_sDetailDialogMessage.Contains("CLP-E0001") ||
                m_sDetailDialogMessage.Contains("CLP-E0002") ||
                m_sDetailDialogMessage.Contains("CLP-E0003") ||
                m_sDetailDialogMessage.Contains("CLP-E0004"))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// ソフトウェア・キー認証エラーメッセージの取得
        /// </summary>
        /// <param name="bEvaluation">Evaluationキー指定有無</param>
        /// <returns></returns>
        private string GetSoftwareErrorMessage(bool bEvaluation)
        {
            string sErrorMessage = string.Empty;
            // Each message is formatted with a case number and the licence-type name;
            // SoftwareKeyExpired uses only the licence-type name.
            string sLicenseType = bEvaluation ? CheckAuthorizeLicenseString.LicenseTypeEvaluation : CheckAuthorizeLicenseString.LicenseTypeSoftwareKey;
            // The results map to case numbers 1 to 8 across four format strings. Cases 1 to 3 use
            // GuideSoftwareKeyInitialized, 4 to 7 use GuideSoftwareKeyInitializedError, 8 uses
            // GuideSoftwareKeyPublished, and an expired key has its own string.
            switch (m_eLicenseAuthResult)
            {
                // キーは初期化されていません。
                case EnumLicenseAuthResult.SoftwareKeyNotExistsFile:
                    // Example: a missing key file with bEvaluation false formats
                    // GuideSoftwareKeyInitialized with "1" and the software-key type name.
                    sErrorMessage = string.Format(CheckAuthorizeLicenseString.GuideSoftwareKeyInitialized, "1", sLicenseType);
                    break;

                // キーは初期化されていません。認証時入力値が不正です。
                case EnumLicenseAuthResult.SoftwareKeyInitialized:
                    sErrorMessage = string.Format(CheckAuthorizeLicenseString.GuideSoftwareKeyInitialized, "2", sLicenseType);
                    break;

                // キーは初期化されていません。キーが使用不可に設定されています。
                case EnumLicenseAuthResult.SoftwareKeyDeactivated:
                    sErrorMessage = string.Format(CheckAuthorizeLicenseString.GuideSoftwareKeyInitialized, "3", sLicenseType);
                    break;

                // キーは初期化されていません。キーが認識できません。
                // キーは初期化されていません。キーの認証でエラーが発生しました。
                case EnumLicenseAuthResult.SoftwareKeyNotExistsKey:
                    sErrorMessage = string.Format(CheckAuthorizeLicenseString.GuideSoftwareKeyInitializedError, "4", sLicenseType);
                    break;

                // キーは初期化されていません。キーが使用不可に設定されています。
                case EnumLicenseAuthResult.SoftwareKeyNotFailLoadLicense:
                    sErrorMessage = string.Format(CheckAuthorizeLicenseString.GuideSoftwareKeyInitializedError, "5", sLicenseType);
                    break;

                // キーは初期化されていません。キーの内容が不正です。
                case EnumLicenseAuthResult.SoftwareKeyInvalidSignature:
                    sErrorMessage = string.Format(CheckAuthorizeLicenseString.GuideSoftwareKeyInitializedError, "6", sLicenseType);
                    break;

                // キーは削除状態です。
                case EnumLicenseAuthResult.SoftwareKeyPublished:
                    sErrorMessage = string.Format(CheckAuthorizeLicenseString.GuideSoftwareKeyPublished, "8", sLicenseType);
                    break;

                // このｿﾌﾄｳｪｱｷｰは使用期限を経過しています。
                case EnumLicenseAuthResult.SoftwareKeyExpired:
                    // This message has no case number, so its format string takes only the
                    // licence-type name as its first argument.
                    sErrorMessage = string.Format(CheckAuthorizeLicenseString.GuideSoftwareKeyExpired, sLicenseType);
                    break;

                // キーは初期化されていません。キーの認証でエラーが発生しました。
                case EnumLicenseAuthResult.SoftwareKeyAuthFailed:
                // Results without their own case share the message for case 7.
                default:
                    sErrorMessage = string.Format(CheckAuthorizeLicenseString.GuideSoftwareKeyInitializedError, "7", sLicenseType);
                    break;
            }
            return sErrorMessage;
        }
        #endregion
    }
}
