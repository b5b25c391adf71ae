/*
 * Runs the page where the user chooses the license type. The constructor loads the stored type and
 * hides the trial option when EvaluateCanExecute rejects it. On the first Loaded event the
 * matching radio button is checked, and a stored Trial that is not allowed falls back to HASP.
 * Each radio change goes through CurrentLicenseType, which also writes the shared App license
 * settings. NextPage first lets the user deal with running applications, then routes by license
 * type and stored license state, and stays on this page when no branch matches.
 */
using TELRIVIA.MLV5.Authenticate;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.App.UI.Dialog;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Control;
using System;
using System.Collections.Generic;
using TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Pages.SoftwareKey;
using System.Windows;
using TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Pages.Online;

namespace TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Pages
{
    using static TELRIVIA.MLV5.MLLicenseAuthentication.Manager;

    /// <summary>
    /// 「認証の準備」ページ(SetBasic.xaml)のビハインドクラス
    /// </summary>
    /// <remarks>「認証の準備」ページ(SetBasic.xaml)のビハインドクラス</remarks>
    public partial class SetBasic : WizardUserControl
    {
        /// <summary>
        /// Guards the Loaded handler so the radio setup and BeforeLicenseType capture happen only
        /// on the first load.
        /// </summary>
        bool m_bLoaded = false;
        /// <summary>
        /// Computed once in the constructor and reused by the Loaded handler for the Trial
        /// fallback.
        /// </summary>
        bool m_bEvaluationValid = false;
        #region プロパティ
        /// <summary>
        /// Ver.2.9.0 ライセンスの種類を取得する。
        /// DEL_SAS版 なし。
        /// </summary>
        /// <value></value>
        /// <remarks>なし</remarks>
        private LicenseAuthenticationType m_eCurrentLicenseType;
        /// <summary>
        /// The setter keeps this page and App.LicenseAuthenticationSettings.License in step, so
        /// every radio change updates the app-wide type immediately.
        /// </summary>
        public LicenseAuthenticationType CurrentLicenseType
        {
            get
            {
                return m_eCurrentLicenseType;
            }
            private set
            {
                m_eCurrentLicenseType = value;
                App.LicenseAuthenticationSettings.License = m_eCurrentLicenseType;
            }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SetBasic()
        {
            this.InitializeComponent();

            // UpdateView currently does nothing, even once initialized.
            this.UpdateView();

            //Ver.2.9.0 ライセンスの種類を取得する。
            this.CurrentLicenseType = LicenseAuthenticationSettings.Load().License;

            this.btnLater_Visibility = Visibility.Visible;
            this.btnNext_Visibility = Visibility.Visible;

            // The result must be known before Loaded runs, because that handler relies on it.
            m_bEvaluationValid = this.EvaluateCanExecute();
            if (!m_bEvaluationValid)
            {
                this.rdoEvaluation.Visibility = Visibility.Collapsed;
            }

            //【Ver.1.5.0以上】業務ヘルプ起動時のキー
            this.HelpId = "MLLicenseAuthentication_Window_Main_SelectLicense";
        }
        #endregion

        #region Method(public)
        /// <summary>
        /// [次へ]ボタンクリック時に表示するページを返却する(通常は自分自身のインスタンスが入る)
        /// </summary>
        /// <returns>表示するページのインスタンス</returns>
        public override WizardUserControl NextPage()
        {
            WizardUserControl nextPage = null;
            LicenseSettings oLicense = null;

            // 起動中のアプリケーションを確認する
            bool bRunningFlag;
            // With no running applications the dialog is skipped; otherwise anything but OK from
            // it keeps the wizard on this page.
            List<string> lstRunningApplication = App.CheckRunningMLApplication(out bRunningFlag);
            if (lstRunningApplication.Count > 0 &&
                new CheckRunningApplication(lstRunningApplication, bRunningFlag, EnumCheckRunningApplicationType.AccountChange).ShowDialog() != EnumResult.OK)
            {
                return this;
            }

            // Each case may leave nextPage null, which the check at the end turns into staying on
            // this page.
            switch (this.CurrentLicenseType)
            {
                case LicenseAuthenticationType.HASP:
                    nextPage = new InputSerialNumber();
                    break;
                case LicenseAuthenticationType.SoftwareKey:
                    oLicense = this.LoadLicenseSettings();
                    // Branch order matters: a timed licence that is Activated but Published and
                    // expired must reach the expired page before the generic timed check.
                    if ((oLicense.ActualStatus == Status.Activated) &&
                        (oLicense.LicenseType == LicenseType.Permanent))
                    {
                        // Example: ActualStatus Activated with a Permanent license goes straight
                        // to the permanent page, whatever the expiry.
                        nextPage = new AuthenticationPermanent();
                    }
                    else if ((oLicense.Status == Status.Activated && oLicense.ActualStatus == Status.Published) &&
                        (oLicense.LicenseType == LicenseType.Timed) &&
                        (oLicense.IsLicenseExpired == true))
                    {
                        nextPage = new AuthenticationExpired();
                    }
                    else if ((oLicense.ActualStatus == Status.Activated) &&
                        (oLicense.LicenseType == LicenseType.Timed))
                    {
                        // Example: ActualStatus Activated with a Timed license lands here.
                        nextPage = new AuthenticationTimed();
                    }
                    else if ((oLicense.Status == Status.Published || (!string.IsNullOrEmpty(oLicense.ProductCode) &&
                            !string.IsNullOrEmpty(oLicense.InstallCode) &&
                            oLicense.IsEvaluationLicense &&
                            !oLicense.IsFalsificated)))
                    {
                        // アクティベーションを行っていない評価版、製品コード・セットアップコードから導かれるエディションの
                        // 評価版ライセンスを持っている場合は、それをアクティベートする
                        nextPage = new ActivateSoftwareKey();
                    }
                    else if (App.IsUseLicenceSimplify && oLicense.ActualStatus == Status.Deactivated)
                    {
                        nextPage = new InitializeNotCompleteSimplify();
                    }
                    else if ((oLicense.ActualStatus == Status.Initialized) ||
                        (oLicense.ActualStatus == Status.Deactivated) ||
                        (oLicense.IsFalsificated))
                    {
                        nextPage = new AuthenticationPlain();
                    }
                    break;
                case LicenseAuthenticationType.Online:
                    // Online skips the license file and opens the SAS settings with the current
                    // connection settings.
                    nextPage = new SasSettings(App.ServerConnectionSettings);
                    break;
                case LicenseAuthenticationType.Trial:
                    oLicense = this.LoadLicenseSettings();
                    // No evaluation history opens the trial confirmation; a live history shows the
                    // result for its edition; an expired history leaves nextPage null.
                    if (oLicense.EvaluationHistory == null)
                    {
                        nextPage = new Evaluation.Evaluation();
                    }
                    else if (!oLicense.EvaluationHistory.IsExpired)
                    {
                        nextPage = new AuthenticationResult(oLicense.EvaluationHistory.Edition.ToString());
                    }
                    break;
            }

            // A null result from any branch means staying on this page.
            if (nextPage == null)
            {
                nextPage = this;
            }
            return nextPage;
        }

        /// <summary>
        /// 値チェック(バリデーション)を行う
        /// </summary>
        /// <param name="sError">エラーメッセージ</param>
        /// <returns></returns>
        /// <remarks>
        ///	[True]バリデーション成功 [False]失敗
        /// </remarks>
        public bool Validate(out string sError)
        {
            // Validation has no checks: it always succeeds and returns an empty error text.
            sError = string.Empty;
            return true;
        }
        #endregion

        #region Method(private)
        /// <summary>
        /// ビューの内容を更新
        /// </summary>
        /// <remarks>
        /// ビューの内容を更新
        /// </remarks>
        private void UpdateView()
        {
            if (this.IsInitialized)
            {
            }
        }

        /// <summary>
        /// 評価版認証ウィザードの起動判定
        /// </summary>
        /// <remarks>評価版認証ウィザードの起動判定を行う</remarks>
        /// <returns>[True]起動可能 [False]起動不可</returns>
        private bool EvaluateCanExecute()
        {
            // Without a license file, the trial option is allowed.
            bool result = true;

            if (LicenseSettings.Exists())
            {
                LicenseSettings oLicense = null;
                // A load that throws or returns null hides the trial option at once.
                try
                {
                    oLicense = LicenseSettings.Load(out _);
                }
                catch (Exception)
                {
                    oLicense = null;
                }

                if (oLicense == null)
                {
                    // 情報取得失敗なら表示しない。
                    return false;
                }

                // An expired trial history hides the option.
                if (oLicense.EvaluationHistory != null &&
                    oLicense.EvaluationHistory.IsExpired)
                {
                    // 評価版が体験済みなら表示しない
                    result = false;
                }

                // An Activated licence hides the trial unless it is a timed licence that has expired.
                if (oLicense.Status == Status.Activated)
                {
                    // Example: Activated and Permanent hides the option, as does Activated, Timed
                    // and not expired; Activated, Timed and expired leaves the result unchanged.
                    if (oLicense.LicenseType != LicenseType.Timed ||
                        oLicense.IsLicenseExpired == false)
                    {
                        // 有効なライセンスが適用済みなら表示しない
                        result = false;
                    }
                }
            }

            return result;
        }
        #endregion

        #region WizardUserControl_Loaded
        /// <summary>
        /// 認証準備画面読み込み完了イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WizardUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (!m_bLoaded)
            {
                // The type is recorded before the Trial fallback below, so it holds the stored
                // type, not the corrected one.
                App.BeforeLicenseType = this.CurrentLicenseType;

                switch (this.CurrentLicenseType)
                {
                    case LicenseAuthenticationType.HASP:
                        this.rdoHASP.IsChecked = true;
                        break;
                    case LicenseAuthenticationType.SoftwareKey:
                        this.rdoSoftwareKey.IsChecked = true;
                        break;
                    case LicenseAuthenticationType.Online:
                        this.rdoOnlineLicense.IsChecked = true;
                        break;
                    case LicenseAuthenticationType.Trial:
                        this.rdoEvaluation.IsChecked = true;
                        break;
                }

                // Setting the property also writes HASP into the App settings, and the HASP radio
                // is checked to match.
                if (this.CurrentLicenseType == LicenseAuthenticationType.Trial && !m_bEvaluationValid)
                {
                    this.CurrentLicenseType = LicenseAuthenticationType.HASP;

                    this.rdoHASP.IsChecked = true;
                }

                m_bLoaded = true;
            }
        }
        #endregion

        #region Updating
        /// <summary>
        /// RadioButtonの値が変化する前に実行するハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Updating(object sender, EventArgs e)
        {
        }
        #endregion

        #region Updated
        /// <summary>
        /// RadioButtonの値が変化した後に実行するハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Updated(object sender, EventArgs e)
        {
            // The sender must be a RadioButtonBase, or the cast throws; a name matching none of
            // these leaves the type unchanged, so they must match the radio button names.
            switch (((RadioButtonBase)sender).Name)
            {
                case "rdoHASP":
                    this.CurrentLicenseType = LicenseAuthenticationType.HASP;
                    break;
                case "rdoSoftwareKey":
                    this.CurrentLicenseType = LicenseAuthenticationType.SoftwareKey;
                    break;
                case "rdoOnlineLicense":
                    this.CurrentLicenseType = LicenseAuthenticationType.Online;
                    break;
                case "rdoEvaluation":
                    this.CurrentLicenseType = LicenseAuthenticationType.Trial;
                    break;
            }
        }
        #endregion
   }
}
