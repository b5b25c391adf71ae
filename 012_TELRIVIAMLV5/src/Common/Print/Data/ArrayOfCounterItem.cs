/*
 * Builds the list of counters shown for a print job and writes edited values back to the source
 * files. Create walks the layout and any header or tail file it names to gather the variable
 * numbers placed on the label. It keeps only the sequence variables those numbers lead to that
 * carry a saved value, and wraps each in a CounterItem, local ones first and then global ones.
 * CreateGlobal does the same for the global file alone. SetStrings refreshes the display texts of
 * an existing list, and SetMLFile copies each item's Value and judge values onto the matching
 * variable in the layout or global file, found by number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using InputSettings = TELRIVIA.MLV5.Common.Input.Data.InputSettings;

namespace TELRIVIA.MLV5.Common.Print.Data
{
    /// <summary>
    /// 配列データを取り扱う
    /// </summary>
    public class ArrayOfCounterItem : MLDataCollectionBase<CounterItem>
    {
        /// <summary>
        /// コピー
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // The new list holds the result of each item's own Clone rather than the same
            // CounterItem objects, so edits made through the copy do not reach the items of this
            // list.
            ArrayOfCounterItem obj = new ArrayOfCounterItem();
            foreach (CounterItem item in this)
            {
                obj.Add((CounterItem)item.Clone());
            }
            return obj;
        }
        
        /// <summary>
        /// 生成する
        /// </summary>
        /// <returns></returns>
        public static ArrayOfCounterItem Create(String sBaseFolder, MLFile oLayout, MLFile oGlobal = null)
        {
            // Numbers are gathered into two lists as AddVariableNumbers fills them.
            // oVariableNumbers is later resolved against the layout's variables and oGlobalNumbers
            // against the global file's. A null oLayout skips straight to the global part, and a
            // null oGlobal gives only local items; with both null the result is an empty list.
            ArrayOfCounterItem oItems = new ArrayOfCounterItem();
            List<VariableNumber> oVariableNumbers = new List<VariableNumber>();
            List<VariableNumber> oGlobalNumbers = new List<VariableNumber>();
            ArrayOfVariable oVariables = null;
            List<VariableItem> oSequenceVariables = new List<VariableItem>();
            List<VariableItem> oGlobalSequenceVariables = new List<VariableItem>();


            if (oLayout != null)
            {
                // ラベル中の変数を参照して、無効な変数が存在しないことを確認する
                if (oLayout.DesignSettings != null)
                {
                    // The back side is scanned only when PrinterBothSide is true, so a variable
                    // placed only on an unused back side produces no counter.
                    oLayout.DesignSettings.FrontSettings.DesignObjects.AddVariableNumbers(oVariableNumbers, oGlobalNumbers);
                    if ((oLayout.DesignSettings.PrinterBothSide == true))
                    {
                        oLayout.DesignSettings.BackSettings.DesignObjects.AddVariableNumbers(oVariableNumbers, oGlobalNumbers);
                    }
                }

                // ヘッダ・テールファイル中の番号を参照
                InputSettings oInputSettings = oLayout.InputSettings;
                if (oInputSettings != null)
                {

                    // ヘッダーファイルが存在する場合
                    if (oInputSettings.PrintOperationSettings.HeaderTailSettings.HasHeaderOutput == true)
                    {
                        // The header file name is resolved against sBaseFolder before lookup. When
                        // GetReferFile yields null or the file has no DesignSettings, the header
                        // adds no numbers and no error is raised.
                        String sHeaderFilePath = LibString.GetRootedPathFromBaseFolder(sBaseFolder, oInputSettings.PrintOperationSettings.HeaderTailSettings.HeaderFileName);

                        MLFile oHeader = Manager.File.GetReferFile(sHeaderFilePath);
                        if ((oHeader != null) && (oHeader.DesignSettings != null))
                        {
                            if ((oHeader.DesignSettings.FrontSettings != null) && (oHeader.DesignSettings.FrontSettings.DesignObjects != null))
                            {
                                oHeader.DesignSettings.FrontSettings.DesignObjects.AddVariableNumbers(oVariableNumbers, oGlobalNumbers);
                            }
                            // The header's back side is judged by the header's own
                            // PrinterBothSide, not the layout's, and each settings level is
                            // null-checked before use.
                            if (((oHeader.DesignSettings.PrinterBothSide == true)) &&
                                (oHeader.DesignSettings.BackSettings != null) && (oHeader.DesignSettings.BackSettings.DesignObjects != null))
                            {
                                oHeader.DesignSettings.BackSettings.DesignObjects.AddVariableNumbers(oVariableNumbers, oGlobalNumbers);
                            }
                        }
                    }

                    // テールファイルが存在する場合
                    if (oInputSettings.PrintOperationSettings.HeaderTailSettings.HasTailOutput == true)
                    {
                        // The tail file is handled the same way as the header, and its numbers
                        // join the same two lists. A variable used on both the label and the tail
                        // is still listed once, because AddSequenceItem skips variables already
                        // collected.
                        String sTailFilePath = LibString.GetRootedPathFromBaseFolder(sBaseFolder, oInputSettings.PrintOperationSettings.HeaderTailSettings.TailFileName);
                        MLFile oTail = Manager.File.GetReferFile(sTailFilePath);
                        if ((oTail != null) && (oTail.DesignSettings != null))
                        {
                            if ((oTail.DesignSettings.FrontSettings != null) && (oTail.DesignSettings.FrontSettings.DesignObjects != null))
                            {
                                oTail.DesignSettings.FrontSettings.DesignObjects.AddVariableNumbers(oVariableNumbers, oGlobalNumbers);
                            }
                            if (((oTail.DesignSettings.PrinterBothSide == true)) &&
                                (oTail.DesignSettings.BackSettings != null) && (oTail.DesignSettings.BackSettings.DesignObjects != null))
                            {
                                oTail.DesignSettings.BackSettings.DesignObjects.AddVariableNumbers(oVariableNumbers, oGlobalNumbers);
                            }
                        }
                    }
                }

                // レイアウトの可変設定中に登録されているものだけをリストに登録する
                oVariables = oLayout.Variables;
                if (oVariables != null)
                {

                    // The result of this version check is passed to every local CounterItem.Create
                    // call and decides whether the value and the min-max range use the expansion
                    // string forms.
                    bool bSequenceValueExpansion = oLayout.IsFileVersionAtLeast(7, EnumMLFileFormat.MLV6, true);

                    // ラベル中に登録されてている可変だけ登録する
                    foreach (VariableNumber oVariableNumber in oVariableNumbers)
                    {
                        // One number can lead to several sequence variables through references.
                        // AddSequenceItem appends only variables not yet in the list, so the list
                        // keeps first-seen order with no duplicates.
                        AddSequenceItem(oVariableNumber, oVariables, oSequenceVariables);
                    }

                    foreach (VariableItem oVariableItem in oSequenceVariables)
                    {
                        // Sequence variables without a saved value are skipped, so they get no
                        // counter row and SetMLFile never writes to them.
                        if (oVariableItem.HasSaveValue == true)
                        {
                            // Local items are added before any global ones, so the returned list
                            // always has local counters first.
                            oItems.Add(CounterItem.Create(EnumVariableReference.Local, oVariableItem, GetJudgeItemName(oVariableItem, oVariables), bSequenceValueExpansion));
                        }
                    }
                }
            }

            if (oGlobal != null)
            {
                oVariables = oGlobal.Variables;
                if (oVariables != null)
                {
                    // For global counters, expansion applies only when both the layout and the
                    // global file pass the version check. A null layout turns it off even if the
                    // global file passes.
                    bool bSequenceValueExpansion = (oLayout != null) ? oLayout.IsFileVersionAtLeast(7, EnumMLFileFormat.MLV6, true) : false;
                        bSequenceValueExpansion = bSequenceValueExpansion && oGlobal.IsFileVersionAtLeast(7, EnumMLFileFormat.MLV6, true);

                    // ラベル中に登録されてている可変だけ登録する
                    foreach (VariableNumber oVariableNumber in oGlobalNumbers)
                    {
                        // Global numbers resolve only against the global file's variables, and
                        // they collect in their own list, so a local and a global variable with
                        // the same number both remain.
                        AddSequenceItem(oVariableNumber, oVariables, oGlobalSequenceVariables);
                    }

                    foreach(VariableItem oVariableItem in oGlobalSequenceVariables)
                    {
                        if (oVariableItem.HasSaveValue == true)
                        {
                            oItems.Add(CounterItem.Create(EnumVariableReference.Global, oVariableItem, GetJudgeItemName(oVariableItem, oVariables), bSequenceValueExpansion));
                        }
                    }
                }
            }

            return oItems;
        }

        /// <summary>
        /// 生成する（擬似ラベル用）
        /// </summary>
        /// <returns></returns>
        public static ArrayOfCounterItem CreateGlobal(String sBaseFolder, MLFile oLayout, MLFile oGlobal)
        {
            // Unlike Create, this method uses the layout's DesignSettings, FrontSettings and
            // DesignObjects without null checks, so oLayout must supply them. Local numbers are
            // still gathered alongside the global ones, but only oGlobalNumbers is used
            // afterwards, so the result holds Global items only.
            ArrayOfCounterItem oItems = new ArrayOfCounterItem();
            List<VariableNumber> oVariableNumbers = new List<VariableNumber>();
            List<VariableNumber> oGlobalNumbers = new List<VariableNumber>();

            // ラベル中の変数を参照して、無効な変数が存在しないことを確認する
            oLayout.DesignSettings.FrontSettings.DesignObjects.AddVariableNumbers(oVariableNumbers, oGlobalNumbers);
            if ((oLayout.DesignSettings.PrinterBothSide == true))
            {
                oLayout.DesignSettings.BackSettings.DesignObjects.AddVariableNumbers(oVariableNumbers, oGlobalNumbers);
            }


            // ヘッダ・テールファイル中の番号を参照
            InputSettings oInputSettings = oLayout.InputSettings;
            if (oInputSettings != null)
            {

                // ヘッダーファイルが存在する場合
                if (oInputSettings.PrintOperationSettings.HeaderTailSettings.HasHeaderOutput == true)
                {
                    // Header and tail lookup matches Create: the path is relative to sBaseFolder,
                    // and a missing file or missing design simply adds nothing.
                    String sHeaderFilePath = LibString.GetRootedPathFromBaseFolder(sBaseFolder, oInputSettings.PrintOperationSettings.HeaderTailSettings.HeaderFileName);

                    MLFile oHeader = Manager.File.GetReferFile(sHeaderFilePath);
                    if ((oHeader != null) && (oHeader.DesignSettings != null))
                    {
                        if ((oHeader.DesignSettings.FrontSettings != null) && (oHeader.DesignSettings.FrontSettings.DesignObjects != null))
                        {
                            oHeader.DesignSettings.FrontSettings.DesignObjects.AddVariableNumbers(oVariableNumbers, oGlobalNumbers);
                        }
                        if (((oHeader.DesignSettings.PrinterBothSide == true)) &&
                            (oHeader.DesignSettings.BackSettings != null) && (oHeader.DesignSettings.BackSettings.DesignObjects != null))
                        {
                            oHeader.DesignSettings.BackSettings.DesignObjects.AddVariableNumbers(oVariableNumbers, oGlobalNumbers);
                        }
                    }
                }

                // テールファイルが存在する場合
                if (oInputSettings.PrintOperationSettings.HeaderTailSettings.HasTailOutput == true)
                {
                    String sTailFilePath = LibString.GetRootedPathFromBaseFolder(sBaseFolder, oInputSettings.PrintOperationSettings.HeaderTailSettings.TailFileName);
                    MLFile oTail = Manager.File.GetReferFile(sTailFilePath);
                    if ((oTail != null) && (oTail.DesignSettings != null))
                    {
                        if ((oTail.DesignSettings.FrontSettings != null) && (oTail.DesignSettings.FrontSettings.DesignObjects != null))
                        {
                            oTail.DesignSettings.FrontSettings.DesignObjects.AddVariableNumbers(oVariableNumbers, oGlobalNumbers);
                        }
                        if (((oTail.DesignSettings.PrinterBothSide == true)) &&
                            (oTail.DesignSettings.BackSettings != null) && (oTail.DesignSettings.BackSettings.DesignObjects != null))
                        {
                            oTail.DesignSettings.BackSettings.DesignObjects.AddVariableNumbers(oVariableNumbers, oGlobalNumbers);
                        }
                    }
                }
            }

            // This list collects global sequence variables only. It stays empty when oGlobal or
            // its Variables is null, and the method then returns an empty list.
            List<VariableItem> oSequenceVariables = new List<VariableItem>();

            // グローバルの可変設定中に登録されているものだけをリストに登録する
            if (oGlobal != null)
            {
                ArrayOfVariable oVariables = oGlobal.Variables;
                if (oVariables != null)
                {

                    bool bSequenceValueExpansion = (oLayout != null) ? oLayout.IsFileVersionAtLeast(7, EnumMLFileFormat.MLV6, true) : false;
                    // Expansion needs both files to pass the version check, the same rule Create
                    // uses for global counters.
                    bSequenceValueExpansion = bSequenceValueExpansion && oGlobal.IsFileVersionAtLeast(7, EnumMLFileFormat.MLV6, true);

                    // ラベル中に登録されてている可変だけ登録する
                    foreach (VariableNumber oVariableNumber in oGlobalNumbers)
                    {
                        AddSequenceItem(oVariableNumber, oVariables, oSequenceVariables);
                    }

                    foreach (VariableItem oVariableItem in oSequenceVariables)
                    {
                        if (oVariableItem.HasSaveValue == true)
                        {
                            oItems.Add(CounterItem.Create(EnumVariableReference.Global, oVariableItem, GetJudgeItemName(oVariableItem, oVariables), bSequenceValueExpansion));
                        }
                    }
                }
            }

            return oItems;
        }

        public static ArrayOfCounterItem SetStrings(ArrayOfCounterItem oParam, bool bIsExpansion)
        {
            // A null input returns null. Otherwise the same list object is updated in place and
            // returned; nothing is copied.
            if (oParam == null)
            {
                return null;
            }

            foreach (CounterItem oCounterItem in oParam)
            {
                // Items with no VariableItem or no SequenceSettings keep all their texts
                // unchanged.
                if ((oCounterItem.VariableItem != null)
                    && (oCounterItem.VariableItem.SequenceSettings != null)
                   )
                {
                    // Detail is rebuilt with the caller's bIsExpansion, so the same list can be
                    // redisplayed with or without the expansion range format.
                    oCounterItem.Detail = CounterItem.GetDetailString(oCounterItem.VariableItem.SequenceSettings, bIsExpansion);
                    EnumVariableReference eReference = oCounterItem.IsGlobal ? EnumVariableReference.Global : EnumVariableReference.Local;
                    // Reference is derived from IsGlobal, not kept from the old text, so it always
                    // matches the flag.
                    oCounterItem.Reference = DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumVariableReference), eReference);

                    // A sequence type outside these three cases leaves Type as it was.
                    switch (oCounterItem.VariableItem.SequenceSettings.SequenceType)
                    {
                        case EnumSequenceType.Layout:
                            oCounterItem.Type = StringResource.CounterType.Layout;
                            break;
                        case EnumSequenceType.Printer:
                            oCounterItem.Type = StringResource.CounterType.Printer;
                            break;
                        case EnumSequenceType.Char:
                            oCounterItem.Type = StringResource.CounterType.Char;
                            break;
                    }

                    // Conditions are written by position into the item's existing
                    // JudgeItemCondition array, and disabled judge items get an empty string.
                    // Because array elements are changed in place, the JudgeItemCondition setter
                    // and its notification are not invoked.
                    if ((oCounterItem.CanJudgeValue == true) 
                        && (oCounterItem.VariableItem.SequenceSettings.SequenceDetailSettings != null)
                        && (oCounterItem.VariableItem.SequenceSettings.SequenceDetailSettings.JudgeValueSettings != null) 
                        && (oCounterItem.VariableItem.SequenceSettings.SequenceDetailSettings.JudgeValueSettings.JudgeItems != null))
                    {
                        for (int nIndex = 0; nIndex < oCounterItem.VariableItem.SequenceSettings.SequenceDetailSettings.JudgeValueSettings.JudgeItems.Length; nIndex++)
                        {
                            if (oCounterItem.VariableItem.SequenceSettings.SequenceDetailSettings.JudgeValueSettings.JudgeItems[nIndex].IsEnabled == true)
                            {
                                oCounterItem.JudgeItemCondition[nIndex] = DisplayStringAttributeVariable.GetEnumDisplayString(typeof(EnumJudgeCondition), oCounterItem.VariableItem.SequenceSettings.SequenceDetailSettings.JudgeValueSettings.JudgeItems[nIndex].Condition);
                            }
                            else
                            {
                                oCounterItem.JudgeItemCondition[nIndex] = String.Empty;
                            }
                        }
                    }
                }
            }
            return oParam;
        }

        /// <summary>
        /// 指定したMLファイルに連番・カウンタデータを保存する
        /// </summary>
        /// <param name="oLayout">レイアウトデータ</param>
        /// <param name="oGlobal">擬似ラベルデータ</param>
        /// <param name="sError">エラー情報</param>
        /// <param name="bSetToExternalFile">外部ファイルへの設定可否</param>
        /// <returns>実行結果</returns>
        public bool SetMLFile(MLFile oLayout, MLFile oGlobal, out String sError, Boolean bSetToExternalFile = false)
        {
            // sError starts empty, and no step below sets it to anything else.
            sError = String.Empty;

            // MLファイルへ保存する
            foreach (CounterItem oCounterItem in this)
            {
                VariableItem oVariableItem;
                // The counter holds its own copy of the variable, so the live variable is looked
                // up by Number in oGlobal or oLayout, depending on IsGlobal. The chosen file must
                // be non-null and must contain that number.
                if (oCounterItem.IsGlobal == true)
                    oVariableItem = oGlobal.Variables.GetVariable(oCounterItem.VariableItem.Number);
                else
                    oVariableItem = oLayout.Variables.GetVariable(oCounterItem.VariableItem.Number);

                // bDateUpdate records whether any value actually changed, so the save date moves
                // only on a real change, not on every save.
                bool bDateUpdate = false;
                // Values are compared as strings, so "007" and "7" count as different. For
                // example, SaveValue "12" with Value "15" becomes "15" and the date is stamped.
                if (oVariableItem.SequenceSettings.SaveValue != oCounterItem.Value)
                {
                    bDateUpdate = true;
                    oVariableItem.SequenceSettings.SaveValue = oCounterItem.Value;
                }

                if (oVariableItem.HasJudgeValue == true)
                {
                    JudgeValueSettings oJudgeValueSettings = oVariableItem.SequenceSettings.SequenceDetailSettings.JudgeValueSettings;
                    // Judge values are matched by index. JudgeValueItems must therefore have at
                    // least as many entries as the variable's JudgeValues, in the same order that
                    // ArrayOfJudgeValueItem.Create builds them.
                    for (int nIndex = 0; nIndex < oJudgeValueSettings.JudgeValues.Count; nIndex++)
                    {
                        if (oJudgeValueSettings.JudgeValues[nIndex].SaveValue != oCounterItem.JudgeValueItems[nIndex].Value)
                        {
                            bDateUpdate = true;
                            oJudgeValueSettings.JudgeValues[nIndex].SaveValue = oCounterItem.JudgeValueItems[nIndex].Value;
                        }
                    }
                }

                if (bDateUpdate == true)
                {
                    // A single timestamp from the local clock covers the counter value and all of
                    // its judge values.
                    oVariableItem.SequenceSettings.SaveValueDate = DateTime.Now;
                }
            }

            return true;
        }

        #region プライベートメソッド
        
        /// <summary>
        /// 変数の連番項目を追加
        /// </summary>
        /// <param name="oVariableNumber"></param>
        /// <param name="oVariables"></param>
        /// <param name="oSequenceVariables"></param>
        private static void AddSequenceItem(VariableNumber oVariableNumber, ArrayOfVariable oVariables, List<VariableItem> oSequenceVariables)
        {
            // Finds the variable for the number, then lets GetReferVariable fill items with the
            // variables reached from it. Only top-level Sequence variables are kept, and Contains
            // keeps each one once in oSequenceVariables across every number the caller passes in.
            VariableItem oVariableItem = oVariables.GetVariable(oVariableNumber);

            List<VariableItem> items = new List<VariableItem>();
            ArrayOfVariable.GetReferVariable(0, oVariableItem, oVariables, items, -1, -1);

            foreach (VariableItem item in items)
            {
                // Child variables and non-sequence types are dropped, so each counter row stands
                // for a top-level sequence variable only.
                if ((item.Type == EnumVariableType.Sequence)
                    && (item.IsChild == false)
                    && (oSequenceVariables.Contains(item) == false))
                {
                    oSequenceVariables.Add(item);
                }
            }
        }

        /// <summary>
        /// 項目名配列を取得
        /// </summary>
        /// <param name="oVariableItem"></param>
        /// <param name="oVariables"></param>
        /// <returns></returns>
        private static String[] GetJudgeItemName(VariableItem oVariableItem, ArrayOfVariable oVariables)
        {
            // Returns null when the variable has no judge values. Otherwise there is one slot per
            // judge item, holding the name of the variable that item points at. A judge item whose
            // variable is not found leaves its slot null; for example, three items where the
            // second names a missing variable give {A, null, C}.
            String[] sItems = null;
            if (oVariableItem.HasJudgeValue == true)
            {
                int nIndex = 0;
                sItems = new string[oVariableItem.SequenceSettings.SequenceDetailSettings.JudgeValueSettings.JudgeItems.Count()];
                foreach (JudgeItem item in oVariableItem.SequenceSettings.SequenceDetailSettings.JudgeValueSettings.JudgeItems)
                {
                    VariableItem oJudgeVariableItem = oVariables.GetVariable(item.Variable);
                    if (oJudgeVariableItem != null)
                    {
                        sItems[nIndex] = oJudgeVariableItem.Name;
                    }

                    // The index advances even when the lookup fails, so each slot stays aligned
                    // with its position in JudgeItems.
                    nIndex++;
                }
            }

            return sItems;
        }

        #endregion
    }
}
