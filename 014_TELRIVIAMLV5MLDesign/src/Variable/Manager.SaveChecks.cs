/*
 * Checks a label design's variables before saving and decides whether a new kind of variable may
 * be added. CanSave walks each non-child variable in m_oVariables and resolves every variable
 * number it refers to. Each resolved variable must appear in the list that the matching
 * Get...Variable helper returns for this variable's number, and character ranges and summed child
 * lengths must fit. Symbol variables of the AI type go on to IsValidSymbolAI, which checks the
 * order of AI and data children and, unless the AI parameters are manual, the AI template.
 * CanAddVariable limits additions by file type and by the compact edition.
 */
using System;
using System.Collections.Generic;

using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.App.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.MLDesign.App;
using TELRIVIA.MLV5.MLDesign.File;

namespace TELRIVIA.MLV5.MLDesign.Variable
{
    public partial class Manager : TELRIVIA.MLV5.Common.Variable.ManagerBase
    {
        #region 公開メソッド

        /// <summary>
        /// 全変数が有効かチェックします。
        /// </summary>
        /// <param name="sError">変数が無効であった場合、エラー文字列が格納されます。</param>
        /// <returns>変数が全て有効ならTrue、無効を含んでいるならFalse</returns>
        public bool CanSave(out string sError)
        {
            // Each failure path below sets a localized message, formatted with the failing
            // variable's Name, and returns at once. Only the first problem in collection order is
            // reported, and later variables are not examined.
            sError = string.Empty;
            foreach (VariableItem varItem in m_oVariables)
            {
                // Child variables are skipped here. The children of Join and Symbol variables are
                // reached through their parent with GetChildVariables, and their references and
                // lengths are checked there.
                if (varItem.IsChild)
                {
                    continue;
                }

                // Types with no case below, such as Fix or AI, skip the type-specific checks but
                // still reach the table-conversion key check after this switch.
                switch (varItem.Type)
                {
                    #region コピー文字列
                    case EnumVariableType.Copy:
                        // A Copy variable names a source variable plus a StartPos/EndPos range. If
                        // the source number resolves to no variable, the NoExist message is
                        // reported.
                        VariableItem copyVar = m_oVariables.GetVariable(varItem.CopySettings.CopyVariable);
                        if (copyVar == null)
                        {
                            sError = string.Format(GetString("CanSaveMessage.W_CopyVariableNoExist"), varItem.Name);
                            return false;
                        }
                        // コピー対象の変数のチェック
                        List<VariableItem> copyCheck;
                        // The allowed sources depend on the copy timing. Before uses
                        // GetCopyBeforeVariable and every other timing uses GetCopyAfterVariable,
                        // and the source must be in the list the chosen helper returns.
                        if (varItem.CopySettings.Timing == EnumCopyTiming.Before)
                        {
                            copyCheck = GetCopyBeforeVariable(EnumSetVariableType.Edit, varItem.Number);
                        }
                        else
                        {
                            copyCheck = GetCopyAfterVariable(EnumSetVariableType.Edit, varItem.Number);
                        }
                        // List.Contains compares with the VariableItem's Equals. The helper's list
                        // and the GetVariable result must therefore agree under that comparison
                        // for a valid source to pass.
                        if (!copyCheck.Contains(copyVar))
                        {
                            sError = string.Format(GetString("CanSaveMessage.W_CopyVariableInvalid"), varItem.Name);
                            return false;
                        }
                        // The range passes only when StartPos ≤ EndPos ≤ source Length. Example:
                        // with a source Length of 8, StartPos 3 and EndPos 8 pass. StartPos 5 and
                        // EndPos 4 fail on order, and StartPos 2 and EndPos 9 fail because 8 < 9.
                        if (varItem.CopySettings.StartPos > varItem.CopySettings.EndPos
                            || copyVar.Length < varItem.CopySettings.StartPos || copyVar.Length < varItem.CopySettings.EndPos)
                        {
                            sError = string.Format(GetString("CanSaveMessage.W_CopyVariablePositionError"), varItem.Name);
                            return false;
                        }
                        break;
                    #endregion

                    #region 結合文字列
                    case EnumVariableType.Join:
                        // joinLength sums the Length of every child of the Join variable,
                        // including children that do not refer to another variable.
                        int joinLength = 0;
                        // 結合対象の変数のチェック
                        List<VariableItem> joinCheck = GetJoinChildVariable(EnumSetVariableType.Edit, varItem.Number);
                        // The joinCheck list is fetched once and reused for every child. A child
                        // whose OriginalVariableNumber is null or not IsValid skips both reference
                        // checks but still adds its Length.
                        foreach (VariableItem childJoinVar in m_oVariables.GetChildVariables(varItem.Number))
                        {
                            if (childJoinVar.OriginalVariableNumber != null && childJoinVar.OriginalVariableNumber.IsValid)
                            {
                                VariableItem joinVar = m_oVariables.GetVariable(childJoinVar.OriginalVariableNumber);
                                if (joinVar == null)
                                {
                                    sError = string.Format(GetString("CanSaveMessage.W_JoinChildNoExist"), varItem.Name);
                                    return false;
                                }
                                if (!joinCheck.Contains(joinVar))
                                {
                                    sError = string.Format(GetString("CanSaveMessage.W_JoinChildInvalid"), varItem.Name);
                                    return false;
                                }
                            }
                            joinLength += childJoinVar.Length;
                        }
                        // 親の長さと一致する
                        if (joinLength != varItem.Length || joinLength <= 0 || joinLength > 30000)
                        {
                            // This is reached when the children's total differs from the parent's
                            // Length or lies outside 1..30000. Example: children of 4 and 6 give
                            // 10, which passes only with a parent Length of 10. A Join variable
                            // with no children sums to 0 and always lands here.
                            sError = string.Format(GetString("CanSaveMessage.W_JoinChildLength"), varItem.Name);
                            return false;
                        }
                        // The cross-check compare variable is validated only while cross-checking
                        // is enabled. Otherwise CompareVariable is not read, so a number that no
                        // longer resolves does not block saving.
                        if (varItem.JoinSettings.CrossCheckSettings.IsEnabled)
                        {
                            VariableItem crossCompareVar = m_oVariables.GetVariable(varItem.JoinSettings.CrossCheckSettings.CompareVariable);
                            if (crossCompareVar == null)
                            {
                                sError = string.Format(GetString("CanSaveMessage.W_CrossCheckVariableNoExist"), varItem.Name);
                                return false;
                            }
                            if (!GetCrossCheckCompareVariable(EnumSetVariableType.Edit, varItem.Number).Contains(crossCompareVar))
                            {
                                sError = string.Format(GetString("CanSaveMessage.W_CrossCheckVariableInvalid"), varItem.Name);
                                return false;
                            }
                        }
                        break;
                    #endregion

                    #region シリアル文字列
                    case EnumVariableType.Sequence:
                        // seq is read for every sequence type, but only the Layout and Char cases
                        // use it. Other sequence types pass with no checks.
                        SequenceDetailSettings seq = varItem.SequenceSettings.SequenceDetailSettings;
                        switch (varItem.SequenceSettings.SequenceType)
                        {
                            case EnumSequenceType.Layout:
                                // With the Link increment condition, the linked variable must
                                // exist and be in the GetSequenceLinkVariable list for this
                                // variable.
                                if (seq.IncrementsCondition == EnumIncrementsCondition.Link)
                                {
                                    VariableItem linkVar = m_oVariables.GetVariable(seq.LinkVariable);
                                    if (linkVar == null)
                                    {
                                        sError = string.Format(GetString("CanSaveMessage.W_LinkVariableNoExist"), varItem.Name);
                                        return false;
                                    }
                                    if (!GetSequenceLinkVariable(EnumSetVariableType.Edit, varItem.Number).Contains(linkVar))
                                    {
                                        sError = string.Format(GetString("CanSaveMessage.W_LinkVariableInvalid"), varItem.Name);
                                        return false;
                                    }
                                }
                                // For the conditional-value save method, each enabled judge item
                                // must name an existing variable found in the
                                // GetJudgeVariableItems list. That list is requested again for
                                // each enabled item. Disabled items are ignored even if their
                                // variable no longer resolves.
                                if (seq.SaveMethod == EnumSequenceSaveMethod.CondtionItem)
                                {
                                    // 条件付値
                                    foreach (JudgeItem judgeItem in seq.JudgeValueSettings.JudgeItems)
                                    {
                                        if (judgeItem.IsEnabled)
                                        {
                                            VariableItem judgeVar = m_oVariables.GetVariable(judgeItem.Variable);
                                            if (judgeVar == null)
                                            {
                                                sError = string.Format(GetString("CanSaveMessage.W_JudgeItemNoExist"), varItem.Name);
                                                return false;
                                            }
                                            if (!GetJudgeVariableItems(EnumSetVariableType.Edit, varItem.Number).Contains(judgeVar))
                                            {
                                                sError = string.Format(GetString("CanSaveMessage.W_JudgeItemInvalid"), varItem.Name);
                                                return false;
                                            }
                                        }
                                    }

                                }
                                break;
                            // For Char sequences only the link variable is checked; judge values
                            // are not looked at here.
                            case EnumSequenceType.Char:
                                // Uシート
                                if (seq.IncrementsCondition == EnumIncrementsCondition.Link)
                                {
                                    VariableItem linkVar = m_oVariables.GetVariable(seq.LinkVariable);
                                    if (linkVar == null)
                                    {
                                        sError = string.Format(GetString("CanSaveMessage.W_LinkVariableNoExist"), varItem.Name);
                                        return false;
                                    }
                                    if (!GetSequenceLinkVariable(EnumSetVariableType.Edit, varItem.Number).Contains(linkVar))
                                    {
                                        sError = string.Format(GetString("CanSaveMessage.W_LinkVariableInvalid"), varItem.Name);
                                        return false;
                                    }
                                }
                                break;
                        }

                        break;
                    #endregion

                    #region 日付・時刻
                    case EnumVariableType.DateTime:
                        // Input date/time variables are checked for their increase variable.
                        // Non-input variables are checked for their referenced variable, and only
                        // when their DateTimeType is Variable. Both checks run only when the
                        // stored number is non-null and IsValid, so an unset reference passes.
                        if (varItem.DateTimeSettings.IsInput)
                        {
                            if (varItem.DateTimeSettings.IncreaseVariable != null && varItem.DateTimeSettings.IncreaseVariable.IsValid)
                            {
                                VariableItem increaseVariable = m_oVariables.GetVariable(varItem.DateTimeSettings.IncreaseVariable);
                                if (increaseVariable == null)
                                {
                                    sError = string.Format(GetString("CanSaveMessage.W_IncreaseVariableNoExist"), varItem.Name);
                                    return false;
                                }
                                // The candidate list is requested with the format's MaxLevel + 1
                                // as a third argument. The accepted increase variables are
                                // therefore tied to the date/time format as well as to this
                                // variable's number.
                                if (!GetIncreaseVariable(EnumSetVariableType.Edit, varItem.Number, varItem.DateTimeSettings.DateTimeFormatSettings.MaxLevel + 1).Contains(increaseVariable))
                                {
                                    sError = string.Format(GetString("CanSaveMessage.W_IncreaseVariableInvalid"), varItem.Name);
                                    return false;
                                }
                            }

                        }
                        else
                        {
                            if (varItem.DateTimeSettings.DateTimeType == EnumDateTimeType.Variable)
                            {
                                if (varItem.DateTimeSettings.ReferencedVariable != null && varItem.DateTimeSettings.ReferencedVariable.IsValid)
                                {
                                    VariableItem referencedVariable = m_oVariables.GetVariable(varItem.DateTimeSettings.ReferencedVariable);
                                    if (referencedVariable == null)
                                    {
                                        sError = string.Format(GetString("CanSaveMessage.W_ReferencedVariableNoExist"), varItem.Name);
                                        return false;
                                    }
                                    // GetDateTimeReferencedVariable takes only the variable
                                    // number, unlike the other helpers here, which also take
                                    // EnumSetVariableType.Edit.
                                    if (!GetDateTimeReferencedVariable(varItem.Number).Contains(referencedVariable))
                                    {
                                        // When the reference is rejected,
                                        // CheckDateTimeReferencedVariableFormat on the referenced
                                        // variable's own settings chooses the message. True gives
                                        // the format-specific text and false the general invalid
                                        // text, and both fail the save.
                                        if (CheckDateTimeReferencedVariableFormat(referencedVariable.DateTimeSettings))
                                        {
                                            sError = string.Format(GetString("CanSaveMessage.W_ReferencedVariableInvalidFormat"), varItem.Name);
                                        }
                                        else
                                        {
                                            sError = string.Format(GetString("CanSaveMessage.W_ReferencedVariableInvalid"), varItem.Name);
                                        }
                                        return false;
                                    }
                                }
                            }
                        }

                        // This runs for every DateTime variable that got this far, whichever
                        // branch was taken above. Its out parameter overwrites sError, so on
                        // failure its message is the one reported.
                        if (!CanSavePassTimeSettings(varItem, out sError))
                        {
                            return false;
                        }
                        break;
                    #endregion

                    #region 計算結果
                    case EnumVariableType.Calculate:
                        switch (varItem.CalculateSettings.CalculateType)
                        {
                            case EnumCalculateType.Expression:
                                // Only operators whose TokenClass is VARIABLE are checked, and
                                // other token classes are skipped. The GetExpressionVariable list
                                // is requested again for each variable operand.
                                foreach (MLCalculateOperator c in varItem.CalculateSettings.ExpressionSettings.Operators)
                                {
                                    if (c.TokenClass == EnumTokenClass.VARIABLE)
                                    {
                                        VariableItem cVar = m_oVariables.GetVariable(c.Key as VariableNumber);
                                        if (cVar == null)
                                        {
                                            sError = string.Format(GetString("CanSaveMessage.W_ExpressionVariableNoExist"), varItem.Name);
                                            return false;
                                        }
                                        if (!GetExpressionVariable(EnumSetVariableType.Edit, varItem.Number).Contains(cVar))
                                        {
                                            sError = string.Format(GetString("CanSaveMessage.W_ExpressionVariableInvalid"), varItem.Name);
                                            return false;
                                        }
                                        // The operand's range follows the same rule as the Copy
                                        // range, SPos ≤ EPos ≤ operand Length. For example, SPos 1
                                        // and EPos 4 on a variable of Length 3 fail.
                                        if (c.SPos > c.EPos || cVar.Length < c.SPos || cVar.Length < c.EPos)
                                        {
                                            sError = string.Format(GetString("CanSaveMessage.W_ExpressionVariablePositionError"), varItem.Name);
                                            return false;
                                        }
                                    }
                                }
                                break;
                            case EnumCalculateType.CheckDigit:
                                // Unlike Expression, the CheckDigit candidate list is fetched once
                                // before the loop. Only items of the Variable item type are
                                // resolved and range-checked, and other item types are skipped.
                                List<VariableItem> check = GetCheckDigitItemVariable(EnumSetVariableType.Edit, varItem.Number);
                                foreach (CheckDigitItemVariable cItem in varItem.CalculateSettings.CheckDigitSettings.Items)
                                {
                                    if (cItem.ItemType == EnumCheckDigitItemType.Variable)
                                    {
                                        VariableItem cVar = m_oVariables.GetVariable(cItem.Number);
                                        if (cVar == null)
                                        {
                                            sError = string.Format(GetString("CanSaveMessage.W_CheckDigitVariableNoExist"), varItem.Name);
                                            return false;
                                        }
                                        if (!check.Contains(cVar))
                                        {
                                            sError = string.Format(GetString("CanSaveMessage.W_CheckDigitVariableInvalid"), varItem.Name);
                                            return false;
                                        }
                                        if (cItem.StartPos > cItem.EndPos || cVar.Length < cItem.StartPos || cVar.Length < cItem.EndPos)
                                        {
                                            sError = string.Format(GetString("CanSaveMessage.W_CheckDigitVariablePositionError"), varItem.Name);
                                            return false;
                                        }
                                    }
                                }
                                break;
                            case EnumCalculateType.PriceCheckCode:
                                // Price check code and price rounding each refer to one source
                                // variable with a StartPos/EndPos range. Both get the same three
                                // tests: the source resolves, it is in its candidate list, and
                                // StartPos ≤ EndPos ≤ source Length.
                                VariableItem checkCodeVar = m_oVariables.GetVariable(varItem.CalculateSettings.PriceCheckCodeSettings.VariableNumber);
                                if (checkCodeVar == null)
                                {
                                    sError = string.Format(GetString("CanSaveMessage.W_PriceCheckVariableNoExist"), varItem.Name);
                                    return false;
                                }
                                if (!GetPriceCheckCodeVariable(EnumSetVariableType.Edit, varItem.Number).Contains(checkCodeVar))
                                {
                                    sError = string.Format(GetString("CanSaveMessage.W_PriceCheckVariableInvalid"), varItem.Name);
                                    return false;
                                }
                                if (varItem.CalculateSettings.PriceCheckCodeSettings.StartPos > varItem.CalculateSettings.PriceCheckCodeSettings.EndPos
                                    || checkCodeVar.Length < varItem.CalculateSettings.PriceCheckCodeSettings.StartPos
                                    || checkCodeVar.Length < varItem.CalculateSettings.PriceCheckCodeSettings.EndPos)
                                {

                                    sError = string.Format(GetString("CanSaveMessage.W_PriceCheckVariablePositionError"), varItem.Name);
                                    return false;
                                }
                                break;
                            case EnumCalculateType.PriceRound:
                                // This is the same pattern as the price check code, except that
                                // the candidate list comes from GetPriceRoundVariable and the
                                // messages are the PriceRound ones.
                                VariableItem priceVar = m_oVariables.GetVariable(varItem.CalculateSettings.PriceRoundSettings.VariableNumber);
                                if (priceVar == null)
                                {
                                    sError = string.Format(GetString("CanSaveMessage.W_PriceRoundVariableNoExist"), varItem.Name);
                                    return false;
                                }
                                if (!GetPriceRoundVariable(EnumSetVariableType.Edit, varItem.Number).Contains(priceVar))
                                {
                                    sError = string.Format(GetString("CanSaveMessage.W_PriceRoundVariableInvalid"), varItem.Name);
                                    return false;
                                }
                                if (varItem.CalculateSettings.PriceRoundSettings.StartPos > varItem.CalculateSettings.PriceRoundSettings.EndPos
                                    || priceVar.Length < varItem.CalculateSettings.PriceRoundSettings.StartPos
                                    || priceVar.Length < varItem.CalculateSettings.PriceRoundSettings.EndPos)
                                {

                                    sError = string.Format(GetString("CanSaveMessage.W_PriceRoundVariablePositionError"), varItem.Name);
                                    return false;
                                }
                                break;
                        }
                        break;
                    #endregion

                    #region 条件付値・擬似変数
                    case EnumVariableType.Condition:
                        // The condition expression's variable operands get the same three tests as
                        // the Expression calculation, but against the GetConditionVariable list.
                        foreach (MLCalculateOperator c in varItem.ConditionSettings.Condition.Operators)
                        {
                            if (c.TokenClass == EnumTokenClass.VARIABLE)
                            {
                                VariableItem cVar = m_oVariables.GetVariable(c.Key as VariableNumber);
                                if (cVar == null)
                                {
                                    sError = string.Format(GetString("CanSaveMessage.W_ConditionVariableNoExist"), varItem.Name);
                                    return false;
                                }
                                if (!GetConditionVariable(EnumSetVariableType.Edit, varItem.Number).Contains(cVar))
                                {
                                    sError = string.Format(GetString("CanSaveMessage.W_ConditionVariableInvalid"), varItem.Name);
                                    return false;
                                }
                                if (c.SPos > c.EPos || cVar.Length < c.SPos || cVar.Length < c.EPos)
                                {
                                    sError = string.Format(GetString("CanSaveMessage.W_ConditionVariablePositionError"), varItem.Name);
                                    return false;
                                }
                            }
                        }
                        // When the condition yields values, each side whose value type is Variable
                        // must name an existing variable in the GetConditionValueVariable list.
                        // The true and false sides share that list, and sides of other value types
                        // are not checked.
                        if (varItem.ConditionSettings.IsValue)
                        {
                            if (varItem.ConditionSettings.ValueTypeOfTrue == EnumConditionValueType.Variable)
                            {
                                VariableItem trueVar = m_oVariables.GetVariable(varItem.ConditionSettings.VariableOfTrue);
                                if (trueVar == null)
                                {
                                    sError = string.Format(GetString("CanSaveMessage.W_ConditionTrueVariableNoExist"), varItem.Name);
                                    return false;
                                }
                                if (!GetConditionValueVariable(EnumSetVariableType.Edit, varItem.Number).Contains(trueVar))
                                {
                                    sError = string.Format(GetString("CanSaveMessage.W_ConditionTrueVariableInvalid"), varItem.Name);
                                    return false;
                                }
                            }
                            if (varItem.ConditionSettings.ValueTypeOfFalse == EnumConditionValueType.Variable)
                            {
                                VariableItem falseVar = m_oVariables.GetVariable(varItem.ConditionSettings.VariableOfFalse);
                                if (falseVar == null)
                                {
                                    sError = string.Format(GetString("CanSaveMessage.W_ConditionFalseVariableNoExist"), varItem.Name);
                                    return false;
                                }
                                if (!GetConditionValueVariable(EnumSetVariableType.Edit, varItem.Number).Contains(falseVar))
                                {
                                    sError = string.Format(GetString("CanSaveMessage.W_ConditionFalseVariableInvalid"), varItem.Name);
                                    return false;
                                }
                            }
                        }
                        break;
                    #endregion

                    #region シンボル文字列
                    case EnumVariableType.Symbol:
                        // The same symbolItems list is checked here and later passed to
                        // IsValidSymbolAI. The order IsValidSymbolAI sees is therefore the order
                        // GetChildVariables returns.
                        List<VariableItem> symbolItems = m_oVariables.GetChildVariables(varItem.Number);
                        List<VariableItem> symbolCheck = GetAIChildVariable(EnumSetVariableType.Edit, varItem.Number);
                        int symbolLength = 0;
                        // As with Join, each child that refers to another variable must resolve
                        // and be in the GetAIChildVariable list. All child lengths must add up to
                        // the Symbol variable's Length within 1..30000; for example, children of
                        // 2, 14 and 2 need a parent Length of 18.
                        foreach (VariableItem symbolItem in symbolItems)
                        {
                            // チェック
                            if (symbolItem.OriginalVariableNumber != null && symbolItem.OriginalVariableNumber.IsValid)
                            {
                                VariableItem symVar = m_oVariables.GetVariable(symbolItem.OriginalVariableNumber);
                                if (symVar == null)
                                {
                                    sError = string.Format(GetString("CanSaveMessage.W_AIItemNoExist"), varItem.Name);
                                    return false;
                                }
                                if (!symbolCheck.Contains(symVar))
                                {
                                    sError = string.Format(GetString("CanSaveMessage.W_AIItemInvalid"), varItem.Name);
                                    return false;
                                }
                            }
                            symbolLength += symbolItem.Length;
                        }
                        if (symbolLength != varItem.Length || symbolLength <= 0 || symbolLength > 30000)
                        {
                            sError = string.Format(GetString("CanSaveMessage.W_AIItemPositionError"), varItem.Name);
                            return false;
                        }
                        // Only the AI symbol type gets the structural AI check. A failure there
                        // reports one general configuration message that does not say which rule
                        // failed.
                        if (varItem.SymbolSettings.SymbolType == EnumSymbolType.AI)
                        {
                            if (!this.IsValidSymbolAI(varItem, symbolItems))
                            {
                                sError = string.Format(GetString("CanSaveMessage.W_AIConfigError"), varItem.Name);
                                return false;
                            }
                        }
                        break;
                    #endregion

                    #region RFID
                    case EnumVariableType.RFID:
                        // destVariable is reused for each configuration variable and then for the
                        // filter variable. For an RFIDConfiguration value not listed below, no
                        // configuration variable is checked and destVariable stays null until the
                        // filter step.
                        VariableItem destVariable = null;
                        switch (varItem.RfidSettings.RFIDConfiguration)
                        {
                            case EnumRFIDConfiguration.SGTIN:
                                // SGTIN needs two variables, the GTIN and the serial number, each
                                // checked against the GetRfidVariable list, which is requested
                                // again for each check. SSCC, GRAI and GIAI need one variable
                                // each.
                                destVariable = m_oVariables.GetVariable(varItem.RfidSettings.SGTINSettings.VariableNumberGTIN);
                                if (destVariable == null)
                                {
                                    sError = string.Format(GetString("CanSaveMessage.W_RFIDVariableGTINNoExist"), varItem.Name);
                                    return false;
                                }
                                if (!GetRfidVariable(EnumSetVariableType.Edit, varItem.Number).Contains(destVariable))
                                {
                                    sError = string.Format(GetString("CanSaveMessage.W_RFIDVariableGTINInvalid"), varItem.Name);
                                    return false;
                                }

                                destVariable = m_oVariables.GetVariable(varItem.RfidSettings.SGTINSettings.VariableNumberSN);
                                if (destVariable == null)
                                {
                                    sError = string.Format(GetString("CanSaveMessage.W_RFIDVariableSerialNumberNoExist"), varItem.Name);
                                    return false;
                                }
                                if (!GetRfidVariable(EnumSetVariableType.Edit, varItem.Number).Contains(destVariable))
                                {
                                    sError = string.Format(GetString("CanSaveMessage.W_RFIDVariableSerialNumberInvalid"), varItem.Name);
                                    return false;
                                }
                                break;
                            case EnumRFIDConfiguration.SSCC:
                                destVariable = m_oVariables.GetVariable(varItem.RfidSettings.SSCCSettings.VariableNumber);
                                if (destVariable == null)
                                {
                                    sError = string.Format(GetString("CanSaveMessage.W_RFIDVariableSSCCNoExist"), varItem.Name);
                                    return false;
                                }
                                if (!GetRfidVariable(EnumSetVariableType.Edit, varItem.Number).Contains(destVariable))
                                {
                                    sError = string.Format(GetString("CanSaveMessage.W_RFIDVariableSSCCInvalid"), varItem.Name);
                                    return false;
                                }
                                break;
                            case EnumRFIDConfiguration.GRAI:
                                destVariable = m_oVariables.GetVariable(varItem.RfidSettings.GRAISettings.VariableNumber);
                                if (destVariable == null)
                                {
                                    sError = string.Format(GetString("CanSaveMessage.W_RFIDVariableGRAINoExist"), varItem.Name);
                                    return false;
                                }
                                if (!GetRfidVariable(EnumSetVariableType.Edit, varItem.Number).Contains(destVariable))
                                {
                                    sError = string.Format(GetString("CanSaveMessage.W_RFIDVariableGRAIInvalid"), varItem.Name);
                                    return false;
                                }
                                break;
                            case EnumRFIDConfiguration.GIAI:
                                destVariable = m_oVariables.GetVariable(varItem.RfidSettings.GIAISettings.VariableNumber);
                                if (destVariable == null)
                                {
                                    sError = string.Format(GetString("CanSaveMessage.W_RFIDVariableGIAINoExist"), varItem.Name);
                                    return false;
                                }
                                if (!GetRfidVariable(EnumSetVariableType.Edit, varItem.Number).Contains(destVariable))
                                {
                                    sError = string.Format(GetString("CanSaveMessage.W_RFIDVariableGIAIInvalid"), varItem.Name);
                                    return false;
                                }
                                break;
                        }

                        // Filter handling. If the file is an MLV6 file of version 3 or later and a
                        // filter target variable is in use, the check depends on the filter value.
                        // With filter value Other, the target variable is checked. With any other
                        // value, isFilterSkip turns the check off, because no variable is
                        // referenced. In every other case the filter value variable is checked.
                        // destVariable is reused from the switch above, so it must be reassigned
                        // on each path that sets isFilterSkip to false.
                        bool isFilterSkip = false;
                        if (TELRIVIA.MLV5.MLDesign.Manager.File.IsMLFileVersionAtLeast(3, EnumMLFileFormat.MLV6) && varItem.RfidSettings.IsUseFilterTargetVariable)
                        {
                            if (varItem.RfidSettings.RFIDFilterValue == EnumRFIDFilterValue.AllOthers)
                            {
                                destVariable = m_oVariables.GetVariable(varItem.RfidSettings.VariableNumberFilterTargetVariable);
                            }
                            else
                            {
                                isFilterSkip = true;
                            }
                        }
                        else
                        {
                            destVariable = m_oVariables.GetVariable(varItem.RfidSettings.VariableNumberFilterValue);
                            }
                        // On both non-skip paths destVariable was just reassigned. The checks
                        // below therefore see the filter target or filter value variable, and an
                        // unresolvable number on either path gives the FilterValue NoExist
                        // message.
                        if (!isFilterSkip)
                        {
                        if (destVariable == null)
                        {
                            sError = string.Format(GetString("CanSaveMessage.W_RFIDVariableFilterValueNoExist"), varItem.Name);
                            return false;
                        }
                        // The filter variable must come from the same GetRfidVariable candidate
                        // list as the configuration variables.
                        if (!GetRfidVariable(EnumSetVariableType.Edit, varItem.Number).Contains(destVariable))
                        {
                            sError = string.Format(GetString("CanSaveMessage.W_RFIDVariableFilterValueInvalid"), varItem.Name);
                            return false;
                        }
                        }
                        break;
                    #endregion
                }
                // This runs after the type-specific checks for every non-child variable, including
                // types with no case in the switch. The conversion key is checked only when table
                // conversion and its key item are both enabled.
                if (varItem.EditParameter.TableConvertSettings.IsEnabled
                    && varItem.EditParameter.TableConvertSettings.IsKeyItemEnabled)
                {
                    VariableItem convertItemVar = m_oVariables.GetVariable(varItem.EditParameter.TableConvertSettings.ConvertKey);
                    if (convertItemVar == null)
                    {
                        sError = string.Format(GetString("CanSaveMessage.W_ConvertKeyNoExist"), varItem.Name);
                        return false;
                    }
                    if (!GetConvetKeyVariable(EnumSetVariableType.Edit, varItem.Number).Contains(convertItemVar))
                    {
                        sError = string.Format(GetString("CanSaveMessage.W_ConvertKeyInvalid"), varItem.Name);
                        return false;
                    }
                }
            }
            // This is reached only when every non-child variable passed all of its checks. An
            // empty variable collection also returns true.
            return true;
        }

