/*
 * Gathers the program's error and warning codes, and a few message names, as string constants
 * nested in empty structs. Each value is named by its path, such as
 * ErrorItemFactory.Code.Print.CloudPrint.E_Printers. Code splits into the Data, File and Print
 * groups, and Message sits beside Code. The structs hold no fields, properties or methods, so
 * nothing here has state or needs calls in any order. Because C# copies const values into the code
 * that reads them at compile time, a changed value reaches other assemblies only after they are
 * rebuilt.
 */
using System;

namespace TELRIVIA.MLV5.Common.Error
{
    /// <summary>
    /// Has no instance members besides the empty constructor. Every value lives in a nested struct
    /// and is reached through the type name, so an instance gives access to nothing extra.
    /// </summary>
    public class ErrorItemFactory
    {
        /// <summary>
        /// Empty public constructor; there is no instance state to set up.
        /// </summary>
        public ErrorItemFactory()
        {
        }

        /// <summary>
        /// Every constant under Code is Err or Wrn followed by eight digits. Throughout Code, a
        /// member named E_ holds an Err value and a member named W_ holds a Wrn value. Being const,
        /// these values can serve as switch case labels and attribute arguments. The same member
        /// name appears in several structs with different values, so the full nesting path decides
        /// which code is meant.
        /// </summary>
        public struct Code
        {
            /// <summary>
            /// Groups the codes for taking in data; its only member is DataImport.
            /// </summary>
            public struct Data
            {
                /// <summary>
                /// Holds two parallel groups, HeaderData and RowData, whose Input structs declare
                /// the same member names in the same order.
                /// </summary>
                public struct DataImport
                {
                    /// <summary>
                    /// Contains only the Input struct, which holds the header-side codes.
                    /// </summary>
                    public struct HeaderData
                    {
                        /// <summary>
                        /// Holds 52 error codes and no warnings, Err15000001 to Err15000052,
                        /// numbered without gaps in declaration order. The six check table codes
                        /// come in plain and Global pairs (25/26, 27/28, 29/30). Fifteen
                        /// InputTypeCheck codes, 03 to 17, cover the input kinds.
                        /// </summary>
                        public struct Input
                        {
                            /// <summary>
                            /// Err15000001 ヘッダデータ取込（入力チェック）の未入力エラー
                            /// </summary>
                            public const string E_NoInput = "Err15000001";

                            /// <summary>
                            ///  Err15000002 ヘッダデータ取込（入力チェック）の長さオーバーエラー
                            /// </summary>
                            public const string E_FullLength = "Err15000002";

                            /// <summary>
                            ///  Err15000003 ヘッダデータ取込（入力チェック）の入力種チェック（数字）エラー
                            /// </summary>
                            public const string E_InputTypeCheckNumeric = "Err15000003";

                            /// <summary>
                            /// Err15000004 ヘッダデータ取込（入力チェック）の入力種チェック（アルファベット）エラー
                            /// </summary>
                            public const string E_InputTypeCheckAlpha = "Err15000004";

                            /// <summary>
                            /// Err15000005 ヘッダデータ取込（入力チェック）の入力種チェック（英数字）エラー
                            /// </summary>
                            public const string E_InputTypeCheckAlphaNumeric = "Err15000005";

                            /// <summary>
                            /// Err15000006 ヘッダデータ取込（入力チェック）の入力種チェック（１バイト文字）エラー
                            /// </summary>
                            public const string E_InputTypeCheckSingleByte = "Err15000006";

                            /// <summary>
                            /// Err15000007 ヘッダデータ取込（入力チェック）の入力種チェック（２バイト文字）エラー
                            /// </summary>
                            public const string E_InputTypeCheckMultiByte = "Err15000007";

                            /// <summary>
                            /// Err15000008 ヘッダデータ取込（入力チェック）の入力種チェック（日付形式）エラー
                            /// </summary>
                            public const string E_InputTypeCheckDateFormat = "Err15000008";

                            /// <summary>
                            /// Err15000009 ヘッダデータ取込（入力チェック）の入力種チェック（年）エラー
                            /// </summary>
                            public const string E_InputTypeCheckDateYear = "Err15000009";

                            /// <summary>
                            /// Err15000010 ヘッダデータ取込（入力チェック）の入力種チェック（月）エラー
                            /// </summary>
                            public const string E_InputTypeCheckDateMonth = "Err15000010";

                            /// <summary>
                            /// Err15000011 ヘッダデータ取込（入力チェック）の入力種チェック（日）エラー
                            /// </summary>
                            public const string E_InputTypeCheckDateDay = "Err15000011";

                            /// <summary>
                            /// Err15000012 ヘッダデータ取込（入力チェック）の入力種チェック（時）エラー
                            /// </summary>
                            public const string E_InputTypeCheckDateHour = "Err15000012";

                            /// <summary>
                            /// Err15000013 ヘッダデータ取込（入力チェック）の入力種チェック（分）エラー
                            /// </summary>
                            public const string E_InputTypeCheckDateMinute = "Err15000013";

                            /// <summary>
                            /// Err15000014 ヘッダデータ取込（入力チェック）の入力種チェック（週）エラー
                            /// </summary>
                            public const string E_InputTypeCheckDateWeek = "Err15000014";

                            /// <summary>
                            /// Err15000015 ヘッダデータ取込（入力チェック）の入力種チェック（16進）エラー
                            /// </summary>
                            public const string E_InputTypeCheckHex = "Err15000015";

                            /// <summary>
                            /// Err15000016 ヘッダデータ取込（入力チェック）の入力種チェック（CODE39）エラー
                            /// </summary>
                            public const string E_InputTypeCheckCODE39 = "Err15000016";

                            /// <summary>
                            /// Err15000017 ヘッダデータ取込（入力チェック）の入力種チェック（CODABER_NW7）エラー
                            /// </summary>
                            public const string E_InputTypeCheckCODABER_NW7 = "Err15000017";

                            /// <summary>
                            ///  Err15000018 ヘッダデータ取込（入力チェック）のチェックデジット設定エラー
                            /// </summary>
                            public const string E_CheckSettings = "Err15000018";

                            /// <summary>
                            /// Err15000019 ヘッダデータ取込（入力チェック）のチェックデジット対象外エラー
                            /// </summary>
                            public const string E_CheckCDVariable = "Err15000019";

                            /// <summary>
                            /// Err15000020 ヘッダデータ取込（入力チェック）のCODE39_MOD43のチェックデジット長オーバーエラー
                            /// </summary>
                            public const string E_CheckCDLengthCODE39_MOD43 = "Err15000020";

                            /// <summary>
                            /// Err15000021 ヘッダデータ取込（入力チェック）のチェックデジット長オーバーエラー
                            /// </summary>
                            public const string E_CheckCDLength = "Err15000021";

                            /// <summary>
                            /// Err15000022 ヘッダデータ取込（入力チェック）のチェックデジット不一致エラー
                            /// </summary>
                            public const string E_CheckCDUnmatch = "Err15000022";

                            /// <summary>
                            /// Err15000023 ヘッダデータ取込（入力チェック）のチェックデジット計算桁数不正エラー
                            /// </summary>
                            public const string E_CheckCDDidit = "Err15000023";

                            /// <summary>
                            /// Err15000024 ヘッダデータ取込（入力チェック）のチェックデジット計算エラー
                            /// </summary>
                            public const string E_CheckCDCalculation = "Err15000024";

                            /// <summary>
                            /// Err15000025 ヘッダデータ取込（入力チェック）のチェック表エラー
                            /// </summary>
                            public const string E_CheckTableGetCheckTable = "Err15000025";

                            /// <summary>
                            /// Err15000026 ヘッダデータ取込（入力チェック）のチェック表_グローバルチェック表エラー
                            /// </summary>
                            public const string E_CheckTableGetCheckTableGlobal = "Err15000026";

                            /// <summary>
                            /// Err15000027 ヘッダデータ取込（入力チェック）のチェック表対象外エラー
                            /// </summary>
                            public const string E_CheckTableGetTable = "Err15000027";

                            /// <summary>
                            /// Err15000028 ヘッダデータ取込（入力チェック）のチェック表対象外_グローバルチェック表エラー
                            /// </summary>
                            public const string E_CheckTableGetTableGlobal = "Err15000028";

                            /// <summary>
                            /// Err15000029 ヘッダデータ取込（入力チェック）のチェック表不一致エラー
                            /// </summary>
                            public const string E_CheckTableUnmatch = "Err15000029";

                            /// <summary>
                            /// Err15000030 ヘッダデータ取込（入力チェック）のチェック表不一致_グローバルチェック表エラー
                            /// </summary>
                            public const string E_CheckTableUnmatchGlobal = "Err15000030";

                            /// <summary>
                            /// Err15000031 ヘッダデータ取込（入力チェック）の端数チェック桁数エラー
                            /// </summary>
                            public const string E_CheckPriceRoundLength = "Err15000031";

