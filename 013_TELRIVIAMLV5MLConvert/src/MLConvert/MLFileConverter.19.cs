using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using System.Text;
using TELRIVIA.MLV5.Common.Input;
using Telrivia.MultiLabelist.LayoutFile;
using TELRIVIA.MLV5.Common.Input.Data;
using InputObject = Telrivia.MultiLabelist.LayoutFile.InputObject;

namespace TELRIVIA.MLV5.MLConvert.MLConvert
{
    public partial class MLFileConverter
    {
        #region Convert入力オブジェクト生成関連

        #region 入力系共通生成メソッド群

        /// <summary>
        /// EditTypeのConvert
        /// </summary>
        /// <param name="eEditviewTypes">変換前型</param>
        /// <returns>変換後型</returns>
        private static EnumEditType ConvertEditType(EditViewTypes eEditviewTypes)
        {
            switch (eEditviewTypes)
            {
                case EditViewTypes.Normal:
                        return EnumEditType.Normal;
                case EditViewTypes.GapOut:
                        return EnumEditType.GapOut;
                case EditViewTypes.PriceValidation:
                        return EnumEditType.PriceValidation;
                case EditViewTypes.Date:
                        return EnumEditType.Date;
                case EditViewTypes.Arithmetic:
                        return EnumEditType.Expression;

                default:
                    // Any unmapped old value stops the conversion instead of falling back to
                    // Normal.
                    throw new MLConverterErrorException("MLConverterErrorException.ConvertEditType");
            }
        }

        /// <summary>
        /// 価格設定のConvert
        /// </summary>
        /// <param name="oInputEdit">変換前入力オブジェクト</param>
        /// <param name="oSettings">変換後価格設定（ref）</param>
        private void ConvertPriceSettings(InputEdit oInputEdit, ref PriceSettings oSettings)
        {
            // The nested settings are handed over through locals, so conversions write into the
            // same objects that oSettings holds.
            TaxEditSettings oTaxEditSettings = oSettings.TaxEditSettings;
            ConvertTaxEditSettings(oInputEdit, ref oTaxEditSettings);

            oSettings.ZeroFilling = oInputEdit.PricePadLeftWithZero;
            oSettings.SpaceFilling = oInputEdit.PricePadLeftWithSpace;

            PriceSymbolSettings oPriceSymbolSettings = oSettings.PriceSymbolSettings;
            ConvertPriceSymbolSettings(oInputEdit, ref oPriceSymbolSettings);

            if (oInputEdit.PriceCommaEdit)
            {
                oSettings.CommaEdit = EnumCommaEdit.CommaPosition;
            }
            else
            {
                oSettings.CommaEdit = EnumCommaEdit.None;
            }

            oSettings.Alignment = ConvertAlignmentEditInput(oInputEdit.PriceAlignmentType);
        }

        /// <summary>
        /// 税設定のConvert
        /// </summary>
        /// <param name="oInputEdit">変換前入力オブジェクト</param>
        /// <param name="oSettings">変換後税設定（ref）</param>
        private void ConvertTaxEditSettings(InputEdit oInputEdit, ref TaxEditSettings oSettings)
        {
            // Disabled tax returns at once, so the type, rounding and rate fields keep whatever
            // values the target object already had.
            oSettings.IsEnabled = oInputEdit.TaxCalculationType != TaxCalculationTypes.NoCalculation;
            if(!oSettings.IsEnabled)
            {
                return;
            }

            oSettings.Type = ConvertTaxType(oInputEdit.TaxCalculationType);
            oSettings.RoundType = ConvertTaxRoundType(oInputEdit.TaxRoundingType);
            oSettings.RoundPoint = ConvertTaxRoundPoint(oInputEdit.TaxRoundingPointType);
            oSettings.IsFixed = false;
            oSettings.TaxSelectionType = EnumTaxSelectionType.User;
            // Any rate type other than TaxRate1 is mapped to selection number 2.
            oSettings.TaxSelectionNumber = oInputEdit.TaxRateType == TaxRateTypes.TaxRate1 ? 1 : 2;
        }

        /// <summary>
        /// 価格に置いて￥記号関連設定のConvert
        /// </summary>
        /// <param name="oInputEdit">変換前入力オブジェクト</param>
        /// <param name="oSettings">変換後価格￥記号機能設定（ref）</param>
        private static void ConvertPriceSymbolSettings(InputEdit oInputEdit, ref PriceSymbolSettings oSettings)
        {
            oSettings.IsEnabled = oInputEdit.PriceYenEdit;
            // The symbol type is always YEN. Only the enabled flag comes from the old file, and
            // SetPriceSymbol runs after the type is set.
            oSettings.PriceSymbolType = EnumPriceSymbolType.SingleByte;
            oSettings.IsZeroToEmpty = false;
            oSettings.SetPriceSymbol();
        }

