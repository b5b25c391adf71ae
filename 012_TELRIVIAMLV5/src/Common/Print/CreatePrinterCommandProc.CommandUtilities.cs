/*
 * Helpers for the printer-command builder that turn the raw object and variable data of a layout
 * into print-ready strings and decide what gets printed. For variable-label sheets, each design
 * object first gets a trial text, possibly a '?' placeholder, so its print size can be measured;
 * the objects are then repositioned and the sheet height is adjusted. Variable values come from
 * one flat string array in which local, global, head and tail variables sit in consecutive blocks
 * after a fixed offset, and GetVariableItem maps a variable number to its slot. Other helpers
 * apply print conditions, color variables, check digits, byte-length limits that respect
 * 0x04/0x05-delimited binary runs, and tag validation. Errors are reported through ShowError and
 * the helper returns false. Several helpers reuse the shared m_oStringBuilder, so its contents
 * only last until the next helper call.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Media.Effects;
using TELRIVIA.MLV5.Common.CheckTable.Data;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Print.Data;
using TELRIVIA.MLV5.Common.Printer;
using EnumCheckDigitType = TELRIVIA.MLV5.Common.Design.EnumCheckDigitType;

namespace TELRIVIA.MLV5.Common.Print
{
    public partial class CreatePrinterCommandProc
    {
        #region 印刷コマンド作成用ユーティリティ

        /// <remarks>非AF対応機種は、擬似OBJECTを含まないため、配列のインデックスを修正する必要がある。</remarks>
        /// <remarks>この呼び出し後は、Textオブジェクトのプリンタ用エンコードへの変換は不要になった点に注意。</remarks>
        private void CalculateAreaShapeSize(DesignSettings oDesignSettings, string[] oObjectData, RecordHead oRecordHead, MLFile oMLFile)
        {
            // Gives every design object a measured AreaShapeSize from its trial text; oObjectData
            // holds one entry per design object, in the same order, starting at entry 14.
            int nObjectDataIndex = 14;

            var Objects = oDesignSettings.FrontSettings.DesignObjects;

            // Loaded at most once per call, on the first global-variable reference; if loading
            // fails it stays null and a later object tries again.
            MLFile oGlobalFile = null;            // グローバルファイル
            foreach (DesignObject oDesignObject in Objects)
            {
                // The try/finally makes every continue below still advance nObjectDataIndex, so
                // the data entries stay aligned with the objects.
                try
                {
                    string[] asOutputData;
                    // Only the first field of the comma-separated, double-quote-aware entry is
                    // used as the object's text.
                    LibString.AnalyzeDelimitedText(oObjectData[nObjectDataIndex], ',', '"', true, false, out asOutputData);
                    string sText = asOutputData[0];

                    if (oDesignObject is Text)
                    {
                        ((Text)oDesignObject).SetPreviewData(null, m_oMLEncoding.Encoding);
                    }

                    // An object with no printable data gets a placeholder sized to its variable,
                    // so the layout can be measured before real data exists; without oMLFile the
                    // object is skipped entirely and gets no new size.
                    if (sText == "@NOT_PRINT_ITEM@" || string.IsNullOrEmpty(sText))
                    {
                        if (oMLFile == null)
                        {
                            continue;
                        }
                        // 変数文字なら、仮データを作る
                        Text oText = oDesignObject as Text;
                        // A placeholder is built only for variable Text objects that have at least
                        // one related object returned by GetAsUnderlyingObjects; otherwise sText
                        // stays empty or the marker.
                        if (oText != null && oText.DataType == EnumDataType.Variable)
                        {
                            var related = oDesignSettings.FrontSettings.DesignObjects.GetAsUnderlyingObjects(oText.Name);
                            if (related != null && related.Count > 0)
                            {
                                Variable.Data.VariableItem oVariableItem = null;
                                if (oText.VariableReference == Variable.EnumVariableReference.Local)
                                {
                                    if (oMLFile.Variables != null)
                                    {
                                        oVariableItem = oMLFile.Variables.GetVariable(oText.VariableNumber);
                                    }
                                }
                                else if (oText.VariableReference == Variable.EnumVariableReference.Global)
                                {
                                    // The global file path is resolved against the folder of
                                    // m_sLayoutPath, so a relative GlobalInformationFile works.
                                    if (oGlobalFile == null)
                                    {
                                        string sFilePath = oMLFile.DesignSettings.GlobalInformationFile;
                                        sFilePath = LibString.GetRootedPathFromBaseFolder(Path.GetDirectoryName(this.m_sLayoutPath), sFilePath);
                                        string sErrorMessage;
                                        oGlobalFile = File.Library.LoadMLFile(sFilePath, out sErrorMessage);
                                    }
                                    if (oGlobalFile != null && oGlobalFile.Variables != null)
                                    {
                                        oVariableItem = oGlobalFile.Variables.GetVariable(oText.VariableNumber);
                                    }
                                }
                                if (oVariableItem != null)
                                {

                                    // Worked example: Length 5, prefix "A", suffix "Z" and an
                                    // automatic check digit give "A?????Z0"; with start "*" and
                                    // stop "*" it becomes "*A?????Z0*".
                                    sText = new string('?', oVariableItem.Length);
                                    if (string.IsNullOrEmpty(oText.VariablePrefix) == false)
                                    {
                                        sText = oText.VariablePrefix + sText;
                                    }
                                    if (string.IsNullOrEmpty(oText.VariableSuffix) == false)
                                    {
                                        sText = sText + oText.VariableSuffix;
                                    }
                                    // チェックデジットがあれば、1文字追加
                                    if (oText.CheckDigitType != EnumCheckDigitType.None)
                                    {
                                        // Without CdAutomaticSettings no check-digit character is
                                        // reserved, and start/stop characters are not added
                                        // either.
                                        if (oText.CdAutomaticSettings != null)
                                        {
                                            sText = sText + "0";
                                            // スタート/ストップキャラクタ
                                            if (oText.CanStartStop())
                                            {
                                                if (string.IsNullOrEmpty(oText.StartChar) == false)
                                                {
                                                    sText = oText.StartChar + sText;
                                                }
                                                if (string.IsNullOrEmpty(oText.StopChar) == false)
                                                {
                                                    sText = sText + oText.StopChar;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Text is measured by rendering its print graphic; barcode-type objects size
                    // themselves through OptimizePrintAreaShapeSize instead.
                    if (oDesignObject is Text)
                    {
                        // プリンタフォントの場合
                        if ((((Text)oDesignObject).FontType == EnumFontType.Printer) &&
                            (string.IsNullOrEmpty(((Text)oDesignObject).VariableLabelPrinterFontOptimizeData) == false))
                        {
                            // 可変ラベで選択された文字情報を再セット
                            sText = (((Text)oDesignObject).VariableLabelPrinterFontOptimizeData);
                        }

                        // 印刷データをクリア
                        ((Text)oDesignObject).ClearPrintGraphicData();

                        // 固定部分の特殊コードを外す
                        m_oMLEdit.PackString(sText, '\x04'.ToString(), false, out sText);
                        // Both marker characters are removed, so binary delimiters never count
                        // toward the measured size.
                        m_oMLEdit.PackString(sText, '\x05'.ToString(), false, out sText);

                        //AI機能を特殊な文字に置換する
                        sText = CommandBuilder.ReplaceAiIndicator(sText, true);
                        // 印刷用データをセット
                        ((Text)oDesignObject).SetPrintTextData(sText);
                        ((Text)oDesignObject).SetPreviewData(sText, m_oMLEncoding.Encoding);
                        ((Text)oDesignObject).CreatePrintGraphicData(m_oPrinter, false);

                        // These outputs are filled by GetPrintGraphicData; only dMoveX and dMoveY
                        // are used below, as the extent of the rendered text.
                        int nRotate;
                        int nInversion;
                        int nMagnificationH;
                        int nMagnificationV;
                        double dMoveX;
                        double dMoveY;

                        //printfをする場合は、ここは一度、phisicalピクセルで計算する
                        ((Text)oDesignObject).GetPrintGraphicData(out nRotate, out nInversion,
                                                                  out nMagnificationH, out nMagnificationV,
                                                                  out dMoveX, out dMoveY);

                        // With angle fixed at 0, rw is |dMoveX| and rh is |dMoveY|; for printer
                        // fonts both are then converted from pixels to printer dots using the
                        // device Dpm.
                        if (((Text)oDesignObject).FontTypeSettings is PrinterFontSettings)
                        {
                            double angle = 0;
                            double rw = Math.Abs((double)dMoveX * Math.Cos(angle)) +
                                        Math.Abs((double)dMoveY * Math.Sin(angle));
                            double rh = Math.Abs((double)dMoveX * Math.Sin(angle)) +
                                    Math.Abs((double)dMoveY * Math.Cos(angle));

                            dMoveX = Design.Library.PixelToDot(m_oPrinter.PrinterInfo.Device.Dpm, (double)(rw), LibImage.DpiX);
                            dMoveY = Design.Library.PixelToDot(m_oPrinter.PrinterInfo.Device.Dpm, (double)(rh), LibImage.DpiX);
                        }

                        // 外接四角形面積をセット
                        ((Text)oDesignObject).AreaShapeSize = new IntSize((int)dMoveX, (int)dMoveY);

                        continue;
                    }
                    else if (oDesignObject is Barcode)
                    {
                        ((Barcode)oDesignObject).SetPreviewData(sText, m_oMLEncoding.Encoding);
                        ((Barcode)oDesignObject).OptimizePrintAreaShapeSize(m_oPrinter);
                        continue;
                    }
                    else if (oDesignObject is TwoDimensionCode)
                    {
                        ((TwoDimensionCode)oDesignObject).SetPreviewData(sText, m_oMLEncoding.Encoding);
                        ((TwoDimensionCode)oDesignObject).OptimizePrintAreaShapeSize(m_oPrinter);
                        continue;
                    }
                    else if (oDesignObject is CompositeSymbol)
                    {
                        ((CompositeSymbol)oDesignObject).SetPreviewData(sText, m_oMLEncoding.Encoding);
                        ((CompositeSymbol)oDesignObject).OptimizePrintAreaShapeSize(m_oPrinter);
                        continue;
                    }
                }
                finally
                {
                    // Runs on every path, including continue and exceptions, so one entry is
                    // consumed per design object.
                    nObjectDataIndex++;
                }
            }
        }
        /// <remarks>*_CurrentLayoutのEncoding再設定後に呼び出す！</remarks>
        private void OptimizeVariableLabel(DesignSettings oDesignSettings, bool bCreateFixedData, string[] sObjectData, RecordHead oRecordHead, MLFile oMLFile)
        {
            // Only variable-label sheets are changed; other designs pass through untouched.
            if ((oDesignSettings.SheetSettings != null) &&
                oDesignSettings.SheetSettings.IsVariableLabel)
            {
                //可変ラベ変数最適化処理

                //回転と長さを考慮して、矩形サイズ算出
                CalculateAreaShapeSize(oDesignSettings, sObjectData, oRecordHead, oMLFile);
                ArrayOfDesignObject oFrontCollection = oDesignSettings.FrontSettings?.DesignObjects;

                //オブジェクトの座標を変更する
                if (oFrontCollection != null && oDesignSettings.SheetSettings.IsVariableLabel)
                {
                    // Both optimizations get the inverse of bCreateFixedData, so building fixed
                    // data passes false.
                    oFrontCollection.OptimizeAllRelativePosition(bCreateFixedData == false);
                }
                //シートサイズ、オフセットを調整
                oDesignSettings.OptimizeVariableSheetHeight(m_oPrinter.PrinterInfo, bCreateFixedData == false);
            }
        }

        /// <summary>
        /// Returns the printer-encoded bytes of sData as uppercase two-digit hex, e.g. bytes 0x0A
        /// and 0xFF give "0AFF"; null, empty or whitespace-only input is returned unchanged.
        /// </summary>
        private String ConvertHexString(string sData)
        {
            string sHexData = string.Empty;
            if (string.IsNullOrWhiteSpace(sData))
            {
                return sData;
            }

            foreach (byte byData in CommandBuilder.GetByteData(sData, this.m_oPrinterEncoding.Encoding, false))
            {
                // String concatenation in a loop gives quadratic cost for long data.
                sHexData += byData.ToString("X2");
            }

            return sHexData;
        }

        /// <summary>
        /// Maps a variable number to its slot in the flat data array: local at 14+i, global at
        /// 14+Local+i, head at 14+Local+Global+i, tail at 14+Local+Global+Head+i.
        /// </summary>
        private bool GetVariableItem(int nLayoutType, Variable.EnumVariableReference eVariableReference, Variable.Data.VariableNumber oVariableNumber, out int nIndex, out Variable.Data.VariableItem oVariableItem)
        {
            nIndex = -1;
            oVariableItem = null;
            if (eVariableReference == Variable.EnumVariableReference.Local)
            {
                // nLayoutType 0 is the layout file, 1 the head file and 2 the tail file; any other
                // value leaves nIndex at -1 and the result false.
                switch (nLayoutType)
                {
                    case 0:
                        if (this.m_oLayoutFile != null)
                        {
                            nIndex = this.m_oLayoutFile.Variables.GetIndex(oVariableNumber);
                            // The index must be within the configured count for that block, which
                            // keeps it inside that block of the array.
                            if (nIndex >= 0 && nIndex < this.LocalVariableCount)
                            {
                                oVariableItem = this.m_oLayoutFile.Variables[nIndex];
                                nIndex = nIndex + 14;
                            }
                        }
                        break;
                    case 1:
                        if (this.m_oHeadFile != null)
                        {
                            nIndex = this.m_oHeadFile.Variables.GetIndex(oVariableNumber);
                            if (nIndex >= 0 && nIndex < this.HeadVariableCount)
                            {
                                oVariableItem = this.m_oHeadFile.Variables[nIndex];
                                // Worked example: Local 3, Global 2 and head index 1 give 14+3+2+1
                                // = 20.
                                nIndex = nIndex + (14 + LocalVariableCount + GlobalVariableCount);
                            }
                        }
                        break;
                    case 2:
                        if (this.m_oTailFile != null)
                        {
                            nIndex = this.m_oTailFile.Variables.GetIndex(oVariableNumber);
                            if (nIndex >= 0 && nIndex < this.TailVariableCount)
                            {
                                oVariableItem = this.m_oTailFile.Variables[nIndex];
                                nIndex = nIndex + (14 + LocalVariableCount + GlobalVariableCount + HeadVariableCount);
                            }
                        }
                        break;
                }
            }
            else
            {
                // Global references ignore nLayoutType and always use the single global file.
                if (this.m_oGlobalFile != null)
                {
                    nIndex = this.m_oGlobalFile.Variables.GetIndex(oVariableNumber);
                    if (nIndex >= 0 && nIndex < this.GlobalVariableCount)
                    {
                        oVariableItem = this.m_oGlobalFile.Variables[nIndex];
                        nIndex = nIndex + (14 + LocalVariableCount);
                    }
                }
            }
            // An index from GetIndex that is past the count leaves a null item, and the result is
            // false.
            if (nIndex < 0 || oVariableItem == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads a variable's value from sVariableData; with bConditionValue, a condition variable
        /// is resolved to its fixed or referenced true/false value and then cut to the condition
        /// item's length.
        /// </summary>
        private bool GetVariableData(int nLayoutType, string[] sVariableData, Variable.EnumVariableReference eVariableReference, Variable.Data.VariableNumber oVariableNumber, bool bBinaryMark, bool bConditionValue, out Variable.Data.VariableItem oVariableItem, out string sData)
        {
            sData = string.Empty;
            int num = -1;
            oVariableItem = null;
            Variable.Data.VariableItem variableItem = null;
            if (!this.GetVariableItem(nLayoutType, eVariableReference, oVariableNumber, out num, out oVariableItem))
            {
                return false;
            }
            // Guards against a data array shorter than the configured variable counts.
            if (num < 0 || num >= sVariableData.Length)
            {
                return false;
            }
            sData = sVariableData[num];
            if (bConditionValue && oVariableItem.Type == Variable.EnumVariableType.Condition)
            {
                // Keeps the condition item because oVariableItem may be replaced by the referenced
                // variable below.
                variableItem = oVariableItem;
                if (variableItem.ConditionSettings.IsValue)
                {
                    // Only the exact string "True" selects the true branch; any other value,
                    // including empty, takes the false branch.
                    if (sData == "True")
                    {
                        if (variableItem.ConditionSettings.ValueTypeOfTrue == Variable.EnumConditionValueType.Fixed)
                        {
                            sData = variableItem.ConditionSettings.FixedValueOfTrue;
                        }
                        else
                        {
                            if (!this.GetVariableItem(nLayoutType, eVariableReference, variableItem.ConditionSettings.VariableOfTrue, out num, out oVariableItem))
                            {
                                return false;
                            }
                            if (num < 0 || num >= sVariableData.Length)
                            {
                                return false;
                            }
                            sData = sVariableData[num];
                        }
                    }
                    else if (variableItem.ConditionSettings.ValueTypeOfFalse == Variable.EnumConditionValueType.Fixed)
                    {
                        sData = variableItem.ConditionSettings.FixedValueOfFalse;
                    }
                    else
                    {
                        if (!this.GetVariableItem(nLayoutType, eVariableReference, variableItem.ConditionSettings.VariableOfFalse, out num, out oVariableItem))
                        {
                            this.ShowError("Err06060202", new object[]
                            {
                                variableItem.Name
                            });
                            return false;
                        }
                        if (num < 0 || num >= sVariableData.Length)
                        {
                            return false;
                        }
                        sData = sVariableData[num];
                    }
                }
                else
                {
                    // A condition variable that is not in value mode yields empty data.
                    sData = string.Empty;
                }
            }
            if (oVariableItem.IsItemSequenceItem())
            {
                string[] array = sData.Split(new char[]
                {
                    '\u0006'
                });
                if (array.Length > 1)
                {
                    sData = array[0];
                    this.m_oStringBuilder.Length = 0;
                    for (int i = 1; i < array.Length; i++)
                    {
                        if (this.m_oStringBuilder.Length > 0)
                        {
                            this.m_oStringBuilder.Append('\u0006');
                        }
                        this.m_oStringBuilder.Append(array[i]);
                    }
                    // num may point at the referenced variable of a condition, so that slot is the
                    // one that gets shortened.
                    sVariableData[num] = this.m_oStringBuilder.ToString();
                }
            }
            // Without bBinaryMark the binary indicator is removed; with it, binary variables are
            // wrapped in 0x04 and 0x05 so later code such as IsBinary can find them.
            if (!bBinaryMark)
            {
                sData = CommandBuilder.RemoveBinaryIndicator(sData);
            }
            else if (bBinaryMark && oVariableItem.IsBinaryData)
            {
                this.m_oStringBuilder.Length = 0;
                this.m_oStringBuilder.Append('\u0004');
                this.m_oStringBuilder.Append(sData);
                this.m_oStringBuilder.Append('\u0005');
                sData = this.m_oStringBuilder.ToString();
            }
            // Set only on the condition path; the resolved value is cut to the condition item's
            // byte length with LeftB and passed to GetLengthString, and the condition item is
            // returned as oVariableItem.
            if (variableItem != null)
            {
                oVariableItem = variableItem;
                int length = oVariableItem.Length;
                sData = this.m_oMLEncoding.LeftB(sData, length);
                sData = this.m_oMLEdit.GetLengthString(sData, length);
            }
            return true;
        }

        // エンコードは印刷用Encode利用を前提としている.
        private bool AddCheckDigit(EnumCheckDigitType eCheckDigitType, CdAutomaticSettings oCdAutomaticSettings, ref string sBuffer)
        {
            // Any exception from the check-digit routine is logged and turned into false, so
            // callers only see success or failure.
            try
            {
                return LibUI.AddCheckDigit(m_oPrinterEncoding, m_oMLEdit, m_oStringBuilder, eCheckDigitType, oCdAutomaticSettings, ref sBuffer);
            }
            catch (Exception oException)
            {
                this.PutExceptionLog(oException);
            }
            return false;
        }

        private bool IsBinary(string sData)
        {
            int num = sData.IndexOf('\u0004');
            int num2 = sData.IndexOf('\u0005');
            return num >= 0 && num2 >= 0 && num < num2;
        }

        /// <summary>
        /// Cuts sData to nLength units without splitting binary runs badly; plain text counts
        /// bytes, while each run delimited by 0x04 and 0x05 counts half of its inner bytes.
        /// </summary>
        private string GetLengthStringInBinary(string sData, int nLength, bool bPrinter = false)
        {
            string sString = sData;

            MLEncoding oMLEncoding;
            // bPrinter selects the printer encoding; otherwise the layout encoding measures the
            // bytes.
            if (!bPrinter)
                oMLEncoding = this.m_oMLEncoding;
            else
                oMLEncoding = this.m_oPrinterEncoding;

            StringCollection oStrCol = new StringCollection();
            // Splits the string into alternating plain and delimited segments; a 0x05 before any
            // 0x04 ends splitting, and the rest is kept as plain text.
            while (string.IsNullOrEmpty(sString) == false)
            {
                int nBinStartIdx = sString.IndexOf('\x04');
                int nBinEndIdx = sString.IndexOf('\x05');
                if (nBinStartIdx >= 0 && nBinEndIdx >= 0 && nBinStartIdx < nBinEndIdx)
                {
                    if (nBinStartIdx > 0)
                    {
                        oStrCol.Add(sString.Substring(0, nBinStartIdx));
                    }
                    oStrCol.Add(sString.Substring(nBinStartIdx, nBinEndIdx - nBinStartIdx + 1));    //0x04と0x05を含めるため+1
                    sString = sString.Remove(0, nBinEndIdx + 1);
                }
                else
                {
                    oStrCol.Add(sString);
                    sString = string.Empty;
                }
            }

            int nCurLength = 0;
            this.m_oStringBuilder.Length = 0;
            // Stops as soon as the limit is reached; later segments are dropped.
            for (int i = 0; i < oStrCol.Count && nCurLength < nLength; i++)
            {
                string s = oStrCol[i];
                if (s[0] == '\x04')
                {
                    string sRealS = oMLEncoding.MidB(s, 2, oMLEncoding.LenB(s) - 2);    //0x04と0x05を削る
                    int nRealLen = oMLEncoding.LenB(sRealS) / 2;

                    if (nCurLength + nRealLen <= nLength)
                    {
                        this.m_oStringBuilder.Append(s);
                        nCurLength += nRealLen;
                    }
                    else
                    {
                        // A run that does not fit is cut to twice the remaining units in bytes and
                        // re-wrapped in its delimiters, so the output keeps balanced markers.
                        this.m_oStringBuilder.Append('\x04');
                        this.m_oStringBuilder.Append(oMLEncoding.LeftB(sRealS, (nLength - nCurLength) * 2));
                        this.m_oStringBuilder.Append('\x05');
                        nCurLength = nLength;
                    }
                }
                else
                {
                    // Plain text that does not fit is cut with LeftB to the remaining byte count,
                    // and the limit is then treated as full.
                    int nSLen = oMLEncoding.LenB(s);
                    if (nCurLength + nSLen <= nLength)
                    {
                        this.m_oStringBuilder.Append(s);
                        nCurLength += nSLen;
                    }
                    else
                    {
                        this.m_oStringBuilder.Append(oMLEncoding.LeftB(s, nLength - nCurLength));
                        nCurLength = nLength;
                    }
                }
            }

            // Returns the shared builder's text, which is overwritten by the next helper that uses
            // m_oStringBuilder.
            return this.m_oStringBuilder.ToString();
        }

        //印刷条件で印刷できるかをチェック
        private bool PrintableObject(int nLayoutType, string[] sVariableData, DesignObject oDesignObject, out bool bJudgePrintOut)
        {
            // The return value tells whether the condition could be evaluated; bJudgePrintOut
            // tells whether to print, and it is always false when the result is false.
            bJudgePrintOut = true;
            if ((oDesignObject.PrintMode == EnumPrintMode.Print))
            {
                return true;
            }
            else if ((oDesignObject.PrintMode == EnumPrintMode.NotPrint))
            {
                bJudgePrintOut = false;
                return true;
            }

            string sData;
            // Variable conditions read the condition-resolved value with binary markers; otherwise
            // the user tax rate is compared, formatted with one decimal, e.g. 10 becomes "10.0".
            if ((oDesignObject.PrintConditionSettings.ConditionDataType == EnumCoditionDataType.Variable))
            {
                Variable.Data.VariableItem oVariableItem;
                if (this.GetVariableData(nLayoutType, sVariableData, oDesignObject.PrintConditionSettings.VariableReference, oDesignObject.PrintConditionSettings.VariableNumber, true, true, out oVariableItem, out sData) == false)
                {
                    sData = string.Empty;
                    this.ShowError("Err07010104", new object[]
                    {
                        oDesignObject.Name
                    });
                    bJudgePrintOut = false;
                    return false;
                }
            }
            else
            {
                decimal num;
                if (m_oMLEdit.GetSelectionTaxRate(EnumTaxSelectionType.User, 1, out num))
                {
                    sData = num.ToString("F1");
                }
                else
                {
                    sData = string.Empty;
                    this.ShowError("Err07010104", new object[]
                    {
                        oDesignObject.Name
                    });
                    bJudgePrintOut = false;
                    return false;
                }
            }

            if ((oDesignObject.PrintConditionSettings.ConditionType == EnumConditionType.Exist))
            {
                // Whitespace-only data counts as missing, so Exist hides the object and NotExist
                // prints it.
                if (string.IsNullOrEmpty(sData.Trim()))
                {
                    bJudgePrintOut = false;
                }
                return true;
            }
            else if ((oDesignObject.PrintConditionSettings.ConditionType == EnumConditionType.NotExist))
            {
                if (string.IsNullOrEmpty(sData.Trim()) == false)
                {
                    bJudgePrintOut = false;
                }
                return true;
            }
            else if (oDesignObject.PrintConditionSettings.ConditionType == EnumConditionType.ExpressionTrue ||
                oDesignObject.PrintConditionSettings.ConditionType == EnumConditionType.ExpressionFalse)
            {
                Variable.Data.VariableItem oVariableItem;
                // Read again with bConditionValue false, so sData is the raw "True" or "False" of
                // a condition variable rather than its resolved value.
                if (this.GetVariableData(nLayoutType, sVariableData, oDesignObject.PrintConditionSettings.VariableReference, oDesignObject.PrintConditionSettings.VariableNumber, true, false, out oVariableItem, out sData) == false)
                {
                    this.ShowError("Err07010104", new object[]
                    {
                        oDesignObject.Name
                    });
                    bJudgePrintOut = false;
                    return false;
                }
                if (oVariableItem == null || oVariableItem.Type != Variable.EnumVariableType.Condition)
                {
                    this.ShowError("Err07010104", new object[]
                    {
                        oDesignObject.Name
                    });
                    bJudgePrintOut = false;
                    return false;
                }
                if (sData == "True")
                {
                    if (oDesignObject.PrintConditionSettings.ConditionType != EnumConditionType.ExpressionTrue)
                    {
                        bJudgePrintOut = false;
                    }
                    return true;
                }
                else
                {
                    // Any value other than "True" or "False" is an error and stops printing.
                    if (sData == "False")
                    {
                        if (oDesignObject.PrintConditionSettings.ConditionType != EnumConditionType.ExpressionFalse)
                        {
                            bJudgePrintOut = false;
                        }
                        return true;
                    }
                    this.ShowError("Err07010104", new object[]
                    {
                        oDesignObject.Name
                    });
                    bJudgePrintOut = false;
                    return false;
                }
            }
            else
            {
                // Every remaining condition type is treated as a check-table lookup;
                // LocalCheckTable uses the layout file, and any other type uses the file from
                // GetCheckTableFile.
                CheckTable.Data.CheckTable oCheckTable = null;
                if ((oDesignObject.PrintConditionSettings.ConditionType == EnumConditionType.LocalCheckTable))
                {
                    oCheckTable = this.m_oLayoutFile.CheckTables.GetCheckTable(oDesignObject.PrintConditionSettings.CheckTableName);
                }
                else
                {
                    MLFile mlfile = this.GetCheckTableFile(nLayoutType, oDesignObject.PrintConditionSettings.GlobalCheckFileName);
                    if (mlfile != null)
                    {
                        oCheckTable = mlfile.CheckTables.GetCheckTable(oDesignObject.PrintConditionSettings.CheckTableName);
                    }
                }
                if (oCheckTable != null)
                {
                    // With no ConditionNumber the table is found but not searched, so the object
                    // stays printable.
                    if (oDesignObject.PrintConditionSettings.ConditionNumber != null)
                    {
                        TELRIVIA.MLV5.Common.CheckTable.EnumSearchResult checkTableResult = oCheckTable.SearchCheckTable((int)oDesignObject.PrintConditionSettings.ConditionNumber, sData, m_oMLEncoding);
                        if ((checkTableResult != TELRIVIA.MLV5.Common.CheckTable.EnumSearchResult.Match))
                        {
                            bJudgePrintOut = false;
                        }
                    }
                    return true;
                }
                this.ShowError("Err07010104", new object[]
                {
                    oDesignObject.Name
                });
                bJudgePrintOut = false;
                return false;
            }
        }

        /// <summary>
        /// Checks the layout variables first and then the global, head and tail files only when
        /// they are loaded; it stops at the first hit.
        /// </summary>
        private bool IsUseNotSupportVariable()
        {
            if (this.IsUseNotSupportVariable(EnumPrintVariableReference.Layout))
            {
                return true;
            }
            if (this.m_oGlobalFile != null && this.IsUseNotSupportVariable(EnumPrintVariableReference.Global))
            {
                return true;
            }
            if (this.m_oHeadFile != null && this.IsUseNotSupportVariable(EnumPrintVariableReference.Head))
            {
                return true;
            }
            return this.m_oTailFile != null && this.IsUseNotSupportVariable(EnumPrintVariableReference.Tail);
        }

        private bool IsUseNotSupportVariable(EnumPrintVariableReference eReference)
        {
            // The brand's own printers count printer sequences, so the unsupported-variable check is skipped for them.
            if (this.m_oLayoutFile.DesignSettings.DeviceType == EnumDeviceType.TelriviaPrinter)
            {
                return false;
            }
            // Flags the first editable variable of type Sequence whose sequence type is Printer,
            // reports it with Err07010103 and returns true.
            IEnumerable<Variable.Data.VariableItem> variables = this.GetVariables(eReference);
            foreach (Variable.Data.VariableItem variableItem in variables)
            {
                if (this.m_oTargetVariableInfos.CanEdit(eReference, variableItem.Number) && variableItem.Type == Variable.EnumVariableType.Sequence && variableItem.SequenceSettings.SequenceType == Variable.EnumSequenceType.Printer)
                {
                    this.ShowError("Err07010103", new object[]
                    {
                        variableItem.Name
                    });
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true with empty sData when the color is not variable-driven; a lookup failure
        /// reports Err07010101 and returns false.
        /// </summary>
        private bool GetDesignColorVariableData(int nLayoutType, string[] sVariableData, string sDesignObjectName, Design.Data.ObjectColorSettings oColorSettings, out string sData)
        {
            sData = string.Empty;
            if (oColorSettings == null || oColorSettings.IsVariable == false)
            {
                return true;
            }
            Variable.Data.VariableItem variableItem;
            if (!this.GetVariableData(nLayoutType, sVariableData, oColorSettings.VariableReference, oColorSettings.VariableNumber, false, true, out variableItem, out sData))
            {
                this.ShowError("Err07010101", new object[]
                {
                    sDesignObjectName
                });
                return false;
            }
            // Any remaining 0x04/0x05 characters are removed and trailing whitespace is trimmed,
            // leaving just the color value text.
            m_oMLEdit.PackString(sData, '\x04'.ToString(), false, out sData);
            m_oMLEdit.PackString(sData, '\x05'.ToString(), false, out sData);
            if (string.IsNullOrEmpty(sData) == false)
            {
                sData = sData.TrimEnd();
            }

            return true;
        }

        /// <summary>
        /// Only objectData[0] is inspected and replaced; the array reference is never reassigned.
        /// </summary>
        private void SetEmptyDataToNotPrint(DesignObject designObject, ref string[] objectData)
        {
            string sData = objectData[0];
            if (sData == "@NOT_PRINT_ITEM@")
            {
                // すでにクリアされているので、何もしない
                return;
            }

            byte[] abyData;
            // Only Text objects are marked. Other object types keep
            // their empty data.
            switch (designObject.ObjectType)
            {
                case EnumObjectType.Text:
                    break;
                default:
                    return;
            }
            // 印刷内容が無い場合
            abyData = CommandBuilder.GetByteData(sData, this.m_oPrinterEncoding.Encoding, false);
            if (abyData != null && abyData.Length != 0)
            {
                return;
            }
            objectData[0] = "@NOT_PRINT_ITEM@";
        }

        /// <summary>
        ///  文字のデータ長さタグを含む文字列が
        /// 　これまでの文字タグか
        ///   将来のタグか
        ///   エラーか
        /// 　を判断する関数
        /// </summary>
        public bool IsAvailableFontWidthDataTag(Text oText)
        {
            // データ参照でない場合、対応済み
            if ((oText.GetUseDataAsTags() == false))
            {
                // Objects that do not use data as tags need no check; otherwise Text decides, and
                // Err07020106 is reported on failure.
                return true;
            }
            if (oText.IsAvailableFontWidthDataTag())
            {
                return true;
            }

            this.ShowError("Err07020106", new object[] { oText.Name });

            return false;

        }

        /// <summary>
        /// データとして参照するcdタグ文字列（TELRIVIA　0やSATO　1）か
        /// エラー判定する
        /// </summary>
        public bool IsAvailableVariableAsDataTag(Text oText, Variable.Data.VariableItem oVariableItem)
        {
            // データ参照でない場合、対応済み
            if ((oText.GetUseDataAsTags() == false))
            {
                // Passes without data-as-tags use; otherwise Text validates against the given
                // variable item, and Err07020104 is reported on failure.
                return true;
            }

            // 数値の場合は対応済み
            if (oText.IsAvailableVariableAsDataTag(oVariableItem))
            {
                return true;
            }

            this.ShowError("Err07020104", new object[] { oText.Name });
            return false;
        }

        /// <summary>
        /// Same pattern for check-digit tags: skipped when data-as-tags is off, Err07020105
        /// reported on failure.
        /// </summary>
        private bool IsAvailableCdWithDataTag(Text oText)
        {
            // データ参照でない場合、対応済み
            if ((oText.GetUseDataAsTags() == false))
            {
                return true;
            }

            // 数値の場合は対応済み
            if (oText.IsAvailableCdWithDataTag())
            {
                return true;
            }

            this.ShowError("Err07020105", new object[] { oText.Name });
            return false;
        }

        // ブロックデータとして、正当なCGTabGPか？
        private bool IsValidDataAsDataTag(Text oText, string sData)
        {
            // データ参照でない場合、対応済み
            if ((oText.GetUseDataAsTags() == false))
            {
                // Without data-as-tags any data is accepted.
                return true;
            }

            // The data is parsed with a TextFormatReader, and when IsValid is false, Err07020103
            // is reported and false is returned.
            TextFormatReader oReader = new TextFormatReader(true);
            oReader.Parse(sData);
            if (oReader.IsValid)
            {
                return true;
            }

            this.ShowError("Err07020103", new object[] { oText.Name });

            return false;
        }
        #endregion
    }
}