                            /// <summary>
                            /// Err15000032 ヘッダデータ取込（入力チェック）の条件チェック　演算対象外エラー
                            /// </summary>
                            public const string E_CheckConditionVariable = "Err15000032";

                            /// <summary>
                            /// Err15000033 ヘッダデータ取込（入力チェック）の条件チェック　演算エラー
                            /// </summary>
                            public const string E_CheckConditionCalculation = "Err15000033";

                            /// <summary>
                            /// Err15000034 ヘッダデータ取込（入力チェック）の条件チェック　条件相違エラー
                            /// </summary>
                            public const string E_CheckConditionUnmatch = "Err15000034";

                            /// <summary>
                            /// Err15000035 ヘッダデータ取込（入力チェック）の日付入力チェック　入力フォーマットエラー
                            /// </summary>
                            public const string E_CheckDateRangeFormat = "Err15000035";

                            /// <summary>
                            /// Err15000036 ヘッダデータ取込（入力チェック）の日付入力チェック　日付取得エラー
                            /// </summary>
                            public const string E_CheckDateRangeGetDateException = "Err15000036";

                            /// <summary>
                            /// Err15000037 ヘッダデータ取込（入力チェック）の日付入力チェック　入力値下限値エラー
                            /// </summary>
                            public const string E_CheckDateRangeLower = "Err15000037";

                            /// <summary>
                            /// Err15000038 ヘッダデータ取込（入力チェック）の日付入力チェック　入力値上限値エラー
                            /// </summary>
                            public const string E_CheckDateRangeUpper = "Err15000038";

                            /// <summary>
                            /// Err15000039 ヘッダデータ取込（入力チェック）の特殊チェック　アイテム名取得エラー
                            /// </summary>
                            public const string E_CheckSpecialGetItemName = "Err15000039";

                            /// <summary>
                            /// Err15000040 ヘッダデータ取込（入力チェック）の特殊チェック　アイテム取得エラー
                            /// </summary>
                            public const string E_CheckSpecialGetItem = "Err15000040";

                            /// <summary>
                            /// Err15000041 ヘッダデータ取込（入力チェック）の特殊チェック　識別子桁数エラー
                            /// </summary>
                            public const string E_CheckSpecialVCodeDigit = "Err15000041";

                            /// <summary>
                            /// Err15000042 ヘッダデータ取込（入力チェック）の特殊チェック　全体数値桁数エラー
                            /// </summary>
                            public const string E_CheckSpecialVCodeAllLength = "Err15000042";

                            /// <summary>
                            /// Err15000043 ヘッダデータ取込（入力チェック）の特殊チェック　チェックデジット桁数エラー
                            /// </summary>
                            public const string E_CheckSpecialVCodeCheckDigit = "Err15000043";

                            /// <summary>
                            /// Err15000044 ヘッダデータ取込（入力チェック）の特殊チェック　無効な識別子エラー
                            /// </summary>
                            public const string E_CheckSpecialVCodeInvalidValue = "Err15000044";

                            /// <summary>
                            /// Err15000045 ヘッダデータ取込（入力チェック）の特殊チェック　フォーマットエラー
                            /// </summary>
                            public const string E_CheckSpecialVCodeFormat = "Err15000045";

                            /// <summary>
                            /// Err15000046 ヘッダデータ取込（入力チェック）のRFID　Hex入力種チェック
                            /// </summary>
                            public const string E_CheckRFIDInputFormatHexError = "Err15000046";

                            /// <summary>
                            /// Err15000047 ヘッダデータ取込（入力チェック）のRFID　最小文字列長エラー
                            /// </summary>
                            public const string E_CheckRFIDMinLengthError = "Err15000047";

                            /// <summary>
                            /// Err15000048 ヘッダデータ取込（入力チェック）のRFID　最大文字列長エラー
                            /// </summary>
                            public const string E_CheckRFIDMaxLengthError = "Err15000048";

                            /// <summary>
                            /// Err15000049 ヘッダデータ取込（入力チェック）のRFID　文字数単位エラー
                            /// </summary>
                            public const string E_CheckRFIDMultipleError = "Err15000049";

                            /// <summary>
                            /// Err15000050 ヘッダデータ取込（入力チェック）のAI　文字列yyエラー
                            /// </summary>
                            public const string E_CheckAIFormatError = "Err15000050";

                            /// <summary>
                            /// Err15000051 ヘッダデータ取込（入力チェック）のフィルター値エラー
                            /// </summary>
                            public const string E_CheckFilterValueError = "Err15000051";
                            /// <summary>
                            /// Err15000052 ヘッダデータ取込（入力チェック）のRFID　Binary入力種チェック
                            /// </summary>
                            public const string E_CheckRFIDInputFormatBinaryError = "Err15000052";
                        }
                    }

                    /// <summary>
                    /// Counterpart of HeaderData for row data; like it, it contains only an Input
                    /// struct.
                    /// </summary>
                    public struct RowData
                    {
                        /// <summary>
                        /// Matches HeaderData.Input name for name and suffix for suffix, but each
                        /// value here starts Err16 where the header version starts Err15. For
                        /// example, E_NoInput is Err16000001 here and Err15000001 there. A check
                        /// added to only one list has no counterpart code in the other.
                        /// </summary>
                        public struct Input
                        {
                            /// <summary>
                            /// Err16000001 明細データ取込（入力チェック）の未入力エラー
                            /// </summary>
                            public const string E_NoInput = "Err16000001";

                            /// <summary>
                            ///  Err16000002 明細データ取込（入力チェック）の長さオーバーエラー
                            /// </summary>
                            public const string E_FullLength = "Err16000002";

                            /// <summary>
                            ///  Err16000003 明細データ取込（入力チェック）の入力種チェック（数字）エラー
                            /// </summary>
                            public const string E_InputTypeCheckNumeric = "Err16000003";

                            /// <summary>
                            /// Err16000004 明細データ取込（入力チェック）の入力種チェック（アルファベット）エラー
                            /// </summary>
                            public const string E_InputTypeCheckAlpha = "Err16000004";

                            /// <summary>
                            /// Err16000005 明細データ取込（入力チェック）の入力種チェック（英数字）エラー
                            /// </summary>
                            public const string E_InputTypeCheckAlphaNumeric = "Err16000005";

                            /// <summary>
                            /// Err16000006 明細データ取込（入力チェック）の入力種チェック（１バイト文字）エラー
                            /// </summary>
                            public const string E_InputTypeCheckSingleByte = "Err16000006";

                            /// <summary>
                            /// Err16000007 明細データ取込（入力チェック）の入力種チェック（２バイト文字）エラー
                            /// </summary>
                            public const string E_InputTypeCheckMultiByte = "Err16000007";

                            /// <summary>
                            /// Err16000008 明細データ取込（入力チェック）の入力種チェック（日付形式）エラー
                            /// </summary>
                            public const string E_InputTypeCheckDateFormat = "Err16000008";

                            /// <summary>
                            /// Err16000009 明細データ取込（入力チェック）の入力種チェック（年）エラー
                            /// </summary>
                            public const string E_InputTypeCheckDateYear = "Err16000009";

                            /// <summary>
                            /// Err16000010 明細データ取込（入力チェック）の入力種チェック（月）エラー
                            /// </summary>
                            public const string E_InputTypeCheckDateMonth = "Err16000010";

                            /// <summary>
                            /// Err16000011 明細データ取込（入力チェック）の入力種チェック（日）エラー
                            /// </summary>
                            public const string E_InputTypeCheckDateDay = "Err16000011";

                            /// <summary>
                            /// Err16000012 明細データ取込（入力チェック）の入力種チェック（時）エラー
                            /// </summary>
                            public const string E_InputTypeCheckDateHour = "Err16000012";

                            /// <summary>
                            /// Err16000013 明細データ取込（入力チェック）の入力種チェック（分）エラー
                            /// </summary>
                            public const string E_InputTypeCheckDateMinute = "Err16000013";

                            /// <summary>
                            /// Err16000014 明細データ取込（入力チェック）の入力種チェック（週）エラー
                            /// </summary>
                            public const string E_InputTypeCheckDateWeek = "Err16000014";

                            /// <summary>
                            /// Err16000015 明細データ取込（入力チェック）の入力種チェック（16進）エラー
                            /// </summary>
                            public const string E_InputTypeCheckHex = "Err16000015";

                            /// <summary>
                            /// Err16000016 明細データ取込（入力チェック）の入力種チェック（CODE39）エラー
                            /// </summary>
                            public const string E_InputTypeCheckCODE39 = "Err16000016";

                            /// <summary>
                            /// Err16000017 明細データ取込（入力チェック）の入力種チェック（CODABER_NW7）エラー
                            /// </summary>
                            public const string E_InputTypeCheckCODABER_NW7 = "Err16000017";

