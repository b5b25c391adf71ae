/*
 * Edits or inserts a variable in the manager's variable list through the modal SetVariable dialog,
 * and records every list change as undo objects. Both methods show the dialog on a working item
 * prepared with BeginEdit, then finish it with CommitEdit. On OK they allocate numbers for new
 * child items and splice items into m_oVariables. Each step adds an UndoObjectInfo, and each
 * affected number goes into oChangedVariables. The work ends in one undo buffer item that is
 * handed to the design and input managers before it is registered. Updating also rewrites
 * referring children and parent lengths, rebuilds dependent expressions and recalculates dependent
 * RFID lengths.
 */
namespace TELRIVIA.MLV5.MLDesign.Variable
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.ServiceModel;
	using System.ServiceModel.Description;
	using System.Windows;
	using TELRIVIA.MLV5.Common;
	using TELRIVIA.MLV5.Common.UndoRedo.Data;
	using TELRIVIA.MLV5.Common.Variable;
	using TELRIVIA.MLV5.Common.Variable.Data;
	using TELRIVIA.MLV5.Common.Input;
	using TELRIVIA.MLV5.Common.Input.Data;
	using TELRIVIA.MLV5.Controls;
	using TELRIVIA.MLV5.MLDesign.Variable.UI.View;
	using TELRIVIA.MLV5.MLDesign.Variable.UI.Dialog;
	using manager = TELRIVIA.MLV5.MLDesign.Manager;
	using System.Net.NetworkInformation;
	using ManagerBase = TELRIVIA.MLV5.Common.Variable.ManagerBase;

	/// <summary>
	/// 変数マネージャークラスです。
	/// </summary>
	public partial class Manager : ManagerBase
	{
		#region メソッド
		/// <summary>
		/// 変数を更新処理を行います。
		/// </summary>
		/// <param name="oNowVariable">現在の変数情報</param>
		/// <param name="oNewVariable">変更後の変数情報</param>
		/// <returns>処理した結果</returns>
		public EnumResult UpdateVariable(VariableItem oNowVariable, out VariableItem oNewVariable)
		{
			// The out value stays null on every early return and on Cancel; it is set only once
			// the dialog returns OK.
			oNewVariable = null;

			try
			{
				if (!this.HasVariables)
				{
					MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_VariableListOperation"));
					return EnumResult.Error;
				}

				// The item being edited must be an element of the list, because its index is later
				// used to replace it in place.
				if (this.m_oVariables.IndexOf(oNowVariable) < 0)
				{
					MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_VariableListOperation"));
					return EnumResult.Error;
				}

				// The limit is 9999 minus the current parent count, so 120 parents give 9879; it
				// is passed to the dialog as CreateLimit.
				int iCreateLimit = 9999 - this.m_oVariables.GetParentVariableCount();
				oNewVariable = null;

				// The dialog works on the Clone result, and the list still holds oNowVariable
				// until OK. On Cancel nothing in m_oVariables is replaced.
				VariableItem oNewItem = oNowVariable.Clone() as VariableItem;
				this.BeginEdit(oNewItem);
				List<string> oVariableNames = this.m_oVariables.GetNames();
				// The edited variable's own name is taken out of the list handed to the dialog, so
				// keeping its current name is not checked against itself.
				if (oVariableNames.Contains(oNewItem.Name))
				{
					oVariableNames.Remove(oNewItem.Name);
				}

				DialogUndoRedoManager oDialogUndoRedoManager = this.m_oDialogUndoRedoManager;
				SetVariable oSetVarialbeDialog = new SetVariable()
				{
					Owner = System.Windows.Window.GetWindow(manager.Window.Main),
					SetVariableType = EnumSetVariableType.Edit,
					VariableAddType = EnumVariableAddType.All,
					VariableNames = oVariableNames,
					InsertVariableNumber = null,
					DialogUndoRedoManager = oDialogUndoRedoManager,
					CreateLimit = iCreateLimit,
					DataContext = oNewItem,
				};
				EnumResult oResult = oSetVarialbeDialog.ShowDialog(out string _);
				// The shared undo manager's Dialog reference is cleared once the dialog closes,
				// whatever the result.
				oDialogUndoRedoManager.Dialog = null;
				if (oResult == EnumResult.OK)
				{
					List<VariableNumber> oChangedVariables = new List<VariableNumber>();

					ArrayOfUndoObjectInfo oUndoObjects = new ArrayOfUndoObjectInfo();
					oNewVariable = oSetVarialbeDialog.DataContext as VariableItem;
					List<VariableItem> oAddVariables;
					// CommitEdit yields the final item and oAddVariables, the items to place after
					// it; those flagged IsNewChild also need a standalone copy.
					this.CommitEdit(oNewVariable, out oAddVariables);

					int iIndex = this.m_oVariables.IndexOf(oNowVariable);
					// The old element is recorded as an Edit at its index before being
					// overwritten, so undo can put it back.
					oUndoObjects.Add(UndoObjectInfo.Create(EnumObjectEditType.Edit, iIndex, this.m_oVariables[iIndex]));
					this.m_oVariables[iIndex] = oNewVariable;
					EntryVariableNumberList(oChangedVariables, oNewVariable.Number);

					// iLastNumber moves forward with each allocation here and is written back to
					// the file only after all list changes succeed.
					int iLastNumber = manager.File.MLFile.LastVariableNumber;
					List<int> oNumbers = this.m_oVariables.GetVariableParentNumbers();
					// The numbers in use, plus the edited variable's own, are what GetNewNumber
					// must avoid. Each new number is appended to the list so that two new children
					// never receive the same one.
					oNumbers.Add(oNewVariable.Number.Number);

					foreach (VariableItem oAddVariable in oAddVariables)
					{
						if (oAddVariable.IsNewChild)
						{
							oAddVariable.IsNewChild = false;

							// A fresh number in the range 1 to int.MaxValue - 1 is taken, with
							// iLastNumber as the previous allocation.
							LibNumber<int>.GetNewNumber(oNumbers, 1, int.MaxValue - 1, iLastNumber, null, out int iNewChildNumber);
							iLastNumber = iNewChildNumber;
							oNumbers.Add(iNewChildNumber);
							VariableItem oNewChild = (oAddVariable.Clone() as VariableItem);
							oNewChild.Number = new VariableNumber() { Number = iNewChildNumber, Child = 0 };
							EntryVariableNumberList(oChangedVariables, oNewChild.Number);
							oUndoObjects.Add(UndoObjectInfo.Create(EnumObjectEditType.Add, iIndex, oNewChild));
							// Each standalone copy is inserted before the edited variable, pushing
							// it down. If the edited item is at 5 and there are two new children,
							// the copies land at 5 and 6 and the edited item moves to 7.
							this.m_oVariables.Insert(iIndex, oNewChild);
							iIndex++;

							// The item that will sit under the edited variable now points to its
							// standalone copy through OriginalVariableNumber.
							oAddVariable.OriginalVariableNumber = oNewChild.Number.Clone() as VariableNumber;
						}
					}

					// This moves past the edited variable; in the example above iIndex goes from 7
					// to 8, the slot where its children belong.
					iIndex++;
					if (oAddVariables.Count > 0)
					{
						// Old children are removed one at a time at their current index, and each
						// removal is recorded with that index so undo can replay it in reverse.
						foreach (VariableItem oVariable in this.m_oVariables.GetChildVariables(oNewVariable.Number))
						{
							int iDelIndex = this.m_oVariables.IndexOf(oVariable);
							oUndoObjects.Add(UndoObjectInfo.Create(EnumObjectEditType.Remove, iDelIndex, oVariable));
							this.m_oVariables.RemoveAt(iDelIndex);
						}

						// The committed children are then inserted in order from the slot after
						// the edited variable.
						foreach (VariableItem oVariable in oAddVariables)
						{
							oUndoObjects.Add(UndoObjectInfo.Create(EnumObjectEditType.Add, iIndex, oVariable));
							this.m_oVariables.Insert(iIndex, oVariable);
							iIndex++;
						}
					}
					else
					{
						// With nothing to add, the edited variable is left with no children at
						// all.
						foreach (VariableItem oVariable in this.m_oVariables.GetChildVariables(oNewVariable.Number))
						{
							int iDelIndex = this.m_oVariables.IndexOf(oVariable);
							oUndoObjects.Add(UndoObjectInfo.Create(EnumObjectEditType.Remove, iDelIndex, oVariable));
							this.m_oVariables.RemoveAt(iDelIndex);
						}
					}

					// These parents hold children whose OriginalVariableNumber is the edited
					// variable's number. Such a child is replaced by a clone of the new variable
					// that keeps the child's own numbers, and the parent's Length is rebuilt as
					// the sum of its children's lengths.
					List<VariableItem> oReferParentVariables = this.m_oVariables.GetReferParentVariables(oNewVariable.Number);
					foreach (VariableItem oParentVariable in oReferParentVariables)
					{
						int iVariableLength = 0;
						foreach (VariableItem oChildVariable in this.m_oVariables.GetChildVariables(oParentVariable.Number))
						{
							if (oNewVariable.Number.Equals(oChildVariable.OriginalVariableNumber))
							// 子供が参照している時には、番号とオリジナル変数番号を更新
							{
								VariableItem oNewVariableChild = oNewVariable.Clone() as VariableItem;
								oNewVariableChild.Number = oChildVariable.Number;
								oNewVariableChild.OriginalVariableNumber = oChildVariable.OriginalVariableNumber;
								int iChildIndex = this.m_oVariables.IndexOf(oChildVariable);

								EntryVariableNumberList(oChangedVariables, oChildVariable.Number);
								// 子供の変更をアンドゥ履歴に登録
								oUndoObjects.Add(UndoObjectInfo.Create(EnumObjectEditType.Edit, iChildIndex, this.m_oVariables[iChildIndex]));
								this.m_oVariables[iChildIndex] = oNewVariableChild;
								// For example, children with lengths 4 and 6 plus a referring
								// child whose new length is 10 give the parent a Length of 20.
								iVariableLength += oNewVariableChild.Length;
							}
							else
							{
								iVariableLength += oChildVariable.Length;
							}
						}

						// 親の長さを更新
						int iParentIndex = this.m_oVariables.IndexOf(oParentVariable);
						EntryVariableNumberList(oChangedVariables, oParentVariable.Number);
						oUndoObjects.Add(UndoObjectInfo.Create(EnumObjectEditType.Edit, iParentIndex, this.m_oVariables[iParentIndex]));
						// The parent is changed in place after its Edit entry is recorded, unlike
						// children, which are swapped for new objects.
						oParentVariable.Length = iVariableLength;
					}

					// 変数長が変わると別変数の変数長が変わる場合があるので、再計算する
					foreach (VariableItem oVariable in this.m_oVariables)
					{
						// Items whose Number.Number equals the edited one are skipped; only other
						// variables that depend on it are revisited.
						if (oVariable.Number.Number != oNewVariable.Number.Number)
						{
							bool bReCalc = false;
							int iLength = oVariable.Length;

							switch (oVariable.Type)
							{
								case EnumVariableType.Calculate:
									// Only expression-type calculations are examined; other
									// calculate types are never rebuilt here.
									if (oVariable.CalculateSettings.CalculateType != EnumCalculateType.Expression)
										continue;

									bool bUsedCalculate = false;
									foreach (MLCalculateOperator oEOpe in oVariable.CalculateSettings.ExpressionSettings.Operators)
									{
										if (oEOpe.TokenClass == EnumTokenClass.VARIABLE)
										{
											// The expression depends on the edited variable when
											// any VARIABLE token's Key equals its number; one
											// match is enough.
											if (oEOpe.Key.Equals(oNewVariable.Number))
											{
												bUsedCalculate = true;
												break;
											}
										}
									}

									if (!bUsedCalculate)
										continue;

									int iCalcIndex = this.m_oVariables.IndexOf(oVariable);
									EntryVariableNumberList(oChangedVariables, oVariable.Number);
									oUndoObjects.Add(UndoObjectInfo.Create(EnumObjectEditType.Edit, iCalcIndex, oVariable));
									// The expression is rebuilt from the current variables, as
									// seen from this variable's number.
									oVariable.CalculateSettings.ExpressionSettings.CreateExpression(GetExpressionVariable(EnumSetVariableType.Edit, oVariable.Number));
									break;
								case EnumVariableType.Condition:
									bool bUsedCondition = false;
									// Condition variables are checked the same way, with no type
									// filter.
									foreach (MLCalculateOperator oEOpe in oVariable.ConditionSettings.Condition.Operators)
									{
										if (oEOpe.TokenClass == EnumTokenClass.VARIABLE)
										{
											if (oEOpe.Key.Equals(oNewVariable.Number))
											{
												bUsedCondition = true;
												break;
											}
										}
									}

									if (!bUsedCondition)
										continue;

									int iIndex2 = this.m_oVariables.IndexOf(oVariable);
									EntryVariableNumberList(oChangedVariables, oVariable.Number);
									oUndoObjects.Add(UndoObjectInfo.Create(EnumObjectEditType.Edit, iIndex2, oVariable));
									oVariable.ConditionSettings.Condition.CreateExpression(GetExpressionVariable(EnumSetVariableType.Edit, oVariable.Number));
									break;
								case EnumVariableType.RFID:
									{
										bReCalc = false;
										iLength = oVariable.Length;

										// An RFID length is recalculated when a source variable is
										// the edited one, or is one of the referring parents whose
										// length changed above.
										switch (oVariable.RfidSettings.RFIDConfiguration)
										{
											case EnumRFIDConfiguration.SGTIN:
												if (oVariable.RfidSettings.SGTINSettings.VariableNumberGTIN.Equals(oNewVariable.Number))
												{
													bReCalc = true;
												}

												if (oVariable.RfidSettings.SGTINSettings.VariableNumberSN.Equals(oNewVariable.Number))
												{
													bReCalc = true;
												}

												if (!bReCalc)
												{
													foreach (VariableItem oPrev in oReferParentVariables)
													{
														if (oPrev.Number.Equals(oVariable.RfidSettings.SGTINSettings.VariableNumberGTIN) ||
															oPrev.Number.Equals(oVariable.RfidSettings.SGTINSettings.VariableNumberSN))
														{
															bReCalc = true;
															break;
														}
													}
												}

												if (bReCalc)
												{
													// SGTIN length is the two AI lengths plus the GTIN
													// and serial variables' lengths. For example, AI
													// lengths 3 and 4 with source lengths 14 and 20 give
													// 41.
													iLength = oVariable.RfidSettings.SGTINSettings.AISettingInfoGTIN.AILength + oVariable.RfidSettings.SGTINSettings.AISettingInfoSN.AILength;
													iLength += this.m_oVariables.GetVariable(oVariable.RfidSettings.SGTINSettings.VariableNumberGTIN).Length;
													iLength += this.m_oVariables.GetVariable(oVariable.RfidSettings.SGTINSettings.VariableNumberSN).Length;

													// 子供の変更をアンドゥ履歴に登録
													int iChildIndex = this.m_oVariables.IndexOf(oVariable);
													EntryVariableNumberList(oChangedVariables, oVariable.Number);
													oUndoObjects.Add(UndoObjectInfo.Create(EnumObjectEditType.Edit, iChildIndex, this.m_oVariables[iChildIndex]));
													oVariable.Length = iLength;
												}
												break;
											case EnumRFIDConfiguration.SSCC:
												if (oVariable.RfidSettings.SSCCSettings.VariableNumber.Equals(oNewVariable.Number))
												{
													bReCalc = true;
												}

												if (!bReCalc)
												{
													foreach (VariableItem oPrev in oReferParentVariables)
													{
														if (oPrev.Number.Equals(oVariable.RfidSettings.SSCCSettings.VariableNumber))
														{
															bReCalc = true;
															break;
														}
													}
												}

												if (bReCalc)
												{
													// SSCC, GRAI and GIAI each add one AI length to the
													// length of their single source variable.
													iLength = oVariable.RfidSettings.SSCCSettings.AISettingInfo.AILength;
													iLength += this.m_oVariables.GetVariable(oVariable.RfidSettings.SSCCSettings.VariableNumber).Length;

													// 子供の変更をアンドゥ履歴に登録
													int iChildIndex = this.m_oVariables.IndexOf(oVariable);
													EntryVariableNumberList(oChangedVariables, oVariable.Number);
													oUndoObjects.Add(UndoObjectInfo.Create(EnumObjectEditType.Edit, iChildIndex, this.m_oVariables[iChildIndex]));
													oVariable.Length = iLength;
												}
												break;
											case EnumRFIDConfiguration.GRAI:
												if (oVariable.RfidSettings.GRAISettings.VariableNumber.Equals(oNewVariable.Number))
												{
													bReCalc = true;
												}

												if (!bReCalc)
												{
													foreach (VariableItem oPrev in oReferParentVariables)
													{
														if (oPrev.Number.Equals(oVariable.RfidSettings.GRAISettings.VariableNumber))
														{
															bReCalc = true;
															break;
														}
													}
												}

												if (bReCalc)
												{
													iLength = oVariable.RfidSettings.GRAISettings.AISettingInfo.AILength;
													iLength += this.m_oVariables.GetVariable(oVariable.RfidSettings.GRAISettings.VariableNumber).Length;

													// 子供の変更をアンドゥ履歴に登録
													int iChildIndex = this.m_oVariables.IndexOf(oVariable);
													EntryVariableNumberList(oChangedVariables, oVariable.Number);
													oUndoObjects.Add(UndoObjectInfo.Create(EnumObjectEditType.Edit, iChildIndex, this.m_oVariables[iChildIndex]));
													oVariable.Length = iLength;
												}
												break;
											case EnumRFIDConfiguration.GIAI:
												if (oVariable.RfidSettings.GIAISettings.VariableNumber.Equals(oNewVariable.Number))
												{
													bReCalc = true;
												}

												if (!bReCalc)
												{
													foreach (VariableItem oPrev in oReferParentVariables)
													{
														if (oPrev.Number.Equals(oVariable.RfidSettings.GIAISettings.VariableNumber))
														{
															bReCalc = true;
															break;
														}
													}
												}

												if (bReCalc)
												{
													iLength = oVariable.RfidSettings.GIAISettings.AISettingInfo.AILength;
													iLength += this.m_oVariables.GetVariable(oVariable.RfidSettings.GIAISettings.VariableNumber).Length;

													// 子供の変更をアンドゥ履歴に登録
													int iChildIndex = this.m_oVariables.IndexOf(oVariable);
													EntryVariableNumberList(oChangedVariables, oVariable.Number);
													oUndoObjects.Add(UndoObjectInfo.Create(EnumObjectEditType.Edit, iChildIndex, this.m_oVariables[iChildIndex]));
													oVariable.Length = iLength;
												}
												break;
										}
									}
									break;
							}
						}
					}

					// One buffer item bundles every undo object gathered above, in the order they
					// were recorded.
					BufferItem oBufferItem = manager.Edit.CreateBufferItem(this.TypeName, this.GetString("UndoOperation.UpdateVariable"));
					oBufferItem.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(oUndoObjects));

					// The grid is refreshed and focused only when the info view is loaded.
					if (this.InfoView.IsLoaded)
					{
						this.InfoView.Refresh();
						this.InfoView.grdView.SetGridFocus(oNewVariable);
					}

					// The advanced counter is saved only after every list change has been made.
					manager.File.MLFile.LastVariableNumber = iLastNumber;

					// ファイル管理情報を更新(フォームまたはサブラベル時)
					if (manager.File.FileType == EnumFileType.Layout || manager.File.FileType == EnumFileType.HeadTail)
					{
						// The design manager is notified for Layout and HeadTail files, and only
						// when some number changed; both managers receive the same buffer item.
						if (oChangedVariables.Count > 0)
							manager.Design.VariableChanged(oChangedVariables, oBufferItem);
					}

					// ファイル管理情報を更新(フォーム時)
					if (manager.File.FileType == EnumFileType.Layout)
					{
						// The input manager is notified only for Layout files.
						if (oChangedVariables.Count > 0)
							manager.Input.VariableChanged(oChangedVariables, oBufferItem);
					}

					manager.File.LoadReferFiles();
					manager.File.UpdateEdit();
					// The undo entry is registered after the file reload and the edit update.
					manager.Edit.RegisterUndoBufferItem(oBufferItem);

					// テスト印字をリセット
					if (oNowVariable.InputLength != oNewVariable.InputLength || oNowVariable.Name != oNewVariable.Name)
					{
						// A stored test print is reset only when the input length or the name
						// changed; other edits keep it.
						manager.Print.ResetPreviousTestPrintParam();
					}
				}
				// Any result other than OK is returned with the list untouched.
				return oResult;
			}
			catch (Exception oEx)
			{
				// After an exception the result is Error, but oNewVariable may already hold the
				// committed item if the failure came after the dialog closed.
				this.HandleException(oEx, true);
				return EnumResult.Error;
			}
		}

		/// <summary>
		/// 変数を挿入処理を行います。
		/// </summary>
		/// <param name="oVariableItem">挿入する変数</param>
		/// <returns>処理した結果</returns>
		public EnumResult InsertVariable(VariableItem oVariableItem)
		{
			try
			{
				if (!this.HasVariables)
				{
					MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_VariableListOperation"));
					return EnumResult.Error;
				}

				VariableItem oInsertPosVariable = oVariableItem;
				if (oInsertPosVariable != null)
				{
					// A child item cannot serve as the insertion point, whereas a null position
					// means the new variable is appended at the end of the list.
					if (oInsertPosVariable.IsChild)
					{
						MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_InsertPosition"));
						return EnumResult.Error;
					}
				}

				// One slot is reserved for the item being inserted: with 9999 parents the limit is
				// -1, and the method warns before any dialog opens.
				int iCreateLimit = 9999 - (this.m_oVariables.GetParentVariableCount() + 1);
				if (iCreateLimit < 0)
				{
					MessageBoxBase.ShowWarnningLevelMessage(this.GetString("MessageBoxText.W_VariableOver"));

					return EnumResult.Error;
				}

				VariableItem oNewItem = new VariableItem();
				this.BeginEdit(oNewItem);
				// The full name list is passed here, since a new name may match none of the
				// existing names.
				List<string> oVariableNames = this.m_oVariables.GetNames();

				DialogUndoRedoManager oDialogUndoRedoManager = this.m_oDialogUndoRedoManager;
				SetVariable oSetVarialbeDialog = new SetVariable()
				{
					Owner = System.Windows.Window.GetWindow(manager.Window.Main),
					SetVariableType = EnumSetVariableType.Add,
					VariableAddType = EnumVariableAddType.All,
					VariableNames = oVariableNames,
					InsertVariableNumber = oInsertPosVariable?.Number.Clone() as VariableNumber,
					DialogUndoRedoManager = oDialogUndoRedoManager,
					CreateLimit = iCreateLimit,
					DataContext = oNewItem,
				};
				EnumResult oResult = oSetVarialbeDialog.ShowDialog(out string _);
				oDialogUndoRedoManager.Dialog = null;
				if (oResult == EnumResult.OK)
				{
					List<VariableNumber> oChangedVariables = new List<VariableNumber>();

					ArrayOfUndoObjectInfo oUndoObjects = new ArrayOfUndoObjectInfo();
					VariableItem oNewVariable = oSetVarialbeDialog.DataContext as VariableItem;
					List<VariableItem> oAddVariables;
					this.CommitEdit(oNewVariable, out oAddVariables);

					int iLastNumber = manager.File.MLFile.LastVariableNumber;
					List<int> oNumbers = this.m_oVariables.GetVariableParentNumbers();
					oNumbers.Add(oNewVariable.Number.Number);

					// New items go in front of the position variable, or at Count when no position
					// was given.
					int iIndex = oInsertPosVariable != null ? this.m_oVariables.IndexOf(oInsertPosVariable) : this.m_oVariables.Count;
					foreach (VariableItem oAddVariable in oAddVariables)
					{
						if (oAddVariable.IsNewChild)
						{
							oAddVariable.IsNewChild = false;

							LibNumber<int>.GetNewNumber(oNumbers, 1, int.MaxValue - 1, iLastNumber, null, out int iNewChildNumber);
							iLastNumber = iNewChildNumber;
							oNumbers.Add(iNewChildNumber);
							VariableItem oNewChild = (oAddVariable.Clone() as VariableItem);
							oNewChild.Number = new VariableNumber() { Number = iNewChildNumber, Child = 0 };
							oUndoObjects.Add(UndoObjectInfo.Create(EnumObjectEditType.Add, iIndex, oNewChild));
							// Standalone copies of new children go first, each in front of the new
							// variable.
							this.m_oVariables.Insert(iIndex, oNewChild);
							EntryVariableNumberList(oChangedVariables, oNewChild.Number);
							iIndex++;

							oAddVariable.OriginalVariableNumber = oNewChild.Number.Clone() as VariableNumber;
						}
					}

					oUndoObjects.Add(UndoObjectInfo.Create(EnumObjectEditType.Add, iIndex, oNewVariable));
					// The new variable follows its standalone copies, and its committed children
					// come after it. For example, inserting at 3 with one new child and two
					// children puts the copy at 3, the variable at 4 and the children at 5 and 6,
					// so the old item at 3 moves to 7.
					this.m_oVariables.Insert(iIndex, oNewVariable);
					EntryVariableNumberList(oChangedVariables, oNewVariable.Number);
					iIndex++;

					foreach (VariableItem oVariable in oAddVariables)
					{
						oUndoObjects.Add(UndoObjectInfo.Create(EnumObjectEditType.Add, iIndex, oVariable));
						this.m_oVariables.Insert(iIndex, oVariable);
						EntryVariableNumberList(oChangedVariables, oVariable.Number);
						iIndex++;
					}

					if (this.InfoView.IsLoaded)
					{
						this.InfoView.Refresh();
						// Focus returns to the position variable, which is null when the new
						// variable was appended.
						this.InfoView.grdView.SetGridFocus(oInsertPosVariable);
					}

					BufferItem oBufferItem = manager.Edit.CreateBufferItem(this.TypeName, this.GetString("UndoOperation.InsertVariable"));
					oBufferItem.SetBufferItems(this.TypeName, MyUndoRedoItem.CreateBufferItem(oUndoObjects));

					// The counter is stored only on the OK path, after every insertion.
					manager.File.MLFile.LastVariableNumber = iLastNumber;

					// ファイル管理情報を更新(フォームまたはサブラベル時)
					if (manager.File.FileType == EnumFileType.Layout || manager.File.FileType == EnumFileType.HeadTail)
					{
						if (oChangedVariables.Count > 0)
							manager.Design.VariableChanged(oChangedVariables, oBufferItem);
					}

					// ファイル管理情報を更新(フォーム時)
					if (manager.File.FileType == EnumFileType.Layout)
					{
						// As in the update, only Layout files also notify the input manager.
						if (oChangedVariables.Count > 0)
							manager.Input.VariableChanged(oChangedVariables, oBufferItem);
					}

					manager.File.LoadReferFiles();
					manager.File.UpdateEdit();
					// Cancel skips all of this and leaves both the list and the last number
					// unchanged.
					manager.Edit.RegisterUndoBufferItem(oBufferItem);
				}
				return oResult;
			}
			catch (Exception oEx)
			{
				// Any exception goes to HandleException, and the method returns Error.
				this.HandleException(oEx, true);
				return EnumResult.Error;
			}
		}
		#endregion
	}
}
