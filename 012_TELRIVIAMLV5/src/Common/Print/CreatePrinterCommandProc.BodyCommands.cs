/*
 * Builds printer body commands for the design objects of one record, and renders records through
 * WPF pages into a print or file output document. BuildBodyCommands takes the front or back design
 * objects, swapping in a variable design setting when one matches the record. In Data timing it
 * first prepares Windows-font text graphics. It then walks the objects again, deciding for each
 * whether to build a command and write print history. Between calls, the class fields
 * PreviousSBPLDictionary_* and DiversionSBPLDictionary_* carry SBPL cache data: the Diversion
 * copies made at the end of one call filter Windows-font text in the next call.
 * CreatePrintDocument reads records from the memory-mapped file, lays each out as a page, and
 * sends it to an OutputDocument, splitting jobs and repeating output as IsDividePrintJob directs.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO.MemoryMappedFiles;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.ServiceProcess;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Design.UI.View;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Printer;
using Text = TELRIVIA.MLV5.Common.Design.Data.Text;

namespace TELRIVIA.MLV5.Common.Print
{
    public partial class CreatePrinterCommandProc
    {
        #region **** Method ****
        /// <summary>
        /// Returns false only when BodyCommand.BuildCommad reports failure; a missing back layout
        /// and every skipped object still return true. Exceptions from graphic creation propagate
        /// after trace state is reset.
        /// </summary>
        private bool BuildBodyCommands(
        int nLayoutType,
        string[] oObjectData,
        EnumBaseCommandType eCommandType, EnumSendTiming eSendTiming,
        ref BodyCommandBuilder BodyCommand)
        {
            // Both log handlers get the layout path before any object is traced, so later log
            // entries refer to the right layout.
            if (this.HasTraceLogHandler)
            {
                this.TraceLogHandler.SetLayoutPath(GetBasePathFromLayoutType(nLayoutType));
            }

            if (this.HasWinFontLogHandler)
            {
                this.WinFontLogHandler.SetLayoutPath(GetBasePathFromLayoutType(nLayoutType));
            }

            MLFile oLayoutFile = GetLayoutFile(nLayoutType);
            int nIndex = 0;
            ArrayOfDesignObject oDesignObjects = null;
            DesignSettings oDesignSettings = null;
            // Defaults to -1 so that a missing or unparsable page field leaves nPageNum at or
            // below zero, and no variable design settings are looked up.
            decimal nPageNum = -1M;
            string sKey = string.Empty;

            try
            {
                // Field 13 of the record holds the page number; any parse or index failure is
                // swallowed and the -1 default is kept.
                nPageNum = decimal.Parse(oObjectData[13]);
            }
            catch { }

            if (eCommandType != EnumBaseCommandType.BackSide)
            {
                // Object data for the front side begins at field 14, with one field per design
                // object in list order.
                nIndex = 14;
                oDesignObjects = oLayoutFile.DesignSettings.FrontSettings.DesignObjects;
                try
                {
                    if (nPageNum > 0M)
                    {
                        // The key comes from fields 0, 6 and 7; an int.Parse failure inside it
                        // lands in the empty catch, and the layout file's own objects stay in use.
                        sKey = GetVariableDesignSettingsDictionaryKey(oObjectData);
                        if (m_oVariableDesignSettingsDictionary != null && m_oVariableDesignSettingsDictionary.ContainsKey(sKey))
                        {
                            oDesignSettings = m_oVariableDesignSettingsDictionary[sKey];
                            if (oDesignSettings != null && oDesignSettings.FrontSettings != null)
                            {
                                oDesignObjects = oDesignSettings.FrontSettings.DesignObjects;
                            }
                        }
                    }
                }
                catch { }
            }
            else
            {
                // No back Layout
                if (oLayoutFile.DesignSettings.BackSettings == null)
                {
                    // No back design settings means there is nothing to build, so BodyCommand is
                    // left unchanged and the call counts as success.
                    return true;
                }

                // Back-side fields follow the front-side fields, so the offset skips one field per
                // front object counted in the layout file, e.g. 5 front objects put the first back
                // field at 19.
                nIndex = 14 + oLayoutFile.DesignSettings.FrontSettings.DesignObjects.Count;
                oDesignObjects = oLayoutFile.DesignSettings.BackSettings.DesignObjects;
                try
                {
                    if (nPageNum > 0M)
                    {
                        sKey = GetVariableDesignSettingsDictionaryKey(oObjectData);
                        if (m_oVariableDesignSettingsDictionary != null && m_oVariableDesignSettingsDictionary.ContainsKey(sKey))
                        {
                            oDesignSettings = m_oVariableDesignSettingsDictionary[sKey];
                            if (oDesignSettings != null && oDesignSettings.BackSettings != null)
                            {
                                oDesignObjects = oDesignSettings.BackSettings.DesignObjects;
                            }
                        }
                    }
                }
                catch { }
            }

            // The layout file and the global file are handed to the builder before any command is
            // built.
            BodyCommand.LayoutFile = oLayoutFile;
            BodyCommand.GlobalFile = m_oGlobalFile;

            // The first pass runs only in Data timing: it fills each eligible Windows-font Text
            // with its print text and collects it, so that bitmaps are drawn only after all text
            // is set.
            if (eSendTiming == EnumSendTiming.Data)
            {
                // A separate counter is used so the second loop still starts reading at the
                // original nIndex.
                int nTempIndex = nIndex;
                List<Text> oWinFontObjects = new List<Text>();
                foreach (DesignObject dc in oDesignObjects)
                {
                    try
                    {
                        // Each field is split as comma-delimited text with double-quote quoting,
                        // and only the first column is used as the object's data.
                        LibString.AnalyzeDelimitedText(oObjectData[nTempIndex], ',', '"', true, false, out string[] asColumns);
                        string sData = asColumns[0];

                        // Text
                        if (dc.ObjectType == EnumObjectType.Text)
                        {
                            (dc as Text).ClearPrintGraphicData();
                        }

                        // This Item is not print
                        if (sData == "@NOT_PRINT_ITEM@")
                        {
                            continue;
                        }

                        // Fixed Data
                        if (m_bIsGenerateFixedDataCommands && dc.PrintMode == EnumPrintMode.NotPrint)
                        {
                            continue;
                        }

                        // Text whose data cannot form a command is dropped here and gets no print
                        // text or graphic.
                        if (dc.ObjectType == EnumObjectType.Text && !BodyCommandBuilder.CanTextCommand(dc as Text, sData))
                        {
                            continue;
                        }

                        // Text
                        if (dc.ObjectType == EnumObjectType.Text)
                        {
                            Text oText = dc as Text;

                            // Windows and WindowsGDI fonts follow the same steps; they differ only
                            // in whether GDI drawing may be used when the graphic is created.
                            if (oText.FontType == EnumFontType.Windows)
                            {
                                // A Text covered by a pregenerated command needs no fresh graphic
                                // and is skipped.
                                if (BodyCommand.IsBuildCommadWithPregeneratedCommand(m_oPrintOperationSettings, oText))
                                {
                                    continue;
                                }

                                // The packing and AI-indicator replacement change only sPrintData;
                                // the raw sData is still the key used for the diversion lookup
                                // below.
                                string sPrintData = sData;
                                /*****update control code to Internal Control Code******/
                                m_oMLEdit.PackString(sPrintData, '\u0004'.ToString(), false, out sPrintData);
                                m_oMLEdit.PackString(sPrintData, '\u0005'.ToString(), false, out sPrintData);
                                sPrintData = CommandBuilder.ReplaceAiIndicator(sPrintData, true);

                                // When a command that uses dimensional variables is output, if a command with the same character string has already been output, output is prohibited.
                                if (BodyCommand.IsBuildCommadWithPreviousCommand() && DiversionSBPLDictionary_object != null && DiversionSBPLDictionary_object.Count() > 0 && DiversionSBPLDictionary_object.ContainsKey(dc) && DiversionSBPLDictionary_object[dc].ContainsKey(sData))
                                {
                                    continue;
                                }

                                // The processed text is stored now, but the graphic is drawn in
                                // the second loop below.
                                oText.SetPrintTextData(sPrintData);

                                // Windows Graphic
                                /***In order to leave the calcuation time, the bitmap will create after all command creaed***/
                                oWinFontObjects.Add(oText);

                            }
                            else if (oText.FontType == EnumFontType.WindowsGDI)
                            {
                                // Same pregenerated-command skip as for the Windows font branch.
                                if (BodyCommand.IsBuildCommadWithPregeneratedCommand(m_oPrintOperationSettings, oText))
                                {
                                    continue;
                                }

                                // Same control-code packing and AI-indicator replacement as the
                                // Windows branch, applied to a copy of the data.
                                string sPrintData = sData;
                                /*****update control code to Internal Control Code******/
                                m_oMLEdit.PackString(sPrintData, '\u0004'.ToString(), false, out sPrintData);
                                m_oMLEdit.PackString(sPrintData, '\u0005'.ToString(), false, out sPrintData);
                                sPrintData = CommandBuilder.ReplaceAiIndicator(sPrintData, true);

                                // When a command that uses dimensional variables is output, if a command with the same character string has already been output, output is prohibited.
                                if (BodyCommand.IsBuildCommadWithPreviousCommand() && DiversionSBPLDictionary_object != null && DiversionSBPLDictionary_object.Count() > 0 && DiversionSBPLDictionary_object.ContainsKey(dc) && DiversionSBPLDictionary_object[dc].ContainsKey(sData))
                                {
                                    continue;
                                }

                                // As in the Windows branch, only the text is stored here; drawing
                                // happens in the collection loop.
                                oText.SetPrintTextData(sPrintData);

                                // Windows Graphic
                                oWinFontObjects.Add(oText);

                            }
                        }
                    }
                    finally
                    {
                        // Incrementing in finally keeps the field index matched to the object
                        // position even when an object is skipped with continue.
                        nTempIndex++;
                    }
                }

                // One-based drawing order passed to the Windows-font log; it advances only when
                // that log handler is present.
                int nWinFontOrder = 1;

                // Create Print Graphic Data
                foreach (Text oText in oWinFontObjects)
                {
                    try
                    {
                        oText.IsOutputTrace = this.HasTraceLogHandler;
                        oText.IsOutputWinFontLog = this.HasWinFontLogHandler;
                        oText.WinFontLogDrawingNumOfTimes = this.WinFontLogDrawingNumOfTimes;

                        // GDI drawing is used only when the Text is WindowsGDI and the
                        // m_bIsWinFontGDIDrawing setting is on; otherwise WindowsGDI text is drawn
                        // the same way as Windows text.
                        var bIsWinFontGDIDrawing = oText.FontType == EnumFontType.WindowsGDI && m_bIsWinFontGDIDrawing;
                        oText.CreatePrintGraphicData(m_oPrinter, bIsWinFontGDIDrawing);
                        if (this.HasWinFontLogHandler)
                        {
                            this.WinFontLogHandler.SetDesingObject(nWinFontOrder, oText);
                            this.WinFontLogHandler.CreateOrder = nWinFontOrder++;
                            // The drawing trace data and bitmap are logged, then cleared from the
                            // Text before Output so the same object data is not written twice.
                            this.WinFontLogHandler.SetTextDrawingTraceData(oText.DrawingTraceData);
                            this.WinFontLogHandler.SetTextDrawingTraceBitmap(oText.DrawingBitmapTraceData);
                            /*avoid to info the same object data**/
                            oText.ClearTraceData();
                            this.WinFontLogHandler.Output();
                        }

                        // A comparison error is turned into an exception, so the catch below
                        // resets trace flags and the whole call fails.
                        if (oText.IsWinFontCmpError) 
                        {
                            throw new NullReferenceException("Window Font Compare Error");
                        }
                    }
                    catch
                    {
                        // Trace flags and data are reset before rethrowing, so a failed Text does
                        // not keep logging in a later call.
                        oText.IsOutputTrace = false;
                        oText.IsOutputWinFontLog = false;
                        oText.ClearTraceData();
                        throw;
                    }
                }
            }

            // Second pass over every object; nObjectIndex is the one-based position given to the
            // trace log.
            int nObjectIndex = 0;
            foreach (DesignObject dc in oDesignObjects)
            {
                try
                {
                    nObjectIndex++;
                    dc.IsOutputTrace = this.HasTraceLogHandler;
                    if (this.HasTraceLogHandler)
                    {
                        this.TraceLogHandler.ClearTraceObject();
                        this.TraceLogHandler.SetDesingObject(nObjectIndex, dc);
                    }

                    dc.IsOutputWinFontLog = this.HasWinFontLogHandler;
                    if (this.HasWinFontLogHandler)
                    {
                        this.WinFontLogHandler.ClearTraceObject();
                        this.WinFontLogHandler.SetDesingObject(dc);
                    }

                    // nIndex starts at the side's first field (14 or after the front fields) and
                    // advances once per object at the end of the try block.
                    LibString.AnalyzeDelimitedText(oObjectData[nIndex], ',', '"', true, false, out string[] asColumns);
                    string sData = asColumns[0];

                    // Formoverlay Save/Load Parameter
                    bool bCheckCommand = true;

                    // In case of Save command, print Command except Overlay
                    if (eCommandType == EnumBaseCommandType.FormoverlaySave || eCommandType == EnumBaseCommandType.ExpandedSave)
                    {
                        // Save commands build only objects that can go in the form overlay.
                        if (!dc.CanFormOverLay)
                        {
                            bCheckCommand = false;
                        }
                    }

                    //In case of Load command, print Overlay command only
                    if ((eCommandType == EnumBaseCommandType.FormoverlayLoad) || (eCommandType == EnumBaseCommandType.ExpandedLoad))
                    {
                        // Load commands build only objects that cannot go in the form overlay,
                        // since the overlay is already stored in the printer.
                        if (dc.CanFormOverLay)
                        {
                            bCheckCommand = false;
                        }
                    }

                    // In Case of MLComponent
                    if (this.IsMLComponent)
                    {
                        // For an MLComponent with a Load or Save overlay type, the overlay
                        // filtering above is undone; the timing checks below can still turn the
                        // build off.
                        if (m_oMLComponentPrintInfo.FormoverlayType == MLComponentFormoverlayTypes.Load ||
                            m_oMLComponentPrintInfo.FormoverlayType == MLComponentFormoverlayTypes.Save)
                        {
                            bCheckCommand = true;
                        }
                    }

                    // Command Variable
                    bool bIsOutputPrintHistory = true;

                    // When fixed data commands are generated, no timing or multiple-print checks
                    // apply, and only the overlay rules decide.
                    if (!m_bIsGenerateFixedDataCommands)
                    {
                        // Check Command
                        if (dc.ObjectType == EnumObjectType.Command)
                        {
                            Command oCommand = dc as Command;
                            // Commands placed in the design area belong to the body, so they are
                            // built and recorded only in Data timing.
                            if (oCommand.IsDesignArea)
                            {
                                // Body
                                if (eSendTiming != EnumSendTiming.Data)
                                {
                                    bCheckCommand = false;
                                    bIsOutputPrintHistory = false;
                                }
                            }
                            else
                            {
                                // Header,Footer,Body
                                if (eSendTiming != oCommand.SendTiming)
                                {
                                    // Commands outside the design area are built only in the
                                    // timing they are set to send in (header, footer or body).
                                    bCheckCommand = false;
                                    bIsOutputPrintHistory = false;
                                }
                                // SendMode が WithHeader かつ かつ連続( 複数支持設定 = 排他的発行回数 ) は埋め込み不可
                                else if (m_oLayoutFile.DesignSettings.MultipleSettings.IsMultiple && oCommand.SendTiming == EnumSendTiming.Data)
                                {
                                    // Body-timing commands are refused with a warning under
                                    // multiple settings; processing goes on with the next object.
                                    bCheckCommand = false;
                                    bIsOutputPrintHistory = false;
                                    // (Wrn09020012)：コマンド【%1】は倍速印字時は使用できません。(処理を継続します)
                                    ShowError("Wrn09020012", dc.Name);
                                }
                            }
                        }
                        else
                        {
                            // Text,CommandHeader,CommandFooter
                            if (eSendTiming != EnumSendTiming.Data)
                            {
                                // Text and other non-command objects are built only in Data
                                // timing.
                                bCheckCommand = false;
                                bIsOutputPrintHistory = false;
                            }
                            // 不正なコマンドのため埋め込み不可
                            else if (m_oLayoutFile.DesignSettings.MultipleSettings.IsMultiple)
                            {
                                if (dc.ObjectType == EnumObjectType.Rfid)
                                {
                                    // RFID objects cannot be used under multiple settings; they
                                    // are skipped with a warning and no history is written.
                                    bCheckCommand = false;
                                    bIsOutputPrintHistory = false;
                                    // (Wrn09020012)：コマンド【%1】は倍速印字時は使用できません。(処理を継続します)
                                    ShowError("Wrn09020012", dc.Name);
                                }
                                else if (dc.ObjectType == EnumObjectType.RedArea)
                                {
                                    // RedArea objects get the same warning and skip as RFID under
                                    // multiple settings.
                                    bCheckCommand = false;
                                    bIsOutputPrintHistory = false;
                                    // (Wrn09020012)：コマンド【%1】は倍速印字時は使用できません。(処理を継続します)
                                    ShowError("Wrn09020012", dc.Name);
                                }
                            }
                        }
                    }

                    // Build Command
                    if (bCheckCommand)
                    {
                        // A build failure ends the call at once; commands already added to
                        // BodyCommand stay there, and the finally block still clears trace state.
                        if (!BodyCommand.BuildCommad(dc, sData, oDesignSettings))
                        {
                            return false;
                        }

                        // 指定した項目以外のSBPLコマンドをすべて出力禁止にする
                        if (m_bIsPreviousCommandDiversion)
                        {
                            if (this.PreviousSBPLDictionary_object != null && BodyCommand.PreviousSBPLDictionary_object != null)
                            {
                                // Merging keeps the entry already held here when a key repeats,
                                // e.g. here {A:x} and builder {A:y, B:z} give {A:x, B:z}.
                                this.PreviousSBPLDictionary_object = this.PreviousSBPLDictionary_object.Concat(BodyCommand.PreviousSBPLDictionary_object)
                                                            .GroupBy(c => c.Key)
                                                            .ToDictionary(c => c.Key, c => c.FirstOrDefault().Value);
                            }
                            else
                            {
                                // When either side is null, the builder's dictionary is adopted by
                                // reference, which is null if the builder has none.
                                this.PreviousSBPLDictionary_object = BodyCommand.PreviousSBPLDictionary_object;
                            }

                            if (this.PreviousSBPLDictionary_string != null && BodyCommand.PreviousSBPLDictionary_string != null)
                            {
                                // Same first-entry-wins merge for the string-keyed dictionary.
                                this.PreviousSBPLDictionary_string = this.PreviousSBPLDictionary_string.Concat(BodyCommand.PreviousSBPLDictionary_string)
                                                            .GroupBy(c => c.Key)
                                                            .ToDictionary(c => c.Key, c => c.FirstOrDefault().Value);
                            }
                            else
                            {
                                // As above, the builder's string-keyed dictionary is taken by
                                // reference when either side is null.
                                this.PreviousSBPLDictionary_string = BodyCommand.PreviousSBPLDictionary_string;
                            }
                        }
                    }

                    // History is written only if the timing checks allowed the object and
                    // IsOutputPrintHistory accepts it for this command type.
                    if (bIsOutputPrintHistory && this.IsOutputPrintHistory(eCommandType, dc))
                    {
                        OutputPrintHistory(nLayoutType, dc, sData);
                        if (dc.ObjectType == EnumObjectType.Rfid)
                        {
                            // After the RFID object's own history line, each extra RFID history
                            // entry from the builder is written, then the list is cleared so the
                            // next object does not repeat it.
                            var lsHitosryData = BodyCommand.GetRFIDHistoryData();
                            if (lsHitosryData != null && lsHitosryData.Count > 0)
                            {
                                /**After output the sequenced number, change the sequenced Nubmer to replacement Number*/
                                foreach (var sHistory in lsHitosryData)
                                {
                                    OutputPrintHistory(nLayoutType, dc, sHistory);
                                }

                                BodyCommand.ClearRFIDHistoryData();
                            }
                        }
                    }
                    // Sits in the try rather than the finally, but every path that stays in the
                    // loop reaches it, so fields stay aligned with objects.
                    nIndex++;
                }
                finally
                {
                    // Trace flags and data are cleared for every object, including on failure, so
                    // nothing carries into the next object or call.
                    if (this.HasTraceLogHandler)
                    {
                        this.TraceLogHandler.ClearTraceObject();
                    }
                    dc.IsOutputTrace = false;
                    dc.IsOutputWinFontLog = false;
                    dc.ClearTraceData();
                }
            }

            // The Windows-font log object is cleared once, after all objects are done.
            if (this.HasWinFontLogHandler)
            {
                this.WinFontLogHandler.ClearTraceObject();
            }

            if (m_bIsPreviousCommandDiversion)
            {
                // コマンド変数を使用時、確定したディクショナリカウントを、分岐出力用に予備として確保、
                if (this.PreviousSBPLDictionary_object != null)
                {
                    // The Previous entries are copied into a new outer dictionary before Clear, so
                    // Diversion keeps them. The builder gets the same Diversion, which the next
                    // call's text filter consults.
                    this.DiversionSBPLDictionary_object = new Dictionary<DesignObject, Dictionary<string, SBPLCacheData>>(this.PreviousSBPLDictionary_object);
                    BodyCommand.DiversionSBPLDictionary_object = DiversionSBPLDictionary_object;
                    this.PreviousSBPLDictionary_object.Clear();
                }
                // 次のループのために、直前ディクショナリをクリア
                if (BodyCommand.PreviousSBPLDictionary_object != null)
                {
                    // If the builder's dictionary was adopted by reference above, this clears the
                    // same instance.
                    BodyCommand.PreviousSBPLDictionary_object.Clear();
                }
                if (this.PreviousSBPLDictionary_string != null)
                {
                    // The string-keyed Previous dictionary is copied into Diversion and handed to
                    // the builder in the same way as the object-keyed one.
                    this.DiversionSBPLDictionary_string = new Dictionary<string, Dictionary<DesignObject, SBPLCacheData>>(this.PreviousSBPLDictionary_string);
                    BodyCommand.DiversionSBPLDictionary_string = DiversionSBPLDictionary_string;
                    this.PreviousSBPLDictionary_string.Clear();
                }
                if (BodyCommand.PreviousSBPLDictionary_string != null)
                {
                    BodyCommand.PreviousSBPLDictionary_string.Clear();
                }
            }
            return true;
        }

        /// <summary>
        /// The key combines the page field with a type: 1 when the AI count is positive, else 2
        /// when the case-report count is positive, else 0. For example, fields "3", "2", "0" give
        /// "3_1", and "3", "0", "5" give "3_2". Non-numeric counts make int.Parse throw.
        /// </summary>
        private string GetVariableDesignSettingsDictionaryKey(string[] oObjectData)
        {
            var sPageNum = oObjectData[0];
            var sKeyAi = oObjectData[6];
            var sKeyCasereport = oObjectData[7];
            var nCountKeyAi = int.Parse(sKeyAi);
            var nCountKeyCasereport = int.Parse(sKeyCasereport);
            var nType = 0;
            if (nCountKeyAi > 0)
            {
                nType = 1;
            }
            else if (nCountKeyCasereport > 0)
            {
                nType = 2;
            }
            return sPageNum + "_" + nType.ToString();
        }

        /// <summary>
        /// Returns Cancel on cancellation, the failing result of CreateFixedDocument, or OK; on an
        /// exception the output document is cancelled and the exception rethrown. In every case an
        /// open document is ended.
        /// </summary>
        private EnumResult CreatePrintDocument()
        {
            // The whole operation is refused up front when the library cannot create symbol
            // objects.
            if (!Library.CanCreateSymbolObject())
            {
                throw new InvalidOperationException();
            }
            //Printer Documents.
            OutputDocument oOutputDocument = null;
            try
            {
                // The printable size, margin area, margin-reduced size and start point are fixed
                // once and reused for every page.
                GetPrintDocumentPageSize(out Size szPrintablePageSize, out Thickness thArea, out Size szMarginsPageSize, out Point ptStartPoint);

                // One design view serves every record and is disposed when the loop ends or
                // returns.
                using (DesignViewModelBase oDesignView = new DesignViewModelBase(m_oPrinterManager, true, false, m_oLayoutFile.DesignSettings.PrinterDpm, m_oLayoutFile.DesignSettings))
                {
                    oDesignView.BodyLayoutFullPath = m_sLayoutPath;
                    oDesignView.BodyLayoutCodePage = m_oLayoutFile.CodePageName;

                    LibSystemResource.IsRunOnlyOnceGcCollect = false;

                    // Records are read in turn from a view over the current mapped file until
                    // GetLayoutObjectDataForCreateCommand returns false.
                    using (MemoryMappedViewStream oDataStream = m_oCurrentMappedFile.CreateViewStream())
                    {
                        int nPrevRecordNum = -1;
                        //Create Print Command.
                        while (GetLayoutObjectDataForCreateCommand(oDataStream, out List<string[]> asData))
                        {
                            // The first row of each record's data is parsed as its head, which
                            // supplies the record number used for job splitting.
                            RecordHead oRecordHead = new RecordHead(asData.First());

                            //Create Body Command.
                            Canvas oFixedDoc = new Canvas()
                            {
                                Background = Brushes.Transparent,
                                Clip = new RectangleGeometry(new Rect(szMarginsPageSize)),
                                Height = szMarginsPageSize.Height,
                                MaxHeight = szMarginsPageSize.Height,
                                Width = szMarginsPageSize.Width,
                                MaxWidth = szMarginsPageSize.Width
                            };

                            // The canvas is filled between BeginInit and EndInit; on a failing
                            // result it returns before EndInit, and the finally still ends the
                            // output document.
                            oFixedDoc.BeginInit();

                            EnumResult eResult = CreateFixedDocument(oDesignView, asData, ptStartPoint, ref oFixedDoc);
                            //Error Check. 
                            if (eResult != EnumResult.OK)
                            {
                                return eResult;
                            }

                            oFixedDoc.EndInit();

                            //Create Printer Page.
                            FixedPage oFixedPage = new FixedPage()
                            {
                                Background = Brushes.Transparent,
                                Height = szPrintablePageSize.Height,
                                MaxHeight = szPrintablePageSize.Height,
                                Width = szPrintablePageSize.Width,
                                MaxWidth = szPrintablePageSize.Width,
                                Margin = thArea
                            };

                            // The canvas goes onto a printable-size page with the area thickness
                            // as margin, then is measured, arranged and laid out so its size is
                            // final before output.
                            oFixedPage.BeginInit();
                            oFixedPage.Children.Add(oFixedDoc);
                            oFixedPage.EndInit();
                            oFixedPage.Measure(szPrintablePageSize);
                            oFixedPage.Arrange(new Rect(new Point(), szPrintablePageSize));
                            oFixedPage.UpdateLayout();

                            ContainerVisual oContainerVisual = new ContainerVisual();
                            oContainerVisual.Children.Add(oFixedPage);

                            //Check if print job is divided.
                            IsDividePrintJob(oRecordHead, nPrevRecordNum, out bool bOutputStop, out int? nPrinterCopies,out int nRepeatOutput);

                            // When a job is open and the split check asks to stop, the current job
                            // is ended so this record starts a new job with its own copy count.
                            if (oOutputDocument != null && bOutputStop)
                            {
                                oOutputDocument.End();
                                oOutputDocument = null;
                            }

                            nPrevRecordNum = oRecordHead.RecordNum;
                            
                            // A new document goes to the named printer with the layout's print
                            // ticket and copies, or to m_sOutputFilePath when file output is set.
                            if (oOutputDocument == null)
                            {
                                //Create Output Document.
                                if (!m_bIsOutputFile)
                                {
                                    oOutputDocument = new OutputDocument(m_sPrinterName, m_oLayoutFile.DesignSettings.OutputPrintTicket, nPrinterCopies, m_sLayoutPath);
                                }
                                else
                                {
                                    oOutputDocument = new OutputDocument(m_sOutputFilePath);
                                }
                                oOutputDocument.Start();
                            }

                            // The same page visual is sent nRepeatOutput times, e.g. 3 gives three
                            // outputs; a value below 1 sends nothing for this record.
                            for (int nOutCounter = 1; nOutCounter <= nRepeatOutput; nOutCounter++)
                            {
                                // Cancellation is checked before each repeat, and only when
                                // m_oCancelToken holds a CancellationToken.
                                if (m_oCancelToken is System.Threading.CancellationToken oCancelToken)
                                {
                                    if (oCancelToken.IsCancellationRequested)
                                    {
                                        try
                                        {
                                            // The warning is shown even if Cancel throws; after
                                            // return, the outer finally still calls End on the
                                            // cancelled document.
                                            oOutputDocument.Cancel(false);
                                        }
                                        finally
                                        {
                                            //(Wrn99000001)：In Process Control へ操作取消を依頼する処理でエラーが発生しました、ドライバの状態を確認してください　 
                                            ShowError("Wrn99000001");
                                        }
                                        return EnumResult.Cancel;
                                    }
                                }

                                oOutputDocument.Output(oContainerVisual, false);
                            }     
                            
                            oContainerVisual = null;
                            oFixedPage = null;
                            // The print-history handler is notified once per record, after all
                            // repeats are sent.
                            if (this.HasPrintHistoryHandler)
                                this.PrintHistoryHandler.OnSentPrinter(System.DateTime.Now, m_dtBaseTime);

                            LibSystemResource.ExecuteOnlyOnceGcCollect();
                        }
                    }
                }
                return EnumResult.OK;
            }
            catch
            {
                // A failure cancels any open document before rethrowing; the finally below then
                // ends it.
                oOutputDocument?.Cancel(false);
                throw;
            }
            finally
            {
                oOutputDocument?.End();
            }
        }
        #endregion
    }
}
