/*
 * Turns string error and warning codes from the printing and data-import stages into ErrorItem
 * objects that carry a severity, a localized description, the source file name and a help ID. The
 * nested Code structs act only as namespaces for string constants. Message holds keys for extra
 * text such as format names. The constructor loads a WPF resource dictionary into a private
 * FrameworkElement and then runs Init, which fills two sorted lists: codes to severity, resource
 * key and help ID, and message keys to resource keys. Every Create overload and
 * GetErrorMessageInfo reads those lists, and unregistered codes fall back to Error with empty
 * text.
 */
using TELRIVIA.MLV5.Common.Error.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;

namespace TELRIVIA.MLV5.Common.Error
{
    /// <summary>
    /// エラーアイテム作成クラス
    /// </summary>
    public class ErrorItemFactory
    {
        /// <summary>
        /// 各種Code一覧
        /// </summary>
        public struct Code
        {
            /// <summary>
            /// Fileコード
            /// </summary>
            public struct File
            {
                ///<summary>
                /// ReferFileコード
                ///</summary>
                public struct ReferFile
                {
                    ///<summary>
                    /// 参照ファイル・バージョン不一致
                    ///</summary>
                    public const string W_VersionUnmatch = "Wrn00000001";
                }
            }

            /// <summary>
            /// Printコード
            /// </summary>
            public struct Print
            {
                ///<summary>
                /// Tempコード
                ///</summary>
                public struct Temp
                {
                    ///<summary>
                    /// 一時フォルダ作成失敗
                    ///</summary>
                    public const string E_CreateTempFolder = "Err01000001";
                }

                ///<summary>
                /// PrintFilコード
                ///</summary>
                public struct PrintFile
                {
                    ///<summary>
                    /// 印刷領域的中判定失敗
                    ///</summary>
                    public const string W_JudgeLayout = "Wrn02000002";

                    ///<summary>
                    /// レイアウト未存在
                    ///</summary>
                    public const string W_NotFoundLayout = "Wrn02000003";

                    ///<summary>
                    /// レイアウトファイルオープン失敗
                    ///</summary>
                    public const string E_OpenLayoutFile = "Err02000004";

                    ///<summary>
                    /// プリンタ機種データ不一致
                    ///</summary>
                    public const string E_UnmatchPrinterType = "Err02000104";

                    ///<summary>
                    /// 無効なPrinter
                    ///</summary>
                    public const string E_InvalidPrinter = "Err02000201";


                    ///<summary>
                    /// 印刷用データファイル生成失敗
                    ///</summary>
                    public const string E_CreatePrintFile = "Err02000001";
                }

                ///<summary>
                /// HeaderTailコード
                ///</summary>
                public struct HeaderTail
                {
                    ///<summary>
                    /// ヘッダコード
                    ///</summary>
                    public struct Header
                    {
                        ///<summary>
                        /// ヘッダ情報取得失敗
                        ///</summary>
                        public const string E_LoadHead = "Err03010001";

                        ///<summary>
                        /// プリンタ機種データ不一致
                        ///</summary>
                        public const string E_UnmatchPrinterType = "Err03010101";
                    }

                    ///<summary>
                    /// テイルコード
                    ///</summary>
                    public struct Tail
                    {
                        ///<summary>
                        /// テイル情報取得失敗
                        ///</summary>
                        public const string E_LoadTail = "Err03020001";

                        ///<summary>
                        /// プリンタ機種データ不一致
                        ///</summary>
                        public const string E_UnmatchPrinterType = "Err03020101";
                    }
                }

                ///<summary>
                /// GlobalInfoコード
                ///</summary>
                public struct GlobalInfo
                {
                    ///<summary>
                    /// グローバル情報設定取得エラー
                    ///</summary>
                    public const string E_GlobalSetting = "Err04010101";

                    ///<summary>
                    /// グローバル情報設定セクション不一致
                    ///</summary>
                    public const string E_GlobalMismatch = "Err04010102";

                    ///<summary>
                    /// グロ－バル情報取得失敗
                    ///</summary>
                    public const string E_LoadGlobal = "Err04010103";
                }

                ///<summary>
                /// DataFileコード
                ///</summary>
                public struct DataFile
                {
                    ///<summary>
                    /// 可変データファイル生成失敗
                    ///</summary>
                    public const string E_CreateVariableDataFile = "Err05010001";
                }

                ///<summary>
                /// EditItemコード
                ///</summary>
                public struct EditItem
                {
                    ///<summary>
                    /// EditParamコード
                    ///</summary>
                    public struct EditParameter
                    {
                        ///<summary>
                        /// TableConvertコード
                        ///</summary>
                        public struct TableConvert
                        {
                            ///<summary>
                            /// 変換キー未発見
                            ///</summary>
                            public const string E_NotFoundConvertKey = "Err06010101";

                            ///<summary>
                            /// テーブル未発見
                            ///</summary>
                            public const string E_NotFoundTable = "Err06010102";

                            ///<summary>
                            /// テーブル未発見
                            ///</summary>
                            public const string W_NotFoundTable = "Wrn06010102";

                            ///<summary>
                            /// テーブル不一致
                            ///</summary>
                            public const string E_UnmatchTableData = "Err06010103";

                            ///<summary>
                            /// テーブル不一致
                            ///</summary>
                            public const string W_UnmatchTableData = "Wrn06010103";

                            ///<summary>
                            /// ODBCテーブル変換失敗
                            ///</summary>
                            public const string E_ODBCTableConvert = "Err06010104";

                            ///<summary>
                            /// ODBCテーブル変換失敗
                            ///</summary>
                            public const string W_ODBCTableConvert = "Wrn06010104";

                            ///<summary>
                            /// テーブル変換失敗
                            ///</summary>
                            public const string E_TableConvert = "Err06010105";

                            ///<summary>
                            /// テーブル変換失敗
                            ///</summary>
                            public const string W_TableConvert = "Wrn06010105";

                            ///<summary>
                            /// EXCELテーブル変換失敗
                            /// ※ODBCテーブル変換失敗と同じだが、
                            ///   控え用として残しておく
                            /// </summary>
                            public const string E_ExcelTableConvert = "Err06010106";
                        }

                        ///<summary>
                        /// PackNewLine
                        ///</summary>
                        public struct PackNewLine
                        {
                            ///<summary>
                            /// パック改行失敗
                            ///</summary>
                            public const string E_PackNewLine = "Err06010201";
                        }

                        ///<summary>
                        /// PackString
                        ///</summary>
                        public struct PackString
                        {
                            ///<summary>
                            /// パック文字列出力失敗
                            ///</summary>
                            public const string E_PackString = "Err06010301";
                        }

                        ///<summary>
                        /// TaxString
                        ///</summary>
                        public struct TaxString
                        {
                            ///<summary>
                            /// 消費税文字列出力失敗
                            ///</summary>
                            public const string E_TaxString = "Err06010401";
                            
                            ///<summary>
                            /// 消費税文字列出力失敗
                            ///</summary>
                            public const string W_TaxString = "Wrn06010401";
                        }

                        ///<summary>
                        /// CommaString
                        ///</summary>
                        public struct CommaString
                        {
                            ///<summary>
                            /// カンマ付文字列出力失敗
                            ///</summary>
                            public const string E_CommaString = "Err06010501";
                            
                            ///<summary>
                            /// カンマ付文字列出力失敗
                            ///</summary>
                            public const string W_CommaString = "Wrn06010501";
                        }

                        ///<summary>
                        /// PriceSymbol
                        ///</summary>
                        public struct PriceSymbol
                        {
                            ///<summary>
                            /// 金額表示記号文字列出力
                            ///</summary>
                            public const string E_PriceSymbol = "Err06010601";
                            
                            ///<summary>
                            /// 金額表示記号文字列出力
                            ///</summary>
                            public const string W_PriceSymbol = "Wrn06010601";
                        }

                        ///<summary>
                        /// SupplyString
                        ///</summary>
                        public struct SupplyString
                        {
                            ///<summary>
                            /// 補足情報文字列出力失敗
                            ///</summary>
                            public const string E_SupplyString = "Err06010701";
                            
                            ///<summary>
                            /// 補足情報文字列出力失敗
                            ///</summary>
                            public const string W_SupplyString = "Wrn06010701";
                        }

                        ///<summary>
                        /// JustifyString
                        ///</summary>
                        public struct JustifyString
                        {
                            ///<summary>
                            /// 位置揃え文字列出力失敗
                            ///</summary>
                            public const string E_JustifyString = "Err06010801";
                        }

                        ///<summary>
                        /// ReplaceString
                        ///</summary>
                        public struct ReplaceString
                        {
                            ///<summary>
                            /// 置換文字列出力失敗
                            ///</summary>
                            public const string E_ReplaceString = "Err06010901";
                        }

                        ///<summary>
                        /// SpaceToZero
                        ///</summary>
                        public struct SpaceToZero
                        {
                            ///<summary>
                            /// 半角スペースを半角ゼロに出力失敗
                            ///</summary>
                            public const string E_SpaceToZero = "Err06011001";
                        }

                        ///<summary>
                        /// SpecialEdit
                        ///</summary>
                        public struct SpecialEdit
                        {
                            ///<summary>
                            /// 特殊編集文字列出力失敗
                            ///</summary>
                            public const string E_SpecialEdit = "Err06011101";
                        }
                    }

                    ///<summary>
                    /// DateTimeコード
                    ///</summary>
                    public struct DateTime
                    {
                        ///<summary>
                        /// NonInput
                        ///</summary>
                        public struct NonInput
                        {
                            ///<summary>
                            /// サーバー日付設定誤り
                            ///</summary>
                            public const string E_InvalidFormat = "Err06020101";

                            ///<summary>
                            /// サーバー日付設定誤り
                            ///</summary>
                            public const string W_InvalidFormat = "Wrn06020101";

                            ///<summary>
                            /// 経過時間変数未発見
                            ///</summary>
                            public const string E_NotFoundPassTimeVariable = "Err06020102";

                            ///<summary>
                            /// サーバー日付出力失敗
                            ///</summary>
                            public const string E_DateTimeEdit = "Err06020103";

                            ///<summary>
                            /// サーバー日付出力失敗
                            ///</summary>
                            public const string W_DateTimeEdit = "Wrn06020103";

                            ///<summary>
                            /// 参照元が空
                            ///</summary>
                            public const string E_InvalidReference = "Err06020104";

                            ///<summary>
                            /// 参照先オリジナル文字列に不正
                            ///</summary>
                            public const string E_InvalidReferencedFormat = "Err06020105";

                            ///<summary>
                            /// 参照先オリジナル文字列に不正
                            ///</summary>
                            public const string E_InvalidReferencedInput = "Err06020106";

                            ///<summary>
                            /// 参照先オリジナル文字列に不正
                            ///</summary>
                            public const string W_InvalidReferencedInput = "Wrn06020106";
                        }

                        ///<summary>
                        /// InputWeek
                        ///</summary>
                        public struct InputWeek
                        {
                            ///<summary>
                            /// 週計算設定誤り
                            ///</summary>
                            public const string E_InvalidFormat = "Err06020201";

                            ///<summary>
                            /// 週計算設定誤り
                            ///</summary>
                            public const string W_InvalidFormat = "Wrn06020201";

                            ///<summary>
                            /// 指定入力誤り
                            ///</summary>
                            public const string E_InvalidInputValue = "Err06020202";

                            ///<summary>
                            /// 指定入力誤り
                            ///</summary>
                            public const string W_InvalidInputValue = "Wrn06020202";

                            ///<summary>
                            /// 経過時間変数未発見
                            ///</summary>
                            public const string E_NotFoundPassTimeVariable = "Err06020203";

                            ///<summary>
                            /// 週計算出力失敗
                            ///</summary>
                            public const string E_DateTimeEdit = "Err06020204";

                            ///<summary>
                            /// 週計算出力失敗
                            ///</summary>
                            public const string W_DateTimeEdit = "Wrn06020204";
                        }

                        ///<summary>
                        /// InputDate
                        ///</summary>
                        public struct InputDate
                        {
                            ///<summary>
                            /// 日付計算設定誤り
                            ///</summary>
                            public const string E_InvalidFormat = "Err06020301";

                            ///<summary>
                            /// 日付計算設定誤り
                            ///</summary>
                            public const string W_InvalidFormat = "Wrn06020301";

                            ///<summary>
                            /// 指定入力誤り
                            ///</summary>
                            public const string E_InvalidInputValue = "Err06020302";

                            ///<summary>
                            /// 指定入力誤り
                            ///</summary>
                            public const string W_InvalidInputValue = "Wrn06020302";

                            ///<summary>
                            /// 日時変数未発見
                            ///</summary>
                            public const string E_NotFoundDateTimeVariable = "Err06020303";

                            ///<summary>
                            /// 経過時間変数未発見
                            ///</summary>
                            public const string E_NotFoundPassTimeVariable = "Err06020304";

                            ///<summary>
                            /// 経過時間足し算失敗
                            ///</summary>
                            public const string E_AddPassTime = "Err06020305";

                            ///<summary>
                            /// 増加時間変数未発見
                            ///</summary>
                            public const string E_NotFoundIncreasedVariable = "Err06020306";

                            ///<summary>
                            /// 増加時間足し算失敗
                            ///</summary>
                            public const string E_AddIncreasedDateTime = "Err06020307";

                            ///<summary>
                            /// サーバー日付出力失敗
                            ///</summary>
                            public const string E_DateTimeEdit = "Err06020308";
                        }
                    }

                    ///<summary>
                    /// Copyコード
                    ///</summary>
                    public struct Copy
                    {
                        ///<summary>
                        /// BeforeEdit
                        ///</summary>
                        public struct BeforeEdit
                        {
                            ///<summary>
                            /// コピー変数未発見
                            ///</summary>
                            public const string E_NotFoundCopiedVariable = "Err06030101";
                        }

                        ///<summary>
                        /// AfterEdit
                        ///</summary>
                        public struct AfterEdit
                        {
                            ///<summary>
                            /// コピー変数未発見
                            ///</summary>
                            public const string E_NotFoundCopiedVariable = "Err06030201";
                        }
                    }

                    ///<summary>
                    /// Calculate
                    ///</summary>
                    public struct Calculate
                    {
                        ///<summary>
                        /// PriceRoundコード
                        ///</summary>
                        public struct PriceRound
                        {
                            ///<summary>
                            /// 端数計算対象変数未発見
                            ///</summary>
                            public const string E_NotFoundRoundedVariable = "Err06040101";

                            ///<summary>
                            /// 端数計算失敗
                            ///</summary>
                            public const string E_RoundCalculate = "Err06040102";
                            
                            ///<summary>
                            /// 端数計算失敗
                            ///</summary>
                            public const string W_RoundCalculate = "Wrn06040102";
                        }

                        ///<summary>
                        /// Expression
                        ///</summary>
                        public struct Expression
                        {
                            ///<summary>
                            /// 四則演算失敗
                            ///</summary>
                            public const string E_ExpressionCalculate = "Err06040201";

                            ///<summary>
                            /// 四則演算失敗
                            ///</summary>
                            public const string W_ExpressionCalculate = "Wrn06040202";
                        }

