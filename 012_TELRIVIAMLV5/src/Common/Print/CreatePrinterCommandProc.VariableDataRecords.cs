/*
 * Builds one comma-separated line of variable data per print record and writes it to a
 * memory-mapped stream. Each line starts with 14 fixed record-header fields, followed by the
 * values of the local, global, head and tail variables in that order. Input variables take their
 * values from the record's print-data row, and other variables come from their own settings. The
 * file also compares sorting-cut key fields between consecutive rows. After printing, it writes
 * edited records back and, when a sequence can be edited, writes back divided-print data.
 */
using System;
using System.Collections.Generic;
using System.IO.MemoryMappedFiles;
using System.Linq;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Print;
using System.Text;

namespace TELRIVIA.MLV5.Common.Print
{
    public partial class CreatePrinterCommandProc
    {
        #region Memory 作成

        /// <summary>
        /// Returns the fields for one record, with each variable section at a fixed offset. Local
        /// variables start at 14, global at 14 + LocalVariableCount, and so on. If the global, head
        /// or tail file is null, the slots reserved for it keep their null entries. This method
        /// also writes the sorting-mark cut type and print number into the shared print settings.
        /// </summary>
        List<string> CreateVariableData(int nRecordNum, PrintInputFileHead oInputHead, string[] sPrintData)
        {
            List<string> ret = new List<string>();
            //14：固定項目数
            ret.AddRange(new string[14 +
                this.LocalVariableCount +
                this.GlobalVariableCount +
                this.HeadVariableCount +
                this.TailVariableCount]);

            RecordHead oRecordHead = new RecordHead(nRecordNum);

            // 印刷枚数
            if (this.m_bIsTrial)
            {
                // A trial print always outputs one copy, whatever quantity the input header asks
                // for.
                oRecordHead.PrintQty = 1;
            }
            else
            {
                oRecordHead.PrintQty = oInputHead.PrintQty;
            }

            if (this.IsMLComponent)
            {
                if (this.MLComponentPrintInfo.PrintType == MLComponentOutputTypes.Head
                    || this.MLComponentPrintInfo.PrintType == MLComponentOutputTypes.Tail)
                {
                    // This runs after the trial/input choice, so head and tail component output is
                    // forced to one copy in both cases.
                    oRecordHead.PrintQty = 1;
                }
            }

            if (this.PrintPresetData != null)
            {
                EnumSortingMarkCutType sortingMarkCutType;
                int printNumber;
                // The preset is looked up by a zero-based offset from the first record. For
                // example, with m_nBeginRecordNumber = 10, record 11 uses preset position 0.
                this.PrintPresetData.GetSortingMarkCutType(
                    this.m_oLayoutFile.DesignSettings.DeviceType,
                    nRecordNum - this.m_nBeginRecordNumber - 1,
                    out sortingMarkCutType, out printNumber);

                this.m_oPrintOperationSettings.PrintSettings.SortingMarkCutType = sortingMarkCutType;
                this.m_oPrintOperationSettings.PrintSettings.PrintNumber = printNumber;
            }

            // A cut quantity is only sent when cutting by print number; for any other cut type it
            // is 0.
            if (this.m_oPrintOperationSettings.PrintSettings.SortingMarkCutType != EnumSortingMarkCutType.PrintNumber)
            {
                oRecordHead.CutQty = 0;
            }
            else
            {
                oRecordHead.CutQty = this.m_oPrintOperationSettings.PrintSettings.PrintNumber;
            }

            // The record header fills the first 14 fixed fields before the variable values are
            // placed after them.
            oRecordHead.SetField(ret);

            int nIndex = 14;
            // ローカル変数
            foreach (MLV5.Common.Variable.Data.VariableItem item in this.m_oLayoutFile.Variables)
            {
                ret[nIndex] = this.GetVariableData(0, item, sPrintData);
                nIndex++;
            }
            if (this.m_oGlobalFile != null)
            {
                // The index is reset to the section's start, so each section lands at its reserved
                // offset even if an earlier section filled fewer slots.
                nIndex = 14 + this.LocalVariableCount;
                // グローバル変数
                foreach (MLV5.Common.Variable.Data.VariableItem item in this.m_oGlobalFile.Variables)
                {
                    ret[nIndex] = this.GetVariableData(0, item, sPrintData);
                    nIndex++;
                }
            }
            if (this.m_oHeadFile != null)
            {
                nIndex = 14 + this.LocalVariableCount + this.GlobalVariableCount;
                // ヘッド変数
                foreach (MLV5.Common.Variable.Data.VariableItem item in this.m_oHeadFile.Variables)
                {
                    // Head variables pass layout type 1 and tail variables pass 2, while local and
                    // global variables pass 0.
                    ret[nIndex] = this.GetVariableData(1, item, sPrintData);
                    nIndex++;
                }
            }
            if (this.m_oTailFile != null)
            {
                nIndex = 14 + this.LocalVariableCount + this.GlobalVariableCount + this.HeadVariableCount;
                // テール変数
                foreach (MLV5.Common.Variable.Data.VariableItem item in this.m_oTailFile.Variables)
                {
                    ret[nIndex] = this.GetVariableData(2, item, sPrintData);
                    nIndex++;
                }
            }
            return ret;
        }

