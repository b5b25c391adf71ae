using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
namespace TELRIVIA.MLV5.MLPresetPrint.App.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLPresetPrint.Manager;

    /// <summary>
    /// Version.xaml の相互作用ロジック
    /// </summary>
    public partial class Version : Controls.ThemedWindowBase
    {
        /// <summary>
        /// インスタンスをを初期化します。
        /// </summary>
        public Version()
        {
            InitializeComponent();
        }

        #region 画面表示処理
        /// <summary>
        /// バージョン情報を表示します。
        /// </summary>
        private void ShowVersionInfo()
        {
            this.Title = GetString("Window.Title");
                       
            // GetCustomAttribute returns null when the assembly declares no product attribute, so
            // the next line needs that attribute to be present. The label joins the product name
            // and InstallEdition with one space.
            var asmProd = Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyProductAttribute)) as AssemblyProductAttribute;
            // ライセンスのタイプ
            this.lblProduct.Text = string.Format("{0} {1}", asmProd.Product, Manager.App.InstallEdition);

            // Is64BitProcess reports the running process, not the OS. A 32-bit process on 64-bit
            // Windows therefore shows the 32-bit text.
            string processString = string.Empty;
            // 使用可能なメモリの上限によって判断
            if (Environment.Is64BitProcess)
            {
                processString = GetString("64BitProcess.Text");
            }
            else
            {
                processString = GetString("32BitProcess.Text");
            }

            var asmCopyright = Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyCopyrightAttribute)) as AssemblyCopyrightAttribute;
            this.lblCopyright.Text = asmCopyright.Copyright;
            this.lblVersion.Text = string.Format("{0}({1})", Assembly.GetExecutingAssembly().GetName().Version, processString);
        }
        #endregion

        #region コントロールのイベント処理
        /// <summary>
        /// ダイアログウインドウが表示された直後に実行する処理を定義します。
        /// </summary>
        private void Base_Loaded(object sender, RoutedEventArgs e)
        {
            ShowVersionInfo();
        }

        /// <summary>
        /// OKボタンを押したときに実行する処理を定義します。
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 配布サイトボタンを押したときに実行する処理を定義します。
        /// </summary>
        private void btnDownloadSite_Click(object sender, RoutedEventArgs e)
        {
            // The URL string goes straight to Process.Start. Unlike the help button, exceptions
            // from this call are not caught here.
            Process.Start(Manager.App.DownloadSiteURL);
        }

        /// <summary>
        /// ヘルプボタンを押したときに実行する処理を定義します。
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // HelpId comes from the window base, and any error while showing help is passed to
                // HandleException rather than escaping the click.
                Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
            }
        }
        #endregion
    }
}
