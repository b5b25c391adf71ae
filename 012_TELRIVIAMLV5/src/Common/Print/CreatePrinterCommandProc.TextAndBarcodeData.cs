/*
 * Turns each design object of a label layout into comma-joined print data and writes one record
 * line for it to a memory-mapped stream. WriteDesignObjectRecord gets the fields from
 * CreateDesignObjectRecord, runs OptimizeVariableLabel on a clone of the chosen layout file, and
 * for variable labels caches its design settings per record and layout. SetDesignObjectData passes
 * each object to a getter for its type, applies the printability and empty-data rules, and stores
 * the joined fields in consecutive slots. GetTextData and GetBarcodeData build the data string
 * from paste text or variable data, then apply prefix and suffix, trimming, start and stop
 * characters and check digits. m_bIsGenerateFixedDataCommands separates the fixed-data pass, where
 * non-paste objects yield "@NOT_PRINT_ITEM@", from the variable pass, and m_oStringBuilder is
 * reset before each reuse.
 */
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;

using System;
using System.Collections.Generic;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Text;
using Circle = TELRIVIA.MLV5.Common.Design.Data.Circle;
using Line = TELRIVIA.MLV5.Common.Design.Data.Line;
using Rectangle = TELRIVIA.MLV5.Common.Design.Data.Rectangle;
using Text = TELRIVIA.MLV5.Common.Design.Data.Text;

namespace TELRIVIA.MLV5.Common.Print
{
    using Graphic = TELRIVIA.MLV5.Common.Design.Data.Graphic;
    using Triangle = TELRIVIA.MLV5.Common.Design.Data.Triangle;
    using Table = TELRIVIA.MLV5.Common.Design.Data.Table;

    /// <summary>
    /// 印刷データ作成クラス
    /// </summary>
    public partial class CreatePrinterCommandProc
    {
        /// <summary>
        /// オブジェクトのデザイン情報をセットする。
        /// </summary>
        /// <param name="oMappedFile"></param>
        /// <param name="oMappedStream"></param>
        /// <param name="nLayoutType"></param>
        /// <param name="oMLFile"></param>
        /// <param name="sVariableData"></param>
        /// <param name="oRecordHead"></param>
        /// <returns></returns>
        private bool WriteDesignObjectRecord(
            ref MemoryMappedFile oMappedFile, ref MemoryMappedViewStream oMappedStream,
            int nLayoutType, MLFile oMLFile, string[] sVariableData, RecordHead oRecordHead
        ){
			// Both variable-label flags become true only when every link from oMLFile down to
			// SheetSettings is non-null and IsVariableLabel is set; otherwise both stay false.
			List<string> sDesignObjectData = null;
            bool bIsGenerateVariableLabel = false;
            bool bIsVariableLabel = false;
            if (oMLFile != null && oMLFile.DesignSettings != null &&
                oMLFile.DesignSettings.SheetSettings != null &&
                oMLFile.DesignSettings.SheetSettings.IsVariableLabel)
            {
                bIsGenerateVariableLabel = true;
                bIsVariableLabel = true;
            }
			// If CreateDesignObjectRecord fails, the method returns false and no record line is
			// written.
			if(!CreateDesignObjectRecord(nLayoutType, oMLFile, sVariableData, oRecordHead, true, bIsGenerateVariableLabel, bIsVariableLabel, out sDesignObjectData)){
				return false;
			}
            // The layout kind is 0 by default, 1 when HeadLayout is positive and 2 when only
            // TailLayout is positive, so a head layout wins when both are set; the same value
            // picks the layout file and forms the cache key.
            int nLayoutCountType = 0;
            if (oRecordHead != null)
            {
                if (oRecordHead.HeadLayout > 0)
                {
                    nLayoutCountType = 1;
                }
                else if (oRecordHead.TailLayout > 0)
                {
                    nLayoutCountType = 2;
                }
            }
            // OptimizeVariableLabel receives the design settings of the cloned layout file, not
            // the object GetLayoutFile returns.
            MLFile oDesignFile = GetLayoutFile(nLayoutCountType).Clone() as MLFile;
			OptimizeVariableLabel(oDesignFile.DesignSettings, false, sDesignObjectData.ToArray(), oRecordHead, null);
            if (bIsVariableLabel)
            {
                // The optimized sheet height and the field list are stored on the record head, so
                // later variable-label steps can read them from there.
                oRecordHead.VariableSheetHeight = oDesignFile.DesignSettings.SheetSettings.SheetHeight;
                oRecordHead.SetField(sDesignObjectData);

                // Key example: RecordNum 5 with a positive HeadLayout gives "5_1", and with
                // neither layout set it gives "5_0".
                string sDesignSettingsKey = (oRecordHead.RecordNum.ToString() + "_" + nLayoutCountType.ToString());
                if (m_oVariableDesignSettingsDictionary != null)
                {
                    // Only the first design settings stored under a key are kept, so a later
                    // record with the same key reuses them; when the dictionary is null nothing is
                    // cached.
                    if (!m_oVariableDesignSettingsDictionary.ContainsKey(sDesignSettingsKey))
                    {
                        m_oVariableDesignSettingsDictionary.Add(sDesignSettingsKey, oDesignFile.DesignSettings);
                    }
                }
            }

            // MemoryMappedFile でプリンタコマンド作成
            string sDesignRecord = LibString.MakeSeparatorText(sDesignObjectData, ',', '"', true, true);
            // The fields are joined with commas and quoted with '"'. The file and view are passed
            // by reference, so any file or view the controller assigns is visible to the caller.
            MemoryMappedStreamController.WriteLine(ref oMappedFile, ref oMappedStream, sDesignRecord);

			return true;
        }

