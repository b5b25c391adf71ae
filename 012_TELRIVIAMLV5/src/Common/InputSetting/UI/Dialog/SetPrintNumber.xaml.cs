/*
 * Dialog for editing the print-count setting: the ExpressionSettings object passed in as
 * DataContext is handed on to the embedded SetExpression control, which does the actual editing.
 * OK runs a check through that control, but only when IsUsingPrintNumberSettings is true. If the
 * check shows a message, the dialog stays open; otherwise it closes with DialogResult true. Cancel
 * closes with DialogResult false. The help button opens the topic picked in the constructor from
 * the running application type.
 */
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.InputSetting.UI.Controls;
using TELRIVIA.MLV5.Controls;
using static TELRIVIA.MLV5.Manager;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.Dialog
{
	/// <summary>
	///　印字枚数設定ダイアログ
	/// </summary>
	public partial class SetPrintNumber : ThemedWindowBase
	{
		#region 定数

		/// <summary>定数定義</summary>
		private class Const
		{
			/// <summary>リソース文言キー</summary>
			public struct ResourceKeys
			{
				/// <summary>画面</summary>
				public struct Window
				{
					/// <summary>画面タイトル</summary>
					public const string Title = "Window.Title";
				}
			}
		}

		#endregion

		#region クラス変数

		/// <summary>ダイアログのOKコマンド</summary>
		public static RoutedCommand OkCommand = new RoutedCommand();
		/// <summary>ダイアログのCancelコマンド</summary>
		public static RoutedCommand CancelCommand = new RoutedCommand();

		/// <summary>編集中のオブジェクトID</summary>
		public static readonly DependencyProperty EditObjectIDProperty = DependencyProperty.Register("EditObjectID", typeof(string), typeof(SetPrintNumber), new PropertyMetadata(null));
		/// <summary>印字枚数設定画面項目</summary>
		public static readonly DependencyProperty IsUsingPrintNumberSettingsProperty = DependencyProperty.Register("IsUsingPrintNumberSettings", typeof(bool), typeof(SetPrintNumber), new PropertyMetadata(false));

		#endregion

		#region コンストラクタ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SetPrintNumber()
		{
			InitializeComponent();
			// The title comes from the dialog's resource strings rather than from the XAML.
			this.Title = this.GetString(Const.ResourceKeys.Window.Title);
			// HelpId is set only for MLDesign and MLSort; under any other application type it
			// keeps whatever value the base window gives it.
			switch (Manager.App.ApplicationType)
			{
				case EnumApplicationType.MLDesign:
					this.HelpId = "MLDesign_Dialog_Input_SetPrintNumber";
					break;
				case EnumApplicationType.MLSort:
					this.HelpId = "MLSort_Dialog_Input_SetPrintNumber";
					break;
			}
		}

		#endregion

		#region プロパティ

		/// <summary>編集対象のデータのID</summary>
		public string EditObjectID
		{
			// The "as" cast yields null while the property is unset, because the registered
			// default is null.
			get { return GetValue(EditObjectIDProperty) as string; }
			set { SetValue(EditObjectIDProperty, value); }
		}

		/// <summary>印字枚数設定を使用するか</summary>
		public bool IsUsingPrintNumberSettings
		{
			// The unboxing cast does not fail on an unset property, because the registered default
			// is false rather than null.
			get { return (bool)GetValue(IsUsingPrintNumberSettingsProperty); }
			set { SetValue(IsUsingPrintNumberSettingsProperty, value); }
		}

		/// <summary>表示データ</summary>
		private ExpressionSettings MyData { get { return this.DataContext as ExpressionSettings; } }
		#endregion

		#region イベント処理

		/// <summary>
		/// 入力値をチェックし、必要ならメッセージを表示する
		/// </summary>
		/// <param name="sTitle">空文字又はNULL時の入力項目名</param>
		/// <returns>True：メッセージボックス表示あり、False：表示なし</returns>
		private bool ShowMessageBox(string sTitle)
		{
			// 値のチェック 枚数設定設れた場合
			if (this.IsUsingPrintNumberSettings &&
				this.SetExpression.ShowMessageBox(true))
			{
				// True only when the print-count setting is in use and the SetExpression control
				// reports a problem and has shown its message. When the setting is off, no check
				// runs and the dialog may close.
				return true;
			}
			return false;
		}

		/// <summary>
		/// ウィンドウ読み込み時（初期表示）
		/// </summary>
		/// <param name="sender">イベント発生オブジェクト</param>
		/// <param name="e">イベント引数</param>
		private void ThemedWindowBaseLoaded(object sender, RoutedEventArgs e)
		{
			// Without an ExpressionSettings data context, there is nothing to edit, so the initial
			// focus is not moved.
			if (this.MyData == null)
			{
				return;
			}
			// 初期フォーカスを設定する
			this.chkTableDisp.Focus();
		}

		/// <summary>
		/// DataContextが変更されたとき
		/// </summary>
		/// <param name="sender">イベント発生オブジェクト</param>
		/// <param name="e">イベント引数</param>
		private void ThemedWindowBaseDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (this.MyData == null)
			{
				return;
			}
			// The child control gets the same object, so its edits go straight into the caller's
			// ExpressionSettings instance.
			this.SetExpression.DataContext = this.MyData;
		}

		/// <summary>
		/// OKボタンの実行処理
		/// </summary>
		/// <param name="sender">イベント発生オブジェクト</param>
		/// <param name="e">イベント引数</param>
		private void OkCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			// Moving focus to the OK button takes it away from any editor inside the dialog before
			// the values are checked.
			this.btnOK.Focus();
			// When a message was shown, the dialog stays open so the user can correct the input.
			if (ShowMessageBox(this.Title))
			{
				return;
			}

			// Setting DialogResult to true closes the modal dialog and tells the caller to keep
			// the edited settings.
			this.DialogResult = true;
			this.Close();
		}

		/// <summary>
		/// OKボタンの実行可否状態の取得処理
		/// </summary>
		/// <param name="sender">イベント発生オブジェクト</param>
		/// <param name="e">イベント引数</param>
		private void OkCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// OK is always enabled; invalid input is caught when the command runs, not by
			// disabling the button.
			e.CanExecute = true;
		}

		/// <summary>
		/// ダイアログのキャンセルボタン実行処理
		/// </summary>
		/// <param name="sender">イベント発生オブジェクト</param>
		/// <param name="e">イベント引数</param>
		private void CancelCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			// DialogResult false tells the caller to discard the edits. The edits were made
			// directly on the DataContext object, so undoing them is the caller's job.
			this.DialogResult = false;
			this.Close();
		}

		/// <summary>
		/// ダイアログのキャンセルボタンの実行可否状態の取得処理
		/// </summary>
		/// <param name="sender">イベント発生オブジェクト</param>
		/// <param name="e">イベント引数</param>
		private void CancelCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}    

		/// <summary>
		/// ヘルプボタンがクリックされたときの処理
		/// </summary>
		/// <param name="sender">イベント発生オブジェクト</param>
		/// <param name="e">イベント引数</param>
		private void btnHelp_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// HelpId was chosen in the constructor from the application type.
				Manager.App.ShowHelp(this.HelpId);
			}
			catch (Exception ex)
			{
				// Failures while opening help are passed to the shared exception handler rather
				// than escaping the click handler.
				this.HandleException(ex, true);
			}
		}
		#endregion
	}
}
