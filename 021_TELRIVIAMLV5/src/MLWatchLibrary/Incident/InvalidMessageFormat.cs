/*
 * Joins a list of invalid messages into one text through LibString.MakeSeparatorText, using fixed
 * options: a newline delimiter, a double quote as the quote character, and both quoting flags off.
 * The static constructor sets the options once, and read-only properties expose them.
 */
using System;
using System.Collections.Generic;
//
using TELRIVIA.MLV5.Common;
//
namespace TELRIVIA.MLV5.MLWatchLibrary.Incident
{
    /// <summary>
    /// Invalidメッセージフォーマットクラス
    /// </summary>
    public static class InvalidMessageFormat
    {
        #region Fieldsプロパティ:
        /// <summary>
        /// 区切り文字(改行)
        /// </summary>
        private static readonly string m_sDelimitedChar;
        /// <summary>
        /// 文字囲み文字(ダブルクォーテーション)
        /// </summary>
        private static readonly string m_sQuotedChar;
        /// <summary>
        /// 文字を囲む
        /// </summary>
        private static readonly bool m_bHasFieldsEnclosedInQuotes;
        /// <summary>
        /// 全フィールドを文字囲みする
        /// </summary>
        private static readonly bool m_bAddQuateMarkAllField;
        #endregion

        #region 
        /// <summary>
        /// 静的コンストラクタ
        /// </summary>
        static InvalidMessageFormat()
        {
            // Environment.NewLine depends on the platform, for example "\r\n" on Windows.
            m_sDelimitedChar = System.Environment.NewLine;
            m_sQuotedChar = "\"";
            // Both flags are false and are passed to MakeSeparatorText as its quoting options.
            m_bHasFieldsEnclosedInQuotes = false;
            m_bAddQuateMarkAllField = false;
        }
        #endregion

        #region Properties:
        /// <summary>
        /// 区切り文字(改行)
        /// </summary>
        public static string DelimitedChar
        {
            get
            {
                return m_sDelimitedChar;
            }
        }
        /// <summary>
        /// 文字囲み文字(ダブルクォーテーション)
        /// </summary>
        public static string QuotedChar
        {
            get
            {
                return m_sQuotedChar;
            }
        }
        /// <summary>
        /// 文字を囲む
        /// </summary>
        public static bool HasFieldsEnclosedInQuotes
        {
            get
            {
                return m_bHasFieldsEnclosedInQuotes;
            }
        }
        /// <summary>
        /// 全フィールドを文字囲みする
        /// </summary>
        public static bool AddQuateMarkAllField
        {
            get
            {
                return m_bAddQuateMarkAllField;
            }
        }
        #endregion

        #region Static Methods:
        /// <summary>
        /// InvalidMessage結合
        /// </summary>
        /// <param name="InvalidMessages">InvalidMessage一覧</param>
        /// <returns>結合したInvalidMessage</returns>
        public static string Conbine( IList<string> InvalidMessages )
        {
            // Forwards the list unchanged, with string as the type argument and the four fixed
            // options in this order: delimiter, quote character, enclose flag, all-fields flag.
            return LibString.MakeSeparatorText<string>(
                InvalidMessages, 
                DelimitedChar, 
                QuotedChar, 
                HasFieldsEnclosedInQuotes, 
                AddQuateMarkAllField
            );
        }
        #endregion
    }
}
