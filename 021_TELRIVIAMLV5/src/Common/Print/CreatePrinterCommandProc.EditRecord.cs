/*
 * Rewrites the record data held in the class's memory-mapped file in two passes, stamping each
 * record's header with print control values. The first pass reads each record, refreshes its
 * sequence variables and picks a sort/cut mark mode. It then writes the record once, or splits it
 * into several lines by cut quantity, numbering head and tail layouts by the configured output
 * timings and grouping print quantities between tails. The finished temporary map replaces
 * m_oCurrentMappedFile, sequence variables are recalculated, and a second pass writes every line
 * again with the total print quantity of its tail group. Cancellation between records and caught
 * exceptions end the work early and are reported through the returned EnumResult.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.Print
{
    public partial class CreatePrinterCommandProc
    {
        /// <summary>
        /// Returns OK only after both passes complete, Cancel when the cancellation token is
        /// signalled between records, and Error when an exception is caught and logged. It needs
        /// m_oCurrentMappedFile to hold the input records on entry and leaves it pointing at the
        /// rewritten data. The begin and end record numbers, head and tail files, print settings
        /// and variable lists must all be set before the call, because every record is judged
        /// against them.
        /// </summary>
        EnumResult EditRecord()
        {
            // Any exception from either pass reaches the catch at the end, which logs it, shows a
            // message and returns Error; the finally block of the pass that was running has
            // already swapped the maps by then.
            try
            {
                // nPrintQtyTotal sums the PrintQty of every input record and is the fallback total
                // in the second pass when no quantity group was recorded. nPrintQty is the running
                // quantity since the last line that took a tail, and it is reset each time a group
                // is closed.
                int nPrintQtyTotal = 0;
                int nPrintQty = 0;

                // nRec numbers output lines, not input records: it starts at the begin record
                // number and goes up once per written line, so a record split into three chunks
                // advances it by three. The group boundaries stored in totalQtyInfoList use this
                // numbering, and the second pass rebuilds the same numbering to look them up.
                int nRec = m_nBeginRecordNumber;

                // Head and tail layout numbers are handed out from 1 upward, one per line that
                // receives a head or tail; a line that gets none is stamped with 0. For example,
                // Row timing over three unsplit records yields heads 1, 2 and 3 and tails 1, 2 and
                // 3.
                int nHeadLayout = 1;
                int nTailLayout = 1;

                // Set once the first ML component line has been given a sort mark, so that when
                // the ML component's SortMark is on, only the first output line of the whole run
                // carries it, whichever path writes that line.
                bool bSortMarkOfMLComponent = false;

                //シート種類がﾀｸﾞの場合
                bool bTagSheetType = false;
                // Tag sheets force both sort and cut marks on in the Operation, Page and ItemValue
                // modes, allow sort-mark printers to split PrintNumber records, and are excluded
                // from the ML component mark override further down.
                if (this.m_oLayoutFile.DesignSettings.SheetSettings.SheetType == EnumSheetType.Tag)
                {
                    bTagSheetType = true;
                }

                // Each entry closes a group of output lines: its line number is the last line of
                // the group (a line that received a tail, or the final line written) and its
                // quantity is the print quantity summed over the group. The second pass walks this
                // list in order.
                List<TotalQtyInfo> totalQtyInfoList = new List<TotalQtyInfo>();

                // The head and tail timings are read once before the loop; only the sort/cut mode
                // is re-read for each record, because a print preset can change it record by
                // record.
                EnumHeaderOutputTiming eHeadTiming = this.m_oPrintOperationSettings.HeaderTailSettings.HeaderOutputTiming;
                EnumTailOutputTiming eTailTiming = this.m_oPrintOperationSettings.HeaderTailSettings.TailOutputTiming;

                //レコードの分割が発生する場合はtrue
                bool bIsDividRecord = false;
                // bIsDividRecord ends false only when the print type is MLComponent and the port,
                // header/tail setting and head/tail file conditions are not all met; every other
                // path sets it true. When true, a PrintNumber record is split into chunks by its
                // cut quantity.
                if (this.CanDividRecord())
                {
                    bIsDividRecord = true;
                }
                else if (this.m_oLayoutFile.DesignSettings.MultipleSettings.IsMultiple)
                {
                    bIsDividRecord = true;
                }
                else if (this.m_oMLComponentPrintInfo.PrintType == EnumPrintType.MLComponent)
                {
                    // The port must be one of the three listed names, the header/tail setting must
                    // be on, and at least one of the head and tail files must be loaded for an ML
                    // component print to split its records.
                    if ((this.m_oMLComponentPrintInfo.PortType == "DRV"
                        || this.MLComponentPrintInfo.PortType == "DRVX"
                        || this.m_oMLComponentPrintInfo.PortType == "FILE")
                        && this.m_oMLComponentPrintInfo.HeaderTailSetting == true
                        && (this.m_oHeadFile != null || this.m_oTailFile != null))
                    {
                        bIsDividRecord = true;
                    }
                }
                else
                {
                    // Any print type other than MLComponent reaches this branch when the two
                    // checks above fail, so it still splits.
                    bIsDividRecord = true;
                }

                // The new data goes into a fresh map while the current one is read. Both variables
                // are declared outside the try so the finally block can dispose and adopt whatever
                // they hold at the end, even after an early return.
                System.IO.MemoryMappedFiles.MemoryMappedFile oTempMappedFile = null;
                System.IO.MemoryMappedFiles.MemoryMappedViewStream oTempViewStream = null;
                try
                {
                    // A random name keeps each temporary map distinct; the initial capacity is
                    // 1024 × 1000 = 1,024,000 bytes.
                    oTempMappedFile = System.IO.MemoryMappedFiles.MemoryMappedFile.CreateNew(System.IO.Path.GetRandomFileName(), 1024 * 1000);                  
                    oTempViewStream = oTempMappedFile.CreateViewStream();
                    // The reading stream is disposed when this using block ends, which happens
                    // before the finally block disposes the map the stream came from.
                    using (System.IO.MemoryMappedFiles.MemoryMappedViewStream oCurrentStream = this.m_oCurrentMappedFile.CreateViewStream())
                    { 
                        // nRecordCount counts input records from the begin record number, so the
                        // first record read gets begin + 1. With begin 10 and end 13, records 11,
                        // 12 and 13 are read as first, middle and last, and anything past 13 is
                        // also treated as last.
                        int nRecordCount=this.m_nBeginRecordNumber; //順序変数用にレコード数をカウント

                        while (MemoryMappedStreamController.EndOfData(oCurrentStream)==false)
                        {
                            nRecordCount++;
                            bool bIsFristRecord = false;  //先頭レコードはtrue
                            // Only the record numbered begin + 1 is first; the flag drives
                            // Operation heads and sort marks and is also passed to
                            // SetSequenceValueOfRecord.
                            if (nRecordCount == (m_nBeginRecordNumber+1))
                            {
                                bIsFristRecord = true;
                            }

                            bool bIsLastRecord = false;  //最終レコードはtrue
                            // The comparison is >= rather than ==, so every record at or beyond
                            // the end record number counts as last, which affects Operation, Page
                            // and ItemValue tails and the cut marks.
                            if (nRecordCount >= m_nEndRecordNumber)
                            {
                                bIsLastRecord = true;
                            }

                            // The same field array is handed to the sequence variable updates and
                            // is later rewritten by SetField before being serialized, so a
                            // record's fields are read only once.
                            string[] cElements = MemoryMappedStreamController.ReadFields(oCurrentStream);

                            // The starting value 14 is passed to SetSequenceValueOfRecord for
                            // layout variables; for global variables it is moved past the local
                            // variables by adding LocalVariableCount, so globals are addressed
                            // after them.
                            int nNum = 14;  //対象の行番号

                            //順序変数
                            foreach (VariableItem oVariableData in this.m_oLayoutFile.Variables)
                            {
                                // Only variables the target variable info allows for the layout
                                // reference are passed on; the rest are skipped for this record.
                                if (this.m_oTargetVariableInfos.CanEdit(EnumPrintVariableReference.Layout, oVariableData.Number))
                                {
                                    this.SetSequenceValueOfRecord(bIsFristRecord, nNum, true, oVariableData, this.m_oLayoutFile.Variables, cElements);
                                }
                            }

                            // Global variables exist only when a global file is loaded, and the
                            // offset by LocalVariableCount is applied only in that case.
                            if (this.m_oGlobalFile != null)
                            {
                                nNum += this.LocalVariableCount;
                                foreach (VariableItem oVariableData in this.m_oGlobalFile.Variables)
                                {
                                    if (this.m_oTargetVariableInfos.CanEdit(EnumPrintVariableReference.Global, oVariableData.Number))
                                    {
                                        this.SetSequenceValueOfRecord(bIsFristRecord, nNum, false, oVariableData, this.m_oGlobalFile.Variables, cElements);
                                    }
                                }
                            }

                            // The mode starts from the shared print settings for each record, may
                            // be replaced by a preset, and may then be downgraded to Disable for
                            // zero quantities.
                            EnumSortingMarkCutType eSortingMarkCutType =
                                this.m_oPrintOperationSettings.PrintSettings.SortingMarkCutType;

                            if (PrintPresetData != null)
                            {
                                int nPresetPrintQty;
                                // The preset index is zero-based relative to the begin record
                                // number, so the first record read is index 0 whatever record
                                // number it carries; with begin 10, record 11 uses index 0.
                                PrintPresetData.GetSortingMarkCutType(m_oLayoutFile.DesignSettings.DeviceType, nRecordCount - m_nBeginRecordNumber - 1,   //プレビューのレコード設定の影響を受けないように
                                    out eSortingMarkCutType, out nPresetPrintQty);

                                // Writing the preset's mode and print number back into the shared
                                // settings makes the zero-quantity check below see this record's
                                // print number, and later records start from these values.
                                m_oPrintOperationSettings.PrintSettings.SortingMarkCutType = eSortingMarkCutType;
                                m_oPrintOperationSettings.PrintSettings.PrintNumber = nPresetPrintQty;
                            }

                            if (eSortingMarkCutType == EnumSortingMarkCutType.PrintNumber)
                            {
                                //ｿｰﾄﾏｰｸ=手差し数の場合は、印刷枚数分出力する
                                RecordHead oRecordHead = new RecordHead(cElements);
                                // PrintNumber mode needs a non-zero print number setting and a
                                // non-zero record quantity; otherwise this record is handled as
                                // Disable, which writes it once without sort or cut marks.
                                if ((this.m_oPrintOperationSettings.PrintSettings.PrintNumber == 0)
                                    ||(oRecordHead.PrintQty == 0))
                                {
                                    eSortingMarkCutType = EnumSortingMarkCutType.Disable;
                                }
                            }

                            // bIsPageEnd decides whether a PrintNumber record is split. It starts
                            // from bIsDividRecord and can only be turned on, never off, by the
                            // sort-mark printer check below.
                            bool bIsPageEnd = bIsDividRecord;

                            if (this.m_oPrinter.PrinterInfo.Print.SortMark == true && (IsMLComponent == false || bTagSheetType))
                            {
                                if (bIsPageEnd == false)
                                {
                                    // Here bIsPageEnd is still false, so it becomes true exactly
                                    // when the mode is PrintNumber; with any other mode the
                                    // single-line path is used.
                                    bIsPageEnd = (eSortingMarkCutType == EnumSortingMarkCutType.PrintNumber);
                                }
                            }

                            // Split path: one record becomes as many lines as its quantity needs
                            // at CutQty per line. Every other combination, including PrintNumber
                            // without splitting, goes to the single-line branch.
                            if (eSortingMarkCutType == EnumSortingMarkCutType.PrintNumber
                                && bIsPageEnd)
                            {
                                //ｿｰﾄﾏｰｸ=印刷数の設定時はﾒｯｾｰｼﾞﾃﾞｰﾀ出力時に制御させる

                                RecordHead oRecordHead = new RecordHead(cElements);

                                // The whole record quantity is added to the grand total once,
                                // before splitting; the per-chunk quantities are added to
                                // nPrintQty inside the loop.
                                nPrintQtyTotal += oRecordHead.PrintQty;

                                // Every chunk starts with both sort and cut marks displayed; only
                                // the ML component override below can change the sort mark.
                                oRecordHead.SortType = (int)EnumSortMarkCutSetting.SortMarkDisplay;
                                oRecordHead.CutType = (int)EnumSortMarkCutSetting.SortMarkDisplay;

                                // Worked example: PrintQty 7 and CutQty 3 give chunks of 3, 3 and
                                // 1, written as three lines with nLoop 0, 1 and 2;
                                // RemainderPrintQty is 4, 1 and then 0 after each chunk.
                                int RemainderPrintQty = oRecordHead.PrintQty;

                                int CutQty = oRecordHead.CutQty; //1行あたりの印刷枚数

                                // nLoop is 0 only for the first chunk, which is the only chunk
                                // eligible for Operation, Row, Page and ItemValue heads.
                                int nLoop = 0;  //印刷枚数を分割した回数を繰り返すためのループカウント
                                while (RemainderPrintQty > 0)
                                {
                                    // Full chunks take CutQty and the final short chunk takes what
                                    // is left. If the quantity divides exactly, such as 6 by 3,
                                    // there is no short chunk and the second full chunk leaves 0.
                                    if (RemainderPrintQty >= CutQty)
                                    {
                                        //ｶｯﾄ数で出力可能なときは、ｶｯﾄ数で出力する
                                        oRecordHead.PrintQty = CutQty;

                                        // The chunk quantity joins the running group total, so
                                        // chunks that share a group add back up to the record
                                        // quantity.
                                        nPrintQty += CutQty;

                                        RemainderPrintQty -= CutQty;
                                    }
                                    else
                                    {
                                        //ｶｯﾄ数毎に出力して、残った場合は最後に印刷する
                                        oRecordHead.PrintQty = RemainderPrintQty;

                                        // The leftover quantity becomes the last chunk and the
                                        // remainder drops to 0, which ends the loop after this
                                        // line and makes tail rules that wait for the last chunk
                                        // apply.
                                        nPrintQty += RemainderPrintQty;

                                        RemainderPrintQty = 0;
                                    }
                                    // When SetMLComponetHeadTail returns true it has handled head
                                    // and tail itself and the timing rules below are skipped; it
                                    // receives the header by reference, so it can change it.
                                    if (this.SetMLComponetHeadTail(ref oRecordHead) == false)
                                    {
                                        //オペレーション単位にセットする
                                        if (m_oHeadFile != null
                                            && eHeadTiming == EnumHeaderOutputTiming.SortingCut)
                                        {
                                            // Head timings in split mode: SortingCut gives every
                                            // chunk its own head; Operation only the first chunk
                                            // of the first record; Row the first chunk of each
                                            // record; Page and ItemValue the first chunk when the
                                            // record search with true matches. Without a head file
                                            // the head is 0.
                                            oRecordHead.HeadLayout = nHeadLayout;

                                            // nHeadLayout advances only when a head is actually
                                            // assigned, which keeps head numbers consecutive
                                            // across all records and chunks.
                                            nHeadLayout++;
                                        }
                                        else if (m_oHeadFile != null
                                            && eHeadTiming == EnumHeaderOutputTiming.Operation
                                            && bIsFristRecord
                                            && nLoop == 0)
                                        {
                                            // Operation head: the first record and the first chunk
                                            // must coincide, so this rule gives at most one head
                                            // in the run.
                                            oRecordHead.HeadLayout = nHeadLayout;

                                            nHeadLayout++;
                                        }
                                        else if (m_oHeadFile != null
                                            && eHeadTiming == EnumHeaderOutputTiming.Row
                                            && nLoop == 0)
                                        {
                                            // Row head: one head per record, placed on its first
                                            // chunk; later chunks of the same record fall through
                                            // to 0.
                                            oRecordHead.HeadLayout = nHeadLayout;

                                            nHeadLayout++;
                                        }
                                        else if (m_oHeadFile != null
                                            && eHeadTiming == EnumHeaderOutputTiming.Page
                                            && nLoop == 0
                                            && SearchNewPageRecord(oRecordHead.RecordNum, true) == true)
                                        {
                                            // The page search uses the record's own RecordNum, so
                                            // every chunk of a record gets the same answer and
                                            // only nLoop limits the head to the first chunk.
                                            oRecordHead.HeadLayout = nHeadLayout;

                                            nHeadLayout++;
                                        }
                                        else if (m_oHeadFile != null
                                            && eHeadTiming == EnumHeaderOutputTiming.ItemValue
                                            && nLoop == 0
                                            && SearchSortCutItemRecord(oRecordHead.RecordNum, true) == true)
                                        {
                                            // The sort/cut item search also uses RecordNum, so as
                                            // with Page only the first chunk can take the head.
                                            oRecordHead.HeadLayout = nHeadLayout;

                                            nHeadLayout++;
                                        }
                                        else
                                        {
                                            // 0 marks a line without a head; the counter is not
                                            // advanced.
                                            oRecordHead.HeadLayout = 0;
                                        }

                                        if (m_oTailFile != null
                                            && eTailTiming == EnumTailOutputTiming.SortingCut)
                                        {
                                            // SortingCut tails every chunk, so every chunk closes
                                            // its own quantity group; chunks of 3, 3 and 1 give
                                            // three groups of 3, 3 and 1.
                                            oRecordHead.TailLayout = nTailLayout;

                                            nTailLayout++;
                                        }
                                        else if (m_oTailFile != null
                                            && eTailTiming == EnumTailOutputTiming.Operation
                                            && bIsLastRecord
                                            && RemainderPrintQty <= 0)
                                        {
                                            // Operation tail: only once the last record's quantity
                                            // has been fully written, so one tail closes the run.
                                            oRecordHead.TailLayout = nTailLayout;

                                            nTailLayout++;
                                        }
                                        else if (m_oTailFile != null
                                            && eTailTiming == EnumTailOutputTiming.Row
                                            && RemainderPrintQty <= 0)
                                        {
                                            // Row tail: the last chunk of each record, so all
                                            // chunks of a record form one quantity group; chunks
                                            // of 3, 3 and 1 give one group of 7.
                                            oRecordHead.TailLayout = nTailLayout;

                                            nTailLayout++;
                                        }
                                        else if (m_oTailFile != null
                                            && eTailTiming == EnumTailOutputTiming.Page
                                            && RemainderPrintQty <= 0
                                            && ((m_bFinalPageFile && bIsLastRecord)
                                                || (this.m_bIsRecordEndAsPageEnd && bIsLastRecord)
                                                || SearchNewPageRecord(oRecordHead.RecordNum, false) == true))
                                        {
                                            // Page tail on the last chunk, when the record ends
                                            // the final page file, when record end counts as page
                                            // end on the last record, or when the page search with
                                            // false matches.
                                            oRecordHead.TailLayout = nTailLayout;

                                            nTailLayout++;
                                        }
                                        else if (m_oTailFile != null
                                            && eTailTiming == EnumTailOutputTiming.ItemValue
                                            && RemainderPrintQty <= 0
                                            && ((m_bFinalPageFile && bIsLastRecord)
                                                || (this.m_bIsRecordEndAsNextSortCut && bIsLastRecord)
                                                || SearchSortCutItemRecord(oRecordHead.RecordNum, false) == true))
                                        {
                                            // ItemValue tail uses the same shape as Page but with
                                            // the sort/cut item search and the
                                            // record-end-as-next-sort-cut flag.
                                            oRecordHead.TailLayout = nTailLayout;

                                            nTailLayout++;
                                        }
                                        else
                                        {
                                            // No tail means this line stays in the current
                                            // quantity group.
                                            oRecordHead.TailLayout = 0;
                                        }
                                    }
                                    // ML component override for non-tag sheets: with the
                                    // component's SortMark on, only the first output line of the
                                    // run keeps a sort mark and all later lines get none; with it
                                    // off no line gets one. CutType is left as set above.
                                    if (this.IsMLComponent && bTagSheetType == false)
                                    {
                                        //先頭ページにしるしをつける
                                        if (m_oMLComponentPrintInfo.SortMark)
                                        {
                                            if (!bSortMarkOfMLComponent)
                                            {
                                                // The flag is set here so that every later chunk and
                                                // record takes the else branch.
                                                oRecordHead.SortType = (int)EnumSortMarkCutSetting.SortMarkDisplay;
                                                bSortMarkOfMLComponent = true;
                                            }
                                            else
                                            {
                                                oRecordHead.SortType = (int)EnumSortMarkCutSetting.NoSortMarkDisplay;
                                            }
                                        }
                                        else
                                        {
                                            oRecordHead.SortType = (int)EnumSortMarkCutSetting.NoSortMarkDisplay;
                                        }
                                    }

                                    //詰め込んだ文字列では再入力制限がかかるので再セットする
                                    oRecordHead.SetField(cElements);

                                    // SetField has just copied the header values back into
                                    // cElements, and the fields are joined with commas and double
                                    // quotes. The same array is reused for the next chunk, which
                                    // works because this line is written before the header changes
                                    // again.
                                    string cTmp = LibString.MakeSeparatorText<string>(cElements, ',', '"', true, true);
                                    // The map and stream go by reference so WriteLine can replace
                                    // them; the finally block disposes and adopts whatever the
                                    // variables hold at the end.
                                    MemoryMappedStreamController.WriteLine(ref oTempMappedFile, ref oTempViewStream, cTmp);
                                    // nRec is advanced after the write, so it is the number of the
                                    // line just written when a group is closed below.
                                    nRec++;

                                    //印刷枚数を出力しておく
                                    if (oRecordHead.TailLayout > 0)
                                    {
                                        //テールを取る進行が発生したか判定する
                                        totalQtyInfoList.Add(new TotalQtyInfo(nRec, nPrintQty));
                                        // A tailed line closes the current quantity group: the
                                        // entry stores this line number and the quantity since the
                                        // previous tail, then the running quantity restarts from
                                        // 0.
                                        nPrintQty = 0;
                                    }

                                    // Advancing the chunk count after the write keeps later chunks
                                    // from taking heads that only the first chunk may receive.
                                    nLoop++;
                                }
                            }
                            else
                            {
                                // Single-line path: the record is written once with its own
                                // quantity, which counts toward both the grand total and the
                                // current group.
                                RecordHead oRecordHead = new RecordHead(cElements);

                                nPrintQtyTotal += oRecordHead.PrintQty;
                                nPrintQty += oRecordHead.PrintQty;

                                // Operation mode marks the run as a whole rather than each record:
                                // one sort mark at its start and one cut mark at its end.
                                if (eSortingMarkCutType == EnumSortingMarkCutType.Operation) //オペレーション
                                {
                                    // The sort mark needs both the first page file flag and the
                                    // first record, so with begin 10 only record 11 of the first
                                    // page file gets it.
                                    bool bSortingCut = m_bFirstPageFile && bIsFristRecord;

                                    if (bSortingCut)
                                    {
                                        oRecordHead.SortType = (int)EnumSortMarkCutSetting.SortMarkDisplay;
                                    }
                                    else
                                    {
                                        oRecordHead.SortType = (int)EnumSortMarkCutSetting.NoSortMarkDisplay;
                                    }

                                    // The cut mark needs both the final page file flag and a last
                                    // record, so it lands only at the end of the final page file.
                                    bool bCutting = m_bFinalPageFile && bIsLastRecord;

                                    if (bCutting)
                                    {
                                        oRecordHead.CutType = (int)EnumSortMarkCutSetting.SortMarkDisplay;
                                    }
                                    else
                                    {
                                        oRecordHead.CutType = (int)EnumSortMarkCutSetting.NoSortMarkDisplay;
                                    }
                                    //タグの場合
                                    if (bTagSheetType)
                                    {
                                        // Tag sheets mark every record with both sort and cut, and
                                        // the local flags follow so SortingCut heads and tails are
                                        // given to every record.
                                        oRecordHead.SortType = (int)EnumSortMarkCutSetting.SortMarkDisplay;
                                        oRecordHead.CutType = (int)EnumSortMarkCutSetting.SortMarkDisplay;
                                        bSortingCut = true;
                                        bCutting = true;
                                    }
                                    // The head rules here are Operation at the first record,
                                    // SortingCut where bSortingCut holds, Row on every record, and
                                    // Page and ItemValue on their searches with true.
                                    if (this.SetMLComponetHeadTail(ref oRecordHead) == false)
                                    {
                                        //出力するしないを決めていく
                                        //オペレーション単位にセットする
                                        if (m_oHeadFile != null
                                            && eHeadTiming == EnumHeaderOutputTiming.Operation
                                            && bIsFristRecord)
                                        {
                                            oRecordHead.HeadLayout = nHeadLayout;

                                            nHeadLayout++;
                                        }
                                        else if (m_oHeadFile != null
                                            && eHeadTiming == EnumHeaderOutputTiming.SortingCut
                                            && bSortingCut)
                                        {
                                            // SortingCut head follows the sort mark decision, so
                                            // it appears only where the sort mark was set, which
                                            // is every record on a tag sheet.
                                            oRecordHead.HeadLayout = nHeadLayout;

                                            nHeadLayout++;
                                        }
                                        else if (m_oHeadFile != null
                                            && eHeadTiming == EnumHeaderOutputTiming.Row)
                                        {
                                            // Row timing gives every record a head regardless of
                                            // mode.
                                            oRecordHead.HeadLayout = nHeadLayout;

                                            nHeadLayout++;
                                        }
                                        else if (m_oHeadFile != null
                                            && eHeadTiming == EnumHeaderOutputTiming.Page
                                            && SearchNewPageRecord(oRecordHead.RecordNum, true) == true)
                                        {
                                            oRecordHead.HeadLayout = nHeadLayout;

                                            nHeadLayout++;
                                        }
                                        else if (m_oHeadFile != null
                                            && eHeadTiming == EnumHeaderOutputTiming.ItemValue
                                            && SearchSortCutItemRecord(oRecordHead.RecordNum, true) == true)
                                        {
                                            oRecordHead.HeadLayout = nHeadLayout;

                                            nHeadLayout++;
                                        }
                                        else
                                        {
                                            // No matching timing leaves the line without a head.
                                            oRecordHead.HeadLayout = 0;
                                        }


                                        // Tail rules mirror the heads: Operation on the last
                                        // record, SortingCut where bCutting holds, Row on every
                                        // record, and Page or ItemValue on the last record with
                                        // the matching flag or when the search with false matches.
                                        if (m_oTailFile != null
                                            && eTailTiming == EnumTailOutputTiming.Operation
                                            && bIsLastRecord)
                                        {
                                            // With Operation tail timing only the last record gets
                                            // a tail, so quantities accumulate until that record
                                            // closes the group.
                                            oRecordHead.TailLayout = nTailLayout;
                                            nTailLayout++;
                                        }
                                        else if (m_oTailFile != null
                                            && eTailTiming == EnumTailOutputTiming.SortingCut
                                            && bCutting)
                                        {
                                            // SortingCut tail follows the cut mark, so it closes a
                                            // quantity group only where a cut mark was set.
                                            oRecordHead.TailLayout = nTailLayout;

                                            nTailLayout++;
                                        }
                                        else if (m_oTailFile != null
                                            && eTailTiming == EnumTailOutputTiming.Row)
                                        {
                                            // Row tail closes a group on every record, so each
                                            // line's total equals its own quantity.
                                            oRecordHead.TailLayout = nTailLayout;

                                            nTailLayout++;
                                        }
                                        else if (m_oTailFile != null
                                            && eTailTiming == EnumTailOutputTiming.Page
                                            && ((m_bFinalPageFile && bIsLastRecord)
                                                || (this.m_bIsRecordEndAsPageEnd && bIsLastRecord)
                                                || SearchNewPageRecord(oRecordHead.RecordNum, false) == true))
                                        {
                                            oRecordHead.TailLayout = nTailLayout;

                                            nTailLayout++;
                                        }
                                        else if (m_oTailFile != null
                                            && eTailTiming == EnumTailOutputTiming.ItemValue
                                            && ((m_bFinalPageFile && bIsLastRecord)
                                                || (this.m_bIsRecordEndAsNextSortCut && bIsLastRecord)
                                                || SearchSortCutItemRecord(oRecordHead.RecordNum, false) == true))
                                        {
                                            oRecordHead.TailLayout = nTailLayout;

                                            nTailLayout++;
                                        }
                                        else
                                        {
                                            // Without a tail the line stays in the running
                                            // quantity group.
                                            oRecordHead.TailLayout = 0;
                                        }
                                    }
                                }
                                else if (eSortingMarkCutType == EnumSortingMarkCutType.Default)
                                {
                                    // Default mode stamps the Default setting into both marks. Its
                                    // head and tail rules have no SortingCut case, so a SortingCut
                                    // timing gives no head or tail here.
                                    oRecordHead.SortType = (int)EnumSortMarkCutSetting.Default;
                                    oRecordHead.CutType = (int)EnumSortMarkCutSetting.Default;

                                    if (this.SetMLComponetHeadTail(ref oRecordHead) == false)
                                    {
                                        if (m_oHeadFile != null
                                            && eHeadTiming == EnumHeaderOutputTiming.Operation
                                            && bIsFristRecord)
                                        {
                                            // Operation head goes to the first record only.
                                            oRecordHead.HeadLayout = nHeadLayout;

                                            nHeadLayout++;
                                        }
                                        else if (m_oHeadFile != null
                                            && eHeadTiming == EnumHeaderOutputTiming.Row)
                                        {
                                            oRecordHead.HeadLayout = nHeadLayout;

                                            nHeadLayout++;
                                        }
                                        else if (m_oHeadFile != null
                                            && eHeadTiming == EnumHeaderOutputTiming.Page
                                            && SearchNewPageRecord(oRecordHead.RecordNum, true) == true)
                                        {
                                            oRecordHead.HeadLayout = nHeadLayout;

                                            nHeadLayout++;
                                        }
                                        else if (m_oHeadFile != null
                                            && eHeadTiming == EnumHeaderOutputTiming.ItemValue
                                            && SearchSortCutItemRecord(oRecordHead.RecordNum, true) == true)
                                        {
                                            oRecordHead.HeadLayout = nHeadLayout;

                                            nHeadLayout++;
                                        }
                                        else
                                        {
                                            oRecordHead.HeadLayout = 0;
                                        }

                                        if (m_oTailFile != null
                                            && eTailTiming == EnumTailOutputTiming.Operation
                                            && bIsLastRecord)
                                        {
                                            // Operation tail goes to the last record only, at or
                                            // beyond the end record number.
                                            oRecordHead.TailLayout = nTailLayout;

                                            nTailLayout++;
                                        }
                                        else if (m_oTailFile != null
                                            && eTailTiming == EnumTailOutputTiming.Row)
                                        {
                                            oRecordHead.TailLayout = nTailLayout;

                                            nTailLayout++;
                                        }
                                        else if (m_oTailFile != null
                                            && eTailTiming == EnumTailOutputTiming.Page
                                            && ((m_bFinalPageFile && bIsLastRecord)
                                                || (this.m_bIsRecordEndAsPageEnd && bIsLastRecord)
                                                || SearchNewPageRecord(oRecordHead.RecordNum, false) == true))
                                        {
                                            oRecordHead.TailLayout = nTailLayout;

                                            nTailLayout++;
                                        }
                                        else if (m_oTailFile != null
                                            && eTailTiming == EnumTailOutputTiming.ItemValue
                                            && ((m_bFinalPageFile && bIsLastRecord)
                                                || (this.m_bIsRecordEndAsNextSortCut && bIsLastRecord)
                                                || SearchSortCutItemRecord(oRecordHead.RecordNum, false) == true))
                                        {
                                            oRecordHead.TailLayout = nTailLayout;

                                            nTailLayout++;
                                        }
                                        else
                                        {
                                            oRecordHead.TailLayout = 0;
                                        }
                                    }
                                }
                                else if (eSortingMarkCutType == EnumSortingMarkCutType.Disable) //ﾚｺｰﾄﾞ
                                {
                                    // Disable mode clears both marks; the head and tail rules are
                                    // the same as Default's, again without a SortingCut case.
                                    oRecordHead.SortType = (int)EnumSortMarkCutSetting.NoSortMarkDisplay;
                                    oRecordHead.CutType = (int)EnumSortMarkCutSetting.NoSortMarkDisplay;

                                    // The ML component hook is still consulted, so Disable only
                                    // drops the marks and not the head/tail handling.
                                    if (this.SetMLComponetHeadTail(ref oRecordHead) == false)
                                    {
                                        if (m_oHeadFile != null
                                            && eHeadTiming == EnumHeaderOutputTiming.Operation
                                            && bIsFristRecord)
                                        {
                                            oRecordHead.HeadLayout = nHeadLayout;

                                            nHeadLayout++;
                                        }
                                        else if (m_oHeadFile != null
                                            && eHeadTiming == EnumHeaderOutputTiming.Row)
                                        {
                                            oRecordHead.HeadLayout = nHeadLayout;

                                            nHeadLayout++;
                                        }
                                        else if (m_oHeadFile != null
                                            && eHeadTiming == EnumHeaderOutputTiming.Page
                                            && SearchNewPageRecord(oRecordHead.RecordNum, true) == true)
                                        {
                                            oRecordHead.HeadLayout = nHeadLayout;

                                            nHeadLayout++;
                                        }
                                        else if (m_oHeadFile != null
                                            && eHeadTiming == EnumHeaderOutputTiming.ItemValue
                                            && SearchSortCutItemRecord(oRecordHead.RecordNum, true) == true)
                                        {
                                            oRecordHead.HeadLayout = nHeadLayout;

                                            nHeadLayout++;
                                        }
                                        else
                                        {
                                            oRecordHead.HeadLayout = 0;
                                        }

                                        if (m_oTailFile != null
                                            && eTailTiming == EnumTailOutputTiming.Operation
                                            && bIsLastRecord)
                                        {
                                            oRecordHead.TailLayout = nTailLayout;

                                            nTailLayout++;
                                        }
                                        else if (m_oTailFile != null
                                            && eTailTiming == EnumTailOutputTiming.Row)
                                        {
                                            oRecordHead.TailLayout = nTailLayout;

                                            nTailLayout++;
                                        }
                                        else if (m_oTailFile != null
                                            && eTailTiming == EnumTailOutputTiming.Page
                                            && ((m_bFinalPageFile && bIsLastRecord)
                                                || (this.m_bIsRecordEndAsPageEnd && bIsLastRecord)
                                                || SearchNewPageRecord(oRecordHead.RecordNum, false) == true))
                                        {
                                            oRecordHead.TailLayout = nTailLayout;

                                            nTailLayout++;
                                        }
                                        else if (m_oTailFile != null
                                            && eTailTiming == EnumTailOutputTiming.ItemValue
                                            && ((m_bFinalPageFile && bIsLastRecord)
                                                || (this.m_bIsRecordEndAsNextSortCut && bIsLastRecord)
                                                || SearchSortCutItemRecord(oRecordHead.RecordNum, false) == true))
                                        {
                                            oRecordHead.TailLayout = nTailLayout;

                                            nTailLayout++;
                                        }
                                        else
                                        {
                                            oRecordHead.TailLayout = 0;
                                        }
                                    }
                                }
                                else if (eSortingMarkCutType == EnumSortingMarkCutType.Row) //行
                                {
                                    // Row mode treats each record as its own sort/cut unit: both
                                    // marks are shown, and a SortingCut timing gives every record
                                    // a head and a tail.
                                    oRecordHead.SortType = (int)EnumSortMarkCutSetting.SortMarkDisplay;
                                    oRecordHead.CutType = (int)EnumSortMarkCutSetting.SortMarkDisplay;

                                    if (this.SetMLComponetHeadTail(ref oRecordHead) == false)
                                    {
                                        if (m_oHeadFile != null
                                            && eHeadTiming == EnumHeaderOutputTiming.Operation
                                            && bIsFristRecord)
                                        {
                                            oRecordHead.HeadLayout = nHeadLayout;

                                            nHeadLayout++;
                                        }
                                        else if (m_oHeadFile != null
                                            && eHeadTiming == EnumHeaderOutputTiming.SortingCut)
                                        {
                                            // Because every record is a sort unit in Row mode,
                                            // SortingCut heads need no extra condition.
                                            oRecordHead.HeadLayout = nHeadLayout;

                                            nHeadLayout++;
                                        }
                                        else if (m_oHeadFile != null
                                            && eHeadTiming == EnumHeaderOutputTiming.Row)
                                        {
                                            oRecordHead.HeadLayout = nHeadLayout;

                                            nHeadLayout++;
                                        }
                                        else if (m_oHeadFile != null
                                            && eHeadTiming == EnumHeaderOutputTiming.Page
                                            && SearchNewPageRecord(oRecordHead.RecordNum, true) == true)
                                        {
                                            oRecordHead.HeadLayout = nHeadLayout;

                                            nHeadLayout++;
                                        }
                                        else if (m_oHeadFile != null
                                            && eHeadTiming == EnumHeaderOutputTiming.ItemValue
                                            && SearchSortCutItemRecord(oRecordHead.RecordNum, true) == true)
                                        {
                                            oRecordHead.HeadLayout = nHeadLayout;

                                            nHeadLayout++;
                                        }
                                        else
                                        {
                                            oRecordHead.HeadLayout = 0;
                                        }

                                        if (m_oTailFile != null
                                            && eTailTiming == EnumTailOutputTiming.Operation
                                            && bIsLastRecord)
                                        {
                                            oRecordHead.TailLayout = nTailLayout;

                                            nTailLayout++;
                                        }
                                        else if (m_oTailFile != null
                                            && eTailTiming == EnumTailOutputTiming.SortingCut)
                                        {
                                            // Likewise every record is a cut unit, so SortingCut
                                            // tails close a quantity group on each line.
                                            oRecordHead.TailLayout = nTailLayout;

                                            nTailLayout++;
                                        }
                                        else if (m_oTailFile != null
                                            && eTailTiming == EnumTailOutputTiming.Row)
                                        {
                                            oRecordHead.TailLayout = nTailLayout;

                                            nTailLayout++;
                                        }
                                        else if (m_oTailFile != null
                                            && eTailTiming == EnumTailOutputTiming.Page
                                            && ((m_bFinalPageFile && bIsLastRecord)
                                                || (this.m_bIsRecordEndAsPageEnd && bIsLastRecord)
                                                || SearchNewPageRecord(oRecordHead.RecordNum, false) == true))
                                        {
                                            oRecordHead.TailLayout = nTailLayout;

                                            nTailLayout++;
                                        }
                                        else if (m_oTailFile != null
                                            && eTailTiming == EnumTailOutputTiming.ItemValue
                                            && ((m_bFinalPageFile && bIsLastRecord)
                                                || (this.m_bIsRecordEndAsNextSortCut && bIsLastRecord)
                                                || SearchSortCutItemRecord(oRecordHead.RecordNum, false) == true))
                                        {
                                            oRecordHead.TailLayout = nTailLayout;

                                            nTailLayout++;
                                        }
                                        else
                                        {
                                            oRecordHead.TailLayout = 0;
                                        }
                                    }
                                }
                                else if (eSortingMarkCutType == EnumSortingMarkCutType.Page) //改頁
                                {
                                    // Page mode shows a sort mark where the page search with true
                                    // matches; the result is kept for the SortingCut head rule.
                                    bool bSortingCut = SearchNewPageRecord(oRecordHead.RecordNum, true);

                                    if (bSortingCut)
                                    {
                                        oRecordHead.SortType = (int)EnumSortMarkCutSetting.SortMarkDisplay;
                                    }
                                    else
                                    {
                                        oRecordHead.SortType = (int)EnumSortMarkCutSetting.NoSortMarkDisplay;
                                    }

                                    bool bCutting = false;
                                    // A cut mark is set where the page search with false matches,
                                    // or on the last record when either the final page file or the
                                    // record-end-as-page-end flag is set.
                                    if (SearchNewPageRecord(oRecordHead.RecordNum, false)
                                        || (m_bFinalPageFile && bIsLastRecord)
                                        || (this.m_bIsRecordEndAsPageEnd && bIsLastRecord))
                                    {
                                        bCutting = true;
                                        oRecordHead.CutType = (int)EnumSortMarkCutSetting.SortMarkDisplay;
                                    }
                                    else
                                    {
                                        bCutting = false;
                                        oRecordHead.CutType = (int)EnumSortMarkCutSetting.NoSortMarkDisplay;
                                    }
                                    //タグの場合
                                    if (bTagSheetType)
                                    {
                                        // A tag sheet overrides the page decisions and marks every
                                        // record for both sort and cut.
                                        oRecordHead.SortType = (int)EnumSortMarkCutSetting.SortMarkDisplay;
                                        oRecordHead.CutType = (int)EnumSortMarkCutSetting.SortMarkDisplay;
                                        bSortingCut = true;
                                        bCutting = true;
                                    }

                                    if (this.SetMLComponetHeadTail(ref oRecordHead) == false)
                                    {
                                        //出力するしないを決めていく
                                        if (m_oHeadFile != null
                                            && eHeadTiming == EnumHeaderOutputTiming.Operation
                                            && bIsFristRecord)
                                        {
                                            oRecordHead.HeadLayout = nHeadLayout;

                                            nHeadLayout++;
                                        }
                                        else if (m_oHeadFile != null
                                            && eHeadTiming == EnumHeaderOutputTiming.SortingCut
                                            && bSortingCut)
                                        {
                                            // SortingCut head follows the page-based sort mark
                                            // decision above.
                                            oRecordHead.HeadLayout = nHeadLayout;

                                            nHeadLayout++;
                                        }
                                        else if (m_oHeadFile != null
                                            && eHeadTiming == EnumHeaderOutputTiming.Row)
                                        {
                                            oRecordHead.HeadLayout = nHeadLayout;

                                            nHeadLayout++;
                                        }
                                        else if (m_oHeadFile != null
                                            && eHeadTiming == EnumHeaderOutputTiming.Page
                                            && SearchNewPageRecord(oRecordHead.RecordNum, true) == true)
                                        {
                                            oRecordHead.HeadLayout = nHeadLayout;

                                            nHeadLayout++;
                                        }
                                        else if (m_oHeadFile != null
                                            && eHeadTiming == EnumHeaderOutputTiming.ItemValue
                                            && SearchSortCutItemRecord(oRecordHead.RecordNum, true) == true)
                                        {
                                            oRecordHead.HeadLayout = nHeadLayout;

                                            nHeadLayout++;
                                        }
                                        else
                                        {
                                            oRecordHead.HeadLayout = 0;
                                        }


                                        if (m_oTailFile != null
                                            && eTailTiming == EnumTailOutputTiming.Operation
                                            && bIsLastRecord)
                                        {
                                            oRecordHead.TailLayout = nTailLayout;

                                            nTailLayout++;
                                        }
                                        else if (m_oTailFile != null
                                            && eTailTiming == EnumTailOutputTiming.SortingCut
                                            && bCutting)
                                        {
                                            // SortingCut tail follows the page-based cut mark
                                            // decision above.
                                            oRecordHead.TailLayout = nTailLayout;

                                            nTailLayout++;
                                        }
                                        else if (m_oTailFile != null
                                            && eTailTiming == EnumTailOutputTiming.Row)
                                        {
                                            oRecordHead.TailLayout = nTailLayout;

                                            nTailLayout++;
                                        }
                                        else if (m_oTailFile != null
                                            && eTailTiming == EnumTailOutputTiming.Page
                                            && ((m_bFinalPageFile && bIsLastRecord)
                                                || (this.m_bIsRecordEndAsPageEnd && bIsLastRecord)
                                                || SearchNewPageRecord(oRecordHead.RecordNum, false) == true))
                                        {
                                            oRecordHead.TailLayout = nTailLayout;

                                            nTailLayout++;
                                        }
                                        else if (m_oTailFile != null
                                            && eTailTiming == EnumTailOutputTiming.ItemValue
                                            && ((m_bFinalPageFile && bIsLastRecord)
                                                || (this.m_bIsRecordEndAsNextSortCut && bIsLastRecord)
                                                || SearchSortCutItemRecord(oRecordHead.RecordNum, false) == true))
                                        {
                                            oRecordHead.TailLayout = nTailLayout;

                                            nTailLayout++;
                                        }
                                        else
                                        {
                                            oRecordHead.TailLayout = 0;
                                        }
                                    }
                                }
                                else if (eSortingMarkCutType == EnumSortingMarkCutType.ItemValue) //項目値
                                {
                                    // ItemValue mode follows the same pattern as Page but uses the
                                    // sort/cut item search for the sort mark.
                                    bool bSortingCut = SearchSortCutItemRecord(oRecordHead.RecordNum, true);

                                    if (bSortingCut)
                                    {
                                        oRecordHead.SortType = (int)EnumSortMarkCutSetting.SortMarkDisplay;
                                    }
                                    else
                                    {
                                        oRecordHead.SortType = (int)EnumSortMarkCutSetting.NoSortMarkDisplay;
                                    }

                                    bool bCutting = false;
                                    // The cut mark uses the item search with false, or the last
                                    // record with the final page file flag or the
                                    // record-end-as-next-sort-cut flag set.
                                    if (SearchSortCutItemRecord(oRecordHead.RecordNum, false)
                                        || (m_bFinalPageFile && bIsLastRecord)
                                        || (this.m_bIsRecordEndAsNextSortCut && bIsLastRecord))
                                    {
                                        bCutting = true;
                                        oRecordHead.CutType = (int)EnumSortMarkCutSetting.SortMarkDisplay;
                                    }
                                    else
                                    {
                                        bCutting = false;
                                        oRecordHead.CutType = (int)EnumSortMarkCutSetting.NoSortMarkDisplay;
                                    }
                                    //タグの場合
                                    if (bTagSheetType)
                                    {
                                        // Tag sheets mark every record here as well, overriding
                                        // the item-based decisions.
                                        oRecordHead.SortType = (int)EnumSortMarkCutSetting.SortMarkDisplay;
                                        oRecordHead.CutType = (int)EnumSortMarkCutSetting.SortMarkDisplay;
                                        bSortingCut = true;
                                        bCutting = true;
                                    }
                                    if (this.SetMLComponetHeadTail(ref oRecordHead) == false)
                                    {
                                        //出力するしないを決めていく
                                        if (m_oHeadFile != null
                                            && eHeadTiming == EnumHeaderOutputTiming.Operation
                                            && bIsFristRecord)
                                        {
                                            oRecordHead.HeadLayout = nHeadLayout;

                                            nHeadLayout++;
                                        }
                                        else if (m_oHeadFile != null
                                            && eHeadTiming == EnumHeaderOutputTiming.SortingCut
                                            && bSortingCut)
                                        {
                                            // SortingCut head follows the item-based sort mark
                                            // decision.
                                            oRecordHead.HeadLayout = nHeadLayout;

                                            nHeadLayout++;
                                        }
                                        else if (m_oHeadFile != null
                                            && eHeadTiming == EnumHeaderOutputTiming.Row)
                                        {
                                            oRecordHead.HeadLayout = nHeadLayout;

                                            nHeadLayout++;
                                        }
                                        else if (m_oHeadFile != null
                                            && eHeadTiming == EnumHeaderOutputTiming.Page
                                            && SearchNewPageRecord(oRecordHead.RecordNum, true) == true)
                                        {
                                            oRecordHead.HeadLayout = nHeadLayout;

                                            nHeadLayout++;
                                        }
                                        else if (m_oHeadFile != null
                                            && eHeadTiming == EnumHeaderOutputTiming.ItemValue
                                            && SearchSortCutItemRecord(oRecordHead.RecordNum, true) == true)
                                        {
                                            oRecordHead.HeadLayout = nHeadLayout;

                                            nHeadLayout++;
                                        }
                                        else
                                        {
                                            oRecordHead.HeadLayout = 0;
                                        }

                                        if (m_oTailFile != null
                                            && eTailTiming == EnumTailOutputTiming.Operation
                                            && bIsLastRecord)
                                        {
                                            oRecordHead.TailLayout = nTailLayout;

                                            nTailLayout++;
                                        }
                                        else if (m_oTailFile != null
                                            && eTailTiming == EnumTailOutputTiming.SortingCut
                                            && bCutting)
                                        {
                                            // SortingCut tail follows the item-based cut mark
                                            // decision.
                                            oRecordHead.TailLayout = nTailLayout;

                                            nTailLayout++;
                                        }
                                        else if (m_oTailFile != null
                                            && eTailTiming == EnumTailOutputTiming.Row)
                                        {
                                            oRecordHead.TailLayout = nTailLayout;

                                            nTailLayout++;
                                        }
                                        else if (m_oTailFile != null
                                            && eTailTiming == EnumTailOutputTiming.Page
                                            && ((m_bFinalPageFile && bIsLastRecord)
                                                || (this.m_bIsRecordEndAsPageEnd && bIsLastRecord)
                                                || SearchNewPageRecord(oRecordHead.RecordNum, false) == true))
                                        {
                                            oRecordHead.TailLayout = nTailLayout;

                                            nTailLayout++;
                                        }
                                        else if (m_oTailFile != null
                                            && eTailTiming == EnumTailOutputTiming.ItemValue
                                            && ((m_bFinalPageFile && bIsLastRecord)
                                                || (this.m_bIsRecordEndAsNextSortCut && bIsLastRecord)
                                                || SearchSortCutItemRecord(oRecordHead.RecordNum, false) == true))
                                        {
                                            oRecordHead.TailLayout = nTailLayout;

                                            nTailLayout++;
                                        }
                                        else
                                        {
                                            oRecordHead.TailLayout = 0;
                                        }
                                    }
                                }
                                else if (eSortingMarkCutType == EnumSortingMarkCutType.PrintNumber) //印刷数
                                {
                                    // A PrintNumber record that was not split is written once with
                                    // both marks shown; this branch assigns no head or tail
                                    // numbers.
                                    oRecordHead.SortType = (int)EnumSortMarkCutSetting.SortMarkDisplay;
                                    oRecordHead.CutType = (int)EnumSortMarkCutSetting.SortMarkDisplay;
                                }

                                // Same ML component override as in the split path; it runs after
                                // the mode branches so it has the last word on SortType.
                                if (this.IsMLComponent && bTagSheetType == false)
                                {
                                    //先頭ページにしるしをつける
                                    if (m_oMLComponentPrintInfo.SortMark)
                                    {
                                        // bSortMarkOfMLComponent is shared with the split path, so
                                        // whichever path writes the first line takes the only sort
                                        // mark.
                                        if (!bSortMarkOfMLComponent)
                                        {
                                            oRecordHead.SortType = (int)EnumSortMarkCutSetting.SortMarkDisplay;
                                            bSortMarkOfMLComponent = true;
                                        }
                                        else
                                        {
                                            oRecordHead.SortType = (int)EnumSortMarkCutSetting.NoSortMarkDisplay;
                                        }
                                    }
                                    else
                                    {
                                        oRecordHead.SortType = (int)EnumSortMarkCutSetting.NoSortMarkDisplay;
                                    }
                                }

                                //詰め込んだ文字列では再入力制限がかかるので再セットする
                                oRecordHead.SetField(cElements);

                                // SetField has copied the final header values into cElements; the
                                // fields are then joined with commas and double quotes into one
                                // line.
                                string cTmp = LibString.MakeSeparatorText<string>(cElements, ',', '"', true, true);
                                // WriteLine takes the map and stream by reference, so the
                                // variables may hold a different map or stream afterwards.
                                MemoryMappedStreamController.WriteLine(ref oTempMappedFile, ref oTempViewStream, cTmp);
                                nRec++;

                                //印刷枚数を出力しておく
                                if (oRecordHead.TailLayout > 0)
                                {
                                    //テールを取る進行が発生したか判定する
                                    totalQtyInfoList.Add(new TotalQtyInfo(nRec, nPrintQty));
                                    // A tailed line closes its quantity group with its own line
                                    // number and the quantity gathered since the previous tail.
                                    nPrintQty = 0;
                                }
                            }
                            // Cancellation is checked after each input record is fully written;
                            // returning here still runs the finally block, which makes the partly
                            // written map the current data.
                            if (this.m_oCancelToken != null)
                            {
                                if (((CancellationToken)this.m_oCancelToken).IsCancellationRequested)
                                {
                                    // The warning is shown and Cancel is returned without the
                                    // sequence recalculation or the second pass.
                                    ShowError("Wrn99000001");
                                    return EnumResult.Cancel;
                                }
                            }
                        }

                        //抽出中の印刷枚数をリストに持つ
                        if (nPrintQty > 0 || (totalQtyInfoList.Count > 0 && totalQtyInfoList[totalQtyInfoList.Count - 1].Rec < nRec))
                        {
                            totalQtyInfoList.Add(new TotalQtyInfo(nRec, nPrintQty));
                            nPrintQty = 0;
                        }

                    }

                }
                finally {
                    // The new map becomes the current data even when the pass ended early: its
                    // view stream is disposed, the old map is disposed, and the temporary map is
                    // assigned. If creating the map failed, the current data becomes null.
                    if (oTempViewStream != null)
                    {
                        oTempViewStream.Dispose();
                    }
                    if (this.m_oCurrentMappedFile != null)
                    {
                        this.m_oCurrentMappedFile.Dispose();
                    }
                    this.m_oCurrentMappedFile = oTempMappedFile;                
                                    
                }

                //順序変数の再計算 2012/12/17 
                foreach (VariableItem data in this.m_oLayoutFile.Variables)
                {
                    // Once every record has been processed, editable record-sequence variables are
                    // recalculated against their own variable list, layout variables first and
                    // then global ones.
                    if (this.m_oTargetVariableInfos.CanEdit(EnumPrintVariableReference.Layout, data.Number))
                    {
                        if (data.IsRecordSequenceItem())
                        {
                            this.UpdateSequenceValue(data, this.m_oLayoutFile.Variables);
                        }
                    }
                }

                // Global recalculation runs only when a global file is loaded, matching the
                // per-record update above.
                if (this.m_oGlobalFile != null)
                {
                    foreach (VariableItem data in this.m_oGlobalFile.Variables)
                    {
                        if (this.m_oTargetVariableInfos.CanEdit(EnumPrintVariableReference.Global, data.Number))
                        {
                            if (data.IsRecordSequenceItem())
                            {
                                this.UpdateSequenceValue(data, this.m_oGlobalFile.Variables);
                            }
                        }
                    }
                }


                //このループで印刷枚数をいれる
                nRec = m_nBeginRecordNumber;
                // nArrayNum indexes the group that covers the current line; nRec restarts from the
                // begin record number so it matches the line numbers stored in the first pass.
                int nArrayNum = 0;

                // Cleared so this pass's finally block cannot dispose the map already adopted as
                // the current data.
                oTempMappedFile=null;
                oTempViewStream = null;

                try
                {
                    // A second fresh map with the same random naming and 1,024,000-byte initial
                    // capacity receives the lines of this pass.
                    oTempMappedFile = System.IO.MemoryMappedFiles.MemoryMappedFile.CreateNew(System.IO.Path.GetRandomFileName() , 1024 * 1000);
                    oTempViewStream = oTempMappedFile.CreateViewStream();
                    // This reads the map written by the first pass, which the earlier finally
                    // block made current.
                    using (System.IO.MemoryMappedFiles.MemoryMappedViewStream oCurrentStream = this.m_oCurrentMappedFile.CreateViewStream())
                    {
                        while (MemoryMappedStreamController.EndOfData(oCurrentStream) == false)
                        {
                            // Each line read here is one output line of the first pass, so nRec
                            // reproduces its numbering.
                            nRec++;

                            string[] cElements = MemoryMappedStreamController.ReadFields(oCurrentStream);

                            RecordHead oRecordHead = new RecordHead(cElements);
                            int nPrintQtyRecord;
                            // With no groups every line gets the grand total of all record
                            // quantities.
                            if (totalQtyInfoList.Count == 0)
                            {
                                nPrintQtyRecord = nPrintQtyTotal;
                            }
                            else
                            {
                                if (nRec > totalQtyInfoList[nArrayNum].Rec)
                                {
                                    nArrayNum++;
                                }
                                nPrintQtyRecord = totalQtyInfoList[nArrayNum].TotaltQty;
                            }

                            // Every line of a group carries the same total, the sum of that
                            // group's quantities; with Row tail timing, each of the chunks 3, 3
                            // and 1 sees 7.
                            oRecordHead.TotalPrintQty = nPrintQtyRecord;

                            // Only TotalPrintQty is new in this pass; SetField writes it back and
                            // the line is serialized in the same comma and quote form.
                            oRecordHead.SetField(cElements);

                            string cTmp = LibString.MakeSeparatorText<string>(cElements, ',', '"', true, true);
                            MemoryMappedStreamController.WriteLine(ref oTempMappedFile, ref oTempViewStream, cTmp);

                            // Cancellation is checked per line here too, with the same warning and
                            // Cancel result.
                            if (this.m_oCancelToken != null)
                            {
                                if (((CancellationToken)this.m_oCancelToken).IsCancellationRequested)
                                {
                                    ShowError("Wrn99000001");
                                    return EnumResult.Cancel;
                                }
                            }
                        }

                    }
                }
                finally{
                    // The same swap as in the first pass: the second temporary map replaces the
                    // first pass's map as the current data, also on cancellation or failure.
                    if (oTempViewStream != null)
                    {
                        oTempViewStream.Dispose();
                    }
                    if (this.m_oCurrentMappedFile != null)
                    {
                        this.m_oCurrentMappedFile.Dispose();
                    }
                    this.m_oCurrentMappedFile = oTempMappedFile;
                                
                }
                // OK is reached only when both passes and the sequence recalculation finished
                // without cancellation.
                return EnumResult.OK;
            }
            catch (System.Exception ex)
            {
                // The exception is logged in full and its message shown with the error code.
                PutExceptionLog(ex);
                ShowError("Err05010001", ex.Message);
            }
            // Reached only through the catch block; every successful or cancelled run returns
            // earlier.
            return EnumResult.Error;
        }

    }
}
