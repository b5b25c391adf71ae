/*
 * Asks for a password typed twice and closes with a true dialog result only when both entries
 * match; a mismatch shows the W_NotEqual warning and leaves the window open. Keys for the title
 * and that warning live in the nested Const class and are resolved through the base window's
 * GetString. Loaded puts focus on the first password field, and Help forwards this window's HelpId
 * to the application help.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CO = TELRIVIA.MLV5.Controls;
using MM = TELRIVIA.MLV5.MLMaintenance.Manager;

namespace TELRIVIA.MLV5.MLMaintenance.Window.UI.Dialog
{
	/// <summary>
	/// [UI]パスワード入力ウィンドウを表現するクラスです。
	/// </summary>
	public partial class SetAdminPassword : CO.ThemedWindowBase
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
				/// 項目名
				/// </summary>
				public struct ItemName
				{
					public const string Password = "ItemName.Password";
				}

				/// <summary>
				/// メッセージボックスのテキスト
				/// </summary>
				public struct MessageBoxText
				{
					public const string W_NotEqual = "MessageBoxText.W_NotEqual";
				}

				/// <summary>
				/// ウィンドウ
				/// </summary>
				public struct Window
				{
					public const string Title = "Window.Title";
				}
			}
		}
		#endregion

		#region コンストラクタ
		/// <summary>
		/// [UI]パスワード入力ウィンドウクラスのインスタンスを初期化します。
		/// </summary>
		/// <exception cref="System.IO.FileNotFoundException">
		/// 初期表示に必要なファイルを特定できません。
		/// </exception>
		public SetAdminPassword()
		{
			this.InitializeComponent();

			this.Title = GetString(Const.ResourceKey.Window.Title);
		}
		#endregion

		#region 検証関数
		/// <summary>
		/// 入力されたパスワードを検証します。
		/// </summary>
		/// <param name="sWarning">不正な場合のメッセージを格納する変数です。</param>
		/// <returns>true:正常, false:不正</returns>
		private bool Validate(out string sWarning)
		{
			// Ordinal, case-sensitive string comparison; two empty fields are equal and pass.
			if (this.pasPassword.Text != this.pasConfirm.Text)
			{
				sWarning = GetString(Const.ResourceKey.MessageBoxText.W_NotEqual);
				return false;
			}
			sWarning = string.Empty;
			return true;

		}
		#endregion


		#region イベント
		/// <summary>
		/// [UI]OKボタンをクリックした時のイベント処理です。
		/// </summary>
		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			string sError;
			if (!this.Validate(out sError))
			{
				CO.MessageBoxBase.ShowWarnningLevelMessage(sError);
				return;
			}
			// Only the result is set; no value is written to a data context here, so the password
			// remains in the controls.
			this.DialogResult = true;
		}

		private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
		{
			this.pasPassword.Focus();
		}

		private void btnHelp_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				MM.App.ShowHelp(this.HelpId);
			}
			catch (Exception ex)
			{
				// Exceptions from showing help are handed to HandleException so they do not leave
				// the click handler.
				this.HandleException(ex);
			}
		}
		#endregion
	}
}
