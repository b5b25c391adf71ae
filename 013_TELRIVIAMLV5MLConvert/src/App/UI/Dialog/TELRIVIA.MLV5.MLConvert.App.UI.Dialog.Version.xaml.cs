namespace TELRIVIA.MLV5.MLConvert.App.UI.Dialog
{
    using System;
    using System.Diagnostics;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using TELRIVIA.MLV5.Controls;

    /// <summary>
    /// バージョン情報ダイアログです。
    /// </summary>
    public partial class Version : ThemedWindowBase
    {
        #region コンストラクタ

        /// <summary>
        /// クラスのインスタンスを作成
        /// </summary>
        public Version()
        {
            InitializeComponent();
        }

        #endregion

        #region メソッド

        /// <summary>
        /// バージョン情報を表示する
        /// </summary>
        private void ShowVersionInfo()
        {
            // [ウィンドウのTitle表示を変える]
            // Window.Titleの取得
            this.Title = this.GetString("Window.Title");

            // 製品名を取得
            var aptProduct = Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyProductAttribute)) as AssemblyProductAttribute;

            //// 製品名とインストールエディションを表示します。
            lblProduct.Text = string.Format("{0} {1}", aptProduct.Product, TELRIVIA.MLV5.MLConvert.Manager.App.InstallEditionName);

            // プロセスのビット数を取得
            string strBitProcess = string.Empty;
            // The bitness comes from the running process, not from Windows, so a 32-bit process on
            // 64-bit Windows still picks the 32-bit text.
            if (Environment.Is64BitProcess)
            {
                strBitProcess = this.GetString("64BitProcess.Text");
            }
            else
            {
                strBitProcess = this.GetString("32BitProcess.Text");
            }

            //著作権情報を取得
            var apCopyRight = Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyCopyrightAttribute)) as AssemblyCopyrightAttribute;
            // Both this and the product attribute must be present on the executing assembly:
            // GetCustomAttribute gives null when one is absent, and the property read then throws.
            lblCopyright.Text = apCopyRight.Copyright;
            lblVersion.Text = string.Format("{0}({1})", Assembly.GetExecutingAssembly().GetName().Version, strBitProcess);
        }

        #endregion

        #region イベント

        /// <summary>
        /// 起動後実行されるイベント
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">イベントデータ</param>
        private void Base_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on every Loaded event. The method only overwrites text, so running it again
            // gives the same labels.
            this.ShowVersionInfo();
        }

        /// <summary>
        /// OKボタン(閉じる)
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// ダウンロードサイトボタン
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void btnDownloadSite_Click(object sender, RoutedEventArgs e)
        {
            // ダウンロードサイトを開く
            Process.Start(TELRIVIA.MLV5.MLConvert.Manager.App.DownloadSiteURL);
        }

        /// <summary>
        /// ヘルプボタンイベント
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベントデータ</param>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            // Any exception from showing help goes to HandleException with true instead of leaving
            // the click handler.
            try
            {
                TELRIVIA.MLV5.MLConvert.Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception ex)
            {
                this.HandleException(ex, true);
            }
        }
        #endregion
    }
}
