/*
 * Turns the element currently being converted into a localized error-header string, writes
 * conversion status and warning entries to the log, and writes tab-separated reports of ODBC
 * settings beside the converted output file. Every header setter overwrites the one field
 * m_sMLConvertExceptionHeader, so the setter called last decides which header is in effect. Log
 * entries go either to the automatic-mode callback or to the shared log list, and warnings are
 * deduplicated by exact text before they are logged. Nested Const structs hold the resource keys
 * that GetString turns into format strings. Each ODBC writer assembles its whole text in memory,
 * deletes the previous report and writes a new file only when there is text.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Telrivia.MultiLabelist.LayoutFile;
using TELRIVIA.MLV5.Common;

namespace TELRIVIA.MLV5.MLConvert.MLConvert
{
    public partial class MLFileConverter
    {
        #region * LogHeader

        #region method SetMLConvertExceptionInputObjectHeaderWithoutName

        /// <summary>
        /// MLConvertExceptionヘッダー設定(入力オブジェクト)(名称なし)
        /// </summary>
        /// <param name="mlv4Object">インプットオブジェクトの情報</param>
        private void SetMLConvertExceptionInputObjectHeaderWithoutName(InputObject mlv4Object)
        {
            // A null object clears the header to an empty string instead of keeping the header of
            // whatever was converted before, so a later message cannot name a stale object. Every
            // setter in this region follows the same rule for its own "nothing to describe" case.
            if (mlv4Object == null)
            {
                m_sMLConvertExceptionHeader = string.Empty;
                return;
            }

            // 固定、変動
            string sType = MLFileConverter.GetInputObjectTypeString(mlv4Object.ObjectType);
            // The InputObject format receives a single argument, the fixed/variable type string
            // from GetInputObjectTypeString, so the resulting header carries no name. The input
            // item setter below differs only in also passing VariableName.
            string sHeaderFormat = MLFileConverter.GetString(Const.MLConverterErrorExceptionHeader.InputObject);
            // The new text replaces the header outright; nothing from the previous header is kept
            // or appended, so the header describes one object at a time.
            m_sMLConvertExceptionHeader = string.Format(sHeaderFormat, sType);
        }

        #endregion

        #region method SetMLConvertExceptionInputItemHeader
        /// <summary>
        /// MLConvertExceptionヘッダー設定(入力項目)
        /// </summary>
        /// <param name="mlv4Object">指定入力オブジェクト</param>
        private void SetMLConvertExceptionInputItemHeader(InputEdit mlv4Object)
        {
            // A null input item is handled exactly like a null input object: the header is emptied
            // and the method returns before any property is read.
            if (mlv4Object == null)
            {
                m_sMLConvertExceptionHeader = string.Empty;
                return;
            }

            // 固定、変動
            string sType = MLFileConverter.GetInputObjectTypeString(mlv4Object.ObjectType);
            // This format is filled with two arguments: {0} gets the type string and {1} the
            // item's VariableName. A resource that lacks {1} would simply leave the name out,
            // while one that refers to {2} or higher would make string.Format throw a
            // FormatException.
            string sHeaderFormat = MLFileConverter.GetString(Const.MLConverterErrorExceptionHeader.InputObjectWithName);
            m_sMLConvertExceptionHeader = string.Format(sHeaderFormat, sType, mlv4Object.VariableName);
        }
        #endregion

        #region method SetMLConvertExceptionMLV4FileTypeHeader
        /// <summary>
        /// MLConvertExceptionヘッダー設定(MLV4ファイル種)
        /// </summary>
        /// <param name="value">変換ファイル種を指定します</param>
        private void SetMLConvertExceptionMLV4FileTypeHeader(object value)
        {
            // value arrives as object so one setter can serve callers that hold either enum. Each
            // branch below unboxes after a type test, and anything else, including null, leaves
            // the header empty.
            EnumFileType eFileType;
            if (value is EnumFileType)
            {
                // The direct unbox is valid only because the is test above matched the exact enum
                // type; a boxed int with the same numeric value does not match, falls through both
                // tests and produces an empty header.
                eFileType = (EnumFileType)value;
            }
            else if (value is EnumConvertFileType)
            {
                // EnumConvertFileType is first narrowed to EnumFileType because
                // GetMLFileTypeString takes the latter. For example, Head and Tail both become
                // HeadTail, so both produce the same file-type name in the header.
                eFileType = this.ParseFileType((EnumConvertFileType)value);
            }
            else
            {
                m_sMLConvertExceptionHeader = string.Empty;
                return;
            }

            // ファイル種名
            string sTypeName = TELRIVIA.MLV5.Common.File.Library.GetMLFileTypeString(eFileType);
            // The file-type name from the common file library fills the single {0} of the
            // MLV4FileType format. An Unknown type still produces a header, containing whatever
            // name that library returns for Unknown.
            string sHeaderFormat = MLFileConverter.GetString(Const.MLConverterErrorExceptionHeader.MLV4FileType);
            m_sMLConvertExceptionHeader = string.Format(sHeaderFormat, sTypeName);
        }

        /// <summary>
        /// Maps the conversion file kind onto the file-type enum used for display names. The
        /// mapping is many-to-one: Head and Tail share one return and both give HeadTail, while
        /// Unknown and any value not listed fall to the default and give Unknown. A new
        /// EnumConvertFileType member therefore needs its own case here, or its header will name it
        /// as Unknown.
        /// </summary>
        private EnumFileType ParseFileType(EnumConvertFileType convertFileType)
        {
            switch (convertFileType)
            {
                case EnumConvertFileType.Layout:
                    return EnumFileType.Layout;
                case EnumConvertFileType.Head:
                case EnumConvertFileType.Tail:
                    return EnumFileType.HeadTail;
                case EnumConvertFileType.Global:
                    return EnumFileType.Global;
                case EnumConvertFileType.GlobalTable:
                    return EnumFileType.GlobalTable;
                case EnumConvertFileType.GlobalCheckTable:
                    return EnumFileType.GlobalCheckTable;
                case EnumConvertFileType.Sort:
                    return EnumFileType.Sort;
                case EnumConvertFileType.Unknown:
                default:
                    return EnumFileType.Unknown;
            }
        }
        #endregion

        #region method SetMLConvertExceptionGraphicsHeader
        /// <summary>
        /// MLConvertExceptionヘッダー設定(図形)
        /// </summary>
        /// <param name="value">指定データを設定します</param>
        private void SetMLConvertExceptionGraphicsHeader(GraphicObject value)
        {
            // Graphics, check tables, tables and variables all follow the same shape. A null
            // object empties the header; otherwise the object's Name fills the single {0} of the
            // matching format. A null Name still yields a header, because string.Format writes a
            // null argument as an empty string.
            if (value == null)
            {
                m_sMLConvertExceptionHeader = string.Empty;
                return;
            }

            // 図形名
            string sHeaderFormat = MLFileConverter.GetString(Const.MLConverterErrorExceptionHeader.Graphics);
            m_sMLConvertExceptionHeader = string.Format(sHeaderFormat, value.Name);
        }
        #endregion

        #region method SetMLConvertExceptionCheckTablesHeader
        /// <summary>
        /// MLConvertExceptionヘッダー設定(チェックテーブル)
        /// </summary>
        /// <param name="value">指定データを設定します</param>
        private void SetMLConvertExceptionCheckTablesHeader(CheckObject value)
        {
            if (value == null)
            {
                m_sMLConvertExceptionHeader = string.Empty;
                return;
            }

            // チェックテーブル名
            string sHeaderFormat = MLFileConverter.GetString(Const.MLConverterErrorExceptionHeader.CheckTables);
            // Name goes into the CheckTables format unchanged. It is not trimmed or shortened
            // here, so a long check table name appears in full in the header.
            m_sMLConvertExceptionHeader = string.Format(sHeaderFormat, value.Name);
        }
        #endregion

        #region method SetMLConvertExceptionTablesHeader
        /// <summary>
        /// MLConvertExceptionヘッダー設定(テーブル)
        /// </summary>
        /// <param name="value">指定データを設定します</param>
        private void SetMLConvertExceptionTablesHeader(TableObject value)
        {
            if (value == null)
            {
                m_sMLConvertExceptionHeader = string.Empty;
                return;
            }

            // テーブル名
            string sHeaderFormat = MLFileConverter.GetString(Const.MLConverterErrorExceptionHeader.Tables);
            // Tables use their own header key, separate from check tables. A table and a check
            // table with the same Name therefore produce different headers whenever the two
            // resources differ.
            m_sMLConvertExceptionHeader = string.Format(sHeaderFormat, value.Name);
        }
        #endregion

        #region method SetMLConvertExceptionVariablesHeader
        /// <summary>
        /// MLConvertExceptionヘッダー設定(変動データ)
        /// </summary>
        /// <param name="value">指定データを設定します</param>
        private void SetMLConvertExceptionVariablesHeader(VariableObject value)
        {
            if (value == null)
            {
                m_sMLConvertExceptionHeader = string.Empty;
                return;
            }

            // 変動データ名
            string sHeaderFormat = MLFileConverter.GetString(Const.MLConverterErrorExceptionHeader.Variables);
            // Only the Name is used here. Unlike the input item header, no fixed/variable type
            // string is added.
            m_sMLConvertExceptionHeader = string.Format(sHeaderFormat, value.Name);
        }
        #endregion

        #region method SetMLConvertExceptionSortedLayoutNameHeader
        /// <summary>
        /// MLConvertExceptionヘッダー設定(振分けレイアウト名)
        /// </summary>
        /// <param name="value">指定データを設定します</param>
        private void SetMLConvertExceptionSortedLayoutNameHeader(string value)
        {
            // Only null is rejected. An empty string passes this check,
            // GetFileNameWithoutExtension then returns an empty name, and the header is built with
            // nothing in its {0}.
            if (value == null)
            {
                m_sMLConvertExceptionHeader = string.Empty;
                return;
            }

            // 振分けレイアウト名
            string sName = System.IO.Path.GetFileNameWithoutExtension(value);
            // The header shows only the bare file name of the sort layout. A value such as
            // dir\Sample.ext becomes Sample, so the directory and the extension never appear in
            // the message.
            string sHeaderFormat = MLFileConverter.GetString(Const.MLConverterErrorExceptionHeader.SortedLayoutName);
            m_sMLConvertExceptionHeader = string.Format(sHeaderFormat, sName);
        }
        #endregion

        #region method SetMLConvertExceptionLayoutJudgeItemHeader
        /// <summary>
        /// MLConvertExceptionヘッダー設定(レイアウト判定項目)
        /// </summary>
        /// <param name="value">指定データを設定します</param>
        private void SetMLConvertExceptionLayoutJudgeItemHeader(string value)
        {
            if (value == null)
            {
                m_sMLConvertExceptionHeader = string.Empty;
                return;
            }

            // 判定項目
            string sItemName = value;
            // The judge item text is used exactly as given, without the path stripping done for
            // layout names. Whatever string the caller passes, including an empty one, appears
            // verbatim in the header.
            string sHeaderFormat = MLFileConverter.GetString(Const.MLConverterErrorExceptionHeader.LayoutJudgeItem);
            m_sMLConvertExceptionHeader = string.Format(sHeaderFormat, sItemName);
        }
        #endregion

        #region method SetMLConvertExceptionLayoutJudgeValueHeader
        /// <summary>
        /// MLConvertExceptionヘッダー設定(レイアウト判定値)
        /// </summary>
        /// <param name="value">指定データを設定します</param>
        private void SetMLConvertExceptionLayoutJudgeValueHeader(JudgeObject value)
        {
            if (value == null)
            {
                m_sMLConvertExceptionHeader = string.Empty;
                return;
            }

            // 判定値のレイアウト名
            string sLayoutName = System.IO.Path.GetFileNameWithoutExtension(value.LayoutPath);
            // The header names the layout that the judge value points to, not the value itself.
            // LayoutPath is cut down to its file name without extension. A null LayoutPath gives a
            // null name, which string.Format writes as an empty string.
            string sHeaderFormat = MLFileConverter.GetString(Const.MLConverterErrorExceptionHeader.LayoutJudgeValue);
            m_sMLConvertExceptionHeader = string.Format(sHeaderFormat, sLayoutName);
        }
        #endregion

        #endregion

        #region * LogOutputMethod

        #region method OutputLog
        /// <summary>
        /// ログ出力
        /// </summary>
        /// <param name="sConvertStatus">ステータス</param>
        /// <param name="sEventTypeRemarks">備考</param>
        private void OutputLog(string sConvertStatus, string sEventTypeRemarks)
        {
            // sEventType is the file name shown in the log entry. The status and remarks are
            // passed through unchanged, and only this name is chosen here.
            string sEventType;

            // ログに出力する入力ファイル名を取得する
            if (m_eConvertFileMode == EnumConvertFileMode.Sort)
            {
                // m_eConvertFileMode, not m_eConvertFileType, decides the name. A layout converted
                // inside a sort run is therefore logged under the sort path, not under its own
                // target path.
                sEventType = m_sSortPath;
            }
            else
            {
                sEventType = m_sTargetPath;
            }

            // In automatic mode the entry goes to AutoOutputLog instead of the log list. Otherwise
            // it is added to Manager.Log, stamped with the local time at the moment of this call.
            if (TELRIVIA.MLV5.MLConvert.Manager.IsAuto == true)
            {
                // The second argument is always an empty string here; only the event name, the
                // status and the remarks carry information.
                TELRIVIA.MLV5.MLConvert.Manager.Convert.AutoOutputLog(sEventType, string.Empty, sConvertStatus, sEventTypeRemarks);
            }
            else
            {
                // A null Log means there is no list to collect entries. The entry is then silently
                // discarded, and callers get no signal that nothing was recorded.
                if (TELRIVIA.MLV5.MLConvert.Manager.Log != null)
                {
                    // Each call adds a new LogData, so the same status logged twice appears twice.
                    // Only OutputWarningLog filters out repeats before it reaches this method.
                    TELRIVIA.MLV5.MLConvert.Manager.Log.Add(new TELRIVIA.MLV5.Common.Log.Data.LogData
                    {
                        Time = DateTime.Now,
                        EventName = sEventType,
                        EventType = sConvertStatus,
                        EventTypeRemarks = sEventTypeRemarks,
                    });
                }
            }
        }
        #endregion

        #region method OutputWarningLog
        /// <summary>
        /// ログにワーニングメッセージを出力する
        /// </summary>
        /// <param name="sEventTypeRemarks">備考</param>
        private void OutputWarningLog(string sEventTypeRemarks)
        {
            // ワーニングフラグを立てておく
            m_bIsWarning = true;
            // m_bIsWarning is set before the duplicate check, so a repeated warning still marks
            // the run as having warnings even though it is not logged again. Duplicates are
            // detected by exact string match on the remarks text, so two messages that differ only
            // in spacing or letter case are both logged.
            if (this.m_oWarningMessageInfos.Contains(sEventTypeRemarks))
            {
                return;
            }

            // The text is recorded before the switch. A file type with no case below, such as
            // Unknown, still counts this message as seen: nothing is logged now, and the same text
            // will not be logged later either.
            this.m_oWarningMessageInfos.Add(sEventTypeRemarks);

            // ファイル種別毎にログを出力する
            switch (m_eConvertFileType)
            {
                // For a sort file, the formatted warning becomes the status and the remarks stay
                // empty. The entry's name is the sort path chosen in OutputLog.
                case EnumConvertFileType.Sort:
                    this.OutputLog(string.Format(GetString("StsWarning.log"), sEventTypeRemarks), string.Empty);
                    break;

                case EnumConvertFileType.Layout:
                    // A layout converted as part of a sort run is logged like the sort file
                    // itself. In any other mode, the status is a conversion line naming the layout
                    // kind and m_sConvertOldPath, and the warning moves into the remarks.
                    switch (m_eConvertFileMode)
                    {
                        case EnumConvertFileMode.Sort:
                            this.OutputLog(string.Format(GetString("StsWarning.log"), sEventTypeRemarks), string.Empty);
                            break;

                        default:
                            // With remarks "X", the status is the StsConvert.log format filled
                            // with the Layout.file text as {0} and the old path as {1}. The
                            // remarks are the StsWarning.log format filled with "X".
                            this.OutputLog(string.Format(GetString("StsConvert.log"), GetString("Layout.file"), m_sConvertOldPath), string.Format(GetString("StsWarning.log"), sEventTypeRemarks));
                            break;
                    }

                    break;

                case EnumConvertFileType.Head:
                    // Head and Tail files reuse the Layout.file label rather than a label of their
                    // own, so in the log they read as layout conversions of m_sConvertOldPath.
                    this.OutputLog(string.Format(GetString("StsConvert.log"), GetString("Layout.file"), m_sConvertOldPath), string.Format(GetString("StsWarning.log"), sEventTypeRemarks));
                    break;

                case EnumConvertFileType.Tail:
                    this.OutputLog(string.Format(GetString("StsConvert.log"), GetString("Layout.file"), m_sConvertOldPath), string.Format(GetString("StsWarning.log"), sEventTypeRemarks));
                    break;

                case EnumConvertFileType.Global:
                    // Global, table and check table files differ only in the label resource passed
                    // as {0} of StsConvert.log: Global.file, Table.file and CheckTable.file. The
                    // warning goes into the remarks as for layouts.
                    this.OutputLog(string.Format(GetString("StsConvert.log"), GetString("Global.file"), m_sConvertOldPath), string.Format(GetString("StsWarning.log"), sEventTypeRemarks));
                    break;

                case EnumConvertFileType.GlobalTable:
                    this.OutputLog(string.Format(GetString("StsConvert.log"), GetString("Table.file"), m_sConvertOldPath), string.Format(GetString("StsWarning.log"), sEventTypeRemarks));
                    break;

                case EnumConvertFileType.GlobalCheckTable:
                    this.OutputLog(string.Format(GetString("StsConvert.log"), GetString("CheckTable.file"), m_sConvertOldPath), string.Format(GetString("StsWarning.log"), sEventTypeRemarks));
                    break;
            }
        }
        #endregion

        #region method TruncateStringTo20BytesLong
        /// <summary>
        /// 文字列を先頭20バイトに切り詰める
        /// </summary>
        /// <param name="sTargetString">対象文字列</param>
        /// <returns>20バイトを超える場合は切り詰めて"..."を付けた文字列</returns>
        private string TruncateStringTo20BytesLong(string sTargetString)
        {
            // The input is returned unchanged when it is null, empty or only whitespace, so a
            // caller that passes null gets null back.
            string sResult = sTargetString;

            if (!string.IsNullOrWhiteSpace(sTargetString))
            {
                // An MLEncoding built from Const.MLV4EncodingName, the name "shift_jis", supplies
                // both the byte array and the byte length. In Shift_JIS, ASCII characters take one
                // byte and full-width characters two, so the limit is about 20 half-width or 10
                // full-width characters.
                MLEncoding oEncoding = new MLEncoding(Const.MLV4EncodingName);
                byte[] oBytes = oEncoding.Encoding.GetBytes(sTargetString);
                int nByteLength = oEncoding.LenB(sTargetString);

                // Exactly 20 bytes is kept whole; only 21 bytes or more is cut. Example with
                // one-byte characters: a 25-character string becomes its first 20 characters plus
                // "...", 23 characters in all, so the result can exceed 20 bytes by the three
                // dots.
                if (nByteLength > 20)
                {
                    // 先頭20バイト分の文字列
                    char[] oChars = oEncoding.Encoding.GetChars(oBytes, 0, 20);
                    // The cut is made at byte 20 regardless of character boundaries. Twelve
                    // two-byte characters (24 bytes) are cut to 10 characters. When byte 20 falls
                    // inside a two-byte character, only that character's lead byte ends the slice
                    // that is decoded.
                    string sTruncated = new string(oChars);
                    sResult = sTruncated + "...";
                }
            }

            return sResult;
        }
        #endregion

        #endregion

        #region * ConvertMethod

        #region Unit Conversion

        /// <summary>
        /// Converts a length in twips (1/1440 inch) to whole device pixels at the given horizontal
        /// DPI. The cast truncates toward zero instead of rounding: 1440 twips at 96 DPI gives
        /// exactly 96, 100 twips gives 6.67 and returns 6, and -100 twips returns -6.
        /// </summary>
        public static int ConvertTwipsToXPixels(double twips, double nDpiX)
        {
            // The size of 1 twip is the display size of 1/1440th inch. 
            // 1インチは2.54cm

            return (int)(((double)twips * (1.0d / 1440.0d)) * nDpiX);
        }

        /// <summary>
        /// Same formula for the vertical axis. A separate DPI argument lets the X and Y resolutions
        /// differ; for example, 720 twips at 200 DPI gives 0.5 inch times 200, which is 100 pixels.
        /// </summary>
        public static int ConvertTwipsToYPixels(double twips, double nDpiY)
        {
            return (int)(((double)twips * (1.0d / 1440.0d)) * nDpiY);
        }
        #endregion


        #endregion

        #region * 変換辞書

        private partial class Const
        {
            /// <summary>
            /// MLV4ファイルエンコード名
            /// </summary>
            public const string MLV4EncodingName = "shift_jis";

            #region * MLConvertError

            /// <summary>
            /// Holds string keys, not message text. Each value is the struct name, a dot and the
            /// member name. Renaming a member does not change the key string it carries, and
            /// changing a string means the resource looked up under that key changes too.
            /// </summary>
            public struct MLConverterErrorException
            {
                /// <summary>
                /// MLConverterErrorException:MLV4のプリンターファイル
                /// </summary>
                public const string MLV4Printer = "MLConverterErrorException.MLV4Printer";

                /// <summary>
                /// MLConverterErrorException:レイアウトタイプが不正
                /// </summary>
                public const string InvalidLayoutType = "MLConverterErrorException.InvalidLayoutType";

                /// <summary>
                /// MLConverterErrorException:変動データ内でＥＵＤＣを使用しています変換を行う事が出来ません
                /// </summary>
                public const string VariableEudc = "MLConverterErrorException.VariableEudc";

                /// <summary>
                /// MLConverterErrorException:シートが不正
                /// </summary>
                public const string InvalidSheetType = "MLConverterErrorException.InvalidSheetType";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:設定済みフォント収集エラー
                /// </summary>
                public const string ConvertPrinterFontSettingsFontNotFound = "MLConverterErrorException.ConvertPrinterFontSettingsFontNotFound";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:Windows代替フォント使用変換エラー
                /// </summary>
                public const string ConvertDesignObjectTextAlternativeWindowsFont = "MLConverterErrorException.ConvertDesignObjectTextAlternativeWindowsFont";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:デジーマーク選択変換エラー
                /// </summary>
                public const string ConvertDesignObjectDigitalMark = "MLConverterErrorException.ConvertDesignObjectDigitalMark";

                /// <summary>
                /// MLConverterErrorException:バーコードタイプ不正
                /// </summary>
                public const string InvalidBarcodeTypes = "MLConverterErrorException.InvalidBarcodeTypes";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:バーコード文字表示位置変換エラー
                /// </summary>
                public const string ConvertCharDescriptionTypeSettings = "MLConverterErrorException.ConvertCharDescriptionTypeSettings";

                /// <summary>
                /// MLConverterErrorException：MSI／Plesse変換不正
                /// </summary>
                public const string ConvertSymbolTypesMsi = "MLConverterErrorException.ConvertSymbolTypesMsi";

                /// <summary>
                /// MLConverterErrorException：CODE11変換不正
                /// </summary>
                public const string ConvertSymbolTypesCode11 = "MLConverterErrorException.ConvertSymbolTypesCode11";

                /// <summary>
                /// MLConverterErrorException：VeryCode変換不正
                /// </summary>
                public const string ConvertSymbolTypesVeryCode = "MLConverterErrorException.ConvertSymbolTypesVeryCode";

                /// <summary>
                /// MLConverterErrorException: 引込タイプが不正
                /// </summary>
                public const string InvalidInletType = "MLConverterErrorException.InvalidInletType";

                /// <summary>
                /// MLConverterErrorException:変動番号重複不正
                /// </summary>
                public const string ConvertVariableNumberContainsKey = "MLConverterErrorException.ConvertVariableNumberContainsKey";

                /// <summary>
                /// 入力項目情報生成
                /// </summary>
                public const string CreateInputItemInfosLoadFileError = "MLConverterErrorException.CreateInputItemInfosLoadFileError";

                /// <summary>
                /// 入力項目情報生成エラー
                /// </summary>
                public const string CreateInputItemInfosFileTypeError = "MLConverterErrorException.CreateInputItemInfosFileTypeError";

                /// <summary>
                /// 入力オブジェクトの持つ項目情報が異常
                /// </summary>
                public const string CreateInputItemInfosInputObjectError = "MLConverterErrorException.CreateInputItemInfosInputObjectError";

                /// <summary>
                /// [MLConverterErrorException]:割付けパイル項目定義が不正です
                /// </summary>
                public const string ConvertAssignmentItem = "MLConverterErrorException.ConvertAssignmentItem";

                /// <summary>
                /// MLConverterErrorException:グローバル内の変動データに異常がある
                /// </summary>
                public const string ConvertGlobalDivideVariable = "MLConverterErrorException.ConvertGlobalDivideVariable";

                /// <summary>
                /// MLConverterErrorException:*** 図形名の変換に失敗しました。
                /// </summary>
                public const string ConvertOutlineShape = "MLConverterErrorException.ConvertOutlineShape";

                /// <summary>
                /// MLConverterErrorException:変動演算データ定義 区分データが正しく定義されていません。
                /// </summary>
                public const string EmptyVariableArithmeticData = "MLConverterErrorException.EmptyVariableArithmeticData";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:図形変換不正
                /// </summary>
                public const string ConvertGraphics = "MLConverterErrorException.ConvertGraphics";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:チェックテーブル変換不正
                /// </summary>
                public const string ConvertCheckTables = "MLConverterErrorException.ConvertCheckTables";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:名称(チェックテーブル)不正
                /// </summary>
                public const string ConvertCheckTableName = "MLConverterErrorException.ConvertCheckTableName";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:条件番号変換不正
                /// </summary>
                public const string ConvertConditionNumber = "MLConverterErrorException.ConvertConditionNumber";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:テーブル変換不正
                /// </summary>
                public const string ConvertTables = "MLConverterErrorException.ConvertTables";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:名称(テーブル)不正
                /// </summary>
                public const string ConvertTableName = "MLConverterErrorException.ConvertTableName";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:セル(テーブル)変換不正
                /// </summary>
                public const string ConvertTableCell = "MLConverterErrorException.ConvertTableCell";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:変動番号不正
                /// </summary>
                public const string ConvertVariablesNumber = "MLConverterErrorException.ConvertVariablesNumber";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:名称(変動)変換不正
                /// </summary>
                public const string ConvertVariablesName = "MLConverterErrorException.ConvertVariablesName";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:ファイル種(変動)変換不正
                /// </summary>
                public const string ConvertVariablesFileType = "MLConverterErrorException.ConvertVariablesFileType";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:入力方式(変動)不正
                /// </summary>
                public const string ConvertVariablesInputType = "MLConverterErrorException.ConvertVariablesInputType";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:変動タイプ(変動)変換不正
                /// </summary>
                public const string ConvertVariablesVariableType = "MLConverterErrorException.ConvertVariablesVariableType";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:参照変動変換不正
                /// </summary>
                public const string ConvertVariableReference = "MLConverterErrorException.ConvertVariableReference";

                /// <summary>
                /// MLConverterErrorException:変動番号が数値形式ではありません。
                /// </summary>
                public const string ConvertVariableNumberInvalid = "MLConverterErrorException.ConvertVariableNumberInvalid";

                /// <summary>
                /// MLConverterErrorException:変動番号不正
                /// </summary>
                public const string ConvertVariableNumberNull = "MLConverterErrorException.ConvertVariableNumberNull";

                /// <summary>
                /// MLConverterErrorException:名称取得に失敗しました。
                /// </summary>
                public const string ConvertVariableNameNull = "MLConverterErrorException.ConvertVariableNameNull";

                /// <summary>
                /// MLConverterErrorException:変動番号重複変換不正
                /// </summary>
                public const string ConvertVariableNameContainsKey = "MLConverterErrorException.ConvertVariableNameContainsKey";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:入力時ヘッダー名変換不正
                /// </summary>
                public const string ConvertVariableInput = "MLConverterErrorException.ConvertVariableInput";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:固定時ヘッダー名変換不正
                /// </summary>
                public const string ConvertVariableFixed = "MLConverterErrorException.ConvertVariableFixed";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:複写変換不正
                /// </summary>
                public const string ConvertVariableCopy = "MLConverterErrorException.ConvertVariableCopy";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:変動フォーマット(日付時刻)変換不正
                /// </summary>
                public const string ConvertDateTimeFormat = "MLConverterErrorException.ConvertDateTimeFormat";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:連番変換不正
                /// </summary>
                public const string ConvertVariableSequence = "MLConverterErrorException.ConvertVariableSequence";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:タイプ(連番)変換不正
                /// </summary>
                public const string ConvertSequenceType = "MLConverterErrorException.ConvertSequenceType";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:先頭データタイプ(連番)変換不正
                /// </summary>
                public const string ConvertSequenceBaseType = "MLConverterErrorException.ConvertSequenceBaseType";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:加算条件(連番)変換不正
                /// </summary>
                public const string ConvertIncrementsCondition = "MLConverterErrorException.ConvertIncrementsCondition";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:非製品発行時の保存方法変換不正
                /// </summary>
                public const string ConvertSaveMathod = "MLConverterErrorException.ConvertSaveMathod";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:加税タイプ変換不正
                /// </summary>
                public const string ConvertTaxType = "MLConverterErrorException.ConvertTaxType";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:課税計算端数処理変換不正
                /// </summary>
                public const string ConvertTaxRoundType = "MLConverterErrorException.ConvertTaxRoundType";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:課税計算端数処理位置変換不正
                /// </summary>
                public const string ConvertTaxRoundPoint = "MLConverterErrorException.ConvertTaxRoundPoint";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:入力表示位置変換不正
                /// </summary>
                public const string ConvertAlignmentEdit = "MLConverterErrorException.ConvertAlignmentEdit";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:用紙設定変換不正
                /// </summary>
                public const string ConvertSheetSettings = "MLConverterErrorException.ConvertSheetSettings";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:記号表現変換不正
                /// </summary>
                public const string ConvertDesignObjectSymbol = "MLConverterErrorException.ConvertDesignObjectSymbol";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:図形指定変換不正
                /// </summary>
                public const string ConvertDesignObjectFigure = "MLConverterErrorException.ConvertDesignObjectFigure";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:オブジェクトタイプ変換不正
                /// </summary>
                public const string ConvertDesignObjectObjectType = "MLConverterErrorException.ConvertDesignObjectObjectType";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:印字方向変換不正
                /// </summary>
                public const string ConvertRotation = "MLConverterErrorException.ConvertRotation";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:印字色変換不正
                /// </summary>
                public const string ConvertPrintColor = "MLConverterErrorException.ConvertPrintColor";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:印刷パターン変換不正
                /// </summary>
                public const string ConvertPrintMode = "MLConverterErrorException.ConvertPrintMode";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:データ形式変換不正
                /// </summary>
                public const string ConvertDataType = "MLConverterErrorException.ConvertDataType";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:フォント文字変換不正
                /// </summary>
                public const string ConvertPrinterFontSettings = "MLConverterErrorException.ConvertPrinterFontSettings";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:文字ピッチタイプ変換不正
                /// </summary>
                public const string ConvertCharPitchType = "MLConverterErrorException.ConvertCharPitchType";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:チェックデジットタイプ変換不正
                /// </summary>
                public const string ConvertCheckDigitType = "MLConverterErrorException.ConvertCheckDigitType";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:追加方法変換不正
                /// </summary>
                public const string ConvertAddType = "MLConverterErrorException.ConvertAddType";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:置換え処理変換不正
                /// </summary>
                public const string ConvertReplace = "MLConverterErrorException.ConvertReplace";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:バーコードタイプ変換不正
                /// </summary>
                public const string ConvertSymbolTypes = "MLConverterErrorException.ConvertSymbolTypes";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:バーの太さ比変換不正
                /// </summary>
                public const string ConvertBarRatio = "MLConverterErrorException.ConvertBarRatio";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:二次元シンボルタイプ変換不正
                /// </summary>
                public const string ConvertDesignObjectTwoDimensionCode = "MLConverterErrorException.ConvertDesignObjectTwoDimensionCode";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:エラー訂正レベル変換エラー
                /// </summary>
                public const string ConvertErrorCollectionLevel = "MLConverterErrorException.ConvertErrorCollectionLevel";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:エラー訂正レベル(MicroQRCode)変換エラー
                /// </summary>
                public const string ConvertMicroQRErrorCollectionLevel = "MLConverterErrorException.ConvertMicroQRErrorCollectionLevel";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:モード(MAXICode)変換エラー
                /// </summary>
                public const string ConvertMAXICodeMode = "MLConverterErrorException.ConvertMAXICodeMode";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:図形タイプ変換不正
                /// </summary>
                public const string ConvertGraphicType = "MLConverterErrorException.ConvertGraphicType";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:エントリー方式変換不正
                /// </summary>
                public const string ConvertEntryMethod = "MLConverterErrorException.ConvertEntryMethod";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:呼出方式変換不正
                /// </summary>
                public const string ConvertCallType = "MLConverterErrorException.ConvertCallType";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:印字方式変換不正
                /// </summary>
                public const string ConvertPrintMethod = "MLConverterErrorException.ConvertPrintMethod";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:罫線タイプ変換不正
                /// </summary>
                public const string ConvertLineType = "MLConverterErrorException.ConvertLineType";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:方向変換不正
                /// </summary>
                public const string ConvertDirection = "MLConverterErrorException.ConvertDirection";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:円弧の時計回り、時計回り逆変換不正
                /// </summary>
                public const string ConvertArc = "MLConverterErrorException.ConvertArc";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:引込タイプ変換不正
                /// </summary>
                public const string ConvertInletType = "MLConverterErrorException.ConvertInletType";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:綴りタイプ変換不正
                /// </summary>
                public const string ConvertHeadBlock = "MLConverterErrorException.ConvertHeadBlock";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:入力オブジェクト名変換不正
                /// </summary>
                public const string CreateInputObjectName = "MLConverterErrorException.CreateInputObjectName";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:切取り線タイプ変換不正
                /// </summary>
                public const string ConvertSortingMarkCutType = "MLConverterErrorException.ConvertSortingMarkCutType";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:印字データタイプ変換不正
                /// </summary>
                public const string ConvertPrintDataType = "MLConverterErrorException.ConvertPrintDataType";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:単位変換不正
                /// </summary>
                public const string ConvertPrintDataUnit = "MLConverterErrorException.ConvertPrintDataUnit";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:入力オブジェクト変換不正
                /// </summary>
                public const string ConvertInputObject = "MLConverterErrorException.ConvertInputObject";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:表示位置(可変)変換不正
                /// </summary>
                public const string ConvertNameDisplayPos = "MLConverterErrorException.ConvertNameDisplayPos";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:表示位置(固定)変換不正
                /// </summary>
                public const string ConvertDisplayPos = "MLConverterErrorException.ConvertDisplayPos";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:入力文字数字区分変換不正
                /// </summary>
                public const string ConvertEditType = "MLConverterErrorException.ConvertEditType";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:表示位置(入力)変換不正
                /// </summary>
                public const string ConvertAlignmentEditInput = "MLConverterErrorException.ConvertAlignmentEditInput";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:チェックデジットタイプ(入力)変換不正
                /// </summary>
                public const string ConvertCheckDigitTypeInput = "MLConverterErrorException.ConvertCheckDigitTypeInput";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:追加方法(チェックデジット)変換不正
                /// </summary>
                public const string ConvertCheckDigitAddType = "MLConverterErrorException.ConvertCheckDigitAddType";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:置換え処理(チェックデジット)変換不正
                /// </summary>
                public const string ConvertCheckDigitReplaceType = "MLConverterErrorException.ConvertCheckDigitReplaceType";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:加味対象位置変換不正
                /// </summary>
                public const string ConvertAddTarget = "MLConverterErrorException.ConvertAddTarget";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:指数和位置変換不正
                /// </summary>
                public const string ConvertInputExponentPos = "MLConverterErrorException.ConvertInputExponentPos";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:端数処理方式変換不正
                /// </summary>
                public const string ConvertInputRoundType = "MLConverterErrorException.ConvertInputRoundType";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:入力チェック設定変換不正
                /// </summary>
                public const string ConvertInputCheckSettings = "MLConverterErrorException.ConvertInputCheckSettings";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:処理名変換不正
                /// </summary>
                public const string ConvertOperation = "MLConverterErrorException.ConvertOperation";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:背景タイプ変換不正
                /// </summary>
                public const string ConvertBackgroundType = "MLConverterErrorException.ConvertBackgroundType";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:タブ文字コード変換不正
                /// </summary>
                public const string ConvertExternalFileType = "MLConverterErrorException.ConvertExternalFileType";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:入力項目情報変換不正
                /// </summary>
                public const string ConvertFixedFieldSettingsItemInfo = "MLConverterErrorException.ConvertFixedFieldSettingsItemInfo";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:入力項目情報変換不正
                /// </summary>
                public const string ConvertFixedFieldSettingsInputEdit = "MLConverterErrorException.ConvertFixedFieldSettingsInputEdit";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:入力項目情報変換不正
                /// </summary>
                public const string ConvertVariableFieldSettingsItemInfo = "MLConverterErrorException.ConvertVariableFieldSettingsItemInfo";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:入力項目情報変換不正
                /// </summary>
                public const string ConvertVariableFieldSettingsInputEdit = "MLConverterErrorException.ConvertVariableFieldSettingsInputEdit";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:種類(判定項目)変換不正
                /// </summary>
                public const string ConvertJudgeItemType = "MLConverterErrorException.ConvertJudgeItemType";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:判定条件(判定項目)変換不正
                /// </summary>
                public const string ConvertJudgeCondition = "MLConverterErrorException.ConvertJudgeCondition";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:読込済みグローバル情報に異常がある
                /// </summary>
                public const string LoadConvertedGlobalInfo = "MLConverterErrorException.LoadConvertedGlobalInfo";

            }

            #endregion

            #region * MLConvertErrorExceptionHeader
            /// <summary>
            /// Keys for the header formats used by the setters above. Each key is resolved through
            /// GetString and the result is filled by string.Format. InputObjectWithName receives
            /// two arguments from its setter, and every other key used in this file receives one.
            /// </summary>
            public struct MLConverterErrorExceptionHeader
            {
                /// <summary>
                /// MLConverterErrorExceptionヘッダー:デザインオブジェクト
                /// </summary>
                public const string DesignObject = "MLConverterErrorExceptionHeader.DesignObject";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:デザインオブジェクト"{0}"
                /// </summary>
                public const string DesignObjectWithName = "MLConverterErrorExceptionHeader.DesignObjectWithName";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:入力オブジェクト"{0}"
                /// </summary>
                public const string InputObject = "MLConverterErrorExceptionHeader.InputObject";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:入力オブジェクト"{0}"
                /// </summary>
                public const string InputObjectWithName = "MLConverterErrorExceptionHeader.InputObjectWithName";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:MLV4ファイル種"{0}"
                /// </summary>
                public const string MLV4FileType = "MLConverterErrorExceptionHeader.MLV4FileType";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:図形"{0}"
                /// </summary>
                public const string Graphics = "MLConverterErrorExceptionHeader.Graphics";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:チェックテーブル"{0}"
                /// </summary>
                public const string CheckTables = "MLConverterErrorExceptionHeader.CheckTables";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:テーブル"{0}"
                /// </summary>
                public const string Tables = "MLConverterErrorExceptionHeader.Tables";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:変動データ"{0}"
                /// </summary>
                public const string Variables = "MLConverterErrorExceptionHeader.Variables";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:振分けレイアウト名"{0}"
                /// </summary>
                public const string SortedLayoutName = "MLConverterErrorExceptionHeader.SortedLayoutName";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:レイアウト判定項目"{0}"
                /// </summary>
                public const string LayoutJudgeItem = "MLConverterErrorExceptionHeader.LayoutJudgeItem";

                /// <summary>
                /// MLConverterErrorExceptionヘッダー:レイアウト判定値のレイアウト名"{0}"
                /// </summary>
                public const string LayoutJudgeValue = "MLConverterErrorExceptionHeader.LayoutJudgeValue";
            }
            #endregion
        }
        #endregion

        #region * OdbcSettingsConvert

        #region method OutputOdbcSettings
        /// <summary>
        /// レイアウトのODBC設定内容をファイル出力する
        /// </summary>
        private void OutputOdbcSettings()
        {
            // Writes the layout's own ODBC connection settings and every ODBC-enabled table to a
            // text report. Every step runs inside this try, including the property reads that
            // throw when m_oCurrentLayoutMainData or its parts are null. Any failure is passed to
            // HandleException with false, or discarded when Manager.Convert is null, so no
            // exception ever leaves this method.
            try
            {
                string sOutputText;
                // oSb collects the whole report before anything touches the disk. A failure while
                // building it leaves any earlier report untouched, because the delete happens only
                // after all text is assembled.
                StringBuilder oSb = new StringBuilder();

                // The layout section is written only when a data source name is set. A null or
                // empty name skips the whole section, but ODBC-enabled tables below are still
                // reported.
                if (!string.IsNullOrEmpty(m_oCurrentLayoutMainData.LayoutMain.DataSourceName))
                {
                    // レイアウトオブジェクトにODBC設定値が設定されている場合
                    // ラベル
                    sOutputText = GetString("OdbcSettings.Layout.Title");
                    // Each line of the section is a resource label, a tab and then the value, so
                    // the report can be split on tabs; the title is the one line with no value.
                    oSb.AppendLine(sOutputText);

                    // データソース名
                    sOutputText = GetString("OdbcSettings.Layout.DataSourceName") + "\t" + m_oCurrentLayoutMainData.LayoutMain.DataSourceName;
                    oSb.AppendLine(sOutputText);

                    // 接続テーブル物理名
                    sOutputText = GetString("OdbcSettings.Layout.OdbcTableName") + "\t" + m_oCurrentLayoutMainData.LayoutMain.OdbcTableName;
                    oSb.AppendLine(sOutputText);

                    // ODBC対象入力オブジェクト
                    foreach (Telrivia.MultiLabelist.LayoutFile.InputObject oInputObject in m_oCurrentLayoutMainData.LayoutMain.InputObjects)
                    {
                        // Only InputEdit items are listed; any other InputObject is skipped. Each
                        // line holds the label, VariableName and OdbcTableFieldName separated by
                        // tabs and ends with a tab. A key field then gets the text of the
                        // OdbcSettings.Layout.LogicalOperator resource, so a non-key line ends in
                        // a bare tab.
                        if (oInputObject is Telrivia.MultiLabelist.LayoutFile.InputEdit)
                        {
                            // The as cast cannot produce null here, because the is test just above
                            // has already matched the same type.
                            Telrivia.MultiLabelist.LayoutFile.InputEdit oInputEdit = oInputObject as Telrivia.MultiLabelist.LayoutFile.InputEdit;

                            // ODBC対象入力オブジェクト
                            sOutputText = GetString("OdbcSettings.Layout.InputObjects") + "\t" + oInputEdit.VariableName + "\t" + oInputEdit.OdbcTableFieldName + "\t";

                            // キーの場合
                            if (oInputEdit.OdbcTableKeyField)
                            {
                                // キー
                                sOutputText += GetString("OdbcSettings.Layout.LogicalOperator");
                            }

                            oSb.AppendLine(sOutputText);
                        }
                    }

                    // 比較演算子
                    switch (m_oCurrentLayoutMainData.LayoutMain.ComparisonOperator)
                    {
                        // Six operators are written as their symbols: =, >, >=, <, <= and LIKE.
                        // Any other ComparisonOperators value matches no case, and no operator
                        // line is written at all.
                        case ComparisonOperators.Equal:
                            sOutputText = GetString("OdbcSettings.Layout.ComparisonOperator") + "\t=";
                            oSb.AppendLine(sOutputText);
                            break;

                        case ComparisonOperators.GreaterThan:
                            sOutputText = GetString("OdbcSettings.Layout.ComparisonOperator") + "\t>";
                            oSb.AppendLine(sOutputText);
                            break;

                        case ComparisonOperators.GreaterThanOrEqual:
                            sOutputText = GetString("OdbcSettings.Layout.ComparisonOperator") + "\t>=";
                            oSb.AppendLine(sOutputText);
                            break;

                        case ComparisonOperators.LessThan:
                            sOutputText = GetString("OdbcSettings.Layout.ComparisonOperator") + "\t<";
                            oSb.AppendLine(sOutputText);
                            break;

                        case ComparisonOperators.LessThanOrEqual:
                            sOutputText = GetString("OdbcSettings.Layout.ComparisonOperator") + "\t<=";
                            oSb.AppendLine(sOutputText);
                            break;

                        case ComparisonOperators.Like:
                            sOutputText = GetString("OdbcSettings.Layout.ComparisonOperator") + "\tLIKE";
                            oSb.AppendLine(sOutputText);
                            break;

                    }

                    // Only LogicalOperators.And prints AND. Every other value, not only Or, prints
                    // OR, so this line is always present when the section is written.
                    if (m_oCurrentLayoutMainData.LayoutMain.LogicalOperator == LogicalOperators.And)
                    {
                        // AND条件
                        sOutputText = GetString("OdbcSettings.Layout.LogicalOperator") + "\tAND";
                        oSb.AppendLine(sOutputText);
                    }
                    else
                    {
                        // OR条件
                        sOutputText = GetString("OdbcSettings.Layout.LogicalOperator") + "\tOR";
                        oSb.AppendLine(sOutputText);
                    }

                    // 改行文字列を挿入
                    oSb.Append(Environment.NewLine);
                }

                // ODBC:チェックテーブル/テーブル処理
                foreach (Telrivia.MultiLabelist.LayoutFile.TableObject oTable in m_oCurrentLayoutMainData.TableMain.TableDatas)
                {
                    // テーブルがODBC対象データであれば出力する
                    if (oTable.OdbcAvailable)
                    {
                        // テーブル_No.{0}
                        sOutputText = string.Format(GetString("OdbcSettings.Table.Title"), oTable.Name);
                        // Tables are reported whether or not the layout section was written; only
                        // OdbcAvailable decides. The title resource is formatted with the table's
                        // Name as {0}.
                        oSb.AppendLine(sOutputText);

                        // データソース名
                        sOutputText = GetString("OdbcSettings.Table.DataSourceName") + "\t" + oTable.OdbcDataSourceName;
                        // The data source and table name come from the table itself, so each table
                        // can name a different source from the layout's own settings.
                        oSb.AppendLine(sOutputText);

                        // テーブル物理名
                        sOutputText = GetString("OdbcSettings.Table.OdbcTableName") + "\t" + oTable.OdbcTableName;
                        oSb.AppendLine(sOutputText);

                        // Field numbering starts at 1 and counts every entry in OdbcFields, so the
                        // third field line is labelled 3 by the OdbcSettings.Table.OdbcField
                        // format. A table with no fields gets only its three header lines and a
                        // blank line.
                        int nCount = 0;

                        foreach (Telrivia.MultiLabelist.LayoutFile.FieldObject oField in oTable.OdbcFields)
                        {
                            nCount++;

                            // フィールド物理名(No)
                            sOutputText = string.Format(GetString("OdbcSettings.Table.OdbcField"), nCount) + "\t" + oField.Name;
                            // Only the field Name is written; each line is the numbered label, a
                            // tab and that name.
                            oSb.AppendLine(sOutputText);
                        }

                        // 改行文字列を挿入
                        oSb.Append(Environment.NewLine);
                    }
                }

                // テキストファイル出力
                string sLogfilePath = Path.Combine(Path.GetDirectoryName(m_sConvertNewPath), Path.GetFileNameWithoutExtension(m_sConvertNewPath) + "_OdbcSettings.txt");

                // ファイル削除
                TELRIVIA.MLV5.Common.File.Library.DeleteFile(sLogfilePath);

                // The report sits beside the converted file: a m_sConvertNewPath of dir\Sample.ext
                // gives dir\Sample_OdbcSettings.txt. AppendAllText adds to an existing file, so
                // the delete just above keeps a rerun from stacking a second copy onto the first.
                // A file is written only when text was collected, so a layout with no ODBC
                // settings ends with no report. Encoding.Unicode means UTF-16 little-endian.
                if (oSb.Length > 0)
                {
                    // ファイル出力
                    System.IO.File.AppendAllText(sLogfilePath, oSb.ToString(), System.Text.Encoding.Unicode);
                }
            }
            catch (Exception ex)
            {
                // 結果報告の途中でエラーが発生した場合に表示する。
                if (TELRIVIA.MLV5.MLConvert.Manager.Convert != null)
                {
                    // The second argument is false for every report failure in this file. The
                    // exception stops only this report, and control returns normally to the
                    // caller.
                    TELRIVIA.MLV5.MLConvert.Manager.Convert.HandleException(ex, false);
                }
            }
        }
        #endregion

        #region method OutputSortFileOdbcSettings
        /// <summary>
        /// 振分けファイルのODBC設定内容をファイル出力する
        /// </summary>
        private void OutputSortFileOdbcSettings()
        {
            // Writes the same layout-style section as the layout report, taken from
            // m_oCurrentSortMainData, with no table section. Failures are routed to
            // HandleException in the same way. With no sort data, the method still deletes any
            // earlier report and writes nothing.
            try
            {
                string sOutputText;
                StringBuilder oSb = new StringBuilder();

                // Both the null check and the data source check must pass. If either fails, oSb
                // stays empty, so no new file is created.
                if (this.m_oCurrentSortMainData != null && !string.IsNullOrEmpty(m_oCurrentSortMainData.DataSourceName))
                {
                    // 振分けオブジェクトにODBC設定値が設定されている場合

                    // ラベル
                    sOutputText = GetString("OdbcSettings.Layout.Title");
                    oSb.AppendLine(sOutputText);

                    // データソース名
                    sOutputText = GetString("OdbcSettings.Layout.DataSourceName") + "\t" + m_oCurrentSortMainData.DataSourceName;
                    oSb.AppendLine(sOutputText);

                    // 接続テーブル物理名
                    sOutputText = GetString("OdbcSettings.Layout.OdbcTableName") + "\t" + m_oCurrentSortMainData.OdbcTableName;
                    oSb.AppendLine(sOutputText);

                    // ODBC対象入力オブジェクト
                    foreach (Telrivia.MultiLabelist.LayoutFile.InputObject oInputObject in m_oCurrentSortMainData.InputObjects)
                    {
                        // Same line layout as for layouts: label, variable name, field name and a
                        // trailing tab, with the key marker text added only for key fields.
                        if (oInputObject is Telrivia.MultiLabelist.LayoutFile.InputEdit)
                        {
                            Telrivia.MultiLabelist.LayoutFile.InputEdit oInputEdit = oInputObject as Telrivia.MultiLabelist.LayoutFile.InputEdit;

                            // ODBC対象入力オブジェクト
                            sOutputText = GetString("OdbcSettings.Layout.InputObjects") + "\t" + oInputEdit.VariableName + "\t" + oInputEdit.OdbcTableFieldName + "\t";
                            // キーの場合
                            if (oInputEdit.OdbcTableKeyField)
                            {
                                sOutputText += GetString("OdbcSettings.Layout.LogicalOperator");
                            }

                            oSb.AppendLine(sOutputText);
                        }
                    }

                    // 比較演算子
                    switch (m_oCurrentSortMainData.ComparisonOperator)
                    {
                        // Same six symbols as in the layout report; an unlisted operator value
                        // leaves out the operator line.
                        case ComparisonOperators.Equal:
                            sOutputText = GetString("OdbcSettings.Layout.ComparisonOperator") + "\t=";
                            oSb.AppendLine(sOutputText);
                            break;

                        case ComparisonOperators.GreaterThan:
                            sOutputText = GetString("OdbcSettings.Layout.ComparisonOperator") + "\t>";
                            oSb.AppendLine(sOutputText);
                            break;

                        case ComparisonOperators.GreaterThanOrEqual:
                            sOutputText = GetString("OdbcSettings.Layout.ComparisonOperator") + "\t>=";
                            oSb.AppendLine(sOutputText);
                            break;

                        case ComparisonOperators.LessThan:
                            sOutputText = GetString("OdbcSettings.Layout.ComparisonOperator") + "\t<";
                            oSb.AppendLine(sOutputText);
                            break;

                        case ComparisonOperators.LessThanOrEqual:
                            sOutputText = GetString("OdbcSettings.Layout.ComparisonOperator") + "\t<=";
                            oSb.AppendLine(sOutputText);
                            break;

                        case ComparisonOperators.Like:
                            sOutputText = GetString("OdbcSettings.Layout.ComparisonOperator") + "\tLIKE";
                            oSb.AppendLine(sOutputText);
                            break;

                    }

                    // As in the layout report, any value other than And prints OR.
                    if (m_oCurrentSortMainData.LogicalOperator == LogicalOperators.And)
                    {
                        // AND条件
                        sOutputText = GetString("OdbcSettings.Layout.LogicalOperator") + "\tAND";
                        oSb.AppendLine(sOutputText);
                    }
                    else
                    {
                        // OR条件
                        sOutputText = GetString("OdbcSettings.Layout.LogicalOperator") + "\tOR";
                        oSb.AppendLine(sOutputText);
                    }

                    // 改行文字列を挿入
                    oSb.Append(Environment.NewLine);
                }

                // テキストファイル出力
                string sLogfilePath = Path.Combine(Path.GetDirectoryName(m_sConvertNewPath), Path.GetFileNameWithoutExtension(m_sConvertNewPath) + "_SortOdbcSettings.txt");

                // ファイル削除
                TELRIVIA.MLV5.Common.File.Library.DeleteFile(sLogfilePath);

                // The _SortOdbcSettings.txt suffix differs from the layout report's suffix, so
                // both reports can sit beside the same converted file without replacing each
                // other.
                if (oSb.Length > 0)
                {
                    // ファイル出力
                    System.IO.File.AppendAllText(sLogfilePath, oSb.ToString(), System.Text.Encoding.Unicode);
                }
            }
            catch (Exception ex)
            {
                // 結果報告の途中でエラーが発生した場合に表示する。
                if (TELRIVIA.MLV5.MLConvert.Manager.Convert != null)
                {
                    TELRIVIA.MLV5.MLConvert.Manager.Convert.HandleException(ex, false);
                }
            }
        }
        #endregion

        #region method OutputGlobalTableOdbcSettings
        /// <summary>
        /// グローバルテーブルのODBC設定内容をファイル出力する
        /// </summary>
        /// <param name="oFileData">処理対象ファイル</param>
        private void OutputGlobalTableOdbcSettings(Telrivia.MultiLabelist.LayoutFile.LayoutMainData oFileData)
        {
            // Reports only the ODBC-enabled tables of the given file data; there is no layout
            // section. The path comes from m_sConvertNewPath, not from oFileData, so the report
            // lands beside whatever that field holds at the time of the call.
            try
            {
                string sOutputText;
                StringBuilder oSb = new StringBuilder();

                // Returning here also skips the delete below. When oFileData or its TableMain is
                // null, an earlier _GlobalTableOdbcSettings.txt stays in place, whereas the other
                // two writers delete their previous report even when they write nothing.
                if (oFileData == null || oFileData.TableMain == null)
                {
                    return;
                }

                // ODBC:チェックテーブル/テーブル処理
                foreach (Telrivia.MultiLabelist.LayoutFile.TableObject oTable in oFileData.TableMain.TableDatas)
                {
                    // テーブルがODBC対象データであれば出力する
                    if (oTable.OdbcAvailable)
                    {
                        // テーブル_No.{0}
                        sOutputText = string.Format(GetString("OdbcSettings.Table.Title"), oTable.Name);
                        oSb.AppendLine(sOutputText);

                        // データソース名
                        sOutputText = GetString("OdbcSettings.Table.DataSourceName") + "\t" + oTable.OdbcDataSourceName;
                        oSb.AppendLine(sOutputText);

                        // テーブル物理名
                        sOutputText = GetString("OdbcSettings.Table.OdbcTableName") + "\t" + oTable.OdbcTableName;
                        oSb.AppendLine(sOutputText);

                        int nCount = 0;

                        // Numbering restarts at 1 for each table, because nCount is declared
                        // inside the table loop; two tables with two fields each both show fields
                        // 1 and 2.
                        foreach (Telrivia.MultiLabelist.LayoutFile.FieldObject oField in oTable.OdbcFields)
                        {
                            nCount++;

                            // フィールド物理名(No)
                            sOutputText = string.Format(GetString("OdbcSettings.Table.OdbcField"), nCount) + "\t" + oField.Name;
                            oSb.AppendLine(sOutputText);
                        }

                        // 改行文字列を挿入
                        oSb.Append(Environment.NewLine);
                    }
                }

                // テキストファイル出力
                string sLogfilePath = Path.Combine(Path.GetDirectoryName(m_sConvertNewPath), Path.GetFileNameWithoutExtension(m_sConvertNewPath) + "_GlobalTableOdbcSettings.txt");

                // ファイル削除
                TELRIVIA.MLV5.Common.File.Library.DeleteFile(sLogfilePath);

                // As with the other reports, the file is created only when at least one table has
                // OdbcAvailable set. Otherwise only the delete above takes effect.
                if (oSb.Length > 0)
                {
                    // ファイル出力
                    System.IO.File.AppendAllText(sLogfilePath, oSb.ToString(), System.Text.Encoding.Unicode);
                }
            }
            catch (Exception ex)
            {
                // 結果報告の途中でエラーが発生した場合に表示する。
                if (TELRIVIA.MLV5.MLConvert.Manager.Convert != null)
                {
                    TELRIVIA.MLV5.MLConvert.Manager.Convert.HandleException(ex, false);
                }
            }
        }
        #endregion

        #endregion
    }
}