                        ///<summary>
                        /// PriceCD
                        ///</summary>
                        public struct PriceCD
                        {
                            ///<summary>
                            /// 価格チェックデジット変数未発見
                            ///</summary>
                            public const string E_NotFoundCalculatedVariable = "Err06040301";

                            ///<summary>
                            /// 価格チェックデジット計算失敗
                            ///</summary>
                            public const string E_PriceCDCalculate = "Err06040302";
                            
                            ///<summary>
                            /// 価格チェックデジット計算失敗
                            ///</summary>
                            public const string W_PriceCDCalculate = "Wrn06040302";
                        }

                        ///<summary>
                        /// CD
                        ///</summary>
                        public struct CD
                        {
                            ///<summary>
                            /// チェックデジット変数未発見
                            ///</summary>
                            public const string E_NotFoundCalculatedVariable = "Err06040401";

                            ///<summary>
                            /// チェックデジット計算失敗
                            ///</summary>
                            public const string E_CDCalculate = "Err06040402";
                            
                            ///<summary>
                            /// チェックデジット計算失敗
                            ///</summary>
                            public const string W_CDCalculate = "Wrn06040402";
                        }
                    }

                    ///<summary>
                    /// Joinコード
                    ///</summary>
                    public struct Join
                    {
                        ///<summary>
                        /// ChildDataTransfer
                        ///</summary>
                        public struct ChildDataTransfer
                        {
                            ///<summary>
                            /// 格納先親変数未発見
                            ///</summary>
                            public const string E_NotFoundParentVariable = "Err06050101";

                            ///<summary>
                            /// 格納先兄変数未発見
                            ///</summary>
                            public const string E_NotFoundBrotherVariable = "Err06050102";

                            ///<summary>
                            /// 子データ転送設定不正
                            ///</summary>
                            public const string E_InvalidSettings = "Err06050103";
                        }

                        ///<summary>
                        /// CrossCheck
                        ///</summary>
                        public struct CrossCheck
                        {
                            ///<summary>
                            /// 子変数未発見
                            ///</summary>
                            public const string E_NotFoundChildVariable = "Err06050201";

                            ///<summary>
                            /// 埋め込み対象2値変数あり
                            ///</summary>
                            public const string E_HasBinary = "Err06050202";
                            
                            ///<summary>
                            /// 対象変数未発見
                            ///</summary>
                            public const string E_NotFoundCrossCheckedVariable = "Err06050203";
                        }

                        ///<summary>
                        /// PackString
                        ///</summary>
                        public struct PackString
                        {
                            ///<summary>
                            /// パック文字列出力失敗
                            ///</summary>
                            public const string E_PackString = "Err06050301";
                        }

                        ///<summary>
                        /// PackSpace
                        ///</summary>
                        public struct PackSpace
                        {
                            ///<summary>
                            /// パックスペース出力失敗
                            ///</summary>
                            public const string E_PackSpace = "Err06050401";
                        }

                        ///<summary>
                        /// JustifyString
                        ///</summary>
                        public struct JustifyString
                        {
                            ///<summary>
                            /// 位置揃え文字列出力失敗
                            ///</summary>
                            public const string E_JustifyString = "Err06050501";
                        }

                        ///<summary>
                        /// Marge
                        ///</summary>
                        public struct Marge
                        {
                            ///<summary>
                            /// 子変数未発見
                            ///</summary>
                            public const string E_NotFoundChildVariable = "Err06050601";
                        }
                    }

                    ///<summary>
                    /// Conditionコード
                    ///</summary>
                    public struct Condition
                    {
                        ///<summary>
                        /// Calculate
                        ///</summary>
                        public struct Calculate
                        {
                            ///<summary>
                            /// 条件計算失敗
                            ///</summary>
                            public const string E_ConditionCalculate = "Err06060101";

                            ///<summary>
                            /// 条件計算失敗
                            ///</summary>
                            public const string W_ConditionCalculate = "Wrn06060101";
                        }

                        ///<summary>
                        /// ResultType
                        ///</summary>
                        public struct ResultType
                        {
                            ///<summary>
                            /// 結果変数未発見
                            ///</summary>
                            public const string E_NotFoundResultVariable = "Err06060202";
                        }

                    }

                    ///<summary>
                    /// Symbolコード
                    ///</summary>
                    public struct Symbol
                    {
                        ///<summary>
                        /// Marge
                        ///</summary>
                        public struct Marge
                        {
                            ///<summary>
                            /// 子変数未発見
                            ///</summary>
                            public const string E_NotFoundChildVariable = "Err06070101";
                        }
                    }

                    ///<summary>
                    /// RFIDコード
                    ///</summary>
                    public struct RFID
                    {
                        ///<summary>
                        /// Convertコード
                        ///</summary>
                        public struct Convert
                        {
                            /// <summary>
                            /// This constant has no doc comment. Init registers it as an Error
                            /// whose text comes from resource key
                            /// Print.EditItem.RFID.Convert.E_ConvertAIData and whose help ID is the
                            /// value with a PrintError_ prefix.
                            /// Print.DesignObjectDataFile.Common.E_ConvertAIData is a different
                            /// constant with value Err07010102, so callers must write the full path
                            /// to get the right text.
                            /// </summary>
                            public const string E_ConvertAIData = "Err06080101";

                            /// <summary>
                            /// This struct is named Convert, so inside RFID a plain Convert
                            /// resolves to it and not to System.Convert. Any code added within this
                            /// scope that needs the framework class has to spell out the System
                            /// namespace.
                            /// </summary>
                            public const string E_ConvertRFIDEncodeData = "Err06080102";

                            /// <summary>
                            /// Init registers this code as an Error. This class only maps the code
                            /// to a severity, a resource key and help ID PrintError_Err06080103.
                            /// Whatever check raises it lives with the caller.
                            /// </summary>
                            public const string E_InvalidMaxData = "Err06080103";

                            /// <summary>
                            /// This is the last of the four undocumented conversion codes. Like the
                            /// others it is matched by its string value, so the constant name never
                            /// reaches the ErrorItem. Only the value, the severity and the text
                            /// found under its resource key do.
                            /// </summary>
                            public const string E_InvalidFixedFilterValue = "Err06080104";
                        }
                    }
                }

                ///<summary>
                /// DesignObjectDataFileコード
                ///</summary>
                public struct DesignObjectDataFile
                {
                    ///<summary>
                    /// Commonコード
                    ///</summary>
                    public struct Common
                    {
                        ///<summary>
                        /// 印刷物データファイル生成失敗
                        ///</summary>
                        public const string E_CreateDesignObjectDataFile = "Err07010001";

                        ///<summary>
                        /// 指定可変データ未発見
                        ///</summary>
                        public const string W_NotFoundVariable = "Wrn07010101";

                        ///<summary>
                        /// 指定可変データ未発見
                        ///</summary>
                        public const string E_NotFoundVariable = "Err07010101";

                        ///<summary>
                        /// AIデータ変換失敗
                        ///</summary>
                        public const string E_ConvertAIData = "Err07010102";

                        ///<summary>
                        /// AIデータ変換失敗
                        ///</summary>
                        public const string W_ConvertAIData = "Wrn07010102";

                        ///<summary>
                        /// 未対応可変データタイプ
                        ///</summary>
                        public const string E_NotSupportVariable = "Err07010103";

                        ///<summary>
                        /// 印刷物出力オブジェクト判定失敗
                        ///</summary>
                        public const string E_JudgePrintOutObject = "Err07010104";

                        ///<summary>
                        /// シンボル描画失敗
                        ///</summary>
                        public const string E_SymbolDrawing = "Err07010105";
                    }

                    ///<summary>
                    /// Textコード
                    ///</summary>
                    public struct Text
                    {
                        ///<summary>
                        /// フォント一覧取得失敗
                        ///</summary>
                        public const string E_NotFoundFontList = "Err07020101";

                        ///<summary>
                        /// CD計算失敗
                        ///</summary>
                        public const string E_CalucurateCheckDigit = "Err07020102";
                        
                        ///<summary>
                        /// CD計算失敗
                        ///</summary>
                        public const string W_CalucurateCheckDigit = "Wrn07020102";

                        ///<summary>
                        /// フォーマットデータタグ書式誤り
                        ///</summary>
                        public const string E_InvalidFormatDataTag = "Err07020103";

                        ///<summary>
                        /// フォーマットデータタグ使用不可変数
                        ///</summary>
                        public const string E_NotAvailableVariableAsDataTag = "Err07020104";

                        ///<summary>
                        /// フォーマットデータタグCD使用不可変数
                        ///</summary>
                        public const string E_NotAvailableCdWithDataTag = "Err07020105";
                        /// <summary>
                        /// This constant has no doc comment. It is registered as an Error with
                        /// resource key
                        /// Print.DesignObjectDataFile.Text.E_NotAvailableFontWidthDataTag. It
                        /// closes the run of data-tag codes in this struct, whose values go from
                        /// 07020103 to 07020106, all of them Errors.
                        /// </summary>
                        public const string E_NotAvailableFontWidthDataTag = "Err07020106";
                    }

                    ///<summary>
                    /// Barcodeコード
                    ///</summary>
                    public struct Barcode
                    {
                        ///<summary>
                        /// シンボル一覧取得失敗
                        ///</summary>
                        public const string E_NotFoundSymbolList = "Err07030101";

                        ///<summary>
                        /// CD計算失敗
                        ///</summary>
                        public const string E_CalucurateCheckDigit = "Err07030102";
                        
                        ///<summary>
                        /// CD計算失敗
                        ///</summary>
                        public const string W_CalucurateCheckDigit = "Wrn07030102";
                    }

                    ///<summary>
                    /// TwoDimensionCodeコード
                    ///</summary>
                    public struct TwoDimensionCode
                    {
                        ///<summary>
                        /// シンボル一覧取得失敗
                        ///</summary>
                        public const string E_NotFoundSymbolList = "Err07040101";
                    }

                    ///<summary>
                    /// CompositeSymbolコード
                    ///</summary>
                    public struct CompositeSymbol
                    {
                        ///<summary>
                        /// シンボル一覧取得失敗
                        ///</summary>
                        public const string E_NotFoundSymbolList = "Err07050101";
                    }

                    ///<summary>
                    /// Graphicコード
                    ///</summary>
                    public struct Graphic
                    {
                        ///<summary>
                        /// 画像ファイル未為発見
                        ///</summary>
                        public const string W_NotFoundGraphicFile = "Wrn07060101";
                        
                        ///<summary>
                        /// 画像ファイル未為発見
                        ///</summary>
                        public const string E_NotFoundGraphicFile = "Err07060101";

                        ///<summary>
                        /// 画像ファイル不一致
                        ///</summary>
                        public const string W_IncommensurateGraphic = "Wrn07060102";
                        
                        ///<summary>
                        /// 画像ファイル不一致
                        ///</summary>
                        public const string E_IncommensurateGraphic = "Err07060102";

                        ///<summary>
                        /// 対象グラフィック未発見
                        ///</summary>
                        public const string W_NotFoundGraphicObject = "Wrn07060103";

                        ///<summary>
                        /// 対象グラフィック未発見
                        ///</summary>
                        public const string E_NotFoundGraphicObject = "Err07060103";
                    }

                    ///<summary>
                    /// RFIDコード
                    ///</summary>
                    public struct RFID
                    {
                        /// <summary>
                        /// This RFID struct is separate from Print.EditItem.RFID. Both are named
                        /// RFID, but they hold different values in different number ranges, so
                        /// callers reach this one only through
                        /// Code.Print.DesignObjectDataFile.RFID. All five codes here lack doc
                        /// comments and are registered as Errors.
                        /// </summary>
                        public const string E_InvalidInputType = "Err07070101";

                        /// <summary>
                        /// Registered as an Error with help ID PrintError_Err07070102. The
                        /// minimum-length and maximum-length codes are separate entries, so a
                        /// caller can report which bound was broken and get different text for
                        /// each.
                        /// </summary>
                        public const string E_InvalidMinLength = "Err07070102";
 
                        /// <summary>
                        /// Registered as an Error with resource key
                        /// Print.DesignObjectDataFile.RFID.E_InvalidMaxLength. Its text is looked
                        /// up by that key, not by the numeric value.
                        /// </summary>
                        public const string E_InvalidMaxLength = "Err07070103";
                        
                        /// <summary>
                        /// Registered as an Error. It differs from the min and max codes above only
                        /// by value and resource key, so the dictionary decides the wording shown
                        /// for each length case.
                        /// </summary>
                        public const string E_InvalidLength = "Err07070104";
                        /// <summary>
                        /// Registered as an Error with value Err07070105. It pairs with
                        /// E_InvalidInputType above as a second input-type code, and each has its
                        /// own resource key and help ID.
                        /// </summary>
                        public const string E_InvalidInputTypeBinary = "Err07070105";
                    }
                }

                ///<summary>
                /// その他　※W限定
                ///</summary>
                public struct Multiple
                {
                    ///<summary>
                    /// 印刷物データファイル複数あり
                    ///</summary>
                    public const string E_ReplaceDesignObjectDataFile = "Err08000001";
                }

                ///<summary>
                /// PrinterCommandコード
                ///</summary>
                public struct PrinterCommand
                {
                    ///<summary>
                    /// HeaderCommandBuilderコード
                    ///</summary>
                    public struct HeaderCommandBuilder
                    {
                        ///<summary>
                        /// ヘッダーコマンド生成失敗
                        ///</summary>
                        public const string E_GetCommand = "Err09010001";

                        ///<summary>
                        /// ヘッダーコマンド作成で予期せぬ例外
                        ///</summary>
                        public const string E_Exception = "Err09010099";
                    }

                    ///<summary>
                    /// BodyCommandBuilderコード
                    ///</summary>
                    public struct BodyCommandBuilder
                    {
                        ///<summary>
                        /// 未対応設定コマンド
                        ///</summary>
                        public const string E_NotSupportCommand = "Err09020001";

                        ///<summary>
                        /// 設定コマンド生成失敗
                        ///</summary>
                        public const string E_GetCommand = "Err09020002";

                        ///<summary>
                        /// 設定フォント変換失敗
                        ///</summary>
                        public const string E_GetFont = "Err09020003";

                        ///<summary>
                        /// 未対応シンボル
                        ///</summary>
                        public const string E_NotSupportSymbol = "Err09020004";

                        ///<summary>
                        /// 可変データ未発見
                        ///</summary>
                        public const string E_GetVariable = "Err09020005";

                        ///<summary>
                        /// グラフィック初期化失敗
                        ///</summary>
                        public const string E_InputGraphic = "Err09020006";

                        ///<summary>
                        /// グラフィック未発見
                        ///</summary>
                        public const string W_InputGraphic = "Wrn09020007";

                        ///<summary>
                        /// グラフィック変換失敗
                        ///</summary>
                        public const string E_ConvertGraphic = "Err09020008";

                        ///<summary>
                        /// 印刷可能範囲外
                        ///</summary>
                        public const string E_OutsidePaper = "Err09020009";

                        ///<summary>
                        /// 印刷可能範囲外
                        ///</summary>
                        public const string W_OutsidePaper = "Wrn09020010";

                        ///<summary>
                        /// 置換対象のデータなし
                        ///</summary>
                        public const string E_ReplaceBodyParm = "Err09020011";

                        /// <summary>
                        /// 2値グラフィックの置換オブジェクトを検出
                        /// </summary>
                        public const string W_InvalidMultipleObject = "Wrn09020012";

