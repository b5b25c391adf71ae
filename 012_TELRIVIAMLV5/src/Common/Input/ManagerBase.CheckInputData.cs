/*
 * Validates input values for a label layout and assembles data-source records into pages.
 * ForceCheckInputData applies RFID rules to one value: format, byte-length and multiple checks for
 * RFID tag banks bound to the input's variable. It then applies GS1 AI conversion and filter-value
 * range checks for RFID variables that refer to that variable. The CheckInputData and
 * CheckInputDataErrors overloads walk every input object of the layout, take each value from
 * preset data or from a page's field data, and pass it to per-input overloads; the first of each
 * pair stops at the first failure, the second collects every failure. AppendNewPageFromDataSource
 * uses CanJointHeaderValue to merge consecutive records into one page while their header values
 * match, and saves a page once a different header arrives.
 */
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Input.Data.InputData;
using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Common.Preset.Data;
using TELRIVIA.MLV5.Common.Table;
using TELRIVIA.MLV5.Common.UndoRedo.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;


namespace TELRIVIA.MLV5.Common.Input
{
  public partial class ManagerBase : CommonManagerBase
  {
    /// <summary>
    /// Returns true when sTarget passes the RFID and GS1 checks tied to oInput. On the first
    /// failure it returns false, with a localized message in sError and a code in sErrorCode. A
    /// positive nInputCheckRowNumber prefixes the message with that row number and selects the
    /// Err16 codes; zero or less keeps the plain message and selects the Err15 codes. Inputs that
    /// are print numbers skip every check and return true at once.
    /// </summary>
    public bool ForceCheckInputData(
      string sTarget,
      Data.Input oInput,
      MLFile oLayoutFile,
      MLFile oGlobalFile,
      int nInputCheckRowNumber,
      out string sError,
      out string sErrorCode)
    {
      sError = string.Empty;
      sErrorCode = string.Empty;
      // Byte lengths and GS1 conversions below are measured in the layout file's code page, so the
      // limits depend on that code page and not on the character count.
      MLEncoding mlEncoding = new MLEncoding(oLayoutFile.CodePageName);
      if (oInput.IsPrintNumber)
        return true;
      if (oLayoutFile.DesignSettings != null && oLayoutFile.DesignSettings.FrontSettings != null)
      {
        // Only the front side's design objects are scanned. Each RFID object whose settings bind a
        // variable to this input adds its own checks, and the loop goes on to the next object
        // after a passing one.
        foreach (DesignObject designObject in oLayoutFile.DesignSettings.FrontSettings.DesignObjects)
        {
          if (designObject.ObjectType == EnumObjectType.Rfid)
          {
            Rfid rfid = designObject as Rfid;
            // The UHF path needs the settings to be UHFSettings and the band to be UHF; any other
            // RFID object is tested against the HF branch below instead.
            if (rfid.CommunicationBandSettings != null && rfid.CommunicationBandSettings is UHFSettings && rfid.CommunicationBand == EnumCommunicationBand.UHF)
            {
              UHFSettings communicationBandSettings = rfid.CommunicationBandSettings as UHFSettings;
              if (communicationBandSettings.DataTypeUHF == EnumDataType.Variable)
              {
                // nMultiple is the byte-length step the data must fill. For a Monza R6 chip it is
                // 4 for ASCII, 8 for HEX and 32 for BINARY; for every other chip it is 2, 4 and
                // 16. An unlisted format gets the ASCII value.
                int nMultiple;
                switch (communicationBandSettings.ICChip)
                {
                  case EnumICChip.MonzaR6:
                    switch (communicationBandSettings.InputFormat)
                    {
                      case EnumInputFormat.ASCII:
                        nMultiple = 4;
                        break;
                      case EnumInputFormat.HEX:
                        nMultiple = 8;
                        break;
                      case EnumInputFormat.BINARY:
                        nMultiple = 32;
                        break;
                      default:
                        nMultiple = 4;
                        break;
                    }
                    break;
                  case EnumICChip.None:
                  case EnumICChip.M750:
                  default:
                    switch (communicationBandSettings.InputFormat)
                    {
                      case EnumInputFormat.ASCII:
                        nMultiple = 2;
                        break;
                      case EnumInputFormat.HEX:
                        nMultiple = 4;
                        break;
                      case EnumInputFormat.BINARY:
                        nMultiple = 16;
                        break;
                      default:
                        nMultiple = 2;
                        break;
                    }
                    break;
                }
                string sCheckTarget = sTarget;
                // Trailing spaces are cut only when the band settings ask for it; the
                // null-or-empty guard keeps TrimEnd from being called on a null value.
                if (!string.IsNullOrEmpty(sTarget))
                  sCheckTarget = !communicationBandSettings.IsRemoveTrailingSpaces ? sTarget : sTarget.TrimEnd();
                // The EPC bank applies only when both the input's variable reference and its
                // variable number match the ones the UHF settings assign to EPC.
                if (oInput.VariableReference == communicationBandSettings.VariableReferenceEPC && oInput.VariableNumber.Equals(communicationBandSettings.VariableNumberEPC))
                {
                  if (communicationBandSettings.InputFormat == EnumInputFormat.HEX)
                  {
                    // ValidateString results of OK and Empty both pass, so an empty value passes
                    // this bank entirely: its length of 0 is exempt from the minimum, never
                    // exceeds the maximum, and 0 % nMultiple is 0.
                    EnumValidateResult enumValidateResult = LibUI.ValidateString(sCheckTarget, false, valid_type: EnumValidateType.HexRFID, sparam: oInput.Name, error: out sError);
                    sError = string.Format(this.GetBaseString("MessageBoxText.W_CheckRFIDInputFormatHexErrorNoRow"), oInput.Name);
                    if (nInputCheckRowNumber > 0)
                    {
                      sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", (object) nInputCheckRowNumber, sError);
                      sErrorCode = "Err16000046";
                    }
                    else
                      sErrorCode = "Err15000046";
                    if (enumValidateResult != EnumValidateResult.OK && enumValidateResult != EnumValidateResult.Empty)
                      return false;
                  }
                  else if (communicationBandSettings.InputFormat == EnumInputFormat.BINARY)
                  {
                    EnumValidateResult enumValidateResult = LibUI.ValidateString(sCheckTarget, false, valid_type: EnumValidateType.BinaryRFID, sparam: oInput.Name, error: out sError);
                    sError = string.Format(this.GetBaseString("MessageBoxText.W_CheckRFIDInputFormatBinaryErrorNoRow"), oInput.Name);
                    if (nInputCheckRowNumber > 0)
                    {
                      sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", (object) nInputCheckRowNumber, sError);
                      sErrorCode = "Err16000052";
                    }
                    else
                      sErrorCode = "Err15000052";
                    if (enumValidateResult != EnumValidateResult.OK && enumValidateResult != EnumValidateResult.Empty)
                      return false;
                  }
                  // The three length checks form an else-if chain, so at most one is reported, in
                  // the order minimum, maximum, multiple. The minimum and multiple checks apply
                  // only with trailing-space removal on, while the maximum always applies.
                  // Example: a Monza R6 chip with HEX input gives nMultiple 8, so a 12-byte value
                  // within the limits fails with 12 % 8 = 4.
                  int length = mlEncoding.LenB(sCheckTarget);
                  if (length != 0 && length < rfid.MinDataBytesEPC && communicationBandSettings.IsRemoveTrailingSpaces)
                  {
                    sError = string.Format(this.GetBaseString("MessageBoxText.W_CheckRFIDMinLengthErrorNoRow"), oInput.Name, (object) rfid.MinDataBytesEPC);
                    if (nInputCheckRowNumber > 0)
                    {
                      sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", (object) nInputCheckRowNumber, sError);
                      sErrorCode = "Err16000047";
                    }
                    else
                      sErrorCode = "Err15000047";
                    return false;
                  }
                  else if (rfid.MaxDataBytesEPC < length)
                  {
                    sError = string.Format(this.GetBaseString("MessageBoxText.W_CheckRFIDMaxLengthErrorNoRow"), oInput.Name, (object) rfid.MaxDataBytesEPC);
                    if (nInputCheckRowNumber > 0)
                    {
                      sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", (object) nInputCheckRowNumber, sError);
                      sErrorCode = "Err16000048";
                    }
                    else
                      sErrorCode = "Err15000048";
                    return false;
                  }
                  else if (length % nMultiple != 0 && communicationBandSettings.IsRemoveTrailingSpaces)
                  {
                    sError = string.Format(this.GetBaseString("MessageBoxText.W_CheckRFIDMultipleErrorNoRow"), oInput.Name, (object) nMultiple);
                    if (nInputCheckRowNumber > 0)
                    {
                      sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", (object) nInputCheckRowNumber, sError);
                      sErrorCode = "Err16000049";
                    }
                    else
                      sErrorCode = "Err15000049";
                    return false;
                  }
                }
                // The USER bank repeats the EPC steps against its own variable binding and byte
                // limits; an input bound to both banks must pass both.
                if (oInput.VariableReference == communicationBandSettings.VariableReferenceUSER && oInput.VariableNumber.Equals(communicationBandSettings.VariableNumberUSER))
                {
                  if (communicationBandSettings.InputFormat == EnumInputFormat.HEX)
                  {
                    EnumValidateResult enumValidateResult = LibUI.ValidateString(sCheckTarget, false, valid_type: EnumValidateType.HexRFID, sparam: oInput.Name, error: out sError);
                    sError = string.Format(this.GetBaseString("MessageBoxText.W_CheckRFIDInputFormatHexErrorNoRow"), oInput.Name);
                    if (nInputCheckRowNumber > 0)
                    {
                      sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", (object) nInputCheckRowNumber, sError);
                      sErrorCode = "Err16000046";
                    }
                    else
                      sErrorCode = "Err15000046";
                    if (enumValidateResult != EnumValidateResult.OK && enumValidateResult != EnumValidateResult.Empty)
                      return false;
                  }
                  else if (communicationBandSettings.InputFormat == EnumInputFormat.BINARY)
                  {
                    EnumValidateResult enumValidateResult = LibUI.ValidateString(sCheckTarget, false, valid_type: EnumValidateType.BinaryRFID, sparam: oInput.Name, error: out sError);
                    sError = string.Format(this.GetBaseString("MessageBoxText.W_CheckRFIDInputFormatBinaryErrorNoRow"), oInput.Name);
                    if (nInputCheckRowNumber > 0)
                    {
                      sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", (object) nInputCheckRowNumber, sError);
                      sErrorCode = "Err16000052";
                    }
                    else
                      sErrorCode = "Err15000052";
                    if (enumValidateResult != EnumValidateResult.OK && enumValidateResult != EnumValidateResult.Empty)
                      return false;
                  }
                  int length = mlEncoding.LenB(sCheckTarget);
                  if (length != 0 && length < rfid.MinDataBytesUSER && communicationBandSettings.IsRemoveTrailingSpaces)
                  {
                    sError = string.Format(this.GetBaseString("MessageBoxText.W_CheckRFIDMinLengthErrorNoRow"), oInput.Name, (object) rfid.MinDataBytesUSER);
                    if (nInputCheckRowNumber > 0)
                    {
                      sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", (object) nInputCheckRowNumber, sError);
                      sErrorCode = "Err16000047";
                    }
                    else
                      sErrorCode = "Err15000047";
                    return false;
                  }
                  else if (rfid.MaxDataBytesUSER < length)
                  {
                    sError = string.Format(this.GetBaseString("MessageBoxText.W_CheckRFIDMaxLengthErrorNoRow"), oInput.Name, (object) rfid.MaxDataBytesUSER);
                    if (nInputCheckRowNumber > 0)
                    {
                      sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", (object) nInputCheckRowNumber, sError);
                      sErrorCode = "Err16000048";
                    }
                    else
                      sErrorCode = "Err15000048";
                    return false;
                  }
                  else if (length % nMultiple != 0 && communicationBandSettings.IsRemoveTrailingSpaces)
                  {
                    sError = string.Format(this.GetBaseString("MessageBoxText.W_CheckRFIDMultipleErrorNoRow"), oInput.Name, (object) nMultiple);
                    if (nInputCheckRowNumber > 0)
                    {
                      sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", (object) nInputCheckRowNumber, sError);
                      sErrorCode = "Err16000049";
                    }
                    else
                      sErrorCode = "Err15000049";
                    return false;
                  }
                }
              }
            }
            else if (rfid.CommunicationBand == EnumCommunicationBand.HF && Manager.File.IsMLFileVersionAtLeast(5, App.EnumMLFileFormat.MLV6) && rfid.DataType == EnumDataType.Variable)
            {
              // The HF path runs only when Manager.File reports at least version 5 of the MLV6
              // format and the RFID data is variable. It checks the HEX or BINARY character format
              // alone, with no byte-length limits, and other formats are not checked at all.
              string sCheckTarget = sTarget;
              if (!string.IsNullOrEmpty(sTarget))
                sCheckTarget = !rfid.IsRemoveTrailingSpaces ? sTarget : sTarget.TrimEnd();
              if (rfid.InputFormat == EnumInputFormat.HEX)
              {
                EnumValidateResult enumValidateResult = LibUI.ValidateString(sCheckTarget, false, valid_type: EnumValidateType.HexRFID, sparam: oInput.Name, error: out sError);
                sError = string.Format(this.GetBaseString("MessageBoxText.W_CheckRFIDInputFormatHexErrorNoRow"), oInput.Name);
                if (nInputCheckRowNumber > 0)
                {
                  sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", (object) nInputCheckRowNumber, sError);
                  sErrorCode = "Err16000046";
                }
                else
                  sErrorCode = "Err15000046";
                if (enumValidateResult != EnumValidateResult.OK && enumValidateResult != EnumValidateResult.Empty)
                  return false;
              }
              else if (rfid.InputFormat == EnumInputFormat.BINARY)
              {
                EnumValidateResult enumValidateResult = LibUI.ValidateString(sCheckTarget, false, valid_type: EnumValidateType.BinaryRFID, sparam: oInput.Name, error: out sError);
                sError = string.Format(this.GetBaseString("MessageBoxText.W_CheckRFIDInputFormatBinaryErrorNoRow"), oInput.Name);
                if (nInputCheckRowNumber > 0)
                {
                  sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", (object) nInputCheckRowNumber, sError);
                  sErrorCode = "Err16000052";
                }
                else
                  sErrorCode = "Err15000052";
                if (enumValidateResult != EnumValidateResult.OK && enumValidateResult != EnumValidateResult.Empty)
                  return false;
              }
            }
          }
        }
      }
      // The GS1 checks look up the input's variable in the layout file for local references and in
      // the global file otherwise. They then collect the RFID variables that refer to it, passing
      // the file-version flag on to that lookup. If the file has no variables or the number is not
      // found, these checks are skipped and the method returns true.
      VariableItem variableFromNumber = null;
      List<VariableItem> gs1Variables = null;
      bool bIsVersionAtLeast = false;
      if (oInput.VariableReference == EnumVariableReference.Local)
      {
        if (oLayoutFile.Variables != null && oLayoutFile.Variables.Count > 0 && (variableFromNumber = oLayoutFile.Variables.GetVariable(oInput.VariableNumber)) != null)
        {
          bIsVersionAtLeast = oLayoutFile.IsFileVersionAtLeast(3, App.EnumMLFileFormat.MLV6, false);
          gs1Variables = oLayoutFile.Variables.GetReferRfidVariables(variableFromNumber.Number, bIsVersionAtLeast);
        }
      }
      else if (oGlobalFile.Variables != null && oGlobalFile.Variables.Count > 0 && (variableFromNumber = oGlobalFile.Variables.GetVariable(oInput.VariableNumber)) != null)
      {
        bIsVersionAtLeast = oGlobalFile.IsFileVersionAtLeast(3, App.EnumMLFileFormat.MLV6, false);
        gs1Variables = oGlobalFile.Variables.GetReferRfidVariables(variableFromNumber.Number, bIsVersionAtLeast);
      }
      if (variableFromNumber != null && gs1Variables != null)
      {
        string error = string.Empty;
        string numberGtin = string.Empty;
        // The AI conversion checks run only when exactly one RFID variable refers to this input;
        // the filter-value check further down runs for each referring variable.
        foreach (VariableItem variableItem in gs1Variables)
        {
          if (gs1Variables.Count == 1)
          {
            switch (variableItem.RfidSettings.RFIDConfiguration)
            {
              case EnumRFIDConfiguration.SGTIN:
                // For SGTIN the input may be the GTIN part or the serial-number part, each with
                // its own AI setting. numberGtin starts as the AI number and is then replaced by
                // ConvData's output, which is what the error message shows.
                if (oInput.VariableNumber.Equals(variableItem.RfidSettings.SGTINSettings.VariableNumberGTIN))
                {
                  numberGtin = variableItem.RfidSettings.SGTINSettings.AISettingInfoGTIN.AINumber.ToString();
                  // A GTIN whose length equals the input's declared length of 11, 12 or 13 is
                  // padded to 14 characters. With 11 characters it gets "00" in front and "0"
                  // behind, with 12 a "0" on each side, and with 13 a "0" in front. Example:
                  // "123456789012" becomes "01234567890120". Any other length passes unchanged.
                  // This runs only when Manager.File reports at least version 5 of the MLV6
                  // format.
                  if (Manager.File.IsMLFileVersionAtLeast(5, App.EnumMLFileFormat.MLV6))
                  {
                    switch (oInput.VariableLength)
                    {
                      case 11:
                        if (sTarget.Length == 11)
                        {
                          sTarget = "00" + sTarget;
                          sTarget += "0";
                          break;
                        }
                        break;
                      case 12:
                        if (sTarget.Length == 12)
                        {
                          sTarget = "0" + sTarget;
                          sTarget += "0";
                          break;
                        }
                        break;
                      case 13:
                        if (sTarget.Length == 13)
                        {
                          sTarget = "0" + sTarget;
                          break;
                        }
                        break;
                    }
                  }
                  // The padded sTarget is kept for the rest of this call, so the serial-number and
                  // filter checks that follow see the padded value.
                  if (!variableItem.RfidSettings.SGTINSettings.AISettingInfoGTIN.ConvData(mlEncoding, sTarget, out numberGtin, out error))
                  {
                    sError = string.Format(this.GetBaseString("MessageBoxText.W_CheckAIFormatErrorNoRow"), oInput.Name, numberGtin);
                    if (nInputCheckRowNumber > 0)
                    {
                      sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", (object) nInputCheckRowNumber, sError);
                      sErrorCode = "Err16000050";
                    }
                    else
                      sErrorCode = "Err15000050";
                    return false;
                  }
                }
                if (oInput.VariableNumber.Equals(variableItem.RfidSettings.SGTINSettings.VariableNumberSN))
                {
                  numberGtin = variableItem.RfidSettings.SGTINSettings.AISettingInfoSN.AINumber.ToString();
                  if (!variableItem.RfidSettings.SGTINSettings.AISettingInfoSN.ConvData(mlEncoding, sTarget, out numberGtin, out error))
                  {
                    sError = string.Format(this.GetBaseString("MessageBoxText.W_CheckAIFormatErrorNoRow"), oInput.Name, numberGtin);
                    if (nInputCheckRowNumber > 0)
                    {
                      sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", (object) nInputCheckRowNumber, sError);
                      sErrorCode = "Err16000050";
                    }
                    else
                      sErrorCode = "Err15000050";
                    return false;
                  }
                }
                break;
              // SSCC, GRAI and GIAI each bind one variable to one AI setting and are checked like
              // the SGTIN parts, with the same error code.
              case EnumRFIDConfiguration.SSCC:
                if (oInput.VariableNumber.Equals(variableItem.RfidSettings.SSCCSettings.VariableNumber))
                {
                  numberGtin = variableItem.RfidSettings.SSCCSettings.AISettingInfo.AINumber.ToString();
                  if (!variableItem.RfidSettings.SSCCSettings.AISettingInfo.ConvData(mlEncoding, sTarget, out numberGtin, out error))
                  {
                    sError = string.Format(this.GetBaseString("MessageBoxText.W_CheckAIFormatErrorNoRow"), oInput.Name, numberGtin);
                    if (nInputCheckRowNumber > 0)
                    {
                      sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", (object) nInputCheckRowNumber, sError);
                      sErrorCode = "Err16000050";
                    }
                    else
                      sErrorCode = "Err15000050";
                    return false;
                  }
                }
                break;
              case EnumRFIDConfiguration.GRAI:
                if (oInput.VariableNumber.Equals(variableItem.RfidSettings.GRAISettings.VariableNumber))
                {
                  numberGtin = variableItem.RfidSettings.GRAISettings.AISettingInfo.AINumber.ToString();
                  if (!variableItem.RfidSettings.GRAISettings.AISettingInfo.ConvData(mlEncoding, sTarget, out numberGtin, out error))
                  {
                    sError = string.Format(this.GetBaseString("MessageBoxText.W_CheckAIFormatErrorNoRow"), oInput.Name, numberGtin);
                    if (nInputCheckRowNumber > 0)
                    {
                      sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", (object) nInputCheckRowNumber, sError);
                      sErrorCode = "Err16000050";
                    }
                    else
                      sErrorCode = "Err15000050";
                    return false;
                  }
                }
                break;
              case EnumRFIDConfiguration.GIAI:
                if (oInput.VariableNumber.Equals(variableItem.RfidSettings.GIAISettings.VariableNumber))
                {
                  numberGtin = variableItem.RfidSettings.GIAISettings.AISettingInfo.AINumber.ToString();
                  if (!variableItem.RfidSettings.GIAISettings.AISettingInfo.ConvData(mlEncoding, sTarget, out numberGtin, out error))
                  {
                    sError = string.Format(this.GetBaseString("MessageBoxText.W_CheckAIFormatErrorNoRow"), oInput.Name, numberGtin);
                    if (nInputCheckRowNumber > 0)
                    {
                      sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", (object) nInputCheckRowNumber, sError);
                      sErrorCode = "Err16000050";
                    }
                    else
                      sErrorCode = "Err15000050";
                    return false;
                  }
                }
                break;
            }
          }
          // The filter-target variable is used only when a filter target is on and the filter
          // value comes from a variable; a filter target with any other filter value leaves
          // nVariableNumber null and skips the check. Without a filter target,
          // VariableNumberFilterValue is used.
          VariableNumber nVariableNumber = null;
          if (variableItem.RfidSettings.IsUseFilterTargetVariable)
          {
            if (variableItem.RfidSettings.RFIDFilterValue == EnumRFIDFilterValue.Variable)
              nVariableNumber = variableItem.RfidSettings.VariableNumberFilterTargetVariable;
          }
          else
            nVariableNumber = variableItem.RfidSettings.VariableNumberFilterValue;
          if (nVariableNumber != null && oInput.VariableNumber.Equals(nVariableNumber))
          {
            // Text that int.Parse rejects, including null or empty, becomes -1 through the catch,
            // so the range test fails it. Valid values run from 0 to 7: "3" passes, while "8" and
            // "abc" fail. Surrounding whitespace is accepted by int.Parse's default style.
            int result;
            try
            {
              result = int.Parse(sTarget);
            }
            catch
            {
              result = -1;
            }
            if (result < 0 || 7 < result)
            {
              sError = string.Format(this.GetBaseString("MessageBoxText.W_CheckFilterValueErrorNoRow"), oInput.Name);
              if (nInputCheckRowNumber > 0)
              {
                sError = this.GetBaseString("MessageBoxText.W_AddCheckRowNumber", (object) nInputCheckRowNumber, sError);
                sErrorCode = "Err16000051";
              }
              else
                sErrorCode = "Err15000051";
              return false;
            }
          }
        }
      }
      return true;
    }

