/*
 * Rewrites a print job's record data for multi-sheet layouts and then turns that data into printer
 * commands. ReplaceDesignObjectDataFile copies the memory-mapped record file in up to three
 * passes. The first pass assigns sheet numbers, the second sets sort and cut marks from a
 * MultiSheetCutAnalyzer, and the third, for preview only, renumbers records by sheet. After each
 * pass the new file replaces m_oCurrentMappedFile. CheckMultipleSheetSettings rejects a layout
 * whose sheet size differs from its base layout by more than 0.1. CreateCommandFormat reads
 * m_oCurrentMappedFile page by page and builds overlay, front and back commands, which it sends
 * through an OutputCommand or, for ML components, collects in MLComponentPrintInfo.CommandInfos.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Threading.Tasks;

using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Input;
using Library = TELRIVIA.MLV5.Common.Design.Library;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// Create Command Proc
    /// </summary>
    public partial class CreatePrinterCommandProc
    {
        #region "Realize functions"

        /// <summary>Replace between columns of the data file sorting and cutting designated.</summary>
        /// <remarks>Replace IsMultiSetting column, MultiSheetNumber column, SortType column, CutType column.</remarks>
        private EnumResult ReplaceDesignObjectDataFile()
        {
            // The whole method runs inside this try. An exception is logged, reported as
            // Err08000001 with its message, and returns Error; a cancel returns Cancel; every
            // other path returns OK.
            try
            {
                // For a single-sheet layout the data file is left as it is and no mapped file is
                // created.
                if (!m_oLayoutFile.DesignSettings.MultipleSettings.IsMultiple)
                {
                    return EnumResult.OK;
                }

                // With preset data, the analyzer starts with 0 and gets a cut quantity per record
                // later through SetCutQty. Without preset data it is built only for the
                // PrintNumber cut type, with PrintNumber fixed up front. In every other case it
                // stays null, so the sort/cut pass below is skipped and the marks written by the
                // first pass are kept.
                MultiSheetCutAnalyzer oMultiSheetCutAnalyzer = null;
                if (this.PrintPresetData != null)
                {
                    if (this.PrintPresetData.CanExecuteMultipleSheetCut(m_oLayoutFile.DesignSettings.DeviceType))                       
                    {
                        oMultiSheetCutAnalyzer = new MultiSheetCutAnalyzer(0, m_oLayoutFile.DesignSettings.MultipleSettings.IsSplitSheetPerItem, m_oLayoutFile.DesignSettings.MultipleSettings.IsHeaderTailAnotherSheet);
                    }
                }
                else if (m_oPrintOperationSettings.PrintSettings.SortingMarkCutType == EnumSortingMarkCutType.PrintNumber)
                {
                    oMultiSheetCutAnalyzer = new MultiSheetCutAnalyzer(m_oPrintOperationSettings.PrintSettings.PrintNumber, m_oLayoutFile.DesignSettings.MultipleSettings.IsSplitSheetPerItem, m_oLayoutFile.DesignSettings.MultipleSettings.IsHeaderTailAnotherSheet);
                }                    

                MemoryMappedFile oWorkMappedFile = null;
                MemoryMappedViewStream oWorkMappedStream = null;
                try
                {
                    // The work file is a new named mapped file with a random name and 1024000
                    // bytes of capacity. WriteLine takes both the file and the stream by
                    // reference, so it may replace them; this is why the finally block disposes
                    // whatever the variables hold after the loop.
                    oWorkMappedFile = MemoryMappedFile.CreateNew(Path.GetRandomFileName(), 1024000);
                    oWorkMappedStream = oWorkMappedFile.CreateViewStream();
                    // The source is read through its own view stream, which the using block closes
                    // before the finally disposes the source file itself.
                    using (MemoryMappedViewStream oCurrentMappedStream = m_oCurrentMappedFile.CreateViewStream())
                    {
                        // nSheetNumber is the 1-based sheet being filled, and nPrintQty counts the
                        // items already placed on it. Because the count starts at 0, the first
                        // item lands on sheet 1 with a count of 1.
                        Int32 nSheetNumber = 1;
                        Int32 nPrintQty = 0;

                        // The sheet height in millimetres is converted to dots at the device's
                        // dots per millimetre. GetSheetAll derives from it the capacity that
                        // nPrintQty is compared against.
                        var nSheetDot = Library.MmToDot(m_oPrinter.PrinterInfo.Device.Dpm, (double)m_oLayoutFile.DesignSettings.SheetSettings.SheetHeight);
                        var nSheetAll = m_oLayoutFile.DesignSettings.MultipleSettings.GetSheetAll(nSheetDot);

                        // A value of 0 means no record has been written yet. Each record-change
                        // and head/tail test below requires a non-zero value, so none of them can
                        // open a new sheet for the very first item.
                        var nOldRecordNumber = 0;
                        // This flag is set after a head/tail item, so the next item is forced onto
                        // a fresh sheet and the head/tail item sits alone.
                        var bHeadTailJustPrinted = false;

                        // A non-ML run always uses Layout, so the Record and File branches below
                        // take effect only for ML components that carry MLComponentPrintInfo.
                        var ePrintJobSetting = EnumMLWatchDividePrintJob.Layout;
                        if (IsMLComponent)
                        {
                            ePrintJobSetting = this.MLComponentPrintInfo == null ? EnumMLWatchDividePrintJob.Layout : this.MLComponentPrintInfo.MLWatchDividePrintJob;
                        }

                        // Each iteration reads one data row. RecordHead exposes that row's header
                        // columns, and SetField writes them back into the same array.
                        while (!MemoryMappedStreamController.EndOfData(oCurrentMappedStream))
                        {
                            var oRecord = MemoryMappedStreamController.ReadFields(oCurrentMappedStream);
                            var oRecordHead = new RecordHead(oRecord);

                            // The cut quantity is fetched again only when the record number
                            // changes. The index is relative to m_nBeginRecordNumber: with a begin
                            // number of 10, record 11 asks for index 0 and record 12 for index 1.
                            if (this.PrintPresetData != null && oMultiSheetCutAnalyzer != null)
                            {
                                if (nOldRecordNumber != oRecordHead.RecordNum)
                                {
                                    EnumSortingMarkCutType eSortingMarkCutType;
                                    int nSortingMarkCutValue;
                                    this.PrintPresetData.GetSortingMarkCutType(m_oLayoutFile.DesignSettings.DeviceType, oRecordHead.RecordNum - m_nBeginRecordNumber - 1, out eSortingMarkCutType, out nSortingMarkCutValue);
                                    oMultiSheetCutAnalyzer.SetCutQty(nSortingMarkCutValue);                             
                                }
                            }

                            // A row with PrintQty above 1 becomes that many rows with PrintQty 1.
                            // For example, PrintQty 3 with both SortType and CutType set to
                            // Sorting gives a sort mark only on copy 1 and a cut mark only on copy
                            // 3, with copy 2 carrying neither.
                            var nRecordPrintQty = oRecordHead.PrintQty;
                            if (nRecordPrintQty > 1)
                            {
                                oRecordHead.PrintQty = 1;
                                // The original sort and cut values are captured before the loop
                                // because the copy loop overwrites them on oRecordHead.
                                var nSortType = oRecordHead.SortType;
                                var nCutType = oRecordHead.CutType;
                                for (var nQty = 1; nQty <= nRecordPrintQty; nQty++)
                                {
                                    if (nSortType == (int)EnumAdditionalPage.Sorting)
                                    {
                                        if (nQty == 1)
                                        {
                                            oRecordHead.SortType = (int)EnumAdditionalPage.Sorting;
                                        }
                                        else
                                        {
                                            oRecordHead.SortType = (int)EnumAdditionalPage.No;
                                        }
                                    }

                                    if (nCutType == (int)EnumAdditionalPage.Sorting)
                                    {
                                        if (nQty == nRecordPrintQty)
                                        {
                                            oRecordHead.CutType = (int)EnumAdditionalPage.Sorting;
                                        }
                                        else
                                        {
                                            oRecordHead.CutType = (int)EnumAdditionalPage.No;
                                        }
                                    }
                                    
                                    // The first matching rule decides the sheet. A head/tail row
                                    // after the first item always opens a new sheet. This rule
                                    // does not look at the record number, so every copy of a
                                    // head/tail record gets its own sheet.
                                    if (m_oLayoutFile.DesignSettings.MultipleSettings.IsHeaderTailAnotherSheet && nOldRecordNumber != 0
                                        && (oRecordHead.HeadLayout > 0 || oRecordHead.TailLayout > 0))
                                    {
                                        nSheetNumber++;
                                        nPrintQty = 1;
                                        bHeadTailJustPrinted = true;
                                    }
                                    else if (m_oLayoutFile.DesignSettings.MultipleSettings.IsSplitSheetPerItem && 
                                          nOldRecordNumber != 0 && nOldRecordNumber != oRecordHead.RecordNum)
                                    {
                                        // With split-per-item, a change of record number starts a
                                        // new sheet. Later copies of the same record carry the
                                        // same number, so they stay together until the capacity
                                        // rule moves them on.
                                        nSheetNumber++;
                                        nPrintQty = 1;
                                        bHeadTailJustPrinted = false;
                                    }
                                    else
                                    {   
                                        // On a colour printer, a change of record starts a new
                                        // sheet when jobs are divided by row in Layout mode, or
                                        // when the mode is Record. The parentheses tie the device
                                        // test to both job settings.
                                        if (m_oLayoutFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter && (((ePrintJobSetting == EnumMLWatchDividePrintJob.Layout) && ((m_oPrintOperationSettings.PrintSettings.DividePrintJob == EnumDividePrintJob.Row))) || ePrintJobSetting == EnumMLWatchDividePrintJob.Record)
                                            && nOldRecordNumber != 0 && nOldRecordNumber != oRecordHead.RecordNum)
                                        {
                                            nSheetNumber++;
                                            nPrintQty = 1;
                                            bHeadTailJustPrinted = false;
                                        }
                                        else if (bHeadTailJustPrinted)
                                        {
                                            // This is the item right after a head/tail item: it
                                            // opens a new sheet and clears the flag.
                                            nSheetNumber++;
                                            nPrintQty = 1;
                                            bHeadTailJustPrinted = false;
                                        }
                                        else
                                        {
                                            // Integer division is positive once nPrintQty reaches
                                            // nSheetAll. With nSheetAll 4, items get counts 1 to 4
                                            // on sheet 1; the fifth sees 4 / 4 = 1 and moves to
                                            // sheet 2 with a count of 1.
                                            if (nPrintQty / nSheetAll > 0)
                                            {
                                                nSheetNumber++;
                                                nPrintQty = 1;
                                            }
                                            else if (ePrintJobSetting == EnumMLWatchDividePrintJob.File 
                                                && nOldRecordNumber != 0 && nOldRecordNumber != oRecordHead.RecordNum)
                                            {
                                                // File mode opens a new sheet per record, but only
                                                // after the capacity test has not already opened
                                                // one.
                                                nSheetNumber++;
                                                nPrintQty = 1;
                                            }
                                            else
                                            {
                                                // No rule matched, so the item joins the current
                                                // sheet.
                                                nPrintQty++;
                                            }
                                        }
                                    }

                                    // The sheet number and flag must be set before SetField,
                                    // because the row array, not oRecordHead, is what gets
                                    // serialized.
                                    oRecordHead.IsMultiSetting = true;
                                    oRecordHead.MultiSheetNumber = nSheetNumber;
                                    oRecordHead.SetField(oRecord);

                                    // The row is rejoined with comma separators and double-quote
                                    // quoting and appended as one line to the work file.
                                    string strNewLine = LibString.MakeSeparatorText(oRecord, ',', '"', true, true);
                                    MemoryMappedStreamController.WriteLine(ref oWorkMappedFile, ref oWorkMappedStream, strNewLine);

                                    // The very first item cannot trigger the head/tail rule
                                    // because nOldRecordNumber is still 0. The flag is therefore
                                    // set here, after writing, so the next item opens sheet 2.
                                    if (m_oLayoutFile.DesignSettings.MultipleSettings.IsHeaderTailAnotherSheet && nOldRecordNumber == 0)
                                    {
                                        if (oRecordHead.HeadLayout > 0 || oRecordHead.TailLayout > 0)
                                        {
                                            bHeadTailJustPrinted = true;
                                        }
                                    }

                                    // This is updated after each copy, so the next copy or row
                                    // compares against this record.
                                    nOldRecordNumber = oRecordHead.RecordNum;

                                    // The analyzer sees every emitted item with its final sheet
                                    // number. From these it builds CutSheets, which the second
                                    // pass reads.
                                    if (oMultiSheetCutAnalyzer != null)
                                    {
                                        oMultiSheetCutAnalyzer.Analyze(oRecordHead);
                                    }
                                }
                            }
                            else
                            {
                                // A single-quantity row goes through the same ladder as one copy
                                // above. The two ladders have to be changed together to keep
                                // numbering consistent.
                                if (m_oLayoutFile.DesignSettings.MultipleSettings.IsHeaderTailAnotherSheet && nOldRecordNumber != 0
                                    && (oRecordHead.HeadLayout > 0 || oRecordHead.TailLayout > 0))
                                {
                                    nSheetNumber++;
                                    nPrintQty = 1;
                                    bHeadTailJustPrinted = true;
                                }
                                else if (m_oLayoutFile.DesignSettings.MultipleSettings.IsSplitSheetPerItem &&
                                      nOldRecordNumber != 0 && nOldRecordNumber != oRecordHead.RecordNum)
                                {
                                    nSheetNumber++;
                                    nPrintQty = 1;
                                    bHeadTailJustPrinted = false;
                                }
                                else
                                {
                                    if (m_oLayoutFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter && (((ePrintJobSetting == EnumMLWatchDividePrintJob.Layout) && ((m_oPrintOperationSettings.PrintSettings.DividePrintJob == EnumDividePrintJob.Row))) || ePrintJobSetting == EnumMLWatchDividePrintJob.Record)
                                        && nOldRecordNumber != 0 && nOldRecordNumber != oRecordHead.RecordNum)
                                    {
                                        nSheetNumber++;
                                        nPrintQty = 1;
                                        bHeadTailJustPrinted = false;
                                    }
                                    else if (bHeadTailJustPrinted)
                                    {
                                        nSheetNumber++;
                                        nPrintQty = 1;
                                        bHeadTailJustPrinted = false;
                                    }
                                    else
                                    {
                                        if (nPrintQty / nSheetAll > 0)
                                        {
                                            nSheetNumber++;
                                            nPrintQty = 1;
                                        }
                                        else if (ePrintJobSetting == EnumMLWatchDividePrintJob.File
                                            && nOldRecordNumber != 0 && nOldRecordNumber != oRecordHead.RecordNum)
                                        {
                                            nSheetNumber++;
                                            nPrintQty = 1;
                                        }
                                        else
                                        {
                                            nPrintQty++;
                                        }
                                    }
                                }

                                oRecordHead.IsMultiSetting = true;
                                oRecordHead.MultiSheetNumber = nSheetNumber;
                                oRecordHead.SetField(oRecord);

                                string strNewLine = LibString.MakeSeparatorText(oRecord, ',', '"', true, true);
                                MemoryMappedStreamController.WriteLine(ref oWorkMappedFile, ref oWorkMappedStream, strNewLine);

                                if (m_oLayoutFile.DesignSettings.MultipleSettings.IsHeaderTailAnotherSheet && nOldRecordNumber == 0)
                                {
                                    if (oRecordHead.HeadLayout > 0 || oRecordHead.TailLayout > 0)
                                    {
                                        bHeadTailJustPrinted = true;
                                    }
                                }

                                nOldRecordNumber = oRecordHead.RecordNum;

                                if (oMultiSheetCutAnalyzer != null)
                                {
                                    oMultiSheetCutAnalyzer.Analyze(oRecordHead);
                                }
                            }

                            // Cancellation is checked once per source row, after all its copies
                            // are written. The finally block still swaps the partly written work
                            // file into m_oCurrentMappedFile before Cancel is returned.
                            if (m_oCancelToken != null && m_oCancelToken.HasValue)
                            {
                                if (m_oCancelToken.Value.IsCancellationRequested)
                                {
                                    ShowError("Wrn99000001");

                                    return EnumResult.Cancel;
                                }
                            }
                        }
                    }

                    // Final runs only after every row has been analyzed, so CutSheets is complete
                    // before the second pass reads it.
                    if (oMultiSheetCutAnalyzer != null)
                    {
                        oMultiSheetCutAnalyzer.Final();                           
                    }
                }
                finally
                {
                    // The view stream is closed but the work file is kept. The old source file is
                    // disposed and the work file becomes the current file. This also happens on an
                    // exception, so the current file always refers to the newest copy.
                    if (oWorkMappedStream != null)
                    {
                        oWorkMappedStream.Dispose();
                    }

                    if (m_oCurrentMappedFile != null)
                    {
                        m_oCurrentMappedFile.Dispose();
                    }
                    m_oCurrentMappedFile = oWorkMappedFile;
                }

                // This second pass rebuilds SortType and CutType from sheet numbers alone,
                // replacing the per-copy values from the first pass. For example, with CutSheets
                // {2, 5}, sheets 1, 3 and 6 get a sort mark and sheets 2 and 5 get a cut mark.
                if (oMultiSheetCutAnalyzer != null)
                {
                    try
                    {
                        // The same create-copy-swap pattern as the first pass is used, but this
                        // pass has no cancellation check.
                        oWorkMappedFile = MemoryMappedFile.CreateNew(Path.GetRandomFileName(), 1024000);
                        oWorkMappedStream = oWorkMappedFile.CreateViewStream();
                        using (MemoryMappedViewStream oCurrentMappedStream = m_oCurrentMappedFile.CreateViewStream())
                        {
                            while (!MemoryMappedStreamController.EndOfData(oCurrentMappedStream))
                            {
                                var oRecord = MemoryMappedStreamController.ReadFields(oCurrentMappedStream);
                                var oRecordHead = new RecordHead(oRecord);

                                // Checking MultiSheetNumber - 1 looks at the previous sheet: a
                                // sheet that follows a cut starts a new sorted group, and sheet 1
                                // always does.
                                if (oRecordHead.MultiSheetNumber == 1 || oMultiSheetCutAnalyzer.CutSheets.Contains(oRecordHead.MultiSheetNumber - 1))
                                {
                                    oRecordHead.SortType = (int)EnumAdditionalPage.Sorting;
                                }
                                else
                                {
                                    oRecordHead.SortType = (int)EnumAdditionalPage.No;
                                }

                                // The cut mark goes on every row of a sheet listed in CutSheets,
                                // so all items on that sheet carry the same cut value.
                                if (oMultiSheetCutAnalyzer.CutSheets.Contains(oRecordHead.MultiSheetNumber))
                                {
                                    oRecordHead.CutType = (int)EnumAdditionalPage.Sorting;
                                }
                                else
                                {
                                    oRecordHead.CutType = (int)EnumAdditionalPage.No;
                                }

                                oRecordHead.SetField(oRecord);

                                string strNewLine = LibString.MakeSeparatorText(oRecord, ',', '"', true, true);
                                MemoryMappedStreamController.WriteLine(ref oWorkMappedFile, ref oWorkMappedStream, strNewLine);
                            }
                        }
                    }
                    finally
                    {
                        if (oWorkMappedStream != null)
                        {
                            oWorkMappedStream.Dispose();
                        }

                        if (m_oCurrentMappedFile != null)
                        {
                            m_oCurrentMappedFile.Dispose();
                        }
                        m_oCurrentMappedFile = oWorkMappedFile;
                    }
                }

                // For preview, each row's record number becomes its sheet number, so rows on the
                // same sheet share one record number in the file that follows.
                if (m_bPreview)
                {
                    // The variables are cleared first so that, if creating the new file fails, the
                    // finally block does not dispose the previous pass's stream again.
                    oWorkMappedFile = null;
                    oWorkMappedStream = null;
                    try
                    {
                        oWorkMappedFile = MemoryMappedFile.CreateNew(Path.GetRandomFileName(), 1024000);
                        oWorkMappedStream = oWorkMappedFile.CreateViewStream();
                        using (MemoryMappedViewStream oCurrentMappedStream = m_oCurrentMappedFile.CreateViewStream())
                        {
                            while (!MemoryMappedStreamController.EndOfData(oCurrentMappedStream))
                            {
                                var oRecord = MemoryMappedStreamController.ReadFields(oCurrentMappedStream);
                                var oRecordHead = new RecordHead(oRecord);
                                // Only RecordNum is changed here; sort and cut marks from the
                                // earlier passes are copied through unchanged.
                                oRecordHead.RecordNum = oRecordHead.MultiSheetNumber;
                                oRecordHead.SetField(oRecord);

                                string strNewLine = LibString.MakeSeparatorText(oRecord, ',', '"', true, true);
                                MemoryMappedStreamController.WriteLine(ref oWorkMappedFile, ref oWorkMappedStream, strNewLine);
                                
                                // In the preview pass, cancellation is checked after every row.
                                if (m_oCancelToken != null && m_oCancelToken.HasValue)
                                {
                                    if (m_oCancelToken.Value.IsCancellationRequested)
                                    {
                                        ShowError("Wrn99000001");

                                        return EnumResult.Cancel;
                                    }
                                }
                            }
                        }
                    }
                    finally
                    {
                        if (oWorkMappedStream != null)
                        {
                            oWorkMappedStream.Dispose();
                        }

                        if (m_oCurrentMappedFile != null)
                        {
                            m_oCurrentMappedFile.Dispose();
                        }
                        m_oCurrentMappedFile = oWorkMappedFile;
                    }
                }

                return EnumResult.OK;
            }
            catch (Exception oe)
            {
                // The log gets the full exception, while the user sees Err08000001 with only the
                // message text.
                PutExceptionLog(oe);
                ShowError("Err08000001", oe.Message);
            }
            return EnumResult.Error;
        }

        /// <summary>A check of the multiple sheet setting.</summary>
        private EnumResult CheckMultipleSheetSettings()
        {
            // The check is skipped entirely for the Telrivia printer device type and for
            // single-sheet layouts.
            if (m_oLayoutFile.DesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                return EnumResult.OK;
            }

            if(!m_oLayoutFile.DesignSettings.MultipleSettings.IsMultiple)
            {
                return EnumResult.OK;
            }

            // Sizes are compared only when a base layout is attached; without one the check
            // passes.
            if (m_oLayoutFile.DesignSettings.LayoutDesignSettings != null)
            {
                decimal dMasterLayoutSheetWidth  = m_oLayoutFile.DesignSettings.SheetSettings.SheetWidth;
                decimal dMasterLayoutSheetHeight = m_oLayoutFile.DesignSettings.SheetSettings.SheetHeight;
                decimal dBaseLayoutSheetWidth    = m_oLayoutFile.DesignSettings.LayoutDesignSettings.SheetSettings.SheetWidth;
                decimal dBaseLayoutSheetHeight   = m_oLayoutFile.DesignSettings.LayoutDesignSettings.SheetSettings.SheetHeight;

                // For a colour printer the printable areas are compared, meaning each sheet minus
                // its own four margins. For example, a width of 100 with 5 and 5 margins compares
                // as 90.
                if (m_oLayoutFile.DesignSettings.DeviceType == EnumDeviceType.ColorPrinter)
                {
                    dMasterLayoutSheetWidth  -= m_oLayoutFile.DesignSettings.PrintDetailSettings.MarginLeft;
                    dMasterLayoutSheetWidth  -= m_oLayoutFile.DesignSettings.PrintDetailSettings.MarginRight;
                    dMasterLayoutSheetHeight -= m_oLayoutFile.DesignSettings.PrintDetailSettings.MarginTop;
                    dMasterLayoutSheetHeight -= m_oLayoutFile.DesignSettings.PrintDetailSettings.MarginBottom;

                    dBaseLayoutSheetWidth    -= m_oLayoutFile.DesignSettings.LayoutDesignSettings.PrintDetailSettings.MarginLeft;
                    dBaseLayoutSheetWidth    -= m_oLayoutFile.DesignSettings.LayoutDesignSettings.PrintDetailSettings.MarginRight;
                    dBaseLayoutSheetHeight   -= m_oLayoutFile.DesignSettings.LayoutDesignSettings.PrintDetailSettings.MarginTop;
                    dBaseLayoutSheetHeight   -= m_oLayoutFile.DesignSettings.LayoutDesignSettings.PrintDetailSettings.MarginBottom;
                }

                // Absolute differences make the direction irrelevant. Widths of 90.00 and 90.15
                // differ by 0.15 and fail, while 90.00 and 90.10 differ by exactly 0.10 and pass,
                // because the test is strictly greater than.
                var dSheetWidthDifference  = Math.Abs(dMasterLayoutSheetWidth - dBaseLayoutSheetWidth);
                var dSheetHeightDifference = Math.Abs(dMasterLayoutSheetHeight - dBaseLayoutSheetHeight);

                // 0.1mmを超える差があったらエラー扱いとする。
                if (dSheetWidthDifference > 0.1m || dSheetHeightDifference > 0.1m)
                {
                    // The error is shown without a message argument, and no commands are created
                    // by this method.
                    ShowError("Err08000001");
                    return EnumResult.Error;
                }
            }
            return EnumResult.OK;
        }

        /// <summary>Create a world of the order of printer sequence commands.</summary>
        private EnumResult CreateCommandFormat()
        {
            //変数ごとの遷移シーケンス作成
            List<SequencePrinterInfo> oSequencePrinterInfos = new List<SequencePrinterInfo>();
            // Layout variables are added first and global variables second, both appended to the
            // same list through the ref parameter. That combined list is what each
            // BodyCommandBuilder receives.
            GetPrinterSequence(false, m_oLayoutFile.Variables, ref oSequencePrinterInfos);

            if (m_oGlobalFile != null)
            {
                GetPrinterSequence(true, m_oGlobalFile.Variables, ref oSequencePrinterInfos);
            }


            // 出力処理
            OutputCommand oOutput = null;
            BaseCommandBuilder oBaseCommandBuilder = null;
            BodyCommandBuilder oBodyCommandBuilder = null;

            // For an ML component no OutputCommand is created and oOutput stays null. Every later
            // use of oOutput is therefore guarded by a not-ML test.
            if (IsMLComponent)
            {
                // MLComponent用
                oBaseCommandBuilder = new BaseCommandBuilder(m_sLayoutName, m_oPrinter);
                oBodyCommandBuilder = new BodyCommandBuilder(m_sLayoutName, m_oLayoutFile, m_oPrinter, m_oPrintOperationSettings, oSequencePrinterInfos);

                // MLWatch 印刷ジョブ生成用の情報をセット
                oBaseCommandBuilder.MLComponentPrintInfo   = this.MLComponentPrintInfo;
                oBaseCommandBuilder.PrintErrorCorection   = m_oPrintErrorCorection;

                // MLWatch 印刷ジョブ生成用の情報をセット
                oBodyCommandBuilder.MLComponentPrintInfo   = this.MLComponentPrintInfo;
                oBodyCommandBuilder.PrintErrorCorection   = m_oPrintErrorCorection;

                oBodyCommandBuilder.IsPreviousCommandDiversion = m_bIsPreviousCommandDiversion;
                oBodyCommandBuilder.IsWinFontGDIDrawing = m_bIsWinFontGDIDrawing;
            }
            else if (!m_bIsOutputFile)
            {
                // Cloud output is addressed by printer name, group name and ID, device ID and
                // thread ID, plus the auto-print and test-print-name flags.
                if (m_ePrintDestination == EnumPrintDestination.CloudPrinter)
                {
                    oOutput = new OutputCommand(m_sLayoutName, m_sLayoutPath, m_sCloudPrinterName, m_sCloudPrinterGroupName, m_sCloudPrinterGroupID, m_nCloudPrinterDeviceID, m_sCloudPrinterThreadID, m_bIsAutoPrint, m_bIsCloudPrintTestPrintName);
                    oBaseCommandBuilder = new BaseCommandBuilder(m_sLayoutName, m_oPrinter);
                    oBodyCommandBuilder = new BodyCommandBuilder(m_sLayoutName, m_oLayoutFile, m_oPrinter, m_oPrintOperationSettings, oSequencePrinterInfos);
                    oBodyCommandBuilder.IsPreviousCommandDiversion = m_bIsPreviousCommandDiversion;
                    oBodyCommandBuilder.IsWinFontGDIDrawing = m_bIsWinFontGDIDrawing;
                }
                else
                {
                    oOutput = new OutputCommand(m_sPrinterName, m_sLayoutPath);
                    oBaseCommandBuilder = new BaseCommandBuilder(m_sLayoutName, m_oPrinter);
                    oBodyCommandBuilder = new BodyCommandBuilder(m_sLayoutName, m_oLayoutFile, m_oPrinter, m_oPrintOperationSettings, oSequencePrinterInfos);
                    oBodyCommandBuilder.IsPreviousCommandDiversion = m_bIsPreviousCommandDiversion;
                    oBodyCommandBuilder.IsWinFontGDIDrawing = m_bIsWinFontGDIDrawing;
                }
            }
            else
            {
                // When m_bIsOutputFile is set, commands go to m_sOutputFilePath whatever the print
                // destination is.
                oOutput = new OutputCommand(m_sOutputFilePath);
                oBaseCommandBuilder = new BaseCommandBuilder(m_sLayoutName, m_oPrinter);
                oBodyCommandBuilder = new BodyCommandBuilder(m_sLayoutName, m_oLayoutFile, m_oPrinter, m_oPrintOperationSettings, oSequencePrinterInfos);
                oBodyCommandBuilder.IsPreviousCommandDiversion = m_bIsPreviousCommandDiversion;
                oBodyCommandBuilder.IsWinFontGDIDrawing = m_bIsWinFontGDIDrawing;
            }

            #region For Tracelog

            // Each run gives the body builder empty SBPL cache dictionaries, so cached command
            // data never carries over from a previous call of this method.
            oBaseCommandBuilder.PrintHistoryHandler = this.PrintHistoryHandler;
            oBodyCommandBuilder.TraceLogHandler = this.TraceLogHandler;
            oBodyCommandBuilder.WinFontLogHandler = this.WinFontLogHandler;
            oBodyCommandBuilder.WinFontLogDrawingNumOfTimes = this.WinFontLogDrawingNumOfTimes;

            oBodyCommandBuilder.PreviousSBPLDictionary_object = new Dictionary<DesignObject, Dictionary<string, SBPLCacheData>>();
            oBodyCommandBuilder.DiversionSBPLDictionary_object = new Dictionary<DesignObject, Dictionary<string, SBPLCacheData>>();

            oBodyCommandBuilder.PreviousSBPLDictionary_string = new Dictionary<string, Dictionary<DesignObject, SBPLCacheData>>();
            oBodyCommandBuilder.DiversionSBPLDictionary_string = new Dictionary<string, Dictionary<DesignObject, SBPLCacheData>>();

            #endregion

            // For ML components, the Load and Save overlay types require CanFormOverlay. If it
            // fails, Error is returned before any output is started. Types other than None, Load
            // and Save fall back to IsExecuteFormOverLay, as for non-ML runs.
            bool bIsFormOver = false;
            if (!IsMLComponent)
            {
                bIsFormOver = IsExecuteFormOverLay();
            }
            else
            {
                if (m_oMLComponentPrintInfo.FormoverlayType == MLComponentFormoverlayTypes.None)
                {
                    bIsFormOver = false;
                }
                else if (m_oMLComponentPrintInfo.FormoverlayType == MLComponentFormoverlayTypes.Load)
                {
                    if (!CanFormOverlay())
                    {
                        return EnumResult.Error;
                    }
                    bIsFormOver = true;
                }
                else if (m_oMLComponentPrintInfo.FormoverlayType == MLComponentFormoverlayTypes.Save)
                {
                    if (!CanFormOverlay())
                    {
                        return EnumResult.Error;
                    }
                    bIsFormOver = true;
                }
                else
                {
                    bIsFormOver = IsExecuteFormOverLay();
                }
            }

            // The expanded print area is used only when the printer's area can expand and the
            // layout also requests expansion.
            bool bIsADS = m_oPrinter.PrinterInfo.Area.CanExpand && m_oLayoutFile.DesignSettings.PrintDetailSettings.IsPrintAreaExpansion ? true :false;
            // When bIsSaveCommand is true, no overlay save command is emitted. ML Load mode starts
            // with it set, so its pages use only the load command types.
            bool bIsSaveCommand = false;
            if (IsMLComponent)
            {
                if (m_oMLComponentPrintInfo.FormoverlayType == MLComponentFormoverlayTypes.Load)
                {
                    bIsSaveCommand = true;
                }
                else
                {
                    bIsSaveCommand = false;
                }
            }
            // Both-sided output is chosen when the layout has a back design; each page is then
            // emitted twice, front and back.
            bool bIsBothSide = HasBackDesign(m_oLayoutFile);

            bool bIsCancel = false;
            // The finally block guarantees that a non-ML output is cancelled when needed and
            // always ended, even on an exception.
            try
            {
                if (!IsMLComponent)
                {
                    oOutput.Start();
                }

                // This is the starting command type for the first page. The overlay branch below
                // can switch it to a load type for later pages.
                EnumBaseCommandType eBaseCommandType = bIsADS ? EnumBaseCommandType.Expanded : EnumBaseCommandType.FrontSide;
                if (IsMLComponent && m_oMLComponentPrintInfo.FormoverlayType == MLComponentFormoverlayTypes.Load)
                {
                    eBaseCommandType = bIsADS ? EnumBaseCommandType.ExpandedLoad : EnumBaseCommandType.FormoverlayLoad;
                }

                // The flag is reset before the page loop so that ExecuteOnlyOnceGcCollect at the
                // end of each page starts from a fresh state for this run.
                LibSystemResource.IsRunOnlyOnceGcCollect = false;
                Task task = null;
                using (MemoryMappedViewStream oCurrentMappedStream = m_oCurrentMappedFile.CreateViewStream())
                {
                    // These are the class's own cache fields, separate from the dictionaries given
                    // to oBodyCommandBuilder above.
                    if (m_bIsPreviousCommandDiversion)
                    {
                        // Win32フォントのログ機能を使用して印刷した場合、帳票毎にシーク位置が戻るため
                        // ここで内部キャッシュデータをリセットする
                        m_oDiversionSBPLDictionary_object = new Dictionary<DesignObject, Dictionary<string, SBPLCacheData>>();
                        m_oPreviousSBPLDictionary_object = new Dictionary<DesignObject, Dictionary<string, SBPLCacheData>>();
                        m_oDiversionSBPLDictionary_string = new Dictionary<string, Dictionary<DesignObject, SBPLCacheData>>();
                        m_oPreviousSBPLDictionary_string = new Dictionary<string, Dictionary<DesignObject, SBPLCacheData>>();
                    }
                    List<string[]> oData;
                    // Each iteration receives one page's rows in oData. The first row's header
                    // decides whether the page is a head or tail page.
                    while (GetLayoutObjectDataForCreateCommand(oCurrentMappedStream, out oData))
                    {
                        var eResult = EnumResult.OK;

                        // Tracelog
                        if (HasTraceLogHandler)
                        {
                            this.TraceLogHandler.UpdatePageNumber();
                        }

                        // For Win32 font log
                        if (HasWinFontLogHandler)
                        {
                            this.WinFontLogHandler.UpdatePageNumber();
                        }

                        var oRecordHead = new RecordHead(oData.First());
                        // The overlay save runs on the first page that is neither head nor tail,
                        // and only once. After that, bIsSaveCommand is true and later pages use
                        // the load command type.
                        if (bIsFormOver && !bIsSaveCommand && oRecordHead.HeadLayout < 1 && oRecordHead.TailLayout < 1)
                        {
                            //長帳票の各印刷では、フォームオーバレイは1回だけさせるためここで印刷済みフラグを設定する。
                            //フォームオーバレイとは、表面背景印刷のこと。
                            if (HasTraceLogHandler)
                            {
                                this.TraceLogHandler.SetSheetSide(EnumTraceSheetSide.FormOverLay);
                            }

                            // For Win32 font log
                            if (HasWinFontLogHandler)
                            {
                                this.WinFontLogHandler.SetSheetSide(EnumTraceSheetSide.FormOverLay);
                            }

                            // Added because log trace
                            eResult = CreateCommandFormat(oData, bIsADS ? EnumBaseCommandType.ExpandedSave : EnumBaseCommandType.FormoverlaySave, IsLastPrintData(oCurrentMappedStream), ref oBaseCommandBuilder, ref oBodyCommandBuilder);
                            // A failed build sets bIsCancel, so the finally block cancels the
                            // output before ending it.
                            if (eResult != EnumResult.OK)
                            {
                                bIsCancel = true;
                                return eResult;
                            }

                            if (!IsMLComponent)
                            {
                                if (!m_bIsOutputFile && m_ePrintDestination == EnumPrintDestination.CloudPrinter && m_oPrintOperationSettings.PrintSettings.IsSASAPITASK)
                                {
                                    // In the background-task mode, the previous send is awaited
                                    // before the next is scheduled. At most one send is in flight,
                                    // and pages reach the printer in order.
                                    if (task != null)
                                    {
                                        Task.WaitAll(new Task[] { task });
                                    }
                                    task = Task.Run(() =>
                                    {
                                        oOutput.Output(oBaseCommandBuilder.HeaderCommand, oBodyCommandBuilder.BodyCommand, oBaseCommandBuilder.FooterCommand);
                                        
                                    });
                                }
                                else
                                {
                                    // For cloud printing without background tasks, the page number
                                    // is advanced before each send.
                                    if (m_ePrintDestination == EnumPrintDestination.CloudPrinter)
                                    {
                                        oOutput.UpdatePageNumber();
                                    }
                                    oOutput.Output(oBaseCommandBuilder.HeaderCommand, oBodyCommandBuilder.BodyCommand, oBaseCommandBuilder.FooterCommand);
                                }
                            }
                            else
                            {
                                // The overlay save is stored as a single-sided front command, even
                                // in a both-sided job.
                                MLComponentCommandInfo oMLCompInfo = new MLComponentCommandInfo()
                                {
                                    IsBothSide = false,
                                    IsBackCommand = false,
                                    FormoverlayClear = oBaseCommandBuilder.FormoverlayClear,
                                    HeaderAckCount = oBaseCommandBuilder.HeaderBlockCount,
                                    FooterAckCount = oBaseCommandBuilder.FooterBlockCount,
                                    HeaderCommand = oBaseCommandBuilder.HeaderCommand,
                                    BodyCommand = oBodyCommandBuilder.BodyCommand,
                                    FooterCommand = oBaseCommandBuilder.FooterCommand
                                };
                                this.MLComponentPrintInfo.CommandInfos.Add(oMLCompInfo);
                            }

                            // From second page, In consideration of the background, and to perform printing once again
                            eBaseCommandType = bIsADS ? EnumBaseCommandType.ExpandedLoad : EnumBaseCommandType.FormoverlayLoad;
                            // From here on the overlay is loaded rather than saved. The same page
                            // is still emitted as a normal front page just below.
                            bIsSaveCommand = true;

                            // ML Save mode stops once the overlay command is stored, so it never
                            // emits page content.
                            if (IsMLComponent && m_oMLComponentPrintInfo.FormoverlayType == MLComponentFormoverlayTypes.Save)
                            {
                                return EnumResult.OK;
                            }
                        }

                        if (HasTraceLogHandler)
                        {
                            this.TraceLogHandler.SetSheetSide(bIsBothSide ? EnumTraceSheetSide.FrontSide : EnumTraceSheetSide.FrontSide);
                        }

                        // For Win32 font log
                        if (HasWinFontLogHandler)
                        {
                            this.WinFontLogHandler.SetSheetSide(bIsBothSide ? EnumTraceSheetSide.FrontSide : EnumTraceSheetSide.FrontSide);
                        }

                        // A both-sided job always uses FrontSide for the front pass, which
                        // replaces any overlay load type chosen above.
                        eBaseCommandType = bIsBothSide ? EnumBaseCommandType.FrontSide : eBaseCommandType;
                        // IsLastPrintData is evaluated against the stream's current position,
                        // after this page's rows have been read.
                        eResult = CreateCommandFormat(oData, eBaseCommandType, IsLastPrintData(oCurrentMappedStream), ref oBaseCommandBuilder, ref oBodyCommandBuilder);
                        if (eResult != EnumResult.OK)
                        {
                            bIsCancel = true;
                            return eResult;
                        }

                        if (!IsMLComponent)
                        {
                            if (!m_bIsOutputFile && m_ePrintDestination == EnumPrintDestination.CloudPrinter && m_oPrintOperationSettings.PrintSettings.IsSASAPITASK)
                            {
                                if (task != null)
                                {
                                    Task.WaitAll(new Task[] { task });
                                }
                                task = Task.Run(() =>
                                {
                                    oOutput.Output(oBaseCommandBuilder.HeaderCommand, oBodyCommandBuilder.BodyCommand, oBaseCommandBuilder.FooterCommand);
                                    
                                });
                            }
                            else
                            {
                                if (m_ePrintDestination == EnumPrintDestination.CloudPrinter)
                                {
                                    oOutput.UpdatePageNumber();
                                }
                                oOutput.Output(oBaseCommandBuilder.HeaderCommand, oBodyCommandBuilder.BodyCommand, oBaseCommandBuilder.FooterCommand);
                                // The send time is recorded against m_dtBaseTime only on this
                                // synchronous path, and never for overlay save commands.
                                if (HasPrintHistoryHandler)
                                {
                                    PrintHistoryHandler.OnSentPrinter(DateTime.Now, m_dtBaseTime );
                                }
                            }
                        }
                        else
                        {
                            MLComponentCommandInfo oMLCompInfo = new MLComponentCommandInfo()
                            {
                                IsBothSide = bIsBothSide,
                                IsBackCommand = false,
                                FormoverlayClear = oBaseCommandBuilder.FormoverlayClear,
                                HeaderAckCount = oBaseCommandBuilder.HeaderBlockCount,
                                FooterAckCount = oBaseCommandBuilder.FooterBlockCount,
                                HeaderCommand = oBaseCommandBuilder.HeaderCommand,
                                BodyCommand = oBodyCommandBuilder.BodyCommand,
                                FooterCommand = oBaseCommandBuilder.FooterCommand
                            };
                            this.MLComponentPrintInfo.CommandInfos.Add(oMLCompInfo);
                        }

                        // The back pass reuses the same page rows with BackSide. The next page's
                        // front pass sets the type back to FrontSide.
                        if (bIsBothSide)
                        {
                            if (HasTraceLogHandler)
                            {
                                this.TraceLogHandler.SetSheetSide(EnumTraceSheetSide.BackSide);
                            }

                            // For Win32 font log
                            if (HasWinFontLogHandler)
                            {
                                this.WinFontLogHandler.SetSheetSide(EnumTraceSheetSide.BackSide);
                            }

                            eBaseCommandType = EnumBaseCommandType.BackSide;
                            eResult = CreateCommandFormat(oData, eBaseCommandType, IsLastPrintData(oCurrentMappedStream), ref oBaseCommandBuilder, ref oBodyCommandBuilder);
                            if (eResult != EnumResult.OK)
                            {
                                bIsCancel = true;
                                return eResult;
                            }

                            if (!IsMLComponent)
                            {
                                if (!m_bIsOutputFile && m_ePrintDestination == EnumPrintDestination.CloudPrinter && m_oPrintOperationSettings.PrintSettings.IsSASAPITASK)
                                {
                                    if (task != null)
                                    {
                                        Task.WaitAll(new Task[] { task });
                                    }
                                    task = Task.Run(() =>
                                    {
                                        oOutput.Output(oBaseCommandBuilder.HeaderCommand, oBodyCommandBuilder.BodyCommand, oBaseCommandBuilder.FooterCommand);
                                        
                                    });
                                }
                                else
                                {
                                    if (m_ePrintDestination == EnumPrintDestination.CloudPrinter)
                                    {
                                        oOutput.UpdatePageNumber();
                                    }
                                    oOutput.Output(oBaseCommandBuilder.HeaderCommand, oBodyCommandBuilder.BodyCommand, oBaseCommandBuilder.FooterCommand);
                                    if (HasPrintHistoryHandler)
                                    {
                                        PrintHistoryHandler.OnSentPrinter(DateTime.Now, m_dtBaseTime);
                                    }
                                }
                            }
                            else
                            {
                                MLComponentCommandInfo oMLCompInfo = new MLComponentCommandInfo()
                                {
                                    IsBothSide = bIsBothSide,
                                    IsBackCommand = true,
                                    FormoverlayClear = oBaseCommandBuilder.FormoverlayClear,
                                    HeaderAckCount = oBaseCommandBuilder.HeaderBlockCount,
                                    FooterAckCount = oBaseCommandBuilder.FooterBlockCount,
                                    HeaderCommand = oBaseCommandBuilder.HeaderCommand,
                                    BodyCommand = oBodyCommandBuilder.BodyCommand,
                                    FooterCommand = oBaseCommandBuilder.FooterCommand
                                };
                                this.MLComponentPrintInfo.CommandInfos.Add(oMLCompInfo);
                            }
                        }

                        // Cancellation is checked once per page, after all sides of that page are
                        // built and sent. bIsCancel is set so the output is cancelled in the
                        // finally block.
                        if (m_oCancelToken != null && m_oCancelToken.HasValue)
                        {
                            if (m_oCancelToken.Value.IsCancellationRequested)
                            {
                                bIsCancel = true;
                                ShowError("Wrn99000001");

                                return EnumResult.Cancel;
                            }
                        }

                        // This runs at the end of every completed page.
                        LibSystemResource.ExecuteOnlyOnceGcCollect();
                    }
                }
                // In task mode, Complete follows the wait for the last send and is reached only if
                // at least one send was scheduled. The other modes call Complete directly.
                if (!IsMLComponent)
                {
                    if (!m_bIsOutputFile && m_ePrintDestination == EnumPrintDestination.CloudPrinter && m_oPrintOperationSettings.PrintSettings.IsSASAPITASK)
                    {
                        if (task != null)
                        {
                            Task.WaitAll(new Task[] { task });
                            oOutput.Complete();
                        }
                    }
                    else
                    {
                        oOutput.Complete();
                    }
                }
            }
            finally
            {
                // After an error or a cancel, non-cloud output is cancelled and cloud output uses
                // CancelCloudPrint. If CancelCloudPrint throws, End still runs before the
                // exception is rethrown. Other exceptions leave bIsCancel false, so only End runs.
                if (bIsCancel && !IsMLComponent)
                {
                    if (m_ePrintDestination != EnumPrintDestination.CloudPrinter)
                    {
                        oOutput.Cancel();
                    }
                    else
                    {
                        try
                        {
                            oOutput.CancelCloudPrint();
                        }
                        catch
                        {
                            if (!IsMLComponent)
                            {
                                oOutput.End();
                            }
                            
                            throw;
                        }
                    }
                }

                // End runs for every non-ML run, after Complete or Cancel.
                if (!IsMLComponent)
                {
                    oOutput.End();
                }
            }
            // OK is returned once every page has been built and, for non-ML runs, completed and
            // ended.
            return EnumResult.OK;
        }
        #endregion

    }
}
