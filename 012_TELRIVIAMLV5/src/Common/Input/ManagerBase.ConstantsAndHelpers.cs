/*
 * Holds the input manager's constant resource keys and selection limits, plus private helpers that
 * read field values from a page and turn them into print decisions or edit-display text.
 * CompareConditionItems reads the external-file condition settings, looks each condition's input
 * up in the field map, and hands each header or row value to CompareConditionValue. The
 * check-digit, date, expression and table helpers share one rule for where values come from. When
 * a field map is given, values come from the page through GetInputValue. Otherwise, when preset
 * settings are given, values come from the preset value array, and with neither there is no
 * result. The undo/redo classes at the end hold edit records and their copies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media.Effects;

using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using TELRIVIA.MLV5.Common.Table;
using TELRIVIA.MLV5.Common.Preset;
using TELRIVIA.MLV5.Common.Preset.Data;

namespace TELRIVIA.MLV5.Common.Input
{
    /// <summary>
    /// 基底入力用マネージャクラスです。
    /// </summary>
    public partial class ManagerBase : CommonManagerBase
    {
        #region 定数定義

        /// <summary>
        /// 定数
        /// </summary>
        private class Const
        {
            /// <summary>
            /// 各種制限値
            /// </summary>
            public struct LimitValue
            {
                /// <summary>
                /// 条件項目選択可能な個数の最大値
                /// </summary>
                public const int MaxConditionItem = 100;

                /// <summary>
                /// ソート項目選択可能な個数の最大値
                /// </summary>
                public const int MaxSortItem = 100;
            }

            /// <summary>
            /// リソースキー
            /// </summary>
            public struct ResourceKeys
            {
                /// <summary>
                /// 入力画面格納情報
                /// </summary>
                public struct InputData
                {
                    /// <summary>
                    /// Resource keys for data stored with the input screen's page file; each key
                    /// string repeats the nested struct path and member name.
                    /// </summary>
                    public struct PageFile
                    {
                        /// <summary>
                        /// Key under which the page file records whether printing has been run.
                        /// </summary>
                        public const string IsPrintExecuted = "InputData.PageFile.IsPrintExecuted";
                    }
                }

                /// <summary>
                /// Message box text keys, grouped by the checks that raise them; each constant's
                /// value is "MessageBoxText." followed by its own member name, so a new key should
                /// follow the same pattern.
                /// </summary>
                public struct MessageBoxText
                {
                    /// <summary>
                    /// Message key for an object ID that is not valid.
                    /// </summary>
                    public const string InvalidObjectID = "MessageBoxText.InvalidObjectID";

                    /// <summary>
                    /// Error message key for a data count above the allowed maximum.
                    /// </summary>
                    public const string E_DataCountOver = "MessageBoxText.E_DataCountOver";

                    /// <summary>
                    /// Warning keys for the ODBC and Excel settings and for reading table data from
                    /// them, including an Excel table that cannot be found.
                    /// </summary>
                    public const string W_OdbcSetting = "MessageBoxText.W_OdbcSetting";
                    public const string W_OdbcGetTableData = "MessageBoxText.W_OdbcGetTableData";
                    public const string W_ExcelSetting = "MessageBoxText.W_ExcelSetting";
                    public const string W_ExcelGetTableData = "MessageBoxText.W_ExcelGetTableData";
                    public const string W_ExcelTableNotFound = "MessageBoxText.W_ExcelTableNotFound";
                    /// <summary>
                    /// Warning keys raised when a page count or a row count goes over its limit.
                    /// </summary>
                    public const string W_OverPageCount = "MessageBoxText.W_OverPageCount";
                    public const string W_OverRowCount = "MessageBoxText.W_OverRowCount";
                    /// <summary>
                    /// Warning keys for a fixed-length file whose record size is either not set or
                    /// not valid.
                    /// </summary>
                    public const string W_FixedFileRecordSizeNotSet = "MessageBoxText.W_FixedFileRecordSizeNotSet";
                    public const string W_FixedFileRecordSizeInvalid = "MessageBoxText.W_FixedFileRecordSizeInvalid";

                    /// <summary>
                    /// Message key used with the VCode check name.
                    /// </summary>
                    public const string VCodeCheckName = "MessageBoxText.VCodeCheckName";

                    #region 入力チェック
                    /// <summary>
                    /// 入力必須
                    /// </summary>
                    public const string W_NoInputErrorNoRow = "MessageBoxText.W_NoInputErrorNoRow";

                    /// <summary>
                    /// 桁数不足
                    /// </summary>
                    public const string W_FullLengthErrorNoRow = "MessageBoxText.W_FullLengthErrorNoRow";

                    /// <summary>
                    /// 半角数値
                    /// </summary>
                    public const string W_InputTypeCheckNumericNoRow = "MessageBoxText.W_InputTypeCheckNumericNoRow";

                    /// <summary>
                    /// 半角英字
                    /// </summary>
                    public const string W_InputTypeCheckAlphaNoRow = "MessageBoxText.W_InputTypeCheckAlphaNoRow";

                    /// <summary>
                    /// 半角英数
                    /// </summary>
                    public const string W_InputTypeCheckAlphaNumericNoRow = "MessageBoxText.W_InputTypeCheckAlphaNumericNoRow";

                    /// <summary>
                    /// 半角文字
                    /// </summary>
                    public const string W_InputTypeCheckSingleByteNoRow = "MessageBoxText.W_InputTypeCheckSingleByteNoRow";

                    /// <summary>
                    /// 全角文字
                    /// </summary>
                    public const string W_InputTypeCheckMultiByteNoRow = "MessageBoxText.W_InputTypeCheckMultiByteNoRow";

                    /// <summary>
                    /// 16進数値
                    /// </summary>
                    public const string W_InputTypeCheckHexNoRow = "MessageBoxText.W_InputTypeCheckHexNoRow";

                    /// <summary>
                    /// 入力規則CODE39
                    /// </summary>
                    public const string W_InputTypeCheckCODE39NoRow = "MessageBoxText.W_InputTypeCheckCODE39NoRow";

                    /// <summary>
                    /// 入力規則CODEBER,NW7
                    /// </summary>
                    public const string W_InputTypeCheckCODEBER_NW7NoRow = "MessageBoxText.W_InputTypeCheckCODEBER_NW7NoRow";
                    /// <summary>
                    /// 入力規則日付フォーマット
                    /// </summary>
                    public const string W_InputTypeCheckDateFormatNoRow = "MessageBoxText.W_InputTypeCheckDateFormatNoRow";

                    /// <summary>
                    /// 入力規則：年
                    /// </summary>
                    public const string W_InputTypeCheckDateYearNoRow = "MessageBoxText.W_InputTypeCheckDateYearNoRow";

                    /// <summary>
                    /// 入力規則：月
                    /// </summary>
                    public const string W_InputTypeCheckDateMonthNoRow = "MessageBoxText.W_InputTypeCheckDateMonthNoRow";

                    /// <summary>
                    /// 入力規則：日
                    /// </summary>
                    public const string W_InputTypeCheckDateDayNoRow = "MessageBoxText.W_InputTypeCheckDateDayNoRow";

                    /// <summary>
                    /// 入力規則：時
                    /// </summary>
                    public const string W_InputTypeCheckDateHourNoRow = "MessageBoxText.W_InputTypeCheckDateHourNoRow";

                    /// <summary>
                    /// 入力規則：分
                    /// </summary>
                    public const string W_InputTypeCheckDateMinuteNoRow = "MessageBoxText.W_InputTypeCheckDateMinuteNoRow";

                    /// <summary>
                    /// 入力規則：曜日
                    /// </summary>
                    public const string W_InputTypeCheckDateWeekNoRow = "MessageBoxText.W_InputTypeCheckDateWeekNoRow";

                    /// <summary>
                    /// CD設定異常
                    /// </summary>
                    public const string W_CheckSettingsNoRow = "MessageBoxText.W_CheckSettingsNoRow";

                    /// <summary>
                    /// CD変数不一致
                    /// </summary>
                    public const string W_CheckCDVariableNoRow = "MessageBoxText.W_CheckCDVariableNoRow";

                    /// <summary>
                    /// CD長さ異常（CODE39 MOD43)
                    /// </summary>
                    public const string W_CheckCDLengthCODE39_MOD43NoRow = "MessageBoxText.W_CheckCDLengthCODE39_MOD43NoRow";

                    /// <summary>
                    /// CD長さ異常
                    /// </summary>
                    public const string W_CheckCDLengthNoRow = "MessageBoxText.W_CheckCDLengthNoRow";

                    /// <summary>
                    /// CD不一致
                    /// </summary>
                    public const string W_CheckCDUnmatchNoRow = "MessageBoxText.W_CheckCDUnmatchNoRow";

                    /// <summary>
                    /// CD非可変
                    /// </summary>
                    public const string W_CheckCDDiditNoRow = "MessageBoxText.W_CheckCDDiditNoRow";

                    /// <summary>
                    /// CD計算
                    /// </summary>
                    public const string W_CheckCDCalculationNoRow = "MessageBoxText.W_CheckCDCalculationNoRow";

                    /// <summary>
                    /// テーブルグローバル外部ファイル取得
                    /// </summary>
                    public const string W_CheckTableGetCheckTableNoRow = "MessageBoxText.W_CheckTableGetCheckTableNoRow";
                    /// <summary>
                    /// Counterpart of the key above for the case read from the global file, with
                    /// "Global" added to the key string.
                    /// </summary>
                    public const string W_CheckTableGetCheckTableGlobalNoRow = "MessageBoxText.W_CheckTableGetCheckTableGlobalNoRow";

                    /// <summary>
                    /// テーブル参照先外部ファイル取得
                    /// </summary>
                    public const string W_CheckTableGetTableNoRow = "MessageBoxText.W_CheckTableGetTableNoRow";
                    /// <summary>
                    /// Global-file counterpart of the referenced-table retrieval key above.
                    /// </summary>
                    public const string W_CheckTableGetTableGlobalNoRow = "MessageBoxText.W_CheckTableGetTableGlobalNoRow";

                    /// <summary>
                    /// テーブル不一致
                    /// </summary>
                    public const string W_CheckTableUnmatchNoRow = "MessageBoxText.W_CheckTableUnmatchNoRow";
                    /// <summary>
                    /// Global-file counterpart of the table mismatch key above.
                    /// </summary>
                    public const string W_CheckTableUnmatchGlobalNoRow = "MessageBoxText.W_CheckTableUnmatchGlobalNoRow";

                    /// <summary>
                    /// 四捨五入桁数異常
                    /// </summary>
                    public const string W_CheckPriceRoundLengthNoRow = "MessageBoxText.W_CheckPriceRoundLengthNoRow";

                    /// <summary>
                    /// 条件変数不一致
                    /// </summary>
                    public const string W_CheckConditionVariableNoRow = "MessageBoxText.W_CheckConditionVariableNoRow";

                    /// <summary>
                    /// 条件の計算
                    /// </summary>
                    public const string W_CheckConditionCalculationNoRow = "MessageBoxText.W_CheckConditionCalculationNoRow";

                    /// <summary>
                    /// 条件不一致
                    /// </summary>
                    public const string W_CheckConditionUnmatchNoRow = "MessageBoxText.W_CheckConditionUnmatchNoRow";

                    /// <summary>
                    /// 日付範囲指定書式
                    /// </summary>
                    public const string W_CheckDateRangeFormatNoRow = "MessageBoxText.W_CheckDateRangeFormatNoRow";

                    /// <summary>
                    /// 日付範囲指定取得日付失敗
                    /// </summary>
                    public const string W_CheckDateRangeGetDateExceptionNoRow = "MessageBoxText.W_CheckDateRangeGetDateExceptionNoRow";

                    /// <summary>
                    /// 日付範囲指定下限値
                    /// </summary>
                    public const string W_CheckDateRangeLowerNoRow = "MessageBoxText.W_CheckDateRangeLowerNoRow";

                    /// <summary>
                    /// 日付範囲指定上限値
                    /// </summary>
                    public const string W_CheckDateRangeUpperNoRow = "MessageBoxText.W_CheckDateRangeUpperNoRow";

                    #region 特殊処理項目
                    /// <summary>
                    /// 取得項目名が取得できません
                    /// </summary>
                    public const string W_CheckSpecialGetItemNameNoRow = "MessageBoxText.W_CheckSpecialGetItemNameNoRow";

                    /// <summary>
                    /// 取得項目名が取得できません
                    /// </summary>
                    public const string W_CheckSpecialGetItemNoRow = "MessageBoxText.W_CheckSpecialGetItemNoRow";

                    /// <summary>
                    /// Warning keys for the special VCode checks: digit count, total length, check
                    /// digit, invalid value and format.
                    /// </summary>
                    public const string W_CheckSpecialVCodeDigitNoRow = "MessageBoxText.W_CheckSpecialVCodeDigitNoRow";
                    public const string W_CheckSpecialVCodeAllLengthNoRow = "MessageBoxText.W_CheckSpecialVCodeAllLengthNoRow";
                    public const string W_CheckSpecialVCodeCheckDigitNoRow = "MessageBoxText.W_CheckSpecialVCodeCheckDigitNoRow";
                    public const string W_CheckSpecialVCodeInvalidValueNoRow = "MessageBoxText.W_CheckSpecialVCodeInvalidValueNoRow";
                    public const string W_CheckSpecialVCodeFormatNoRow = "MessageBoxText.W_CheckSpecialVCodeFormatNoRow";
                    #endregion

                    #region RFID対応
                    /// <summary>
                    /// 16進数値
                    /// </summary>
                    public const string W_CheckRFIDInputFormatHexErrorNoRow = "MessageBoxText.W_CheckRFIDInputFormatHexErrorNoRow";
                    /// <summary>
                    /// 2進数値
                    /// </summary>
                    public const string W_CheckRFIDInputFormatBinaryErrorNoRow = "MessageBoxText.W_CheckRFIDInputFormatBinaryErrorNoRow";
                    /// <summary>
                    /// 16進EPCで桁数が足りない
                    /// </summary>
                    public const string W_CheckRFIDMinLengthErrorNoRow= "MessageBoxText.W_CheckRFIDMinLengthErrorNoRow";
                    /// <summary>
                    /// 16進EPCで桁数が多い
                    /// </summary>
                    public const string W_CheckRFIDMaxLengthErrorNoRow = "MessageBoxText.W_CheckRFIDMaxLengthErrorNoRow";
                    /// <summary>
                    /// EPC個数上限チェック
                    /// </summary>
                    public const string W_CheckRFIDMultipleErrorNoRow = "MessageBoxText.W_CheckRFIDMultipleErrorNoRow";
                    #endregion

                    #region AI対応
                    /// <summary>
                    /// AI書式設定
                    /// </summary>
                    public const string W_CheckAIFormatErrorNoRow = "MessageBoxText.W_CheckAIFormatErrorNoRow";
                    #endregion

                    #region フィルター付きコンボボックス対応
                    /// <summary>
                    /// マスターファイルに設定値は存在しません。
                    /// </summary>
                    public const string W_CheckFilterValueErrorNoRow = "MessageBoxText.W_CheckFilterValueErrorNoRow";
                    #endregion

                    /// <summary>
                    /// Message key used when a row number is added to an input check message.
                    /// </summary>
                    public const string W_AddCheckRowNumber = "MessageBoxText.W_AddCheckRowNumber";
                    #endregion
                }

                /// <summary>
                /// Undo operation name keys for changes to print operation, external file, ODBC and
                /// Excel settings.
                /// </summary>
                public struct UndoOperation
                {
                    public const string PrintOperationSettings = "UndoOperation.PrintOperationSettings";
                    public const string ExternalFileSettings = "UndoOperation.ExternalFileSettings";
                    public const string OdbcSettings = "UndoOperation.OdbcSettings";
                    public const string ExcelSettings = "UndoOperation.ExcelSettings";
                }

                /// <summary>
                /// Validation keys for object names.
                /// </summary>
                public struct Validate
                {
                    public struct ObjectName
                    {
                        /// <summary>
                        /// Keys for an object name that is not valid, used more than once, or used
                        /// as a reference.
                        /// </summary>
                        public const string Invalid = "Validate.ObjectName.Invalid";
                        public const string Multiple = "Validate.ObjectName.Multiple";
                        public const string Reference = "Validate.ObjectName.Reference";
                    }
                }
            }
        }
        #endregion

        #region 外部ファイル参照設定チェック

        #region 条件比較

        /// <summary>
        /// 条件に指定された入力項目の入力値が、条件を満たしているかどうか判定します
        /// </summary>
        /// <param name="oPageInfo">対象となる印刷部数</param>
        /// <param name="oFieldInfos">フィールド情報格納データ</param>
        /// <returns>条件を満たしていればTrue、条件を満たしていない場合はFalseを返却します</returns>
        private bool CompareConditionItems(InputData.PageInfo oPageInfo, SortedList<string, InputData.FieldInfo> oFieldInfos)
        {
            // Condition list and AND/OR type are taken from either the variable-length or the
            // fixed-length field settings, depending on the external file type.
            ArrayOfConditionItem oConditionItems = null;
            EnumExternalFileConditionType eConditionType;

            // Any file type other than Variable is read from FixedFileSettings, so a new file type
            // would fall into the fixed branch.
            if (InputSettings.ExternalFileSettings.FileType == EnumExternalFileType.Variable)
            {
                eConditionType = InputSettings.ExternalFileSettings.VariableFileSettings.VariableFieldSettings.ConditionType;
                oConditionItems = InputSettings.ExternalFileSettings.VariableFileSettings.VariableFieldSettings.ConditionItems;
            }
            else
            {
                eConditionType = InputSettings.ExternalFileSettings.FixedFileSettings.FixedFieldSettings.ConditionType;
                oConditionItems = InputSettings.ExternalFileSettings.FixedFileSettings.FixedFieldSettings.ConditionItems;
            }

            // 外部ファイル参照設定：条件を満たすデータを印刷
            if (oConditionItems == null || oConditionItems.Count < 1)
            {
                // With no condition items configured, every page passes and is printed.
                return true;
            }

            // Missing page data or field map also counts as a pass, not a failure.
            if (oPageInfo == null || oFieldInfos == null)
            {
                // Returns true here so that a page is not dropped only because its data could not
                // be read.
                return true;
            }

            // 印刷条件に定義された項目自体から、印刷条件に指定されている値をチェックする
            bool bIs_AND = (eConditionType == EnumExternalFileConditionType.AND);  // ANDの場合はTrue、ORの場合はFalse
            // Set only when at least one condition item was actually met; it makes the result
            // false when every item was skipped, for example in OR mode when nothing matched.
            bool bConditionOK = false;
            // In AND mode each failure returns false at once, and in OR mode a failure only moves
            // on to the next item. For example, with items A (header, met) and B (row, not met),
            // AND returns false at B and OR returns true through bConditionOK.
            foreach (ConditionItem oContidionItem in oConditionItems)
            {
                // Null entries are skipped; they neither pass nor fail the page.
                if (oContidionItem == null)
                {
                    continue;
                }

                // 最初の項目から条件項目に相当する入力項目の入力値を収集する
                InputData.FieldInfo oInfo;

                // A condition whose input object is not in the field map counts as a failed item.
                if (oFieldInfos.TryGetValue(oContidionItem.ObjectID, out oInfo) == false)
                {
                    if (bIs_AND == false)
                    {
                        continue;
                    }
                    return false;
                }

                // Header fields hold one value per page, while row fields are checked across every
                // row.
                if (oInfo.IsRow == false)
                {
                    // ヘッダー入力項目
                    if (oPageInfo.HeaderValues == null || oPageInfo.HeaderValues.Values == null || oInfo.FieldIndex > oPageInfo.HeaderValues.Values.Count - 1)
                    {
                        if (bIs_AND == false)
                        {
                            continue;
                        }
                        return false;
                    }

                    // The index was checked against the header value count just above, so this
                    // read stays in range.
                    string sInputValue = oPageInfo.HeaderValues.Values[oInfo.FieldIndex];
                    // A header value that fails the comparison ends the check in AND mode and is
                    // skipped in OR mode.
                    if (CompareConditionValue(sInputValue, oContidionItem) == false)
                    {
                        if (bIs_AND == false)
                        {
                            continue;
                        }
                        return false;
                    }
                    // The header item was met, so skip the row logic below and go to the next
                    // condition.
                    bConditionOK = true;
                    continue;
                }

                // 行入力項目は一致する行が１つあれば適合とする
                if (oPageInfo.RowValues == null || oPageInfo.RowValues.Count < 1)
                {
                    // A row condition on a page with no rows is a failed item.
                    if (bIs_AND == false)
                    {
                        continue;
                    }
                    return false;
                }

                // Rows that match the condition; Where is lazy, so each Count() below runs the
                // filter and CompareConditionValue again.
                IEnumerable<InputData.RowValueItem> oRows = oPageInfo.RowValues.
                            Where(oRowItem => 
                            {
                                // The predicate leaves out null rows, rows without values, and
                                // rows too short to hold the field, so none of these can match.
                                return (oRowItem != null && oRowItem.Values != null && oInfo.FieldIndex < oRowItem.Values.Count && CompareConditionValue(oRowItem.Values[oInfo.FieldIndex], oContidionItem));
                            });

                // Where never returns null, so in practice this branch is reached when no row
                // matches.
                if (oRows == null || oRows.Count() < 1)
                {
                    if (bIs_AND == false)
                    {
                        continue;
                    }
                    return false;
                }

                // In AND mode every row must match. For example, with 3 rows of which 2 match, AND
                // returns false while OR still counts the item as met. Null rows count toward the
                // total, so a null row makes an AND row condition fail.
                if (oRows.Count() < oPageInfo.RowValues.Count)
                {
                    if (bIs_AND == true)
                    { 
                        return false;
                    }
                }

                // Reached in OR mode on any match and in AND mode only when all rows matched.
                bConditionOK = true;
            }

            // For example, an OR list where every item failed or was null reaches here still
            // false.
            if (bConditionOK == false)
            {
                // 対象が無かった場合
                return false;
            }

            // Reaching here means no AND item failed and at least one item was met.
            return true;
        }

        /// <summary>
        /// 入力された値が条件を満たしているかどうかを判定する
        /// </summary>
        /// <param name="sInputValue">入力された値</param>
        /// <param name="oConditionItem">判定条件</param>
        /// <returns>判定結果</returns>
        private bool CompareConditionValue(string sInputValue, ConditionItem oConditionItem)
        {
            // Comparisons use the code page of the manager's current file, passed to each
            // LibString call.
            MLEncoding oEnc = new MLEncoding(Manager.File.CodePageName);

            // A null or empty input is compared as an empty string, so a missing value compares
            // the same as a blank one.
            string sCompareInputValue = string.Empty;
            if (String.IsNullOrEmpty(sInputValue) == false)
            {
                sCompareInputValue = sInputValue;
            }

            // A null or empty compare value is likewise replaced by an empty string.
            string sCompareConditioValue = string.Empty;
            if (String.IsNullOrEmpty(oConditionItem.CompareData) == false)
            {
                sCompareConditioValue = oConditionItem.CompareData;
            }

            // Equality and ordering come from separate library calls, and the switch below
            // combines them.
            bool bEqual;
            int nDiff;
            // Only Char data is compared as text; every other data type goes through the numeric
            // comparison.
            if (oConditionItem.DataType == EnumCaptureDataType.Char)
            {
                //文字列
                bEqual = LibString.CompareStringEqual(sCompareInputValue, sCompareConditioValue, true, oEnc);
                // nDiff is negative when the input orders before the compare value and positive
                // when after, as the switch below reads it.
                nDiff = LibString.CompareStringRelative(sCompareInputValue, sCompareConditioValue, true, oEnc);
            }
            else
            {
                //数値
                bEqual = LibString.CompareNumberEqual(sCompareInputValue, sCompareConditioValue, oEnc, true, true);
                // When the numeric relative comparison fails, the method returns false before the
                // switch, so every operator, including Equal, fails for that input.
                if (LibString.CompareNumberRelative(sCompareInputValue, sCompareConditioValue, oEnc, true, true, out nDiff) == false)
                {
                    return false;
                }
            }

            // For example, input "5" and compare value "10" under LessThan give a negative nDiff
            // and return true, while GreaterThanOrEqual returns false unless bEqual holds.
            switch (oConditionItem.CompareType)
            {
                case EnumRelationalOperator.LessThan:
                    // LessThan and GreaterThan use only the ordering, and the OrEqual cases add
                    // the separate equality result.
                    return (nDiff < 0);
                case EnumRelationalOperator.LessThanOrEqual:
                    return bEqual || (nDiff < 0);
                case EnumRelationalOperator.Equal:
                    return bEqual;
                case EnumRelationalOperator.GreaterThanOrEqual:
                    return bEqual || (nDiff > 0);
                case EnumRelationalOperator.GreaterThan:
                    return (nDiff > 0);
                default:
                    // An operator outside the five handled here never matches.
                    return false;
            }
        }
        #endregion

        #endregion

        #region 入力値抽出

        /// <summary>
        /// 指定された入力項目から、入力値を取得する
        /// </summary>
        /// <param name="oInput">入力オブジェクト</param>
        /// <param name="oFieldInfos">外部ファイルフィールド情報</param>
        /// <param name="oPageInfo">ページ情報</param>
        /// <param name="nRowIndex">行インデックス</param>
        /// <returns>入力値</returns>
        private string GetInputValue(Data.Input oInput, SortedList<string, InputData.FieldInfo> oFieldInfos, InputData.PageInfo oPageInfo, int nRowIndex)
        {
            // Returns an empty string when a row value is not available.
            string sInputValue = string.Empty;
            // The header or row choice follows the input object's own IsRow flag.
            if (oInput.IsRow == false)
            {
                // ヘッダー項目
                sInputValue = oPageInfo.HeaderValues.Values[oFieldInfos[oInput.ObjectID].FieldIndex];
            }
            else
            {
                // 行入力項目
                if (oPageInfo.RowValues != null && nRowIndex < oPageInfo.RowValues.Count && oPageInfo.RowValues[nRowIndex] != null)
                {
                    // This reads only the row value list for the field; the row's Values list
                    // itself is not range-checked.
                    sInputValue = oPageInfo.RowValues[nRowIndex].Values[oFieldInfos[oInput.ObjectID].FieldIndex];
                }
            }

            return sInputValue;
        }

        #endregion

        #region 編集表示設定

        #region チェックディジット

        /// <summary>
        /// チェックディジットで編集表示した場合の文字列を取得する
        /// </summary>
        /// <param name="oMLEdit">編集表示データ</param>
        /// <param name="sTarget">編集表示対象の値</param>
        /// <param name="oInput">入力オブジェクト</param>
        /// <param name="oLayoutFile">レイアウトファイル</param>
        /// <param name="oFieldInfos">外部ファイルフィールド情報</param>
        /// <param name="oPageInfo">ページ情報</param>
        /// <param name="nRowIndex">行インデックス</param>
        /// <param name="oPresetFieldSettings">プリセット設定情報</param>
        /// <param name="oPresetInputValues">プリセット値</param>
        /// <returns>編集表示結果</returns>
        private string GetChkeckDigitEditDisplayText(MLEdit oMLEdit, string sTarget, Data.Input oInput, MLFile oLayoutFile, SortedList<string, InputData.FieldInfo> oFieldInfos, InputData.PageInfo oPageInfo, int nRowIndex, FieldSettings oPresetFieldSettings, ArrayOfString oPresetInputValues)
        {
            // Filled only after the check digit has been computed successfully.
            string sConvertValue = string.Empty;

            // With no edit helper or input, the original text is returned unchanged.
            if (oMLEdit == null || oInput == null)
            {
                return sTarget;
            }

            // Inputs whose edit settings are not check-digit settings get an empty result.
            CheckDigitSettingsInput oSettings = oInput.EditDisplaySettings.EditTypeSettings as CheckDigitSettingsInput;
            if (oSettings == null)
            {
                return string.Empty;
            }

            // チェックディジットの編集表示設定から計算対象となる文字列を作る
            string sCheckDigitTarget = string.Empty;

            // Builds the source string by joining each item's piece in order, each piece cut to
            // its configured byte range.
            foreach (var oItem in oSettings.Items)
            {
                string sPart = string.Empty;

                switch (oItem.ItemType)
                {
                    // Fixed items supply their own literal data.
                    case EnumCheckDigitItemType.Fixed:
                        sPart = oItem.FixedData;
                        break;

                    // Variable items read another input's current value from the layout.
                    case EnumCheckDigitItemType.Variable:
                        {
                            // 入力プリミティブIDから文字列を抽出する
                            Data.Input oTargetInput = oLayoutFile.InputSettings.InputObjects.GetInputItem(oItem.ObjectID);
                            // An input that cannot be found gives an empty piece, which is padded
                            // below.
                            if (oTargetInput != null)
                            {
                                // Input mode takes priority over preset mode when both sources are
                                // available.
                                if (oFieldInfos != null)
                                {
                                    // 入力モードによる編集表示処理
                                    sPart = GetInputValue(oTargetInput, oFieldInfos, oPageInfo, nRowIndex);
                                }
                                else if (oPresetFieldSettings != null)
                                {
                                    // プリセットによる編集表示処理
                                    sPart = oPresetInputValues[oPresetFieldSettings.FieldInformations.GetInputValueIndex(oTargetInput.ObjectID)];
                                }
                            }
                        }
                        break;
                }

                // Byte lengths and byte substrings use the layout file's code page, so multi-byte
                // characters count by their encoded size.
                MLEncoding oEncode = new MLEncoding(oLayoutFile.CodePageName);
                // nMaxItemLength is the item's length under that code page and sets the width used
                // for padding.
                int nMaxItemLength = oItem.GetLength(oLayoutFile.CodePageName);

                // An empty piece becomes nMaxItemLength spaces; for example, a width of 4 turns ""
                // into four spaces.
                if (string.IsNullOrEmpty(sPart))
                {
                    // NULLの場合は指定桁数分半角スペースを入れておく
                    sPart = string.Format("{0," + nMaxItemLength.ToString() + "}", sPart);
                }
                else
                {
                    // A non-empty piece is left-aligned and padded with spaces to the width, then
                    // cut to EndPos - StartPos + 1 bytes from StartPos. For example, StartPos 2
                    // and EndPos 4 keep 3 bytes.
                    sPart = string.Format("{0, -" + nMaxItemLength.ToString() + "}", sPart);
                    // Padding counts characters while MidB counts bytes, so with multi-byte text
                    // the two lengths can differ.
                    sPart = oEncode.MidB(sPart, oItem.StartPos, oItem.EndPos - oItem.StartPos + 1);
                }

                // The byte range is applied again whenever the piece is at least EndPos bytes
                // long; for an empty piece padded to width, this is where it gets cut.
                if (oItem.EndPos <= oEncode.LenB(sPart))
                {
                    sPart = oEncode.MidB(sPart, oItem.StartPos, oItem.EndPos - oItem.StartPos + 1);
                }

                // Pieces are joined without separators, so each item's position in the source
                // string depends on the lengths of the items before it.
                sCheckDigitTarget += sPart;
            }

            // チェックディジットを計算
            string sResult;
            // A failed calculation gives an empty display text.
            if (oMLEdit.CalculateCheckDigit(sCheckDigitTarget, oSettings, out sResult) == false)
            {
                return string.Empty;
            }

            // 編集表示結果
            sConvertValue = oMLEdit.GetLengthString(sResult, oInput.VariableLength);

            // Returns the computed check digit text, not the original value.
            return sConvertValue;
        }

        #endregion

        #region 日時変換

        /// <summary>
        /// 日時変換で編集表示した場合の文字列を取得する
        /// </summary>
        /// <param name="oMLEdit">編集表示データ</param>
        /// <param name="sTarget">編集表示対象の値</param>
        /// <param name="oInput">入力オブジェクト</param>
        /// <param name="oLayoutFile">レイアウトファイル</param>
        /// <param name="oGlobalFile">グローバルファイル</param>
        /// <param name="oFieldInfos">外部ファイルフィールド情報</param>
        /// <param name="oPageInfo">ページ情報</param>
        /// <param name="nRowIndex">行インデックス</param>
        /// <param name="oPresetFieldSettings">プリセット設定情報</param>
        /// <param name="oPresetInputValues">プリセット値</param>
        /// <param name="dtBaseDate">基準日付オブジェクト</param>
        /// <returns>編集表示結果</returns>
        private string GetDateEditDisplayText(MLEdit oMLEdit, string sTarget, Data.Input oInput, MLFile oLayoutFile, MLFile oGlobalFile, SortedList<string, InputData.FieldInfo> oFieldInfos, InputData.PageInfo oPageInfo, int nRowIndex, FieldSettings oPresetFieldSettings, ArrayOfString oPresetInputValues, DateTime dtBaseDate)
        {
            // Filled in either the layout branch or the sort-file branch below.
            string sConvertValue = string.Empty;

            // With no edit helper or input, the original text is returned unchanged.
            if (oMLEdit == null || oInput == null)
            {
                return sTarget;
            }

            // Inputs whose edit settings are not date settings get an empty result.
            DateSettings oSettings = oInput.EditDisplaySettings.EditTypeSettings as DateSettings;

            // Returns empty rather than the original text, so a wrong settings type shows as
            // blank.
            if (oSettings == null)
            {
                return string.Empty;
            }

            // Sort files skip the variable lookup and the elapsed-time parameters and use the
            // simpler date conversion below.
            if (oLayoutFile.FileType != EnumFileType.Sort)
            {
                // The date variable is taken from the layout for Local references and from the
                // global file for any other reference type.
                VariableItem oVariableItem = null;

                if (oInput.VariableReference == EnumVariableReference.Local)
                {
                    if (oLayoutFile != null)
                    {
                        oVariableItem = oLayoutFile.Variables.GetVariable(oInput.VariableNumber);
                    }
                }
                else
                {
                    if (oGlobalFile != null)
                    {
                        oVariableItem = oGlobalFile.Variables.GetVariable(oInput.VariableNumber);
                    }
                }

                // Without the referenced variable, no date can be formatted and the result is
                // empty.
                if (oVariableItem == null)
                {
                    return string.Empty;
                }

                // 日時計算のパラメータとなる変数
                string sCalculateYear = string.Empty;
                string sCalculateMonth = string.Empty;
                string sCalculateDay = string.Empty;
                string sCalculateHour = string.Empty;
                string sCalculateMin = string.Empty;

                // Only when elapsed-time values are needed are the five parameter values collected
                // from other inputs.
                if (oMLEdit.IsNeedPassDateTimeVariableForDisplay(oSettings, oVariableItem))
                {
                    EnumVariableReference eVariableReference = oInput.VariableReference;
                    // The variable list comes from the same source, layout or global, that
                    // supplied the date variable itself.
                    ArrayOfVariable oVariables = null;

                    if (eVariableReference == EnumVariableReference.Local)
                    {
                        if (oLayoutFile != null)
                        {
                            oVariables = oLayoutFile.Variables;
                        }
                    }
                    else
                    {
                        if (oGlobalFile != null)
                        {
                            oVariables = oGlobalFile.Variables;
                        }
                    }

                    // Each elapsed-time setting names a variable for year, month, day, hour and
                    // minute; an unset one gives an empty value.
                    PassTimeSettings oPassTimeSettings = oVariableItem.DateTimeSettings.PassTimeSettings;
                    ArrayOfInputObject oInputObjects = oLayoutFile.InputSettings.InputObjects;

                    // 計算パラメータが指定されている場合、計算パラメータの書式で入力された値を取得する
                    if (GetPassTimeVariableValue(eVariableReference, oPassTimeSettings.VariableYear, oVariables, oInputObjects, oFieldInfos, oPageInfo, nRowIndex, oPresetFieldSettings, oPresetInputValues, out sCalculateYear) == false)
                    {
                        return string.Empty;
                    }

                    if (GetPassTimeVariableValue(eVariableReference, oPassTimeSettings.VariableMonth, oVariables, oInputObjects, oFieldInfos, oPageInfo, nRowIndex, oPresetFieldSettings, oPresetInputValues, out sCalculateMonth) == false)
                    {
                        return string.Empty;
                    }

                    if (GetPassTimeVariableValue(eVariableReference, oPassTimeSettings.VariableDay, oVariables, oInputObjects, oFieldInfos, oPageInfo, nRowIndex, oPresetFieldSettings, oPresetInputValues, out sCalculateDay) == false)
                    {
                        return string.Empty;
                    }

                    if (GetPassTimeVariableValue(eVariableReference, oPassTimeSettings.VariableHour, oVariables, oInputObjects, oFieldInfos, oPageInfo, nRowIndex, oPresetFieldSettings, oPresetInputValues, out sCalculateHour) == false)
                    {
                        return string.Empty;
                    }

                    if (GetPassTimeVariableValue(eVariableReference, oPassTimeSettings.VariableMin, oVariables, oInputObjects, oFieldInfos, oPageInfo, nRowIndex, oPresetFieldSettings, oPresetInputValues, out sCalculateMin) == false)
                    {
                        return string.Empty;
                    }
                }

                // Filled by DateEditForDisplay; the branch below returns before using it if the
                // conversion throws.
                string sResult;
                try
                {
                    // The current time is passed on each call, so the displayed value can change
                    // between calls for the same input.
                    oMLEdit.DateEditForDisplay(sTarget, oSettings, oVariableItem, sCalculateYear, sCalculateMonth, sCalculateDay, sCalculateHour, sCalculateMin, dtBaseDate, DateTime.Now, out sResult);
                }
                catch (DateTimeEditException)
                {
                    // 日付の変換結果が不正な場合
                    // 初期化
                    return string.Empty;
                }

                // 編集表示結果
                sConvertValue = oMLEdit.GetLengthString(sResult, oInput.VariableLength);
            }
            else
            {
                // ソートファイルの場合

                if (string.IsNullOrEmpty(sTarget))
                {
                    // An empty value on a sort file shows as empty without trying a conversion.
                    return string.Empty;
                }

                string sResult;
                try
                {
                    // The sort-file overload takes only the value, the settings, the base date and
                    // the current time.
                    oMLEdit.DateEditForDisplay(sTarget, oSettings, dtBaseDate, DateTime.Now, out sResult);
                }
                catch (DateTimeEditException)
                {
                    // 日付の変換結果が不正な場合
                    // 初期化
                    return string.Empty;
                }

                // 編集表示結果
                sConvertValue = oMLEdit.GetLengthString(sResult, oInput.VariableLength);
            }

            // Empty in every failure path above, otherwise the length-adjusted converted date.
            return sConvertValue;
        }

        /// <summary>
        /// 計算パラメータに指定された変数の値を取得する
        /// </summary>
        /// <param name="eVariableReference">変数参照種別</param>
        /// <param name="oPassTimeVariableNumber">経過参照変数</param>
        /// <param name="oVariables">変数情報</param>
        /// <param name="oInputObjects">入力オブジェクトリスト</param>
        /// <param name="oFieldInfos">外部ファイルフィールド情報</param>
        /// <param name="oPageInfo">ページ情報オブジェクト</param>
        /// <param name="nRowIndex">入力行DB番号</param>
        /// <param name="oPresetFieldSettings">プリセット設定情報</param>
        /// <param name="oPresetInputValues">プリセット値</param>
        /// <param name="sPassTimeVariableValue">経過参照変数値</param>
        /// <returns>処理結果</returns>
        private bool GetPassTimeVariableValue(EnumVariableReference eVariableReference, VariableNumber oPassTimeVariableNumber, ArrayOfVariable oVariables, ArrayOfInputObject oInputObjects, SortedList<string, InputData.FieldInfo> oFieldInfos, InputData.PageInfo oPageInfo, int nRowIndex, FieldSettings oPresetFieldSettings, ArrayOfString oPresetInputValues, out string sPassTimeVariableValue)
        {
            // Starts empty so that the unset case below returns an empty value.
            sPassTimeVariableValue = string.Empty;

            // An unset parameter counts as success with an empty value, so date formatting goes on
            // without it.
            if (oPassTimeVariableNumber.IsValid == false)
            {
                // 経過時間参照変数番号がマスク値（設定無し）の場合は、そのまま返す
                return true;
            }

            // 参照先の変数一覧が無い場合
            if (oVariables == null)
            {
                // A set parameter with no variable list to look it up in is a failure.
                return false;
            }

            // 参照先の変数情報が取得できない場合
            if (oVariables.GetVariable(oPassTimeVariableNumber) == null)
            {
                // The variable number must exist in the chosen list before its input is looked up.
                return false;
            }

            // The input is found by reference type and variable number, not by object ID.
            Data.Input oInput = oInputObjects.GetInputItem(eVariableReference, oPassTimeVariableNumber);
            if (oInput == null)
            {
                return false;
            }

            // Input mode is tried first, then preset mode, as in the other edit-display helpers.
            if (oFieldInfos != null)
            {
                // 入力モードによる編集表示処理

                sPassTimeVariableValue = GetInputValue(oInput, oFieldInfos, oPageInfo, nRowIndex);
            }
            else if (oPresetFieldSettings != null)
            {
                // プリセットによる編集表示処理

                sPassTimeVariableValue = oPresetInputValues[oPresetFieldSettings.FieldInformations.GetInputValueIndex(oInput.ObjectID)];
            }
            else
            {
                // どちらでもない場合はエラー
                return false;
            }

            // Reached only when the value came from the page or the preset values.
            return true;
        }

        #endregion

        #region 演算

        /// <summary>
        /// 演算で編集表示した場合の文字列を取得する
        /// </summary>
        /// <param name="oMLEdit">編集表示データ</param>
        /// <param name="sTarget">編集表示対象の値</param>
        /// <param name="oInput">入力オブジェクト</param>
        /// <param name="oLayoutFile">レイアウトファイル</param>
        /// <param name="oFieldInfos">外部ファイルフィールド情報</param>
        /// <param name="oPageInfo">ページ情報</param>
        /// <param name="nRowIndex">行インデックス</param>
        /// <param name="oPresetFieldSettings">プリセット設定情報</param>
        /// <param name="oPresetInputValues">プリセット値</param>
        /// <returns>編集表示結果</returns>
        private string GetExpressionEditDisplayText(MLEdit oMLEdit, string sTarget, Data.Input oInput, MLFile oLayoutFile, SortedList<string, InputData.FieldInfo> oFieldInfos, InputData.PageInfo oPageInfo, int nRowIndex, FieldSettings oPresetFieldSettings, ArrayOfString oPresetInputValues)
        {
            // Filled only after the expression has been evaluated successfully.
            string sConvertValue = string.Empty;

            // With no edit helper or input, the original text is returned unchanged.
            if (oMLEdit == null || oInput == null)
            {
                return sTarget;
            }

            // Inputs whose edit settings are not expression settings get an empty result.
            ExpressionSettings oSettings = oInput.EditDisplaySettings.EditTypeSettings as ExpressionSettings;
            if (oSettings == null)
            {
                return string.Empty;
            }

            // Every input object in the layout is collected, so the expression can refer to any of
            // them, including the one being displayed.
            List<Data.Input> oListInput = oLayoutFile.InputSettings.InputObjects.GetInputItems(EnumGetInputItemsMask.All);

            // 入力値収集
            ArrayOfInputValueItem oInputValues = new ArrayOfInputValueItem();

            // The loop stops at the first input whose value has no source, giving an empty result
            // for the whole expression.
            foreach (Data.Input oInputItem in oListInput)
            {
                string sInputValue = string.Empty;

                // Input mode takes priority over preset mode, as elsewhere.
                if (oFieldInfos != null)
                {
                    // 入力モードによる編集表示処理
                    sInputValue = GetInputValue(oInputItem, oFieldInfos, oPageInfo, nRowIndex);
                }
                else if (oPresetFieldSettings != null)
                {
                    // プリセットによる編集表示処理
                    sInputValue = oPresetInputValues[oPresetFieldSettings.FieldInformations.GetInputValueIndex(oInputItem.ObjectID)];
                }
                else
                {
                    // どちらでもない場合
                    return string.Empty;
                }

                // Each value is stored with its object ID and maximum input length for the
                // calculation.
                oInputValues.Add(new InputValueItem(oInputItem.ObjectID, sInputValue, oInputItem.InputMaxLength));
            }

            string sExpressonResult;
            string sError;

            // The calculator gets the expression, the layout's inputs, the code page, and whether
            // the layout file is at least version 6 of the MLV6 format.
            MLCalculateInput oCalculate = new MLCalculateInput(oSettings.Expression, oListInput, oLayoutFile.CodePageName, oLayoutFile.IsFileVersionAtLeast(6, EnumMLFileFormat.MLV6, false));

            // A failed evaluation shows as empty; the error text it returns is not used.
            if (oCalculate.Run(oInputValues, false, false, out sExpressonResult, out sError) == false)
            {
                return string.Empty;
            }

            // 編集表示結果
            sConvertValue = oMLEdit.GetLengthString(sExpressonResult, oInput.VariableLength);

            // Empty on any failure above, otherwise the length-adjusted expression result.
            return sConvertValue;
        }

        #endregion

        #region テーブル
        /// <summary>
        /// テーブル変換文字
        /// </summary>
        /// <param name="oMLEdit">編集表示データ</param>
        /// <param name="sTarget">編集表示対象の値</param>
        /// <param name="oInput">入力オブジェクト</param>
        /// <param name="sLayoutPath">レイアウト対象ファイルパス</param>
        /// <param name="oLayoutFile">レイアウトファイル</param>
        /// <param name="oFieldInfos">外部ファイルフィールド情報</param>
        /// <param name="oPageInfo">ページ情報</param>
        /// <param name="nRowIndex">行インデックス</param>
        /// <param name="oPresetFieldSettings">プリセット設定情報</param>
        /// <param name="oPresetInputValues">プリセット値</param>
        /// <param name="bIsModifyLength">桁を補正するかどうか</param>
        /// <param name="ConvertValue">テーブル化された文字</param>
        /// <returns>変換処理結果</returns>
        private EnumSearchResult GetTableConvertText(MLEdit oMLEdit, string sTarget, Data.Input oInput, string sLayoutPath, MLFile oLayoutFile,
                                                    SortedList<string, InputData.FieldInfo> oFieldInfos, InputData.PageInfo oPageInfo, int nRowIndex,
                                                    FieldSettings oPresetFieldSettings, ArrayOfString oPresetInputValues, bool bIsModifyLength, out string ConvertValue)
        {

            // Starts empty and stays empty for Error and any other result that is neither Match
            // nor Unmatch.
            ConvertValue = string.Empty;

            // A missing edit helper or input is reported as Error rather than returning the
            // original text.
            if (oMLEdit == null || oInput == null)
            {
                return EnumSearchResult.Error;
            }

            // Table conversion applies only when the input has table display settings with table
            // display turned on.
            TableDisplaySettings oTableDisplaySettings = oInput.TableDisplaySettings;
            // Without them the result is Error and ConvertValue stays empty.
            if (oTableDisplaySettings == null || oTableDisplaySettings.IsTableDisplay == false)
            {
                return EnumSearchResult.Error;
            }



            // テーブル検索キー値
            string TableKeyValue = sTarget;

            // テーブルキーがレイアウトの参照先入力値の場合
            if (oTableDisplaySettings.IsConverKey == true)
            {
                Data.Input oConvertKeyInput = oLayoutFile.InputSettings.InputObjects.GetInputItem(oTableDisplaySettings.ConvertObjectID);
                if (oConvertKeyInput == null)
                {
                    // A key input that is not in the layout is reported as Error.
                    return EnumSearchResult.Error;
                }

                // The key input's value comes from the page in input mode, otherwise from the
                // preset values.
                if (oFieldInfos != null)
                {
                    //入力モード
                    TableKeyValue = GetInputValue(oConvertKeyInput, oFieldInfos, oPageInfo, nRowIndex);
                }
                else if (oPresetFieldSettings != null)
                {
                    //プリセットモード
                    TableKeyValue = oPresetInputValues[oPresetFieldSettings.FieldInformations.GetInputValueIndex(oConvertKeyInput.ObjectID)];
                }
                else
                {
                    // Neither source is available, so no key can be built.
                    return EnumSearchResult.Error;
                }
            }

            // 出力値
            string sResult;

            // 印刷時か入力時か
            string LayoutPath = Path.GetDirectoryName(sLayoutPath);

            // テーブル化された文字列に変換する
            EnumSearchResult nResult = oMLEdit.GetTableValue(TableKeyValue, oTableDisplaySettings, LayoutPath, oLayoutFile, out sResult);

            // On a match the table text is used, adjusted to VariableLength only when
            // bIsModifyLength is true.
            if (nResult == EnumSearchResult.Match)
            {
                if (bIsModifyLength ==true)
                {
                    // 編集表示結果
                    ConvertValue = oMLEdit.GetLengthString(sResult, oInput.VariableLength);
                }
                else
                {
                    ConvertValue = sResult;
                }
            }
            else if (nResult == EnumSearchResult.Unmatch)
            {
                // On no match the original text, not the lookup key, is shown, with the same
                // optional length adjustment.
                if (bIsModifyLength == true)
                {
                    ConvertValue = oMLEdit.GetLengthString(sTarget, oInput.VariableLength);
                }
                else
                {
                    ConvertValue = sTarget;
                }
            }

            // Callers get the search result as well, so they can tell a real match from the
            // original text used as a fallback.
            return nResult;
        }

        #endregion

        #endregion

        #region 入力チェック処理用メソッド

        /// <summary>
        /// 入力された値を取得する
        /// </summary>
        /// <param name="oInput">入力プリミティブ</param>
        /// <param name="oFieldInfos">フィールド格納情報</param>
        /// <param name="oPageInfo">ページ格納情報</param>
        /// <param name="nRowNumber">行番号</param>
        /// <returns>値</returns>
        private string GetCheckInputValue(Data.Input oInput, SortedList<string, InputData.FieldInfo> oFieldInfos, InputData.PageInfo oPageInfo, int nRowNumber)
        {
            // Returns an empty string when the row has no value to read.
            string sInputValue = string.Empty;
            // 入力値を抽出する
            if (!oFieldInfos[oInput.ObjectID].IsRow)
            {
                // ヘッダー項目
                sInputValue = oPageInfo.HeaderValues.Values[oFieldInfos[oInput.ObjectID].FieldIndex];
            }
            else
            {
                // nRowNumber is one-based, so row 1 reads RowValues[0]; the number must be at
                // least 1 whenever rows exist.
                if (oPageInfo.RowValues.Count > 0 && oPageInfo.RowValues[nRowNumber - 1] != null)
                {
                    // Only the row is checked for null; the field index into its values is not
                    // range-checked.
                    sInputValue = oPageInfo.RowValues[nRowNumber - 1].Values[oFieldInfos[oInput.ObjectID].FieldIndex];
                }
            }
            // Holds the header value, the row value, or empty when no row data was read.
            return sInputValue;
        }

        #endregion

        #region 入力オブジェクト変更通知

        /// <summary>
        /// 入力オブジェクト一覧の変更時処理
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        private void InputObjects_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Every kind of collection change (add, remove, move, replace or reset) raises the
            // same notification, and the event details are not used.
            NotifyInputObjectChanged();
        }

        #endregion

        #region Undo Redo
        /// <summary>
        /// Undo情報
        /// </summary>
        protected class UndoObjectInfo
        {
            /// <summary>
            /// 編集タイプ
            /// </summary>
            public EnumObjectEditType Type { get; set; }

            /// <summary>
            /// 削除時・移動の前のインデックス
            /// </summary>
            public int Index { get; set; }

            /// <summary>
            /// 入力オブジェクト
            /// </summary>
            public InputObject InputObject { get; set; }

            /// <summary>
            /// 編集情報の複製
            /// </summary>
            /// <returns>複製元を含む複製された編集情報</returns>
            public UndoObjectInfo Clone()
            {
                // Index and Type are value types and are copied directly.
                UndoObjectInfo oUndoInfo = new UndoObjectInfo() { Index = Index, Type = Type };

                // The copy holds the result of InputObject.Clone() rather than the same reference,
                // so later edits to the live object do not go through this record.
                if (InputObject != null)
                {
                    oUndoInfo.InputObject = InputObject.Clone() as InputObject;
                }
                else
                {
                    // A record without an input object copies as one without an input object.
                    oUndoInfo.InputObject = null;
                }

                // Returns a new record, separate from the one it was copied from.
                return oUndoInfo;
            }

            /// <summary>
            /// 編集情報の生成
            /// </summary>
            /// <param name="eType">編集タイプ</param>
            /// <param name="nIndex">削除時・移動の前のインデックス</param>
            /// <param name="oInputObject">入力オブジェクト</param>
            /// <returns>Undo情報</returns>
            public static UndoObjectInfo Create(EnumObjectEditType eType, int nIndex, InputObject oInputObject)
            {
                // oInputObject must not be null, because Clone is called on it directly; the
                // record stores that clone, not the caller's object.
                UndoObjectInfo oUndoInfo = new UndoObjectInfo()
                {
                    Type = eType,
                    Index = nIndex,
                    InputObject = oInputObject.Clone() as Data.InputObject
                };

                // Returns the new record holding the cloned input object.
                return oUndoInfo;
            }
        }

        /// <summary>
        /// Undo情報リスト
        /// </summary>
        protected class ArrayOfUndoObjectInfo : List<UndoObjectInfo>
        {
            /// <summary>
            /// 複製
            /// </summary>
            /// <returns></returns>
            public ArrayOfUndoObjectInfo Clone()
            {
                // Builds a new list of the same type for the copies.
                ArrayOfUndoObjectInfo oInfos = new ArrayOfUndoObjectInfo();

                // Each entry is cloned in order, so the copy keeps the original order of the undo
                // records; a null entry would throw.
                foreach (var oItem in this)
                {
                    oInfos.Add(oItem.Clone());
                }

                // Returns the new list with the cloned records.
                return oInfos;
            }
        }
        #endregion

        #region オブジェクト配置状態のUNDO/REDO情報

        /// <summary>
        /// 入力プリミティブの選択状態
        /// </summary>
        public class UndoSelectedInfo
        {
            /// <summary>
            /// 入力プリミティブID
            /// </summary>
            public string ObjectID { get; set; }
            /// <summary>
            /// 入力プリミティブTYPE
            /// </summary>
            public Type ObjectType { get; set; }
            /// <summary>
            /// 新しい入力プリミティブ選択状態
            /// </summary>
            public UndoSelectedInfo(string sObjectID,Type oObjectType)
            {
                // Stores the input's ID and runtime type so that the selection can be matched back
                // to objects of the same kind on undo or redo.
                ObjectID = sObjectID;
                ObjectType = oObjectType;
            }
        }
        #endregion

        #region Undo/Redo用情報

        /// <summary>
        /// Undo/Redo用情報
        /// </summary>
        protected partial class MyUndoRedoItem
        {
            /// <summary>
            /// 編集種別
            /// </summary>
            public EnumBufferType Type { get; set; }

            /// <summary>
            /// 入力オブジェクト
            /// </summary>
            public object Data { get; set; }

            /// <summary>
            /// 前レジストバックアップ情報
            /// </summary>
            public bool IsInputActive { get; set; }

            /// <summary>
            /// オブジェクトの配置状態保存用
            /// </summary>
            public List<UndoSelectedInfo> UndoSelectedInfos { get; set; }
            /// <summary>
            /// オブジェクトのTAB情報保存用
            /// </summary>
            public SortedList<string, int> UndoInputOrderInfos { get; set; }

            /// <summary>
            /// オブジェクトのOrder情報保存用
            /// </summary>
            public SortedList<string, int> UndoZOrderInfos { get; set; }

            /// <summary>
            /// Canvas幅
            /// </summary>
            public double CanvasWidth { get; set; }

            /// <summary>
            /// Canvas高さ
            /// </summary>
            public double CanvasHeight { get; set; }
        }
        #endregion
    }
}