                            /// <summary>
                            ///  Err16000018 明細データ取込（入力チェック）のチェックデジット設定エラー
                            /// </summary>
                            public const string E_CheckSettings = "Err16000018";

                            /// <summary>
                            /// Err16000019 明細データ取込（入力チェック）のチェックデジット対象外エラー
                            /// </summary>
                            public const string E_CheckCDVariable = "Err16000019";

                            /// <summary>
                            /// Err16000020 明細データ取込（入力チェック）のCODE39_MOD43のチェックデジット長オーバーエラー
                            /// </summary>
                            public const string E_CheckCDLengthCODE39_MOD43 = "Err16000020";

                            /// <summary>
                            /// Err16000021 明細データ取込（入力チェック）のチェックデジット長オーバーエラー
                            /// </summary>
                            public const string E_CheckCDLength = "Err16000021";

                            /// <summary>
                            /// Err16000022 明細データ取込（入力チェック）のチェックデジット不一致エラー
                            /// </summary>
                            public const string E_CheckCDUnmatch = "Err16000022";

                            /// <summary>
                            /// Err16000023 明細データ取込（入力チェック）のチェックデジット計算桁数不正エラー
                            /// </summary>
                            public const string E_CheckCDDidit = "Err16000023";

                            /// <summary>
                            /// Err16000024 明細データ取込（入力チェック）のチェックデジット計算エラー
                            /// </summary>
                            public const string E_CheckCDCalculation = "Err16000024";

                            /// <summary>
                            /// Err16000025 明細データ取込（入力チェック）のチェック表エラー
                            /// </summary>
                            public const string E_CheckTableGetCheckTable = "Err16000025";

                            /// <summary>
                            /// Err16000026 明細データ取込（入力チェック）のチェック表_グローバルチェック表エラー
                            /// </summary>
                            public const string E_CheckTableGetCheckTableGlobal = "Err16000026";

                            /// <summary>
                            /// Err16000027 明細データ取込（入力チェック）のチェック表対象外エラー
                            /// </summary>
                            public const string E_CheckTableGetTable = "Err16000027";

                            /// <summary>
                            /// Err16000028 明細データ取込（入力チェック）のチェック表対象外_グローバルチェック表エラー
                            /// </summary>
                            public const string E_CheckTableGetTableGlobal = "Err16000028";

                            /// <summary>
                            /// Err16000029 明細データ取込（入力チェック）のチェック表不一致エラー
                            /// </summary>
                            public const string E_CheckTableUnmatch = "Err16000029";

                            /// <summary>
                            /// Err16000030 明細データ取込（入力チェック）のチェック表不一致_グローバルチェック表エラー
                            /// </summary>
                            public const string E_CheckTableUnmatchGlobal = "Err16000030";

                            /// <summary>
                            /// Err16000031 明細データ取込（入力チェック）の端数チェック桁数エラー
                            /// </summary>
                            public const string E_CheckPriceRoundLength = "Err16000031";

                            /// <summary>
                            /// Err16000032 明細データ取込（入力チェック）の条件チェック　演算対象外エラー
                            /// </summary>
                            public const string E_CheckConditionVariable = "Err16000032";

                            /// <summary>
                            /// Err16000033 明細データ取込（入力チェック）の条件チェック　演算エラー
                            /// </summary>
                            public const string E_CheckConditionCalculation = "Err16000033";

                            /// <summary>
                            /// Err16000034 明細データ取込（入力チェック）の条件チェック　条件相違エラー
                            /// </summary>
                            public const string E_CheckConditionUnmatch = "Err16000034";

                            /// <summary>
                            /// Err16000035 明細データ取込（入力チェック）の日付入力チェック　入力フォーマットエラー
                            /// </summary>
                            public const string E_CheckDateRangeFormat = "Err16000035";

                            /// <summary>
                            /// Err16000036 明細データ取込（入力チェック）の日付入力チェック　日付取得エラー
                            /// </summary>
                            public const string E_CheckDateRangeGetDateException = "Err16000036";

                            /// <summary>
                            /// Err16000037 明細データ取込（入力チェック）の日付入力チェック　入力値下限値エラー
                            /// </summary>
                            public const string E_CheckDateRangeLower = "Err16000037";

                            /// <summary>
                            /// Err16000038 明細データ取込（入力チェック）の日付入力チェック　入力値上限値エラー
                            /// </summary>
                            public const string E_CheckDateRangeUpper = "Err16000038";

                            /// <summary>
                            /// Err16000039 明細データ取込（入力チェック）の特殊チェック　アイテム名取得エラー
                            /// </summary>
                            public const string E_CheckSpecialGetItemName = "Err16000039";

                            /// <summary>
                            /// Err16000040 明細データ取込（入力チェック）の特殊チェック　アイテム取得エラー
                            /// </summary>
                            public const string E_CheckSpecialGetItem = "Err16000040";

                            /// <summary>
                            /// Err16000041 明細データ取込（入力チェック）の特殊チェック　識別子桁数エラー
                            /// </summary>
                            public const string E_CheckSpecialVCodeDigit = "Err16000041";

                            /// <summary>
                            /// Err16000042 明細データ取込（入力チェック）の特殊チェック　全体数値桁数エラー
                            /// </summary>
                            public const string E_CheckSpecialVCodeAllLength = "Err16000042";

                            /// <summary>
                            /// Err16000043 明細データ取込（入力チェック）の特殊チェック　チェックデジット桁数エラー
                            /// </summary>
                            public const string E_CheckSpecialVCodeCheckDigit = "Err16000043";

                            /// <summary>
                            /// Err16000044 明細データ取込（入力チェック）の特殊チェック　無効な識別子エラー
                            /// </summary>
                            public const string E_CheckSpecialVCodeInvalidValue = "Err16000044";

                            /// <summary>
                            /// Err16000045 明細データ取込（入力チェック）の特殊チェック　フォーマットエラー
                            /// </summary>
                            public const string E_CheckSpecialVCodeFormat = "Err16000045";

                            /// <summary>
                            /// Err16000046 明細データ取込（入力チェック）のRFIDチェック　Hex入力種チェック
                            /// </summary>
                            public const string E_CheckRFIDInputFormatHexError = "Err16000046";

                            /// <summary>
                            /// Err16000047 明細データ取込（入力チェック）のRFIDチェック　最小文字列長エラー
                            /// </summary>
                            public const string E_CheckRFIDMinLengthError = "Err16000047";

                            /// <summary>
                            /// Err16000048 明細データ取込（入力チェック）のRFIDチェック　最大文字列長エラー
                            /// </summary>
                            public const string E_CheckRFIDMaxLengthError = "Err16000048";

                            /// <summary>
                            /// Err16000049 明細データ取込（入力チェック）のRFIDチェック　文字数単位エラー
                            /// </summary>
                            public const string E_CheckRFIDMultipleError = "Err16000049";

                            /// <summary>
                            /// Err16000050 明細データ取込（入力チェック）のAI　文字列yyエラー
                            /// </summary>
                            public const string E_CheckAIFormatError = "Err16000050";

                            /// <summary>
                            /// Err16000051 明細データ取込（入力チェック）のフィルター値エラー
                            /// </summary>
                            public const string E_CheckFilterValueError = "Err16000051";

                            /// <summary>
                            /// Err16000052 明細データ取込（入力チェック）のRFIDチェック　Binary入力種エラー
                            /// </summary>
                            public const string E_CheckRFIDInputFormatBinaryError = "Err16000052";
                        }
                    }
                }
            }

            /// <summary>
            /// Groups file-related codes and holds only ReferFile. Inside Code, an unqualified File
            /// names this struct.
            /// </summary>
            public struct File
            {
                /// <summary>
                /// Holds a single warning, Wrn00000001, and no error code.
                /// </summary>
                public struct ReferFile
                {
                    /// <summary>
                    /// Wrn00000001 バージョン不一致警告
                    /// </summary>
                    public const string W_VersionUnmatch = "Wrn00000001";
                }
            }

            /// <summary>
            /// The largest group, with fifteen direct sub-structs. Each uses a different leading
            /// digit pair, for example 14 for CloudPrint, 09 for PrinterCommand and 99 for
            /// UserCancel. The sub-structs are declared in name order, not code order, so their
            /// position says nothing about their numbers.
            /// </summary>
            public struct Print
            {
                /// <summary>
                /// Two warnings only, Wrn13000001 and Wrn13000002, numbered one after the other; no
                /// error codes are defined here.
                /// </summary>
                public struct AfterPrintInfo
                {
                    /// <summary>
                    /// Wrn13000001 後処理共通情報    [処理]印刷フラグ設定 [理由]処理成功時のみ
                    /// </summary>
                    public const string W_SetPrintFlag = "Wrn13000001";
                    /// <summary>
                    /// Second warning of the group, numbered right after W_SetPrintFlag and sharing
                    /// its name as a prefix; it has no doc comment of its own.
                    /// </summary>
                    public const string W_SetPrintFlagOutputHistory = "Wrn13000002";
                }
                /// <summary>
                /// Nine error codes and no warnings, Err14000001 to Err14000009 in unbroken order.
                /// They run from printer lookup through upload and print request to completion and
                /// cancel.
                /// </summary>
                public struct CloudPrint
                {
                    /// <summary>
                    /// Err14000001 プリンター取得エラー
                    /// </summary>
                    public const string E_Printers = "Err14000001";