         /// <summary>
        ///  置き換え方向の型のConvert
        /// </summary>
        /// <param name="eAlignmentTypes">変換前型</param>
        /// <returns>変換後型</returns>
        private static EnumAlignmentEdit ConvertAlignmentEditInput(AlignmentTypes eAlignmentTypes)
        {
            switch (eAlignmentTypes)
            {
                case AlignmentTypes.Left:
                    return EnumAlignmentEdit.Left;
                case AlignmentTypes.Right:
                    return EnumAlignmentEdit.Right;
                case AlignmentTypes.BothAlignment:
                    return EnumAlignmentEdit.BothAlignment;
                case AlignmentTypes.Center:
                    return EnumAlignmentEdit.Center;
                default:
                    throw new MLConverterErrorException("MLConverterErrorException.ConvertAlignmentEditInput");
            }
        }

        /// <summary>
        /// チェックデジット設定のConvert
        /// </summary>
        /// <param name="oInputEdit">変換前入力オブジェクト</param>
        /// <param name="oSettings">変換後チェックデジット設定型（ref）</param>
        private void ConvertCheckDigitSettingsEdit(InputEdit oInputEdit, ref CheckDigitSettingsInput oSettings)
        {
            // The ref parameter is typed as the base class, so the derived settings are passed
            // through a base-typed local. Both refer to the same object, so changes made there
            // show up in oSettings.
            CheckDigitSettingsBase oCheckDigitSettingsBase = oSettings;
            ConvertCheckDigitSettingsBase(oInputEdit.CheckDigitEditSettings, ref oCheckDigitSettingsBase);

            if (!string.IsNullOrEmpty(oInputEdit.CheckDigitEditText))
            {
                string[] cCheckDigitEditItems = oInputEdit.CheckDigitEditText.Split('.');
                for (int i = 0; i < cCheckDigitEditItems.Length; i++)
                {
                    CheckDigitItemInput oCheckDigitItemInput = new CheckDigitItemInput();
                    string sCheckDigitEditItem = cCheckDigitEditItems[i];

                    // Each '.'-separated token starting with '%' refers to a check-digit edit
                    // object by 1-based number, e.g. "%2" selects CheckDigitEditObjects[1]. Any
                    // other token is taken as fixed data. First() throws on an empty token, so a
                    // text such as "A..B" or one ending in '.' fails the conversion.
                    if (sCheckDigitEditItem.First() == '%')
                    {
                        oCheckDigitItemInput.ItemType = EnumCheckDigitItemType.Variable;
                        // int.Parse throws on a non-numeric suffix, and a number of 0 or one past
                        // the object count gives an out-of-range index. Either failure stops the
                        // conversion instead of skipping the token.
                        int nIndex = int.Parse(sCheckDigitEditItem.Substring(1, sCheckDigitEditItem.Length - 1)) - 1;

                        oCheckDigitItemInput.ObjectID = ConvertInputItemObjectID(oInputEdit.VariableType,
                                                                oInputEdit.CheckDigitEditObjects[nIndex].EditObject);
                        oCheckDigitItemInput.StartPos = (int)oInputEdit.CheckDigitEditObjects[nIndex].Start;
                        oCheckDigitItemInput.EndPos = (int)oInputEdit.CheckDigitEditObjects[nIndex].End;
                    }
                    else
                    {
                        oCheckDigitItemInput.ItemType = EnumCheckDigitItemType.Fixed;
                        oCheckDigitItemInput.FixedData = sCheckDigitEditItem;
                        oCheckDigitItemInput.StartPos = 1;
                        // A fixed item spans its whole text, so EndPos is its byte length in
                        // Shift_JIS, not its character count. Double-byte characters count twice,
                        // e.g. "AB" gives 2 but two full-width characters give 4.
                        oCheckDigitItemInput.EndPos = Encoding.GetEncoding("shift_jis").GetByteCount(sCheckDigitEditItem);
                    }
                    oSettings.Items.Add(oCheckDigitItemInput);
                }
            }
        }

