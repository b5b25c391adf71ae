/*
 * Propagates input value changes to dependent items, manages a page's row list under a row cap,
 * sorts page rows by saved sort keys, and turns an input's raw value into its display text. Change
 * notification walks each item's notify targets and records in-progress targets on the shared
 * NotifyingInputValueItems stack, so cyclic dependencies stop instead of recursing forever. Row
 * insertion inserts at an index while the page holds fewer than 350000 rows; when full, it reuses
 * the first null slot, and it does nothing if there is none. Sorting applies saved keys from last
 * to first through SortExecute, which builds a new collection and moves a null add-row placeholder
 * to the end. Display-text conversion dispatches on the input's edit display type, and each edit
 * kind has a preset-values form and a page-row form that forward to shared overloads with the
 * unused half set to null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Preset.Data;

namespace TELRIVIA.MLV5.Common.Input
{
	/// <summary>
	/// 入力着色基底クラス
	/// </summary>
	public partial class ManagerBase : CommonManagerBase
	{
		#region メソッド
		/// <summary>
		/// 入力値の変更を値変更通知先へ通知します。
		/// </summary>
		/// <param name="PresetFieldSettings">プリセットの入力データ</param>
		/// <param name="PresetInputValues">プリセットの入力値</param>
		/// <param name="SourceInputItem">変更された入力項目</param>
		/// <param name="SourceRecordIndex">レコードのインデックス</param>
		/// <param name="IsNofityToView">画面へ通知するかどうか</param>
		public void NotifyInputValueChanging(Preset.Data.FieldSettings PresetFieldSettings, ArrayOfString PresetInputValues, Data.Input SourceInputItem, int SourceRecordIndex, Boolean IsNofityToView)
		{
			// Each notify target of the changed item is handled in turn; only the target info in
			// the dictionary value is used, not the integer key.
			foreach (KeyValuePair<Int32, InputData.NotifyingInfo> oNotifyingItem in SourceInputItem.InputValueNotifiedItems)
			{
				// A target whose ID and type are already on the stack is skipped. If A notifies B
				// and B notifies A, the chain stops after one pass around the cycle instead of
				// recursing without end.
				if (IsNotifyingInputValue(oNotifyingItem.Value))
				{
					continue;
				}
				try
				{
					// The target is pushed before any work and popped in the finally block. The
					// stack therefore holds only the current chain of nested calls, even when a
					// refresh throws.
					NotifyingInputValueItems.Push(oNotifyingItem.Value);
					Data.Input oSetTargetInputItem;
					// When the target ID names no known item, nothing is refreshed, but the push
					// and pop still happen.
					if (GetInputItem(oNotifyingItem.Value.TargetObjectID, out oSetTargetInputItem))
					{
						// The field information is looked up once here and serves whichever
						// refresh call the switch makes.
						FieldInformation oSetTargetInputItemFieldInformation = PresetFieldSettings.FieldInformations.GetFieldInformation(oSetTargetInputItem.ObjectID);
						switch (oNotifyingItem.Value.TargetType)
						{
							case EnumNotifyingTargetType.InputValue:
								// Only direct-table items with key conversion react to an
								// InputValue notice; other target items are left as they are.
								if (oSetTargetInputItem.IsDirectTable && oSetTargetInputItem.TableDisplaySettings.IsConverKey)
								{
									// The target's converted value is recomputed first, so the
									// recursive call below passes the new value on to the target's
									// own dependents.
									SetDirectTableConvertedValue(PresetFieldSettings, PresetInputValues, oSetTargetInputItem, true);
									// The recursion passes the original row index and view flag
									// down the chain, so every level refreshes the same record.
									NotifyInputValueChanging(PresetFieldSettings, PresetInputValues, oSetTargetInputItem, SourceRecordIndex, IsNofityToView);
									if (IsNofityToView)
									{
										Manager.Preset.RefreshInputField(SourceRecordIndex, oSetTargetInputItemFieldInformation, oSetTargetInputItem);
									}
								}
								break;
							// EditDisplay targets have no value of their own to recompute. They
							// are only redrawn, and only when the view is to be notified.
							case EnumNotifyingTargetType.EditDisplay:
								if (IsNofityToView)
								{
									Manager.Preset.RefreshInputEditField(SourceRecordIndex, oSetTargetInputItemFieldInformation, oSetTargetInputItem);
								}
								break;
						}
					}
				}
				finally
				{
					NotifyingInputValueItems.Pop();
				}
			}
		}

		/// <summary>
		/// 指定した値変更通知先へ通知中かどうかを判定します。
		/// </summary>
		/// <param name="TargetObjectID">通知ノードID</param>
		/// <param name="TargetType">通知方法</param>
		public Boolean IsNotifyingInputValue(String TargetObjectID, EnumNotifyingTargetType TargetType)
		{
			// Wraps the pair in a NotifyingInfo so both overloads share one matching rule.
			return IsNotifyingInputValue(new InputData.NotifyingInfo(TargetObjectID, TargetType));
		}

		/// <summary>
		/// 指定した値変更通知先へ通知中かどうかを判定します。
		/// </summary>
		/// <param name="TargetInfo">通知先情報</param>
		public Boolean IsNotifyingInputValue(InputData.NotifyingInfo TargetInfo)
		{
			// A missing or empty stack means no notification is running, so no target can be in
			// progress.
			if (NotifyingInputValueItems == null)
			{
				return false;
			}
			if (NotifyingInputValueItems.Count < 1)
			{
				return false;
			}
			// A match needs both the target ID and the notify type to be equal. The same ID with
			// another type counts as not in progress.
			IEnumerable<InputData.NotifyingInfo> GetDatas = from oItem in NotifyingInputValueItems where oItem.TargetObjectID == TargetInfo.TargetObjectID && oItem.TargetType == TargetInfo.TargetType select oItem;
			if (GetDatas == null || GetDatas.Count() < 1)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// ページ情報にレコードの初期値を設定する。
		/// </summary>
		/// <param name="Page">ページ情報</param>
		/// <param name="FieldInfos">入力項目</param>
		/// <param name="nInsertRowIndex">レコードのインデックス</param>
		public void AddInitialRowValueItem(InputData.PageInfo Page, SortedList<String, InputData.FieldInfo> FieldInfos, Int32 nInsertRowIndex)
		{
			// Only fields flagged as row fields size the new row item. For example, four field
			// infos of which three have IsRow give a row item created with count 3.
			var RowFieldInfos = from oItem in FieldInfos where oItem.Value.IsRow select oItem;
			Int32 nRowFieldCount = RowFieldInfos == null ? 0 : RowFieldInfos.Count();

			// 350000 is the row cap per page. Below it, the new row is inserted at nInsertRowIndex
			// and later rows shift down.
			if (Page.RowValues.Count < 350000)
			{
				Page.RowValues.Insert(nInsertRowIndex, InputData.RowValueItem.CreateRowValueItem(nRowFieldCount));
			}
			else if (Page.RowValues.Contains(null))
			{
				// At the cap, the first null entry is overwritten in place and nInsertRowIndex is
				// ignored. A full page with no null entry gets no row and no error.
				Int32 nNullIdx = Page.RowValues.IndexOf(null);
				Page.RowValues[nNullIdx] = InputData.RowValueItem.CreateRowValueItem(nRowFieldCount);
			}
		}

		/// <summary>
		/// ページ情報にレコードの初期値を設定する。
		/// </summary>
		/// <param name="Page">ページ情報</param>
		/// <param name="nInsertRowIndex">レコードのインデックス</param>
		/// <param name="nRowFieldCount">フィールド数</param>
		public void AddInitialRowValueItem(InputData.PageInfo Page, Int32 nInsertRowIndex, Int32 nRowFieldCount)
		{
			// A negative field count is rejected before the list is touched. Otherwise this
			// overload follows the same cap and null-slot rule as the one above.
			if (nRowFieldCount < 0)
			{
				throw new ArgumentOutOfRangeException("nRowFieldCount");
			}
			if (Page.RowValues.Count < 350000)
			{
				Page.RowValues.Insert(nInsertRowIndex, InputData.RowValueItem.CreateRowValueItem(nRowFieldCount));
			}
			else if (Page.RowValues.Contains(null))
			{
				Int32 nNullIdx = Page.RowValues.IndexOf(null);
				Page.RowValues[nNullIdx] = InputData.RowValueItem.CreateRowValueItem(nRowFieldCount);
			}
		}

		/// <summary>
		/// ページ情報にレコードの初期値を挿入できるかを判定する。
		/// </summary>
		/// <param name="Page">ページ情報</param>
		/// <returns>戻り値</returns>
		public Boolean CanAddInitialRowValueItem(InputData.PageInfo Page)
		{
			// Mirrors the two branches of AddInitialRowValueItem, so true means a call to it will
			// add or fill a row.
			if (Page.RowValues.Count < 350000)
			{
				return true;
			}
			else if (Page.RowValues.Contains(null))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// ページ情報に行の初期値を設定する。
		/// </summary>
		/// <param name="oPageInfo">ページ情報</param>
		/// <param name="nRowInputItemsCount">入力項目の数</param>
		/// <param name="nRowIndex">行のインデックス</param>
		/// <returns>行数が上限に達している場合 false</returns>
		public bool AddEmptyRowToRowValues(InputData.PageInfo oPageInfo, Int32 nRowInputItemsCount, Int32 nRowIndex)
		{
			if (oPageInfo == null)
			{
				throw new ArgumentNullException("oPageInfo");
			}
			if (nRowInputItemsCount < 0)
			{
				throw new ArgumentOutOfRangeException("nRowInputItemsCount");
			}
			if (nRowIndex < 0)
			{
				throw new ArgumentOutOfRangeException("nRowIndex");
			}
			// A page at the cap returns false here even if it holds a null slot, so this method
			// does not reach the slot-reuse path.
			if (oPageInfo.RowValues.Count >= 350000)
			{
				return false;
			}
			// The count is below the cap at this point, so the check passes and the row is
			// inserted at nRowIndex. An nRowIndex greater than the row count makes the insert
			// throw.
			if (CanAddInitialRowValueItem(oPageInfo))
			{
				AddInitialRowValueItem(oPageInfo, nRowIndex, nRowInputItemsCount);
			}
			return true;
		}

		/// <summary>
		/// 前回設定したソート順の順番に並び替える。
		/// </summary>
		/// <param name="oSortItems">ソート設定</param>
		/// <param name="oFieldInfos">ページ情報の入力項目情報</param>
		/// <param name="oPageInfo">ページ情報</param>
		/// <returns>処理状況</returns>
		public bool SortExecuteLoadData(ArrayOfSortItem oSortItems, SortedList<String, InputData.FieldInfo> oFieldInfos, ref InputData.PageInfo oPageInfo)
		{
			// No saved keys means there is nothing to sort, and the page is left untouched.
			if (oSortItems == null || oSortItems.Count == 0)
			{
				return false;
			}
			// Keys are applied from last to first. Because LINQ OrderBy is stable, each later pass
			// keeps ties in the order of the earlier one, so the first key ends up primary. For
			// keys [A ascending, B descending], rows are sorted by B, then by A, and rows with
			// equal A stay in B-descending order.
			foreach (SortItem oSortItem in oSortItems.Reverse())
			{
				// Null entries and keys without an object ID are skipped rather than ending the
				// loop.
				if (oSortItem == null || String.IsNullOrEmpty(oSortItem.ObjectID))
				{
					continue;
				}
				Int32 nSortIdx;
				try
				{
					// First throws when no field info has this key. The catch turns that, or any
					// other failure in the lookup, into skipping this key.
					nSortIdx = oFieldInfos.Where(oFieldInfo => oFieldInfo.Key == oSortItem.ObjectID).Select(oFieldInfo => oFieldInfo.Value.FieldIndex).First();
				}
				catch
				{
					continue;
				}
				Boolean bStuts;
				ObservableCollection<InputData.RowValueItem> oRowValues = oPageInfo.RowValues;
				if (nSortIdx == 0)								// ソートキーがIDの場合は数値型にする。
				{
					// The key is cloned before its type is forced to numeric, so the caller's sort
					// setting keeps its own data type.
					SortItem oSortItemID = oSortItem.Clone() as SortItem;
					oSortItemID.DataType = EnumCaptureDataType.Numeric;
					bStuts = SortExecute(oSortItemID, nSortIdx, ref oRowValues);
				}
				else
				{
					bStuts = SortExecute(oSortItem, nSortIdx, ref oRowValues);
				}
				// The page's row reference is replaced only when the pass succeeds; a failed pass
				// moves on to the next key.
				if(bStuts)
				{
					oPageInfo.RowValues = oRowValues;
				}
			}
			// True only means that keys were present; it does not tell whether any key was
			// actually applied.
			return true;
		}

		/// <summary>
		/// ソート順に並び替える
		/// </summary>
		/// <param name="oSortItem">ソート項目</param>
		/// <param name="nSortIdx">ソート項目のインデックス</param>
		/// <param name="oRowValues">ページ情報</param>
		/// <returns>処理状況</returns>
		public bool SortExecute(SortItem oSortItem, Int32 nSortIdx, ref ObservableCollection<InputData.RowValueItem> oRowValues)
		{
			// 引数、値チェック
			if (oSortItem == null || oRowValues == null || (oRowValues.Count == 1 && oRowValues[0] == null) || oRowValues.Count == 0)
			{
				// A lone null row is treated like an empty list, since it leaves no data rows to
				// sort.
				return false;
			}
			// The column index is checked against the first row's value count, so every row is
			// expected to have the same number of values.
			if (nSortIdx < 0 || nSortIdx > oRowValues[0].Values.Count - 1)
			{
				return false;
			}
			// データ追加行の有無
			Boolean bDataAddRow = oRowValues.Remove(null);
			// ソート状態初期化
			ObservableCollection<InputData.RowValueItem> resultRowValues = null;
			// Numeric sorting splits rows by whether the column parses as an int. Values that fail
			// fall into the text group: for example 'abc', an empty or null value, or
			// '9999999999', which overflows Int32.
			if (oSortItem.DataType == EnumCaptureDataType.Numeric)
			{
				// 選択したソート項目が数値の時は数値のみで並び替え
				IEnumerable<InputData.RowValueItem> oNumericRowValues = oRowValues.Where(oRowValueItem => {int nValue; return int.TryParse(oRowValueItem.Values[nSortIdx], out nValue);});
				// 選択したソート項目が数値ではない時は数値以外で並び替え
				IEnumerable<InputData.RowValueItem> oStringRowValues = oRowValues.Where(oRowValueItem => {int nValue; return !int.TryParse(oRowValueItem.Values[nSortIdx], out nValue);});
				// The two groups are sorted separately and then concatenated. The Where queries
				// run lazily, each against the row list after the null row was removed.
				IOrderedEnumerable<InputData.RowValueItem> oFirstRowValues; 
				IOrderedEnumerable<InputData.RowValueItem> oSecondRowValues; 
				// Descending reverses ascending exactly. For values 10, 2, b and a, ascending
				// gives 2, 10, a, b and descending gives b, a, 10, 2.
				if (oSortItem.SortOrderType == EnumSortOrderInput.Ascending)
				{
					// 昇順は数値、文字列の順
					oFirstRowValues = oNumericRowValues.OrderBy(oRowValueItem => int.Parse(oRowValueItem.Values[nSortIdx]));
					// Text values use the default string comparer, which compares by the current
					// culture rather than ordinally.
					oSecondRowValues = oStringRowValues.OrderBy(oRowValueItem => oRowValueItem.Values[nSortIdx]);
				}
				else if (oSortItem.SortOrderType == EnumSortOrderInput.Descending)
				{
					// 降順は文字列、数値の順
					oFirstRowValues = oStringRowValues.OrderByDescending(oRowValueItem => oRowValueItem.Values[nSortIdx]);
					oSecondRowValues = oNumericRowValues.OrderByDescending(oRowValueItem => int.Parse(oRowValueItem.Values[nSortIdx]));
				}
				else
				{
					// An order type that is neither ascending nor descending fails, and the
					// caller's reference is not reassigned.
					return false;
				}
				// The sorted rows go into a new collection, so the caller's collection instance is
				// not reordered in place; the caller gets the result only through the ref
				// parameter.
				resultRowValues = new ObservableCollection<InputData.RowValueItem>(oFirstRowValues);
				foreach (InputData.RowValueItem oRowValueItem in oSecondRowValues)
				{
					resultRowValues.Add(oRowValueItem);
				}
			}
			else
			{
				IOrderedEnumerable<InputData.RowValueItem> oOrderByString;
				// 選択したソート項目が文字列の時は文字列で並び替え
				if (oSortItem.SortOrderType == EnumSortOrderInput.Ascending)
				{
					// Without numeric handling, numbers compare as text, so '10' sorts before '9'
					// in ascending order.
					oOrderByString = oRowValues.OrderBy(oRowValueItem => oRowValueItem.Values[nSortIdx]);
				}
				else if (oSortItem.SortOrderType == EnumSortOrderInput.Descending)
				{
					oOrderByString = oRowValues.OrderByDescending(oRowValueItem => oRowValueItem.Values[nSortIdx]);
				}
				else
				{
					return false;
				}
				resultRowValues = new ObservableCollection<InputData.RowValueItem>(oOrderByString);
			}
			// The removed null add-row is appended last, so after any sort it sits at the end of
			// the list whatever its earlier position.
			if (bDataAddRow)
			{
				resultRowValues.Add(null);
			}
			oRowValues = resultRowValues;
			return true;
		}

		/// <summary>
		/// 編集内容に該当する表示用のテキストに変換する。
		/// </summary>
		/// <param name="oMLEdit">自動編集クラスのインスタンス</param>
		/// <param name="sTarget">編集対象となる文字列（プリセットファイルに入力された値が想定される）</param>
		/// <param name="oInput">プリセットに入力された項目の入力内容</param>
		/// <param name="sLayoutPath">レイアウトパス</param>
		/// <param name="oLayoutFile">レイアウトファイル</param>
		/// <param name="oGlobalFile">Globalファイル</param>
		/// <param name="oPresetFieldSettings">プリセットの入力データ</param>
		/// <param name="oPresetInputValues">プリセットの入力値</param>
		/// <param name="dtBaseDate">基準日</param>
		/// <returns>編集結果文字列</returns>
		public string GetEditDisplayText(MLEdit oMLEdit, string sTarget, Data.Input oInput, String sLayoutPath, MLFile oLayoutFile, MLFile oGlobalFile, Preset.Data.FieldSettings oPresetFieldSettings, ArrayOfString oPresetInputValues, DateTime dtBaseDate)
		{
			// 引数、値チェック
			if (oLayoutFile == null || oInput == null || oInput.EditDisplayType == EnumEditDisplayType.None)
			{
				// With no layout, no input or no edit display, the raw value is shown unchanged.
				return sTarget;
			}
			// Any path that leaves the switch without returning, such as an edit type with no
			// handler, returns this empty string rather than the raw value.
			String sEditDisplayText = String.Empty;
			switch (oInput.EditDisplayType)
			{
				case EnumEditDisplayType.EditDisplay: //Input.Data.EnumEditDisplayType.EditDisplay 編集表示
					switch (oInput.EditDisplaySettings.EditType)
					{
						case EnumEditType.Price:
							if (oInput.EditDisplaySettings.EditTypeSettings is Data.PriceSettings)
							{
								Data.PriceSettings oPriceSettings = oInput.EditDisplaySettings.EditTypeSettings as Data.PriceSettings;
								// When a tax-rate variable is referenced, the rate comes from
								// another input item's current value instead of the fixed
								// settings.
								if (oPriceSettings.TaxEditSettings.TaxVariableReference != null
									&& oPriceSettings.TaxEditSettings.TaxVariableSelectionNumber != null)
								{
									String sInputValue = String.Empty;
									List<Data.Input> oInputItems = oLayoutFile.InputSettings.InputObjects.GetInputItems(EnumGetInputItemsMask.All);
									// The tax item is the first layout input whose variable number
									// and variable reference both match the price settings.
									Data.Input oTaxInput = oInputItems
										.Where(o => o.VariableNumber.Number == oPriceSettings.TaxEditSettings.TaxVariableSelectionNumber.Number && o.VariableReference == oPriceSettings.TaxEditSettings.TaxVariableReference.Value)
										.FirstOrDefault();
									if (oPresetFieldSettings != null && oTaxInput != null)
									{
										sInputValue = oPresetInputValues[oPresetFieldSettings.FieldInformations.GetInputValueIndex(oTaxInput.ObjectID)];
									}
									else
									{
										// Without preset settings or a matching tax item, the
										// price is not shown and an empty string is returned.
										return String.Empty;
									}
									Decimal decTaxRate = 0;
									// An unparsable rate leaves decTaxRate at 0, because TryParse
									// sets its out value to zero on failure. For example, an input
									// of '8' gives 8 and an input of 'x' gives 0.
									Decimal.TryParse(sInputValue, out decTaxRate);
									return GetPriceEditDisplayText(oMLEdit, sTarget, oInput, decTaxRate);
								}
							}
							// Prices without a referenced tax variable go through the same
							// pipeline with no user rate.
							return GetPriceEditDisplayText(oMLEdit, sTarget, oInput);
						case EnumEditType.CheckDigit:
							return GetChkeckDigitEditDisplayText(oMLEdit, sTarget, oInput, oLayoutFile, oPresetFieldSettings, oPresetInputValues);
						case EnumEditType.Date:
							return GetDateEditDisplayText(oMLEdit, sTarget, oInput, oLayoutFile, oGlobalFile, oPresetFieldSettings, oPresetInputValues, dtBaseDate);
						case EnumEditType.Expression:
							return GetExpressionEditDisplayText(oMLEdit, sTarget, oInput, oLayoutFile, oPresetFieldSettings, oPresetInputValues);
						case EnumEditType.PriceRound:
							return GetPriceRoundEditDisplayText(oMLEdit, sTarget, oInput);
						default:
							break;
					}
					break;
				case EnumEditDisplayType.PrintNumber: //EnumEditDisplayType.PrintNumber 出力数取込
					return GetPrintNumberExpressionEditDisplayText(oMLEdit, sTarget, oInput, oLayoutFile, oPresetFieldSettings, oPresetInputValues);
				case EnumEditDisplayType.TableDisplay: //EnumEditDisplayType.TableDisplay テーブル表示
					// The table conversion's return value is not checked; the text it wrote to its
					// out parameter is returned either way.
					GetTableConvertText(oMLEdit, sTarget, oInput, sLayoutPath, oLayoutFile, oPresetFieldSettings, oPresetInputValues, true, out sEditDisplayText);
					return sEditDisplayText;
			}
			return sEditDisplayText;
		}

		/// <summary>
		/// 編集内容に該当する表示用のテキストに変換する。
		/// </summary>
		/// <param name="oMLEdit">自動編集クラスのインスタンス</param>
		/// <param name="sTarget">編集対象となる文字列（プリセットファイルに入力された値が想定される）</param>
		/// <param name="oInput">プリセットに入力された項目の入力内容</param>
		/// <param name="sLayoutPath">レイアウトパス</param>
		/// <param name="oLayoutFile">レイアウトファイル</param>
		/// <param name="oGlobalFile">Globalファイル</param>
		/// <param name="oFieldInfos">ページ情報の入力項目情報</param>
		/// <param name="oPageInfo">ページ情報</param>
		/// <param name="nRowIndex">プリセットの入力内容が格納されている表行数</param>
		/// <param name="dtBaseDate">基準日</param>
		/// <returns>編集結果文字列</returns>
		public String GetEditDisplayText(MLEdit oMLEdit, String sTarget, Data.Input oInput, String sLayoutPath, MLFile oLayoutFile, MLFile oGlobalFile, SortedList<String, InputData.FieldInfo> oFieldInfos, InputData.PageInfo oPageInfo, Int32 nRowIndex, DateTime dtBaseDate)
		{
			// 引数、値チェック
			if (oLayoutFile == null || oInput == null || oInput.EditDisplayType == EnumEditDisplayType.None)
			{
				// Same dispatch as the preset overload, but input values are read from a page row
				// instead of the preset value array.
				return sTarget;
			}
			String sEditDisplayText = String.Empty;
			switch (oInput.EditDisplayType)
			{
				case EnumEditDisplayType.EditDisplay: //Input.Data.EnumEditDisplayType.EditDisplay 編集表示
					switch (oInput.EditDisplaySettings.EditType)
					{
						case EnumEditType.Price:
							if (oInput.EditDisplaySettings.EditTypeSettings is Data.PriceSettings)
							{
								Data.PriceSettings oPriceSettings = oInput.EditDisplaySettings.EditTypeSettings as Data.PriceSettings;
								if (oPriceSettings.TaxEditSettings.TaxVariableReference != null
									&& oPriceSettings.TaxEditSettings.TaxVariableSelectionNumber != null)
								{
									String sInputValue = String.Empty;
									Data.Input oTaxInput = oLayoutFile.InputSettings.InputObjects.GetInputItems(EnumGetInputItemsMask.All)
										.Where(o => o.VariableNumber.Number == oPriceSettings.TaxEditSettings.TaxVariableSelectionNumber.Number && o.VariableReference == oPriceSettings.TaxEditSettings.TaxVariableReference.Value)
										.FirstOrDefault();
									if (oFieldInfos != null && oTaxInput != null)
									{
										// The tax rate is read from the tax item's value in row
										// nRowIndex of the page, so each row can use its own rate.
										sInputValue = GetInputValue(oTaxInput, oFieldInfos, oPageInfo, nRowIndex);
									}
									else
									{
										// Without field infos or a matching tax item, the display
										// text is empty.
										return String.Empty;
									}
									Decimal decTaxRate = 0;
									Decimal.TryParse(sInputValue, out decTaxRate);
									return GetPriceEditDisplayText(oMLEdit, sTarget, oInput, decTaxRate);
								}
							}
							return GetPriceEditDisplayText(oMLEdit, sTarget, oInput);
						case EnumEditType.CheckDigit:
							return GetChkeckDigitEditDisplayText(oMLEdit, sTarget, oInput, oLayoutFile, oFieldInfos, oPageInfo, nRowIndex);
						case EnumEditType.Date:
							return GetDateEditDisplayText(oMLEdit, sTarget, oInput, oLayoutFile, oGlobalFile, oFieldInfos, oPageInfo, nRowIndex, dtBaseDate);
						case EnumEditType.Expression:
							return GetExpressionEditDisplayText(oMLEdit, sTarget, oInput, oLayoutFile, oFieldInfos, oPageInfo, nRowIndex);
						case EnumEditType.PriceRound:
							return GetPriceRoundEditDisplayText(oMLEdit, sTarget, oInput);
						default:
							break;
					}
					break;
				case EnumEditDisplayType.PrintNumber: //EnumEditDisplayType.PrintNumber 出力数取込
					return GetPrintNumberExpressionEditDisplayText(oMLEdit, sTarget, oInput, oLayoutFile, oFieldInfos, oPageInfo, nRowIndex);
				case EnumEditDisplayType.TableDisplay: //EnumEditDisplayType.TableDisplay テーブル表示
					GetTableConvertText(oMLEdit, sTarget, oInput, sLayoutPath, oLayoutFile, oFieldInfos, oPageInfo, nRowIndex, true, out sEditDisplayText);
					return sEditDisplayText;
			}
			return sEditDisplayText;
		}

		/// <summary>
		/// 編集内容が価格編集の場合、表示用のテキストに変換する。
		/// </summary>
		/// <param name="oMLEdit">自動編集クラスのインスタンス</param>
		/// <param name="sTarget">対象データ文字列</param>
		/// <param name="oInput">プリセットに入力された項目の入力内容</param>
		/// <param name="nUserTaxRate">指定した入力項目の入力値</param>
		/// <returns>編集結果文字列</returns>
		public String GetPriceEditDisplayText(MLEdit oMLEdit, String sTarget, Data.Input oInput, decimal? nUserTaxRate = null)
		{
			String sResult = String.Empty;
			// Without an editor or input item there is nothing to format, so the raw value is
			// returned.
			if (oMLEdit == null || oInput == null)
			{
				return sTarget;
			}
			// Edit settings of any other type yield an empty string, not the raw value.
			PriceSettings oSettings = oInput.EditDisplaySettings.EditTypeSettings as PriceSettings;
			if (oSettings == null)
			{
				return String.Empty;
			}
			//「①可変長」処理
			sResult = oMLEdit.GetLengthString(sTarget, oInput.VariableLength);
			//「②0→スペース」処理
			if (oSettings.SpaceFilling == true)
			{
				String sExecResult;
				// Each step feeds its result into the next, and a step that reports failure makes
				// the whole result empty, so later steps never work on a partial value.
				if (oMLEdit.ZeroToSpace(sResult, out sExecResult) == false)
				{
					return String.Empty;
				}
				sResult = sExecResult;
			}
			//「③税抜き→税込み（ｲﾝﾎﾞｲｽ）」処理
			if (oSettings.TaxEditSettings.IsEnabled == true)
			{
				String sExecResult;
				// A null rate is passed as 0 because of the ?? default. A rate found by
				// GetEditDisplayText arrives here unchanged.
				if (oMLEdit.GetTaxString(sResult, oSettings.TaxEditSettings, out sExecResult, nUserTaxRate ?? default) == false)
				{
					return String.Empty;
				}
				sResult = sExecResult;
			}
			//「④カンマ編集」処理
			Boolean bIsHalfComma = false;
			if (oSettings.CommaEdit != EnumCommaEdit.None)
			{
				String sExecResult;
				// The comma step records whether a half-width comma was used. The currency step
				// below receives that flag, so it must run after this one.
				if (oMLEdit.SupplyStringComma(sResult, (oSettings.CommaEdit == EnumCommaEdit.Half) ? true : false, out sExecResult, out bIsHalfComma) == false)
				{
					return String.Empty;
				}
				sResult = sExecResult;
			}
			//「⑤通貨処理」処理
			if (oSettings.PriceSymbolSettings.IsEnabled == true)
			{
				String sExecResult;
				if (oMLEdit.SupplyStringPriceSymbol(bIsHalfComma, sResult, oSettings.PriceSymbolSettings.PriceSymbol, oSettings.PriceSymbolSettings.IsZeroToEmpty, out sExecResult) == false)
				{
					return String.Empty;
				}
				sResult = sExecResult;
			}
			//「⑦左寄せ処理」処理
			if (oSettings.Alignment != EnumAlignmentEdit.Right)
			{
				String sExecResult;
				// Right alignment skips this step entirely. Any other alignment is first converted
				// to the editor's own alignment value and then applied.
				if (oMLEdit.JustifyString(sResult, oMLEdit.ConvertAlignment(oSettings.Alignment), out sExecResult) == false)
				{
					return String.Empty;
				}
				sResult = sExecResult;
			}
			//「⑧スペース→０処理」処理
			if (oSettings.ZeroFilling == true)
			{
				String sExecResult;
				// Filling spaces with zeros runs last, so it acts on the string as aligned above.
				if (oMLEdit.SpaceToZero(sResult, out sExecResult) == false)
				{
					return String.Empty;
				}
				sResult = sExecResult;
			}
			// 結果を返却
			return sResult;
		}

		/// <summary>
		/// 編集内容がチェックデジット計算の場合、表示用のテキストに変換する。
		/// </summary>
		/// <param name="oMLEdit">自動編集クラスのインスタンス</param>
		/// <param name="sTarget">対象データ文字列</param>
		/// <param name="oInput">プリセットに入力された項目の入力内容</param>
		/// <param name="oLayoutFile">レイアウトファイル</param>
		/// <param name="oPresetFieldSettings">プリセットの入力データ</param>
		/// <param name="oPresetInputValues">プリセットの入力値</param>
		/// <returns>編集結果文字列</returns>
		public string GetChkeckDigitEditDisplayText(MLEdit oMLEdit, string sTarget, Data.Input oInput, MLFile oLayoutFile, Preset.Data.FieldSettings oPresetFieldSettings, ArrayOfString oPresetInputValues)
		{
			// Forwards to the shared overload with null field infos, a null page and row 0, so
			// only the preset data is supplied.
			return GetChkeckDigitEditDisplayText(oMLEdit, sTarget, oInput, oLayoutFile, null, null, 0, oPresetFieldSettings, oPresetInputValues);
		}

		/// <summary>
		/// 編集内容がチェックデジット計算の場合、表示用のテキストに変換する。
		/// </summary>
		/// <param name="oMLEdit">自動編集クラスのインスタンス</param>
		/// <param name="sTarget">対象データ文字列</param>
		/// <param name="oInput">プリセットに入力された項目の入力内容</param>
		/// <param name="oLayoutFile">レイアウトファイル</param>
		/// <param name="oFieldInfos">ページ情報の入力項目情報</param>
		/// <param name="oPageInfo">ページ情報</param>
		/// <param name="nRowIndex">プリセットの入力内容が格納されている表行数</param>
		/// <returns>編集結果文字列</returns>
		public String GetChkeckDigitEditDisplayText(MLEdit oMLEdit, String sTarget, Data.Input oInput, MLFile oLayoutFile, SortedList<String, InputData.FieldInfo> oFieldInfos, InputData.PageInfo oPageInfo, Int32 nRowIndex)
		{
			// Forwards with the preset settings and values set to null, so the shared overload
			// gets only page-row data.
			return GetChkeckDigitEditDisplayText(oMLEdit, sTarget, oInput, oLayoutFile, oFieldInfos, oPageInfo, nRowIndex, null, null);
		}

		/// <summary>
		/// 編集内容が日付編集の場合、表示用のテキストに変換する。
		/// </summary>
		/// <param name="oMLEdit">自動編集クラスのインスタンス</param>
		/// <param name="sTarget">対象データ文字列</param>
		/// <param name="oInput">プリセットに入力された項目の入力内容</param>
		/// <param name="oLayoutFile">レイアウトファイル</param>
		/// <param name="oGlobalFile">グローバルファイル</param>
		/// <param name="oPresetFieldSettings">プリセットの入力データ</param>
		/// <param name="oPresetInputValues">プリセットの入力値</param>
		/// <param name="dtBaseDate">基準日</param>
		/// <returns>編集結果文字列</returns>
		public string GetDateEditDisplayText(MLEdit oMLEdit, string sTarget, Data.Input oInput, MLFile oLayoutFile, MLFile oGlobalFile, Preset.Data.FieldSettings oPresetFieldSettings, ArrayOfString oPresetInputValues, DateTime dtBaseDate)
		{
			// Supplies only the preset data, passing null page arguments and row 0 to the shared
			// date overload.
			return GetDateEditDisplayText(oMLEdit, sTarget, oInput, oLayoutFile, oGlobalFile, null, null, 0, oPresetFieldSettings, oPresetInputValues, dtBaseDate);
		}

		/// <summary>
		/// 編集内容が日付編集の場合、表示用のテキストに変換する。
		/// </summary>
		/// <param name="oMLEdit">自動編集クラスのインスタンス</param>
		/// <param name="sTarget">対象データ文字列</param>
		/// <param name="oInput">プリセットに入力された項目の入力内容</param>
		/// <param name="oLayoutFile">レイアウトファイル</param>
		/// <param name="oGlobalFile">グローバルファイル</param>
		/// <param name="oFieldInfos">ページ情報の入力項目情報</param>
		/// <param name="oPageInfo">ページ情報</param>
		/// <param name="nRowIndex">プリセットの入力内容が格納されている表行数</param>
		/// <param name="dtBaseDate">基準日</param>
		/// <returns>編集結果文字列</returns>
		public String GetDateEditDisplayText(MLEdit oMLEdit, String sTarget, Data.Input oInput, MLFile oLayoutFile, MLFile oGlobalFile, SortedList<String, InputData.FieldInfo> oFieldInfos, InputData.PageInfo oPageInfo, Int32 nRowIndex, DateTime dtBaseDate)
		{
			// Supplies only the page-row data, passing null for the preset settings and values.
			return GetDateEditDisplayText(oMLEdit, sTarget, oInput, oLayoutFile, oGlobalFile, oFieldInfos, oPageInfo, nRowIndex, null, null, dtBaseDate);
		}

		/// <summary>
		/// 編集内容が式編集の場合、表示用のテキストに変換する。
		/// </summary>
		/// <param name="oMLEdit">自動編集クラスのインスタンス</param>
		/// <param name="sTarget">対象データ文字列</param>
		/// <param name="oInput">プリセットに入力された項目の入力内容</param>
		/// <param name="oLayoutFile">レイアウトファイル</param>
		/// <param name="oPresetFieldSettings">プリセットの入力データ</param>
		/// <param name="oPresetInputValues">プリセットの入力値</param>
		/// <returns>編集結果文字列</returns>
		public String GetExpressionEditDisplayText(MLEdit oMLEdit, String sTarget, Data.Input oInput, MLFile oLayoutFile, Preset.Data.FieldSettings oPresetFieldSettings, ArrayOfString oPresetInputValues)
		{
			// Supplies only the preset data to the shared expression overload, with null page
			// arguments and row 0.
			return GetExpressionEditDisplayText(oMLEdit, sTarget, oInput, oLayoutFile, null, null, 0, oPresetFieldSettings, oPresetInputValues);
		}

		/// <summary>
		/// 編集内容が式編集の場合、表示用のテキストに変換する。
		/// </summary>
		/// <param name="oMLEdit">自動編集クラスのインスタンス</param>
		/// <param name="sTarget">対象データ文字列</param>
		/// <param name="oInput">プリセットに入力された項目の入力内容</param>
		/// <param name="oLayoutFile">レイアウトファイル</param>
		/// <param name="oFieldInfos">ページ情報の入力項目情報</param>
		/// <param name="oPageInfo">ページ情報</param>
		/// <param name="nRowIndex">プリセットの入力内容が格納されている表行数</param>
		/// <returns>編集結果文字列</returns>
		public String GetExpressionEditDisplayText(MLEdit oMLEdit, String sTarget, Data.Input oInput, MLFile oLayoutFile, SortedList<String, InputData.FieldInfo> oFieldInfos, InputData.PageInfo oPageInfo, Int32 nRowIndex)
		{
			// Supplies only the page-row data to the shared expression overload, with null preset
			// arguments.
			return GetExpressionEditDisplayText(oMLEdit, sTarget, oInput, oLayoutFile, oFieldInfos, oPageInfo, nRowIndex, null, null);
		}
		#endregion
	}
}