                        /// <summary>
                        /// 不正なBitmapを検出
                        /// </summary>
                        public const string E_BadBitmapDetected = "Err09020013";

                        ///<summary>
                        /// 印刷物生成で予期せぬ例外
                        ///</summary>
                        public const string E_Exception = "Err09020099";
                    }

                    ///<summary>
                    /// FooterCommandBuilderコード
                    ///</summary>
                    public struct FooterCommandBuilder
                    {
                        ///<summary>
                        /// フッターコマンド生成失敗
                        ///</summary>
                        public const string E_GetCommand = "Err09030001";

                        ///<summary>
                        /// フッターコマンド作成で予期せぬ例外
                        ///</summary>
                        public const string E_Exception = "Err09030099";
                    }

                    ///<summary>
                    /// Outputコード
                    ///</summary>
                    public struct Output
                    {
                        ///<summary>
                        /// 生成コマンド出力失敗
                        ///</summary>
                        public const string E_OutputCommand = "Err09040001";
                    }
                }

                ///<summary>
                /// Previewコード
                ///</summary>
                public struct Preview
                {
                    ///<summary>
                    /// プレビュー用印刷データ生成失敗
                    ///</summary>
                    public const string E_CreatePreviewDataFile = "Err10000001";
                }

                ///<summary>
                /// CounterHistoryコード
                ///</summary>
                public struct CounterHistory
                {
                    ///<summary>
                    ///カウンター用印刷履歴追加失敗
                    ///</summary>
                    public const string W_AppendCounterHistory = "Wrn11000001";
                }

                ///<summary>
                /// SaveMLFileコード
                ///</summary>
                public struct SaveMLFile
                {
                    ///<summary>
                    /// Layoutコード
                    ///</summary>
                    public struct Layout
                    {
                        ///<summary>
                        /// レイアウト情報保存失敗
                        ///</summary>
                        public const string W_SaveLayout = "Wrn12010001";

                        ///<summary>
                        /// レイアウト情報保存シーケンス不正
                        ///</summary>
                        public const string E_SaveLayoutSequence = "Err12010002";
                    }

                    ///<summary>
                    /// GlobalInfoコード
                    ///</summary>
                    public struct GlobalInfo
                    {
                        ///<summary>
                        /// グローバル情報保存失敗
                        ///</summary>
                        public const string W_SaveGlobal = "Wrn12020001";

                        ///<summary>
                        /// グローバル情報保存シーケンス不正
                        ///</summary>
                        public const string E_SaveGlobalSequence = "Err12020002";
                    }
                }

                ///<summary>
                /// AfterPrintInfoコード
                ///</summary>
                public struct AfterPrintInfo
                {
                    ///<summary>
                    /// 印刷完了フラグ設定失敗
                    ///</summary>
                    public const string W_SetPrintFlag = "Wrn13000001";

                    ///<summary>
                    /// 印刷完了フラグ設定失敗（出力履歴から）
                    ///</summary>
                    public const string W_SetPrintFlagOutputHistory = "Wrn13000002";
                }

                ///<summary>
                /// CloudPrintコード
                ///</summary>
                public struct CloudPrint
                {
                    /// <summary>
                    /// プリンタ情報取得エラー
                    /// </summary>
                    public const string E_Printers = "Err14000001";

                    /// <summary>
                    /// プリントリクエスト発行エラー
                    /// </summary>
                    public const string E_PrintRequest = "Err14000002";

                    /// <summary>
                    /// ファイルアップロードエラー
                    /// </summary>
                    public const string E_UploadFile = "Err14000003";

                    /// <summary>
                    /// アップロード完了リクエスト発行エラー
                    /// </summary>
                    public const string E_UploadCompleteRequest = "Err14000004";

                    /// <summary>
                    /// プリントリクエスト完了エラー
                    /// </summary>
                    public const string E_PrintRequestComplete = "Err14000005";

                    /// <summary>
                    /// DeviceID不一致エラー
                    /// </summary>
                    public const string E_NotFoundDeviceId = "Err14000006";

                    /// <summary>
                    /// プリントキャンセルレスポンスエラー
                    /// </summary>
                    public const string E_PrintCancelResponse = "Err14000007";

                    /// <summary>
                    /// クラウドプリントエラー
                    /// </summary>
                    public const string E_CloudPrintError = "Err14000008";

                    /// <summary>
                    /// アップロードファイル取得エラー
                    /// </summary>
                    public const string E_GetUploadFileError = "Err14000009";

                }

                ///<summary>
                /// UserCancelコード
                ///</summary>
                public struct UserCancel
                {
                    ///<summary>
                    /// ユーザーキャンセル
                    ///</summary>
                    public const string W_UserCancel = "Wrn99000001";
                }
            }

            /// <summary>
            /// Dataコード
            /// </summary>
            public struct Data
            {
                ///<summary>
                /// DataImportコード
                ///</summary>
                public struct DataImport
                {
                    ///<summary>
                    /// HeaderDataコード
                    ///</summary>
                    public struct HeaderData
                    {
                        ///<summary>
                        /// Inputコード
                        ///</summary>
                        public struct Input
                        {
                            /// <summary>
                            /// HeaderData.Input declares 52 codes, Err15000001 through Err15000052,
                            /// in declaration order. Init registers each one as an Error. Their
                            /// help IDs use a DataError_ prefix instead of the PrintError_ prefix
                            /// used for the Print and File codes.
                            /// </summary>
                            public const string E_NoInput = "Err15000001";
                            /// <summary>
                            /// Each name here has a twin of the same name in RowData.Input. Only
                            /// the enclosing struct in the path picks Err15 or Err16, and with it
                            /// the resource text and help ID.
                            /// </summary>
                            public const string E_FullLength = "Err15000002";
                            /// <summary>
                            /// The InputTypeCheck codes from Numeric through CODABER_NW7 take
                            /// values 03 to 17 in this series. Each has its own entry in Init, so
                            /// every input-type failure can carry distinct text.
                            /// </summary>
                            public const string E_InputTypeCheckNumeric = "Err15000003";
                            public const string E_InputTypeCheckAlpha = "Err15000004";
                            public const string E_InputTypeCheckAlphaNumeric = "Err15000005";
                            public const string E_InputTypeCheckSingleByte = "Err15000006";
                            public const string E_InputTypeCheckMultiByte = "Err15000007";
                            /// <summary>
                            /// The date checks run Format, Year, Month, Day, Hour, Minute and Week
                            /// as values 08 through 14. Each one gets separate text through its own
                            /// resource key.
                            /// </summary>
                            public const string E_InputTypeCheckDateFormat = "Err15000008";
                            public const string E_InputTypeCheckDateYear = "Err15000009";
                            public const string E_InputTypeCheckDateMonth = "Err15000010";
                            public const string E_InputTypeCheckDateDay = "Err15000011";
                            public const string E_InputTypeCheckDateHour = "Err15000012";
                            public const string E_InputTypeCheckDateMinute = "Err15000013";
                            public const string E_InputTypeCheckDateWeek = "Err15000014";
                            /// <summary>
                            /// The Hex, CODE39 and CODABER_NW7 type checks take values 15, 16 and
                            /// 17. Like every constant in this struct, each is registered only as
                            /// an Error.
                            /// </summary>
                            public const string E_InputTypeCheckHex = "Err15000015";
                            public const string E_InputTypeCheckCODE39 = "Err15000016";
                            public const string E_InputTypeCheckCODABER_NW7 = "Err15000017";
                            /// <summary>
                            /// E_CheckSettings (18) starts the codes named Check. The names stay as
                            /// written in the source, and Init uses exactly the same spelling in
                            /// each resource key string.
                            /// </summary>
                            public const string E_CheckSettings = "Err15000018";
                            /// <summary>
                            /// The check-digit codes run from E_CheckCDVariable (19) to
                            /// E_CheckCDCalculation (24). Six separate entries let a caller tell
                            /// the user which check-digit step failed.
                            /// </summary>
                            public const string E_CheckCDVariable = "Err15000019";
                            public const string E_CheckCDLengthCODE39_MOD43 = "Err15000020";
                            public const string E_CheckCDLength = "Err15000021";
                            public const string E_CheckCDUnmatch = "Err15000022";
                            public const string E_CheckCDDidit = "Err15000023";
                            public const string E_CheckCDCalculation = "Err15000024";
                            /// <summary>
                            /// The table checks come as plain and Global pairs: 25 with 26, 27 with
                            /// 28, and 29 with 30. Each side of a pair is a separate code with its
                            /// own resource key, so global and non-global failures can read
                            /// differently.
                            /// </summary>
                            public const string E_CheckTableGetCheckTable = "Err15000025";
                            public const string E_CheckTableGetCheckTableGlobal = "Err15000026";
                            public const string E_CheckTableGetTable = "Err15000027";
                            public const string E_CheckTableGetTableGlobal = "Err15000028";
                            public const string E_CheckTableUnmatch = "Err15000029";
                            public const string E_CheckTableUnmatchGlobal = "Err15000030";
                            /// <summary>
                            /// E_CheckPriceRoundLength (31) stands alone. It is followed by three
                            /// condition codes, 32 to 34, covering variable, calculation and
                            /// mismatch.
                            /// </summary>
                            public const string E_CheckPriceRoundLength = "Err15000031";
                            public const string E_CheckConditionVariable = "Err15000032";
                            public const string E_CheckConditionCalculation = "Err15000033";
                            public const string E_CheckConditionUnmatch = "Err15000034";
                            /// <summary>
                            /// The date-range codes take values 35 to 38: format, getting the date,
                            /// lower bound and upper bound. The lower and upper bounds have
                            /// separate codes, so the message can name which limit was crossed.
                            /// </summary>
                            public const string E_CheckDateRangeFormat = "Err15000035";
                            public const string E_CheckDateRangeGetDateException = "Err15000036";
                            public const string E_CheckDateRangeLower = "Err15000037";
                            public const string E_CheckDateRangeUpper = "Err15000038";
                            /// <summary>
                            /// The Special codes (39 to 45) include five VCode variants. Each is
                            /// registered as a separate Error entry in Init.
                            /// </summary>
                            public const string E_CheckSpecialGetItemName = "Err15000039";
                            public const string E_CheckSpecialGetItem = "Err15000040";
                            public const string E_CheckSpecialVCodeDigit = "Err15000041";
                            public const string E_CheckSpecialVCodeAllLength = "Err15000042";
                            public const string E_CheckSpecialVCodeCheckDigit = "Err15000043";
                            public const string E_CheckSpecialVCodeInvalidValue = "Err15000044";
                            public const string E_CheckSpecialVCodeFormat = "Err15000045";
                            /// <summary>
                            /// The RFID and AI checks (46 to 52) end the series. The binary
                            /// input-format code is numbered last, 52, after the filter-value code
                            /// at 51.
                            /// </summary>
                            public const string E_CheckRFIDInputFormatHexError = "Err15000046";
                            public const string E_CheckRFIDMinLengthError = "Err15000047";
                            public const string E_CheckRFIDMaxLengthError = "Err15000048";
                            public const string E_CheckRFIDMultipleError = "Err15000049";
                            public const string E_CheckAIFormatError = "Err15000050";
                            public const string E_CheckFilterValueError = "Err15000051";
                            /// <summary>
                            /// This is the last HeaderData constant. A new check added after it
                            /// needs a matching constant in RowData.Input and one Init line for
                            /// each, or lookups for the missing one fall back to Error with empty
                            /// text.
                            /// </summary>
                            public const string E_CheckRFIDInputFormatBinaryError = "Err15000052";
                        }
                    }

                    ///<summary>
                    /// RowDataコード
                    ///</summary>
                    public struct RowData
                    {
                        ///<summary>
                        /// Inputコード
                        ///</summary>
                        public struct Input
                        {
                            /// <summary>
                            /// RowData.Input declares the same 52 names as HeaderData.Input in the
                            /// same order, using the Err16 series. E_NoInput here is Err16000001
                            /// and E_NoInput there is Err15000001, so the struct in the path
                            /// decides which registered entry is found.
                            /// </summary>
                            public const string E_NoInput = "Err16000001";
                            public const string E_FullLength = "Err16000002";
                            /// <summary>
                            /// The type-check codes here match HeaderData's suffix for suffix, 03
                            /// through 17. For example, E_InputTypeCheckNumeric is Err16000003 here
                            /// and Err15000003 under HeaderData.
                            /// </summary>
                            public const string E_InputTypeCheckNumeric = "Err16000003";
                            public const string E_InputTypeCheckAlpha = "Err16000004";
                            public const string E_InputTypeCheckAlphaNumeric = "Err16000005";
                            public const string E_InputTypeCheckSingleByte = "Err16000006";
                            public const string E_InputTypeCheckMultiByte = "Err16000007";
                            public const string E_InputTypeCheckDateFormat = "Err16000008";
                            public const string E_InputTypeCheckDateYear = "Err16000009";
                            public const string E_InputTypeCheckDateMonth = "Err16000010";
                            public const string E_InputTypeCheckDateDay = "Err16000011";
                            public const string E_InputTypeCheckDateHour = "Err16000012";
                            public const string E_InputTypeCheckDateMinute = "Err16000013";
                            public const string E_InputTypeCheckDateWeek = "Err16000014";
                            public const string E_InputTypeCheckHex = "Err16000015";
                            public const string E_InputTypeCheckCODE39 = "Err16000016";
                            public const string E_InputTypeCheckCODABER_NW7 = "Err16000017";
                            /// <summary>
                            /// As in HeaderData, E_CheckSettings is 18 and the check-digit codes
                            /// follow at 19 to 24. Only the Err16 prefix separates these values
                            /// from the header ones.
                            /// </summary>
                            public const string E_CheckSettings = "Err16000018";
                            public const string E_CheckCDVariable = "Err16000019";
                            public const string E_CheckCDLengthCODE39_MOD43 = "Err16000020";
                            public const string E_CheckCDLength = "Err16000021";
                            public const string E_CheckCDUnmatch = "Err16000022";
                            public const string E_CheckCDDidit = "Err16000023";
                            public const string E_CheckCDCalculation = "Err16000024";
                            /// <summary>
                            /// The table-check pairs repeat as 25/26, 27/28 and 29/30, with the
                            /// Global variant always the even number.
                            /// </summary>
                            public const string E_CheckTableGetCheckTable = "Err16000025";
                            public const string E_CheckTableGetCheckTableGlobal = "Err16000026";
                            public const string E_CheckTableGetTable = "Err16000027";
                            public const string E_CheckTableGetTableGlobal = "Err16000028";
                            public const string E_CheckTableUnmatch = "Err16000029";
                            public const string E_CheckTableUnmatchGlobal = "Err16000030";
                            public const string E_CheckPriceRoundLength = "Err16000031";
                            public const string E_CheckConditionVariable = "Err16000032";
                            public const string E_CheckConditionCalculation = "Err16000033";
                            public const string E_CheckConditionUnmatch = "Err16000034";
                            /// <summary>
                            /// The date-range codes are 35 to 38 and the Special codes are 39 to
                            /// 45, matching the HeaderData layout. A reporter that knows the header
                            /// offset can find the row code with the same last two digits.
                            /// </summary>
                            public const string E_CheckDateRangeFormat = "Err16000035";
                            public const string E_CheckDateRangeGetDateException = "Err16000036";
                            public const string E_CheckDateRangeLower = "Err16000037";
                            public const string E_CheckDateRangeUpper = "Err16000038";
                            public const string E_CheckSpecialGetItemName = "Err16000039";
                            public const string E_CheckSpecialGetItem = "Err16000040";
                            public const string E_CheckSpecialVCodeDigit = "Err16000041";
                            public const string E_CheckSpecialVCodeAllLength = "Err16000042";
                            public const string E_CheckSpecialVCodeCheckDigit = "Err16000043";
                            public const string E_CheckSpecialVCodeInvalidValue = "Err16000044";
                            public const string E_CheckSpecialVCodeFormat = "Err16000045";
                            /// <summary>
                            /// The RFID and AI codes 46 to 52 mirror the header set. Each needs its
                            /// own Init line, since values are never derived from the header codes
                            /// at run time.
                            /// </summary>
                            public const string E_CheckRFIDInputFormatHexError = "Err16000046";
                            public const string E_CheckRFIDMinLengthError = "Err16000047";
                            public const string E_CheckRFIDMaxLengthError = "Err16000048";
                            public const string E_CheckRFIDMultipleError = "Err16000049";
                            public const string E_CheckAIFormatError = "Err16000050";
                            public const string E_CheckFilterValueError = "Err16000051";
                            /// <summary>
                            /// This is the last RowData constant. Keeping both structs aligned one
                            /// to one is only a convention: nothing in the code enforces it, so a
                            /// mismatch would only show as a missing Init entry.
                            /// </summary>
                            public const string E_CheckRFIDInputFormatBinaryError = "Err16000052";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 付加情報メッセージキー一覧
        /// </summary>
        public struct Message
        {
            ///<summary>
            /// SGTIN変数フォーマット名称
            ///</summary>
            public const string SGTINFormatName = "SGTINFormatName";