    /// <summary>
    /// Checks every input object of the layout against the preset values and stops at the first
    /// failure. It returns a clone of the failing input in oErrorInput along with its message and
    /// code. All outputs stay empty when every input passes.
    /// </summary>
    public bool CheckInputData(
      MLFile oLayoutFile,
      MLFile oGlobalFile,
      FieldSettings oPresetFieldSettings,
      ArrayOfString oPresetInputValues,
      DateTime dtBaseDate,
      int nInputCheckRowNumber,
      out string sError,
      out Data.Input oErrorInput,
      out string sErrorCode)
    {
      sError = string.Empty;
      oErrorInput = null;
      sErrorCode = string.Empty;
      foreach (Data.Input oInputItem in oLayoutFile.InputSettings.InputObjects.GetInputItems(EnumGetInputItemsMask.All))
      {
        // Each input's value is found by mapping its object ID to an index in the preset value
        // array through the preset field settings.
        string oPresetInputValue = oPresetInputValues[oPresetFieldSettings.FieldInformations.GetInputValueIndex(oInputItem.ObjectID)];
        if (!this.CheckInputData(oPresetInputValue, oInputItem, oLayoutFile, oGlobalFile, oPresetFieldSettings, oPresetInputValues, dtBaseDate, nInputCheckRowNumber, out sError, out sErrorCode))
        {
          // A clone is handed back rather than the layout's own input object.
          oErrorInput = oInputItem.Clone() as Data.Input;
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Runs the same per-input preset checks as the CheckInputData overload above but does not stop
    /// at a failure. It returns one item per failing input, holding its code, message and a cloned
    /// input; an empty list means every input passed.
    /// </summary>
    public List<CheckInputDataErrorItem> CheckInputDataErrors(
      MLFile oLayoutFile,
      MLFile oGlobalFile,
      FieldSettings oPresetFieldSettings,
      ArrayOfString oPresetInputValues,
      DateTime dtBaseDate,
      int nInputCheckRowNumber)
    {
      List<CheckInputDataErrorItem> checkInputDataErrorItemList = new List<CheckInputDataErrorItem>();
      foreach (Data.Input oInputItem in oLayoutFile.InputSettings.InputObjects.GetInputItems(EnumGetInputItemsMask.All))
      {
        string oPresetInputValue = oPresetInputValues[oPresetFieldSettings.FieldInformations.GetInputValueIndex(oInputItem.ObjectID)];
        string sError;
        string sErrorCode;
        if (!this.CheckInputData(oPresetInputValue, oInputItem, oLayoutFile, oGlobalFile, oPresetFieldSettings, oPresetInputValues, dtBaseDate, nInputCheckRowNumber, out sError, out sErrorCode))
          checkInputDataErrorItemList.Add(new CheckInputDataErrorItem(sErrorCode, sError, oInputItem.Clone() as Data.Input));
      }
      return checkInputDataErrorItemList;
    }

    /// <summary>
    /// Page-data variant: each input's value is read from the field information for the given page
    /// and row, and the first failing input ends the walk.
    /// </summary>
    public bool CheckInputData(
      MLFile oLayoutFile,
      MLFile oGlobalFile,
      SortedList<string, FieldInfo> oFieldInfos,
      PageInfo oPageInfo,
      int nRowNumber,
      DateTime dtBaseDate,
      int nInputCheckRowNumber,
      out string sError,
      out Data.Input oErrorInput,
      out string sErrorCode)
    {
      sError = string.Empty;
      oErrorInput = null;
      sErrorCode = string.Empty;
      foreach (Data.Input oInputItem in oLayoutFile.InputSettings.InputObjects.GetInputItems(EnumGetInputItemsMask.All))
      {
        string checkInputValue = this.GetCheckInputValue(oInputItem, oFieldInfos, oPageInfo, nRowNumber);
        // Inputs not marked as row inputs get 0 in place of the caller's row number, since a
        // header value belongs to no row.
        int nCheckRowNumber = nInputCheckRowNumber;
        if (!oInputItem.IsRow)
          nCheckRowNumber = 0;
        if (!this.CheckInputData(checkInputValue, oInputItem, oLayoutFile, oGlobalFile, oFieldInfos, oPageInfo, nRowNumber, dtBaseDate, nCheckRowNumber, out sError, out sErrorCode))
        {
          oErrorInput = oInputItem.Clone() as Data.Input;
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Collects every failure for one page row instead of stopping at the first; header inputs get
    /// row number 0, as in the page-data CheckInputData.
    /// </summary>
    public List<CheckInputDataErrorItem> CheckInputDataErrors(
      MLFile oLayoutFile,
      MLFile oGlobalFile,
      SortedList<string, FieldInfo> oFieldInfos,
      PageInfo oPageInfo,
      int nRowNumber,
      DateTime dtBaseDate,
      int nInputCheckRowNumber)
    {
      List<CheckInputDataErrorItem> checkInputDataErrorItemList = new List<CheckInputDataErrorItem>();
      foreach (Data.Input oInputItem in oLayoutFile.InputSettings.InputObjects.GetInputItems(EnumGetInputItemsMask.All))
      {
        string checkInputValue = this.GetCheckInputValue(oInputItem, oFieldInfos, oPageInfo, nRowNumber);
        int nCheckRowNumber = nInputCheckRowNumber;
        if (!oInputItem.IsRow)
          nCheckRowNumber = 0;
        string sError;
        string sErrorCode;
        if (!this.CheckInputData(checkInputValue, oInputItem, oLayoutFile, oGlobalFile, oFieldInfos, oPageInfo, nRowNumber, dtBaseDate, nCheckRowNumber, out sError, out sErrorCode))
          checkInputDataErrorItemList.Add(new CheckInputDataErrorItem(sErrorCode, sError, oInputItem.Clone() as Data.Input));
      }
      return checkInputDataErrorItemList;
    }

    /// <summary>
    /// CreateBufferItem returns null in this class and RegisterUndoBufferItem does nothing, so code
    /// using them must allow for the absence of a buffer item.
    /// </summary>
    protected virtual BufferItem CreateBufferItem(
      string sFunctionName,
      string sOperation)
    {
      return null;
    }

    protected virtual void RegisterUndoBufferItem(BufferItem oBufferItem)
    {
    }

    /// <summary>
    /// These refresh hooks for header and row input fields and their edit fields have empty bodies
    /// in this class.
    /// </summary>
    protected virtual void RefreshHeaderInputField(Data.Input InputItem)
    {
    }

    protected virtual void RefreshRowInputField(int nRowIndex, Data.Input InputItem)
    {
    }

    protected virtual void RefreshHeaderInputEditField(Data.Input InputItem)
    {
    }

    protected virtual void RefreshRowInputEditField(int nRowIndex, Data.Input InputItem)
    {
    }

    /// <summary>
    /// The handler is copied to a local before the null test, so a subscriber removed between the
    /// test and the call cannot cause a null invocation.
    /// </summary>
    private void NotifyInputObjectChanged()
    {
      EventHandler inputObjectChanged = this.InputObjectChanged;
      if (inputObjectChanged == null)
        return;
      inputObjectChanged(this, EventArgs.Empty);
    }

    /// <summary>
    /// Adds one record's page data to the page being built. oOldPageInfo, nPageCount and
    /// nProgressCount carry state between calls, so the same variables must be passed for every
    /// record. This method saves a page only when a new one starts, so the last page is not saved
    /// here. Example: the first call makes the record the current page and sets the count to 1; a
    /// later call with a different header saves that page as page 1 and raises the count to 2.
    /// </summary>
    private void AppendNewPageFromDataSource(
      BackgroundWorker oWorker,
      string sSaveFolder,
      SortedList<string, FieldInfo> oFieldInfos,
      PageInfo oNewPageInfo,
      ref PageInfo oOldPageInfo,
      ref int nPageCount,
      ref long nProgressCount)
    {
      // Row objects are the field entries marked as rows; with none, pages are never joined, so
      // every record becomes its own page.
      int nRowObjectCount = oFieldInfos.Where<KeyValuePair<string, FieldInfo>>(oInfo => oInfo.Value.IsRow).Count<KeyValuePair<string, FieldInfo>>();
      if (oOldPageInfo == null || !this.CanJointHeaderValue(nRowObjectCount, oOldPageInfo.HeaderValues, oNewPageInfo.HeaderValues))
      {
        if (oOldPageInfo != null)
          this.SavePageInfoFile(oWorker, ref nProgressCount, sSaveFolder, nPageCount, oFieldInfos, oOldPageInfo, true);
        oOldPageInfo = oNewPageInfo;
        ++nPageCount;
        // More than 350000 pages aborts the build with an InvalidOperationException carrying a
        // localized message.
        if (nPageCount > 350000)
          throw new InvalidOperationException(this.GetBaseString("MessageBoxText.W_OverPageCount"));
      }
      else
      {
        // A record with no rows adds nothing to the joined page, and its header already matches
        // the current one, so it is dropped.
        if (oNewPageInfo.RowValues == null || oNewPageInfo.RowValues.Count <= 0)
          return;
        foreach (RowValueItem rowValue in oNewPageInfo.RowValues)
        {
          oOldPageInfo.RowValues.Add(rowValue);
          // The row limit of 350000 per page is checked after each appended row, so the page holds
          // one extra row when the exception is thrown.
          if (oOldPageInfo.RowValues.Count > 350000)
            throw new InvalidOperationException(this.GetBaseString("MessageBoxText.W_OverRowCount"));
        }
      }
    }

    /// <summary>
    /// Two pages may be joined only when the layout has row objects and their header values match.
    /// Both headers null counts as a match, but one null does not. Otherwise the lists must have
    /// the same count, and no pair at the same position may differ under !=. Example: two lists
    /// holding the same two values in the same order join; the same values in swapped order do not.
    /// </summary>
    private bool CanJointHeaderValue(
      int nRowObjectCount,
      HeaderValues oHeaderValues1,
      HeaderValues oHeaderValues2)
    {
      if (nRowObjectCount < 1)
        return false;
      if (oHeaderValues1 == null && oHeaderValues2 == null)
        return true;
      if (oHeaderValues1 == null || oHeaderValues2 == null)
        return false;
      if (oHeaderValues1.Values.Count != oHeaderValues2.Values.Count)
        return false;
      for (int index = 0; index < oHeaderValues1.Values.Count; ++index)
      {
        if (oHeaderValues1.Values[index] != oHeaderValues2.Values[index])
          return false;
      }
      return true;
    }
  }
}
