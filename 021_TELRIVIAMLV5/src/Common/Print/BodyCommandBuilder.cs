/*
 * Builds the printer command bytes for one barcode design object and adds them to the body
 * command, optionally followed by a program-drawn annotation text. When reuse of earlier output is
 * enabled and a cached entry exists for the same barcode and data key, the cached bytes are sent
 * behind a fresh locate command. Otherwise a command template is fetched and its bracketed
 * placeholders are filled from the barcode settings, and the encoded data bytes are spliced in at
 * "[Data]". The result is recorded with RegistCommand. When the annotation is drawn by the
 * program, it is built as a Text object through BuildTextObjectCommand and linked back to the
 * barcode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;

using MLV5 = TELRIVIA.MLV5.Common;
using Design = TELRIVIA.MLV5.Common.Design;
using Printer = TELRIVIA.MLV5.Common.Printer;

namespace TELRIVIA.MLV5.Common.Print
{
    public partial class BodyCommandBuilder : CommandBuilder
    {
        #region バーコード発行
        /// <summary>
        /// バーコードコマンド組立
        /// </summary>
        private void BuildBarcodeObjectCommand(Design.Data.Barcode oBarcode, string sDesignObjectData, Design.Data.DesignSettings oDesignSettings)
        {
            // The symbology check comes first, so an unsupported barcode type throws before
            // anything is added to the body command.
            if (!m_oPrinter.PrinterInfo.SupportSymbols.Any(oElement => oElement.Type == oBarcode.BarcodeType))
            {
                throw new BodyCommandBuilderException("E_NotSupportSymbol");
            }

            // 前回発行コマンドから作成
            bool bBuildCommadWithPreviousCommand = false;
            if (IsBuildCommadWithPreviousCommand())
            {
                string GetSBPLKey = sDesignObjectData;
                if (DiversionSBPLDictionary_object != null && DiversionSBPLDictionary_object.Count > 0)
                {
                    if (string.IsNullOrEmpty(sDesignObjectData))
                    {
                        // With empty data the key falls back to the object type name, the same
                        // rule used when storing entries further down, so lookups find what was
                        // stored.
                        GetSBPLKey = oBarcode.ObjectType.ToString();
                    }

                    if (DiversionSBPLDictionary_object.ContainsKey(oBarcode) &&
                        DiversionSBPLDictionary_object[oBarcode].ContainsKey(GetSBPLKey))
                    {
                        SBPLCacheData oSBPLCacheData =
                            DiversionSBPLDictionary_object[oBarcode][GetSBPLKey];

                        byte[] byEachCommand = oSBPLCacheData.BinaryData;

                        string setPositionCommand = String.Empty;
                        byte[] byLocateData;
                        if (oSBPLCacheData.IsLocate)
                        {
                            // 座標指定コマンド作成
                            setPositionCommand = m_oReplaceFormatList.GetCommand("&Locate&");
                            // The locate template marks the escape byte with '^', which is swapped
                            // for the ASCII ESC character 0x1B here.
                            setPositionCommand = setPositionCommand.Replace('^', (char)0x1B);

                            SBPLCacheData oNoCacheData = null;
                            ReplaceLocateCommand(oSBPLCacheData.Rotation,
                                               oSBPLCacheData.X,
                                               oSBPLCacheData.Y,
                                               oDesignSettings,
                                               ref setPositionCommand,
                                               ref oNoCacheData);
                        }
                        // When the cache entry has no position, setPositionCommand stays empty, so
                        // byLocateData becomes an empty array and only the cached bytes are sent.
                        byLocateData = m_oAscIIEncoding.Encoding.GetBytes(setPositionCommand);


                        if (byEachCommand != null &&
                            byEachCommand.Count() > 0)
                        {
                            // The splice offset is the end of the locate bytes and the length
                            // replaced is zero, so the cached command is placed after the position
                            // command.
                            byLocateData = ReplaceByteData(byLocateData, byLocateData.Length, 0, byEachCommand);
                        }

                        m_oBodyCommand.Add(byLocateData);

                        //記録用データの掲載
                        BuildCommadWithPreviousGeneratedCommand(oSBPLCacheData);
                        // This flag skips the fresh build below, but the annotation text is still
                        // prepared because the annotation step at the end needs it.
                        bBuildCommadWithPreviousCommand = true;
                    }
                }
            }

            IntPoint oBarcodePoint = new IntPoint(oBarcode.X, oBarcode.Y);

            IntPoint oBarcodeTopPoint = default(IntPoint);
            string SumbolData = String.Empty;

            // The top point equals the barcode point, so TransformPoint rotates the barcode
            // position about itself.
            oBarcodeTopPoint = new IntPoint(oBarcode.X, oBarcode.Y);

            // テキスト中の制御コードを　AI Mode文字列に置換する
            SumbolData = Design.AIEdit.RemoveFuctionCode(ReplaceAiIndicator(sDesignObjectData, true));

            {
                // Example: for a non-expanded GS1 DataBar, "(01)12345678901231" loses its last
                // character and becomes "(01)1234567890123", with no prefix added; all other data
                // gets the type's annotation prefix.
                if (Design.Library.IsGs1DataBarNotExpanded(oBarcode.BarcodeType) && SumbolData.StartsWith("(01)"))
                {
                    //GS1Databarは先頭が(01)なら「>」を付けない
                    if (!string.IsNullOrEmpty(SumbolData))
                    {
                        SumbolData = SumbolData.Substring(0, SumbolData.Length - 1);
                    }
                }
                else
                {
                    // 先頭に「>」を付ける。
                    SumbolData = Design.Library.GetAnnotationPrefix(oBarcode.BarcodeType) + SumbolData;
                }

                // check digit を附加する。
                SumbolData = AddCheckDigitAnnotation(oBarcode.BarcodeType, SumbolData);
            }

            // The command is built from the template only when no cached command was reused above.
            if (!bBuildCommadWithPreviousCommand)
            {
                // 回転計算
                IntPoint oTransformedBarcodePoint = TransformPoint(oBarcode.Rotation, oBarcodePoint, oBarcodeTopPoint);


                string sSumbolSubKey = GetSumbolSubKey(oBarcode.BarcodeType.ToString(),
                                                        oBarcode.AddCharDescription,
                                                        oBarcode.BarRatio);

                Printer.SequencePrinterInfo oSeqInfo = null;
                // Sequence info is looked up only for variable data, and its presence switches on
                // the counter part of the template.
                if (oBarcode.DataType == Design.EnumDataType.Variable)
                {
                    oSeqInfo = GetSequencePrinterInfo(oBarcode.VariableReference, oBarcode.VariableNumber);
                }

                bool bExsitleNumber = false;
                if (oSeqInfo != null) { bExsitleNumber = true; }

                ReplaceAnyCommandParam oReplaceParam = new ReplaceAnyCommandParam();
                oReplaceParam.Counter = bExsitleNumber;
                oReplaceParam.Description = HasGuardbarAnnotaion(oBarcode.AddCharDescription);

                // The pregenerated command is reset for each barcode, so it holds only what
                // RegistCommand records for this object.
                this.m_oPregeneratedCommand = new Design.Data.GeneratedCommand();
                SBPLCacheData oNowSBPLCacheData = null;
                // Cache data is created only when diversion is on; otherwise null is passed by ref
                // and the helpers have nothing to fill in.
                if (IsPreviousCommandDiversion)
                {
                    oNowSBPLCacheData = new SBPLCacheData();
                    oNowSBPLCacheData.Name = oBarcode.Name;
                }

                string sBarCommand = GetCommand(oBarcode.BarcodeType.ToString(),
                                                sSumbolSubKey,
                                                oReplaceParam,
                                                ref oNowSBPLCacheData);

                ReplaceLocateCommand(oBarcode.Rotation,
                                     oTransformedBarcodePoint.X,
                                     oTransformedBarcodePoint.Y,
                                     oDesignSettings,
                                     ref sBarCommand,
                                     ref oNowSBPLCacheData);

                if (bExsitleNumber)
                {
                    ReplaceCounterCommand(oSeqInfo, ref sBarCommand);
                }

                // BarExpand   (拡大率)
                ReplaceBodyParam("[BarExpand]", ref sBarCommand, new object[] { oBarcode.Magnification }, null);

                // BarHeight   (ﾊﾞｰｺｰﾄﾞ高さ)
                ReplaceBodyParam("[BarHeight]", ref sBarCommand, new object[] { oBarcode.BarHeight }, null);

                // NarrowSpace (細隙の幅)
                ReplaceBodyParam("[NarrowSpace]", ref sBarCommand, new object[] { oBarcode.NarrowSpace }, null);

                // WideSpace   (太隙の幅)
                ReplaceBodyParam("[WideSpace]", ref sBarCommand, new object[] { oBarcode.WideSpace }, null);

                // NarrowBar   (細棒の幅)
                ReplaceBodyParam("[NarrowBar]", ref sBarCommand, new object[] { oBarcode.NarrowBar }, null);

                // WideBar     (太棒の幅)
                ReplaceBodyParam("[WideBar]", ref sBarCommand, new object[] { oBarcode.WideBar }, null);

                //Description  データ内で使われている文字種別
                ReplaceBodyParam("[Description]", ref sBarCommand, new object[] { oBarcode.CharDescriptionTypeSettings.CharType }, null);

                //Explanation　説明文の文字列
                ReplaceBodyParam("[Explanation]", ref sBarCommand, new object[] { SumbolData }, null);

                //CODE93のデータ長埋込箇所
                ReplaceBodyParam("[Code93DataLength]", ref sBarCommand, new object[] { sDesignObjectData }, null);

                // A Normal character set removes the start code placeholder entirely, while any
                // other set writes its value in its place.
                if (sBarCommand.Contains("[StartCode]"))
                {
                    if (oBarcode.CharSet == Design.EnumBarcodeCharSet.Normal)
                    {
                        sBarCommand = sBarCommand.Replace("[StartCode]", string.Empty);
                    }
                    else
                    {
                        ReplaceBodyParam("[StartCode]", ref sBarCommand, new object[] { oBarcode.CharSet }, null);
                    }
                }

                // テキスト追加表示の種類
                ReplaceBodyParam("[DescriptionPos]", ref sBarCommand, new object[] { oBarcode.AddCharDescription }, null);

                // Segment
                ReplaceBodyParam("[Segment]", ref sBarCommand, new object[] { oBarcode.Segment }, null);

                // The template is encoded before the data is inserted, so the data bytes never
                // pass through this encoding.
                Byte[] byTotalCommand = m_oAscIIEncoding.Encoding.GetBytes(sBarCommand);
                // The string index of "[Data]" is used as a byte offset, which holds only while
                // every character before it encodes to one byte.
                int index = sBarCommand.IndexOf("[Data]");

                if (index >= 0)
                {
                    Byte[] byEncodeData = GetByteData(sDesignObjectData, false);
                    if (byEncodeData != null)
                    {
                        // For variable GS1 DataBar data that starts with the 0x07 control
                        // character and "01" and encodes to exactly 16 bytes, bytes 2 to 14 are
                        // kept, which drops the first two bytes and the last one.
                        if (Design.Library.IsGs1DataBarNotExpanded(oBarcode.BarcodeType) &&
                            sDesignObjectData.StartsWith("\u000701") &&
                            oBarcode.DataType == Design.EnumDataType.Variable &&
                            byEncodeData.Length == 16)
                        {
                            // 先頭2バイトを除いた13バイトを使用する
                            Byte[] byTrimmedData = new Byte[13];
                            Array.Copy(byEncodeData, 2, byTrimmedData, 0, 13);
                            byEncodeData = byTrimmedData;
                        }

                        // The six-byte "[Data]" placeholder is replaced by the encoded data bytes
                        // in the byte command.
                        byTotalCommand = ReplaceByteData(byTotalCommand,
                                                         index,
                                                         "[Data]".Length,
                                                         byEncodeData);
                    }
                }

                // プリンターに発行するコマンドに登録
                RegistCommand(oBarcode, byTotalCommand, oDesignSettings, oNowSBPLCacheData);
            }

            if (IsBuildCommadWithPreviousCommand())
            {
                //カウントアップ情報をxml用に最後尾のオブジェクトのみをリストに追加する
                Dictionary<string, SBPLCacheData> diskey = new Dictionary<string, SBPLCacheData>();
                // Last() throws on an empty SBPLCacheDataList, so at least one entry must already
                // be present by this point, from the reuse step or from RegistCommand.
                diskey.Add(string.IsNullOrEmpty(sDesignObjectData) ? oBarcode.ObjectType.ToString() : sDesignObjectData, this.SBPLCacheDataList.Last());
                if (this.PreviousSBPLDictionary_object != null)
                {
                    // Dictionary.Add throws if the same barcode object is already a key, so each
                    // barcode can be recorded only once per dictionary.
                    this.PreviousSBPLDictionary_object.Add(oBarcode, diskey);
                }
            }
            // 付加表示テキスト---------------------------------------
            if (!oBarcode.IsAddAnnotationWithProgram)
            {
                // Without a program-drawn annotation, the barcode command is complete at this
                // point.
                return;
            }

            IntPoint oTopPoint = default(IntPoint);
            // Example: X=100, Y=50, BarHeight=80, HorizontalOffset=10, VerticalInterval=5 gives
            // (110, 135) before rotation, which puts the text below the bars.
            oTopPoint = new IntPoint(oBarcode.X + oBarcode.CharDescriptionFontSettings.HorizontalOffset,
                                     oBarcode.Y + oBarcode.BarHeight + oBarcode.CharDescriptionFontSettings.VerticalInterval);

            // 実際に描くポイント
            IntPoint oTransformedTopPoint = TransformPoint(oBarcode.Rotation, oBarcodePoint, oTopPoint);

            // テキスト付加表示
            Design.Data.Text oText = new Design.Data.Text(oBarcode.CharDescriptionFontSettings,
                                                oTransformedTopPoint.X,
                                                oTransformedTopPoint.Y,
                                                oBarcode.Rotation);

            // The text inherits tracing when either trace output or Windows font logging is
            // enabled on the barcode.
            oText.IsOutputTrace = oBarcode.IsOutputTrace || oBarcode.IsOutputWinFontLog;

            if (this.HasTraceLogHandler)
            {
                // The log offsets are relative to the barcode origin and use the same sum as the
                // unrotated top point, so logged text positions can be related to the barcode.
                this.TraceLogHandler.SetTextDrawingTraceDataOffset(oBarcode.CharDescriptionFontSettings.HorizontalOffset, (oBarcode.BarHeight + oBarcode.CharDescriptionFontSettings.VerticalInterval));
            }
            if (this.HasWinFontLogHandler)
            {
                this.WinFontLogHandler.SetTextDrawingTraceDataOffset(oBarcode.CharDescriptionFontSettings.HorizontalOffset, (oBarcode.BarHeight + oBarcode.CharDescriptionFontSettings.VerticalInterval));
            }

            if (this.IsPregenerate)
            {
                // A fresh list keeps the text's pregenerated commands separate until they are
                // linked to the barcode below.
                oText.PregeneratedCommands = new MLV5.Design.Data.ArrayOfGeneratedCommand();
            }

            // コマンド作成
            BuildTextObjectCommand(oText, SumbolData, oDesignSettings);

            // Linking happens after BuildTextObjectCommand, so the text's generated commands exist
            // when they are attached to the barcode.
            LinkPregeneratedCommand(oBarcode, oText);
        }
        #endregion
    }
}