            ///<summary>
            /// SSCC変数フォーマット名称
            ///</summary>
            public const string SSCCFormatName = "SSCCFormatName";

            ///<summary>
            /// GRAI変数フォーマット名称
            ///</summary>
            public const string GRAIFormatName = "GRAIFormatName";

            ///<summary>
            /// GIAI変数フォーマット名称
            ///</summary>
            public const string GIAIFormatName = "GIAIFormatName";

            ///<summary>
            /// SGTIN(AI01)変数フォーマット名称
            ///</summary>
            public const string SGTINAI01Name = "SGTINAI01Name";

            ///<summary>
            /// SGTIN(AI21)変数フォーマット名称
            ///</summary>
            public const string SGTINAI21Name = "SGTINAI21Name";

            ///<summary>
            /// SSCC(AI00)変数フォーマット名称
            ///</summary>
            public const string SSCCAI00Name = "SSCCAI00Name";

            ///<summary>
            /// GRAI(AI8003)変数フォーマット名称
            ///</summary>
            public const string GRAIAI8003Name = "GRAIAI8003Name";

            ///<summary>
            /// GIAI(AI8004)変数フォーマット名称
            ///</summary>
            public const string GIAIAI8004Name = "GIAIAI8004Name";
        }

        /// <summary>
        /// 変数
        /// </summary>
        private FrameworkElement m_oResource = null;

        /// <summary>
        /// エラーコード情報
        /// </summary>
        private SortedList<string, ErrorInfo> m_oErrorInfos = new SortedList<string, ErrorInfo>();

        /// <summary>
        /// 付加情報メッセージコード
        /// </summary>
        private SortedList<string, string> m_oErrorMessageInfos = new SortedList<string, string>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ErrorItemFactory()
        {
            // A bare FrameworkElement holds the resource dictionary so that TryFindResource can be
            // used for lookups. It stays private to this factory and is not attached to any visual
            // tree in this class.
            m_oResource = new FrameworkElement();
            // The dictionary is loaded once per factory and must contain every resource key named
            // in Init and in the message list. A missing key is not detected here, but later it
            // makes GetDescription and GetErrorMessageInfo return null for that entry.
            m_oResource.Resources = LibResource.GetDictionary("Common/Error/ErrorItemFactoryString.xaml");
            // Init only fills the two sorted lists. Resource text is read lazily at each lookup.
            // Each factory instance builds its own copy of both tables, so creating many factories
            // repeats all 270 code registrations and nine message registrations.
            Init();
        }

        /// <summary>
        /// ErrorItemの取得
        /// </summary>
        /// <param name="sCode">発生したエラーコード</param>
        /// <param name="sFileName">発生したファイル</param>
        /// <returns>作成結果</returns>
        public ErrorItem Create(string sCode, string sFileName)
        {
            // Severity, text and help ID are all looked up with the same code. For an unregistered
            // code the item therefore gets Error, an empty description and an empty help ID. For
            // example, Create(Code.Print.Temp.E_CreateTempFolder, file) gives Error, the text
            // under Print.Temp.E_CreateTempFolder and help ID PrintError_Err01000001.
            EnumErrorType iType = GetErrorType(sCode);
            // The result can be null rather than empty. This happens when the code is registered
            // but its resource key is missing from the dictionary or maps to a non-string value,
            // because the as cast in GetDescription turns those cases into null.
            string sDescription = GetDescription(sCode);
            // The help ID is read from the stored entry, not from the resource dictionary, so it
            // is available even when the description text is not.
            string sHelpID = GetHelpID(sCode);

            // The file name is passed through to the ErrorItem unchanged. This factory does not
            // check it for null or empty.
            return new ErrorItem(iType, sCode, sDescription, sFileName,sHelpID);
        }

        /// <summary>
        /// ErrorItemの取得
        /// </summary>
        /// <param name="sCode">発生したエラーコード</param>
        /// <param name="sFileName">発生したファイル</param>
        /// <param name="oArgs">データリスト</param>
        /// <returns>作成結果</returns>
        public ErrorItem Create(string sCode, string sFileName, object[] oArgs)
        {
            // In this formatting overload the resource text is a composite format string, and its
            // {0}, {1} placeholders take the items of oArgs in order. For example, text "Variable
            // {0} not found" with oArgs {"Price"} becomes "Variable Price not found".
            EnumErrorType iType = GetErrorType(sCode);
            // This is the same lookup as the plain overload. An unregistered code yields an empty
            // string here, and a registered code whose resource is missing yields null.
            string sDescriptionOrg = GetDescription(sCode);
            // string.Format throws FormatException when the text references an index beyond oArgs,
            // such as {1} with a one-element array. It throws ArgumentNullException when the
            // looked-up text or oArgs is null. Extra arguments are ignored, and an empty text
            // formats to an empty string.
            string sDescription = string.Format(sDescriptionOrg, oArgs);
            // The help ID is looked up only after formatting succeeds, so an exception from
            // string.Format leaves no partly built item.
            string sHelpID = GetHelpID(sCode);

            // Only the formatted text reaches the ErrorItem. The raw format string from the
            // dictionary is dropped.
            return new ErrorItem(iType, sCode, sDescription, sFileName,sHelpID);
        }

        /// <summary>
        /// ErrorItemの取得
        /// </summary>
        /// <param name="sCode">発生したエラーコード</param>
        /// <param name="sDescription">エラー詳細</param>
        /// <param name="sFileName">発生したファイル</param>
        /// <returns>作成結果</returns>
        public ErrorItem Create(string sCode, string sDescription, string sFileName)
        {
            // In this overload the description is used as given. It is never looked up or
            // formatted, so only severity and help ID come from the table. A call Create(code, a,
            // b) with three strings binds here rather than to the formatting overload, so the
            // second string becomes the description and the third the file name.
            EnumErrorType iType = GetErrorType(sCode);
            // Even when the caller writes its own text, the registered help ID is attached. An
            // unregistered code still gets Error and an empty help ID.
            string sHelpID = GetHelpID(sCode);

            // The argument order given to ErrorItem is the same in every overload: type, code,
            // description, file name, help ID.
            return new ErrorItem(iType, sCode, sDescription, sFileName,sHelpID);
        }

        /// <summary>
        /// ErrorItemの取得
        /// </summary>
        /// <param name="eType">エラー種別</param>
        /// <param name="sCode">発生したエラーコード</param>
        /// <param name="sDescription">エラー詳細</param>
        /// <param name="sFileName">発生したファイル</param>
        /// <param name="sHelpId">問い合わせ番号</param>
        /// <returns>作成結果</returns>
        public ErrorItem Create(EnumErrorType eType, string sCode, string sDescription, string sFileName, string sHelpId)
        {
            // This overload bypasses both tables entirely. The code need not be registered, and
            // the severity given may differ from the one Init assigns to the same code.
            return new ErrorItem(eType, sCode, sDescription, sFileName, sHelpId);
        }

