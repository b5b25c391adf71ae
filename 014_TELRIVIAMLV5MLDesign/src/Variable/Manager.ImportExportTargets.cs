/*
 * Prepares the lists used to copy variables between this design and a global variable file, and
 * afterwards rewrites the copied variables so their references fit this design. For an import,
 * ImportChangeTarget collects the chosen global variables plus what GetReferVariable adds for
 * them, checks the 9999 limit, and records them with their global tables in the import
 * information. SetImportResult later maps every variable reference on each entry's Local copy
 * through GetLocalNumber, and switches global tables to local ones where a local name was
 * assigned. ImportChangeTargetForLocalVariable and EditLocalVariable form the same pair for
 * variables already in this design, adjusting only table references and graphic type.
 * ExportChangeTarget builds the reverse lists from this design's variables and local tables.
 */
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using System.Collections.Generic;

namespace TELRIVIA.MLV5.MLDesign.Variable
{
    public partial class Manager : TELRIVIA.MLV5.Common.Variable.ManagerBase
    {
        /// <summary>
        /// インポート情報から転送先を変更する。
        /// </summary>
        /// <param name="oImportInfo">インポート情報。</param>
        /// <param name="oGlobalFile">取り込み元ファイル。</param>
        /// <param name="sError">エラー文。</param>
        /// <returns>結果。</returns>
        public bool ImportChangeTarget(TELRIVIA.MLV5.MLDesign.Design.ImportInformation oImportInfo, TELRIVIA.MLV5.Common.File.Data.MLFile oGlobalFile, out string sError)
        {
            // Starts empty so a caller always gets a non-null message. Every failure path below
            // overwrites it with a resource text, with the text set by GetReferVariable or
            // LoadGlobalTableFile, or with the exception message.
            sError = string.Empty;
            // Collects the global variables to import: each chosen root plus whatever
            // GetReferVariable appends for it. The list serves both as the count for the size
            // check and as the membership test when the import entries are built.
            List<VariableItem> optTargetVariables = new List<VariableItem>();
            try
            {
                #region ルート変数番号に対するのチェック

                // Each number names a global variable picked for import. If the global file does
                // not hold one of them, the method stops before any import entry is recorded.
                foreach (VariableNumber oNumber in oImportInfo.TargetGlobalVariableNumber)
                {
                    VariableItem oTarget = oGlobalFile.Variables.GetVariable(oNumber);
                    if (oTarget == null)
                    {
                        sError = GetString("MessageBoxText.W_TargetNotFound");
                        return false;
                    }

                    // A root that was already gathered through an earlier root's references is
                    // skipped, so GetReferVariable does not run for it a second time.
                    if (!optTargetVariables.Contains(oTarget))
                    {
                        // On failure, the message that GetReferVariable wrote into sError is
                        // returned as it stands.
                        if (!this.GetReferVariable(0, oTarget, oGlobalFile.Variables, optTargetVariables, out sError))
                        {
                            return false;
                        }
                    }
                }

                // Adds the parent variables already in this design to every collected global
                // variable, and refuses the import when the total exceeds 9999. Example: 9990
                // existing parents plus 10 collected gives 10000, which fails; plus 9 gives 9999,
                // which passes.
                if (this.m_oVariables.GetParentVariableCount() + optTargetVariables.Count > 9999)
                {
                    sError = GetString("MessageBoxText.W_VariableOver");
                    return false;
                }
                #endregion

                #region 転送元の変数情報を作る

                // Walks the global file in its own order rather than in collection order, so the
                // import entries follow the global file's sequence. Local is left null here and
                // must be filled in before SetImportResult, which reads it for every entry.
                foreach (VariableItem oItem in oGlobalFile.Variables)
                {
                    if (optTargetVariables.Contains(oItem))
                    {
                        oImportInfo.ImportVariableInfos.Add(new Design.ImportVariableInfo() { Local = null, Global = oItem });
                    }
                }
                #endregion
                #region テーブル情報を作る

                // Only table conversions that point at a global table file need that file brought
                // along. References to local tables are ignored here.
                foreach (VariableItem oItem in optTargetVariables)
                {
                    if (oItem.EditParameter.TableConvertSettings.IsEnabled && oItem.EditParameter.TableConvertSettings.TableReference == Common.Table.EnumTableReference.Global)
                    {
                        Common.File.Data.MLFile oFileT;
                        // The table file is loaded once for each qualifying variable, even when
                        // several variables share a file. If loading fails, the method returns
                        // with the loader's message in sError.
                        if (TELRIVIA.MLV5.MLDesign.Manager.File.LoadGlobalTableFile(oItem.EditParameter.TableConvertSettings.GlobalTableFile, out oFileT, out sError) != EnumResult.OK)
                        {
                            return false;
                        }
                        // The table is looked up by the name stored in the variable's conversion
                        // settings.
                        Common.Table.Data.Table oTable = oFileT.Tables.GetTable(oItem.EditParameter.TableConvertSettings.TableName);
                        // HasGlobal keeps one entry per global table, so two variables that
                        // convert through the same table produce a single import entry.
                        if (!oImportInfo.ImportTableInfos.HasGlobal(oTable))
                        {
                            // The local side is left null, and the path is stored in
                            // GetGlobalLoadSaveFilePath form. SetImportResult builds its
                            // GlobalTableKey from that same form, which lets GetLocalName find
                            // this entry later.
                            oImportInfo.ImportTableInfos.Add(new Design.ImportTableInfo(null, oTable, TELRIVIA.MLV5.MLDesign.Manager.File.GetGlobalLoadSaveFilePath(oItem.EditParameter.TableConvertSettings.GlobalTableFile)));
                        }
                    }
                }
                #endregion
                // Success is reported only after the check pass, the variable pass and the table
                // pass have all completed.
                return true;
            }
            catch (System.Exception oExp)
            {
                // Any exception from the three passes ends here. Its message is returned to the
                // caller and the exception is also passed to HandleException.
                sError = oExp.Message;
                this.HandleException(oExp, false);
            }
            // Reached only after an exception; every other failure returns earlier.
            return false;
        }
        /// <summary>
        /// インポート情報から転送先をローカル変数に対して変更する。
        /// </summary>
        /// <param name="oImportInfo">インポート情報。</param>
        /// <param name="sError">エラー文。</param>
        /// <returns>結果。</returns>
        public bool ImportChangeTargetForLocalVariable(TELRIVIA.MLV5.MLDesign.Design.ImportInformation oImportInfo, out string sError)
        {
            // Uses the same error contract as ImportChangeTarget: empty on success, otherwise the
            // resource text, the loader's message or the exception message.
            sError = string.Empty;
            List<VariableItem> optTargetVariables = new List<VariableItem>();
            try
            {

                #region 変数情報
                // Unlike the global import, these numbers are resolved against this design's own
                // variables. No referenced variables are gathered and no 9999 check is made.
                foreach (VariableNumber oNumber in oImportInfo.TargetLocalVariableNumber)
                {
                    VariableItem oItem = this.m_oVariables.GetVariable(oNumber);
                    if (oItem == null)
                    {
                        sError = GetString("MessageBoxText.W_TargetNotFound");
                        return false;
                    }

                    // The entry is added before its table is checked. A later table-load failure
                    // therefore returns false with this and earlier entries already in
                    // LocalVariableInfos. Global stays null, and EditLocalVariable reads only
                    // Local.
                    oImportInfo.LocalVariableInfos.Add(new Design.ImportVariableInfo() { Local = oItem, Global = null });
                    #region テーブル情報

                    // Same rule as the global import: only enabled conversions that reference a
                    // global table file bring a table along.
                    if (oItem.EditParameter.TableConvertSettings.IsEnabled && oItem.EditParameter.TableConvertSettings.TableReference == Common.Table.EnumTableReference.Global)
                    {
                        Common.File.Data.MLFile oFileT;
                        if (TELRIVIA.MLV5.MLDesign.Manager.File.LoadGlobalTableFile(oItem.EditParameter.TableConvertSettings.GlobalTableFile, out oFileT, out sError) != EnumResult.OK)
                        {
                            return false;
                        }

                        Common.Table.Data.Table oTable = oFileT.Tables.GetTable(oItem.EditParameter.TableConvertSettings.TableName);
                        if (!oImportInfo.ImportTableInfos.HasGlobal(oTable))
                        {
                            // This path comes from GetGlobalLoadSaveFilePath, like the import of
                            // global variables. The local
                            // key lookup in EditLocalVariable depends on which form is stored.
                            oImportInfo.ImportTableInfos.Add(new Design.ImportTableInfo(null, oTable, TELRIVIA.MLV5.MLDesign.Manager.File.GetGlobalLoadSaveFilePath(oItem.EditParameter.TableConvertSettings.GlobalTableFile)));
                        }
                    }
                    #endregion
                }
                #endregion
                // Reached when every number was found and every needed table file loaded.
                return true;
            }

            catch (System.Exception oExp)
            {
                sError = oExp.Message;
                this.HandleException(oExp, false);
            }
            // Reached only after an exception has been handled.
            return false;
        }
        /// <summary>
        /// 読み込み後の変数転送先を設定する。
        /// </summary>
        /// <param name="oImportInfo">インポート情報。</param>
        public void SetImportResult(TELRIVIA.MLV5.MLDesign.Design.ImportInformation oImportInfo)
        {
            //変数番号
            foreach (Design.ImportVariableInfo oImportVariable in oImportInfo.ImportVariableInfos)
            {
                // For most references, the original number is read from Global and looked up with
                // GetLocalNumber to get the number its counterpart received in this design; a
                // clone of the result is stored on Local. Lists held inside Local, such as
                // expression operators, check-digit items and judge items, are remapped in place,
                // so they must still hold global numbers when this runs. Outside the RFID filter
                // handling, every referenced global variable needs an entry, because the result of
                // GetLocalNumber is cloned directly.
                switch (oImportVariable.Local.Type)
                {
                    #region 入力
                    // Input variables carry no variable reference; only the graphic type may
                    // change.
                    case EnumVariableType.Input:
                        switch (oImportVariable.Local.InputSettings.InputType)
                        {
                            // Character and hex inputs are left exactly as copied.
                            case EnumVariableInputType.Char:
                            case EnumVariableInputType.Hex:
                                break;
                            case EnumVariableInputType.Graphic:

                                // A Shift-JIS one-byte graphic input is switched to Alphabet on
                                // import, because one-byte characters cannot be copied.
                                if (oImportVariable.Local.InputSettings.GraphicType == EnumGraphicType.ShiftJIS1Byte)
                                {
                                    //1byte文字はコピー不可のため変更
                                    oImportVariable.Local.InputSettings.GraphicType = EnumGraphicType.Alphabet;
                                }
                                break;
                            default:
                                break;
                        }
                        break;
                    #endregion
                    #region コピー
                    // A copy variable always refers to its source, so the mapping here is
                    // unconditional.
                    case EnumVariableType.Copy:
                        {
                            VariableNumber oCorspondingNumber = oImportInfo.ImportVariableInfos.GetLocalNumber(oImportVariable.Global.CopySettings.CopyVariable);
                            oImportVariable.Local.CopySettings.CopyVariable = oCorspondingNumber.Clone() as VariableNumber;
                        }
                        break;
                    #endregion
                    #region 交差SUM
                    case EnumVariableType.Join:
                        // The comparison variable is remapped only when cross checking is enabled;
                        // otherwise it keeps its copied value.
                        if (oImportVariable.Local.JoinSettings.CrossCheckSettings.IsEnabled)
                        {
                            VariableNumber oCorspondingNumber = oImportInfo.ImportVariableInfos.GetLocalNumber(oImportVariable.Global.JoinSettings.CrossCheckSettings.CompareVariable);
                            oImportVariable.Local.JoinSettings.CrossCheckSettings.CompareVariable = oCorspondingNumber.Clone() as VariableNumber;
                        }
                        break;
                    #endregion
                    #region 連番
                    case EnumVariableType.Sequence:
                        // Only Layout and Char sequences are handled. Any other sequence type
                        // passes through unchanged.
                        switch (oImportVariable.Local.SequenceSettings.SequenceType)
                        {
                            case EnumSequenceType.Layout:
                                // The link variable matters only when the increments condition is
                                // Link.
                                if (oImportVariable.Local.SequenceSettings.SequenceDetailSettings.IncrementsCondition == EnumIncrementsCondition.Link)
                                {
                                    VariableNumber oCorspondingNumber = oImportInfo.ImportVariableInfos.GetLocalNumber(oImportVariable.Global.SequenceSettings.SequenceDetailSettings.LinkVariable);
                                    oImportVariable.Local.SequenceSettings.SequenceDetailSettings.LinkVariable = oCorspondingNumber.Clone() as VariableNumber;
                                }
                                // Judge values refer to variables only when the save method is
                                // CondtionItem (saved per judge condition).
                                if (oImportVariable.Local.SequenceSettings.SequenceDetailSettings.SaveMethod == EnumSequenceSaveMethod.CondtionItem)
                                {
                                    // Judge items are taken from Local and rewritten in place.
                                    // Disabled items keep whatever number they carried.
                                    foreach (JudgeItem oItem in oImportVariable.Local.SequenceSettings.SequenceDetailSettings.JudgeValueSettings.JudgeItems)
                                    {
                                        if (oItem.IsEnabled)
                                        {
                                            VariableNumber oCorspondingNumber = oImportInfo.ImportVariableInfos.GetLocalNumber(oItem.Variable);
                                            oItem.Variable = oCorspondingNumber.Clone() as VariableNumber;
                                        }
                                    }
                                }
                                break;
                            // Char sequences have no judge items to remap, only the link variable.
                            case EnumSequenceType.Char:
                                if (oImportVariable.Local.SequenceSettings.SequenceDetailSettings.IncrementsCondition == EnumIncrementsCondition.Link)
                                {
                                    VariableNumber oCorspondingNumber = oImportInfo.ImportVariableInfos.GetLocalNumber(oImportVariable.Global.SequenceSettings.SequenceDetailSettings.LinkVariable);
                                    oImportVariable.Local.SequenceSettings.SequenceDetailSettings.LinkVariable = oCorspondingNumber.Clone() as VariableNumber;
                                }
                                break;
                        }
                        break;
                    #endregion
                    #region 日時
                    case EnumVariableType.DateTime:
                        // The increase variable applies to input date-times. A referenced variable
                        // applies otherwise, and only when the date-time type is Variable. The two
                        // cases never both run.
                        if (oImportVariable.Local.DateTimeSettings.IsInput)
                        {
                            // The null and IsValid tests are made on Local, but the number looked
                            // up comes from Global. An absent or invalid reference is left
                            // untouched.
                            if (oImportVariable.Local.DateTimeSettings.IncreaseVariable != null && oImportVariable.Local.DateTimeSettings.IncreaseVariable.IsValid)
                            {
                                VariableNumber oCorspondingNumber = oImportInfo.ImportVariableInfos.GetLocalNumber(oImportVariable.Global.DateTimeSettings.IncreaseVariable);
                                oImportVariable.Local.DateTimeSettings.IncreaseVariable = oCorspondingNumber.Clone() as VariableNumber;
                            }
                        }
                        else if (oImportVariable.Local.DateTimeSettings.DateTimeType == EnumDateTimeType.Variable)
                        {
                            if (oImportVariable.Local.DateTimeSettings.ReferencedVariable != null && oImportVariable.Local.DateTimeSettings.ReferencedVariable.IsValid)
                            {
                                VariableNumber oCorspondingNumber = oImportInfo.ImportVariableInfos.GetLocalNumber(oImportVariable.Global.DateTimeSettings.ReferencedVariable);
                                oImportVariable.Local.DateTimeSettings.ReferencedVariable = oCorspondingNumber.Clone() as VariableNumber;
                            }
                        }
                        // Called for every date-time variable, whichever branch above ran.
                        SetPassTimeSettingsImportResult(oImportVariable, oImportInfo);
                        break;
                    #endregion
                    #region 計算
                    case EnumVariableType.Calculate:
                        // Only the four calculate types below carry variable references; any other
                        // type is left unchanged.
                        switch (oImportVariable.Local.CalculateSettings.CalculateType)
                        {
                            // Operator keys in Local are replaced first. CreateExpression runs
                            // only after every VARIABLE key has been replaced, and it receives the
                            // import variables list.
                            case EnumCalculateType.Expression:
                                foreach (Common.Input.Data.MLCalculateOperator oOperator in oImportVariable.Local.CalculateSettings.ExpressionSettings.Operators)
                                {
                                    if (oOperator.TokenClass == Common.Input.EnumTokenClass.VARIABLE)
                                    {
                                        // Only VARIABLE tokens have their key treated as a
                                        // VariableNumber; tokens of other classes are left
                                        // untouched.
                                        VariableNumber oCorspondingNumber = oImportInfo.ImportVariableInfos.GetLocalNumber(oOperator.Key as VariableNumber);
                                        oOperator.Key = oCorspondingNumber.Clone() as VariableNumber;
                                    }
                                }
                                oImportVariable.Local.CalculateSettings.ExpressionSettings.CreateExpression(oImportInfo.ImportVariableInfos.GetImportVariables());
                                break;
                            case EnumCalculateType.CheckDigit:
                                // Only items of type Variable are remapped; other check-digit
                                // items are kept as copied.
                                foreach (CheckDigitItemVariable oItem in oImportVariable.Local.CalculateSettings.CheckDigitSettings.Items)
                                {
                                    if (oItem.ItemType == Common.Input.EnumCheckDigitItemType.Variable)
                                    {
                                        VariableNumber oCorspondingNumber = oImportInfo.ImportVariableInfos.GetLocalNumber(oItem.Number);
                                        oItem.Number = oCorspondingNumber.Clone() as VariableNumber;
                                    }
                                }
                                break;
                            // Price rounding and price check code each refer to one source
                            // variable, which is mapped unconditionally.
                            case EnumCalculateType.PriceRound:
                                {
                                    VariableNumber oCorspondingNumber = oImportInfo.ImportVariableInfos.GetLocalNumber(oImportVariable.Global.CalculateSettings.PriceRoundSettings.VariableNumber);
                                    oImportVariable.Local.CalculateSettings.PriceRoundSettings.VariableNumber = oCorspondingNumber.Clone() as VariableNumber;
                                    break;
                                }
                            case EnumCalculateType.PriceCheckCode:
                                {
                                    VariableNumber oCorspondingNumber = oImportInfo.ImportVariableInfos.GetLocalNumber(oImportVariable.Global.CalculateSettings.PriceCheckCodeSettings.VariableNumber);
                                    oImportVariable.Local.CalculateSettings.PriceCheckCodeSettings.VariableNumber = oCorspondingNumber.Clone() as VariableNumber;
                                    break;
                                }
                        }
                        break;
                    #endregion
                    #region 条件付
                    case EnumVariableType.Condition:
                        // Handled like a calculate expression: VARIABLE keys in Local are replaced
                        // in place, then the condition is rebuilt.
                        foreach (Common.Input.Data.MLCalculateOperator oOperator in oImportVariable.Local.ConditionSettings.Condition.Operators)
                        {
                            if (oOperator.TokenClass == Common.Input.EnumTokenClass.VARIABLE)
                            {
                                VariableNumber oCorspondingNumber = oImportInfo.ImportVariableInfos.GetLocalNumber(oOperator.Key as VariableNumber);
                                oOperator.Key = oCorspondingNumber.Clone() as VariableNumber;
                            }
                        }
                        oImportVariable.Local.ConditionSettings.Condition.CreateExpression(oImportInfo.ImportVariableInfos.GetImportVariables());
                        // The true and false result variables matter only when the condition
                        // yields a value. Each side is mapped only when its own value type is
                        // Variable.
                        if (oImportVariable.Local.ConditionSettings.IsValue)
                        {
                            if (oImportVariable.Local.ConditionSettings.ValueTypeOfTrue == EnumConditionValueType.Variable)
                            {
                                VariableNumber oCorspondingNumber = oImportInfo.ImportVariableInfos.GetLocalNumber(oImportVariable.Global.ConditionSettings.VariableOfTrue);
                                oImportVariable.Local.ConditionSettings.VariableOfTrue = oCorspondingNumber.Clone() as VariableNumber;
                            }
                            if (oImportVariable.Local.ConditionSettings.ValueTypeOfFalse == EnumConditionValueType.Variable)
                            {
                                VariableNumber oCorspondingNumber = oImportInfo.ImportVariableInfos.GetLocalNumber(oImportVariable.Global.ConditionSettings.VariableOfFalse);
                                oImportVariable.Local.ConditionSettings.VariableOfFalse = oCorspondingNumber.Clone() as VariableNumber;
                            }
                        }
                        break;
                    #endregion
                    #region Rfid
                    case EnumVariableType.RFID:
                        // Each GS1 configuration remaps the variables it draws from. Other
                        // configurations skip straight to the filter handling.
                        switch (oImportVariable.Local.RfidSettings.RFIDConfiguration)
                        {
                            #region GS1 SGTIN
                            case EnumRFIDConfiguration.SGTIN:
                                {
                                    // SGTIN draws on two variables, GTIN and SN, and each is
                                    // mapped separately.
                                    VariableNumber oCorspondingNumber2 = oImportInfo.ImportVariableInfos.GetLocalNumber(oImportVariable.Global.RfidSettings.SGTINSettings.VariableNumberGTIN);
                                    oImportVariable.Local.RfidSettings.SGTINSettings.VariableNumberGTIN = oCorspondingNumber2.Clone() as VariableNumber;
                                    VariableNumber oCorspondingNumber3 = oImportInfo.ImportVariableInfos.GetLocalNumber(oImportVariable.Global.RfidSettings.SGTINSettings.VariableNumberSN);
                                    oImportVariable.Local.RfidSettings.SGTINSettings.VariableNumberSN = oCorspondingNumber3.Clone() as VariableNumber;
                                }
                                break;
                            #endregion
                            #region GS1 SSCC
                            case EnumRFIDConfiguration.SSCC:
                                {
                                    VariableNumber oCorspondingNumber = oImportInfo.ImportVariableInfos.GetLocalNumber(oImportVariable.Global.RfidSettings.SSCCSettings.VariableNumber);
                                    oImportVariable.Local.RfidSettings.SSCCSettings.VariableNumber = oCorspondingNumber.Clone() as VariableNumber;
                                }
                                break;
                            #endregion
                            #region GS1 GRAI
                            case EnumRFIDConfiguration.GRAI:
                                {
                                    VariableNumber oCorspondingNumber = oImportInfo.ImportVariableInfos.GetLocalNumber(oImportVariable.Global.RfidSettings.GRAISettings.VariableNumber);
                                    oImportVariable.Local.RfidSettings.GRAISettings.VariableNumber = oCorspondingNumber.Clone() as VariableNumber;
                                }
                                break;
                            #endregion
                            #region GS1 GIAI
                            case EnumRFIDConfiguration.GIAI:
                                {
                                    VariableNumber oCorspondingNumber = oImportInfo.ImportVariableInfos.GetLocalNumber(oImportVariable.Global.RfidSettings.GIAISettings.VariableNumber);
                                    oImportVariable.Local.RfidSettings.GIAISettings.VariableNumber = oCorspondingNumber.Clone() as VariableNumber;
                                }
                                break;
                            #endregion
                            default:
                                break;
                        }
                        // Version 3.01 以降フィルタの方法が変わった
                        if (TELRIVIA.MLV5.MLDesign.Manager.File.IsMLFileVersionAtLeast(3, Common.App.EnumMLFileFormat.MLV6) && oImportVariable.Global.RfidSettings.IsUseFilterTargetVariable)
                        {
                            // IDの指定の場合
                            if (oImportVariable.Global.RfidSettings.RFIDFilterValue == EnumRFIDFilterValue.Variable)
                            {
                                // Reached for files that pass the version check for the MLV6
                                // format, whose global variable uses a filter target variable and
                                // whose filter value is Variable. Both the target and value fields
                                // are set from the same mapped number.
                                VariableNumber oCorspondingNumber2 = oImportInfo.ImportVariableInfos.GetLocalNumber(oImportVariable.Global.RfidSettings.VariableNumberFilterTargetVariable);
                                // A filter variable with no local counterpart clears both fields
                                // instead of failing.
                                if (oCorspondingNumber2 != null)
                                {
                                    oImportVariable.Local.RfidSettings.VariableNumberFilterTargetVariable = oCorspondingNumber2.Clone() as VariableNumber;
                                    oImportVariable.Local.RfidSettings.VariableNumberFilterValue          = oCorspondingNumber2.Clone() as VariableNumber;
                                }
                                else
                                {
                                    oImportVariable.Local.RfidSettings.VariableNumberFilterTargetVariable = null;
                                    oImportVariable.Local.RfidSettings.VariableNumberFilterValue          = null;
                                }
                            }
                        }
                        else
                        {
                            // The filter value is forced to Variable before the mapping, whether or
                            // not a local counterpart exists.
                            oImportVariable.Local.RfidSettings.RFIDFilterValue = EnumRFIDFilterValue.Variable;
                            // This branch also covers newer files whose global variable does not
                            // use a filter target variable. The number comes from the global
                            // VariableNumberFilterValue, and as above both fields end up holding
                            // the same number or null.
                            VariableNumber oCorspondingNumber = oImportInfo.ImportVariableInfos.GetLocalNumber(oImportVariable.Global.RfidSettings.VariableNumberFilterValue);
                            if (oCorspondingNumber != null)
                            {
                                oImportVariable.Local.RfidSettings.VariableNumberFilterValue = oCorspondingNumber.Clone() as VariableNumber;
                                oImportVariable.Local.RfidSettings.VariableNumberFilterTargetVariable = oCorspondingNumber.Clone() as VariableNumber;
                            }
                            else
                            {
                                oImportVariable.Local.RfidSettings.VariableNumberFilterValue          = null;
                                oImportVariable.Local.RfidSettings.VariableNumberFilterTargetVariable = null;
                            }
                        }
                        // Whichever RFID configuration applied, the filter fields have now been
                        // set or cleared.
                        break;
                    #endregion
                }
                #region 子

                //子は登録の親から＋If子
                if (oImportVariable.Local.IsChild && oImportVariable.Global.OriginalVariableNumber != null && oImportVariable.Local.OriginalVariableNumber.IsValid)
                {
                    // Applies to child variables whose global original number is set and whose
                    // local copy holds a valid number. The original link is then moved to that
                    // variable's local number.
                    VariableNumber oCorspondingNumber = oImportInfo.ImportVariableInfos.GetLocalNumber(oImportVariable.Global.OriginalVariableNumber);
                    oImportVariable.Local.OriginalVariableNumber = oCorspondingNumber.Clone() as VariableNumber;
                }
                #endregion

                #region 税コードの編集変数
                // 税コード
                if (oImportVariable.Local.EditParameter.TaxEditSettings.IsEnabled && oImportVariable.Local.EditParameter.TaxEditSettings.TaxSelectionType == EnumTaxSelectionType.Variable)
                {
                    // The tax selection variable is remapped first. A Global reference flag is
                    // then switched to Local, because the number now names a variable in this
                    // design.
                    var oCorspondingNumber = oImportInfo.ImportVariableInfos.GetLocalNumber(oImportVariable.Global.EditParameter.TaxEditSettings.TaxVariableSelectionNumber);
                    oImportVariable.Local.EditParameter.TaxEditSettings.TaxVariableSelectionNumber = oCorspondingNumber.Clone() as VariableNumber;
                    if (oImportVariable.Local.EditParameter.TaxEditSettings.TaxVariableReference == EnumVariableReference.Global)
                    {
                        oImportVariable.Local.EditParameter.TaxEditSettings.TaxVariableReference = EnumVariableReference.Local;
                    }
                }
                #endregion
                #region テーブル参照の情報変更
                //テーブル参照の情報変更

                if (oImportVariable.Local.EditParameter.TableConvertSettings.IsEnabled && oImportVariable.Local.EditParameter.TableConvertSettings.TableReference == Common.Table.EnumTableReference.Global)
                {

                    // The key pairs the table name with the path in GetGlobalLoadSaveFilePath
                    // form. This is the same form ImportChangeTarget stored, so the key matches
                    // the entry added there.
                    Common.Design.Data.GlobalTableKey oKey = new Common.Design.Data.GlobalTableKey(oImportVariable.Local.EditParameter.TableConvertSettings.TableName
                        , TELRIVIA.MLV5.MLDesign.Manager.File.GetGlobalLoadSaveFilePath(oImportVariable.Local.EditParameter.TableConvertSettings.GlobalTableFile));
                    string sTarget = oImportInfo.ImportTableInfos.GetLocalName(oKey);

                    // An empty name means no local table was assigned for this global table, and
                    // the variable keeps referring to the global file.
                    if (!string.IsNullOrEmpty(sTarget))
                    {
                        oImportVariable.Local.EditParameter.TableConvertSettings.TableReference = Common.Table.EnumTableReference.Local;
                        // Once the reference is local, the global file name is cleared and the
                        // assigned local name replaces the original table name.
                        oImportVariable.Local.EditParameter.TableConvertSettings.GlobalTableFile = string.Empty;
                        oImportVariable.Local.EditParameter.TableConvertSettings.TableName = sTarget;
                    }

                    // The convert key is remapped whenever key items are enabled, whether or not
                    // the table reference became local.
                    if (oImportVariable.Local.EditParameter.TableConvertSettings.IsKeyItemEnabled)
                    {
                        VariableNumber oCorspondingNumber = oImportInfo.ImportVariableInfos.GetLocalNumber(oImportVariable.Global.EditParameter.TableConvertSettings.ConvertKey);
                        oImportVariable.Local.EditParameter.TableConvertSettings.ConvertKey = oCorspondingNumber.Clone() as VariableNumber;
                    }
                }
                #endregion
            }
        }
        /// <summary>
        /// 読み込んだローカル変数を編集
        /// </summary>
        /// <param name="oImportInfo">Import情報</param>
        public void EditLocalVariable(TELRIVIA.MLV5.MLDesign.Design.ImportInformation oImportInfo)
        {
            //変数番号
            foreach (Design.ImportVariableInfo oImportVariable in oImportInfo.LocalVariableInfos)
            {
                #region テーブル参照の情報変更
                //テーブル参照の情報変更

                if (oImportVariable.Local.EditParameter.TableConvertSettings.IsEnabled && oImportVariable.Local.EditParameter.TableConvertSettings.TableReference == Common.Table.EnumTableReference.Global)
                {

                    // Local variables keep their own numbers, so only table references and graphic
                    // type are adjusted. The key is built as in SetImportResult and matches
                    // because ImportChangeTargetForLocalVariable stored the path in the same form.
                    Common.Design.Data.GlobalTableKey oKey = new Common.Design.Data.GlobalTableKey(oImportVariable.Local.EditParameter.TableConvertSettings.TableName
                        , TELRIVIA.MLV5.MLDesign.Manager.File.GetGlobalLoadSaveFilePath(oImportVariable.Local.EditParameter.TableConvertSettings.GlobalTableFile));
                    string sTarget = oImportInfo.ImportTableInfos.GetLocalName(oKey);

                    // An empty name leaves the variable on its global table file.
                    if (!string.IsNullOrEmpty(sTarget))
                    {
                        oImportVariable.Local.EditParameter.TableConvertSettings.TableReference = Common.Table.EnumTableReference.Local;
                        oImportVariable.Local.EditParameter.TableConvertSettings.GlobalTableFile = string.Empty;
                        oImportVariable.Local.EditParameter.TableConvertSettings.TableName = sTarget;
                    }
                }
                #endregion

                #region グラフィック入力がシングルバイトの場合は、アルファベットにする。
                // The same single-byte graphic rule as in SetImportResult, written as one
                // condition here because there is no type switch.
                if (oImportVariable.Local.Type == EnumVariableType.Input
                    && oImportVariable.Local.InputSettings.InputType == EnumVariableInputType.Graphic
                    && oImportVariable.Local.InputSettings.GraphicType == EnumGraphicType.ShiftJIS1Byte
                    )
                {
                    //1byte文字はコピー不可のため変更
                    oImportVariable.Local.InputSettings.GraphicType = EnumGraphicType.Alphabet;
                }
                #endregion
            }
        }
        /// <summary>
        /// エクスポート情報から転送先を変更する。
        /// </summary>
        /// <param name="oExportInfo">エクスポート情報。</param>
        /// <param name="sError">エラー文。</param>
        /// <returns>結果。</returns>
        public bool ExportChangeTarget(TELRIVIA.MLV5.MLDesign.Design.ExportInformation oExportInfo, out string sError)
        {
            // Uses the same error contract as the import methods: empty on success, otherwise a
            // resource text, the GetReferVariable message or the exception message.
            sError = string.Empty;
            List<VariableItem> optTargetVariables = new List<VariableItem>();
            try
            {
                #region ルート変数番号に対する対象の列の作成
                // The roots are this design's variables, and GetReferVariable gathers their
                // references over the same collection. No upper limit is checked on export.
                foreach (VariableNumber oNumber in oExportInfo.TargetLocalVariableNumber)
                {
                    VariableItem oTarget = this.m_oVariables.GetVariable(oNumber);
                    if (oTarget == null)
                    {
                        sError = GetString("MessageBoxText.W_TargetNotFound");
                        return false;
                    }

                    // A root already gathered through an earlier root is skipped.
                    if (!optTargetVariables.Contains(oTarget))
                    {
                        if (!this.GetReferVariable(0, oTarget, m_oVariables, optTargetVariables, out sError))
                        {
                            return false;
                        }
                    }
                }
                #endregion
                #region 転送先の変数情報
                // Entries follow this design's variable order and carry only the local side;
                // Global is left null.
                foreach (VariableItem oItem in m_oVariables)
                {
                    if (optTargetVariables.Contains(oItem))
                    {
                        oExportInfo.ExportVariableInfos.Add(new Design.ExportVariableInfo() { Local = oItem, Global = null });
                    }
                }
                #endregion

                #region 転送先のテーブル情報
                // The local tables are fetched once from the table manager, before the loop.
                TELRIVIA.MLV5.Common.Table.Data.ArrayOfTable otable = TELRIVIA.MLV5.MLDesign.Manager.Table.GetTables();

                foreach (VariableItem oItem in optTargetVariables)
                {
                    // Only conversions that reference a local table are exported with it;
                    // global-table references are left out.
                    if (oItem.EditParameter.TableConvertSettings.IsEnabled && oItem.EditParameter.TableConvertSettings.TableReference == Common.Table.EnumTableReference.Local)
                    {
                        TELRIVIA.MLV5.Common.Table.Data.Table oTemp = otable.GetTable(oItem.EditParameter.TableConvertSettings.TableName);
                        // HasLocal keeps one export entry per local table, even when several
                        // variables use it.
                        if (!oExportInfo.ExportTableInfos.HasLocal(oTemp))
                        {
                            oExportInfo.ExportTableInfos.Add(new Design.ExportTableInfo() { Local = oTemp, Global = null });
                        }
                    }
                }
                #endregion
                // All roots were found and the variable and table lists are complete.
                return true;
            }
            catch (System.Exception oExp)
            {
                // Any exception returns false with its message, after HandleException has been
                // called.
                sError = oExp.Message;
                this.HandleException(oExp, false);
            }
            return false;
        }
    }
}