                    /// <summary>
                    /// Err14000002 印刷リクエストエラー
                    /// </summary>
                    public const string E_PrintRequest = "Err14000002";

                    /// <summary>
                    /// Err14000003 ファイルアップロードエラー
                    /// </summary>
                    public const string E_UploadFile = "Err14000003";

                    /// <summary>
                    /// Err14000004 アップロード完了リクエストエラー
                    /// </summary>
                    public const string E_UploadCompleteRequest = "Err14000004";

                    /// <summary>
                    ///  Err14000005 印刷リクエスト完了エラー
                    /// </summary>
                    public const string E_PrintRequestComplete = "Err14000005";

                    /// <summary>
                    ///  Err14000006 DeviceId取得エラー
                    /// </summary>
                    public const string E_NotFoundDeviceId = "Err14000006";

                    /// <summary>
                    ///  Err14000007 印刷キャンセル　ポーリング中エラー
                    /// </summary>
                    public const string E_PrintCancelResponse = "Err14000007";

                    /// <summary>
                    ///  Err14000008 クラウド連携印刷エラー
                    /// </summary>
                    public const string E_CloudPrintError = "Err14000008";

                    /// <summary>
                    ///  Err14000009 アップロードファイル取得エラー
                    /// </summary>
                    public const string E_GetUploadFileError = "Err14000009";
                }
                /// <summary>
                /// Holds one warning, Wrn11000001, and no error code.
                /// </summary>
                public struct CounterHistory
                {
                    /// <summary>
                    /// Wrn11000001 カウンター履歴情報  [処理]出力 [理由]処理成功時のみ
                    /// </summary>
                    public const string W_AppendCounterHistory = "Wrn11000001";
                }
                /// <summary>
                /// Holds one error code, Err05010001.
                /// </summary>
                public struct DataFile
                {
                    /// <summary>
                    ///  Err05010001 可変データファイルの作成エラー
                    /// </summary>
                    public const string E_CreateVariableDataFile = "Err05010001";
                }
                /// <summary>
                /// Codes for the design object data file, split by object kind. Every value starts
                /// with 07, and the next digit pair marks the kind: Common 01, Text 02, Barcode 03,
                /// TwoDimensionCode 04, CompositeSymbol 05, Graphic 06, RFID 07. The structs are
                /// declared alphabetically, so their order does not follow these numbers.
                /// </summary>
                public struct DesignObjectDataFile
                {
                    /// <summary>
                    /// An error and a warning share the digits 07030102, so only the Err or Wrn
                    /// prefix tells them apart. E_NotFoundSymbolList at 07030101 has no warning
                    /// partner.
                    /// </summary>
                    public struct Barcode
                    {
                        /// <summary>
                        /// Err07030101 バーコードファイル（シンボルリスト）が開けない
                        /// </summary>
                        public const string E_NotFoundSymbolList = "Err07030101";
                        /// <summary>
                        ///  Err07030102 チェックデジットの計算でエラー
                        /// </summary>
                        public const string E_CalucurateCheckDigit = "Err07030102";
                        /// <summary>
                        ///  Wrn07030102 チェックデジットの計算でエラー
                        /// </summary>
                        public const string W_CalucurateCheckDigit = "Wrn07030102";
                    }
                    /// <summary>
                    /// Codes shared by all object kinds. E_CreateDesignObjectDataFile ends in 0001
                    /// while the others end in 01xx. The not-found-variable and AI conversion codes
                    /// each exist as an Err/Wrn pair with the same digits, and the last three, 0103
                    /// to 0105, are errors only.
                    /// </summary>
                    public struct Common
                    {
                        /// <summary>
                        ///  Err07010001 デザインオブジェクト印字ファイルの作成エラー
                        /// </summary>
                        public const string E_CreateDesignObjectDataFile = "Err07010001";
                        /// <summary>
                        ///  Wrn07010101 編集対象が見つからない
                        /// </summary>
                        public const string W_NotFoundVariable = "Wrn07010101";
                        /// <summary>
                        ///  Err07010101 編集対象が見つからない
                        /// </summary>
                        public const string E_NotFoundVariable = "Err07010101";
                        /// <summary>
                        ///  Err07010102 AIデータの変換に失敗
                        /// </summary>
                        public const string E_ConvertAIData = "Err07010102";
                        /// <summary>
                        ///  Wrn07010102 AIデータの変換に失敗
                        /// </summary>
                        public const string W_ConvertAIData = "Wrn07010102";

                        /// <summary>
                        ///  Err07010103 未サポートバリアブル
                        /// </summary>
                        public const string E_NotSupportVariable = "Err07010103";

                        /// <summary>
                        ///  Err07010104 印字振分け判定でのエラー
                        /// </summary>
                        public const string E_JudgePrintOutObject = "Err07010104";
                        /// <summary>
                        /// Err07010105 シンボル描画でエラー
                        /// </summary>
                        public const string E_SymbolDrawing = "Err07010105";
                    }
                    /// <summary>
                    /// Holds one error code, Err07050101.
                    /// </summary>
                    public struct CompositeSymbol
                    {
                        /// <summary>
                        /// Err07050101 複合シンボルファイル（シンボルリスト）が開けない
                        /// </summary>
                        public const string E_NotFoundSymbolList = "Err07050101";
                    }
                    /// <summary>
                    /// Three Err/Wrn pairs, each pair sharing its digits: 07060101, 07060102 and
                    /// 07060103.
                    /// </summary>
                    public struct Graphic
                    {
                        /// <summary>
                        ///  Wrn07060101 ファイルが見つからない
                        /// </summary>
                        public const string W_NotFoundGraphicFile = "Wrn07060101";
                        /// <summary>
                        ///  Err07060101 ファイルが見つからない
                        /// </summary>
                        public const string E_NotFoundGraphicFile = "Err07060101";
                        /// <summary>
                        ///  Wrn07060102 互換性のないファイル形式
                        /// </summary>
                        public const string W_IncommensurateGraphic = "Wrn07060102";
                        /// <summary>
                        ///  Err07060102 互換性のないファイル形式
                        /// </summary>
                        public const string E_IncommensurateGraphic = "Err07060102";
                        /// <summary>
                        ///  Wrn07060103 図形オブジェクト未選択
                        /// </summary>
                        public const string W_NotFoundGraphicObject = "Wrn07060103";
                        /// <summary>
                        ///  Err07060103 図形オブジェクト未選択
                        /// </summary>
                        public const string E_NotFoundGraphicObject = "Err07060103";
                    }

                    /// <summary>
                    /// Five error codes, Err07070101 to Err07070105, documented with plain line
                    /// comments instead of XML summaries, so tools that read XML documentation show
                    /// nothing for them. EditItem.RFID is a different struct with the same name.
                    /// </summary>
                    public struct RFID
                    {
                        // 無効な入力種
                        public const string E_InvalidInputType = "Err07070101";

                        // 最小文字列長無効
                        public const string E_InvalidMinLength = "Err07070102";

                        // 最大文字列長無効
                        public const string E_InvalidMaxLength = "Err07070103";

                        // 文字数単位無効
                        public const string E_InvalidLength = "Err07070104";

                        // 無効な入力種Binary
                        public const string E_InvalidInputTypeBinary = "Err07070105";
                    }

