/*
 * Keeps the list of variable items and answers lookups over it. A parent and its children share
 * the same Number.Number and are told apart by IsChild and Number.Child, so the parent, child and
 * relation queries all filter on Number.Number and then on IsChild. Flags such as sequence kinds,
 * global graphics, global external characters and convert keys are answered by asking each item.
 * GetReferVariable walks one variable's settings recursively, follows each variable number they
 * name, and gathers every item reached into a list owned by the caller;
 * GetPassTimeSettingsReferVariable is its helper for elapsed-time settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms.VisualStyles;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;

namespace TELRIVIA.MLV5.Common.Variable.Data
{
    /// <summary>
    /// 変数リスト
    /// </summary>
    [Serializable()]
    public class ArrayOfVariable : MLDataCollectionBase<VariableItem>
    {
        /// <summary>
        /// 複製処理
        /// </summary>
        /// <returns>複製先オブジェクト</returns>
        public override object Clone()
        {
            // インスタンスを生成する。
            ArrayOfVariable oClone = new ArrayOfVariable();

            // 複製する。
            foreach (VariableItem oItem in this)
            {
                // Each item is cloned without a null check, so the list is expected to hold no
                // null entries.
                VariableItem oCloneItem = oItem.Clone() as VariableItem;
                oClone.Add(oCloneItem);
            }

            return oClone;
        }

        /// <summary>
        /// 変数番号に対応する変数情報を取得する。
        /// </summary>
        /// <param name="oVariableNumber">変数番号</param>
        /// <returns>変数情報</returns>
        public VariableItem GetVariable(VariableNumber oVariableNumber)
        {
            // Returns the first item whose Number equals oVariableNumber, or null when none
            // matches; most lookups in GetReferVariable go through here.
            return this.Where(oItem => oItem.Number.Equals(oVariableNumber)).FirstOrDefault();
        }

        /// <summary>
        /// 指定した種類に一致する変数情報を取得する
        /// </summary>
        /// <param name="eVariableType">変数種類</param>
        /// <returns>変数情報リスト</returns>
        public List<VariableItem> GetVariable(EnumVariableType eVariableType)
        {
            // Returns an empty list, not null, when no item has that type.
            return this.Where(oItem => oItem.Type.Equals(eVariableType)).ToList();
        }

        /// <summary>
        /// 親変数の数を取得する。
        /// </summary>
        /// <returns>変数情報</returns>
        public int GetParentVariableCount()
        {
            // Only items with IsChild false are counted.
            return this.Where(oItem => !oItem.IsChild).Count();
        }

        /// <summary>
        /// 親変数情報を取得する。
        /// </summary>
        /// <param name="oVariableNumber">変数番号</param>
        /// <returns>変数情報</returns>
        public VariableItem GetParentVariables(VariableNumber oVariableNumber)
        {
            // Matches only on the parent part. For example, a number whose Number.Number is 7
            // returns the first non-child item with Number.Number 7, whatever the argument's child
            // part, or null if there is none.
            return this.Where(oItem => oItem.Number.Number == oVariableNumber.Number && !oItem.IsChild).FirstOrDefault();
        }

        /// <summary>
        /// 子のみ含む変数リストを取得する
        /// </summary>
        /// <param name="oVariableNumber"></param>
        /// <returns></returns>
        public List<VariableItem> GetChildVariables(VariableNumber oVariableNumber)
        {
            // Returns the children of that parent in list order, leaving the parent out. Join and
            // Symbol walks rely on this order to work out each child's character positions.
            return this.Where(oItem => oItem.Number.Number == oVariableNumber.Number && oItem.IsChild).ToList();
        }

        /// <summary>
        /// 親子あわせた関係を取りたいコツになる
        /// 関連する変数情報を取得する。
        /// </summary>
        /// <param name="oVariableNumber">変数番号</param>
        /// <returns>変数情報</returns>
        public List<VariableItem> GetRelationVariables(VariableNumber oVariableNumber)
        {
            // Returns the parent and its children together: every item whose Number.Number
            // matches, whatever its IsChild.
            return this.Where(oItem => oItem.Number.Number == oVariableNumber.Number).ToList();
        }

        /// <summary>
        /// 対象の子の変数番号を参照している親の変数をリストで取得する
        /// </summary>
        /// <param name="oVariableNumber"></param>
        /// <returns></returns>
        public List<VariableItem> GetReferParentVariables(VariableNumber oVariableNumber)
        {
            List<VariableItem> oItems = new List<VariableItem>();
            // Selects the children whose OriginalVariableNumber equals the given number and maps
            // each one to its parent.
            foreach (VariableItem oItem in this.Where(oItem => oItem.IsChild && oVariableNumber.Equals(oItem.OriginalVariableNumber)))
            {
                var rItem = GetParentVariables(oItem.Number);
                // Children with no parent item are skipped, and the Contains check adds a parent
                // shared by several matching children only once.
                if ((rItem != null) && !oItems.Contains(rItem))
                {
                    oItems.Add(rItem);
                }
            }

            return oItems;
        }

        /// <summary>
        /// 親変数の変数番号の配列を取得する
        /// </summary>
        /// <returns></returns>
        public List<int> GetVariableParentNumbers()
        {
            // Returns the parent part of each parent's number, in list order.
            return this.Where(oItem => !oItem.IsChild).Select(oItem => oItem.Number.Number).ToList();
        }

        /// <summary>
        /// 子変数の変数番号の配列を取得する
        /// </summary>
        /// <returns></returns>
        public List<int> GetVariableChildNumbers(VariableNumber oVariableNumber)
        {
            // Returns the child parts of the children under the argument's parent number.
            return this.Where(oItem => oItem.Number.Number == oVariableNumber.Number && oItem.IsChild).Select(oItem => oItem.Number.Child).ToList();
        }

        /// <summary>
        /// 親変数の名前リストを取得する
        /// </summary>
        /// <returns></returns>
        public List<string> GetNames()
        {
            // Returns names only for parents, in list order.
            return this.Where(oItem => !oItem.IsChild).Select(oItem => oItem.Name).ToList();
        }

        /// <summary>
        /// 対象の変数番号が変換キーとして使われているか
        /// </summary>
        /// <param name="oVariableNumber"></param>
        /// <returns></returns>
        public bool IsConverKey(VariableNumber oVariableNumber)
        {
            // True when at least one item with HasConvertKey uses the given number as its table
            // convert key.
            return this.Where(oItem => oItem.HasConvertKey && oVariableNumber.Equals(oItem.EditParameter.TableConvertSettings.ConvertKey)).Count() > 0;
        }

        /// <summary>
        /// 展開パターンで展開中の親変数のフィルター文章を取得する
        /// </summary>
        /// <returns></returns>
        public string GetFilterString()
        {
            StringBuilder sbFilter = new StringBuilder();

            // Only parents that are expanded contribute. With none, the result is the empty
            // string.
            foreach (VariableItem oVariable in this.Where(oItem => oItem.IsChild == false && oItem.IsExpanded == true))
            {
                // The joining " and " is written before every clause except the first.
                if (sbFilter.Length > 0)
                {
                    sbFilter.Append(" and ");
                }

                // Each clause excludes the children of one expanded parent. For example, expanded
                // parents 3 and 5 give (!([Number.Number] = 3 and [Number.Child] <> 0)) and
                // (!([Number.Number] = 5 and [Number.Child] <> 0)).
                sbFilter.Append(String.Format("(!([Number.Number] = {0} and [Number.Child] <> 0))", oVariable.Number.Number.ToString()));
            }

            return sbFilter.ToString();
        }

        /// <summary>
        /// 全域IDに紐づけられた画像があるか調べる
        /// </summary>
        /// <returns></returns>
        public bool HasGlobalGraphic()
        {
            // Each item decides for itself whether it is tied to a global graphic. The same
            // pattern holds for global external characters below.
            return this.Where(oItem => oItem.IsGlobalGraphic()).Count() > 0;
        }

        /// <summary>
        /// 全域ID付の外字があるか
        /// </summary>
        /// <returns></returns>
        public bool HasGlobalExternalChar()
        {
            return this.Where(oItem => oItem.IsGlobalExternalChar()).Count() > 0;
        }

        /// <summary>
        /// リスト内のインデックスを取得する
        /// </summary>
        /// <param name="oNumber"></param>
        /// <returns></returns>
        public int GetIndex(VariableNumber oNumber)
        {
            // Looks the item up with GetVariable and returns its position from IndexOf. When
            // nothing matches, IndexOf is given null.
            VariableItem item = GetVariable(oNumber);
            return this.IndexOf(item);
        }

        /// <summary>
        /// リスト内に連番保存設定を持つ項目があるか検索する
        /// </summary>
        /// <returns></returns>
        public bool HasSaveSequenceItem()
        {
            // The Has... checks are each true as soon as any item reports the matching sequence
            // kind.
            return this.Where(oItem => oItem.IsSaveSequenceItem(true)).Count() > 0;
        }

        public bool HasPrintNumberSequenceItem()
        {
            return this.Where(oItem => oItem.IsPrintNumberSequenceItem()).Count() > 0;
        }

        public bool HasItemSequenceItem()
        {
            return this.Where(oItem => oItem.IsItemSequenceItem()).Count() > 0;
        }

        // 連番データの紐づけのみのアイテムを取得する
        public VariableItem GetSequenceLinkTarget(VariableNumber oVariableNumber)
        {
            // Candidates are parent items with a link sequence whose LinkVariable equals the given
            // number.
            IEnumerable<VariableItem> oItems = this.Where(oItem => oItem.IsLinkSequenceItem() && !oItem.IsChild && oVariableNumber.Equals(oItem.SequenceSettings.SequenceDetailSettings.LinkVariable));
            // Returns a target only when exactly one item links to the number; no match or several
            // matches give null.
            if (oItems.Count() == 1)
            {
                VariableItem oItem = oItems.FirstOrDefault();
                return oItem;
            }

            return null;
        }

        /// <summary>
        /// リスト内の連番設定のJUDGE値を条件により初期化する
        /// </summary>
        /// <param name="bSave"></param>
        public void InitJudgeSequenceValue(bool bSave = true)
        {
            // Hands the same bSave to each item, in list order.
            foreach (VariableItem oItem in this)
            {
                oItem.InitJudgeSequenceValue(bSave);
            }
        }

        /// <summary>
        /// 対象変数が参照している変数を検索する。
        /// </summary>
        /// <param name="oItem">変数項目</param>
        /// <param name="oVariables">変数リスト</param>
        /// <param name="oReferVariables">参照変数リスト</param>
        /// <param name="nSPos">開始位置が指定されている場合のみ入力。結合参照時の子参照判断に使用</param>
        /// <param name="nEPos">開始位置が指定されている場合のみ入力。結合参照時の子参照判断に使用</param>
        public static void GetReferVariable(int nLevel, VariableItem oItem, ArrayOfVariable oVariables, List<VariableItem> oReferVariables, int nSPos = -1, int nEPos = -1)
        {
            // Depth passed to every nested call, so the depth grows by one per level of reference.
            int nNextCheckCount = nLevel + 1;


            // A null item ends this branch of the walk; every nested call below also checks for
            // null before recursing.
            if (oItem == null)
            {
                return;
            }

            // 記号結合だけは、リストに結合指定が含まれる可能性があるためその可能性をすり抜ける
            if (oItem.Type == EnumVariableType.Join || oItem.Type == EnumVariableType.Symbol)
            {
                // Join and Symbol items are added only once, but an earlier listing never stops
                // their walk. Each visit walks their children again, possibly under a different
                // nSPos/nEPos range.
                if (!oReferVariables.Contains(oItem))
                {
                    oReferVariables.Add(oItem);
                }
            }
            else
            {
                // For all other types, an item already listed ends the walk here, so such a
                // variable is expanded only once. Cycles that pass through Join or Symbol are
                // bounded only by the depth check below.
                if (oReferVariables.Contains(oItem))
                {
                    return;
                }
                else
                {
                    oReferVariables.Add(oItem);
                }
            }

            // Depth cap: with a top call at nLevel 0, an item reached at nLevel 998 is still added
            // to the list, but its own references are not followed.
            if (nNextCheckCount >= 999)
            {
                return;
            }

            VariableItem oFoundItem;

            // 税金表現切替
            if (oItem.EditParameter.TaxEditSettings.IsEnabled)
            {
                // With tax switching enabled, the variable that selects the tax form is followed,
                // whatever the item's type.
                if (oItem.EditParameter.TaxEditSettings.TaxSelectionType == EnumTaxSelectionType.Variable)
                {
                    oFoundItem = oVariables.GetVariable(oItem.EditParameter.TaxEditSettings.TaxVariableSelectionNumber);
                    if (oFoundItem != null)
                    {
                        GetReferVariable(nNextCheckCount, oFoundItem, oVariables, oReferVariables);
                    }
                }
            }

            switch (oItem.Type)
            {
                case EnumVariableType.Copy:
                    // The source range runs from the copy's StartPos to its EndPos, clamped to
                    // StartPos + Length - 1. For example, StartPos 2, Length 5 and EndPos 10 pass
                    // 2 and 6.
                    VariableItem oCopyFoundItem = oVariables.GetVariable(oItem.CopySettings.CopyVariable);
                    if (oCopyFoundItem != null)
                    {
                        GetReferVariable(nNextCheckCount, oCopyFoundItem, oVariables, oReferVariables, oItem.CopySettings.StartPos, Math.Min(oItem.CopySettings.EndPos, oItem.CopySettings.StartPos + oItem.Length - 1));// 終了位置が開始位置よりあと、文字数を超えていた場合調整
                    }
                    break;
                case EnumVariableType.Join:
                    // A Join's children sit end to end starting at position 1, and nJoinSPos is
                    // the first position of the current child.
                    int nJoinSPos = 1;
                    foreach (VariableItem oJoinItem in oVariables.GetChildVariables(oItem.Number))
                    {
                        // A child is walked when no range was given (either bound -1) or when its
                        // span overlaps the range. For example, children of lengths 3, 4 and 2
                        // span 1-3, 4-7 and 8-9; a range of 5 to 8 walks the second and third.
                        if (nSPos == -1 || nEPos == -1
                            || (nJoinSPos + oJoinItem.Length - 1 >= nSPos
                            && nJoinSPos <= nEPos))
                        {
                            GetReferVariable(nNextCheckCount, oJoinItem, oVariables, oReferVariables);

                            // 質問項目の場合
                            if (oJoinItem.OriginalVariableNumber != null && oJoinItem.OriginalVariableNumber.IsValid)
                            {
                                // A child with a valid OriginalVariableNumber also pulls in the
                                // variable it was taken from.
                                VariableItem oOrgVar = oVariables.GetVariable(oJoinItem.OriginalVariableNumber);
                                if (oOrgVar != null)
                                {
                                    GetReferVariable(nNextCheckCount, oOrgVar, oVariables, oReferVariables);
                                }
                            }
                        }

                        // The position advances for every child, walked or not, so later children
                        // keep their true offsets.
                        nJoinSPos += oJoinItem.Length;
                    }

                    // 結合桁チェックしている場合、比較対象も関連変数
                    if (oItem.JoinSettings.CrossCheckSettings.IsEnabled)
                    {
                        // With cross-checking enabled, the comparison variable is also a
                        // reference.
                        VariableItem oCompareItem = oVariables.GetVariable(oItem.JoinSettings.CrossCheckSettings.CompareVariable);
                        if (oCompareItem != null)
                        {
                            GetReferVariable(nNextCheckCount, oCompareItem, oVariables, oReferVariables);
                        }
                    }
                    break;
                case EnumVariableType.Sequence:
                    // Layout sequences can refer to a link variable and to judge-item variables,
                    // while Char sequences refer only to a link variable.
                    switch (oItem.SequenceSettings.SequenceType)
                    {
                        case EnumSequenceType.Layout:
                            if (oItem.SequenceSettings.SequenceDetailSettings.IncrementsCondition == EnumIncrementsCondition.Link)
                            {
                                VariableItem oLinkItem = oVariables.GetVariable(oItem.SequenceSettings.SequenceDetailSettings.LinkVariable);
                                if (oLinkItem != null)
                                {
                                    GetReferVariable(nNextCheckCount, oLinkItem, oVariables, oReferVariables);
                                }
                            }
                            if (oItem.SequenceSettings.SequenceDetailSettings.SaveMethod == EnumSequenceSaveMethod.CondtionItem)
                            {
                                // Each enabled judge item adds its variable; disabled ones are
                                // skipped.
                                foreach (JudgeItem oJudgeItem in oItem.SequenceSettings.SequenceDetailSettings.JudgeValueSettings.JudgeItems)
                                {
                                    // 使用する場合
                                    if (oJudgeItem.IsEnabled)
                                    {
                                        VariableItem oReferVariable = oVariables.GetVariable(oJudgeItem.Variable);
                                        if (oReferVariable != null)
                                        {
                                            GetReferVariable(nNextCheckCount, oReferVariable, oVariables, oReferVariables);
                                        }
                                    }
                                }
                            }
                            break;
                        case EnumSequenceType.Char:
                            if (oItem.SequenceSettings.SequenceDetailSettings.IncrementsCondition == EnumIncrementsCondition.Link)
                            {
                                VariableItem oLinkItem = oVariables.GetVariable(oItem.SequenceSettings.SequenceDetailSettings.LinkVariable);
                                if (oLinkItem != null)
                                {
                                    GetReferVariable(nNextCheckCount, oLinkItem, oVariables, oReferVariables);
                                }
                            }
                            break;
                    }

                    break;
                case EnumVariableType.DateTime:
                    // 入力日時の場合
                    if (oItem.DateTimeSettings.IsInput)
                    {
                        // 増加するときは使われる変数
                        if (oItem.DateTimeSettings.IncreaseVariable != null && oItem.DateTimeSettings.IncreaseVariable.IsValid)
                        {
                            // Input date-times follow only their increase variable. The
                            // ReferencedVariable branch below is reached only when IsInput is
                            // false, while pass-time variables are followed in either case.
                            VariableItem oIncreaseRuleItem = oVariables.GetVariable(oItem.DateTimeSettings.IncreaseVariable);
                            if (oIncreaseRuleItem != null)
                            {
                                GetReferVariable(nNextCheckCount, oIncreaseRuleItem, oVariables, oReferVariables);
                            }
                        }
                    }

                    // 変数を使用するとき
                    else if (oItem.DateTimeSettings.DateTimeType == EnumDateTimeType.Variable)
                    {
                        if (oItem.DateTimeSettings.ReferencedVariable != null && oItem.DateTimeSettings.ReferencedVariable.IsValid)
                        {
                            VariableItem oRuleItem = oVariables.GetVariable(oItem.DateTimeSettings.ReferencedVariable);
                            if (oRuleItem != null)
                            {
                                GetReferVariable(nNextCheckCount, oRuleItem, oVariables, oReferVariables);
                            }
                        }
                    }

                    // 経過時間で使用する変数
                    GetPassTimeSettingsReferVariable(oItem.DateTimeSettings.PassTimeSettings, nNextCheckCount, oVariables, oReferVariables);

                    break;
                case EnumVariableType.Calculate:
                    switch (oItem.CalculateSettings.CalculateType)
                    {
                        case EnumCalculateType.Expression:
                            // 演算優先度の高い区間指定した変数
                            foreach (MLCalculateOperator oOperator in oItem.CalculateSettings.ExpressionSettings.Operators)
                            {
                                if (oOperator.TokenClass == EnumTokenClass.VARIABLE)
                                {
                                    // Only VARIABLE tokens name variables. Their Key is cast to
                                    // VariableNumber, and the operator's SPos/EPos limit which
                                    // Join or Symbol children count.
                                    VariableItem oCalcItem = oVariables.GetVariable((VariableNumber)oOperator.Key);
                                    if (oCalcItem != null)
                                    {
                                        GetReferVariable(nNextCheckCount, oCalcItem, oVariables, oReferVariables, oOperator.SPos, oOperator.EPos);

                                    }
                                }
                            }
                            break;
                        case EnumCalculateType.CheckDigit:
                            // Only check-digit items of Variable type name a variable. Their
                            // StartPos/EndPos act as the range, as with operators.
                            foreach (CheckDigitItemVariable oItemVariable in oItem.CalculateSettings.CheckDigitSettings.Items)
                            {
                                if (oItemVariable.ItemType == EnumCheckDigitItemType.Variable)
                                {
                                    VariableItem oCalcItem = oVariables.GetVariable(oItemVariable.Number);
                                    if (oCalcItem != null)
                                    {
                                        GetReferVariable(nNextCheckCount, oCalcItem, oVariables, oReferVariables, oItemVariable.StartPos, oItemVariable.EndPos);
                                    }
                                }
                            }
                            break;
                        case EnumCalculateType.PriceRound:
                            // PriceRound and PriceCheckCode each name one source variable with its
                            // own start and end positions.
                            var priceRountCalcItem = oVariables.GetVariable(oItem.CalculateSettings.PriceRoundSettings.VariableNumber);
                            if (priceRountCalcItem != null)
                            {
                                GetReferVariable(nNextCheckCount, priceRountCalcItem, oVariables, oReferVariables, oItem.CalculateSettings.PriceRoundSettings.StartPos, oItem.CalculateSettings.PriceRoundSettings.EndPos);
                            }
                            break;
                        case EnumCalculateType.PriceCheckCode:
                            var priceCheckCodeCalcItem = oVariables.GetVariable(oItem.CalculateSettings.PriceCheckCodeSettings.VariableNumber);
                            if (priceCheckCodeCalcItem != null)
                            {
                                GetReferVariable(nNextCheckCount, priceCheckCodeCalcItem, oVariables, oReferVariables, oItem.CalculateSettings.PriceCheckCodeSettings.StartPos, oItem.CalculateSettings.PriceCheckCodeSettings.EndPos);
                            }
                            break;
                    }
                    break;
                case EnumVariableType.Condition:
                    // 演算優先度の高い区間指定した変数
                    foreach (MLCalculateOperator oOperator in oItem.ConditionSettings.Condition.Operators)
                    {
                        if (oOperator.TokenClass == EnumTokenClass.VARIABLE)
                        {
                            // Condition operators are handled in the same way as expression
                            // operators above.
                            VariableItem oCalcItem = oVariables.GetVariable((VariableNumber)oOperator.Key);
                            if (oCalcItem != null)
                            {
                                GetReferVariable(nNextCheckCount, oCalcItem, oVariables, oReferVariables, oOperator.SPos, oOperator.EPos);

                            }
                        }
                    }

                    // The true and false results add variables only when the condition yields a
                    // value and that side is of Variable type.
                    if (oItem.ConditionSettings.IsValue)
                    {
                        if (oItem.ConditionSettings.ValueTypeOfTrue == EnumConditionValueType.Variable)
                        {
                            VariableItem oTrueItem = oVariables.GetVariable(oItem.ConditionSettings.VariableOfTrue);
                            if (oTrueItem != null)
                            {
                                GetReferVariable(nNextCheckCount, oTrueItem, oVariables, oReferVariables);
                            }
                        }
                        if (oItem.ConditionSettings.ValueTypeOfFalse == EnumConditionValueType.Variable)
                        {
                            VariableItem oFalseItem = oVariables.GetVariable(oItem.ConditionSettings.VariableOfFalse);
                            if (oFalseItem != null)
                            {
                                GetReferVariable(nNextCheckCount, oFalseItem, oVariables, oReferVariables);
                            }
                        }
                    }
                    break;
                case EnumVariableType.Symbol:
                    // Symbol items use the same positional child selection as Join, counting from
                    // position 1.
                    int nSymbolSPos = 1;
                    foreach (VariableItem oSymbolItem in oVariables.GetChildVariables(oItem.Number))
                    {
                        if (nSPos == -1 || nEPos == -1
                            || (nSymbolSPos + oSymbolItem.Length - 1 >= nSPos
                            && nSymbolSPos <= nEPos))
                        {
                            GetReferVariable(nNextCheckCount, oSymbolItem, oVariables, oReferVariables);

                            // 質問項目の場合
                            if (oSymbolItem.OriginalVariableNumber != null && oSymbolItem.OriginalVariableNumber.IsValid)
                            {
                                VariableItem oOrgVar = oVariables.GetVariable(oSymbolItem.OriginalVariableNumber);
                                if (oOrgVar != null)
                                {
                                    GetReferVariable(nNextCheckCount, oOrgVar, oVariables, oReferVariables);
                                }
                            }
                        }

                        nSymbolSPos += oSymbolItem.Length;
                    }
                    break;
                case EnumVariableType.RFID:
                    // Only the variable slots of the selected RFID configuration are followed
                    // here.
                    switch (oItem.RfidSettings.RFIDConfiguration)
                    {
                        case EnumRFIDConfiguration.SGTIN:
                            VariableItem oSGTINItem = oVariables.GetVariable(oItem.RfidSettings.SGTINSettings.VariableNumberGTIN);
                            if (oSGTINItem != null)
                            {
                                GetReferVariable(nNextCheckCount, oSGTINItem, oVariables, oReferVariables);
                            }
                            VariableItem oSGTINItemSN = oVariables.GetVariable(oItem.RfidSettings.SGTINSettings.VariableNumberSN);
                            if (oSGTINItemSN != null)
                            {
                                GetReferVariable(nNextCheckCount, oSGTINItemSN, oVariables, oReferVariables);
                            }
                            break;
                        case EnumRFIDConfiguration.SSCC:
                            VariableItem oSSCCItem = oVariables.GetVariable(oItem.RfidSettings.SSCCSettings.VariableNumber);
                            if (oSSCCItem != null)
                            {
                                GetReferVariable(nNextCheckCount, oSSCCItem, oVariables, oReferVariables);
                            }
                            break;
                        case EnumRFIDConfiguration.GRAI:
                            VariableItem oGRAIItem = oVariables.GetVariable(oItem.RfidSettings.GRAISettings.VariableNumber);
                            if (oGRAIItem != null)
                            {
                                GetReferVariable(nNextCheckCount, oGRAIItem, oVariables, oReferVariables);
                            }
                            break;
                        case EnumRFIDConfiguration.GIAI:
                            VariableItem oGIAIItem = oVariables.GetVariable(oItem.RfidSettings.GIAISettings.VariableNumber);
                            if (oGIAIItem != null)
                            {
                                GetReferVariable(nNextCheckCount, oGIAIItem, oVariables, oReferVariables);
                            }
                            break;
                    }

                    if (oItem.RfidSettings.IsUseFilterTargetVariable)
                    {
                        // With the target-variable option, a filter variable is followed only when
                        // RFIDFilterValue is Variable.
                        if (oItem.RfidSettings.RFIDFilterValue == EnumRFIDFilterValue.Variable)
                        {
                            VariableItem oFilterVariable = oVariables.GetVariable(oItem.RfidSettings.VariableNumberFilterTargetVariable);
                            if (oFilterVariable != null)
                            {
                                GetReferVariable(nNextCheckCount, oFilterVariable, oVariables, oReferVariables);
                            }
                        }
                    }
                    else
                    {
                        // Without that option, the filter value variable is followed whatever
                        // RFIDFilterValue holds.
                        VariableItem oFilterVariable = oVariables.GetVariable(oItem.RfidSettings.VariableNumberFilterValue);
                        if (oFilterVariable != null)
                        {
                            GetReferVariable(nNextCheckCount, oFilterVariable, oVariables, oReferVariables);
                        }
                    }
                    break;
                case EnumVariableType.Input:
                    // Input and Fix items have no type-specific references; only the tax and
                    // convert-key checks apply to them.
                    break;
                case EnumVariableType.Fix:
                    break;
            }

            // 検索用データとしてキー変数が指定されているか(グループ化で固定表示切り替え等)
            if (oItem.EditParameter.TableConvertSettings.IsEnabled &&
                oItem.EditParameter.TableConvertSettings.IsKeyItemEnabled)
            {
                // A table convert key, when enabled and keyed, is followed for every type.
                VariableItem oConvertKeyVariable = oVariables.GetVariable(oItem.EditParameter.TableConvertSettings.ConvertKey);
                if (oConvertKeyVariable != null)
                {
                    GetReferVariable(nNextCheckCount, oConvertKeyVariable, oVariables, oReferVariables);
                }
            }
        }

        /// <summary>
        /// 対象変数に関連したRFID系変数があるかどうかを判定し、リストを取得する
        /// 再帰的参照ではないため入れ子状態のRFIDは判定しない
        /// </summary>
        /// <param name="oVariableNumber"></param>
        /// <returns></returns>
        public List<VariableItem> GetReferRfidVariables(VariableNumber oVariableNumber, bool IsTargetVariable = false)
        {
            // Unlike GetReferVariable, this is a flat scan. It checks the slots of every RFID
            // configuration, not just the one selected by RFIDConfiguration.
            return this.Where(oItem =>
            {
                if (oItem.Type == EnumVariableType.RFID)
                {
                    // 通常検索
                    if (oVariableNumber.Equals(oItem.RfidSettings.SGTINSettings.VariableNumberGTIN)
                        || oVariableNumber.Equals(oItem.RfidSettings.SGTINSettings.VariableNumberSN)
                        || oVariableNumber.Equals(oItem.RfidSettings.SSCCSettings.VariableNumber)
                        || oVariableNumber.Equals(oItem.RfidSettings.GRAISettings.VariableNumber)
                        || oVariableNumber.Equals(oItem.RfidSettings.GIAISettings.VariableNumber)
                        || (!IsTargetVariable && oVariableNumber.Equals(oItem.RfidSettings.VariableNumberFilterValue))
                        || (IsTargetVariable && oItem.RfidSettings.RFIDFilterValue == EnumRFIDFilterValue.Variable && oVariableNumber.Equals(oItem.RfidSettings.VariableNumberFilterTargetVariable)))
                    {
                        return true;
                    }
                }

                return false;
            }).ToList();
        }

        /// <summary>
        /// 経過時間で使用する変数リストを取得
        /// </summary>
        /// <param name="oPassTimeSettings"></param>
        /// <param name="oVariables"></param>
        /// <param name="oReferVariables"></param>
        private static void GetPassTimeSettingsReferVariable(PassTimeSettings oPassTimeSettings, int nLevel, ArrayOfVariable oVariables, List<VariableItem> oReferVariables)
        {
            // Returns at once unless elapsed time is switched on.
            if (!oPassTimeSettings.IsPassTime)
            {
                return;
            }

            List<VariableNumber> oVariableNumbers = new List<VariableNumber>();

            // The year, month, day, hour and minute variables are each looked up. Slots naming no
            // existing variable are skipped.
            oVariableNumbers.Add(oPassTimeSettings.VariableYear);
            oVariableNumbers.Add(oPassTimeSettings.VariableMonth);
            oVariableNumbers.Add(oPassTimeSettings.VariableDay);
            oVariableNumbers.Add(oPassTimeSettings.VariableHour);
            oVariableNumbers.Add(oPassTimeSettings.VariableMin);

            foreach (VariableNumber oVariableNumber in oVariableNumbers)
            {
                VariableItem oFoundItem = oVariables.GetVariable(oVariableNumber);
                if (oFoundItem != null)
                {
                    // nLevel is already the caller's next depth, so depths counted through this
                    // helper match those of the other branches.
                    GetReferVariable(nLevel, oFoundItem, oVariables, oReferVariables);
                }
            }
        }
    }
}
