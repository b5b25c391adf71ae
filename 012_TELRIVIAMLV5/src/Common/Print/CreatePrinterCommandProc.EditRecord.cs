/*
 * Rewrites the working record file in m_oCurrentMappedFile in two passes, so that each line
 * carries the control fields the printer command step reads. The first pass applies sequence
 * values to each CSV record and picks its sort and cut marks and its numbered header and footer
 * layouts from the sorting mode and the output timings. In print-number mode it may split one
 * record into several lines of at most CutQty labels, and it notes where each footer-ended section
 * ends and how many labels it holds. Sequence counters are then advanced, and the second pass
 * writes each line's section total, or the grand total when no section was noted. Each pass writes
 * a fresh memory-mapped file, and its finally block disposes the old one and installs the new one,
 * so the second pass reads the first pass's output.
 */
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;

namespace TELRIVIA.MLV5.Common.Print
{
    public partial class CreatePrinterCommandProc
    {
        /// <summary>
        /// 対象データファイルをコマンド発行用にフォーマットする
        /// </summary>
        /// <returns>結果</returns>
        private EnumResult EditRecord()
        {
            // Returns OK after both passes finish. It returns Cancel when the cancellation token
            // fires between records, and Error after logging and showing any exception. On Cancel
            // and on Error the finally block of the pass that was running has still installed
            // whatever that pass had written as m_oCurrentMappedFile.
            try
            {
                // nRecordNum counts lines written to the output and is offset by
                // m_nBeginRecordNumber, so the second pass can match it against its own line
                // counter. Head and tail layout numbers start at 1 because 0 in HeadLayout or
                // TailLayout means no header or footer on that line. Each assignment takes the
                // current number and then advances it, so headers are numbered 1, 2, 3 in output
                // order, and footers are numbered the same way on their own.
                int nAllTotalPrintQty = 0, //全体総印刷枚数
                    nTotalPrintQty = 0, //総印刷枚数
                    nRecordNum = m_nBeginRecordNumber, //レコード番号
                    nHeadLayoutNum = 1, //ヘッダレイアウト番号
                    nTailLayoutNum = 1; //フッタレイアウト番号
                // Holds one entry per section: the output line count at which the section ends and
                // the number of labels in it. A section closes whenever a written line gets a
                // footer, and one more may close after the loop. The second pass walks this list
                // in order.
                List<TotalQtyInfo> lstQtyPerPageCata = new List<TotalQtyInfo>();
                // This flag is local to the call, so in ML component mode only the first line
                // written by this call can carry the sort mark, however many records follow.
                bool bIsMLComponentSortMark = false;
                // Starts false. In the branches that test it, true forces both sort and cut marks
                // on a record, skips the ML component sort-mark rule and widens the printer check
                // that enables expansion.
                bool bLabelPrint1Mai = false;
                //印字についての設定
                EnumHeaderOutputTiming eHeaderOutputTiming = m_oPrintOperationSettings.HeaderTailSettings.HeaderOutputTiming;
                // Both timings are read once before the loop. Per-record preset data changes only
                // the sorting mode and the print number, not these timings.
                EnumTailOutputTiming eTailOutputTiming = m_oPrintOperationSettings.HeaderTailSettings.TailOutputTiming;

                bool bExistAddtionalPage = false;
                // Any one of three conditions makes expansion possible: the record can be divided,
                // the layout prints multiple items, or a header or footer file is loaded. The flag
                // has an effect only in print-number mode, where it decides whether a record is
                // split into lines of CutQty labels.
                if (CanDividRecord())
                {
                    bExistAddtionalPage = true;    
                }
                else if (m_oLayoutFile.DesignSettings.MultipleSettings.IsMultiple)
                {
                    bExistAddtionalPage = true;
                }
                else if (m_oHeadFile != null || m_oTailFile != null)
                {
                    bExistAddtionalPage = true;
                }
                // Declared outside the try so that the finally block can dispose the new stream
                // and install the new file even when the loop throws or returns early.
                MemoryMappedFile TempMappedFile = null;
                MemoryMappedViewStream oNewMappedStream = null;
                try
                {
                    // Creates a new, non-persisted memory-mapped region of 1,024,000 bytes under a
                    // random name to receive the rewritten lines. The source view stays open on
                    // m_oCurrentMappedFile until the using block ends.
                    TempMappedFile = MemoryMappedFile.CreateNew(Path.GetRandomFileName(), 1024000L);
                    oNewMappedStream = TempMappedFile.CreateViewStream();
                    //編集開始
                    using (MemoryMappedViewStream mmStream = m_oCurrentMappedFile.CreateViewStream())
                    {
                        // Record numbers count from the start of the range. With
                        // m_nBeginRecordNumber at 10, the first record read becomes 11 and is
                        // marked first. It is also marked last if m_nEndRecordNumber is 11 or
                        // less.
                        var nFileRecordNum = m_nBeginRecordNumber;
                        // Reads one CSV record per iteration until the source reports end of data.
                        // An empty source writes nothing, and the section check after the loop
                        // then adds no entry.
                        while (!MemoryMappedStreamController.EndOfData(mmStream))
                        {
                            nFileRecordNum++;
                            bool bFirstRecord = false;
                            if (nFileRecordNum == m_nBeginRecordNumber + 1)
                            {
                                bFirstRecord = true;
                            }
                            bool bLastRecord = false;
                            // Any record whose number reaches or passes m_nEndRecordNumber counts
                            // as last. That flag drives Operation footers and the final-page and
                            // item-value cut conditions.
                            if (nFileRecordNum >= m_nEndRecordNumber)
                            {
                                bLastRecord = true;
                            }
                            // The sequence setters, and later SetField, edit this field array in
                            // place. The array is then joined back into one line, so every change
                            // must reach arrRecords before it is serialized.
                            string[] arrRecords = MemoryMappedStreamController.ReadFields(mmStream);
                            //コマンドデータレイアウト用の可変情報取得（レイアウトデータ）
                            int iVariableIndex = 14;
                            // Layout variable fields start at index 14 of the record, and global
                            // variables start LocalVariableCount fields further on. Only variables
                            // that m_oTargetVariableInfos reports as editable for the layout reach
                            // the sequence setter, which gets the field array to change.
                            foreach (Variable.Data.VariableItem variable in m_oLayoutFile.Variables)
                            {
                                if (m_oTargetVariableInfos.CanEdit(EnumPrintVariableReference.Layout, variable.Number))
                                {
                                    //連番されているかの確認
                                    SetSequenceValueOfRecord(bFirstRecord, iVariableIndex, true, variable, m_oLayoutFile.Variables, arrRecords);
                                }
                            }
                            // Global variables are handled only when a global file is loaded. They
                            // pass false instead of true as the third argument, which sets them
                            // apart from layout variables in the same setter.
                            if (m_oGlobalFile != null)
                            {
                                //コマンドデータヘッダ用の可変情報取得（グローバルデータ）
                                iVariableIndex = 14 + LocalVariableCount;
                                foreach (Variable.Data.VariableItem variable in m_oGlobalFile.Variables)
                                {
                                    if (m_oTargetVariableInfos.CanEdit(EnumPrintVariableReference.Global, variable.Number))
                                    {
                                        //連番されているかの確認
                                        SetSequenceValueOfRecord(bFirstRecord, iVariableIndex, false, variable, m_oGlobalFile.Variables, arrRecords);
                                    }
                                }
                            }

                            // The sorting mode starts from the shared print settings and may be
                            // replaced for each record below.
                            EnumSortingMarkCutType eSortingMarkCutType = m_oPrintOperationSettings.PrintSettings.SortingMarkCutType;
                            if (PrintPresetData != null)
                            {
                                int TotalCount;
                                // The preset gives a mode and a total for each record, looked up
                                // by device type and by the record's zero-based position in the
                                // range. The first record has nFileRecordNum equal to begin + 1,
                                // so it gives index 0.
                                PrintPresetData.GetSortingMarkCutType(m_oLayoutFile.DesignSettings.DeviceType, (nFileRecordNum - m_nBeginRecordNumber) - 1, out eSortingMarkCutType, out TotalCount);
                                // Writing back changes the shared settings for the rest of the
                                // run. The zero check below, later records and any later code all
                                // see the latest preset values, not the first setting.
                                m_oPrintOperationSettings.PrintSettings.SortingMarkCutType = eSortingMarkCutType;
                                m_oPrintOperationSettings.PrintSettings.PrintNumber = TotalCount;
                            }

                            // 枚数モードにならCsvの印刷枚数が0だと何も印刷しないようにする。
                            // ラベル枚数指定ラベルプリント
                            if (eSortingMarkCutType == EnumSortingMarkCutType.PrintNumber)
                            {
                                RecordHead oRecordPageNum = new RecordHead(arrRecords);
                                // In print-number mode, a record is downgraded to Disable when the
                                // configured print number or the record's own PrintQty is 0. It is
                                // then written as one unmarked line through the normal path.
                                // Expansion would write nothing for PrintQty 0, because its chunk
                                // loop would not run.
                                if (m_oPrintOperationSettings.PrintSettings.PrintNumber == 0 || oRecordPageNum.PrintQty == 0)
                                    eSortingMarkCutType = EnumSortingMarkCutType.Disable;
                            }

                            // Copied for each record so that the printer check below can enable
                            // expansion for this record only, without changing the flag computed
                            // before the loop.
                            bool bTempExistAddtionalPage = bExistAddtionalPage;
                            // When the printer supports sort marks and the job is not an ML
                            // component, print-number mode alone is enough to expand a record.
                            // Dividing, a multiple layout or a header or footer file is then not
                            // needed.
                            if (
                                m_oPrinter.PrinterInfo.Print.SortMark &&
                                (!IsMLComponent ||
                                bLabelPrint1Mai))
                            {
                                if (!bTempExistAddtionalPage)
                                {
                                    // The ternary is true only in print-number mode, so this
                                    // printer check never enables expansion for other modes.
                                    bTempExistAddtionalPage = eSortingMarkCutType == EnumSortingMarkCutType.PrintNumber ? true : false;
                                }
                            }
                            // 枚数モード
                            if (eSortingMarkCutType == EnumSortingMarkCutType.PrintNumber && bTempExistAddtionalPage)
                            {
                                // Expansion mode writes a record that asks for PrintQty labels as
                                // consecutive lines of at most CutQty labels each. For PrintQty 7
                                // and CutQty 3, the loop writes lines of 3, 3 and 1, with
                                // nControlPrintNum at 0, 1 and 2. Each line keeps the record's
                                // other fields.
                                RecordHead oRecordPageNum = new RecordHead(arrRecords);
                                // The grand total adds the record's full quantity once, while
                                // nTotalPrintQty grows by each chunk. For PrintQty 7, both totals
                                // grow by 7 over this record's chunks.
                                nAllTotalPrintQty += oRecordPageNum.PrintQty;
                                // Both marks are set to Sorting before chunking, so every chunk
                                // line carries them. Only the ML component rule further down may
                                // clear SortType on a line.
                                oRecordPageNum.SortType = (int)EnumAdditionalPage.Sorting; //装飾処理
                                oRecordPageNum.CutType = (int)EnumAdditionalPage.Sorting; //装飾処理
                                // The original quantities are copied first because PrintQty is
                                // overwritten with each chunk's size inside the loop.
                                int nPrintQty = oRecordPageNum.PrintQty;
                                int nCutQty = oRecordPageNum.CutQty;
                                // Counts the chunks already written for this record. The value 0
                                // marks the record's first chunk, which the header rules check.
                                int nControlPrintNum = 0;
                                while (nPrintQty > 0)
                                {
                                    // A full chunk takes CutQty labels. A smaller remainder forms
                                    // the final chunk and sets nPrintQty to 0, and the footer
                                    // rules use that to recognise the record's last chunk.
                                    if (nPrintQty >= nCutQty)
                                    {
                                        oRecordPageNum.PrintQty = nCutQty;
                                        nTotalPrintQty += nCutQty;
                                        nPrintQty -= nCutQty;
                                    }
                                    else
                                    {
                                        oRecordPageNum.PrintQty = nPrintQty;
                                        nTotalPrintQty += nPrintQty;
                                        nPrintQty = 0;
                                    }
                                    // When SetMLComponetHeadTail returns true, the head and tail
                                    // rules below are skipped for this chunk. The record was
                                    // passed by ref, so whatever that call set on it stays as the
                                    // chunk's head and tail.
                                    if (!SetMLComponetHeadTail(ref oRecordPageNum))
                                    {
                                        //Headの制御
                                        if (m_oHeadFile != null && eHeaderOutputTiming == EnumHeaderOutputTiming.SortingCut)
                                        {
                                            // SortingCut timing puts a header on every chunk,
                                            // because every chunk carries sort and cut marks. With
                                            // PrintQty 7 and CutQty 3, this record takes three
                                            // header numbers in turn.
                                            oRecordPageNum.HeadLayout = nHeadLayoutNum;
                                            nHeadLayoutNum += 1;
                                        }
                                        else if (m_oHeadFile != null && eHeaderOutputTiming == EnumHeaderOutputTiming.Operation && bFirstRecord && nControlPrintNum == 0)
                                        {
                                            // Operation timing puts a header only on the first
                                            // chunk of the first record in the range.
                                            oRecordPageNum.HeadLayout = nHeadLayoutNum;
                                            nHeadLayoutNum += 1;
                                        }
                                        else if (m_oHeadFile != null && eHeaderOutputTiming == EnumHeaderOutputTiming.Row && nControlPrintNum == 0)
                                        {
                                            // Row timing puts one header on each record, on its
                                            // first chunk only.
                                            oRecordPageNum.HeadLayout = nHeadLayoutNum;
                                            nHeadLayoutNum += 1;
                                        }
                                        else if (m_oHeadFile != null && eHeaderOutputTiming == EnumHeaderOutputTiming.Page && nControlPrintNum == 0 && SearchNewPageRecord(oRecordPageNum.RecordNum, true))
                                        {
                                            // Page timing also needs the record's first chunk. It
                                            // then asks SearchNewPageRecord, with true, whether
                                            // this record number starts a new page.
                                            oRecordPageNum.HeadLayout = nHeadLayoutNum;
                                            nHeadLayoutNum += 1;
                                        }
                                        else if (m_oHeadFile != null && eHeaderOutputTiming == EnumHeaderOutputTiming.ItemValue && nControlPrintNum == 0 && SearchSortCutItemRecord(oRecordPageNum.RecordNum, true))
                                        {
                                            // ItemValue timing works like Page timing, but it asks
                                            // SearchSortCutItemRecord whether this record starts a
                                            // new sort-cut item group.
                                            oRecordPageNum.HeadLayout = nHeadLayoutNum;
                                            nHeadLayoutNum += 1;
                                        }
                                        else
                                        {
                                            // The value 0 means no header and replaces any head
                                            // layout value that RecordHead read from the record's
                                            // fields.
                                            oRecordPageNum.HeadLayout = 0;
                                        }

                                        //Taileの制御
                                        if (m_oTailFile != null && eTailOutputTiming == EnumTailOutputTiming.SortingCut)
                                        {
                                            // SortingCut timing puts a footer on every chunk, so
                                            // each chunk also closes its own section below. Each
                                            // chunk's section total is then just its own label
                                            // count.
                                            oRecordPageNum.TailLayout = nTailLayoutNum;
                                            nTailLayoutNum += 1;
                                        }
                                        else if (m_oTailFile != null && eTailOutputTiming == EnumTailOutputTiming.Operation && bLastRecord && nPrintQty <= 0)
                                        {
                                            // Operation timing puts a footer only on the last
                                            // chunk, where nPrintQty has reached 0, of the last
                                            // record in the range.
                                            oRecordPageNum.TailLayout = nTailLayoutNum;
                                            nTailLayoutNum += 1;
                                        }
                                        else if (m_oTailFile != null && eTailOutputTiming == EnumTailOutputTiming.Row && nPrintQty <= 0)
                                        {
                                            // Row timing puts a footer on the last chunk of every
                                            // record, so each section covers one whole record with
                                            // all its chunks.
                                            oRecordPageNum.TailLayout = nTailLayoutNum;
                                            nTailLayoutNum += 1;
                                        }

                                        //m_bFinalPageFile → 印刷対象のレコードファイルの最終ページについて フッタ処理
                                        //m_bIsRecordEndAsPageEnd → レコードファイルの最終ページであって、現在調べているレコードは設定してる印刷枚数から最初に達したレコード
                                        else if (m_oTailFile != null && eTailOutputTiming == EnumTailOutputTiming.Page && nPrintQty <= 0 &&
                                                 ((m_bFinalPageFile && bLastRecord) || (m_bIsRecordEndAsPageEnd && bLastRecord) || SearchNewPageRecord(oRecordPageNum.RecordNum, false)))
                                        {
                                            // Only the record's last chunk can take a Page footer.
                                            // Besides the two final-record flags,
                                            // SearchNewPageRecord called with false decides
                                            // whether this record number ends a page.
                                            oRecordPageNum.TailLayout = nTailLayoutNum;
                                            nTailLayoutNum += 1;
                                        }

                                        else if (m_oTailFile != null && eTailOutputTiming == EnumTailOutputTiming.ItemValue && nPrintQty <= 0 &&
                                                 ((m_bFinalPageFile && bLastRecord) || (m_bIsRecordEndAsNextSortCut && bLastRecord) || SearchSortCutItemRecord(oRecordPageNum.RecordNum, false)))
                                        {
                                            // ItemValue footers use m_bIsRecordEndAsNextSortCut in
                                            // place of the page-end flag. They also use
                                            // SearchSortCutItemRecord with false, to ask whether
                                            // this record closes a sort-cut item group.
                                            oRecordPageNum.TailLayout = nTailLayoutNum;
                                            nTailLayoutNum += 1;
                                        }
                                        else
                                        {
                                            // The value 0 means no footer. Such a line adds its
                                            // labels to the running section total without closing
                                            // a section.
                                            oRecordPageNum.TailLayout = 0;
                                        }
                                    }
                                    //オブラートの先頭にソートマーク 黒（複数レコード）
                                    if (IsMLComponent && !bLabelPrint1Mai)
                                    {
                                        // For ML components, this rule overrides the SortType set
                                        // earlier. When the component prints sort marks, only the
                                        // first line this call writes keeps Sorting and every
                                        // later line gets No. When it does not, every line gets
                                        // No.
                                        if (m_oMLComponentPrintInfo.SortMark)
                                        {
                                            if (!bIsMLComponentSortMark)
                                            {
                                                oRecordPageNum.SortType = (int)EnumAdditionalPage.Sorting;
                                                // Set after the first marked line, so that no other
                                                // line in this call is marked, even from a later
                                                // record or a different mode branch.
                                                bIsMLComponentSortMark = true;
                                            }
                                            else
                                            {
                                                oRecordPageNum.SortType = (int)EnumAdditionalPage.No;
                                            }
                                        }
                                        else
                                        {
                                            // Without the component's sort mark, no line carries
                                            // one, even when the sorting mode asked for it.
                                            oRecordPageNum.SortType = (int)EnumAdditionalPage.No;
                                        }
                                    }
                                    // Copies the header values, including the chunk's PrintQty and
                                    // the chosen layouts, back into arrRecords before it is
                                    // joined.
                                    oRecordPageNum.SetField(arrRecords);
                                    // Joins the fields with commas, using '"' as the quote
                                    // character. Both passes build every line with this same call,
                                    // so the second pass reads back exactly the format written
                                    // here.
                                    string sFinalPrintData_thisIsReal = LibString.MakeSeparatorText(arrRecords, ',', '"', true, true);
                                    // The file and the stream are passed by ref, so the helper may
                                    // replace them. The finally block disposes and installs
                                    // whatever these variables hold at the end.
                                    MemoryMappedStreamController.WriteLine(ref TempMappedFile, ref oNewMappedStream, sFinalPrintData_thisIsReal);
                                    // Incremented before the section check, so an entry's line
                                    // count includes the line that carries the footer.
                                    nRecordNum++;
                                    if (oRecordPageNum.TailLayout > 0)
                                    {
                                        // For example, with begin number 0, suppose a record of 7
                                        // labels is split into 3, 3 and 1 under Row timing. Only
                                        // the third line gets a footer, so one entry is added with
                                        // line count 3 and total 7, and the count starts again.
                                        lstQtyPerPageCata.Add(new TotalQtyInfo(nRecordNum, nTotalPrintQty));
                                        // Resetting here means the next section counts only the
                                        // labels that follow this footer.
                                        nTotalPrintQty = 0;
                                    }
                                    // Advanced after writing, so the next chunk of the same record
                                    // is no longer treated as the first.
                                    nControlPrintNum += 1;
                                }
                            }
                            else
                            {
                                //通常モード
                                RecordHead oRecord = new RecordHead(arrRecords);
                                // Outside expansion mode, each record is written as exactly one
                                // line, so both totals grow by its full PrintQty.
                                nAllTotalPrintQty += oRecord.PrintQty;
                                nTotalPrintQty += oRecord.PrintQty;
                                // The enum's zero value gets the literal 2 for both marks rather
                                // than a named EnumAdditionalPage member. Its header and footer
                                // rules match those of Disable.
                                if (eSortingMarkCutType == default(EnumSortingMarkCutType))
                                {
                                    oRecord.SortType = 2;
                                    oRecord.CutType = 2;
                                    // This mode has no SortingCut branch for headers or footers,
                                    // so that timing leaves both layouts at 0 here.
                                    if (!SetMLComponetHeadTail(ref oRecord))
                                    {
                                        // HeadFile
                                        if (m_oHeadFile != null && eHeaderOutputTiming == EnumHeaderOutputTiming.Operation && bFirstRecord)
                                        {
                                            // Operation timing puts a header only on the first
                                            // record of the range.
                                            oRecord.HeadLayout = nHeadLayoutNum;
                                            nHeadLayoutNum += 1;
                                        }
                                        else if (m_oHeadFile != null && eHeaderOutputTiming == EnumHeaderOutputTiming.Row)
                                        {
                                            // Row timing puts a header on every record.
                                            oRecord.HeadLayout = nHeadLayoutNum;
                                            nHeadLayoutNum += 1;
                                        }
                                        else if (m_oHeadFile != null && eHeaderOutputTiming == EnumHeaderOutputTiming.Page && SearchNewPageRecord(oRecord.RecordNum, true))
                                        {
                                            oRecord.HeadLayout = nHeadLayoutNum;
                                            nHeadLayoutNum += 1;
                                        }
                                        else if (m_oHeadFile != null && eHeaderOutputTiming == EnumHeaderOutputTiming.ItemValue && SearchSortCutItemRecord(oRecord.RecordNum, true))
                                        {
                                            oRecord.HeadLayout = nHeadLayoutNum;
                                            nHeadLayoutNum += 1;
                                        }
                                        else
                                        {
                                            oRecord.HeadLayout = 0;
                                        }

                                        // TailFile
                                        if (m_oTailFile != null && eTailOutputTiming == EnumTailOutputTiming.Operation && bLastRecord)
                                        {
                                            // Operation timing puts a footer only on the last
                                            // record of the range.
                                            oRecord.TailLayout = nTailLayoutNum;
                                            nTailLayoutNum += 1;
                                        }
                                        else if (m_oTailFile != null && eTailOutputTiming == EnumTailOutputTiming.Row)
                                        {
                                            // Row timing puts a footer on every record, so each
                                            // record becomes its own section and gets its own
                                            // quantity as the total.
                                            oRecord.TailLayout = nTailLayoutNum;
                                            nTailLayoutNum += 1;
                                        }
                                        else if (m_oTailFile != null && eTailOutputTiming == EnumTailOutputTiming.Page &&
                                                 ((m_bFinalPageFile && bLastRecord) || (m_bIsRecordEndAsPageEnd && bLastRecord) || SearchNewPageRecord(oRecord.RecordNum, false)))
                                        {
                                            // Page timing puts a footer when this is the last
                                            // record and a final-page flag is set, or when
                                            // SearchNewPageRecord with false reports that the page
                                            // ends here.
                                            oRecord.TailLayout = nTailLayoutNum;
                                            nTailLayoutNum += 1;
                                        }
                                        else if (m_oTailFile != null && eTailOutputTiming == EnumTailOutputTiming.ItemValue &&
                                                 ((m_bFinalPageFile && bLastRecord) || (m_bIsRecordEndAsNextSortCut && bLastRecord) || SearchSortCutItemRecord(oRecord.RecordNum, false)))
                                        {
                                            // ItemValue timing ends a section at an item-group
                                            // boundary, or at the last record when the final-page
                                            // flag or the next-sort-cut flag is set.
                                            oRecord.TailLayout = nTailLayoutNum;
                                            nTailLayoutNum += 1;
                                        }
                                        else
                                        {
                                            // No footer, so this record's quantity stays in the
                                            // open section.
                                            oRecord.TailLayout = 0;
                                        }
                                    }
                                }
                                else if (eSortingMarkCutType == EnumSortingMarkCutType.Disable)//ディアセロ
                                {
                                    // Disable writes no sort or cut marks. Records downgraded by
                                    // the zero-quantity check also come here.
                                    oRecord.SortType = (int)EnumAdditionalPage.No;
                                    oRecord.CutType = (int)EnumAdditionalPage.No;
                                    // Head and tail are picked by the same rules as the zero-value
                                    // mode. Only the marks set above differ.
                                    if (!SetMLComponetHeadTail(ref oRecord))
                                    {
                                        // HeadFile
                                        if (m_oHeadFile != null && eHeaderOutputTiming == EnumHeaderOutputTiming.Operation && bFirstRecord)
                                        {
                                            oRecord.HeadLayout = nHeadLayoutNum;
                                            nHeadLayoutNum += 1;
                                        }
                                        else if (m_oHeadFile != null && eHeaderOutputTiming == EnumHeaderOutputTiming.Row)
                                        {
                                            oRecord.HeadLayout = nHeadLayoutNum;
                                            nHeadLayoutNum += 1;
                                        }
                                        else if (m_oHeadFile != null && eHeaderOutputTiming == EnumHeaderOutputTiming.Page && SearchNewPageRecord(oRecord.RecordNum, true))
                                        {
                                            oRecord.HeadLayout = nHeadLayoutNum;
                                            nHeadLayoutNum += 1;
                                        }
                                        else if (m_oHeadFile != null && eHeaderOutputTiming == EnumHeaderOutputTiming.ItemValue && SearchSortCutItemRecord(oRecord.RecordNum, true))
                                        {
                                            oRecord.HeadLayout = nHeadLayoutNum;
                                            nHeadLayoutNum += 1;
                                        }
                                        else
                                        {
                                            oRecord.HeadLayout = 0;
                                        }

                                        // TailFile
                                        if (m_oTailFile != null && eTailOutputTiming == EnumTailOutputTiming.Operation && bLastRecord)
                                        {
                                            oRecord.TailLayout = nTailLayoutNum;
                                            nTailLayoutNum += 1;
                                        }
                                        else if (m_oTailFile != null && eTailOutputTiming == EnumTailOutputTiming.Row)
                                        {
                                            oRecord.TailLayout = nTailLayoutNum;
                                            nTailLayoutNum += 1;
                                        }
                                        else if (m_oTailFile != null && eTailOutputTiming == EnumTailOutputTiming.Page &&
                                                 ((m_bFinalPageFile && bLastRecord) || (m_bIsRecordEndAsPageEnd && bLastRecord) || SearchNewPageRecord(oRecord.RecordNum, false)))
                                        {
                                            oRecord.TailLayout = nTailLayoutNum;
                                            nTailLayoutNum += 1;
                                        }
                                        else if (m_oTailFile != null && eTailOutputTiming == EnumTailOutputTiming.ItemValue &&
                                                 ((m_bFinalPageFile && bLastRecord) || (m_bIsRecordEndAsNextSortCut && bLastRecord) || SearchSortCutItemRecord(oRecord.RecordNum, false)))
                                        {
                                            oRecord.TailLayout = nTailLayoutNum;
                                            nTailLayoutNum += 1;
                                        }
                                        else
                                        {
                                            oRecord.TailLayout = 0;
                                        }
                                    }
                                }
                                else if (eSortingMarkCutType == EnumSortingMarkCutType.Row)//行
                                {
                                    // Row mode marks every record for both sort and cut, so every
                                    // record is a sort-cut point.
                                    oRecord.SortType = (int)EnumAdditionalPage.Sorting;
                                    oRecord.CutType = (int)EnumAdditionalPage.Sorting;
                                    // Unlike the zero-value and Disable modes, this mode and the
                                    // ones below also honour SortingCut header and footer timing.
                                    if (!SetMLComponetHeadTail(ref oRecord))
                                    {
                                        // HeadFile
                                        if (m_oHeadFile != null && eHeaderOutputTiming == EnumHeaderOutputTiming.Operation && bFirstRecord)
                                        {
                                            oRecord.HeadLayout = nHeadLayoutNum;
                                            nHeadLayoutNum += 1;
                                        }
                                        else if (m_oHeadFile != null && eHeaderOutputTiming == EnumHeaderOutputTiming.SortingCut)
                                        {
                                            // Every record is a sort point in this mode, so
                                            // SortingCut timing puts a header on every record that
                                            // did not already get an Operation header.
                                            oRecord.HeadLayout = nHeadLayoutNum;
                                            nHeadLayoutNum += 1;
                                        }
                                        else if (m_oHeadFile != null && eHeaderOutputTiming == EnumHeaderOutputTiming.Row)
                                        {
                                            oRecord.HeadLayout = nHeadLayoutNum;
                                            nHeadLayoutNum += 1;
                                        }
                                        else if (m_oHeadFile != null && eHeaderOutputTiming == EnumHeaderOutputTiming.Page && SearchNewPageRecord(oRecord.RecordNum, true))
                                        {
                                            oRecord.HeadLayout = nHeadLayoutNum;
                                            nHeadLayoutNum += 1;
                                        }
                                        else if (m_oHeadFile != null && eHeaderOutputTiming == EnumHeaderOutputTiming.ItemValue && SearchSortCutItemRecord(oRecord.RecordNum, true))
                                        {
                                            oRecord.HeadLayout = nHeadLayoutNum;
                                            nHeadLayoutNum += 1;
                                        }
                                        else
                                        {
                                            oRecord.HeadLayout = 0;
                                        }

                                        // TailFile
                                        if (m_oTailFile != null && eTailOutputTiming == EnumTailOutputTiming.Operation && bLastRecord)
                                        {
                                            oRecord.TailLayout = nTailLayoutNum;
                                            nTailLayoutNum += 1;
                                        }
                                        else if (m_oTailFile != null && eTailOutputTiming == EnumTailOutputTiming.SortingCut)
                                        {
                                            // SortingCut timing puts a footer on every record that
                                            // did not already get an Operation footer, which makes
                                            // each record its own section.
                                            oRecord.TailLayout = nTailLayoutNum;
                                            nTailLayoutNum += 1;
                                        }
                                        else if (m_oTailFile != null && eTailOutputTiming == EnumTailOutputTiming.Row)
                                        {
                                            oRecord.TailLayout = nTailLayoutNum;
                                            nTailLayoutNum += 1;
                                        }
                                        else if (m_oTailFile != null && eTailOutputTiming == EnumTailOutputTiming.Page &&
                                                 ((m_bFinalPageFile && bLastRecord) || (m_bIsRecordEndAsPageEnd && bLastRecord) || SearchNewPageRecord(oRecord.RecordNum, false)))
                                        {
                                            oRecord.TailLayout = nTailLayoutNum;
                                            nTailLayoutNum += 1;
                                        }
                                        else if (m_oTailFile != null && eTailOutputTiming == EnumTailOutputTiming.ItemValue &&
                                                 ((m_bFinalPageFile && bLastRecord) || (m_bIsRecordEndAsNextSortCut && bLastRecord) || SearchSortCutItemRecord(oRecord.RecordNum, false)))
                                        {
                                            oRecord.TailLayout = nTailLayoutNum;
                                            nTailLayoutNum += 1;
                                        }
                                        else
                                        {
                                            oRecord.TailLayout = 0;
                                        }
                                    }
                                }
                                else if (eSortingMarkCutType == EnumSortingMarkCutType.Page)//ページ（シート）
                                {
                                    // Page mode puts a sort mark only on a record that
                                    // SearchNewPageRecord, called with true, reports as starting a
                                    // page.
                                    bool bSort = SearchNewPageRecord(oRecord.RecordNum, true);
                                    if (bSort)
                                    {
                                        oRecord.SortType = (int)EnumAdditionalPage.Sorting;
                                    }
                                    else
                                    {
                                        oRecord.SortType = (int)EnumAdditionalPage.No;
                                    }
                                    bool bCut;
                                    // The cut mark goes on a record that ends a page, or on the
                                    // last record when the final-page flag or the
                                    // record-end-as-page-end flag is set.
                                    if (SearchNewPageRecord(oRecord.RecordNum, false) || (m_bFinalPageFile && bLastRecord) || (m_bIsRecordEndAsPageEnd && bLastRecord))
                                    {
                                        bCut = true;
                                        oRecord.CutType = (int)EnumAdditionalPage.Sorting;
                                    }
                                    else
                                    {
                                        bCut = false;
                                        oRecord.CutType = (int)EnumAdditionalPage.No;
                                    }
                                    // Forcing both marks also sets the local flags, so the
                                    // SortingCut header and footer rules below follow the forced
                                    // marks.
                                    if (bLabelPrint1Mai)
                                    {
                                        oRecord.SortType = (int)EnumAdditionalPage.Sorting;
                                        oRecord.CutType = (int)EnumAdditionalPage.Sorting;
                                        bSort = true;
                                        bCut = true;
                                    }
                                    // In this mode, bSort and bCut tie SortingCut headers and
                                    // footers to the page boundaries chosen above.
                                    if (!SetMLComponetHeadTail(ref oRecord))
                                    {
                                        // HeadFile
                                        if (m_oHeadFile != null && eHeaderOutputTiming == EnumHeaderOutputTiming.Operation && bFirstRecord)
                                        {
                                            oRecord.HeadLayout = nHeadLayoutNum;
                                            nHeadLayoutNum += 1;
                                        }
                                        else if (m_oHeadFile != null && eHeaderOutputTiming == EnumHeaderOutputTiming.SortingCut && bSort)
                                        {
                                            // The SortingCut header follows the sort mark, so
                                            // headers appear only where a page starts.
                                            oRecord.HeadLayout = nHeadLayoutNum;
                                            nHeadLayoutNum += 1;
                                        }
                                        else if (m_oHeadFile != null && eHeaderOutputTiming == EnumHeaderOutputTiming.Row)
                                        {
                                            oRecord.HeadLayout = nHeadLayoutNum;
                                            nHeadLayoutNum += 1;
                                        }
                                        else if (m_oHeadFile != null && eHeaderOutputTiming == EnumHeaderOutputTiming.Page && SearchNewPageRecord(oRecord.RecordNum, true))
                                        {
                                            oRecord.HeadLayout = nHeadLayoutNum;
                                            nHeadLayoutNum += 1;
                                        }
                                        else if (m_oHeadFile != null && eHeaderOutputTiming == EnumHeaderOutputTiming.ItemValue && SearchSortCutItemRecord(oRecord.RecordNum, true))
                                        {
                                            oRecord.HeadLayout = nHeadLayoutNum;
                                            nHeadLayoutNum += 1;
                                        }
                                        else
                                        {
                                            oRecord.HeadLayout = 0;
                                        }

                                        // TailFile
                                        if (m_oTailFile != null && eTailOutputTiming == EnumTailOutputTiming.Operation && bLastRecord)
                                        {
                                            oRecord.TailLayout = nTailLayoutNum;
                                            nTailLayoutNum += 1;
                                        }
                                        else if (m_oTailFile != null && eTailOutputTiming == EnumTailOutputTiming.SortingCut && bCut)
                                        {
                                            // The SortingCut footer follows the cut mark, so
                                            // sections close at page ends and at the final record
                                            // when the flags allow.
                                            oRecord.TailLayout = nTailLayoutNum;
                                            nTailLayoutNum += 1;
                                        }
                                        else if (m_oTailFile != null && eTailOutputTiming == EnumTailOutputTiming.Row)
                                        {
                                            oRecord.TailLayout = nTailLayoutNum;
                                            nTailLayoutNum += 1;
                                        }
                                        else if (m_oTailFile != null && eTailOutputTiming == EnumTailOutputTiming.Page &&
                                                 ((m_bFinalPageFile && bLastRecord) || (m_bIsRecordEndAsPageEnd && bLastRecord) || SearchNewPageRecord(oRecord.RecordNum, false)))
                                        {
                                            oRecord.TailLayout = nTailLayoutNum;
                                            nTailLayoutNum += 1;
                                        }
                                        else if (m_oTailFile != null && eTailOutputTiming == EnumTailOutputTiming.ItemValue &&
                                                 ((m_bFinalPageFile && bLastRecord) || (m_bIsRecordEndAsNextSortCut && bLastRecord) || SearchSortCutItemRecord(oRecord.RecordNum, false)))
                                        {
                                            oRecord.TailLayout = nTailLayoutNum;
                                            nTailLayoutNum += 1;
                                        }
                                        else
                                        {
                                            oRecord.TailLayout = 0;
                                        }
                                    }
                                }
                                else if (eSortingMarkCutType == EnumSortingMarkCutType.ItemValue)//項目値
                                {
                                    // ItemValue mode puts a sort mark only where
                                    // SearchSortCutItemRecord, called with true, reports the start
                                    // of a new item group.
                                    bool bSort = SearchSortCutItemRecord(oRecord.RecordNum, true);
                                    if (bSort)
                                    {
                                        oRecord.SortType = (int)EnumAdditionalPage.Sorting;
                                    }
                                    else
                                    {
                                        oRecord.SortType = (int)EnumAdditionalPage.No;
                                    }
                                    bool bCut;
                                    // The cut mark goes where an item group ends, or on the last
                                    // record when the final-page flag or the next-sort-cut flag is
                                    // set.
                                    if (SearchSortCutItemRecord(oRecord.RecordNum, false) || (m_bFinalPageFile && bLastRecord) || (m_bIsRecordEndAsNextSortCut && bLastRecord))
                                    {
                                        bCut = true;
                                        oRecord.CutType = (int)EnumAdditionalPage.Sorting;
                                    }
                                    else
                                    {
                                        bCut = false;
                                        oRecord.CutType = (int)EnumAdditionalPage.No;
                                    }
                                    if (bLabelPrint1Mai)
                                    {
                                        oRecord.SortType = (int)EnumAdditionalPage.Sorting;
                                        oRecord.CutType = (int)EnumAdditionalPage.Sorting;
                                        bSort = true;
                                        bCut = true;
                                    }
                                    if (!SetMLComponetHeadTail(ref oRecord))
                                    {
                                        // HeadFile
                                        if (m_oHeadFile != null && eHeaderOutputTiming == EnumHeaderOutputTiming.Operation && bFirstRecord)
                                        {
                                            oRecord.HeadLayout = nHeadLayoutNum;
                                            nHeadLayoutNum += 1;
                                        }
                                        else if (m_oHeadFile != null && eHeaderOutputTiming == EnumHeaderOutputTiming.SortingCut && bSort)
                                        {
                                            // Headers appear only at the start of each item group.
                                            oRecord.HeadLayout = nHeadLayoutNum;
                                            nHeadLayoutNum += 1;
                                        }
                                        else if (m_oHeadFile != null && eHeaderOutputTiming == EnumHeaderOutputTiming.Row)
                                        {
                                            oRecord.HeadLayout = nHeadLayoutNum;
                                            nHeadLayoutNum += 1;
                                        }
                                        else if (m_oHeadFile != null && eHeaderOutputTiming == EnumHeaderOutputTiming.Page && SearchNewPageRecord(oRecord.RecordNum, true))
                                        {
                                            oRecord.HeadLayout = nHeadLayoutNum;
                                            nHeadLayoutNum += 1;
                                        }
                                        else if (m_oHeadFile != null && eHeaderOutputTiming == EnumHeaderOutputTiming.ItemValue && SearchSortCutItemRecord(oRecord.RecordNum, true))
                                        {
                                            oRecord.HeadLayout = nHeadLayoutNum;
                                            nHeadLayoutNum += 1;
                                        }
                                        else
                                        {
                                            oRecord.HeadLayout = 0;
                                        }

                                        // TailFile
                                        if (m_oTailFile != null && eTailOutputTiming == EnumTailOutputTiming.Operation && bLastRecord)
                                        {
                                            oRecord.TailLayout = nTailLayoutNum;
                                            nTailLayoutNum += 1;
                                        }
                                        else if (m_oTailFile != null && eTailOutputTiming == EnumTailOutputTiming.SortingCut && bCut)
                                        {
                                            // Footers close a section at each item-group end.
                                            oRecord.TailLayout = nTailLayoutNum;
                                            nTailLayoutNum += 1;
                                        }
                                        else if (m_oTailFile != null && eTailOutputTiming == EnumTailOutputTiming.Row)
                                        {
                                            oRecord.TailLayout = nTailLayoutNum;
                                            nTailLayoutNum += 1;
                                        }
                                        else if (m_oTailFile != null && eTailOutputTiming == EnumTailOutputTiming.Page &&
                                                 ((m_bFinalPageFile && bLastRecord) || (m_bIsRecordEndAsPageEnd && bLastRecord) || SearchNewPageRecord(oRecord.RecordNum, false)))
                                        {
                                            oRecord.TailLayout = nTailLayoutNum;
                                            nTailLayoutNum += 1;
                                        }
                                        else if (m_oTailFile != null && eTailOutputTiming == EnumTailOutputTiming.ItemValue &&
                                                 ((m_bFinalPageFile && bLastRecord) || (m_bIsRecordEndAsNextSortCut && bLastRecord) || SearchSortCutItemRecord(oRecord.RecordNum, false)))
                                        {
                                            oRecord.TailLayout = nTailLayoutNum;
                                            nTailLayoutNum += 1;
                                        }
                                        else
                                        {
                                            oRecord.TailLayout = 0;
                                        }
                                    }
                                }
                                else if (eSortingMarkCutType == EnumSortingMarkCutType.Operation)//操作全体
                                {
                                    // Operation mode puts the sort mark only on the first record
                                    // of the range, and only when this is the first page file. The
                                    // whole operation is then one sorted unit.
                                    bool bSort = m_bFirstPageFile && bFirstRecord;
                                    if (bSort)
                                    {
                                        oRecord.SortType = (int)EnumAdditionalPage.Sorting;
                                    }
                                    else
                                    {
                                        oRecord.SortType = (int)EnumAdditionalPage.No;
                                    }
                                    // The cut mark goes only on the last record, and only in the
                                    // final page file.
                                    bool bCut = m_bFinalPageFile && bLastRecord;
                                    if (bCut)
                                    {
                                        oRecord.CutType = (int)EnumAdditionalPage.Sorting;
                                    }
                                    else
                                    {
                                        oRecord.CutType = (int)EnumAdditionalPage.No;
                                    }
                                    if (bLabelPrint1Mai)
                                    {
                                        oRecord.SortType = (int)EnumAdditionalPage.Sorting;
                                        oRecord.CutType = (int)EnumAdditionalPage.Sorting;
                                        bSort = true;
                                        bCut = true;
                                    }
                                    if (!SetMLComponetHeadTail(ref oRecord))
                                    {
                                        // HeadFile
                                        if (m_oHeadFile != null && eHeaderOutputTiming == EnumHeaderOutputTiming.Operation && bFirstRecord)
                                        {
                                            oRecord.HeadLayout = nHeadLayoutNum;
                                            nHeadLayoutNum += 1;
                                        }
                                        else if (m_oHeadFile != null && eHeaderOutputTiming == EnumHeaderOutputTiming.SortingCut && bSort)
                                        {
                                            // The SortingCut header follows the operation-level
                                            // sort mark, so at most one header appears here when
                                            // this is the first page file.
                                            oRecord.HeadLayout = nHeadLayoutNum;
                                            nHeadLayoutNum += 1;
                                        }
                                        else if (m_oHeadFile != null && eHeaderOutputTiming == EnumHeaderOutputTiming.Row)
                                        {
                                            oRecord.HeadLayout = nHeadLayoutNum;
                                            nHeadLayoutNum += 1;
                                        }
                                        else if (m_oHeadFile != null && eHeaderOutputTiming == EnumHeaderOutputTiming.Page && SearchNewPageRecord(oRecord.RecordNum, true))
                                        {
                                            oRecord.HeadLayout = nHeadLayoutNum;
                                            nHeadLayoutNum += 1;
                                        }
                                        else if (m_oHeadFile != null && eHeaderOutputTiming == EnumHeaderOutputTiming.ItemValue && SearchSortCutItemRecord(oRecord.RecordNum, true))
                                        {
                                            oRecord.HeadLayout = nHeadLayoutNum;
                                            nHeadLayoutNum += 1;
                                        }
                                        else
                                        {
                                            oRecord.HeadLayout = 0;
                                        }

                                        // TailFile
                                        if (m_oTailFile != null && eTailOutputTiming == EnumTailOutputTiming.Operation && bLastRecord)
                                        {
                                            oRecord.TailLayout = nTailLayoutNum;
                                            nTailLayoutNum += 1;
                                        }
                                        else if (m_oTailFile != null && eTailOutputTiming == EnumTailOutputTiming.SortingCut && bCut)
                                        {
                                            // The SortingCut footer follows the operation-level
                                            // cut mark, so it appears only at the very end of the
                                            // final page file.
                                            oRecord.TailLayout = nTailLayoutNum;
                                            nTailLayoutNum += 1;
                                        }
                                        else if (m_oTailFile != null && eTailOutputTiming == EnumTailOutputTiming.Row)
                                        {
                                            oRecord.TailLayout = nTailLayoutNum;
                                            nTailLayoutNum += 1;
                                        }
                                        else if (m_oTailFile != null && eTailOutputTiming == EnumTailOutputTiming.Page &&
                                                 ((m_bFinalPageFile && bLastRecord) || (m_bIsRecordEndAsPageEnd && bLastRecord) || SearchNewPageRecord(oRecord.RecordNum, false)))
                                        {
                                            oRecord.TailLayout = nTailLayoutNum;
                                            nTailLayoutNum += 1;
                                        }
                                        else if (m_oTailFile != null && eTailOutputTiming == EnumTailOutputTiming.ItemValue &&
                                                 ((m_bFinalPageFile && bLastRecord) || (m_bIsRecordEndAsNextSortCut && bLastRecord) || SearchSortCutItemRecord(oRecord.RecordNum, false)))
                                        {
                                            oRecord.TailLayout = nTailLayoutNum;
                                            nTailLayoutNum += 1;
                                        }
                                        else
                                        {
                                            oRecord.TailLayout = 0;
                                        }
                                    }
                                }
                                else if (eSortingMarkCutType == EnumSortingMarkCutType.PrintNumber)
                                {
                                    // Print-number mode without expansion writes the record once
                                    // with both marks. SetMLComponetHeadTail is not called here,
                                    // so the head and tail layouts stay as RecordHead read them
                                    // from the fields.
                                    oRecord.SortType = (int)EnumAdditionalPage.Sorting;
                                    oRecord.CutType = (int)EnumAdditionalPage.Sorting;
                                }
                                //オブラートの先頭にソートマーク 黒（複数レコード）
                                if (IsMLComponent && !bLabelPrint1Mai)
                                {
                                    // This is the same ML component rule as in expansion mode. The
                                    // shared flag marks only the first line of the call, whichever
                                    // mode wrote it.
                                    if (m_oMLComponentPrintInfo.SortMark)
                                    {
                                        if (!bIsMLComponentSortMark)
                                        {
                                            oRecord.SortType = (int)EnumAdditionalPage.Sorting;
                                            bIsMLComponentSortMark = true;
                                        }
                                        else
                                        {
                                            oRecord.SortType = (int)EnumAdditionalPage.No;
                                        }
                                    }
                                    else
                                    {
                                        oRecord.SortType = (int)EnumAdditionalPage.No;
                                    }
                                }
                                // Puts the chosen marks and layouts back into the field array
                                // before the line is joined and written.
                                oRecord.SetField(arrRecords);
                                string sFinalPrintData_thisIsReal = LibString.MakeSeparatorText(arrRecords, ',', '"', true, true);
                                MemoryMappedStreamController.WriteLine(ref TempMappedFile, ref oNewMappedStream, sFinalPrintData_thisIsReal);
                                nRecordNum++;
                                // nTotalPrintQty holds the labels of every record since the last
                                // footer, so a footer here closes a section with that combined
                                // count.
                                if (oRecord.TailLayout > 0)
                                {
                                    lstQtyPerPageCata.Add(new TotalQtyInfo(nRecordNum, nTotalPrintQty));
                                    nTotalPrintQty = 0;
                                }
                            }
                            // Cancellation is checked once per input record, after its lines are
                            // written. An expanded record is therefore always written in full
                            // before a cancel takes effect.
                            if (m_oCancelToken != null)
                            {
                                if (m_oCancelToken.Value.IsCancellationRequested == true)
                                {
                                    ShowError("Wrn99000001");
                                    // Returning inside the try still runs the finally block, which
                                    // installs the partly written file as m_oCurrentMappedFile.
                                    // The sequence update and the second pass are skipped.
                                    return EnumResult.Cancel;
                                }
                            }
                        }
                    }
                    // Labels after the last footer, or all of them when no footer was ever set,
                    // form a final section that ends at the last line. A trailing section with a
                    // count of zero is added only when earlier sections exist.
                    if (nTotalPrintQty > 0 || (lstQtyPerPageCata.Count > 0 && lstQtyPerPageCata[lstQtyPerPageCata.Count - 1].Rec < nRecordNum))
                    {
                        // For example, with begin number 0, record A has 2 labels and a footer,
                        // and record B has 3 labels and none. A gives the entry (1, 2), and B is
                        // closed here as (2, 3). If B had 0 labels, the entry (2, 0) would still
                        // be added, because 1 is less than 2.
                        lstQtyPerPageCata.Add(new TotalQtyInfo(nRecordNum, nTotalPrintQty));
                        nTotalPrintQty = 0;
                    }
                }
                finally
                {
                    // Newのオブジェクトを開放
                    if (oNewMappedStream != null)
                    {
                        // Only the view stream is disposed here. The new file itself becomes the
                        // current file just below.
                        oNewMappedStream.Dispose();
                    }

                    // 前回の保持していたオブジェクトを開放
                    if (m_oCurrentMappedFile != null)
                    {
                        // The source file is released after its reading view has closed at the end
                        // of the using block. Its content has by then been copied into the new
                        // file.
                        m_oCurrentMappedFile.Dispose();
                    }

                    // 新しいインスタンスに置き換え
                    m_oCurrentMappedFile = TempMappedFile;
                }

                // After the first pass, the counter of each editable layout variable that is a
                // record sequence item is advanced, using the full variable list. A cancel or an
                // error in the first pass skips this step.
                foreach (Variable.Data.VariableItem variable in m_oLayoutFile.Variables)
                {
                    if (m_oTargetVariableInfos.CanEdit(EnumPrintVariableReference.Layout, variable.Number))
                    {
                        //連番されているかの確認
                        if (variable.IsRecordSequenceItem())
                        {
                            UpdateSequenceValue(variable, m_oLayoutFile.Variables);
                        }
                    }
                }
                // Global sequence items are advanced in the same way, but only when a global file
                // is loaded and the variable is editable.
                if (m_oGlobalFile != null)
                {
                    foreach (Variable.Data.VariableItem variable in m_oGlobalFile.Variables)
                    {
                        if (m_oTargetVariableInfos.CanEdit(EnumPrintVariableReference.Global, variable.Number))
                        {
                            //連番されているかの確認
                            if (variable.IsRecordSequenceItem())
                            {
                                UpdateSequenceValue(variable, m_oGlobalFile.Variables);
                            }
                        }
                    }
                }
                
                //2回目
                TempMappedFile = null;
                // Both variables are reset so that the second finally block never disposes or
                // installs objects left over from the first pass.
                oNewMappedStream = null;
                try
                {
                    // A second fresh region of the same size takes the stamped lines. Its source
                    // is now the first pass's output.
                    TempMappedFile = MemoryMappedFile.CreateNew(Path.GetRandomFileName(), 1024000L);
                    oNewMappedStream = TempMappedFile.CreateViewStream();
                    //編集開始
                    using (MemoryMappedViewStream mmStream = m_oCurrentMappedFile.CreateViewStream())
                    {
                        // This counter starts at the same offset as nRecordNum, so the first
                        // output line is begin + 1. That matches how section entries were numbered
                        // in the first pass.
                        var nFileRecordNum = m_nBeginRecordNumber;
                        // Index of the current section in lstQtyPerPageCata. It only moves
                        // forward, so the lines must be read in the order they were written.
                        int q = 0;
                        // This pass writes exactly one line for each line read. It changes no
                        // marks, layouts or sequence values.
                        while (!MemoryMappedStreamController.EndOfData(mmStream))
                        {
                            nFileRecordNum++;
                            string[] arrRecords = MemoryMappedStreamController.ReadFields(mmStream);
                            /*
                             * ここからしたにある処理は全体枚数を印字するための処理
                             */
                            RecordHead oRecord = new RecordHead(arrRecords);
                            int nControlValue;
                            if (lstQtyPerPageCata.Count == 0)
                            {
                                // With no sections noted, every line gets the grand total of all
                                // labels.
                                nControlValue = nAllTotalPrintQty;
                            }
                            else
                            {
                                if (nFileRecordNum > lstQtyPerPageCata[q].Rec)
                                {
                                    q++;
                                }
                                nControlValue = lstQtyPerPageCata[q].TotaltQty;
                            }
                            // Sets the line's overall print quantity, which is either its section
                            // total or the grand total. The header fields set in the first pass
                            // are read back unchanged by RecordHead.
                            oRecord.TotalPrintQty = nControlValue;
                            // Puts only the updated quantity back into the field array. The other
                            // fields keep the values the first pass wrote.
                            oRecord.SetField(arrRecords);
                            string sFinalPrintData_thisIsReal = LibString.MakeSeparatorText(arrRecords, ',', '"', true, true);
                            MemoryMappedStreamController.WriteLine(ref TempMappedFile, ref oNewMappedStream, sFinalPrintData_thisIsReal);
                            if (m_oCancelToken != null)
                            {
                                if (m_oCancelToken.Value.IsCancellationRequested == true)
                                {
                                    ShowError("Wrn99000001");
                                    // The finally block still installs the partly stamped file, so
                                    // later lines keep the TotalPrintQty value from the first
                                    // pass.
                                    return EnumResult.Cancel;
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // Newのオブジェクトを開放
                    if (oNewMappedStream != null)
                    {
                        oNewMappedStream.Dispose();
                    }

                    // 前回の保持していたオブジェクトを開放
                    if (m_oCurrentMappedFile != null)
                    {
                        // The first pass's output is released here. After this point, only the
                        // stamped file remains as m_oCurrentMappedFile.
                        m_oCurrentMappedFile.Dispose();
                    }

                    // 新しいインスタンスに置き換え
                    m_oCurrentMappedFile = TempMappedFile;
                }

                // Reached only when both passes finish without a cancel and without an exception.
                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                // エラーログ
                PutExceptionLog(ex);
                // エラ
                ShowError("Err05010001", ex.Message);

                // Reached after the exception has been logged and shown. Any finally block that
                // was running has already replaced m_oCurrentMappedFile.
                return EnumResult.Error;
            }
        }
    }
}