                    /// <summary>
                    /// Codes for text objects: Err07020101, an Err/Wrn pair on 07020102, then
                    /// errors 07020103 to 07020106. The doc comment of
                    /// E_NotAvailableFontWidthDataTag leaves out its code, unlike the others.
                    /// </summary>
                    public struct Text
                    {
                        /// <summary>
                        ///  Err07020101 フォントファイル（フォントリスト）が開けない
                        /// </summary>
                        public const string E_NotFoundFontList = "Err07020101";
                        /// <summary>
                        ///  Err07020102 チェックデジットの計算でエラー
                        /// </summary>
                        public const string E_CalucurateCheckDigit = "Err07020102";
                        /// <summary>
                        ///  Wrn07020102 チェックデジットの計算でエラー
                        /// </summary>
                        public const string W_CalucurateCheckDigit = "Wrn07020102";
                        /// <summary>
                        ///  Err07020103 対象文字数と記号設定
                        /// </summary>
                        public const string E_InvalidFormatDataTag = "Err07020103";
                        /// <summary>
                        ///  Err07020104 Defined by Variableで記号が対象外
                        /// </summary>
                        public const string E_NotAvailableVariableAsDataTag = "Err07020104";
                        /// <summary>
                        ///  Err07020105 CD設定の記号設定が対象外
                        /// </summary>
                        public const string E_NotAvailableCdWithDataTag = "Err07020105";
                        /// <summary>
                        /// 可変文字フォントのフォント幅が0以下です。
                        /// </summary>
                        public const string E_NotAvailableFontWidthDataTag = "Err07020106";
                    }
                    /// <summary>
                    /// Holds one error code, Err07040101.
                    /// </summary>
                    public struct TwoDimensionCode
                    {
                        /// <summary>
                        ///  Err07040101 2次元コードファイル（シンボルリスト）が開けない
                        /// </summary>
                        public const string E_NotFoundSymbolList = "Err07040101";
                    }
                }
                /// <summary>
                /// Codes for item editing, all starting with 06. The next digit pair marks the kind
                /// of edit: EditParameter 01, DateTime 02, Copy 03, Calculate 04, Join 05,
                /// Condition 06, Symbol 07, RFID 08. Within EditItem, an unqualified DateTime
                /// refers to the nested struct below, not System.DateTime.
                /// </summary>
                public struct EditItem
                {
                    /// <summary>
                    /// Calculation codes under 0604, with one digit pair per calculation:
                    /// PriceRound 01, Expression 02, PriceCD 03, CD 04.
                    /// </summary>
                    public struct Calculate
                    {
                        /// <summary>
                        /// Err06040401 for a missing source variable, plus an Err/Wrn pair sharing
                        /// 06040402 for the check digit calculation.
                        /// </summary>
                        public struct CD
                        {
                            /// <summary>
                            ///  Err06040401 エラー　計算対象のバリアブルが存在しない
                            /// </summary>
                            public const string E_NotFoundCalculatedVariable = "Err06040401";

                            /// <summary>
                            /// Err06040402 エラー　チェックデジット演算でエラー
                            /// </summary>
                            public const string E_CDCalculate = "Err06040402";

                            /// <summary>
                            /// Wrn06040402 警告　チェックデジット演算でエラー
                            /// </summary>
                            public const string W_CDCalculate = "Wrn06040402";

                        }

                        /// <summary>
                        /// Holds one error, Err06040201, and one warning, Wrn06040202, for
                        /// expression results.
                        /// </summary>
                        public struct Expression
                        {
                            /// <summary>
                            ///  Err06040201 エラー　式算出の結果、算出対象に数値として認識されない値が設定された
                            /// </summary>
                            public const string E_ExpressionCalculate = "Err06040201";

                            /// <summary>
                            /// Wrn06040202 警告　式算出の結果、算出対象に数値として認識されない値が設定された
                            /// </summary>
                            public const string W_ExpressionCalculate = "Wrn06040202";

                        }

                        /// <summary>
                        /// Same layout as CD under its own digits: a missing-variable error at
                        /// 06040301 and an Err/Wrn pair at 06040302.
                        /// </summary>
                        public struct PriceCD
                        {
                            /// <summary>
                            ///  Err06040301 エラー　計算対象のバリアブルが存在しない
                            /// </summary>
                            public const string E_NotFoundCalculatedVariable = "Err06040301";

                            /// <summary>
                            /// Err06040302 エラー　プライスCD演算でエラー
                            /// </summary>
                            public const string E_PriceCDCalculate = "Err06040302";

                            /// <summary>
                            /// Wrn06040302 警告　プライスCD演算でエラー
                            /// </summary>
                            public const string W_PriceCDCalculate = "Wrn06040302";
                        }
                        /// <summary>
                        /// Same layout again under 060401: a missing-source error at 06040101 and
                        /// an Err/Wrn pair at 06040102 for the rounding calculation.
                        /// </summary>
                        public struct PriceRound
                        {
                            /// <summary>
                            ///  Err06040101 エラー　端数取込元のバリアブルが存在しない
                            /// </summary>
                            public const string E_NotFoundRoundedVariable = "Err06040101";

                            /// <summary>
                            /// Err06040102 エラー　端数取込演算でエラー
                            /// </summary>
                            public const string E_RoundCalculate = "Err06040102";

                            /// <summary>
                            /// Wrn06040102 警告　端数取込演算でエラー
                            /// </summary>
                            public const string W_RoundCalculate = "Wrn06040102";
                        }
                    }

                    /// <summary>
                    /// Codes for conditional edits under 0606: Calculate uses 01 and ResultType
                    /// uses 02.
                    /// </summary>
                    public struct Condition
                    {
                        /// <summary>
                        /// An Err/Wrn pair sharing the digits 06060101.
                        /// </summary>
                        public struct Calculate
                        {

                            /// <summary>
                            ///  Err06060101 エラー　条件を満たさず対象が選択できなかった
                            /// </summary>
                            public const string E_ConditionCalculate = "Err06060101";

                            /// <summary>
                            /// Wrn06060101 警告　条件を満たさず対象が選択できなかった
                            /// </summary>
                            public const string W_ConditionCalculate = "Wrn06060101";
                        }

                        /// <summary>
                        /// Holds one error code, Err06060202, and no warning.
                        /// </summary>
                        public struct ResultType
                        {
                            /// <summary>
                            ///  Err06060202 エラー　結果の対象バリアブルがない
                            /// </summary>
                            public const string E_NotFoundResultVariable = "Err06060202";
                        }
                    }

                    /// <summary>
                    /// Copy codes under 0603. Both sub-structs declare E_NotFoundCopiedVariable, so
                    /// the struct path decides between Err06030101 (BeforeEdit) and Err06030201
                    /// (AfterEdit).
                    /// </summary>
                    public struct Copy
                    {
                        /// <summary>
                        /// Holds one error code, Err06030201. Its 02 goes with AfterEdit, while
                        /// BeforeEdit, declared second, uses 01.
                        /// </summary>
                        public struct AfterEdit
                        {
                            /// <summary>
                            /// Err06030201 エラー　コピー元のバリアブルがない
                            /// </summary>
                            public const string E_NotFoundCopiedVariable = "Err06030201";
                        }

                        /// <summary>
                        /// Holds one error code, Err06030101, under the same member name as in
                        /// AfterEdit.
                        /// </summary>
                        public struct BeforeEdit
                        {
                            /// <summary>
                            /// Err06030101 エラー　コピー元のバリアブルがない
                            /// </summary>
                            public const string E_NotFoundCopiedVariable = "Err06030101";
                        }
                    }

                    /// <summary>
                    /// Date and time codes under 0602: NonInput 01, InputWeek 02, InputDate 03.
                    /// E_InvalidFormat and E_DateTimeEdit appear in all three with different
                    /// values.
                    /// </summary>
                    public struct DateTime
                    {
                        /// <summary>
                        /// Ten codes under 060203: Err/Wrn pairs at 01 and 02, then errors only
                        /// from 03 to 08.
                        /// </summary>
                        public struct InputDate
                        {
                            /// <summary>
                            /// Err06020301 エラー　年月日形式が不正(型式設定にYがなければ元号はない)
                            /// </summary>
                            public const string E_InvalidFormat = "Err06020301";

                            /// <summary>
                            /// Wrn06020301 警告　年月日形式が不正(型式設定にYがなければ元号はない)
                            /// </summary>
                            public const string W_InvalidFormat = "Wrn06020301";

                            /// <summary>
                            /// Err06020302 エラー　年月日入力値が不正
                            /// </summary>
                            public const string E_InvalidInputValue = "Err06020302";

                            /// <summary>
                            /// Wrn06020302 警告　年月日入力値が不正
                            /// </summary>
                            public const string W_InvalidInputValue = "Wrn06020302";

                            /// <summary>
                            /// Err06020303 エラー　日時部分のバリアブルがない
                            /// </summary>
                            public const string E_NotFoundDateTimeVariable = "Err06020303";

                            /// <summary>
                            /// Err06020304 エラー　経過時間算出対象のバリアブルがない
                            /// </summary>
                            public const string E_NotFoundPassTimeVariable = "Err06020304";

                            /// <summary>
                            /// Err06020305 エラー　経過日時の計算エラー
                            /// </summary>
                            public const string E_AddPassTime = "Err06020305";

                            /// <summary>
                            /// Err06020306 エラー　増分日時の計算対象のバリアブルがない
                            /// </summary>
                            public const string E_NotFoundIncreasedVariable = "Err06020306";

                            /// <summary>
                            /// Err06020307 エラー　増分日時の計算エラー
                            /// </summary>
                            public const string E_AddIncreasedDateTime = "Err06020307";

                            /// <summary>
                            /// Err06020308 エラー　年月日編集時の処理エラー
                            /// </summary>
                            public const string E_DateTimeEdit = "Err06020308";
                        }