        /// <summary>
        /// チェックデジットの基本設定のConvert
        /// </summary>
        /// <param name="oCheckDigit">変換前チェックデジット設定オブジェクト</param>
        /// <param name="oSettings">変換後チェックデジット基本設定型（ref）</param>
        private void ConvertCheckDigitSettingsBase(CheckDigit oCheckDigit, ref CheckDigitSettingsBase oSettings)
        {
            oSettings.CheckDigitType = ConvertCheckDigitTypeInput(oCheckDigit.CheckDigitType);

            // A Custom type with any replacement other than OnlyInsert can only be expressed as
            // CustomInsert in the new format. Defaults are applied first, then the type and
            // replace type are overwritten, so the default values for Custom don't survive. The
            // early return skips the switch below, which would otherwise reset the settings to
            // defaults.
            if(oSettings.CheckDigitType == EnumCheckDigitType.CUSTOM && oCheckDigit.ReplacementType != CheckDigitReplacementTypes.OnlyInsert)
            {
                oSettings.SetCheckDigitTypeDefaultValue();

                oSettings.CheckDigitType = EnumCheckDigitType.CustomInsert;
                oSettings.ReplaceType = ConvertCheckDigitReplaceType(oCheckDigit.ReplacementType);
                return;
            }

            // Predefined types and plain Custom keep only their defaults, and the old modulus,
            // weight and add settings are dropped. Only CustomInsert, the one value not listed
            // here, copies the old parameters.
            switch(oSettings.CheckDigitType)
            {
                case EnumCheckDigitType.None:
                case EnumCheckDigitType.CUSTOM:
                case EnumCheckDigitType.EAN_JAN_7:
                case EnumCheckDigitType.EAN_JAN_8:
                case EnumCheckDigitType.TfGTIN_Modulus_10:
                case EnumCheckDigitType.VariableLengthWeight2_Mod10:
                case EnumCheckDigitType.VariableLengthWeight3_Mod10:
                case EnumCheckDigitType.VariableLengthWeight3_Mod10_ForIATA:
                    oSettings.SetCheckDigitTypeDefaultValue();
                    break;
                default:
                    oSettings.AddType = ConvertCheckDigitAddType(oCheckDigit.AdditionType);
                    oSettings.Modulus = (int)oCheckDigit.Modulus;
                    // Only ComplementTypes.Add maps to true, and every other complement type
                    // becomes false.
                    oSettings.IsComplement = (oCheckDigit.ComplementType == CheckDigitComplementTypes.Add);
                    oSettings.ReplaceType = ConvertCheckDigitReplaceType(oCheckDigit.ReplacementType);
                    oSettings.Weight = oCheckDigit.Weight;
                    // Repetition is never enabled on conversion, whatever the old weight length.
                    oSettings.IsRepeat = false;
                    break;
            }
        }

        /// <summary>
        /// チェックデジット型のConvert
        /// </summary>
        /// <param name="eCheckDigitTypes">変換前型</param>
        /// <returns>変換後型</returns>
        private static EnumCheckDigitType ConvertCheckDigitTypeInput(CheckDigitTypes eCheckDigitTypes)
        {
            switch (eCheckDigitTypes)
            {
                case CheckDigitTypes.None:
                    return EnumCheckDigitType.None;
                case CheckDigitTypes.Custom:
                    return EnumCheckDigitType.CUSTOM;
                case CheckDigitTypes.EAN_JAN_7:
                    return EnumCheckDigitType.EAN_JAN_7;
                case CheckDigitTypes.EAN_JAN_8:
                    return EnumCheckDigitType.EAN_JAN_8;
                case CheckDigitTypes.VariableLengthWeight2_Room10:
                    return EnumCheckDigitType.VariableLengthWeight2_Mod10;
                case CheckDigitTypes.TfGTIN_Modulus_10:
                    return EnumCheckDigitType.TfGTIN_Modulus_10;
                case CheckDigitTypes.VariableLengthWeight3_Room10:
                    return EnumCheckDigitType.VariableLengthWeight3_Mod10;
                case CheckDigitTypes.VariableLengthWeight3_Room10_ForIATA:
                    return EnumCheckDigitType.VariableLengthWeight3_Mod10_ForIATA;
                // Both weight-10 mod-11 variants collapse into CustomInsert. Their parameters are
                // then taken from the old settings by the default branch of
                // ConvertCheckDigitSettingsBase.
                case CheckDigitTypes.CustomInsert:
                case CheckDigitTypes.VariableLengthWeight10_Room11:
                case CheckDigitTypes.VariableLengthWeight10_Room11_CUST:
                    return EnumCheckDigitType.CustomInsert;
                default:
                    throw new MLConverterErrorException("MLConverterErrorException.ConvertCheckDigitTypeInput");
            }
        }
        
