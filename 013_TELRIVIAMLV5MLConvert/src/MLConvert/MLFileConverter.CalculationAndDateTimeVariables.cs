/*
 * Converts one old layout variable definition into a new VariableItem for the fixed, copy, join,
 * calculation and date/time variable kinds. Each Convert method takes the item's number and name
 * from the two lookup lists keyed by the old variable number, then fills the kind-specific
 * settings object the item exposes. Unsupported fixed formats, copy types and empty arithmetic
 * values throw MLConverterErrorException, and a warning is logged where copy data or a special
 * calculation cannot be carried over. Calculation conversion hands a fresh settings object by ref
 * to a per-type helper. Date/time conversion uses ConvertFixedPassTime to parse offset text, then
 * decides whether a fixed offset points to the past.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using Telrivia.MultiLabelist.LayoutFile;
using DateTimeSettings = TELRIVIA.MLV5.Common.Variable.Data.DateTimeSettings;

namespace TELRIVIA.MLV5.MLConvert.MLConvert
{
    /// <summary>
    /// MLファイルコンバータクラス
    /// </summary>
    public partial class MLFileConverter
    {
        #region 変数変換

        /// <summary>
        /// Both lookup lists are indexed with oVariable.No, so they must already hold an entry for
        /// it, because the SortedList indexer throws KeyNotFoundException otherwise. The same
        /// precondition applies to each of the variable conversion methods below that builds a
        /// VariableItem.
        /// </summary>
        private VariableItem ConvertVariableFixed(Telrivia.MultiLabelist.LayoutFile.VariableObject oVariable, SortedList<string, VariableNumber> oConvertedVariableNum, SortedList<string, string> oConvertedVariableName)
        {
            VariableItem item = new VariableItem(EnumVariableType.Fix)
            {
                Number = oConvertedVariableNum[oVariable.No],
                Name = oConvertedVariableName[oVariable.No],
                Length = (int)oVariable.Length
            };

            FixSettings setting = item.FixSettings;
            // Normal data becomes character data and Binary becomes hex. Any other format stops
            // the whole conversion with an exception instead of falling back to a default type.
            switch (oVariable.FixedDataFormat)
            {
                case DataFormatTypes.Normal:
                    setting.DataType = EnumFixedDataType.Char;
                    break;
                case DataFormatTypes.Binary:
                    setting.DataType = EnumFixedDataType.Hex;
                    break;
                default:
                    throw new MLConverterErrorException("MLConverterErrorException.ConvertVariableFixed");
            }
            // Character data is passed with the item length through MLEdit.GetLengthString, and
            // that result is stored. Hex data is stored exactly as read. DataType has to be set by
            // the switch above first, because this choice reads it.
            setting.FixedData = setting.DataType == EnumFixedDataType.Char ? new MLEdit().GetLengthString(oVariable.FixedString, item.Length) : oVariable.FixedString;

            setting.IsFixString = true;
            return item;
        }

        /// <summary>
        /// Maps a copied variable. It keeps whether the copy happens before or after editing, and
        /// which range of the source variable is taken.
        /// </summary>
        private VariableItem ConvertVariableCopy(Telrivia.MultiLabelist.LayoutFile.VariableObject oVariable, SortedList<string, VariableNumber> oConvertedVariableNum, SortedList<string, string> oConvertedVariableName)
        {
            VariableItem item = new VariableItem(EnumVariableType.Copy)
            {
                Number = oConvertedVariableNum[oVariable.No],
                Name = oConvertedVariableName[oVariable.No],
                Length = (int)oVariable.Length,
            };

            CopySettings setting = item.CopySettings;

            // Only the two copy types are accepted. Any other type aborts the conversion.
            if (oVariable.VariableType == VariableTypes.CopiedBeforeEdit)
            {
                setting.Timing = EnumCopyTiming.Before;
            }
            else if (oVariable.VariableType == VariableTypes.CopiedAfterEdit)
            {
                setting.Timing = EnumCopyTiming.After;
            }
            else
            {
                throw new MLConverterErrorException("MLConverterErrorException.ConvertVariableCopy");
            }

            // The source variable is resolved as a local reference from its old number, and the
            // range set below applies to that source.
            setting.CopyVariable = ConvertVariableNumber(ReferenceLocationTypes.Local, oVariable.CopyVariableNo);

            // Length-based copying is carried over only for copies taken before editing. It becomes
            // positions 1 to CopyLength and a warning is logged, because the new copy settings
            // hold only a start and end position.
            bool is_length = oVariable.CopyType == VariableCopyTypes.Length && setting.Timing == EnumCopyTiming.Before;
            // Example: a before-edit copy with CopyLength 5 gets StartPos 1 and EndPos 5.
            if (is_length)
            {
                setting.StartPos = 1;
                setting.EndPos = (int)oVariable.CopyLength;

                OutputWarningLog(string.Format(GetString("W_VariableCopyTypeLength.log"), this.m_oLogoutItemInfo.VariableName));
            }
            else
            {
                // Reached for explicit start/end copies and also for length copies taken after
                // editing. In that second case CopyStart and CopyEnd are used and CopyLength is
                // ignored.
                setting.StartPos = (int)oVariable.CopyStart;
                setting.EndPos = (int)oVariable.CopyEnd;
            }
            return item;
        }

        /// <summary>
        /// Maps a join variable. The old divide type selects one of three edit modes: remove
        /// characters, alignment or cross check. Each IsEnabled flag tests for a different
        /// DivideType value, so at most one mode ends up enabled, and none when the type matches
        /// none of them.
        /// </summary>
        private VariableItem ConvertVariableJoin(Telrivia.MultiLabelist.LayoutFile.VariableObject oVariable, SortedList<string, VariableNumber> oConvertedVariableNum, SortedList<string, string> oConvertedVariableName)
        {
            VariableItem item = new VariableItem(EnumVariableType.Join)
            {
                Number = oConvertedVariableNum[oVariable.No],
                Name = oConvertedVariableName[oVariable.No],
                Length = (int)oVariable.Length
            };

            JoinSettings setting = item.JoinSettings;
            setting.RemoveCharacterSettings.IsEnabled = (oVariable.DivideType == VariableDivideTypes.Trim);
            if (setting.RemoveCharacterSettings.IsEnabled)
            {
                setting.RemoveCharacterSettings.RemoveChar = oVariable.DivideTrimmedCharacter;
                setting.RemoveCharacterSettings.FormatRemoveCharacter();
            }
            setting.AlignmentJoinSettings.IsEnabled = (oVariable.DivideType == VariableDivideTypes.Alignment);
            if (setting.AlignmentJoinSettings.IsEnabled)
            {
                switch (oVariable.DivideAlignmentType)
                {
                    case AlignmentTypes.Left:
                        setting.AlignmentJoinSettings.Alignment = EnumJoinAlignment.Left;
                        break;
                    case AlignmentTypes.Right:
                        setting.AlignmentJoinSettings.Alignment = EnumJoinAlignment.Right;
                        break;
                    case AlignmentTypes.Center:
                        setting.AlignmentJoinSettings.Alignment = EnumJoinAlignment.Center;
                        break;
                    // With no alignment, space trimming still needs an enabled alignment mode, so
                    // it is mapped to Left. Without trimming, the alignment mode is switched off
                    // again.
                    case AlignmentTypes.None:
                        if (oVariable.DivideAlignmentTrimSpace)
                        {
                            setting.AlignmentJoinSettings.Alignment = EnumJoinAlignment.Left;
                        }
                        else
                        {
                            setting.AlignmentJoinSettings.IsEnabled = false;
                        }
                        break;
                    default:
                        setting.AlignmentJoinSettings.IsEnabled = false;
                        break;
                }
                // Set even when the switch above disabled alignment, so once this branch is
                // entered the space-pack flag always mirrors DivideAlignmentTrimSpace.
                setting.AlignmentJoinSettings.IsSpacePack = oVariable.DivideAlignmentTrimSpace;
            }
            setting.CrossCheckSettings.IsEnabled = (oVariable.DivideType == VariableDivideTypes.CrossCheck);
            if (setting.CrossCheckSettings.IsEnabled)
            {
                setting.CrossCheckSettings.ConvertPos = (int)oVariable.DivideCrossCheckPosition;
                // Subtracting '0' treats the stored value as a digit character and keeps its
                // numeric value, so '7' gives 7.
                setting.CrossCheckSettings.ConvertChar = oVariable.DivideCrossCheckCharacter - '0';
                setting.CrossCheckSettings.CompareVariable = ConvertVariableNumber(ReferenceLocationTypes.Local, oVariable.DivideCrossCheckVariableNo);
            }
            // End-space removal is always off for converted joins, whatever the old settings held.
            setting.IsRemoveEndSpace = false;

            return item;
        }

        /// <summary>
        /// Maps a calculation variable by choosing the new calculation type. A fresh settings
        /// object goes to the matching helper, which fills it through its ref parameter before it
        /// is attached.
        /// </summary>
        private VariableItem ConvertVariableCalculate(Telrivia.MultiLabelist.LayoutFile.VariableObject oVariable, SortedList<string, VariableNumber> oConvertedVariableNum, SortedList<string, string> oConvertedVariableName)
        {
            VariableItem item = new VariableItem(EnumVariableType.Calculate)
            {
                Number = oConvertedVariableNum[oVariable.No],
                Name = oConvertedVariableName[oVariable.No],
                Length = (int)oVariable.Length
            };
            CalculateSettings setting = item.CalculateSettings;

            // Exactly one sub-setting is kept for the chosen calculation type and the others are
            // set to null. Special calculations are not converted: only a warning is logged and the
            // sub-settings stay untouched.
            switch (oVariable.CalculationType)
            {
                case VariableCalculationTypes.Arithmetic:
                    setting.CalculateType = EnumCalculateType.Expression;
                    Common.Input.Data.ExpressionSettings exp = new Common.Input.Data.ExpressionSettings();
                    ConvertExpressionSettings(oVariable, oConvertedVariableNum, oConvertedVariableName, ref exp);
                    setting.ExpressionSettings = exp;
                    setting.CheckDigitSettings = null;
                    setting.PriceCheckCodeSettings = null;
                    setting.PriceRoundSettings = null;
                    break;
                case VariableCalculationTypes.CheckDigit:
                    setting.CalculateType = EnumCalculateType.CheckDigit;
                    CheckDigitSettingsVariable chk = new CheckDigitSettingsVariable();
                    ConvertCheckDigitSettings(oVariable, oConvertedVariableNum, oConvertedVariableName, ref chk);
                    setting.ExpressionSettings = null;
                    setting.CheckDigitSettings = chk;
                    setting.PriceCheckCodeSettings = null;
                    setting.PriceRoundSettings = null;
                    break;
                case VariableCalculationTypes.PriceCheck:
                    setting.CalculateType = EnumCalculateType.PriceCheckCode;
                    PriceCheckCodeSettings pri = new PriceCheckCodeSettings();
                    ConvertPriceCheckCodeSettings(oVariable, oConvertedVariableNum, oConvertedVariableName, ref pri);
                    setting.ExpressionSettings = null;
                    setting.CheckDigitSettings = null;
                    setting.PriceCheckCodeSettings = pri;
                    setting.PriceRoundSettings = null;
                    break;
                // The old Exponent calculation becomes the new price-round type, and its settings
                // are filled by ConvertPriceRoundSettings.
                case VariableCalculationTypes.Exponent:
                    setting.CalculateType = EnumCalculateType.PriceRound;
                    PriceRoundSettings round = new PriceRoundSettings();
                    ConvertPriceRoundSettings(oVariable, oConvertedVariableNum, oConvertedVariableName, ref round);
                    setting.ExpressionSettings = null;
                    setting.CheckDigitSettings = null;
                    setting.PriceCheckCodeSettings = null;
                    setting.PriceRoundSettings = round;
                    break;
                case VariableCalculationTypes.Special:
                    OutputWarningLog(string.Format(GetString("W_CalculationTypeSpecial.log"), this.m_oLogoutItemInfo.VariableName));
                    break;
            }
            return item;
        }

        /// <summary>
        /// Builds expression text from the old two-operand arithmetic. The parts come in this
        /// order: optional rounding function, optional MOD wrapper, first operand, operator, second
        /// operand, then the rounding-digit argument and a closing parenthesis. Example: RoundDown,
        /// Addition, value "100" as the first operand and a variable X at positions 1 to 3 as the
        /// second, with OnesPlace, give ROUNDDOWN(100 + [X,1,3],-1).
        /// </summary>
        private void ConvertExpressionSettings(Telrivia.MultiLabelist.LayoutFile.VariableObject oVariable, SortedList<string, VariableNumber> oConvertedVariableNum, SortedList<string, string> oConvertedVariableName, ref Common.Input.Data.ExpressionSettings oSettings)
        {
            StringBuilder builder = new StringBuilder();

            switch (oVariable.ArithmeticSettings.RoundingType)
            {
                case RoundingTypes.RoundUp:
                    builder.Append("ROUNDUP(");
                    break;
                case RoundingTypes.RoundDown:
                    builder.Append("ROUNDDOWN(");
                    break;
                case RoundingTypes.RoundUpNearest:
                    builder.Append("ROUND(");
                    break;
            }

            // Modulo is written as a function call, MOD(a,b). It opens here and closes after the
            // second operand instead of using an infix sign.
            if (oVariable.ArithmeticSettings.ArithmeticOperator == ArithmeticOperators.Modulo)
            {
                builder.Append("MOD(");
            }

            // A Value operand is copied as literal text and must not be empty. Any other operand
            // type is written as [name,start,end], taken from the first edit object for this
            // operand and from the second edit object for the other operand.
            if (oVariable.ArithmeticData1Type == VariableArithmeticDataTypes.Value)
            {
                if (oVariable.ArithmeticData1 == string.Empty)
                {
                    throw new MLConverterErrorException("MLConverterErrorException.EmptyVariableArithmeticData");
                }
                else
                {
                    builder.Append(oVariable.ArithmeticData1);
                }
            }
            else
            {
                builder.Append("[");
                builder.Append(ConvertVariableName(ReferenceLocationTypes.Local, oVariable.CheckDigitEditObjects[0].EditObject));
                builder.Append(",");
                builder.Append(oVariable.CheckDigitEditObjects[0].Start);
                builder.Append(",");
                builder.Append(oVariable.CheckDigitEditObjects[0].End);
                builder.Append("]");
            }

            switch (oVariable.ArithmeticSettings.ArithmeticOperator)
            {
                case ArithmeticOperators.Addition:
                    builder.Append(" + ");
                    break;
                case ArithmeticOperators.Subtraction:
                    builder.Append(" - ");
                    break;
                case ArithmeticOperators.Multiplication:
                    builder.Append(" * ");
                    break;
                case ArithmeticOperators.Division:
                    builder.Append(" / ");
                    break;
                // Inside MOD the operator is only the argument separator.
                case ArithmeticOperators.Modulo:
                    builder.Append(",");
                    break;
            }

            if (oVariable.ArithmeticData2Type == VariableArithmeticDataTypes.Value)
            {
                if (oVariable.ArithmeticData2 == string.Empty)
                {
                    throw new MLConverterErrorException("MLConverterErrorException.EmptyVariableArithmeticData");
                }
                else
                {
                    builder.Append(oVariable.ArithmeticData2);
                }
            }
            else
            {
                builder.Append("[");
                builder.Append(ConvertVariableName(ReferenceLocationTypes.Local, oVariable.CheckDigitEditObjects[1].EditObject));
                builder.Append(",");
                builder.Append(oVariable.CheckDigitEditObjects[1].Start);
                builder.Append(",");
                builder.Append(oVariable.CheckDigitEditObjects[1].End);
                builder.Append("]");
            }

            if (oVariable.ArithmeticSettings.ArithmeticOperator == ArithmeticOperators.Modulo)
            {
                builder.Append(")");
            }

            // This comma separates the calculated value from the rounding-digit argument of the
            // rounding function opened at the start.
            builder.Append(",");
            switch (oVariable.ArithmeticSettings.RoundingPointTypes)
            {
                // Writes DecimalPosition, and adds a third argument 1 only when it is above zero:
                // DecimalPosition 2 gives ",2,1", while 0 gives ",0". Example: RoundUp, Modulo,
                // values 7 and 3 with DecimalPosition 2 give ROUNDUP(MOD(7,3),2,1).
                case ArithmeticRoundingPointTypes.OneDecimalPlace:
                    builder.Append(oVariable.ArithmeticSettings.DecimalPosition.ToString());
                    if (oVariable.ArithmeticSettings.DecimalPosition > 0)
                    {
                        builder.Append(",1");
                    }
                    break;
                case ArithmeticRoundingPointTypes.OnesPlace:
                    builder.Append("-1");
                    break;
                case ArithmeticRoundingPointTypes.TensPlace:
                    builder.Append("-2");
                    break;
                case ArithmeticRoundingPointTypes.HundredsPlace:
                    builder.Append("-3");
                    break;
            }

            builder.Append(")");
            oSettings.Expression = builder.ToString();
        }

        /// <summary>
        /// Fills the check-digit settings in two steps: the shared base settings first, then one
        /// item for each dot-separated piece of CheckDigitEditText. Example: "49.%1.%2" yields a
        /// fixed item "49" covering positions 1 to 2, then variable items built from the first and
        /// second edit objects.
        /// </summary>
        private void ConvertCheckDigitSettings(Telrivia.MultiLabelist.LayoutFile.VariableObject oVariable, SortedList<string, VariableNumber> oConvertedVariableNum, SortedList<string, string> oConvertedVariableName, ref CheckDigitSettingsVariable oSettings)
        {
            // A ref argument must have exactly the parameter's type, so the derived settings are
            // held in a base-typed local. That local refers to the same object, so changes the
            // helper makes to that object show up on oSettings.
            Common.Input.Data.CheckDigitSettingsBase settins_base = oSettings;
            ConvertCheckDigitSettingsBase(oVariable.CheckDigitEditSettings, ref settins_base);

            // A null or empty text adds no items and leaves only the base settings.
            if (!string.IsNullOrEmpty(oVariable.CheckDigitEditText))
            {
                string[] checkdigits = oVariable.CheckDigitEditText.Split('.');
                for (int i = 0; i < checkdigits.Length; i++)
                {
                    CheckDigitItemVariable item = new CheckDigitItemVariable();
                    string checkdigit = checkdigits[i];
                    // An empty piece, such as one between two adjacent dots, has no first
                    // character, so First throws InvalidOperationException here.
                    if (checkdigit.First() == '%')
                    {
                        item.ItemType = Common.Input.EnumCheckDigitItemType.Variable;
                        // The number after '%' is 1-based, so "%2" gives index 1, the second edit
                        // object. A non-numeric suffix makes int.Parse throw FormatException.
                        int object_index = int.Parse(checkdigit.Substring(1, checkdigit.Length - 1)) - 1;
                        item.Number = ConvertVariableNumber(ReferenceLocationTypes.Local, oVariable.CheckDigitEditObjects[object_index].EditObject);
                        item.StartPos = (int)oVariable.CheckDigitEditObjects[object_index].Start;
                        item.EndPos = (int)oVariable.CheckDigitEditObjects[object_index].End;
                    }
                    else
                    {
                        item.ItemType = Common.Input.EnumCheckDigitItemType.Fixed;
                        item.FixedData = checkdigit;
                        // A fixed piece always covers its whole text, from position 1 to its
                        // length.
                        item.StartPos = 1;
                        item.EndPos = checkdigit.Length;
                    }
                    oSettings.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// A price-check code reads its source variable and its range from the first edit object,
        /// and takes its error character and after-tax flag from the variable itself.
        /// </summary>
        private void ConvertPriceCheckCodeSettings(Telrivia.MultiLabelist.LayoutFile.VariableObject oVariable, SortedList<string, VariableNumber> oConvertedVariableNum, SortedList<string, string> oConvertedVariableName, ref PriceCheckCodeSettings oSettings)
        {
            oSettings.VariableNumber = ConvertVariableNumber(ReferenceLocationTypes.Local, oVariable.CheckDigitEditObjects[0].EditObject);
            oSettings.StartPos = (int)oVariable.CheckDigitEditObjects[0].Start;
            oSettings.EndPos = (int)oVariable.CheckDigitEditObjects[0].End;
            oSettings.ErrorChar = oVariable.PriceCheckErrorCharacter;
            oSettings.IsAfterEditTax = oVariable.PriceCheckAfterTaxCalculation;
        }

        /// <summary>
        /// Copies the old exponent settings into the price-round settings. An exponent position or
        /// rounding priority outside the two handled values leaves the matching target field as it
        /// was.
        /// </summary>
        private void ConvertPriceRoundSettings(Telrivia.MultiLabelist.LayoutFile.VariableObject oVariable, SortedList<string, VariableNumber> oConvertedVariableNum, SortedList<string, string> oConvertedVariableName, ref PriceRoundSettings oSettings)
        {
            oSettings.Length = (int)oVariable.PriceExponentSettings.Length;
            oSettings.IsReverse = oVariable.PriceExponentSettings.Reverse;
            ExponentPositions expponentPos = oVariable.PriceExponentSettings.ExponentPosition;
            switch (expponentPos)
            {
                case ExponentPositions.Head:
                    oSettings.ExponentPos = EnumExponentPos.Top;
                    break;
                case ExponentPositions.TailEnd:
                    oSettings.ExponentPos = EnumExponentPos.End;
                    break;
            }

            switch (oVariable.PriceExponentSettings.RoundingPriorityType)
            {
                case ExponentRoundingPriorityTypes.Exponent:
                    oSettings.RoundType = EnumRoundType.Exponent;
                    break;
                case ExponentRoundingPriorityTypes.Length:
                    oSettings.RoundType = EnumRoundType.Digit;
                    break;
            }

            // Like the price-check code, the source variable and its range come from the first
            // edit object.
            oSettings.VariableNumber = ConvertVariableNumber(ReferenceLocationTypes.Local, oVariable.CheckDigitEditObjects[0].EditObject);
            oSettings.StartPos = (int)oVariable.CheckDigitEditObjects[0].Start;
            oSettings.EndPos = (int)oVariable.CheckDigitEditObjects[0].End;
            oSettings.ErrorChar = oVariable.PriceExponentSettings.ErrorReplaceCharacter;
            oSettings.IsAfterEditTax = oVariable.ExponentAfterTaxCalculation;
        }

        /// <summary>
        /// Maps a date/time variable in a fixed order: format, date type, offset (pass time)
        /// settings, increment variable, character width, and finally the direction of a fixed
        /// offset. The offset step reads IsWeekOnly, MinLevel and MaxLevel from the format
        /// settings, so SetFormat must run before it.
        /// </summary>
        private VariableItem ConvertVariableDateTime(Telrivia.MultiLabelist.LayoutFile.VariableObject oVariable, SortedList<string, VariableNumber> oConvertedVariableNum, SortedList<string, string> oConvertedVariableName)
        {
            VariableItem item = new VariableItem(EnumVariableType.DateTime) { Number = oConvertedVariableNum[oVariable.No], Name = oConvertedVariableName[oVariable.No], Length = (int)oVariable.Length };

            DateTimeSettings setting = item.DateTimeSettings;
            // Input variables take their format and offsets from the Input* fields. All other
            // variables use the DateTime and DateTimeErapse* fields.
            setting.IsInput = oVariable.VariableType == VariableTypes.Input;

            #region 日時形式

            string format;
            if (setting.IsInput)
            {
                format = ConvertDateTimeFormat(oVariable.InputDateTimePart);
            }
            else
            {
                format = ConvertDateTimeFormat(oVariable.DateTime.Format);
            }
            // The converted format is stored together with the shift_jis encoding name.
            setting.DateTimeFormatSettings.SetFormat("shift_jis", format);

            #endregion

            #region 変数通番

            // Only Base maps to the base-date type. Every other old date/time type becomes an RTC
            // date.
            if (oVariable.DateTime.DateTimeType == DateTimeTypes.Base)
            {
                setting.DateTimeType = EnumDateTimeType.Base;
            }
            else
            {
                setting.DateTimeType = EnumDateTimeType.System;
            }

            #endregion

            #region RTC補正

            if (setting.IsInput)
            {
                bool ispasstime = false;
                if (oVariable.InputDateTimeErapseType == DateTimeErapseTypes.FixedValue)
                {
                    // A fixed offset starts out as Future. The last block of this method flips it
                    // to Past if applying it moves backwards in time.
                    PassTimeSettings pass_time_settings = setting.PassTimeSettings;
                    pass_time_settings.Type = EnumPassTimeType.Fixed;
                    pass_time_settings.PastOrFuture = EnumPastOrFuture.Future;
                    ConvertFixedPassTime(oVariable.InputDateTimeErapseValue, ref pass_time_settings);
                    // Week-only formats keep only the day part of the offset.
                    if (setting.DateTimeFormatSettings.IsWeekOnly)
                    {
                        pass_time_settings.Year = 0;
                        pass_time_settings.Month = 0;
                        pass_time_settings.Hour = 0;
                        pass_time_settings.Minute = 0;
                    }
                    else
                    {
                        // Parts finer than the format's MinLevel are cleared. Levels count from
                        // minute (0) up to year (4), as in the MaxLevel switch below. Example: an
                        // offset of 1,2,3,4,5 with MinLevel 3 keeps Year 1 and Month 2 and clears
                        // the rest. Other levels clear nothing.
                        switch (setting.DateTimeFormatSettings.MinLevel)
                        {
                            case 4:
                                pass_time_settings.Month = 0;
                                pass_time_settings.Day = 0;
                                pass_time_settings.Hour = 0;
                                pass_time_settings.Minute = 0;
                                break;
                            case 3:
                                pass_time_settings.Day = 0;
                                pass_time_settings.Hour = 0;
                                pass_time_settings.Minute = 0;
                                break;
                            case 2:
                                pass_time_settings.Hour = 0;
                                pass_time_settings.Minute = 0;
                                break;
                            case 1:
                                pass_time_settings.Minute = 0;
                                break;
                        }
                    }
                    // The offset counts as set only if some part is still non-zero. An all-zero
                    // offset leaves IsPassTime false.
                    if (pass_time_settings.Year != 0 || pass_time_settings.Month != 0 || pass_time_settings.Day != 0 || pass_time_settings.Hour != 0 || pass_time_settings.Minute != 0)
                    {
                        ispasstime = true;
                    }
                }
                else if (IsValidVariableNo(oVariable.InputDateTimeErapseValue))
                {
                    // For a variable offset, the same InputDateTimeErapseValue text is read as a
                    // variable number. MaxLevel picks the part it drives: 0 minutes, 1 hours, 2
                    // days, 3 months, 4 years. Any other level assigns no part, but the offset is
                    // still marked as set.
                    setting.PassTimeSettings.Type = EnumPassTimeType.Variable;
                    VariableNumber correct_num = ConvertVariableNumber(ReferenceLocationTypes.Local, oVariable.InputDateTimeErapseValue);
                    switch (setting.DateTimeFormatSettings.MaxLevel)
                    {
                        case 0:
                            setting.PassTimeSettings.VariableMin = correct_num;
                            break;
                        case 1:
                            setting.PassTimeSettings.VariableHour = correct_num;
                            break;
                        case 2:
                            setting.PassTimeSettings.VariableDay = correct_num;
                            break;
                        case 3:
                            setting.PassTimeSettings.VariableMonth = correct_num;
                            break;
                        case 4:
                            setting.PassTimeSettings.VariableYear = correct_num;
                            break;
                    }
                    ispasstime = true;
                }
                // Stays false when the offset is neither a fixed value nor a valid variable
                // number.
                setting.PassTimeSettings.IsPassTime = ispasstime;
            }
            else
            {
                bool is_pass_time = false;
                if (oVariable.DateTimeErapseType == DateTimeErapseTypes.FixedValue)
                {
                    PassTimeSettings pass_time_settings = setting.PassTimeSettings;
                    pass_time_settings.Type = EnumPassTimeType.Fixed;
                    pass_time_settings.PastOrFuture = EnumPastOrFuture.Future;
                    // Non-input offsets are not trimmed by format level, so every parsed part is
                    // kept.
                    ConvertFixedPassTime(oVariable.DateTimeErapseValue, ref pass_time_settings);
                    if (pass_time_settings.Year != 0 || pass_time_settings.Month != 0 || pass_time_settings.Day != 0 || pass_time_settings.Hour != 0 || pass_time_settings.Minute != 0)
                    {
                        is_pass_time = true;
                    }
                }
                else if (IsValidVariableNo(oVariable.DateTimeErapseVariableNo))
                {
                    setting.PassTimeSettings.Type = EnumPassTimeType.Variable;
                    VariableNumber correct_num = ConvertVariableNumber(ReferenceLocationTypes.Local, oVariable.DateTimeErapseVariableNo);
                    // Here the old data names the offset part directly instead of deriving it from
                    // the format.
                    switch (oVariable.DateTimeErapsePart)
                    {
                        case DateTimeErapseParts.Year:
                            setting.PassTimeSettings.VariableYear = correct_num;
                            break;
                        case DateTimeErapseParts.Month:
                            setting.PassTimeSettings.VariableMonth = correct_num;
                            break;
                        case DateTimeErapseParts.Day:
                            setting.PassTimeSettings.VariableDay = correct_num;
                            break;
                        case DateTimeErapseParts.Hour:
                            setting.PassTimeSettings.VariableHour = correct_num;
                            break;
                        case DateTimeErapseParts.Minute:
                            setting.PassTimeSettings.VariableMin = correct_num;
                            break;
                    }
                    is_pass_time = true;
                }
                setting.PassTimeSettings.IsPassTime = is_pass_time;
            }

            #endregion

            #region 増加通番ｌ

            // Only input variables get an increment variable, taken from
            // InputDateTimeErapseVariableNo when that is a valid number.
            if (setting.IsInput && IsValidVariableNo(oVariable.InputDateTimeErapseVariableNo))
            {
                setting.IncreaseVariable = ConvertVariableNumber(ReferenceLocationTypes.Local, oVariable.InputDateTimeErapseVariableNo);
            }

            #endregion

            #region 半角全角区分

            // Any character type other than SingleByte is treated as multi-byte.
            if (oVariable.DateTime.CharacterType == CharacterTypes.SingleByte)
            {
                setting.CharType = EnumCharType.SingleByte;
            }
            else
            {
                setting.CharType = EnumCharType.MultiByte;
            }

            #endregion

            // Fixed offsets are stored as Future with signed parts. This block finds the real
            // direction by applying the parts to the current time.
            if (setting.PassTimeSettings.IsPassTime && setting.PassTimeSettings.Type == EnumPassTimeType.Fixed)
            {
                bool minuspass = false;
                try
                {
                    // Example: Day -3 lands before now, so the offset becomes Past with Day 3.
                    // Mixed signs such as Year 1 and Day -3 land after now, so the offset stays
                    // Future and unchanged.
                    DateTime now = DateTime.Now;
                    DateTime after = now;
                    after = after.AddYears(setting.PassTimeSettings.Year);
                    after = after.AddMonths(setting.PassTimeSettings.Month);
                    after = after.AddDays(setting.PassTimeSettings.Day);
                    after = after.AddHours(setting.PassTimeSettings.Hour);
                    after = after.AddMinutes(setting.PassTimeSettings.Minute);
                    if (after < now)
                        minuspass = true;
                }
                catch
                {
                    // The Add methods throw when the result leaves the DateTime range. In that
                    // case the direction is estimated from a total in minutes that counts 365-day
                    // years and 30-day months. Example: Year -1 and Day 5 give -360 days, so the
                    // offset is Past.
                    long checkdate = setting.PassTimeSettings.Year * 365 + setting.PassTimeSettings.Month * 30 + setting.PassTimeSettings.Day;
                    long checktime = checkdate * 24 + setting.PassTimeSettings.Hour;
                    long checkmin = checktime * 60 + setting.PassTimeSettings.Minute;
                    if (checkmin < 0)
                        minuspass = true;
                }
                if (minuspass)
                {
                    // Negating every part stores the size of the offset with a Past direction. Any
                    // part with the opposite sign becomes negative.
                    setting.PassTimeSettings.PastOrFuture = EnumPastOrFuture.Past;
                    setting.PassTimeSettings.Year = -setting.PassTimeSettings.Year;
                    setting.PassTimeSettings.Month = -setting.PassTimeSettings.Month;
                    setting.PassTimeSettings.Day = -setting.PassTimeSettings.Day;
                    setting.PassTimeSettings.Hour = -setting.PassTimeSettings.Hour;
                    setting.PassTimeSettings.Minute = -setting.PassTimeSettings.Minute;
                }
            }

            return item;
        }

        /// <summary>
        /// Parses offset text into the five parts of oPassTimeSettings. The text is read either as
        /// a fixed-width 12-character string or as comma-separated fields, and blank parts become
        /// 0.
        /// </summary>
        private void ConvertFixedPassTime(string dateTimeErapseValue, ref PassTimeSettings oPassTimeSettings)
        {
            string dateStr, monthStr, dayStr, hourStr, minStr;
            #region パース

            if (dateTimeErapseValue.Length == 12 && dateTimeErapseValue.IndexOf(',') < 0)
            {
                // ’,’区切りの記載なし
                dateStr= dateTimeErapseValue.Substring(0, 4);
                // Fixed width means 4 characters of years, then 2 each for months, days, hours and
                // minutes. Example: "000100000130" gives Year 1, Month 0, Day 0, Hour 1 and Minute
                // 30.
                monthStr = dateTimeErapseValue.Substring(4, 2);
                dayStr = dateTimeErapseValue.Substring(6, 2);
                hourStr = dateTimeErapseValue.Substring(8, 2);
                minStr = dateTimeErapseValue.Substring(10);
            }
            else
            {
                // Any other text is split on commas, and missing trailing fields become empty.
                // Example: "1,2" gives Year 1 and Month 2. A comma-free string of another length,
                // such as "5", is read entirely as years.
                string[] dateTimes = dateTimeErapseValue.Split(',');
                dateStr  = dateTimes.Length > 0 ? dateTimes[0] : string.Empty;
                monthStr = dateTimes.Length > 1 ? dateTimes[1] : string.Empty;
                dayStr = dateTimes.Length > 2 ? dateTimes[2] : string.Empty;
                hourStr = dateTimes.Length > 3 ? dateTimes[3] : string.Empty;
                minStr = dateTimes.Length > 4 ? dateTimes[4] : string.Empty;
            }

            #endregion
            // int.Parse accepts a leading sign, so negative parts come through. Text that is
            // neither blank nor numeric makes it throw FormatException.
            oPassTimeSettings.Year = string.IsNullOrWhiteSpace(dateStr) ? 0 : int.Parse(dateStr);
            oPassTimeSettings.Month = string.IsNullOrWhiteSpace(monthStr) ? 0 : int.Parse(monthStr);
            oPassTimeSettings.Day = string.IsNullOrWhiteSpace(dayStr) ? 0 : int.Parse(dayStr);
            oPassTimeSettings.Hour = string.IsNullOrWhiteSpace(hourStr) ? 0 : int.Parse(hourStr);
            oPassTimeSettings.Minute = string.IsNullOrWhiteSpace(minStr) ? 0 : int.Parse(minStr);
        }
        #endregion

    }
}
