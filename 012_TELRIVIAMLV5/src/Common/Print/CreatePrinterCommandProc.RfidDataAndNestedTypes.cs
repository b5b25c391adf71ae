/*
 * Turns each RFID-type variable of the global or local variable set into one encoded string and
 * stores it back into the flat variable-data array, and declares the nested helper types of
 * CreatePrinterCommandProc. SetRFIDData first derives two flags from the layout and global file
 * formats and versions. For each RFID variable it then collects application-identifier numbers and
 * their data through UpdateRfidAIData, which shares the m_oStringBuilder buffer with it. It builds
 * the string with AIEdit.MakeRFIDString and attaches a filter part. IsRfidIndexError guards every
 * lookup of a linked variable, and any failure stops the whole pass with false.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Specialized;

using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;

using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.InputSetting;

namespace TELRIVIA.MLV5.Common.Print
{
    public partial class CreatePrinterCommandProc
    {
        #region 対象
        #region 固定データを含めた、コマンドの作成
        /// <summary>
        /// RFIDのデータを設定します
        /// </summary>
        private bool SetRFIDData(EnumPrintVariableReference eReference, bool bMLDesign, ref string[] oVariableData)
        {
            // The same list is used both to find RFID items and to locate the variables they link
            // to, so every value is read from oVariableData at nVariableDataIndex plus the index
            // found in this list.
            ArrayOfVariable oArrayOfVariable = GetVariables(eReference);
            // Offset of this reference's block inside oVariableData; for example, offset 40 with
            // list index 3 reads element 43.
            int nVariableDataIndex = GetVariableDataStartIndex(eReference);
            int nIndex;
            // Set only for the global reference, when the layout is MLV6 below output version 3
            // while the global file is MLV6 at version 3 or later; it selects the older filter
            // branch further down.
            bool bIsFilterFixedError = false;
            // When true, a GTIN whose variable length is 11, 12 or 13 is padded to 14 characters
            // before use.
            bool bIsUnlimitedDigit = false;

            //--2023/06/20 modify START
            int nOutPutFileVersion = 1;
            // Both format values keep their defaults (version 1, not MLV6) when no layout file or
            // settings object is loaded, which keeps the filter flag false; for the global
            // reference the digit flag then depends only on the global file.
            bool bIsFileFormatMLV6 = false;
            //--2023/06/20 modify END

            #region 出力時のファイルフォーマットを判定
            if (eReference == EnumPrintVariableReference.Global)
            {
                // In design mode the format comes from the settings chosen for output; otherwise
                // it comes from the version and creator product recorded in the loaded layout
                // file.
                if (bMLDesign)
                {
                    if (m_oLayoutFile != null && m_oLayoutFile.FileInfoSettings != null)
                    {

                        //--2023/06/20 modify START
                        nOutPutFileVersion = (int)m_oLayoutFile.FileInfoSettings.OutputFileVersion;
                        bIsFileFormatMLV6 = m_oLayoutFile.FileInfoSettings.FileFormat == EnumMLFileFormat.MLV6;
                        //--2023/06/20 modify END
                    }
                }
                else
                {
                    if (m_oLayoutFile != null)
                    {
                        //--2023/06/20 modify START
                        nOutPutFileVersion = m_oLayoutFile.MLFileVersion;
                        // The creator product name is compared with the enum name ignoring case,
                        // so "mlv6" counts the same as "MLV6".
                        bIsFileFormatMLV6 = string.Equals(m_oLayoutFile.CreatorProductName, EnumMLFileFormat.MLV6.ToString(), StringComparison.InvariantCultureIgnoreCase);
                        //--2023/06/20 modify END
                    }
                }

                //--2023/06/20 modify START
                if (bIsFileFormatMLV6 && nOutPutFileVersion < 3)
                {
                    // The mismatch case needs an older-version layout paired with a global file of
                    // version 3 or later that was created by the same product.
                    if (m_oGlobalFile != null && m_oGlobalFile.MLFileVersion >= 3)
                    {
                        if (string.Equals(m_oGlobalFile.CreatorProductName, EnumMLFileFormat.MLV6.ToString(), StringComparison.InvariantCultureIgnoreCase))
                        {
                            bIsFilterFixedError = true;
                        }
                    }
                }
                //--2023/06/20 modify END

                if (m_oGlobalFile != null && m_oGlobalFile.MLFileVersion >= 5)
                {
                    // For the global reference the digit rule follows the global file, not the
                    // layout: MLV6 at version 5 or later turns it on.
                    if (string.Equals(m_oGlobalFile.CreatorProductName, EnumMLFileFormat.MLV6.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        bIsUnlimitedDigit = true;
                    }
                }
            }
            else
            {
                // For a local reference the layout detection is repeated, but the digit rule is
                // taken from the layout itself and the filter flag is never set.
                if (bMLDesign)
                {
                    if (m_oLayoutFile != null && m_oLayoutFile.FileInfoSettings != null)
                    {
                        //--2023/06/20 modify START
                        nOutPutFileVersion = (int)m_oLayoutFile.FileInfoSettings.OutputFileVersion;
                        bIsFileFormatMLV6 = m_oLayoutFile.FileInfoSettings.FileFormat == EnumMLFileFormat.MLV6;
                        //--2023/06/20 modify END
                    }
                }
                else
                {
                    if (m_oLayoutFile != null)
                    {
                        //--2023/06/20 modify START
                        nOutPutFileVersion = m_oLayoutFile.MLFileVersion;
                        bIsFileFormatMLV6 = string.Equals(m_oLayoutFile.CreatorProductName, EnumMLFileFormat.MLV6.ToString(), StringComparison.InvariantCultureIgnoreCase);
                        //--2023/06/20 modify END
                    }
                }
                  
                //--2023/06/20 modify START
                if (bIsFileFormatMLV6 && nOutPutFileVersion >= 5)
                {
                    // Local variables get the 14-character GTIN padding when the layout is MLV6 at
                    // output version 5 or later.
                    bIsUnlimitedDigit = true;
                }
                //--2023/06/20 modify END
            }
            #endregion

            // Parallel lists: entry i of oAIArray is an application-identifier number and entry i
            // of oAIDataArray is the data collected for it. Both are reused and cleared for each
            // RFID variable.
            StringCollection oAIArray = new StringCollection();
            StringCollection oAIDataArray = new StringCollection();
            string strAINumber;
            string strData;
            string strFilterData;
            string strTemplate = string.Empty;

            foreach (VariableItem oVariableItem in oArrayOfVariable.Where((oItem) => { return oItem.Type == EnumVariableType.RFID; }))
            {
                strAINumber = string.Empty;
                // Clearing the AI number and the shared builder here means the first
                // UpdateRfidAIData call in every case below adds nothing, because it sees an empty
                // AI number.
                m_oStringBuilder.Clear();
                oAIArray.Clear();
                oAIDataArray.Clear();

                // Each configuration appends the linked value to m_oStringBuilder and leaves its
                // last AI number in strAINumber, and that final pair is added after the switch. A
                // configuration not listed leaves both empty, so empty lists reach MakeRFIDString.
                switch (oVariableItem.RfidSettings.RFIDConfiguration)
                {
                    case EnumRFIDConfiguration.SGTIN:                               // SGTIN
                        //前の用途をAIとデータに分割して格納
                        UpdateRfidAIData(strAINumber, ref oAIArray, ref oAIDataArray);
                        // GTIN
                        strAINumber = oVariableItem.RfidSettings.SGTINSettings.AISettingInfoGTIN.AINumber;
                        // A negative index from GetIndex makes IsRfidIndexError report the error,
                        // and the method then stops with false.
                        nIndex = oArrayOfVariable.GetIndex(oVariableItem.RfidSettings.SGTINSettings.VariableNumberGTIN);
                        if (IsRfidIndexError(nIndex, eReference, oVariableItem) == false)
                        {
                            return false;
                        }
                        else
                        {
                            strData = oVariableData[nVariableDataIndex + nIndex];

                            //--2023/01/31 add START
                            if (bIsUnlimitedDigit == true)
                            {
                                //IDの桁数取得
                                var targetLength = oArrayOfVariable.GetVariable(oVariableItem.RfidSettings.SGTINSettings.VariableNumberGTIN);
                                // Padding depends on the declared length of the GTIN variable and
                                // applies only when the value has exactly that length; any other
                                // length is left unchanged.
                                if (targetLength != null)
                                {
                                    switch (targetLength.Length)
                                    {
                                        // Example: an 11-character value becomes "00" + value +
                                        // "0", 14 characters in total.
                                        case 11:
                                            if (strData.Length == 11)
                                            {
                                                strData = "00" + strData;
                                                strData += "0";
                                            }
                                            break;

                                        // A 12-character value gets one leading and one trailing
                                        // zero, giving 14 characters.
                                        case 12:
                                            if (strData.Length == 12)
                                            {
                                                strData = "0" + strData;
                                                strData += "0";
                                            }
                                            break;

                                        // A 13-character value gets only a leading zero, giving 14
                                        // characters.
                                        case 13:
                                            if (strData.Length == 13)
                                            {
                                                strData = "0" +strData;
                                            }
                                            break;
                                    }
                                }
                            }
                            //--2023/01/31 add END

                            m_oStringBuilder.Append(strData);
                        }

                        // SN
                        UpdateRfidAIData(strAINumber, ref oAIArray, ref oAIDataArray);
                        // The UpdateRfidAIData call just before this stores the GTIN AI number
                        // with the builder's GTIN data and clears the builder, so from here the
                        // builder holds only the serial number.
                        strAINumber = oVariableItem.RfidSettings.SGTINSettings.AISettingInfoSN.AINumber;
                        nIndex = oArrayOfVariable.GetIndex(oVariableItem.RfidSettings.SGTINSettings.VariableNumberSN);
                        if (IsRfidIndexError(nIndex, eReference, oVariableItem) == false)
                        {
                            return false;
                        }
                        else
                        {

                            // The serial value is appended unpadded and is paired with the SN AI
                            // number after the switch.
                            m_oStringBuilder.Append(oVariableData[nVariableDataIndex + nIndex]);
                            
                        }

                        break;

                    case EnumRFIDConfiguration.SSCC:                                // SSCC
                        // For single-part configurations this call does nothing because
                        // strAINumber is still empty; the one AI and its data are added after the
                        // switch.
                        UpdateRfidAIData(strAINumber, ref oAIArray, ref oAIDataArray);
                        strAINumber = oVariableItem.RfidSettings.SSCCSettings.AISettingInfo.AINumber;
                        nIndex = oArrayOfVariable.GetIndex(oVariableItem.RfidSettings.SSCCSettings.VariableNumber);
                        if (IsRfidIndexError(nIndex, eReference, oVariableItem) == false)
                        {
                           return false;
                        }
                        m_oStringBuilder.Append(oVariableData[nVariableDataIndex + nIndex]);
                        break;

                    case EnumRFIDConfiguration.GRAI:                                // GRAI
                        UpdateRfidAIData(strAINumber, ref oAIArray, ref oAIDataArray);
                        strAINumber = oVariableItem.RfidSettings.GRAISettings.AISettingInfo.AINumber;
                        nIndex = oArrayOfVariable.GetIndex(oVariableItem.RfidSettings.GRAISettings.VariableNumber);
                        if (IsRfidIndexError(nIndex, eReference, oVariableItem) == false)
                        {
                            return false;
                        }
                        m_oStringBuilder.Append(oVariableData[nVariableDataIndex + nIndex]);
                        break;

                    case EnumRFIDConfiguration.GIAI:                                // GIAI
                        UpdateRfidAIData(strAINumber, ref oAIArray, ref oAIDataArray);
                        strAINumber = oVariableItem.RfidSettings.GIAISettings.AISettingInfo.AINumber;
                        nIndex = oArrayOfVariable.GetIndex(oVariableItem.RfidSettings.GIAISettings.VariableNumber);
                        if (IsRfidIndexError(nIndex, eReference, oVariableItem) == false)
                        {
                            return false;
                        }
                        m_oStringBuilder.Append(oVariableData[nVariableDataIndex + nIndex]);
                        break;
                }

                string strChkAI;
                string strErrorMsgID;
                // Adds the last pending AI and its data only when IsValidAiData accepts them; a
                // rejected pair is dropped and the check's outputs are ignored.
                if (!string.IsNullOrEmpty(strAINumber))
                {
                    if (IsValidAiData(strAINumber, m_oStringBuilder.ToString(), out strChkAI, out strErrorMsgID))
                    {
                        oAIArray.Add(strAINumber);
                        oAIDataArray.Add(m_oStringBuilder.ToString());
                    }
                }

                // Replaces the raw value in strData with the RFID string built from the two
                // parallel lists.
                AIEdit.MakeRFIDString(oAIArray, oAIDataArray, out strData);

                strFilterData = string.Empty;
                // The filter comes from one of three sources. It uses the older branch when
                // bIsFilterFixedError is set, the filter-target variable or a fixed code
                // otherwise, and the filter-value variable when no filter target is used.
                if (oVariableItem.RfidSettings.IsUseFilterTargetVariable)
                {
                    if (bIsFilterFixedError)
                    {
                        #region V6.55以前のFilter処理
                        // In the older branch a fixed filter is not encoded; the marker string is
                        // carried in place of a filter value.
                        if (oVariableItem.RfidSettings.RFIDFilterValue != EnumRFIDFilterValue.Variable)
                        {
                            strFilterData = "@FilterValueFixedError@";//エラー扱い
                        }
                        else
                        {
                            // In the older branch a variable filter is read from
                            // VariableNumberFilterValue rather than from the filter-target
                            // variable.
                            nIndex = oArrayOfVariable.GetIndex(oVariableItem.RfidSettings.VariableNumberFilterValue);
                            if (IsRfidIndexError(nIndex, eReference, oVariableItem) == false)
                            {
                                return false;
                            }
                            strFilterData = oVariableData[nVariableDataIndex + nIndex];//リンク変数
                        }
                        #endregion
                    }
                    else
                    {
                        // With the current handling a variable filter is read from
                        // VariableNumberFilterTargetVariable.
                        if (oVariableItem.RfidSettings.RFIDFilterValue == EnumRFIDFilterValue.Variable)
                        {
                            // 変数の場合
                            nIndex = oArrayOfVariable.GetIndex(oVariableItem.RfidSettings.VariableNumberFilterTargetVariable);
                            if (IsRfidIndexError(nIndex, eReference, oVariableItem) == false)
                            {
                                return false;
                            }
                            strFilterData = oVariableData[nVariableDataIndex + nIndex];
                        }
                        else
                        {
                            // その他固定の場合
                            switch (oVariableItem.RfidSettings.RFIDFilterValue)
                            {
                                // Each fixed filter choice maps to a one-character code; POSItem
                                // and RailVehicle both yield "1".
                                case EnumRFIDFilterValue.AllOthers:
                                    strFilterData = "0";
                                    break;
                                case EnumRFIDFilterValue.POSItem:
                                    strFilterData = "1";
                                    break;
                                case EnumRFIDFilterValue.RailVehicle:
                                    strFilterData = "1";
                                    break;
                                case EnumRFIDFilterValue.Case:
                                    strFilterData = "2";
                                    break;
                                case EnumRFIDFilterValue.InnerPack:
                                    strFilterData = "4";
                                    break;
                                case EnumRFIDFilterValue.UnitLoad:
                                    strFilterData = "6";
                                    break;
                                case EnumRFIDFilterValue.Component:
                                    strFilterData = "7";
                                    break;
                                // An unmapped filter value aborts the whole method with false, so
                                // later RFID variables are not processed.
                                default:
                                    return false;
                            }
                        }
                    }
                }
                else
                {
                    // Without a filter target the filter is always read from
                    // VariableNumberFilterValue, so that variable must be in the list or the
                    // method fails.
                    nIndex = oArrayOfVariable.GetIndex(oVariableItem.RfidSettings.VariableNumberFilterValue);
                    if (IsRfidIndexError(nIndex, eReference, oVariableItem) == false)
                    {
                        return false;
                    }
                    strFilterData = oVariableData[nVariableDataIndex + nIndex];
                }
                // The filter is attached only when both parts are non-empty; otherwise strData is
                // stored with no separator and no filter.
                if (!string.IsNullOrEmpty(strData) && !string.IsNullOrEmpty(strFilterData))
                {
                    strTemplate = string.Empty;
                    StringBuilder sbData = new StringBuilder(strData);
                    // The stored value has the form RFID string + "<-RFID_Filter->" + filter; for
                    // example, a Case filter ends the value with "<-RFID_Filter->2".
                    sbData.Append("<-RFID_Filter->");
                    sbData.Append(strFilterData);

                    strData = sbData.ToString();
                }

                // Writes the combined value into this RFID variable's own slot using the Padding
                // mode, with no trimming.
                SetDataToVariableRecord(strData, EnumVariableEditDataModify.Padding, false, eReference, oVariableItem, oArrayOfVariable, ref oVariableData);
            }
            // Reached only when every RFID variable has been stored. An earlier false return
            // leaves the variables before the failing one already written.
            return true;

        }

        /// <summary>
        /// Flushes the builder content as the data of the previous AI. With an empty AI number
        /// nothing is added, and the early return also leaves the builder uncleared.
        /// </summary>
        private void UpdateRfidAIData(string sAI, ref StringCollection oArrayAI, ref StringCollection oArrayData)
        {
            if (string.IsNullOrEmpty(sAI))
            {
                return;
            }

            string strChkAI;
            string strErrorMsgID;

            // Only a pair accepted by IsValidAiData is kept; the check's output values are
            // discarded.
            if (IsValidAiData(sAI, m_oStringBuilder.ToString(), out strChkAI, out strErrorMsgID))
            {
                oArrayAI.Add(sAI);
                oArrayData.Add(m_oStringBuilder.ToString());
            }

            // The builder is cleared whether or not the pair was kept, so the caller starts
            // collecting the next AI's data from empty.
            m_oStringBuilder.Clear();
        }

        /// <summary>
        /// Returns true when nIndex is zero or more. A negative index shows error Err06070101 with
        /// the RFID variable's name and returns false. eReference is not consulted.
        /// </summary>
        private bool IsRfidIndexError(int nIndex, EnumPrintVariableReference eReference, VariableItem oRfidVariable)
        {
            if (nIndex < 0)
            {
                ShowError("Err06070101", oRfidVariable.Name);
                return false;
            }

            return true;
        }
        /// <summary>
        /// RFIDの内訳となるVariableのチェック
        /// </summary>
        private bool IsReferRFIDSubItem(ArrayOfVariable oVariableList, VariableNumber oVariableNumber)
        {
            // True when any RFID variable uses oVariableNumber as a data component: GTIN or serial
            // for SGTIN, or the single linked variable for SSCC, GRAI and GIAI. Filter variables
            // are not checked, and Count() walks the whole list even after a match.
            if (oVariableList.Where(oItem =>
            {
                if (oItem.Type == EnumVariableType.RFID)
                {
                    if (oItem.RfidSettings.RFIDConfiguration == EnumRFIDConfiguration.SGTIN
                        && (oVariableNumber.Equals(oItem.RfidSettings.SGTINSettings.VariableNumberGTIN)
                            || oVariableNumber.Equals(oItem.RfidSettings.SGTINSettings.VariableNumberSN)))
                    {
                        return true;
                    }
                    else if (oItem.RfidSettings.RFIDConfiguration == EnumRFIDConfiguration.SSCC
                        && oVariableNumber.Equals(oItem.RfidSettings.SSCCSettings.VariableNumber))
                    {
                        return true;
                    }
                    else if (oItem.RfidSettings.RFIDConfiguration == EnumRFIDConfiguration.GRAI
                        && oVariableNumber.Equals(oItem.RfidSettings.GRAISettings.VariableNumber))
                    {
                        return true;
                    }
                    else if (oItem.RfidSettings.RFIDConfiguration == EnumRFIDConfiguration.GIAI
                        && oVariableNumber.Equals(oItem.RfidSettings.GIAISettings.VariableNumber))
                    {
                        return true;
                    }
                }
                // Non-RFID items never match, and neither does an RFID item whose configuration is
                // not one of the four above.
                return false;
            }).Count() > 0)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region 入力日付、入力時刻の編集を行う為のクラス
        /// <summary>
        /// 入力日付、入力時刻の編集状態を保持するクラス
        /// </summary>
        private class InputDateTimeEditInfo
        {
            #region コンストラクタ
            /// <summary>
            /// 入力日付、入力時刻の編集状態を保持するクラスのコンストラクタ
            /// </summary>
            /// <param name="oNumber">変数番号</param>
            public InputDateTimeEditInfo(VariableNumber oNumber)
            {
                // IsEdited starts false for every new entry; both properties are writable
                // afterwards.
                VariableNumber = oNumber;
                IsEdited = false;
            }
            #endregion

            #region プロパティ
            public VariableNumber VariableNumber { get; set; }
            public bool IsEdited { get; set; }
            #endregion
        }
        #endregion
        #endregion

        #region 列挙体
        /// <summary>
        /// 変数編集データ変更列挙型
        /// </summary>
        private enum EnumVariableEditDataModify
        {
            /// <summary>
            /// TrimかつPadding
            /// </summary>
            TrimAndPadding,

            /// <summary>
            /// Padding
            /// </summary>
            Padding,

            /// <summary>
            /// いじらない
            /// </summary>
            NotModify
        }
        #endregion

        #region 構造体
        /// <summary>
        /// 例外
        /// </summary>
        private struct ExceptionMessage
        {
            /// <summary>
            /// 無効なテーブルファイルバージョン
            /// </summary>
            public const string InvalidTableFileVersion = "Invalid TableFile Version";

            /// <summary>
            /// 無効な照合テーブルファイルバージョン
            /// </summary>
            public const string InvalidCheckTableFileVersion = "Invalid CheckTableFile Version";
        }
        #endregion

        #region InnerClasses
        /// <summary>
        /// Bundles an output target, the two command builders and the owning processor so a page
        /// can be emitted from stored state. The three Func fields share the signature of the three
        /// output methods below.
        /// </summary>
        private sealed class OutputCommandContext
        {
            public OutputCommand oOutput;
            public BaseCommandBuilder oBaseCommandBuilder;
            public BodyCommandBuilder oBodyCommandBuilder;
            public CreatePrinterCommandProc oProc;
            public Func<EnumResult> oOutputFunc;
            public Func<EnumResult> oOutputWithHistoryFunc;
            public Func<EnumResult> oOutputWithHistoryAltFunc;

            /// <summary>
            /// Writes one page without any history notice and returns OK in every case.
            /// </summary>
            internal EnumResult OutputPage()
            {
                oOutput.UpdatePageNumber();
                // Header and footer come from the base builder and the body from the body builder,
                // all read at call time, so the builders must already hold the current page's
                // commands.
                oOutput.Output(oBaseCommandBuilder.HeaderCommand, oBodyCommandBuilder.BodyCommand, oBaseCommandBuilder.FooterCommand);

                return EnumResult.OK;
            }

            internal EnumResult OutputPageWithHistory()
            {
                oOutput.UpdatePageNumber();
                oOutput.Output(oBaseCommandBuilder.HeaderCommand, oBodyCommandBuilder.BodyCommand, oBaseCommandBuilder.FooterCommand);

                // The history handler receives the current time and the processor's base time, and
                // only when a handler is registered.
                if (oProc.HasPrintHistoryHandler)
                {
                    oProc.PrintHistoryHandler.OnSentPrinter(DateTime.Now, oProc.m_dtBaseTime);
                }

                return EnumResult.OK;
            }

            /// <summary>
            /// Performs the same steps as OutputPageWithHistory.
            /// </summary>
            internal EnumResult OutputPageWithHistoryAlt()
            {
                oOutput.UpdatePageNumber();
                oOutput.Output(oBaseCommandBuilder.HeaderCommand, oBodyCommandBuilder.BodyCommand, oBaseCommandBuilder.FooterCommand);

                if (oProc.HasPrintHistoryHandler)
                {
                    oProc.PrintHistoryHandler.OnSentPrinter(DateTime.Now, oProc.m_dtBaseTime);
                }

                return EnumResult.OK;
            }
        }

        /// <summary>
        /// A non-child source matches child items whose original number equals its own, and a child
        /// source matches only items with its own number. Example: a non-child source numbered 5
        /// matches a child whose OriginalVariableNumber is 5, but not item 5 itself.
        /// </summary>
        private sealed class ChildVariableMatcher
        {
            public VariableItem oSourceVariable;

            internal bool IsMatch(VariableItem oItem)
            {
                return ((!oSourceVariable.IsChild
                    && oItem.IsChild
                    && oItem.OriginalVariableNumber != null
                    && oSourceVariable.Number.Equals(oItem.OriginalVariableNumber))
                || (oSourceVariable.IsChild
                    && oSourceVariable.Number.Equals(oItem.Number)));
            }
        }

        /// <summary>
        /// Combines the processor's table-conversion check for the stored mode with the exclusion
        /// of child variables; the three filters below follow the same pattern.
        /// </summary>
        private sealed class TableConvertFilter
        {
            public CreatePrinterCommandProc oProc;
            public EnumTableConvertMode eMode;

            internal bool IsTarget(VariableItem oItem)
            {
                return oProc.IsExecuteTableConvert(eMode, oItem) && !oItem.IsChild;
            }
        }

        /// <summary>
        /// Special-edit check for eMode; child variables are excluded.
        /// </summary>
        private sealed class SpecialEditFilter
        {
            public CreatePrinterCommandProc oProc;
            public EnumSpecialEditMode eMode;

            internal bool IsTarget(VariableItem oItem)
            {
                return oProc.IsExecuteSpecialEdit(eMode, oItem) && !oItem.IsChild;
            }
        }

        /// <summary>
        /// Price-rounding check for the before- or after-tax stage; child variables are excluded.
        /// </summary>
        private sealed class PriceRoundFilter
        {
            public CreatePrinterCommandProc oProc;
            public bool bIsTaxAfter;

            internal bool IsTarget(VariableItem oItem)
            {
                return oProc.IsExecutePriceRound(bIsTaxAfter, oItem) && !oItem.IsChild;
            }
        }

        /// <summary>
        /// Price check-digit check for the before- or after-tax stage; child variables are
        /// excluded.
        /// </summary>
        private sealed class PriceCDFilter
        {
            public CreatePrinterCommandProc oProc;
            public bool bIsTaxAfter;

            internal bool IsTarget(VariableItem oItem)
            {
                return oProc.IsExecutePriceCD(bIsTaxAfter, oItem) && !oItem.IsChild;
            }
        }
        #endregion
    }
}
