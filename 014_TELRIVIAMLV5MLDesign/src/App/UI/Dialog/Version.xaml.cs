using System;
using System.Reflection;
using System.Windows;

namespace TELRIVIA.MLV5.MLDesign.App.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;

    /// <summary>
    /// バージョン情報: 製品名とエディション、版とプロセスのビット数、著作権表示。
    /// </summary>
    public partial class Version : Controls.ThemedWindowBase
    {
        public Version()
        {
            InitializeComponent();
        }

        private void Base_Loaded(object sender, RoutedEventArgs e)
        {
            Title = GetString("Window.Title");
            Assembly oAssembly = Assembly.GetExecutingAssembly();
            AssemblyProductAttribute oProduct = oAssembly.GetCustomAttribute<AssemblyProductAttribute>();
            AssemblyCopyrightAttribute oCopyright = oAssembly.GetCustomAttribute<AssemblyCopyrightAttribute>();
            // If the product attribute is missing, the product part formats as empty and the label
            // starts with a space before the edition.
            lblProduct.Text = string.Format("{0} {1}", oProduct?.Product, Manager.App.InstallEdition);
            // The bit count reflects the running process, not the OS. A 32-bit process on a 64-bit
            // system shows the 32-bit text.
            lblVersion.Text = string.Format("{0} ({1})", oAssembly.GetName().Version, GetString(Environment.Is64BitProcess ? "Process64.Text" : "Process32.Text"));
            lblCopyright.Text = oCopyright?.Copyright;
        }

        private void btnDownloadSite_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(Manager.App.DownloadSiteURL);
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
