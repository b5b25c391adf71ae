/*
 * Turns label design objects into printer command records and writes each record as one line into
 * a memory-mapped stream. WriteDesignObjectRecord gets the record's field list from
 * CreateDesignObjectRecord, picks the head, tail or body layout, runs the variable-label
 * optimisation on a clone of that layout and caches its design settings per record.
 * SetDesignObjectData walks a list of design objects, sends each to a per-type builder such as
 * GetTextData or GetBarcodeData, marks unprintable items with "@NOT_PRINT_ITEM@" and stores each
 * object's fields as one joined string. The builders share m_oStringBuilder and read
 * m_bIsGenerateFixedDataCommands and m_bPreview to choose between pregenerating fixed data,
 * previewing and per-record printing.
 */
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Keyboard.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using LanbeVo.Designer.Drawing;
using System;
using System.Collections.Generic;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;

/// <summary>
/// プリンタへの命令を作成するプロシージャを提供します。
/// </summary>
namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// プリンタへの命令を作成するプロシージャです。
    /// </summary>
    public partial class CreatePrinterCommandProc
    {
        #region メソッド

        /// <summary>
        /// Returns false only when CreateDesignObjectRecord fails, and then writes nothing.
        /// Otherwise exactly one line is appended to the stream for this record.
        /// </summary>
        private bool WriteDesignObjectRecord(ref MemoryMappedFile oMappedFile, ref MemoryMappedViewStream oMappedStream, int nLayoutType, MLFile oMLFile, string[] sVariableData, RecordHead oRecordHead)
        {
            List<string> sDesignObjectData;
            bool bIsVariableLabel = false;
            bool bPrintVariableLabel = false;
            {
                // Each link in the chain is checked for null, so a file without sheet settings
                // counts as a normal label. Both flags are set together here, so this method
                // always passes them equal, although the callees accept them separately.
                if (oMLFile != null && oMLFile.DesignSettings != null && oMLFile.DesignSettings.SheetSettings != null && oMLFile.DesignSettings.SheetSettings.IsVariableLabel)
                {
                    bIsVariableLabel = true;
                    bPrintVariableLabel = true;
                }

                // sDesignObjectData comes back through an out parameter, and the same list is
                // later optimised, stored in the record head and serialised.
                if (!CreateDesignObjectRecord(nLayoutType, oMLFile, sVariableData, oRecordHead, true, bIsVariableLabel, bPrintVariableLabel, out sDesignObjectData))
                {
                    return false;
                }

                // Head layout takes priority over tail layout. For example, HeadLayout 2 with
                // TailLayout 3 gives type 1, HeadLayout 0 with TailLayout 1 gives type 2, and a
                // null record head or both values at 0 or below gives type 0.
                int nRecordType = 0;
                if (oRecordHead != null)
                {
                    if (oRecordHead.HeadLayout > 0)
                    {
                        nRecordType = 1;
                    }
                    else if (oRecordHead.TailLayout > 0)
                    {
                        nRecordType = 2;
                    }
                }
                // OptimizeVariableLabel is applied to this cloned object, and its DesignSettings
                // are what get read and cached below, rather than the object GetLayoutFile
                // returned.
                MLFile oRecordMLFile = GetLayoutFile(nRecordType).Clone() as MLFile;

                OptimizeVariableLabel(oRecordMLFile.DesignSettings, false, sDesignObjectData.ToArray(), oRecordHead, null);
                if (bIsVariableLabel)
                {
                    // The sheet height is read after OptimizeVariableLabel has run, so the record
                    // head receives the height as left by the optimisation.
                    oRecordHead.VariableSheetHeight = oRecordMLFile.DesignSettings.SheetSettings.SheetHeight;
                    oRecordHead.SetField(sDesignObjectData);

                    // The key pairs the record number with the layout type, so record 5 printed
                    // with a head layout is stored as "5_1".
                    string sKey = oRecordHead.RecordNum.ToString() + "_" + nRecordType.ToString();
                    // Only the first settings stored under a key are kept, so a repeated record
                    // number and type never overwrites them. If the dictionary is null, nothing is
                    // cached.
                    if (this.m_oVariableDesignSettingsDictionary != null && !this.m_oVariableDesignSettingsDictionary.ContainsKey(sKey))
                    {
                        this.m_oVariableDesignSettingsDictionary.Add(sKey, oRecordMLFile.DesignSettings);
                    }
                }

                // The whole field list is flattened into a single text line, with ',' as the
                // separator and '"' as the quote character.
                string sRecord = LibString.MakeSeparatorText(sDesignObjectData, ',', '"', true, true);

                // The file and stream are passed by ref, so the controller can hand back different
                // instances and later writes through these variables use them.
                MemoryMappedStreamController.WriteLine(ref oMappedFile, ref oMappedStream, sRecord);
            }

            return true;
        }

        /// <summary>
        /// Fills sDesignObjectData from nStartIndex onward, one slot per design object, each slot
        /// holding that object's fields joined into one separated string. Returns false as soon as
        /// any builder, the printability check or the check-table version test fails, leaving the
        /// later slots unwritten.
        /// </summary>
        private bool SetDesignObjectData(int nLayoutType, ArrayOfDesignObject oObjects, string[] sVariableData, RecordHead oRecordHead, int nStartIndex, bool bEnableAIFormatError, List<string> sDesignObjectData, bool bIsVariableLabel, bool bPrintVariableLabel)
        {
            try
            {
                bool _ = this.m_oLayoutFile.InputSettings.PrintOperationSettings.OtherSettings.IsDetectBadBitmap;
            }
            catch { }

            // Objects are written to consecutive slots starting at nStartIndex. With nStartIndex 3
            // and three objects, they land in slots 3, 4 and 5. The list indexer needs those slots
            // to exist already, or it throws ArgumentOutOfRangeException.
            int nIndex = nStartIndex;
            foreach (DesignObject oDesignObject in oObjects)
            {
                string[] sData;
                switch (oDesignObject.ObjectType)
                {
                    case EnumObjectType.Text:
                        Text oText = oDesignObject as Text;
                        if (!GetTextData(nLayoutType, oText, sVariableData, bIsVariableLabel, bPrintVariableLabel, out sData)) { return false; }
                        break;
                    case EnumObjectType.Barcode:
                        Barcode oBarcode = oDesignObject as Barcode;
                        if (!GetBarcodeData(nLayoutType, oBarcode, sVariableData, bIsVariableLabel, out sData)) { return false; }
                        break;
                    case EnumObjectType.TwoDimensionCode:
                        TwoDimensionCode oTwoDimensionCode = oDesignObject as TwoDimensionCode;
                        if (!GetTwoDimensionCodeData(nLayoutType, oTwoDimensionCode, sVariableData, bIsVariableLabel, out sData)) { return false; }
                        break;
                    case EnumObjectType.CompositeSymbol:
                        CompositeSymbol oCompositeSymbol = oDesignObject as CompositeSymbol;
                        if (!GetCompositeSymbolData(nLayoutType, oCompositeSymbol, sVariableData, bIsVariableLabel, out sData)) { return false; }
                        break;
                    case EnumObjectType.Graphic:
                        Graphic oGraphic = oDesignObject as Graphic;
                        if (!GetGraphicData(nLayoutType, oGraphic, sVariableData, bIsVariableLabel, out sData)) { return false; }
                        break;
                    case EnumObjectType.Line:
                        Line oLine = oDesignObject as Line;
                        if (!GetLineData(nLayoutType, oLine, sVariableData, bIsVariableLabel, out sData)) { return false; }
                        break;
                    case EnumObjectType.Rectangle:
                        Rectangle oRectangle = oDesignObject as Rectangle;
                        if (!GetRectangleData(nLayoutType, oRectangle, sVariableData, bIsVariableLabel, out sData)) { return false; }
                        break;
                    case EnumObjectType.Triangle:
                        Triangle oTriangle = oDesignObject as Triangle;
                        if (!GetTriangleData(nLayoutType, oTriangle, sVariableData, bIsVariableLabel, out sData)) { return false; }
                        break;
                    case EnumObjectType.Circle:
                        Circle oCircle = oDesignObject as Circle;
                        if (!GetCircleData(nLayoutType, oCircle, sVariableData, bIsVariableLabel, out sData)) { return false; }
                        break;
                    case EnumObjectType.AutoShape:
                        AutoShape oAutoShape = oDesignObject as AutoShape;
                        if (!GetAutoShapeData(nLayoutType, oAutoShape, sVariableData, bIsVariableLabel, out sData)) { return false; }
                        break;
                    case EnumObjectType.Table:
                        Table oTable = oDesignObject as Table;
                        if (!GetTableData(nLayoutType, oTable, sVariableData, bIsVariableLabel, out sData)) { return false; }
                        break;
                    case EnumObjectType.Reverse:
                        Reverse oReverse = oDesignObject as Reverse;
                        if (!GetReverseData(nLayoutType, oReverse, sVariableData, bIsVariableLabel, out sData)) { return false; }
                        break;
                    case EnumObjectType.RedArea:
                        RedArea oRedArea = oDesignObject as RedArea;
                        if (!GetRedAreaData(nLayoutType, oRedArea, sVariableData, bIsVariableLabel, out sData)) { return false; }
                        break;
                    case EnumObjectType.Command:
                        Command oCommand = oDesignObject as Command;
                        if (!GetCommandData(nLayoutType, oCommand, sVariableData, bIsVariableLabel, out sData)) { return false; }
                        break;
                    case EnumObjectType.Rfid:
                        Rfid oRfid = oDesignObject as Rfid;
                        if (!GetRfidData(nLayoutType, oRfid, sVariableData, bEnableAIFormatError, bIsVariableLabel, out sData)) { return false; }
                        break;
                    default:
                        // An unrecognised object type yields one null field. Null differs from the
                        // marker, so the printability check below still runs for it.
                        sData = new string[1];
                        break;
                }

                // When pregenerating fixed data, no per-record printability test is made, and the
                // builders' own markers decide the result.
                if (!this.m_bIsGenerateFixedDataCommands)
                {
                    // Items already marked by their builder are not tested again.
                    if (sData[0] != "@NOT_PRINT_ITEM@")
                    {
                        try
                        {
                            bool bPrintable = true;

                            // A false return aborts the whole record. A true return with
                            // bPrintable false only turns this one object into a non-printed item.
                            if (!PrintableObject(nLayoutType, sVariableData, oDesignObject, out bPrintable))
                            {
                                return false;
                            }

                            if (!bPrintable)
                            {
                                sData[0] = "@NOT_PRINT_ITEM@";
                            }
                        }
                        catch (ApplicationException nAppExp)
                        {
                            // Only an ApplicationException whose message mentions the check-table
                            // version is turned into an error message and a false return. Any
                            // other ApplicationException is thrown on to the caller.
                            if (!string.IsNullOrEmpty(nAppExp.Message) && nAppExp.Message.IndexOf("Invalid CheckTableFile Version") >= 0)
                            {
                                ShowError(LibMessageId.ID.Cmp00000066);
                                return false;
                            }
                            else
                            {
                                throw nAppExp;
                            }
                        }
                    }
                }

                // SetEmptyDataToNotPrint gets the array by ref and may change the first field, so
                // the flag below is read only after it has run.
                SetEmptyDataToNotPrint(oDesignObject, ref sData);

                // The per-object IsPrintForVariableLabel flag follows the final value of the first
                // field and is set again on every call, so it reflects only the last record built.
                if (sData[0] == "@NOT_PRINT_ITEM@")
                {
                    oDesignObject.IsPrintForVariableLabel = false;
                }
                else
                {
                    oDesignObject.IsPrintForVariableLabel = true;
                }

                // The object's field array is joined with the same separator and quote rules as
                // the full record, giving nested quoted text.
                sDesignObjectData[nIndex] = LibString.MakeSeparatorText(sData, ',', '"', true, true);

                nIndex++;
            }

            return true;
        }

        #region テキスト命令作成

        /// <summary>
        /// Builds the fields of a text object. The text goes through fixed or variable lookup, AI
        /// or RFID conversion, prefix and suffix, printer-font line-feed handling, start and stop
        /// characters, check digit and final validation. The finally block writes oData[0] on every
        /// exit, including failures and exceptions, so the caller always sees the text reached so
        /// far.
        /// </summary>
        private bool GetTextData(int nLayoutType, Text oText, string[] sVariableData, bool bIsVariableLabel, bool bPrintVariableLabel, out string[] oData)
        {
            // Slots 1 to 3 stay null when fixed-data commands are being generated, because colours
            // are resolved only in the per-record pass.
            oData = new string[4];
            /*
                [0]:データ
                [1]:文字色
                [2]:文字背景色
                [3]:罫線色
            */
            string sData = string.Empty;
            string sColor;
            string s文字背景色;
            string s罫線色;
            int nVariableLength = 0;
            bool bCounter = false;

            try
            {
                // Each colour is resolved separately, and a failure on any of the three aborts
                // before any colour is stored in oData.
                if (!m_bIsGenerateFixedDataCommands)
                {
                    if (!GetDesignColorVariableData(nLayoutType, sVariableData, oText.Name, oText.ForeGroundColor, out sColor))
                    {
                        return false;
                    }
                    if (!GetDesignColorVariableData(nLayoutType, sVariableData, oText.Name, oText.BackGroundColor, out s文字背景色))
                    {
                        return false;
                    }
                    if (!GetDesignColorVariableData(nLayoutType, sVariableData, oText.Name, oText.LineColor, out s罫線色))
                    {
                        return false;
                    }

                    oData[1] = sColor;
                    oData[2] = s文字背景色;
                    oData[3] = s罫線色;
                }

                if (!IsAvailableFontWidthDataTag(oText))
                {
                    return false;
                }

                // Fixed text is taken from PasteText as it is. For bitmap fonts with an area
                // definition, trailing whitespace is removed so it does not take up space in the
                // area.
                if (oText.DataType == EnumDataType.Fixed)
                {
                    sData = oText.PasteText;
                    if (oText.FontType == EnumFontType.Bitmap && oText.HasAreaDefinition)
                    {
                        sData = sData.TrimEnd();
                    }
                    // The skip flag is cleared on every call and set only in the pregeneration
                    // pass. The early return then bypasses font, start and stop, and check-digit
                    // handling, but the finally block still stores the text.
                    oText.IsSkipPregenerateObject = false;
                    if (m_bIsGenerateFixedDataCommands && bIsVariableLabel && !string.IsNullOrEmpty(oText.UnderlyingObject))
                    {
                        oText.IsSkipPregenerateObject = true;
                        return true;
                    }
                }
                else
                {
                    // Variable text cannot be known while fixed commands are pregenerated, so the
                    // marker is returned and the finally block stores it.
                    if (this.m_bIsGenerateFixedDataCommands)
                    {
                        sData = "@NOT_PRINT_ITEM@";
                        return true;
                    }
                    else
                    {
                        VariableItem oItem;
                        // A failed lookup shows a different message for global variable references
                        // than for other references, and the object is never built.
                        if (!GetVariableData(nLayoutType, sVariableData, oText.VariableReference, oText.VariableNumber, false, true, out oItem, out sData))
                        {
                            if (oText.VariableReference == EnumVariableReference.Global)
                            {
                                ShowError(LibMessageId.ID.Cmp00000321); //グローバル変数Noを確認してください。
                            }
                            else
                            {
                                ShowError(LibMessageId.ID.Cmp00000320);
                            }
                            return false;
                        }

                        if (!IsAvailableVariableAsDataTag(oText, oItem))
                        {
                            return false;
                        }
                        // A printer-side sequence counter is remembered for the preview
                        // mirror-rotation test near the end.
                        if (oItem.Type == EnumVariableType.Sequence && (oItem.SequenceSettings.SequenceType == EnumSequenceType.Printer))
                        {
                            bCounter = true;
                        }
                        // The variable's declared length is kept only on this path, so for fixed
                        // text nVariableLength stays 0 and the preview length cut below never
                        // applies.
                        nVariableLength = oItem.Length;

                        // The abort-on-AI-error setting is honoured only when the layout file is
                        // at least the checked version. For older files, a conversion failure
                        // always continues with a warning.
                        bool bVersionOrNewer = false;
                        if (m_oLayoutFile != null)
                            bVersionOrNewer = m_oLayoutFile.IsFileVersionAtLeast(9, TELRIVIA.MLV5.Common.App.EnumMLFileFormat.MLV6, true);

                        // For an AI symbol variable, the raw value is replaced by its converted
                        // text form. On failure, the result is either an error and abort, or an
                        // empty string plus a warning, depending on the version and setting above.
                        if (oItem.Type == EnumVariableType.Symbol && oItem.SymbolSettings.SymbolType == EnumSymbolType.AI)
                        {
                            string sAIEditString;
                            string sMessage;
                            if (!oItem.GetAIEdit().MakeTextString(this.m_oMLEncoding, sData, out sAIEditString, out sMessage))
                            {
                                //中断
                                if (bVersionOrNewer && this.m_oPrintOperationSettings.ErrorSettings.IsAIDataConvert)
                                {
                                    ShowError(LibMessageId.ID.Err07010102, new object[] { oItem.Name });
                                    return false;
                                }

                                //継続
                                sAIEditString = string.Empty;
                                ShowError(LibMessageId.ID.Wrn07010102, new object[] { oItem.Name });
                            }
                            sData = sAIEditString;
                        }

                        // An RFID variable goes through the same abort-or-continue rule using the
                        // RFID text conversion. The hex and data-type outputs are not used by this
                        // method.
                        if (oItem.Type == EnumVariableType.RFID)
                        {
                            string sAIEditString;
                            string sAIHex;
                            int nAIDataType;
                            if (!oItem.GetAIEdit().MakeTextStringRFID(this.m_oMLEncoding, sData, out sAIEditString, out sAIHex, out nAIDataType))
                            {
                                //中断
                                if (bVersionOrNewer && this.m_oPrintOperationSettings.ErrorSettings.IsAIDataConvert)
                                {
                                    ShowError(LibMessageId.ID.Err07010102, new object[] { oItem.Name });
                                    return false;
                                }

                                //継続
                                sAIEditString = string.Empty;
                                ShowError(LibMessageId.ID.Wrn07010102, new object[] { oItem.Name });
                            }
                            sData = sAIEditString;
                        }

                        // As with fixed text, bitmap fonts with an area definition lose trailing
                        // whitespace. This happens before the prefix and suffix are added, so
                        // spaces inside the suffix are kept.
                        if (oText.FontType == EnumFontType.Bitmap)
                        {
                            if (oText.HasAreaDefinition)
                            {
                                sData = sData.TrimEnd();
                            }
                        }

                        // m_oStringBuilder is a shared field reused by every builder, so its
                        // length must be reset before each use or text from an earlier object
                        // would carry over.
                        this.m_oStringBuilder.Length = 0;
                        this.m_oStringBuilder.Append(oText.VariablePrefix);
                        this.m_oStringBuilder.Append(sData);
                        this.m_oStringBuilder.Append(oText.VariableSuffix);
                        sData = this.m_oStringBuilder.ToString();
                        // In variable-label mode, trailing whitespace is removed after the suffix
                        // has been added, so even a suffix ending in spaces is trimmed.
                        if (bIsVariableLabel && !string.IsNullOrEmpty(sData))
                        {
                            sData = sData.TrimEnd();
                        }
                    }
                }

                // bCanPackLineBreak is set only for printer fonts without line feed that use
                // uniform pitch. It later enables the preview length cut.
                bool bCanPackLineBreak = false;
                if (oText.FontType == EnumFontType.Printer)
                {
                    // The printer font is found by matching its model string to the text's font
                    // name. If no font matches, the object cannot be built and an error is shown.
                    Printer.Font oFont = (from item in this.m_oPrinter.PrinterInfo.Fonts
                                          where item.FontBasic.Model == oText.FontName.ToString()
                                          select item).FirstOrDefault();
                    if (oFont == null)
                    {
                        ShowError(LibMessageId.ID.Err07020101, new object[] { oText.Name });
                        return false;
                    }

                    PrinterFontSettings oPrinterFontSettings = oText.FontTypeSettings as PrinterFontSettings;

                    //改行あり
                    if (oText.IsLineFeed())
                    {
                        //プレビュー時でない場合
                        if (!this.m_bPreview)
                        {
                            // In print mode, the text before any line-feed conversion is saved for
                            // variable-label optimisation. It is cleared first so a value from an
                            // earlier record never remains.
                            oText.VariableLabelPrinterFontOptimizeData = string.Empty;
                            if (bPrintVariableLabel)
                            {
                                oText.VariableLabelPrinterFontOptimizeData = sData.Clone() as string;
                            }

                            //明示的に指定した改行マークを改行モードにする
                            if (!string.IsNullOrEmpty(oPrinterFontSettings.LineFeedString))
                            {
                                // The user's line-feed marker is turned into "\r" before "\r\n" is
                                // folded to "\r". With marker "|", the text "A|B\r\nC" becomes
                                // "A\rB\rC". In preview, all of this conversion is skipped.
                                sData = sData.Replace(oPrinterFontSettings.LineFeedString, "\r");
                            }

                            //改行モードのレイアウトファイルの改行マークを改行モードにする
                            sData = sData.Replace("\r\n", "\r");

							// The branches are exclusive. If a proportional outline or scalable
							// font is chosen but LineFeedCharLength is 0, the character-count
							// branch below is not tried, and the text keeps only the "\r"
							// conversion.
							if (oFont.IsOutlineFont && oFont.Attribute.Proportional && oPrinterFontSettings.IsProportional) //アウトラインフォント かつ 指定フォントに対してもプロポーショナル選択中
							{
								// For proportional fonts, breaks are packed and trailing
								// whitespace is removed, then line breaks are re-inserted by
								// measured length using the font width, pitch and outline width.
								if (oPrinterFontSettings.LineFeedCharLength > 0)
								{
									//RGLパック
									sData = this.m_oMLEdit.PackNewLine(sData, false);
									//後ろの改行削除
									sData = sData.TrimEnd();
									// 改行数の指定に合わせる
									sData = this.m_oMLEdit.InsertNewlineLength(sData, oPrinterFontSettings.LineFeedCharLength, oPrinterFontSettings.FontWidth,
										oPrinterFontSettings.FixedPitch, oPrinterFontSettings.FontOutlineWidth, oFont);

								}
							}
							else if (oFont.FontBasic.Type == EnumFontTypes.SCALABLE && oPrinterFontSettings.IsProportional)//プロポーショナル選択中かつ 文字数指定なら
                            { 
                                // Same repacking as the outline case, for scalable proportional
                                // fonts.
                                if (oPrinterFontSettings.LineFeedCharLength > 0)
                                {
                                    //RGLパック
                                    sData = this.m_oMLEdit.PackNewLine(sData, false);
                                    //後ろの改行削除
                                    sData = sData.TrimEnd();
									// 改行数の指定に合わせる
									sData = this.m_oMLEdit.InsertNewlineLength(sData, oPrinterFontSettings.LineFeedCharLength, oPrinterFontSettings.FontWidth,
										oPrinterFontSettings.FixedPitch, oPrinterFontSettings.FontOutlineWidth, oFont);
								}
							}
                            else if (oPrinterFontSettings.LineFeedCharNumber >= 1)//文字数指定
							{
                                //後ろの改行削除
                                sData = sData.TrimEnd();
                                // For fixed-width wrapping, a break is inserted every
                                // LineFeedCharNumber characters after trailing whitespace is
                                // removed.
                                sData = this.m_oMLEdit.InsertNewline(sData, oPrinterFontSettings.LineFeedCharNumber, true);
                            }
                        }
                    }
                    //改行なし
                    else
                    {
                        //改行モードをRGLにする
                        sData = this.m_oMLEdit.PackNewLine(sData, false);

                        // Without line feed, breaks are packed first. Only uniform-pitch fonts
                        // then have spaces removed from both ends.
                        if (oPrinterFontSettings.CharPitchType == EnumCharPitchType.Uniform)
                        {
                            //一定ピッチの場合、前後の半角SPを削除する。
                            bCanPackLineBreak = true;
                            sData = sData.Trim();
                        }
                    }
                }

                //開始文字、終了指定あり
                if (oText.CanStartStop())
                {
                    // Start and stop characters wrap the text after line-feed handling, so they
                    // are never split onto separate lines. A null or empty start or stop character
                    // is simply left out.
                    this.m_oStringBuilder.Length = 0;
                    if (!string.IsNullOrEmpty(oText.StartChar))
                    {
                        this.m_oStringBuilder.Append(oText.StartChar);
                    }
                    this.m_oStringBuilder.Append(sData);
                    if (!string.IsNullOrEmpty(oText.StopChar))
                    {
                        this.m_oStringBuilder.Append(oText.StopChar);
                    }
                    sData = this.m_oStringBuilder.ToString();
                }

                //CD有効
                if (!IsAvailableCdWithDataTag(oText))
                {
                    return false;
                }
                // The check digit is computed over the text including start and stop characters,
                // and AddCheckDigit changes sData in place.
                if (oText.CdAutomaticSettings != null && oText.CheckDigitType != EnumCheckDigitType.None)
                {
                    if (!AddCheckDigit(oText.CheckDigitType, oText.CdAutomaticSettings, ref sData))
                    {
                        if (m_oPrintOperationSettings.ErrorSettings.IsCheckDigit)
                        {
                            ShowError(LibMessageId.ID.Err07020102, new object[] { oText.Name });
                            return false;
                        }
                        else
                        {
                            ShowError(LibMessageId.ID.Wrn07020102, new object[] { oText.Name });
                            // When check-digit errors are set to continue, the method returns
                            // success right away. The text as AddCheckDigit left it is still
                            // stored by the finally block, and the later steps, including the
                            // non-breaking-space replacement and final validation, are not run.
                            return true;
                        }
                    }
                }

                // Non-breaking spaces are turned into ordinary spaces only for printer fonts.
                if (oText.FontType == EnumFontType.Printer && !string.IsNullOrEmpty(sData) && sData.Contains("\u00A0"))
                {
                    sData = sData.Replace("\u00A0", " ");
                }

                // In preview, uniform-pitch text is cut to the variable length plus the extra
                // length of start, stop and check-digit characters. For example, a length of 10
                // plus 2 extra characters gives 12.
                if (m_bPreview && bCanPackLineBreak && nVariableLength > 0)
                {
                    sData = this.m_oMLEdit.GetLengthString(sData, nVariableLength + oText.GetCdStartStopLength(this.m_oMLEncoding.Encoding));
                }

                //プレビュー時、プリンタ計数カウンタがミラー回転なら印字しない。
                if (m_bPreview && bCounter && (oText.FontType == EnumFontType.Printer) && this.m_oPrinter.PrinterInfo.CanCounter(oText.FontName) && GetLayoutFile(nLayoutType).DesignSettings.PrintDetailSettings.IsMillarRotation)
                {
                    // In preview, a printer counter on a font that supports counting is hidden
                    // when the layout has IsMillarRotation set.
                    sData = "@NOT_PRINT_ITEM@";
                }

                // The final tag validation runs on the fully assembled text, including the marker
                // if one was set above.
                if (!IsValidDataAsDataTag(oText, sData))
                {
                    return false;
                }
            }
            finally
            {
                // Trailing line breaks are removed as the last step on every exit path, so even a
                // partly built or marked text ends without them.
                sData = oText.TrimEndLineBreak(sData);
                oData[0] = sData;
            }
            return true;
        }

        #endregion

        #region シンボル命令作成

        /// <summary>
        /// Builds the single data field of a barcode. The data goes through fixed or variable
        /// lookup, GS1 AI or RFID conversion, trailing-space removal, start and stop characters,
        /// check digit and, for newer layout files, a symbol drawing check. The finally block
        /// stores sData in oData[0] on every exit, including failures.
        /// </summary>
        private bool GetBarcodeData(int nLayoutType, Barcode oBarcode, string[] sVariableData, bool bIsVariableLabel, out string[] oData)
        {
            oData = new string[1];
            string sData = string.Empty;
            try
            {
                // The printer must support the barcode type, and the first matching symbol
                // definition decides whether the data length is variable and which characters are
                // allowed.
                Symbol oSymbol = (from item in this.m_oPrinter.PrinterInfo.Symbols
                                  where item.SymbolBasic.Type == oBarcode.BarcodeType
                                  select item).FirstOrDefault();
                if (oSymbol == null)
                {
                    ShowError(LibMessageId.ID.Err07030101, new object[] { oBarcode.Name });
                    return false;
                }

                // oItem stays null for fixed data, which the binary trailing-byte test below
                // relies on.
                VariableItem oItem = null;

                bool bVersionOrNewer = false;
                if (this.m_oLayoutFile != null)
					bVersionOrNewer = this.m_oLayoutFile.IsFileVersionAtLeast(9, TELRIVIA.MLV5.Common.App.EnumMLFileFormat.MLV6, true);

				// Fixed barcode data uses the same skip-pregenerate rule as fixed text.
				if (oBarcode.DataType == EnumDataType.Fixed)
                {
                    sData = oBarcode.PasteData;
                    oBarcode.IsSkipPregenerateObject = false;
                    if (m_bIsGenerateFixedDataCommands && bIsVariableLabel && !string.IsNullOrEmpty(oBarcode.UnderlyingObject))
                    {
                        oBarcode.IsSkipPregenerateObject = true;
                        return true;
                    }
                }
                else
                {

                    // During fixed-command pregeneration, variable barcode data becomes the
                    // not-printed marker.
                    if (this.m_bIsGenerateFixedDataCommands)
                    {
                        sData = "@NOT_PRINT_ITEM@";
                        return true;
                    }
                    else
                    {
                        // The fourth argument is true here but false in GetTextData. Lookup
                        // failure is reported in the same way as for text.
                        if (!GetVariableData(nLayoutType, sVariableData, oBarcode.VariableReference, oBarcode.VariableNumber, true, true, out oItem, out sData))
                        {
                            if (oBarcode.VariableReference == EnumVariableReference.Global)
                            {
                                ShowError(LibMessageId.ID.Cmp00000321); //グローバル変数Noを確認してください。
                            }
                            else
                            {
                                ShowError(LibMessageId.ID.Cmp00000320);
                            }
                            return false;
                        }

                        // Only AI symbol and RFID variables are converted. Other variable types go
                        // straight to the prefix and suffix step.
                        bool bIsAi = (oItem.Type == EnumVariableType.Symbol && oItem.SymbolSettings.SymbolType == EnumSymbolType.AI);
                        bool bIsRfid = (oItem.Type == EnumVariableType.RFID);
                        if (bIsAi || bIsRfid)
                        {
                            bool bIs拡張GS1データバー = false;
                            bool bIsGS1データバー = false;
                            bool bIsGS1_128 = false;

                            // The barcode type is sorted into the expanded DataBar family, the
                            // other DataBar types, or GS1-128, and each conversion call receives
                            // these flags. Any other type leaves all three false.
                            if (oBarcode.BarcodeType == EnumSymbolTypes.Gs1DataBar_Expanded || oBarcode.BarcodeType == EnumSymbolTypes.Gs1DataBar_ExpandedStacked ||
                                oBarcode.BarcodeType == EnumSymbolTypes.Gs1DataBar_ExpandedComposite || oBarcode.BarcodeType == EnumSymbolTypes.Gs1DataBar_ExpandedStackedComposite)
                            {
                                bIs拡張GS1データバー = true;
                            }
                            else if (oBarcode.BarcodeType == EnumSymbolTypes.Gs1DataBar_Omnidirectional || oBarcode.BarcodeType == EnumSymbolTypes.Gs1DataBar_Truncated ||
                                     oBarcode.BarcodeType == EnumSymbolTypes.Gs1DataBar_StackedOmnidirectional || oBarcode.BarcodeType == EnumSymbolTypes.Gs1DataBar_Stacked ||
                                     oBarcode.BarcodeType == EnumSymbolTypes.Gs1DataBar_Limited)
                            {
                                bIsGS1データバー = true;
                            }
                            else if (oBarcode.BarcodeType == EnumSymbolTypes.Gs1_128)
                            {
                                bIsGS1_128 = true;
                            }

                            string sAIEditString = string.Empty;
                            string sMessage;

							AIEdit oIAAiEdit = oItem.GetAIEdit();

							if (bIsAi)
                            {

                                // AI conversion failure follows the same abort-or-continue rule as
                                // text. Continuing gives an empty string with a warning.
                                if (!oIAAiEdit.MakeBarcodeString(this.m_oMLEncoding, sData, bIs拡張GS1データバー, bIsGS1データバー, false, false, bIsGS1_128, out sAIEditString, out sMessage))
                                {
                                    //継続、中断（強制）を検出
                                    if (bVersionOrNewer && this.m_oPrintOperationSettings.ErrorSettings.IsAIDataConvert)
                                    {
                                        // 中断;
                                        ShowError(LibMessageId.ID.Err07010102, new object[] { oItem.Name });
                                        return false;
                                    }
                                    else
                                    {
                                        //継続
                                        sAIEditString = string.Empty;
                                        ShowError(LibMessageId.ID.Wrn07010102, new object[] { oItem.Name });
                                    }
                                }

                            }
                            else if (bIsRfid)
                            {
                                int nAIDataType;
                                // The RFID conversion receives no GS1-128 flag, and its data-type
                                // output is not used here.
                                if (!oIAAiEdit.MakeBarcodeStringRFID(this.m_oMLEncoding, sData, bIs拡張GS1データバー, bIsGS1データバー, false, false, out sAIEditString, out sMessage, out nAIDataType))
                                {
                                    //継続、中断（強制）を検出
                                    if (bVersionOrNewer && this.m_oPrintOperationSettings.ErrorSettings.IsAIDataConvert)
                                    {
                                        // 中断;
                                        ShowError(LibMessageId.ID.Err07010102, new object[] { oItem.Name });
                                        return false;
                                    }
                                    else
                                    {
                                        //継続
                                        sAIEditString = string.Empty;
                                        ShowError(LibMessageId.ID.Wrn07010102, new object[] { oItem.Name });
                                    }
                                }
                            }


                            // When neither conversion ran, sAIEditString stays empty, but this
                            // point is reached only when one of them did.
                            sData = sAIEditString;

                        }

                        this.m_oStringBuilder.Length = 0;
                        this.m_oStringBuilder.Append(oBarcode.VariablePrefix);
                        this.m_oStringBuilder.Append(sData);
                        this.m_oStringBuilder.Append(oBarcode.VariableSuffix);
                        sData = this.m_oStringBuilder.ToString();

                    }
                }

                //可変長の場合に後部スペースを削除する
                if (oSymbol.VariableLength && oBarcode.IsRemoveTrailingSpaces)
                {
                    bool bIsBinaryLastRemoveByte = false;
                    if (oBarcode.DataType == EnumDataType.Variable && oItem != null && oItem.IsBinaryData &&
                        !string.IsNullOrEmpty(sData) && sData[sData.Length - 1] == '\u0005')
                    {
                        bIsBinaryLastRemoveByte = true;
                        sData = sData.Remove(sData.Length - 1);
                    }

                    sData = sData.TrimEnd();

                    if (bIsBinaryLastRemoveByte)
                    {
                        this.m_oStringBuilder.Clear();
                        this.m_oStringBuilder.Append(sData);
                        this.m_oStringBuilder.Append('\u0005');
                        sData = this.m_oStringBuilder.ToString();
                    }
                }

                //開始文字、終了文字があるかどうか
                if (oBarcode.CanStartStop())
                {
                    //開始文字
                    this.m_oStringBuilder.Length = 0;
                    // Start and stop characters wrap the data after trailing spaces are removed,
                    // so padding before a stop character is gone.
                    if (!string.IsNullOrEmpty(oBarcode.StartChar))
                    {
                        this.m_oStringBuilder.Append(oBarcode.StartChar);
                    }

                    //開始と終了でサンドイッチ
                    this.m_oStringBuilder.Append(sData);

                    //終了文字
                    if (!string.IsNullOrEmpty(oBarcode.StopChar))
                    {
                        this.m_oStringBuilder.Append(oBarcode.StopChar);
                    }
                    //返却用の変数に戻す
                    sData = this.m_oStringBuilder.ToString();
                }

                //CD有効
                if (oBarcode.CdAutomaticSettings != null && oBarcode.CheckDigitType != EnumCheckDigitType.None)
                {
                    // The check digit is added after start and stop characters. On failure, either
                    // the build aborts or it returns success with a warning, skipping the drawing
                    // check.
                    if (!AddCheckDigit(oBarcode.CheckDigitType, oBarcode.CdAutomaticSettings, ref sData))
                    {
                        if (this.m_oPrintOperationSettings.ErrorSettings.IsCheckDigit)
                        {
                            // 中断;
                            ShowError(LibMessageId.ID.Err07030102, new object[] { oBarcode.Name });
                            return false;
                        }
                        else
                        {
                            //継続
                            ShowError(LibMessageId.ID.Wrn07030102, new object[] { oBarcode.Name });
                            return true;
                        }
                    }

                }

                // The drawing check runs only for layout files at or above the checked version
                // with symbol-drawing errors turned on, and only in the per-record pass.
                if (bVersionOrNewer && m_oPrintOperationSettings.ErrorSettings.IsSymbolDrawing)
                {
                    if (!m_bIsGenerateFixedDataCommands)
                    {
                        bool bPrintable = false;
                        try
                        {
                            // Only the out value is used here. If PrintableObject throws,
                            // bPrintable stays false and the drawing check is skipped for this
                            // barcode.
                            PrintableObject(nLayoutType, sVariableData, oBarcode, out bPrintable);

                        }
                        catch { }

                        if (bPrintable)
                        {
                            // The printer's code page is used when available, with
                            // Encoding.Default as the fallback whenever the printer, its basic
                            // info or its code page is null.
                            Encoding encoding = (this.m_oPrinter == null || this.m_oPrinter.BasicInfo == null || this.m_oPrinter.BasicInfo.Codepage == null) ?
                              Encoding.Default : Encoding.GetEncoding(this.m_oPrinter.BasicInfo.Codepage);

                            string CheckSymbolData = oBarcode.GetSymbolDrawingCheckSymbolData(DataTypes.Barcode, m_oPrinter, sData, encoding);

                            // When IsRemoveLastByte applies and the check data is 16 characters
                            // starting with "01", the first Substring keeps characters 0 to 14 and
                            // the second keeps 13 characters from index 2. The leading "01" and
                            // the last character are dropped, so 16 characters become 13.
                            if (LibUI.IsRemoveLastByte(oBarcode) && !string.IsNullOrEmpty(CheckSymbolData) && CheckSymbolData.Length == 16 && CheckSymbolData.StartsWith("01"))
                            {
                                CheckSymbolData = CheckSymbolData.Substring(0, 15);
                                CheckSymbolData = CheckSymbolData.Substring(2, 13);
                            }

                            try
                            {
                                // Any exception from encoding or validation, as well as the
                                // out-of-range throw below, is caught by the same handler and
                                // reported as a symbol drawing error.
                                byte[] bChkData = encoding.GetBytes(CheckSymbolData);
                                LibUI.ValidateSymbolData(bChkData, oBarcode.Name, oBarcode, encoding, false);

                                var bEnableChk = true;

                                // Only Code128 uses a specific character set for the range test.
                                // Other types, and Code128 without A, B or C, use Default.
                                EnumCode128Types enumCode128Types = EnumCode128Types.Default;
                                if (oBarcode.BarcodeType == EnumSymbolTypes.Code128)
                                {
                                    //検査キャラセット情報
                                    switch (oBarcode.CharSet)
                                    {
                                        case EnumCharSet.CodeA:
                                            enumCode128Types = EnumCode128Types.CodeA;
                                            break;
                                        case EnumCharSet.CodeB:
                                            enumCode128Types = EnumCode128Types.CodeB;
                                            break;
                                        case EnumCharSet.CodeC:
                                            enumCode128Types = EnumCode128Types.CodeC;
                                            break;
                                    }
                                }

                                // The range test works on bytes in the printer's encoding, not on
                                // the .NET string.
                                if (!oSymbol.InCharRange(bChkData, enumCode128Types))
                                {
                                    bEnableChk = false;
                                }

                                if (!bEnableChk)
                                {
                                    // The throw sends the range failure into the shared catch
                                    // below, so it is reported in the same way as a validation
                                    // exception.
                                    throw new InvalidOperationException("SymbolDrawingError_Barcode");    //文字範囲外 
                                }
                            }
                            catch
                            {
                                //中断（強制）
                                ShowError(LibMessageId.ID.Err07010105, new object[] { oBarcode.Name });
                                return false;
                            }


                            // The drawing test uses CheckSymbolData after any shortening above. A
                            // result that is neither a BarcodeSymbol nor a GS1CompositeSymbol
                            // passes without further checks.
                            var oSymbolInfo = oBarcode.GetSymbol(CheckSymbolData, m_oPrinter);

                            if (oSymbolInfo is BarcodeSymbol)
                            {
                                // Any non-zero drawing result aborts the build.
                                int nCheckCode = (oSymbolInfo as BarcodeSymbol).GetBarcodeDrawingResult();
                                if (nCheckCode != 0)
                                {
                                    //中断（強制）
                                    ShowError(LibMessageId.ID.Err07010105, new object[] { oBarcode.Name });
                                    return false;

                                }
                            }
                            else if (oSymbolInfo is GS1CompositeSymbol)
                            {
                                GS1CompositeSymbol oGS1CompositeSymbol = oSymbolInfo as GS1CompositeSymbol;

                                // Composite symbols are checked using the barcode's magnification
                                // and bar height, and any non-zero result aborts the build.
                                int nMagnification = oBarcode.Magnification;
                                int nBarHeight = oBarcode.BarHeight;

                                if (oGS1CompositeSymbol.GetSymbolDrawingResult(nMagnification, nBarHeight) != 0)
                                {
                                    //中断（強制）
                                    ShowError(LibMessageId.ID.Err07010105, new object[] { oBarcode.Name });
                                    return false;
                                }
                            }
                        }
					}
				}
            }
            finally
            {
                // The data is stored on every exit, so even after a failure the caller receives
                // the value built so far, or the marker in the pregeneration pass.
                oData[0] = sData;
            }
            return true;
        }

        #endregion
        #endregion メソッド
    }
}
