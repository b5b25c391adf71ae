/*
 * Builds design-time preview values of layout variables for the design application. It produces a
 * text string for text objects, code-page-encoded byte arrays for barcode and annotation data, and
 * a check of whether a symbol variable's data forms a single GTIN entry. Each public method
 * resolves the variable through GetVariables and then GetVariable for the given reference, and the
 * byte methods also need the design printer because they encode strings with CodePageConvert.
 * Values unknown until print time become placeholders sized by the variable's Length: '?' in text
 * and '0' in byte data. Join, Symbol and RFID values are assembled by appending each child's or
 * linked variable's bytes in order, growing the output with Array.Resize and Array.Copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.Design;


using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using ManagerBase = TELRIVIA.MLV5.Common.Variable.ManagerBase;

namespace TELRIVIA.MLV5.MLDesign.Variable
{
    /// <summary>
    /// Variable Manager class
    /// </summary>
    public partial class Manager : ManagerBase
    {
        /// <summary>
        /// Get design text variable's value (this function is only for design application)
        /// </summary>
        /// <param name="eVariableReference">Design variable</param>
        /// <param name="oVariableNumber">Variable Number</param>
        /// <param name="sValue">Output value</param>
        /// <returns>Result (This function will return false when the settings is invalid.)</returns>
        public bool GetDesignTextValue(EnumVariableReference eVariableReference,
                                       VariableNumber oVariableNumber,
                                       out string sValue)
        {
            // The output is assigned before any return so the out parameter is set on every path;
            // a missing variable leaves it empty and returns false.
            sValue = string.Empty;
            // Stays true unless the colour-layout check below fails; no other case changes it.
            bool result = true;
            VariableItem oVariable = GetVariableItem(eVariableReference, oVariableNumber);
            if (oVariable == null) return false;

            switch (oVariable.Type)
            {
                case EnumVariableType.Fix:
                    // The text preview does not look at FixSettings.DataType, so fixed data is
                    // shown as the stored text whatever its data type.
                    sValue = oVariable.FixSettings.FixedData;
                    break;
                case EnumVariableType.Input:
                case EnumVariableType.Sequence:
                case EnumVariableType.PrinterInformation:
                    // Input, serial and printer information values are unknown while designing, so
                    // the preview shows one '?' per character of the variable's length.
                    sValue = new string('?', oVariable.Length);
                    // On a colour-printer layout the placeholder is still returned, but false reports that
                    // the variable is not valid for the color layout.
                    if (TELRIVIA.MLV5.MLDesign.Manager.Design.Settings.DeviceType == EnumDeviceType.ColorPrinter &&
                        !TELRIVIA.MLV5.MLDesign.Manager.Design.CheckColorLayoutValidVariable(oVariable, eVariableReference))
                    {
                        result = false;
                    }
                    break;
                case EnumVariableType.System:
                  	// Only the layout-name system value is known while designing; every other
                  	// system type falls to the '?' placeholder in the else branch.
                  	if (oVariable.SystemSettings.SystemType == EnumSystemType.LayoutName)
                   	{
                        // The file's own name is used only when a file is open, either editable or
                        // read-only; any other open state shows the localized default layout name.
                        if (TELRIVIA.MLV5.MLDesign.Manager.File.OpenState == EnumOpenState.OpenedEditOK
                            || TELRIVIA.MLV5.MLDesign.Manager.File.OpenState == EnumOpenState.OpenedReferOnly)
                        {
                            // An open file that is not a layout also falls back to the default
                            // name; for a layout whose path ends in "Shelf" plus an extension, the
                            // preview is "Shelf".
                            if (TELRIVIA.MLV5.MLDesign.Manager.File.FileType == EnumFileType.Layout)
                            {
                                sValue = System.IO.Path.GetFileNameWithoutExtension(TELRIVIA.MLV5.MLDesign.Manager.File.FilePath);
                            }
                            else
                            {
                                sValue = GetString("Layout.DefaultName");
                            }
                        }
                        else
                        {
                            sValue = GetString("Layout.DefaultName");
                        }
                  	}
                  	else
                  	{
                		sValue = new string('?', oVariable.Length);
                  	}
					break;
                default:
                    // Any other variable type gets the same '?' placeholder; a Length of 0 yields
                    // an empty string.
                    sValue = new string('?', oVariable.Length);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Get the VariableItem.
        /// </summary>
        /// <param name="eVariableReference">Variable Reference</param>
        /// <param name="oVariableNumber">Variable Number</param>
        /// <returns>VariableItem</returns>
        public VariableItem GetVariableItem(EnumVariableReference eVariableReference,
                                            VariableNumber oVariableNumber)
        {
            // Null is returned when GetVariables has no array for the reference; otherwise the
            // result is whatever GetVariable returns for the number, which callers test for null.
            VariableItem oVariable = null;

            ArrayOfVariable oArrVariable = GetVariables(eVariableReference);
            if (oArrVariable != null)
            {
                oVariable = oArrVariable.GetVariable(oVariableNumber);
            }

            return oVariable;
        }
        /// <summary>
        /// Get design barcode variable's value (this function is only for design application)
        /// </summary>
        /// <param name="eVariableReference">Design variable</param>
        /// <param name="oVariableNumber">Variable Number</param>
        /// <param name="oValue">Output value</param>
        /// <returns></returns>
        public bool GetDesignBarcodeValue(EnumVariableReference eVariableReference,
                                          VariableNumber oVariableNumber,
                                          out byte[] oValue)
        {
            // oValue stays null whenever the method returns false.
            oValue = null;

            // Strings are encoded through CodePageConvert with this printer, so without a printer
            // nothing is built.
            Common.Printer.Printer oPrinter = TELRIVIA.MLV5.MLDesign.Manager.Design.Printer;
            if (oPrinter == null) return false;

            // The lookup is done inline rather than through GetVariableItem because the Join,
            // Symbol and RFID cases also need the array itself to read child and linked variables.
            ArrayOfVariable oArrVariable = GetVariables(eVariableReference);
            if (oArrVariable == null) return false;

            VariableItem oVariable = oArrVariable.GetVariable(oVariableNumber);
            if (oVariable == null) return false;

			byte[] curValue = null;
			int length;
            switch (oVariable.Type)
            {
                case EnumVariableType.Fix:
					// Char fixed data is text and is encoded with the printer code page; any other
					// data type is treated as a hex string and decoded straight to bytes,
					// bypassing the code page.
					if (oVariable.FixSettings.DataType == EnumFixedDataType.Char)
					{
						oValue = this.CodePageConvert(oPrinter, oVariable.FixSettings.FixedData);
					}
					else
					{
						oValue = LibString.FromHexString(oVariable.FixSettings.FixedData);
					}

                    break;
                case EnumVariableType.Join:
                    // A Join concatenates its child variables in the order GetChildVariables
                    // returns them.
                    List<VariableItem> childVariables = oArrVariable.GetChildVariables(oVariableNumber);

					// Starting from an empty array lets each child be appended with the same
					// resize-and-copy step; a Join with no children yields zero bytes.
					oValue = new byte[0];
					foreach (VariableItem oChildVariable in childVariables)
					{
						// Only fixed children marked as fixed strings contribute their real text;
						// fixed children that are not strings fall to the zero placeholder below.
						if (oChildVariable.Type == EnumVariableType.Fix && oChildVariable.FixSettings.IsFixString)
						{
							curValue = this.CodePageConvert(oPrinter, oChildVariable.FixSettings.FixedData);
						}
						else if (oChildVariable.Type == EnumVariableType.Character)
						{
							// Character children already hold bytes, so their values are appended
							// without code-page conversion; for the Symbol character type,
							// InputValues is used instead when the symbol is set as input.
							switch (oChildVariable.CharacterSettings.CharacterType)
							{
								case EnumCharacterType.Ascii:
									curValue = oChildVariable.CharacterSettings.CharacterAscii.Values;
									break;
								case EnumCharacterType.Code128:
									curValue = oChildVariable.CharacterSettings.CharacterCode128.Values;
									break;
								case EnumCharacterType.Symbol:
									if (oChildVariable.CharacterSettings.CharacterSymbol.IsInput)
									{
										curValue = oChildVariable.CharacterSettings.InputValues;
									}
									else
									{
										curValue = oChildVariable.CharacterSettings.CharacterSymbol.Values;
									}
									break;
							}
						}
						else
						{
							// Every other child is shown as '0' characters, one per unit of its
							// Length; Length 6 gives "000000" before encoding.
							curValue = this.CodePageConvert(oPrinter, new string('0', oChildVariable.Length));
						}

						// Grows oValue by the new chunk and copies the chunk in at the old end; 4
						// existing bytes plus a 3-byte chunk gives 7 bytes with the chunk starting
						// at index 4.
						length = oValue.Length;
						Array.Resize<byte>(ref oValue, length + curValue.Length);
						Array.Copy(curValue, 0, oValue, length, curValue.Length);
					}
                    break;
                // A Symbol concatenates children like a Join, but AI children contribute their AI
                // number text, and Character children are not special here, so they get zeros.
                case EnumVariableType.Symbol:
                    childVariables = oArrVariable.GetChildVariables(oVariableNumber);
                    oValue = new byte[0];

                    foreach (VariableItem oChildVariable in childVariables)
                    {
                        if (oChildVariable.Type == EnumVariableType.Fix && oChildVariable.FixSettings.IsFixString)
                        {
                            curValue = this.CodePageConvert(oPrinter, oChildVariable.FixSettings.FixedData);
                        }
                        else if (oChildVariable.Type == EnumVariableType.AI)
                        {
                            // The AI number is written bare, without the parentheses
                            // GetDesignAnnotationValue adds; AI 10 followed by a Length-8 child
                            // encodes "10" then "00000000".
                            curValue = this.CodePageConvert(oPrinter, oChildVariable.AISettingInfo.AINumber.ToString());
                        }
                        else
                        {
                            curValue = this.CodePageConvert(oPrinter, new string('0', oChildVariable.Length));
                        }

                        length = oValue.Length;
                        Array.Resize<byte>(ref oValue, length + curValue.Length);
                        Array.Copy(curValue, 0, oValue, length, curValue.Length);
                    }


                    break;
                case EnumVariableType.System:
					// Same layout-name rules as GetDesignTextValue, but the name is encoded, and
					// every other system type uses '0' placeholders instead of '?'.
					if (oVariable.SystemSettings.SystemType == EnumSystemType.LayoutName)
					{
						if (TELRIVIA.MLV5.MLDesign.Manager.File.OpenState == EnumOpenState.OpenedEditOK
							|| TELRIVIA.MLV5.MLDesign.Manager.File.OpenState == EnumOpenState.OpenedReferOnly)
						{
							if (TELRIVIA.MLV5.MLDesign.Manager.File.FileType == EnumFileType.Layout)
							{
								oValue = this.CodePageConvert(oPrinter, System.IO.Path.GetFileNameWithoutExtension(TELRIVIA.MLV5.MLDesign.Manager.File.FilePath));
							}
							else
							{
								oValue = this.CodePageConvert(oPrinter, GetString("Layout.DefaultName"));
							}
						}
						else
						{
							oValue = this.CodePageConvert(oPrinter, GetString("Layout.DefaultName"));
						}
					}
					else
					{
						oValue = this.CodePageConvert(oPrinter, new string('0', oVariable.Length));
					}
					break;
                // RFID data comes from the variables linked in the RFID settings. For each link,
                // the AI number text is followed by zeros matching the linked variable's Length. A
                // link that GetVariable does not return adds nothing.
                case EnumVariableType.RFID:
                    oValue = new byte[0];
					// length is 0 here, matching the empty array; the SSCC, GRAI and GIAI branches
					// use this value for their first append instead of reading oValue.Length
					// again.
					length = oValue.Length;

                    switch (oVariable.RfidSettings.RFIDConfiguration)
                    {
                        // SGTIN has two links, appended in order: the GTIN pair first, then the
                        // serial-number pair.
                        case EnumRFIDConfiguration.SGTIN:
                            VariableItem oVariableLink = oArrVariable.GetVariable(oVariable.RfidSettings.SGTINSettings.VariableNumberGTIN);
                            if (oVariableLink != null)
                            {
                                curValue = this.CodePageConvert(oPrinter, oVariable.RfidSettings.SGTINSettings.AISettingInfoGTIN.AINumber.ToString());
                                length = oValue.Length;
                                Array.Resize<byte>(ref oValue, length + curValue.Length);
                                Array.Copy(curValue, 0, oValue, length, curValue.Length);

                                curValue = this.CodePageConvert(oPrinter, new string('0', oVariableLink.Length));
                                length = oValue.Length;
                                Array.Resize<byte>(ref oValue, length + curValue.Length);
                                Array.Copy(curValue, 0, oValue, length, curValue.Length);
                            }

                            // The serial pair is looked up even when the GTIN link is missing, so
                            // the result can hold only the serial part.
                            oVariableLink = oArrVariable.GetVariable(oVariable.RfidSettings.SGTINSettings.VariableNumberSN);
                            if (oVariableLink != null)
                            {
                                curValue = this.CodePageConvert(oPrinter, oVariable.RfidSettings.SGTINSettings.AISettingInfoSN.AINumber.ToString());
                                length = oValue.Length;
                                Array.Resize<byte>(ref oValue, length + curValue.Length);
                                Array.Copy(curValue, 0, oValue, length, curValue.Length);

                                curValue = this.CodePageConvert(oPrinter, new string('0', oVariableLink.Length));
                                length = oValue.Length;
                                Array.Resize<byte>(ref oValue, length + curValue.Length);
                                Array.Copy(curValue, 0, oValue, length, curValue.Length);
                            }
                            break;
                        // SSCC, GRAI and GIAI each have a single linked variable and produce one
                        // AI-plus-zeros pair.
                        case EnumRFIDConfiguration.SSCC:
                            oVariableLink = oArrVariable.GetVariable(oVariable.RfidSettings.SSCCSettings.VariableNumber);
                            if(oVariableLink != null)
                            {
                                curValue = this.CodePageConvert(oPrinter, oVariable.RfidSettings.SSCCSettings.AISettingInfo.AINumber.ToString());
                                Array.Resize<byte>(ref oValue, length + curValue.Length);
                                Array.Copy(curValue, 0, oValue, length, curValue.Length);

                                curValue = this.CodePageConvert(oPrinter, new string('0', oVariableLink.Length));
                                length = oValue.Length;
                                Array.Resize<byte>(ref oValue, length + curValue.Length);
                                Array.Copy(curValue, 0, oValue, length, curValue.Length);
                            }
                            break;
                        case EnumRFIDConfiguration.GRAI:
                            oVariableLink = oArrVariable.GetVariable(oVariable.RfidSettings.GRAISettings.VariableNumber);
                            if (oVariableLink != null)
                            {
                                curValue = this.CodePageConvert(oPrinter, oVariable.RfidSettings.GRAISettings.AISettingInfo.AINumber.ToString());
                                Array.Resize<byte>(ref oValue, length + curValue.Length);
                                Array.Copy(curValue, 0, oValue, length, curValue.Length);

                                curValue = this.CodePageConvert(oPrinter, new string('0', oVariableLink.Length));
                                length = oValue.Length;
                                Array.Resize<byte>(ref oValue, length + curValue.Length);
                                Array.Copy(curValue, 0, oValue, length, curValue.Length);
                            }
                            break;
                        case EnumRFIDConfiguration.GIAI:
                            oVariableLink = oArrVariable.GetVariable(oVariable.RfidSettings.GIAISettings.VariableNumber);
                            if (oVariableLink != null)
                            {
                                curValue = this.CodePageConvert(oPrinter, oVariable.RfidSettings.GIAISettings.AISettingInfo.AINumber.ToString());
                                Array.Resize<byte>(ref oValue, length + curValue.Length);
                                Array.Copy(curValue, 0, oValue, length, curValue.Length);

                                curValue = this.CodePageConvert(oPrinter, new string('0', oVariableLink.Length));
                                length = oValue.Length;
                                Array.Resize<byte>(ref oValue, length + curValue.Length);
                                Array.Copy(curValue, 0, oValue, length, curValue.Length);
                            }
                            break;
                    }
                    break;
                default:
                     // Other types become '0' placeholders of the variable's Length.
                     oValue = this.CodePageConvert(oPrinter, new string('0', oVariable.Length));
                    break;
            } 

            // Once the printer, array and variable are found, the result is true regardless of
            // content, including an RFID configuration that matched no case and left an empty
            // array.
            return true;
        }

        /// <summary>
		/// check link value type GTIN-128
		/// </summary>
		/// <param name="eVariableReference">Design variable</param>
		/// <param name="oVariableNumber">Variable Number</param>
		/// <param name="oValue">Output value</param>
		/// <returns></returns>
		public bool IsAIGTINData(EnumVariableReference eVariableReference,
										  VariableNumber oVariableNumber,
                                          out byte[] oValue, out string[] sAINum)
		{
			// Both outputs stay null when the method returns early or the variable is not a
			// Symbol.
			oValue = null;
            sAINum = null; 

            Common.Printer.Printer oPrinter = TELRIVIA.MLV5.MLDesign.Manager.Design.Printer;
			if (oPrinter == null) return false;

			ArrayOfVariable oArrVariable = GetVariables(eVariableReference);
			if (oArrVariable == null) return false;

			VariableItem oVariable = oArrVariable.GetVariable(oVariableNumber);
			if (oVariable == null) return false;

            // Set only when an AI child's number text equals "01"; it must then also pass the size
            // check at the end.
            bool result = false;
            byte[] curValue = null;
            // Only Symbol variables can form a GTIN entry; any other type leaves result false and
            // the outputs null.
            switch (oVariable.Type)
            {
                case EnumVariableType.Symbol:
                    List<VariableItem> childVariables = oArrVariable.GetChildVariables(oVariableNumber);
                    oValue = new byte[0];
                    // Starts empty rather than null so that a symbol with no children fails the
                    // count check instead of throwing.
                    sAINum = new string[0];
                    foreach (VariableItem oChildVariable in childVariables)
                    {
                        // Bytes are accumulated as in the Symbol case of GetDesignBarcodeValue, so
                        // the size check below measures the same data that method builds.
                        if (oChildVariable.Type == EnumVariableType.Fix && oChildVariable.FixSettings.IsFixString)
                        {
                            curValue = this.CodePageConvert(oPrinter, oChildVariable.FixSettings.FixedData);
                        }
                        else if (oChildVariable.Type == EnumVariableType.AI)
                        {
                            // Each AI child's number text is both encoded into the data and added
                            // to sAINum, so sAINum lists every AI in child order.
                            curValue = this.CodePageConvert(oPrinter, oChildVariable.AISettingInfo.AINumber.ToString());
                            Array.Resize<string>(ref sAINum, sAINum.Length + 1);
                            sAINum[sAINum.Length - 1] = oChildVariable.AISettingInfo.AINumber.ToString();

                            if (oChildVariable.AISettingInfo.AINumber.ToString().Equals("01"))
                            {
                                result = true;
                            }
                        }
                        else
                        {
                            curValue = this.CodePageConvert(oPrinter, new string('0', oChildVariable.Length));
                        }

                        // Same append step as in the barcode method: the new chunk is copied in at
                        // the previous end of oValue.
                        int length = oValue.Length;
                        Array.Resize<byte>(ref oValue, length + curValue.Length);
                        Array.Copy(curValue, 0, oValue, length, curValue.Length);
                    }
                    break;
            }

            if (result)
            {
                // A match needs exactly 16 bytes in total and exactly one AI child. Assuming one
                // byte per character, AI 01 ("01", 2 bytes) plus a child of Length 14 (14 zeros)
                // gives 16 bytes and one AI, so the result is true; adding an AI 21 child makes
                // two AIs and the result false.
                if (oValue == null || oValue.Length != 16 || sAINum == null || sAINum.Count() != 1)
                {
                    result = false;
                }
            }

			// For a Symbol variable the outputs keep the built bytes and AI list even when the
			// result is false.
			return result;
		}

		/// <summary>
        /// Get design annotation variable's value (this function is only for design application)
        /// </summary>
        /// <param name="eVariableReference">Design variable</param>
        /// <param name="oVariableNumber">Variable Number</param>
        /// <param name="oValue">Output value</param>
        /// <returns></returns>
        public bool GetDesignAnnotationValue(EnumVariableReference eVariableReference,
                                          VariableNumber oVariableNumber,
                                          out byte[] oValue)
        {
            // Mirrors GetDesignBarcodeValue except in how AI parts are written; oValue stays null
            // whenever false is returned.
            oValue = null;

            // The printer is required for CodePageConvert, as in the barcode method.
            Common.Printer.Printer oPrinter = TELRIVIA.MLV5.MLDesign.Manager.Design.Printer;
            if (oPrinter == null) return false;

            ArrayOfVariable oArrVariable = GetVariables(eVariableReference);
            if (oArrVariable == null) return false;

            VariableItem oVariable = oArrVariable.GetVariable(oVariableNumber);
            if (oVariable == null) return false;

			byte[] curValue = null;
			int length;
            switch (oVariable.Type)
            {
				case EnumVariableType.Fix:
					// Char data is encoded with the code page; other data types are decoded from
					// hex without it, as in the barcode method.
					if (oVariable.FixSettings.DataType == EnumFixedDataType.Char)
					{
						oValue = this.CodePageConvert(oPrinter, oVariable.FixSettings.FixedData);
					}
					else
					{
						oValue = LibString.FromHexString(oVariable.FixSettings.FixedData);
					}
					break;
				case EnumVariableType.Join:
                    // Join children are combined exactly as in GetDesignBarcodeValue.
                    List<VariableItem> childVariables = oArrVariable.GetChildVariables(oVariableNumber);

					oValue = new byte[0];
					foreach (VariableItem oChildVariable in childVariables)
					{
						if (oChildVariable.Type == EnumVariableType.Fix && oChildVariable.FixSettings.IsFixString)
						{
							curValue = this.CodePageConvert(oPrinter, oChildVariable.FixSettings.FixedData);
						}
						else if (oChildVariable.Type == EnumVariableType.Character)
						{
							switch (oChildVariable.CharacterSettings.CharacterType)
							{
								case EnumCharacterType.Ascii:
									curValue = oChildVariable.CharacterSettings.CharacterAscii.Values;
									break;
								case EnumCharacterType.Code128:
									curValue = oChildVariable.CharacterSettings.CharacterCode128.Values;
									break;
								case EnumCharacterType.Symbol:
									if (oChildVariable.CharacterSettings.CharacterSymbol.IsInput)
									{
										curValue = oChildVariable.CharacterSettings.InputValues;
									}
									else
									{
										curValue = oChildVariable.CharacterSettings.CharacterSymbol.Values;
									}
									break;
							}
						}
						else
						{
							curValue = this.CodePageConvert(oPrinter, new string('0', oChildVariable.Length));
						}

						length = oValue.Length;
						Array.Resize<byte>(ref oValue, length + curValue.Length);
						Array.Copy(curValue, 0, oValue, length, curValue.Length);
					}
                    break;
                case EnumVariableType.Symbol:
                    // Symbol children are combined as in the barcode value, except that AI
                    // children are wrapped in parentheses.
                    childVariables = oArrVariable.GetChildVariables(oVariableNumber);
					oValue = new byte[0];

					foreach (VariableItem oChildVariable in childVariables)
					{
						if (oChildVariable.Type == EnumVariableType.Fix && oChildVariable.FixSettings.IsFixString)
						{
							curValue = this.CodePageConvert(oPrinter, oChildVariable.FixSettings.FixedData);
						}
						else if (oChildVariable.Type == EnumVariableType.AI)
						{
							// AI number 01 becomes "(01)", so AI 01 plus a child of Length 14
							// gives "(01)" and 14 zeros, two characters longer than the barcode
							// form.
							StringBuilder builder = new StringBuilder();
							builder.Append("(");
							builder.Append(oChildVariable.AISettingInfo.AINumber);
							builder.Append(")");

							curValue = this.CodePageConvert(oPrinter, builder.ToString());
						}
						else
						{
							// Children other than fixed strings and AIs are shown as zeros of
							// their Length.
							curValue = this.CodePageConvert(oPrinter, new string('0', oChildVariable.Length));
						}

						length = oValue.Length;
						Array.Resize<byte>(ref oValue, length + curValue.Length);
						Array.Copy(curValue, 0, oValue, length, curValue.Length);
					}
                    break;
				case EnumVariableType.System:
					// Same layout-name handling as the barcode method; other system types use '0'
					// placeholders.
					if (oVariable.SystemSettings.SystemType == EnumSystemType.LayoutName)
					{
						if (TELRIVIA.MLV5.MLDesign.Manager.File.OpenState == EnumOpenState.OpenedEditOK
							|| TELRIVIA.MLV5.MLDesign.Manager.File.OpenState == EnumOpenState.OpenedReferOnly)
						{
							if (TELRIVIA.MLV5.MLDesign.Manager.File.FileType == EnumFileType.Layout)
							{
								oValue = this.CodePageConvert(oPrinter, System.IO.Path.GetFileNameWithoutExtension(TELRIVIA.MLV5.MLDesign.Manager.File.FilePath));
							}
							else
							{
								oValue = this.CodePageConvert(oPrinter, GetString("Layout.DefaultName"));
							}
						}
						else
						{
							oValue = this.CodePageConvert(oPrinter, GetString("Layout.DefaultName"));
						}
					}
					else
					{
						oValue = this.CodePageConvert(oPrinter, new string('0', oVariable.Length));
					}
					break;
                // RFID pairs are built as in GetDesignBarcodeValue, except that the AI part comes
                // from GetRfidBarcodeAIDataArray, called with the printer and the AI number,
                // instead of from the encoded number text.
                case EnumVariableType.RFID:
                    oValue = new byte[0];
					length = oValue.Length;

                    switch (oVariable.RfidSettings.RFIDConfiguration)
                    {
                        case EnumRFIDConfiguration.SGTIN:
                            VariableItem oVariableLink = oArrVariable.GetVariable(oVariable.RfidSettings.SGTINSettings.VariableNumberGTIN);
                            if (oVariableLink != null)
                            {
                                curValue = this.GetRfidBarcodeAIDataArray(oPrinter, oVariable.RfidSettings.SGTINSettings.AISettingInfoGTIN.AINumber);
                                length = oValue.Length;
                                Array.Resize<byte>(ref oValue, length + curValue.Length);
                                Array.Copy(curValue, 0, oValue, length, curValue.Length);

                                curValue = this.CodePageConvert(oPrinter, new string('0', oVariableLink.Length));
                                length = oValue.Length;
                                Array.Resize<byte>(ref oValue, length + curValue.Length);
                                Array.Copy(curValue, 0, oValue, length, curValue.Length);
                            }

                            oVariableLink = oArrVariable.GetVariable(oVariable.RfidSettings.SGTINSettings.VariableNumberSN);
                            if (oVariableLink != null)
                            {
                                curValue = this.GetRfidBarcodeAIDataArray(oPrinter, oVariable.RfidSettings.SGTINSettings.AISettingInfoSN.AINumber);
                                length = oValue.Length;
                                Array.Resize<byte>(ref oValue, length + curValue.Length);
                                Array.Copy(curValue, 0, oValue, length, curValue.Length);

                                curValue = this.CodePageConvert(oPrinter, new string('0', oVariableLink.Length));
                                length = oValue.Length;
                                Array.Resize<byte>(ref oValue, length + curValue.Length);
                                Array.Copy(curValue, 0, oValue, length, curValue.Length);
                            }
                            break;
                        case EnumRFIDConfiguration.SSCC:
                            oVariableLink = oArrVariable.GetVariable(oVariable.RfidSettings.SSCCSettings.VariableNumber);
                            if (oVariableLink != null)
                            {
                                // As in the barcode method, length still holds 0 from the start of
                                // this case for the first append.
                                curValue = this.GetRfidBarcodeAIDataArray(oPrinter,oVariable.RfidSettings.SSCCSettings.AISettingInfo.AINumber);
                                Array.Resize<byte>(ref oValue, length + curValue.Length);
                                Array.Copy(curValue, 0, oValue, length, curValue.Length);

                                curValue = this.CodePageConvert(oPrinter, new string('0', oVariableLink.Length));
                                length = oValue.Length;
                                Array.Resize<byte>(ref oValue, length + curValue.Length);
                                Array.Copy(curValue, 0, oValue, length, curValue.Length);
                            }
                            break;
                        case EnumRFIDConfiguration.GRAI:
                            oVariableLink = oArrVariable.GetVariable(oVariable.RfidSettings.GRAISettings.VariableNumber);
                            if (oVariableLink != null)
                            {
                                curValue = this.GetRfidBarcodeAIDataArray(oPrinter, oVariable.RfidSettings.GRAISettings.AISettingInfo.AINumber);
                                Array.Resize<byte>(ref oValue, length + curValue.Length);
                                Array.Copy(curValue, 0, oValue, length, curValue.Length);

                                curValue = this.CodePageConvert(oPrinter, new string('0', oVariableLink.Length));
                                length = oValue.Length;
                                Array.Resize<byte>(ref oValue, length + curValue.Length);
                                Array.Copy(curValue, 0, oValue, length, curValue.Length);
                            }
                            break;
                        case EnumRFIDConfiguration.GIAI:
                            oVariableLink = oArrVariable.GetVariable(oVariable.RfidSettings.GIAISettings.VariableNumber);
                            if (oVariableLink != null)
                            {
                                curValue = this.GetRfidBarcodeAIDataArray(oPrinter, oVariable.RfidSettings.GIAISettings.AISettingInfo.AINumber);
                                Array.Resize<byte>(ref oValue, length + curValue.Length);
                                Array.Copy(curValue, 0, oValue, length, curValue.Length);

                                curValue = this.CodePageConvert(oPrinter, new string('0', oVariableLink.Length));
                                length = oValue.Length;
                                Array.Resize<byte>(ref oValue, length + curValue.Length);
                                Array.Copy(curValue, 0, oValue, length, curValue.Length);
                            }
                            break;
                    }
                    break;
                default:
                    // Other types become '0' placeholders of the variable's Length.
                    oValue = this.CodePageConvert(oPrinter, new string('0', oVariable.Length));
                    break;
            }

            // As in the barcode method, true only signals that the printer, array and variable
            // were found.
            return true;
        }
    }
}
