/*
 * Selects which of the manager's variables may be offered in the condition, condition-value,
 * child-variable and RFID pickers. It also walks every variable that a given variable depends on.
 * The four list builders share one shape: they skip child variables, skip the variable being
 * edited only in Add mode, and then accept entries by variable type and one type-specific setting.
 * GetReferVariable recurses depth-first through each setting that names another variable, using
 * the caller's list both as the result and as the visited set. It fails with a localized message
 * when a named variable cannot be found; an undo helper and two date-time checks sit alongside.
 */
namespace TELRIVIA.MLV5.MLDesign.Variable
{
	using Common.Input;
	using Common.Input.Data;
	using Common.UndoRedo.Data;
	using Common.Variable;
	using Common.Variable.Data;
	using System;
	using System.Collections.Generic;
	using System.Windows.Markup;
	using ManagerBase = TELRIVIA.MLV5.Common.Variable.ManagerBase;
	
	public partial class Manager : ManagerBase
	{
		/// <summary>
		/// 条件式で使用できる変数を返す
		/// </summary>
		public override List<VariableItem> GetConditionVariable(EnumSetVariableType eSetVariableType, VariableNumber bSelfNumber)
		{
			// A new list is returned on each call; when HasVariables is false it comes back empty.
			List<VariableItem> oVariables = new List<VariableItem>();
			if (this.HasVariables)
			{
				// Once the variable numbered bSelfNumber has been passed, bSelf stays true for the
				// rest of the loop, so it marks every later variable, not just the matching one.
				bool bSelf = false;
				foreach (VariableItem oVariable in m_oVariables)
				{
					// In Add mode the matching variable itself is left out; in any other mode it
					// still goes on to the type check below.
					if (oVariable.Number.Equals(bSelfNumber))
					{
						bSelf = true;
						if (eSetVariableType == EnumSetVariableType.Add)
						{
							continue;
						}
					}

					if (oVariable.IsChild)
					{
						//子変数データは含めない
						continue;
					}

					bool bValid = false;
					// Only these qualify: Char input or fixed data, Copy taken Before, every Join,
					// Char or Layout sequences, Expression calculations and the PrintNumber system
					// value. DateTime, Condition, Symbol, RFID and any other type fall to default
					// and are not added.
					switch (oVariable.Type)
					{
						case EnumVariableType.Input:
							if (oVariable.InputSettings.InputType == EnumVariableInputType.Char)
							{
								bValid = true;
							}

							break;
						case EnumVariableType.Fix:
							if (oVariable.FixSettings.DataType == EnumFixedDataType.Char)
							{
								bValid = true;
							}

							break;
						case EnumVariableType.Copy:
							if(oVariable.CopySettings.Timing == EnumCopyTiming.Before)
							{
								bValid = true;
							}

							break;
						case EnumVariableType.Join:
							bValid = true;
							break;
						case EnumVariableType.Sequence:
							if(oVariable.SequenceSettings.SequenceType == EnumSequenceType.Char 
								|| oVariable.SequenceSettings.SequenceType == EnumSequenceType.Layout)
							{
								bValid = true;
							}

							break;
						case EnumVariableType.Calculate:
							// Because bSelf stays set after the self entry, only Expression
							// calculations that appear before bSelfNumber in m_oVariables are
							// offered. Example: with the order A (Calculate), S (self), B
							// (Calculate), A is kept and B is skipped. If bSelfNumber matches no
							// variable, every Expression calculation qualifies.
							if(oVariable.CalculateSettings.CalculateType == EnumCalculateType.Expression
								&& !bSelf)
							{
								bValid = true;
							}

							break;
						case EnumVariableType.System:
							if(oVariable.SystemSettings.SystemType == EnumSystemType.PrintNumber)
							{
								bValid = true;
							}

							break;
						default:
							break;
					}

					if (bValid)
					{
						oVariables.Add(oVariable);
					}
				}
			}
			
			return oVariables;
		}

