/*
 * Asks for the publish password and reports success through DialogResult. The constructor loads
 * the string dictionary, sets the captions and loads MaintenanceSettings once. MyLoaded closes any
 * DevExpress splash screen and focuses the password box. OK compares the entry with
 * CheckPublishPassword; a wrong entry shows a warning and keeps the dialog open for another try.
 * Every handler routes exceptions to HandleException with the same flag.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace TELRIVIA.MLV5.Common.App.UI.Dialog
{
    using DevExpress.Xpf.Core;
    using DevExpress.Xpf.Ribbon;

    using TELRIVIA.MLV5.Common.App;
    using TELRIVIA.MLV5.Common.App.Data;
    using TELRIVIA.MLV5.Controls;


    /// <summary>
    /// PublishPassword.xaml の相互作用ロジック
    /// </summary>
    public partial class PublishPassword : ThemedWindowBase
    {
        //-----------------------------------------------------
        // [Variable]
        //-----------------------------------------------------

        /// <summary>
        /// メンテナンス情報クラス
        /// </summary>
        private MaintenanceSettings m_oMaintenance = null;


        //-----------------------------------------------------
        // [Method]
        //-----------------------------------------------------

        /// <summary>
        /// コンストラクタ
        /// </summary>
		public PublishPassword()
        {
            // 初期化
            this.InitializeComponent();
			// The window's resources are replaced with the dialog's own dictionary before any
			// caption below is looked up.
			this.Resources = LibResource.GetDictionary("Common/App/UI/Dialog/PublishPasswordString.xaml");

			// 文言設定
			this.Title = GetString("Window.Title");
            // The application name is passed to the guide text as a format argument.
            this.ctlContent.GuideText = GetString("Header.GuideText", TELRIVIA.MLV5.Manager.App.Name);
            this.dxlPassword.Label = GetString("Password.Label");
            this.btnOK.Content = GetString("BtnOk.Content");
            this.btnCancel.Content = GetString("BtnCancel.Content");

            // パスワード情報クラス取得
            // メンテナンス情報取得
            this.m_oMaintenance = MaintenanceSettings.Load();

            // This gives the dialog its own taskbar entry.
            this.ShowInTaskbar = true;

        }

        /// <summary>
        /// ウインドウが表示された直後
        /// </summary>
        private void MyLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // If the splash screen is still showing, it is closed and this window is
                // activated, so the password dialog comes to the front before the box is focused.
                if (DXSplashScreen.IsActive)
                {
                    DXSplashScreen.Close();
                    this.Activate();
                }

                this.dxePassword.Focus();
            }
            catch (Exception oException)
            {
                HandleException(oException, true);
            }
        }

        /// <summary>
        /// [OK]をクリックしたタイミング
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // パスワード入力したら、メンテナンスパスワードとの比較を行う。
                if (this.m_oMaintenance.CheckPublishPassword(this.dxePassword.Text))
                {
                    this.DialogResult = true;
                    this.Close();
                }
                else
                {
                    // エラー
                    MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageText.W_InvalidPassword"), MessageBoxButton.OK, null, "#AppName#");
                    // Selecting the rejected text lets the next keystrokes replace it instead of
                    // appending to it.
                    this.dxePassword.SelectAll();
                    this.dxePassword.Focus();
                }
            }
            catch (Exception oException)
            {
                HandleException(oException, true);
            }
        }

        /// <summary>
        /// [キャンセル]をクリックしたタイミング
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.DialogResult = false;
                this.Close();
            }
            catch (Exception oException)
            {
                HandleException(oException, true);
            }
        }

        /// <summary>
        /// ヘルプボタンクリックイベント
        /// </summary>
        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // HelpId is whatever the window holds; this class does not set it.
                TELRIVIA.MLV5.Manager.App.ShowHelp(this.HelpId);
            }
            catch (Exception oException)
            {
                HandleException(oException, true);
            }
        }

    }   // End of Class

}   // End of namespace