        /// <summary>
        /// チェックデジットの剰余で足す型のConvert
        /// </summary>
        /// <param name="eCheckDigitAdditionTypes">変換前型</param>
        /// <returns>変換後型</returns>
        private static EnumCheckDigitAddType ConvertCheckDigitAddType(CheckDigitAdditionTypes eCheckDigitAdditionTypes)
        {
            switch (eCheckDigitAdditionTypes)
            {
                case CheckDigitAdditionTypes.Add:
                    return EnumCheckDigitAddType.Add;
                case CheckDigitAdditionTypes.Ignore:
                    return EnumCheckDigitAddType.Ignore;
                case CheckDigitAdditionTypes.Subtract:
                    return EnumCheckDigitAddType.Subtract;
                case CheckDigitAdditionTypes.Modulus:
                    return EnumCheckDigitAddType.Modulus;
                default:
                    throw new MLConverterErrorException("MLConverterErrorException.ConvertCheckDigitAddType");
            }
        }

        /// <summary>
        /// チェックデジットの置換方向の型のConvert
        /// </summary>
        /// <param name="eCheckDigitReplacementTypes">変換前型</param>
        /// <returns>変換後型</returns>
        private static EnumCheckDigitReplaceType ConvertCheckDigitReplaceType(CheckDigitReplacementTypes eCheckDigitReplacementTypes)
        {
            switch (eCheckDigitReplacementTypes)
            {
                case CheckDigitReplacementTypes.OnlyInsert:
                // WithoutCheckDigitCharacter has no separate target value and is converted as
                // OnlyInsert.
                case CheckDigitReplacementTypes.WithoutCheckDigitCharacter:
                    return EnumCheckDigitReplaceType.OnlyInsert;
                case CheckDigitReplacementTypes.NonZeroSupression:
                    return EnumCheckDigitReplaceType.NonZeroSupression;
                case CheckDigitReplacementTypes.ZeroSupression:
                    return EnumCheckDigitReplaceType.ZeroSupression;
                default:
                    throw new MLConverterErrorException("MLConverterErrorException.ConvertCheckDigitReplaceType");
            }
        }

        /// <summary>
        /// 日付設定のConvert
        /// </summary>
        /// <param name="oInputEdit">変換前入力オブジェクト</param>
        /// <param name="oVariableObject">変数オブジェクト</param>
        /// <param name="oSettings">変換後日付設定（ref）</param>
        private void ConvertDateSettings(InputEdit oInputEdit, VariableObject oVariableObject, ref DateSettings oSettings)
        {
            //配分の場合
            if (m_eConvertFileType == EnumConvertFileType.Sort)
            {
                oSettings.DateTimeFormatSettings.Format = "%YYYY%/%MM%/%DD%";
                oSettings.TargetDate = EnumTargetDate.System;
                oSettings.IsAddDate = false;

                oSettings.AddTarget = ConvertAddTarget(oInputEdit.EditDateTimePart);
                // A WeekDay date type maps to CalculateDate.June, and every other type maps to
                // April.
                if (oInputEdit.EditDateTimeType == DateTimeTypes.WeekDay)
                {
                    oSettings.CalculateDate = EnumCalculateDate.June;
                }
                else
                {
                    oSettings.CalculateDate = EnumCalculateDate.April;
                }
            }
            else
            {
                bool bEqualPrintDate = false;

                //ラベルレイアウトの場合は印刷日、作業指示日なら
                if (oVariableObject.VariableType == VariableTypes.PrintingTime
                    || oVariableObject.VariableType == VariableTypes.User
                    && oVariableObject.InputType == VariableInputTypes.JobInstructionDate)
                {
                    bEqualPrintDate = true;
                }

                if (bEqualPrintDate)
                {
                    oSettings.DateTimeFormatSettings.Format = "%YYYY%/%MM%/%DD%";

                    // For print and job-instruction dates, WeekDay targets the print date and
                    // every other type targets the current system time. The add target is then
                    // fixed to Year and not taken from the file.
                    if (oInputEdit.EditDateTimeType == DateTimeTypes.WeekDay)
                    {
                        oSettings.TargetDate = EnumTargetDate.PrintDate;
                    }
                    else
                    {
                        oSettings.TargetDate = EnumTargetDate.SystemCurrent;
                    }

                    oSettings.IsAddDate = false;
                    oSettings.AddTarget = EnumAddTarget.Year;
                    oSettings.CalculateDate = EnumCalculateDate.June;
                }
                //ラベルレイアウトの場合は印刷日、作業指示日以外なら
                else
                {
                    oSettings.DateTimeFormatSettings.Format = "%YYYY%/%MM%/%DD%";
                    oSettings.TargetDate = EnumTargetDate.System;
                    oSettings.IsAddDate = false;
                    oSettings.AddTarget = ConvertAddTarget(oInputEdit.EditDateTimePart);

                    if (oInputEdit.EditDateTimeType == DateTimeTypes.WeekDay)
                    {
                        oSettings.CalculateDate = EnumCalculateDate.June;
                    }
                    else
                    {
                        oSettings.CalculateDate = EnumCalculateDate.April;
                    }
                }
            }
        }

