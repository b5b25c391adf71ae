using System;

namespace TELRIVIA.MLV5.MLPresetMaintenance.App.UI.Dialog
{
    using Manager = TELRIVIA.MLV5.MLPresetMaintenance.Manager;

    /// <summary>
    /// バージョン情報画面
    /// </summary>
    public partial class Version : Controls.ThemedWindowBase
    {
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Version()
        {
            // This only builds the XAML controls; the label texts are set later in Base_Loaded.
            InitializeComponent();
        }
        #endregion

        #region private メソッド

        /// <summary>
        /// バージョンを表示
        /// </summary>
        private void ShowVersionInfo()
        {
            // タイトル
            Title = GetString("Window.Title");

            // アプリケーション名
            System.Reflection.AssemblyProductAttribute productAttribute =
                Attribute.GetCustomAttribute(System.Reflection.Assembly.GetExecutingAssembly(), typeof(System.Reflection.AssemblyProductAttribute)) as System.Reflection.AssemblyProductAttribute;
            // Product and edition are joined by one space; for example, product "A" and edition
            // "B" give "A B".
            lblProduct.Text = string.Format("{0} {1}", productAttribute.Product, Manager.App.InstallEdition);

            // プロセスのビット数
            string sBit = string.Empty;
            // The choice follows the running process, not the operating system, so a 32-bit
            // process on 64-bit Windows gets the 32-bit text. That text later appears in brackets
            // right after the assembly version number.
            if (Environment.Is64BitProcess == true)
            {
                sBit = GetString("64BitProcess.Text");
            }
            else
            {
                sBit = GetString("32BitProcess.Text");
            }
            // 著作権情報
            System.Reflection.AssemblyCopyrightAttribute copyrightAttribute =
                Attribute.GetCustomAttribute(System.Reflection.Assembly.GetExecutingAssembly(), typeof(System.Reflection.AssemblyCopyrightAttribute)) as System.Reflection.AssemblyCopyrightAttribute;
            lblCopyright.Text = copyrightAttribute.Copyright;
            // バージョン
            lblVersion.Text = string.Format("{0}({1})", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version, sBit);
        }
        #endregion

        #region private メソッド (イベント処理)
        /// <summary>
        /// 画面の初期化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Base_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The labels are filled from the Loaded event, after InitializeComponent has created
            // them.
            ShowVersionInfo();
        }

        /// <summary>
        /// 閉じるボタンのクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// ダウンロードサイトボタンのクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDownloadSite_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Unlike the help button, this call is not wrapped in try/catch, so any exception from
            // Process.Start leaves the handler.
            System.Diagnostics.Process.Start(Manager.App.DownloadSiteURL);
        }

        /// <summary>
        /// 取説ボタンのクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHelp_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                Manager.App.ShowHelp(HelpId);
            }
            catch (System.Exception ex)
            {
                // Any exception from ShowHelp is passed to HandleException instead of leaving the
                // click handler.
                HandleException(ex, true);
            }
        }
        #endregion
    }
}
