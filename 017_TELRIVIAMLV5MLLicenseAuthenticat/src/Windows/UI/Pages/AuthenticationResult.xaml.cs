/*
 * Shows the success page after a license is applied, with Finish as its only button. The title
 * line joins the assembly's product name with the edition passed in. A resource text is shown as
 * the message. The device name and ID rows appear only for an online license on a SAS server with
 * SAS connection settings. The page sets App.IsAuthenticated in its Loaded handler, not in the
 * constructor.
 */
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Control;
using System;
using System.Reflection;
using System.Windows;

namespace TELRIVIA.MLV5.MLLicenseAuthentication.Windows.UI.Pages
{
    using static TELRIVIA.MLV5.MLLicenseAuthentication.Manager;

    public partial class AuthenticationResult : WizardUserControl
    {
        #region リソースキー定義
        /// <summary>
        /// このクラスで使用するリソースキーを定義する
        /// </summary>
        private class Const
        {
            /// <summary>
            /// Resource keys for this page; Message is read through base.GetString when the page is
            /// built.
            /// </summary>
            public struct ResourceKey
            {
                public struct MessageText
                {
                    public const string Message = "Message.Content";
                }
            };
        };
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sEdition">エディション名</param>
        public AuthenticationResult(string sEdition)
        {
            this.InitializeComponent();
            this.btnFinish_Visibility = Visibility.Visible;

            // For product "P" and edition "E" the text becomes "P E"; if the assembly had no
            // AssemblyProductAttribute, the cast result would be null and reading Product would
            // throw.
            sEdition = ((AssemblyProductAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyProductAttribute))).Product + " " + sEdition;

            this.textBlockMessage.Text = base.GetString(Const.ResourceKey.MessageText.Message);
            this.textEdition.Text = sEdition;

            // Both device rows start hidden and are revealed only when all three conditions below
            // hold.
            this.grdDeviceName.Visibility = Visibility.Collapsed;
            this.grdDeviceID.Visibility = Visibility.Collapsed;

            // サーバー設定情報判定
            if (App.LicenseAuthenticationSettings.License == LicenseAuthenticationType.Online
                && App.ServerConnectionSettings.ServerType == Common.App.EnumServerType.SAS
                && App.ServerConnectionSettings.ConnectionSettings is SASConnectionSettings)
            {
                // The preceding is-check guarantees the cast here is not null.
                SASConnectionSettings settings = App.ServerConnectionSettings.ConnectionSettings as SASConnectionSettings;
                this.grdDeviceName.Visibility = Visibility.Visible;
                this.textDeviceName.Text = settings.DeviceName;
                this.grdDeviceID.Visibility = Visibility.Visible;
                this.textDeviceID.Text = settings.DeviceId;
            }

            // ヘルプキーを先に設定しておく。
            switch (App.LicenseAuthenticationSettings.License)
            {
                case LicenseAuthenticationType.HASP:
                    this.HelpId = "MLLicenseAuthentication_Window_Main_AuthenticationResult_HASP";
                    break;
                case LicenseAuthenticationType.SoftwareKey:
                    this.HelpId = "MLLicenseAuthentication_Window_Main_AuthenticationResult_Software";
                    break;
                case LicenseAuthenticationType.Online:
                    this.HelpId = "MLLicenseAuthentication_Window_Main_AuthenticationResult_Online";
                    break;
                case LicenseAuthenticationType.Trial:
                    this.HelpId = "MLLicenseAuthentication_Window_Main_AuthenticationResult_Evaluation";
                    break;
                // Other license types leave HelpId at whatever it already was.
                default:
                    break;
            }
        }

        /// <summary>
        /// Setting the flag here ties it to the page being loaded, not merely constructed.
        /// </summary>
        private void WizardUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // ウィンドウを閉じるときに、認証が行われたことを通知する
            App.IsAuthenticated = true;
        }

        #endregion
    }
}