        /// <summary>
        /// GetMLV4Variable "File.mlv4Fileを読み込むこと"
        /// </summary>
        /// <param name="eReferenceLocationTypes">登録場所</param>
        /// <param name="sVariableNo">変数No.</param>
        /// <returns>変数オブジェクト</returns>
        private VariableObject GetMLV4Variable(ReferenceLocationTypes eReferenceLocationTypes, string sVariableNo, out bool bIsFuriwakeInputObject)
        {
            IList<VariableObject> lstVariables = null;
            bIsFuriwakeInputObject = false;

            // In sort files this only flags whether an InputEdit with the same variable number
            // exists. lstVariables stays null, so the method always returns null there.
            if (m_eConvertFileType == EnumConvertFileType.Sort)
            {
                foreach (InputObject oInputObject in m_oCurrentSortMainData.InputObjects)
                {
                    if (oInputObject != null)
                    {
                        if (oInputObject is InputEdit)
                        {
                            if (((oInputObject as InputEdit).VariableNo == sVariableNo))
                            {
                                bIsFuriwakeInputObject = true;
                            }
                        }
                    }
                }
            }
            else
            {
                if (eReferenceLocationTypes == ReferenceLocationTypes.Label)
                {
                    lstVariables = m_oCurrentLayoutMainData.VariableMain.VariableDatas;
                }
                else
                {
                    // With no global data loaded, a non-label reference returns null rather than
                    // throwing.
                    if (m_oCurrentGlobalMainData != null)
                    {
                        lstVariables = m_oCurrentGlobalMainData.VariableMain.VariableDatas;
                    }
                }
            }
            if (lstVariables == null)
            {
                return null;
            }
            foreach (VariableObject oVariableObject in lstVariables)
            {
                // The first variable whose number matches is returned, so with duplicate numbers
                // the later ones are never found.
                if (oVariableObject.No == sVariableNo)
                {
                    return oVariableObject;
                }
            }
            return null;
        }

        /// <summary>
        /// 組み込み位置のConvert
        /// </summary>
        /// <param name="eDateTimeParts">変換前型</param>
        /// <returns>変換後型</returns>
        private static EnumAddTarget ConvertAddTarget(DateTimeParts eDateTimeParts)
        {
            switch (eDateTimeParts)
            {
                case DateTimeParts.Year:
                    return EnumAddTarget.Year;
                case DateTimeParts.Month:
                    return EnumAddTarget.Month;
                case DateTimeParts.Day:
                    return EnumAddTarget.Day;
                default:
                    throw new MLConverterErrorException("MLConverterErrorException.ConvertAddTarget");
            }
        }