                        /// <summary>
                        /// Seven codes under 060202: Err/Wrn pairs at 01, 02 and 04, and a single
                        /// error at 03.
                        /// </summary>
                        public struct InputWeek
                        {
                            /// <summary>
                            /// Err06020201 エラー　週形式が不正(型式設定にYW以外が含まれている)
                            /// </summary>
                            public const string E_InvalidFormat = "Err06020201";


                            /// <summary>
                            /// Wrn06020201 警告　週形式が不正(型式設定にYW以外が含まれている)
                            /// </summary>
                            public const string W_InvalidFormat = "Wrn06020201";

                            /// <summary>
                            /// Err06020202 エラー　週形式が不正
                            /// </summary>
                            public const string E_InvalidInputValue = "Err06020202";

                            /// <summary>
                            /// Wrn06020202 警告　週形式が不正
                            /// </summary>
                            public const string W_InvalidInputValue = "Wrn06020202";

                            /// <summary>
                            /// Err06020203 エラー　経過時間算出対象のバリアブルがない
                            /// </summary>
                            public const string E_NotFoundPassTimeVariable = "Err06020203";

                            /// <summary>
                            /// Err06020204 エラー　年月日編集時の処理エラー
                            /// </summary>
                            public const string E_DateTimeEdit = "Err06020204";

                            /// <summary>
                            /// Wrn06020204 警告　年月日編集時の処理エラー
                            /// </summary>
                            public const string W_DateTimeEdit = "Wrn06020204";
                        }

                        /// <summary>
                        /// Nine codes under 060201: Err/Wrn pairs at 01, 03 and 06, and errors only
                        /// at 02, 04 and 05.
                        /// </summary>
                        public struct NonInput
                        {
                            /// <summary>
                            /// Err06020101 エラー　年月日形式が不正（型式設定にWW以外があれば元号・生肖年・Eではない）
                            /// </summary>
                            public const string E_InvalidFormat = "Err06020101";

                            /// <summary>
                            /// Wrn06020101 警告　年月日形式が不正（型式設定にWW以外があれば元号・生肖年・Eではない）
                            /// </summary>
                            public const string W_InvalidFormat = "Wrn06020101";
                            
                            /// <summary>
                            /// Err06020102 エラー　経過時間算出対象のバリアブルがない
                            /// </summary>
                            public const string E_NotFoundPassTimeVariable = "Err06020102";
                            
                            
                            /// <summary>
                            /// Err06020103 エラー　年月日編集時の処理エラー
                            /// </summary>
                            public const string E_DateTimeEdit = "Err06020103";
                            
                            /// <summary>
                            /// Wrn06020103 警告　年月日編集時の処理エラー
                            /// </summary>
                            public const string W_DateTimeEdit = "Wrn06020103";

                            /// <summary>
                            /// Err06020104 エラー　参照対象のバリアブルがない
                            /// </summary>
                            public const string E_InvalidReference = "Err06020104";
                            
                            /// <summary>
                            /// Err06020105 エラー　参照対象の年月日形式が不正
                            /// </summary>
                            public const string E_InvalidReferencedFormat = "Err06020105";

                            /// <summary>
                            /// Err06020106 エラー　参照対象の年月日が不正
                            /// </summary>
                            public const string E_InvalidReferencedInput = "Err06020106";

                            /// <summary>
                            /// Wrn06020106 警告　参照対象の年月日が不正
                            /// </summary>
                            public const string W_InvalidReferencedInput = "Wrn06020106";
                        }
                    }

                    /// <summary>
                    /// Parameter edit codes under 0601, one digit pair per edit: TableConvert 01,
                    /// PackNewLine 02, PackString 03, TaxString 04, CommaString 05, PriceSymbol 06,
                    /// SupplyString 07, JustifyString 08, ReplaceString 09, SpaceToZero 10,
                    /// SpecialEdit 11.
                    /// </summary>
                    public struct EditParameter
                    {
                        /// <summary>
                        /// An Err/Wrn pair sharing the digits 06010501.
                        /// </summary>
                        public struct CommaString
                        {
                            /// <summary>
                            /// Err06010501 エラー　カンマ付加でエラー
                            /// </summary>
                            public const string E_CommaString = "Err06010501";

                            /// <summary>
                            /// Wrn06010501 警告　カンマ付加でエラー
                            /// </summary>
                            public const string W_CommaString = "Wrn06010501";
                        }
                        /// <summary>
                        /// Holds one error code, Err06010801. Join.JustifyString declares the same
                        /// member name with Err06050501.
                        /// </summary>
                        public struct JustifyString
                        {
                            /// <summary>
                            /// Err06010801 エラー　文字列修正でエラー
                            /// </summary>
                            public const string E_JustifyString = "Err06010801";
                        }

                        /// <summary>
                        /// Holds one error code, Err06010201.
                        /// </summary>
                        public struct PackNewLine
                        {
                            /// <summary>
                            /// Err06010201 エラー　切指定改行挿入でエラー
                            /// </summary>
                            public const string E_PackNewLine = "Err06010201";

                        }

                        /// <summary>
                        /// Holds one error code, Err06010301. Join.PackString declares the same
                        /// member name with Err06050301.
                        /// </summary>
                        public struct PackString
                        {
                            /// <summary>
                            /// Err06010301 エラー　文字列切指定でエラー
                            /// </summary>
                            public const string E_PackString = "Err06010301";
                        }
                        /// <summary>
                        /// An Err/Wrn pair sharing the digits 06010601.
                        /// </summary>
                        public struct PriceSymbol
                        {
                            /// <summary>
                            ///  Err06010601 エラー　円単位記号付加でエラー
                            /// </summary>
                            public const string E_PriceSymbol = "Err06010601";

                            /// <summary>
                            /// Wrn06010601 警告　円単位記号付加でエラー
                            /// </summary>
                            public const string W_PriceSymbol = "Wrn06010601";
                        }
                        /// <summary>
                        /// Holds one error code, Err06010901.
                        /// </summary>
                        public struct ReplaceString
                        {
                            /// <summary>
                            /// Err06010901 エラー　文字置換でエラー
                            /// </summary>
                            public const string E_ReplaceString = "Err06010901";
                        }

                        /// <summary>
                        /// Holds one error code, Err06011001, the first group in EditParameter
                        /// whose digit pair reaches 10.
                        /// </summary>
                        public struct SpaceToZero
                        {
                            /// <summary>
                            /// Err06011001 エラー　文字列スペースゼロ変換でエラー 
                            /// </summary>
                            public const string E_SpaceToZero = "Err06011001";
                        }

                        /// <summary>
                        /// Holds one error code, Err06011101, the highest group number under
                        /// EditParameter.
                        /// </summary>
                        public struct SpecialEdit
                        {
                            /// <summary>
                            /// Err06011101 エラー　特殊編集でエラー 
                            /// </summary>
                            public const string E_SpecialEdit = "Err06011101";
                        }

                        /// <summary>
                        /// An Err/Wrn pair sharing the digits 06010701.
                        /// </summary>
                        public struct SupplyString
                        {
                            /// <summary>
                            ///  Err06010701 エラー　文字列挿入でエラー
                            /// </summary>
                            public const string E_SupplyString = "Err06010701";

                            /// <summary>
                            /// Wrn06010701 警告　文字列挿入でエラー
                            /// </summary>
                            public const string W_SupplyString = "Wrn06010701";
                        }

                        /// <summary>
                        /// Ten codes under 060101: a single error at 01, Err/Wrn pairs at 02
                        /// through 05, and a single error at 06 for the Excel conversion.
                        /// </summary>
                        public struct TableConvert
                        {
                            /// <summary>
                            /// Err06010101 エラー　新旧キーを参照して、対象が見つからない
                            /// </summary>
                            public const string E_NotFoundConvertKey = "Err06010101";

                            /// <summary>
                            /// Err06010102 エラー　ファイル指定した外部ファイル・DBを開くことに失敗した
                            /// </summary>
                            public const string E_NotFoundTable = "Err06010102";

                            /// <summary>
                            /// Wrn06010102 エラー　ファイル指定した外部ファイル・DBを開くことに失敗した
                            /// </summary>
                            public const string W_NotFoundTable = "Wrn06010102";
                            /// <summary>
                            /// Err06010103 エラー　照合対象の値がファイル指定した外部ファイル・DBの中に見つからない
                            /// </summary>
                            public const string E_UnmatchTableData = "Err06010103";

                            /// <summary>
                            /// Wrn06010103 エラー　照合対象の値がファイル指定した外部ファイル・DBの中に見つからない
                            /// </summary>
                            public const string W_UnmatchTableData = "Wrn06010103";
                            /// <summary>
                            /// Err06010104 エラー　ODBC変換でエラー
                            /// </summary>
                            public const string E_ODBCTableConvert = "Err06010104";