        private void WriteVariableData(ref MemoryMappedFile oMappedFile, ref MemoryMappedViewStream oWriter, int nRecordNum, PrintInputFileHead oInputHead, string[] sPrintData)
        {
            // Joins the fields into one line, using a comma separator and a double-quote
            // character.
            string sLines = LibString.MakeSeparatorText(CreateVariableData(nRecordNum, oInputHead, sPrintData), ',', '"', true, true);
            MemoryMappedStreamController.WriteLine(ref oMappedFile, ref oWriter, sLines);
        }

        /// <summary>
        /// Resolves one variable to its output string and then pads or trims it with
        /// GetLengthString. Child input items and unmatched types fall through as an empty string,
        /// but they are still length-adjusted. The layout-name system value returns early and skips
        /// the length adjustment.
        /// </summary>
        string GetVariableData(int nLayoutType, VariableItem oVariableItem, string[] sPrintData)
        {
            string ret = string.Empty;

            if (oVariableItem.IsInputItem)
            {
                if (!oVariableItem.IsChild)
                {
                    ret = this.GetInputValue(oVariableItem.InputObjectID, sPrintData);

                    if (oVariableItem.IsSaveSequenceItem(true))
                    {
                        // The second argument is false in preview, so a preview does not persist
                        // the same way a real print does.
                        oVariableItem.SaveSequenceValue(ret, (!this.m_bPreview), true);
                    }
                }
            }
            else
            {
                bool bIsDigitHex;
                switch (oVariableItem.Type)
                {
                    case EnumVariableType.Fix:
                        ret = oVariableItem.FixSettings.FixedData;
                        break;
                    case EnumVariableType.Sequence:
                        // Sequence values use hexadecimal digits only for MLV6 layouts of file
                        // version 7 or later.
                        bIsDigitHex = oVariableItem.MLFileFormat == EnumMLFileFormat.MLV6
                                            && oVariableItem.MLFileVersion >= 7;
                        ret = oVariableItem.GetInitSequenceValue((!this.m_bPreview), true, bIsDigitHex);
                        if (this.m_bPreview)
                        {
                            // In preview, the value is saved with false as the second argument,
                            // the same value that GetInitSequenceValue received.
                            oVariableItem.SaveSequenceValue(ret, false, true);
                        }
                        break;
                    case EnumVariableType.Character:
                        // 印刷データがバイナリなので、16進数文字列にして渡す
                        switch (oVariableItem.CharacterSettings.CharacterType)
                        {
                            case EnumCharacterType.Ascii:
                                ret = oVariableItem.CharacterSettings.CharacterAscii.Values.ToHexStringFromBytes();
                                break;
                            case EnumCharacterType.Code128:
                                ret = oVariableItem.CharacterSettings.CharacterCode128.Values.ToHexStringFromBytes();
                                break;
                            case EnumCharacterType.Symbol:
                                if (oVariableItem.CharacterSettings.CharacterSymbol.IsInput)
                                {
                                    ret = oVariableItem.CharacterSettings.InputValues.ToHexStringFromBytes();
                                }
                                else
                                {
                                    ret = oVariableItem.CharacterSettings.CharacterSymbol.Values.ToHexStringFromBytes();
                                }
                                break;
                        }
                        break;
                    case EnumVariableType.System:
                        switch (oVariableItem.SystemSettings.SystemType)
                        {
                            case EnumSystemType.LayoutName:
                                ret = m_sLayoutName;
                                if (this.IsMLComponent)
                                {
                                    if (!string.IsNullOrEmpty(this.m_oMLComponentPrintInfo.LayoutNameCaption))
                                    {
                                        ret = this.m_oMLComponentPrintInfo.LayoutNameCaption;
                                    }
                                }
                                // Returns here so the layout name or caption is output at full
                                // length, without GetLengthString.
                                return ret;
                            case EnumSystemType.PrintNumber:
                                // Index 2 of the print-data row holds the print number.
                                ret = sPrintData[2];
                                break;
                        }
                        break;
                }
            }
            // バイナリの場合は長さを2倍にする必要がある
            if (!oVariableItem.IsBinaryData)
            {
                ret = this.m_oMLEdit.GetLengthString(ret, oVariableItem.Length);
            }
            else
            {
                // Binary values arrive as hex text, with two characters per byte. A Length of 3
                // therefore allows 6 characters.
                ret = this.m_oMLEdit.GetLengthString(ret, oVariableItem.Length * 2);
            }
            return ret;
        }