		/// <summary>
		/// オブジェクトの印字データをセットする。
		/// </summary>
		/// <param name="oObjects"></param>
		/// <param name="sVariableData"></param>
		/// <param name="oRecordHead"></param>
		/// <param name="sDesignObjectData"></param>
		/// <returns></returns>
		private bool SetDesignObjectData(
			int nLayoutType, ArrayOfDesignObject oObjects, string[] sVariableData, RecordHead oRecordHead, int nStartIndex,
            bool bEnableAIFormatError, List<string> sDesignObjectData, bool bIsVariableLabel, bool bPrintVariableLabel
        ){
			try{
				bool bIsDetectBadBitmap = m_oLayoutFile.InputSettings.PrintOperationSettings.OtherSettings.IsDetectBadBitmap;
			} catch { }
			// nIndex starts at nStartIndex and advances once per object, including unknown types,
			// so each slot matches the object's position. The list must already hold nStartIndex
			// plus the object count entries, because the List indexer throws on an index past its
			// count.
			int nIndex = nStartIndex;
			string[] sTextData;
			// Each getter fills sTextData. If one fails, the method returns false at once, and the
			// slots of later objects keep their previous values.
			foreach(DesignObject oObject in oObjects){
				switch(oObject.ObjectType){
				case EnumObjectType.Text:
					Text oText = oObject as Text;
					if(!GetTextData(nLayoutType, oText, sVariableData, bIsVariableLabel , bPrintVariableLabel, out sTextData)){
						return false;
					}
					break;
				case EnumObjectType.Barcode:
					Barcode oBarcode = oObject as Barcode;
					if(!GetBarcodeData(nLayoutType, oBarcode, sVariableData, bIsVariableLabel, out sTextData)){
						return false;
					}
					break;
				case EnumObjectType.TwoDimensionCode:
					TwoDimensionCode oTwoDimensionCode = oObject as TwoDimensionCode;
					if(!GetTwoDimensionCodeData(nLayoutType, oTwoDimensionCode, sVariableData, bIsVariableLabel , out sTextData)){
						return false;
					}
					break;
				case EnumObjectType.CompositeSymbol:
					CompositeSymbol oCompositeSymbol = oObject as CompositeSymbol;
					if(!GetCompositeSymbolData(nLayoutType, oCompositeSymbol, sVariableData, bIsVariableLabel , out sTextData)){
						return false;
					}
					break;
				case EnumObjectType.Graphic:
					Graphic oGraphic = oObject as Graphic;
					if(!GetGraphicData(nLayoutType, oGraphic, sVariableData, bIsVariableLabel , out sTextData)){
						return false;
					}
					break;
				case EnumObjectType.Line:
					Line oLine = oObject as Line;
					if(!GetLineData(nLayoutType, oLine, sVariableData, bIsVariableLabel , out sTextData)){
						return false;
					}
					break;
				case EnumObjectType.Rectangle:
					Rectangle oRect = oObject as Rectangle;
					if(!GetRectangleData(nLayoutType, oRect, sVariableData, bIsVariableLabel , out sTextData)){
						return false;
					}
					break;
				case EnumObjectType.Triangle:
					Triangle oTriangle = oObject as Triangle;
					if(!GetTriangleData(nLayoutType, oTriangle, sVariableData, bIsVariableLabel , out sTextData)){
                        return false;
					}
					break;
				case EnumObjectType.Circle:
					Circle oCircle = oObject as Circle;
					if(!GetCircleData(nLayoutType, oCircle, sVariableData, bIsVariableLabel , out sTextData)){
						return false;
					}
					break;
				case EnumObjectType.AutoShape:
					AutoShape oAutoShape = oObject as AutoShape;
					if(!GetAutoShapeData(nLayoutType, oAutoShape, sVariableData, bIsVariableLabel , out sTextData)){
						return false;
					}
					break;
				case EnumObjectType.Table:
					Table oTable = oObject as Table;
					if(!GetTableData(nLayoutType, oTable, sVariableData, bIsVariableLabel , out sTextData)){
						return false;
					}
					break;
				case EnumObjectType.Reverse:
					Reverse oReverse = oObject as Reverse;
					if(!GetReverseData(nLayoutType, oReverse, sVariableData, bIsVariableLabel , out sTextData)){
						return false;
					}
					break;
				case EnumObjectType.RedArea:
					RedArea oRedArea = oObject as RedArea;
					if(!GetRedAreaData(nLayoutType, oRedArea, sVariableData, bIsVariableLabel , out sTextData)){
						return false;
					}
					break;
				case EnumObjectType.Command:
					Command oCommand = oObject as Command;
					if(!GetCommandData(nLayoutType, oCommand, sVariableData, bIsVariableLabel , out sTextData)){
						return false;
					}
					break;
				case EnumObjectType.Rfid:
					Rfid oRfid = oObject as Rfid;
					// Only RFID objects receive bEnableAIFormatError.
					if(!GetRfidData(nLayoutType, oRfid, sVariableData, bEnableAIFormatError, bIsVariableLabel, out sTextData)){
						return false;
					}
					break;
				default:
					// Object types without a getter get a one-element array whose element is null,
					// so they are never the "@NOT_PRINT_ITEM@" marker at this point.
					sTextData = new string[1];
					break;
				}
                // The printability check runs only in the variable pass and only when the getter
                // has not already marked the object. A false printability result overwrites just
                // the first field with the marker and leaves the other fields, such as colors,
                // unchanged.
                if (!m_bIsGenerateFixedDataCommands && sTextData[0] != "@NOT_PRINT_ITEM@")
                {
                    bool bPrintObject = true;
                    if(!PrintableObject(nLayoutType, sVariableData, oObject, out bPrintObject)){
                        return false;
                    }
                    if (!bPrintObject)
                    {
                        sTextData[0] = "@NOT_PRINT_ITEM@";
                    }
                }
                // 印字データが空の場合は印字したくないオブジェクトに置き換える対応
                SetEmptyDataToNotPrint(oObject, ref sTextData);
				// The print decision is stored on the design object itself, so it remains visible
				// after this call.
				if(sTextData[0] == "@NOT_PRINT_ITEM@"){
					oObject.IsPrintForVariableLabel = false;
				} else {
					oObject.IsPrintForVariableLabel = true;
				}
				// Each object's fields are joined into one comma-separated, quoted text occupying
				// one slot.
				sDesignObjectData[nIndex] = LibString.MakeSeparatorText(sTextData, ',', '"', true, true);
				nIndex++;
			}
			return true;
		}