		/// <summary>
		/// 判定値として選択できる変数を返す
		/// </summary>
		public override List<VariableItem> GetConditionValueVariable(EnumSetVariableType eSetVariableType, VariableNumber bSelfNumber)
		{
			List<VariableItem> oVariables = new List<VariableItem>();
			if (this.HasVariables)
			{
				foreach (VariableItem oVariable in m_oVariables)
				{
					// The self variable is excluded only when eSetVariableType is Add; in any
					// other mode it is checked like the rest.
					if ((!oVariable.Number.Equals(bSelfNumber))
						|| eSetVariableType != EnumSetVariableType.Add)
					{
						//子変数データは含めない
						if (oVariable.IsChild)
						{
							continue;
						}

						bool bValid = false;
						// Unlike GetConditionVariable, Input, Fix, Sequence, DateTime and Join are
						// accepted whatever their subtype, and Calculate is not accepted at all.
						switch (oVariable.Type)
						{
							case EnumVariableType.Input:
							case EnumVariableType.Fix:
							case EnumVariableType.Sequence:
							case EnumVariableType.DateTime:
							case EnumVariableType.Join:
								bValid = true;
								break;
							case EnumVariableType.Copy:
								if(oVariable.CopySettings.Timing == EnumCopyTiming.Before)
								{
									bValid = true;
								}
								break;
							case EnumVariableType.System:
								if(oVariable.SystemSettings.SystemType == EnumSystemType.PrintNumber)
								{
									bValid = true;
								}
								break;
							default:
								break;
						}

						if (bValid)
						{
							oVariables.Add(oVariable);
						}
					}
				}
			}
			
			return oVariables;
		}

		/// <summary>
		/// 子変数として選択できる変数を返す
		/// </summary>
		public List<VariableItem> GetAIChildVariable(EnumSetVariableType eSetVariableType, VariableNumber bSelfNumber)
		{
			List<VariableItem> oVariables = new List<VariableItem>();
			if (this.HasVariables)
			{
				foreach (VariableItem oVariable in m_oVariables)
				{
					if ((!oVariable.Number.Equals(bSelfNumber))
						|| eSetVariableType != EnumSetVariableType.Add)
					{
						//子変数データは含めない
						if (oVariable.IsChild)
						{
							continue;
						}

						bool bValid = false;
						// Here Copy and Calculate are accepted for every subtype, while Join is
						// not; System still needs PrintNumber.
						switch (oVariable.Type)
						{
							case EnumVariableType.Input:
							case EnumVariableType.Fix:
							case EnumVariableType.Copy:
							case EnumVariableType.Sequence:
							case EnumVariableType.DateTime:
							case EnumVariableType.Calculate:
								bValid = true;
								break;
							case EnumVariableType.System:
								if(oVariable.SystemSettings.SystemType == EnumSystemType.PrintNumber)
								{
									bValid = true;
								}
								break;
							default:
								break;
						}

						if (bValid)
						{
							oVariables.Add(oVariable);
						}
					}
				}
			}
			
			return oVariables;
		}

		/// <summary>
		/// RFIDデータの参照先として選択できる変数を返す
		/// </summary>
		public List<VariableItem> GetRfidVariable(EnumSetVariableType eSetVariableType, VariableNumber bSelfNumber)
		{
			List<VariableItem> oVariables = new List<VariableItem>();
			if (this.HasVariables)
			{
				foreach (VariableItem oVariable in m_oVariables)
				{
					if ((!oVariable.Number.Equals(bSelfNumber))
						|| eSetVariableType != EnumSetVariableType.Add)
					{
						//子変数データは含めない
						if (oVariable.IsChild)
						{
							continue;
						}

						bool bValid = false;
						// Same acceptance rule as GetAIChildVariable, with Join added.
						switch (oVariable.Type)
						{
							case EnumVariableType.Input:
							case EnumVariableType.Fix:
							case EnumVariableType.Copy:
							case EnumVariableType.Join:
							case EnumVariableType.Sequence:
							case EnumVariableType.DateTime:
							case EnumVariableType.Calculate:
								bValid = true;
								break;
							case EnumVariableType.System:
								if(oVariable.SystemSettings.SystemType == EnumSystemType.PrintNumber)
								{
									bValid = true;
								}
								break;
							default:
								break;
						}

						if (bValid)
						{
							oVariables.Add(oVariable);
						}
					}
				}
			}
			
			return oVariables;
		}

