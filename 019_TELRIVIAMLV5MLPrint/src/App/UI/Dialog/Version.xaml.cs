using TELRIVIA.MLV5.Common.App;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace TELRIVIA.MLV5.MLPrint.App.UI.Dialog
{
    /// <summary>
    /// バージョン情報画面
    /// </summary>
    public partial class Version : TELRIVIA.MLV5.Controls.ThemedWindowBase
    {
        #region コンストラクタ
        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public Version()
        {
            this.InitializeComponent();
        }
        #endregion

        #region メソッド

        private void ShowVersionInfo()
        {
            this.Title = this.GetString("Window.Title");
            AssemblyProductAttribute product = Assembly.GetExecutingAssembly().GetCustomAttribute(typeof(AssemblyProductAttribute)) as AssemblyProductAttribute;
            // Joins the name and edition with one space, e.g. product "P" and edition "E" give "P
            // E".
            this.lblProduct.Text = string.Format("{0} {1}", product.Product, TELRIVIA.MLV5.MLPrint.Manager.App.InstallEdition);

            string processName = string.Empty;
            // Tests the bitness of the running process, not of the OS, so a 32-bit process on
            // 64-bit Windows takes the else branch.
            if (Environment.Is64BitProcess)
            {
                processName = this.GetString("64BitProcess.Text");
            }
            else
            {
                processName = this.GetString("32BitProcess.Text");
            }

            AssemblyCopyrightAttribute copy = Assembly.GetExecutingAssembly().GetCustomAttribute(typeof(AssemblyCopyrightAttribute)) as AssemblyCopyrightAttribute;
            this.lblCopyright.Text = copy.Copyright;
            // Gives the four-part Major.Minor.Build.Revision followed directly by the bitness text
            // in parentheses, with no space between them.
            this.lblVersion.Text = string.Format("{0}({1})", Assembly.GetExecutingAssembly().GetName().Version, processName);
        }
        #endregion

        #region 画面イベント
        private void Base_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Runs each time the window raises Loaded.
            this.ShowVersionInfo();
        }
        #endregion

        #region コントロールイベント

        /// <summary>
        /// OKボタン押下時の処理
        /// </summary>
        /// <param name="sender">イベントの発生元</param>
        /// <param name="e">イベントデータ</param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// ダウンロードサイトボタン押下時の処理
        /// </summary>
        /// <param name="sender">イベントの発生元</param>
        /// <param name="e">イベントデータ</param>
        private void btnDownloadSite_Click(object sender, RoutedEventArgs e)
        {
            // With a URL string, Process.Start hands it to the shell, which opens it in the
            // default handler, such as the browser.
            Process.Start(TELRIVIA.MLV5.MLPrint.Manager.App.DownloadSiteURL);
        }

        /// <summary>
        /// ヘルプボタン押下時の処理
        /// </summary>
        /// <param name="sender">イベントの発生元</param>
        /// <param name="e">イベントデータ</param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception from showing help goes to HandleException with the flag true
                // instead of escaping the click handler.
                TELRIVIA.MLV5.MLPrint.Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
            }
        }
        #endregion

    }
}