        /// <summary>
        /// ErrorMessageの取得
        /// </summary>
        /// <param name="sKey">エラー文字列キー</param>
        /// <returns>作成結果</returns>
        public string GetErrorMessageInfo(string sKey)
        {
            // The lookup takes two steps: the Message key maps to a resource key through the list,
            // then the resource key maps to text through the dictionary. For example,
            // Message.SSCCFormatName gives Print.Message.SSCCFormatName, and the string stored
            // under that key is returned. A null sKey makes ContainsKey throw
            // ArgumentNullException.
            if (m_oResource != null && m_oErrorMessageInfos.ContainsKey(sKey))
            {
                // If the dictionary lacks the resource key, or maps it to something other than a
                // string, this returns null rather than an empty string.
                return m_oResource.TryFindResource(m_oErrorMessageInfos[sKey]) as string;
            }

            // A key that was never registered returns an empty string, so callers can concatenate
            // the result without a null check. Only the registered-but-unresolved case above gives
            // null.
            return string.Empty;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Init()
        {
            // Init registers 270 codes and nine message keys. The order of the calls does not
            // affect lookups, since SortedList keeps its keys sorted, but every code value must be
            // unique: SortedList.Add throws ArgumentException on a duplicate, which would abort
            // the constructor. Each constant declared under Code has an entry here.
            AddErrorInfos(Code.File.ReferFile.W_VersionUnmatch, EnumErrorType.Warning, "File.ReferFile.W_VersionUnmatch", "PrintError_Wrn00000001");
            // Each resource key repeats the constant's path under Code as a literal string.
            // Renaming a struct or constant does not update it, so the string must still match an
            // entry in the XAML dictionary, or that code's description comes back null.
            AddErrorInfos(Code.Print.Temp.E_CreateTempFolder, EnumErrorType.Error, "Print.Temp.E_CreateTempFolder", "PrintError_Err01000001");
            // Traced example: Create(Code.Print.PrintFile.E_CreatePrintFile, file) finds this
            // entry. The item gets Error, the text stored under Print.PrintFile.E_CreatePrintFile
            // and help ID PrintError_Err02000001.
            AddErrorInfos(Code.Print.PrintFile.E_CreatePrintFile, EnumErrorType.Error, "Print.PrintFile.E_CreatePrintFile", "PrintError_Err02000001");
            // Warnings are marked by EnumErrorType.Warning here, not by the Wrn prefix of the
            // value. In every entry of this method the prefix and the type agree, but GetErrorType
            // reads only the type, so a new entry must keep them aligned by hand.
            AddErrorInfos(Code.Print.PrintFile.W_JudgeLayout, EnumErrorType.Warning, "Print.PrintFile.W_JudgeLayout", "PrintError_Wrn02000002");
            // Both layout warnings in PrintFile are registered as Warning, while opening the
            // layout file and the printer checks below are Errors.
            AddErrorInfos(Code.Print.PrintFile.W_NotFoundLayout, EnumErrorType.Warning, "Print.PrintFile.W_NotFoundLayout", "PrintError_Wrn02000003");
            AddErrorInfos(Code.Print.PrintFile.E_OpenLayoutFile, EnumErrorType.Error, "Print.PrintFile.E_OpenLayoutFile", "PrintError_Err02000004");
            // Three distinct E_UnmatchPrinterType constants exist, under PrintFile, Header and
            // Tail, with values 02000104, 03010101 and 03020101. Each has its own entry, and
            // callers pick one by the full path.
            AddErrorInfos(Code.Print.PrintFile.E_UnmatchPrinterType, EnumErrorType.Error, "Print.PrintFile.E_UnmatchPrinterType", "PrintError_Err02000104");
            AddErrorInfos(Code.Print.PrintFile.E_InvalidPrinter, EnumErrorType.Error, "Print.PrintFile.E_InvalidPrinter", "PrintError_Err02000201");
            // The Header and Tail entries mirror each other, each with a load failure and a
            // printer-type mismatch. Their values differ only in the group digits, 0301 against
            // 0302.
            AddErrorInfos(Code.Print.HeaderTail.Header.E_LoadHead, EnumErrorType.Error, "Print.HeaderTail.Header.E_LoadHead", "PrintError_Err03010001");
            AddErrorInfos(Code.Print.HeaderTail.Header.E_UnmatchPrinterType, EnumErrorType.Error, "Print.HeaderTail.Header.E_UnmatchPrinterType", "PrintError_Err03010101");
            AddErrorInfos(Code.Print.HeaderTail.Tail.E_LoadTail, EnumErrorType.Error, "Print.HeaderTail.Tail.E_LoadTail", "PrintError_Err03020001");
            AddErrorInfos(Code.Print.HeaderTail.Tail.E_UnmatchPrinterType, EnumErrorType.Error, "Print.HeaderTail.Tail.E_UnmatchPrinterType", "PrintError_Err03020101");
            // GlobalInfo is also the name of a struct under SaveMLFile. The two are different
            // types with different values, and only the path tells Print.GlobalInfo here apart
            // from Print.SaveMLFile.GlobalInfo further down.
            AddErrorInfos(Code.Print.GlobalInfo.E_GlobalSetting, EnumErrorType.Error, "Print.GlobalInfo.E_GlobalSetting", "PrintError_Err04010101");
            AddErrorInfos(Code.Print.GlobalInfo.E_GlobalMismatch, EnumErrorType.Error, "Print.GlobalInfo.E_GlobalMismatch", "PrintError_Err04010102");
            AddErrorInfos(Code.Print.GlobalInfo.E_LoadGlobal, EnumErrorType.Error, "Print.GlobalInfo.E_LoadGlobal", "PrintError_Err04010103");
            // DataFile has a single code. Like most entries, its help ID is the value with a
            // PrintError_ prefix.
            AddErrorInfos(Code.Print.DataFile.E_CreateVariableDataFile, EnumErrorType.Error, "Print.DataFile.E_CreateVariableDataFile", "PrintError_Err05010001");
            // TableConvert is the largest EditParameter group, with ten constants. Four of them
            // are Error/Warning pairs that share a number and differ only in prefix, and its Excel
            // code is registered separately near the end of Init.
            AddErrorInfos(Code.Print.EditItem.EditParameter.TableConvert.E_NotFoundConvertKey, EnumErrorType.Error, "Print.EditItem.EditParameter.TableConvert.E_NotFoundConvertKey", "PrintError_Err06010101");
            // This pair shares the number 06010102. The Err and Wrn prefixes make the strings
            // different, so both are separate keys in the sorted list, and the caller chooses the
            // severity by choosing the constant.
            AddErrorInfos(Code.Print.EditItem.EditParameter.TableConvert.E_NotFoundTable, EnumErrorType.Error, "Print.EditItem.EditParameter.TableConvert.E_NotFoundTable", "PrintError_Err06010102");
            AddErrorInfos(Code.Print.EditItem.EditParameter.TableConvert.W_NotFoundTable, EnumErrorType.Warning, "Print.EditItem.EditParameter.TableConvert.W_NotFoundTable", "PrintError_Wrn06010102");
            // The table-mismatch pair on 06010103 follows the same rule: two keys, two resource
            // keys and two help IDs, one per severity.
            AddErrorInfos(Code.Print.EditItem.EditParameter.TableConvert.E_UnmatchTableData, EnumErrorType.Error, "Print.EditItem.EditParameter.TableConvert.E_UnmatchTableData", "PrintError_Err06010103");
            AddErrorInfos(Code.Print.EditItem.EditParameter.TableConvert.W_UnmatchTableData, EnumErrorType.Warning, "Print.EditItem.EditParameter.TableConvert.W_UnmatchTableData", "PrintError_Wrn06010103");
            // This is the ODBC conversion pair on 06010104. The Excel code registered later reuses
            // this Error's help ID instead of one built from its own value.
            AddErrorInfos(Code.Print.EditItem.EditParameter.TableConvert.E_ODBCTableConvert, EnumErrorType.Error, "Print.EditItem.EditParameter.TableConvert.E_ODBCTableConvert", "PrintError_Err06010104");
            AddErrorInfos(Code.Print.EditItem.EditParameter.TableConvert.W_ODBCTableConvert, EnumErrorType.Warning, "Print.EditItem.EditParameter.TableConvert.W_ODBCTableConvert", "PrintError_Wrn06010104");
            // The general table-conversion pair on 06010105 closes the pairs in this struct. No
            // Warning exists for the missing convert key at 06010101.
            AddErrorInfos(Code.Print.EditItem.EditParameter.TableConvert.E_TableConvert, EnumErrorType.Error, "Print.EditItem.EditParameter.TableConvert.E_TableConvert", "PrintError_Err06010105");
            AddErrorInfos(Code.Print.EditItem.EditParameter.TableConvert.W_TableConvert, EnumErrorType.Warning, "Print.EditItem.EditParameter.TableConvert.W_TableConvert", "PrintError_Wrn06010105");
            // From here, each EditParameter operation has one Error code. Only TaxString,
            // CommaString, PriceSymbol and SupplyString also have a Warning twin.
            AddErrorInfos(Code.Print.EditItem.EditParameter.PackNewLine.E_PackNewLine, EnumErrorType.Error, "Print.EditItem.EditParameter.PackNewLine.E_PackNewLine", "PrintError_Err06010201");
            // PackString also exists under Join with value Err06050301. This entry is the
            // EditParameter one at Err06010301, so the two report different text and help IDs.
            AddErrorInfos(Code.Print.EditItem.EditParameter.PackString.E_PackString, EnumErrorType.Error, "Print.EditItem.EditParameter.PackString.E_PackString", "PrintError_Err06010301");
            // TaxString's Error and Warning share 06010401. With the Warning twin, a tax-string
            // failure can be reported without the Error severity.
            AddErrorInfos(Code.Print.EditItem.EditParameter.TaxString.E_TaxString, EnumErrorType.Error, "Print.EditItem.EditParameter.TaxString.E_TaxString", "PrintError_Err06010401");
            AddErrorInfos(Code.Print.EditItem.EditParameter.TaxString.W_TaxString, EnumErrorType.Warning, "Print.EditItem.EditParameter.TaxString.W_TaxString", "PrintError_Wrn06010401");
            // CommaString follows the same shared-number pattern on 06010501, giving two entries
            // and two resource keys.
            AddErrorInfos(Code.Print.EditItem.EditParameter.CommaString.E_CommaString, EnumErrorType.Error, "Print.EditItem.EditParameter.CommaString.E_CommaString", "PrintError_Err06010501");
            AddErrorInfos(Code.Print.EditItem.EditParameter.CommaString.W_CommaString, EnumErrorType.Warning, "Print.EditItem.EditParameter.CommaString.W_CommaString", "PrintError_Wrn06010501");
            // PriceSymbol's pair shares 06010601. The doc summaries of both constants read the
            // same, so only the resource text, keyed by the E_ or W_ path, can tell the user which
            // severity occurred.
            AddErrorInfos(Code.Print.EditItem.EditParameter.PriceSymbol.E_PriceSymbol, EnumErrorType.Error, "Print.EditItem.EditParameter.PriceSymbol.E_PriceSymbol", "PrintError_Err06010601");
            AddErrorInfos(Code.Print.EditItem.EditParameter.PriceSymbol.W_PriceSymbol, EnumErrorType.Warning, "Print.EditItem.EditParameter.PriceSymbol.W_PriceSymbol", "PrintError_Wrn06010601");
            // SupplyString is the last EditParameter pair, on 06010701.
            AddErrorInfos(Code.Print.EditItem.EditParameter.SupplyString.E_SupplyString, EnumErrorType.Error, "Print.EditItem.EditParameter.SupplyString.E_SupplyString", "PrintError_Err06010701");
            AddErrorInfos(Code.Print.EditItem.EditParameter.SupplyString.W_SupplyString, EnumErrorType.Warning, "Print.EditItem.EditParameter.SupplyString.W_SupplyString", "PrintError_Wrn06010701");
            // JustifyString is another name shared with Join. The EditParameter variant maps to
            // Err06010801, while the Join one maps to Err06050501.
            AddErrorInfos(Code.Print.EditItem.EditParameter.JustifyString.E_JustifyString, EnumErrorType.Error, "Print.EditItem.EditParameter.JustifyString.E_JustifyString", "PrintError_Err06010801");
            // ReplaceString, SpaceToZero and SpecialEdit each have a single Error. Their values
            // step by 100 from 06010901 to 06011101.
            AddErrorInfos(Code.Print.EditItem.EditParameter.ReplaceString.E_ReplaceString, EnumErrorType.Error, "Print.EditItem.EditParameter.ReplaceString.E_ReplaceString", "PrintError_Err06010901");
            AddErrorInfos(Code.Print.EditItem.EditParameter.SpaceToZero.E_SpaceToZero, EnumErrorType.Error, "Print.EditItem.EditParameter.SpaceToZero.E_SpaceToZero", "PrintError_Err06011001");
            AddErrorInfos(Code.Print.EditItem.EditParameter.SpecialEdit.E_SpecialEdit, EnumErrorType.Error, "Print.EditItem.EditParameter.SpecialEdit.E_SpecialEdit", "PrintError_Err06011101");
            // The DateTime block has three input modes, NonInput, InputWeek and InputDate, each in
            // its own number range. E_InvalidFormat, E_DateTimeEdit and E_NotFoundPassTimeVariable
            // appear in all three and resolve to different codes in each.
            AddErrorInfos(Code.Print.EditItem.DateTime.NonInput.E_InvalidFormat, EnumErrorType.Error, "Print.EditItem.DateTime.NonInput.E_InvalidFormat", "PrintError_Err06020101");
            AddErrorInfos(Code.Print.EditItem.DateTime.NonInput.W_InvalidFormat, EnumErrorType.Warning, "Print.EditItem.DateTime.NonInput.W_InvalidFormat", "PrintError_Wrn06020101");
            // The pass-time variable code has no Warning twin in any of the three DateTime
            // structs, so that failure is always reported as an Error.
            AddErrorInfos(Code.Print.EditItem.DateTime.NonInput.E_NotFoundPassTimeVariable, EnumErrorType.Error, "Print.EditItem.DateTime.NonInput.E_NotFoundPassTimeVariable", "PrintError_Err06020102");
            // E_DateTimeEdit and W_DateTimeEdit pair on 06020103. InputDate has an E_DateTimeEdit
            // but no Warning twin, so a caller there cannot report that failure as a Warning
            // through this table.
            AddErrorInfos(Code.Print.EditItem.DateTime.NonInput.E_DateTimeEdit, EnumErrorType.Error, "Print.EditItem.DateTime.NonInput.E_DateTimeEdit", "PrintError_Err06020103");
            AddErrorInfos(Code.Print.EditItem.DateTime.NonInput.W_DateTimeEdit, EnumErrorType.Warning, "Print.EditItem.DateTime.NonInput.W_DateTimeEdit", "PrintError_Wrn06020103");
            // E_InvalidReference is Error only. The next two constants share a doc summary but
            // have separate values, 06020105 and 06020106, and only the second has a Warning twin.
            AddErrorInfos(Code.Print.EditItem.DateTime.NonInput.E_InvalidReference, EnumErrorType.Error, "Print.EditItem.DateTime.NonInput.E_InvalidReference", "PrintError_Err06020104");
            AddErrorInfos(Code.Print.EditItem.DateTime.NonInput.E_InvalidReferencedFormat, EnumErrorType.Error, "Print.EditItem.DateTime.NonInput.E_InvalidReferencedFormat", "PrintError_Err06020105");
            AddErrorInfos(Code.Print.EditItem.DateTime.NonInput.E_InvalidReferencedInput, EnumErrorType.Error, "Print.EditItem.DateTime.NonInput.E_InvalidReferencedInput", "PrintError_Err06020106");
            // This Warning shares 06020106 with the Error above. It is the last of the nine
            // NonInput entries.
            AddErrorInfos(Code.Print.EditItem.DateTime.NonInput.W_InvalidReferencedInput, EnumErrorType.Warning, "Print.EditItem.DateTime.NonInput.W_InvalidReferencedInput", "PrintError_Wrn06020106");
            // InputWeek has seven entries. Its format, input-value and edit codes each have a
            // Warning twin, and the pass-time code does not.
            AddErrorInfos(Code.Print.EditItem.DateTime.InputWeek.E_InvalidFormat, EnumErrorType.Error, "Print.EditItem.DateTime.InputWeek.E_InvalidFormat", "PrintError_Err06020201");
            AddErrorInfos(Code.Print.EditItem.DateTime.InputWeek.W_InvalidFormat, EnumErrorType.Warning, "Print.EditItem.DateTime.InputWeek.W_InvalidFormat", "PrintError_Wrn06020201");
            // The input-value pair on 06020202 lets a bad week input be reported at either
            // severity, each with its own text.
            AddErrorInfos(Code.Print.EditItem.DateTime.InputWeek.E_InvalidInputValue, EnumErrorType.Error, "Print.EditItem.DateTime.InputWeek.E_InvalidInputValue", "PrintError_Err06020202");
            AddErrorInfos(Code.Print.EditItem.DateTime.InputWeek.W_InvalidInputValue, EnumErrorType.Warning, "Print.EditItem.DateTime.InputWeek.W_InvalidInputValue", "PrintError_Wrn06020202");
            AddErrorInfos(Code.Print.EditItem.DateTime.InputWeek.E_NotFoundPassTimeVariable, EnumErrorType.Error, "Print.EditItem.DateTime.InputWeek.E_NotFoundPassTimeVariable", "PrintError_Err06020203");
            AddErrorInfos(Code.Print.EditItem.DateTime.InputWeek.E_DateTimeEdit, EnumErrorType.Error, "Print.EditItem.DateTime.InputWeek.E_DateTimeEdit", "PrintError_Err06020204");
            AddErrorInfos(Code.Print.EditItem.DateTime.InputWeek.W_DateTimeEdit, EnumErrorType.Warning, "Print.EditItem.DateTime.InputWeek.W_DateTimeEdit", "PrintError_Wrn06020204");
            // InputDate has ten entries, the most in the DateTime block. Only its first two codes,
            // format and input value, have Warning twins.
            AddErrorInfos(Code.Print.EditItem.DateTime.InputDate.E_InvalidFormat, EnumErrorType.Error, "Print.EditItem.DateTime.InputDate.E_InvalidFormat", "PrintError_Err06020301");
            AddErrorInfos(Code.Print.EditItem.DateTime.InputDate.W_InvalidFormat, EnumErrorType.Warning, "Print.EditItem.DateTime.InputDate.W_InvalidFormat", "PrintError_Wrn06020301");
            AddErrorInfos(Code.Print.EditItem.DateTime.InputDate.E_InvalidInputValue, EnumErrorType.Error, "Print.EditItem.DateTime.InputDate.E_InvalidInputValue", "PrintError_Err06020302");
            AddErrorInfos(Code.Print.EditItem.DateTime.InputDate.W_InvalidInputValue, EnumErrorType.Warning, "Print.EditItem.DateTime.InputDate.W_InvalidInputValue", "PrintError_Wrn06020302");
            // The date-time, pass-time and increased-time lookups each get a separate not-found
            // code, 06020303, 06020304 and 06020306.
            AddErrorInfos(Code.Print.EditItem.DateTime.InputDate.E_NotFoundDateTimeVariable, EnumErrorType.Error, "Print.EditItem.DateTime.InputDate.E_NotFoundDateTimeVariable", "PrintError_Err06020303");
            AddErrorInfos(Code.Print.EditItem.DateTime.InputDate.E_NotFoundPassTimeVariable, EnumErrorType.Error, "Print.EditItem.DateTime.InputDate.E_NotFoundPassTimeVariable", "PrintError_Err06020304");
            // The two addition failures, pass time at 06020305 and increased date-time at
            // 06020307, sit between the not-found codes and are Errors only.
            AddErrorInfos(Code.Print.EditItem.DateTime.InputDate.E_AddPassTime, EnumErrorType.Error, "Print.EditItem.DateTime.InputDate.E_AddPassTime", "PrintError_Err06020305");
            AddErrorInfos(Code.Print.EditItem.DateTime.InputDate.E_NotFoundIncreasedVariable, EnumErrorType.Error, "Print.EditItem.DateTime.InputDate.E_NotFoundIncreasedVariable", "PrintError_Err06020306");
            AddErrorInfos(Code.Print.EditItem.DateTime.InputDate.E_AddIncreasedDateTime, EnumErrorType.Error, "Print.EditItem.DateTime.InputDate.E_AddIncreasedDateTime", "PrintError_Err06020307");
            AddErrorInfos(Code.Print.EditItem.DateTime.InputDate.E_DateTimeEdit, EnumErrorType.Error, "Print.EditItem.DateTime.InputDate.E_DateTimeEdit", "PrintError_Err06020308");
            // Copy.BeforeEdit and Copy.AfterEdit declare the same constant name with different
            // values, 06030101 and 06030201. The struct in the path decides which text is shown.
            AddErrorInfos(Code.Print.EditItem.Copy.BeforeEdit.E_NotFoundCopiedVariable, EnumErrorType.Error, "Print.EditItem.Copy.BeforeEdit.E_NotFoundCopiedVariable", "PrintError_Err06030101");
            AddErrorInfos(Code.Print.EditItem.Copy.AfterEdit.E_NotFoundCopiedVariable, EnumErrorType.Error, "Print.EditItem.Copy.AfterEdit.E_NotFoundCopiedVariable", "PrintError_Err06030201");
            // PriceRound, PriceCD and CD share one layout: a not-found variable Error, a
            // calculation Error and its Warning twin, three entries per struct.
            AddErrorInfos(Code.Print.EditItem.Calculate.PriceRound.E_NotFoundRoundedVariable, EnumErrorType.Error, "Print.EditItem.Calculate.PriceRound.E_NotFoundRoundedVariable", "PrintError_Err06040101");
            AddErrorInfos(Code.Print.EditItem.Calculate.PriceRound.E_RoundCalculate, EnumErrorType.Error, "Print.EditItem.Calculate.PriceRound.E_RoundCalculate", "PrintError_Err06040102");
            AddErrorInfos(Code.Print.EditItem.Calculate.PriceRound.W_RoundCalculate, EnumErrorType.Warning, "Print.EditItem.Calculate.PriceRound.W_RoundCalculate", "PrintError_Wrn06040102");
            // Expression has only a calculation Error and a calculation Warning, with no not-found
            // code, unlike its three sibling structs.
            AddErrorInfos(Code.Print.EditItem.Calculate.Expression.E_ExpressionCalculate, EnumErrorType.Error, "Print.EditItem.Calculate.Expression.E_ExpressionCalculate", "PrintError_Err06040201");
            AddErrorInfos(Code.Print.EditItem.Calculate.Expression.W_ExpressionCalculate, EnumErrorType.Warning, "Print.EditItem.Calculate.Expression.W_ExpressionCalculate", "PrintError_Wrn06040201");
            // PriceCD and CD both define E_NotFoundCalculatedVariable, with values 06040301 and
            // 06040401, so callers must name the struct to get the right entry.
            AddErrorInfos(Code.Print.EditItem.Calculate.PriceCD.E_NotFoundCalculatedVariable, EnumErrorType.Error, "Print.EditItem.Calculate.PriceCD.E_NotFoundCalculatedVariable", "PrintError_Err06040301");
            AddErrorInfos(Code.Print.EditItem.Calculate.PriceCD.E_PriceCDCalculate, EnumErrorType.Error, "Print.EditItem.Calculate.PriceCD.E_PriceCDCalculate", "PrintError_Err06040302");
            AddErrorInfos(Code.Print.EditItem.Calculate.PriceCD.W_PriceCDCalculate, EnumErrorType.Warning, "Print.EditItem.Calculate.PriceCD.W_PriceCDCalculate", "PrintError_Wrn06040302");
            AddErrorInfos(Code.Print.EditItem.Calculate.CD.E_NotFoundCalculatedVariable, EnumErrorType.Error, "Print.EditItem.Calculate.CD.E_NotFoundCalculatedVariable", "PrintError_Err06040401");
            AddErrorInfos(Code.Print.EditItem.Calculate.CD.E_CDCalculate, EnumErrorType.Error, "Print.EditItem.Calculate.CD.E_CDCalculate", "PrintError_Err06040402");
            AddErrorInfos(Code.Print.EditItem.Calculate.CD.W_CDCalculate, EnumErrorType.Warning, "Print.EditItem.Calculate.CD.W_CDCalculate", "PrintError_Wrn06040402");
            // In the Join structs every code is an Error with no Warning twin. ChildDataTransfer's
            // three cover the parent variable, the brother variable and the settings.
            AddErrorInfos(Code.Print.EditItem.Join.ChildDataTransfer.E_NotFoundParentVariable, EnumErrorType.Error, "Print.EditItem.Join.ChildDataTransfer.E_NotFoundParentVariable", "PrintError_Err06050101");
            AddErrorInfos(Code.Print.EditItem.Join.ChildDataTransfer.E_NotFoundBrotherVariable, EnumErrorType.Error, "Print.EditItem.Join.ChildDataTransfer.E_NotFoundBrotherVariable", "PrintError_Err06050102");
            AddErrorInfos(Code.Print.EditItem.Join.ChildDataTransfer.E_InvalidSettings, EnumErrorType.Error, "Print.EditItem.Join.ChildDataTransfer.E_InvalidSettings", "PrintError_Err06050103");
            // CrossCheck, Join.Marge and Symbol.Marge each declare E_NotFoundChildVariable, with
            // values 06050201, 06050601 and 06070101. Each call site must name the full path to
            // get its own text.
            AddErrorInfos(Code.Print.EditItem.Join.CrossCheck.E_NotFoundChildVariable, EnumErrorType.Error, "Print.EditItem.Join.CrossCheck.E_NotFoundChildVariable", "PrintError_Err06050201");
            // E_HasBinary sits between the two not-found codes of CrossCheck at 06050202. It is
            // registered as an Error like the rest.
            AddErrorInfos(Code.Print.EditItem.Join.CrossCheck.E_HasBinary, EnumErrorType.Error, "Print.EditItem.Join.CrossCheck.E_HasBinary", "PrintError_Err06050202");
            AddErrorInfos(Code.Print.EditItem.Join.CrossCheck.E_NotFoundCrossCheckedVariable, EnumErrorType.Error, "Print.EditItem.Join.CrossCheck.E_NotFoundCrossCheckedVariable", "PrintError_Err06050203");
            // The Join versions of PackString and JustifyString are separate codes from the
            // EditParameter ones, so their wording can differ.
            AddErrorInfos(Code.Print.EditItem.Join.PackString.E_PackString, EnumErrorType.Error, "Print.EditItem.Join.PackString.E_PackString", "PrintError_Err06050301");
            AddErrorInfos(Code.Print.EditItem.Join.PackSpace.E_PackSpace, EnumErrorType.Error, "Print.EditItem.Join.PackSpace.E_PackSpace", "PrintError_Err06050401");
            AddErrorInfos(Code.Print.EditItem.Join.JustifyString.E_JustifyString, EnumErrorType.Error, "Print.EditItem.Join.JustifyString.E_JustifyString", "PrintError_Err06050501");
            AddErrorInfos(Code.Print.EditItem.Join.Marge.E_NotFoundChildVariable, EnumErrorType.Error, "Print.EditItem.Join.Marge.E_NotFoundChildVariable", "PrintError_Err06050601");
            // Condition.Calculate is the only pair in the Condition block, sharing 06060101.
            // ResultType's single code is Error only.
            AddErrorInfos(Code.Print.EditItem.Condition.Calculate.E_ConditionCalculate, EnumErrorType.Error, "Print.EditItem.Condition.Calculate.E_ConditionCalculate", "PrintError_Err06060101");
            AddErrorInfos(Code.Print.EditItem.Condition.Calculate.W_ConditionCalculate, EnumErrorType.Warning, "Print.EditItem.Condition.Calculate.W_ConditionCalculate", "PrintError_Wrn06060101");
            AddErrorInfos(Code.Print.EditItem.Condition.ResultType.E_NotFoundResultVariable, EnumErrorType.Error, "Print.EditItem.Condition.ResultType.E_NotFoundResultVariable", "PrintError_Err06060202");
            // Symbol.Marge has its own number range at 06070101, although its constant name
            // matches the two Join entries above.
            AddErrorInfos(Code.Print.EditItem.Symbol.Marge.E_NotFoundChildVariable, EnumErrorType.Error, "Print.EditItem.Symbol.Marge.E_NotFoundChildVariable", "PrintError_Err06070101");
            // The four EditItem RFID conversion codes are all Errors. Their resource keys follow
            // the same path-as-string rule as every documented constant.
            AddErrorInfos(Code.Print.EditItem.RFID.Convert.E_ConvertAIData, EnumErrorType.Error, "Print.EditItem.RFID.Convert.E_ConvertAIData", "PrintError_Err06080101");
            AddErrorInfos(Code.Print.EditItem.RFID.Convert.E_ConvertRFIDEncodeData, EnumErrorType.Error, "Print.EditItem.RFID.Convert.E_ConvertRFIDEncodeData", "PrintError_Err06080102");
            AddErrorInfos(Code.Print.EditItem.RFID.Convert.E_InvalidMaxData, EnumErrorType.Error, "Print.EditItem.RFID.Convert.E_InvalidMaxData", "PrintError_Err06080103");
            AddErrorInfos(Code.Print.EditItem.RFID.Convert.E_InvalidFixedFilterValue, EnumErrorType.Error, "Print.EditItem.RFID.Convert.E_InvalidFixedFilterValue", "PrintError_Err06080104");

            // DesignObjectDataFile entries start here. Common holds eight codes, including
            // Error/Warning pairs on 07010101 and 07010102.
            AddErrorInfos(Code.Print.DesignObjectDataFile.Common.E_CreateDesignObjectDataFile, EnumErrorType.Error, "Print.DesignObjectDataFile.Common.E_CreateDesignObjectDataFile", "PrintError_Err07010001");
            // The Warning is registered before the Error here, the reverse of most pairs. Since
            // the list sorts by key, this order has no effect on lookups.
            AddErrorInfos(Code.Print.DesignObjectDataFile.Common.W_NotFoundVariable, EnumErrorType.Warning, "Print.DesignObjectDataFile.Common.W_NotFoundVariable", "PrintError_Wrn07010101");
            AddErrorInfos(Code.Print.DesignObjectDataFile.Common.E_NotFoundVariable, EnumErrorType.Error, "Print.DesignObjectDataFile.Common.E_NotFoundVariable", "PrintError_Err07010101");
            // This is not Print.EditItem.RFID.Convert.E_ConvertAIData, which has value Err06080101
            // and its own entry above. This one is Err07010102.
            AddErrorInfos(Code.Print.DesignObjectDataFile.Common.E_ConvertAIData, EnumErrorType.Error, "Print.DesignObjectDataFile.Common.E_ConvertAIData", "PrintError_Err07010102");
            AddErrorInfos(Code.Print.DesignObjectDataFile.Common.W_ConvertAIData, EnumErrorType.Warning, "Print.DesignObjectDataFile.Common.W_ConvertAIData", "PrintError_Wrn07010102");
            AddErrorInfos(Code.Print.DesignObjectDataFile.Common.E_NotSupportVariable, EnumErrorType.Error, "Print.DesignObjectDataFile.Common.E_NotSupportVariable", "PrintError_Err07010103");
            AddErrorInfos(Code.Print.DesignObjectDataFile.Common.E_JudgePrintOutObject, EnumErrorType.Error, "Print.DesignObjectDataFile.Common.E_JudgePrintOutObject", "PrintError_Err07010104");
            AddErrorInfos(Code.Print.DesignObjectDataFile.Common.E_SymbolDrawing, EnumErrorType.Error, "Print.DesignObjectDataFile.Common.E_SymbolDrawing", "PrintError_Err07010105");
            // Text holds seven codes: a font-list failure, a check-digit pair on 07020102 and four
            // data-tag Errors.
            AddErrorInfos(Code.Print.DesignObjectDataFile.Text.E_NotFoundFontList, EnumErrorType.Error, "Print.DesignObjectDataFile.Text.E_NotFoundFontList", "PrintError_Err07020101");
            AddErrorInfos(Code.Print.DesignObjectDataFile.Text.E_CalucurateCheckDigit, EnumErrorType.Error, "Print.DesignObjectDataFile.Text.E_CalucurateCheckDigit", "PrintError_Err07020102");
            AddErrorInfos(Code.Print.DesignObjectDataFile.Text.W_CalucurateCheckDigit, EnumErrorType.Warning, "Print.DesignObjectDataFile.Text.W_CalucurateCheckDigit", "PrintError_Wrn07020102");
            // The four data-tag codes, 07020103 to 07020106, are all Errors with separate resource
            // keys, so each tag problem can be described on its own.
            AddErrorInfos(Code.Print.DesignObjectDataFile.Text.E_InvalidFormatDataTag, EnumErrorType.Error, "Print.DesignObjectDataFile.Text.E_InvalidFormatDataTag", "PrintError_Err07020103");
            AddErrorInfos(Code.Print.DesignObjectDataFile.Text.E_NotAvailableVariableAsDataTag, EnumErrorType.Error, "Print.DesignObjectDataFile.Text.E_NotAvailableVariableAsDataTag", "PrintError_Err07020104");
            AddErrorInfos(Code.Print.DesignObjectDataFile.Text.E_NotAvailableCdWithDataTag, EnumErrorType.Error, "Print.DesignObjectDataFile.Text.E_NotAvailableCdWithDataTag", "PrintError_Err07020105");
            AddErrorInfos(Code.Print.DesignObjectDataFile.Text.E_NotAvailableFontWidthDataTag, EnumErrorType.Error, "Print.DesignObjectDataFile.Text.E_NotAvailableFontWidthDataTag", "PrintError_Err07020106");
            // Barcode repeats Text's check-digit names with values 07030102. The resource key path
            // keeps the two texts apart.
            AddErrorInfos(Code.Print.DesignObjectDataFile.Barcode.E_NotFoundSymbolList, EnumErrorType.Error, "Print.DesignObjectDataFile.Barcode.E_NotFoundSymbolList", "PrintError_Err07030101");
            AddErrorInfos(Code.Print.DesignObjectDataFile.Barcode.E_CalucurateCheckDigit, EnumErrorType.Error, "Print.DesignObjectDataFile.Barcode.E_CalucurateCheckDigit", "PrintError_Err07030102");
            AddErrorInfos(Code.Print.DesignObjectDataFile.Barcode.W_CalucurateCheckDigit, EnumErrorType.Warning, "Print.DesignObjectDataFile.Barcode.W_CalucurateCheckDigit", "PrintError_Wrn07030102");
            // TwoDimensionCode, CompositeSymbol and Barcode each have an E_NotFoundSymbolList,
            // with values 07040101, 07050101 and 07030101. Each has a separate entry.
            AddErrorInfos(Code.Print.DesignObjectDataFile.TwoDimensionCode.E_NotFoundSymbolList, EnumErrorType.Error, "Print.DesignObjectDataFile.TwoDimensionCode.E_NotFoundSymbolList", "PrintError_Err07040101");
            AddErrorInfos(Code.Print.DesignObjectDataFile.CompositeSymbol.E_NotFoundSymbolList, EnumErrorType.Error, "Print.DesignObjectDataFile.CompositeSymbol.E_NotFoundSymbolList", "PrintError_Err07050101");
            // Graphic has three pairs on 07060101, 07060102 and 07060103, each registered Warning
            // first. The order does not matter because the list is sorted by key.
            AddErrorInfos(Code.Print.DesignObjectDataFile.Graphic.W_NotFoundGraphicFile, EnumErrorType.Warning, "Print.DesignObjectDataFile.Graphic.W_NotFoundGraphicFile", "PrintError_Wrn07060101");
            AddErrorInfos(Code.Print.DesignObjectDataFile.Graphic.E_NotFoundGraphicFile, EnumErrorType.Error, "Print.DesignObjectDataFile.Graphic.E_NotFoundGraphicFile", "PrintError_Err07060101");
            AddErrorInfos(Code.Print.DesignObjectDataFile.Graphic.W_IncommensurateGraphic, EnumErrorType.Warning, "Print.DesignObjectDataFile.Graphic.W_IncommensurateGraphic", "PrintError_Wrn07060102");
            AddErrorInfos(Code.Print.DesignObjectDataFile.Graphic.E_IncommensurateGraphic, EnumErrorType.Error, "Print.DesignObjectDataFile.Graphic.E_IncommensurateGraphic", "PrintError_Err07060102");
            AddErrorInfos(Code.Print.DesignObjectDataFile.Graphic.W_NotFoundGraphicObject, EnumErrorType.Warning, "Print.DesignObjectDataFile.Graphic.W_NotFoundGraphicObject", "PrintError_Wrn07060103");
            AddErrorInfos(Code.Print.DesignObjectDataFile.Graphic.E_NotFoundGraphicObject, EnumErrorType.Error, "Print.DesignObjectDataFile.Graphic.E_NotFoundGraphicObject", "PrintError_Err07060103");
            // DesignObjectDataFile.RFID's five codes are all Errors with help IDs built from their
            // values, 07070101 through 07070105.
            AddErrorInfos(Code.Print.DesignObjectDataFile.RFID.E_InvalidInputType, EnumErrorType.Error, "Print.DesignObjectDataFile.RFID.E_InvalidInputType", "PrintError_Err07070101");
            AddErrorInfos(Code.Print.DesignObjectDataFile.RFID.E_InvalidMinLength, EnumErrorType.Error, "Print.DesignObjectDataFile.RFID.E_InvalidMinLength", "PrintError_Err07070102");
            AddErrorInfos(Code.Print.DesignObjectDataFile.RFID.E_InvalidMaxLength, EnumErrorType.Error, "Print.DesignObjectDataFile.RFID.E_InvalidMaxLength", "PrintError_Err07070103");
            AddErrorInfos(Code.Print.DesignObjectDataFile.RFID.E_InvalidLength, EnumErrorType.Error, "Print.DesignObjectDataFile.RFID.E_InvalidLength", "PrintError_Err07070104");
            AddErrorInfos(Code.Print.DesignObjectDataFile.RFID.E_InvalidInputTypeBinary, EnumErrorType.Error, "Print.DesignObjectDataFile.RFID.E_InvalidInputTypeBinary", "PrintError_Err07070105");
            // Multiple has one code, registered as an Error with help ID PrintError_Err08000001.
            AddErrorInfos(Code.Print.Multiple.E_ReplaceDesignObjectDataFile, EnumErrorType.Error, "Print.Multiple.E_ReplaceDesignObjectDataFile", "PrintError_Err08000001");
            // The header, body and footer builders each have an E_Exception ending in 99:
            // 09010099, 09020099 and 09030099. This sets them apart from the numbered specific
            // failures.
            AddErrorInfos(Code.Print.PrinterCommand.HeaderCommandBuilder.E_GetCommand, EnumErrorType.Error, "Print.PrinterCommand.HeaderCommandBuilder.E_GetCommand", "PrintError_Err09010001");
            AddErrorInfos(Code.Print.PrinterCommand.HeaderCommandBuilder.E_Exception, EnumErrorType.Error, "Print.PrinterCommand.HeaderCommandBuilder.E_Exception", "PrintError_Err09010099");
            // BodyCommandBuilder has fourteen codes, three of them Warnings: W_InputGraphic,
            // W_OutsidePaper and W_InvalidMultipleObject.
            AddErrorInfos(Code.Print.PrinterCommand.BodyCommandBuilder.E_NotSupportCommand, EnumErrorType.Error, "Print.PrinterCommand.BodyCommandBuilder.E_NotSupportCommand", "PrintError_Err09020001");
            AddErrorInfos(Code.Print.PrinterCommand.BodyCommandBuilder.E_GetCommand, EnumErrorType.Error, "Print.PrinterCommand.BodyCommandBuilder.E_GetCommand", "PrintError_Err09020002");
            AddErrorInfos(Code.Print.PrinterCommand.BodyCommandBuilder.E_GetFont, EnumErrorType.Error, "Print.PrinterCommand.BodyCommandBuilder.E_GetFont", "PrintError_Err09020003");
            AddErrorInfos(Code.Print.PrinterCommand.BodyCommandBuilder.E_NotSupportSymbol, EnumErrorType.Error, "Print.PrinterCommand.BodyCommandBuilder.E_NotSupportSymbol", "PrintError_Err09020004");
            AddErrorInfos(Code.Print.PrinterCommand.BodyCommandBuilder.E_GetVariable, EnumErrorType.Error, "Print.PrinterCommand.BodyCommandBuilder.E_GetVariable", "PrintError_Err09020005");
            // In BodyCommandBuilder, the Error and Warning versions of InputGraphic take
            // consecutive numbers, 09020006 and 09020007, instead of sharing one number as the
            // edit-item pairs do. Each still needs its own entry.
            AddErrorInfos(Code.Print.PrinterCommand.BodyCommandBuilder.E_InputGraphic, EnumErrorType.Error, "Print.PrinterCommand.BodyCommandBuilder.E_InputGraphic", "PrintError_Err09020006");
            AddErrorInfos(Code.Print.PrinterCommand.BodyCommandBuilder.W_InputGraphic, EnumErrorType.Warning, "Print.PrinterCommand.BodyCommandBuilder.W_InputGraphic", "PrintError_Wrn09020007");
            AddErrorInfos(Code.Print.PrinterCommand.BodyCommandBuilder.E_ConvertGraphic, EnumErrorType.Error, "Print.PrinterCommand.BodyCommandBuilder.E_ConvertGraphic", "PrintError_Err09020008");
            // OutsidePaper follows the same consecutive pattern, 09020009 for the Error and
            // 09020010 for the Warning.
            AddErrorInfos(Code.Print.PrinterCommand.BodyCommandBuilder.E_OutsidePaper, EnumErrorType.Error, "Print.PrinterCommand.BodyCommandBuilder.E_OutsidePaper", "PrintError_Err09020009");
            AddErrorInfos(Code.Print.PrinterCommand.BodyCommandBuilder.W_OutsidePaper, EnumErrorType.Warning, "Print.PrinterCommand.BodyCommandBuilder.W_OutsidePaper", "PrintError_Wrn09020010");
            AddErrorInfos(Code.Print.PrinterCommand.BodyCommandBuilder.E_ReplaceBodyParm, EnumErrorType.Error, "Print.PrinterCommand.BodyCommandBuilder.E_ReplaceBodyParm", "PrintError_Err09020011");
            // W_InvalidMultipleObject at 09020012 is a Warning. E_BadBitmapDetected at 09020013 is
            // an Error.
            AddErrorInfos(Code.Print.PrinterCommand.BodyCommandBuilder.W_InvalidMultipleObject, EnumErrorType.Warning, "Print.PrinterCommand.BodyCommandBuilder.W_InvalidMultipleObject", "PrintError_Wrn09020012");
            AddErrorInfos(Code.Print.PrinterCommand.BodyCommandBuilder.E_BadBitmapDetected, EnumErrorType.Error, "Print.PrinterCommand.BodyCommandBuilder.E_BadBitmapDetected", "PrintError_Err09020013");
            AddErrorInfos(Code.Print.PrinterCommand.BodyCommandBuilder.E_Exception, EnumErrorType.Error, "Print.PrinterCommand.BodyCommandBuilder.E_Exception", "PrintError_Err09020099");
            // The footer builder mirrors the header builder: one command-generation failure and
            // one catch-all at 99.
            AddErrorInfos(Code.Print.PrinterCommand.FooterCommandBuilder.E_GetCommand, EnumErrorType.Error, "Print.PrinterCommand.FooterCommandBuilder.E_GetCommand", "PrintError_Err09030001");
            AddErrorInfos(Code.Print.PrinterCommand.FooterCommandBuilder.E_Exception, EnumErrorType.Error, "Print.PrinterCommand.FooterCommandBuilder.E_Exception", "PrintError_Err09030099");
            // Output has a single code for a failure to output the generated command.
            AddErrorInfos(Code.Print.PrinterCommand.Output.E_OutputCommand, EnumErrorType.Error, "Print.PrinterCommand.Output.E_OutputCommand", "PrintError_Err09040001");
            // Preview has a single Error with help ID PrintError_Err10000001.
            AddErrorInfos(Code.Print.Preview.E_CreatePreviewDataFile, EnumErrorType.Error, "Print.Preview.E_CreatePreviewDataFile", "PrintError_Err10000001");
            // CounterHistory, the two SaveMLFile save failures and both AfterPrintInfo codes are
            // Warnings. The two SaveMLFile sequence codes are Errors.
            AddErrorInfos(Code.Print.CounterHistory.W_AppendCounterHistory, EnumErrorType.Warning, "Print.CounterHistory.W_AppendCounterHistory", "PrintError_Wrn11000001");
            AddErrorInfos(Code.Print.SaveMLFile.Layout.W_SaveLayout, EnumErrorType.Warning, "Print.SaveMLFile.Layout.W_SaveLayout", "PrintError_Wrn12010001");
            // Within Layout, the save failure is a Warning at 12010001 and the sequence code is an
            // Error at 12010002. GlobalInfo below repeats the same split at 12020001 and 12020002.
            AddErrorInfos(Code.Print.SaveMLFile.Layout.E_SaveLayoutSequence, EnumErrorType.Error, "Print.SaveMLFile.Layout.E_SaveLayoutSequence", "PrintError_Err12010002");
            AddErrorInfos(Code.Print.SaveMLFile.GlobalInfo.W_SaveGlobal, EnumErrorType.Warning, "Print.SaveMLFile.GlobalInfo.W_SaveGlobal", "PrintError_Wrn12020001");
            AddErrorInfos(Code.Print.SaveMLFile.GlobalInfo.E_SaveGlobalSequence, EnumErrorType.Error, "Print.SaveMLFile.GlobalInfo.E_SaveGlobalSequence", "PrintError_Err12020002");
            // AfterPrintInfo has two Warnings, 13000001 and 13000002, one for each way of setting
            // the print flag named in their doc comments.
            AddErrorInfos(Code.Print.AfterPrintInfo.W_SetPrintFlag, EnumErrorType.Warning, "Print.AfterPrintInfo.W_SetPrintFlag", "PrintError_Wrn13000001");
            AddErrorInfos(Code.Print.AfterPrintInfo.W_SetPrintFlagOutputHistory, EnumErrorType.Warning, "Print.AfterPrintInfo.W_SetPrintFlagOutputHistory", "PrintError_Wrn13000002");
            // CloudPrint has nine codes, 14000001 through 14000009, all of them Errors with help
            // IDs built from their values.
            AddErrorInfos(Code.Print.CloudPrint.E_Printers, EnumErrorType.Error, "Print.CloudPrint.E_Printers", "PrintError_Err14000001");
            AddErrorInfos(Code.Print.CloudPrint.E_PrintRequest, EnumErrorType.Error, "Print.CloudPrint.E_PrintRequest", "PrintError_Err14000002");
            AddErrorInfos(Code.Print.CloudPrint.E_UploadFile, EnumErrorType.Error, "Print.CloudPrint.E_UploadFile", "PrintError_Err14000003");
            AddErrorInfos(Code.Print.CloudPrint.E_UploadCompleteRequest, EnumErrorType.Error, "Print.CloudPrint.E_UploadCompleteRequest", "PrintError_Err14000004");
            AddErrorInfos(Code.Print.CloudPrint.E_PrintRequestComplete, EnumErrorType.Error, "Print.CloudPrint.E_PrintRequestComplete", "PrintError_Err14000005");
            AddErrorInfos(Code.Print.CloudPrint.E_NotFoundDeviceId, EnumErrorType.Error, "Print.CloudPrint.E_NotFoundDeviceId", "PrintError_Err14000006");
            AddErrorInfos(Code.Print.CloudPrint.E_PrintCancelResponse, EnumErrorType.Error, "Print.CloudPrint.E_PrintCancelResponse", "PrintError_Err14000007");
            // E_CloudPrintError at 14000008 is registered like the specific request and upload
            // codes around it, with its own resource key.
            AddErrorInfos(Code.Print.CloudPrint.E_CloudPrintError, EnumErrorType.Error, "Print.CloudPrint.E_CloudPrintError", "PrintError_Err14000008");
            AddErrorInfos(Code.Print.CloudPrint.E_GetUploadFileError, EnumErrorType.Error, "Print.CloudPrint.E_GetUploadFileError", "PrintError_Err14000009");

            // This entry is registered after CloudPrint, although its constant belongs to
            // TableConvert. Its value Err06010106 is its own key, but its help ID
            // PrintError_Err06010104 is the same as that of E_ODBCTableConvert.
            AddErrorInfos(Code.Print.EditItem.EditParameter.TableConvert.E_ExcelTableConvert, EnumErrorType.Error, "Print.EditItem.EditParameter.TableConvert.E_ExcelTableConvert", "PrintError_Err06010104");
            // The Data codes start here. Their resource keys begin with Data.DataImport, and their
            // help IDs use a DataError_ prefix. The 52 HeaderData entries come first.
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_NoInput, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_NoInput", "DataError_Err15000001");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_FullLength, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_FullLength", "DataError_Err15000002");
            // The type-check entries, 03 through 17, follow the constant order one to one, so each
            // line's help ID ends in the same digits as its value.
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_InputTypeCheckNumeric, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_InputTypeCheckNumeric", "DataError_Err15000003");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_InputTypeCheckAlpha, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_InputTypeCheckAlpha", "DataError_Err15000004");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_InputTypeCheckAlphaNumeric, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_InputTypeCheckAlphaNumeric", "DataError_Err15000005");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_InputTypeCheckSingleByte, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_InputTypeCheckSingleByte", "DataError_Err15000006");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_InputTypeCheckMultiByte, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_InputTypeCheckMultiByte", "DataError_Err15000007");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_InputTypeCheckDateFormat, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_InputTypeCheckDateFormat", "DataError_Err15000008");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_InputTypeCheckDateYear, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_InputTypeCheckDateYear", "DataError_Err15000009");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_InputTypeCheckDateMonth, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_InputTypeCheckDateMonth", "DataError_Err15000010");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_InputTypeCheckDateDay, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_InputTypeCheckDateDay", "DataError_Err15000011");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_InputTypeCheckDateHour, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_InputTypeCheckDateHour", "DataError_Err15000012");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_InputTypeCheckDateMinute, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_InputTypeCheckDateMinute", "DataError_Err15000013");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_InputTypeCheckDateWeek, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_InputTypeCheckDateWeek", "DataError_Err15000014");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_InputTypeCheckHex, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_InputTypeCheckHex", "DataError_Err15000015");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_InputTypeCheckCODE39, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_InputTypeCheckCODE39", "DataError_Err15000016");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_InputTypeCheckCODABER_NW7, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_InputTypeCheckCODABER_NW7", "DataError_Err15000017");
            // E_CheckSettings and the check-digit codes after it are all Errors. None of the Data
            // codes has a Warning twin.
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_CheckSettings, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_CheckSettings", "DataError_Err15000018");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_CheckCDVariable, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_CheckCDVariable", "DataError_Err15000019");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_CheckCDLengthCODE39_MOD43, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_CheckCDLengthCODE39_MOD43", "DataError_Err15000020");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_CheckCDLength, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_CheckCDLength", "DataError_Err15000021");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_CheckCDUnmatch, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_CheckCDUnmatch", "DataError_Err15000022");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_CheckCDDidit, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_CheckCDDidit", "DataError_Err15000023");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_CheckCDCalculation, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_CheckCDCalculation", "DataError_Err15000024");
            // The plain and Global table checks are registered as separate lines, so the
            // dictionary needs twelve keys for the six table entries of header and row data
            // together.
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_CheckTableGetCheckTable, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_CheckTableGetCheckTable", "DataError_Err15000025");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_CheckTableGetCheckTableGlobal, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_CheckTableGetCheckTableGlobal", "DataError_Err15000026");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_CheckTableGetTable, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_CheckTableGetTable", "DataError_Err15000027");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_CheckTableGetTableGlobal, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_CheckTableGetTableGlobal", "DataError_Err15000028");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_CheckTableUnmatch, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_CheckTableUnmatch", "DataError_Err15000029");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_CheckTableUnmatchGlobal, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_CheckTableUnmatchGlobal", "DataError_Err15000030");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_CheckPriceRoundLength, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_CheckPriceRoundLength", "DataError_Err15000031");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_CheckConditionVariable, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_CheckConditionVariable", "DataError_Err15000032");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_CheckConditionCalculation, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_CheckConditionCalculation", "DataError_Err15000033");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_CheckConditionUnmatch, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_CheckConditionUnmatch", "DataError_Err15000034");
            // The date-range entries 35 to 38 are registered in the order format, date exception,
            // lower, upper, matching their values.
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_CheckDateRangeFormat, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_CheckDateRangeFormat", "DataError_Err15000035");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_CheckDateRangeGetDateException, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_CheckDateRangeGetDateException", "DataError_Err15000036");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_CheckDateRangeLower, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_CheckDateRangeLower", "DataError_Err15000037");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_CheckDateRangeUpper, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_CheckDateRangeUpper", "DataError_Err15000038");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_CheckSpecialGetItemName, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_CheckSpecialGetItemName", "DataError_Err15000039");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_CheckSpecialGetItem, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_CheckSpecialGetItem", "DataError_Err15000040");
            // The five VCode entries, 41 to 45, each carry their own resource key under
            // Data.DataImport.HeaderData.Input.
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_CheckSpecialVCodeDigit, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_CheckSpecialVCodeDigit", "DataError_Err15000041");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_CheckSpecialVCodeAllLength, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_CheckSpecialVCodeAllLength", "DataError_Err15000042");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_CheckSpecialVCodeCheckDigit, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_CheckSpecialVCodeCheckDigit", "DataError_Err15000043");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_CheckSpecialVCodeInvalidValue, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_CheckSpecialVCodeInvalidValue", "DataError_Err15000044");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_CheckSpecialVCodeFormat, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_CheckSpecialVCodeFormat", "DataError_Err15000045");
            // The RFID and AI entries, 46 to 52, close the header set. The binary-format code at
            // 52 is registered last.
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_CheckRFIDInputFormatHexError, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_CheckRFIDInputFormatHexError", "DataError_Err15000046");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_CheckRFIDMinLengthError, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_CheckRFIDMinLengthError", "DataError_Err15000047");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_CheckRFIDMaxLengthError, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_CheckRFIDMaxLengthError", "DataError_Err15000048");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_CheckRFIDMultipleError, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_CheckRFIDMultipleError", "DataError_Err15000049");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_CheckAIFormatError, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_CheckAIFormatError", "DataError_Err15000050");
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_CheckFilterValueError, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_CheckFilterValueError", "DataError_Err15000051");
            // After this line all 52 HeaderData codes are registered. A constant added to
            // HeaderData.Input without a line here would be reported as Error with empty text and
            // no help ID.
            AddErrorInfos(Code.Data.DataImport.HeaderData.Input.E_CheckRFIDInputFormatBinaryError, EnumErrorType.Error, "Data.DataImport.HeaderData.Input.E_CheckRFIDInputFormatBinaryError", "DataError_Err15000052");
            // The RowData entries repeat the header list in the same order with the Err16 series.
            // Their resource keys contain RowData, so the dictionary can word row problems
            // differently from header problems.
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_NoInput, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_NoInput", "DataError_Err16000001");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_FullLength, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_FullLength", "DataError_Err16000002");
            // As in the header block, each type-check line's help ID is DataError_ plus the value,
            // for example DataError_Err16000003.
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_InputTypeCheckNumeric, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_InputTypeCheckNumeric", "DataError_Err16000003");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_InputTypeCheckAlpha, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_InputTypeCheckAlpha", "DataError_Err16000004");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_InputTypeCheckAlphaNumeric, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_InputTypeCheckAlphaNumeric", "DataError_Err16000005");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_InputTypeCheckSingleByte, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_InputTypeCheckSingleByte", "DataError_Err16000006");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_InputTypeCheckMultiByte, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_InputTypeCheckMultiByte", "DataError_Err16000007");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_InputTypeCheckDateFormat, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_InputTypeCheckDateFormat", "DataError_Err16000008");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_InputTypeCheckDateYear, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_InputTypeCheckDateYear", "DataError_Err16000009");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_InputTypeCheckDateMonth, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_InputTypeCheckDateMonth", "DataError_Err16000010");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_InputTypeCheckDateDay, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_InputTypeCheckDateDay", "DataError_Err16000011");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_InputTypeCheckDateHour, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_InputTypeCheckDateHour", "DataError_Err16000012");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_InputTypeCheckDateMinute, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_InputTypeCheckDateMinute", "DataError_Err16000013");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_InputTypeCheckDateWeek, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_InputTypeCheckDateWeek", "DataError_Err16000014");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_InputTypeCheckHex, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_InputTypeCheckHex", "DataError_Err16000015");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_InputTypeCheckCODE39, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_InputTypeCheckCODE39", "DataError_Err16000016");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_InputTypeCheckCODABER_NW7, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_InputTypeCheckCODABER_NW7", "DataError_Err16000017");
            // The RowData settings and check-digit entries, 18 to 24, mirror the header entries
            // line for line.
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_CheckSettings, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_CheckSettings", "DataError_Err16000018");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_CheckCDVariable, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_CheckCDVariable", "DataError_Err16000019");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_CheckCDLengthCODE39_MOD43, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_CheckCDLengthCODE39_MOD43", "DataError_Err16000020");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_CheckCDLength, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_CheckCDLength", "DataError_Err16000021");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_CheckCDUnmatch, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_CheckCDUnmatch", "DataError_Err16000022");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_CheckCDDidit, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_CheckCDDidit", "DataError_Err16000023");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_CheckCDCalculation, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_CheckCDCalculation", "DataError_Err16000024");
            // The row table checks pair plain and Global as 25/26, 27/28 and 29/30, as in the
            // header block.
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_CheckTableGetCheckTable, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_CheckTableGetCheckTable", "DataError_Err16000025");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_CheckTableGetCheckTableGlobal, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_CheckTableGetCheckTableGlobal", "DataError_Err16000026");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_CheckTableGetTable, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_CheckTableGetTable", "DataError_Err16000027");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_CheckTableGetTableGlobal, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_CheckTableGetTableGlobal", "DataError_Err16000028");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_CheckTableUnmatch, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_CheckTableUnmatch", "DataError_Err16000029");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_CheckTableUnmatchGlobal, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_CheckTableUnmatchGlobal", "DataError_Err16000030");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_CheckPriceRoundLength, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_CheckPriceRoundLength", "DataError_Err16000031");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_CheckConditionVariable, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_CheckConditionVariable", "DataError_Err16000032");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_CheckConditionCalculation, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_CheckConditionCalculation", "DataError_Err16000033");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_CheckConditionUnmatch, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_CheckConditionUnmatch", "DataError_Err16000034");
            // The row date-range entries take 35 to 38, with the same order as the header set.
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_CheckDateRangeFormat, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_CheckDateRangeFormat", "DataError_Err16000035");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_CheckDateRangeGetDateException, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_CheckDateRangeGetDateException", "DataError_Err16000036");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_CheckDateRangeLower, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_CheckDateRangeLower", "DataError_Err16000037");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_CheckDateRangeUpper, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_CheckDateRangeUpper", "DataError_Err16000038");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_CheckSpecialGetItemName, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_CheckSpecialGetItemName", "DataError_Err16000039");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_CheckSpecialGetItem, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_CheckSpecialGetItem", "DataError_Err16000040");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_CheckSpecialVCodeDigit, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_CheckSpecialVCodeDigit", "DataError_Err16000041");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_CheckSpecialVCodeAllLength, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_CheckSpecialVCodeAllLength", "DataError_Err16000042");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_CheckSpecialVCodeCheckDigit, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_CheckSpecialVCodeCheckDigit", "DataError_Err16000043");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_CheckSpecialVCodeInvalidValue, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_CheckSpecialVCodeInvalidValue", "DataError_Err16000044");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_CheckSpecialVCodeFormat, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_CheckSpecialVCodeFormat", "DataError_Err16000045");
            // The row RFID and AI entries take 46 to 52. These are the last Data codes registered.
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_CheckRFIDInputFormatHexError, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_CheckRFIDInputFormatHexError", "DataError_Err16000046");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_CheckRFIDMinLengthError, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_CheckRFIDMinLengthError", "DataError_Err16000047");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_CheckRFIDMaxLengthError, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_CheckRFIDMaxLengthError", "DataError_Err16000048");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_CheckRFIDMultipleError, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_CheckRFIDMultipleError", "DataError_Err16000049");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_CheckAIFormatError, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_CheckAIFormatError", "DataError_Err16000050");
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_CheckFilterValueError, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_CheckFilterValueError", "DataError_Err16000051");
            // After this line all 52 RowData codes are registered, giving 104 Data entries in
            // total.
            AddErrorInfos(Code.Data.DataImport.RowData.Input.E_CheckRFIDInputFormatBinaryError, EnumErrorType.Error, "Data.DataImport.RowData.Input.E_CheckRFIDInputFormatBinaryError", "DataError_Err16000052");
            
            // UserCancel is registered last, as a Warning with value Wrn99000001 and a PrintError_
            // help ID. Its position has no effect on lookups.
            AddErrorInfos(Code.Print.UserCancel.W_UserCancel, EnumErrorType.Warning, "Print.UserCancel.W_UserCancel", "PrintError_Wrn99000001");

            // Message registrations map a key to a resource key only, with no severity or help ID.
            // Each key string equals its constant's name, and each resource key adds a
            // Print.Message. prefix.
            AddErrorMessageInfos(Message.SGTINFormatName, "Print.Message.SGTINFormatName");
            // As with codes, the resource key here is a literal string. It must match an entry in
            // the XAML dictionary, or GetErrorMessageInfo returns null.
            AddErrorMessageInfos(Message.SSCCFormatName, "Print.Message.SSCCFormatName");
            AddErrorMessageInfos(Message.GRAIFormatName, "Print.Message.GRAIFormatName");
            AddErrorMessageInfos(Message.GIAIFormatName, "Print.Message.GIAIFormatName");
            // The SGTIN AI01 and AI21 names are separate keys from the general SGTIN format name,
            // so each can have its own text.
            AddErrorMessageInfos(Message.SGTINAI01Name, "Print.Message.SGTINAI01Name");
            AddErrorMessageInfos(Message.SGTINAI21Name, "Print.Message.SGTINAI21Name");
            // The SSCC AI00, GRAI AI8003 and GIAI AI8004 keys follow the same pattern, one entry
            // per name.
            AddErrorMessageInfos(Message.SSCCAI00Name, "Print.Message.SSCCAI00Name");
            AddErrorMessageInfos(Message.GRAIAI8003Name, "Print.Message.GRAIAI8003Name");
            // This is the last of the nine message keys. A duplicate key here would also throw
            // from SortedList.Add and stop the constructor.
            AddErrorMessageInfos(Message.GIAIAI8004Name, "Print.Message.GIAIAI8004Name");
        }

        /// <summary>
        /// エラーコード情報のセット
        /// </summary>
        /// <param name="sCode">エラーコード</param>
        /// <param name="eType">エラー種別</param>
        /// <param name="sResouceKey">エラー表示用キー</param>
        /// <param name="sHelpId">問い合わせ番号</param>
        private void AddErrorInfos(string sCode, EnumErrorType eType, string sResouceKey, string sHelpId)
        {
            // A fresh ErrorInfo is built for each code with an object initializer. Add is used
            // rather than the indexer, so registering a value twice throws ArgumentException
            // instead of silently replacing the first entry.
            m_oErrorInfos.Add(sCode, new ErrorInfo { Type = eType, ResouceKey = sResouceKey, HelpId = sHelpId });
        }

        /// <summary>
        /// エラー情報クラス
        /// </summary>
        private class ErrorInfo
        {
            ///<summary>
            /// エラー種別
            ///</summary>
            public EnumErrorType Type { get; set; }

            /// <summary>
            /// This is the key passed to TryFindResource by GetDescription. It is a resource key,
            /// not the code value, and it is not itself the displayed text.
            /// </summary>
            public string ResouceKey { get; set; }

            ///<summary>
            /// HelpID
            ///</summary>
            public string HelpId { get; set; }
        }

        /// <summary>
        /// エラー種別の取得
        /// </summary>
        /// <param name="sCode">エラーコード</param>
        /// <returns>エラー種別</returns>
        private EnumErrorType GetErrorType(string sCode)
        {
            // Codes never registered in Init default to Error rather than Warning. A null sCode
            // makes ContainsKey throw ArgumentNullException.
            if (m_oErrorInfos.ContainsKey(sCode))
            {
                // The stored severity is returned unchanged. It is fixed by Init and stays the
                // same for the whole life of the factory.
                return m_oErrorInfos[sCode].Type;
            }

            // This is also the result for a code that was registered under another factory
            // instance only, since each factory has its own table.
            return EnumErrorType.Error;
        }

        /// <summary>
        /// エラー詳細の取得
        /// </summary>
        /// <param name="sCode">エラーコード</param>
        /// <returns>エラー詳細</returns>
        private string GetDescription(string sCode)
        {
            // Only the resource key is stored here. The text itself is fetched from the dictionary
            // on each call, so it follows whatever dictionary was assigned at construction.
            if (m_oResource != null && m_oErrorInfos.ContainsKey(sCode))
            {
                // TryFindResource looks in the element's own Resources first, then in logical
                // parents, which this element does not have, and then in application resources. It
                // returns null when nothing matches, and the as cast also turns any non-string
                // resource into null.
                return m_oResource.TryFindResource(m_oErrorInfos[sCode].ResouceKey) as string;
            }
            // An unregistered code gives an empty string here. This is distinct from the null
            // returned for a registered code whose resource cannot be found.
            return string.Empty;
        }

        /// <summary>
        /// 問い合わせ番号の取得
        /// </summary>
        /// <param name="sCode">エラーコード</param>
        /// <returns>問い合わせ番号</returns>
        private string GetHelpID(string sCode)
        {
            // The help ID is stored text, not a resource key. It is returned exactly as written in
            // Init, with no dictionary lookup.
            if (m_oResource != null && m_oErrorInfos.ContainsKey(sCode))
            {
                // Most help IDs equal the value with a PrintError_ or DataError_ prefix. This
                // method simply returns what was stored, so any exception to that pattern passes
                // through unchanged.
                return m_oErrorInfos[sCode].HelpId;
            }
            // An unregistered code gets an empty help ID, matching the empty description from
            // GetDescription.
            return string.Empty;
        }

        /// <summary>
        /// 付加情報ErrorMessageInfoのセット
        /// </summary>
        /// <param name="sKey">付加情報キー</param>
        /// <param name="sValue">付加情報メッセージ</param>
        private void AddErrorMessageInfos(string sKey, string sValue)
        {
            // Add throws ArgumentException on a duplicate key, so each Message key can be
            // registered only once per factory.
            m_oErrorMessageInfos.Add(sKey, sValue);
        }
    }
}
