/*
 * Font selection dialog that wraps the SetInputFontMulti control. The constructor sets the title
 * and a help topic chosen by application type. Loaded puts focus on the font name list. OK leaves
 * validation to the control's ShowMessageBox and sets DialogResult true only when that call
 * returns false.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Bars;

using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.InputSetting.UI.Dialog;
using static TELRIVIA.MLV5.Manager;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.Dialog
{
	/// <summary>
	/// SetFont.xaml の相互作用ロジック
	/// </summary>
	public partial class SetFont : ThemedWindowBase
	{
		#region パブリックメソッド
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SetFont()
		{
			InitializeComponent();
			// タイトルを設定
			this.Title = GetString(Const.ResourceKeys.WindowTitle);

			// Application types not listed leave HelpId unchanged.
			switch (Manager.App.ApplicationType)
			{
				case EnumApplicationType.MLDesign:
					this.HelpId = "MLDesign_Dialog_Input_SetFont";
					break;
				case EnumApplicationType.MLSort:
					this.HelpId = "MLSort_Dialog_Input_SetFont";
					break;
				case EnumApplicationType.MLPresetMaintenance:
					this.HelpId = "MLPresetMaintenance_Dialog_App_SetFont";
					break;
				case EnumApplicationType.MLPresetPrint:
					this.HelpId = "MLPresetPrint_Dialog_App_SetFont";
					break;
			}
		}
		#endregion

		#region イベント
		/// <summary>
		/// 起動時にコンポーネントの設定を行う
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
		{
			SetInputFontMulti.lstFontName.Focus();
		}
		#region ボタン
		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			//バリデーションチェック
			if (this.SetInputFontMulti.ShowMessageBox())
			{
				// A true result from ShowMessageBox means validation failed, so the dialog stays
				// open.
				return;
			}

			// Only this path sets DialogResult; Cancel and closing the window give the caller no
			// true result.
			this.DialogResult = true;
		}

		private void btnHelp_Click(object sender, RoutedEventArgs e) 
		{
			try
			{
				// Help failures are passed to HandleException instead of propagating.
				Manager.App.ShowHelp(this.HelpId);
			}
			catch (Exception ex)
			{
				HandleException(ex, true);
			}
		}
		#endregion
		#endregion

		#region 定義
		/// <summary>
		/// 定数クラス
		/// </summary>
		class Const
		{
			/// <summary>
			/// リソースキー
			/// </summary>
			public struct ResourceKeys
			{
				public const string WindowTitle = "Window.Title";

			}

		}
		#endregion
	}
}
