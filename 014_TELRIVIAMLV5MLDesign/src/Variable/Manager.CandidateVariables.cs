/*
 * Builds the candidate lists offered while a variable is being set up, by filtering the manager's
 * m_oVariables by type, child status and position relative to the variable being set
 * (bSelfNumber). It also reads state from the SetVariable dialog that hosts a given UI element.
 * Those dialog accessors find the window with Window.GetWindow and fall back to defaults (Add,
 * null, 0, or nothing done) when the element is not inside a SetVariable. Most list builders take
 * the dialog mode: in Edit the item with bSelfNumber is left out, in other modes it is still
 * tested. Several builders keep a bPrevious flag that turns true once the walk reaches
 * bSelfNumber, so types that must precede the variable are rejected from there on. The list
 * builders return a new list, which is empty when HasVariables is false, except that
 * GetAddVariable still holds its leading placeholder entry.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.MLDesign.Variable.UI.Dialog;

namespace TELRIVIA.MLV5.MLDesign.Variable
{
	public partial class Manager : ManagerBase
	{
		/// <summary>
		/// Reports the mode of the SetVariable dialog that contains oUIElement. An element outside
		/// such a window reports Add, so a caller cannot tell "no dialog" from a real Add.
		/// </summary>
		public override EnumSetVariableType GetSetVariableType(UIElement oUIElement)
		{
			SetVariable setVariable = (Window.GetWindow(oUIElement) as SetVariable);

			if (setVariable != null)
			{
				return setVariable.SetVariableType;
			}

			return EnumSetVariableType.Add;
		}

		/// <summary>
		/// Returns the dialog's DataContext as a VariableItem. The result is null both when no
		/// SetVariable hosts the element and when the DataContext is of another type.
		/// </summary>
		public override VariableItem GetEditVariable(UIElement oUIElement)
		{
			SetVariable setVariable = (Window.GetWindow(oUIElement) as SetVariable);

			if (setVariable != null)
			{
				return setVariable.DataContext as VariableItem;
			}

			return null;
		}

		public override VariableNumber GetVariableNumber(UIElement oUIElement)
		{
			SetVariable setVariable = (Window.GetWindow(oUIElement) as SetVariable);

			if (setVariable != null)
			{
				switch (setVariable.SetVariableType)
				{
					// New and Edit both report the number being edited; Insert (a join child) reports the
					// number where the child is inserted. Any other mode returns null.
					case EnumSetVariableType.Add:
						return setVariable.EditVariableNumber;

					case EnumSetVariableType.Edit:
						return setVariable.EditVariableNumber;

					case EnumSetVariableType.Insert:
						return setVariable.InsertVariableNumber;
				}
			}

			// Reached when no SetVariable hosts the element, or when the dialog is in a mode other
			// than the three handled above.
			return null;
		}

		/// <summary>
		/// Asks the hosting dialog for its length. The fallback of 0 also stands for "no dialog",
		/// so callers cannot tell an empty length from a missing window.
		/// </summary>
		public override int GetEditVariableLength(UIElement oUIElement)
		{
			SetVariable setVariable = (Window.GetWindow(oUIElement) as SetVariable);

			if (setVariable != null)
			{
				return setVariable.GetLength();
			}

			return 0;
		}

		public override void SetEditVariableLength(UIElement oUIElement)
		{
			SetVariable setVariable = (Window.GetWindow(oUIElement) as SetVariable);

			if (setVariable != null)
			{
				// Nothing happens outside a SetVariable dialog. Inside one, the automatic length
				// is applied first and the default length second.
				setVariable.SetAutoLength();
				setVariable.SetDefaultLength();
			}
		}

		/// <summary>
		/// Offers input items (IsInputItem) that have no convert key yet. IsChild is not checked
		/// here, so an input child can appear. Position is ignored, so an item after the variable
		/// being set is offered as well.
		/// </summary>
		public List<VariableItem> GetConvetKeyVariable(EnumSetVariableType eSetVariableType, VariableNumber bSelfNumber)
		{
			List<VariableItem> oItems = new List<VariableItem>();

			if (this.HasVariables)
			{
				foreach (VariableItem oVariableItem in m_oVariables)
				{
					// The self item is skipped only in Edit. In Add or Insert, the item with
					// bSelfNumber goes on to the input and convert-key tests and can be listed.
					if (!oVariableItem.Number.Equals(bSelfNumber) || eSetVariableType != EnumSetVariableType.Edit)
					{
						if (oVariableItem.IsInputItem)
						{
							if (!oVariableItem.HasConvertKey)
							{
								oItems.Add(oVariableItem);
							}
						}
					}
				}
			}

			return oItems;
		}

		/// <summary>
		/// Walks m_oVariables in list order. bPrevious flips at the self item and stays true for
		/// the rest of the walk. Example in Add mode with [Input #1, Input #2 = self, Input #3]: #1
		/// passes because bPrevious is still false; #2 is tested with bPrevious already true and is
		/// rejected as Input; #3 is rejected the same way.
		/// </summary>
		public List<VariableItem> GetCopyBeforeVariable(EnumSetVariableType eSetVariableType, VariableNumber bSelfNumber)
		{
			List<VariableItem> oItems = new List<VariableItem>();

			if (this.HasVariables)
			{
				bool bPrevious = false;
				foreach (VariableItem oVariableItem in m_oVariables)
				{
					// In Edit the item itself is skipped. In New or Insert an item with the
					// same number is still tested, with bPrevious already true, so only Fix,
					// Join, input Sequence/DateTime and similar always-eligible types pass for
					// it.
					if (oVariableItem.Number.Equals(bSelfNumber))
					{
						bPrevious = true;

						if (eSetVariableType == EnumSetVariableType.Edit)
						{
							continue;
						}
					}

					// Child items are never offered; only top-level items go through the type
					// switch.
					if (!oVariableItem.IsChild)
					{
						bool bOk = false;

						// Fix, Join and input-mode Sequence/DateTime are allowed from any
						// position. Plain Input, before-timing Copy, non-input Sequence/DateTime
						// and print-number System items are allowed only before the self position.
						switch (oVariableItem.Type)
						{
							case EnumVariableType.Fix:
								bOk = true;
								break;

							case EnumVariableType.Input:
								if (!bPrevious)
								{
									bOk = true;
								}
								break;

							case EnumVariableType.Copy:
								// A Copy source must have Before timing and come before the self
								// position. Copies of other timings never qualify as a "before"
								// source.
								if (oVariableItem.CopySettings.Timing == EnumCopyTiming.Before && !bPrevious)
								{
									bOk = true;
								}
								break;

							case EnumVariableType.Join:
								bOk = true;
								break;

							case EnumVariableType.Sequence:
								if (oVariableItem.SequenceSettings.IsInput)
								{
									bOk = true;
								}
								else if (!bPrevious)
								{
									bOk = true;
								}
								break;

							case EnumVariableType.DateTime:
								if (oVariableItem.DateTimeSettings.IsInput)
								{
									bOk = true;
								}
								else if (!bPrevious)
								{
									bOk = true;
								}
								break;

							case EnumVariableType.System:
								if (oVariableItem.SystemSettings.SystemType == EnumSystemType.PrintNumber && !bPrevious)
								{
									bOk = true;
								}
								break;
						}

						if (bOk)
						{
							oItems.Add(oVariableItem);
						}
					}
				}
			}

			return oItems;
		}

		/// <summary>
		/// Follows the same walk as GetCopyBeforeVariable, but a wider set of types may stand
		/// before the self position. Copy items of any timing and Calculate items are accepted
		/// there. Example: a Copy whose timing is not Before, placed ahead of self, is listed here
		/// but not by GetCopyBeforeVariable.
		/// </summary>
		public List<VariableItem> GetCopyAfterVariable(EnumSetVariableType eSetVariableType, VariableNumber bSelfNumber)
		{
			List<VariableItem> oItems = new List<VariableItem>();

			if (this.HasVariables)
			{
				bool bPrevious = false;
				foreach (VariableItem oVariableItem in m_oVariables)
				{
					// bPrevious is set before the Edit skip, so in every mode the items after the
					// self entry count as following it.
					if (oVariableItem.Number.Equals(bSelfNumber))
					{
						bPrevious = true;

						if (eSetVariableType == EnumSetVariableType.Edit)
						{
							continue;
						}
					}

					if (!oVariableItem.IsChild)
					{
						bool bOk = false;

						switch (oVariableItem.Type)
						{
							case EnumVariableType.Fix:
								bOk = true;
								break;

							case EnumVariableType.Input:
							case EnumVariableType.Copy:
							case EnumVariableType.Calculate:
								// Input, Copy of any timing and Calculate of any type qualify only
								// while bPrevious is false, that is, only when they come before
								// the self entry.
								if (!bPrevious)
								{
									bOk = true;
								}
								break;

							case EnumVariableType.Join:
								bOk = true;
								break;

							case EnumVariableType.Sequence:
								if (oVariableItem.SequenceSettings.IsInput)
								{
									bOk = true;
								}
								else if (!bPrevious)
								{
									bOk = true;
								}
								break;

							case EnumVariableType.DateTime:
								if (oVariableItem.DateTimeSettings.IsInput)
								{
									bOk = true;
								}
								else if (!bPrevious)
								{
									bOk = true;
								}
								break;

							case EnumVariableType.System:
								if (oVariableItem.SystemSettings.SystemType == EnumSystemType.PrintNumber && !bPrevious)
								{
									bOk = true;
								}
								break;
						}

						if (bOk)
						{
							oItems.Add(oVariableItem);
						}
					}
				}
			}

			return oItems;
		}

		/// <summary>
		/// No position rule applies here: any non-child Fix, Input, Copy, Sequence, DateTime or
		/// Calculate item qualifies, as does a PrintNumber System item. Join items are not in the
		/// accepted types, so they are never offered.
		/// </summary>
		public List<VariableItem> GetJoinChildVariable(EnumSetVariableType eSetVariableType, VariableNumber bSelfNumber)
		{
			List<VariableItem> oItems = new List<VariableItem>();

			if (this.HasVariables)
			{
				foreach (VariableItem oVariableItem in m_oVariables)
				{
					// Sources here have no position rule; any non-child item of these types, or a
					// print-number System item, may be joined.
					if (!oVariableItem.Number.Equals(bSelfNumber) || eSetVariableType != EnumSetVariableType.Edit)
					{
						if (!oVariableItem.IsChild)
						{
							bool bOk = false;

							switch (oVariableItem.Type)
							{
								case EnumVariableType.Fix:
								case EnumVariableType.Input:
								case EnumVariableType.Copy:
								case EnumVariableType.Sequence:
								case EnumVariableType.DateTime:
								case EnumVariableType.Calculate:
									bOk = true;
									break;

								case EnumVariableType.System:
									if (oVariableItem.SystemSettings.SystemType == EnumSystemType.PrintNumber)
									{
										bOk = true;
									}
									break;
							}

							if (bOk)
							{
								oItems.Add(oVariableItem);
							}
						}
					}
				}
			}

			return oItems;
		}

		/// <summary>
		/// Accepts the same types as GetJoinChildVariable, plus Join items, and position is
		/// ignored.
		/// </summary>
		public List<VariableItem> GetCrossCheckCompareVariable(EnumSetVariableType eSetVariableType, VariableNumber bSelfNumber)
		{
			List<VariableItem> oItems = new List<VariableItem>();

			if (this.HasVariables)
			{
				foreach (VariableItem oVariableItem in m_oVariables)
				{
					if (!oVariableItem.Number.Equals(bSelfNumber) || eSetVariableType != EnumSetVariableType.Edit)
					{
						// This is the one builder where a child item can pass, and it passes only
						// when it is an input item. Every other child is dropped.
						if (!oVariableItem.IsChild || oVariableItem.IsInputItem)
						{
							bool bOk = false;

							switch (oVariableItem.Type)
							{
								case EnumVariableType.Fix:
								case EnumVariableType.Input:
								case EnumVariableType.Copy:
								case EnumVariableType.Sequence:
								case EnumVariableType.DateTime:
								case EnumVariableType.Calculate:
									bOk = true;
									break;

								case EnumVariableType.Join:
									bOk = true;
									break;

								case EnumVariableType.System:
									if (oVariableItem.SystemSettings.SystemType == EnumSystemType.PrintNumber)
									{
										bOk = true;
									}
									break;
							}

							if (bOk)
							{
								oItems.Add(oVariableItem);
							}
						}
					}
				}
			}

			return oItems;
		}

		/// <summary>
		/// Runs a nested query over m_oVariables for each outer candidate, so the cost grows with
		/// the square of the variable count. Example in Edit for C, with sequences A, B (Link to A)
		/// and C = self (Link): B fails the outer filter because it is a Link; A is dropped because
		/// B already links to it; C is self. The result is empty. If only C linked to A, A would
		/// stay, because C is ignored as a link owner.
		/// </summary>
		public List<VariableItem> GetSequenceLinkVariable(EnumSetVariableType eSetVariableType, VariableNumber bSelfNumber)
		{
			List<VariableItem> oItems = new List<VariableItem>();

			if (this.HasVariables)
			{
				// Only non-printer, non-child sequences that are not themselves Link
				// followers qualify. This keeps a link from pointing at another linking sequence.
				foreach (VariableItem oItem in this.m_oVariables.Where(oItem =>
					!oItem.IsChild &&
					oItem.Type == EnumVariableType.Sequence &&
					oItem.SequenceSettings.SequenceType != EnumSequenceType.Printer &&
					oItem.SequenceSettings.SequenceDetailSettings.IncrementsCondition != EnumIncrementsCondition.Link &&
					!(eSetVariableType == EnumSetVariableType.Edit && oItem.Number.Equals(bSelfNumber))))
				{
					// A sequence already named as LinkVariable by another Link sequence is
					// left out, so each sequence has at most one follower. The linking sequence
					// that is bSelfNumber is ignored, so the current variable keeps its own chosen
					// target when edited.
					if (this.m_oVariables.Where(oLink =>
						oLink.Type == EnumVariableType.Sequence &&
						!oLink.IsChild &&
						!oLink.Number.Equals(bSelfNumber) &&
						oLink.SequenceSettings.SequenceType != EnumSequenceType.Printer &&
						oLink.SequenceSettings.SequenceDetailSettings.IncrementsCondition == EnumIncrementsCondition.Link &&
						oItem.Number.Equals(oLink.SequenceSettings.SequenceDetailSettings.LinkVariable)).Count() == 0)
					{
						oItems.Add(oItem);
					}
				}
			}

			return oItems;
		}

		/// <summary>
		/// Offers only non-child Input items. Position is ignored, so an Input item after the self
		/// entry is also listed.
		/// </summary>
		public List<VariableItem> GetJudgeVariableItems(EnumSetVariableType eSetVariableType, VariableNumber bSelfNumber)
		{
			List<VariableItem> oItems = new List<VariableItem>();

			if (this.HasVariables)
			{
				foreach (VariableItem oVariableItem in m_oVariables)
				{
					if (!oVariableItem.Number.Equals(bSelfNumber) || eSetVariableType != EnumSetVariableType.Edit)
					{
						if (!oVariableItem.IsChild)
						{
							bool bOk = false;

							// Only Input items are offered: printing reads a judge value from the
							// input record. Every other type is rejected.
							if (oVariableItem.Type == EnumVariableType.Input)
							{
								bOk = true;
							}
							else
							{
								bOk = false;
							}

							if (bOk)
							{
								oItems.Add(oVariableItem);
							}
						}
					}
				}
			}

			return oItems;
		}

		/// <summary>
		/// Takes no mode parameter, so the item with bSelfNumber is left out in every mode. Each
		/// remaining item is tested by ValidateDateTimeReferencedVariable. The empty list created
		/// first is replaced by the query result only when variables exist.
		/// </summary>
		public List<VariableItem> GetDateTimeReferencedVariable(VariableNumber bSelfNumber)
		{
			List<VariableItem> oItems = new List<VariableItem>();

			if (this.HasVariables)
			{
				oItems = m_oVariables.Where(oItem => !oItem.Number.Equals(bSelfNumber) && ValidateDateTimeReferencedVariable(oItem)).ToList();
			}

			return oItems;
		}

		/// <summary>
		/// Keeps items whose GetHierarchy() equals nLevel and that pass ValidateIncreaseVariable.
		/// IsChild is not checked; the level test alone decides which layer is offered.
		/// </summary>
		public List<VariableItem> GetIncreaseVariable(EnumSetVariableType eSetVariableType, VariableNumber bSelfNumber, int nLevel)
		{
			List<VariableItem> oItems = new List<VariableItem>();

			if (this.HasVariables)
			{
				foreach (VariableItem oItem in m_oVariables.Where(delegate(VariableItem oVariableItem)
				{
					// The mode/self test and the level test short-circuit, so
					// ValidateIncreaseVariable is called only for items at the requested level
					// that are not the edited self.
					if ((eSetVariableType == EnumSetVariableType.Edit && oVariableItem.Number.Equals(bSelfNumber)) ||
						nLevel != oVariableItem.GetHierarchy())
					{
						return false;
					}

					if (ValidateIncreaseVariable(oVariableItem))
					{
						return true;
					}

					return false;
				}))
				{
					oItems.Add(oItem);
				}
			}

			return oItems;
		}

		/// <summary>
		/// Position matters here only for Calculate items. Sequence and DateTime items are accepted
		/// anywhere, whatever their input setting. Copy items are accepted only with Before timing,
		/// wherever they sit. Example: an Expression Calculate ahead of self is listed, while the
		/// same item after self is not.
		/// </summary>
		public override List<VariableItem> GetExpressionVariable(EnumSetVariableType eSetVariableType, VariableNumber bSelfNumber)
		{
			List<VariableItem> oItems = new List<VariableItem>();

			if (this.HasVariables)
			{
				bool bPrevious = false;
				foreach (VariableItem oVariableItem in m_oVariables)
				{
					if (oVariableItem.Number.Equals(bSelfNumber))
					{
						bPrevious = true;

						if (eSetVariableType == EnumSetVariableType.Edit)
						{
							continue;
						}
					}

					if (!oVariableItem.IsChild)
					{
						bool bOk = false;

						switch (oVariableItem.Type)
						{
							case EnumVariableType.Fix:
							case EnumVariableType.Input:
							case EnumVariableType.Sequence:
							case EnumVariableType.DateTime:
								bOk = true;
								break;

							case EnumVariableType.Copy:
								if (oVariableItem.CopySettings.Timing == EnumCopyTiming.Before)
								{
									bOk = true;
								}
								break;

							case EnumVariableType.Join:
								bOk = true;
								break;

							case EnumVariableType.Calculate:
								// A Calculate source must be an Expression calculation placed before the
								// self position; other calculate types are never offered.
								if (oVariableItem.CalculateSettings.CalculateType == EnumCalculateType.Expression && !bPrevious)
								{
									bOk = true;
								}
								break;

							case EnumVariableType.System:
								if (oVariableItem.SystemSettings.SystemType == EnumSystemType.PrintNumber)
								{
									bOk = true;
								}
								break;
						}

						if (bOk)
						{
							oItems.Add(oVariableItem);
						}
					}
				}
			}

			return oItems;
		}

		/// <summary>
		/// No position rule applies. Calculate items are accepted unless their type is Pass. Copy
		/// items need Before timing, and System items must be PrintNumber. Fix, Input, Sequence,
		/// DateTime and Join items are always accepted.
		/// </summary>
		public override List<VariableItem> GetCheckDigitItemVariable(EnumSetVariableType eSetVariableType, VariableNumber bSelfNumber)
		{
			List<VariableItem> oItems = new List<VariableItem>();

			if (this.HasVariables)
			{
				foreach (VariableItem oVariableItem in m_oVariables)
				{
					if (!oVariableItem.Number.Equals(bSelfNumber) || eSetVariableType != EnumSetVariableType.Edit)
					{
						if (!oVariableItem.IsChild)
						{
							bool bOk = false;

							switch (oVariableItem.Type)
							{
								case EnumVariableType.Fix:
								case EnumVariableType.Input:
								case EnumVariableType.Sequence:
								case EnumVariableType.DateTime:
									bOk = true;
									break;

								case EnumVariableType.Copy:
									if (oVariableItem.CopySettings.Timing == EnumCopyTiming.Before)
									{
										bOk = true;
									}
									break;

								case EnumVariableType.Join:
									bOk = true;
									break;

								case EnumVariableType.Calculate:
									if (oVariableItem.CalculateSettings.CalculateType != EnumCalculateType.Pass)
									{
										bOk = true;
									}
									break;

								case EnumVariableType.System:
									if (oVariableItem.SystemSettings.SystemType == EnumSystemType.PrintNumber)
									{
										bOk = true;
									}
									break;
							}

							if (bOk)
							{
								oItems.Add(oVariableItem);
							}
						}
					}
				}
			}

			return oItems;
		}

		/// <summary>
		/// The result always starts with a placeholder at index 0, even when there are no
		/// variables. The placeholder is a new Fix item with a fresh VariableNumber and the
		/// localised "no addition" name.
		/// </summary>
		public List<VariableItem> GetAddVariable(EnumSetVariableType eSetVariableType, VariableNumber bSelfNumber)
		{
			List<VariableItem> oItems = new List<VariableItem>();

			VariableItem oNoAddItem = new VariableItem(EnumVariableType.Fix);
			oNoAddItem.Number = new VariableNumber();
			oNoAddItem.Name = this.GetString("PassTimeSettings.NoAddition");

			oItems.Add(oNoAddItem);

			if (this.HasVariables)
			{
				foreach (VariableItem oItem in m_oVariables.Where(delegate(VariableItem oVariableItem)
				{
					if ((eSetVariableType == EnumSetVariableType.Edit && oVariableItem.Number.Equals(bSelfNumber)))
					{
						return false;
					}

					// Only Input, Copy, Join, Sequence and Calculate items are offered. IsChild
					// and position are not checked, so child items of these types are included,
					// while Fix, DateTime and System items never are.
					if (oVariableItem.Type == EnumVariableType.Input ||
						oVariableItem.Type == EnumVariableType.Copy ||
						oVariableItem.Type == EnumVariableType.Join ||
						oVariableItem.Type == EnumVariableType.Sequence ||
						oVariableItem.Type == EnumVariableType.Calculate)
					{
						return true;
					}

					return false;
				}))
				{
					oItems.Add(oItem);
				}
			}

			return oItems;
		}

		/// <summary>
		/// Applies the same rules as GetCheckDigitItemVariable, except that Calculate items are
		/// never offered.
		/// </summary>
		public List<VariableItem> GetPriceCheckCodeVariable(EnumSetVariableType eSetVariableType, VariableNumber bSelfNumber)
		{
			List<VariableItem> oItems = new List<VariableItem>();

			if (this.HasVariables)
			{
				foreach (VariableItem oVariableItem in m_oVariables)
				{
					if (!oVariableItem.Number.Equals(bSelfNumber) || eSetVariableType != EnumSetVariableType.Edit)
					{
						if (!oVariableItem.IsChild)
						{
							bool bOk = false;

							switch (oVariableItem.Type)
							{
								case EnumVariableType.Fix:
								case EnumVariableType.Input:
								case EnumVariableType.Sequence:
								case EnumVariableType.DateTime:
									bOk = true;
									break;

								case EnumVariableType.Copy:
									if (oVariableItem.CopySettings.Timing == EnumCopyTiming.Before)
									{
										bOk = true;
									}
									break;

								case EnumVariableType.Join:
									bOk = true;
									break;

								case EnumVariableType.System:
									if (oVariableItem.SystemSettings.SystemType == EnumSystemType.PrintNumber)
									{
										bOk = true;
									}
									break;
							}

							if (bOk)
							{
								oItems.Add(oVariableItem);
							}
						}
					}
				}
			}

			return oItems;
		}

		/// <summary>
		/// Uses the same acceptance rules as GetPriceCheckCodeVariable, but as separate code, so a
		/// change to one list does not carry over to the other.
		/// </summary>
		public List<VariableItem> GetPriceRoundVariable(EnumSetVariableType eSetVariableType, VariableNumber bSelfNumber)
		{
			List<VariableItem> oItems = new List<VariableItem>();

			if (this.HasVariables)
			{
				foreach (VariableItem oVariableItem in m_oVariables)
				{
					if (!oVariableItem.Number.Equals(bSelfNumber) || eSetVariableType != EnumSetVariableType.Edit)
					{
						if (!oVariableItem.IsChild)
						{
							bool bOk = false;

							switch (oVariableItem.Type)
							{
								case EnumVariableType.Fix:
								case EnumVariableType.Input:
								case EnumVariableType.Sequence:
								case EnumVariableType.DateTime:
									bOk = true;
									break;

								case EnumVariableType.Copy:
									if (oVariableItem.CopySettings.Timing == EnumCopyTiming.Before)
									{
										bOk = true;
									}
									break;

								case EnumVariableType.Join:
									bOk = true;
									break;

								case EnumVariableType.System:
									if (oVariableItem.SystemSettings.SystemType == EnumSystemType.PrintNumber)
									{
										bOk = true;
									}
									break;
							}

							if (bOk)
							{
								oItems.Add(oVariableItem);
							}
						}
					}
				}
			}

			return oItems;
		}
	}
}
