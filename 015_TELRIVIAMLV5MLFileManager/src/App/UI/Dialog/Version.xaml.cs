using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.MLFileManager.App.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLFileManager.Manager;

    /// <summary>
    /// バージョン情報: 製品名とエディション、バージョン(プロセスのビット数)、著作権
    /// </summary>
    public partial class Version : ThemedWindowBase
    {
        public Version()
        {
            InitializeComponent();
        }

        private void Base_Loaded(object sender, RoutedEventArgs e)
        {
            Title = GetString("Window.Title");
            Assembly assembly = Assembly.GetExecutingAssembly();
            AssemblyProductAttribute product = (AssemblyProductAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyProductAttribute));
            AssemblyCopyrightAttribute copyright = (AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyCopyrightAttribute));
            lblProduct.Text = (product?.Product ?? string.Empty) + " " + Manager.App.InstallEditionName;
            lblVersion.Text = assembly.GetName().Version + "(" + GetString(Environment.Is64BitProcess ? "64BitProcess.Text" : "32BitProcess.Text") + ")";
            lblCopyright.Text = copyright?.Copyright ?? string.Empty;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnDownloadSite_Click(object sender, RoutedEventArgs e)
        {
            // Unlike btnHelp_Click there is no try/catch, so a failure goes to the application's
            // unhandled-exception handler.
            Process.Start(Manager.App.DownloadSiteURL);
        }
    }
}
