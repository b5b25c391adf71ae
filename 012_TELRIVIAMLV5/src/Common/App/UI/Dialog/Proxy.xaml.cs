/*
 * Edits the application's proxy settings on a clone of ServerConnectionSettings.ProxyInfoSettings,
 * which serves as the window's DataContext. On load the clone is bound, and its ProxyType selects
 * one of three radio buttons. Each Checked event enables the matching input grids and writes the
 * chosen type back to the clone. OK assigns the clone to the shared connection settings and closes
 * with true. Cancel closes with false and leaves the stored instance untouched.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using DevExpress.Xpf.Core;

namespace TELRIVIA.MLV5.Common.App.UI.Dialog
{
    using TELRIVIA.MLV5.Common.App.Data;
    using TELRIVIA.MLV5.Controls;


    /// <summary>
    /// Proxy.xaml の相互作用ロジック
    /// </summary>
	public partial class Proxy: ThemedWindowBase
    {
        //-----------------------------------------------------
        // [Variable]
        //-----------------------------------------------------

        private ServerConnectionSettings m_oServerConnectionSettings = null;

        //-----------------------------------------------------
        // [Property]
        //-----------------------------------------------------

        private ProxyInfoSettings ProxyInfoSettings
		{
			// This is null when the DataContext is not a ProxyInfoSettings, including before
			// MyLoaded assigns it.
			get { return this.DataContext as ProxyInfoSettings; }
			set { this.DataContext = value; }
		}


        //-----------------------------------------------------
        // [Method]
        //-----------------------------------------------------

        /// <summary>
		/// コンストラクタ
		/// </summary>
		public Proxy()
        {
            InitializeComponent();

			this.Title = GetString("Window.Title");
        }

        /// <summary>
        /// ProxyInfoSettingsのプロキシ設定を元に、RadioButtonを設定します。
        /// </summary>
        public void SetProxyType(ProxyTypes proxyType)
        {
            // Checking a radio button raises ProxyTypeChecked, which updates the grids and
            // ProxyType. Any other enum value leaves all buttons as they are.
            switch (proxyType)
            {
                case ProxyTypes.None:
                    this.rbtProxyDontUse.IsChecked = true;
                    break;
                case ProxyTypes.System:
                    this.rbtProxySystemSettings.IsChecked = true;
                    break;
                case ProxyTypes.Manual:
                    this.rbtProxyManualSettings.IsChecked = true;
                    break;
            }
        }

        #region Event handlers

        /// <summary>
        /// プロキシタイプ変更時のイベント
        /// </summary>
        private void ProxyTypeChecked(object sender, RoutedEventArgs e)
        {
            // OriginalSource is the radio button that raised Checked; a source that is not a
            // RadioButton is treated as an invalid state.
            RadioButton r = e.OriginalSource as RadioButton;
            if (r == null)
            {
                throw new System.InvalidOperationException();
            }

            //「プロキシサーバー使用しない」
            if (r == this.rbtProxyDontUse)
            {
                // None disables both grids, System enables only the authentication grid, and
                // Manual enables both.
                this.grdProxySettings.IsEnabled = false;
                this.grdUserAuthentication.IsEnabled = false;

                this.ProxyInfoSettings.ProxyType = ProxyTypes.None;
            }
            //「Internet Explorerのプロキシ設定を使用する」
            else if (r == this.rbtProxySystemSettings)
            {
                this.grdProxySettings.IsEnabled = false;
                this.grdUserAuthentication.IsEnabled = true;

                this.ProxyInfoSettings.ProxyType = ProxyTypes.System;
            }
            //「プロキシサーバーを使用する」
            else if (r == this.rbtProxyManualSettings)
            {
                this.grdProxySettings.IsEnabled = true;
                this.grdUserAuthentication.IsEnabled = true;

                this.ProxyInfoSettings.ProxyType = ProxyTypes.Manual;
            }
        }
        
        /// <summary>
        /// ウインドウロード時のイベント。
        /// </summary>
        private void MyLoaded(object sender, RoutedEventArgs e)
        {
            this.m_oServerConnectionSettings = TELRIVIA.MLV5.Manager.App.ServerConnectionSettings;

            //ProxyInfoSettingsの初期化
            this.ProxyInfoSettings = m_oServerConnectionSettings.ProxyInfoSettings.Clone() as ProxyInfoSettings;

            SetProxyType(this.ProxyInfoSettings.ProxyType);
        }

        /// <summary>
        /// [OK] クリック時のイベント
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Only here does the edited object replace the stored one; the radio handlers changed
            // only the object bound to the window.
            this.m_oServerConnectionSettings.ProxyInfoSettings = this.ProxyInfoSettings;
            
            // Setting DialogResult closes a window shown with ShowDialog and makes ShowDialog
            // return this value.
            this.DialogResult = true;
        }

        /// <summary>
        /// [キャンセル] クリック時のイベント
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
        #endregion Event handlers

    }
}