		/// <summary>
		/// 文字印刷データを作成し配列に格納する
		/// </summary>
		/// <param name="nLayoutType"></param>
		/// <param name="oText"></param>
		/// <param name="sVariableData"></param>
		/// <param name="oData">作成した印刷データを格納する配列</param>
		/// <returns></returns>
		private bool GetTextData(int nLayoutType, Text oText, string[] sVariableData, bool bIsVariableLabel, bool bPrintVariableLabel, out string[] oData){
			// Slot 0 holds the text data and is assigned in the finally block on every exit,
			// including failures. Slots 1 to 3 hold the foreground, background and line colors and
			// are filled only outside the fixed-data pass.
			oData = new string[4];
			string sData = string.Empty;
			try {
				if(!m_bIsGenerateFixedDataCommands){
					string sForeGroundColor;
					// Each color is resolved against the variable data under the object's name. A
					// failure returns false with slot 0 still empty.
					if(!GetDesignColorVariableData(nLayoutType, sVariableData, oText.Name, oText.ForeGroundColor, out sForeGroundColor)){
						return false;
					}
					string sBackGroundColor;
					if(!GetDesignColorVariableData(nLayoutType, sVariableData, oText.Name, oText.BackGroundColor, out sBackGroundColor)){
						return false;
					}
					string sLineColor;
					if(!GetDesignColorVariableData(nLayoutType, sVariableData, oText.Name, oText.LineColor, out sLineColor)){
						return false;
					}
					oData[1] = sForeGroundColor;
					oData[2] = sBackGroundColor;
					oData[3] = sLineColor;
				}
				// 可変長バーコードに対応する
				int nLength = 0;
				bool bIsCounter = false;
				// 文字幅用データのタグをチェックする
				if(!IsAvailableFontWidthDataTag(oText)) {
					return false;
				}
				// 固定データを印刷
				if(oText.DataType == EnumDataType.Paste) {
					sData = oText.PasteText;
					if(oText.FontType == EnumFontType.Printer && oText.HasAreaDefinition) {
						sData = sData.TrimEnd();
					}
					// The skip flag is reset on every call, so a value left from an earlier pass
					// does not carry over.
					oText.IsSkipPregenerateObject = false;
					// 変数ラベルのタイミング
					if(m_bIsGenerateFixedDataCommands && bIsVariableLabel && !string.IsNullOrEmpty(oText.UnderlyingObject)) {
                        oText.IsSkipPregenerateObject = true;
                        // 固定データ作成は除外する
                        return true;
                    }
				} else {
					// 固定データ作成タイミングであるかどうかのチェック
					if(m_bIsGenerateFixedDataCommands){
						// Non-paste text cannot be known in the fixed-data pass, so it becomes the
						// marker and the colors stay unset.
						sData = "@NOT_PRINT_ITEM@";
						return true;
                    } else { 
                        // 変数データの刷り込み 
                        VariableItem oVariableItem; 
                        if(!GetVariableData(nLayoutType, sVariableData, oText.VariableReference, oText.VariableNumber, false, true, out oVariableItem, out sData)){
	                        ShowError("Err07010101", oText.Name);
	                        return false;
                        }
                        // 変数データタグをチェックする
                        if(!IsAvailableVariableAsDataTag(oText, oVariableItem)) {
                            return false;
                        }
                        if(oVariableItem.Type == EnumVariableType.Sequence && oVariableItem.SequenceSettings.SequenceType == EnumSequenceType.Printer){
	                        bIsCounter = true;
                        }
                        nLength = oVariableItem.Length;

                        // AI or RFID conversion failure is an error only when the file meets the
                        // version check and IsAIDataConvert is set. Otherwise a warning is shown
                        // and the data becomes empty.
                        bool bIsV6MLFile = false;
						if(m_oLayoutFile != null)
						{
							bIsV6MLFile = m_oLayoutFile.IsFileVersionAtLeast(9, EnumMLFileFormat.MLV6, true);
						}
                        if(oVariableItem.Type == EnumVariableType.Symbol && oVariableItem.SymbolSettings.SymbolType == EnumSymbolType.AI){
							string sConvertTextSB;
							string sConvertTextHRI;
							// Only the converted text (sConvertTextSB) replaces the data; the HRI
							// output is discarded.
							if(!oVariableItem.GetAIEdit().MakeTextString(m_oMLEncoding, sData, out sConvertTextSB, out sConvertTextHRI)){
                                if (bIsV6MLFile && m_oPrintOperationSettings.ErrorSettings.IsAIDataConvert){
                                    ShowError("Err07010102", oVariableItem.Name);
                                    return false;
                                }
								else{
                                    sConvertTextSB = string.Empty;
                                    ShowError("Wrn07010102", oVariableItem.Name);
                                }
                            }
							sData = sConvertTextSB;
						}
                        if (oVariableItem.Type == EnumVariableType.RFID)
                        {
                            string sConvertTextSB;
                            string sConvertTextHRI;
                            int nError;
                            if (!oVariableItem.GetAIEdit().MakeTextStringRFID(m_oMLEncoding, sData, out sConvertTextSB, out sConvertTextHRI, out nError))
                            {
                                if (bIsV6MLFile && m_oPrintOperationSettings.ErrorSettings.IsAIDataConvert)
                                {
                                    ShowError("Err07010102", oVariableItem.Name);
                                    return false;
                                }
                                else
                                {
                                    sConvertTextSB = string.Empty;
                                    ShowError("Wrn07010102", oVariableItem.Name);
                                }
                            }
                            sData = sConvertTextSB;
                        }
                    }
                    // Trimming for printer fonts with an area definition happens before the prefix
                    // and suffix are added, so trailing spaces in the suffix survive unless the
                    // variable-label trim below removes them.
                    if (oText.FontType == EnumFontType.Printer && oText.HasAreaDefinition) {
							sData = sData.TrimEnd();
					}
					// Example: prefix "No.", data "12" and suffix " pcs" give "No.12 pcs". For a
					// variable label, a suffix made only of spaces would then be trimmed away.
					m_oStringBuilder.Length = 0;
					m_oStringBuilder.Append(oText.VariablePrefix);
					m_oStringBuilder.Append(sData);
					m_oStringBuilder.Append(oText.VariableSuffix);
					sData = m_oStringBuilder.ToString();
                    // This trim applies only to variable data; paste text never reaches this
                    // branch.
                    if (bIsVariableLabel && !string.IsNullOrEmpty(sData))
                    {
						sData = sData.TrimEnd();
                    }
                }
				// bIsUniformPitch is set only for printer fonts without line feed that use uniform
				// character pitch.
				bool bIsUniformPitch = false;
				// 行変更があった場合は指定バイト数まで詰め物する
				if(oText.FontType == EnumFontType.Printer){
					// The printer font is matched by comparing its model string with the text's
					// font name. If no font matches, Err07020101 is shown and the method fails.
					Printer.Font oPrinterFont = m_oPrinter.PrinterInfo.Fonts.Where(oFont => oFont.FontBasic.Model == oText.FontName.ToString()).FirstOrDefault();
					if(oPrinterFont == null){
						ShowError("Err07020101", oText.Name);
						return false;
                    } 
					PrinterFontSettings oFontTypeSettings = oText.FontTypeSettings as PrinterFontSettings;
                    if(oText.IsLineFeed()) { 
						// Line-feed processing is skipped entirely in preview.
						if(!this.m_bPreview){
                            // 印刷データを最適化するための変数ラベル用指定文字列を取得する
                            if (bPrintVariableLabel)
							{
								// For a variable label, a copy of the data is kept from before any
								// line-feed substitution; otherwise the stored value is cleared.
								oText.VariableLabelPrinterFontOptimizeData = (sData.Clone() as string);
							}
							else
							{
								oText.VariableLabelPrinterFontOptimizeData = string.Empty;
							}
							// A configured line-feed string is turned into "\r", and "\r\n" is
							// then collapsed to "\r". For example, "A|B" with the line-feed string
							// "|" becomes "A\rB".
							if(!string.IsNullOrEmpty(oFontTypeSettings.LineFeedString)){
								sData = sData.Replace(oFontTypeSettings.LineFeedString, "\r");
							}
							sData = sData.Replace("\r\n", "\r");
							// Because && binds tighter than ||, the proportional branch applies to
							// a proportional outline font with proportional settings, or to an Ank
							// font with proportional settings. It wraps by LineFeedCharLength
							// using the width settings; other fonts wrap every LineFeedCharNumber
							// characters. When the relevant count is not set, only the line feeds
							// are normalized.
							if((oPrinterFont.IsOutlineFont && oPrinterFont.Attribute.Proportional && oFontTypeSettings.IsProportional ||
							   oPrinterFont.FontBasic.Type == EnumFontTypes.Ank && oFontTypeSettings.IsProportional)) {
								if(oFontTypeSettings.LineFeedCharLength > 0){
									sData = m_oMLEdit.PackNewLine(sData, false);
									sData = sData.TrimEnd();
									sData = m_oMLEdit.InsertNewlineLength(sData, oFontTypeSettings.LineFeedCharLength,
																	oFontTypeSettings.FontWidth, oFontTypeSettings.FixedPitch,
																	oFontTypeSettings.FontOutlineWidth, oPrinterFont);
								}
							} else {
								if (oFontTypeSettings.LineFeedCharNumber >= 1) {
									sData = sData.TrimEnd();
									sData = m_oMLEdit.InsertNewline(sData, oFontTypeSettings.LineFeedCharNumber, true);
								}
							}
						}
					} else {
						// Without line feed, newlines are packed; a uniform-pitch font also has
						// spaces trimmed from both ends.
						sData = m_oMLEdit.PackNewLine(sData, false);
						if(oFontTypeSettings.CharPitchType == EnumCharPitchType.Uniform){
							bIsUniformPitch = true;
							sData = sData.Trim();
						}
					}
				}
				// Start and stop characters are added after line wrapping, so they are not counted
				// in the wrapped lines. A null or empty start or stop character is left out.
				if(oText.CanStartStop()){
					m_oStringBuilder.Length = 0;
                    if (!string.IsNullOrEmpty(oText.StartChar))
					{
						m_oStringBuilder.Append(oText.StartChar);
					}
					m_oStringBuilder.Append(sData);
					if (!string.IsNullOrEmpty(oText.StopChar))
					{
						m_oStringBuilder.Append(oText.StopChar);
					}
                    sData = m_oStringBuilder.ToString();
                }
                // 文字データ CD チェック
                if(!IsAvailableCdWithDataTag(oText)) {
                    return false;
                }
				// デザイン画面でのチェックデジット自動指定
				if(oText.CdAutomaticSettings != null && oText.CheckDigitType != EnumCheckDigitType.None){
					if(!AddCheckDigit(oText.CheckDigitType, oText.CdAutomaticSettings, ref sData)){
						if(m_oPrintOperationSettings.ErrorSettings.IsCheckDigit){
							ShowError("Err07020102", oText.Name);
							return false;
						} else {
							ShowError("Wrn07020102", oText.Name);
							return true;
						}
					}
				}
                if (oText.FontType == EnumFontType.Printer && sData != null)
                {
                    // For printer fonts, non-breaking spaces are turned into ordinary spaces.
                    if (sData.Contains('\u00A0'))
                    {
                        sData = sData.Replace('\u00A0', ' ');
                    }
                }
                // In preview, uniform-pitch variable data is passed to GetLengthString with the
                // variable length plus the CD and start/stop length. For example, a length of 8
                // plus 2 gives 10.
                if (m_bPreview && bIsUniformPitch && nLength > 0){
					sData = m_oMLEdit.GetLengthString(sData, nLength + oText.GetCdStartStopLength(m_oMLEncoding.Encoding));
				}
				// カウンタの場合、データ無し項目へ置き換え
				if(m_bPreview && bIsCounter && oText.FontType == EnumFontType.Printer && m_oPrinter.PrinterInfo.CanCounter(oText.FontName) &&
                   GetLayoutFile(nLayoutType).DesignSettings.PrintDetailSettings.IsMillarRotation
                  ){
					sData = "@NOT_PRINT_ITEM@";
				}
                if (!IsValidDataAsDataTag(oText, sData)) {
                    return false;
                }
                return true;
			} finally {
				// The finally block runs on every return, so slot 0 always gets the data with
				// trailing line breaks trimmed, even when it is the marker or is incomplete.
				sData = oText.TrimEndLineBreak(sData);
				oData[0] = sData;
			}
		}



