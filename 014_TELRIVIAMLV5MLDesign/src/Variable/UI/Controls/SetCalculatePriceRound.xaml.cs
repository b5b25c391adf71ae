/*
 * Edits a PriceRoundSettings object taken from DataContext: a source variable picked in a combo
 * box, a start and end position inside it, a length and an error character. On the first Loaded
 * event it fills the combo lists and sizes the position spinners from the chosen variable's
 * length. Each editor's Validate handler checks its own typed value, and ShowMessageBox re-checks
 * the fields in order and stops at the first failure. Updating and Updated wrap each edit in a
 * DialogUndoRedoManager backup and commit, and a change of variable also resets the position
 * range.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using TELRIVIA.MLV5.Controls;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.Controls
{
	using Manager = TELRIVIA.MLV5.MLDesign.Manager;
	/// <summary>
	/// 算出価格比較変数 設定
	/// </summary>
	public partial class SetCalculatePriceRound : LingualUserControl
	{
		/// <summary>
		/// 定数クラス
		/// </summary>
		private class Const
		{
			#region 構造体

			/// <summary>
			/// リソースキー
			/// </summary>
			public struct ResourceKeys
			{
				/// <summary>
				/// 項目名
				/// </summary>
				public struct ItemName
				{
					/// <summary>
					/// 文字数
					/// </summary>
					public const string Length = "ItemName.Length";
					/// <summary>
					/// 開始位置
					/// </summary>
					public const string StartPos = "ItemName.StartPos";
					/// <summary>
					/// 終了位置
					/// </summary>
					public const string EndPos = "ItemName.EndPos";
					/// <summary>
					/// 誤差文字
					/// </summary>
					public const string ErrorChar = "ItemName.ErrorChar";
				}
				/// <summary>
				/// メッセージボックス
				/// </summary>
				public struct MessageBoxText
				{
					/// <summary>
					/// W_変数未選択エラー
					/// </summary>
					public const string W_VariableEmpty = "MessageBoxText.W_VariableEmpty";
					/// <summary>
					/// W_位置範囲エラー
					/// </summary>
					public const string W_PosMismatch = "MessageBoxText.W_PosMismatch";
				}
			}
			#endregion
		}
		#region メンバ変数
		/// <summary>
		/// 初期読込が完了したか
		/// </summary>
		public bool m_bInitialLoad = false;
		#endregion

		#region 依存関係プロパティ登録

		/// <summary>
		/// 指数位置の項目追加
		/// </summary>
		public static readonly DependencyProperty ExponentPosItemsProperty = DependencyProperty.Register(
			"ExponentPosItems", typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>), typeof(SetCalculatePriceRound), new PropertyMetadata(null)
		);

		/// <summary>
		/// 計算タイプの項目追加
		/// </summary>
		public static readonly DependencyProperty RoundTypeItemsProperty = DependencyProperty.Register(
			"RoundTypeItems", typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>), typeof(SetCalculatePriceRound), new PropertyMetadata(null)
		);

		/// <summary>
		/// 変数リスト
		/// </summary>
		public static readonly DependencyProperty VariableItemsProperty = DependencyProperty.Register(
			"VariableItems", typeof(List<DevExpress.Xpf.Editors.ComboBoxEditItem>), typeof(SetCalculatePriceRound), new PropertyMetadata(null)
		);

		#endregion

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SetCalculatePriceRound()
		{
			this.InitializeComponent();
		}
		#region プロパティ
		/// <summary>
		/// 指数位置の項目取得
		/// </summary>
		public List<DevExpress.Xpf.Editors.ComboBoxEditItem> ExponentPosItems
		{
			// ExponentPosItems, RoundTypeItems and VariableItems are dependency properties with
			// private setters, so only UserControl_Loaded fills them, once, while they remain
			// bindable; until then each reads as null.
			get { return (List<DevExpress.Xpf.Editors.ComboBoxEditItem>)GetValue(ExponentPosItemsProperty); }
			private set { SetValue(ExponentPosItemsProperty, value); }
		}

		/// <summary>
		/// 計算タイプの項目取得
		/// </summary>
		public List<DevExpress.Xpf.Editors.ComboBoxEditItem> RoundTypeItems
		{
			get { return (List<DevExpress.Xpf.Editors.ComboBoxEditItem>)GetValue(RoundTypeItemsProperty); }
			private set { SetValue(RoundTypeItemsProperty, value); }
		}

		/// <summary>
		/// 変数リスト取得
		/// </summary>
		public List<DevExpress.Xpf.Editors.ComboBoxEditItem> VariableItems
		{
			get { return (List<DevExpress.Xpf.Editors.ComboBoxEditItem>)GetValue(VariableItemsProperty); }
			private set { SetValue(VariableItemsProperty, value); }
		}

		/// <summary>
		/// 算出価格比較変数取得
		/// </summary>
		private PriceRoundSettings MyData
		{
			// The as-cast yields null for any DataContext that is not a PriceRoundSettings, which
			// is why the Loaded and Validate handlers check for null before using it.
			get { return DataContext as PriceRoundSettings; }
		}
		#endregion

		#region メソッド
		/// <summary>
		/// MessageBox表示
		/// </summary>
		/// <returns>true:MessageBoxを表示した、false:それ以外</returns>
		public bool ShowMessageBox()
		{
			#region 文字数

			// 文字数エラー
			if (this.spnLength.ShowMessageBox())
			{
				// Returning true here ends the checks, so at most one warning shows per call and
				// the order of the checks decides which field the user is sent to; false comes
				// back only when every check passes.
				return true;
			}
			#endregion
			#region 変数

			// 変数未選択
			if (this.MyData.VariableNumber == null)
			{
				// A missing number and one whose IsValid is false give the same warning, and focus
				// moves to the combo so the user can pick a variable.
				MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_VariableEmpty));
				this.cmbVariable.Focus();

				return true;
			}
			// 無効
			else if (!this.MyData.VariableNumber.IsValid)
			{
				MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_VariableEmpty));
				this.cmbVariable.Focus();

				return true;
			}
			#endregion
			#region 位置

			// 開始位置エラー
			if (this.spnStartPos.ShowMessageBox())
			{
				return true;
			}
			// 終了位置エラー
			if (this.spnEndPos.ShowMessageBox())
			{
				return true;
			}
			#endregion
			#region 誤差文字

			// 誤差文字
			if (this.txtErrorChar.ShowMessageBox())
			{
				return true;
			}
			#endregion
			#region 位置範囲

			// 位置範囲（開始位置 > 終了位置）
			if (this.MyData.StartPos > this.MyData.EndPos)
			{
				// This runs last, after both spinners passed their own checks; for example
				// StartPos 8 with EndPos 5 shows the range warning and focuses the end spinner,
				// while 5 with 5 passes.
				MessageBoxBase.ShowWarnningLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.W_PosMismatch));
				this.spnEndPos.Focus();

				return true;
			}
			#endregion

			return false;
		}


		/// <summary>
		/// 変数リスト取得
		/// </summary>
		/// <returns>変数リスト</returns>
		private List<DevExpress.Xpf.Editors.ComboBoxEditItem> GetVariableItems()
		{
			// Builds the combo items from the variables that
			// Manager.Variable.GetPriceRoundVariable returns for this control's set-variable type
			// and variable number.
			List<DevExpress.Xpf.Editors.ComboBoxEditItem> list = new List<DevExpress.Xpf.Editors.ComboBoxEditItem>();

			try
			{
				List<VariableItem> variableList = Manager.Variable.GetPriceRoundVariable(
					Manager.Variable.GetSetVariableType(this),
					Manager.Variable.GetVariableNumber(this)
				);

				// A hidden first entry with an empty caption and a new VariableNumber tag gives
				// the combo a blank item besides the real variables.
				list.Add(new DevExpress.Xpf.Editors.ComboBoxEditItem()
				{
					Tag = new VariableNumber(),
					Content = string.Empty,
					Visibility = Visibility.Collapsed
				});

				foreach (VariableItem item in variableList)
				{
					// Each tag holds item.Number.Clone() rather than the list item's own instance,
					// and the caption shown is the variable's name.
					list.Add(new DevExpress.Xpf.Editors.ComboBoxEditItem()
					{
						Tag = item.Number.Clone(),
						Content = item.Name
					});
				}
			}
			catch (Exception ex)
			{
				// On any failure the partly built list is dropped, so the combo gets an empty list
				// rather than only some variables, and the exception goes to HandleException.
				list.Clear();
				this.HandleException(ex);
			}

			return list;
		}


		/// <summary>
		/// 文字数最大数変更
		/// </summary>
		private void UpdateLength()
		{
			// 変数が選択されていない場合
			int iMaxValue = 30000;

			// Called from Updating when the variable combo changes; SelectedValue is null here
			// when nothing, or something other than a VariableNumber, is selected.
			VariableNumber number = this.cmbVariable.SelectedValue as VariableNumber;

			// With no variable, or one the manager cannot resolve, both spinners get the fallback
			// maximum and are disabled, and the stored positions are left as they are.
			if (number == null)
			{
				// 文字数
				this.spnStartPos.MaxValue = iMaxValue;
				this.spnEndPos.MaxValue = iMaxValue;
				// 無効
				this.spnStartPos.IsEnabled = false;
				this.spnEndPos.IsEnabled = false;
				return;
			}

			VariableItem item;

			// 変数情報取得
			if (!Manager.Variable.GetVariable(number, out item))
			{
				// 文字数
				this.spnStartPos.MaxValue = iMaxValue;
				this.spnEndPos.MaxValue = iMaxValue;
				// 無効
				this.spnStartPos.IsEnabled = false;
				this.spnEndPos.IsEnabled = false;
				return;
			}

			// 文字数
			this.spnStartPos.MaxValue = item.Length;
			this.spnEndPos.MaxValue = item.Length;

			// 操作中で無い
			if (!DialogUndoRedoManager.IsRun(this))
			{
				// The range is reset only when DialogUndoRedoManager.IsRun reports no undo or redo
				// in progress, so restoring an earlier state keeps the restored positions; for
				// example a variable of length 12 gives StartPos 1 and EndPos 12.
				this.MyData.StartPos = 1;
				this.MyData.EndPos = item.Length;
			}

			// 有効
			this.spnStartPos.IsEnabled = true;
			this.spnEndPos.IsEnabled = true;
		}
		#endregion

		#region イベントハンドラ
		/// <summary>
		/// フォーム読込
		/// </summary>
		/// <param name="sender">送信オブジェクト</param>
		/// <param name="e">イベント引数</param>
		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			// 変数の最大値
			int iMaxValue = 9999;

			// The body runs at most once: m_bInitialLoad is set in finally, so the early return
			// for a missing DataContext or an exception also marks loading as done, and later
			// Loaded events do nothing.
			try
			{
				// 初期読込
				if (!this.m_bInitialLoad)
				{
					#region コントロール初期化

					// データクラス未作成
					if (this.MyData == null)
					{
						return;
					}

					// 指数位置の項目追加
					this.ExponentPosItems = DisplayStringAttributeVariable.CreateComboBoxEditItemsForEnum(typeof(EnumExponentPos));

					// 計算タイプの項目追加
					this.RoundTypeItems = DisplayStringAttributeVariable.CreateComboBoxEditItemsForEnum(typeof(EnumRoundType));

					// 変数リスト
					this.VariableItems = GetVariableItems();
					#endregion
					#region 文字数

					// Unlike UpdateLength, this sizes the spinners from the stored VariableNumber
					// and leaves StartPos and EndPos untouched, so saved positions survive
					// opening; when GetVariable fails the fallback maximum is 9999 here, not
					// 30000.
					VariableItem item;

					// 変数情報取得
					if (!Manager.Variable.GetVariable(this.MyData.VariableNumber, out item))
					{
						// 文字数
						this.spnStartPos.MaxValue = iMaxValue;
						this.spnEndPos.MaxValue = iMaxValue;
						// 無効
						this.spnStartPos.IsEnabled = false;
						this.spnEndPos.IsEnabled = false;
					}
					else
					{
						// 文字数
						this.spnStartPos.MaxValue = item.Length;
						this.spnEndPos.MaxValue = item.Length;
						// 有効
						this.spnStartPos.IsEnabled = true;
						this.spnEndPos.IsEnabled = true;
					}
					#endregion
				}
			}
			catch (Exception ex)
			{
				this.HandleException(ex);
			}
			finally
			{
				this.m_bInitialLoad = true;
			}
		}


		/// <summary>
		/// 文字数入力後処理
		/// </summary>
		/// <param name="sender">送信オブジェクト</param>
		/// <param name="e">イベント引数</param>
		private void spnLength_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
		{
			// 最小値
			int iMinValue = 1;

			// With no data, e is left unchanged; otherwise ValidateNumber gets 1 twice plus the
			// spinner's own MinValue and MaxValue as limits, and any non-OK result marks the input
			// invalid with a warning-level error carrying the returned message.
			try
			{
				if (this.MyData == null)
				{
					return;
				}

				string errmsg;

				// 文字数
				if (LibUI.ValidateNumber(
					e.Value,
					iMinValue,
					iMinValue,
					this.spnLength.MinValue,
					this.spnLength.MaxValue,
					GetString(Const.ResourceKeys.ItemName.Length),
					out errmsg
				) != EnumValidateResult.OK)
				{
					e.IsValid = false;
					e.SetError(errmsg, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
				}
				else
				{
					e.IsValid = true;
				}
			}
			catch (Exception ex)
			{
				this.HandleException(ex);
			}
		}


		/// <summary>
		/// 開始位置入力後処理
		/// </summary>
		/// <param name="sender">送信オブジェクト</param>
		/// <param name="e">イベント引数</param>
		private void spnStartPos_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
		{
			// 最小値
			int iMinValue = 1;
			// 最大値
			int iMaxValue = 5;

			// The limit passed is this spinner's MaxValue, which Loaded and UpdateLength set from
			// the selected variable's length, so the accepted range follows the chosen variable.
			try
			{
				if (this.MyData == null)
				{
					return;
				}

				string errmsg;

				// 開始位置
				if (LibUI.ValidateNumber(
					e.Value,
					iMinValue,
					iMaxValue,
					iMinValue,
					this.spnStartPos.MaxValue,
					GetString(Const.ResourceKeys.ItemName.StartPos),
					out errmsg
				) != EnumValidateResult.OK)
				{
					e.IsValid = false;
					e.SetError(errmsg, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
				}
				else
				{
					e.IsValid = true;
				}
			}
			catch (Exception ex)
			{
				this.HandleException(ex);
			}
		}


		/// <summary>
		/// 終了位置入力後処理
		/// </summary>
		/// <param name="sender">送信オブジェクト</param>
		/// <param name="e">イベント引数</param>
		private void spnEndPos_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
		{
			// 最小値
			int iMinValue = 1;
			// 最大値
			int iMaxValue = 5;

			// This passes spnStartPos.MaxValue as its limit; Loaded and UpdateLength set both
			// spinners' maxima together, to the same value.
			try
			{
				if (this.MyData == null)
				{
					return;
				}

				string errmsg;

				// 終了位置
				if (LibUI.ValidateNumber(
					e.Value,
					iMinValue,
					iMaxValue,
					iMinValue,
					this.spnStartPos.MaxValue,
					GetString(Const.ResourceKeys.ItemName.EndPos),
					out errmsg
				) != EnumValidateResult.OK)
				{
					e.IsValid = false;
					e.SetError(errmsg, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
				}
				else
				{
					e.IsValid = true;
				}
			}
			catch (Exception ex)
			{
				this.HandleException(ex);
			}
		}


		/// <summary>
		/// エラー文字入力後処理
		/// </summary>
		/// <param name="sender">送信オブジェクト</param>
		/// <param name="e">イベント引数</param>
		private void txtErrorChar_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
		{
			// 最小値
			int iMinValue = 1;

			try
			{
				if (this.MyData == null)
				{
					return;
				}

				string errmsg;

				// 文字列未入力不可
				EnumValidateResult result = LibUI.ValidateString(
					e.Value,
					true,
					iMinValue,
					iMinValue,
					EnumValidateType.Half,
					GetString(Const.ResourceKeys.ItemName.ErrorChar),
					out errmsg
				);

				// Both OK and Empty count as valid in this handler, so a cleared box is not
				// flagged here; any other result shows the returned message as a warning.
				if ((result != EnumValidateResult.OK) &&
					(result != EnumValidateResult.Empty))
				{
					e.IsValid = false;
					e.SetError(errmsg, DevExpress.XtraEditors.DXErrorProvider.ErrorType.Warning);
				}
				else
				{
					e.IsValid = true;
				}
			}
			catch (Exception ex)
			{
				this.HandleException(ex);
			}
		}


		/// <summary>
		/// 更新前
		/// </summary>
		/// <param name="sender">送信オブジェクト</param>
		/// <param name="e">イベント引数</param>
		private void Updating(
			object sender,
			EventArgs e
		)
		{
			// バックアップ作成
			DialogUndoRedoManager.Backup(this);

			// Backup runs first, so when the variable changes, the position reset in UpdateLength
			// falls between this backup and the Commit in Updated, and one undo step covers both
			// the new variable and the reset range.
			if (this.cmbVariable.Equals(sender))
			{
				// 文字数変更
				this.UpdateLength();
			}
		}

		/// <summary>
		/// 更新後
		/// </summary>
		/// <param name="sender">送信オブジェクト</param>
		/// <param name="e">イベント引数</param>
		private void Updated(
			object sender,
			EventArgs e
		)
		{
			// バックアップをUndoコマンドスタックに登録し、バックアップをクリア
			DialogUndoRedoManager.Commit(this);
		}
		#endregion
	}
}
