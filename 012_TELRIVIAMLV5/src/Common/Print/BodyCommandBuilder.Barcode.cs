/*
 * Turns one barcode design object into printer body command bytes and appends them to
 * m_oBodyCommand, throwing BodyCommandBuilderException when the printer does not list the symbol
 * type. When building from previous commands, a cached entry found in
 * DiversionSBPLDictionary_object for this barcode and data is reused in place of a fresh build.
 * Otherwise a command template is fetched by barcode type and sub key, and its bracketed
 * placeholders are filled from the barcode's properties, with the data bytes spliced in at
 * "[Data]". Either way the human-readable text is derived from the data and, when requested, drawn
 * as a separate text object through BuildTextObjectCommand.
 */
using System;
using System.Collections.Generic;
using Text = TELRIVIA.MLV5.Common.Design.Data.Text;
using GeneratedCommand = TELRIVIA.MLV5.Common.Design.Data.GeneratedCommand;
using ArrayOfGeneratedCommand = TELRIVIA.MLV5.Common.Design.Data.ArrayOfGeneratedCommand;
using System.Text;
using System.Linq;

namespace TELRIVIA.MLV5.Common.Print
{
    public partial class BodyCommandBuilder : CommandBuilder
    {
        /// <summary>
        /// バーコードオブジェクトの明細命令を構築する
        /// </summary>
        /// <param name="oBarcode">バーコードオブジェクトデータ</param>
        /// <param name="sDesignObjectData">バーコードオブジェクトに表示するデータ</param>
        /// <param name="oDesignSettings">その他設定</param>
        /// <exception cref="BodyCommandBuilderException"></exception>
        private void BuildBarcodeObjectCommand(Design.Data.Barcode oBarcode, string sDesignObjectData, Design.Data.DesignSettings oDesignSettings)
        {
            // The support check runs before anything is written, so an unsupported symbol leaves
            // m_oBodyCommand untouched.
            if (!m_oPrinter.PrinterInfo.SupportSymbols.Any(oElement => oElement.Type == oBarcode.BarcodeType))
            {
                throw new BodyCommandBuilderException("E_NotSupportSymbol");
            }

            bool bIsOutputPreviousCommand = false;
            if (IsBuildCommadWithPreviousCommand())
            {
                // The cache key is the display data, or the object type name when the data is
                // empty; the entry stored near the end of this method uses the same rule, so the
                // two keys line up.
                string sKey = sDesignObjectData;
                if (DiversionSBPLDictionary_object != null && DiversionSBPLDictionary_object.Count > 0)
                {
                    if (string.IsNullOrEmpty(sDesignObjectData))
                    {
                        sKey = oBarcode.ObjectType.ToString();
                    }

                    if (DiversionSBPLDictionary_object.ContainsKey(oBarcode)
                        && DiversionSBPLDictionary_object[oBarcode].ContainsKey(sKey))
                    {
                        SBPLCacheData oSBPLCacheData = DiversionSBPLDictionary_object[oBarcode][sKey];
                        byte[] arySBPLData = oSBPLCacheData.BinaryData;

                        string sLocateCommand = string.Empty;
                        // A cached entry that records a locate gets a fresh locate command from
                        // the "&Locate&" template, with '^' turned into ESC (0x1B) and the cached
                        // rotation and coordinates filled in; a null cache object is passed so
                        // this rebuild is not recorded again.
                        if (oSBPLCacheData.IsLocate)
                        {
                            sLocateCommand = m_oReplaceFormatList.GetCommand("&Locate&");
                            sLocateCommand = sLocateCommand.Replace('^', '\u001B');
                            SBPLCacheData oCacheData = null;
                            ReplaceLocateCommand(oSBPLCacheData.Rotation, oSBPLCacheData.X, oSBPLCacheData.Y, oDesignSettings, ref sLocateCommand, ref oCacheData);
                        }

                        byte[] byCommand = m_oAscIIEncoding.Encoding.GetBytes(sLocateCommand);
                        if (arySBPLData != null && arySBPLData.Count() > 0)
                        {
                            // Inserting at offset byCommand.Length with nothing removed appends
                            // the cached binary after the locate bytes; with no locate command the
                            // result is just the cached data.
                            byCommand = ReplaceByteData(byCommand, byCommand.Length, 0, arySBPLData);
                        }
                        m_oBodyCommand.Add(byCommand);

                        BuildCommadWithPreviousGeneratedCommand(oSBPLCacheData);

                        // Setting this flag skips the full build below, but the annotation text is
                        // still derived and the cache and annotation steps still run.
                        bIsOutputPreviousCommand = true;
                    }
                }
            }

            IntPoint oPrimaryPoint = new IntPoint(oBarcode.X, oBarcode.Y);
            IntPoint oSecondaryPoint = new IntPoint();
            string sReplaceSBPLData = string.Empty;
            // Both points end up as the barcode origin, so TransformPoint below gets the same
            // point twice for the bar position.
            oSecondaryPoint = new IntPoint(oBarcode.X, oBarcode.Y);
            // This text feeds both the "[Explanation]" placeholder and the annotation drawn by
            // BuildTextObjectCommand at the end.
            sReplaceSBPLData = AIEdit.RemoveFuctionCode(CommandBuilder.ReplaceAiIndicator(sDesignObjectData, true));

            {
                // Empty data fails StartsWith and takes the prefix branch. For example
                // "(01)04912345678904" becomes "(01)0491234567890".
                if (Design.Library.IsGs1DataBarNotExpanded(oBarcode.BarcodeType) &&
                    sReplaceSBPLData.StartsWith("(01)"))
                {
                    // ﾃﾞｰﾀ部先頭が"(01)"の場合
                    if (!string.IsNullOrEmpty(sReplaceSBPLData))
                    {
                        // ﾃﾞｰﾀ部末尾はﾁｪｯｸﾃﾞｼﾞｯﾄが付加されるため末尾の1文字(ﾁｪｯｸﾃﾞｼﾞｯﾀ)を削る
                        sReplaceSBPLData = sReplaceSBPLData.Substring(0, sReplaceSBPLData.Length - 1);
                    }
                }
                else
                {
                    // Every other case gets the prefix that GetAnnotationPrefix returns for the
                    // barcode type, placed in front of the text.
                    sReplaceSBPLData = Design.Library.GetAnnotationPrefix(oBarcode.BarcodeType) + sReplaceSBPLData;
                }

                // The check-digit step runs for both branches, after the trim or prefix.
                sReplaceSBPLData = AddCheckDigitAnnotation(oBarcode.BarcodeType, sReplaceSBPLData);
            }

            if (!bIsOutputPreviousCommand)
            {
                IntPoint oReplacedPoint = TransformPoint(oBarcode.Rotation, oPrimaryPoint, oSecondaryPoint);

                // The sub key combines the barcode type name, the description position and the bar
                // ratio; the remaining parts are passed as null.
                string sSubKey = GetSumbolSubKey(oBarcode.BarcodeType.ToString(),
                                    oBarcode.AddCharDescription,
                                    oBarcode.BarRatio, null, null, null, null);

                // カウンター値を出力
                SequencePrinterInfo oSequencePrinterInfo = null;
                if (oBarcode.DataType == Design.EnumDataType.Variable)
                {
                    oSequencePrinterInfo = GetSequencePrinterInfo(oBarcode.VariableReference, oBarcode.VariableNumber);
                }

                // Counter replacement happens only for variable data whose sequence info was
                // found; fixed data never gets a counter.
                bool bReplaceCounter = false;
                if (oSequencePrinterInfo != null)
                {
                    bReplaceCounter = true;
                }


                ReplaceAnyCommandParam oReplaceAnyCommandParam = new ReplaceAnyCommandParam
                {
                    Counter = bReplaceCounter,
                    Description = HasGuardbarAnnotaion(oBarcode.AddCharDescription)
                };

                // m_oPregeneratedCommand is replaced with a new instance for each barcode before
                // the template is fetched and the command registered.
                m_oPregeneratedCommand = new GeneratedCommand();

                SBPLCacheData oNextSBPLCacheData = null;
                // A cache entry is created only when IsPreviousCommandDiversion is set; otherwise
                // null travels through the ref parameters.
                if (IsPreviousCommandDiversion)
                {
                    oNextSBPLCacheData = new SBPLCacheData();
                    oNextSBPLCacheData.Name = oBarcode.Name;
                }
                string sAnyReplaceCommand =
                    GetCommand(oBarcode.BarcodeType.ToString(),
                               sSubKey,
                               oReplaceAnyCommandParam,
                               ref oNextSBPLCacheData);

                ReplaceLocateCommand(oBarcode.Rotation, oReplacedPoint.X, oReplacedPoint.Y, oDesignSettings, ref sAnyReplaceCommand, ref oNextSBPLCacheData);

                if (bReplaceCounter)
                {
                    ReplaceCounterCommand(oSequencePrinterInfo, ref sAnyReplaceCommand);
                }

                // Each placeholder is filled only if the template contains it. "[Data]" is left
                // for the byte splice below, and "[Code93DataLength]" gets the raw data rather
                // than the annotation text.
                ReplaceBodyParam("[BarExpand]", ref sAnyReplaceCommand, new object[] { oBarcode.Magnification });
                ReplaceBodyParam("[BarHeight]", ref sAnyReplaceCommand, new object[] { oBarcode.BarHeight });
                ReplaceBodyParam("[NarrowSpace]", ref sAnyReplaceCommand, new object[] { oBarcode.NarrowSpace });
                ReplaceBodyParam("[WideSpace]", ref sAnyReplaceCommand, new object[] { oBarcode.WideSpace });
                ReplaceBodyParam("[NarrowBar]", ref sAnyReplaceCommand, new object[] { oBarcode.NarrowBar });
                ReplaceBodyParam("[WideBar]", ref sAnyReplaceCommand, new object[] { oBarcode.WideBar });
                ReplaceBodyParam("[Description]", ref sAnyReplaceCommand, new object[] { oBarcode.CharDescriptionTypeSettings.CharType });
                ReplaceBodyParam("[Explanation]", ref sAnyReplaceCommand, new object[] { sReplaceSBPLData });
                ReplaceBodyParam("[Code93DataLength]", ref sAnyReplaceCommand, new object[] { sDesignObjectData });

                // With CodeNone the "[StartCode]" placeholder is deleted outright, so no start
                // code appears in the command.
                if (sAnyReplaceCommand.Contains("[StartCode]"))
                {
                    if (oBarcode.CharSet == Design.EnumCharSet.CodeNone)
                    {
                        sAnyReplaceCommand = sAnyReplaceCommand.Replace("[StartCode]","");
                    }
                    else
                    {
                        ReplaceBodyParam("[StartCode]", ref sAnyReplaceCommand, new object[] { oBarcode.CharSet });
                    }
                }

                ReplaceBodyParam("[DescriptionPos]", ref sAnyReplaceCommand, new object[] { oBarcode.AddCharDescription });
                ReplaceBodyParam("[Segment]", ref sAnyReplaceCommand, new object[] { oBarcode.Segment });

                byte[] byCommand = m_oAscIIEncoding.Encoding.GetBytes(sAnyReplaceCommand);

                // iIndex is a character position in the string but is used as a byte offset in
                // byCommand, which only matches when the encoding writes one byte per character.
                int iIndex = sAnyReplaceCommand.IndexOf("[Data]");
                if (iIndex >= 0)
                {
                    byte[] byData = GetByteData(sDesignObjectData); // 物理フォント対応
                    // If GetByteData returns null, no splice happens and the literal "[Data]" text
                    // stays in the bytes.
                    if (byData != null)
                    {
                        // Data文字列をコマンド上BCDで出力するようにバイナリデータをコピー
                        // "[Data]"の領域をバイナリデータ長に合わせて削り削った領域にバイナリデータをコピーする
                        if (Design.Library.IsGs1DataBarNotExpanded(oBarcode.BarcodeType) &&
                            sDesignObjectData.StartsWith("\u000701") &&
                            //変数データ
                            oBarcode.DataType == Design.EnumDataType.Variable && 
                            //データバイナリデータが16Byteの場合("[Data]"にByte配列として届くのは16Byte)
                            byData.Length == 16
                           ) 
                        {
                            //頭2Byteを除く13Byteの配列としてコピーする (カウンタ動的データの場合は頭に0x07,0x01が挿入されているため)
                            byte[] byBuffer = new byte[13];
                          
                            // For the 16-byte case, bytes 2 to 14 are kept: the two leading bytes
                            // 0x07 0x01 go, and so does the final byte, since only 13 of the
                            // remaining 14 are copied.
                            Array.Copy(byData, 2, byBuffer, 0, 13);
                            byData = byBuffer; 
                        }

                        //GS1DataBarはバイナリデータが12Byteに補正されている為処理を別途変更不要。
                                                
                        byCommand = ReplaceByteData(byCommand, iIndex, "[Data]".Length, byData);
                    }
                }

                // RegistCommand gets the cache entry, which may be null when caching is off.
                RegistCommand(oBarcode, byCommand, oDesignSettings, oNextSBPLCacheData);
            }

            // The entry is stored whether the command came from the cache or was just built, using
            // the last item of SBPLCacheDataList.
            if (IsBuildCommadWithPreviousCommand())
            {
                Dictionary<string, SBPLCacheData> oDictionary = new Dictionary<string, SBPLCacheData>();
                oDictionary.Add(string.IsNullOrEmpty(sDesignObjectData) ? oBarcode.ObjectType.ToString() : sDesignObjectData, SBPLCacheDataList.Last());
                // Nothing is stored when PreviousSBPLDictionary_object is null; Dictionary.Add
                // throws if the same barcode object is already a key.
                PreviousSBPLDictionary_object?.Add(oBarcode, oDictionary);
            }

            // Without this flag the barcode's description is left to the printer command, and no
            // separate text object is built.
            if (!oBarcode.IsAddAnnotationWithProgram)
            {
                return;
            }

            IntPoint oAnnotationPoint = new IntPoint();
            // The annotation sits below the bars: for X=100, Y=50, BarHeight=80, offset 5 and
            // interval 10, the point is (105, 140) before transformation.
            oAnnotationPoint = new IntPoint(oBarcode.X + oBarcode.CharDescriptionFontSettings.HorizontalOffset,
                                            oBarcode.Y + oBarcode.BarHeight + oBarcode.CharDescriptionFontSettings.VerticalInterval);

            // The barcode origin is passed as the primary point, together with the barcode
            // rotation, so the annotation is transformed in the same frame as the bars.
            IntPoint oAnnotationReplacedPoint = TransformPoint(oBarcode.Rotation, oPrimaryPoint, oAnnotationPoint);

            // 説明文字をテキストオブジェクトに置き換え情報取得
            var oText = new Text(oBarcode.CharDescriptionFontSettings, oAnnotationReplacedPoint.X, oAnnotationReplacedPoint.Y, oBarcode.Rotation);
            // Either barcode log flag turns on tracing for the annotation text.
            oText.IsOutputTrace = oBarcode.IsOutputTrace || oBarcode.IsOutputWinFontLog;

            if (HasTraceLogHandler)
            {
                // The log handlers get the same offset from the barcode origin that was used to
                // place the annotation.
                TraceLogHandler.SetTextDrawingTraceDataOffset(oBarcode.CharDescriptionFontSettings.HorizontalOffset,
                                                              oBarcode.BarHeight + oBarcode.CharDescriptionFontSettings.VerticalInterval);
            }

            if (HasWinFontLogHandler)
            {
                WinFontLogHandler.SetTextDrawingTraceDataOffset(oBarcode.CharDescriptionFontSettings.HorizontalOffset,
                                                              oBarcode.BarHeight + oBarcode.CharDescriptionFontSettings.VerticalInterval);

            }

            // When pregenerating, the text gets an empty command array, so its commands can be
            // collected and then linked to the barcode.
            if (IsPregenerate)
            {
                oText.PregeneratedCommands = new ArrayOfGeneratedCommand();
            }

            BuildTextObjectCommand(oText, sReplaceSBPLData, oDesignSettings);

            // Linking comes after BuildTextObjectCommand, once the text object's commands exist.
            LinkPregeneratedCommand(oBarcode, oText);
        }
    }
}