                            /// <summary>
                            /// Wrn06010104 エラー　ODBC変換でエラー
                            /// </summary>
                            public const string W_ODBCTableConvert = "Wrn06010104";
                            /// <summary>
                            ///  Err06010105 エラー　テーブル変換でエラー
                            /// </summary>
                            public const string E_TableConvert = "Err06010105";

                            /// <summary>
                            /// Wrn06010105 警告　テーブル変換でエラー
                            /// </summary>
                            public const string W_TableConvert = "Wrn06010105";
                            /// <summary>
                            ///  Err06010106 エラー　Excelテーブル変換でエラー
                            /// </summary>
                            public const string E_ExcelTableConvert= "Err06010106";
                        }

                        /// <summary>
                        /// An Err/Wrn pair sharing the digits 06010401.
                        /// </summary>
                        public struct TaxString
                        {
                            /// <summary>
                            /// Err06010401 エラー　消費税の付加方法が不正
                            /// </summary>
                            public const string E_TaxString = "Err06010401";

                            /// <summary>
                            /// Wrn06010401 警告　消費税の付加方法が不正
                            /// </summary>
                            public const string W_TaxString = "Wrn06010401";
                        }
                    }
                    /// <summary>
                    /// Join codes under 0605: ChildDataTransfer 01, CrossCheck 02, PackString 03,
                    /// PackSpace 04, JustifyString 05, Marge 06.
                    /// </summary>
                    public struct Join
                    {
                        /// <summary>
                        /// Three error codes, Err06050101 to Err06050103, with no warnings.
                        /// </summary>
                        public struct ChildDataTransfer
                        {
                            /// <summary>
                            ///  Err06050101 エラー　親子データ転送　親のバリアブルを参照したが無い
                            /// </summary>
                            public const string E_NotFoundParentVariable = "Err06050101";

                            /// <summary>
                            ///  Err06050102 エラー　親子データ転送　兄弟のバリアブルを参照したが無い
                            /// </summary>
                            public const string E_NotFoundBrotherVariable = "Err06050102";
                            /// <summary>
                            ///  Err06050103 エラー　親子データ転送　設定が正しくない
                            /// </summary>
                            public const string E_InvalidSettings = "Err06050103";
                        }

                        /// <summary>
                        /// Three error codes, Err06050201 to Err06050203, with no warnings. Its
                        /// E_NotFoundChildVariable shares a name with members of Marge and
                        /// Symbol.Marge.
                        /// </summary>
                        public struct CrossCheck
                        {
                            /// <summary>
                            /// Err06050201 エラー　クロス照合でバリアブルが無い
                            /// </summary>
                            public const string E_NotFoundChildVariable = "Err06050201";
                            /// <summary>
                            /// Err06050202 エラー　クロス照合でバリアブルがBinaryを含んでいる
                            /// </summary>
                            public const string E_HasBinary = "Err06050202";
                            /// <summary>
                            /// Err06050203 エラー　クロス照合の参照バリアブルが無い
                            /// </summary>
                            public const string E_NotFoundCrossCheckedVariable = "Err06050203";
                        }
                        /// <summary>
                        /// Holds one error code, Err06050501, under the same member name as
                        /// EditParameter.JustifyString.
                        /// </summary>
                        public struct JustifyString
                        {
                            /// <summary>
                            ///  Err06050501 エラー　文字列修正でエラー
                            /// </summary>
                            public const string E_JustifyString = "Err06050501";
                        }

                        /// <summary>
                        /// Holds one error code, Err06050601. Symbol.Marge declares the same name
                        /// E_NotFoundChildVariable with Err06070101, as does CrossCheck with
                        /// Err06050201.
                        /// </summary>
                        public struct Marge
                        {
                            /// <summary>
                            ///  Err06050601 エラー　連結でバリアブルを参照したが無い
                            /// </summary>
                            public const string E_NotFoundChildVariable = "Err06050601";
                        }
                        /// <summary>
                        /// Holds one error code, Err06050401.
                        /// </summary>
                        public struct PackSpace
                        {
                            /// <summary>
                            /// Err06050401 エラー　スペース付加でエラー
                            /// </summary>
                            public const string E_PackSpace = "Err06050401";
                        }
                        /// <summary>
                        /// Holds one error code, Err06050301.
                        /// </summary>
                        public struct PackString
                        {
                            /// <summary>
                            /// Err06050301 エラー　文字切り出し＆置換でエラー
                            /// </summary>
                            public const string E_PackString = "Err06050301";
                        }
                    }

                    /// <summary>
                    /// RFID edit codes under 0608, holding four error codes in its Convert struct.
                    /// DesignObjectDataFile.RFID is a separate struct using 0707.
                    /// </summary>
                    public struct RFID
                    {
                        /// <summary>
                        /// RFIDチェック
                        /// </summary>
                        public struct Convert
                        {
                            /// <summary>
                            ///  Err06080101 エラー　ＡＩに入力エラー
                            /// </summary>
                            public const string E_ConvertAIData = "Err06080101";
                            /// <summary>
                            ///  Err06080102 エラー　符号化データに入力エラー
                            /// </summary>
                            public const string E_ConvertRFIDEncodeData = "Err06080102";

                            /// <summary>
                            ///  Err06080103 エラー　最大発行数へ入力エラー
                            /// </summary>
                            public const string E_InvalidMaxData = "Err06080103";
                            /// <summary>
                            ///  Err06080104 エラー　固定フィルター値に入力エラー
                            /// </summary>
                            public const string E_InvalidFixedFilterValue = "Err06080104";
                        }
                    }

                    /// <summary>
                    /// Symbol codes under 0607, holding only Marge.
                    /// </summary>
                    public struct Symbol
                    {
                        /// <summary>
                        /// Holds one error code, Err06070101.
                        /// </summary>
                        public struct Marge
                        {
                            /// <summary>
                            ///  Err06070101 編集対象が見つからない
                            /// </summary>
                            public const string E_NotFoundChildVariable = "Err06070101";
                        }
                    }
                }

                /// <summary>
                /// Three error codes, Err04010101 to Err04010103. SaveMLFile also has a GlobalInfo
                /// struct, whose codes start with 12 instead of 04.
                /// </summary>
                public struct GlobalInfo
                {
                    /// <summary>
                    ///  Err04010101 グローバル共通情報の設定情報
                    /// </summary>
                    public const string E_GlobalSetting = "Err04010101";

                    /// <summary>
                    ///  Err04010102 グローバル共通情報の不一致が発生しているが処理続行
                    /// </summary>
                    public const string E_GlobalMismatch = "Err04010102";

                    /// <summary>
                    ///  Err04010103 グローバル共通情報インポートでエラー
                    /// </summary>
                    public const string E_LoadGlobal = "Err04010103";
                }

                /// <summary>
                /// Header and tail codes under 03: Header uses 0301 and Tail 0302. Each has a load
                /// error ending 0001 and a printer type error ending 0101.
                /// </summary>
                public struct HeaderTail
                {
                    /// <summary>
                    /// E_UnmatchPrinterType here is Err03010101; Tail and PrintFile declare the
                    /// same name with Err03020101 and Err02000104.
                    /// </summary>
                    public struct Header
                    {
                        /// <summary>
                        ///  Err03010001 ヘッダー情報エラー
                        /// </summary>
                        public const string E_LoadHead = "Err03010001";

                        /// <summary>
                        /// Err03010101 編集対象が見つからない
                        /// </summary>
                        public const string E_UnmatchPrinterType = "Err03010101";
                    }
                    /// <summary>
                    /// Same two members as Header, with 0302 in place of 0301; the doc comment of
                    /// E_LoadTail leaves out its code.
                    /// </summary>
                    public struct Tail
                    {
                        /// <summary>
                        /// フッター情報エラー
                        /// </summary>
                        public const string E_LoadTail = "Err03020001";

                        /// <summary>
                        /// Err03020101 編集対象が見つからない
                        /// </summary>
                        public const string E_UnmatchPrinterType = "Err03020101";
                    }

                }
                /// <summary>
                /// Holds one error code, Err08000001.
                /// </summary>
                public struct Multiple
                {

                    /// <summary>
                    ///  Err08000001 多面付データでエラー
                    /// </summary>
                    public const string E_ReplaceDesignObjectDataFile = "Err08000001";
                }
                /// <summary>
                /// Holds one error code, Err10000001.
                /// </summary>
                public struct Preview
                {

                    /// <summary>
                    ///  Err10000001 プレビュー情報の作成エラー
                    /// </summary>
                    public const string E_CreatePreviewDataFile = "Err10000001";
                }
                /// <summary>
                /// Six codes under 02 that mix errors and warnings in one sequence: Err 0001, Wrn
                /// 0002 and 0003, Err 0004, then Err 0104 and Err 0201 outside that run.
                /// </summary>
                public struct PrintFile
                {

