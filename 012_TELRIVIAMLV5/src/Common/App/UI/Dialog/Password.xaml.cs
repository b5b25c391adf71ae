/*
 * Asks for the administrator password and closes with DialogResult true only when the entered text
 * passes the check. The constructor loads string and button resources, fills labels and styles,
 * and picks a help id by application type. On Loaded, the dialog closes any active splash screen
 * and takes the settings object to check against from DataContext. A wrong entry shows a warning
 * and keeps the dialog open for another try.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Controls;

namespace TELRIVIA.MLV5.Common.App.UI.Dialog
{
	/// <summary>
	/// Password.xaml の相互作用ロジック
	/// </summary>
	public partial class Password : ThemedWindowBase
	{
        public Password()
		{
			InitializeComponent();
			// These dictionaries are merged before the lookups below. The style assignments index
			// this.Resources by key, and those keys are found through the merged dictionaries.
			this.Resources.MergedDictionaries.Add(LibResource.GetDictionary("Common/App/UI/Dialog/PasswordString.xaml"));
			this.Resources.MergedDictionaries.Add(LibResource.GetDictionary("Controls/ButtonResource.xaml"));

			//	ウィンドウタイトル
			Title = GetString("Window.Title");

			//	ガイドテキスト
			ctlContent.GuideText = GetString("Header.GuideText", Manager.App.Name);
			dxlPassword.Label = GetString("Password.Label");
			//	ボタンコンテンツ
			btnOK.Content = GetString("BtnOk.Content");
			btnCancel.Content = GetString("BtnCancel.Content");

			//	ボタンスタイル
			btnOK.Style = (Style)this.Resources["BaseButtonStyle"];
			btnCancel.Style = (Style)this.Resources["BaseButtonStyle"];
			//	右肩ボタン(ヘルプ)
			btnHelp.Style = (Style)this.Resources["HeaderButtonStyle"];

			// Help ids are set for the five application types listed. For any other type, HelpId
			// keeps its previous value.
			switch (Manager.App.ApplicationType)
            {
                case EnumApplicationType.MLDesign: HelpId = "MLDesign_Dialog_App_Password"; break;
                case EnumApplicationType.MLSort: HelpId = "MLSort_Dialog_App_Password"; break;
                case EnumApplicationType.MLMaintenance: HelpId = "MLMaintenance_Dialog_App_Password"; break;
                case EnumApplicationType.MLConvert: HelpId = "MLConvert_Dialog_App_Password"; break;
                case EnumApplicationType.MLPresetMaintenance: HelpId = "MLPresetMaintenance_Dialog_App_Password"; break;
			}

			// ダイアログが背面に表示されるのを防ぐ
			this.ShowInTaskbar = true;
		}

        //==================================================================================== Data members

        /// <summary>運用設定情報</summary>
        private MaintenanceSettings m_oMaintenance;

        //==================================================================================== Event Handlers

        #region ========== 画面ハンドラ ==========

        /// <summary>
        /// 画面Loadedイベントハンドラ
        /// </summary>
        /// <param name="sender">イベント発行オブジェクト</param>
        /// <param name="e">イベント引数</param>
        private void MyLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // When a splash screen is still up, it is closed and this dialog is activated so
                // that it comes to the front.
                if (DevExpress.Xpf.Core.DXSplashScreen.IsActive)
                {
                    DevExpress.Xpf.Core.DXSplashScreen.Close();
                    this.Activate();
                }

                // The caller must set DataContext to a MaintenanceSettings object before the
                // dialog is shown. Otherwise the as cast yields null, and the check in btnOK_Click
                // throws, which its catch passes to HandleException.
                m_oMaintenance = this.DataContext as MaintenanceSettings;
                this.dxePassword.Focus();
            }
            catch (Exception oException)
            {
                HandleException(oException, true);
            }
        }

        #endregion

        #region ========== ボタンハンドラ ==========

        /// <summary>
        /// [OK]ボタン押下ハンドラ
        /// </summary>
		/// <param name="sender">イベント発行オブジェクト</param>
        /// <param name="e">イベント引数</param>
		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				//	パスワードを検査する
				if (m_oMaintenance.CheckAdminPassword(dxePassword.Text))
				{
					// Setting DialogResult to true tells the code that called ShowDialog the
					// password was accepted. Cancel sets false instead.
					DialogResult = true;
					Close();
				}
				else
				{
                    string sMessage;
                    sMessage = GetString("MessageText.W_InvalidPassword");
					MessageBoxBase.ShowWarnningLevelMessage(sMessage, MessageBoxButton.OK, null, "#AppName#");
					// The wrong entry is selected and focused so that the user can type over it
					// straight away.
					dxePassword.SelectAll();
					dxePassword.Focus();
				}
			}
			catch (Exception oException)
			{
				HandleException(oException, true);
			}
		}

		/// <summary>
        /// [Cancel]ボタン押下ハンドラ
        /// </summary>
		/// <param name="sender">イベント発行オブジェクト</param>
        /// <param name="e">イベント引数</param>
		private void btnCancel_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				DialogResult = false;
				Close();
			}
			catch (Exception oException)
			{
				HandleException(oException, true);
			}
		}

        #endregion

        /// <summary>
        /// [ヘルプ]ボタン押下ハンドラ
        /// </summary>
        /// <param name="sender">イベント発行オブジェクト</param>
        /// <param name="e">イベント引数</param>
		private void btnHelp_Click(object sender, RoutedEventArgs e)
		{
			try
			{
                Manager.App.ShowHelp(HelpId);
			}
			catch (Exception oException)
			{
				HandleException(oException, true);
			}
		}

    }
}
