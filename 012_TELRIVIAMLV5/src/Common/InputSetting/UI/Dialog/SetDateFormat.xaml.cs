/*
 * Lets the user build a date/time format string in the settings object held in DataContext. On
 * first load it fills the preset list, filtered by DateTimeFormatType, and fills the token grid.
 * It also picks a help topic for the application type. Double-clicking a preset replaces
 * MyData.Format, while double-clicking a grid row appends that row's token to it. Each edit of the
 * text box redraws a sample rendered from the current time. OK runs three checks in a fixed order
 * and closes with DialogResult true only when all three pass.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Editors.Settings;
using DevExpress.Xpf.Bars;

using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.InputSetting.UI.Dialog;
using static TELRIVIA.MLV5.Manager;

namespace TELRIVIA.MLV5.Common.InputSetting.UI.Dialog
{
	/// <summary>
	/// SetDateFormat の相互作用ロジック
	/// </summary>
	public partial class SetDateFormat : ThemedWindowBase
	{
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
				/// <summary>
				/// メッセージボックスのリソースキー
				/// </summary>
				public struct MessageBoxText
				{
					public const string W_FormatEmptyError = "MessageBoxText.W_FormatEmptyError";
					public const string W_FormatCountError = "MessageBoxText.W_FormatCountError";
					public const string W_FormatInvalidError = "MessageBoxText.W_FormatInvalidError";
				}
			}
		}

		#region 依存プロパティ
		/// <summary>
		/// 日時書式の種類
		/// </summary>
		public static readonly DependencyProperty DateTimeFormatTypeProperty = DependencyProperty.Register("DateTimeFormatType", typeof(EnumDateTimeFormatType), typeof(SetDateFormat), new PropertyMetadata(EnumDateTimeFormatType.EditDisplay));
		#endregion
		#endregion

		#region フィールド
		/// <summary>
		/// Set in the finally block, so setup runs only on the first Loaded event. It stays set
		/// even when setup returns early because MyData is null, so later Loaded events do not fill
		/// the lists either.
		/// </summary>
		public bool m_bInitialLoad = false;
		#endregion

		#region プロパティ
		/// <summary>
		/// 依存性関係データ
		/// </summary>
		private Input.Data.DateTimeFormatSettings MyData
		{
			// Null whenever DataContext is not a DateTimeFormatSettings, so every handler that
			// reads MyData depends on the caller setting DataContext first.
			get { return this.DataContext as Input.Data.DateTimeFormatSettings; }
		}

		/// <summary>
		/// 日時書式の種類
		/// </summary>
		public EnumDateTimeFormatType DateTimeFormatType
		{
			get { return (EnumDateTimeFormatType)GetValue(DateTimeFormatTypeProperty); }
			set { SetValue(DateTimeFormatTypeProperty, value); }
		}
		#endregion

		#region パブリックメソッド
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SetDateFormat()
		{
			InitializeComponent();
			// タイトルを設定
			this.Title = GetString(Const.ResourceKeys.WindowTitle);
		}
		#endregion

		#region イベント
		#region 入力エリア
		/// <summary>
		/// 起動時にコンポーネントの設定を行う
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				if (!m_bInitialLoad)
				{
					//表示形式プリセットを設定
					if (MyData == null)
						return;
					if (Manager.App.CommonSettings != null && Manager.App.CommonSettings.DatePresetFormatInfos != null)
					{
						foreach (DatePresetFormatInfo oItem in Manager.App.CommonSettings.DatePresetFormatInfos)
						{
							// Each of the three nested tests only filters when the dialog's type
							// matches its flag. For VariableInput, only CanVariableInput decides;
							// a type outside these three lets every preset through.
							if (DateTimeFormatType != EnumDateTimeFormatType.EditDisplay || oItem.CanEditDisplay)
							{
								if (DateTimeFormatType != EnumDateTimeFormatType.VariableInput || oItem.CanVariableInput)
								{
									if (DateTimeFormatType != EnumDateTimeFormatType.VariableNoInput || oItem.CanVariableNoInput)
									{
										// Content and Tag both hold the format string; Tag is the
										// value read back when the item is double-clicked.
										this.lstFormat.Items.Add(new ListBoxEditItem() { Content = oItem.Format, Tag = oItem.Format });
									}
								}
							}
						}
					}

					//情報表を作成
					if (DateTimeFormatType == EnumDateTimeFormatType.VariableInput)
					{
						// Input-type dialogs show only tokens with CanInput; ToList gives the grid
						// a fixed list instead of a lazy query.
						var oResult = DateTimeFormat.DateTimeFormatInfos.Where(oItem => oItem.CanInput);
						this.grdCtrl.ItemsSource = oResult.ToList();
					}
					else
					{
						this.grdCtrl.ItemsSource = DateTimeFormat.DateTimeFormatInfos;
					}

					// Application types not listed here leave HelpId at whatever it already was.
					switch (Manager.App.ApplicationType)
					{
						case EnumApplicationType.MLDesign:
							if (DateTimeFormatType == EnumDateTimeFormatType.EditDisplay)
								this.HelpId = "MLDesign_Dialog_Variable_SetDateFormat_Input";
							else
								this.HelpId = "MLDesign_Dialog_Variable_SetDateFormat_Variable";//[ダイアログ]日時変数設定ダイアログの[日時書式設定]ダイアログ
							break;
						case EnumApplicationType.MLSort:
							this.HelpId = "MLSort_Dialog_Input_SetDateFormat";
							break;
					}
					this.txtFormat.Focus();				//フォーカスセット
				}
			}
			finally
			{
				m_bInitialLoad = true;
			}
		}

		/// <summary>
		/// フォーマット設定のテキスト変更
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void txtFormat_EditValueChanged(object sender, EditValueChangedEventArgs e)
		{
			// A null value clears the sample instead of formatting; otherwise the text is rendered
			// against DateTime.Now with the file's code page.
			if (this.txtFormat.EditValue == null)
			{
				this.lblSample.Content = string.Empty;
				return;
			}

			//サンプル変換文字列
			this.lblSample.Content = DateTimeFormat.GetValue(this.txtFormat.EditValue.ToString(), DateTime.Now, new MLEncoding(Manager.File.CodePageName), false);
		}

		/// <summary>
		/// リスト選択
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void lstFormat_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (e.ChangedButton != MouseButton.Left)
				return;

			// SelectedItem can be a previously selected item. The hit test below drops
			// double-clicks whose pointer is not over that item.
			ListBoxEditItem oItem = this.lstFormat.SelectedItem as ListBoxEditItem;
			if (oItem == null) 
				return;

			//ピッタリマウスが乗っていない場合はキャンセル
			if (oItem.InputHitTest(e.GetPosition(oItem)) == null) 
				return;
			
			//選択された書式をセット
			MyData.Format = oItem.Tag as string;
		}
		#region グリッド
		/// <summary>
		/// プレビューキー入力イベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void grdCtrl_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			//プレビュー時に完了できるようにする
			e.Handled = LibUI.MoveFocusTab(e, new UIElement[] { this.btnOK, this.btnCancel },
				new UIElement[] { this.lstFormat });
		}

		/// <summary>
		/// マウスダブルクリックイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void grdView_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			//左ボタンでなければ無視
			if (e.ChangedButton != MouseButton.Left)
				return;

			//データ行でなければ無視
			if (!MlGridView.IsDataRowHandle(grdView.GetRowHandleByMouseEventArgs(e)))
				return;

			//選択行が1行でなければ無視
			if (grdView.SelectedRows.Count != 1)
				return;

			//書式情報でなければ無視
			DateTimeFormat oDateFormat = grdView.SelectedRows[0] as DateTimeFormat;
			// Unlike the preset list, which replaces the whole format, a grid row appends its
			// token. A null Format simply becomes the token.
			if (oDateFormat == null)
				return;

			//書式をセット
			MyData.Format += oDateFormat.Format; 
		}
		#endregion
		#region ボタン
		private void btnOK_Click(object sender, RoutedEventArgs e)
		{
			// Moves focus off the editors before MyData is read for validation.
			Focus();

			// The empty, count and validity checks each show a warning, return focus to the text
			// box and keep the dialog open. Only the first failing check is reported.
			if (string.IsNullOrEmpty(MyData.Format))
			{
				MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_FormatEmptyError));
				this.txtFormat.Focus(); //フォーカス設定
				return;
			}

			if (MyData.FormCount == 0)
			{
				MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_FormatCountError));
				this.txtFormat.Focus(); //フォーカス設定
				return;
			}

			if (!MyData.IsValid)
			{
				MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_FormatInvalidError));
				this.txtFormat.Focus(); //フォーカス設定
				return;
			}

			// The dialog result is set before Close, so the caller sees true.
			this.DialogResult = true;
			Close();
		}

		private void btnHelp_Click(object sender, RoutedEventArgs e) 
		{
			try
			{
				// Any exception from opening help goes to HandleException rather than escaping the
				// click handler.
				Manager.App.ShowHelp(this.HelpId);
			}
			catch (Exception ex)
			{
				HandleException(ex, true);
			}
		}
		#endregion
		#endregion
		#endregion

	}
}