		/// <summary>
		/// バーコード印刷データを作成し配列に格納する
		/// </summary>
		/// <param name="nLayoutType"></param>
		/// <param name="oBarcode"></param>
		/// <param name="sVariableData"></param>
		/// <param name="oData">作成した印刷データを格納する配列</param>
		/// <returns></returns>
		private bool GetBarcodeData(int nLayoutType, Barcode oBarcode, string[] sVariableData, bool bIsVariableLabel, out string[] oData){
			// The barcode has a single field, set in the finally block on every exit.
			oData = new string[1];
			string sData = string.Empty;
			try {
				// The printer's symbol is looked up by barcode type. If it is missing, Err07030101
				// is shown and the data stays empty.
				Symbol oSymbol = m_oPrinter.PrinterInfo.Symbols.Where(oItem => oItem.SymbolBasic.Type == oBarcode.BarcodeType).FirstOrDefault();
				if(oSymbol == null){
					ShowError("Err07030101", oBarcode.Name);
					return false;
				}
				VariableItem oVariableItem = null;
                bool bIsV6MLFile = false;
				if(m_oLayoutFile != null)
				{
					bIsV6MLFile = m_oLayoutFile.IsFileVersionAtLeast(9, EnumMLFileFormat.MLV6, true);
				}
				if(oBarcode.DataType == EnumDataType.Paste){
					sData = oBarcode.PasteData;
					// As for text, the skip flag is reset on each call and set only for underlying
					// objects in the fixed-data pass of a variable label.
					oBarcode.IsSkipPregenerateObject = false;
                    if (m_bIsGenerateFixedDataCommands && bIsVariableLabel && !string.IsNullOrEmpty(oBarcode.UnderlyingObject))
                    {
						// 固定データを事前生成する場合は、Edit情報、LAYファイル内に格納した事前預かりの印刷コマンドのままにする
						oBarcode.IsSkipPregenerateObject = true;
                        // 固定データ作成は除外する
                        return true;
                    }
				}else {
					// 固定データ作成タイミングであるかどうかのチェック
					if(m_bIsGenerateFixedDataCommands){
						// Variable barcode data is unknown in the fixed-data pass, so the marker
						// is returned.
						sData = "@NOT_PRINT_ITEM@";
						return true;
					}
					if(!GetVariableData(nLayoutType, sVariableData, oBarcode.VariableReference, oBarcode.VariableNumber, true, true, out oVariableItem, out sData)){
						ShowError("Err07010101", oBarcode.Name);
						return false;
					}
                    bool bIsVariableAI = (oVariableItem.Type == EnumVariableType.Symbol && oVariableItem.SymbolSettings.SymbolType == EnumSymbolType.AI);
                    bool bIsVariableRFID = (oVariableItem.Type == EnumVariableType.RFID);
					if(bIsVariableAI || bIsVariableRFID){
						bool bExpanded = false;
						bool bOmnidirectional = false;
                        bool bIsGS1128 = false;
						// The barcode type selects one conversion mode: the expanded DataBar types
						// set bExpanded, the omnidirectional, truncated, stacked and limited types
						// set bOmnidirectional, and GS1-128 sets bIsGS1128. Any other type leaves
						// all three false.
						if(oBarcode.BarcodeType == EnumSymbolTypes.Gs1DataBar_Expanded ||
						   oBarcode.BarcodeType == EnumSymbolTypes.Gs1DataBar_ExpandedStacked ||
						   oBarcode.BarcodeType == EnumSymbolTypes.Gs1DataBar_ExpandedComposite ||
						   oBarcode.BarcodeType == EnumSymbolTypes.Gs1DataBar_ExpandedStackedComposite
						  ){
							bExpanded = true;
						} else if (oBarcode.BarcodeType == EnumSymbolTypes.Gs1DataBar_Omnidirectional ||
						           oBarcode.BarcodeType == EnumSymbolTypes.Gs1DataBar_Truncated ||
						           oBarcode.BarcodeType == EnumSymbolTypes.Gs1DataBar_StackedOmnidirectional ||
						           oBarcode.BarcodeType == EnumSymbolTypes.Gs1DataBar_Stacked ||
						           oBarcode.BarcodeType == EnumSymbolTypes.Gs1DataBar_Limited
						          ){
							bOmnidirectional = true;
						}
                        else if (oBarcode.BarcodeType == EnumSymbolTypes.Gs1_128)
                        {
                            bIsGS1128 = true;
                        }
						string sConvertTextSB = string.Empty;
						if(bIsVariableAI){
							string sConvertTextHRI;
							AIEdit oAIEdit = oVariableItem.GetAIEdit();
							if(!oAIEdit.MakeBarcodeString(m_oMLEncoding, sData, bExpanded, bOmnidirectional, false, false, bIsGS1128, out sConvertTextSB, out sConvertTextHRI)){
                                // The failure policy is the same as for text: an error only for
                                // files that meet the version check with IsAIDataConvert set,
                                // otherwise a warning and empty data.
                                if (bIsV6MLFile && m_oPrintOperationSettings.ErrorSettings.IsAIDataConvert){
                                    ShowError("Err07010102", oVariableItem.Name);
                                    return false;
                                }
								else{
                                    sConvertTextSB = string.Empty;
                                    ShowError("Wrn07010102", oVariableItem.Name);
                                }
							}
						} else if(bIsVariableRFID){
		                    string sConvertTextHRI;
                            AIEdit oAIEdit = oVariableItem.GetAIEdit();
		                    int nErrorCode;
                            if (!oAIEdit.MakeBarcodeStringRFID(m_oMLEncoding, sData, bExpanded, bOmnidirectional, false, false, out sConvertTextSB, out sConvertTextHRI, out nErrorCode))
                            {
                                if (bIsV6MLFile && m_oPrintOperationSettings.ErrorSettings.IsAIDataConvert)
                                {
                                    ShowError("Err07010102", oVariableItem.Name);
                                    return false;
                                }
                                else
                                {
                                    sConvertTextSB = string.Empty;
                                    ShowError("Wrn07010102", oVariableItem.Name);
                                }
                            }
                        }
						// Only the converted text is kept for either AI or RFID variables; the HRI
						// output is discarded.
						sData = sConvertTextSB;
					}
					m_oStringBuilder.Length = 0;
					m_oStringBuilder.Append(oBarcode.VariablePrefix);
					m_oStringBuilder.Append(sData);
					m_oStringBuilder.Append(oBarcode.VariableSuffix);
					sData = m_oStringBuilder.ToString();
				}
				// 可変長バーコードかつ右詰めの場合は、右側の空白を削除
				if(oSymbol.VariableLength && oBarcode.IsRemoveTrailingSpaces){
                    // 可変have_read
                    bool bIsHaveReadCharacter = false;
                    // 変数データでバイナリデータを指定かつ最終データが"\x05"の場合は末尾の"\x05"を削除
                    if (oBarcode.DataType == EnumDataType.Variable &&
                        oVariableItem != null && oVariableItem.IsBinaryData &&
                        !string.IsNullOrEmpty(sData) &&
                        sData[sData.Length - 1] == '\u0005'
                    )
                    {
                        bIsHaveReadCharacter = true;
                        sData = sData.Remove(sData.Length - 1, 1);
                    }
					sData = sData.TrimEnd();
                    if (bIsHaveReadCharacter)
                    {
                        m_oStringBuilder.Clear();
                        m_oStringBuilder.Append(sData);
                        m_oStringBuilder.Append('\u0005');
                        sData = m_oStringBuilder.ToString();
                    }
				}
				if(oBarcode.CanStartStop()){
                    m_oStringBuilder.Length = 0;
                    if (!string.IsNullOrEmpty(oBarcode.StartChar))
					{
						m_oStringBuilder.Append(oBarcode.StartChar);
					}
					m_oStringBuilder.Append(sData);
					if (!string.IsNullOrEmpty(oBarcode.StopChar))
					{
						m_oStringBuilder.Append(oBarcode.StopChar);
					}
                    sData = m_oStringBuilder.ToString();
                }
				// On a check-digit failure with IsCheckDigit off, a warning is shown and true is
				// returned, which also skips the symbol drawing check below.
				if(oBarcode.CdAutomaticSettings != null && oBarcode.CheckDigitType != EnumCheckDigitType.None){
					if(!AddCheckDigit(oBarcode.CheckDigitType, oBarcode.CdAutomaticSettings, ref sData)){
						if(m_oPrintOperationSettings.ErrorSettings.IsCheckDigit){
							ShowError("Err07030102", oBarcode.Name);
							return false;
						} else {
							ShowError("Wrn07030102", oBarcode.Name);
							return true;
						}
					}
				}

				// シンボル作図対象外文字データチェック
				if(bIsV6MLFile && m_oPrintOperationSettings.ErrorSettings.IsSymbolDrawing && !m_bIsGenerateFixedDataCommands){
					bool bPrintObject = false;
					PrintableObject(nLayoutType, sVariableData, oBarcode, out bPrintObject);
					if (bPrintObject) {
                        #region データ出力パラメータチェック

                        System.Text.Encoding targetEncoding;
                        // The printer's codepage selects the encoding; if the printer, its basic
                        // info or the codepage is null, Encoding.Default is used.
                        if (this.m_oPrinter == null || this.m_oPrinter.BasicInfo == null || this.m_oPrinter.BasicInfo.Codepage == null)
                            targetEncoding = System.Text.Encoding.Default;
                        else
                            targetEncoding = System.Text.Encoding.GetEncoding(this.m_oPrinter.BasicInfo.Codepage);

                        string checkSymbolData = oBarcode.GetSymbolDrawingCheckSymbolData(DataTypes.Barcode, m_oPrinter, sData, targetEncoding);
                        #region GS1-128 先頭の '01' と末尾の1桁は削る
                            // Example: a 16-character "0112345678901231" first loses its last
                            // character and then its leading two, giving the 13 characters
                            // "1234567890123".
                            if (LibUI.IsRemoveLastByte(oBarcode)
                                    && !string.IsNullOrEmpty(checkSymbolData) && checkSymbolData.Length == 16 && checkSymbolData.StartsWith("01"))
                            {
                                checkSymbolData = checkSymbolData.Substring(0, (checkSymbolData.Length-1));
                                checkSymbolData = checkSymbolData.Substring(2,(checkSymbolData.Length-2));
                            }
                        #endregion

                        // 文字データが不正の場合は、印字しない 
                        try {

                            // Any exception from encoding, ValidateSymbolData or the range check,
                            // including the exception thrown below, lands in the catch and fails
                            // with Err07010105.
                            var aByte = targetEncoding.GetBytes(checkSymbolData);

                            LibUI.ValidateSymbolData(aByte, oBarcode.Name, oBarcode, targetEncoding, false);

                            #region シンボル文字データチェック
                            bool nonValidData = true;
                            EnumSymbolTypes checkData = oBarcode.BarcodeType;
                            EnumCode128Types code128Type = EnumCode128Types.Default;
                            // The Code128 character set maps to the matching Code128 type; other
                            // character sets, and all other barcode types, use Default.
                            if (checkData == EnumSymbolTypes.Code128)
                            {
                                switch (oBarcode.CharSet)
                                {
                                    case EnumCharSet.CodeA:
                                        code128Type = EnumCode128Types.CodeA;
                                        break;
                                    case EnumCharSet.CodeB:
                                        code128Type = EnumCode128Types.CodeB;
                                        break;
                                    case EnumCharSet.CodeC:
                                        code128Type = EnumCode128Types.CodeC;
                                        break;
                                    default:
                                        break;
                                }
                            }
                            if (!oSymbol.InCharRange(aByte, code128Type))
                                nonValidData = false;
                            if (!nonValidData)
                                throw new InvalidOperationException("SymbolDrawingError_Barcode");
                            
                            #endregion

                        } catch {
							ShowError("Err07010105", oBarcode.Name);
							return false;
						}
                        #endregion

                        // シンボル作図
                        object oDrawSymbol = oBarcode.GetSymbol(checkSymbolData, this.m_oPrinter);
                        if (oDrawSymbol is LanbeVo.Designer.Drawing.BarcodeSymbol)
                        {
                            if ((oDrawSymbol as LanbeVo.Designer.Drawing.BarcodeSymbol).GetBarcodeDrawingResult() != 0)
                            {
                                ShowError("Err07010105", oBarcode.Name);
                                return false;
                            }
                        }
                        else if (oDrawSymbol is LanbeVo.Designer.Drawing.GS1CompositeSymbol)
                        {
                            LanbeVo.Designer.Drawing.GS1CompositeSymbol symbol = oDrawSymbol as LanbeVo.Designer.Drawing.GS1CompositeSymbol;

                            int gs1SymbolMagnification = oBarcode.Magnification;
                            int gs1SymbolHeight = oBarcode.BarHeight;

                            if (symbol.GetSymbolDrawingResult(gs1SymbolMagnification, gs1SymbolHeight) != 0)
                            {
                                ShowError("Err07010105", oBarcode.Name);
                                return false;
                            }
                        }
                    }
				}
				return true;
			} finally {
				// sData is stored even on failure, so the caller sees whatever data was built up
				// to that point.
				oData[0] = sData;
			}
		}
	}
}