		/// <summary>
		/// 変数採用オブジェクト用変数参照構築
		/// </summary>
		public bool GetReferVariable(int nLevel, VariableItem oItem, ArrayOfVariable oVariables, 
			List<VariableItem> oReferVariables, out string sError)
		{
			// sError starts empty. Each failure path below fills it from a message resource key
			// before returning false, and nested calls write through the same out parameter.
			sError = string.Empty;
			try
			{
				// Depth handed to each recursive call; the outermost caller supplies nLevel, and
				// each hop adds one.
				int nTargetLevel = nLevel + 1;
				// Meeting an item again means the walk has come back round, so this branch stops
				// with success instead of recursing forever; a cycle is not reported as an error.
				if (oReferVariables.Contains(oItem))
				{
					//参照リストに存在する場合は、無限ループになると判断する。
					return true;
				}

				// The item is recorded before its references are followed, so any path that loops
				// back to it is caught by the Contains check above. On return, oReferVariables
				// holds every variable visited, oItem included.
				oReferVariables.Add(oItem);

				// Depth guard: when nTargetLevel reaches 999, the item stays in the list but its
				// references are not followed, and the walk still reports success. Starting from
				// nLevel 0, an item reached with nLevel 998 is the first one cut off.
				if (nTargetLevel >= 999)
				{//ポカよけ
					return true;
				}

				//参照する変数の配列を取得
				if(oItem.EditParameter.TaxEditSettings.IsEnabled && oItem.EditParameter.TaxEditSettings.TaxSelectionType == EnumTaxSelectionType.Variable)
				{
					// This step applies to every variable type. A tax variable that cannot be
					// found is passed over here without an error.
					VariableItem oVariable = oVariables.GetVariable(oItem.EditParameter.TaxEditSettings.TaxVariableSelectionNumber);
					if (oVariable != null)
					{
						// The return value of this call is not checked, so the walk continues into
						// the type-specific references whatever it returns.
						GetReferVariable(nTargetLevel, oVariable, oVariables, oReferVariables, out sError);
					}
				}

				// Each case resolves the variable numbers stored in that type's settings. A number
				// that GetVariable cannot resolve ends the whole walk with false and a
				// type-specific message.
				switch (oItem.Type)
				{
					case EnumVariableType.Copy:
						//参照変数の取得
						VariableItem oTargetCopyVariable = 
							oVariables.GetVariable(oItem.CopySettings.CopyVariable);
						if (oTargetCopyVariable == null)
						{
							sError = this.GetString("MessageBoxText.W_CopyTargetVariableNotFound");
							return false;
						}
						else
						{
							// Already-visited targets are skipped; otherwise a failure anywhere
							// deeper is passed straight up.
							if (!oReferVariables.Contains(oTargetCopyVariable))
							{
								if (!GetReferVariable(nTargetLevel, oTargetCopyVariable, oVariables, 
									oReferVariables, out sError))
								{
									return false;
								}
							}
						}
						break;

					case EnumVariableType.Join:
						//参照変数の取得
						foreach(VariableItem oChild in oVariables.GetChildVariables(oItem.Number))
						{
							// Each child of the Join is walked, and then the variable it was taken
							// from, so a loop that runs through a child's source is also reached.
							if (!oReferVariables.Contains(oChild))
							{
								if (!GetReferVariable(nTargetLevel, oChild, oVariables, 
									oReferVariables, out sError))
								{
									return false;
								}
							}

							//対応元の変数に対する循環チェック
							if(oChild.OriginalVariableNumber != null && oChild.OriginalVariableNumber.IsValid)
							{
								// Only a set and valid OriginalVariableNumber is followed, but
								// once it is set it must resolve, or the walk fails.
								VariableItem oOriginVariable = oVariables.GetVariable(oChild.OriginalVariableNumber);
								if(oOriginVariable == null)
								{
									sError = this.GetString("MessageBoxText.W_JoinChildReferenceNotFound");
									return false;
								}
								if(!oReferVariables.Contains(oOriginVariable) && 
									!GetReferVariable(nTargetLevel, oOriginVariable, oVariables,
									oReferVariables, out sError))
								{
									return false;
								}
							}
						}

						// With cross-check enabled, the compare variable is required and is walked
						// too.
						if (oItem.JoinSettings.CrossCheckSettings.IsEnabled)
						{
							VariableItem oCompareVariable = 
								oVariables.GetVariable(oItem.JoinSettings.CrossCheckSettings.CompareVariable);
							if(oCompareVariable == null)
							{
								sError = this.GetString("MessageBoxText.W_CrossCheckTargetVariableNotFound");
								return false;
							}

							if (!oReferVariables.Contains(oCompareVariable))
							{
								if (!GetReferVariable(nTargetLevel, oCompareVariable, oVariables,
									oReferVariables, out sError))
								{
									return false;
								}
							}
						}
						break;

					case EnumVariableType.Sequence:
						// Only Char and Layout sequences carry references; any other sequence type
						// adds nothing.
						switch (oItem.SequenceSettings.SequenceType)
						{
							case EnumSequenceType.Char:
								// A linked increment names the variable it follows, which must
								// exist.
								if (oItem.SequenceSettings.SequenceDetailSettings.IncrementsCondition == EnumIncrementsCondition.Link)
								{
									VariableItem oTargetVariable =
										oVariables.GetVariable(oItem.SequenceSettings.SequenceDetailSettings.LinkVariable);
									if (oTargetVariable == null)
									{
										sError = this.GetString("MessageBoxText.W_LinkTargetVariableNotFound");
										return false;
									}
									else
									{
										if (!oReferVariables.Contains(oTargetVariable))
										{
											if (!GetReferVariable(nTargetLevel, oTargetVariable, oVariables,
												oReferVariables, out sError))
											{
												return false;
											}
										}
									}
								}
								// When values are saved per condition item, every enabled judge
								// item must name an existing variable; disabled items are ignored
								// even if their variable is missing.
								if (oItem.SequenceSettings.SequenceDetailSettings.SaveMethod == EnumSequenceSaveMethod.CondtionItem)
								{
									foreach (JudgeItem item in oItem.SequenceSettings.SequenceDetailSettings.JudgeValueSettings.JudgeItems)
									{
										if(item.IsEnabled)
										{
											VariableItem oTargetVariable = oVariables.GetVariable(item.Variable);
											if (oTargetVariable == null)
											{
												sError = this.GetString("MessageBoxText.W_JudgeTargetVariableNotFound");
												return false;
											}
											if (!oReferVariables.Contains(oTargetVariable))
											{
												if (!GetReferVariable(nTargetLevel, oTargetVariable, oVariables,
													oReferVariables, out sError))
												{
													return false;
												}
											}
										}
									}
								}
								break;
							// Layout sequences follow only the linked increment variable; judge
							// items are not looked at here.
							case EnumSequenceType.Layout:
								if (oItem.SequenceSettings.SequenceDetailSettings.IncrementsCondition == EnumIncrementsCondition.Link)
								{
									VariableItem oTargetVariable =
										oVariables.GetVariable(oItem.SequenceSettings.SequenceDetailSettings.LinkVariable);
									if (oTargetVariable == null)
									{
										sError = this.GetString("MessageBoxText.W_LinkTargetVariableNotFound");
										return false;
									}
									else
									{
										if (!oReferVariables.Contains(oTargetVariable))
										{
											if (!GetReferVariable(nTargetLevel, oTargetVariable, oVariables,
												oReferVariables, out sError))
											{
												return false;
											}
										}
									}
								}
								break;
						}
						break;

					case EnumVariableType.DateTime:
						// An input date-time may name an increase variable. A null or invalid
						// number means none and is not an error, but a valid number that does not
						// resolve is.
						if (oItem.DateTimeSettings.IsInput)
						{
							if (oItem.DateTimeSettings.IncreaseVariable != null && oItem.DateTimeSettings.IncreaseVariable.IsValid)
							{
								VariableItem oTargetVariable =
									oVariables.GetVariable(oItem.DateTimeSettings.IncreaseVariable);
								if (oTargetVariable == null)
								{
									sError = this.GetString("MessageBoxText.W_IncreaseTargetVariableNotFound");
									return false;
								}

								if (!oReferVariables.Contains(oTargetVariable))
								{
									if (!GetReferVariable(nTargetLevel, oTargetVariable, oVariables,
										oReferVariables, out sError))
									{
										return false;
									}
								}
							}
						}
						else
						{
							// A non-input date-time follows ReferencedVariable only when its type
							// is Variable, with the same allowance for a null or invalid number.
							if (oItem.DateTimeSettings.DateTimeType == EnumDateTimeType.Variable)
							{
								if (oItem.DateTimeSettings.ReferencedVariable != null && oItem.DateTimeSettings.ReferencedVariable.IsValid)
								{
									VariableItem oTargetVariable =
										oVariables.GetVariable(oItem.DateTimeSettings.ReferencedVariable);
									if (oTargetVariable == null)
									{
										sError = this.GetString("MessageBoxText.W_ReferenceTargetVariableNotFound");
										return false;
									}

									if (!oReferVariables.Contains(oTargetVariable))
									{
										if (!GetReferVariable(nTargetLevel, oTargetVariable, oVariables,
											oReferVariables, out sError))
										{
											return false;
										}
									}
								}
							}
						}

						//経過時間の変数取得
						PassTimeSettings oPassTime = oItem.DateTimeSettings.PassTimeSettings;

						// Pass-time settings are checked for every date-time variable, input or
						// not, and share the same visited list and depth.
						if (!GetPassTimeSettingsReferVariable(oPassTime, nTargetLevel, oVariables, oReferVariables, out sError))
						{
							return false;
						}

						break;

					case EnumVariableType.Calculate:
						switch(oItem.CalculateSettings.CalculateType)
						{
							case EnumCalculateType.Expression:
								//演算式で使用する変数の取得
								foreach (MLCalculateOperator item in oItem.CalculateSettings.ExpressionSettings.Operators)
								{
									// Only tokens of class VARIABLE refer to other variables;
									// their Key is cast to a VariableNumber and must resolve.
									if (item.TokenClass == EnumTokenClass.VARIABLE)
									{
										VariableItem oTargetVariable =
											oVariables.GetVariable((VariableNumber)item.Key);
										if (oTargetVariable == null)
										{
											sError = this.GetString("MessageBoxText.W_OperationTargetVariableNotFound");
											return false;
										}

										if (!oReferVariables.Contains(oTargetVariable))
										{
											if (!GetReferVariable(nTargetLevel, oTargetVariable, oVariables,
												oReferVariables, out sError))
											{
												return false;
											}
										}
									}
								}

								break;
							case EnumCalculateType.CheckDigit:
								foreach (CheckDigitItemVariable item in oItem.CalculateSettings.CheckDigitSettings.Items)
								{
									// Only Variable check-digit items name a variable. Other item
									// types are skipped.
									if (item.ItemType == EnumCheckDigitItemType.Variable)
									{
										VariableItem oTargetVariable =
											oVariables.GetVariable(item.Number);
										if (oTargetVariable == null)
										{
											sError = this.GetString("MessageBoxText.W_CheckDigitTargetVariableNotFound");
											return false;
										}

										if (!oReferVariables.Contains(oTargetVariable))
										{
											if (!GetReferVariable(nTargetLevel, oTargetVariable, oVariables,
												oReferVariables, out sError))
											{
												return false;
											}
										}
									}
								}

								break;
							case EnumCalculateType.PriceRound:
								// Price rounding and price check code each name one source
								// variable, and that variable is required.
								VariableItem oTargetVariable2 =
									oVariables.GetVariable(oItem.CalculateSettings.PriceRoundSettings.VariableNumber);
								if (oTargetVariable2 == null)
								{
									sError = this.GetString("MessageBoxText.W_PriceRoundTargetVariableNotFound");
									return false;
								}

								if (!oReferVariables.Contains(oTargetVariable2))
								{
									if (!GetReferVariable(nTargetLevel, oTargetVariable2, oVariables,
										oReferVariables, out sError))
									{
										return false;
									}
								}

								break;
							case EnumCalculateType.PriceCheckCode:
								VariableItem oTargetVariable3 =
									oVariables.GetVariable(oItem.CalculateSettings.PriceCheckCodeSettings.VariableNumber);
								if (oTargetVariable3 == null)
								{
									sError = this.GetString("MessageBoxText.W_PriceCheckCodeTargetVariableNotFound");
									return false;
								}

								if (!oReferVariables.Contains(oTargetVariable3))
								{
									if (!GetReferVariable(nTargetLevel, oTargetVariable3, oVariables,
										oReferVariables, out sError))
									{
										return false;
									}
								}

								break;
						}
						break;
					case EnumVariableType.Condition:
						//条件式で使用する変数の取得
						foreach (MLCalculateOperator item in oItem.ConditionSettings.Condition.Operators)
						{
							// Each VARIABLE token in the condition expression is walked the same
							// way as in a calculation expression.
							if (item.TokenClass == EnumTokenClass.VARIABLE)
							{
								VariableItem oTargetVariable =
									oVariables.GetVariable((VariableNumber)item.Key);
								if (oTargetVariable == null)
								{
									sError = this.GetString("MessageBoxText.W_ConditionVariableNotFound");
									return false;
								}

								if (!oReferVariables.Contains(oTargetVariable))
								{
									if (!GetReferVariable(nTargetLevel, oTargetVariable, oVariables,
										oReferVariables, out sError))
									{
										return false;
									}
								}
							}
						}

						//判定値で使用する変数を取得
						if (oItem.ConditionSettings.IsValue)
						{
							// Result variables are followed only when IsValue is set, and then
							// separately for the true and the false outcome whose value type is
							// Variable.
							if (oItem.ConditionSettings.ValueTypeOfTrue == EnumConditionValueType.Variable)
							{
								VariableItem oTargetTrueVariable =
									oVariables.GetVariable(oItem.ConditionSettings.VariableOfTrue);
								if (oTargetTrueVariable == null)
								{
									sError = this.GetString("MessageBoxText.W_ConditionTrueVariableNotFound");
									return false;
								}

								if (!oReferVariables.Contains(oTargetTrueVariable))
								{
									if (!GetReferVariable(nTargetLevel, oTargetTrueVariable, oVariables,
										oReferVariables, out sError))
									{
										return false;
									}
								}
							}

							if (oItem.ConditionSettings.ValueTypeOfFalse == EnumConditionValueType.Variable)
							{
								VariableItem oTargetFalseVariable =
									oVariables.GetVariable(oItem.ConditionSettings.VariableOfFalse);
								if (oTargetFalseVariable == null)
								{
									sError = this.GetString("MessageBoxText.W_ConditionFalseVariableNotFound");
									return false;
								}

								if (!oReferVariables.Contains(oTargetFalseVariable))
								{
									if (!GetReferVariable(nTargetLevel, oTargetFalseVariable, oVariables,
										oReferVariables, out sError))
									{
										return false;
									}
								}
							}
						}

						break;
					case EnumVariableType.Symbol:
						//参照変数の取得
						foreach(VariableItem oChild in oVariables.GetChildVariables(oItem.Number))
						{
							// Symbol children are walked like Join children, their source
							// variables included, but there is no cross-check step.
							if (!oReferVariables.Contains(oChild))
							{
								if (!GetReferVariable(nTargetLevel, oChild, oVariables, 
									oReferVariables, out sError))
								{
									return false;
								}
							}

							//対応元の変数に対する循環チェック
							if(oChild.OriginalVariableNumber != null && oChild.OriginalVariableNumber.IsValid)
							{
								VariableItem oOriginVariable = oVariables.GetVariable(oChild.OriginalVariableNumber);
								if(oOriginVariable == null)
								{
									sError = this.GetString("MessageBoxText.W_SymbolChildReferenceNotFound");
									return false;
								}
								if(!oReferVariables.Contains(oOriginVariable) && 
									!GetReferVariable(nTargetLevel, oOriginVariable, oVariables,
									oReferVariables, out sError))
								{
									return false;
								}
							}
						}
						break;
					case EnumVariableType.RFID:
						// Each RFID configuration names its source variables: SGTIN names two
						// (GTIN and serial), while SSCC, GRAI and GIAI name one each. A
						// configuration not listed adds no reference here, though the filter check
						// below still runs, and every missing source reports the link-target
						// message.
						switch(oItem.RfidSettings.RFIDConfiguration)
						{
							case EnumRFIDConfiguration.SGTIN:
								VariableItem targetSGTINCopyVariableGTIN = oVariables.GetVariable(oItem.RfidSettings.SGTINSettings.VariableNumberGTIN );
								if(targetSGTINCopyVariableGTIN == null)
								{
									sError = this.GetString("MessageBoxText.W_LinkTargetVariableNotFound");
									return false;
								}
								else
								{
									if(!oReferVariables.Contains(targetSGTINCopyVariableGTIN))
									{
										if(!GetReferVariable(nTargetLevel,targetSGTINCopyVariableGTIN,oVariables,oReferVariables,out sError))
										{
											return false;
										}
									}
								}

								VariableItem targetSGTINCopyVariableSN = oVariables.GetVariable(oItem.RfidSettings.SGTINSettings.VariableNumberSN);
								if(targetSGTINCopyVariableSN == null)
								{
									sError = this.GetString("MessageBoxText.W_LinkTargetVariableNotFound");
									return false;
								}
								else
								{
									if(!oReferVariables.Contains(targetSGTINCopyVariableSN))
									{
										if(!GetReferVariable(nTargetLevel,targetSGTINCopyVariableSN,oVariables,oReferVariables,out sError))
										{
											return false;
										}
									}
								}
								break;
							case EnumRFIDConfiguration.SSCC:
								VariableItem targetSSCCCopyVariable = oVariables.GetVariable(oItem.RfidSettings.SSCCSettings.VariableNumber );
								if(targetSSCCCopyVariable == null)
								{
									sError = this.GetString("MessageBoxText.W_LinkTargetVariableNotFound");
									return false;
								}
								else
								{
									if(!oReferVariables.Contains(targetSSCCCopyVariable))
									{
										if(!GetReferVariable(nTargetLevel,targetSSCCCopyVariable,oVariables,oReferVariables,out sError))
										{
											return false;
										}
									}
								}
								break;
							case EnumRFIDConfiguration.GRAI:
								VariableItem targetGRAICopyVariable = oVariables.GetVariable(oItem.RfidSettings.GRAISettings.VariableNumber);
								if(targetGRAICopyVariable == null)
								{
									sError = this.GetString("MessageBoxText.W_LinkTargetVariableNotFound");
									return false;
								}
								else
								{
									if(!oReferVariables.Contains(targetGRAICopyVariable))
									{
										if(!GetReferVariable(nTargetLevel,targetGRAICopyVariable,oVariables,oReferVariables,out sError))
										{
											return false;
										}
									}
								}

								break;
							case EnumRFIDConfiguration.GIAI:
								VariableItem targetGIAICopyVariable = oVariables.GetVariable(oItem.RfidSettings.GIAISettings.VariableNumber);
								if(targetGIAICopyVariable == null)
								{
									sError = this.GetString("MessageBoxText.W_LinkTargetVariableNotFound");
									return false;
								}
								else
								{
									if(!oReferVariables.Contains(targetGIAICopyVariable))
									{
										if(!GetReferVariable(nTargetLevel,targetGIAICopyVariable,oVariables,oReferVariables,out sError))
										{
											return false;
										}
									}
								}
								break;
						}

						//FilterValueの参照元

						VariableItem targetCopyVariableFilter = null;
						// There are three filter cases. A target-variable filter of type Variable
						// names a variable. A target-variable filter of any other type makes no
						// variable reference and is not checked. Without a target-variable filter,
						// VariableNumberFilterValue must resolve.
						bool isChildVariableReference = false;
						if(oItem.RfidSettings.IsUseFilterTargetVariable)
						{
							if(oItem.RfidSettings.RFIDFilterValue == EnumRFIDFilterValue.Variable)
							{
								targetCopyVariableFilter = oVariables.GetVariable(oItem.RfidSettings.VariableNumberFilterTargetVariable);
							}
							else
							{
								isChildVariableReference = true;
							}
						}
						else
						{
							targetCopyVariableFilter = oVariables.GetVariable(oItem.RfidSettings.VariableNumberFilterValue );
						}
						// Unless the second case applied, a null filter variable fails the walk;
						// that includes the case where GetVariable found nothing.
						if(!isChildVariableReference)
						{
							if(targetCopyVariableFilter == null)
							{
								sError = this.GetString("MessageBoxText.W_LinkTargetVariableNotFound");
								return false;
							}
							else
							{
								if(!oReferVariables.Contains(targetCopyVariableFilter))
								{
									if(!GetReferVariable(nTargetLevel,targetCopyVariableFilter,oVariables,oReferVariables,out sError))
									{
										return false;
									}
								}
							}
						}					
						break;
					default:
						break;
				}

				//テーブル変換キーの参照変数の取得
				if (oItem.EditParameter.TableConvertSettings.IsEnabled && oItem.EditParameter.TableConvertSettings.IsKeyItemEnabled)
				{
					// The table-conversion key is checked after the type switch, so it applies to
					// every variable type whose table conversion and key item are both enabled.
					VariableItem oConvertKeyVariable = oVariables.GetVariable(oItem.EditParameter.TableConvertSettings.ConvertKey);
					if (oConvertKeyVariable == null)
					{
						sError = this.GetString("MessageBoxText.W_TableConvertKeyNotFound");
						return false;
					}
					if(!oReferVariables.Contains(oConvertKeyVariable))
					{
						if(!GetReferVariable(nTargetLevel, oConvertKeyVariable, oVariables, oReferVariables, out sError))
						{
							return false;
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception ends the walk: its message becomes sError, HandleException is
				// called with false, and false is returned.
				sError = ex.Message;
				this.HandleException(ex, false);
				return false;
			}

			// Reached only when every reference resolved or was cut off by the visited check or
			// the depth guard.
			return true;
		}

		/// <summary>
		/// 共通数字マップの格納先のパス変更時の取消の為の関数
		/// </summary>
		public void GlobalFilePathChanged(string sOldPath,string sNewPath)
		{
			// アンドゥバッファ作成
			BufferItem oBufferItem = MLDesign.Manager.Edit.CreateBufferItem(this.TypeName, this.GetString("UndoOperation.SelectGlobal"));
			// The undo entry is labelled with the SelectGlobal operation text and keyed by this
			// manager's TypeName. Only sOldPath goes into it, and the entry is then registered
			// with the shared edit manager.
			oBufferItem.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(sOldPath));
			MLDesign.Manager.Edit.RegisterUndoBufferItem(oBufferItem);
		}

		/// <summary>
		/// 繰り上げ先に指定できる変数かチェック（入力する日時変数。階層は呼び出し側で比較）
		/// </summary>
		private bool ValidateIncreaseVariable(VariableItem oVariable)
		{
			// True only for a non-null DateTime variable whose settings exist and are marked as
			// input; null settings give false rather than an exception.
			return oVariable != null && oVariable.Type == EnumVariableType.DateTime &&
				oVariable.DateTimeSettings != null && oVariable.DateTimeSettings.IsInput;
		}

		/// <summary>
		/// DateTime/参照　の参照先変数チェック
		/// </summary>
		public bool ValidateDateTimeReferencedVariable(VariableItem oVariable)
		{
			//データが空ならエラーとしない
			if (oVariable == null || oVariable.DateTimeSettings == null)
			{
				// A true result means an error and false means none, so null input and null
				// settings both count as no error.
				return false;
			}

			//日時データ
			if (oVariable.Type != EnumVariableType.DateTime)
			{
				return false;
			}

			//参照先の書式に問題がなければエラーなし
			if(CheckDateTimeReferencedVariableFormat(oVariable.DateTimeSettings))
			{
				// A format accepted by CheckDateTimeReferencedVariableFormat clears the variable;
				// only a failed format check goes on.
				return false;
			}

			//参照指定の日時データはエラーとしない
			if ((!oVariable.DateTimeSettings.IsInput) && (oVariable.DateTimeSettings.DateTimeType == EnumDateTimeType.Variable))
			{
				// A failed format still passes for a non-input date-time of type Variable. True is
				// therefore returned only for a DateTime whose format check fails and that is
				// input or not of type Variable. Example: an input date-time with a failing format
				// returns true.
				return false;
			}

			//それ以外はエラー
			return true;
		}
	}
}
