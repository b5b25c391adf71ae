/*
 * Prompts for a serial number in the mskSerialNumber field and returns a true dialog result from
 * OK once Validate passes. Its nested Const holds only the title key. Loaded moves focus to the
 * serial number field, and Help forwards this window's HelpId to the application help, routing any
 * exception to the base window's handler.
 */
using TELRIVIA.MLV5.Common.App.Data;
using System;
using System.Windows;
using System.Windows.Controls;

using MC = TELRIVIA.MLV5.Common.App;
using CO = TELRIVIA.MLV5.Controls;
using MM =TELRIVIA.MLV5.MLMaintenance.Manager;

namespace TELRIVIA.MLV5.MLMaintenance.Window.UI.Dialog
{
	/// <summary>
	/// [UI]シリアル番号入力ウィンドウを表現するクラスです。
	/// </summary>
	public partial class SerialNumber : CO.ThemedWindowBase
	{
		#region 定数
		/// <summary>
		/// 定数を定義するクラスです。
		/// </summary>
		private class Const
		{
			/// <summary>
			/// リソースキー
			/// </summary>
			public struct ResourceKey
			{
				/// <summary>
				/// ウィンドウ
				/// </summary>
				public struct Window
				{
					/// <summary>
					/// Resource key that the base window's GetString resolves to the window title.
					/// </summary>
					public const string Title = "Window.Title";
				}
			}
		}
		#endregion

		#region コンストラクタ
		/// <summary>
		/// [UI]シリアル番号入力ウィンドウのクラスのインスタンスを初期化します。
		/// </summary>
		/// <exception cref="System.IO.FileNotFoundException">
		/// 初期表示に必要なファイルを特定できません。
		/// </exception>
		public SerialNumber()
		{
			this.InitializeComponent();

			this.Title = GetString(Const.ResourceKey.Window.Title);
		}
		#endregion

		#region 検証関数
		/// <summary>
		/// 入力されたシリアル番号を検証します。
		/// </summary>
		/// <param name="sWarning">不正な場合のメッセージを格納する変数です。</param>
		/// <returns>true:正常, false:不正</returns>
		private bool Validate(out string sWarning)
		{
			sWarning = string.Empty;
			return true;

		}
		#endregion


		#region イベント
		/// <summary>
		/// OKボタンをクリックした時のイベント処理です。
		/// </summary>
		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			if (!this.Validate(out string sWarning))
			{
				CO.MessageBoxBase.ShowWarnningLevelMessage(sWarning);
				return;
			}
			// On a modal window this closes it and makes ShowDialog return true; the entered
			// serial number is not copied anywhere here and stays in the control.
			this.DialogResult = true;
		}

		private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
		{
			this.mskSerialNumber.Focus();
		}

		private void btnHelp_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				MM.App.ShowHelp(this.HelpId);
			}
			catch (Exception ex)
			{
				this.HandleException(ex);
			}
		}
		#endregion

	}
}
