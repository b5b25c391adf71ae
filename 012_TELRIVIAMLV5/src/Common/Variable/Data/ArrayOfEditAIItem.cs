/*
 * Holds a list of EditAIItem entries and supports two operations on it: a deep copy that keeps
 * null slots, and a renumbering that places each item's AI setting, fixed value and input variable
 * under one given parent variable number. The renumbering makes two passes that share one list of
 * child numbers. The first pass keeps the child numbers recorded in each item's Org variables. The
 * second pass assigns numbers to children still at 0, so new numbers are drawn only after every
 * kept number is known.
 */
using System;
using System.Collections.Generic;

namespace TELRIVIA.MLV5.Common.Variable.Data
{
    /// <summary>
    /// 編集AIデータ項目リスト
    /// </summary>
    [Serializable()]
    public class ArrayOfEditAIItem : MLDataCollectionBase<EditAIItem>
    {
        /// <summary>
        /// 複製処理
        /// </summary>
        /// <returns>複製先オブジェクト</returns>
        public override object Clone()
        {
            // インスタンスを生成する。
            ArrayOfEditAIItem oClone = new ArrayOfEditAIItem();

            // 複製する。
            foreach (EditAIItem oItem in this)
            {
                // Null entries are copied as null, so the clone keeps the same count and order as
                // the source.
                if (oItem == null)
                {
                    oClone.Add(null);
                    continue;
                }

                EditAIItem oCloneItem = oItem.Clone() as EditAIItem;
                oClone.Add(oCloneItem);
            }

            return oClone;
        }

        /// <summary>
        /// 変数番号をリナンバーし、設定する。
        /// </summary>
        /// <param name="oVariableNumber">変数番号</param>
        public bool SetVariableNumber(VariableNumber oVariableNumber)
        {
            int nNewNumber;
            // Collects the child numbers already taken under the new parent. Every kept or newly
            // issued child is appended here, so each GetNewNumber call is given all children taken
            // so far.
            List<int> oOldChildNumbers = new List<int>();
            foreach (EditAIItem oEditAIItem in this)
            {
                if (oEditAIItem.AISetting != null)
                {
                    // AISetting is moved to the new parent only when an OrgAIVariable exists. The
                    // parent part comes from a clone of oVariableNumber and the child part from
                    // OrgAIVariable, and OriginalVariableNumber is cleared.
                    if (oEditAIItem.OrgAIVariable != null)
                    {
                        oEditAIItem.AISetting.OriginalVariableNumber = null;
                        oEditAIItem.AISetting.Number = oVariableNumber.Clone() as VariableNumber;
                        oEditAIItem.AISetting.Number.Child = oEditAIItem.OrgAIVariable.Number.Child;
                        oOldChildNumbers.Add(oEditAIItem.AISetting.Number.Child);
                    }
                }

                switch (oEditAIItem.ValueType)
                {
                    case EnumAIValueType.Fixed:
                        // The fixed value is handled like AISetting, but is keyed on
                        // OrgDataVariable.
                        if (oEditAIItem.OrgDataVariable != null)
                        {
                            oEditAIItem.Fix.OriginalVariableNumber = null;
                            oEditAIItem.Fix.Number = oVariableNumber.Clone() as VariableNumber;
                            oEditAIItem.Fix.Number.Child = oEditAIItem.OrgDataVariable.Number.Child;
                            oOldChildNumbers.Add(oEditAIItem.Fix.Number.Child);
                        }
                        break;
                    case EnumAIValueType.Variable:
                        if (oEditAIItem.OrgDataVariable != null)
                        {
                            // If the input variable still carries its Org copy's number, the Org
                            // copy's OriginalVariableNumber is carried over. Otherwise the
                            // variable's current number becomes its original before being
                            // replaced.
                            if (oEditAIItem.OrgDataVariable.Number.Equals(oEditAIItem.Variable.Number))
                            {
                                oEditAIItem.Variable.OriginalVariableNumber = oEditAIItem.OrgDataVariable.OriginalVariableNumber.Clone() as VariableNumber;
                            }
                            else
                            {
                                oEditAIItem.Variable.OriginalVariableNumber = oEditAIItem.Variable.Number.Clone() as VariableNumber;
                            }
                            oEditAIItem.Variable.Number = oVariableNumber.Clone() as VariableNumber;
                            oEditAIItem.Variable.Number.Child = oEditAIItem.OrgDataVariable.Number.Child;
                            oOldChildNumbers.Add(oEditAIItem.Variable.Number.Child);
                        }
                        break;
                }
            }

            // Second pass: items whose child part is still 0 get a fresh child number, and items
            // with a nonzero child keep the Number they already have.
            foreach (EditAIItem oEditAIItem in this)
            {
                if (oEditAIItem.AISetting != null)
                {
                    if (oEditAIItem.AISetting.Number.Child == 0)
                    {
                        // If no new number can be issued the method returns false at once, and
                        // items handled earlier in this call keep their new numbers.
                        if (!LibNumber<int>.GetNewNumber(oOldChildNumbers, out nNewNumber))
                        {
                            return false;
                        }

                        oEditAIItem.AISetting.Number = oVariableNumber.Clone() as VariableNumber;
                        oEditAIItem.AISetting.Number.Child = nNewNumber;
                        oOldChildNumbers.Add(nNewNumber);
                    }
                }

                switch (oEditAIItem.ValueType)
                {
                    case EnumAIValueType.Fixed:
                        // Fix and Variable are dereferenced here without a null check, so Fixed
                        // items are expected to carry a Fix and Variable items a Variable.
                        if (oEditAIItem.Fix.Number.Child == 0)
                        {
                            if (!LibNumber<int>.GetNewNumber(oOldChildNumbers, out nNewNumber))
                            {
                                return false;
                            }

                            oEditAIItem.Fix.OriginalVariableNumber = null;
                            oEditAIItem.Fix.Number = oVariableNumber.Clone() as VariableNumber;
                            oEditAIItem.Fix.Number.Child = nNewNumber;
                            oOldChildNumbers.Add(nNewNumber);
                        }
                        break;
                    case EnumAIValueType.Variable:
                        if (oEditAIItem.Variable.Number.Child == 0)
                        {
                            if (!LibNumber<int>.GetNewNumber(oOldChildNumbers, out nNewNumber))
                            {
                                return false;
                            }

                            // As in the first pass, the number held before renumbering is kept as
                            // OriginalVariableNumber before being replaced.
                            oEditAIItem.Variable.OriginalVariableNumber = oEditAIItem.Variable.Number.Clone() as VariableNumber;
                            oEditAIItem.Variable.Number = oVariableNumber.Clone() as VariableNumber;
                            oEditAIItem.Variable.Number.Child = nNewNumber;
                            oOldChildNumbers.Add(nNewNumber);
                        }
                        break;
                }
            }

            return true;
        }
    }
}