        /// <summary>
        /// 計算設定のConvert
        /// </summary>
        /// <param name="oInputEdit">変換前入力オブジェクト</param>
        /// <param name="oSettings">変換後計算設定（ref）</param>
        private void ConvertExpressionSettings(InputEdit oInputEdit, ref ExpressionSettings oSettings)
        {
            StringBuilder sbExpression = new StringBuilder();
            // The expression is built as [ROUNDxx(][MOD(][variable,1,length] op
            // operand[)],digits). For example, addition of 100, round off and Free with 2 decimals
            // gives "ROUND([VAR,1,5] + 100,2,1)". MOD uses a comma in place of an operator and
            // closes its own parenthesis before the rounding digits.
            switch (oInputEdit.ArithmeticSettings.RoundingType)
            {
                case RoundingTypes.RoundUp:
                    sbExpression.Append("ROUNDUP(");
                    break;
                case RoundingTypes.RoundDown:
                    sbExpression.Append("ROUNDDOWN(");
                    break;
                case RoundingTypes.RoundOff:
                    sbExpression.Append("ROUND(");
                    break;
             }
            if (oInputEdit.ArithmeticSettings.ArithmeticOperator == ArithmeticOperators.Mod)
            {
                sbExpression.Append("MOD(");
            }

            sbExpression.Append("[");

            // Sheet-count fields and sort files use the stored variable name directly. Only layout
            // files derive the name from variable type and number.
            if (oInputEdit.IsSheetCount)
            {
                sbExpression.Append(oInputEdit.VariableName);
            }
            else if (m_eConvertFileType == EnumConvertFileType.Sort)
            {
                sbExpression.Append(oInputEdit.VariableName);
            }
            else
            {
                sbExpression.Append(ConvertVariableName(oInputEdit.VariableType, oInputEdit.VariableNo));
            }
            sbExpression.Append(",");
            // The variable reference always starts at position 1 and covers InputLength
            // characters.
            sbExpression.Append("1");
            sbExpression.Append(",");
            sbExpression.Append(oInputEdit.InputLength.ToString());
            sbExpression.Append("]");

            switch (oInputEdit.ArithmeticSettings.ArithmeticOperator)
            {
                case ArithmeticOperators.Addition:
                    sbExpression.Append(" + ");
                    break;
                case ArithmeticOperators.Subtraction:
                    sbExpression.Append(" - ");
                    break;
                case ArithmeticOperators.Multiplication:
                    sbExpression.Append(" * ");
                    break;
                case ArithmeticOperators.Division:
                    sbExpression.Append(" / ");
                    break;
                case ArithmeticOperators.Mod:
                    sbExpression.Append(",");
                    break;
            }
            sbExpression.Append(oInputEdit.EditArithmeticText);
            if (oInputEdit.ArithmeticSettings.ArithmeticOperator == ArithmeticOperators.Mod)
            {
                sbExpression.Append(")");
            }
            sbExpression.Append(",");

            switch (oInputEdit.ArithmeticSettings.RoundingPointTypes)
            {
                case ArithmeticRoundingPointTypes.Free:
                    sbExpression.Append(oInputEdit.ArithmeticSettings.DecimalPosition.ToString());
                    // A positive decimal count gets an extra ",1" argument, e.g. 2 gives ",2,1",
                    // while 0 gives just ",0".
                    if (oInputEdit.ArithmeticSettings.DecimalPosition > 0)
                    {
                        sbExpression.Append(",1");
                    }
                    break;
                // The rounding position for whole-number places is written as a negative digit
                // count: ones → -1, tens → -2, hundreds → -3.
                case ArithmeticRoundingPointTypes.Ones:
                    sbExpression.Append("-1");
                    break;
                case ArithmeticRoundingPointTypes.Tens:
                    sbExpression.Append("-2");
                    break;
                case ArithmeticRoundingPointTypes.Hundreds:
                    sbExpression.Append("-3");
                    break;
            }
            sbExpression.Append(")");

            oSettings.Expression = sbExpression.ToString();
        }

        #endregion

        #region Convert入力オブジェクト生成および出力関連

        /// <summary>
        /// 価格逆転設定のConvert
        /// </summary>
        /// <param name="oInputEdit">変換前入力オブジェクト</param>
        /// <param name="oSettings">変換後価格逆転設定（ref）</param>
        private void ConvertPriceRoundSettings(InputEdit oInputEdit, ref PriceRoundSettings oSettings)
        {
            PriceExponent oPriceExponent = oInputEdit.PriceExponentSettings;
            oSettings.Length = (int)oPriceExponent.Length;
            oSettings.IsReverse = oPriceExponent.Reverse;
            oSettings.InputExponentPos = ConvertInputExponentPos(oPriceExponent.ExponentPosition);
            oSettings.InputRoundType = ConvertInputRoundType(oPriceExponent.RoundingPriorityType);
        }

        /// <summary>
        /// 表示位置Updownのconvert
        /// </summary>
        /// <param name="eExponentPositions">表示位置Updown</param>
        /// <returns>変換後型</returns>
        private static EnumInputExponentPos ConvertInputExponentPos(ExponentPositions eExponentPositions)
        {
            switch (eExponentPositions)
            {
                // Comma maps to AfterComma and Exponent maps to BeforeComma.
                case ExponentPositions.Comma:
                    return EnumInputExponentPos.AfterComma;
                case ExponentPositions.Exponent:
                    return EnumInputExponentPos.BeforeComma;
                default:
                    throw new MLConverterErrorException("MLConverterErrorException.ConvertInputExponentPos");
            }
        }