        /// <summary>
        /// AI変数の正当性を確認する。
        /// </summary>
        /// <param name="oParentItem">親のシンボル変数</param>
        /// <param name="oChildItems">子変数のリスト</param>
        /// <returns>正当であればTrueを返す。</returns>
        public bool IsValidSymbolAI(VariableItem oParentItem, List<VariableItem> oChildItems)
        {
            // count numbers the children as they are visited and length sums the non-AI children
            // since the last AI child. aiVariable holds that AI child, so each AI child opens a
            // group that runs until the next AI child.
            int count = 0;
            int length = 0;
            VariableItem aiVariable = null;
            foreach (VariableItem child in oChildItems)
            {
                count++;
                if (child.Type == EnumVariableType.AI)
                {
                    // 応用識別子
                    if (count != 1)
                    {
                        // An AI child after the first position closes the previous group, whose AI
                        // must accept the accumulated length. Example: [AI, data 14, AI, data 6]
                        // checks 14 for the first AI when the second AI arrives, and checks 6
                        // after the loop. Two adjacent AI children check a length of 0. With no
                        // earlier AI, meaning the list began with a non-AI child, the structure is
                        // rejected.
                        if (aiVariable == null)
                        {
                            return false;
                        }
                        if (!aiVariable.AISettingInfo.DoVaridateLength(length))
                        {
                            return false;
                        }
                    }
                    // The length is reset for the group that this AI child opens.
                    length = 0;
                    aiVariable = child;
                }
                else
                {
                    // フィックス変数のチェック
                    if (child.Type == EnumVariableType.Fix &&
                        (aiVariable == null ||
                        !aiVariable.AISettingInfo.CheckType(child.FixSettings.FixedData, TELRIVIA.MLV5.MLDesign.Manager.File.CodePageName)))
                    {
                        // This is reached for a Fix child placed before any AI child, or for one
                        // whose FixedData fails the current AI's CheckType under the file's
                        // CodePageName.
                        return false;
                    }
                    // Every non-AI child that gets here, whatever its type, adds to the current
                    // group's length. A non-Fix child before the first AI also adds, but the next
                    // AI child then fails because aiVariable is still null.
                    length += child.Length;
                }
            }
            // An empty child list fails here. A list with children but no AI child fails at the
            // aiVariable check below.
            if (count <= 0)
            {
                return false;
            }

            if (aiVariable == null)
            {
                return false;
            }

            // The last group is never closed inside the loop, so its length is validated here.
            if (!aiVariable.AISettingInfo.DoVaridateLength(length))
            {
                return false;
            }

            // 手動指定かどうか
            if (!oParentItem.SymbolSettings.AIParameter.IsManual)
            {
                // スタンダードAIリストテンプレートからAI情報を持ってくる。
                AITemplateInfo templatinfo = TELRIVIA.MLV5.MLDesign.Manager.App.CommonSettings.AITemplateInfos.GetAITemplateInfo(oParentItem.SymbolSettings.AIParameter.ConfigurationName);
                // When the AI parameters are not manual, ConfigurationName is looked up first in
                // the common settings' templates and then in the EanUccSetting templates. If
                // neither has it, the template checks are skipped and the structure alone decides
                // the result.
                if (templatinfo == null)
                {
                    // スタンダードに無い場合は、C1AIリストテンプレートから持ってくる。
                    templatinfo = TELRIVIA.MLV5.MLDesign.Manager.App.EanUccSetting.AITemplateInfos.GetAITemplateInfo(oParentItem.SymbolSettings.AIParameter.ConfigurationName);
                }
                if (templatinfo != null)
                {
                    // チェック
                    foreach (VariableItem child in oChildItems)
                    {
                        if (child.Type != EnumVariableType.AI)
                        {
                            continue;
                        }
                        // Every AI child's AINumber must be in the template's AIInfos. Non-AI
                        // children are not looked at.
                        if (!templatinfo.AIInfos.HasAINumber(child.AISettingInfo.AINumber))
                        {
                            return false;
                        }
                    }

                    //選択変更不可の場合
                    if (!templatinfo.CanChangeSelect)
                    {
                        // When the template forbids changing the selection, each template AI must
                        // also appear among the AI children. Together with the check above, this
                        // makes the children's AI numbers and the template's the same set,
                        // duplicates aside.
                        foreach (AIInfo item in templatinfo.AIInfos)
                        {
                            bool isExistItem = false;
                            foreach (VariableItem child in oChildItems)
                            {
                                // The inner loop stops at the first AI child whose AINumber equals
                                // the template entry's AINumber.
                                if (child.Type == EnumVariableType.AI && item.AINumber.Equals(child.AISettingInfo.AINumber))
                                {
                                    isExistItem = true;
                                    break;
                                }
                            }
                            if (!isExistItem)
                            {
                                return false;
                            }
                        }
                    }

                    //順番変更不可の場合
                    if (!templatinfo.CanChangeOrder)
                    {
                        foreach (VariableItem child in oChildItems)
                        {
                            if (child.Type == EnumVariableType.AI)
                            {
                                int i = 0;
                                bool isExistOrder = false;
                                for (; i < templatinfo.AIInfos.Count; i++)
                                {
                                    if (templatinfo.AIInfos[i].AINumber.Equals(child.AISettingInfo.AINumber))
                                    {
                                        isExistOrder = true;
                                        break;
                                    }
                                }
                                if (!isExistOrder)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            // The result is also true when the AI parameters are manual or no template was found,
            // as long as the structural checks passed.
            return true;
        }
        #endregion

        #region 非公開メソッド

        /// <summary>
        /// 指定した種類の変数を追加できるかどうかを検証します。
        /// </summary>
        /// <param name="eVariableAddType">追加する変数の種類</param>
        /// <param name="sError">エラーメッセージ</param>
        /// <returns>追加できればTrueを返す。</returns>
        private bool CanAddVariable(EnumVariableAddType eVariableAddType, out string sError)
        {
            // Only the HeadTail and Layout file types restrict additions. Any other FileType
            // allows every kind and returns true with an empty message.
            sError = string.Empty;
            switch (TELRIVIA.MLV5.MLDesign.Manager.File.FileType)
            {
                case EnumFileType.HeadTail:
                    // ヘッド・テールラベル用ファイル
                    if (eVariableAddType != EnumVariableAddType.All)
                    {
                        // 固定文字以外の場合はエラーとします。
                        sError = GetString("MessageBoxText.W_AddVariableHeadTail");
                        return false;
                    }
                    break;
                case EnumFileType.Layout:
                    // コンパクト版のチェック
                    if (TELRIVIA.MLV5.MLDesign.Manager.App.IsCompactEdition)
                    {
                        // In the compact edition, a layout file cannot take the kinds listed
                        // below: symbol children, sequence and date/time text, and the GS1
                        // DataBar, GS1-128 and Code 128 barcodes. Any other kind passes, as does
                        // every kind outside the compact edition.
                        bool result = false;
                        switch (eVariableAddType)
                        {
                            case EnumVariableAddType.SymbolChild:
                            case EnumVariableAddType.Text_Sequence:
                            case EnumVariableAddType.Text_DateTime:
                            case EnumVariableAddType.Barcode_Gs1Databar:
                            case EnumVariableAddType.Barcode_Gs1128:
                            case EnumVariableAddType.Barcode_Code128:
                                result = true;
                                break;
                        }
                        if (result)
                        {
                            // 追加エラー
                            sError = GetString("MessageBoxText.W_AddVariableCompact");
                            return false;
                        }
                    }
                    break;
            }
            return true;
        }
        #endregion
    }
}