                    /// <summary>
                    /// Err02000001 印刷ファイル作成でエラー
                    /// </summary>
                    public const string E_CreatePrintFile = "Err02000001";
                    /// <summary>
                    ///  Wrn02000002 印刷ファイル判定でエラー
                    /// </summary>
                    public const string W_JudgeLayout = "Wrn02000002";
                    /// <summary>
                    ///  Wrn02000003 印刷ファイル取得でエラー
                    /// </summary>
                    public const string W_NotFoundLayout = "Wrn02000003";

                    /// <summary>
                    ///  Err02000004 印刷ファイル読込でエラー
                    /// </summary>
                    public const string E_OpenLayoutFile = "Err02000004";

                    /// <summary>
                    ///  Err02000104 機器と異なる言語のレイアウトファイル
                    /// </summary>
                    public const string E_UnmatchPrinterType = "Err02000104";

                    ///<summary>
                    /// Err02000201 プリンター検索でエラー
                    /// </summary>
                    public const string E_InvalidPrinter = "Err02000201";

                }
                /// <summary>
                /// Command building and output codes under 09: HeaderCommandBuilder 01,
                /// BodyCommandBuilder 02, FooterCommandBuilder 03, Output 04. Each builder ends
                /// with an E_Exception code whose last two digits are 99.
                /// </summary>
                public struct PrinterCommand
                {
                    /// <summary>
                    /// Fourteen codes, 09020001 to 09020013 plus 09020099, with warnings at 07, 10
                    /// and 12 and errors everywhere else. Errors and warnings share one number
                    /// sequence here instead of pairing on equal digits.
                    /// </summary>
                    public struct BodyCommandBuilder
                    {

                        /// <summary>
                        ///  Err09020001 未サポートコマンド
                        /// </summary>
                        public const string E_NotSupportCommand = "Err09020001";
                        /// <summary>
                        /// Err09020002 コマンド取得でエラー
                        /// </summary>
                        public const string E_GetCommand = "Err09020002";
                        /// <summary>
                        /// Err09020003 フォント取得でエラー
                        /// </summary>
                        public const string E_GetFont = "Err09020003";
                        /// <summary>
                        /// Err09020004 未サポートシンボル
                        /// </summary>
                        public const string E_NotSupportSymbol = "Err09020004";
                        /// <summary>
                        /// Err09020005 バリアブル取得でエラー
                        /// </summary>
                        public const string E_GetVariable = "Err09020005";
                        /// <summary>
                        ///  Err09020006 グラフィックファイルの読込でエラー
                        /// </summary>
                        public const string E_InputGraphic = "Err09020006";
                        /// <summary>
                        /// Wrn09020007 グラフィックファイルの読込でエラー
                        /// </summary>
                        public const string W_InputGraphic = "Wrn09020007";

                        /// <summary>
                        /// Err09020008 グラフィックファイルの変換でエラー
                        /// </summary>
                        public const string E_ConvertGraphic = "Err09020008";

                        /// <summary>
                        /// Err09020009 出力エリア外エラー
                        /// </summary>
                        public const string E_OutsidePaper = "Err09020009";

                        /// <summary>
                        /// Wrn09020010 出力エリア外警告
                        /// </summary>
                        public const string W_OutsidePaper = "Wrn09020010";

                        /// <summary>
                        /// Err09020011 フォーム部本文コマンド生成中に置換エラーが発生した
                        /// </summary>
                        public const string E_ReplaceBodyParm = "Err09020011";

                        /// <summary>
                        /// Wrn09020012 ラベル外部の複数指定が無効になるのに複数指定の印字物が対象になった
                        /// </summary>
                        public const string W_InvalidMultipleObject = "Wrn09020012";

                        /// <summary>
                        /// Err09020013 数式画像に不正な操作が含まれている
                        /// </summary>
                        public const string E_BadBitmapDetected = "Err09020013";

                        /// <summary>
                        /// Err09020099 エラー
                        /// </summary>
                        public const string E_Exception = "Err09020099";
                    }

                    /// <summary>
                    /// Two error codes, 09030001 and 09030099, with the same member names as
                    /// HeaderCommandBuilder.
                    /// </summary>
                    public struct FooterCommandBuilder
                    {
                        /// <summary>
                        ///  Err09030001 フッターコマンド生成でエラー
                        /// </summary>
                        public const string E_GetCommand = "Err09030001";
                        /// <summary>
                        /// Err09030099 フッターコマンド生成でエラー
                        /// </summary>
                        public const string E_Exception = "Err09030099";
                    }

                    /// <summary>
                    /// Two error codes, 09010001 and 09010099. E_GetCommand and E_Exception also
                    /// appear in the other builders with their own digits.
                    /// </summary>
                    public struct HeaderCommandBuilder
                    {
                        /// <summary>
                        ///  Err09010001 ヘッダーコマンド生成でエラー
                        /// </summary>
                        public const string E_GetCommand = "Err09010001";
                        /// <summary>
                        /// Err09010099 ヘッダーコマンド生成でエラー
                        /// </summary>
                        public const string E_Exception = "Err09010099";
                    }

                    /// <summary>
                    /// Holds one error code, Err09040001.
                    /// </summary>
                    public struct Output
                    {
                        /// <summary>
                        /// Err09040001 印刷出力でエラー  
                        /// </summary>
                        public const string E_OutputCommand = "Err09040001";
                    }

                }
                /// <summary>
                /// Saving codes under 12: Layout 01 and GlobalInfo 02, each a warning ending 0001
                /// followed by an error ending 0002.
                /// </summary>
                public struct SaveMLFile
                {
                    /// <summary>
                    /// A warning, Wrn12020001, and an error, Err12020002. This struct is separate
                    /// from Print.GlobalInfo despite the shared name.
                    /// </summary>
                    public struct GlobalInfo
                    {
                        /// <summary>
                        ///  Wrn12020001 グローバル共通情報 [処理] [理由] グローバル共通情報エクスポートで警告
                        /// </summary>
                        public const string W_SaveGlobal = "Wrn12020001";
                        /// <summary>
                        /// Err12020002 グローバル共通情報 [処理] [理由] グローバル共通情報エクスポートで例外処理が発生 ※処理不可能になる場合があるのでログを基本的にもち続けたほうがいいはず
                        /// </summary>
                        public const string E_SaveGlobalSequence = "Err12020002";
                    }
                    /// <summary>
                    /// A warning, Wrn12010001, and an error, Err12010002, laid out like GlobalInfo
                    /// but under 1201.
                    /// </summary>
                    public struct Layout
                    {
                        /// <summary>
                        /// Wrn12010001 レイアウト情報のエクスポートでエラー
                        /// </summary>
                        public const string W_SaveLayout = "Wrn12010001";

                        /// <summary>
                        ///  Err12010002 レイアウト情報のエクスポートで例外処理が発生
                        /// </summary>
                        public const string E_SaveLayoutSequence = "Err12010002";
                    }

                }
                /// <summary>
                /// Holds one error code, Err01000001; its doc comment leaves out the code.
                /// </summary>
                public struct Temp
                {
                    /// <summary>
                    ///  テンポラリ（一時）フォルダーの作成に失敗
                    /// </summary>
                    public const string E_CreateTempFolder = "Err01000001";
                }

                /// <summary>
                /// Holds one warning, Wrn99000001, and no error code.
                /// </summary>
                public struct UserCancel
                {
                    /// <summary>
                    /// Wrn99000001 共通ユーザー環境情報  [処理]ユーザーキャンセル [理由]処理を途中で中断した場合
                    /// </summary>
                    public const string W_UserCancel = "Wrn99000001";
                }
            }
        }

        /// <summary>
        /// Unlike Code, each constant here holds text identical to its own name, with no Err or Wrn
        /// prefix.
        /// </summary>
        public struct Message
        {
            /// <summary>
            /// Four format names, one each for SGTIN, SSCC, GRAI and GIAI. The constants after them
            /// are grouped by the same scheme prefixes.
            /// </summary>
            public const string SGTINFormatName = "SGTINFormatName";
            public const string SSCCFormatName = "SSCCFormatName";
            public const string GRAIFormatName = "GRAIFormatName";
            public const string GIAIFormatName = "GIAIFormatName";

            /// <summary>
            /// Two names under the SGTIN prefix, the only scheme here with more than one AI name.
            /// </summary>
            public const string SGTINAI01Name = "SGTINAI01Name";
            public const string SGTINAI21Name = "SGTINAI21Name";

            /// <summary>
            /// The single AI name under the SSCC prefix.
            /// </summary>
            public const string SSCCAI00Name = "SSCCAI00Name";

            /// <summary>
            /// The single AI name under the GRAI prefix.
            /// </summary>
            public const string GRAIAI8003Name = "GRAIAI8003Name";

            /// <summary>
            /// The single AI name under the GIAI prefix.
            /// </summary>
            public const string GIAIAI8004Name = "GIAIAI8004Name";
        }
    }
}
