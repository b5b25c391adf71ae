/*
 * Converts the variable records of a source layout data object, keyed by number text of the form
 * 'X-Y', into the variable items of the target MLFile. CreateVariableInfos runs first and gives
 * each source number a new number and a unique name, plus two reserved entries for the layout name
 * and the total sheet count. ConvertVariables stores those maps in the instance fields, converts
 * each record by its type, then adds child items for merged, joined and barcode variables, links
 * interlocked counters, and builds calculation expressions. ConvertVariableNumber and
 * ConvertVariableName later resolve references through the stored local or global maps, so their
 * results depend on which files were converted before.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.IO;
using System.Drawing.Imaging;

using Telrivia.MultiLabelist.LayoutFile;


namespace TELRIVIA.MLV5.MLConvert.MLConvert
{
    /// <summary>
    /// ML5ファイルとML4ファイルの互換クラス
    /// </summary>
    public partial class MLFileConverter
    {
        /// <summary>
        /// Runs in a fixed order: build the maps, store them in the instance fields, convert each
        /// record, link interlocked counters, copy merge-variable siblings, expand join and barcode
        /// merge items, build calculation expressions, and add the layout name and total sheet
        /// count system items. Each later step finds items in oMLFile.Variables by the numbers
        /// assigned in the first step, so the steps cannot be reordered freely. An exception from
        /// one record is tagged with that record and rethrown, which ends the whole conversion.
        /// </summary>
        private void ConvertVariables(Common.File.Data.MLFile oMLFile, Telrivia.MultiLabelist.LayoutFile.LayoutMainData oFileData, bool bLocal)
        {
            try
            {
                // Marks the log context as variable conversion. The finally block resets it to
                // None even when a step throws.
                m_oLogoutItemInfo.ConvertObjectTypes = ConvertObjectTypes.Variable;
                SortedList<string, Common.Variable.Data.VariableNumber> oConvertedVariableNum = new SortedList<string, Common.Variable.Data.VariableNumber>();
                SortedList<string, string> oConvertedVariableName = new SortedList<string, string>();
                // Both maps are keyed by the source number text. After this call they also hold
                // the two reserved keys from GetLayoutNameNo and GetTotalSheetCountNo, which the
                // system items at the end depend on.
                CreateVariableInfos(oFileData, ref oConvertedVariableNum, ref oConvertedVariableName);
                // Layout, head and tail files store the maps as local only. A global file stores
                // the same map objects as both local and global, so later layout conversions can
                // resolve global references through them. Any other file type is reported and
                // rejected before any variable is converted.
                switch (m_eConvertFileType)
                {
                    case EnumConvertFileType.Layout:
                    case EnumConvertFileType.Head:
                    case EnumConvertFileType.Tail:
                        m_oLocalVariableNum = oConvertedVariableNum;
                        m_oLocalVariableName = oConvertedVariableName;
                        break;
                    case EnumConvertFileType.Global:
                        m_oLocalVariableNum = oConvertedVariableNum;
                        m_oLocalVariableName = oConvertedVariableName;
                        m_oGlobalVariableNum = oConvertedVariableNum;
                        m_oGlobalVariableName = oConvertedVariableName;
                        break;
                    default:
                        SetMLConvertExceptionHeader(EnumMLConverterErrorExceptionHeaderType.MLV4FileType, m_eConvertFileType);
                        throw new MLConverterErrorException("MLConverterErrorException.ConvertVariablesFileType");
                }

                // These lists are filled in the main loop and used only after it, because child
                // items are cloned from converted items that must already be in the list. The last
                // two lists are parallel: index i pairs an interlocked counter's new number with
                // its trigger's new number.
                List<VariableObject> oChildCalculateVariables = new List<VariableObject>();
                List<VariableChildInfo> oChildVariablesList = new List<VariableChildInfo>();
                List<Common.Variable.Data.VariableNumber> oConvertedSequencesNumber = new List<Common.Variable.Data.VariableNumber>();
                List<Common.Variable.Data.VariableNumber> oChildSequencesNumber = new List<Common.Variable.Data.VariableNumber>();
                foreach (Telrivia.MultiLabelist.LayoutFile.VariableObject oVariable in oFileData.VariableMain.VariableDatas)
                {
                    try
                    {
                        // Head and tail files carry only sheet-count fields over. Every other type is
                        // skipped before any conversion or logging happens.
                        if (m_eConvertFileType == EnumConvertFileType.Head ||
                            m_eConvertFileType == EnumConvertFileType.Tail)
                        {
                            if (oVariable.VariableType != VariableTypes.SheetCount)
                            {
                                continue;
                            }
                        }
                        // The log context gets the current record's type and name, so errors and
                        // log output identify the record being converted.
                        m_oLogoutItemInfo.VariableTypes = oVariable.VariableType;
                        m_oLogoutItemInfo.VariableName = oVariable.Name;
                        Common.Variable.Data.VariableItem oNewVariable = null;
                        // Each branch builds exactly one new item. Eudc, and any type that is not
                        // listed, throws instead.
                        switch (oVariable.VariableType)
                        {
                            case VariableTypes.Input:
                                switch (oVariable.InputType)
                                {
                                    case VariableInputTypes.String:
                                    case VariableInputTypes.Graphic:
                                    case VariableInputTypes.Binary:
                                    case VariableInputTypes.Data:
                                        oNewVariable = ConvertVariableInput(oVariable, oConvertedVariableNum, oConvertedVariableName);
                                        break;
                                    case VariableInputTypes.Counter:
                                        oNewVariable = ConvertVariableSequence(oVariable, oConvertedVariableNum, oConvertedVariableName);
                                        //順送のインクリメントタイミングに論理式が指定されている場合
                                        if (IsValidVariableNo(oVariable.CounterInterlockedVariableNo))
                                        {
                                            // Looks up the trigger's new number, and the
                                            // SortedList indexer throws if that number is not in
                                            // the map. The counter's own new number goes into the
                                            // parallel list at the same index.
                                            oChildSequencesNumber.Add(oConvertedVariableNum[oVariable.CounterInterlockedVariableNo]);
                                            oConvertedSequencesNumber.Add(oNewVariable.Number);
                                        }
                                        break;
                                    case VariableInputTypes.DateTime:
                                        oNewVariable = ConvertVariableDateTime(oVariable, oConvertedVariableNum, oConvertedVariableName);
                                        break;
                                    case VariableInputTypes.Eudc:
                                        throw new MLConverterErrorException("MLConverterErrorException.VariableEudc");
                                    default:
                                        throw new MLConverterErrorException("MLConverterErrorException.ConvertVariablesInputType");
                                }
                                break;
                            case VariableTypes.Fixed:
                                oNewVariable = ConvertVariableFixed(oVariable, oConvertedVariableNum, oConvertedVariableName);
                                break;
                            // Eudc and every unlisted type share this branch, and both throw the
                            // Eudc error.
                            case VariableTypes.Eudc:
                            default:
                                throw new MLConverterErrorException("MLConverterErrorException.VariableEudc");
                            case VariableTypes.CopiedBeforeEdit:
                            case VariableTypes.CopiedAfterEdit:
                                oNewVariable = ConvertVariableCopy(oVariable, oConvertedVariableNum, oConvertedVariableName);
                                break;
                            case VariableTypes.SheetCount:
                                oNewVariable = ConvertVariableSystem(oVariable, oConvertedVariableNum, oConvertedVariableName);
                                break;
                            case VariableTypes.Calculation:
                                oNewVariable = ConvertVariableCalculate(oVariable, oConvertedVariableNum, oConvertedVariableName);
                                break;
                            case VariableTypes.Join:
                                oNewVariable = ConvertVariableJoin(oVariable, oConvertedVariableNum, oConvertedVariableName);
                                // Join items keep both the source record and the new item, so
                                // their merge items can be expanded into children after the loop.
                                oChildVariablesList.Add(new VariableChildInfo() { VariableObject = oVariable, VariableItem = oNewVariable });
                                break;
                            case VariableTypes.MergeVariable:
                                // A merge variable is built like a join. Its children, however,
                                // come from the sibling source records that share its number
                                // prefix, and they are copied after the loop.
                                oNewVariable = ConvertVariableJoin(oVariable, oConvertedVariableNum, oConvertedVariableName);
                                oChildCalculateVariables.Add(oVariable);
                                break;
                            case VariableTypes.DateTime:
                                oNewVariable = ConvertVariableDateTime(oVariable, oConvertedVariableNum, oConvertedVariableName);
                                break;
                            case VariableTypes.Counter:
                                oNewVariable = ConvertVariableSequence(oVariable, oConvertedVariableNum, oConvertedVariableName);
                                //順送のインクリメントタイミングに論理式が指定されている場合
                                if (IsValidVariableNo(oVariable.CounterInterlockedVariableNo))
                                {
                                    // This is the same interlock handling as the input counter
                                    // above.
                                    oChildSequencesNumber.Add(oConvertedVariableNum[oVariable.CounterInterlockedVariableNo]);
                                    oConvertedSequencesNumber.Add(oNewVariable.Number);
                                }
                                break;
                            case VariableTypes.Ean128:
                                // EAN-128 items are built by the symbol conversion. Like joins,
                                // their merge items are expanded into children after the loop.
                                oNewVariable = ConvertVariableSymbol(oVariable, oConvertedVariableNum, oConvertedVariableName);
                                oChildVariablesList.Add(new VariableChildInfo() { VariableObject = oVariable, VariableItem = oNewVariable });
                                break;
                        }
                        // CanEditParameter decides this for each record. The new item's own
                        // EditParameter object is passed by reference to ConvertEditParameter.
                        if (CanEditParameter(oVariable))
                        {
                            Common.Variable.Data.EditParameter oNewEditParameter = oNewVariable.EditParameter;
                            ConvertEditParameter(oVariable, oConvertedVariableNum, ref oNewEditParameter);
                        }
                        // Parent entries 'X-0' are appended. Every other entry is inserted just
                        // before the last item in the list. Example: with [A, B] already present,
                        // a child C gives [A, C, B], so the child lands ahead of the most recently
                        // appended entry.
                        string[] sVariableNo = oVariable.No.Split('-');
                        if (sVariableNo.Length == 2 && sVariableNo[1] == "0")
                        {
                            oMLFile.Variables.Add(oNewVariable);
                        }
                        else
                        {
                            oMLFile.Variables.Insert(oMLFile.Variables.Count - 1, oNewVariable);
                        }
                    }
                    catch
                    {
                        // Records which source variable failed in the exception header, then
                        // rethrows the original exception unchanged.
                        SetMLConvertExceptionHeader(EnumMLConverterErrorExceptionHeaderType.Variables, oVariable);
                        throw;
                    }
                }
                foreach (Common.Variable.Data.VariableItem oVariable in oMLFile.Variables)
                {
                    // IndexOf returns only the first match. Each counter appears once in the
                    // list, so the item gets the trigger recorded for it.
                    int iIndex = oConvertedSequencesNumber.IndexOf(oVariable.Number);
                    // The link is set only on sequence items whose increment condition is Link.
                    // The link receives a clone of the trigger number taken from the parallel
                    // list.
                    if (iIndex >= 0 &&
                        oVariable.Type == Common.Variable.EnumVariableType.Sequence &&
                        oVariable.SequenceSettings.SequenceDetailSettings.IncrementsCondition == Common.Variable.EnumIncrementsCondition.Link)
                    {
                        oVariable.SequenceSettings.SequenceDetailSettings.LinkVariable = oChildSequencesNumber[iIndex].Clone() as Common.Variable.Data.VariableNumber;
                    }
                }

                //変数結合のコピー
                foreach (Telrivia.MultiLabelist.LayoutFile.VariableObject oVariable in oChildCalculateVariables)
                {
                    // m_oLocalVariableNum is the map built above, so this finds the merge
                    // variable's converted item by its new number. If that item is not in the
                    // list, nothing is copied for it.
                    Common.Variable.Data.VariableItem oOldVariable = oMLFile.Variables.GetVariable(m_oLocalVariableNum[oVariable.No]);
                    if (oOldVariable != null)
                    {
                        int iIndex = oMLFile.Variables.IndexOf(oOldVariable);
                        string[] sYKO = oVariable.No.Split('-');
                        if (sYKO.Length >= 2)
                        {
                            // Siblings are renumbered under the merge variable in source order.
                            // Example: for '5-0' with siblings '5-1' and '5-2', the clones become
                            // 5-1 and 5-2 and are inserted directly after the parent. Because the
                            // index advances with each insertion, they keep that order.
                            int iCounter = 1;
                            foreach (Telrivia.MultiLabelist.LayoutFile.VariableObject oTempVariable in oFileData.VariableMain.VariableDatas)
                            {
                                string[] sTempYKO = oTempVariable.No.Split('-');
                                if (sTempYKO.Length >= 2)
                                {
                                    if (sYKO[0] == sTempYKO[0])
                                    {
                                        if (sTempYKO[1] != "0")
                                        {
                                            // Each sibling is found by its own fresh number. The
                                            // converted sibling stays in the list, and its clone
                                            // stores that fresh number in OriginalVariableNumber.
                                            Common.Variable.Data.VariableItem oOldChildVariable = oMLFile.Variables.GetVariable(m_oLocalVariableNum[oTempVariable.No]);
                                            if (oOldChildVariable != null)
                                            {
                                                Common.Variable.Data.VariableItem oNewChildVariable = oOldChildVariable.Clone() as Common.Variable.Data.VariableItem;
                                                oNewChildVariable.Number.Number = oOldVariable.Number.Number;
                                                oNewChildVariable.Number.Child = iCounter;
                                                iCounter++;
                                                oNewChildVariable.OriginalVariableNumber = oOldChildVariable.Number.Clone() as Common.Variable.Data.VariableNumber;
                                                iIndex++;
                                                oMLFile.Variables.Insert(iIndex, oNewChildVariable);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Join and barcode items get one child per merge item, inserted directly after the
                // parent in merge-item order.
                foreach (VariableChildInfo info in oChildVariablesList)
                {
                    // The child counter advances only when a child is actually created, so a
                    // skipped reference leaves no gap. Example: merge items [fixed 'AB', unknown
                    // variable, AI] give child 1 (the fixed string, length 2) and child 2 (the
                    // AI).
                    int iCounter = 1;
                    int iIndex = oMLFile.Variables.IndexOf(info.VariableItem);
                    foreach (MergeItem oData in info.VariableObject.MergeItems.Items)
                    {
                        Common.Variable.Data.VariableItem oDTVariable = null;
                        switch (oData.MergeType)
                        {
                            case MergeTypes.FixedString:
                                // Fixed-string children get the Fix type, a localized resource
                                // name, and Char data flagged as a fixed string.
                                oDTVariable = new Common.Variable.Data.VariableItem(Common.Variable.EnumVariableType.Fix);
                                oDTVariable.Number.Number = info.VariableItem.Number.Number;
                                oDTVariable.Number.Child = iCounter;
                                iCounter++;
                                oDTVariable.Name = GetString("ConvertItem.FixString");
                                // The length is the Shift_JIS byte count, so ASCII characters
                                // count as one byte and most full-width characters as two. The
                                // fixed data is then fitted to that length by MLEdit.
                                oDTVariable.Length = Encoding.GetEncoding("shift_jis").GetByteCount(oData.FixedString);
                                Common.Variable.Data.FixSettings oDTFixSetting = oDTVariable.FixSettings;
                                oDTFixSetting.DataType = Common.Variable.EnumFixedDataType.Char;
                                oDTFixSetting.FixedData = oDTFixSetting.DataType == Common.Variable.EnumFixedDataType.Char ? new MLEdit("shift_jis").GetLengthString(oData.FixedString, oDTVariable.Length) : oData.FixedString;
                                oDTFixSetting.IsFixString = true;
                                break;
                            case MergeTypes.Variable:
                                // A reference missing from the local map, or one whose item is not
                                // in the list, produces no child.
                                if (m_oLocalVariableNum.ContainsKey(oData.VariableNo))
                                {
                                    Common.Variable.Data.VariableItem oOldActiveVariable = oMLFile.Variables.GetVariable(m_oLocalVariableNum[oData.VariableNo]);
                                    if (oOldActiveVariable != null)
                                    {
                                        // The child is a clone of the referenced item, renumbered
                                        // under the parent. The referenced item's number is kept
                                        // in OriginalVariableNumber.
                                        oDTVariable = oOldActiveVariable.Clone() as Common.Variable.Data.VariableItem;
                                        oDTVariable.Number.Number = info.VariableItem.Number.Number;
                                        oDTVariable.Number.Child = iCounter;
                                        iCounter++;
                                        oDTVariable.OriginalVariableNumber = oOldActiveVariable.Number.Clone() as Common.Variable.Data.VariableNumber;
                                    }
                                }
                                break;
                            case MergeTypes.ApplicationIdentifier:
                                oDTVariable = new Common.Variable.Data.VariableItem(Common.Variable.EnumVariableType.AI);
                                oDTVariable.Number.Number = info.VariableItem.Number.Number;
                                oDTVariable.Number.Child = iCounter;
                                iCounter++;
                                // FixedString is the key passed to GetAISettingInfo. The returned
                                // settings supply the child's name (its Class), its length (its
                                // AILength) and a cloned settings object.
                                Common.App.Data.AISettingInfo oAISetting = TELRIVIA.MLV5.MLConvert.Manager.App.CommonSettings.AISettingInfos.GetAISettingInfo(oData.FixedString);
                                oDTVariable.Name = oAISetting.Class;
                                oDTVariable.Length = oAISetting.AILength;
                                oDTVariable.AISettingInfo = oAISetting.Clone() as Common.App.Data.AISettingInfo;
                                break;
                        }
                        // Each created child goes right after the previous one, so children follow
                        // their parent in merge-item order.
                        if (oDTVariable != null)
                        {
                            iIndex++;
                            oMLFile.Variables.Insert(iIndex, oDTVariable);

                        }
                    }
                }

                // This list is taken after every child has been inserted. It is the full item list
                // that each expression's CreateOperators receives, with Shift_JIS as the encoding.
                List<Common.Variable.Data.VariableItem> oChildVariableItems = oMLFile.Variables.ToList();
                foreach (Common.Variable.Data.VariableItem oVariableItem in oMLFile.Variables)
                {
                    if (oVariableItem.Type == Common.Variable.EnumVariableType.Calculate)
                    {
                        if (oVariableItem.CalculateSettings.CalculateType == Common.Variable.EnumCalculateType.Expression)
                        {
                            string sDescription = string.Empty;
                            // The description produced by CreateOperators is discarded.
                            oVariableItem.CalculateSettings.ExpressionSettings.CreateOperators(oChildVariableItems, "shift_jis", true, out sDescription);
                        }
                    }
                }

                // The layout name and total sheet count system items are added only for layout,
                // head and tail files. Each is added only when a layout object of the matching
                // input type exists.
                if (m_eConvertFileType == EnumConvertFileType.Layout ||
                    m_eConvertFileType == EnumConvertFileType.Head ||
                    m_eConvertFileType == EnumConvertFileType.Tail)
                {
                    bool bFindPrintNameAndNamePattren = false;
                    bool bFindTotalSheet = false;
                    // The front side, LayoutObjects[0], is scanned first. The scan stops as soon
                    // as both input types have been seen.
                    if (oFileData.LayoutMain.LayoutObjects[0].Count > 0)
                    {
                        foreach (Telrivia.MultiLabelist.LayoutFile.LayoutObject oLayout in oFileData.LayoutMain.LayoutObjects[0])
                        {
                            switch (oLayout.InputType)
                            {
                                case LayoutInputTypes.LayoutName:
                                    bFindPrintNameAndNamePattren = true;
                                    break;
                                case LayoutInputTypes.TotalSheetCount:
                                    bFindTotalSheet = true;
                                    break;
                                default:
                                    break;
                            }
                            if (bFindPrintNameAndNamePattren && bFindTotalSheet)
                            {
                                break;
                            }
                        }
                    }
                    if (!bFindPrintNameAndNamePattren || !bFindTotalSheet)
                    {
                        // The back side is scanned only when a type is still missing and the
                        // printer device is double-sided.
                        if (m_oPrinter.PrinterInfo.Device.BothSide && oFileData.LayoutMain.LayoutObjects[1].Count > 0)
                        {
                            foreach (Telrivia.MultiLabelist.LayoutFile.LayoutObject oLayout in oFileData.LayoutMain.LayoutObjects[1])
                            {
                                switch (oLayout.InputType)
                                {
                                    case LayoutInputTypes.LayoutName:
                                        bFindPrintNameAndNamePattren = true;
                                        break;
                                    case LayoutInputTypes.TotalSheetCount:
                                        bFindTotalSheet = true;
                                        break;
                                    default:
                                        break;
                                }
                                if (bFindPrintNameAndNamePattren && bFindTotalSheet)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    if (bFindPrintNameAndNamePattren)
                    {
                        Common.Variable.Data.VariableItem oConvertedPrintNameVariable = new Common.Variable.Data.VariableItem(Common.Variable.EnumVariableType.System);
                        // Uses the number and name stored under the reserved layout-name key. The
                        // length is the Shift_JIS byte count of m_sConvertOldPath's file name
                        // without its extension; for example 'LABEL01' gives 7.
                        oConvertedPrintNameVariable.Number = oConvertedVariableNum[GetLayoutNameNo()];
                        oConvertedPrintNameVariable.Name = oConvertedVariableName[GetLayoutNameNo()];
                        oConvertedPrintNameVariable.Length = Encoding.GetEncoding("shift_jis").GetByteCount(Path.GetFileNameWithoutExtension(m_sConvertOldPath));
                        oConvertedPrintNameVariable.SystemSettings.SystemType = Common.Variable.EnumSystemType.LayoutName;
                        oMLFile.Variables.Add(oConvertedPrintNameVariable);
                    }
                    if (bFindTotalSheet)
                    {
                        // Like the layout name item, this uses a reserved key, here the one from
                        // GetTotalSheetCountNo. Its length is the constant 8 and it is
                        // right-aligned.
                        Common.Variable.Data.VariableItem oConvertedLayoutTotalSheetCountVariable = new Common.Variable.Data.VariableItem(Common.Variable.EnumVariableType.System);
                        oConvertedLayoutTotalSheetCountVariable.Number = oConvertedVariableNum[GetTotalSheetCountNo()];
                        oConvertedLayoutTotalSheetCountVariable.Name = oConvertedVariableName[GetTotalSheetCountNo()];
                        oConvertedLayoutTotalSheetCountVariable.Length = 8;
                        oConvertedLayoutTotalSheetCountVariable.SystemSettings.SystemType = Common.Variable.EnumSystemType.TotalPrintNumber;
                        oConvertedLayoutTotalSheetCountVariable.EditParameter.Alignment = Common.Variable.EnumAlignmentEdit.Right;
                        oMLFile.Variables.Add(oConvertedLayoutTotalSheetCountVariable);
                    }
                }
            }
            finally
            {
                m_oLogoutItemInfo.ConvertObjectTypes = ConvertObjectTypes.None;
            }
        }

        /// <summary>
        /// Builds the number and name maps in two passes and then adds two reserved entries. Pass
        /// one keeps each parent 'X-0' as number X, child 0. Pass two gives every other entry a
        /// fresh number, child 0, that no earlier entry uses. Example: '1-0', '3-0', '3-1' yield
        /// 1-0, 3-0, and a number outside {1, 3} for '3-1'. The layout name and total sheet count
        /// keys then get two more fresh numbers.
        /// </summary>
        private static void CreateVariableInfos(LayoutMainData oFileData, ref SortedList<string, Common.Variable.Data.VariableNumber> oConvertedVariableNum, ref SortedList<string, string> oConvertedVariableName)
        {
            int iVariableNumber = 1;
            string sVariableNo;
            Common.Variable.Data.VariableNumber oVariableNumber = null;
            // The used numbers and names build up across both passes and the reserved entries,
            // which keeps every new number and every name distinct.
            List<int> lstUsedNumbers = new List<int>();
            List<string> lstUsedNames = new List<string>();
            foreach (Telrivia.MultiLabelist.LayoutFile.VariableObject oVariable in oFileData.VariableMain.VariableDatas)
            {
                string[] sVariableNumbers = oVariable.No.Split('-');
                // Only number text of the form 'X-Y' gets through. Text without a dash, or with
                // more than one dash, reaches the exception below, and int.Parse throws on a
                // non-numeric part.
                if (sVariableNumbers.Length == 1)
                {
                    oVariableNumber = new Common.Variable.Data.VariableNumber()
                    {
                        Number = int.Parse(sVariableNumbers[0]),
                        Child = 0,
                    };
                }
                // Children are left to the second pass, so every parent number is recorded before
                // any fresh number is handed out and a fresh number cannot collide with a later
                // parent.
                if (sVariableNumbers.Length == 2 && sVariableNumbers[1] != "0")
                {
                    continue;
                }
                if (sVariableNumbers.Length == 2)
                {
                    oVariableNumber = new Common.Variable.Data.VariableNumber()
                    {
                        Number = int.Parse(sVariableNumbers[0]),
                        Child = int.Parse(sVariableNumbers[1]),
                    };
                }
                else
                {
                    throw new MLConverterErrorException("MLConverterErrorException.ConvertVariablesNumber");
                }
                lstUsedNumbers.Add(int.Parse(sVariableNumbers[0]));
                // SortedList.Add throws on a duplicate key, so two records with the same number
                // text stop the conversion.
                oConvertedVariableNum.Add(oVariable.No, oVariableNumber);
                string sName = oVariable.Name;
                // A name that is already taken is replaced by the result of GetPasteName, given
                // the used names and a limit of 128. If GetPasteName reports failure, the
                // conversion stops.
                if (lstUsedNames.Contains(sName))
                {
                    if (!LibString.GetPasteName(lstUsedNames, sName, 128, out sName))
                    {
                        throw new MLConverterErrorException("MLConverterErrorException.ConvertVariablesName");
                    }
                }
                lstUsedNames.Add(sName);
                oConvertedVariableName.Add(oVariable.No, sName);
            }
            foreach (Telrivia.MultiLabelist.LayoutFile.VariableObject oVariable in oFileData.VariableMain.VariableDatas)
            {
                string[] sVariableNumbers = oVariable.No.Split('-');
                // Skips the parents handled in pass one. Every remaining entry here is a child
                // 'X-n'.
                if (sVariableNumbers.Length == 2 && sVariableNumbers[1] == "0")
                {
                    continue;
                }
                // GetNewNumber is asked for a number from 1 to int.MaxValue, given the used list,
                // and a false result stops the conversion. The new value has child 0, so a source
                // child becomes a separate top-level number, and only its map key keeps the source
                // text.
                if (!LibNumber<int>.GetNewNumber(lstUsedNumbers, out iVariableNumber, 1, int.MaxValue, null))
                {
                    throw new MLConverterErrorException("MLConverterErrorException.ConvertVariablesNumber");
                }
                oVariableNumber = new Common.Variable.Data.VariableNumber()
                {
                    Number = iVariableNumber,
                    Child = 0,
                };
                lstUsedNumbers.Add(iVariableNumber);
                oConvertedVariableNum.Add(oVariable.No, oVariableNumber);
                string sName = oVariable.Name;
                if (lstUsedNames.Contains(sName))
                {
                    if (!LibString.GetPasteName(lstUsedNames, sName, 128, out sName))
                    {
                        throw new MLConverterErrorException("MLConverterErrorException.ConvertVariablesName");
                    }
                }
                lstUsedNames.Add(sName);
                oConvertedVariableName.Add(oVariable.No, sName);
            }
            // Reserved entry for the layout name, stored under the key from GetLayoutNameNo. Its
            // name is the localized resource string, made unique in the same way as the record
            // names.
            if (!LibNumber<int>.GetNewNumber(lstUsedNumbers, out iVariableNumber, 1, int.MaxValue, null))
            {
                throw new MLConverterErrorException("MLConverterErrorException.ConvertVariablesNumber");
            }
            oVariableNumber = new Common.Variable.Data.VariableNumber()
            {
                Number = iVariableNumber,
                Child = 0,
            };
            lstUsedNumbers.Add(iVariableNumber);
            oConvertedVariableNum.Add(GetLayoutNameNo(), oVariableNumber);
            sVariableNo = GetString("ConvertItem.LayoutName");
            if (lstUsedNames.Contains(sVariableNo))
            {
                if (!LibString.GetPasteName(lstUsedNames, sVariableNo, 128, out sVariableNo))
                {
                    throw new MLConverterErrorException("MLConverterErrorException.ConvertVariablesName");
                }
            }
            lstUsedNames.Add(sVariableNo);
            oConvertedVariableName.Add(GetLayoutNameNo(), sVariableNo);
            // Reserved entry for the total sheet count, handled the same way under the key from
            // GetTotalSheetCountNo.
            if (!LibNumber<int>.GetNewNumber(lstUsedNumbers, out iVariableNumber, 1, int.MaxValue, null))
            {
                throw new MLConverterErrorException("MLConverterErrorException.ConvertVariablesNumber");
            }
            oVariableNumber = new Common.Variable.Data.VariableNumber()
            {
                Number = iVariableNumber,
                Child = 0,
            };
            lstUsedNumbers.Add(iVariableNumber);
            oConvertedVariableNum.Add(GetTotalSheetCountNo(), oVariableNumber);
            sVariableNo = GetString("ConvertItem.TotalSheetCount");
            if (lstUsedNames.Contains(sVariableNo))
            {
                if (!LibString.GetPasteName(lstUsedNames, sVariableNo, 128, out sVariableNo))
                {
                    throw new MLConverterErrorException("MLConverterErrorException.ConvertVariablesName");
                }
            }
            lstUsedNames.Add(sVariableNo);
            oConvertedVariableName.Add(GetTotalSheetCountNo(), sVariableNo);
        }

        /// <summary>
        /// The key text is '2147483647-0', and GetTotalSheetCountNo uses '2147483646-0'. These keys
        /// only index the maps. The items stored under them carry fresh numbers from
        /// CreateVariableInfos.
        /// </summary>
        private static string GetLayoutNameNo()
        {
            return int.MaxValue.ToString() + "-0";
        }

        private static string GetTotalSheetCountNo()
        {
            return 2147483646.ToString() + "-0";
        }
        /// <summary>
        /// Maps the source reference location to the target enum. Any value other than Local or
        /// Global throws.
        /// </summary>
        private Common.Variable.EnumVariableReference ConvertVariableReference(ReferenceLocationTypes eReferenceLocationTypes)
        {
            switch (eReferenceLocationTypes)
            {
                case ReferenceLocationTypes.Local:
                    return Common.Variable.EnumVariableReference.Local;
                case ReferenceLocationTypes.Global:
                    return Common.Variable.EnumVariableReference.Global;
                default:
                    throw new MLConverterErrorException("MLConverterErrorException.ConvertVariableReference");
            }
        }
        /// <summary>
        /// A null or empty number, or '0-0', means that no variable is referenced.
        /// </summary>
        private bool IsValidVariableNo(string sVariableNo)
        {
            if (string.IsNullOrEmpty(sVariableNo))
            {
                return false;
            }
            if (sVariableNo == "0-0")
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Resolves a source variable reference to its new number through the map for the given
        /// location. An invalid reference throws, whereas ConvertVariableName returns an empty
        /// string for it.
        /// </summary>
        private Common.Variable.Data.VariableNumber ConvertVariableNumber(ReferenceLocationTypes eReferenceLocationTypes, string sVariableNo)
        {
            if (!IsValidVariableNo(sVariableNo))
            {
                throw new MLConverterErrorException("MLConverterErrorException.ConvertVariableNumberInvalid");
            }
            string[] sVariableNumbers = sVariableNo.Split('-');
            SortedList<string, Common.Variable.Data.VariableNumber> oConvertedVariable = null;
            // Local references always use m_oLocalVariableNum. A location other than Local or
            // Global leaves the map null, which throws below.
            if (eReferenceLocationTypes == ReferenceLocationTypes.Local)
            {
                oConvertedVariable = m_oLocalVariableNum;
            }
            else if (eReferenceLocationTypes == ReferenceLocationTypes.Global)
            {
                // When no global map exists yet, the source number is parsed as it stands: '12'
                // gives 12-0 and '12-3' gives 12-3. Text with more parts falls through to the null
                // map and throws.
                if (m_oGlobalVariableNum == null)
                {
                    if (sVariableNumbers.Length == 1)
                    {
                        return new Common.Variable.Data.VariableNumber() { Number = int.Parse(sVariableNumbers[0]), Child = 0, };
                    }
                    else if (sVariableNumbers.Length == 2)
                    {
                        return new Common.Variable.Data.VariableNumber() { Number = int.Parse(sVariableNumbers[0]), Child = int.Parse(sVariableNumbers[1]), };
                    }
                }
                oConvertedVariable = m_oGlobalVariableNum;
            }
            if (oConvertedVariable == null)
            {
                throw new MLConverterErrorException("MLConverterErrorException.ConvertVariableNumberNull");
            }
            // A bare number is turned into the map's key form, so '5' looks up '5-0'.
            if (sVariableNumbers.Length == 1)
            {
                sVariableNo += "-0";
            }
            if (!oConvertedVariable.ContainsKey(sVariableNo))
            {
                throw new MLConverterErrorException("MLConverterErrorException.ConvertVariableNumberContainsKey");
            }
            // Returns a clone of the stored number rather than the map's own instance.
            return oConvertedVariable[sVariableNo].Clone() as Common.Variable.Data.VariableNumber;
        }
        /// <summary>
        /// Performs the same lookup as ConvertVariableNumber. An invalid reference, or a global
        /// reference while no global number map exists, yields an empty string instead.
        /// </summary>
        private string ConvertVariableName(ReferenceLocationTypes eReferenceLocationTypes, string sVariableNo)
        {
            if (!IsValidVariableNo(sVariableNo))
            {
                return string.Empty;
            }
            string[] sVariableNumbers = sVariableNo.Split('-');
            SortedList<string, string> oConvertedVariableName = null;
            if (eReferenceLocationTypes == ReferenceLocationTypes.Local)
            {
                oConvertedVariableName = m_oLocalVariableName;
            }
            else if (eReferenceLocationTypes == ReferenceLocationTypes.Global)
            {
                // The check is made on the global number map. It and the global name map are
                // assigned together in ConvertVariables.
                if (m_oGlobalVariableNum == null)
                {
                    if (sVariableNumbers.Length == 1)
                    {
                        return string.Empty;
                    }
                    else if (sVariableNumbers.Length == 2)
                    {
                        return string.Empty;
                    }
                }
                oConvertedVariableName = m_oGlobalVariableName;
            }
            if (oConvertedVariableName == null)
            {
                throw new MLConverterErrorException("MLConverterErrorException.ConvertVariableNameNull");
            }
            if (sVariableNumbers.Length == 1)
            {
                sVariableNo += "-0";
            }
            // A key missing from an existing map still throws.
            if (!oConvertedVariableName.ContainsKey(sVariableNo))
            {
                throw new MLConverterErrorException("MLConverterErrorException.ConvertVariableNameContainsKey");
            }
            return oConvertedVariableName[sVariableNo];
        }
        /// <summary>
        /// Returns the raw length of a source record from the current global or layout data. Any
        /// location other than Global reads the layout data. The match is on the exact number text,
        /// so, unlike the two lookups above, '5' does not find '5-0'. No match, or no list, gives
        /// 0.
        /// </summary>
        private int GetVariableLength(ReferenceLocationTypes eReferenceLocationTypes, string sVariableNo)
        {
            IList<VariableObject> oVariableDatas = null;
            if (eReferenceLocationTypes == ReferenceLocationTypes.Global)
            {
                oVariableDatas = m_oCurrentGlobalMainData.VariableMain.VariableDatas;
            }
            else
            {
                oVariableDatas = m_oCurrentLayoutMainData.VariableMain.VariableDatas;
            }
            if (oVariableDatas != null)
            {
                foreach (VariableObject oVariable in oVariableDatas)
                {
                    if (oVariable.No == sVariableNo)
                    {
                        return (int)oVariable.Length;
                    }
                }
            }
            return 0;
        }
        /// <summary>
        /// Builds an input item from the record's new number, unique name and length. The
        /// SortedList indexers throw if the record's number is missing from either map.
        /// </summary>
        private Common.Variable.Data.VariableItem ConvertVariableInput(Telrivia.MultiLabelist.LayoutFile.VariableObject oVariable, SortedList<string, Common.Variable.Data.VariableNumber> oConvertedVariableNum, SortedList<string, string> oConvertedVariableName)
        {
            Common.Variable.Data.VariableItem oNewVariable = new Common.Variable.Data.VariableItem(Common.Variable.EnumVariableType.Input)
            {
                Number = oConvertedVariableNum[oVariable.No],
                Name = oConvertedVariableName[oVariable.No],
                Length = (int)oVariable.Length
            };
            Common.Variable.Data.InputSettings oNewInputSettings = oNewVariable.InputSettings;
            switch (oVariable.InputType)
            {
                case VariableInputTypes.String:
                    oNewInputSettings.InputType = Common.Variable.EnumVariableInputType.Char;
                    break;
                case VariableInputTypes.Binary:
                    oNewInputSettings.InputType = Common.Variable.EnumVariableInputType.Hex;
                    break;
                case VariableInputTypes.Data:
                    // Data input becomes hexadecimal input only for the binary format. Every other
                    // format becomes plain character input.
                    if (oVariable.InputDataFormat == InputDataFormats.Binary)
                    {
                        oNewInputSettings.InputType = Common.Variable.EnumVariableInputType.Hex;
                    }
                    else
                    {
                        oNewInputSettings.InputType = Common.Variable.EnumVariableInputType.Char;
                    }
                    break;
                case VariableInputTypes.Graphic:
                    oNewInputSettings.InputType = Common.Variable.EnumVariableInputType.Graphic;
                    break;
                default:
                    throw new MLConverterErrorException("MLConverterErrorException.ConvertVariableInput");
            }
            if (oNewInputSettings.InputType == Common.Variable.EnumVariableInputType.Graphic)
            {
                // A file name takes priority. Otherwise a local table means the layout file, or
                // the global file when a global file is being converted, and anything else means
                // the global file.
                if (oVariable.InputGraphicType == VariableGraphicTypes.FileName)
                {
                    oNewInputSettings.GraphicType = Common.Variable.EnumGraphicType.Path;
                }
                else if (oVariable.InputGraphicTableType == ReferenceLocationTypes.Local)
                {
                    if (m_eConvertFileType != EnumConvertFileType.Global)
                    {
                        oNewInputSettings.GraphicType = Common.Variable.EnumGraphicType.Local;
                    }
                    else
                    {
                        oNewInputSettings.GraphicType = Common.Variable.EnumGraphicType.Global;
                    }
                }
                else
                {
                    oNewInputSettings.GraphicType = Common.Variable.EnumGraphicType.Global;
                }
            }
            return oNewVariable;
        }
    }
}
