/*
 * Collects a password typed twice for publishing and accepts it only when both entries are equal.
 * The OK handler either shows the mismatch warning and keeps the window open, or sets DialogResult
 * to true. The data context is typed as ServerSettings, Loaded queues focus onto the first
 * password field, and Help opens the topic for this window's HelpId.
 */
using TELRIVIA.MLV5.Common.App.Data;
using System;
using System.Windows;
using System.Windows.Controls;
using CO = TELRIVIA.MLV5.Controls;
using MC = TELRIVIA.MLV5.Common.App;
using MM = TELRIVIA.MLV5.MLMaintenance.Manager;

namespace TELRIVIA.MLV5.MLMaintenance.Window.UI.Dialog
{
	/// <summary>
	/// [UI]パスワード入力ウィンドウを表現するクラスです。
	/// </summary>
	public partial class PublishPassword : CO.ThemedWindowBase
	{
		#region プロパティ
		/// <summary>
		/// このウィンドウのデータコンテクストを取得または設定します。
		/// </summary>
		public ServerSettings MyData
		{
			get { return DataContext as ServerSettings; }
			set { DataContext = value; }
		}
		#endregion

		#region コンストラクタ
		/// <summary>
		/// [UI]パスワード入力ウィンドウクラスのインスタンスを初期化します。
		/// </summary>
		/// <exception cref="System.IO.FileNotFoundException">
		/// 初期表示に必要なファイルを特定できません。
		/// </exception>
		public PublishPassword()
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
			// Ordinal, case-sensitive comparison; matching empty entries are accepted.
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
			if (!this.Validate(out var error))
			{
				CO.MessageBoxBase.ShowWarnningLevelMessage(error);
				return;
			}
			this.DialogResult = true;
		}

		private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
		{
			// The focus call is queued on the dispatcher, so it runs only after the Loaded handler
			// has returned.
			Dispatcher.BeginInvoke((Action)(() =>
			{
				this.pasPassword.Focus();
			}));
		}

		private void btnHelp_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				MM.App.ShowHelp(this.HelpId);
			}
			catch (Exception ex)
			{
				// Help failures go to the base window's handler instead of escaping the click
				// event.
				HandleException(ex);
			}
		}
		#endregion
	}
}
