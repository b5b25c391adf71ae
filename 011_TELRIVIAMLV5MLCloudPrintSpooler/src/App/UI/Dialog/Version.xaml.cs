using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;


using TELRIVIA.MLV5.Common;

namespace TELRIVIA.MLV5.MLCloudPrintSpooler.App.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLCloudPrintSpooler.Manager;

    /// <summary>
    /// バージョン情報
    /// </summary>
    public partial class Version : MLV5.Controls.ThemedWindowBase
    {
        #region コンストラクタ

        public Version()
        {
            this.InitializeComponent();
        }

        #endregion

        #region private メソッド

        /// <summary>
        /// バージョン情報を表示する。
        /// </summary>
        private void ShowVersionInfo()
        {
            this.Title = GetString("Window.Title");
            AssemblyProductAttribute oProduct = (AssemblyProductAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyProductAttribute));
            lblProduct.Text = string.Format("{0} {1}", oProduct.Product, Manager.App.InstallEditionName);

            string sBitInfo = string.Empty;
            // Is64BitProcess describes the running process, not the OS, so a 32-bit process on
            // 64-bit Windows shows the 32-bit text.
            if (Environment.Is64BitProcess)
            {
                sBitInfo = GetString("64BitProcess.Text");
            }
            else
            {
                sBitInfo = GetString("32BitProcess.Text");
            }

            AssemblyCopyrightAttribute oCopyright = (AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyCopyrightAttribute));
            lblCopyright.Text = oCopyright.Copyright;

            this.lblVersion.Text = String.Format("{0}({1})", Assembly.GetExecutingAssembly().GetName().Version, sBitInfo); ;
        }

        #endregion


        #region コントロールイベント

        /// <summary>
        /// 読み込んだ時に走るイベント
        /// </summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベント引数</param>
        private void Base_Loaded(object sender, RoutedEventArgs e)
        {
            // The title and labels are filled only here, so they stay empty until Loaded fires.
            this.ShowVersionInfo();
        }

        /// <summary>
        /// [OK] を選択した時に走るイベント
        /// </summary>
        /// <param name="sender">イベントの発生源</param>
        /// <param name="e">イベント引数</param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception oException)
            {
                this.HandleException(oException, true);
            }
        }

        private void btnDownloadSite_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(Manager.App.DownloadSiteURL);
        }

        #endregion
    }
}
