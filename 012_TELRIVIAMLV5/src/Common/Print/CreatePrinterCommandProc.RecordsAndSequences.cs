/*
 * Rewrites the print job's record data in two passes, each reading CSV records from the
 * memory-mapped file in m_oCurrentMappedFile and writing a new one that then replaces it.
 * DividRecord expands every record with a print quantity N into N records of quantity 1. It
 * advances print-number and item sequence variables for each copy, and keeps sort and head flags
 * on the first copy and cut and tail flags on the last. It then stores the advanced sequence
 * values. CreateDesignObjectDataFile turns each expanded record into up to three records (head,
 * layout, tail) through WriteDesignObjectRecord, so it must run on DividRecord's output. The
 * remaining helpers pick and advance sequence values, collect judge data, and count design objects
 * bound to a variable.
 */
using TELRIVIA.MLV5.Common.Design.Data;
using System;
using System.Collections.Generic;
using System.IO.MemoryMappedFiles;
using System.Management;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Input.Data;
using System.IO;
using TELRIVIA.MLV5.Common.App;
using System.Linq;
using Text = TELRIVIA.MLV5.Common.Design.Data.Text;

namespace TELRIVIA.MLV5.Common.Print
{
    using Graphic = TELRIVIA.MLV5.Common.Design.Data.Graphic;

    /// <summary>
    /// SDK印鑑情報データの作成
    /// </summary>
    public partial class CreatePrinterCommandProc
    {

        #region データファイル作成処理

