/*
 * Runs the per-record editing passes that derive variable values for a print command:
 * consumption-tax strings, cross-check character replacement, check digits, after-edit copies,
 * joined variables with their packing and alignment, AI symbol strings, conditional values and
 * RFID data. Each pass has a dispatcher that runs the Layout variables first and then the Global,
 * Head and Tail variables when that file object is loaded, stopping at the first failure. The
 * per-reference worker selects top-level variables of one type, skips those CanEdit rejects, and
 * reads and writes values through GetDataFromVariableRecord and SetDataToVariableRecord on the
 * shared oVariableData array. The cross-check pass sets IsChangedExecuted, which the join merge
 * pass later reads and clears, so the cross-check pass must run first. The string builder field is
 * shared scratch space and is cleared before and after use.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Component;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// 印刷コマンド作成プロシージャクラス
    /// </summary>
    public partial class CreatePrinterCommandProc
    {
        #region 印刷レイアウトの消費税データ取得
        /// <summary>
        /// 印刷レイアウトの消費税データ取得
        /// </summary>
        /// <param name="sTarget">対象文字列</param>
        /// <param name="oTaxEditSettings">消費税編集情報</param>
        /// <param name="sEditValue">消費税加工後文字列</param>
        /// <returns>処理結果</returns>
        private int GetTaxStringForMLComponent(string sTarget, TaxEditSettings oTaxEditSettings,
            out string sEditValue)
        {
            //変数宣言
            //対象税率[新税率考慮]
            decimal decTargetTaxRate;

            //初期化
            sEditValue = string.Empty;

            //対象税率 設定
            if (oTaxEditSettings.IsFixed)
            {
                // A fixed setting uses its own TaxRate directly and ignores TaxSelectionType.
                decTargetTaxRate = oTaxEditSettings.TaxRate;
            }
            else if (oTaxEditSettings.TaxSelectionType == EnumTaxSelectionType.User)
            {
                // User-selected rates are 1-based in the settings, so number 1 asks GetUserTax for
                // entry 0; if no rate is returned, the method gives -1 before any string is built.
                if (!m_oMLComponentPrintInfo.GetUserTax(
                    oTaxEditSettings.TaxSelectionNumber - 1, out decTargetTaxRate))
                {
                    // -1 means no tax rate could be resolved, which callers can tell apart from 1,
                    // a failure while formatting.
                    return -1;
                }
            }
            else if (oTaxEditSettings.TaxSelectionType
                == EnumTaxSelectionType.Variable)
            {
                // Variable selection takes the rate already stored in the settings, like the fixed
                // case.
                decTargetTaxRate =
                    oTaxEditSettings.TaxRate;
            }
            else
            {
                // Any other selection type indexes the common tax table by a 1-based number. With
                // 3 entries, numbers 1 to 3 pass; 0 or 4 return -1 before indexing, so the list
                // indexer cannot throw.
                if (oTaxEditSettings.TaxSelectionNumber < 1
                    || m_oMLComponentPrintInfo.CommonSettings.TaxInfos.Count
                    < oTaxEditSettings.TaxSelectionNumber)
                {
                    return -1;
                }
                else
                {
                    // An entry that is in range but disabled is rejected the same way as an
                    // out-of-range number.
                    if (!m_oMLComponentPrintInfo.CommonSettings.TaxInfos[
                        oTaxEditSettings.TaxSelectionNumber - 1].IsEnabled)
                    {
                        return -1;
                    }
                }

                // Number 2 reads TaxInfos[1]; the range and IsEnabled checks above guarantee that
                // this entry exists and is enabled.
                decTargetTaxRate = m_oMLComponentPrintInfo.CommonSettings.TaxInfos[
                    oTaxEditSettings.TaxSelectionNumber - 1].TaxRate;
            }

            //消費税文字列取得
            if (!m_oMLEdit.GetTaxString(sTarget, decTargetTaxRate, oTaxEditSettings.Type,
                oTaxEditSettings.RoundType, oTaxEditSettings.RoundPoint, out sEditValue))
            {
                // 1 means the rate was resolved but GetTaxString could not produce the string;
                // sEditValue then holds whatever that call returned.
                return 1;
            }

            // 0 is success, and sEditValue holds the formatted tax string.
            return 0;
        }
        #endregion
        #region CrossCheck編集
        /// <summary>
        /// CrossCheck編集
        /// </summary>
        /// <param name="oVariableData">各種ファイル変数データ（格納先）</param>
        /// <returns>処理結果</returns>
        private bool SetCrossCheckData(ref string[] oVariableData)
        {
            //レイアウト情報
            if (!SetCrossCheckData(EnumPrintVariableReference.Layout, ref oVariableData))
            {
                // Layout variables are always processed; a failure there stops the pass before the
                // optional files.
                return false;
            }

            //グローバルファイル情報
            if (m_oGlobalFile != null)
            {
                // Global, Head and Tail variables are processed only when their file object is
                // loaded, always in that order.
                if (!SetCrossCheckData(
                    EnumPrintVariableReference.Global, ref oVariableData))
                {
                    return false;
                }
            }

            //ヘッドファイル情報
            if (m_oHeadFile != null)
            {
                if (!SetCrossCheckData(
                    EnumPrintVariableReference.Head, ref oVariableData))
                {
                    return false;
                }
            }

            //テールファイル情報
            if (m_oTailFile != null)
            {
                if (!SetCrossCheckData(
                    EnumPrintVariableReference.Tail, ref oVariableData))
                {
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Worker for one reference. For each editable top-level Join variable with cross-check
        /// enabled, it compares the join value against a named compare variable; on a match it
        /// overwrites one position with ConvertChar and splits the result back into the child
        /// variables.
        /// </summary>
        private bool SetCrossCheckData(EnumPrintVariableReference eReference,
            ref string[] oVariableData)
        {
            var oVariableList = 
                GetVariables(eReference);

            // Child variables are excluded because only the join parent owns the cross-check
            // settings.
            foreach (VariableItem oItem in oVariableList.Where(
                delegate(VariableItem oItem) {
                    return oItem.Type == EnumVariableType.Join
                        && oItem.JoinSettings.CrossCheckSettings.IsEnabled
                        && !oItem.IsChild;
                }))
            {
                //編集可能判定
                if (m_oTargetVariableInfos.CanEdit(eReference, oItem.Number))
                {
                    //CrossCheck設定
                    List<VariableItem> oChildItems =
                        oVariableList.GetChildVariables(oItem.Number);
                    // A join with no children cannot be split back after conversion, so the whole
                    // pass fails with an error.
                    if (oChildItems == null || oChildItems.Count < 1)
                    {
                        //エラー[VL06050201]
                        ShowError("Err06050201", oItem.Name);
                        return false;
                    }

                    // Cross-check conversion is refused for joins that contain binary child data,
                    // because the split back uses plain position arithmetic.
                    var oChkItems =
                        oChildItems.Where(cItem => cItem.IsBinaryData);

                    if (oChkItems != null && oChkItems.Count() > 0)
                    {
                        //エラー[VL06050202]
                        ShowError("Err06050202", oItem.Name);
                        return false;
                    }

                    //データ変换フラグ
                    oItem.JoinSettings.CrossCheckSettings.IsChangedExecuted =
                        false;

                    //比較変数取得
                    VariableItem oCheckedVariable =
                        oVariableList.GetVariable(
                        oItem.JoinSettings.CrossCheckSettings.CompareVariable);
                    // The compare variable is looked up in the same reference's list; a missing
                    // one is a configuration error and aborts the pass.
                    if (oCheckedVariable == null)
                    {
                        //エラー[VL06050203]
                        ShowError("Err06050203", oItem.Name);
                        return false;
                    }

                    // Both values are read from the current record state, so earlier passes in the
                    // same record are already reflected.
                    string sData = GetDataFromVariableRecord(eReference, oItem,
                        oVariableList, oVariableData);

                    string sCompareData = GetDataFromVariableRecord(eReference, oCheckedVariable,
                        oVariableList, oVariableData);

                    try
                    {
                        // A false result from ExecuteCrossCheck leaves this variable unchanged and
                        // moves on to the next join variable.
                        if (!m_oMLCheck.ExecuteCrossCheck(sData, sCompareData))
                        {
                            continue;
                        }
                    }
                    catch
                    {
                        // An exception from the comparison is treated like a non-match, and the
                        // flag stays false.
                        continue;
                    }

                    //データ変換
                    m_oStringBuilder.Clear();

                    // The value is rebuilt around a 1-based ConvertPos, in the units of LeftB and
                    // MidB. With ConvertPos 3 and "ABCDE", positions 1–2 "AB" are kept,
                    // ConvertChar is inserted and the text resumes at position 4 "DE", so only
                    // position 3 is replaced.
                    m_oStringBuilder.Append(m_oMLEncoding.LeftB(sData,
                        oItem.JoinSettings.CrossCheckSettings.ConvertPos - 1));
                    m_oStringBuilder.Append(oItem.JoinSettings.CrossCheckSettings.ConvertChar);
                    m_oStringBuilder.Append(m_oMLEncoding.MidB(sData,
                        oItem.JoinSettings.CrossCheckSettings.ConvertPos + 1));

                    // Padding mode is used, so the rebuilt value is written back at the join
                    // variable's length.
                    SetDataToVariableRecord(m_oStringBuilder.ToString(),
                        EnumVariableEditDataModify.Padding, false, eReference,
                        oItem, oVariableList, ref oVariableData);

                    // The flag is set only after a successful write; the later merge pass
                    // reapplies the same replacement when it rebuilds this join.
                    m_oStringBuilder.Clear();
                    //データ変换フラグ
                    oItem.JoinSettings.CrossCheckSettings.IsChangedExecuted =
                        true;

                    //連結変数分割
                    if (!DevideJoinVariableData(eReference,
                        oItem, oVariableList, ref oVariableData))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Splits a join variable's current value into its children in child order. Each child
        /// takes Length consecutive positions, so children of length 3 and 5 receive positions 1–3
        /// and 4–8 of the join value.
        /// </summary>
        private bool DevideJoinVariableData(EnumPrintVariableReference eReference,
            VariableItem oJoinVariable,
            ArrayOfVariable oVariableList,
            ref string[] oVariableData)
        {
            string sJoinData = GetDataFromVariableRecord(eReference, oJoinVariable,
                oVariableList, oVariableData);
            //CrossCheck設定
            List<
                VariableItem> oChildItems =
                oVariableList.GetChildVariables(oJoinVariable.Number);
            if (oChildItems == null || oChildItems.Count < 1)
            {
                //エラー[VL06050201]
                ShowError("Err06050201", oJoinVariable.Name);
                return false;
            }

            // MidB positions are 1-based, so the first child starts at position 1.
            int iStartPos = 1;
            foreach (VariableItem oItem in oChildItems)
            {
                // If the join value is shorter than the children's total length, later children
                // get only what MidB returns for the remaining positions.
                string sData =
                    m_oMLEncoding.MidB(sJoinData, iStartPos, oItem.Length);

                // TrimAndPadding fits each slice to the child's own format before it is stored.
                SetDataToVariableRecord(sData,
                    EnumVariableEditDataModify.TrimAndPadding, false, eReference,
                    oItem, oVariableList, ref oVariableData);

                // The cursor advances by the declared child length rather than the stored slice
                // length, so the next child's position does not depend on trimming.
                iStartPos += oItem.Length;
            }
            return true;
        }
        #endregion
        #region CD編集
        /// <summary>
        /// CD編集
        /// </summary>
        /// <param name="oVariableData">各種ファイル変数データ（格納先）</param>
        /// <returns>処理結果</returns>
        private bool SetCDData(ref string[] oVariableData)
        {
            // Same dispatch order as the cross-check pass: Layout, then Global, Head and Tail only
            // when loaded, stopping at the first failure.
            if (!SetCDData(EnumPrintVariableReference.Layout, ref oVariableData))
            {
                return false;
            }
            if (m_oGlobalFile != null)
            {
                if (!SetCDData(EnumPrintVariableReference.Global, ref oVariableData))
                {
                    return false;
                }
            }
            if (m_oHeadFile != null)
            {
                if (!SetCDData(EnumPrintVariableReference.Head, ref oVariableData))
                {
                    return false;
                }
            }
            if (m_oTailFile != null)
            {
                if (!SetCDData(EnumPrintVariableReference.Tail, ref oVariableData))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Computes a check digit for each editable top-level Calculate variable of type CheckDigit
        /// by concatenating slices of fixed text and other variables' values, then writing the
        /// result and updating the variables that reference it.
        /// </summary>
        private bool SetCDData(EnumPrintVariableReference eReference,
            ref string[] oVariableData)
        {
            var oVariableList = GetVariables(eReference);

            foreach (VariableItem oItem in oVariableList.Where(
                delegate(VariableItem oItem) {
                return oItem.Type == EnumVariableType.Calculate
                    && oItem.CalculateSettings.CalculateType == EnumCalculateType.CheckDigit
                    && !oItem.IsChild;
            }))
            {
                //編集可能判定
                if (m_oTargetVariableInfos.CanEdit(eReference, oItem.Number))
                {
                    //チェックデジット取得
                    //CD作成対象データ作成
                    m_oStringBuilder.Clear();
                    // Items are appended in their configured order, so reordering the items
                    // changes the digit.
                    foreach (CheckDigitItemVariable oCheckDigit
                       in oItem.CalculateSettings.CheckDigitSettings.Items)
                    {
                        string sTarget = string.Empty;
                        // Fixed items contribute their literal text and Variable items the
                        // referenced variable's current value; any other item type leaves sTarget
                        // empty.
                        switch (oCheckDigit.ItemType)
                        {
                            case EnumCheckDigitItemType.Fixed:
                                sTarget = oCheckDigit.FixedData;
                                break;
                            case EnumCheckDigitItemType.Variable:
                                VariableItem oVariabe =
                                    oVariableList.GetVariable(oCheckDigit.Number);
                                // A referenced variable that does not exist aborts the whole pass,
                                // whatever the error settings say.
                                if (oVariabe == null)
                                {
                                    //エラー[VL06040401]
                                    ShowError("Err06040401", new string[] { oItem.Name });
                                    return false;
                                }
                                sTarget = GetDataFromVariableRecord(eReference, oVariabe, oVariableList,
                                    oVariableData);
                                break;
                        }
                        // The inclusive StartPos..EndPos range becomes a length. StartPos 2 and
                        // EndPos 5 take 4 positions starting at position 2.
                        m_oStringBuilder.Append(
                            m_oMLEncoding.MidB(
                            sTarget,
                            oCheckDigit.StartPos,
                            oCheckDigit.EndPos - oCheckDigit.StartPos + 1));
                    }

                    // sCDData is out-assigned by CalculateCheckDigit, so it can be used below even
                    // on failure.
                    string sCDData;
                    //CD作成
                    if (!m_oMLEdit.CalculateCheckDigit(
                        m_oStringBuilder.ToString(),
                        oItem.CalculateSettings.CheckDigitSettings,
                        out sCDData) || string.IsNullOrEmpty(sCDData))
                    {
                        // A failed or empty check digit stops printing only when the error
                        // settings say so; otherwise it produces a warning and continues.
                        if (m_oPrintOperationSettings.ErrorSettings.IsCheckDigit)
                        {
                            //エラー[VL06040402]
                            ShowError("Err06040402", new string[] { oItem.Name });
                            return false;
                        }

                        //エラー[VL06040402]
                        ShowError("Wrn06040402", new string[] { oItem.Name });
                        // In the warning case the variable is cleared rather than left with a
                        // partial result.
                        sCDData = string.Empty;
                    }
                    // TrimAndPadding fits the digit to the variable's own length and format.
                    SetDataToVariableRecord(sCDData,
                        EnumVariableEditDataModify.TrimAndPadding, false, eReference,
                        oItem, oVariableList, ref oVariableData);

                    //子変数編集
                    if (!SetReferencedChildData(eReference,
                        oItem, oVariableList, ref oVariableData))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        #endregion
        #region コピー変数（編集後）
        /// <summary>
        /// コピー変数（編集後）
        /// </summary>
        /// <param name="oVariableData">各種ファイル変数データ（格納先）</param>
        /// <returns>処理結果</returns>
        private bool SetCopyDataAfterEdit(ref string[] oVariableData)
        {
            // Same dispatch order as the other passes; Copy variables with After timing are
            // handled only here, after the other edits.
            if (!SetCopyDataAfterEdit(EnumPrintVariableReference.Layout, ref oVariableData))
            {
                return false;
            }
            if (m_oGlobalFile != null)
            {
                if (!SetCopyDataAfterEdit(EnumPrintVariableReference.Global, ref oVariableData))
                {
                    return false;
                }
            }
            if (m_oHeadFile != null)
            {
                if (!SetCopyDataAfterEdit(EnumPrintVariableReference.Head, ref oVariableData))
                {
                    return false;
                }
            }
            if (m_oTailFile != null)
            {
                if (!SetCopyDataAfterEdit(EnumPrintVariableReference.Tail, ref oVariableData))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// For each editable top-level Copy variable with After timing, it copies an inclusive
        /// position range of another variable's current value and then refreshes the variables that
        /// reference it.
        /// </summary>
        private bool SetCopyDataAfterEdit(EnumPrintVariableReference eReference,
            ref string[] oVariableData)
        {
            var oVariableList =
                GetVariables(eReference);

            foreach (VariableItem oItem in
                oVariableList.Where(
                delegate (VariableItem oItem) {
                    return oItem.Type == EnumVariableType.Copy
                        && oItem.CopySettings.Timing == EnumCopyTiming.After
                        && !oItem.IsChild;
                }))
            {
                //編集可能判定
                if (m_oTargetVariableInfos.CanEdit(eReference, oItem.Number))
                {
                    //対象コピー変数取得
                    VariableItem oCopyVariable =
                        oVariableList.GetVariable(oItem.CopySettings.CopyVariable);
                    // A missing source variable is a configuration error and aborts the pass.
                    if (oCopyVariable == null)
                    {
                        //エラー[VL06030201]
                        ShowError("Err06030201", new string[] { oItem.Name });
                        return false;
                    }
                    string sCopyData =
                        GetDataFromVariableRecord(eReference, oCopyVariable, oVariableList,
                        oVariableData);
                    // StartPos 3 and EndPos 6 copy 4 positions beginning at position 3 of the
                    // source value, in MidB units.
                    string sData = m_oMLEncoding.MidB(sCopyData,
                        oItem.CopySettings.StartPos,
                        oItem.CopySettings.EndPos - oItem.CopySettings.StartPos + 1);

                    //編集データ設定
                    SetDataToVariableRecord(sData,
                        EnumVariableEditDataModify.TrimAndPadding, false, eReference,
                        oItem,
                        oVariableList, ref oVariableData);

                    //子変数編集
                    if (!SetReferencedChildData(eReference, oItem, oVariableList,
                        ref oVariableData))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        #endregion
        #region 連結変数データ編集
        /// <summary>
        /// 連結変数データ編集
        /// </summary>
        /// <param name="oVariableData">各種ファイル変数データ（格納先）</param>
        /// <returns>処理結果</returns>
        private bool MargeJoinItemData(ref string[] oVariableData)
        {
            // Same dispatch order as the other passes; this pass rebuilds every top-level Join
            // variable from its children.
            if (!MargeJoinItemData(EnumPrintVariableReference.Layout, ref oVariableData))
            {
                return false;
            }
            if (m_oGlobalFile != null)
            {
                if (!MargeJoinItemData(EnumPrintVariableReference.Global, ref oVariableData))
                {
                    return false;
                }
            }
            if (m_oHeadFile != null)
            {
                if (!MargeJoinItemData(EnumPrintVariableReference.Head, ref oVariableData))
                {
                    return false;
                }
            }
            if (m_oTailFile != null)
            {
                if (!MargeJoinItemData(EnumPrintVariableReference.Tail, ref oVariableData))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Rebuilds each top-level Join variable by normalizing every child and concatenating the
        /// children's stored values. Binary children are wrapped in marker characters, a pending
        /// cross-check replacement is reapplied, and the result is written with or without padding
        /// depending on binary content and the end-space setting.
        /// </summary>
        private bool MargeJoinItemData(EnumPrintVariableReference eReference,
            ref string[] oVariableData)
        {
            var oVariableList =
                GetVariables(eReference);

            // All top-level joins are selected here, not only those with cross-check or packing
            // enabled.
            foreach (VariableItem oItem in oVariableList.Where(
                delegate (VariableItem oItem) {
                    return oItem.Type == EnumVariableType.Join
                              && !oItem.IsChild;
                }))
            {
                //編集可能判定
                if (m_oTargetVariableInfos.CanEdit(eReference, oItem.Number)
                    || IsReferRFIDSubItem(oVariableList, oItem.Number))
                {
                    // Set when any child is binary; this forces the unpadded write at the end.
                    bool blIsBinaryData = false;
                    // Extra length contributed only by binary children; it is stored in AddLength
                    // for the unpadded write.
                    int iJoinVariableLength = 0;

                    //データ編集
                    m_oStringBuilder.Clear();
                    // Children are read in list order, and that order is the order of the
                    // concatenated result.
                    foreach (VariableItem oChildItem in
                        oVariableList.GetChildVariables(oItem.Number))
                    {
                        string sData;
                        //子にリンクしていない子編集データ判定
                        if (oChildItem.OriginalVariableNumber == null)
                        {
                            // A child with no link reads its own stored value.
                            sData =
                                GetDataFromVariableRecord(eReference, oChildItem, oVariableList,
                                oVariableData);
                        }
                        else
                        {
                            //子にリンクしている子編集データ判定
                            //リンク先取得
                            VariableItem oOriginalItem =
                                oVariableList.GetVariable(oChildItem.OriginalVariableNumber);
                            // A linked child reads from the variable it points to; a broken link
                            // aborts the pass.
                            if (oOriginalItem == null)
                            {
                                //エラー[VL06050601]
                                ShowError("Err06050601", new string[] { oItem.Name });
                                return false;
                            }
                            sData =
                                GetDataFromVariableRecord(eReference, oOriginalItem, oVariableList,
                                oVariableData);
                        }

                        //編集データ設定 
                        SetDataToVariableRecord(sData,
                            EnumVariableEditDataModify.TrimAndPadding, oChildItem.IsBinaryData,
                            eReference, oChildItem,
                            oVariableList, ref oVariableData);

                        // Character code 4 is written before a binary child's data and counts as
                        // one position.
                        if (oChildItem.IsBinaryData)
                        {
                            blIsBinaryData = true;
                            m_oStringBuilder.Append((char)(4));
                            iJoinVariableLength++;
                        }

                        // The child's value is read back after the write, so the normalized form
                        // is what gets joined, not the raw source.
                        sData = GetDataFromVariableRecord(eReference, oChildItem, oVariableList,
                            oVariableData);

                        //末尾スペース削除
                        if (sData != null)
                            if (oItem.JoinSettings.IsRemoveEndSpace)
                            {
                                sData = sData.TrimEnd(' ');
                            }
                        // A null read joins as nothing instead of failing on Append.
                        if (sData == null)
                        {
                            sData = string.Empty;
                        }

                        m_oStringBuilder.Append(sData);

                        // Character code 5 closes a binary child's data.
                        if (oChildItem.IsBinaryData)
                        {
                            m_oStringBuilder.Append((char)(5));
                            // The data counts half its character length plus one for the closing
                            // marker. Together with the opening marker, a binary child "A1B2" adds
                            // 1 + 2 + 1 = 4 to the extra length.
                            iJoinVariableLength += new StringBuilder(sData).ToString().Length / 2;
                            iJoinVariableLength++;
                        }
                    }
                    //CrossCheck
                    if (oItem.JoinSettings.CrossCheckSettings.IsEnabled
                        && oItem.JoinSettings.CrossCheckSettings.IsChangedExecuted)
                    {
                        // The cross-check replacement is reapplied only when SetCrossCheckData
                        // converted this join for the current record.
                        string sOldData = m_oStringBuilder.ToString();
                        m_oStringBuilder.Clear();

                        // Same rebuild as in SetCrossCheckData: LeftB up to ConvertPos - 1, then
                        // ConvertChar, then MidB from ConvertPos + 1.
                        m_oStringBuilder.Append(m_oMLEncoding.LeftB(sOldData,
                            oItem.JoinSettings.CrossCheckSettings.ConvertPos - 1));
                        m_oStringBuilder.Append(oItem.JoinSettings.CrossCheckSettings.ConvertChar);
                        m_oStringBuilder.Append(m_oMLEncoding.MidB(sOldData,
                            oItem.JoinSettings.CrossCheckSettings.ConvertPos + 1));

                        // The flag is consumed here so it cannot carry over into another record's
                        // merge.
                        oItem.JoinSettings.CrossCheckSettings.IsChangedExecuted = false;
                    }
                    //連結変数編集
                    if (!blIsBinaryData && !oItem.JoinSettings.IsRemoveEndSpace)
                    {
                        // Plain joins that keep their end spaces are fitted to the join variable's
                        // declared length.
                        SetDataToVariableRecord(m_oStringBuilder.ToString(),
                            EnumVariableEditDataModify.TrimAndPadding, false, eReference, oItem,
                            oVariableList, ref oVariableData);
                    }
                    else
                    {
                       
                        // Joins with binary data or removed end spaces are stored unmodified, so
                        // their length can differ from the declared one; AddLength records the
                        // binary extra first.
                        oItem.AddLength = iJoinVariableLength;
                        SetDataToVariableRecord(m_oStringBuilder.ToString(),
                            EnumVariableEditDataModify.NotModify, false, eReference, oItem,
                            oVariableList, ref oVariableData);
                    }
                    // The shared builder is cleared so the next join starts empty.
                    m_oStringBuilder.Clear();
                }
            }
            return true;
        }
        #endregion
        #region 連結変数データ左詰め処理
        /// <summary>
        /// 連結変数データ左詰め処理
        /// </summary>
        /// <param name="oVariableData">各種ファイル変数データ（格納先）</param>
        /// <returns>処理結果</returns>
        private bool PackJoinItemData(ref string[] oVariableData)
        {
            // Same dispatch order as the other passes; it runs for joins with character removal
            // enabled.
            if (!PackJoinItemData(EnumPrintVariableReference.Layout, ref oVariableData))
            {
                return false;
            }
            if (m_oGlobalFile != null)
            {
                if (!PackJoinItemData(EnumPrintVariableReference.Global, ref oVariableData))
                {
                    return false;
                }
            }
            if (m_oHeadFile != null)
            {
                if (!PackJoinItemData(EnumPrintVariableReference.Head, ref oVariableData))
                {
                    return false;
                }
            }
            if (m_oTailFile != null)
            {
                if (!PackJoinItemData(EnumPrintVariableReference.Tail, ref oVariableData))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// For each editable top-level Join with RemoveCharacterSettings enabled, it removes the
        /// configured character with PackString and stores the result unmodified.
        /// </summary>
        private bool PackJoinItemData(EnumPrintVariableReference eReference,
            ref string[] oVariableData)
        {
            var oVariableList =
                GetVariables(eReference);
            foreach (VariableItem oItem in oVariableList.Where(
                delegate (
                VariableItem oItem) {
                    return oItem.Type == EnumVariableType.Join
                              && oItem.JoinSettings.RemoveCharacterSettings.IsEnabled
                              && !oItem.IsChild;
                }))
            {
                //編集可能判定
                if (m_oTargetVariableInfos.CanEdit(eReference, oItem.Number))
                {
                    string sJoinData = GetDataFromVariableRecord(eReference, oItem,
                        oVariableList, oVariableData);
                    string sValue;
                    // Left shifting is requested only when alignment is disabled; when alignment
                    // is enabled, positioning is left to the alignment pass.
                    bool blIsLeftShift = false;
                    if (!oItem.JoinSettings.AlignmentJoinSettings.IsEnabled)
                    {
                        blIsLeftShift = true;
                    }

                    //パック文字列取得
                    if (!m_oMLEdit.PackString(sJoinData,
                        oItem.JoinSettings.RemoveCharacterSettings.RemoveChar, blIsLeftShift,
                        out sValue))
                    {
                        //エラー[VL06050301]
                        ShowError("Err06050301", oItem.Name);
                        // A PackString failure aborts the pass with an error for this join.
                        return false;
                    }

                    //編集データ設定
                    SetDataToVariableRecord(sValue,
                        EnumVariableEditDataModify.NotModify, false, eReference,
                        oItem, oVariableList, ref oVariableData);
                }
            }

            return true;
        }
        #endregion
        #region 連結変数データ整列配置処理
        /// <summary>
        /// 連結変数データ整列配置処理
        /// </summary>
        /// <param name="oVariableData">各種ファイル変数データ（格納先）</param>
        /// <returns>処理結果</returns>
        private bool JustifyJoinItemData(ref string[] oVariableData)
        {
            // Same dispatch order as the other passes; it runs for joins with alignment enabled.
            if (!JustifyJoinItemData(EnumPrintVariableReference.Layout, ref oVariableData))
            {
                return false;
            }
            if (m_oGlobalFile != null)
            {
                if (!JustifyJoinItemData(EnumPrintVariableReference.Global, ref oVariableData))
                {
                    return false;
                }
            }
            if (m_oHeadFile != null)
            {
                if (!JustifyJoinItemData(EnumPrintVariableReference.Head, ref oVariableData))
                {
                    return false;
                }
            }
            if (m_oTailFile != null)
            {
                if (!JustifyJoinItemData(EnumPrintVariableReference.Tail, ref oVariableData))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// For each editable top-level Join with alignment enabled, it optionally removes
        /// half-width and then full-width spaces, then aligns the text left, center or right, or
        /// trims it, and writes the result.
        /// </summary>
        private bool JustifyJoinItemData(EnumPrintVariableReference eReference,
            ref string[] oVariableData)
        {
            var oVariableList =
                GetVariables(eReference);
            foreach (VariableItem oItem in oVariableList.Where(
                delegate (VariableItem oItem) {
                    return oItem.Type == EnumVariableType.Join
                              && oItem.JoinSettings.AlignmentJoinSettings.IsEnabled
                              && !oItem.IsChild;
                }))
            {
                //編集可能判定
                if (m_oTargetVariableInfos.CanEdit(eReference, oItem.Number))
                {
                    string sJoinData = GetDataFromVariableRecord(eReference, oItem,
                        oVariableList, oVariableData);
                    string sWorkData;
                    //スペースパック判定
                    if (!oItem.JoinSettings.AlignmentJoinSettings.IsSpacePack)
                    {
                        // Without space packing, the stored join value is aligned as it is.
                        sWorkData = sJoinData;
                    }
                    else
                    {
                        //半角スペースパック
                        if (!m_oMLEdit.PackString(sJoinData,
                             " ", false, out sWorkData))
                        {
                            //エラー[VL06050401]
                            ShowError("Err06050401", oItem.Name);
                            return false;
                        }
                        //全角スペースパック
                        if (!m_oMLEdit.PackString(sWorkData,
                            "　", false, out sWorkData))
                        {
                            //エラー[VL06050401]
                            ShowError("Err06050401", oItem.Name);
                            return false;
                        }
                    }


                    // Padding to the declared length is the default; only Cut changes it.
                    CreatePrinterCommandProc.EnumVariableEditDataModify eModify =
                        CreatePrinterCommandProc.EnumVariableEditDataModify.TrimAndPadding;

                    //パック文字列整列配置
                    string sValue;
                    // Each Justify call returns its result through sValue and a false return
                    // aborts the pass; alignment values not listed keep the text as it is.
                    switch (oItem.JoinSettings.AlignmentJoinSettings.Alignment)
                    {
                        //左
                        case EnumJoinAlignment.Left:
                            if (!m_oMLEdit.JustifyStringLeft(sWorkData, out sValue))
                            {
                                //エラー[VL06050501]
                                ShowError("Err06050501", oItem.Name);
                                return false;
                            }
                            break;
                        //中央
                        case EnumJoinAlignment.Center:
                            if (!m_oMLEdit.JustifyStringCenter(sWorkData, out sValue))
                            {
                                //エラー[VL06050501]
                                ShowError("Err06050501", oItem.Name);
                                return false;
                            }
                            break;
                        //右
                        case EnumJoinAlignment.Right:
                            if (!m_oMLEdit.JustifyStringRight(sWorkData, out sValue))
                            {
                                //エラー[VL06050501]
                                ShowError("Err06050501", oItem.Name);
                                return false;
                            }
                            break;
                        //削除
                        case EnumJoinAlignment.Cut:
                            // Cut stores the trimmed text unpadded, so the variable can end up
                            // shorter than its declared length.
                            eModify = EnumVariableEditDataModify.NotModify;
                            // Only half-width spaces are trimmed here; full-width spaces at either
                            // end remain unless space packing removed them.
                            sValue = sWorkData.TrimStart(' ');
                            sValue = sValue.TrimEnd(' ');
                            break;
                        //左（デフォルト）
                        default:
                            // Unlisted alignment values pass the work data through and still use
                            // TrimAndPadding.
                            sValue = sWorkData;
                            break;
                    }

                    //編集データ設定 
                    SetDataToVariableRecord(sValue,
                        eModify, false, eReference,
                        oItem, oVariableList, ref oVariableData);


                }
            }

            return true;
        }
        #endregion
        #region 記号変数データ編集
        /// <summary>
        /// 記号変数データ編集
        /// </summary>
        /// <param name="oVariableData">各種ファイル変数データ（格納先）</param>
        /// <returns>処理結果</returns>
        private bool MargeSymbolData(ref string[] oVariableData)
        {
            // Only Layout and Global variables are processed; Head and Tail are not part of this
            // pass.
            if (!MargeSymbolData(EnumPrintVariableReference.Layout, ref oVariableData))
            {
                return false;
            }
            if (m_oGlobalFile != null)
            {
                if (!MargeSymbolData(EnumPrintVariableReference.Global, ref oVariableData))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds the value of each editable top-level Symbol variable of AI type from its
        /// children. An AI child starts a new segment, the non-AI children after it supply that
        /// segment's value, and pairs with a non-empty value are passed to AIEdit.MakeString.
        /// </summary>
        private bool MargeSymbolData(EnumPrintVariableReference eReference,
            ref string[] oVariableData)
        {
            var oVariableList = GetVariables(eReference);
            // Child values are read straight from oVariableData at this reference's start offset
            // plus the variable's index in the list, not through GetDataFromVariableRecord.
            int iStartPos = GetVariableDataStartIndex(eReference);

            //有効な AI / 値  一時保存
            StringCollection oListAi = new StringCollection();
            // These lists are reused for each symbol variable and cleared before each one.
            StringCollection oListValue = new StringCollection();

            foreach (VariableItem oItem in
                oVariableList.Where(
                delegate (VariableItem oItem) {
                    return oItem.Type == EnumVariableType.Symbol
                              && oItem.SymbolSettings.SymbolType == EnumSymbolType.AI
                              && !oItem.IsChild;
                }))
            {
                //編集可能判定
                if (m_oTargetVariableInfos.CanEdit(eReference, oItem.Number))
                {
                    // An empty sAi means no AI has been seen yet, so any values before the first
                    // AI child are dropped when the next AI arrives.
                    string sAi = string.Empty;
                    m_oStringBuilder.Clear();
                    oListAi.Clear();
                    oListValue.Clear();

                    // Children must be ordered as an AI followed by its value children, because
                    // segments are split purely by position in this list.
                    foreach (VariableItem oChildItem in oVariableList.GetChildVariables(oItem.Number))
                    {
                        // A new AI closes the previous segment. With children AI "01", value
                        // "123", AI "10", value "   ", the first pair is kept when "10" arrives,
                        // and the second is dropped at the end because its value is blank.
                        if (oChildItem.Type == EnumVariableType.AI)
                        {
                            if (!string.IsNullOrEmpty(sAi))
                            {
                                string sOwkAi;
                                string sOwkValue;
                                // The raw sAi and the untrimmed builder text are stored;
                                // IsValidAiData is used here only as a yes-or-no check.
                                if (IsValidAiData(sAi, m_oStringBuilder.ToString(), out sOwkAi, out sOwkValue))
                                {
                                    oListAi.Add(sAi);
                                    oListValue.Add(m_oStringBuilder.ToString());
                                }
                                m_oStringBuilder.Clear();

                            }
                            // The AI number for the next segment; the values after it collect in
                            // the shared builder.
                            sAi = oChildItem.AISettingInfo.AINumber;
                        }
                        else
                        {
                            int iVariableIndex;
                            // A fixed-string child holds its own value, so its own index is used;
                            // any other child is read through its original variable.
                            if (oChildItem.Type == EnumVariableType.Fix && oChildItem.FixSettings.IsFixString)
                            {
                                iVariableIndex =
                                    oVariableList.IndexOf(oChildItem);
                            }
                            else
                            {
                                // A null or unknown original number must give a negative index to
                                // hit the error below.
                                iVariableIndex =
                                    oVariableList.GetIndex(oChildItem.OriginalVariableNumber);
                            }

                            // An unresolved child aborts the pass instead of building a symbol
                            // with a missing value.
                            if (iVariableIndex < 0)
                            {
                                //エラー[VL06070101]
                                ShowError("Err06070101", oItem.Name);
                                return false;
                            }
                            // Values are appended raw, so padding stays in the segment; only the
                            // validity check looks at the trimmed form.
                            m_oStringBuilder.Append(
                                oVariableData[iStartPos + iVariableIndex]);
                        }
                    }

                    //無効なAI判定(編集エリア有効データ0文字)
                    string sOwkAi2;
                    string sOwkValue2;
                    // The last segment has no following AI, so it is checked here after the loop.
                    if (!string.IsNullOrEmpty(sAi)
                        && IsValidAiData(sAi, m_oStringBuilder.ToString(), out sOwkAi2, out sOwkValue2))
                    {
                        oListAi.Add(sAi);
                        oListValue.Add(m_oStringBuilder.ToString());
                    }

                    //編集済みＧ変数データ取得
                    string sGVariableData;
                    // The accepted AI and value lists stay parallel, with the same index in each,
                    // when handed to MakeString.
                    AIEdit.MakeString(oListAi, oListValue, out sGVariableData);

                    //編集データ設定
                    SetDataToVariableRecord(sGVariableData,
                        EnumVariableEditDataModify.Padding, false, eReference,
                        oItem, oVariableList, ref oVariableData);
                }
            }

            return true;
        }
        /// <summary>
        /// AIの存在を判定する
        /// </summary>
        /// <param name="sAi">AI（関数用）</param>
        /// <param name="sData">AIデータ</param>
        /// <param name="sValidAi">有効 AI（出力用）</param>
        /// <param name="sValidData">有効 AIデータ（出力用）</param>
        /// <returns>処理結果</returns>
        private bool IsValidAiData(string sAi, string sData,
            out string sValidAi, out string sValidData)
        {
            // Outputs are empty on every false return.
            sValidAi = string.Empty;
            sValidData = string.Empty;

            string sAiWork;

            //前置文字削除
            sAiWork = LibString.SpanIncluding(sAi, "0123456789");

            //数字以外
            if (!m_oMLEncoding.IsDigit(sAiWork, false))
            {
                // The AI is rejected if what SpanIncluding leaves for the digit set does not pass
                // IsDigit.
                return false;
            }

            string sWork;
            sWork = sData;

            //後置スペース削除
            if (string.IsNullOrEmpty(sWork))
            {
                // Null or empty data means no value for this AI.
                return false;
            }
            // TrimEnd with no arguments removes all trailing whitespace, so data made only of
            // spaces becomes empty and is rejected next.
            sWork = sWork.TrimEnd();

            if (string.IsNullOrEmpty(sWork))
            {
                return false;
            }

            // On success the caller gets the digit part of the AI and the data without trailing
            // whitespace.
            sValidAi = sAiWork;
            sValidData = sWork;
            return true;
        }
        #endregion
        #region 条件分岐変数データ編集
        /// <summary>
        /// 条件分岐変数データ編集
        /// </summary>
        /// <param name="oVariableData">各種ファイル変数データ（格納先）</param>
        /// <returns>処理結果</returns>
        private bool SetConditionData(ref string[] oVariableData)
        {
            // Same dispatch order as the other passes; it runs for Condition variables.
            if (!SetConditionData(EnumPrintVariableReference.Layout, ref oVariableData))
            {
                return false;
            }
            if (m_oGlobalFile != null)
            {
                if (!SetConditionData(EnumPrintVariableReference.Global, ref oVariableData))
                {
                    return false;
                }
            }
            if (m_oHeadFile != null)
            {
                if (!SetConditionData(EnumPrintVariableReference.Head, ref oVariableData))
                {
                    return false;
                }
            }
            if (m_oTailFile != null)
            {
                if (!SetConditionData(EnumPrintVariableReference.Tail, ref oVariableData))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// For each editable top-level Condition variable, it snapshots every variable's current
        /// value in this reference, evaluates the condition expression with MLConditionVariable,
        /// stores the result unmodified, and then checks that the variables named for the true and
        /// false values exist.
        /// </summary>
        private bool SetConditionData(EnumPrintVariableReference eReference,
            ref string[] oVariableData)
        {
            var oVariableList =
                GetVariables(eReference);
            foreach (VariableItem oItem in oVariableList.Where(
                delegate (VariableItem oItem) {
                    return oItem.Type == EnumVariableType.Condition
                              && !oItem.IsChild;
                }))
            {
                //編集可能判定
                if (m_oTargetVariableInfos.CanEdit(eReference, oItem.Number))
                {
                    // A new snapshot is built for each condition variable, so values written by
                    // earlier conditions in the same loop are included.
                    ArrayOfVariableValueItem oArrayOfVariableValue = new ArrayOfVariableValueItem();
                    // Every variable of the reference is added, not only children, and each
                    // carries its current stored value.
                    foreach (VariableItem oChildVariabe in oVariableList)
                    {
                        oArrayOfVariableValue.Add(new VariableValueItem()
                        {
                            Number = oChildVariabe.Number,
                            InputLength = oChildVariabe.Length,
                            Reference = (eReference == EnumPrintVariableReference.Global
                                         ? EnumVariableReference.Global : EnumVariableReference.Local),
                            Value = GetDataFromVariableRecord(eReference, oChildVariabe,
                                oVariableList, oVariableData),
                        });
                    }

                    //分岐条件変数取得
                    string sEditValue;
                    string sMsg;
                    // The encoding's WebName is passed in so the evaluator can use the same
                    // encoding as the rest of the editing.
                    MLConditionVariable oCondition =
                        new MLConditionVariable(
                            oItem.ConditionSettings.Condition.CompareType,
                            oItem.ConditionSettings.Condition.Expression,
                            oVariableList.ToList(),
                            m_oMLEncoding.Encoding.WebName);


                    // sMsg is received but not shown; the error text comes from the codes below.
                    if (!oCondition.Run(
                        oArrayOfVariableValue, out sEditValue, out sMsg))
                    {
                        // A failed evaluation stops printing only when the error settings say so;
                        // otherwise it produces a warning and the result is cleared.
                        if (m_oPrintOperationSettings.ErrorSettings.IsConditonJudgment)
                        {
                            //エラー[VL06060101]
                            ShowError("Err06060101", new string[] { oItem.Name });
                            return false;
                        }

                        //エラー[VL06060101]
                        ShowError("Wrn06060101", new string[] { oItem.Name });
                        // The warning path stores an empty value rather than a partial result.
                        sEditValue = string.Empty;
                    }

                    //編集データ設定
                    SetDataToVariableRecord(sEditValue,
                        EnumVariableEditDataModify.NotModify, false, eReference,
                        oItem, oVariableList, ref oVariableData);

                    //パターンデータ変数存在チェック
                    if (oItem.ConditionSettings.IsValue)
                    {
                        // This existence check runs after the value has been written, so a missing
                        // true or false variable fails the pass but the written value stays in the
                        // record.
                        if (oItem.ConditionSettings.ValueTypeOfTrue
                            == EnumConditionValueType.Variable)
                        {
                            if (oVariableList.GetVariable(
                                oItem.ConditionSettings.VariableOfTrue) == null)
                            {
                                //エラー[VL06060202]
                                ShowError("Err06060202", new string[] { oItem.Name });
                                return false;
                            }
                        }
                        if (oItem.ConditionSettings.ValueTypeOfFalse
                            == EnumConditionValueType.Variable)
                        {
                            if (oVariableList.GetVariable(
                                oItem.ConditionSettings.VariableOfFalse) == null)
                            {
                                //エラー[VL06060202]
                                ShowError("Err06060202", new string[] { oItem.Name });
                                return false;
                            }
                        }
                    }

                }
            }

            return true;
        }
        #endregion
        #region RFIDデータ編集
        /// <summary>
        /// RFIDデータ編集
        /// </summary>
        /// <param name="bMLDesign">MLデザイン判定</param>
        /// <param name="oVariableData">各種ファイル変数データ（格納先）</param>
        /// <returns>処理結果</returns>
        private bool SetRFIDData(bool bMLDesign, ref string[] oVariableData)
        {
            // RFID data is processed for Layout and, when loaded, Global only, and bMLDesign is
            // passed to each call unchanged.
            if (!SetRFIDData(EnumPrintVariableReference.Layout, bMLDesign, ref oVariableData))
            {
                return false;
            }
            
            // A Global failure returns false even though the Layout edits have already been
            // written into oVariableData.
            if (m_oGlobalFile != null)
            {
                if (!SetRFIDData(EnumPrintVariableReference.Global, bMLDesign, ref oVariableData))
                {
                    return false;
                }
            }

            return true;
        }
        #endregion

    }
}
