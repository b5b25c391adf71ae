/*
 * Shows support details (serial number, edition, assembly version, OS and .NET Framework) plus a
 * button that starts a remote support program. The constructor only picks the help topic; all
 * fields are filled in MyLoaded. There, ManagerBase.SupportInfoLicenceType decides where the
 * serial number and edition come from. Load failures inside the license branches are swallowed,
 * leaving that field empty. Any other exception ends the filling and goes to HandleException. The
 * remote support path found on load is kept in a field and reused by the click handler.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Reflection;
using Microsoft.Win32;
using DevExpress.Xpf.Core;
using System.Security.Cryptography;


namespace TELRIVIA.MLV5.Common.App.UI.Dialog
{
    using TELRIVIA.MLV5.Common.App.Data;
    using TELRIVIA.MLV5.Authenticate;
    using TELRIVIA.MLV5.Controls;

    /// <summary>
    /// SupportInformation.xaml の相互作用ロジック
    /// </summary>
    public partial class SupportInformation : ThemedWindowBase
    {
        //-----------------------------------------------------
        // [Variable]
        //-----------------------------------------------------

        /// <summary>
        /// リモートサポートファイルパス
        /// </summary>
        private string m_sRemoteSupportFilePath = string.Empty;


        //-----------------------------------------------------
        // [Method]
        //-----------------------------------------------------

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SupportInformation()
        {
            this.InitializeComponent();

            // Only MLDesign and MLPrint get a help id here; other application types keep whatever
            // HelpId the window already has.
            switch (TELRIVIA.MLV5.Manager.App.ApplicationType)
            {
                case EnumApplicationType.MLDesign:
                    this.HelpId = "MLDesign_Dialog_App_SupportInformation";
                    break;
                case EnumApplicationType.MLPrint:
                    this.HelpId = "MLPrint_Dialog_App_SupportInformation";
                    break;
            }
        }

        /// <summary>
        /// ウィンドウ表示後のイベント
        /// </summary>
        private void MyLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Title = this.GetString("Window.Title");

                string serialNumber = string.Empty;
                string edition = string.Empty;

                // Every branch writes both text fields. serialNumber and edition start empty, so a
                // value that cannot be found shows as a blank field.
                if (ManagerBase.SupportInfoLicenceType == EnumSupportInfoLicenseType.HASP)
                {
                    try
                    {
                        // A failed load leaves the serial number empty; the edition below still
                        // comes from ManagerBase.HASPSupportInfo.
                        serialNumber = LicenseAuthenticationSettings.Load().SerialNumber;
                    }
                    catch
                    {
                    }
                    this.textSerialNumber.Text = serialNumber;

                    //HASP利用時のエディション表示
                    LibHASP.strHASPInfo licInfo = ManagerBase.HASPSupportInfo;
                    // The edition is the enum name of eHaspEdition, with no product prefix.
                    edition = licInfo.eHaspEdition.ToString();
                    this.textEdition.Text = edition;
                }
                else if (ManagerBase.SupportInfoLicenceType == EnumSupportInfoLicenseType.Software)
                {
                    // Each step has its own try. A failed license load leaves both fields empty,
                    // and a failed serial lookup still lets the edition show. The exception from
                    // Load's out parameter is not read.
                    LicenseSettings settings = null;
                    try
                    {
                        System.Exception ex;
                        settings = TELRIVIA.MLV5.Authenticate.LicenseSettings.Load(out ex);
                    }
                    catch
                    {
                    }
                    if (settings != null)
                    {
                        try
                        {
                            serialNumber = TELRIVIA.MLV5.Authenticate.SerialNumber.GetSerialNumber(settings.ProductCode);
                        }
                        catch
                        {
                        }

                        edition = settings.Edition.ToString();
                        // The edition is prefixed with the name from the executing assembly's
                        // AssemblyProduct attribute: product P and edition E give "P E".
                        edition = (System.Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyProductAttribute)) as AssemblyProductAttribute).Product + " " + edition;
                    }
                    this.textSerialNumber.Text = serialNumber;
                    this.textEdition.Text = edition;
                }
                else if (ManagerBase.SupportInfoLicenceType == EnumSupportInfoLicenseType.Online)
                {
                    // The Online branch never sets a serial number. The edition is the
                    // SASEditionType value only when the settings file exists and that value is
                    // present; otherwise it stays empty.
                    if (LicenseAuthenticationSettings.IsFileExists())
                    {
                        LicenseAuthenticationSettings settings = LicenseAuthenticationSettings.Load();
                        if(settings != null && settings.OnlineAuthenticationInfo != null)
                        {
                            if(settings.OnlineAuthenticationInfo.SASEditionType.HasValue)
                            {
                                edition = settings.OnlineAuthenticationInfo.SASEditionType.ToString();
                            }
                        }

                    }
                    this.textSerialNumber.Text = serialNumber;
                    this.textEdition.Text = edition;
                }
                else
                {
                    // Any other license type shows an empty serial number and the installed
                    // edition.
                    this.textSerialNumber.Text = serialNumber;
                    //共通エディションクラス使用
                    this.textEdition.Text = TELRIVIA.MLV5.Manager.App.InstallEdition.ToString();
                }

                //バージョン情報
                string sVersion = string.Format("{0}", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version);
                // This is the executing assembly's version in its default text form, for example
                // 5.1.0.0.
                this.textVersion.Text = sVersion;

                //OS取得
                string OSInfo = TELRIVIA.MLV5.SupportInformation.GetOSInfo();
                this.textOS.Text = OSInfo;

                //.NETFramework取得
                string DotNetFrameworkInfo = TELRIVIA.MLV5.SupportInformation.GetDotNetFrameworkInfo();
                this.textDotNetFramework.Text = DotNetFrameworkInfo;




                //ボタン表示
                this.btnRemote.Content = GetString("BtnRemoteSupport.Content");
                this.btnOK.Content = GetString("BtnOk.Content");

                // このPCにインストールされているリモートサポートプログラムのインストールパスを取得し、
                // ボタンの活性・非活性の切り替えを行う
                this.m_sRemoteSupportFilePath = TELRIVIA.MLV5.SupportInformation.GetRemoteSupportFilePath();
                // The button is enabled only when a non-empty path was found; a null or empty
                // result disables it.
                bool IsEnable = true;
                if (string.IsNullOrEmpty(this.m_sRemoteSupportFilePath) == true)
                {
                    IsEnable = false;
                }
                this.btnRemote.IsEnabled = IsEnable;
            }
            catch (Exception oException)
            {
                // An exception thrown outside the inner tries skips every later assignment, so
                // fields such as the version or button captions are not set by this method.
                HandleException(oException, true);
            }
        }

        /// <summary>
        /// [リモートサポート] クリック時のイベント
        /// </summary>
        private void btnRemote_Click(object sender, RoutedEventArgs e)
        {
            // リモートサポートプログラムを起動する
            if (string.IsNullOrEmpty(this.m_sRemoteSupportFilePath) == false)
            {
                try
                {
                    // The program is started and not waited on; a failure to start goes to
                    // HandleException. When no path was found on load, a click does nothing.
                    System.Diagnostics.Process.Start(this.m_sRemoteSupportFilePath);
                }
                catch (Exception oException)
                {
                    HandleException(oException, true);
                }
            }
        }

        /// <summary>
        /// ヘルプボタンクリックイベント
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // HelpId is the topic chosen in the constructor for MLDesign or MLPrint.
                TELRIVIA.MLV5.Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception oException)
            {
                HandleException(oException, true);
            }
        }

    }
}