        /// <summary>
        /// レコード数分割処理
        /// </summary>
        /// <returns>処理結果</returns>
        EnumResult DividRecord()
        {
            // Any exception in the pass is logged and reported as Err05010001, and the method
            // returns EnumResult.Error; the finally block below still swaps the mapped files
            // first.
            try
            {
                // Position of the current output copy within a run of input records that share one
                // RecordNum. It restarts at 1 when RecordNum changes and goes up by one per
                // written copy, and it is passed on as nRecordQty. Example: RecordNum 4 with
                // PrintQty 3 yields 1, 2, 3.
                int nPrintRecordNum = 0;
                // RecordNum of the previous input record; it starts at 0, so the first record
                // restarts the copy counter whenever its RecordNum is not 0.
                int nOldRecordNum = 0;
                // Number of input records already processed (0 while the first one is handled);
                // the sequence logic uses it to tell the very first record from later ones.
                int nRecordCounter = 0;

                MemoryMappedFile oMappedFile = null;
                MemoryMappedViewStream oViewStream = null;
                try
                {
                    // The output goes to a fresh mapped file with a random name and an initial
                    // capacity of 1,024,000 bytes. WriteLine receives the file and view stream by
                    // ref, so the finally block acts on whatever they refer to after the last
                    // write.
                    oMappedFile = MemoryMappedFile.CreateNew(Path.GetRandomFileName(), 1024 * 1000);
                    oViewStream = oMappedFile.CreateViewStream();
                    // The input is read through its own view stream, which the using block closes
                    // before the finally block disposes the input file.
                    using (var oMMViewStream = m_oCurrentMappedFile.CreateViewStream())
                    {
                        // One iteration per input CSV record, until the reader reports the end of
                        // the data.
                        while (!MemoryMappedStreamController.EndOfData(oMMViewStream))
                        {
                            // The first 14 fields of a record are the head that RecordHead parses;
                            // variable values follow from index 14, local variables first and then
                            // global ones. The same array is changed in place and re-serialized
                            // for every copy.
                            string[] sHeadData = MemoryMappedStreamController.ReadFields(oMMViewStream);
                            RecordHead oRecordHead = new RecordHead(sHeadData);
                            // The original quantity is kept before PrintQty is forced to 1, so
                            // every written copy carries quantity 1. A quantity of 0 or less
                            // writes no copy, but the record counters below still advance.
                            int nPrintNum = oRecordHead.PrintQty;
                            oRecordHead.PrintQty = 1;
                            // The original sort, cut, head and tail values are saved because
                            // oRecordHead's copies of them are overwritten on each pass of the
                            // copy loop.
                            int nSortType = oRecordHead.SortType;
                            int nCutType = oRecordHead.CutType;
                            int nHeadLayout = oRecordHead.HeadLayout;
                            int nTailLayout = oRecordHead.TailLayout;

                            // A new record number starts a new run of copies, so sequence stepping
                            // counts from copy 1 again.
                            if (nOldRecordNum != oRecordHead.RecordNum)
                            {
                                nPrintRecordNum = 1;
                            }
                            // Each pass writes one copy. Values that were advanced and written
                            // back into sHeadData by an earlier copy become the starting point for
                            // the next copy.
                            for (int nPrintCount = 1; nPrintCount <= nPrintNum; nPrintCount++)
                            {
                                // Local variable values start right after the 14 head fields.
                                int nStartIndex = 14;
                                //ローカル印字項目番号＋印字レコード数、または、印字ページ分ループする
                                foreach (VariableItem oVariableItem in m_oLayoutFile.Variables)
                                {
                                    // Only variables that the target variable info allows to be
                                    // edited for the layout reference are touched.
                                    if (m_oTargetVariableInfos.CanEdit(EnumPrintVariableReference.Layout, oVariableItem.Number))
                                    {
                                        #region 印字番号または連番の更新

                                        // Only print-number and item sequences are advanced here;
                                        // every other variable keeps the value read from the
                                        // record.
                                        if (oVariableItem.IsPrintNumberSequenceItem() || oVariableItem.IsItemSequenceItem())
                                        {
                                            // bInit decides whether the first value may be printed
                                            // unchanged. Copies after the first always advance
                                            // (bInit false). On the first copy, a judge sequence
                                            // takes bInit from its judge result with a counter of
                                            // 0, and every other sequence starts from bInit true
                                            // with the real record counter.
                                            bool bInit = false;
                                            int nRecordCounter2;
                                            //レコード数２以上なら初回設定はしない
                                            if (nPrintCount > 1)
                                            {
                                                bInit = false;
                                                nRecordCounter2 = nRecordCounter;
                                            }
                                            //判定連番
                                            else if (oVariableItem.IsJudgeSequenceItem())
                                            {
                                                string[] sArrayJudgeData;
                                                // Collects the current record's values of up to
                                                // three variables that the judge settings reference.
                                                GetJudgeSequenceData(oVariableItem, m_oLayoutFile.Variables, nStartIndex, sHeadData, out sArrayJudgeData);
                                                bInit = oVariableItem.SetJudgeSequenceValue(sArrayJudgeData, m_oMLEncoding, !m_bPreview);
                                                // A counter of 0 stops the "counter > 0 and saving"
                                                // advance condition from firing, so on the first
                                                // copy the value advances only if the judge result
                                                // left bInit false.
                                                nRecordCounter2 = 0;
                                            }
                                            //印字番号、項目連番
                                            else
                                            {
                                                bInit = true;
                                                nRecordCounter2 = nRecordCounter;
                                            }

                                            // bLocal true selects local history entries and local
                                            // design-object references when counting item sequence
                                            // slots.
                                            SetSequenceValueOfPrintNumberOrItem(true, nStartIndex, bInit, nRecordCounter2, nPrintRecordNum, oVariableItem, m_oLayoutFile.Variables, sHeadData);
                                        }

                                        #endregion
                                    }
                                }

                                //グローバルがあればグローバル印字項目番号＋印字レコード数、または、印字ページ分ループする
                                if (m_oGlobalFile is not null)
                                {
                                    // Global values follow all local ones in the record. Example:
                                    // with 20 local variables, the globals start at index 34.
                                    nStartIndex = 14 + LocalVariableCount;
                                    foreach (VariableItem oVariableItem in m_oGlobalFile.Variables)
                                    {
                                        if (m_oTargetVariableInfos.CanEdit(EnumPrintVariableReference.Global, oVariableItem.Number))
                                        {
                                            #region 印字番号または連番の更新

                                            // The same three-way choice of bInit and counter as
                                            // for local variables, applied to global variables
                                            // allowed by the global reference.
                                            if (oVariableItem.IsPrintNumberSequenceItem() || oVariableItem.IsItemSequenceItem())
                                            {
                                                bool bInit = false;
                                                int nRecordCounter2;
                                                if (nPrintCount > 1)
                                                {
                                                    bInit = false;
                                                    nRecordCounter2 = nRecordCounter;
                                                }
                                                //判定連番
                                                else if (oVariableItem.IsJudgeSequenceItem())
                                                {
                                                    string[] sArrayJudgeData;
                                                    GetJudgeSequenceData(oVariableItem, m_oGlobalFile.Variables, nStartIndex, sHeadData, out sArrayJudgeData);
                                                    bInit = oVariableItem.SetJudgeSequenceValue(sArrayJudgeData, m_oMLEncoding, !m_bPreview);
                                                    nRecordCounter2 = 0;
                                                }
                                                //印字番号、項目連番
                                                else
                                                {
                                                    bInit = true;
                                                    nRecordCounter2 = nRecordCounter;
                                                }

                                                // bLocal false makes the history and the
                                                // design-object count use global references.
                                                SetSequenceValueOfPrintNumberOrItem(false, nStartIndex, bInit, nRecordCounter2, nPrintRecordNum, oVariableItem, m_oGlobalFile.Variables, sHeadData);
                                            }

                                            #endregion
                                        }
                                    }
                                }

                                // Sorting is kept only on the first copy of a record. Example:
                                // PrintQty 3 with Sorting gives Sorting, No, No.
                                if (nSortType == (int)EnumAdditionalPage.Sorting)
                                {
                                    if (nPrintCount == 1)
                                    {
                                        oRecordHead.SortType = (int)EnumAdditionalPage.Sorting;
                                    }
                                    else
                                    {
                                        oRecordHead.SortType = (int)EnumAdditionalPage.No;
                                    }
                                }
                                // Cut is kept only on the last copy. Example: PrintQty 3 gives No,
                                // No, Sorting.
                                if (nCutType == (int)EnumAdditionalPage.Sorting)
                                {
                                    if (nPrintCount == nPrintNum)
                                    {
                                        oRecordHead.CutType = (int)EnumAdditionalPage.Sorting;
                                    }
                                    else
                                    {
                                        oRecordHead.CutType = (int)EnumAdditionalPage.No;
                                    }
                                }
                                // The head layout is printed once, before the first copy, and the
                                // tail layout once, after the last copy; the other copies get 0.
                                if (nHeadLayout > 0)
                                {
                                    if (nPrintCount == 1)
                                    {
                                        oRecordHead.HeadLayout = nHeadLayout;
                                    }
                                    else
                                    {
                                        oRecordHead.HeadLayout = 0;
                                    }
                                }
                                if (nTailLayout > 0)
                                {
                                    if (nPrintCount == nPrintNum)
                                    {
                                        oRecordHead.TailLayout = nTailLayout;
                                    }
                                    else
                                    {
                                        oRecordHead.TailLayout = 0;
                                    }
                                }
                                // Writes the adjusted head values back into the field array so the
                                // serialized line carries this copy's flags and quantity.
                                oRecordHead.SetField(sHeadData);

                                // Joins the fields with commas and double-quote quoting to form
                                // one line of the output file.
                                var sLineData = LibString.MakeSeparatorText(sHeadData, ',', '"', true, true);
                                MemoryMappedStreamController.WriteLine(ref oMappedFile, ref oViewStream, sLineData);
                                // The copy position keeps rising across input records that share
                                // one RecordNum, because it is only reset when RecordNum changes.
                                nPrintRecordNum++;
                            }
                            // Remembered so that the next input record can tell whether it
                            // continues the same record number.
                            nOldRecordNum = oRecordHead.RecordNum;
                            nRecordCounter++;

                            //キャンセルされたら終了
                            if (m_oCancelToken != null)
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
                    // Runs on success, cancel and exception alike. The old input file is disposed
                    // and the new output file becomes m_oCurrentMappedFile, which now owns it, so
                    // it is not disposed here.
                    if (oViewStream != null) oViewStream.Dispose();
                    if (m_oCurrentMappedFile != null) m_oCurrentMappedFile.Dispose();
                    m_oCurrentMappedFile = oMappedFile;
                }

                #region 更新後の値を保存する

                // After all records, each editable print-number or item sequence variable of the
                // layout and global files is stepped once more from its stored value and saved.
                foreach (VariableItem oVariableItem in m_oLayoutFile.Variables)
                {
                    if (m_oTargetVariableInfos.CanEdit(EnumPrintVariableReference.Layout, oVariableItem.Number))
                    {
                        #region 印字番号または連番の更新

                        if (oVariableItem.IsPrintNumberSequenceItem() || oVariableItem.IsItemSequenceItem())
                        {
                            UpdateSequenceValue(oVariableItem, m_oLayoutFile.Variables);
                        }

                        #endregion
                    }
                }

                if (m_oGlobalFile is not null)
                {
                    foreach (VariableItem oVariableItem in m_oGlobalFile.Variables)
                    {
                        if (m_oTargetVariableInfos.CanEdit(EnumPrintVariableReference.Global, oVariableItem.Number))
                        {
                            #region 印字番号または連番の更新

                            if (oVariableItem.IsPrintNumberSequenceItem() || oVariableItem.IsItemSequenceItem())
                            {
                                UpdateSequenceValue(oVariableItem, m_oGlobalFile.Variables);
                            }

                            #endregion
                        }
                    }
                }

                #endregion

                // Reached only when the whole input was read without cancellation or exception.
                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                // The exception is written to the log before the error message shows its text.
                PutExceptionLog(ex);
                ShowError("Err05010001", ex.Message);
            }
            return EnumResult.Error;
        }

        #region 連番・印字番号

        /// <summary>
        /// 連番设置
        /// </summary>
        /// <param name="bFirst"></param>
        /// <param name="nStartIndex"></param>
        /// <param name="bLocal"></param>
        /// <param name="oVariableItem"></param>
        /// <param name="oVariables"></param>
        /// <param name="sVariableData"></param>
        void SetSequenceValueOfRecord(bool bFirst, int nStartIndex, bool bLocal, VariableItem oVariableItem, ArrayOfVariable oVariables, string[] sVariableData)
        {
            // Only record sequence items are handled; every other kind of variable leaves
            // sVariableData unchanged.
            if (!oVariableItem.IsRecordSequenceItem())
                return;

            // The field position is the variable's place in its list plus the offset of its block
            // (14 for local variables, 14 plus the local count for globals).
            int nIndex = nStartIndex + oVariables.IndexOf(oVariableItem);
            string sValue;
            // True only for variables from an MLV6-format file of version 7 or later; the flag is
            // passed on to GetInitSequenceValue.
            bool bMLFileNextSequence = oVariableItem.MLFileFormat == EnumMLFileFormat.MLV6 && oVariableItem.MLFileVersion >= 7;
            // With bFirst the value already in the record is used as is. Otherwise the stored
            // initial value is fetched and advanced by one step below.
            if (bFirst)
            {
                sValue = sVariableData[nIndex];
            }
            else
            {
                sValue = oVariableItem.GetInitSequenceValue(!m_bPreview, true, bMLFileNextSequence);
            }

            // GetSequenceUpValue reports through nCarry whether the value rolled over. Without an
            // advance (bFirst), nCarry stays 0 and the linked variable is left alone.
            int? nCarry = 0;
            if (!bFirst)
            {
                sValue = oVariableItem.GetSequenceUpValue(sValue, ref nCarry, 0);
            }

            // The unpadded value is stored, and the record gets the value padded or cut to the
            // variable's Length.
            oVariableItem.SaveSequenceValue(sValue, !m_bPreview, true);
            sValue = m_oMLEdit.GetLengthString(sValue, oVariableItem.Length);
            sVariableData[nIndex] = sValue;

            // History is recorded only when sequence history is enabled and the variable is not a
            // child; the first argument is true for globals.
            if (m_oPrintOperationSettings.OtherSettings.IsSequenceHistory && !oVariableItem.IsChild)
            {
                m_oCounterHistoryArray.SetCounterHistory(!bLocal, oVariableItem.Number, oVariableItem.Name, sValue);
            }

            //リンク先もすすめる
            VariableItem oVariableItem2;
            int nLinkIndex;
            // Without a carry the linked variable does not move.
            if (nCarry == 0)
                return;

            // The link target is looked up by the source variable's number; if no variable is
            // linked, processing ends.
            oVariableItem2 = oVariables.GetSequenceLinkTarget(oVariableItem.Number);
            if (oVariableItem2 == null)
                return;

            // The linked variable's field lies in the same block, at its own position in the list.
            nLinkIndex = nStartIndex + oVariables.IndexOf(oVariableItem2);
            if (bFirst)
            {
                sValue = sVariableData[nLinkIndex];
            }
            else
            {
                sValue = oVariableItem2.GetInitSequenceValue(!m_bPreview, true, bMLFileNextSequence);
            }

            if (!bFirst)
            {
                // For the linked variable the carry is passed in as null instead of 0, and its own
                // carry is not propagated any further.
                nCarry = null;
                sValue = oVariableItem2.GetSequenceUpValue(sValue, ref nCarry, 0);
            }

            // Same order as for the source variable: the raw value is stored, then the
            // length-adjusted value is written into the record and, if enabled, into the history.
            oVariableItem2.SaveSequenceValue(sValue, !m_bPreview, true);
            sValue = m_oMLEdit.GetLengthString(sValue, oVariableItem2.Length);
            sVariableData[nLinkIndex] = sValue;

            if (m_oPrintOperationSettings.OtherSettings.IsSequenceHistory && !oVariableItem2.IsChild)
            {
                m_oCounterHistoryArray.SetCounterHistory(!bLocal, oVariableItem2.Number, oVariableItem2.Name, sValue);
            }
        }

        /// <summary>
        /// Chooses a start value, advances it according to the variable's kind and position in the
        /// run, writes the result into sVariableData and the stored sequence value, then moves the
        /// linked variable when a carry occurred. nRecordQty is the copy position from DividRecord,
        /// and nRecordCounter is the count of input records already done.
        /// </summary>
        void SetSequenceValueOfPrintNumberOrItem(bool bLocal, int nStartIndex, bool bInit, int nRecordCounter, int nRecordQty, VariableItem oVariableItem, ArrayOfVariable oVariables, string[] sVariableData)
        {
            int? nCarry = 0;
            string sValue;
            // Offset of the variable's field within the record: the block start plus its position
            // in oVariables.
            int nIndex = nStartIndex + oVariables.IndexOf(oVariableItem);
            bool bMLFileNextSequence = oVariableItem.MLFileFormat == EnumMLFileFormat.MLV6 && oVariableItem.MLFileVersion >= 7;

            //レコード数＝1,ﾘﾝｸ先で対象数＝1,代入項目なら項目から取り出し
            if (oVariableItem.IsInputItem)
            {
                // For an input item that is a judge sequence, on the first copy of a run, the
                // record's value is first stored as the saved value (SaveValueTemp in preview) and
                // then read back through GetInitSequenceValue.
                if (oVariableItem.IsJudgeSequenceItem() && nRecordQty == 1)
                {
                    if (!m_bPreview)
                    {
                        oVariableItem.SequenceSettings.SaveValue = sVariableData[nIndex];
                    }
                    else
                    {
                        oVariableItem.SequenceSettings.SaveValueTemp = sVariableData[nIndex];
                    }
                    sValue = oVariableItem.GetInitSequenceValue(!m_bPreview, true, bMLFileNextSequence);
                }
                else if (nRecordQty != 1)
                {
                    // Later copies of an input item continue from the stored value rather than
                    // from the record field.
                    sValue = oVariableItem.GetInitSequenceValue(!m_bPreview, true, bMLFileNextSequence);
                }
                else
                {
                    // On the first copy, any other input item starts from the value present in the
                    // record.
                    sValue = sVariableData[nIndex];
                }
            }
            //複数のﾃﾞｰﾀを一気に更新した場合の対策
            else if (!oVariableItem.IsSaveSequenceItem(true) && nRecordQty == 1)
            {
                // A sequence that does not save its value starts from the record's field on the
                // first copy of a run.
                sValue = sVariableData[nIndex];
            }
            else
            {
                // In all other cases the stored sequence value is the starting point.
                sValue = oVariableItem.GetInitSequenceValue(!m_bPreview, true, bMLFileNextSequence);
            }

            if (oVariableItem.IsPrintNumberSequenceItem())
            {
                // A print number advances only every GetSequencePrintNumber copies: with 2, copies
                // 1, 3, 5 may advance while copies 2 and 4 keep the value and report no carry.
                if ((nRecordQty - 1) % oVariableItem.GetSequencePrintNumber() == 0)
                {
                    // On an advancing copy the value steps unless this is the initial state: bInit
                    // true, copy 1, and either the first input record or a non-saving sequence.
                    // Example: first record, first copy, bInit true prints the start value
                    // unchanged.
                    if (bInit == false || nRecordQty > 1 || (nRecordCounter > 0 && oVariableItem.IsSaveSequenceItem(true)))
                    {
                        sValue = oVariableItem.GetSequenceUpValue(sValue, ref nCarry, 0);
                    }
                    else
                    {
                        nCarry = 0;
                    }
                }
                else
                {
                    nCarry = 0;
                }
                // The stored value is the one padded or cut to Length, the same string that goes
                // into the record.
                sValue = m_oMLEdit.GetLengthString(sValue, oVariableItem.Length);
                oVariableItem.SaveSequenceValue(sValue, !m_bPreview, true);
            }
            else
            {
                //項目延番はデータ数分用意する
                int nCarry2 = 0;
                // An item sequence gets one value per design object bound to the variable, joined
                // with the 0x06 character into a single field.
                m_oStringBuilder.Length = 0;
                // A stored value may itself be such a joined list; only its last element is used
                // as the start.
                sValue = sValue.Split('\x06').Last();
                // Counts bindings on the front and back of the layout file only, with the local or
                // global reference chosen by bLocal.
                int nCount = GetVariableDataCount(oVariableItem.Number, bLocal);
                for (int i = 0; i < nCount; i++)
                {
                    // The first element follows the same rule as a print number; every later
                    // element steps once more. Example: with 3 bindings in the initial state, the
                    // elements are the start value, one step on, and two steps on.
                    if (bInit == false || nRecordQty > 1 || (nRecordCounter > 0 && oVariableItem.IsSaveSequenceItem(true)) || i > 0)
                    {
                        sValue = oVariableItem.GetSequenceUpValue(sValue, ref nCarry, 0);
                    }
                    else
                    {
                        nCarry = 0;
                    }
                    // The carries of all elements are added up, so a rollover at any element moves
                    // the linked variable.
                    nCarry2 += nCarry.Value;
                    sValue = m_oMLEdit.GetLengthString(sValue, oVariableItem.Length);
                    if (i > 0)
                    {
                        m_oStringBuilder.Append('\x06');
                    }
                    m_oStringBuilder.Append(sValue);
                }
                // The last element is stored so that the next call continues after it. With a
                // count of 0 the field becomes an empty string and the split start value is
                // stored.
                nCarry = nCarry2;
                oVariableItem.SaveSequenceValue(sValue, !m_bPreview, true);
                sValue = m_oStringBuilder.ToString();
            }
            // The record field is replaced with the new value or joined list.
            sVariableData[nIndex] = sValue;

            if (m_oPrintOperationSettings.OtherSettings.IsSequenceHistory && !oVariableItem.IsChild)
            {
                m_oCounterHistoryArray.SetCounterHistory(!bLocal, oVariableItem.Number, oVariableItem.Name, sValue);
            }

            //リンク先もすすめる
            VariableItem oVariableItem2 = oVariables.GetSequenceLinkTarget(oVariableItem.Number);
            // A variable without a sequence link target finishes here.
            if (oVariableItem2 is null)
            {
                return;
            }
            int nLinkIndex = nStartIndex + oVariables.IndexOf(oVariableItem2);

            // The linked variable's start value is chosen by the source variable's input and
            // saving flags, not by the target's own.
            if (oVariableItem.IsInputItem)
            {
                if (nRecordQty != 1)
                {
                    sValue = oVariableItem2.GetInitSequenceValue(!m_bPreview, true, bMLFileNextSequence);
                }
                else
                {
                    sValue = sVariableData[nLinkIndex];
                }
            }
            //複数のﾃﾞｰﾀを一気に更新した場合の対策
            else if (!oVariableItem.IsSaveSequenceItem(true) && nRecordQty == 1)
            {
                sValue = sVariableData[nLinkIndex];
            }
            else
            {
                sValue = oVariableItem2.GetInitSequenceValue(!m_bPreview, true, bMLFileNextSequence);
            }

            // The linked variable steps once, with a null carry, only when the source reported a
            // positive carry; otherwise its start value is stored unchanged.
            if (nCarry > 0)
            {
                nCarry = null;
                sValue = oVariableItem2.GetSequenceUpValue(sValue, ref nCarry, 0);
            }

            // The linked variable's raw value is stored and only the record copy is padded to its
            // Length.
            oVariableItem2.SaveSequenceValue(sValue, !m_bPreview, true);
            sValue = m_oMLEdit.GetLengthString(sValue, oVariableItem2.Length);
            sVariableData[nLinkIndex] = sValue;

            if (m_oPrintOperationSettings.OtherSettings.IsSequenceHistory && !oVariableItem2.IsChild)
            {
                m_oCounterHistoryArray.SetCounterHistory(!bLocal, oVariableItem2.Number, oVariableItem2.Name, sValue);
            }
        }

        /// <summary>
        /// 連番を初期値に戻す
        /// </summary>
        /// <param name="oVariableItem"></param>
        /// <param name="oVariables"></param>
        void UpdateSequenceValue(VariableItem oVariableItem, ArrayOfVariable oVariables)
        {
            // Steps the stored value one place forward and saves it; a carry moves the linked
            // variable one step as well. DividRecord calls this once per eligible variable after
            // all records are written.
            bool bMLFileNextSequence = oVariableItem.MLFileFormat == EnumMLFileFormat.MLV6 && oVariableItem.MLFileVersion >= 7;
            string sValue = oVariableItem.GetInitSequenceValue(!m_bPreview, true, bMLFileNextSequence);

            int? nCarry = 0;
            sValue = oVariableItem.GetSequenceUpValue(sValue, ref nCarry, 0);
            oVariableItem.SaveSequenceValue(sValue, !m_bPreview, true);
            if (nCarry == 0)
                return;

            //リンク先もすすめる
            VariableItem oVariableItem2;
            oVariableItem2 = oVariables.GetSequenceLinkTarget(oVariableItem.Number);
            if (oVariableItem2 == null)
                return;

            sValue = oVariableItem2.GetInitSequenceValue(!m_bPreview, true, bMLFileNextSequence);

            // Here the link target's step starts with a carry of 0, and its resulting carry is not
            // used.
            nCarry = 0;
            sValue = oVariableItem2.GetSequenceUpValue(sValue, ref nCarry, 0);
            oVariableItem2.SaveSequenceValue(sValue, !m_bPreview, true);
        }

        /// <summary>
        /// 判定連番用の参照データ取得
        /// </summary>
        /// <param name="oVariableItem"></param>
        /// <param name="oVariables"></param>
        /// <param name="nStartIndex"></param>
        /// <param name="sVariableData"></param>
        /// <param name="sArrayJudgeData"></param>
        void GetJudgeSequenceData(VariableItem oVariableItem, ArrayOfVariable oVariables, int nStartIndex, string[] sVariableData, out string[] sArrayJudgeData)
        {
            // The result always holds three entries, each empty by default, and position i matches
            // the i-th judge item. The code relies on there being no more than three judge items.
            sArrayJudgeData = new string[3] { string.Empty, string.Empty, string.Empty };
            int i = 0;
            foreach (var oJudgeItem in oVariableItem.SequenceSettings.SequenceDetailSettings.JudgeValueSettings.JudgeItems)
            {
                string sData = string.Empty;
                if (oJudgeItem.IsEnabled)
                {
                    // A disabled item, or one whose variable is not found in oVariables, leaves an
                    // empty string at its position so later positions stay aligned.
                    int nIndex = oVariables.GetIndex(oJudgeItem.Variable);
                    if (nIndex >= 0)
                    {
                        sData = sVariableData[nStartIndex + nIndex];
                    }
                }
                sArrayJudgeData[i] = sData;
                i++;
            }
        }

        #endregion 連番・印字番号

        /// <summary>
        /// 用紙送り対象のレコードか検索
        /// </summary>
        /// <param name="nRecordNum"></param>
        /// <returns></returns>
        bool SearchNewPageRecord(int nRecordNum, bool bSort = true)
        {
            // Without bSort the record number must be in the new-page list itself. With bSort the
            // list is searched for the preceding number: for 8 the result is true if 7 is listed.
            if (!bSort)
                return m_oArrayNewPageRecord.Contains(nRecordNum);

            var nFinds = from record in m_oArrayNewPageRecord
                         where record == nRecordNum - 1
                         select record;
            return nFinds.Count() > 0;
        }

        /// <summary>
        /// ソート・カット対象レコードか検索
        /// </summary>
        /// <param name="nRecordNum"></param>
        /// <returns></returns>
        bool SearchSortCutItemRecord(int nRecordNum, bool bSort = true)
        {
            // Same rule as the new-page search, applied to the sort/cut record list: exact match
            // without bSort, nRecordNum minus 1 with it.
            if (!bSort)
                return m_oArraySortCutRecord.Contains(nRecordNum);

            var nFinds = from record in m_oArraySortCutRecord
                         where record == nRecordNum - 1
                         select record;
            return nFinds.Count() > 0;
        }

        /// <summary>
        /// レイアウトの表と裏で使われている、指定された変数データ数をカウントする
        /// </summary>
        /// <param name="oDesignObject"></param>
        /// <param name="oVariableNumber"></param>
        /// <param name="bLocal"></param>
        /// <param name="nCount"></param>
        void CountVariableData(DesignObject oDesignObject, VariableNumber oVariableNumber, bool bLocal, ref int nCount)
        {
            // Adds one to nCount for each variable reference on the object that has the requested
            // kind (local when bLocal, else global) and an equal variable number. Object types not
            // listed add nothing.
            switch (oDesignObject.ObjectType)
            {
                case EnumObjectType.Text:
                    var oText = oDesignObject as Text;
                    if ((bLocal && oText.VariableReference == EnumVariableReference.Local) || (!bLocal && oText.VariableReference == EnumVariableReference.Global))
                    {
                        if (oVariableNumber.Equals(oText.VariableNumber))
                            nCount++;
                    }
                    break;
                case EnumObjectType.Barcode:
                    var oBarcode = oDesignObject as Barcode;
                    if ((bLocal && oBarcode.VariableReference == EnumVariableReference.Local) || (!bLocal && oBarcode.VariableReference == EnumVariableReference.Global))
                    {
                        if (oVariableNumber.Equals(oBarcode.VariableNumber))
                            nCount++;
                    }
                    break;
                case EnumObjectType.TwoDimensionCode:
                    var oTwoDimensionCode = oDesignObject as TwoDimensionCode;
                    if ((bLocal && oTwoDimensionCode.VariableReference == EnumVariableReference.Local) || (!bLocal && oTwoDimensionCode.VariableReference == EnumVariableReference.Global))
                    {
                        if (oVariableNumber.Equals(oTwoDimensionCode.VariableNumber))
                            nCount++;
                    }
                    break;
                case EnumObjectType.CompositeSymbol:
                    var oCompositeSymbol = oDesignObject as CompositeSymbol;
                    // A composite symbol has two independent references, so a single object can
                    // add 2 to the count.
                    if ((bLocal && oCompositeSymbol.VariableReference1 == EnumVariableReference.Local) || (!bLocal && oCompositeSymbol.VariableReference1 == EnumVariableReference.Global))
                    {
                        if (oVariableNumber.Equals(oCompositeSymbol.VariableNumber1))
                            nCount++;
                    }
                    if ((bLocal && oCompositeSymbol.VariableReference2 == EnumVariableReference.Local) || (!bLocal && oCompositeSymbol.VariableReference2 == EnumVariableReference.Global))
                    {
                        if (oVariableNumber.Equals(oCompositeSymbol.VariableNumber2))
                            nCount++;
                    }
                    break;
                case EnumObjectType.Graphic:
                    var oGraphic = oDesignObject as Graphic;
                    if ((bLocal && oGraphic.VariableReference == EnumVariableReference.Local) || (!bLocal && oGraphic.VariableReference == EnumVariableReference.Global))
                    {
                        if (oVariableNumber.Equals(oGraphic.VariableNumber))
                            nCount++;
                    }
                    break;
                case EnumObjectType.Command:
                    var oCommand = oDesignObject as Command;
                    if ((bLocal && oCommand.VariableReference == EnumVariableReference.Local) || (!bLocal && oCommand.VariableReference == EnumVariableReference.Global))
                    {
                        if (oVariableNumber.Equals(oCommand.VariableNumber))
                            nCount++;
                    }
                    break;
                case EnumObjectType.Rfid:
                    var oRfid = oDesignObject as Rfid;
                    if ((bLocal && oRfid.VariableReference == EnumVariableReference.Local) || (!bLocal && oRfid.VariableReference == EnumVariableReference.Global))
                    {
                        if (oVariableNumber.Equals(oRfid.VariableNumber))
                            nCount++;
                    }
                    break;
            }
        }

        /// <summary>
        /// レイアウトの表と裏で使われている、指定された変数データ数を返す
        /// </summary>
        /// <param name="oVariableNumber"></param>
        /// <param name="bLocal"></param>
        /// <returns></returns>
        int GetVariableDataCount(VariableNumber oVariableNumber, bool bLocal)
        {
            // Counts on the front of the layout file and on its back if present; head and tail
            // files are not included.
            int nCount = 0;
            //layout
            foreach (DesignObject oDesignObject in m_oLayoutFile.DesignSettings.FrontSettings.DesignObjects)
            {
                CountVariableData(oDesignObject, oVariableNumber, bLocal, ref nCount);
            }
            if (m_oLayoutFile.DesignSettings.BackSettings is not null)
            {
                foreach (DesignObject oDesignObject in m_oLayoutFile.DesignSettings.BackSettings.DesignObjects)
                {
                    CountVariableData(oDesignObject, oVariableNumber, bLocal, ref nCount);
                }
            }

            return nCount;
        }

        /// <summary>
        /// MLComponetの場合に、ヘッド・テールの印字を実施するかどうか確認
        /// </summary>
        /// <param name="oRecordHead"></param>
        bool SetMLComponetHeadTail(ref RecordHead oRecordHead)
        {
            // Outside MLComponent mode nothing changes and false is returned. A Head output type
            // keeps only the head and a Tail output type only the tail. With header/tail turned
            // off both are cleared. Only the remaining case returns false without changing
            // anything.
            if (IsMLComponent == false)
                return false;

            if (MLComponentPrintInfo.PrintType == MLComponentOutputTypes.Head)
            {
                oRecordHead.HeadLayout = 1;
                oRecordHead.TailLayout = 0;
                return true;
            }

            if (MLComponentPrintInfo.PrintType == MLComponentOutputTypes.Tail)
            {
                oRecordHead.HeadLayout = 0;
                oRecordHead.TailLayout = 1;
                return true;
            }

            if (MLComponentPrintInfo.HeaderTailSetting == false)
            {
                oRecordHead.HeadLayout = 0;
                oRecordHead.TailLayout = 0;
                return true;
            }

            return false;
        }
        #endregion

        #region 図形データ作成処理

        /// <summary>
        /// 図形データファイルの作成
        /// </summary>
        /// <returns>処理結果</returns>
        EnumResult CreateDesignObjectDataFile()
        {
            // A failure here is logged with Err07010001; an unsupported variable in use returns
            // Error before any file work starts.
            try
            {
                //「無効」な変数がレイアウト上の表、裏で使われていたら処理を中断する
                if (IsUseNotSupportVariable())
                {
                    return EnumResult.Error;
                }

                // Chooses which of the three record kinds are written. Outside MLComponent mode,
                // and for other MLComponent output types, all three are allowed.
                bool bLayout = true;
                bool bHead = true;
                bool bTail = true;
                if (IsMLComponent)
                {
                    if (MLComponentPrintInfo.PrintType == MLComponentOutputTypes.Head)
                    {
                        bLayout = false;
                        bTail = false;
                    }
                    else if (MLComponentPrintInfo.PrintType == MLComponentOutputTypes.Tail)
                    {
                        bLayout = false;
                        bHead = false;
                    }
                }

                // PrintLoaded is cleared on every graphic before records are written.
                PrintReadyDesignObject();

                MemoryMappedFile oMappedFile = null;
                MemoryMappedViewStream oViewStream = null;
                try
                {
                    oMappedFile = MemoryMappedFile.CreateNew(Path.GetRandomFileName(), 1024 * 1000);
                    oViewStream = oMappedFile.CreateViewStream();
                    using (var oMMViewStream = m_oCurrentMappedFile.CreateViewStream())
                    {
                        // The dictionary is created anew for each run of this pass, before the
                        // first record is read.
                        m_oVariableDesignSettingsDictionary = new Dictionary<string, DesignSettings>();

                        while (!MemoryMappedStreamController.EndOfData(oMMViewStream))
                        {
                            string[] sVariableData = MemoryMappedStreamController.ReadFields(oMMViewStream);

                            // Three head copies from the same fields, each adjusted below for the
                            // layout, head or tail record that it describes.
                            RecordHead oRecordHeadL = new RecordHead(sVariableData);
                            RecordHead oRecordHeadH = new RecordHead(sVariableData);
                            RecordHead oRecordHeadT = new RecordHead(sVariableData);

                            //ソート・カットの設定を各設定値に複製
                            if (oRecordHeadL.SortType == (int)EnumAdditionalPage.Sorting)
                            {
                                if (oRecordHeadL.HeadLayout > 0)
                                {
                                    oRecordHeadL.SortType = (int)EnumAdditionalPage.No;
                                }

                                oRecordHeadT.SortType = (int)EnumAdditionalPage.No;
                            }

                            // Cut works the other way: it stays on the tail record when a tail
                            // exists, otherwise on the layout record, and the head record never
                            // carries it.
                            if (oRecordHeadL.CutType == (int)EnumAdditionalPage.Sorting)
                            {
                                if (oRecordHeadL.TailLayout > 0)
                                {
                                    oRecordHeadL.CutType = (int)EnumAdditionalPage.No;
                                }

                                oRecordHeadH.CutType = (int)EnumAdditionalPage.No;
                            }

                            // The layout record never names a head or tail layout, and head and
                            // tail records print once and drop the other end.
                            oRecordHeadL.HeadLayout = 0;
                            oRecordHeadL.TailLayout = 0;

                            oRecordHeadH.PrintQty = 1;
                            oRecordHeadH.TailLayout = 0;

                            oRecordHeadT.PrintQty = 1;
                            oRecordHeadT.HeadLayout = 0;

                            //作成データ書込
                            if (oRecordHeadH.HeadLayout > 0)
                            {
                                if (bHead)
                                {
                                    if (!WriteDesignObjectRecord(ref oMappedFile, ref oViewStream, 1, m_oHeadFile, sVariableData, oRecordHeadH))
                                    {
                                        return EnumResult.Error;
                                    }
                                }
                            }
                            if (bLayout)
                            {
                                if (!WriteDesignObjectRecord(ref oMappedFile, ref oViewStream, 0, m_oLayoutFile, sVariableData, oRecordHeadL))
                                {
                                    return EnumResult.Error;
                                }
                            }
                            if (oRecordHeadT.TailLayout > 0)
                            {
                                if (bTail)
                                {
                                    if (!WriteDesignObjectRecord(ref oMappedFile, ref oViewStream, 2, m_oTailFile, sVariableData, oRecordHeadT))
                                    {
                                        return EnumResult.Error;
                                    }
                                }
                            }

                            //キャンセルされたら終了
                            if (m_oCancelToken != null)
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
                    // The same swap as in DividRecord: the input file is disposed and the output
                    // file becomes current for the following step.
                    if (oViewStream != null) oViewStream.Dispose();
                    if (m_oCurrentMappedFile != null) m_oCurrentMappedFile.Dispose();
                    m_oCurrentMappedFile = oMappedFile;
                }

                return EnumResult.OK;
            }
            catch (Exception ex)
            {
                PutExceptionLog(ex);
                ShowError("Err07010001", ex.Message);
            }

            return EnumResult.Error;
        }

        /// <summary>
        /// Clears PrintLoaded on every Graphic object on the front and back of the layout, head and
        /// tail files, skipping any file or back side that is absent.
        /// </summary>
        private void PrintReadyDesignObject()
        {
            foreach (var designView in m_oLayoutFile.DesignSettings.FrontSettings.DesignObjects)
            {
                if (designView.ObjectType != EnumObjectType.Graphic) continue;
                if (designView is not Graphic graphic) continue;
                graphic.PrintLoaded = false;
            }
            if (m_oLayoutFile.DesignSettings.BackSettings is not null)
            {
                foreach (var designView in m_oLayoutFile.DesignSettings.BackSettings.DesignObjects)
                {
                    if (designView.ObjectType != EnumObjectType.Graphic) continue;
                    if (designView is not Graphic graphic) continue;
                    graphic.PrintLoaded = false;
                }
            }
            if (m_oHeadFile is not null)
            {
                foreach (var designView in m_oHeadFile.DesignSettings.FrontSettings.DesignObjects)
                {
                    if (designView.ObjectType != EnumObjectType.Graphic) continue;
                    if (designView is not Graphic graphic) continue;
                    graphic.PrintLoaded = false;
                }
            }
            if (m_oHeadFile is not null && m_oHeadFile.DesignSettings.BackSettings is not null)
            {
                foreach (var designView in m_oHeadFile.DesignSettings.BackSettings.DesignObjects)
                {
                    if (designView.ObjectType != EnumObjectType.Graphic) continue;
                    if (designView is not Graphic graphic) continue;
                    graphic.PrintLoaded = false;
                }
            }
            if (m_oTailFile is not null)
            {
                foreach (var designView in m_oTailFile.DesignSettings.FrontSettings.DesignObjects)
                {
                    if (designView.ObjectType != EnumObjectType.Graphic) continue;
                    if (designView is not Graphic graphic) continue;
                    graphic.PrintLoaded = false;
                }
            }
            if (m_oTailFile is not null && m_oTailFile.DesignSettings.BackSettings is not null)
            {
                foreach (var designView in m_oTailFile.DesignSettings.BackSettings.DesignObjects)
                {
                    if (designView.ObjectType != EnumObjectType.Graphic) continue;
                    if (designView is not Graphic graphic) continue;
                    graphic.PrintLoaded = false;
                }
            }
        }

        /// <summary>
        /// レイアウトの有効な枚数分レコード追加
        /// </summary>
        /// <param name="nLayoutType"></param>
        /// <param name="oMLFile"></param>
        /// <param name="sVariableData"></param>
        /// <param name="oRecordHead"></param>
        /// <param name="sDesignObjectData"></param>
        /// <param name="bPrintVariableLabel"></param>
        /// <returns></returns>
        bool CreateDesignObjectRecord(int nLayoutType, MLFile oMLFile, string[] sVariableData, RecordHead oRecordHead, bool bEnableAIFormatError, bool bIsVariableLabel, bool bPrintVariableLabel, out List<string> sDesignObjectData)
        {
            // The list holds 14 head slots followed by one slot per front object and one per back
            // object, and the design objects are written into those slots.
            sDesignObjectData = new List<string>();

            int nDesignObjectCountF = 0;
            int nDesignObjectCountB = 0;
            ArrayOfDesignObject oDesignObjectsF = null;
            ArrayOfDesignObject oDesignObjectsB = null;

            oDesignObjectsF = oMLFile.DesignSettings.FrontSettings.DesignObjects;
            nDesignObjectCountF = oDesignObjectsF.Count;
            if (oMLFile.DesignSettings.BackSettings is not null)
            {
                oDesignObjectsB = oMLFile.DesignSettings.BackSettings.DesignObjects;
                nDesignObjectCountB = oDesignObjectsB.Count;
            }
            // Sets the RFID trailing-space flag before any data is produced; a null or empty back
            // list is ignored.
            SetRFIDHFCompatible(oMLFile, oDesignObjectsF);
            SetRFIDHFCompatible(oMLFile, oDesignObjectsB);

            sDesignObjectData.AddRange(new string[14 + nDesignObjectCountF + nDesignObjectCountB]);

            //singleかつ両面で「表」の場合は下記に
            int nStartIndex = 14;

            // Front objects fill the slots starting at 14; a false result from SetDesignObjectData
            // stops processing and is returned.
            if (!SetDesignObjectData(nLayoutType, oDesignObjectsF, sVariableData, oRecordHead, nStartIndex, bEnableAIFormatError, sDesignObjectData, bIsVariableLabel, bPrintVariableLabel))
            {
                return false;
            }

            //両面かつ「裏」の場合はこちらに入る
            if (nDesignObjectCountB > 0)
            {
                // Back objects follow the front ones. Example: with 10 front objects, the back
                // starts at slot 24.
                nStartIndex = 14 + nDesignObjectCountF;

                if (!SetDesignObjectData(nLayoutType, oDesignObjectsB, sVariableData, oRecordHead, nStartIndex, bEnableAIFormatError, sDesignObjectData, bIsVariableLabel, bPrintVariableLabel))
                {
                    return false;
                }
            }

            //全部セットできたので、sDesignObjectDataをコレクションにセットしてtrueで返す
            oRecordHead.SetField(sDesignObjectData);
            return true;
        }


        /// <summary>
        /// RFIDのオブジェクトが存在したら、RemoveTrailingSpacesのフラグを設定する
        /// </summary>
        /// <param name="oMLFile">mlファイル</param>
        /// <param name="oDesignObjects">オブジェクトのリスト</param>
        private void SetRFIDHFCompatible(MLFile oMLFile, ArrayOfDesignObject oDesignObjects)
        {
            //vol5以下は末尾のスペースを削除する入力形式の場合、末尾のスペースを切り取って出力していたが（バグ）、vol6でそのバグを改修してしまったため、その互換性を担保するフラグとなる
            if (oDesignObjects == null || oDesignObjects.Count == 0) return;
            // Only the first object of type Rfid is examined: every path that reaches an Rfid
            // object ends the loop, so later RFID objects keep their current flag.
            foreach (var item in oDesignObjects)
            {
                if (item.ObjectType != EnumObjectType.Rfid) continue;
                if (item is not Rfid rfid) break;

                // The flag is set when the file is at least version 5 of the MLV6 format, and
                // cleared otherwise.
                if (oMLFile.IsFileVersionAtLeast(5, EnumMLFileFormat.MLV6, true))
                {
                    rfid.IsUseRemoveTrailingSpacesInputFormat = true;
                    break;
                }
                else
                {
                    rfid.IsUseRemoveTrailingSpacesInputFormat = false;
                    break;
                }
            }
        }

        #endregion
    }
}