        /// <summary>
        /// 丸め方優先Updownのconvert
        /// </summary>
        /// <param name="eExponentRoundingPriorityTypes">丸め方優先Updown</param>
        /// <returns>変換後型</returns>
        private static EnumInputRoundType ConvertInputRoundType(ExponentRoundingPriorityTypes eExponentRoundingPriorityTypes)
        {
            switch (eExponentRoundingPriorityTypes)
            {
                case ExponentRoundingPriorityTypes.RoundDown:
                    return EnumInputRoundType.RoundDown;
                case ExponentRoundingPriorityTypes.Round:
                    return EnumInputRoundType.Round;
                default:
                    throw new MLConverterErrorException("MLConverterErrorException.ConvertInputRoundType");
            }
        }
        #endregion

        #region Convert入力オブジェクト設定値生成メソッド群

        #region ConvertInputCheck入力オブジェクト設定値生成メソッド群

        /// <summary>
        /// 入力中チェックのConvert
        /// </summary>
        /// <param name="oInputEdit">変換前入力オブジェクト</param>
        /// <param name="oSettings">変換後入力中チェック設定（ref）</param>
        private void ConvertInputCheckSettings(InputEdit oInputEdit, ref InputCheckSettings oSettings)
        {
            // With no check, the method returns before writing any other field, so they keep their
            // previous values.
            if (oInputEdit.DataCheckType == InputDataCheckTypes.None)
            {
                oSettings.IsInputCheck = false;
                return;
            }

            oSettings.IsInputCheck = true;

            oSettings.InputTypeCheck = ConvertInputTypeCheck(oInputEdit.DataCheckType);
            // Required and CheckDigit1PieceYama are not handled by ConvertInputTypeCheck, so they
            // become None there and are carried only by these flags.
            oSettings.IsInputRequired = oInputEdit.DataCheckType == InputDataCheckTypes.Required;
            oSettings.IsCompletion = oInputEdit.DataCheckType == InputDataCheckTypes.CheckDigit1PieceYama;

            oSettings.OtherCheckType = ConvertOtherCheckType(oInputEdit.DataCheckType);

            switch (oSettings.OtherCheckType)
            {
                case EnumOtherCheckType.Special:
                    SpecialCheckSettings oSpecialCheckSettings = new SpecialCheckSettings();
                    oSpecialCheckSettings.Parameter = oInputEdit.SpecialCheck;
                    oSettings.OtherCheckTypeSettings = oSpecialCheckSettings;
                    break;
                case EnumOtherCheckType.CheckDigit:
                    CheckDigitSettingsInput oCheckDigitSettingsInput = new CheckDigitSettingsInput();
                    ConvertCheckDigitSettingsCheck(oInputEdit, ref oCheckDigitSettingsInput);
                    oSettings.OtherCheckTypeSettings = oCheckDigitSettingsInput;
                    break;
                case EnumOtherCheckType.CheckTable:
                    CheckTableSettings oCheckTableSettings = new CheckTableSettings();
                    ConvertCheckTableSettings(oInputEdit, ref oCheckTableSettings);
                    oSettings.OtherCheckTypeSettings = oCheckTableSettings;
                    break;
                case EnumOtherCheckType.PriceRound:
                    PriceRoundCheckSettings oPriceRoundCheckSettings = new PriceRoundCheckSettings();
                    oPriceRoundCheckSettings.Length = (int)oInputEdit.ExponentCheckLength;
                    oSettings.OtherCheckTypeSettings = oPriceRoundCheckSettings;
                    break;
                // ConvertOtherCheckType never produces DateCheck or TimeCheck, so this branch is
                // reached only if that mapping gains them.
                case EnumOtherCheckType.DateRange:
                case EnumOtherCheckType.TimeCheck:
                    throw new MLConverterErrorException("MLConverterErrorException.ConvertInputCheckSettings");
                case EnumOtherCheckType.None:
                    break;
            }
        }

        /// <summary>
        /// 入力種別チェック型のConvert
        /// </summary>
        /// <param name="eInputDataCheckTypes">変換前型</param>
        /// <returns>変換後型</returns>
        private static EnumInputTypeCheck ConvertInputTypeCheck(InputDataCheckTypes eInputDataCheckTypes)
        {
            switch (eInputDataCheckTypes)
            {
                case InputDataCheckTypes.TypeCheckNumber:
                    return EnumInputTypeCheck.Numeric;
                case InputDataCheckTypes.TypeCheckAlphabetNumber:
                    return EnumInputTypeCheck.AlphaNumeric;
                case InputDataCheckTypes.TypeCheckKana:
                    return EnumInputTypeCheck.Kana;
                case InputDataCheckTypes.TypeCheckAlphabetKana:
                    return EnumInputTypeCheck.AlphabetKana;
                case InputDataCheckTypes.TypeCheckPrice:
                    return EnumInputTypeCheck.Price;
                case InputDataCheckTypes.RequiredType0:
                    return EnumInputTypeCheck.RequiredType0;
                case InputDataCheckTypes.RequiredType1:
                    return EnumInputTypeCheck.RequiredType1;
                case InputDataCheckTypes.RequiredType2:
                    return EnumInputTypeCheck.RequiredType2;
                case InputDataCheckTypes.RequiredType3:
                    return EnumInputTypeCheck.RequiredType3;
                // Check kinds that are not character types, such as table or check-digit checks,
                // get no type check.
                default:
                    return EnumInputTypeCheck.None;
            }
        }

