using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;

namespace TELRIVIA.MLV5.MLMaintenance.App.UI.Dialog
{
    /// <summary>
    /// バージョン情報画面（App.Manager.ShowVersion から表示）
    /// </summary>
    public partial class Version : TELRIVIA.MLV5.Controls.ThemedWindowBase
    {
        public Version()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 製品名・エディション、バージョン（プロセスのビット数）、著作権を表示する
        /// </summary>
        private void ShowVersionInfo()
        {
            // This is filled on Loaded rather than in the constructor.
            this.Title = this.GetString("Window.Title");
            Assembly oAssembly = Assembly.GetExecutingAssembly();
            AssemblyProductAttribute oProduct = oAssembly.GetCustomAttribute<AssemblyProductAttribute>();
            // If the assembly has no AssemblyProductAttribute, the text starts with a space
            // followed by the edition name.
            this.lblProduct.Text = string.Format("{0} {1}", oProduct?.Product, MLMaintenance.Manager.App.InstallEditionName);
            string sProcess = this.GetString(System.Environment.Is64BitProcess ? "64BitProcess.Text" : "32BitProcess.Text");
            this.lblVersion.Text = string.Format("{0}({1})", oAssembly.GetName().Version, sProcess);
            this.lblCopyright.Text = oAssembly.GetCustomAttribute<AssemblyCopyrightAttribute>()?.Copyright;
        }

        private void Base_Loaded(object sender, RoutedEventArgs e)
        {
            this.ShowVersionInfo();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnDownloadSite_Click(object sender, RoutedEventArgs e)
        {
            // On .NET Framework, Process.Start with a URL goes through the shell and opens the
            // default browser.
            Process.Start(MLMaintenance.Manager.App.DownloadSiteURL);
        }
    }
}
