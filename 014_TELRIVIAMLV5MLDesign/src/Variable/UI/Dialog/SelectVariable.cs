/*
 * Lets the user pick one variable, either from the local variable list or from a loaded global
 * information file, filtered by variable class and by a name substring, or ask to create a new
 * local variable instead. The constructor stores the previous reference and number and the add
 * type. On the first Loaded event, ShowInitial sets up the buttons and the grid, then
 * SelectCurrentVariable tries to re-highlight the earlier choice. Combo changes and searches
 * rebuild the grid through ShowRecord and ShowButton, and choosing Global with no global file
 * loaded first prompts for one. The outcome reaches the caller as a SelectVariableItem in
 * DataContext with DialogResult set to true; the Color add type and the RFID check each narrow
 * which variables are listed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Controls;
using static TELRIVIA.MLV5.Controls.MessageBoxBase;

namespace TELRIVIA.MLV5.MLDesign.Variable.UI.Dialog
{
	using Manager = TELRIVIA.MLV5.MLDesign.Manager;
	/// <summary>
	/// 変数選択画面
	/// </summary>
	public partial class SelectVariable:ThemedWindowBase
	{
		#region ResourceKeys

		/// <summary>
		/// リソースKeys
		/// </summary>
		private new class Const
		{
			/// <summary>
			/// リソースKeys
			/// </summary>
			public struct ResourceKeys
			{
				/// <summary>
				/// メッセージボックスの文章
				/// </summary>
				public struct MessageBoxText
				{

					#region プロパティー

					/// <summary>
					/// [OK]/[キャンセル]選択ダイアログ
					/// </summary>
					public const string Q_GlobalSetting = "MessageBoxText.Q_GlobalSetting";

					#endregion
				};
			};
		};

		#endregion

		/// <summary>
		/// 初回ロード済みフラグ
		/// </summary>
		public bool m_bInitialLoad;

		/// <summary>
		/// 変数追加種別
		/// </summary>
		private EnumVariableAddType m_oVariableAddType;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public SelectVariable(EnumVariableReference? ReferenceType, VariableNumber VariableNumber, EnumVariableAddType oVariableAddType = EnumVariableAddType.All)
		{
			InitializeComponent();
			Title = GetString("Window.Title");

			// In the compact edition the global reference item is disabled in the combo.
			if ( MLDesign.Manager.App.IsCompactEdition ) cmbItemGlobal.IsEnabled = false;
			// For colour use, the DateTime, Symbol and System class items are hidden;
			// FilterVariable applies the matching rule when the All class is chosen.
			if ( oVariableAddType == EnumVariableAddType.Color )
			{
				this.cmbItemDateTime.Visibility = Visibility.Collapsed;
				this.cmbItemSymbol.Visibility = Visibility.Collapsed;
				this.cmbItemSystem.Visibility = Visibility.Collapsed;
			}

			//プロパティセット
			m_oVariableAddType = oVariableAddType;
			// Kept only for SelectCurrentVariable, which runs once on the first Loaded event.
			OldReferenceType = ReferenceType;
			OldVariableNumber = VariableNumber;
		}

		/// <summary>
		/// 以前の参照先
		/// </summary>
		private EnumVariableReference? OldReferenceType
		{get; set;}

		/// <summary>
		/// 以前の変数No.
		/// </summary>
		private VariableNumber OldVariableNumber
		{get; set;}

		/// <summary>
		/// 初回描画処理
		/// </summary>
		private void ShowInitial()
		{
			//初期化チェック
			if ( !IsInitialized ) return;

			this.ShowButton();
			this.ShowRecord();
		}

		/// <summary>
		/// 現在選択しているトリガーを選択する
		/// </summary>
		private void SelectCurrentVariable()
		{
			try
			{
				//前回選択値チェック
				if ( this.OldVariableNumber == null ) return;
				// Both the number and the reference must be present, otherwise the default combo
				// selection and the grid are left as they are.
				if ( !OldReferenceType.HasValue ) return;

				//コンボボックス変更
				switch ( OldReferenceType.Value )
				{
					case EnumVariableReference.Local:
						cmbType.SelectedItem = cmbItemLocal;
						break;
					case EnumVariableReference.Global:
						// Without a loaded global file the global item is not reselected and no
						// row is highlighted.
						if ( !MLDesign.Manager.File.HasGlobal ) return;
						cmbType.SelectedItem = cmbItemGlobal;
						break;
					default:
						return;
				}

				//コントロールソース取得
				if ( grdCtrl.ItemsSource == null ) return;
				if ( !( grdCtrl.ItemsSource is IEnumerable<VariableItem> ) ) return;

				//変数Noで検索
				IEnumerable<VariableItem> oVariables = ( grdCtrl.ItemsSource as IEnumerable<VariableItem> ).Where(
					oItem => oItem != null && oItem.Number != null && oItem.Number.Equals(this.OldVariableNumber) );
				//検索結果チェック
				if ( oVariables == null || oVariables.Count() != 1 ) return;

				//前回値取得
				VariableItem oCurrentVariable = oVariables.First();

				//選択フォーカス変更
				if ( this.grdCtrl.View is MlTableView )
				{
					( this.grdCtrl.View as MlTableView ).SetGridFocus(oCurrentVariable);
				}
				//選択行可視化
				Dispatcher.BeginInvoke(new Action(() => {
					if ( this.grdCtrl.View is MlTableView )
					{
						( this.grdCtrl.View as MlTableView ).ScrollIntoView(oCurrentVariable);
					}
				}), System.Windows.Threading.DispatcherPriority.DataBind);
			}
			catch ( Exception ex )
			{
				// Errors are handled here so a failed reselection does not abort the rest of the
				// load handler.
				HandleException(ex);
			}
		}

		/// <summary>
		/// ボタン表示
		/// </summary>
		private void ShowButton()
		{
			//初期化チェック
			if ( !IsInitialized ) return;
			if ( !( cmbType.SelectedItem is ComboBoxEditItem ) ) return;

			//入力値取得
			ComboBoxEditItem oCombobox = cmbType.SelectedItem as ComboBoxEditItem;

			//新規作成のみ押下可能
			if ( cmbItemLocal.Equals(oCombobox) )
			{
				// Only the Local reference allows creation, matching btnCreate_Click, which always
				// returns a Local result.
				this.btnCreate.IsEnabled = true;
			}
			else
			{
				this.btnCreate.IsEnabled = false;
			}

			//選択のみ押下制御
			if ( this.tvwSearchResult.SelectedRows.Count == 1 )
			{
				// Select needs exactly one selected row, the same condition OnSelected checks.
				this.btnSelect.IsEnabled = true;
			}
			else
			{
				this.btnSelect.IsEnabled = false;
			}
		}

		/// <summary>
		/// 一覧表示
		/// </summary>
		private void ShowRecord()
		{
			//選択状態チェック
			if ( !(cmbType.SelectedItem is ComboBoxEditItem) || !(cmbSearchClass.SelectedItem is ComboBoxEditItem) )
			{
				// If either combo has no ComboBoxEditItem selected, the grid is emptied rather
				// than left stale.
				grdCtrl.ItemsSource = null;
				return;
			}

			//--------------------
			//入力値取得
			//--------------------

			//検索名称
			string sSearchName;
			// Null or empty text becomes the empty string, and IndexOf with "" returns 0, so every
			// name matches; otherwise the match is a case-sensitive substring test.
			if ( this.txtSearchName.EditValue == null || string.IsNullOrEmpty(this.txtSearchName.EditValue.ToString()) )
			{
				sSearchName = string.Empty;
			}
			else
			{
				sSearchName = this.txtSearchName.EditValue.ToString();
			}

			//変数リスト
			ArrayOfVariable oVariables = null;//全変数

			//参照先
			ComboBoxEditItem oType = cmbType.SelectedItem as ComboBoxEditItem;
			// Any reference item other than Local is treated as Global.
			if ( this.cmbItemLocal.Equals(oType) )
			{
				if ( !Manager.Variable.HasVariables )
				{
					grdCtrl.ItemsSource = null;
					return;
				}
				// With no local variables the grid is cleared before this point and this call is
				// skipped.
				oVariables = Manager.Variable.GetVariables();
			}
			else
			{
				if ( !MLDesign.Manager.File.HasGlobal )
				{
					grdCtrl.ItemsSource = null;
					return;
				}

				oVariables = MLDesign.Manager.File.GlobalFile.Variables;
			}

			//--------------------
			//抽出
			//--------------------

			ArrayOfVariable oResults = new ArrayOfVariable();//検索結果

			//変数種別
			ComboBoxEditItem oClass = cmbSearchClass.SelectedItem as ComboBoxEditItem;
			// With All chosen, every non-child variable whose name contains the text is kept, then
			// two optional filters are applied in turn; each returns null when it does not apply,
			// which leaves the results unchanged.
			if ( this.cmbItemAll.Equals(oClass) )
			{
				//全て

				//検索
				foreach ( VariableItem oItem in ( oVariables.Where(oItem => !oItem.IsChild && ( oItem.Name.IndexOf(sSearchName) != -1 ) ) ) )
				{
					oResults.Add(oItem);
				}

				//色設定用に絞り込む
				ArrayOfVariable oColor;
				// Returns null unless the dialog was opened with the Color add type.
				oColor = this.FilterVariable(oResults);
				if ( oColor != null )
				{
					oResults = oColor;
				}

				//RFID用
				ArrayOfVariable oRFID;
				// Returns null when RFID variables are allowed, so nothing is removed.
				oRFID = this.FilterRfidVariable(oResults);
				if ( oRFID != null )
				{
					oResults = oRFID;
				}

			}
			else
			{
				//変数種別毎

				//リスト項目-入力変数
				EnumVariableType eType = EnumVariableType.Input;
				if ( this.cmbItemInput.Equals(oClass) )
				{
					eType = EnumVariableType.Input;
				}
				else if ( this.cmbItemFix.Equals(oClass) )
				{
					eType = EnumVariableType.Fix;
				}
				else if ( this.cmbItemCopy.Equals(oClass) )
				{
					eType = EnumVariableType.Copy;
				}
				else if ( this.cmbItemJoin.Equals(oClass) )
				{
					eType = EnumVariableType.Join;
				}
				else if ( this.cmbItemSequence.Equals(oClass) )
				{
					eType = EnumVariableType.Sequence;
				}
				else if ( this.cmbItemDateTime.Equals(oClass) )
				{
					eType = EnumVariableType.DateTime;
				}
				else if ( this.cmbItemCalculate.Equals(oClass) )
				{
					eType = EnumVariableType.Calculate;
				}
				else if ( this.cmbItemCondition.Equals(oClass) )
				{
					eType = EnumVariableType.Condition;
				}
				else if ( this.cmbItemSymbol.Equals(oClass) )
				{
					eType = EnumVariableType.Symbol;
				}
				else if ( this.cmbItemSystem.Equals(oClass) )
				{
					eType = EnumVariableType.System;
				}
				else if ( this.cmbItemRfid.Equals(oClass) )
				{
					eType = EnumVariableType.RFID;
				}


				//検索
				IEnumerable<VariableItem> oList = oVariables.Where(
					oItem => !oItem.IsChild && oItem.Type == eType && oItem.Name.IndexOf(sSearchName) != -1 );

				//検索結果データ
				bool bIsEnableRFIDVariable = this.IsEnableRFIDVariable();
				// When RFID is the chosen class but RFID is not allowed, the results stay empty,
				// so the grid shows no rows instead of being set to null.
				if ( eType == EnumVariableType.RFID && !bIsEnableRFIDVariable )
				{
					//無効状態ならばスルー
				}
				else
				{
					foreach ( VariableItem oVariable in oList )
					{
						oResults.Add(oVariable);
					}
				}
			}

			//--------------------
			//ソース設定
			//--------------------
			grdCtrl.ItemsSource = oResults;
		}

		/// <summary>
		/// 色用変数を絞り込む
		/// </summary>
		/// <param name="oVariables">変数リスト</param>
		/// <returns>絞り込み済み変数リスト/null=なしと同意</returns>
		private ArrayOfVariable FilterVariable(ArrayOfVariable oVariables)
		{
			ArrayOfVariable oResults = null;

			//色設定用
			if ( this.m_oVariableAddType == EnumVariableAddType.Color )
			{
				// For example, an Input variable is kept unless its input type is Random, a
				// Sequence is dropped if it is Row_Colum, and a Calculate is kept only if it is an
				// Expression. Fix, Copy, Join and Condition always pass, while every other type,
				// such as DateTime, Symbol, System or RFID, falls to default and is skipped.
				oResults = new ArrayOfVariable();
				foreach ( VariableItem oVariable in oVariables )
				{
					switch ( oVariable.Type )
					{
						case EnumVariableType.Input://入力
							if ( oVariable.InputSettings.InputType == EnumVariableInputType.Random ) continue;//ランダムは除く
							break;
						case EnumVariableType.Sequence://連続番号
							if ( oVariable.SequenceSettings.SequenceType == EnumSequenceType.Row_Colum ) continue;//行、列は除く
							break;
						case EnumVariableType.Calculate://計算
							if ( oVariable.CalculateSettings.CalculateType != EnumCalculateType.Expression ) continue;//フォームは変数にできない
							break;
						case EnumVariableType.Fix://固定
						case EnumVariableType.Copy://複写
						case EnumVariableType.Join://結合
						case EnumVariableType.Condition://条件
							break;
						default://その他は色設定に使えない
							continue;
					}

					oResults.Add(oVariable);
				}
			}

			return oResults;
		}

		/// <summary>
		/// RFID用変数を絞り込む
		/// </summary>
		/// <param name="oVariables">変数リスト</param>
		/// <returns>絞り込み済み変数リスト/null=なしと同意</returns>
		private ArrayOfVariable FilterRfidVariable(ArrayOfVariable oVariables)
		{
			ArrayOfVariable oResults = null;
			//RFID用の変数を含んで良いかの判定
			if ( !this.IsEnableRFIDVariable() )
			{
				// Builds a new list without RFID-type variables; the list passed in is not
				// changed.
				oResults = new ArrayOfVariable();
				foreach ( VariableItem oVariable in oVariables )
				{
					//RFID用変数のみ以外を絞り込む
					if ( oVariable.Type != EnumVariableType.RFID ) oResults.Add(oVariable);
				}
			}
			return oResults;
		}

		/// <summary>
		/// RFID用の変数を含んで良いかの判定
		/// </summary>
		/// <returns>含んで良いなら true、含んでいけないなら false / シート設定で可変ラベルにチェックが入っているとRFIDなし固定になる</returns>
		private bool IsEnableRFIDVariable()
		{
			// When Manager.Design is null the result stays true. Otherwise it becomes false if the
			// printer has no RFID command, if that command lacks UHF support, or if the sheet is
			// set as a variable label.
			bool bResult = true;
			//RFID情報取得コマンドを持っているか
			//						 UHFモデルではないか							シート設定で可変ラベルにチェック
			if ( Manager.Design != null && ( ( !Manager.Design.PrinterInfo.RfidCommand.Exist || !Manager.Design.PrinterInfo.RfidCommand.UHFSupport ) || Manager.Design.Settings.SheetSettings.IsVariableLabel ) )
			{//RFIDを含めて良くないので、画面側に出して良いかのフラグ自体に false を設定
				bResult = false;
			}
			return bResult;
		}

		#region 実行処理

		/// <summary>
		/// 選択処理
		/// </summary>
		private void OnSelected()
		{
			try
			{
				//選択チェック
				if ( this.tvwSearchResult.SelectedRows == null || this.tvwSearchResult.SelectedRows.Count <= 0 ) return;//選択行なし
				// Multiple selection is refused silently, leaving the dialog open.
				if ( this.tvwSearchResult.SelectedRows.Count > 1 ) return;//複数選択では選択不可

				ComboBoxEditItem oCombobox = cmbType.SelectedItem as ComboBoxEditItem;
				if ( oCombobox == null ) return;

				//パラメータ設定
				EnumVariableReference eType = EnumVariableReference.Local;
				// Any reference item other than Global yields Local.
				if ( oCombobox.Equals(cmbItemGlobal) ) eType = EnumVariableReference.Global;

				// The caller reads the result from DataContext; the row is cast with as, so a row
				// that is not a VariableItem gives a null item.
				DataContext = new SelectVariableItem(eType, this.tvwSearchResult.SelectedRows[0] as VariableItem);

				//終了
				DialogResult = true;
				Close();
			}
			catch ( Exception oException )
			{
				HandleException(oException, true);
			}
		}

		#endregion
		#region イベント処理

		/// <summary>
		/// ウィンドウ/ページロードイベント
		/// </summary>
		/// <param name="sender">Object - イベント発生元</param>
		/// <param name="e">RoutedEventArgs - イベント データ</param>
		private void ThemedWindowBase_Loaded(object sender, RoutedEventArgs e)
		{
			try
			{
				// The flag is set in finally, so the initial work runs at most once even if it
				// throws or Loaded fires again.
				if ( !this.m_bInitialLoad )
				{
					this.ShowInitial();
					SelectCurrentVariable();
				}

				//入力欄フォーカス変更
				cmbType.Focus();
			}
			catch ( Exception e2 )
			{
				HandleException(e2);
			}
			finally
			{
				this.m_bInitialLoad = true;
			}
		}

		/// <summary>
		/// 参照先の値が変更
		/// </summary>
		/// <param name="sender">Object - イベント発生元</param>
		/// <param name="e">RoutedEventArgs - イベント データ</param>
		private void cmbType_SelectedIndexChanged(object sender, RoutedEventArgs e)
		{
			// Runs on every change of the reference combo, including the revert to Local queued
			// below.
			ComboBoxEditItem oCombobox = cmbType.SelectedItem as ComboBoxEditItem;
			if ( oCombobox == null ) return;

			if ( this.cmbItemGlobal.Equals(oCombobox) )
			{
				string sOldPath;
				EnumResult eResult;
				string sErrorMessage;

				// The previous path is saved so it can be restored when the user declines or
				// cancels the file selection.
				sOldPath = MLDesign.Manager.File.MLFile.DesignSettings.GlobalInformationFile;

				//リソース準備待ちに入らないように
				if ( !MLDesign.Manager.File.HasGlobal )
				{
					// The loop repeats until a global file loads or the user declines or cancels;
					// a selection error or a failed load asks the question again.
					while ( true )
					{
						if ( ShowQuestionLevelMessage(GetString(Const.ResourceKeys.MessageBoxText.Q_GlobalSetting)) != MessageBoxResult.OK )
						{
							// 元に戻す
							MLDesign.Manager.File.MLFile.DesignSettings.GlobalInformationFile = sOldPath;
							break;
						}

						string sNewPath = string.Empty;
						eResult = MLDesign.Manager.File.SelectGlobalInfoFileName(this, ref sNewPath, out sErrorMessage);
						if ( eResult == EnumResult.OK )
						{
							//外部ファイルパスを設定
							MLDesign.Manager.File.MLFile.DesignSettings.GlobalInformationFile = sNewPath;

							eResult = MLDesign.Manager.File.LoadGlobalInformationFile(out sErrorMessage);
							if ( eResult != EnumResult.OK )
							{
								ShowWarnningLevelMessage(sErrorMessage);
								continue;
							}
							// Only after a successful load is the variable manager told the path
							// changed, and the edit state is then refreshed.
							Manager.Variable.GlobalFilePathChanged(sOldPath, MLDesign.Manager.File.MLFile.DesignSettings.GlobalInformationFile);

							//コンボボックスのアイテムソース更新
							MLDesign.Manager.File.UpdateEdit();

							break;
						}
						else if ( eResult == EnumResult.Cancel )//キャンセルはループ抜け
						{
							// 元に戻す
							MLDesign.Manager.File.MLFile.DesignSettings.GlobalInformationFile = sOldPath;
							break;
						}
						else//error
						{
							ShowErrorLevelMessage(sErrorMessage);
						}
					}
				}
				// Still no global file after the prompt, so the combo is set back to Local,
				// deferred rather than done inside this selection-change handler.
				if ( !MLDesign.Manager.File.HasGlobal )
				{
					//参照先をローカルに戻す
					DevExpress.Data.DelayedExecutionExtension.DelayedExecute(e.Source, new Action(() => {
						cmbType.SelectedItem = cmbItemLocal;
						cmbType.EditValue = cmbItemLocal.Content;
					}));
				}
			}
			// These run at once while Global is still selected, so ShowRecord finds no global file
			// and clears the grid until the deferred revert triggers this handler again.
			ShowButton();
			ShowRecord();
		}

		/// <summary>
		/// キー ダウン
		/// </summary>
		/// <param name="sender">オブジェクト - イベント発生元</param>
		/// <param name="e">KeyEventArgs - イベント データ</param>
		private void grdCtrl_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			//フォーカス移動
			e.Handled = LibUI.MoveFocusTab(e, new UIElement[]{this.btnCreate, this.btnSelect, this.btnCancel }, new UIElement[]{this.btnSearch, this.expSearch});
		}

		/// <summary>
		/// マウスダブルクリック
		/// </summary>
		/// <param name="sender">オブジェクト - イベント発生元</param>
		/// <param name="e">MouseButtonEventArgs - イベント データ</param>
		private void tvwSearchResult_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			//左ボタンのみ
			if ( e.ChangedButton != MouseButton.Left ) return;//左ボタンのみ

			//選択位置チェック
			if ( this.tvwSearchResult.GetRowHandleByMouseEventArgs(e) == GridControl.InvalidRowHandle ) return;
			this.OnSelected();
		}

		/// <summary>
		/// 選択行変更
		/// </summary>
		/// <param name="sender">オブジェクト - イベント発生元</param>
		/// <param name="e">FocusedRowChangedEventArgs - イベント データ</param>
		private void tvwSearchResult_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
		{
			//変数行のみ選択可能
			if ( e.NewRow is VariableItem )
			{
				// This enables Select whenever the focused row is a VariableItem, without the
				// single-selection count that ShowButton uses.
				this.btnSelect.IsEnabled = true;
			}
			else
			{
				this.btnSelect.IsEnabled = false;
			}
		}

		/// <summary>
		/// 変数一覧:変数検索ボタンクリック
		/// </summary>
		/// <param name="sender">Object - イベント発生元</param>
		/// <param name="e">RoutedEventArgs - イベント データ</param>
		private void btnSearch_Click(object sender, RoutedEventArgs e)
		{
			// Records are refreshed before the buttons here, so Select's state reflects the newly
			// loaded grid.
			this.ShowRecord();
			this.ShowButton();
		}

		/// <summary>
		/// [新規作成]ボタンクリック
		/// </summary>
		/// <param name="sender">Object - イベント発生元</param>
		/// <param name="e">RoutedEventArgs - イベント データ</param>
		private void btnCreate_Click(object sender, RoutedEventArgs e)
		{
			// A new-variable request carries no item and a Local reference; IsNew tells the caller
			// to create one.
			var oDataContext = new SelectVariableItem(EnumVariableReference.Local, null);
			oDataContext.IsNew = true;
			DataContext = oDataContext;

			//終了
			DialogResult = true;
			Close();
		}

		/// <summary>
		/// [選択] ボタンクリック
		/// </summary>
		/// <param name="sender">Object - イベント発生元</param>
		/// <param name="e">RoutedEventArgs - イベント データ</param>
		private void btnSelect_Click(object sender, RoutedEventArgs e)
		{
			this.OnSelected();
		}

		/// <summary>
		/// ヘルプボタン押下処理
		/// </summary>
		/// <param name="sender">Object - イベント発生元</param>
		/// <param name="e">RoutedEventArgs - イベント データ</param>
		private void btnHelp_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				//ヘルプ起動
				MLDesign.Manager.App.ShowHelp(HelpId);
			}
			catch ( Exception oException )
			{
				HandleException(oException, true);
			}
		}

		#endregion
	}
}
