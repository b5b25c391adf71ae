/*
 * Validates one entered value against the check settings of its input item and reports any failure
 * as a localized message plus an error code. CheckInputData runs the forced checks first and
 * returns early when input checking is off. Otherwise it runs the common checks and then hands off
 * to the one checker chosen by OtherCheckType. The Condition and Special checkers also need the
 * values of other items, taken from the target itself, from page field infos or from preset
 * settings; paired overloads fill the unused source with nulls. Every failure in these checkers
 * builds a "NoRow" message, which a positive row number wraps and switches from the Err15 to the
 * Err16 code family.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Preset.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.File.Data;

namespace TELRIVIA.MLV5.Common.Input
{
    using Input = TELRIVIA.MLV5.Common.Input.Data.Input;

    public partial class ManagerBase : CommonManagerBase
    {
        #region public methods

        #region Check Input

        #region Condition

        /// <summary>
        /// Preset-source overload: passes null field infos and page info and row 0, so the values
        /// of other items are read from oPresetFieldSettings and oPresetInputValues.
        /// </summary>
        public bool CheckConditionInputData(string sTarget, Input oInput, MLFile oLayoutFile, FieldSettings oPresetFieldSettings, ArrayOfString oPresetInputValues, int nInputCheckRowNumber, out string sError, out string sErrorCode)
        {
            return this.CheckConditionInputData(sTarget, oInput, oLayoutFile, null, null, 0, oPresetFieldSettings, oPresetInputValues, nInputCheckRowNumber, out sError, out sErrorCode);
        }

        /// <summary>
        /// Page-source overload: passes null preset settings and values, so the values of other
        /// items are read through oFieldInfos, oPageInfo and nRowNumber.
        /// </summary>
        public bool CheckConditionInputData(string sTarget, Input oInput, MLFile oLayoutFile, SortedList<string, InputData.FieldInfo> oFieldInfos, InputData.PageInfo oPageInfo, int nRowNumber, int nInputCheckRowNumber, out string sError, out string sErrorCode)
        {
            return this.CheckConditionInputData(sTarget, oInput, oLayoutFile, oFieldInfos, oPageInfo, nRowNumber, null, null, nInputCheckRowNumber, out sError, out sErrorCode);
        }

        /// <summary>
        /// Builds a value list for every input item of the layout, evaluates the configured
        /// expression over it and succeeds only when the result is the string "True". If both
        /// sources are given, the field infos win, because they are tested first.
        /// </summary>
        public bool CheckConditionInputData(string sTarget, Input oInput, MLFile oLayoutFile, SortedList<string, InputData.FieldInfo> oFieldInfos, InputData.PageInfo oPageInfo, int nRowNumber, FieldSettings oPresetFieldSettings, ArrayOfString oPresetInputValues, int nInputCheckRowNumber, out string sError, out string sErrorCode)
        {
            // Both out values start empty so the success path returns them blank.
            sError = string.Empty;
            sErrorCode = string.Empty;

            // Asks for every kind of input item so the expression can refer to any item of the
            // layout.
            const EnumGetInputItemsMask mask = EnumGetInputItemsMask.All;

            // The "as" cast gives null both when no settings object exists and when it is of
            // another check type; both cases are reported as missing settings (Err15000018 /
            // Err16000018).
            var oConditionSettings = oInput.InputCheckSettings.OtherCheckTypeSettings as ConditionSettings;
            if (oConditionSettings == null)
            {
                var sCheckType = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumOtherCheckType), oInput.InputCheckSettings.OtherCheckType);
                sError = GetBaseString("MessageBoxText.W_CheckSettingsNoRow", oInput.Name, sCheckType);
                // Only a positive row number adds the row prefix. For example,
                // nInputCheckRowNumber 3 wraps the message with row 3 and gives Err16000018, while
                // 0 keeps the bare message and Err15000018.
                if (0 < nInputCheckRowNumber)
                {
                    sError = GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
                    sErrorCode = "Err16000018";
                }
                else
                {
                    sErrorCode = "Err15000018";
                }
                return false;
            }

            // The items come from the layout file passed in, and their order fixes the order of
            // the values handed to the evaluator.
            var inputItems = oLayoutFile.InputSettings.InputObjects.GetInputItems(mask);
            var values = new ArrayOfInputValueItem();
            // Each item gets exactly one InputValueItem; a missing source aborts the whole loop on
            // the first item that needs one.
            foreach (var item in inputItems)
            {
                var sInputValue = string.Empty;
                // The item under check takes sTarget, the value being validated, in place of any
                // stored value, so the expression sees what the user has just entered.
                if (oInput.ObjectID == item.ObjectID)
                {
                    sInputValue = sTarget;
                }
                else if (oFieldInfos != null)
                {
                    // GetCheckInputValue resolves the item's value from the field infos, page info
                    // and row number.
                    sInputValue = GetCheckInputValue(item, oFieldInfos, oPageInfo, nRowNumber);
                }
                else if (oPresetFieldSettings != null)
                {
                    // The item's ObjectID is mapped to a position through
                    // FieldInformations.GetInputValueIndex, and that position indexes
                    // oPresetInputValues, so the two preset objects must line up.
                    // oPresetInputValues is not tested for null here.
                    sInputValue = oPresetInputValues[oPresetFieldSettings.FieldInformations.GetInputValueIndex(item.ObjectID)];
                }
                else
                {
                    // Reached when neither source is supplied and the item is not the one under
                    // check. If the layout's only item is the target itself, this branch is never
                    // hit.
                    var sCheckType = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumOtherCheckType), oInput.InputCheckSettings.OtherCheckType);
                    sError = GetBaseString("MessageBoxText.W_CheckConditionVariableNoRow", oInput.Name, sCheckType);
                    if (0 < nInputCheckRowNumber)
                    {
                        sError = GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
                        sErrorCode = "Err16000032";
                    }
                    else
                    {
                        sErrorCode = "Err15000032";
                    }
                    return false;
                }
                // The item's maximum length travels with its value to the evaluator.
                values.Add(new InputValueItem(item.ObjectID, sInputValue, item.InputMaxLength));
            }

            // The evaluator is built from the compare type, the expression text, the item list and
            // the layout's code page, and Run then receives the matching values.
            var oMLConditionInput = new MLConditionInput(oConditionSettings.CompareType, oConditionSettings.Expression, inputItems, oLayoutFile.CodePageName);
            string sResult;
            // On a failed evaluation, the sError filled by Run is replaced with the localized
            // calculation message (Err15000033 / Err16000033).
            if (!oMLConditionInput.Run(values, out sResult, out sError))
            {
                var sCheckType = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumOtherCheckType), oInput.InputCheckSettings.OtherCheckType);
                var sCompareType = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumCompareType), oConditionSettings.CompareType);
                sError = GetBaseString("MessageBoxText.W_CheckConditionCalculationNoRow", oInput.Name, sCheckType, sCompareType, oConditionSettings.Expression);
                if (0 < nInputCheckRowNumber)
                {
                    sError = GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
                    sErrorCode = "Err16000033";
                }
                else
                {
                    sErrorCode = "Err15000033";
                }
                return false;
            }

            // The comparison is an exact, case-sensitive match. "False", "true" or an empty result
            // all count as an unmatched condition (Err15000034 / Err16000034).
            if (sResult != "True")
            {
                var sCheckType = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumOtherCheckType), oInput.InputCheckSettings.OtherCheckType);
                var sCompareType = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumCompareType), oConditionSettings.CompareType);
                sError = GetBaseString("MessageBoxText.W_CheckConditionUnmatchNoRow", oInput.Name, sCheckType, sCompareType, oConditionSettings.Expression);
                if (0 < nInputCheckRowNumber)
                {
                    sError = GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
                    sErrorCode = "Err16000034";
                }
                else
                {
                    sErrorCode = "Err15000034";
                }
                return false;
            }

            return true;
        }

        #endregion Condition

        #region DateRange

        /// <summary>
        /// Checks sTarget against a date window built from the DateRange settings. It needs no
        /// other item values, so it has no source overloads.
        /// </summary>
        public bool CheckDateRangeInputData(string sTarget, Input oInput, DateTime dtBaseDate, MLCheck oMLCheck, int nInputCheckRowNumber, out string sError, out string sErrorCode)
        {
            sError = string.Empty;
            sErrorCode = string.Empty;

            var oDateRangeSettings = oInput.InputCheckSettings.OtherCheckTypeSettings as DateRangeSettings;
            if (oDateRangeSettings == null)
            {
                var sCheckType = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumOtherCheckType), oInput.InputCheckSettings.OtherCheckType);
                sError = GetBaseString("MessageBoxText.W_CheckSettingsNoRow", oInput.Name, sCheckType);
                if (0 < nInputCheckRowNumber)
                {
                    sError = GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
                    sErrorCode = "Err16000018";
                }
                else
                {
                    sErrorCode = "Err15000018";
                }
                return false;
            }

            EnumCheckDateRangeError eError;
            // IsDateRange receives the input's date-time format, the range settings, the current
            // clock time and dtBaseDate, and reports through eError which stage failed.
            if (!oMLCheck.IsDateRange(sTarget, oInput.InputDateTimeFormat, oDateRangeSettings, DateTime.Now, dtBaseDate, out eError))
            {
                var sCheckType = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumOtherCheckType), oInput.InputCheckSettings.OtherCheckType);
                // The target-date display text is worked out once, before the switch, even though
                // the format-error message does not use it.
                var sTargetDate = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumTargetDateRange), oDateRangeSettings.TargetDate);
                switch (eError)
                {
                    // The value could not be read with InputDateTimeFormat, and the format string
                    // is shown in the message (Err15000035 / Err16000035).
                    case EnumCheckDateRangeError.FormatError:
                        sError = GetBaseString("MessageBoxText.W_CheckDateRangeFormatNoRow", oInput.Name, sCheckType, oInput.InputDateTimeFormat);
                        if (0 < nInputCheckRowNumber)
                        {
                            sError = GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
                            sErrorCode = "Err16000035";
                        }
                        else
                        {
                            sErrorCode = "Err15000035";
                        }
                        break;
                    // The reference date could not be obtained for the configured TargetDate
                    // (Err15000036 / Err16000036).
                    case EnumCheckDateRangeError.GetDateExceptionError:
                        sError = GetBaseString("MessageBoxText.W_CheckDateRangeGetDateExceptionNoRow", oInput.Name, sCheckType, sTargetDate);
                        if (0 < nInputCheckRowNumber)
                        {
                            sError = GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
                            sErrorCode = "Err16000036";
                        }
                        else
                        {
                            sErrorCode = "Err15000036";
                        }
                        break;
                    case EnumCheckDateRangeError.LowerError:
                        // The lower bound is described by filling the
                        // DateOffsetSettings.FormatString resource with the past/future display
                        // text and the offset's year, month and day counts.
                        var sLowerDateOffset = string.Format(GetBaseString("DateOffsetSettings.FormatString"), DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumInputPastOrFuture), oDateRangeSettings.LowerDateOffset.InputPastOrFuture), oDateRangeSettings.LowerDateOffset.Year.ToString(), oDateRangeSettings.LowerDateOffset.Month.ToString(), oDateRangeSettings.LowerDateOffset.Day.ToString());
                        sError = GetBaseString("MessageBoxText.W_CheckDateRangeLowerNoRow", oInput.Name, sCheckType, sTargetDate, sLowerDateOffset);
                        if (0 < nInputCheckRowNumber)
                        {
                            sError = GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
                            sErrorCode = "Err16000037";
                        }
                        else
                        {
                            sErrorCode = "Err15000037";
                        }
                        break;
                    case EnumCheckDateRangeError.UpperError:
                        // Same formatting as the lower bound, but from UpperDateOffset, for a
                        // value past the upper limit.
                        var sUpperDateOffset = string.Format(GetBaseString("DateOffsetSettings.FormatString"), DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumInputPastOrFuture), oDateRangeSettings.UpperDateOffset.InputPastOrFuture), oDateRangeSettings.UpperDateOffset.Year.ToString(), oDateRangeSettings.UpperDateOffset.Month.ToString(), oDateRangeSettings.UpperDateOffset.Day.ToString());
                        sError = GetBaseString("MessageBoxText.W_CheckDateRangeUpperNoRow", oInput.Name, sCheckType, sTargetDate, sUpperDateOffset);
                        if (0 < nInputCheckRowNumber)
                        {
                            sError = GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
                            sErrorCode = "Err16000038";
                        }
                        else
                        {
                            sErrorCode = "Err15000038";
                        }
                        break;
                }
                // Returns false on any failed check. An eError outside the four listed cases
                // leaves sError and sErrorCode empty.
                return false;
            }

            return true;
        }

        #endregion DateRange

        #region Special

        /// <summary>
        /// Preset-source overload of the special check, with null field infos and page info and row
        /// 0.
        /// </summary>
        public bool CheckSpecialInputData(string sTarget, Input oInput, FieldSettings oPresetFieldSettings, ArrayOfString oPresetInputValues, MLCheck oMLCheck, int nInputCheckRowNumber, out string sError, out string sErrorCode)
        {
            return this.CheckSpecialInputData(sTarget, oInput, null, null, 0, oPresetFieldSettings, oPresetInputValues, oMLCheck, nInputCheckRowNumber, out sError, out sErrorCode);
        }

        /// <summary>
        /// Page-source overload of the special check, with null preset settings and values.
        /// </summary>
        public bool CheckSpecialInputData(string sTarget, Input oInput, SortedList<string, InputData.FieldInfo> oFieldInfos, InputData.PageInfo oPageInfo, int nRowNumber, MLCheck oMLCheck, int nInputCheckRowNumber, out string sError, out string sErrorCode)
        {
            return this.CheckSpecialInputData(sTarget, oInput, oFieldInfos, oPageInfo, nRowNumber, null, null, oMLCheck, nInputCheckRowNumber, out sError, out sErrorCode);
        }

        /// <summary>
        /// Parameter picks the path. A VCode parameter validates sTarget together with the value of
        /// a second item named by that parameter, and any other parameter is passed to IsSpecial.
        /// </summary>
        public bool CheckSpecialInputData(string sTarget, Input oInput, SortedList<string, InputData.FieldInfo> oFieldInfos, InputData.PageInfo oPageInfo, int nRowNumber, FieldSettings oPresetFieldSettings, ArrayOfString oPresetInputValues, MLCheck oMLCheck, int nInputCheckRowNumber, out string sError, out string sErrorCode)
        {
            sError = string.Empty;
            sErrorCode = string.Empty;

            // Missing or mistyped settings are reported exactly as in the other checkers
            // (Err15000018 / Err16000018).
            var oSpecialCheckSettings = oInput.InputCheckSettings.OtherCheckTypeSettings as SpecialCheckSettings;
            if (oSpecialCheckSettings == null)
            {
                var sCheckType = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumOtherCheckType), oInput.InputCheckSettings.OtherCheckType);
                sError = GetBaseString("MessageBoxText.W_CheckSettingsNoRow", oInput.Name, sCheckType);
                if (0 < nInputCheckRowNumber)
                {
                    sError = GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
                    sErrorCode = "Err16000018";
                }
                else
                {
                    sErrorCode = "Err15000018";
                }
                return false;
            }

            if (oMLCheck.IsExecuteVCodeCheck(oSpecialCheckSettings.Parameter))
            {
                string sVcodeItemName;
                // The name of the paired item is taken from the parameter. Failure to get it ends
                // the check with Err15000039 / Err16000039.
                if (!oMLCheck.IsGetVCodeCheckItemName(oSpecialCheckSettings.Parameter, out sVcodeItemName))
                {
                    var sCheckType = GetBaseString("MessageBoxText.VCodeCheckName");
                    sError = GetBaseString("MessageBoxText.W_CheckSpecialGetItemNameNoRow", oInput.Name, sCheckType, oSpecialCheckSettings.Parameter);
                    if (0 < nInputCheckRowNumber)
                    {
                        sError = GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
                        sErrorCode = "Err16000039";
                    }
                    else
                    {
                        sErrorCode = "Err15000039";
                    }
                    return false;
                }

                // The lookup goes through Manager.Input rather than oLayoutFile and keeps items
                // whose Name matches, ordered by InputOrder so that the first in input order is
                // used. The query is deferred, so Count() and each First() run the filter and the
                // sort again.
                var inputs = Manager.Input.GetInputItems(EnumGetInputItemsMask.All).Where(oItem => oItem.Name == sVcodeItemName).OrderBy(oItem => oItem.InputOrder);
                // No item with that name gives Err15000040 / Err16000040.
                if (inputs == null || inputs.Count() < 1)
                {
                    var sCheckType = GetBaseString("MessageBoxText.VCodeCheckName");
                    sError = GetBaseString("MessageBoxText.W_CheckSpecialGetItemNoRow", oInput.Name, sCheckType, oSpecialCheckSettings.Parameter);
                    if (0 < nInputCheckRowNumber)
                    {
                        sError = GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
                        sErrorCode = "Err16000040";
                    }
                    else
                    {
                        sErrorCode = "Err15000040";
                    }
                    return false;
                }

                // The paired value is picked by the same precedence as in the condition check:
                // sTarget if the paired item is the one under check, then field infos, then preset
                // values.
                var sInputValue = string.Empty;
                if (oInput.ObjectID == inputs.First().ObjectID)
                {
                    sInputValue = sTarget;
                }
                else if (oFieldInfos != null)
                {
                    sInputValue = GetCheckInputValue(inputs.First(), oFieldInfos, oPageInfo, nRowNumber);
                }
                else if (oPresetFieldSettings != null)
                {
                    sInputValue = oPresetInputValues[oPresetFieldSettings.FieldInformations.GetInputValueIndex(inputs.First().ObjectID)];
                }
                else
                {
                    // With no value source available, this reuses the "item not found" message and
                    // code (Err15000040 / Err16000040).
                    var sCheckType = GetBaseString("MessageBoxText.VCodeCheckName");
                    sError = GetBaseString("MessageBoxText.W_CheckSpecialGetItemNoRow", oInput.Name, sCheckType, oSpecialCheckSettings.Parameter);
                    if (0 < nInputCheckRowNumber)
                    {
                        sError = GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
                        sErrorCode = "Err16000040";
                    }
                    else
                    {
                        sErrorCode = "Err15000040";
                    }
                    return false;
                }

                EnumCheckSpecialeError eError;
                // IsVCode validates sTarget using the input's length and the paired value, and
                // eError picks which of the four messages below is shown.
                if (!oMLCheck.IsVCode(sTarget, oInput.InputLength, sInputValue, out eError))
                {
                    var sCheckType = GetBaseString("MessageBoxText.VCodeCheckName");
                    switch (eError)
                    {
                        case EnumCheckSpecialeError.VCodeDigitError:
                            sError = GetBaseString("MessageBoxText.W_CheckSpecialVCodeDigitNoRow", oInput.Name, sCheckType);
                            if (0 < nInputCheckRowNumber)
                            {
                                sError = GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
                                sErrorCode = "Err16000041";
                            }
                            else
                            {
                                sErrorCode = "Err15000041";
                            }
                            break;
                        case EnumCheckSpecialeError.VCodeAllLengthError:
                            // This message alone also carries InputMaxLength, so the user sees the
                            // expected total length.
                            sError = GetBaseString("MessageBoxText.W_CheckSpecialVCodeAllLengthNoRow", oInput.Name, oInput.InputMaxLength, sCheckType);
                            if (0 < nInputCheckRowNumber)
                            {
                                sError = GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
                                sErrorCode = "Err16000042";
                            }
                            else
                            {
                                sErrorCode = "Err15000042";
                            }
                            break;
                        case EnumCheckSpecialeError.VCodeCheckDigitError:
                            sError = GetBaseString("MessageBoxText.W_CheckSpecialVCodeCheckDigitNoRow", oInput.Name, sCheckType);
                            if (0 < nInputCheckRowNumber)
                            {
                                sError = GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
                                sErrorCode = "Err16000043";
                            }
                            else
                            {
                                sErrorCode = "Err15000043";
                            }
                            break;
                        case EnumCheckSpecialeError.VCodeInvalidValueError:
                            sError = GetBaseString("MessageBoxText.W_CheckSpecialVCodeInvalidValueNoRow", oInput.Name, sCheckType);
                            if (0 < nInputCheckRowNumber)
                            {
                                sError = GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
                                sErrorCode = "Err16000044";
                            }
                            else
                            {
                                sErrorCode = "Err15000044";
                            }
                            break;
                    }
                    return false;
                }
            }
            else if (!oMLCheck.IsSpecial(sTarget, oSpecialCheckSettings.Parameter))
            {
                // The non-VCode parameter is checked by IsSpecial on sTarget alone, and a failure
                // gives Err15000045 / Err16000045.
                var sCheckType = DisplayStringAttributeInput.GetEnumDisplayString(typeof(EnumOtherCheckType), oInput.InputCheckSettings.OtherCheckType);
                sError = GetBaseString("MessageBoxText.W_CheckSpecialVCodeFormatNoRow", oInput.Name, sCheckType, oSpecialCheckSettings.Parameter);
                if (0 < nInputCheckRowNumber)
                {
                    sError = GetBaseString("MessageBoxText.W_AddCheckRowNumber", nInputCheckRowNumber, sError);
                    sErrorCode = "Err16000045";
                }
                else
                {
                    sErrorCode = "Err15000045";
                }
                return false;
            }

            // Reached when the VCode check or the IsSpecial check passed.
            return true;
        }

        #endregion Special

        #region Common

        /// <summary>
        /// Preset-source entry point. Only sError is reset here; both out values are then assigned
        /// by ForceCheckInputData before any return.
        /// </summary>
        public bool CheckInputData(string sTarget, Input oInput, MLFile oLayoutFile, MLFile oGlobalFile, FieldSettings oPresetFieldSettings, ArrayOfString oPresetInputValues, DateTime dtBaseDate, int nInputCheckRowNumber, out string sError, out string sErrorCode)
        {
            sError = string.Empty;

            // Forced checks run even when IsInputCheck is off, and their failure ends the check at
            // once.
            if (!this.ForceCheckInputData(sTarget, oInput, oLayoutFile, oGlobalFile, nInputCheckRowNumber, out sError, out sErrorCode))
            {
                return false;
            }

            // With input checking switched off, passing the forced checks is enough.
            if (!oInput.InputCheckSettings.IsInputCheck)
            {
                return true;
            }

            // One MLCheck, bound to the layout's code page, is shared by the common check and the
            // type-specific check that follows.
            var oMLCheck = new MLCheck(oLayoutFile.CodePageName);
            if (!this.CheckCommonInputData(sTarget, oInput, oLayoutFile, oMLCheck, nInputCheckRowNumber, out sError, out sErrorCode))
            {
                return false;
            }

            // Only one type-specific check runs after the common checks pass. CheckTable,
            // PriceRound and DateRange ignore the value sources, and any check type not listed
            // passes.
            switch (oInput.InputCheckSettings.OtherCheckType)
            {
                case EnumOtherCheckType.CheckDigit:
                    return this.CheckCDInputData(sTarget, oInput, oLayoutFile, oPresetFieldSettings, oPresetInputValues, oMLCheck, nInputCheckRowNumber, out sError, out sErrorCode);
                case EnumOtherCheckType.CheckTable:
                    return this.CheckTableInputData(sTarget, oInput, oMLCheck, nInputCheckRowNumber, out sError, out sErrorCode);
                case EnumOtherCheckType.PriceRound:
                    return this.CheckPriceRoundInputData(sTarget, oInput, oMLCheck, nInputCheckRowNumber, out sError, out sErrorCode);
                case EnumOtherCheckType.Condition:
                    return this.CheckConditionInputData(sTarget, oInput, oLayoutFile, oPresetFieldSettings, oPresetInputValues, nInputCheckRowNumber, out sError, out sErrorCode);
                case EnumOtherCheckType.DateRange:
                    return this.CheckDateRangeInputData(sTarget, oInput, dtBaseDate, oMLCheck, nInputCheckRowNumber, out sError, out sErrorCode);
                case EnumOtherCheckType.Special:
                    return this.CheckSpecialInputData(sTarget, oInput, oPresetFieldSettings, oPresetInputValues, oMLCheck, nInputCheckRowNumber, out sError, out sErrorCode);
                default:
                    return true;
            }
        }

        /// <summary>
        /// Page-source entry point with the same sequence of forced, common and type-specific
        /// checks. Here other item values come from oFieldInfos, oPageInfo and nRowNumber.
        /// </summary>
        public bool CheckInputData(string sTarget, Input oInput, MLFile oLayoutFile, MLFile oGlobalFile, SortedList<string, InputData.FieldInfo> oFieldInfos, InputData.PageInfo oPageInfo, int nRowNumber, DateTime dtBaseDate, int nInputCheckRowNumber, out string sError, out string sErrorCode)
        {
            sError = string.Empty;
            sErrorCode = string.Empty;

            if (!this.ForceCheckInputData(sTarget, oInput, oLayoutFile, oGlobalFile, nInputCheckRowNumber, out sError, out sErrorCode))
            {
                return false;
            }

            if (!oInput.InputCheckSettings.IsInputCheck)
            {
                return true;
            }

            var oMLCheck = new MLCheck(oLayoutFile.CodePageName);
            if (!this.CheckCommonInputData(sTarget, oInput, oLayoutFile, oMLCheck, nInputCheckRowNumber, out sError, out sErrorCode))
            {
                return false;
            }

            switch (oInput.InputCheckSettings.OtherCheckType)
            {
                case EnumOtherCheckType.CheckDigit:
                    // The check-digit check receives the page data so it can read other items on
                    // the same row.
                    return this.CheckCDInputData(sTarget, oInput, oLayoutFile, oFieldInfos, oPageInfo, nRowNumber, oMLCheck, nInputCheckRowNumber, out sError, out sErrorCode);
                case EnumOtherCheckType.CheckTable:
                    return this.CheckTableInputData(sTarget, oInput, oMLCheck, nInputCheckRowNumber, out sError, out sErrorCode);
                case EnumOtherCheckType.PriceRound:
                    return this.CheckPriceRoundInputData(sTarget, oInput, oMLCheck, nInputCheckRowNumber, out sError, out sErrorCode);
                case EnumOtherCheckType.Condition:
                    // This goes to the page-source overload of the condition check, which sends
                    // nulls for the preset values.
                    return this.CheckConditionInputData(sTarget, oInput, oLayoutFile, oFieldInfos, oPageInfo, nRowNumber, nInputCheckRowNumber, out sError, out sErrorCode);
                case EnumOtherCheckType.DateRange:
                    return this.CheckDateRangeInputData(sTarget, oInput, dtBaseDate, oMLCheck, nInputCheckRowNumber, out sError, out sErrorCode);
                case EnumOtherCheckType.Special:
                    // This goes to the page-source overload of the special check, so a VCode
                    // partner value is read from the page row.
                    return this.CheckSpecialInputData(sTarget, oInput, oFieldInfos, oPageInfo, nRowNumber, oMLCheck, nInputCheckRowNumber, out sError, out sErrorCode);
                default:
                    return true;
            }
        }

        #endregion Common

        #endregion Check Input

        #endregion public methods
    }
}
