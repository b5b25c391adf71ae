/*
 * Shows a failed-authentication page in the license wizard. The constructor picks the footer
 * buttons: finish mode shows only Finish and sets the App flags for closing. Otherwise it shows
 * Back plus one button chosen by the error type. It also copies the error message into the page
 * and keeps any detail status and message for the detail dialog. Next always leads to the online
 * passcode page, whatever the error was.
 */
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.App.UI.Dialog;
using TELRIVIA.MLV5.Common.Transfer.Error;
using TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Control;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Pages
{
    using static TELRIVIA.MLV5.MLLicenseAuthentication.Manager;

    public partial class AuthenticationError : WizardUserControl
    {
        /// <summary>
        /// These stay null unless the error data carries a detail status or detail message;
        /// btnDetail_Click hands both to the dialog as stored.
        /// </summary>
        private string m_sDetailDialogStatus;
        private string m_sDetailDialogMessage;

        #region コンストラクタ
        public AuthenticationError(AuthenticationErrorData oErrorData, bool bShowFinish = false, EnumAuthenticationErrorType eType = EnumAuthenticationErrorType.None)
        {
            this.InitializeComponent();

            // Outside finish mode, SAS_CLPE002 gets the change-device button and every other type,
            // including None, gets save-and-exit.
            if (!bShowFinish)
            {
                switch (eType)
                {
                    case EnumAuthenticationErrorType.SAS_CLPE002: // ライセンス管理者が紛失した場合のエラーの場合
                        this.btnChangeDevice_Visibility = Visibility.Visible;
                        break;
                    case EnumAuthenticationErrorType.SAS_CLPE004: // ライセンス管理者が情報変更した場合のエラーの場合
                    case EnumAuthenticationErrorType.None:
                    default:
                        this.btnSaveExit_Visibility = Visibility.Visible;
                        break;
                }
                this.btnBack_Visibility = Visibility.Visible;
            }
            else
            {
                // In finish mode neither Back nor the error-type buttons are made visible here.
                this.btnFinish_Visibility = Visibility.Visible;
                // ウィンドウを閉じるときに、認証が行われたことを通知する
                App.IsAuthenticated = true;
                // ウィンドウを閉じるときに、nlsファイルおよび製品管理XMLファイルの作成を許可する
                App.IsSaveSASConnectionSettings = true;
            }

            // エラーメッセージ
            if (!string.IsNullOrEmpty(oErrorData.ErrorMessage))
            {
                // エラーメッセージがあればエラーメッセージを表示する。
                this.discribeContent.Content = oErrorData.ErrorMessage;
            }
            else
            {
                // エラーメッセージがなければ、空にする。
                this.discribeContent.Content = string.Empty;
            }

            // 詳細確認ボタンの表示
            if (!string.IsNullOrEmpty(oErrorData.DetailStatus) || !string.IsNullOrEmpty(oErrorData.DetailMessage))
            {
                // One non-empty field is enough to show the button; the other may be null or empty
                // and is passed on unchanged.
                this.btnDetail.Visibility = Visibility.Visible;
                m_sDetailDialogStatus = oErrorData.DetailStatus;
                m_sDetailDialogMessage = oErrorData.DetailMessage;
            }

            // ヘルプキーを先に設定しておく。
            switch (App.LicenseAuthenticationSettings.License)
            {
                // Every license type except Online, including SoftwareKey and Trial, falls to the
                // HASP help key.
                case LicenseAuthenticationType.HASP:
                default:
                    this.HelpId = "MLLicenseAuthentication_Window_Main_AuthenticationError_HASP";
                    break;
                case LicenseAuthenticationType.Online:
                    this.HelpId = "MLLicenseAuthentication_Window_Main_AuthenticationError_Online";
                    break;
            }
        }
        #endregion

        #region Method(public)
        /// <summary>
        /// [次へ]ボタンクリック時に表示するページを返却する(通常は自分自身のインスタンスが入る)
        /// </summary>
        /// <returns>表示するページのインスタンス</returns>
        public override WizardUserControl NextPage()
        {
            // Whatever error led here, Next builds the passcode page from the current server
            // connection settings.
            return new Pages.Online.Passcode(App.ServerConnectionSettings);
        }
        #endregion

        #region btnDetail_Click
        /// <summary>
        /// 詳細確認ボタンクリックイベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDetail_Click(object sender, RoutedEventArgs e)
        {
            DetailErrorInfo oDialog = new DetailErrorInfo(m_sDetailDialogStatus, m_sDetailDialogMessage);

            // ダイアログを表示する。
            oDialog.ShowDialog();
        }
        #endregion

    }
}
