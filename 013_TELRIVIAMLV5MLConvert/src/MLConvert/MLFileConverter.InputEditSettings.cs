/*
 * Translates an old layout file's input-edit settings into the new input settings: edit type,
 * price with tax and symbol, check digit, date, calculation expression, price rounding and input
 * checks. Small switch helpers map each old enum value to its new one; the edit-side helpers throw
 * MLConverterErrorException on an unmapped value, while the two input-check helpers fall back to
 * None. Each settings converter fills an object the caller passes by ref, handing sub-objects such
 * as tax, symbol and the check-digit base to further converters. The date, expression and
 * variable-lookup code branch on the instance field m_eConvertFileType, where Sort takes its own
 * path. GetMLV4Variable reads the current sort, layout and global data fields, so those must be
 * loaded before it is called.
 */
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
            // Maps the five supported old edit views one to one, e.g. PriceExponent becomes
            // PriceRound and Calculation becomes Expression.
            switch (eEditviewTypes)
            {
                case EditViewTypes.CheckDigit:
                        return EnumEditType.CheckDigit;
                case EditViewTypes.PriceExponent:
                        return EnumEditType.PriceRound;
                case EditViewTypes.Price:
                        return EnumEditType.Price;
                case EditViewTypes.DateTime:
                        return EnumEditType.Date;
                case EditViewTypes.Calculation:
                        return EnumEditType.Expression;

                default:
                    // Any unmapped old value stops the conversion instead of falling back to
                    // another type.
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
            // The tax sub-object is taken from oSettings and filled by ConvertTaxEditSettings from
            // the old tax fields, before the padding and symbol values are set.
            TaxEditSettings oTaxEditSettings = oSettings.TaxEditSettings;
            ConvertTaxEditSettings(oInputEdit, ref oTaxEditSettings);

            // Both padding flags are copied as they stand; nothing here stops both zero and space
            // filling from being set together.
            oSettings.ZeroFilling = oInputEdit.PricePadLeftWithZero;
            oSettings.SpaceFilling = oInputEdit.PricePadLeftWithSpace;

            // The symbol sub-object is filled from the yen flag in the same way as the tax
            // sub-object above.
            PriceSymbolSettings oPriceSymbolSettings = oSettings.PriceSymbolSettings;
            ConvertPriceSymbolSettings(oInputEdit, ref oPriceSymbolSettings);

            // The old comma setting is a plain flag, so only two of the new comma modes can come
            // out of it: Half when set and None when not.
            if (oInputEdit.PriceCommaEdit)
            {
                oSettings.CommaEdit = EnumCommaEdit.Half;
            }
            else
            {
                oSettings.CommaEdit = EnumCommaEdit.None;
            }

            // Any alignment other than Left, Right or Center throws and stops the conversion.
            oSettings.Alignment = ConvertAlignmentEditInput(oInputEdit.PriceAlignmentType);
        }

        /// <summary>
        /// 税設定のConvert
        /// </summary>
        /// <param name="oInputEdit">変換前入力オブジェクト</param>
        /// <param name="oSettings">変換後税設定（ref）</param>
        private void ConvertTaxEditSettings(InputEdit oInputEdit, ref TaxEditSettings oSettings)
        {
            // Tax is enabled for every calculation type except None.
            oSettings.IsEnabled = oInputEdit.TaxCalculationType != TaxCalculationTypes.None;
            if(!oSettings.IsEnabled)
            {
                // When tax is off, the early return leaves Type, RoundType, RoundPoint and the
                // selection fields as they were in the passed object.
                return;
            }

            oSettings.Type = ConvertTaxType(oInputEdit.TaxCalculationType);
            oSettings.RoundType = ConvertTaxRoundType(oInputEdit.TaxRoundingType);
            oSettings.RoundPoint = ConvertTaxRoundPoint(oInputEdit.TaxRoundingPointType);
            // Converted tax settings are never fixed and always use a user selection, whatever the
            // old file held.
            oSettings.IsFixed = false;
            oSettings.TaxSelectionType = EnumTaxSelectionType.User;
            // TaxRate1 selects number 1, and every other rate type selects number 2.
            oSettings.TaxSelectionNumber = oInputEdit.TaxRateType == TaxRateTypes.TaxRate1 ? 1 : 2;
        }

        /// <summary>
        /// 価格に置いて￥記号関連設定のConvert
        /// </summary>
        /// <param name="oInputEdit">変換前入力オブジェクト</param>
        /// <param name="oSettings">変換後価格￥記号機能設定（ref）</param>
        private static void ConvertPriceSymbolSettings(InputEdit oInputEdit, ref PriceSymbolSettings oSettings)
        {
            // The yen flag alone decides IsEnabled; the symbol type is always single-byte, and
            // zero is never shown as empty.
            oSettings.IsEnabled = oInputEdit.PriceYenEdit;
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
            // Maps the three alignments one to one; any other value throws.
            switch (eAlignmentTypes)
            {
                case AlignmentTypes.Left:
                    return EnumAlignmentEdit.Left;
                case AlignmentTypes.Right:
                    return EnumAlignmentEdit.Right;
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
            // The object is passed through a base-typed variable because a ref parameter must
            // match its declared type exactly. The callee only sets properties on it, so the base
            // settings land on the same object as oSettings.
            CheckDigitSettingsBase oCheckDigitSettingsBase = oSettings;
            ConvertCheckDigitSettingsBase(oInputEdit.CheckDigitEditSettings, ref oCheckDigitSettingsBase);

            // Null or empty edit text adds no items, and Items keeps whatever it already held.
            if (!string.IsNullOrEmpty(oInputEdit.CheckDigitEditText))
            {
                // The text is split on '.', and each segment becomes one item in order. For
                // example, "49.%1" gives a fixed item "49" followed by a variable item taken from
                // the first edit object.
                string[] cCheckDigitEditItems = oInputEdit.CheckDigitEditText.Split('.');
                for (int i = 0; i < cCheckDigitEditItems.Length; i++)
                {
                    CheckDigitItemInput oCheckDigitItemInput = new CheckDigitItemInput();
                    string sCheckDigitEditItem = cCheckDigitEditItems[i];

                    // A segment that starts with '%' refers to an edit object. An empty segment,
                    // as from two dots in a row or a trailing dot, makes First() throw
                    // InvalidOperationException.
                    if (sCheckDigitEditItem.First() == '%')
                    {
                        oCheckDigitItemInput.ItemType = EnumCheckDigitItemType.Variable;
                        // The number after '%' is 1-based. "%2" parses to 2 and gives index 1, the
                        // second entry of CheckDigitEditObjects. A non-numeric suffix throws
                        // FormatException, and a number past the list fails on the lookup.
                        int nIndex = int.Parse(sCheckDigitEditItem.Substring(1, sCheckDigitEditItem.Length - 1)) - 1;

                        // The item's object ID comes from the edit's variable type and the
                        // referenced edit object.
                        oCheckDigitItemInput.ObjectID = ConvertInputItemObjectID(oInputEdit.VariableType,
                                                                oInputEdit.CheckDigitEditObjects[nIndex].EditObject);
                        // The start and end positions are copied from the referenced object's
                        // range and cast to int.
                        oCheckDigitItemInput.StartPos = (int)oInputEdit.CheckDigitEditObjects[nIndex].Start;
                        oCheckDigitItemInput.EndPos = (int)oInputEdit.CheckDigitEditObjects[nIndex].End;
                    }
                    else
                    {
                        // Any segment that does not start with '%' is taken as literal data.
                        oCheckDigitItemInput.ItemType = EnumCheckDigitItemType.Fixed;
                        oCheckDigitItemInput.FixedData = sCheckDigitEditItem;
                        // A literal spans from 1 to its Shift_JIS byte count, so single-byte "49"
                        // ends at 2 and a single double-byte character also ends at 2.
                        oCheckDigitItemInput.StartPos = 1;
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
            // The type is converted first because the switch below keys on the new type, not the
            // old one.
            oSettings.CheckDigitType = ConvertCheckDigitTypeInput(oCheckDigit.CheckDigitType);

            // Predefined types keep only their defaults, and the old modulus, weight and add
            // settings are dropped. Only CUSTOM, the one value not listed here, copies the old
            // parameters.
            switch(oSettings.CheckDigitType)
            {
                // These eight types cover every mapped old type except Special, which is the only
                // one that reaches the custom branch.
                case EnumCheckDigitType.JAN_EAN_MOD10:
                case EnumCheckDigitType.JAN_EAN_MOD11:
                case EnumCheckDigitType.UPC_E_MOD10:
                case EnumCheckDigitType.CODABAR_NW7_MOD16:
                case EnumCheckDigitType.CODABAR_NW7_7DR:
                case EnumCheckDigitType.CODABAR_NW7_9DR:
                case EnumCheckDigitType.CODE39_MOD43:
                case EnumCheckDigitType.QRParity:
                    oSettings.SetCheckDigitTypeDefaultValue();
                    break;
                default:
                    // The add and replace helpers throw on unmapped values, so a custom check
                    // digit with an unknown setting stops the conversion.
                    oSettings.AddType = ConvertCheckDigitAddType(oCheckDigit.AdditionType);
                    // The old modulus is cast to int, and the weight is copied unchanged.
                    oSettings.Modulus = (int)oCheckDigit.Modulus;
                    // Only Complement maps to true, and every other complement type becomes
                    // false.
                    oSettings.IsComplement = (oCheckDigit.ComplementType == CheckDigitComplementTypes.Complement);
                    oSettings.ReplaceType = ConvertCheckDigitReplaceType(oCheckDigit.ReplacementType);
                    oSettings.Weight = oCheckDigit.Weight;
                    // Repeat is always off for converted custom settings.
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
            // Each listed old type maps to exactly one new type; any other value throws.
            switch (eCheckDigitTypes)
            {
                case CheckDigitTypes.Jan:
                    return EnumCheckDigitType.JAN_EAN_MOD10;
                case CheckDigitTypes.Modulus11:
                    return EnumCheckDigitType.JAN_EAN_MOD11;
                case CheckDigitTypes.UpcE:
                    return EnumCheckDigitType.UPC_E_MOD10;
                case CheckDigitTypes.NW7:
                    return EnumCheckDigitType.CODABAR_NW7_MOD16;
                case CheckDigitTypes.Check7:
                    return EnumCheckDigitType.CODABAR_NW7_7DR;
                case CheckDigitTypes.Check9:
                    return EnumCheckDigitType.CODABAR_NW7_9DR;
                case CheckDigitTypes.Code39:
                    return EnumCheckDigitType.CODE39_MOD43;
                case CheckDigitTypes.Parity:
                    return EnumCheckDigitType.QRParity;
                // Special is the only source of CUSTOM, and so the only case that keeps the old
                // modulus, weight and related parameters.
                case CheckDigitTypes.Special:
                    return EnumCheckDigitType.CUSTOM;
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
            // Bulk becomes Batch and Number becomes Numeric; the other two keep their names. Any
            // other value throws.
            switch (eCheckDigitAdditionTypes)
            {
                case CheckDigitAdditionTypes.Division:
                    return EnumCheckDigitAddType.Division;
                case CheckDigitAdditionTypes.Bulk:
                    return EnumCheckDigitAddType.Batch;
                case CheckDigitAdditionTypes.LastDigit:
                    return EnumCheckDigitAddType.LastDigit;
                case CheckDigitAdditionTypes.Number:
                    return EnumCheckDigitAddType.Numeric;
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
            // Maps the three old replacement choices one to one; any other value throws.
            switch (eCheckDigitReplacementTypes)
            {
                case CheckDigitReplacementTypes.ReplaceBy0:
                    return EnumCheckDigitReplaceType.TenAndElevenToZero;
                case CheckDigitReplacementTypes.ReplaceBy1:
                    return EnumCheckDigitReplaceType.TenToZeroElevenToOne;
                case CheckDigitReplacementTypes.ErrorJudgment:
                    return EnumCheckDigitReplaceType.Error;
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
                // In Sort conversion, every date uses the same format, targets the system date and
                // sets no added date. Only the add target and the calculation base come from the
                // file.
                oSettings.DateTimeFormatSettings.Format = "%YYYY%/%MM%/%DD%";
                oSettings.TargetDate = EnumTargetDate.System;
                oSettings.IsAddDate = false;

                // ConvertAddTarget throws for any part other than Year, Month or Day.
                oSettings.AddTarget = ConvertAddTarget(oInputEdit.EditDateTimePart);
                // A base-date type calculates from the base date, and every other type from the
                // system date.
                if (oInputEdit.EditDateTimeType == DateTimeTypes.Base)
                {
                    oSettings.CalculateDate = EnumCalculateDate.Base;
                }
                else
                {
                    oSettings.CalculateDate = EnumCalculateDate.System;
                }
            }
            else
            {
                // Outside Sort conversion, the result depends on the referenced variable, so
                // oVariableObject must be non-null here; only the Sort path never reads it.
                bool bEqualPrintDate = false;

                //ラベルレイアウトの場合は印刷日、作業指示日なら
                if (oVariableObject.VariableType == VariableTypes.DateTime
                    || oVariableObject.VariableType == VariableTypes.Input
                    && oVariableObject.InputType == VariableInputTypes.DateTime)
                {
                    bEqualPrintDate = true;
                }

                if (bEqualPrintDate)
                {
                    // All three paths write the same format string; they differ only in target,
                    // add target and calculation base.
                    oSettings.DateTimeFormatSettings.Format = "%YYYY%/%MM%/%DD%";

                    // For date/time fields, a base-date type targets the base date and every other
                    // type targets the current system time. The add target is then
                    // fixed to Year and not taken from the file.
                    if (oInputEdit.EditDateTimeType == DateTimeTypes.Base)
                    {
                        oSettings.TargetDate = EnumTargetDate.Base;
                    }
                    else
                    {
                        oSettings.TargetDate = EnumTargetDate.System;
                    }

                    // For these fields the add target and calculation base are fixed; the file's
                    // date part and type are not used for them.
                    oSettings.IsAddDate = false;
                    oSettings.AddTarget = EnumAddTarget.Year;
                    oSettings.CalculateDate = EnumCalculateDate.Base;
                }
                //ラベルレイアウトの場合は印刷日、作業指示日以外なら
                else
                {
                    // Other variables get the same settings as the Sort path: system target, add
                    // target from the file, and base chosen by the date type.
                    oSettings.DateTimeFormatSettings.Format = "%YYYY%/%MM%/%DD%";
                    oSettings.TargetDate = EnumTargetDate.System;
                    oSettings.IsAddDate = false;
                    oSettings.AddTarget = ConvertAddTarget(oInputEdit.EditDateTimePart);

                    if (oInputEdit.EditDateTimeType == DateTimeTypes.Base)
                    {
                        oSettings.CalculateDate = EnumCalculateDate.Base;
                    }
                    else
                    {
                        oSettings.CalculateDate = EnumCalculateDate.System;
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
            // lstVariables stays null on the Sort path, so GetMLV4Variable always returns null for
            // Sort files and reports only through the out flag.
            IList<VariableObject> lstVariables = null;
            bIsFuriwakeInputObject = false;

            if (m_eConvertFileType == EnumConvertFileType.Sort)
            {
                // Every entry is scanned, even after a match. Null entries and entries that are
                // not InputEdit are skipped, and the flag is set if any InputEdit has the
                // requested VariableNo.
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
                // Local references search the current layout's variables. Any other location
                // searches the global data, and returns null when no global data is loaded.
                if (eReferenceLocationTypes == ReferenceLocationTypes.Local)
                {
                    lstVariables = m_oCurrentLayoutMainData.VariableMain.VariableDatas;
                }
                else
                {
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
            // The search is linear and returns the first variable whose No equals sVariableNo, so
            // with duplicate numbers the earliest one wins.
            foreach (VariableObject oVariableObject in lstVariables)
            {
                if (oVariableObject.No == sVariableNo)
                {
                    return oVariableObject;
                }
            }
            // No match gives null, and callers must handle that case.
            return null;
        }

        /// <summary>
        /// 組み込み位置のConvert
        /// </summary>
        /// <param name="eDateTimeParts">変換前型</param>
        /// <returns>変換後型</returns>
        private static EnumAddTarget ConvertAddTarget(DateTimeParts eDateTimeParts)
        {
            // Only Year, Month and Day are mapped; any other part throws.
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
            // Builds the expression as text. For example, RoundDown, Addition, name V1,
            // InputLength 5, text "10" and OneDecimalPlace with DecimalPosition 2 give
            // "ROUNDDOWN([V1,1,5] + 10,2,1)". RoundUp, Modulo, text "3" and OnesPlace give
            // "ROUNDUP(MOD([V1,1,5],3),-1)".
            StringBuilder sbExpression = new StringBuilder();
            // This opens the rounding function. Rounding types other than these three append
            // nothing here.
            switch (oInputEdit.ArithmeticSettings.RoundingType)
            {
                case RoundingTypes.RoundUp:
                    sbExpression.Append("ROUNDUP(");
                    break;
                case RoundingTypes.RoundDown:
                    sbExpression.Append("ROUNDDOWN(");
                    break;
                case RoundingTypes.RoundUpNearest:
                    sbExpression.Append("ROUND(");
                    break;
             }
            // For Modulo, MOD( is opened inside the rounding function and closed after the second
            // operand, so the rounding wraps the whole remainder.
            if (oInputEdit.ArithmeticSettings.ArithmeticOperator == ArithmeticOperators.Modulo)
            {
                sbExpression.Append("MOD(");
            }

            // The variable is referenced as [name,1,length], always starting at position 1 and
            // taking InputLength characters.
            sbExpression.Append("[");

            // Sheet-count edits and Sort files use VariableName directly. All other edits build
            // the name through ConvertVariableName from the variable type and number.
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
            sbExpression.Append("1");
            sbExpression.Append(",");
            sbExpression.Append(oInputEdit.InputLength.ToString());
            sbExpression.Append("]");

            // Modulo writes a comma because its operands are arguments of MOD rather than sides of
            // an infix operator.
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
                case ArithmeticOperators.Modulo:
                    sbExpression.Append(",");
                    break;
            }
            // The second operand is the old arithmetic text, inserted verbatim without any parsing
            // or checking.
            sbExpression.Append(oInputEdit.EditArithmeticText);
            if (oInputEdit.ArithmeticSettings.ArithmeticOperator == ArithmeticOperators.Modulo)
            {
                sbExpression.Append(")");
            }
            // This comma separates the operand expression from the rounding-position argument.
            sbExpression.Append(",");

            // OneDecimalPlace writes DecimalPosition itself, and a positive value adds ",1"; a
            // position of 0 gives just "0". Ones, tens and hundreds places give -1, -2 and -3.
            switch (oInputEdit.ArithmeticSettings.RoundingPointTypes)
            {
                case ArithmeticRoundingPointTypes.OneDecimalPlace:
                    sbExpression.Append(oInputEdit.ArithmeticSettings.DecimalPosition.ToString());
                    if (oInputEdit.ArithmeticSettings.DecimalPosition > 0)
                    {
                        sbExpression.Append(",1");
                    }
                    break;
                case ArithmeticRoundingPointTypes.OnesPlace:
                    sbExpression.Append("-1");
                    break;
                case ArithmeticRoundingPointTypes.TensPlace:
                    sbExpression.Append("-2");
                    break;
                case ArithmeticRoundingPointTypes.HundredsPlace:
                    sbExpression.Append("-3");
                    break;
            }
            // This closes the rounding function opened at the start.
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
            // The length is cast to int and the reverse flag is copied. The position and rounding
            // priority go through helpers that throw on unmapped values.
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
            // Head becomes Top and TailEnd becomes End; any other value throws.
            switch (eExponentPositions)
            {
                case ExponentPositions.Head:
                    return EnumInputExponentPos.Top;
                case ExponentPositions.TailEnd:
                    return EnumInputExponentPos.End;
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
            // Exponent priority stays Exponent and Length priority becomes Digit; any other value
            // throws.
            switch (eExponentRoundingPriorityTypes)
            {
                case ExponentRoundingPriorityTypes.Exponent:
                    return EnumInputRoundType.Exponent;
                case ExponentRoundingPriorityTypes.Length:
                    return EnumInputRoundType.Digit;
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
            // DontCare switches checking off, and the early return leaves every other check field
            // as it was in the passed object.
            if (oInputEdit.DataCheckType == InputDataCheckTypes.DontCare)
            {
                oSettings.IsInputCheck = false;
                return;
            }

            oSettings.IsInputCheck = true;

            // The old file holds a single check type, so at most one kind of check is set. Numeric
            // gives InputTypeCheck Numeric with OtherCheckType None, while Table gives
            // InputTypeCheck None with OtherCheckType CheckTable.
            oSettings.InputTypeCheck = ConvertInputTypeCheck(oInputEdit.DataCheckType);
            // Required and Complete are not handled by ConvertInputTypeCheck, so they become None
            // there and are carried only by these flags.
            oSettings.IsInputRequired = oInputEdit.DataCheckType == InputDataCheckTypes.Required;
            oSettings.IsCompletion = oInputEdit.DataCheckType == InputDataCheckTypes.Complete;

            // This is derived from the same single value, so it is None whenever a type check,
            // Required or Complete was chosen.
            oSettings.OtherCheckType = ConvertOtherCheckType(oInputEdit.DataCheckType);

            // Each other-check type gets a new settings object of its own kind stored in
            // OtherCheckTypeSettings. None leaves that property untouched.
            switch (oSettings.OtherCheckType)
            {
                case EnumOtherCheckType.Special:
                    SpecialCheckSettings oSpecialCheckSettings = new SpecialCheckSettings();
                    // Special checks carry only the old SpecialCheck parameter, unparsed.
                    oSpecialCheckSettings.Parameter = oInputEdit.SpecialCheck;
                    oSettings.OtherCheckTypeSettings = oSpecialCheckSettings;
                    break;
                case EnumOtherCheckType.CheckDigit:
                    CheckDigitSettingsInput oCheckDigitSettingsInput = new CheckDigitSettingsInput();
                    // The check side reads CheckDigitCheckSettings, CheckDigitCheckText and
                    // CheckDigitCheckObjects, which are separate from the edit-side fields used by
                    // ConvertCheckDigitSettingsEdit.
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
                    // Only the check length is carried over, cast to int.
                    oPriceRoundCheckSettings.Length = (int)oInputEdit.ExponentCheckLength;
                    oSettings.OtherCheckTypeSettings = oPriceRoundCheckSettings;
                    break;
                // ConvertOtherCheckType never produces DateRange, so this branch is reached only
                // if that mapping gains it.
                case EnumOtherCheckType.DateRange:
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
            // Unlisted values, including Required, Complete and the other-check types, return None
            // instead of throwing, unlike the edit-side mappers.
            switch (eInputDataCheckTypes)
            {
                case InputDataCheckTypes.Numeric:
                    return EnumInputTypeCheck.Numeric;
                case InputDataCheckTypes.AlphabeticNumeric:
                    return EnumInputTypeCheck.AlphaNumeric;
                case InputDataCheckTypes.Alphabetic:
                    return EnumInputTypeCheck.Alpha;
                case InputDataCheckTypes.SingleByteCharacter:
                    return EnumInputTypeCheck.SingleByte;
                case InputDataCheckTypes.DoubleByteCharacter:
                    return EnumInputTypeCheck.MultiByte;
                case InputDataCheckTypes.DateTime:
                    return EnumInputTypeCheck.Date;
                case InputDataCheckTypes.Hexadecimal:
                    return EnumInputTypeCheck.Hex;
                case InputDataCheckTypes.Code39:
                    return EnumInputTypeCheck.CODE39;
                case InputDataCheckTypes.NW7:
                    return EnumInputTypeCheck.CODEBER_NW7;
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
            // Only these four values produce another check; every other value, including plain
            // type checks, returns None.
            switch (eInputDataCheckTypes)
            {
                // Special maps to Special with the raw SpecialCheck parameter.
                case InputDataCheckTypes.CheckDigit:
                    return EnumOtherCheckType.CheckDigit;
                case InputDataCheckTypes.Table:
                    return EnumOtherCheckType.CheckTable;
                case InputDataCheckTypes.Exponent:
                    return EnumOtherCheckType.PriceRound;
                case InputDataCheckTypes.Special:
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
            // Follows the same steps as ConvertCheckDigitSettingsEdit on the check-side fields.
            // The base settings are converted first, then each '.'-separated segment becomes a
            // fixed or variable item.
            CheckDigitSettingsBase oCheckDigitSettingsBase = oSettings;
            ConvertCheckDigitSettingsBase(oInputEdit.CheckDigitCheckSettings, ref oCheckDigitSettingsBase);

            if (!string.IsNullOrEmpty(oInputEdit.CheckDigitCheckText))
            {
                string[] cCheckDigitCheckItems = oInputEdit.CheckDigitCheckText.Split('.');
                for (int i = 0; i < cCheckDigitCheckItems.Length; i++)
                {
                    CheckDigitItemInput oCheckDigitItemInput = new CheckDigitItemInput();

                    string sCheckDigitCheckItem = cCheckDigitCheckItems[i];

                    // As on the edit side, an empty segment makes First() throw, and "%n" refers
                    // to CheckDigitCheckObjects at index n-1.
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
                        // A fixed segment ends at its Shift_JIS byte count, so a double-byte
                        // character counts as two positions.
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
