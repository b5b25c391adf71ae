using System;
using System.Globalization;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Media;
using System.Windows;
using System.Xml.Serialization;
using DevExpress.Xpf.Editors;
using System.Linq;
using System.Runtime.InteropServices;
using System.Numerics;
using System.Collections.Specialized;
using TELRIVIA.MLV5.Common.MLFileManager;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// 文字列処理共通ライブラリ
    /// </summary>
    public sealed class LibString
    {
        /// <summary>
        /// 定数定義
        /// </summary>
        private class Const
        {
            /// <summary>
            /// Prepended to every ToHexString result, so byte 10 becomes "$0A", short 10 becomes
            /// "$000A" and int 10 becomes "$0000000A".
            /// </summary>
            public const string PrefixHex = "$";        // Hex接頭辞
            public const string PrefixFloat = "%";      // Float接頭辞
            public const string PrefixString = "\"";    // String接頭辞

            public const string MinFloatString = "-3.4E+38"; // floatの最小値を文字列化したもの
            public const string MaxFloatString = "+3.4E+38"; // floatの最大値を文字列化したもの

            //IPaddsress関連
            public class IPAddress
            {
                /// <summary>
                /// TryParseIPAddress splits the text at Period. Min and Max are the inclusive octet
                /// bounds passed to the ranged int TryParse, and Default is the value that call
                /// falls back to for a bad octet.
                /// </summary>
                internal const char Period = '.';  // 区切り文字（ド）
                internal const int Num = 4;        // IPadressの数
                internal const int Default = 0;    // IPアドレスのデフォルト値
                internal const int Min = 0;        // IPアドレスの最小値
                internal const int Max = 255;      // IPアドレスの最大値
            }

            /// <summary>制御コード(特定コードを返還する時に使用)</summary>
            public struct ControlCharacter
            {
                /// <summary>CR</summary>
                public const char CRCode = (char)0x0D;

                /// <summary>LF</summary>
                public const char LFCode = (char)0x0A;

                /// <summary>Tab</summary>
                public const char TabCode = (char)0x09;

                /// <summary>Space</summary>
                public const char SpaceCode = (char)0x20;
            }
        }

        //IPaddsress導入関連
        [DllImport("ws2_32.dll", ExactSpelling = true)]
        private static extern uint inet_addr(string sIPAddress);   // IPアドレスを数値に変換

        /// <summary>
        /// 空白チェック
        /// </summary>
        public static bool IsEmpty(string sText)
        {
            // Null and "" count as empty, but whitespace such as " " does not. Every TryParse
            // overload here runs this check first, so it decides when Empty is returned instead of
            // Format.
            return string.IsNullOrEmpty(sText);
        }

        /// <summary>
        /// 文字列長取得
        /// </summary>
        public static int GetLength(string sText)
        {
            // Null counts as length 0, so the length checks below can take null text without
            // throwing.
            if( sText == null )
                return 0;

            return sText.Length;
        }

        /// <summary>
        /// 文字列長判定
        /// </summary>
        public static bool IsLength(string sText, int iMin, int iMax)
        {
            // Because GetLength maps null to 0, IsLength(null, 0, 5) succeeds and IsLength(null,
            // 1, 5) fails. LibNumber<int>.IsWithin decides whether the bounds themselves are
            // inclusive.
            return LibNumber<int>.IsWithin(GetLength(sText), iMin, iMax);
        }

        /// <summary>
        /// 最小文字列長判定
        /// </summary>
        public static bool IsMinLength(string sText, int iMin)
        {
            // Using int.MaxValue as the upper bound leaves only the minimum in force, so any
            // length of at least iMin passes.
            return IsLength(sText, iMin, int.MaxValue);
        }

        /// <summary>
        /// 最大文字列長判定
        /// </summary>
        public static bool IsMaxLength(string sText, int iMax)
        {
            // The lower bound of 0 means that null and empty text always meet a maximum length.
            return IsLength(sText, 0, iMax);
        }

        /// <summary>
        /// Returns null for null, the whole string when it has nLength characters or fewer, and
        /// otherwise the first nLength characters. A negative nLength reaches Substring, which
        /// throws ArgumentOutOfRangeException. CompareStringEqual relies on this to take a prefix
        /// that may be shorter than the pattern piece.
        /// </summary>
        public static string Left(string sTarget, int nLength)
        {
            if (sTarget == null)
            {
                return null;
            }

            if (sTarget.Length <= nLength)
            {
                return sTarget;
            }

            return sTarget.Substring(0, nLength);
        }

        /// <summary>
        /// 文字列変換(Nullのとき初期設定値を利用）
        /// </summary>
        public static EnumCheckParamResult TryParse(string sText, bool bDefault, out bool bResult)
        {
            // Empty input is reported separately from bad text, so callers can tell an omitted
            // value from a malformed one. In both cases bResult is bDefault.
            if (IsEmpty(sText))
            {
                bResult = bDefault;
                return EnumCheckParamResult.Empty;
            }

            // パース
            if (!Boolean.TryParse(sText, out bool bParse))
            {
                // Boolean.TryParse only accepts "True" or "False" in any letter case, with
                // surrounding whitespace allowed. Text such as "1", "yes" or "on" gives Format and
                // bDefault.
                bResult = bDefault;
                return EnumCheckParamResult.Format;
            }

            // 終了
            bResult = bParse;
            return EnumCheckParamResult.OK;
        }

        /// <summary>
        /// 文字列変換(Nullのとき初期設定値を利用）
        /// </summary>
        public static EnumCheckParamResult TryParse(string sText, int nDefault, out int nResult)
        {
            // デフォルト値
            if (IsEmpty(sText))
            {
                // Same order as the bool overload: empty text returns Empty before any parsing is
                // tried.
                nResult = nDefault;
                return EnumCheckParamResult.Empty;
            }

            // パース
            if (!int.TryParse(sText, out int nParse))
            {
                // int.TryParse uses the current culture and the integer number style. "12.0",
                // "1e3" and an overflowing "3000000000" all return Format with nDefault.
                nResult = nDefault;
                return EnumCheckParamResult.Format;
            }

            // 終了
            nResult = nParse;
            return EnumCheckParamResult.OK;
        }

        /// <summary>
        /// 文字列変換(Nullのとき初期設定値を利用）
        /// </summary>
        public static EnumCheckParamResult TryParse(string sText, uint nDefault, out uint nResult)
        {
            // デフォルト値
            if (IsEmpty(sText))
            {
                nResult = nDefault;
                return EnumCheckParamResult.Empty;
            }

            // パース
            if (!uint.TryParse(sText, out uint nParse))
            {
                // Negative text such as "-1" fails uint.TryParse, so it is reported as Format
                // rather than OutOfRange. A value above 4294967295 also gives Format.
                nResult = nDefault;
                return EnumCheckParamResult.Format;
            }

            // 終了
            nResult = nParse;
            return EnumCheckParamResult.OK;
        }

        /// <summary>
        /// 文字列変換(Nullのとき初期設定値を利用）
        /// </summary>
        public static EnumCheckParamResult TryParse(string sText, float nDefault, out float nResult)
        {
            // デフォルト値
            if (IsEmpty(sText))
            {
                nResult = nDefault;
                return EnumCheckParamResult.Empty;
            }

            // パース
            if (!float.TryParse(sText, out float nParse))
            {
                // float.TryParse uses the current culture, so whether "1,5" or "1.5" parses
                // depends on the machine's decimal separator. Text it rejects returns Format with
                // nDefault.
                nResult = nDefault;
                return EnumCheckParamResult.Format;
            }

            // 終了
            nResult = nParse;
            return EnumCheckParamResult.OK;
        }

        /// <summary>
        /// 文字列変換(Nullのとき初期設定値を利用）
        /// </summary>
        public static EnumCheckParamResult TryParse(string sText, string sDefault, int iMinSize, int iMaxSize, out string sResult)
        {
            // Nullのとき初期設定値を利用
            if (IsEmpty(sText))
            {
                // Unlike the truncating two-argument overload, this one reports Empty and
                // substitutes sDefault for null or "". A negative iMinSize or iMaxSize switches
                // that bound off.
                sResult = sDefault;
                return EnumCheckParamResult.Empty;
            }

            // 最小文字列数チェック
            if ((0 <= iMinSize) && (sText.Length < iMinSize))
            {
                if(sText.Length == 0)
                {
                    sResult = sDefault;
                    return EnumCheckParamResult.Empty;
                }

                // A string shorter than the minimum is rejected, not padded. For example, "ab"
                // with iMinSize 3 gives sDefault and Format.
                sResult = sDefault;
                return EnumCheckParamResult.Format;
            }

            // 最大文字列数チェック
            if ((0 <= iMaxSize) && (iMaxSize < sText.Length))
            {
                // A string longer than the maximum is rejected whole, not truncated. For example,
                // "abcd" with iMaxSize 3 returns sDefault and Format.
                sResult = sDefault;
                return EnumCheckParamResult.Format;
            }

            // 終了
            sResult = sText;
            return EnumCheckParamResult.OK;
        }

        /// <summary>
        /// nMaxSizeは余裕を持たせる。Nullでも利用可能。
        /// </summary>
        public static EnumCheckParamResult TryParse(string sText, int iMaxSize, out string sResult)
        {
            // Null or empty text counts as OK and yields "" rather than Empty, so callers can pass
            // null straight in.
            if (IsEmpty(sText))
            {
                sResult = "";
                return EnumCheckParamResult.OK;
            }

            if (iMaxSize < GetLength(sText))
            {
                // Long text is truncated instead of rejected, and OutOfRange tells the caller it
                // was cut. For example, "abcdef" with iMaxSize 4 gives "abcd". A negative iMaxSize
                // makes Substring throw.
                sResult = sText.Substring(0, iMaxSize);
                return EnumCheckParamResult.OutOfRange;
            }
            else
            {
                sResult = sText;
                return EnumCheckParamResult.OK;
            }
        }

        /// <summary>
        /// 文字列変換(Nullのとき初期設定値を利用）
        /// </summary>
        public static EnumCheckParamResult TryParse(string sText, short nDefault, short nMinValue, short nMaxValue, out short nResult)
        {
            // デフォルト値
            if (IsEmpty(sText))
            {
                // The ranged overloads share this order: empty, then parse, then inclusive range.
                // Each failure replaces the result with the given default.
                nResult = nDefault;
                return EnumCheckParamResult.Empty;
            }

            // パース
            if (!short.TryParse(sText, out short nParse))
            {
                nResult = nDefault;
                return EnumCheckParamResult.Format;
            }

            // 範囲チェック
            if ((nParse < nMinValue) || (nMaxValue < nParse))
            {
                // Both bounds are inclusive. With 1..10, "10" is OK and "11" returns OutOfRange
                // with nDefault. Text outside the short range, such as "40000", already failed
                // above as Format.
                nResult = nDefault;
                return EnumCheckParamResult.OutOfRange;
            }

            // 終了
            nResult = nParse;
            return EnumCheckParamResult.OK;
        }

        /// <summary>
        /// 文字列変換(Nullのとき初期設定値を利用）
        /// </summary>
        public static EnumCheckParamResult TryParse(string sText, int iDefault, int iMinValue, int iMaxValue, out int iResult)
        {
            // Nullのとき初期設定値を利用
            if (IsEmpty(sText))
            {
                // Same Empty, Format, OutOfRange order as the short overload, using int.TryParse.
                iResult = iDefault;
                return EnumCheckParamResult.Empty;
            }

            // パース
            if (!int.TryParse(sText, out int iParse))
            {
                iResult = iDefault;
                return EnumCheckParamResult.Format;
            }

            // 範囲チェック
            if ((iParse < iMinValue) || (iMaxValue < iParse))
            {
                // Inclusive range: with 0..255, "255" passes and "256" returns OutOfRange with
                // iDefault. TryParseIPAddress depends on this to reject an octet.
                iResult = iDefault;
                return EnumCheckParamResult.OutOfRange;
            }

            // 終了
            iResult = iParse;
            return EnumCheckParamResult.OK;
        }

        /// <summary>
        /// 文字列変換(Nullのとき初期設定値を利用）
        /// </summary>
        public static EnumCheckParamResult TryParse(string sText, uint iDefault, uint iMinValue, uint iMaxValue, out uint iResult)
        {
            // Nullのとき初期設定値を利用
            if (IsEmpty(sText))
            {
                // Same order as the int overload, using unsigned parsing.
                iResult = iDefault;
                return EnumCheckParamResult.Empty;
            }

            // パース
            if (!uint.TryParse(sText, out uint iParse))
            {
                iResult = iDefault;
                return EnumCheckParamResult.Format;
            }

            // 範囲チェック
            if ((iParse < iMinValue) || (iMaxValue < iParse))
            {
                // As in the unranged uint overload, a negative text fails the parse and gives
                // Format, never OutOfRange.
                iResult = iDefault;
                return EnumCheckParamResult.OutOfRange;
            }

            // 終了
            iResult = iParse;
            return EnumCheckParamResult.OK;
        }

        /// <summary>
        /// 文字列変換(Nullのとき初期設定値を利用）
        /// </summary>
        public static EnumCheckParamResult TryParse(string sText, float fDefault, float fMinValue, float fMaxValue, out float fResult)
        {
            // Nullのとき初期設定値を利用
            if (IsEmpty(sText))
            {
                // Same order as the other ranged overloads, parsing with the current culture.
                fResult = fDefault;
                return EnumCheckParamResult.Empty;
            }

            // パース
            if (!float.TryParse(sText, out float fParse))
            {
                fResult = fDefault;
                return EnumCheckParamResult.Format;
            }

            // 範囲チェック
            if ((fParse < fMinValue) || (fMaxValue < fParse))
            {
                // The range is checked on the parsed float. With bounds 0..1, "1.5" returns
                // OutOfRange and fDefault.
                fResult = fDefault;
                return EnumCheckParamResult.OutOfRange;
            }

            // 終了
            fResult = fParse;
            return EnumCheckParamResult.OK;
        }

        /// <summary>
        /// 色変換
        /// </summary>
        /// <param name="sText">文字列化された色</param>
        /// <param name="oDefault">初期値（スクリプト）</param>
        /// <param name="oResult"></param>
        /// <returns></returns>
        public static EnumCheckParamResult TryParse(string sText, System.Drawing.Color oDefault, out System.Drawing.Color oResult)
        {
            // Nullのとき初期設定値を利用
            if (IsEmpty(sText))
            {
                // Null or empty text keeps oDefault and reports Empty. Named colors are tried
                // before hex.
                oResult = oDefault;
                return EnumCheckParamResult.Empty;
            }

            // 色名変換
            var oParseColorResult = System.Drawing.Color.FromName(sText);
            // Color.FromName gives a color for any name, and an unknown name comes back with ARGB
            // 0. A zero value is treated as "not a known name" and the text goes on to hex
            // parsing.
            if (oParseColorResult.ToArgb() != 0)
            {
                oResult = oParseColorResult;
                return EnumCheckParamResult.OK;
            }

            // 16進数変換
            try
            {
                // The text is read as a hex int, and FromArgb takes its top byte as alpha.
                // "FF0000" becomes 0x00FF0000, which is fully transparent, so an opaque red needs
                // eight digits such as "FFFF0000". Convert.ToInt32 with base 16 also accepts a
                // "0x" prefix.
                int iResult = Convert.ToInt32(sText, 16);
                oResult = System.Drawing.Color.FromArgb(iResult);
            }
            catch
            {
                // Non-hex text (FormatException) and more than eight hex digits
                // (OverflowException) both end here, as Format with oDefault.
                oResult = oDefault;
                return EnumCheckParamResult.Format;
            }

            return EnumCheckParamResult.OK;
        }

        /// <summary>
        /// 文字列変換(Nullのとき初期設定値を利用）
        /// </summary>
        public static EnumCheckParamResult TryParse(string sText, DateTime oDefault, out DateTime oResult)
        {
            // Nullのとき初期設定値を利用
            if (IsEmpty(sText))
            {
                oResult = oDefault;
                return EnumCheckParamResult.Empty;
            }

            // パース
            if (DateTime.TryParse(sText, out oResult))
            {
                // DateTime.TryParse uses the current culture's date formats, so the same text can
                // parse on one machine and fail on another.
                return EnumCheckParamResult.OK;
            }

            // On failure DateTime.TryParse leaves oResult at DateTime.MinValue, so the default
            // must be assigned again here.
            oResult = oDefault;
            return EnumCheckParamResult.Format;
        }

        /// <summary>
        /// 文字列変換(Nullのとき初期設定値を利用）
        /// </summary>
        public static EnumCheckParamResult TryParse(string sText, Type eType, object oDefault, out object oResult)
        {
            // Nullの場合、初期スクリプトを利用
            if (IsEmpty(sText))
            {
                oResult = oDefault;
                return EnumCheckParamResult.Empty;
            }

            // 変換
            try
            {
                // Enum.Parse is case-sensitive here. It also accepts comma-separated names and
                // numeric text such as "3", and a numeric value parses even if the enum does not
                // define it. An unknown name, or an eType that is not an enum, throws and ends in
                // the catch.
                oResult = Enum.Parse(eType, sText);
                return EnumCheckParamResult.OK;
            }
            catch
            {
                oResult = oDefault;
                return EnumCheckParamResult.Format;
            }
        }

        /// <summary>Hex(16進数)に変換する</summary>
        public static string ToHexString(object oValue)
        {
            // Picks an overload by the boxed runtime type. Only byte, short and int match exactly,
            // so a boxed long, uint or null returns "".
            if (oValue is byte)
            {
                return ToHexString((byte)oValue);
            }

            if (oValue is short)
            {
                return ToHexString((short)oValue);
            }

            if (oValue is int)
            {
                return ToHexString((int)oValue);
            }

            return string.Empty;
        }

        /// <summary>Hex(16進数)に変換する</summary>
        public static string ToHexString(byte nValue)
        {
            // The byte is widened to int before formatting and padded to 2 digits. For example, 10
            // becomes "A", then "0A", then "$0A".
            string sResult = ((int)nValue).ToString("X"); // 16進数変換
            return LibString.Const.PrefixHex + sResult.PadLeft(2, '0');
        }

        /// <summary>Hex(16進数)に変換する</summary>
        public static string ToHexString(short nValue)
        {
            // A negative short formats as two's complement in 4 digits, so -1 gives "$FFFF" and
            // 255 gives "$00FF".
            string sResult = nValue.ToString("X"); // 16進数変換
            return LibString.Const.PrefixHex + sResult.PadLeft(4, '0');
        }

        /// <summary>Hex(16進数)に変換する</summary>
        public static string ToHexString(int nValue)
        {
            // Padded to 8 digits: 255 gives "$000000FF" and -1 gives "$FFFFFFFF".
            string sResult = nValue.ToString("X"); // 16進数変換
            return LibString.Const.PrefixHex + sResult.PadLeft(8, '0');
        }

        /// <summary>Float(float型)に変換する</summary>
        public static string ToFloatString(object oValue)
        {
            if (oValue is int)
            {
                return ToFloatString((int)oValue);
            }

            return string.Empty;
        }

        /// <summary>
        /// Static helper called as LibString.ToString(value). Only a boxed byte, short or int
        /// produces digits, formatted in the current culture. Any other type, including null,
        /// returns "".
        /// </summary>
        public static string ToString(object oValue)
        {
            if (oValue is byte)
            {
                return ((byte)oValue).ToString();
            }

            if (oValue is short)
            {
                return ((short)oValue).ToString();
            }

            if (oValue is int)
            {
                return ((int)oValue).ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// XMLに変換する
        /// </summary>
        public static string ToXmlString(object oValue)
        {
            // Null returns "" before a serializer is built, because GetType would throw on null.
            if (oValue == null)
            {
                return string.Empty;
            }

            // XmlSerializer is built for the runtime type, which must be public and have a
            // parameterless constructor. Types it cannot handle throw InvalidOperationException to
            // the caller.
            XmlSerializer oSerializer = new XmlSerializer(oValue.GetType());
            StringWriter oStream = new StringWriter();

            // A StringWriter reports UTF-16 as its encoding, so the XML declaration in the result
            // says encoding="utf-16".
            oSerializer.Serialize(oStream, oValue);
            return oStream.ToString();
        }

        /// <summary>
        /// テキスト内の制御文字を置き換える
        /// </summary>
        /// <param name="sText">テキスト</param>
        /// <param name="cReplaceChar">置換文字列</param>
        /// <returns>置き換え後の文字列</returns>
        public static string ReplaceControlChar(string sText, char cReplaceChar)
        {
            // 文字列中に制御文字が存在するかどうか
            bool bExistControlChar = false;

            // 結果格納用変数
            StringBuilder oSw = new StringBuilder();

            // Goes through the string one UTF-16 unit at a time, and every control character (CR,
            // LF, Tab, NUL and so on) becomes one cReplaceChar. For example, "a\r\nb" with '_'
            // gives "a__b". Null sText throws NullReferenceException at Length.
            for (int nIndexSurrogate = 0; nIndexSurrogate < sText.Length; nIndexSurrogate++)
            {
                // 制御文字判定
                if (Char.IsControl(sText, nIndexSurrogate))
                {
                    // 置き換え文字存在判定
                    bExistControlChar = true;

                    // 置き換え後の文字列
                    oSw.Append(cReplaceChar);
                    continue;
                }

                // 置き換え前の文字列
                oSw.Append(sText.Substring(nIndexSurrogate, 1));
            }

            // 置き換えが実施された場合は、変換後の文字列を返却
            if (bExistControlChar)
            {
                // When nothing was replaced, the original instance is returned instead of the
                // builder's copy.
                sText = oSw.ToString();
            }

            return sText;
        }

        /// <summary>
        /// stringをshort型に変換する
        /// </summary>
        public static short ToShort(string sText, short nDefault)
        {
            // short.TryParse does not throw for null or bad text, so any null, empty, non-numeric
            // or out-of-range input, such as "40000", returns nDefault.
            try
            {
                short nResult;
                if (short.TryParse(sText, out nResult))
                {
                    return nResult;
                }
                else
                {
                    return nDefault;
                }
            }
            catch
            {
                return nDefault;
            }
        }

        /// <summary>
        /// stringをint型に変換する
        /// </summary>
        public static int ToInt(string sText, int iDefault)
        {
            // Same behavior as ToShort for int. For example, "2147483648" overflows and returns
            // iDefault.
            try
            {
                int iResult;
                if (int.TryParse(sText, out iResult))
                {
                    return iResult;
                }
                else
                {
                    return iDefault;
                }
            }
            catch
            {
                return iDefault;
            }
        }

        /// <summary>
        /// stringをlong型に変換する
        /// </summary>
        public static long ToLong(string sText, long lDefault)
        {
            // Same behavior as ToShort for long. Surrounding whitespace and a leading sign are
            // accepted, as in " -5 ".
            try
            {
                long lResult;
                if (long.TryParse(sText, out lResult))
                {
                    return lResult;
                }
                else
                {
                    return lDefault;
                }
            }
            catch
            {
                return lDefault;
            }
        }

        /// <summary>
        /// 引数が数値かどうかを取得する
        /// </summary>
        public static bool IsNumeric(string sText)
        {
            // Empty text is not numeric. This check comes first so null never reaches
            // double.TryParse.
            if (IsEmpty(sText))
            {
                return false;
            }

            // 数値変換チェック
            double nResult;
            // double.TryParse uses the float and thousands number styles of the current culture.
            // It accepts "1e5", " 3.5 " and culture-specific group separators, so this check is
            // broader than IsDecimal.
            if (double.TryParse(sText, out nResult))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 引数が10進数かどうかを取得する
        /// </summary>
        /// <param name="sText"></param>
        /// <returns></returns>
        public static bool IsDecimal(string sText)
        {
            if (IsEmpty(sText))
            {
                return false;
            }

            // 数値変換チェック
            long lResult;
            // long.TryParse allows surrounding whitespace and a sign, so " -12 " is true, while
            // "1.0", "1e3" and values beyond the long range are false.
            if (long.TryParse(sText, out lResult))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 引数がマスクされた10進数字フィールドを表現しているかをチェックする
        /// </summary>
        /// <param name="sText">マスク文字の入った文字列</param>
        /// <returns>True:OK False:NG</returns>
        /// <remarks>maskdigitは、'?'のみの文字列を受け入れる</remarks>
        public static bool IsMaskedDecimal(string sText)
        {
            if (IsEmpty(sText))
            {
                return false;
            }

            // Collects each character that is not an ASCII digit or '?'. "12?4" collects nothing
            // and passes, and "12a" collects 'a' and fails. A '*' is not accepted here.
            IEnumerable<char> oErrorChars = sText.Where((sChar) =>
            {
                if (sChar != '1' &&
                    sChar != '2' &&
                    sChar != '3' &&
                    sChar != '4' &&
                    sChar != '5' &&
                    sChar != '6' &&
                    sChar != '7' &&
                    sChar != '8' &&
                    sChar != '9' &&
                    sChar != '0' &&
                    sChar != '?')
                {
                    return true;
                }

                return false;
            });

            if (oErrorChars == null) { return true; } // 正常終了
            // Count runs the deferred Where query. Any collected character makes the text invalid.
            if (oErrorChars.Count() < 1) { return true; } // 正常終了
            return false; // 異常終了
        }

        /// <summary>
        /// 引数が16進数かどうかを取得する
        /// </summary>
        /// <param name="sText"></param>
        /// <returns></returns>
        public static bool IsHex(string sText)
        {
            if (IsEmpty(sText))
            {
                return false;
            }

            // 数値変換チェック
            try
            {
                // Convert.ToUInt64 with base 16 accepts up to 16 hex digits and an optional "0x"
                // prefix. "G1" fails as a format error and 17 digits overflow, and both exceptions
                // become false.
                Convert.ToUInt64(sText, 16);
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// IPクラス関連。初期処理
        /// </summary>
        public static byte[] GetClassIP(string sTextIP)
        {
            // Combines GetLongIP with the uint overload, so "" becomes 0 and then {0,0,0,0}.
            return GetClassIP(GetLongIP(sTextIP));
        }

        /// <summary>
        /// IPアドレス形式をクラスに変換
        /// </summary>
        public static byte[] GetClassIP(uint nLongIP)
        {
            // Takes bytes from the least significant end. 0x0100007F becomes {127,0,0,1}.
            // inet_addr returns the address in network byte order, so on a little-endian machine
            // the first octet is in the low byte and the array comes out in dotted order.
            byte[] nClass = new byte[4];

            // 分割化
            for (int nCounter = 0; nCounter < 4; nCounter++)
            {
                nClass[nCounter] = (byte)(nLongIP % 0x100);
                nLongIP = nLongIP / 0x100;
            }
            return nClass;
        }

        /// <summary>
        /// IPアドレス取得
        /// </summary>
        public static uint GetLongIP(string sTextIP)
        {
            // 空なら終了
            if (IsEmpty(sTextIP) == true)
            {
                // Empty input returns 0 without calling into ws2_32. Malformed text gets whatever
                // inet_addr returns for it, which is INADDR_NONE (0xFFFFFFFF).
                return 0;
            }

            // IPアドレスを数値に変換
            return inet_addr(sTextIP);
        }

        public static string GetTextIP(uint nLongIP)
        {
            return GetTextIP(GetClassIP(nLongIP));
        }

        public static string GetTextIP(byte[] nClass)
        {
            StringBuilder oResult = new StringBuilder();

            // Joins however many bytes are given, with '.' between them, so an empty array gives
            // "" and a 6-byte array gives six numbers.
            for (int nCounter = 0; nCounter < nClass.Length; nCounter++)
            {
                if (nCounter != 0)
                {
                    oResult.Append(".");
                }
                oResult.Append(nClass[nCounter]);
            }

            return oResult.ToString();
        }

        /// <summary>IPアドレス変換</summary>
        public static EnumCheckParamResult TryParseIPAddress(string sText, string sDefault, out string sResult)
        {
            // nIPs holds the four parsed octets. nStart and nEnd mark the current octet, and each
            // pass moves nStart one past the dot it found.
            int[] nIPs = new int[4];
            int nStart = 0;
            int nEnd = 0;

            // Nullのとき初期設定値を利用
            if (IsEmpty(sText))
            {
                sResult = sDefault;
                return EnumCheckParamResult.Empty;
            }

            // 4ブロックのドット区切りかをチェック
            for (int nLoop = 1; nLoop <= 4; nLoop++)
            {
                string sValue;

                // The first three octets must each end at a '.', and the fourth takes the rest of
                // the text. For "1.2.3.4.5" the fourth piece is "4.5", which fails int parsing and
                // returns Format.
                if (nLoop != 4)
                {
                    // ドットが存在するかチェックする
                    nEnd = sText.IndexOf(Const.IPAddress.Period, nStart);

                    // ドットが存在しない
                    if (nEnd <= 0)
                    {
                        // A missing dot is Format, and so is a dot at index 0 as in ".1.2.3". An
                        // empty middle octet, as in "1..2.3", passes this check but then gives an
                        // empty piece, which the octet parse reports as Empty.
                        sResult = sDefault;
                        return EnumCheckParamResult.Format;
                    }

                    sValue = sText.Substring(nStart, nEnd - nStart);
                }
                else
                {
                    sValue = sText.Substring(nStart);
                }

                // スペースカット
                sValue.Trim();

                // 数値化する
                EnumCheckParamResult eCheckResult = TryParse(sValue, Const.IPAddress.Default, Const.IPAddress.Min, Const.IPAddress.Max, out nIPs[nLoop - 1]);

                // The octet parse's status is passed back unchanged: Empty for a blank octet,
                // Format for non-digits, OutOfRange for values such as "256". sDefault replaces
                // the result in each case.
                if (eCheckResult != EnumCheckParamResult.OK)
                {
                    sResult = sDefault;
                    return eCheckResult;
                }

                // Moves past the dot. On the fourth pass the value is not read again.
                nStart = nEnd + 1;
            }

            // コンバート
            sResult = "";

            for (int nLoop = 1; nLoop <= 4; nLoop++)
            {
                // 数値化する
                sResult += nIPs[nLoop - 1].ToString();

                // 数値化する
                if (nLoop != 4)
                {
                    sResult += ".";
                }
            }

            return EnumCheckParamResult.OK;
        }

        /// <summary>
        /// ファイル名チェック
        /// </summary>
        public static EnumCheckParamResult IsFileName(string sFileName)
        {
            // Null or "" is Empty. Whitespace-only names are caught by the next check.
            if (IsEmpty(sFileName) == true)
            {
                return EnumCheckParamResult.Empty;
            }

            // A name made only of spaces, such as "   ", is also reported as Empty rather than
            // Format.
            if (IsEmpty(sFileName.Trim()) == true)
            {
                return EnumCheckParamResult.Empty;
            }

            // 禁止文字チェック
            char[] sFileInvalidChar = Path.GetInvalidFileNameChars();

            // GetInvalidFileNameChars includes both path separators, so "dir\\a.txt" is Format and
            // only a bare file name can pass.
            if (sFileName.IndexOfAny(sFileInvalidChar) >= 0)
            {
                return EnumCheckParamResult.Format;
            }

            // フルパス指定OKの
            // 不正な文字列が含まれている場合は、例外がスローされます。
            try
            {
                // GetFullPath combines the name with the current directory. Its exceptions are
                // mapped to statuses: ArgumentException to Format, PathTooLongException to
                // OutOfRange, and any other exception, such as NotSupportedException, to Unknown.
                Path.GetFullPath(sFileName);
                return EnumCheckParamResult.OK;
            }
            catch (ArgumentException)
            {
                return EnumCheckParamResult.Format;
            }
            catch (PathTooLongException)
            {
                return EnumCheckParamResult.OutOfRange;
            }
            catch
            {
                return EnumCheckParamResult.Unknown;
            }
        }

        /// <summary>
        /// ファイル名は含まないフォルダパスを検査する
        /// </summary>
        public static EnumCheckParamResult IsFilePath(string sFilePath, bool bExist)
        {
            if (IsEmpty(sFilePath) == true)
            {
                return EnumCheckParamResult.Empty;
            }

            // With bExist, only existence is tested and the form checks below are skipped.
            // File.Exists is false for a directory, so a folder path returns NotExist here.
            if (bExist == true)
            {
                // 存在しない
                if (File.Exists(sFilePath) == false)
                {
                    if (sFilePath.StartsWith("ml-file-manager:///"))
                    {
                        if (File.Exists(CommonIO.GetFullPath(sFilePath.Replace("ml-file-manager:///", string.Empty).Replace('/', '\\'))) == false)
                        {
                            return EnumCheckParamResult.NotExist;
                        }

                        return EnumCheckParamResult.OK;
                    }

                    // Any other path that File.Exists rejects, including null-like or malformed
                    // text, is NotExist rather than Format when bExist is set.
                    return EnumCheckParamResult.NotExist;
                }

                return EnumCheckParamResult.OK;
            }
            else
            {
                // 正しい形式か
                char[] sFileInvalidChar = Path.GetInvalidPathChars();
                // Without bExist, only the form of the path is checked. Characters from
                // GetInvalidPathChars give Format before any resolution is tried.
                if (sFilePath.IndexOfAny(sFileInvalidChar) >= 0)
                {
                    return EnumCheckParamResult.Format;
                }

                // フルパス指定OK
                // 不正な文字列が含まれている場合は、例外がスローされます。
                try
                {
                    // The last segment of the resolved path is checked against the stricter
                    // file-name set. Characters such as '*' or '?' end in Format, either here or
                    // through GetFullPath's ArgumentException.
                    string sFullPath = Path.GetFullPath(sFilePath);
                    char[] sFullPath_InvalidFileChars = Path.GetInvalidFileNameChars();
                    if (Path.GetFileName(sFullPath).IndexOfAny(sFullPath_InvalidFileChars) >= 0)
                    {
                        return EnumCheckParamResult.Format;
                    }

                    return EnumCheckParamResult.OK;
                }
                catch (ArgumentException)
                {
                    return EnumCheckParamResult.Format;
                }
                catch (PathTooLongException)
                {
                    return EnumCheckParamResult.OutOfRange;
                }
                catch
                {
                    return EnumCheckParamResult.Unknown;
                }
            }
        }

        /// <summary>
        /// フォルダ存在確認
        /// </summary>
        public static EnumCheckParamResult IsFolder(string sFolder, bool bExist)
        {
            if (IsEmpty(sFolder) == true)
            {
                return EnumCheckParamResult.Empty;
            }

            // With bExist, Directory.Exists decides, and an existing file gives NotExist. Without
            // bExist, the folder text is checked exactly like IsFilePath's form check.
            if (bExist == true)
            {
                // 存在しない
                if (Directory.Exists(sFolder) == false)
                {
                    return EnumCheckParamResult.NotExist;
                }

                return EnumCheckParamResult.OK;
            }
            else
            {
                // フォルダ名の整合性を確認
                return IsFilePath(sFolder, bExist);
            }
        }

        /// <summary>
        /// 基準パスと相対パスから、絶対パスのファイルパスを取得する
        /// </summary>
        /// <param name="sBasePath">基準パス</param>
        /// <param name="sRelativePath">相対パス</param>
        public static string GetRootedPathFromBasePath(string sBasePath, string sRelativePath)
        {
            try
            {
                // Uri resolution drops the base's last segment unless the base ends with a
                // separator. "C:\\a\\b.txt" with "c.txt" gives "C:\\a\\c.txt", and so does the
                // folder "C:\\a\\b" written without a slash, which is why
                // GetRootedPathFromBaseFolder appends one first. An absolute sRelativePath
                // replaces the base, and a relative base path throws and returns null.
                var oUri = new System.Uri(new System.Uri(sBasePath), sRelativePath);
                return oUri.LocalPath;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 基準フォルダと相対パスから、絶対パスのファイルパスを取得する
        /// </summary>
        /// <param name="sBaseFolder">基準フォルダ</param>
        /// <param name="sRelativePath">相対パス</param>
        public static string GetRootedPathFromBaseFolder(string sBaseFolder, string sRelativePath)
        {
            // A null folder makes AddFolderMark throw, which is caught here and returned as null.
            try
            {
                // "\"がなければ付加する
                sBaseFolder = AddFolderMark(sBaseFolder);

                // ファイル名ありパスに対応した関数でパス取得
                return GetRootedPathFromBasePath(sBaseFolder, sRelativePath);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 相対パスを求める(絶対パスをBasePathより下位で除算し、BasePathの記述を取り除く）
        /// </summary>
        public static string GetRelativePathFromBasePath(string sBasePath, string sRootedPath)
        {
            // Null on either side returns null. Any other case returns a relative path, or the
            // rooted path itself when the drives differ.
            if ((sBasePath == null) || (sRootedPath == null))
            {
                return null;
            }

            // \で分割
            char[] sSeparator = new char[] { Path.DirectorySeparatorChar };
            // Splits only on Path.DirectorySeparatorChar, so '/' inside a path is treated as part
            // of a segment.
            string[] sBasePathSplit = sBasePath.Split(sSeparator);
            string[] sRootedPathSplit = sRootedPath.Split(sSeparator);

            // 最初の区切りには何もない
            if ((sBasePathSplit.Length < 2) || (sRootedPathSplit.Length < 2))
            {
                // Fewer than two segments (a path with no separator, such as "C:") cannot be
                // compared and gives null.
                return null;
            }

            // ドライブレターが違う
            if (sBasePathSplit[0].ToLower() != sRootedPathSplit[0].ToLower())
            {
                // The first segment is the drive, such as "C:", compared ignoring case. A
                // different drive cannot be reached relatively, so the rooted path is returned
                // unchanged.
                return sRootedPath;
            }

            // それぞれのドライブレターを含まないパスの数
            int nBaseCount = sBasePathSplit.Length - 2;
            // Both counts leave out the drive and the last segment, so they count folders only.
            // "C:\\a\\b\\f.txt" splits to {"C:","a","b","f.txt"} and counts 2. For a base, the
            // last segment is its file name, or "" when it ends with a backslash.
            int nRootCount = sRootedPathSplit.Length - 2;

            // 何個目まで共通か
            int nCommonCount = 0;

            // 小さい方
            int nSmallCount = 0;

            if (nBaseCount < nRootCount)
            {
                nSmallCount = nBaseCount;
            }
            else
            {
                nSmallCount = nRootCount;
            }

            // Counts the leading folders that match ignoring case and stops at the first
            // difference. Only folders present in both paths are compared.
            for (int nCommonCounter = 1; nCommonCounter <= nSmallCount; nCommonCounter++)
            {
                // 等しいものがあるか
                if (sBasePathSplit[nCommonCounter].ToLower() != sRootedPathSplit[nCommonCounter].ToLower())
                {
                    break;
                }

                // 等しい個数数える
                nCommonCount++;
            }

            // パスを相対パスにする
            StringBuilder sRelativePath = new StringBuilder();

            // それぞれ上がっていく回数
            int nUpperCount = nBaseCount - nCommonCount;

            // 上がる度に..\をつけていく
            for (int nUpperCounter = 0; nUpperCounter < nUpperCount; nUpperCounter++)
            {
                // One "..\\" is written for each base folder past the common part. For base
                // "C:\\a\\b\\x.txt" and "C:\\a\\c\\y.txt", the common part is 1 folder and the
                // base has 2, so one "..\\" is written, then "c\\", then "y.txt", giving
                // "..\\c\\y.txt".
                sRelativePath.Append("..");
                sRelativePath.Append(sSeparator[0]);
            }

            // 上がった後から下へ降りつつフォルダまで出す
            for (int nDownCounter = nCommonCount + 1; nDownCounter <= nRootCount; nDownCounter++)
            {
                // \を少し入れつつ入れる
                sRelativePath.Append(sRootedPathSplit[nDownCounter]);
                // Goes down through the rooted path's folders after the common part, adding a
                // separator after each. The final segment, the file name, is appended after the
                // loop without a separator.
                sRelativePath.Append(sSeparator[0]);
            }

            // 最後のものはまだ\を入れない
            sRelativePath.Append(sRootedPathSplit[sRootedPathSplit.Length - 1]);

            // 完成文字列を返す
            return sRelativePath.ToString();
        }

        /// <summary>
        /// 相対パスを求める(絶対パスをBaseFolderより下位で除算し、BaseFolderの記述を取り除く）
        /// </summary>
        public static string GetRelativePathFromBaseFolder(string sBaseFolder, string sRootedPath)
        {
            try
            {
                // "\"がなければ付加する
                sBaseFolder = AddFolderMark(sBaseFolder);
                // With the trailing backslash added, the base's last segment is "", so every
                // folder of sBaseFolder counts. "C:\\a\\b" with "C:\\a\\c\\y.txt" gives
                // "..\\c\\y.txt". Without the backslash, "b" would be taken as a file name and the
                // result would be "c\\y.txt".
                return GetRelativePathFromBasePath(sBaseFolder, sRootedPath);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// フォルダマーク追加(AddBackslash)
        /// </summary>
        public static string AddFolderMark(string sFolder)
        {
            string sResult = sFolder;
            // Only a backslash counts as a folder mark, so "C:/a/" gets "\\" appended. Null input
            // throws NullReferenceException.
            if (sResult.EndsWith("\\") == false)
            {
                sResult += "\\";
            }

            return sResult;
        }

        /// <summary>
        /// ベースString集合にadd string集合を結合する
        /// </summary>
        public static void JointStringCollection(System.Collections.Specialized.StringCollection oBase, System.Collections.Specialized.StringCollection oAdd)
        {
            // ベース側にコレクションがならない
            if ((oBase == null) || (oAdd == null))
            {
                return;
            }

            // Appends in order and keeps duplicates and null entries. Passing the same collection
            // as both arguments changes it during enumeration, which makes the enumerator throw
            // InvalidOperationException.
            foreach (string sItem in oAdd)
            {
                oBase.Add(sItem);
            }
        }

        /// <summary>
        /// 新しいString集合を生成する、ベースString集合コレクションからのコピーを入れる
        /// </summary>
        public static System.Collections.Specialized.StringCollection NewStringCollection(System.Collections.Specialized.StringCollection oBase)
        {
            if (oBase == null)
            {
                return null;
            }

            // A shallow copy. Strings are immutable, so later changes to either collection do not
            // show in the other.
            System.Collections.Specialized.StringCollection oResult = new System.Collections.Specialized.StringCollection();
            JointStringCollection(oResult, oBase);

            return oResult;
        }

        /// <summary>
        /// &記号を&&に変換する
        /// </summary>
        public static string ConvertMnemonic(string sTarget)
        {
            if (IsEmpty(sTarget) == true)
            {
                return "";
            }

            // Every '&' is doubled, so "R&D" becomes "R&&D". Null or empty input returns "" rather
            // than null.
            return sTarget.Replace("&", "&&");
        }

        /// <summary>
        /// CSVファイルからStringCollectionを作る
        /// </summary>
        public static System.Collections.Specialized.StringCollection AnalyzeCsvText(string sCsvText)
        {
            System.Collections.Specialized.StringCollection oResult = new System.Collections.Specialized.StringCollection();

            // bQuote records whether the parser is inside quotes. cPrev keeps the previous
            // character so that a '"' reopening quotes directly after a closing '"' can be
            // recognized as an escaped quote.
            bool bQuote = false;
            string sCell = "";
            char cPrev = '\0';

            if (sCsvText != null)
            {
                foreach (char c in sCsvText)
                {
                    // A comma inside quotes is kept as data. The quote chars themselves are
                    // dropped, and a doubled quote inside a quoted cell becomes one quote.
                    if (c == ',')
                    {
                        // ダブルクォーテーションで囲われていたら区切り文字だけど、データ文字
                        if (bQuote == true)
                        {
                            sCell += c.ToString();
                        }
                        else // そうじゃなかったら、コレクションの１項目にする
                        {
                            // Each comma outside quotes ends a cell. The text after the last comma
                            // is added after the loop, so "a,,b" gives {"a","","b"} and null or ""
                            // gives one empty cell.
                            oResult.Add(sCell);
                            sCell = "";
                        }
                    }
                    else if (c == '"')
                    {
                        if (bQuote == true)
                        {
                            bQuote = false;
                        }
                        else
                        {
                            // Example "\"a\"\"b\"": the first quote opens, 'a' is kept, the next
                            // quote closes, and the following quote reopens with cPrev '"', which
                            // appends one '"'. Then 'b' is kept and the last quote closes, giving
                            // a"b. Line breaks are ordinary characters and do not end a cell.
                            if (cPrev == '"')
                            {
                                sCell += c.ToString();
                            }
                            bQuote = true;
                        }
                    }
                    else
                    {
                        sCell += c.ToString();
                    }
                    cPrev = c;
                }
            }

            // The final cell is always added, even when the text ends with a comma, so "a," gives
            // {"a",""}.
            oResult.Add(sCell);

            return oResult;
        }

        /// <summary>
        /// 指定の区切り文字で分割する
        /// <example>','で分割</example>
        /// </summary>
        public static bool AnalyzeDelimitedText(string sTextData, char sDelimitedChar, char sQuotedChar, bool bHasFieldsEnclosedInQuotes, bool bIsTrimSpaceTab, out string[] oSplitedData)
        {
            // oSplitedData stays null if the call fails on an unterminated quote. Null sTextData
            // throws NullReferenceException at Length.
            oSplitedData = null;

            // Each outer pass reads one field. It skips leading blanks if asked, reads a quoted
            // field when the field starts with sQuotedChar and quoting is on, and otherwise reads
            // up to the next delimiter.
            List<string> oSplitData = new List<string>();
            int nSize = sTextData.Length;
            int nSearchIndex = 0;
            int nRes = 0;
            string sItemData = "";

            while (true)
            {
                if (bIsTrimSpaceTab)
                {
                    while (nSearchIndex < nSize)
                    {
                        // A space or tab is skipped as padding only when neither the delimiter nor
                        // the quote is that same character. With a tab delimiter, for example,
                        // tabs are never trimmed, so empty tab-separated fields survive.
                        if (((sDelimitedChar != ' ') && (sQuotedChar != ' ')) && (sTextData[nSearchIndex] == ' '))
                        {
                            nSearchIndex += 1;
                            continue;
                        }

                        if (((sDelimitedChar != '\t') && (sQuotedChar != '\t')) && (sTextData[nSearchIndex] == '\t'))
                        {
                            nSearchIndex += 1;
                            continue;
                        }

                        break;
                    }
                }

                // A quote opens a quoted field only at the first non-blank position of the field
                // and only when bHasFieldsEnclosedInQuotes is set. Quotes elsewhere are kept as
                // data.
                if (nSearchIndex < nSize && sTextData[nSearchIndex] == sQuotedChar && bHasFieldsEnclosedInQuotes)
                {
                    nRes = nSearchIndex;
                    while (true)
                    {
                        // Searches for the closing quote and steps over doubled quotes. In
                        // "\"a\"\"b\",c" the "" after a is skipped, and the quote before ','
                        // closes the field.
                        nRes = sTextData.IndexOf(sQuotedChar, nRes + 1);
                        if (nRes < 0)
                        {
                            // A quoted field with no closing quote makes the whole call fail, with
                            // oSplitedData null.
                            return false;
                        }
                        else
                            if (nRes + 1 == nSize || sTextData[nRes + 1] != sQuotedChar)
                        {
                            break;
                        }

                        nRes += 1;
                    }
                    // Takes the field from the opening to the closing quote, strips the outer
                    // quotes and turns doubled quotes into single ones, so "a""b" between quotes
                    // becomes a"b.
                    sItemData = sTextData.Substring(nSearchIndex, nRes - nSearchIndex + 1);
                    sItemData = sItemData.Substring(1, sItemData.Length - 2).
                                          Replace(new string(sQuotedChar, 2), new string(sQuotedChar, 1));
                    // nRes moves past the closing quote and any allowed blanks. The character at
                    // nRes is then stepped over as the delimiter when the next field starts at
                    // nRes + 1.
                    nRes += 1;
                    if (bIsTrimSpaceTab)
                    {
                        while (nRes < nSize)
                        {
                            if (((sDelimitedChar != ' ') && (sQuotedChar != ' ')) && (sTextData[nRes] == ' '))
                            {
                                nRes += 1;
                                continue;
                            }

                            if (((sDelimitedChar != '\t') && (sQuotedChar != '\t')) && (sTextData[nRes] == '\t'))
                            {
                                nRes += 1;
                                continue;
                            }

                            break;
                        }
                    }
                }
                else
                {
                    // An unquoted field runs to the next delimiter or the end of the text, and any
                    // quote characters inside it are kept as they are.
                    for (nRes = nSearchIndex; nRes < nSize && sTextData[nRes] != sDelimitedChar; nRes++)
                        ;
                    sItemData = sTextData.Substring(nSearchIndex, nRes - nSearchIndex);
                    if (bIsTrimSpaceTab)
                    {
                        if ((sDelimitedChar != ' ') && (sQuotedChar != ' ') && (nRes >= nSize || sTextData[nRes] != ' '))
                        {
                            sItemData = sItemData.TrimEnd();
                        }
                        else
                            if ((sDelimitedChar != '\t') && (sQuotedChar != '\t') && (nRes >= nSize || sTextData[nRes] != '\t'))
                        {
                            sItemData = sItemData.TrimEnd();
                        }
                    }
                }

                oSplitData.Add(sItemData);

                // Stops once the scan has reached the end of the text. A trailing delimiter, as in
                // "a,b,", leaves one more pass that adds an empty last field, giving {"a","b",""}.
                // Input "" gives {""}.
                if ((nRes >= nSize || sTextData[nRes] == '\n') && nRes >= nSize)
                {
                    break;
                }

                nSearchIndex = nRes + 1;
            }
            oSplitedData = oSplitData.ToArray();
            return true;
        }

        /// <summary>
        /// CSVファイルへの出力用文字列を作る
        /// </summary>
        public static string MakeCsvText(StringCollection oItem)
        {
            StringBuilder oResult = new StringBuilder();

            if (oItem != null)
            {
                foreach (string sItem in oItem)
                {
                    if (oResult.Length != 0)
                    {
                        oResult.Append(',');
                    }

                    // Items containing a comma or a quote are quoted, and embedded quotes are
                    // doubled so AnalyzeCsvText can restore such an item.
                    if (sItem.Contains(",") || sItem.Contains("\""))
                    {
                        oResult.Append(SurroundDoubleQuatation(sItem.Replace("\"", "\"\"")));
                    }
                    else
                    {
                        // Items without ',' or '"' are written as they are, including items that
                        // contain line breaks.
                        oResult.Append(sItem);
                    }
                }
            }

            return oResult.ToString();
        }

        public static string MakeCsvText<T>(List<T> oItemList)
        {
            // A plain join of each item's ToString with ",". There is no quoting or escaping, and
            // a null element throws NullReferenceException inside MakeSeparatorText.
            return MakeSeparatorText(oItemList, ",");
        }

        /// <summary>
        /// CSVファイルへの出力用文字列を作る
        /// </summary>
        public static string MakeCsvTextNoQuot(StringCollection oItem)
        {
            // Same joining as MakeCsvText but never quoted, so an item "a,b" comes back from
            // AnalyzeCsvText as two cells.
            StringBuilder oResult = new StringBuilder();

            if (oItem != null)
            {
                foreach (string sItem in oItem)
                {
                    if (oResult.Length != 0)
                    {
                        oResult.Append(',');
                    }

                    oResult.Append(sItem);
                }
            }

            return oResult.ToString();
        }

        /// <summary>
        /// 指定された文字列で区切られたテキストを作る
        /// </summary>
        public static string MakeSeparatorText<T>(IList<T> oItemList, string sSeparator)
        {
            StringBuilder oResult = new StringBuilder();

            if (oItemList != null)
            {
                foreach (T oObject in oItemList)
                {
                    if (oResult.Length != 0)
                    {
                        oResult.Append(sSeparator);
                    }

                    // ToString is called on each element directly, so a null element throws
                    // NullReferenceException. The quoting overloads below map null to an empty
                    // field instead.
                    oResult.Append(oObject.ToString());
                }
            }

            return oResult.ToString();
        }

        public static string MakeSeparatorText<T>(IList<T> oItemList, char sDelimitedChar, char sQuotedChar, bool bHasFieldsEnclosedInQuotes, bool bAddQuateMarkAllField)
        {
            // Wraps each char in a one-character string and hands off to the string overload, so
            // both overloads give the same output.
            string sDelimitedChars = new string(sDelimitedChar, 1); // charからstringへ変端
            string sQuotedChars = new string(sQuotedChar, 1); // charからstringへ変端

            return MakeSeparatorText<T>(oItemList, sDelimitedChars, sQuotedChars, bHasFieldsEnclosedInQuotes, bAddQuateMarkAllField);
        }

        public static string MakeSeparatorText<T>(IList<T> oItemList, string sDelimitedChar, string sQuotedChar, bool bHasFieldsEnclosedInQuotes, bool bAddQuateMarkAllField)
        {
            StringBuilder oResult = new StringBuilder();
            if (oItemList != null)
            {
                // CR, LF and Tab in a field force quoting, in the same way as the delimiter or the
                // quote character.
                List<char> oCodes = GetSuppotedControlCode();

                for (int nItemCounter = 0; nItemCounter < oItemList.Count; nItemCounter++)
                {
                    if (nItemCounter != 0)
                    {
                        oResult.Append(sDelimitedChar);
                    }

                    // A null element is written as an empty field. It is quoted only when
                    // bAddQuateMarkAllField asks for every field to be quoted.
                    string sData = string.Empty;

                    //Columに参照渡して何もないエレメントだったらNull - Bug1789
                    if (oItemList[nItemCounter] != null)
                    {
                        sData = oItemList[nItemCounter].ToString();
                    }

                    bool bAddMarkAnyway = false;
                   
                    if (bHasFieldsEnclosedInQuotes)
                    {
                        // With quoting on, bAddQuateMarkAllField quotes every field. Otherwise a
                        // field is quoted only when it contains the delimiter, the quote or a CR,
                        // LF or Tab. With quoting off, every field is written raw, even one that
                        // contains the delimiter.
                        bAddMarkAnyway = bAddQuateMarkAllField;

                        int nCtrlCodeNum = oCodes.Where((oCode) => sData.Contains(oCode)).Count();
                        if (sData.Contains(sDelimitedChar) || sData.Contains(sQuotedChar) || nCtrlCodeNum > 0)
                        { 
                            bAddMarkAnyway = true;
                        }
                    }

                    //囲み文字を使う時かつ自分自身が囲み文字を含む時はフィールドに対して'"'をdoubleにする。
                    if (!string.IsNullOrEmpty(sData) && bAddMarkAnyway && sData.Contains(sQuotedChar))
                    {
                        // Quotes inside a field are doubled only when that field is going to be
                        // quoted. With '"', the field a"b becomes "a""b" in quotes, which
                        // AnalyzeDelimitedText turns back into a"b.
                        sData = sData.Replace(sQuotedChar, sQuotedChar + sQuotedChar);
                    }

                    if (bAddMarkAnyway)
                    {
                        sData = SurroundDoubleQuatation(sData, sQuotedChar);
                    }

                    oResult.Append(sData);
                }
            }

            return oResult.ToString();
        }

        /// <summary>
        /// ダブルクォーテーションで囲む
        /// </summary>
        public static string SurroundDoubleQuatation(string sText)
        {
            // No escaping is done here. MakeCsvText doubles embedded quotes before calling this.
            StringBuilder oResult = new StringBuilder("\"");
            oResult.Append(sText);
            oResult.Append("\"");

            return oResult.ToString();
        }

        /// <summary>
        /// 引用符で囲む
        /// </summary>
        public static string SurroundDoubleQuatation(string sText, string sQuateMark)
        {
            // Same wrapping with any mark string. MakeSeparatorText doubles the mark inside the
            // text first.
            StringBuilder oResult = new StringBuilder(sQuateMark);
            oResult.Append(sText);
            oResult.Append(sQuateMark);

            return oResult.ToString();
        }

        /// <summary>
        /// エスケープシーケンスを変換する
        /// </summary>
        public static string ConvertEscapeSequence(string sText)
        {
            if (string.IsNullOrEmpty(sText))
            {
                return string.Empty;
            }

            // エスケープシーケンスを変換
            StringBuilder oSb = new StringBuilder(sText);
            // Only the two-character sequence backslash-n is converted, into Environment.NewLine.
            // Other sequences such as backslash-t stay as they are.
            oSb.Replace(@"\n", System.Environment.NewLine);

            return oSb.ToString();
        }

        /// <summary>
        /// nullを置き換える
        /// </summary>
        /// <param name="sText">文字列</param>
        /// <returns>nullの時はtrue</returns>
        public static string ConvertNull(string sText)
        {
            // Null becomes "". Any other string, including "", is returned as is.
            if (sText == null)
            {
                return "";
            }
            return sText;
        }

        /// <summary>
        /// stringコレクションから表示用文字列を取得する
        /// </summary>
        public static string GetComboList(StringCollection oList)
        {
            if (oList == null || oList.Count < 1)
            {
                return "";
            }

            StringBuilder oResult = new StringBuilder();
            // bFirst turns true after the first item is written, so a '|' goes before every later
            // item: {"a","b","c"} gives "a|b|c".
            bool bFirst = false;
            foreach (string s in oList)
            {
                if (bFirst)
                {
                    oResult.Append("|");
                }
                oResult.Append(s);
                bFirst = true;
            }
            return oResult.ToString();
        }

        /// <summary>
        /// Array[]から表示用文字列を取得する
        /// </summary>
        /// <param name="oList"></param>
        /// <returns></returns>
        public static string GetComboList(string[] oList)
        {
            if (oList == null || oList.Length < 1)
            {
                return "";
            }
            else
            {
                System.Text.StringBuilder oResult = new System.Text.StringBuilder();
                // Same joining as the StringCollection overload: a '|' goes before every item
                // after the first.
                bool bFirst = false;
                foreach (string s in oList)
                {
                    if (bFirst)
                    {
                        oResult.Append("|");
                    }

                    oResult.Append(s);

                    bFirst = true;
                }
                return oResult.ToString();
            }
        }

        public static bool HasPath(string sBaseFolder, string sFilePath)
        {
            try
            {
                if (IsEmpty(sBaseFolder) || IsEmpty(sFilePath))
                {
                    return false;
                }

                // Compares upper-case copies exactly while walking up sFilePath with
                // Path.GetDirectoryName. "C:\\A" matches "c:\\a\\b\\f.txt" on the second step up.
                // A base with a trailing separator, such as "C:\\A\\", does not equal any
                // GetDirectoryName result.
                string sBaseFolderUpper = sBaseFolder.ToUpper();
                string sTarget = sFilePath.ToUpper();

                while (sTarget.Length > 0)
                {
                    if (sBaseFolderUpper == sTarget)
                    {
                        return true;
                    }
                    // Each step drops the last segment. When the walk passes the root, the catch
                    // below turns any exception into false.
                    sTarget = Path.GetDirectoryName(sTarget);
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        public static string GetFormTitle(string sTitle, string sName)
        {
            // Null or empty sName leaves the title as it is. Otherwise the result is "Title -
            // Name".
            if (LibString.IsEmpty(sName))
            {
                return sTitle;
            }
            StringBuilder sb = new StringBuilder(sTitle);
            sb.Append(" - ");
            sb.Append(sName);
            return sb.ToString();
        }

        public static string TrimSpaceTab(string sText)
        {
            // Removes leading and trailing whitespace, tabs included, so " \ta b\t " becomes "a
            // b". Null throws NullReferenceException.
            return sText.Trim().TrimStart('\t').TrimEnd('\t');
        }

        public static string TrimMnemonic(string sText)
        {
            string sSrc = sText;
            StringBuilder sbRes = new StringBuilder();
            while (true)
            {
                // Works backwards from the last '&' and builds the result from the right. A lone
                // '&' is dropped, so "Op&en" gives "Open" and "&Open" gives "Open". A doubled "&&"
                // keeps one '&', so "R&&D" gives "R&D". Null throws NullReferenceException.
                int nIndex = sSrc.LastIndexOf("&");
                if (nIndex == -1)
                {
                    sbRes.Insert(0, sSrc);
                    break;
                }
                else if (nIndex == 0)
                {
                    sbRes.Insert(0, sSrc.Substring(nIndex + 1));
                    break;
                }
                string sCheck = sSrc.Substring(nIndex - 1, 1);

                if (sCheck == "&")
                {
                    sbRes.Insert(0, sSrc.Substring(nIndex));
                    sSrc = sSrc.Substring(0, nIndex - 1);
                    continue;
                }
                else if (sCheck == "(")
                {
                    // After "(", an '&' followed later by ')' drops the whole "(&X)" part and
                    // everything after it, so "Save(&S)" gives "Save". With no ')' the '&' is
                    // simply removed and the '(' is kept.
                    string sCheck2 = sSrc.Substring(nIndex + 1);
                    if (sCheck2.IndexOf(")") == -1)
                    {
                        sbRes.Insert(0, sCheck2);
                        sSrc = sSrc.Substring(0, nIndex);
                        continue;
                    }
                    else
                    {
                        sSrc = sSrc.Substring(0, nIndex - 1);
                        continue;
                    }
                }

                sbRes.Insert(0, sSrc.Substring(nIndex + 1));
                sSrc = sSrc.Substring(0, nIndex);
            }

            return sbRes.ToString();
        }

        public static string TrimNewLine(string sText)
        {
            if (sText == null)
            {
                return null;
            }
            else
            {
                // Only the exact Environment.NewLine sequence is removed, so on Windows a lone
                // "\n" or "\r" stays in the text.
                return sText.Replace(System.Environment.NewLine, "");
            }
        }

        public static byte[] ToBytesFromHexString(string sText)
        {
            // Reads two hex digits per byte, high digit first: "0AFF" gives {0x0A, 0xFF}. An odd
            // final digit is ignored, so "ABC" gives {0xAB}. A pair that is not hex throws
            // FormatException.
            int count = sText.Length / 2;
            byte[] data = new byte[count];
            int j = 0;

            for (int i = 0; i < count; i++)
            {
                data[i] = Convert.ToByte(sText.Substring(j, 2), 16);
                j += 2;
            }

            return data;
        }

        public static string ToHexStringFromBytes(byte[] oBytes)
        {
            StringBuilder oResult = new StringBuilder();

            for (int iData = 0; iData < oBytes.Length; iData++)
            {
                // Two uppercase hex digits per byte with no separator, the reverse of
                // ToBytesFromHexString: {0x0A, 0xFF} gives "0AFF".
                oResult.Append(oBytes[iData].ToString("X").PadLeft(2, '0'));
            }

            return oResult.ToString();
        }

        /// <summary>
        /// 貼り付け名取得
        /// </summary>
        public static bool GetPasteName(List<string> oNames, string sHead, int nMaxLength, out string sPasteName)
        {
            // Same search with no prefix or suffix, so candidates look like "Head (2)".
            return GetPasteName(oNames, sHead, string.Empty, string.Empty, nMaxLength, out sPasteName);
        }

        /// <summary>
        /// 貼り付け名取得
        /// </summary>
        public static bool GetPasteName(List<string> oNames, string sHead, string sPrefix, string sSuffix, int nMaxLength, out string sPasteName)
        {
            sPasteName = string.Empty;

            if (oNames == null)
            {
                return false;
            }

            if (sPrefix == null)
            {
                sPrefix = string.Empty;
            }

            if (sSuffix == null)
            {
                sSuffix = string.Empty;
            }

            // Tries numbers from 2 up and returns the first candidate not in oNames. For head
            // "Label" with existing {"Label (2)"}, the result is "Label (3)". Matching is exact
            // and case-sensitive.
            for (int nCnt = 2; nCnt <= int.MaxValue; ++nCnt)
            {
                string sName = string.Format("{0}{1}{2} ({3})", sPrefix, sHead, sSuffix, nCnt.ToString());

                // リネームできない。エラー
                if (sName.Length > nMaxLength)
                {
                    try
                    {
                        // The head is shortened by exactly the amount of overflow. With nMaxLength
                        // 8, "Label (2)" (9 characters) loses one head character and becomes "Labe
                        // (2)". If the overflow is larger than the head, Substring throws and
                        // false is returned.
                        sName = string.Format("{0}{1}{2} ({3})", sPrefix, sHead.Substring(0, sHead.Length - (sName.Length - nMaxLength)), sSuffix, nCnt.ToString());
                    }
                    catch
                    {
                        return false;
                    }
                }

                // Each candidate is checked with a linear List.Contains, so the cost grows with
                // both the number of names and the number tried.
                if (!oNames.Contains(sName))
                {
                    sPasteName = sName;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 16進文字列かどうか
        /// </summary>
        /// <param name="sText"></param>
        /// <returns></returns>
        public static bool IsHexString(string sText)
        {
            // Uri.IsHexDigit accepts 0-9, a-f and A-F. An empty string returns true, and null
            // throws NullReferenceException.
            string sSrc = sText;
            for (int nIndex = 0; nIndex < sSrc.Length; nIndex++)
            {
                if (Uri.IsHexDigit(sSrc[nIndex]) == false)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 16デジット文字列を変換
        /// </summary>
        /// <param name="sText"></param>
        /// <returns></returns>
        public static byte[] FromHexString(string sText)
        {
            // The same conversion as ToBytesFromHexString: two digits per byte, an odd final digit
            // ignored.
            int count = sText.Length / 2;
            byte[] data = new byte[count];
            int j = 0;
            for (int i = 0; i < count; i++)
            {
                data[i] = Convert.ToByte(sText.Substring(j, 2), 16);
                j += 2;
            }
            return data;
        }

        /// <summary>
        /// バイナリー文字列かどうか
        /// </summary>
        /// <param name="sText"></param>
        /// <returns></returns>
        public static bool IsBinaryString(string sText)
        {
            // Only '0' and '1' are allowed. An empty string returns true, unlike IsHex, which
            // first rejects empty text.
            string sSrc = sText;
            for (int nIndex = 0; nIndex < sSrc.Length; nIndex++)
            {
                char cInput = sSrc[nIndex];
                if (cInput.Equals('0') == false && cInput.Equals('1') == false)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// テキスト文字間測定
        /// </summary>
        public static Size MeasureString(string sText, FontFamily oFontFamily, double nFontSize, FontStyle oFontStyle, FontWeight oFontWeight, FontStretch oFontStretch)
        {
            // Lays out the text once with WPF FormattedText, using the current culture and
            // left-to-right flow, and returns its width and height in device-independent units.
            // The black brush is only needed by the constructor and does not change the size.
            Typeface oFace = new Typeface(oFontFamily, oFontStyle, oFontWeight, oFontStretch);
            FormattedText oText = new FormattedText(sText, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, oFace, nFontSize, System.Windows.Media.Brushes.Black);
            return new Size(oText.Width, oText.Height);
        }

        /// <summary>
        /// 文字列比較(整列画面)
        /// </summary>
        /// <param name="sSrcBuffer"></param>
        /// <param name="sDesBuffer"></param>
        /// <returns></returns>
        /// <remarks>マスク文字は'?'のみが受け入れられる</remarks>
        public static bool CompareStringEqual(string sBuffer1, string sBuffer2, bool bMask)
        {
            if (bMask)
            {
                string sTempBuffer2 = sBuffer2;
                // Splits the pattern at each '*', keeping the '*' as its own entry: "ab*c?*d"
                // gives {"ab","*","c?","*","d"}. A leading or doubled '*' adds empty entries,
                // which the loop below skips.
                StringCollection oCollection = new StringCollection();
                while (true)
                {
                    int iTemp = sTempBuffer2.IndexOf("*");
                    if (iTemp < 0)
                    {
                        oCollection.Add(sTempBuffer2);
                        break;
                    }

                    oCollection.Add(sTempBuffer2.Substring(0, iTemp));
                    oCollection.Add("*");
                    sTempBuffer2 = sTempBuffer2.Substring(iTemp + 1);
                }

                string sTmpBuffer1 = sBuffer1;
                bool bmask = false;
                // sTmpBuffer1 is what remains of the text to match. bmask records that a '*' came
                // just before the current piece, which lets that piece float instead of being
                // anchored.
                for (int i = 0; i < oCollection.Count; i++)
                {
                    if (!string.IsNullOrEmpty(oCollection[i]))
                    {
                        if (oCollection[i].CompareTo("*") == 0)
                        {
                            bmask = true;
                        }
                        else
                        {
                            if (bmask)
                            {
                                // The last piece after a '*' must match the end of the text. For
                                // "ab*cd" against "abXYcd", "ab" leaves "XYcd", and "cd" is then
                                // compared with its last two characters.
                                if (i + 1 >= oCollection.Count)
                                {
                                    if (sTmpBuffer1.Length < oCollection[i].Length)
                                    {
                                        return false;
                                    }

                                    if (CompareStringQuestion(sTmpBuffer1.Substring(sTmpBuffer1.Length - oCollection[i].Length), oCollection[i]) == false)
                                    {
                                        return false;
                                    }

                                    sTmpBuffer1 = sTmpBuffer1.Substring(0, sTmpBuffer1.Length - oCollection[i].Length);
                                }
                                else
                                {
                                    // A middle piece after a '*' takes its earliest match, and the
                                    // text is cut just past that match. Earlier choices are never
                                    // revisited.
                                    int iPos = FindStringQuestion(sTmpBuffer1, oCollection[i]);
                                    if (iPos < 0)
                                    {
                                        return false;
                                    }

                                    // マスク処理を行った部分を抜かした残り文字を取得する
                                    if ((sTmpBuffer1.Length - (iPos + oCollection[i].Length)) > 0)
                                    {
                                        sTmpBuffer1 = sTmpBuffer1.Substring(iPos + oCollection[i].Length);
                                    }
                                    else
                                    {
                                        sTmpBuffer1 = string.Empty;
                                    }

                                    bmask = false;
                                }
                            }
                            else
                            {
                                // A piece without a '*' before it must match the start of the
                                // remaining text. Left returns the whole remainder when it is
                                // shorter, and CompareStringQuestion then fails on the length
                                // difference.
                                if (CompareStringQuestion(Left(sTmpBuffer1, oCollection[i].Length), oCollection[i]) == false)
                                {
                                    return false;
                                }

                                if ((sTmpBuffer1.Length - oCollection[i].Length) > 0)
                                {
                                    sTmpBuffer1 = sTmpBuffer1.Substring(oCollection[i].Length);
                                }
                                else
                                {
                                    sTmpBuffer1 = string.Empty;
                                }
                            }
                        }
                    }
                }

                // 突き合わせ終了時点で予定項目が全て終了している
                if (bmask)
                {
                    // A trailing '*' leaves bmask set and accepts any leftover text.
                    return true;
                }

                // Otherwise every character must have been used up. Pattern "abc" against "abcd"
                // leaves "d" and fails.
                if (string.IsNullOrEmpty(sTmpBuffer1))
                {
                    return true;
                }

                return false;
            }
            else
            {
                // 文字列長さ不整合
                if (sBuffer1.Length != sBuffer2.Length)
                {
                    // Without bMask, '?' and '*' are ordinary characters. The lengths must match
                    // and string.Compare, which is culture-sensitive and case-sensitive, must
                    // report equality.
                    return false;
                }

                // 完全に文字列一致で判定する
                if (string.Compare(sBuffer1, sBuffer2) != 0)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 文字列比較(VirtualMedia,PrinterMediaのチェック、DB登録)
        /// </summary>
        /// <param name="sSrcBuffer"></param>
        /// <param name="sDesBuffer"></param>
        /// <returns></returns>
        /// <remarks>マスク文字は'?'のみが受け入れられる</remarks>
        public static bool CompareStringEqual(string sBuffer1, string sBuffer2, bool bMask, MLEncoding oByteEncoding)
        {
            // A null encoding fails every comparison, masked or not.
            if (oByteEncoding == null)
            {
                return false;
            }

            // Without a mask, both the LenB measure and the string content must agree.
            if (bMask == false)
            {
                // 文字列byte長さ不整合
                if (oByteEncoding.LenB(sBuffer1) != oByteEncoding.LenB(sBuffer2))
                {
                    return false;
                }

                // 文字列一致
                if (string.Compare(sBuffer1, sBuffer2) != 0)
                {
                    return false;
                }

                return true;
            }

            // 全文字が'?'なので、文字数一致で判定
            if (IsQuestionCharacterOnly(sBuffer2))
            {
                // An all-'?' pattern matches any text with the same LenB, so "???" accepts every
                // text whose LenB equals the pattern's.
                return oByteEncoding.LenB(sBuffer1) == oByteEncoding.LenB(sBuffer2);
            }

            // '*'区切り
            string sTempBuffer2 = sBuffer2;
            StringCollection oCollection = new StringCollection();
            while (true)
            {
                int iTemp = sTempBuffer2.IndexOf("*");
                if (iTemp < 0)
                {
                    oCollection.Add(sTempBuffer2);
                    break;
                }
                oCollection.Add(sTempBuffer2.Substring(0, iTemp));
                oCollection.Add("*");
                sTempBuffer2 = sTempBuffer2.Substring(iTemp + 1);
            }

            // 対象文字列をバイト変換処理
            byte[] TmpBuffer1 = oByteEncoding.Encoding.GetBytes(sBuffer1);
            bool bmask = false;

            for (int i = 0; i < oCollection.Count; i++)
            {
                if (!string.IsNullOrEmpty(oCollection[i]))
                {
                    if (oCollection[i].CompareTo("*") == 0)
                    {
                        bmask = true;
                    }
                    else
                    {
                        if (bmask)
                        {
                            if (i + 1 >= oCollection.Count)
                            {
                                byte[] byte_oCollection_i = string.IsNullOrEmpty(oCollection[i]) ? null : oByteEncoding.Encoding.GetBytes(oCollection[i]);
                                // Empty text and an empty piece both count as missing. If both are
                                // missing the piece is skipped, and if only one is missing the
                                // match fails.
                                if ((TmpBuffer1 == null || TmpBuffer1.Length < 1) && (byte_oCollection_i == null || byte_oCollection_i.Length < 1))
                                {
                                    continue;
                                }
                                if ((TmpBuffer1 == null || TmpBuffer1.Length < 1) ^ (byte_oCollection_i == null || byte_oCollection_i.Length < 1))
                                {
                                    return false;
                                }
                                if (TmpBuffer1 != null && byte_oCollection_i != null)
                                {
                                    if (TmpBuffer1.Length - byte_oCollection_i.Length < 0)
                                    {
                                        return false;
                                    }

                                    // Copies the last bytes of the remaining text, as many as the
                                    // piece has, so the final piece is compared against the end of
                                    // the text.
                                    byte[] SoftTmpBuffer1 = new byte[byte_oCollection_i.Length];
                                    Array.Copy(TmpBuffer1, TmpBuffer1.Length - SoftTmpBuffer1.Length, SoftTmpBuffer1, 0, SoftTmpBuffer1.Length);
                                    if (CompareStringQuestion(SoftTmpBuffer1, byte_oCollection_i, oByteEncoding) == false)
                                    {
                                        return false;
                                    }

                                    // 比較した部分を取り除いた残りの文字を転送文字に
                                    byte[] CutTmpBuffer1 = new byte[TmpBuffer1.Length - SoftTmpBuffer1.Length];
                                    // Keeps only the bytes before the matched tail, so anything
                                    // left over is tested by the remaining-bytes check after the
                                    // loop.
                                    Array.Copy(TmpBuffer1, 0, CutTmpBuffer1, 0, CutTmpBuffer1.Length);
                                    TmpBuffer1 = CutTmpBuffer1;
                                }
                            }
                            else
                            {
                                // Unlike the final piece, a floating middle piece fails when the
                                // remaining text is empty.
                                byte[] byte_oCollection_i = string.IsNullOrEmpty(oCollection[i]) ? null : oByteEncoding.Encoding.GetBytes(oCollection[i]);
                                bool bTmpBuffer1_null = TmpBuffer1 == null || TmpBuffer1.Length < 1;
                                bool bByte_oCollection_i_null = byte_oCollection_i == null || byte_oCollection_i.Length < 1;
                                if (bTmpBuffer1_null && bByte_oCollection_i_null)
                                {
                                    return false;
                                }
                                if (bTmpBuffer1_null ^ bByte_oCollection_i_null)
                                {
                                    return false;
                                }
                                if (TmpBuffer1 == null || byte_oCollection_i == null)
                                {
                                    return false;
                                }

                                // Byte-level search for the earliest offset where the piece
                                // matches. The text after that match becomes the remaining bytes,
                                // or null when nothing is left.
                                int iPos = FindStringQuestion(TmpBuffer1, byte_oCollection_i, oByteEncoding);
                                if (iPos < 0)
                                {
                                    return false;
                                }
                                if ((TmpBuffer1.Length - (iPos + byte_oCollection_i.Length)) > 0)
                                {
                                    byte[] CutTmpBuffer1 = new byte[TmpBuffer1.Length - (iPos + byte_oCollection_i.Length)];
                                    Array.Copy(TmpBuffer1, iPos + byte_oCollection_i.Length, CutTmpBuffer1, 0, CutTmpBuffer1.Length);
                                    TmpBuffer1 = CutTmpBuffer1;
                                }
                                else
                                {
                                    TmpBuffer1 = null;
                                }

                                bmask = false;
                            }
                        }
                        else
                        {
                            // An anchored piece is compared with the first bytes of the remaining
                            // text, which are then cut off. Text shorter than the piece fails.
                            byte[] byte_oCollection_i = string.IsNullOrEmpty(oCollection[i]) ? null : oByteEncoding.Encoding.GetBytes(oCollection[i]);
                            bool bTmpBuffer1_null = TmpBuffer1 == null || TmpBuffer1.Length < 1;
                            bool bByte_oCollection_i_null = byte_oCollection_i == null || byte_oCollection_i.Length < 1;
                            if (bTmpBuffer1_null && bByte_oCollection_i_null)
                            {
                                continue;
                            }
                            if (bTmpBuffer1_null ^ bByte_oCollection_i_null)
                            {
                                return false;
                            }
                            if (TmpBuffer1 == null || byte_oCollection_i == null)
                            {
                                return false;
                            }
                            if (TmpBuffer1.Length - byte_oCollection_i.Length < 0)
                            {
                                return false;
                            }

                            byte[] SoftTmpBuffer1 = new byte[byte_oCollection_i.Length];
                            Array.Copy(TmpBuffer1, 0, SoftTmpBuffer1, 0, SoftTmpBuffer1.Length);
                            if (CompareStringQuestion(SoftTmpBuffer1, byte_oCollection_i, oByteEncoding) == false)
                            {
                                return false;
                            }

                            // 比較した部分を取り除いた残りの文字を転送文字に
                            byte[] CutTmpBuffer1 = new byte[TmpBuffer1.Length - SoftTmpBuffer1.Length];
                            Array.Copy(TmpBuffer1, SoftTmpBuffer1.Length, CutTmpBuffer1, 0, CutTmpBuffer1.Length);
                            TmpBuffer1 = CutTmpBuffer1;
                        }
                    }
                }
            }

            // 突き合わせ終了時点で予定項目が全て終了している
            if (bmask)
            {
                // A pattern ending in '*' accepts any bytes still left over.
                return true;
            }

            // 入力文字が余っていない
            if (TmpBuffer1 == null || TmpBuffer1.Length < 1)
            {
                // Without a trailing '*', the match succeeds only when every byte of the text has
                // been used.
                return true;
            }

            // 異常終了
            return false;
        }

        /// <summary>
        /// 文字列比較
        /// </summary>
        /// <param name="sSrcBuffer"></param>
        /// <param name="sDesBuffer"></param>
        /// <returns></returns>
        /// <remarks>マスク文字は'?'のみが受け入れられる</remarks>
        public static bool CompareStringQuestion(string sBuffer1, string sBuffer2)
        {
            // Passes no length, so both strings must be the same length for a match.
            return CompareStringQuestion(sBuffer1, sBuffer2, null);
        }

        /// <summary>
        /// Passes no byte length, so both buffers must be the same size for a match.
        /// </summary>
        public static bool CompareStringQuestion(byte[] oBuffer1, byte[] oBuffer2, MLEncoding oByteEncoding)
        {
            return CompareStringQuestion(oBuffer1, oBuffer2, null, oByteEncoding);
        }

        public static bool CompareStringQuestion(string sBuffer1, string sBuffer2, int? nLength)
        {
            // どちらもNULL、または、空文字列である
            bool bbufferNullOrEmpty = string.IsNullOrEmpty(sBuffer1);
            // Null and "" are treated the same. Two empty values match, and one empty and one not
            // empty fail.
            bool bbufferNullOrEmpty2 = string.IsNullOrEmpty(sBuffer2);
            if (bbufferNullOrEmpty && bbufferNullOrEmpty2)
            {
                return true;
            }

            // 一方がNULLでもう一方が空文字列
            if (bbufferNullOrEmpty ^ bbufferNullOrEmpty2)
            {
                return false;
            }

            // 文字列が同じ
            if (nLength.HasValue == false)
            {
                // With no nLength the lengths must be equal. With nLength both strings need at
                // least that many characters and only that prefix is compared, which is the mode
                // FindStringQuestion uses.
                if (sBuffer1.Length != sBuffer2.Length)
                {
                    return false;
                }
            }
            else
            {
                if (sBuffer1.Length < nLength || sBuffer2.Length < nLength)
                {
                    return false;
                }
            }

            for (int i = 0; i < sBuffer1.Length; i++)
            {
                // 制御コードまで検査した
                if (nLength.HasValue && i >= nLength.Value)
                {
                    return true;
                }

                // Only a '?' in sBuffer2, the pattern, matches any character. A '?' in sBuffer1 is
                // a literal. Pattern "a?c" matches "abc", but pattern "abc" does not match "a?c".
                if (sBuffer2.Substring(i, 1).Equals("?") == false)
                {
                    if (sBuffer1.Substring(i, 1).Equals(sBuffer2.Substring(i, 1)) == false)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public static bool CompareStringQuestion(byte[] oBuffer1, byte[] oBuffer2, int? nByteLength, MLEncoding oByteEncoding)
        {
            if (oByteEncoding == null)
            {
                return false;
            }

            // maskChar is "?" encoded with the given encoding. When it encodes to one byte, m
            // stays 0 and each step covers one byte.
            byte[] maskChar = oByteEncoding.Encoding.GetBytes("?");
            if (maskChar == null)
            {
                return false;
            }

            // どちらもNULL、または、サイズ0
            bool bBuffer1_null = oBuffer1 == null || oBuffer1.Length < 1;
            // As in the string overload, null and zero-length buffers are treated alike.
            bool bBuffer2_null = oBuffer2 == null || oBuffer2.Length < 1;
            if (bBuffer1_null && bBuffer2_null)
            {
                return true;
            }

            // 一方はNULL、他方はサイズ0
            if (bBuffer1_null ^ bBuffer2_null)
            {
                return false;
            }

            if (oBuffer1 == null || oBuffer2 == null)
            {
                return false;
            }

            // 文字列が同じ
            if (nByteLength.HasValue == false)
            {
                if (oBuffer1.Length != oBuffer2.Length)
                {
                    return false;
                }
            }
            else
            {
                if (oBuffer1.Length < nByteLength || oBuffer2.Length < nByteLength)
                {
                    return false;
                }
            }

            for (int i = 0; i < oBuffer1.Length; i++)
            {
                bool bCheck = false;
                int m = 0;
                try
                {
                    for (int j = 0; j < maskChar.Length; j++)
                    {
                        if (i >= oBuffer2.Length)
                        {
                            bCheck = false;
                            break;
                        }

                        // The loop compares oBuffer2[i] with each byte of maskChar and keeps the
                        // last result. m ends as the count of extra mask bytes, which is 0 for a
                        // one-byte mask.
                        bCheck = oBuffer2[i] == maskChar[j];

                        if (j > 0) m++;
                    }

                    // 本来の文字数まで検査した
                    if (nByteLength.HasValue && i + m >= nByteLength.Value)
                    {
                        // In prefix mode the match succeeds as soon as nByteLength bytes have been
                        // checked, whatever follows in either buffer.
                        return true;
                    }

                    if (bCheck)
                    {
                        // A mask byte in oBuffer2 matches any byte of oBuffer1 at that position.
                        continue;
                    }

                    // Otherwise 1 + m bytes must be equal, and running past the end of either
                    // buffer fails the match.
                    for (int k = 0; k < m + 1; k++)
                    {
                        //ここで二個はみ出た場合は駄目。
                        //比較対象が多い場合はここに引っかかるが、他で処理できない。
                        if (i + k >= oBuffer1.Length)
                        {
                            return false;
                        }
                        if (i + k >= oBuffer2.Length)
                        {
                            return false;
                        }
                        if (oBuffer1[i + k] != oBuffer2[i + k])
                        {
                            return false;
                        }
                    }
                }
                finally
                {
                    // The finally block also runs on continue, so i skips the m extra bytes on
                    // every path.
                    i += m;
                }
            }
            return true;
        }

        /// <summary>
        /// 上位項目指定値リスト突き合わせ
        /// </summary>
        /// <param name="SrcBuffer"></param>
        /// <param name="DesBuffer"></param>
        /// <returns></returns>
        public static int FindStringQuestion(string sBuffer1, string sBuffer2)
        {
            // Tries each start offset from left to right in prefix mode and returns the first hit.
            // FindStringQuestion("xxab", "a?") gives 2. An empty pattern or empty text returns -1.
            int iLength = sBuffer2.Length;
            for (int i = 0; i < sBuffer1.Length; i++)
            {
                // Each candidate is the whole rest of sBuffer1. Prefix mode compares only the
                // first iLength characters and fails when fewer remain.
                if (CompareStringQuestion(sBuffer1.Substring(i), sBuffer2, iLength))
                {
                    return i;
                }
            }

            return -1;
        }

        public static int FindStringQuestion(byte[] oBuffer1, byte[] oBuffer2, MLEncoding oByteEncoding)
        {
            if (oByteEncoding == null)
            {
                return -1;
            }

            if (oBuffer1 == null || oBuffer2 == null)
            {
                return -1;
            }

            for (int i = 0; i < oBuffer1.Length; i++)
            {
                // Copies the tail starting at each offset and compares it in prefix mode with the
                // whole pattern's byte length. The first offset that matches is returned as a byte
                // index.
                byte[] oBuffer1_part = new byte[oBuffer1.Length - i];
                Array.Copy(oBuffer1, i, oBuffer1_part, 0, oBuffer1_part.Length);

                if (CompareStringQuestion(oBuffer1_part, oBuffer2, oBuffer2.Length, oByteEncoding))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// 数値範囲指定文字列アライメント範囲チェック
        /// </summary>
        public static bool CompareStringWithinRange(string sBuffer, string sMinBuffer, string sMaxBuffer, bool bMask, MLEncoding oByteEncoding)
        {
            // When both bounds are all '?', only the size is checked: the text's LenB must lie
            // between the bounds' LenB values, inclusive. Null oByteEncoding throws
            // NullReferenceException on the masked paths.
            if (bMask && IsQuestionCharacterOnly(sMinBuffer) && IsQuestionCharacterOnly(sMaxBuffer))
            {
                int iBufferSize = oByteEncoding.LenB(sBuffer);
                int iMinSize = oByteEncoding.LenB(sMinBuffer);
                int iMaxSize = oByteEncoding.LenB(sMaxBuffer);
                return (iMinSize <= iBufferSize) && (iBufferSize <= iMaxSize);
            }

            string sMinString = string.Empty;
            string sMaxString = string.Empty;

            if (bMask)
            {
                // Each '?' in a bound takes the text's byte at that position, so masked positions
                // compare equal. Min "A??" and max "C??" against "B12" become "A12" and "C12".
                sMinString = ConvertQuestionMaskedString(sMinBuffer, sBuffer, oByteEncoding);
                sMaxString = ConvertQuestionMaskedString(sMaxBuffer, sBuffer, oByteEncoding);
            }
            else
            {
                sMinString = sMinBuffer;
                sMaxString = sMaxBuffer;
            }

            // Ordinal comparison, inclusive at both ends, so "B12" lies between "A12" and "C12"
            // and "D00" does not.
            return ((string.CompareOrdinal(sBuffer, sMinString) >= 0) && (string.CompareOrdinal(sBuffer, sMaxString) <= 0));
        }

        /// <summary>
        /// 文字列相対評価一つの比較によって数値変化させる (マルチでは利用していない) マスク文字:'?'
        /// </summary>
        public static int CompareStringRelative(string sBuffer1, string sBuffer2, bool bMask, MLEncoding oByteEncoding)
        {
            string ConvertBuffer2 = string.Empty;
            if (bMask)
            {
                // Masked positions in sBuffer2 are filled from sBuffer1 before comparing, so "A?C"
                // against "ABC" becomes "ABC" and compares equal.
                ConvertBuffer2 = ConvertQuestionMaskedString(sBuffer2, sBuffer1, oByteEncoding);
            }
            else
            {
                ConvertBuffer2 = sBuffer2;
            }

            // string.Compare is culture-sensitive here, unlike the ordinal comparison in
            // CompareStringWithinRange. The sign of the result says which side is larger.
            return string.Compare(sBuffer1, ConvertBuffer2);
        }

        /// <summary>
        /// 数値比較突き合わせ
        /// </summary>
        /// <param name="sBuffer1"></param>
        /// <param name="sBuffer2"></param>
        /// <returns></returns>
        /// <remarks>
        /// マスク文字は'?'のみが受け入れられる
        /// sBuffer1は、数字文字列限定だがスペースやスペースタブ、先頭0埋めなどをする
        /// </remarks>
        /// <example>
        /// '012'に対する
        /// 検査文字'012'  --> 一致              
        ///  '12'          --> 全角、半角スペース先頭0除去で一致
        ///  '　  012'     --> 全角、半角スペース除去で一致
        ///  '   0　 12'   --> 全角、半角スペース除去で一致
        ///  '   abc'      --> 英文字が含まれているので不一致
        ///  ' ?? 12? 　 '  --> 全角、半角スペース除去で一致
        /// </example>
        public static bool CompareNumberEqual(string sBuffer1, string sBuffer2, MLEncoding oByteEncoding, bool bIsTrimStartEnd, bool bIsDigitSpaceCheck)
        {
            // A null encoding fails the match. The encoding is needed for the digit-only check.
            if (oByteEncoding == null)
            {
                return false;
            }

            // 数字範囲保証値
            string sCompBuffer1 = string.IsNullOrEmpty(sBuffer1) ? string.Empty : sBuffer1;

            // 文字両端半角スペース除去
            if (bIsTrimStartEnd)
            {
                // Only half-width spaces are trimmed, and only from the ends.
                sCompBuffer1 = sCompBuffer1.Trim(' ');
            }

            // 数字のみチェックする際 半角数字以外の文字の有無
            if (bIsDigitSpaceCheck && oByteEncoding.IsDigit(sCompBuffer1, true) == false)
            {
                return false;
            }

            // '?'を'0'に変換
            string sMinBuffer = sBuffer2.Replace('?', '0');

            // '?'を'9'に変換
            string sMaxBuffer = sBuffer2.Replace('?', '9');

            // asciistring --> long
            long lMin;
            try
            {
                // The '?' pattern is read as a range: "1??" gives a minimum of 100 and a maximum
                // of 199. long.Parse accepts surrounding whitespace and a sign. A minimum too
                // large for long becomes long.MinValue, which removes the lower bound.
                lMin = long.Parse(sMinBuffer);
            }
            catch (OverflowException)
            {
                // long.MaxValueの値よりもっと大きいので、longでは保持できない。-->負数
                lMin = long.MinValue;
            }
            catch
            {
                // A pattern that is still not numeric after '?' is replaced, such as "1a?", fails
                // the match.
                return false;
            }

            long lMax;
            try
            {
                lMax = long.Parse(sMaxBuffer);
            }
            catch (OverflowException)
            {
                // long.MaxValueの値よりもっと大きいので、longでは保持できない。-->限界値
                lMax = long.MaxValue;
            }
            catch
            {
                return false;
            }

            // asciiString --> long
            long lBuffer1;
            try
            {
                // Only the leading run of ASCII digits is used: "012abc" is read as 12. Text
                // starting with any other character, including a space left after no trimming or a
                // '-' sign, is read as 0.
                string sBuffer = SpanIncluding(sCompBuffer1, "01234567890");
                if (string.IsNullOrEmpty(sBuffer))
                {
                    lBuffer1 = 0;
                }
                else
                {
                    lBuffer1 = long.Parse(sBuffer);
                }
            }
            catch (OverflowException)
            {
                // A digit run too long for long is clamped to long.MaxValue, which only a pattern
                // whose maximum overflows to long.MaxValue can still match.
                lBuffer1 = long.MaxValue;
            }
            catch
            {
                return false;
            }

            // 文字列データを比較
            if (lMin <= lBuffer1)
            {
                // Inclusive at both ends: pattern "1??" with text "0150" reads 150 and matches,
                // while "99" does not.
                return lMax >= lBuffer1;
            }

            return false;
        }

        /// <summary>
        /// 数値範囲指定文字列アライメント範囲チェック
        /// </summary>
        public static bool CompareNumberWithinRange(string sBuffer, string sMinBuffer, string sMaxBuffer, MLEncoding oByteEncoding, bool bIsTrimStartEnd, bool bIsDigitSpaceCheck)
        {
            if (oByteEncoding == null)
            {
                return false;
            }

            // 数字範囲保証値
            string sCompBuffer = string.IsNullOrEmpty(sBuffer) ? string.Empty : sBuffer;

            // 文字両端半角スペース除去
            if (bIsTrimStartEnd)
            {
                // The same trimming and digit check as CompareNumberEqual, applied to the tested
                // text.
                sCompBuffer = sCompBuffer.Trim(' ');
            }

            // 数字のみチェックする際 半角数字以外の文字の有無
            if (bIsDigitSpaceCheck && oByteEncoding.IsDigit(sCompBuffer, true) == false)
            {
                return false;
            }

            // '?'を'0'に変換
            string sMinBuffer2 = sMinBuffer.Replace('?', '0');

            // '?'を'9'に変換
            string sMaxBuffer2 = sMaxBuffer.Replace('?', '9');

            // asciistring --> long
            long lMin;
            try
            {
                // The minimum bound's '?' become '0' and the maximum bound's become '9', which
                // widens the range: min "1?" and max "3?" give 10 to 39.
                lMin = long.Parse(sMinBuffer2);
            }
            catch (OverflowException)
            {
                // long.MaxValueの値よりもっと大きいので、longでは保持できない。-->負数
                lMin = long.MinValue;
            }
            catch
            {
                return false;
            }

            long lMax;
            try
            {
                // As in CompareNumberEqual, a maximum too large for long becomes long.MaxValue and
                // a non-numeric bound fails the check.
                lMax = long.Parse(sMaxBuffer2);
            }
            catch (OverflowException)
            {
                // long.MaxValueの値よりもっと大きいので、longでは保持できない。-->限界値
                lMax = long.MaxValue;
            }
            catch
            {
                return false;
            }

            // asciiString --> long
            long lBuffer;
            try
            {
                //Hexもこっちを通るので、s数値のみが含まれる文字がなくても落ちないようにする。
                string sBufferTmp = SpanIncluding(sCompBuffer, "01234567890");
                if (string.IsNullOrEmpty(sBufferTmp))
                {
                    lBuffer = 0;
                }
                else
                {
                    lBuffer = long.Parse(sBufferTmp);
                }
            }
            catch (OverflowException)
            {
                lBuffer = long.MaxValue;
            }
            catch
            {
                return false;
            }

            // 文字列データの大きさを比較
            if (lMin <= lBuffer)
            {
                // The inclusive range check, in the same form as CompareNumberEqual but with
                // separate minimum and maximum patterns.
                return lMax >= lBuffer;
            }

            return false;
        }

        /// <summary>
        /// 数値相対評価比較<br />
        /// 数字範囲保証値と比較して数値の大小を返却する<br />
        /// 外部からの入力判定に使用するため、<br />
        /// いちいち-1000000001から+1000000000までの判定ロジックを記載したくないための処理<br />
        /// 他でも使えそうなので、簡単なパース処理記述を省く<br />
        /// bIsTrimStartEnd=文字列両端先頭から連続する半角スペース全角Tabを除去する<br />
        /// bIsDigitSpaceCheck=半角数字以外の文字が列にあるか判定する<br />
        /// 編集文字列のコスト削減:range文字列のコスト追求
        /// 文字列が単にIPアドレスなどの場合は場ズレするので異なる処理を行う
        /// </summary>
        /// <param name="sBuffer1">数字範囲保証値</param>
        /// <param name="sBuffer2">比較項目保証値</param>
        /// <param name="oByteEncoding"></param>
        /// <param name="bIsTrimStartEnd">文字列両端先頭から連続する半角スペース全角Tabを除去する</param>
        /// <param name="bIsDigitSpaceCheck">半角数字以外の文字が列にあるか判定する</param>
        /// <returns>
        /// 数字範囲保証値 > 比較項目保証値 : nResult = -1 異常終了
        /// 数字範囲保証値 = 比較項目保証値 : nResult =  0 正常終了
        /// 数字範囲保証値 < 比較項目保証値 : nResult =  1 正常終了
        /// </returns>
        public static bool CompareNumberRelative(string sBuffer1, string sBuffer2, MLEncoding oByteEncoding, bool bIsTrimStartEnd, bool bIsDigitSpaceCheck, out int nResult)
        {
            // nResult is 0 on every false return, so callers must check the returned bool before
            // using it.
            nResult = 0;

            if (oByteEncoding == null)
            {
                return false;
            }

            // 数字範囲保証値
            string sCompBuffer1 = string.IsNullOrEmpty(sBuffer1) ? string.Empty : sBuffer1;

            // 文字両端半角スペース除去
            if (bIsTrimStartEnd)
            {
                sCompBuffer1 = sCompBuffer1.Trim(' ');
            }

            // 数字のみチェックする際 半角数字以外の文字の有無
            if (bIsDigitSpaceCheck && oByteEncoding.IsDigit(sCompBuffer1, true) == false)
            {
                return false;
            }

            // '?'を'0'に変換
            string sMinBuffer = sBuffer2.Replace('?', '0');

            // '?'を'9'に変換
            string sMaxBuffer = sBuffer2.Replace('?', '9');

            // asciiString --> long
            long lMin;
            try
            {
                lMin = long.Parse(sMinBuffer);
            }
            catch (OverflowException)
            {
                // long.MaxValueの値よりもっと大きいので、longでは保持できない。-->負数
                lMin = long.MinValue;
            }
            catch
            {
                return false;
            }

            long lMax;
            try
            {
                lMax = long.Parse(sMaxBuffer);
            }
            catch (OverflowException)
            {
                // long.MaxValueの値よりもっと大きいので、longでは保持できない。-->限界値
                lMax = long.MaxValue;
            }
            catch
            {
                return false;
            }

            // asciiString --> long
            long lBuffer1;
            try
            {
                string sBuffer = SpanIncluding(sCompBuffer1, "01234567890");
                if (string.IsNullOrEmpty(sBuffer))
                {
                    lBuffer1 = 0;
                }
                else
                {
                    lBuffer1 = long.Parse(sBuffer);
                }
            }
            catch (OverflowException)
            {
                lBuffer1 = long.MaxValue;
            }
            catch
            {
                return false;
            }

            // 数字範囲保証値 > 比較項目保証値 : nResult = -1 異常終了
            if (lMin > lBuffer1)
            {
                // -1 means the text's value is below the pattern's range, 0 inside it, and 1 above
                // it. Pattern "2?" covers 20 to 29, so "15" gives -1, "25" gives 0 and "31" gives
                // 1.
                nResult = -1;
                return true;
            }

            if ((lMin <= lBuffer1) && (lMax >= lBuffer1))
            {
                // 数字範囲保証値 = 比較項目保証値 : nResult =  0 正常終了
                nResult = 0;
                // Any value from the minimum to the maximum, inclusive, counts as equal to the
                // pattern.
                return true;
            }

            // 数字範囲保証値 < 比較項目保証値 : nResult =  1 正常終了
            nResult = 1;
            // Only values above lMax reach this point, since both lower cases have already
            // returned.
            return true;
        }

        /// <summary>
        /// ページ数選択文字化
        /// </summary>
        public static string GetPageString(int[] nNumbers)
        {
            // Sorts, skips repeats and joins runs of consecutive numbers: {5,1,2,3,3,7} gives "1 -
            // 3, 5, 7". Null or empty input gives "".
            if ((nNumbers == null) || (nNumbers.Length == 0))
            {
                return string.Empty;
            }

            bool bStart = true;
            int u32StartNumber = 0;
            int u32OldNumber = 0;
            StringBuilder oResult = new StringBuilder();

            // OrderBy sorts a copy, so the caller's array keeps its order.
            foreach (int u32Number in nNumbers.OrderBy(nNumber => nNumber))
            {
                if (bStart)
                {
                    bStart = false;
                    u32StartNumber = u32Number;
                }
                else
                {
                    if (u32OldNumber == u32Number)
                    {
                        // 重複は無視する
                        continue;
                    }

                    // A gap ends the current run. A run of one number is written alone, and a
                    // longer run is written as "start - end".
                    if (u32OldNumber + 1 != u32Number)
                    {
                        if (u32StartNumber == u32OldNumber)
                        {
                            if (oResult.Length > 0)
                            {
                                oResult.Append(", ");
                            }

                            oResult.Append(u32StartNumber.ToString());
                        }
                        else
                        {
                            if (oResult.Length > 0)
                            {
                                oResult.Append(", ");
                            }

                            oResult.Append(string.Format("{0} - {1}", u32StartNumber, u32OldNumber));
                        }

                        u32StartNumber = u32Number;
                    }
                }

                u32OldNumber = u32Number;
            }

            // The last run is still open when the loop ends, so it is written here.
            if (!bStart)
            {
                if (u32StartNumber == u32OldNumber)
                {
                    if (oResult.Length > 0)
                    {
                        oResult.Append(", ");
                    }

                    oResult.Append(u32StartNumber.ToString());
                }
                else
                {
                    if (oResult.Length > 0)
                    {
                        oResult.Append(", ");
                    }

                    oResult.Append(string.Format("{0} - {1}", u32StartNumber, u32OldNumber));
                }
            }

            return oResult.ToString();
        }

        /// <summary>
        /// ページ数文字列から数列に
        /// </summary>
        public static int[] ParsePageString(string sPageString)
        {
            // Reverses GetPageString: "1 - 3, 5" gives {1,2,3,5}. int.TryParse accepts the spaces
            // around '-' and ','. Null or "" returns null.
            if (string.IsNullOrEmpty(sPageString))
            {
                return null;
            }

            List<int> oList = new List<int>();

            // 連続数値のカンマ区切り
            foreach (string sKey in sPageString.Split(','))
            {
                // 数値ハイフン
                string[] sSubKeys = sKey.Split('-');

                // An empty item, as in "1,,2", fails TryParse and rejects the whole string with
                // null.
                if (sSubKeys.Length == 1)
                {
                    // 単発
                    if (int.TryParse(sSubKeys[0], out int nNumber) == false)
                    {
                        // 変換エラー
                        return null;
                    }

                    // Any number listed twice, alone or inside a range, rejects the whole string:
                    // "1-3,2" returns null.
                    if (oList.Contains(nNumber))
                    {
                        // 重複エラー
                        return null;
                    }

                    oList.Add(nNumber);
                }
                else
                {
                    // 範囲
                    if (sSubKeys.Length != 2)
                    {
                        // 数が異常
                        return null;
                    }

                    // A negative number cannot be written because '-' splits the item: "-1"
                    // becomes {"","1"}, the empty start fails to parse, and the result is null.
                    if (int.TryParse(sSubKeys[0], out int nStartNumber) == false)
                    {
                        // 変換エラー
                        return null;
                    }

                    if (int.TryParse(sSubKeys[1], out int nEndNumber) == false)
                    {
                        // 変換エラー
                        return null;
                    }

                    // A reversed range such as "5-3" adds nothing and is not treated as an error.
                    if (nStartNumber <= nEndNumber)
                    {
                        for (int nNumber = nStartNumber; nNumber <= nEndNumber; nNumber++)
                        {
                            if (oList.Contains(nNumber))
                            {
                                // 重複エラー
                                return null;
                            }

                            oList.Add(nNumber);
                        }
                    }
                }
            }

            // 並び替えして返却
            return oList.OrderBy(nNumber => nNumber).ToArray();
        }

        /// <summary>
        /// 文字変換 数値--> 指定数値型 指定進数
        /// </summary>
        public static string IntToN(int a, int sp)
        {
            // Bases 2, 8, 10 and 16 use Convert.ToString, which writes negatives as two's
            // complement in every base except 10: -1 gives "FFFFFFFF" in base 16 and "-1" in base
            // 10. Other bases go through ByteToN, which reads the value as unsigned, so -1 in base
            // 3 is the base-3 form of 4294967295.
            switch (sp)
            {
                //C#標準で扱える進数への変換
                case 2:
                case 8:
                case 10:
                case 16:
                    return Convert.ToString(a, sp).ToUpper();
                default:
                    return ByteToN(BitConverter.GetBytes(a), sp);
            }
        }

        public static string LongToN(long a, int sp)
        {
            // The 64-bit version of IntToN. Standard bases use Convert, and other bases go through
            // ByteToN64 on the unsigned 64-bit value.
            switch (sp)
            {
                //C#標準で扱える進数への変換
                case 2:
                case 8:
                case 10:
                case 16:
                    return Convert.ToString(a, sp).ToUpper();
                default:
                    return ByteToN64(BitConverter.GetBytes(a), sp);
            }
        }

        /// <summary>
        /// 進数変換 指定数  --> 数値
        /// </summary>
        public static int NToInt(string s, int sp)
        {
            // Standard bases trim, upper-case and use Convert.ToInt32. In base 16, "FFFFFFFF"
            // gives -1. Other bases go through NToByte, which builds an unsigned 32-bit value that
            // BitConverter then reads as an int.
            switch (sp)
            {
                case 2:
                case 8:
                case 10:
                case 16:
                    return Convert.ToInt32(s.Trim().ToUpper(), sp);
                default:
                    return BitConverter.ToInt32(NToByte(s, sp), 0);
            }
        }

        public static long NToLong(string s, int sp)
        {
            // The 64-bit version of NToInt. Other bases go through NToByte64, so text worth more
            // than ulong.MaxValue throws OverflowException.
            switch (sp)
            {
                case 2:
                case 8:
                case 10:
                case 16:
                    return Convert.ToInt64(s.Trim().ToUpper(), sp);
                default:
                    return BitConverter.ToInt64(NToByte64(s, sp), 0);
            }
        }

        /// <summary>
        /// テキストエディタの文末に改行を追加する。カーソル位置も文字列を足した数進む。
        /// </summary>
        /// <param name="oEditor">テキストエディタ</param>
        public static void AddTextNewLine(TextEdit oEditor)
        {
            // A null, read-only or disabled editor is left untouched.
            if (oEditor == null)
            {
                return;
            }

            if (oEditor.IsReadOnly == true)
            {
                return;
            }

            if (oEditor.IsEnabled == false)
            {
                return;
            }

            // The caret is saved first and restored after the edit, moved past the inserted
            // newline.
            int nPos = oEditor.CaretIndex;
            if (string.IsNullOrEmpty(oEditor.SelectedText))
            {
                // With no selection, the newline is inserted at SelectionStart directly into the
                // inner editor's Text when EditCore is a WPF TextBox or TextBlock. Any other
                // EditCore returns without changes.
                var oTextBoxBase = oEditor.EditCore as System.Windows.Controls.TextBox;
                if (oTextBoxBase is System.Windows.Controls.TextBox)
                {
                    (oEditor.EditCore as System.Windows.Controls.TextBox).Text = (oEditor.EditCore as System.Windows.Controls.TextBox).Text.Insert(oEditor.SelectionStart, System.Environment.NewLine);
                }
                else
                {
                    var oTextBlock = oEditor.EditCore as System.Windows.Controls.TextBlock;
                    if (oTextBlock is System.Windows.Controls.TextBlock)
                    {
                        (oEditor.EditCore as System.Windows.Controls.TextBlock).Text = (oEditor.EditCore as System.Windows.Controls.TextBlock).Text.Insert(oEditor.SelectionStart, System.Environment.NewLine);
                    }
                    else
                    {
                        return;
                    }
                }
            }
            else
            {
                // With a selection, the selected text is replaced by the newline.
                oEditor.SelectedText = System.Environment.NewLine;
            }

            // The caret moves by the length of NewLine, which is 2 on Windows, so a caret at 5
            // ends at 7.
            oEditor.CaretIndex = nPos + System.Environment.NewLine.Length;
        }

        /// <summary>
        /// 指定した文字が含まれていない最初の文字までのstring
        /// </summary>
        /// '012'に対する
        /// 検査文字'012'  --> 一致              
        ///  '12'          --> 全角、半角スペース先頭0除去で不一致
        ///  '　  012'     --> 全角、半角スペース除去で一致
        ///  '   0　 12'   --> 全角スペースまでで一致
        ///  '   abc'      --> 英文字が手前に含まれているので不一致
        ///  ' ?? 12? 　 '  --> 全角、半角スペース除去で一致
        public static string SpanIncluding(string sTarget, string sChars)
        {
            // Returns the longest prefix made only of characters from sChars: ("012a3", digits)
            // gives "012", ("a12", digits) gives "", and a string of allowed characters only is
            // returned whole. Null sTarget throws NullReferenceException.
            for (int i = 0; i < sTarget.Length; ++i)
            {
                if (sChars.IndexOf(sTarget[i]) < 0)
                {
                    if (i == 0)
                    {
                        return string.Empty;
                    }

                    return sTarget.Substring(0, i);
                }
            }

            return sTarget;
        }

        public static Encoding GetEncoding(EnumEncodingType eEncodingType)
        {
            // Encoding.Default is returned for ANSI and for any value not listed. Unicode gives
            // UTF-16 little-endian and UTF_8 gives Encoding.UTF8.
            Encoding oResult = Encoding.Default;

            switch (eEncodingType)
            {
                case EnumEncodingType.Unicode:
                    oResult = Encoding.Unicode;
                    break;

                case EnumEncodingType.UTF_8:
                    oResult = Encoding.UTF8;
                    break;

                case EnumEncodingType.ANSI:
                    break;
            }

            return oResult;
        }

        //文字列の任意部分抽出処理を定義するには、Substring 関数より先に SubString() で文字列座標を取得しておく必要がある。
        /// <summary>
        /// 文字列の座標を返還する
        /// </summary>
        /// <param name="Data">関数の入力値（座標取得する文字列）</param>
        /// <param name="StartIndex">関数の入力値（座標を取得したい先頭位置）</param>
        public static string SubString(string Data, int StartIndex, Encoding ByteEncoding)
        {
            // The length defaults to every byte from StartIndex to the end. "ab" followed by a
            // 2-byte character is 4 bytes, so StartIndex 1 gives Length 3.
            return SubString(Data, StartIndex, ByteEncoding.GetByteCount(Data) - StartIndex, ByteEncoding);
        }

        /// <summary>
        /// 文字列の座標を返還する
        /// </summary>
        /// <param name="Data">関数の入力値（この文字列から語頭から□バイト分を抽出する）</param>
        /// <param name="StartIndex">関数の入力値（文字列中で操作対象とする先頭位置）</param>
        /// <param name="Length">関数の入力値（取得文字数）</param>
        public static string SubString(string Data, int StartIndex, int Length, Encoding ByteEncoding)
        {
            // StartIndex and Length are byte counts under ByteEncoding, but the result holds whole
            // characters only. A character that cannot fit completely is left out rather than
            // split.
            StringBuilder sbTemp = new StringBuilder();
            if (string.IsNullOrEmpty(Data))
            {
                return string.Empty;
            }

            int iCount = 0;
            int iLength = 0;

            foreach (char cByte in Data)
            {
                if (iLength >= Length)
                    break;

                int iByteCount = string.IsNullOrEmpty(cByte.ToString()) ? 0 : ByteEncoding.GetByteCount(cByte.ToString());

                // A character whose last byte comes before StartIndex is skipped, and its bytes
                // still move iCount forward.
                if (iCount + iByteCount - 1 < StartIndex)
                {
                    iCount += iByteCount;
                    //座標読み飛ばし終了
                    continue;
                }

                // One-byte characters are always taken whole once the start is reached.
                if (iByteCount < 2)
                {
                    //1バイト部分の取得
                    sbTemp.Append(cByte);
                    iLength += iByteCount;
                    iCount += iByteCount;
                    continue;
                }

                // A multibyte character that starts before StartIndex and ends after it is left
                // out, and its bytes past StartIndex count against Length. With 2-byte characters,
                // StartIndex 1 and Length 3, the first character is dropped and counts 1, and the
                // second fits and is returned.
                if (iCount < StartIndex)
                {
                    //2バイト部分半分が取得開始座標と重なり半分のみ取得文字座標としてカウント
                    iLength += StartIndex - iCount;
                    iCount = iCount + iByteCount;
                    continue;
                }

                // A multibyte character that would go past Length stops the scan, so the result
                // can be shorter than Length: 2-byte characters with Length 3 yield one character.
                if (iLength + iByteCount > Length)
                {
                    //既定の文字列の長さを取得完了
                    break;
                }

                //マルチバイト部分の取得
                sbTemp.Append(cByte);
                iLength += iByteCount;
                iCount = iCount + iByteCount;
            }

            return sbTemp.ToString();
        }

        /// <summary>
        /// サポートされているSATO器で使用できる制御文字を取得する
        /// </summary>
        private static List<char> GetSuppotedControlCode()
        {
            // A new list is built on each call. MakeSeparatorText quotes any field that contains
            // one of these three characters.
            return new List<char> { LibString.Const.ControlCharacter.CRCode
                                  , LibString.Const.ControlCharacter.LFCode
                                  , LibString.Const.ControlCharacter.TabCode
                                  };
        }

        /// <summary>
        /// マスクに'?'以外の文字が含まれていない判定
        /// </summary>
        /// <param name="sMaskedString"></param>
        /// <returns></returns>
        private static bool IsQuestionCharacterOnly(string sMaskedString)
        {
            // Null or empty is false, so an empty pattern never takes the size-only shortcut in
            // the comparison methods.
            if (string.IsNullOrEmpty(sMaskedString))
            {
                return false;
            }

            foreach (char c in sMaskedString)
            {
                if (c.Equals('?') == false)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// アライメントチェックでマスク文字列の範囲指定文字列で使用され、正規化文字列と差異があった時に正規化文字列に差異をなくす。'?'文字を適用した'?'以外を対象物から持ってくる
        /// </summary>
        /// <param name="sMaskedString"></param>
        /// <param name="sBaseString"></param>
        /// <param name="oByteEncoding"></param>
        /// <returns></returns>
        private static string ConvertQuestionMaskedString(string sMaskedString, string sBaseString, MLEncoding oByteEncoding)
        {
            // Works on encoded bytes. Each '?' byte in the mask is replaced by the base's byte at
            // the same offset when the base is long enough, and kept otherwise. Other bytes are
            // copied from the mask, so "A?C?" with base "xyz" gives "AyC?".
            byte[] result = null;
            byte[] maskString = oByteEncoding.Encoding.GetBytes(sMaskedString);
            byte[] baseString = oByteEncoding.Encoding.GetBytes(sBaseString);
            byte[] maskChar = oByteEncoding.Encoding.GetBytes("?");
            if (maskString == null || baseString == null || maskChar == null)
            {
                return string.Empty;
            }

            // m counts the extra bytes of a multibyte '?', and the finally block skips them so
            // each copy covers one mask unit.
            for (int i = 0; i < maskString.Length; i++)
            {
                bool bCheck = false;
                int m = 0;
                try
                {
                    for (int j = 0; j < maskChar.Length; j++)
                    {
                        if (i >= maskString.Length)
                        {
                            bCheck = false;
                            break;
                        }

                        bCheck = maskString[i] == maskChar[j];

                        if (j > 0) m++;
                    }
                    byte[] tempChar;
                    // A '?' past the end of the base text stays as '?' in the result. In an
                    // ordinal comparison it then sorts by its own code.
                    if (bCheck && (i + m < baseString.Length))
                    {
                        tempChar = new byte[1 + m];
                        Buffer.BlockCopy(baseString, i, tempChar, 0, 1 + m);
                    }
                    else
                    {
                        tempChar = new byte[1 + m];
                        Buffer.BlockCopy(maskString, i, tempChar, 0, 1 + m);
                    }

                    if (result == null)
                    {
                        result = tempChar;
                    }
                    else
                    {
                        // Concat followed by ToArray builds a new array each time, so the result
                        // grows one unit per pass.
                        result = result.Concat(tempChar).ToArray();
                    }
                }
                finally
                {
                    i += m;
                }
            }

            if (result != null)
            {
                return oByteEncoding.Encoding.GetString(result);
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// int型を指定した進数に変換した文字列に変換する
        /// IntToNの関数で使用
        /// </summary>
        private static string ByteToN(byte[] b, int sp)
        {
            // Reads the four bytes back as an unsigned value and divides repeatedly, putting each
            // digit in front. For 10 in base 3, 10 % 3 = 1, then 3 % 3 = 0, then 1 < 3, which
            // gives "101". Zero gives "0".
            long d = BitConverter.ToUInt32(b, 0);
            char[] cs = getChar(sp);
            string RVar = string.Empty;
            long a = 0;
            while (true)
            {
                if (d < sp)
                {
                    RVar = cs[d] + RVar;
                    break;
                }
                else
                {
                    a = d % sp;
                    d = d / sp;
                    RVar = cs[a] + RVar;
                }
            }
            return RVar;
        }

        private static string ByteToN64(byte[] b, int sp)
        {
            // The same digit loop as ByteToN on an unsigned 64-bit value, so negative longs come
            // out as large unsigned numbers.
            ulong d = BitConverter.ToUInt64(b, 0);
            char[] cs = getChar(sp);
            string RVar = string.Empty;
            ulong a = 0;
            while (true)
            {
                if (d < (uint)sp)
                {
                    RVar = cs[d] + RVar;
                    break;
                }
                else
                {
                    a = d % (uint)sp;
                    d = d / (uint)sp;
                    RVar = cs[a] + RVar;
                }
            }
            return RVar;
        }

        /// <summary>
        /// 指定した進数の文字列を4バイトに変換する
        /// </summary>
        private static byte[] NToByte(string s, int sp)
        {
            // Trims and upper-cases the text so lowercase digits work, then adds digit ×
            // base^position from the right: "101" in base 3 is 1 + 0·3 + 1·9 = 10. A character
            // outside the base's digits, such as '3' in base 3, throws IndexOutOfRangeException.
            s = s.Trim();
            s = s.ToUpper();
            char[] cs = getChar(sp); //10進表示で指定9なら0-9,Hexなら0-9,A-F

            long result = 0;
            int len = s.Length;
            int a = 0;
            for (int i = len - 1; i >= 0; --i)
            {
                a = len - i - 1;//１桁進む毎に進数をPOW()でかける
                char temp = s[i];
                int index = Array.IndexOf(cs, temp);
                if (index < 0)
                {
                    throw new IndexOutOfRangeException();
                }

                // Math.Pow works in double, and the result is cast to long before multiplying by
                // the digit index.
                result += (index) * (long)Math.Pow(sp, a);
            }

            ///0xffffffff以上はオーバーフリー
            if ((result & unchecked((long)0xffffffff00000000)) != 0)
            {
                // A value that does not fit in 32 unsigned bits throws OverflowException, so
                // NToInt never silently drops high digits.
                throw new OverflowException();
            }

            // The low 32 bits are returned as little-endian bytes for BitConverter.ToInt32 in
            // NToInt. For example, "FFFFFFFF" in any base that gives that value turns into -1.
            return BitConverter.GetBytes((uint)((result & 0xffffffff)));
        }

        private static byte[] NToByte64(string s, int sp)
        {
            s = s.Trim();
            s = s.ToUpper();
            char[] cs = getChar(sp);

            // BigInteger holds the sum so intermediate values cannot overflow. Only the final
            // value is checked against ulong.MaxValue.
            BigInteger result = 0;
            int len = s.Length;
            int a = 0;
            for (int i = len - 1; i >= 0; --i)
            {
                a = len - i - 1;
                char temp = s[i];
                int index = Array.IndexOf(cs, temp);
                if (index < 0)
                {
                    throw new IndexOutOfRangeException();
                }

                result += ((uint)index) * BigInteger.Pow(sp, a);
            }

            // A total above ulong.MaxValue throws OverflowException rather than wrapping.
            if (result > ulong.MaxValue)
            {
                throw new OverflowException();
            }

            return BitConverter.GetBytes((ulong)(result & (new BigInteger(ulong.MaxValue))));
        }

        /// <summary>
        /// 指定した進数の文字を配列で返す
        /// IntToNの関数で使用。
        /// </summary>
        private static char[] getChar(int count)
        {
            // Builds the digit table for a base: '0' to '9' first, then letters from 'A'.
            // getChar(12) gives 0 to 9, A and B, and getChar(2) gives only '0' and '1'.
            char[] cs = new char[count];

            for (int i = 0; i < 10 && i < count; ++i)
            {
                cs[i] = (char)('0' + (ushort)i);
            }

            // Letters are added only for bases above 10. The index of each character in the table
            // is its digit value, which NToByte uses for lookups.
            if (count > 10)
            {
                for (int i = 0; i < count - 10; ++i)
                {
                    cs[i + 10] = (char)('A' + (ushort)i);
                }
            }

            return cs;
        }
    }
}
