/*
 * Handles authentication with a hardware HASP key. The page shows Next and Back. On Next it calls
 * App.AuthenticateHASP and checks the result code. OK leads to the result page, titled with the
 * HASP edition name; any other result leads to the error page with a localized message.
 */
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Control;
using System.Globalization;
using System.Windows;

namespace TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Pages.HASP
{
    using static TELRIVIA.MLV5.MLLicenseAuthentication.Manager;

    public partial class Authentication : WizardUserControl
    {
        private string HASPEditionName
        {
            get
            {
                // The edition name is the enum name of the HASP support info's edition field, read
                // when the success page is built.
                LibHASP.strHASPInfo haspInfo = ManagerBase.HASPSupportInfo;
                return haspInfo.eHaspEdition.ToString();
            }
        }

        /// <summary>
        /// Ver.2.8.0 コンストラクタ
        /// </summary>
        public Authentication()
        {
            this.InitializeComponent();
            this.btnNext_Visibility = Visibility.Visible;
            btnBack_Visibility = Visibility.Visible;

            //【Ver.1.5.0以上】業務ヘルプ起動時のキー
            this.HelpId = "MLLicenseAuthentication_Window_Main_Hasp_Install";
        }

        #region Method(public)
        /// <summary>
        /// 【次へ】ボタンクリック時に表示するページを返却する(通常は自分自身のインスタンスが入る)
        /// </summary>
        /// <returns>表示するページのインスタンス</returns>
        public override WizardUserControl NextPage()
        {            
            WizardUserControl nextPage;
            EnumLicenseAuthResult result;

            // 機能ロック認証
            App.AuthenticateHASP(true, out result);

            // 認証成功
            if (result == EnumLicenseAuthResult.OK)
            {
                // The property is read only after a successful check, so the edition reflects the
                // key just authenticated.
                nextPage = new Pages.AuthenticationResult(HASPEditionName);
            }
            else
            {
                // No format arguments are supplied, so the resource text passes through as is;
                // null detail fields keep the detail button hidden, and false with the default
                // None type shows Back and save-and-exit.
                nextPage = new Pages.AuthenticationError(
                    new Common.Transfer.Error.AuthenticationErrorData(
                        string.Format(CultureInfo.InvariantCulture, base.GetString("Message.E_HASPAuth")),
                        null, null, null),
                    false);
            }

            return nextPage;
        }
        #endregion

    }
}