        /// <summary>
        /// チェック種別Updown型のConvert
        /// </summary>
        /// <param name="eInputDataCheckTypes">変換前型</param>
        /// <returns>変換後型</returns>
        private static EnumOtherCheckType ConvertOtherCheckType(InputDataCheckTypes eInputDataCheckTypes)
        {
            switch (eInputDataCheckTypes)
            {
                // SpecialCheckData maps to a check-digit check, while UserDefinedCheck maps to
                // Special with the raw SpecialCheck parameter.
                case InputDataCheckTypes.SpecialCheckData:
                    return EnumOtherCheckType.CheckDigit;
                case InputDataCheckTypes.ChecktableCheck:
                    return EnumOtherCheckType.CheckTable;
                case InputDataCheckTypes.ExponentCheck:
                    return EnumOtherCheckType.PriceRound;
                case InputDataCheckTypes.UserDefinedCheck:
                    return EnumOtherCheckType.Special;
                default:
                    return EnumOtherCheckType.None;
            }
        }

        /// <summary>
        /// チェックデジットのチェック部分設定のConvert
        /// </summary>
        /// <param name="oInputEdit">変換前入力オブジェクト</param>
        /// <param name="oSettings">変換後チェックデジットのチェック設定（ref）</param>
        private void ConvertCheckDigitSettingsCheck(InputEdit oInputEdit, ref CheckDigitSettingsInput oSettings)
        {
            // Same reference passed as the base type so the shared base conversion fills this
            // object in place.
            CheckDigitSettingsBase oCheckDigitSettingsBase = oSettings;
            ConvertCheckDigitSettingsBase(oInputEdit.CheckDigitCheckSettings, ref oCheckDigitSettingsBase);

            if (!string.IsNullOrEmpty(oInputEdit.CheckDigitCheckText))
            {
                string[] cCheckDigitCheckItems = oInputEdit.CheckDigitCheckText.Split('.');
                for (int i = 0; i < cCheckDigitCheckItems.Length; i++)
                {
                    CheckDigitItemInput oCheckDigitItemInput = new CheckDigitItemInput();

                    string sCheckDigitCheckItem = cCheckDigitCheckItems[i];

                    // Same token rules as the edit-side conversion, but indexes
                    // CheckDigitCheckObjects. A leading '%' means a 1-based object reference, and
                    // an empty token makes First() throw.
                    if (sCheckDigitCheckItem.First() == '%')
                    {
                        oCheckDigitItemInput.ItemType = EnumCheckDigitItemType.Variable;
                        int nIndex = int.Parse(sCheckDigitCheckItem.Substring(1, sCheckDigitCheckItem.Length - 1)) - 1;

                        oCheckDigitItemInput.ObjectID = ConvertInputItemObjectID(oInputEdit.VariableType,
                                                                oInputEdit.CheckDigitCheckObjects[nIndex].EditObject);
                        oCheckDigitItemInput.StartPos = (int)oInputEdit.CheckDigitCheckObjects[nIndex].Start;
                        oCheckDigitItemInput.EndPos = (int)oInputEdit.CheckDigitCheckObjects[nIndex].End;
                    }
                    else
                    {
                        oCheckDigitItemInput.ItemType = EnumCheckDigitItemType.Fixed;
                        oCheckDigitItemInput.FixedData = sCheckDigitCheckItem;
                        oCheckDigitItemInput.StartPos = 1;
                        // EndPos is the Shift_JIS byte count of the fixed text, so full-width
                        // characters count as two bytes each.
                        oCheckDigitItemInput.EndPos = Encoding.GetEncoding("shift_jis").GetByteCount(sCheckDigitCheckItem);
                    }

                    oSettings.Items.Add(oCheckDigitItemInput);
                }
            }
        }

        #endregion
        #endregion

        #endregion
    }
}