        /// <summary>印刷データよりValueを取得する。</summary>
        /// <param name="sPrintData">印刷データ群から改行コードを削除した印刷データ。</param>
        string GetInputValue(string sObjectID, string[] sPrintData)
        {
            // An empty object ID, an unknown field, or a row too short for the field all give an
            // empty string rather than an exception.
            if (string.IsNullOrEmpty(sObjectID))
            {
                return string.Empty;
            }
            int nIndex = this.m_oPrintFieldInfos.GetFieldIndex(sObjectID);

            if (nIndex < 0)
            {
                return string.Empty;
            }
            if (sPrintData.Length <= (4 + nIndex))
            {
                return string.Empty;
            }
            // Field values start at index 4 of the row, so field index 0 reads sPrintData[4].
            return sPrintData[4 + nIndex];
        }

        /// <summary>
        /// Returns true when every sorting-cut key field has the same value in the current and
        /// previous rows. If no input item is a key, it returns true even when there is no previous
        /// row. With at least one key, a null or too-short previous row gives false.
        /// </summary>
        bool CompareSiwakeCutKey(string[] sPrintData, string[] sPrintDataBack)
        {
            bool ret = true;
            foreach (Input.Data.Input item in this.m_oLayoutFile.InputSettings.InputObjects.GetInputItems(EnumGetInputItemsMask.All))
            {
                if (item.IsSortingCutHeaderTailKey)
                {
                    int nIndex = this.m_oPrintFieldInfos.GetFieldIndex(item.ObjectID);
                    if (sPrintDataBack == null)
                    {
                        return false;
                    }
                    if (sPrintDataBack.Length <= 4 + nIndex)
                    {
                        return false;
                    }
                    // Stops at the first differing key, since one difference already decides the
                    // result.
                    if (sPrintData[4 + nIndex] != sPrintDataBack[4 + nIndex])
                    {
                        ret = false;
                        break;
                    }
                }
            }
            return ret;
        }

        #region 記憶処理

        /// <summary>
        /// Runs EditRecord first and then, only if a sequence is editable, DividRecord. The first
        /// non-OK result is returned and stops any later step.
        /// </summary>
        EnumResult ReplaceVariableDataFile()
        {
            EnumResult ret = EnumResult.OK;

            // 記録データの編集（ファイルの書き戻し）
            ret = this.EditRecord();
            if (ret != EnumResult.OK)
            {
                return ret;
            }

            // 分割印刷データの編集（ファイルの書き戻し）
            if (this.CanDividRecord())
            {
                ret = this.DividRecord();
                if (ret != EnumResult.OK)
                {
                    return ret;
                }
            }

            return EnumResult.OK;
        }

        /// <summary>分割印刷可能か？＝シーケンスが編集可能になっているかどうかで判定</summary>
        bool CanDividRecord()
        {
            // Only print-number and item sequence variables are considered. Layout variables are
            // checked against the Layout reference and global variables against the Global
            // reference.
            foreach (VariableItem item in this.m_oLayoutFile.Variables.Where(oItem => oItem.IsPrintNumberSequenceItem() || oItem.IsItemSequenceItem()))
            {
                if (this.m_oTargetVariableInfos.CanEdit(EnumPrintVariableReference.Layout, item.Number))
                {
                    return true;
                }
            }

            if (this.m_oGlobalFile != null)
            {
                foreach (VariableItem item in this.m_oGlobalFile.Variables.Where(oItem => oItem.IsPrintNumberSequenceItem() || oItem.IsItemSequenceItem()))
                {
                    if (this.m_oTargetVariableInfos.CanEdit(EnumPrintVariableReference.Global, item.Number))
                    {
                        return true;
                    }
                }
            }

            // Head and tail variables are not checked, so their sequences alone never enable
            // divided printing.
            return false;
        }

        #endregion 記憶処理

        #endregion
    }
}
