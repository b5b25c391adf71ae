/*
 * Edits a PriceCheckCodeSettings object that arrives through DataContext: a variable chosen in
 * cmbVariable, a start and end position inside it, and an error character. The Loaded handler
 * fills the variable list once and sizes the two spin editors from the bound variable's length.
 * Changing the variable through the Updating handler recomputes those limits and a default range.
 * Each editor's Validate handler checks its own field, and ShowMessageBox runs the final checks in
 * order, warning about and focusing the first failure. Updating and Updated wrap every edit in a
 * DialogUndoRedoManager backup and commit.
 */
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.Controls
{
	using Manager = TELRIVIA.MLV5.MLDesign.Manager;
	/// <summary>
	/// SetCalculatePriceCd.xaml の相互作用ロジック
	/// </summary>
	public partial class SetCalculatePriceCd
		: LingualUserControl
	{

		/// <summary>
		/// Resource keys passed to GetString: ItemName entries label fields in validation messages,
		/// and MessageBoxText entries are the warnings ShowMessageBox shows.
		/// </summary>
		private class Const
		{
			// ============ InnerClasses ============


			#region ResourceKeys
			/// <summary>
			/// リソースファイルのキーを保持する内部クラスの定義です。
			/// </summary>
			public struct ResourceKeys
			{

				/// <summary>
				/// ItemName です。
				/// </summary>
				public struct ItemName
				{
					/// <summary>取得/設定位置です。</summary>
					public const string StartPos = "ItemName.StartPos";
					/// <summary>取得/設定終端です。</summary>
					public const string EndPos = "ItemName.EndPos";
					/// <summary>エラー時の設定値です。</summary>
					public const string ErrorChar = "ItemName.ErrorChar";
				}

				/// <summary>
				/// MessageBoxText です。
				/// </summary>
				public struct MessageBoxText
				{
					/// <summary>バーコード可変が未設定です。</summary>
					public const string W_VariableEmpty = "MessageBoxText.W_VariableEmpty";
					/// <summary>設定不正です。</summary>
					public const string W_PosMismatch = "MessageBoxText.W_PosMismatch";
					/// <summary>チェックコードの出力長は4桁固定となります。</summary>
					public const string W_NotFourDigit = "MessageBoxText.W_NotFourDigit";
				}
			}
			#endregion
		}


		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <exception cref="System.Exception">メソッドで発生する例外はハンドルされません。</exception>
		public SetCalculatePriceCd()
		{
			InitializeComponent();
		}


		// ============ public Fields ============


		/// <summary>
		/// 値反映フラグ
		/// </summary>
		public bool m_bInitialLoad = false;

		#region 依存関係プロパティ
		/// <summary>
		/// 可変一覧リストを設定または取得します。
		/// </summary>
		/// <remarks>
		/// UIで表示する可変名一覧を設定します。
		/// </remarks>
		public static readonly DependencyProperty VariableItemsProperty
			= DependencyProperty.Register(
				"VariableItems",
				typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>),
				typeof(SetCalculatePriceCd),
				new PropertyMetadata(null));

		/// <summary>
		/// 可変一覧リストを設定または取得します。
		/// </summary>
		public List<DevExpress.Xpf.Editors.ComboBoxEditItem> VariableItems
		{
			// The setter is private, so the list is only replaced from the Loaded handler with the
			// result of GetVariableItems.
			get { return (List<DevExpress.Xpf.Editors.ComboBoxEditItem>)GetValue(VariableItemsProperty); }
			private set { SetValue(VariableItemsProperty, value); }
		}


		#endregion

		// ============ Properties ============
		#region 汎用プロパティ


		/// <summary>
		/// 汎用プロパティを取得します。
		/// </summary>
		private PriceCheckCodeSettings MyData
		{
			// Null whenever DataContext is not a PriceCheckCodeSettings. The event handlers return
			// early in that case, but ShowMessageBox dereferences it directly and so needs a bound
			// context.
			get { return this.DataContext as PriceCheckCodeSettings; }
		}
		#endregion


		// ============ PublicMethods ============

		/// <summary>
		///エンティティチェック時に、最初に反応したコントローラーのメッセージを出します。
		/// </summary>
		/// <returns>true:エラーあり false:エラーなし</returns>
		/// <remarks>
		/// IMLResource使用。
		/// </remarks>
		/// <exception cref="System.Exception">メソッドで発生する例外はハンドルされません。</exception>
		public bool ShowMessageBox()
		{
			// 可変の存在チェック
			if (this.MyData.VariableNumber == null)
			{
				// A return of true means an error was found. Every failing check warns, moves
				// focus to the control at fault and stops, so only the first problem is reported.
				MessageBoxBase.ShowWarnningLevelMessage(
					this.GetString(Const.ResourceKeys.MessageBoxText.W_VariableEmpty),
					MessageBoxButton.OK,
					null,
					"#AppName#");
				cmbVariable.Focus();
				return true;
			}

			// A number that exists but is not valid gets the same "not set" warning as a missing
			// one.
			if (this.MyData.VariableNumber.IsValid == false)
			{
				MessageBoxBase.ShowWarnningLevelMessage(
					this.GetString(Const.ResourceKeys.MessageBoxText.W_VariableEmpty),
					MessageBoxButton.OK,
					null,
					"#AppName#");
				cmbVariable.Focus();
				return true;
			}

			// 取得位置
			if (spnStartPos.ShowMessageBox())
			{
				// The per-editor checks run before the cross-field ones, so the range comparisons
				// below only use positions each editor has accepted.
				return true;
			}

			// 終端
			if (spnEndPos.ShowMessageBox())
			{
				return true;
			}

			// エラー時文字
			if (txtErrorChar.ShowMessageBox())
			{
				return true;
			}

			// A reversed range is reported on the end field, because that is the one the user is
			// asked to correct.
			if (this.MyData.StartPos > this.MyData.EndPos)
			{
				// 設定が不正。
				MessageBoxBase.ShowWarnningLevelMessage(
					this.GetString(Const.ResourceKeys.MessageBoxText.W_PosMismatch),
					MessageBoxButton.OK,
					null,
					"#AppName#");
				spnEndPos.Focus();
				return true;
			}

			// The inclusive span must be exactly 4 characters. Start 3 and end 6 give 6-3+1 = 4
			// and pass; start 1 and end 5 give 5 and fail.
			if (((this.MyData.EndPos - this.MyData.StartPos) + 1) != 4)
			{
				// 文字数が不正
				MessageBoxBase.ShowWarnningLevelMessage(
					this.GetString(Const.ResourceKeys.MessageBoxText.W_NotFourDigit),
					MessageBoxButton.OK,
					null,
					"#AppName#");
				spnEndPos.Focus();
				return true;
			}

			// All checks passed.
			return false;
		}


		#region 可変一覧取得系

		/// <summary>
		/// 価格チェック用可変一覧
		/// </summary>
		/// <returns>可変一覧</returns>
		/// <remarks></remarks>
		/// <exception cref="System.Exception">メソッドで発生する例外はハンドルされません。</exception>
		private List<DevExpress.Xpf.Editors.ComboBoxEditItem> GetVariableItems()
		{
			var variableList = new List<DevExpress.Xpf.Editors.ComboBoxEditItem>();

			// Candidates come from GetPriceCheckCodeVariable for this control's set-variable type
			// and number. A collapsed blank entry tagged with a fresh VariableNumber goes first,
			// giving the combo an empty selection that is hidden in the dropdown.
			try
			{
				// カスタム変数を取得する
				var customVariableList =
					Manager.Variable.GetPriceCheckCodeVariable(
					  Manager.Variable.GetSetVariableType(this)
					  , Manager.Variable.GetVariableNumber(this));

				// 未選択
				variableList.Add(new DevExpress.Xpf.Editors.ComboBoxEditItem()
				{
					Tag = new VariableNumber(),
					Content = String.Empty,
					Visibility = Visibility.Collapsed
				});

				// 可変をリストアップ
				foreach (var variable in customVariableList)
				{
					// Tag holds the result of Clone() rather than the variable's own Number
					// instance, and Content shows the name.
					variableList.Add(new DevExpress.Xpf.Editors.ComboBoxEditItem()
					{
						Tag = variable.Number.Clone(),
						Content = variable.Name,
					});
				}
			}
			catch (Exception ex)
			{
				// エラー発生時は可変一覧を初期化
				variableList.Clear();
				// The list is cleared so a failure leaves an empty list, not a partial one.
				HandleException(ex, false);
			}
			return variableList;
		}
		#endregion


		#region その他



		/// <summary>
		/// 入力最大文字数更新
		/// </summary>
		/// <exception cref="System.Exception">メソッドで発生する例外はハンドルされません。</exception>
		private void UpdateLength()
		{
			// Fallback spin limit used when no variable can be resolved.
			const int MAX_DIGIT = 30000;

			// 選択中の可変番号を取得
			var variableNumber = this.cmbVariable.SelectedValue as VariableNumber;

			// Both a missing selection and an unresolvable number cap both spins at 30000 and
			// disable them, leaving StartPos and EndPos unchanged.
			if (variableNumber == null)
			{
				// 入力枠最大文字数
				this.spnStartPos.MaxValue = MAX_DIGIT;
				this.spnEndPos.MaxValue = MAX_DIGIT;

				// スピンを非活性にする。
				this.spnStartPos.IsEnabled = false;
				this.spnEndPos.IsEnabled = false;

				return;
			}

			// 可変を取得
			VariableItem variable;
			if (Manager.Variable.GetVariable(
				variableNumber,
				out variable) == false)
			{
				// 入力枠最大文字数
				this.spnStartPos.MaxValue = MAX_DIGIT;
				this.spnEndPos.MaxValue = MAX_DIGIT;

				// スピンを非活性にする。
				this.spnStartPos.IsEnabled = false;
				this.spnEndPos.IsEnabled = false;

				return;
			}

			// Length from the data being edited; it caps the default end position below.
			int editCode =
					Manager.Variable.GetEditVariableLength(this);

			// 入力枠最大文字数
			this.spnStartPos.MaxValue = variable.Length;
			this.spnEndPos.MaxValue = variable.Length;

			// 可変の変更
			if (DialogUndoRedoManager.IsRun(this) == false)
			{
				// 値反映中でない。
				this.MyData.StartPos = 1;
				// Floor of 1, so the default range always has at least one character.
				if (editCode <= 0)
				{
					editCode = 1;
				}
				// The default end is the smaller of the two lengths. A variable of length 10 with
				// editCode 4 gives EndPos 4; length 3 with editCode 4 gives EndPos 3. This reset
				// is skipped while undo or redo is running, so restored positions are not
				// overwritten.
				if (variable.Length > editCode)
				{
					// 編集中のデータの長さ設定文字数を利用する。
					this.MyData.EndPos = editCode;
				}
				else
				{
					// 可変の長さを利用する。
					this.MyData.EndPos = variable.Length;
				}
			}

			// スピンを活性にする。
			this.spnStartPos.IsEnabled = true;
			// Spins are enabled only once a variable has resolved.
			this.spnEndPos.IsEnabled = true;
		}

		#endregion



		// ============ PrivateMethods ============

		#region イベントハンドラ系


		#region ユーザーコントロールのイベント



		/// <summary>
		/// Loadedイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <remarks></remarks>
		/// <exception cref="System.Exception">メソッドで発生する例外はハンドルされません。</exception>
		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			// Same fallback limit as UpdateLength.
			const int MAX_DIGIT = 30000;
			try
			{
				// Runs only on the first load. The finally block sets the flag even after the
				// early return for null data, so a context bound later is not picked up here.
				if (this.m_bInitialLoad == false)
				{
					// データ未設定時は処理しない。
					if (this.MyData == null)
					{
						return;
					}
					// 可変一覧リスト取得
					this.VariableItems = this.GetVariableItems();

					// 可変を取得
					VariableItem variable;
					// Only the spin limits follow the bound variable; unlike UpdateLength, the
					// stored positions are left as loaded.
					if (Manager.Variable.GetVariable(
						this.MyData.VariableNumber,
						out variable) == false)
					{
						// 入力枠最大文字数
						this.spnStartPos.MaxValue = MAX_DIGIT;
						this.spnEndPos.MaxValue = MAX_DIGIT;

						// スピンを非活性にする。
						this.spnStartPos.IsEnabled = false;
						this.spnEndPos.IsEnabled = false;
					}
					else
					{
						// 入力枠最大文字数
						this.spnStartPos.MaxValue = variable.Length;
						this.spnEndPos.MaxValue = variable.Length;

						// スピンを活性にする。
						this.spnStartPos.IsEnabled = true;
						this.spnEndPos.IsEnabled = true;
					}
				}
			}
			catch (Exception ex)
			{
				HandleException(ex, false);
				return;
			}
			finally
			{
				// Marked in finally so a later Loaded event, after an exception or early return,
				// does not rebuild the list.
				this.m_bInitialLoad = true;
			}
		}

		#endregion

		#region CheckCode設定_貴金属・競合・バリュー共通項目

		/// <summary>
		/// 開始位置
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <remarks>SpinEditのValidateイベント</remarks>
		/// <exception cref="System.Exception">メソッドで発生する例外はハンドルされません。</exception>
		private void spnStartPos_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
		{
			const int MIN_DIGIT = 1;
			const int MAX_DIGIT = 5;
			try
			{
				// データ未設定時は処理しない。
				if (this.MyData == null)
				{
					// With no data, e.IsValid is left as the editor set it.
					return;
				}

				// 入力チェック
				string sMessage;
				// Checked against the constants 1 and 5 and the spin's current MaxValue, which
				// Loaded or UpdateLength set to the variable length or 30000. The resource name
				// labels the message.
				if (LibUI.ValidateNumber(
					e.Value,
					new decimal(MIN_DIGIT),
					new decimal(MAX_DIGIT),
					new decimal(MIN_DIGIT),
					this.spnStartPos.MaxValue,
					this.GetString(Const.ResourceKeys.ItemName.StartPos),
					out sMessage) != EnumValidateResult.OK)
				{
					// The warning is shown on the editor itself; the modal box comes later from
					// ShowMessageBox.
					e.IsValid = false;
					e.SetError(sMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
					return;
				}
				e.IsValid = true;
			}
			catch (Exception ex)
			{
				this.HandleException(ex, false);
			}
		}

		/// <summary>
		/// 終端
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <remarks>SpinEditのValidateイベント</remarks>
		/// <exception cref="System.Exception">メソッドで発生する例外はハンドルされません。</exception>
		private void spnEndPos_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
		{
			const int MIN_DIGIT = 1;
			const int MAX_DIGIT = 5;
			try
			{
				// データ未設定時は処理しない。
				if (this.MyData == null)
				{
					return;
				}

				// 入力チェック
				string sMessage;
				// Same rules as the start position, using this spin's own MaxValue and label.
				if (LibUI.ValidateNumber(
					e.Value,
					new decimal(MIN_DIGIT),
					new decimal(MAX_DIGIT),
					new decimal(MIN_DIGIT),
					this.spnEndPos.MaxValue,
					this.GetString(Const.ResourceKeys.ItemName.EndPos),
					out sMessage) != EnumValidateResult.OK)
				{
					e.IsValid = false;
					e.SetError(sMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
					return;
				}
				e.IsValid = true;
			}
			catch (Exception ex)
			{
				this.HandleException(ex, false);
			}
		}

		/// <summary>
		/// エラー時文字
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		/// <remarks>TextEditのValidateイベント</remarks>
		/// <exception cref="System.Exception">メソッドで発生する例外はハンドルされません。</exception>
		private void txtErrorChar_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
		{
			try
			{
				// データ未設定時は処理しない。
				if (this.MyData == null)
				{
					return;
				}

				// 入力チェック
				string sMessage;
				// Validated as a single Alpha character, length 1 to 1.
				EnumValidateResult nResult = LibUI.ValidateString(
					e.Value,
					true,
					1,
					1,
					EnumValidateType.Alpha,
					this.GetString(Const.ResourceKeys.ItemName.ErrorChar),
					out sMessage);
				// Empty is accepted alongside OK, so the error character may be left blank; any
				// other result marks the editor invalid with the returned message.
				switch (nResult)
				{
					case EnumValidateResult.OK:
					case EnumValidateResult.Empty:
						e.IsValid = true;
						break;
					default:
						e.IsValid = false;
						e.SetError(sMessage, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
						break;
				}
			}
			catch (Exception ex)
			{
				this.HandleException(ex, false);
			}
		}

		/// <summary>
		/// Editing
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Updating(object sender, EventArgs e)
		{
			// The backup is taken before UpdateLength so the position reset it may do can be
			// undone with the edit. Only a change of cmbVariable recomputes the limits.
			DialogUndoRedoManager.Backup(this);

			if (this.cmbVariable.Equals(sender))
			{
				// 入力制限の更新
				this.UpdateLength();
			}
		}

		/// <summary>
		/// Edited
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Updated(object sender, EventArgs e)
		{
			// Closes the undo step opened by Backup in Updating.
			DialogUndoRedoManager.Commit(this);
		}
		#endregion
		#endregion

	}
}
