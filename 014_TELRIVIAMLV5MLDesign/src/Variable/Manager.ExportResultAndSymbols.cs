/*
 * Rewrites the variable references in exported variable settings and prepares variables for the AI
 * symbol, JAN/EAN and RFID wizards. SetExportResult goes through each exported variable. By type
 * and settings, it replaces the variable numbers in its Global item with the numbers that
 * ExportVariableInfos.GetGlobalNumber maps them to. It then applies shared edits that move tax and
 * table references onto the global side. The three name helpers give template items unique
 * variable names, checked against the names in m_oVariables and against names already assigned in
 * the same loop. CreateSymbolVariable builds the input, symbol and nested AI variables and runs
 * every length, count and AI-configuration check before adding anything to m_oVariables; it then
 * registers them, records a single undo buffer item and advances the file's LastVariableNumber.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Table;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.MLDesign.Design;
using ManagerBase = TELRIVIA.MLV5.Common.Variable.ManagerBase;

namespace TELRIVIA.MLV5.MLDesign.Variable
{
	/// <summary>データソース/変数設定の管理クラス</summary>
	public partial class Manager : ManagerBase
	{
		/// <summary>エクスポート結果の設定</summary>
		public void SetExportResult(ExportInformation oExportInfo)
		{
			//--------------------
			// 入力系
			//--------------------
			foreach (var oExportVariableInfo in oExportInfo.ExportVariableInfos) {
				// Only the Global item is edited. Most source numbers are read from the Local
				// item, but judge items, expression and condition operators, check-digit items and
				// all RFID numbers are read from the Global item and overwritten in place. Each
				// assigned number is a Clone() of the mapped number.
				switch (oExportVariableInfo.Global.Type) {
					case EnumVariableType.Input: // 入力
					{
						// Keyboard and barcode input carry no variable reference; only the graphic
						// case changes anything.
						switch (oExportVariableInfo.Global.InputSettings.InputType) {
							case EnumVariableInputType.Char: // キーボード
								break;

							case EnumVariableInputType.Hex: // バーコード
								break;

							case EnumVariableInputType.Graphic: // グラフィック
								// An UnconvertToKanjiSerial graphic type is written out as
								// UnconvertToKanji; any other graphic type passes through
								// unchanged.
								if (oExportVariableInfo.Global.InputSettings.GraphicType == EnumGraphicType.UnconvertToKanjiSerial) {
									oExportVariableInfo.Global.InputSettings.GraphicType = EnumGraphicType.UnconvertToKanji;
								}
								break;
						}
						break;
					}

					case EnumVariableType.Copy: // 複写
					{
						// 複写変数
						var oVariableNumber = oExportInfo.ExportVariableInfos.GetGlobalNumber(oExportVariableInfo.Local.CopySettings.CopyVariable);
						// The copy source is taken from the Local item, so the Global copy ends up
						// with the mapped number whatever it held before.
						oExportVariableInfo.Global.CopySettings.CopyVariable = oVariableNumber.Clone() as VariableNumber;
						break;
					}

					case EnumVariableType.Join: // 結合
					{
						// クロスチェック：比較対象
						if (oExportVariableInfo.Global.JoinSettings.CrossCheckSettings.IsEnabled) {
							// The compare variable is remapped only while cross-check is enabled;
							// with it off, the Global copy keeps whatever number it already had.
							var oVariableNumber = oExportInfo.ExportVariableInfos.GetGlobalNumber(oExportVariableInfo.Local.JoinSettings.CrossCheckSettings.CompareVariable);
							oExportVariableInfo.Global.JoinSettings.CrossCheckSettings.CompareVariable = oVariableNumber.Clone() as VariableNumber;
						}
						break;
					}

					case EnumVariableType.Sequence: // シーケンス
					{
						// Only the Layout and Char sequence types have references handled here;
						// any other sequence type is left as it is.
						switch (oExportVariableInfo.Global.SequenceSettings.SequenceType) {
							case EnumSequenceType.Layout: // インクリメント
							{
								// 連動変数
								if (oExportVariableInfo.Global.SequenceSettings.SequenceDetailSettings.IncrementsCondition == EnumIncrementsCondition.Link) {
									// The link variable is remapped only when the increments
									// condition is Link, for both Layout and Char.
									var oVariableNumber = oExportInfo.ExportVariableInfos.GetGlobalNumber(oExportVariableInfo.Local.SequenceSettings.SequenceDetailSettings.LinkVariable);
									oExportVariableInfo.Global.SequenceSettings.SequenceDetailSettings.LinkVariable = oVariableNumber.Clone() as VariableNumber;
								}

								// 発行条件：ジャッジ
								if (oExportVariableInfo.Global.SequenceSettings.SequenceDetailSettings.SaveMethod == EnumSequenceSaveMethod.CondtionItem) {
									// Judge items are remapped only when SaveMethod is
									// CondtionItem; within that, disabled items keep their old
									// number and each enabled item gets its mapped one.
									foreach (var oJudgeItem in oExportVariableInfo.Global.SequenceSettings.SequenceDetailSettings.JudgeValueSettings.JudgeItems) {
										if (oJudgeItem.IsEnabled) {
											var oVariableNumber = oExportInfo.ExportVariableInfos.GetGlobalNumber(oJudgeItem.Variable);
											oJudgeItem.Variable = oVariableNumber.Clone() as VariableNumber;
										}
									}
								}
								break;
							}

							case EnumSequenceType.Char: // キャリーオーバー
							{
								// 連動変数
								if (oExportVariableInfo.Global.SequenceSettings.SequenceDetailSettings.IncrementsCondition == EnumIncrementsCondition.Link) {
									var oVariableNumber = oExportInfo.ExportVariableInfos.GetGlobalNumber(oExportVariableInfo.Local.SequenceSettings.SequenceDetailSettings.LinkVariable);
									oExportVariableInfo.Global.SequenceSettings.SequenceDetailSettings.LinkVariable = oVariableNumber.Clone() as VariableNumber;
								}
								break;
							}
						}
						break;
					}

					case EnumVariableType.DateTime: // 日時
					{
						// 入力時
						if (oExportVariableInfo.Global.DateTimeSettings.IsInput) {
							// 設定：加減算
							if (oExportVariableInfo.Global.DateTimeSettings.IncreaseVariable != null && oExportVariableInfo.Global.DateTimeSettings.IncreaseVariable.IsValid) {
								// The increase variable is remapped only when the Global one is
								// non-null and IsValid; a null or invalid one is left untouched.
								var oVariableNumber = oExportInfo.ExportVariableInfos.GetGlobalNumber(oExportVariableInfo.Local.DateTimeSettings.IncreaseVariable);
								oExportVariableInfo.Global.DateTimeSettings.IncreaseVariable = oVariableNumber.Clone() as VariableNumber;
							}
						}
						else {
							// 設定：指定変数有効時の対象
							if (oExportVariableInfo.Global.DateTimeSettings.DateTimeType == EnumDateTimeType.Variable) {
								if (oExportVariableInfo.Global.DateTimeSettings.ReferencedVariable != null && oExportVariableInfo.Global.DateTimeSettings.ReferencedVariable.IsValid) {
									// When the value is not input and DateTimeType is Variable,
									// the referenced variable is remapped under the same non-null
									// and IsValid guard.
									var oVariableNumber = oExportInfo.ExportVariableInfos.GetGlobalNumber(oExportVariableInfo.Local.DateTimeSettings.ReferencedVariable);
									oExportVariableInfo.Global.DateTimeSettings.ReferencedVariable = oVariableNumber.Clone() as VariableNumber;
								}
							}
						}

						// Runs after the date-time references above, whether IsInput is set or
						// not.
						SetPassTimeSettingsExportResult(oExportVariableInfo, oExportInfo);
						break;
					}

					case EnumVariableType.Calculate: // 計算
					{
						// 設定：計算タイプ
						switch (oExportVariableInfo.Global.CalculateSettings.CalculateType) {
							case EnumCalculateType.Expression: // 計算式
							{
								// Operators are remapped before CreateExpression, so the
								// expression is rebuilt from the new numbers against the list from
								// GetExportVariables; non-variable tokens are skipped.
								foreach (var oOperator in oExportVariableInfo.Global.CalculateSettings.ExpressionSettings.Operators) {
									// 入力オブジェクト
									if (oOperator.TokenClass == EnumTokenClass.VARIABLE) {
										var oVariableNumber = oExportInfo.ExportVariableInfos.GetGlobalNumber(oOperator.Key as VariableNumber);
										oOperator.Key = oVariableNumber.Clone() as VariableNumber;
									}
								}
								oExportVariableInfo.Global.CalculateSettings.ExpressionSettings.CreateExpression(oExportInfo.ExportVariableInfos.GetExportVariables()); // 計算式の生成
								break;
							}

							case EnumCalculateType.CheckDigit: // チェックデジット
							{
								// 算出対象変数
								foreach (var oItem in oExportVariableInfo.Global.CalculateSettings.CheckDigitSettings.Items) {
									// タイプ：変数
									if (oItem.ItemType == EnumCheckDigitItemType.Variable) {
										// Only items of type Variable hold a variable number;
										// other check-digit items are skipped.
										var oVariableNumber = oExportInfo.ExportVariableInfos.GetGlobalNumber(oItem.Number);
										oItem.Number = oVariableNumber.Clone() as VariableNumber;
									}
								}
								break;
							}

							case EnumCalculateType.PriceRound: // プライスラウンド
							{
								// Unlike the other calculate cases, price round and price check
								// code check no flag; their Local number is always mapped.
								var oVariableNumber = oExportInfo.ExportVariableInfos.GetGlobalNumber(oExportVariableInfo.Local.CalculateSettings.PriceRoundSettings.VariableNumber);
								oExportVariableInfo.Global.CalculateSettings.PriceRoundSettings.VariableNumber = oVariableNumber.Clone() as VariableNumber;
								break;
							}

							case EnumCalculateType.PriceCheckCode: // プライスチェックコード
							{
								var oVariableNumber = oExportInfo.ExportVariableInfos.GetGlobalNumber(oExportVariableInfo.Local.CalculateSettings.PriceCheckCodeSettings.VariableNumber);
								oExportVariableInfo.Global.CalculateSettings.PriceCheckCodeSettings.VariableNumber = oVariableNumber.Clone() as VariableNumber;
								break;
							}
						}
						break;
					}

					case EnumVariableType.Condition: // 条件
					{
						// As with calculate expressions, variable tokens are remapped first and
						// then the condition expression is regenerated from them.
						foreach (var oOperator in oExportVariableInfo.Global.ConditionSettings.Condition.Operators) {
							// 入力オブジェクト
							if (oOperator.TokenClass == EnumTokenClass.VARIABLE) {
								var oVariableNumber = oExportInfo.ExportVariableInfos.GetGlobalNumber(oOperator.Key as VariableNumber);
								oOperator.Key = oVariableNumber.Clone() as VariableNumber;
							}
						}
						oExportVariableInfo.Global.ConditionSettings.Condition.CreateExpression(oExportInfo.ExportVariableInfos.GetExportVariables()); // 条件式の生成

						// 条件式値
						if (oExportVariableInfo.Global.ConditionSettings.IsValue) {
							// 結果が真の場合：指定変数
							if (oExportVariableInfo.Global.ConditionSettings.ValueTypeOfTrue == EnumConditionValueType.Variable) {
								// The true and false targets are remapped independently, each only
								// when IsValue is set and that side's value type is Variable.
								var oVariableNumber = oExportInfo.ExportVariableInfos.GetGlobalNumber(oExportVariableInfo.Local.ConditionSettings.VariableOfTrue);
								oExportVariableInfo.Global.ConditionSettings.VariableOfTrue = oVariableNumber.Clone() as VariableNumber;
							}

							// 結果が偽の場合：指定変数
							if (oExportVariableInfo.Global.ConditionSettings.ValueTypeOfFalse == EnumConditionValueType.Variable) {
								var oVariableNumber = oExportInfo.ExportVariableInfos.GetGlobalNumber(oExportVariableInfo.Local.ConditionSettings.VariableOfFalse);
								oExportVariableInfo.Global.ConditionSettings.VariableOfFalse = oVariableNumber.Clone() as VariableNumber;
							}
						}
						break;
					}

					case EnumVariableType.RFID: // RFID
					{
						// SGTIN remaps two numbers (GTIN and SN); SSCC, GRAI and GIAI remap one
						// each; any other configuration maps none here.
						switch (oExportVariableInfo.Global.RfidSettings.RFIDConfiguration) {
							case EnumRFIDConfiguration.SGTIN: // SGTIN
								var oVariableNumber1 = oExportInfo.ExportVariableInfos.GetGlobalNumber(oExportVariableInfo.Global.RfidSettings.SGTINSettings.VariableNumberGTIN);
								oExportVariableInfo.Global.RfidSettings.SGTINSettings.VariableNumberGTIN = oVariableNumber1.Clone() as VariableNumber;
								var oVariableNumber2 = oExportInfo.ExportVariableInfos.GetGlobalNumber(oExportVariableInfo.Global.RfidSettings.SGTINSettings.VariableNumberSN);
								oExportVariableInfo.Global.RfidSettings.SGTINSettings.VariableNumberSN = oVariableNumber2.Clone() as VariableNumber;
								break;

							case EnumRFIDConfiguration.SSCC: // SSCC
								var oVariableNumber3 = oExportInfo.ExportVariableInfos.GetGlobalNumber(oExportVariableInfo.Global.RfidSettings.SSCCSettings.VariableNumber);
								oExportVariableInfo.Global.RfidSettings.SSCCSettings.VariableNumber = oVariableNumber3.Clone() as VariableNumber;
								break;

							case EnumRFIDConfiguration.GRAI: // GRAI
								var oVariableNumber4 = oExportInfo.ExportVariableInfos.GetGlobalNumber(oExportVariableInfo.Global.RfidSettings.GRAISettings.VariableNumber);
								oExportVariableInfo.Global.RfidSettings.GRAISettings.VariableNumber = oVariableNumber4.Clone() as VariableNumber;
								break;

							case EnumRFIDConfiguration.GIAI: // GIAI
								var oVariableNumber5 = oExportInfo.ExportVariableInfos.GetGlobalNumber(oExportVariableInfo.Global.RfidSettings.GIAISettings.VariableNumber);
								oExportVariableInfo.Global.RfidSettings.GIAISettings.VariableNumber = oVariableNumber5.Clone() as VariableNumber;
								break;
						}
						// The filter-target path applies only when IsMLFileVersionAtLeast(3,
						// EnumMLFileFormat.MLV6) holds and IsUseFilterTargetVariable is set. If it
						// applies but RFIDFilterValue is not Variable, neither filter number
						// changes. In every other case the else branch remaps
						// VariableNumberFilterValue alone.
						if (MLDesign.Manager.File.IsMLFileVersionAtLeast(3, EnumMLFileFormat.MLV6) && oExportVariableInfo.Global.RfidSettings.IsUseFilterTargetVariable) {
							if (oExportVariableInfo.Global.RfidSettings.RFIDFilterValue == EnumRFIDFilterValue.Variable) {
								var oVariableNumber = oExportInfo.ExportVariableInfos.GetGlobalNumber(oExportVariableInfo.Global.RfidSettings.VariableNumberFilterTargetVariable);
								// A filter target that maps to null clears both the target and the
								// filter value; a mapped one sets both to clones of the same
								// number.
								if (oVariableNumber != null) {
									oExportVariableInfo.Global.RfidSettings.VariableNumberFilterTargetVariable = oVariableNumber.Clone() as VariableNumber;
									oExportVariableInfo.Global.RfidSettings.VariableNumberFilterValue = oVariableNumber.Clone() as VariableNumber;
								}
								else {
									oExportVariableInfo.Global.RfidSettings.VariableNumberFilterTargetVariable = null;
									oExportVariableInfo.Global.RfidSettings.VariableNumberFilterValue = null;
								}
							}
						}
						else {
							var oVariableNumber = oExportInfo.ExportVariableInfos.GetGlobalNumber(oExportVariableInfo.Global.RfidSettings.VariableNumberFilterValue);
							oExportVariableInfo.Global.RfidSettings.VariableNumberFilterValue = oVariableNumber.Clone() as VariableNumber;
						}
						break;
					}
				}

				//--------------------
				// 共通
				//--------------------
				// 子シリアルテーブル変数
				if (oExportVariableInfo.Global.IsChild && oExportVariableInfo.Global.OriginalVariableNumber != null && oExportVariableInfo.Global.OriginalVariableNumber.IsValid) {
					// Child variables with a set and valid OriginalVariableNumber get the Local
					// origin remapped like the other references.
					var oVariableNumber = oExportInfo.ExportVariableInfos.GetGlobalNumber(oExportVariableInfo.Local.OriginalVariableNumber);
					oExportVariableInfo.Global.OriginalVariableNumber = oVariableNumber.Clone() as VariableNumber;
				}

				// 税金編集：変数指定
				if (oExportVariableInfo.Global.EditParameter.TaxEditSettings.IsEnabled && oExportVariableInfo.Global.EditParameter.TaxEditSettings.TaxSelectionType == EnumTaxSelectionType.Variable) {
					// Tax editing by variable remaps the selection number. A ParentVariable
					// reference is switched to Local; other reference kinds stay as they are.
					var oVariableNumber = oExportInfo.ExportVariableInfos.GetGlobalNumber(oExportVariableInfo.Local.EditParameter.TaxEditSettings.TaxVariableSelectionNumber);
					oExportVariableInfo.Global.EditParameter.TaxEditSettings.TaxVariableSelectionNumber = oVariableNumber.Clone() as VariableNumber;

					// 参照先の切替
					if (oExportVariableInfo.Global.EditParameter.TaxEditSettings.TaxVariableReference == EnumVariableReference.ParentVariable) {
						oExportVariableInfo.Global.EditParameter.TaxEditSettings.TaxVariableReference = EnumVariableReference.Local;
					}
				}

				// テーブル変換
				if (oExportVariableInfo.Global.EditParameter.TableConvertSettings.IsEnabled && oExportVariableInfo.Global.EditParameter.TableConvertSettings.TableReference == EnumTableReference.Local) {
					// A conversion that referred to a local table is redirected to the export's
					// global table file, with its name mapped through
					// ExportTableInfos.GetGlobalName; conversions already set to Global are not
					// touched.
					oExportVariableInfo.Global.EditParameter.TableConvertSettings.TableReference = EnumTableReference.Global;
					oExportVariableInfo.Global.EditParameter.TableConvertSettings.GlobalTableFile = oExportInfo.GlobalTableFilePath;
					oExportVariableInfo.Global.EditParameter.TableConvertSettings.TableName = oExportInfo.ExportTableInfos.GetGlobalName(oExportVariableInfo.Global.EditParameter.TableConvertSettings.TableName);

					// キー変数
					if (oExportVariableInfo.Global.EditParameter.TableConvertSettings.IsKeyItemEnabled) {
						// The conversion key is remapped only when the key item is enabled.
						var oVariableNumber = oExportInfo.ExportVariableInfos.GetGlobalNumber(oExportVariableInfo.Local.EditParameter.TableConvertSettings.ConvertKey);
						oExportVariableInfo.Global.EditParameter.TableConvertSettings.ConvertKey = oVariableNumber.Clone() as VariableNumber;
					}
				}
			}
		}

		/// <summary>品名作成ウィザードの変数名作成</summary>
		/// <remarks>
		/// 変数名はAI毎に
		/// ・AIデータ名が登録済みの場合、AIデータ名
		/// ・AIデータ名が未登録の場合、[AIクラス]
		/// ・AI設定情報がない場合、"AI"+[AI番号]
		/// を採用し、
		/// 同一変数が存在したら、連番で名前を付与する。
		/// </remarks>
		public bool SetAIVariableNames(ref AITemplateInfo oAITemplateInfo, out string sError)
		{
			// Empty on success. On failure it holds the GetString message, and items before the
			// failing one keep the names already assigned.
			sError = string.Empty;

			// Working list of taken names: it starts from m_oVariables and grows with each
			// assigned name, so two items with the same name in one template also come out
			// distinct.
			var oVariableNames = m_oVariables.GetNames();
			foreach (var oAIInfo in oAITemplateInfo.AIInfos) {
				// AIデータ名
				if (string.IsNullOrEmpty(oAIInfo.AIDataName)) {
					var oAISettingInfo = MLDesign.Manager.App.CommonSettings.AISettingInfos.GetAISettingInfo(oAIInfo.AINumber);
					if (oAISettingInfo != null) {
						oAIInfo.VariableName = oAISettingInfo.Class;
					}
					else {
						// With no setting found for AINumber 10, the name becomes "AI10".
						oAIInfo.VariableName = string.Format("AI{0}", oAIInfo.AINumber);
					}
				}
				else {
					oAIInfo.VariableName = oAIInfo.AIDataName;
				}

				// 重複チェック
				if (oVariableNames.Contains(oAIInfo.VariableName)) {
					string sNewName;
					// On a duplicate, GetPasteName picks a free name from the taken list, with 128
					// passed; if it fails, the call stops at this item.
					if (!LibString.GetPasteName(oVariableNames, oAIInfo.VariableName, 128, out sNewName)) {
						sError = GetString("MessageBoxText.W_GetPasteName"); // 貼付名取得エラー
						return false;
					}
					oAIInfo.VariableName = sNewName;
				}
				// Every final name is added, whether or not it was changed, so later items are
				// checked against it.
				oVariableNames.Add(oAIInfo.VariableName);
			}
			return true;
		}

		/// <summary>記号ウィザードの変数作成</summary>
		/// <remarks>
		/// 記号変数名と各AI変数を作成し、バッファに登録する。
		/// その後、UNDOバッファを作成となる。
		/// </remarks>
		public bool CreateSymbolVariable(EnumSymbolTypes eSymbolType, string sSymbolVariableName, string sConfigurationName, IEnumerable<AIInfo> oAIInfos, global::TELRIVIA.MLV5.Common.UndoRedo.Data.BufferItem oUndoBuffer, out VariableItem oVariableItem, out string sError)
		{
			// Outputs are set first, so every false return leaves oVariableItem null and sError
			// set.
			sError = string.Empty;
			oVariableItem = null;
			var oSubVariableItems = new List<VariableItem>(); // 入力変数
			var oNestVariableItems = new List<VariableItem>(); // ネストさせるAI変数
			// Undo entries are gathered here and handed to oUndoBuffer as one buffer item only
			// after every variable is registered.
			var oUndoObjectInfos = new ArrayOfUndoObjectInfo();

			// 変数生成準備
			var oVariableParentNumberdList = m_oVariables.GetVariableParentNumbers();
			// Allocation starts at the file's LastVariableNumber, and each taken number becomes
			// the next seed.
			var nSeed = MLDesign.Manager.File.MLFile.LastVariableNumber;
			var nAIVariableTotalLength = 0; // AI結合全長・・・記号桁数計算用
			// oAIInfos is enumerated once through ToList; an AINumber with no AI setting aborts
			// before any variable is added.
			foreach (var oAIInfo in oAIInfos.ToList()) {
				var oAISettingInfo = MLDesign.Manager.App.CommonSettings.AISettingInfos.GetAISettingInfo(oAIInfo.AINumber);
				if (oAISettingInfo == null) {
					sError = GetString("MessageBoxText.W_GetAISettingInfo"); // AIテーブル情報取得失敗
					return false;
				}


				//--------------------
				// 変数番号取得
				//--------------------
				int nNumber;
				// Each AI gets its own parent number in 1..2147483646 for its top-level input
				// variable.
				if (!LibNumber<int>.GetNewNumber(oVariableParentNumberdList, 1, 2147483646, nSeed, null, out nNumber)) {
					sError = GetString("MessageBoxText.W_GetNewNumber"); // 番号取得失敗
					return false;
				}
				nSeed = nNumber; // 番号更新
				oVariableParentNumberdList.Add(nNumber); // 採用番号更新


				// 入力変数生成
				var oVariable = new VariableItem(EnumVariableType.Input) { Number = new VariableNumber { Number = nNumber, Child = 0 }, Name = oAIInfo.VariableName, Length = oAISettingInfo.MaxLength };
				// The input variable is numbered child 0 of its new number, named from the AI info
				// and sized by the setting's MaxLength.
				oSubVariableItems.Add(oVariable);

				// AI変数生成
				var oNestedVariable = new VariableItem(EnumVariableType.AI) { Name = oAISettingInfo.Class, Length = oAISettingInfo.AILength, AISettingInfo = oAISettingInfo.Clone() as AISettingInfo };
				// The AI variable holds a clone of the setting, is named by its Class and sized by
				// AILength; its number is set after the loop.
				nAIVariableTotalLength += oNestedVariable.Length;
				oNestVariableItems.Add(oNestedVariable);

				// 入力変数を参照する子変数生成
				oNestedVariable = oVariable.Clone() as VariableItem;
				oNestedVariable.OriginalVariableNumber = oVariable.Number.Clone() as VariableNumber;
				nAIVariableTotalLength += oNestedVariable.Length;
				oNestVariableItems.Add(oNestedVariable);
			}


			// The total must lie in 1..30000. For AILength 2 with a clone length of 14, plus
			// AILength 3 with 20, the total is 39; an empty oAIInfos gives 0 and fails here.
			if (nAIVariableTotalLength <= 0 || nAIVariableTotalLength > 30000) {
				sError = GetString("MessageBoxText.W_VariableLength"); // 変数桁数
				return false;
			}

			// 変数番号取得
			int nParentNumber;
			// The symbol's number is taken after all input numbers, from the last seed, so nSeed
			// ends as the symbol's number.
			if (!LibNumber<int>.GetNewNumber(oVariableParentNumberdList, 1, 2147483646, nSeed, null, out nParentNumber)) {
				sError = GetString("MessageBoxText.W_GetNewNumber"); // 番号取得失敗
				return false;
			}
			nSeed = nParentNumber;
			oVariableParentNumberdList.Add(nParentNumber);

			// 記号変数生成
			var oParentVariable = new VariableItem(EnumVariableType.Symbol) { Number = new VariableNumber { Number = nParentNumber, Child = 0 }, Name = sSymbolVariableName, Length = nAIVariableTotalLength };
			// The symbol is marked as a wizard-made AI symbol with the chosen barcode type and
			// configuration name, and its length is the computed total.
			oParentVariable.SymbolSettings.SymbolType = EnumSymbolType.AI;
			oParentVariable.SymbolSettings.IsSymbolWizard = true;
			oParentVariable.SymbolSettings.BarcodeType = eSymbolType;
			oParentVariable.SymbolSettings.AIParameter = new AIParameter { ConfigurationName = sConfigurationName, IsManual = false };


			// 上限数確認
			var nMaxNumber = 9999; // 最大件数
			// Counts the symbol plus one input per AI. With 9990 existing parents, 8 inputs give
			// 9999 and pass; 9 inputs give 10000 and fail.
			if (m_oVariables.GetParentVariableCount() + 1 + oSubVariableItems.Count > nMaxNumber) {
				sError = GetString("MessageBoxText.W_VariableOver"); // 上限オーバー
				return false;
			}

			// 変数番号整理
			var nNestNumberIndex = 1;
			// Nested items become children of the symbol in list order: for two AIs, children 1
			// and 3 are the AI variables and children 2 and 4 the input-referencing clones.
			foreach (var oNestedVariable in oNestVariableItems) {
				oNestedVariable.Number = new VariableNumber { Number = nParentNumber, Child = nNestNumberIndex };
				nNestNumberIndex++;
			}

			// AI構成チェック
			if (oParentVariable.SymbolSettings.SymbolType == EnumSymbolType.AI && !IsValidSymbolAI(oParentVariable, oNestVariableItems)) {
				sError = GetString("MessageBoxText.W_AIConfiguration");
				return false;
			}

			// 入力変数登録
			foreach (var oSubVariable in oSubVariableItems) {
				// Items are registered as inputs, then the symbol, then its nested children, and
				// each undo entry records the index IndexOf gives right after the add.
				m_oVariables.Add(oSubVariable);
				var nIndexNumber = m_oVariables.IndexOf(oSubVariable);
				oUndoObjectInfos.Add(UndoObjectInfo.Create(EnumObjectEditType.Add, nIndexNumber, oSubVariable));
			}

			// 親変数
			m_oVariables.Add(oParentVariable);
			var nParentVariableIndex = m_oVariables.IndexOf(oParentVariable);
			oUndoObjectInfos.Add(UndoObjectInfo.Create(EnumObjectEditType.Add, nParentVariableIndex, oParentVariable));

			// ネスト変数
			foreach (var oNestedVariable in oNestVariableItems) {
				m_oVariables.Add(oNestedVariable);
				var nIndexNumber = m_oVariables.IndexOf(oNestedVariable);
				oUndoObjectInfos.Add(UndoObjectInfo.Create(EnumObjectEditType.Add, nIndexNumber, oNestedVariable));
			}

			// UNDOバッファ更新
			oUndoBuffer.SetBufferItems(TypeName, MyUndoRedoItem.CreateBufferItem(oUndoObjectInfos));

			// 最終変数番号更新
			MLDesign.Manager.File.MLFile.LastVariableNumber = nSeed;

			// 戻り値
			oVariableItem = oParentVariable;
			// Only this path returns true, with oVariableItem set to the symbol and
			// LastVariableNumber set to its number.
			return true;
		}

		/// <summary>JAN/EANウィザードの変数名作成</summary>
		/// <remarks>
		/// 変数名はテンプレートに登録された項目名を採用する。
		/// 同一変数が存在したら、連番で名前を付与する。
		/// </remarks>
		public bool SetJanEanVariableNames(ref JanEanTemplateInfo oJanEanTemplateInfo, out string sError)
		{
			// Empty on success; on failure, items before the failing one keep their assigned
			// names.
			sError = string.Empty;

			// Taken names start from m_oVariables and grow with each assigned name, so repeated
			// item names in one template also get distinct names.
			var oVariableNames = m_oVariables.GetNames();
			foreach (var oJanEanItemInfo in oJanEanTemplateInfo.JanEanItemInfos) {
				oJanEanItemInfo.VariableName = oJanEanItemInfo.ItemName;

				// 重複チェック
				if (oVariableNames.Contains(oJanEanItemInfo.VariableName)) {
					string sNewName;
					// On a duplicate, GetPasteName picks a free name from the taken list, with 128
					// passed; if it fails, the call returns false at this item.
					if (!LibString.GetPasteName(oVariableNames, oJanEanItemInfo.VariableName, 128, out sNewName)) {
						sError = GetString("MessageBoxText.W_GetPasteName"); // 貼付名取得エラー
						return false;
					}
					oJanEanItemInfo.VariableName = sNewName;
				}
				// Every final name is added, so later items are checked against it too.
				oVariableNames.Add(oJanEanItemInfo.VariableName);
			}
			return true;
		}

		/// <summary>RFID 汎用変数ウィザードの変数名作成</summary>
		/// <remarks>
		/// 変数名はテンプレートに登録された項目名を採用する。
		/// 同一変数が存在したら、連番で名前を付与する。
		/// </remarks>
		public bool SetRFIDVariableVariableNames(ref RFIDVariableTemplateInfo oRFIDVariableTemplateInfo, out string sError)
		{
			// Empty on success; on failure, earlier items keep the names already assigned.
			sError = string.Empty;

			// Same naming scheme as the JAN/EAN helper: item names are taken as they are, and
			// duplicates against existing or earlier names are resolved.
			var oVariableNames = m_oVariables.GetNames();
			foreach (var oItemInfo in oRFIDVariableTemplateInfo.RFIDVariableItemInfos) {
				oItemInfo.VariableName = oItemInfo.ItemName;

				// 重複チェック
				if (oVariableNames.Contains(oItemInfo.VariableName)) {
					string sNewName;
					// If GetPasteName cannot produce a free name, the call stops with the
					// paste-name message.
					if (!LibString.GetPasteName(oVariableNames, oItemInfo.VariableName, 128, out sNewName)) {
						sError = GetString("MessageBoxText.W_GetPasteName"); // 貼付名取得エラー
						return false;
					}
					oItemInfo.VariableName = sNewName;
				}
				// The assigned name is added so later items in this template cannot reuse it.
				oVariableNames.Add(oItemInfo.VariableName);
			}
			return true;
		}
	}
}
