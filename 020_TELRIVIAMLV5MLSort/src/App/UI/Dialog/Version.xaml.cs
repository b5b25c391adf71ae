using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLSort.App.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLSort.Manager;
    /// <summary>
    /// Interaction logic for Version.xaml
    /// </summary>
    public partial class Version : ThemedWindowBase
    {
        #region --- 생성자 ---

        /// <summary>
        /// 생성자
        /// </summary>
        public Version()
        {
            InitializeComponent();
        }
        #endregion

        #region --- 버전정보 표시 ---

        /// <summary>
        /// 버전 정보 표시
        /// </summary>
        private void ShowVersionInfo()
        {
            // 창 타이틀
            Title = GetString("Window.Title");

            // 제품명
            AssemblyProductAttribute prodAtt =
                (AssemblyProductAttribute)Attribute.GetCustomAttribute(
                Assembly.GetExecutingAssembly(), typeof(AssemblyProductAttribute));
            // The edition name from Manager.App is appended after a single space, for example
            // product "MLSort" and edition "Pro" give "MLSort Pro".
            lblProduct.Text = prodAtt.Product + " " + Manager.App.InstallEditionName;

            // 버전
            string strProcessBit = String.Empty;

            // This checks the bitness of the running process, not of the operating system, so a
            // 32-bit process on 64-bit Windows shows the 32-bit text.
            if (System.Environment.Is64BitProcess)
            {
                strProcessBit = GetString("64BitProcess.Text");
            }
            else
            {
                strProcessBit = GetString("32BitProcess.Text");
            }

            // 저작권
            AssemblyCopyrightAttribute copyAtt =
                (AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(
                Assembly.GetExecutingAssembly(), typeof(AssemblyCopyrightAttribute));
            lblCopyright.Text = copyAtt.Copyright;
            lblVersion.Text = Assembly.GetExecutingAssembly().GetName().Version + "(" + strProcessBit + ")";
        }
        #endregion

        #region --- Event Handler ---

        /// <summary>
        /// 폼 로드시 화면에 버전 표시.
        /// </summary>
        private void Base_Loaded(object sender, RoutedEventArgs e)
        {
            // The labels are filled only when Loaded fires, so until then they show whatever the
            // XAML sets.
            ShowVersionInfo();
        }

        /// <summary>
        /// OK버튼 클릭시 창 닫기.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// MLSort 지원 사이트로 이동
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDownloadSite_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(Manager.App.DownloadSiteURL);
        }

        /// <summary>
        /// 도움말 버튼 클릭.
        /// 현재 도움말을 연다.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception from opening help is caught and passed to HandleException with the
                // flag set to true.
                Manager.App.ShowHelp(HelpId);
            }
            catch (Exception ex)
            {
                HandleException(ex,true);
            }
        }
        #endregion
    }
}
