/*
 * Wraps a code-page Encoding to measure, cut and pad strings by encoded byte count, in the manner
 * of LENB, LEFTB, MIDB and RIGHTB, and to classify strings. A string counts as half-width when its
 * byte count equals its character count, and as wide when the byte count is exactly double. Each
 * character-class check first requires the half-width test and then inspects every character. The
 * substring functions pass byte offsets and lengths to LibString.SubString with this encoding;
 * MidB and RightB first clamp them to the string's byte length. A half-width to full-width table
 * for digits, Latin letters and space is built once in the constructor and used by
 * ConvertWideString.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// 文字列のサイズを取得する文字コード体系用のクラス（AkPlnCnvLダサイズ集計部移植）
    /// </summary>
    public class MLEncoding
    {
        /// <summary>
        /// エンコーディング
        /// </summary>
        private Encoding m_oEncoding;

        /// <summary>
        /// ワイド文字変換項目
        /// </summary>
        private SortedList<char, char> m_oWideConversionItems;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sCodePageName">コードページ名</param>
        public MLEncoding(string sCodePageName)
        {
            // An unrecognised code page name makes GetEncoding throw, so construction fails
            // instead of producing an instance with no encoding.
            m_oEncoding = Encoding.GetEncoding(sCodePageName);

            // The conversion table is filled here, before any call to ConvertWideString can use
            // it.
            CreateWideConversionItems();
        }

        /// <summary>
        /// エンコーディング
        /// </summary>
        public Encoding Encoding
        {
            get { return m_oEncoding; }
        }

        /// <summary>
        /// LENB関数（指定文字列のバイト数を返す）
        /// </summary>
        /// <param name="sTarget">対象文字列</param>
        /// <returns>文字バイト数</returns>
        public int LenB(string sTarget)
        {
            // A null string counts as zero bytes.
            if (sTarget == null)
            {
                return 0;
            }
            // The result depends on the code page. If 'あ' encodes to two bytes, "Aあ" gives 3.
            return m_oEncoding.GetByteCount(sTarget);
        }

        /// <summary>
        /// ハーフ文字列判定
        /// </summary>
        /// <param name="sText">対象文字列</param>
        /// <returns>ハーフ文字列の場合にTRUE</returns>
        public bool IsHalf(string sText)
        {
            // Null and empty strings are neither half-width nor wide.
            if (string.IsNullOrEmpty(sText))
            {
                return false;
            }

            // "AB1" has 3 bytes and 3 characters, so it is half-width. "Aあ" has 3 bytes but 2
            // characters, so it is not.
            return LenB(sText).Equals(sText.Length);
        }

        /// <summary>
        /// ワイド文字列判定
        /// </summary>
        /// <param name="sText">対象文字列</param>
        /// <returns>ワイド文字列の場合にTRUE</returns>
        public bool IsWide(string sText)
        {
            if (string.IsNullOrEmpty(sText))
            {
                return false;
            }

            // In a double-byte code page, "あい" has 4 bytes for 2 characters and is wide. "Aあ" has
            // 3, not 4, and is not.
            return LenB(sText).Equals(sText.Length * 2);
        }

        /// <summary>
        /// 数値文字列判定
        /// </summary>
        /// <param name="sText">対象文字列</param>
        /// <param name="bAllowHalfSpace">半角スペースを許可する場合にはTRUE</param>
        /// <returns>数値文字列の場合にTRUE</returns>
        public bool IsDigit(string sText, bool bAllowHalfSpace = false)
        {
            // Any multibyte character fails here, before the character loop. This excludes
            // full-width digits such as '１', which char.IsDigit would accept, in code pages that
            // encode them in two bytes. An empty string passes and returns true.
            if (LenB(sText) != sText.Length)
            {
                return false;
            }

            for (int iIndex = 0; iIndex < sText.Length; iIndex++)
            {
                char cChar = sText[iIndex];
                // A space is accepted only when bAllowHalfSpace is set.
                if (!char.IsDigit(cChar) && !(cChar == ' ' && bAllowHalfSpace))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// アルファベット文字列判定
        /// </summary>
        /// <param name="sText">対象文字列</param>
        /// <returns>アルファベット文字列の場合にTRUE</returns>
        public bool IsAlpha(string sText)
        {
            // After this check, the byte count equals the character count, so it also serves as
            // the loop bound. An empty string returns true.
            int iLength = LenB(sText);
            if (iLength != sText.Length)
            {
                return false;
            }

            for (int i = 0; i < iLength; i++)
            {
                // Only single-byte characters reach this point. Any other single-byte symbol, for
                // example '-', fails because it is neither upper nor lower case.
                if (!char.IsUpper(sText, i) && !char.IsLower(sText, i))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// アルファベットもしくは半角スペース文字列判定
        /// </summary>
        /// <param name="sText">対象文字列</param>
        /// <returns>アルファベット文字列の場合にTRUE</returns>
        public bool IsAlphaOrWhiteSpace(string sText)
        {
            int iLength = LenB(sText);
            if (iLength != sText.Length)
            {
                return false;
            }

            for (int i = 0; i < iLength; i++)
            {
                // Only U+0020 is allowed as a space; tabs and other whitespace fail.
                if (sText.Substring(i, 1) != " " && !char.IsUpper(sText, i) && !char.IsLower(sText, i))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// アルファベットまたは数値文字列判定
        /// </summary>
        /// <param name="sText">対象文字列</param>
        /// <returns>アルファベットまたは数値文字列の場合はTRUE</returns>
        public bool IsNumericAlpha(string sText)
        {
            int iLength = LenB(sText);
            if (iLength != sText.Length)
            {
                return false;
            }

            for (int i = 0; i < iLength; i++)
            {
                // Letters and decimal digits pass; a single-byte '_' or '.' fails.
                if (!char.IsUpper(sText, i) && !char.IsLower(sText, i) && !char.IsDigit(sText, i))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// アルファベット、数値、半角スペースの判定
        /// </summary>
        /// <param name="sText">対象文字列</param>
        /// <returns>アルファベット、数値、半角スペースの文字列の場合はTRUE</returns>
        public bool IsNumericAlphaOrWhiteSpace(string sText)
        {
            int iLength = LenB(sText);
            if (iLength != sText.Length)
            {
                return false;
            }

            for (int i = 0; i < iLength; i++)
            {
                // Same as IsNumericAlpha, with U+0020 also allowed.
                if (sText.Substring(i, 1) != " " && !char.IsUpper(sText, i) && !char.IsLower(sText, i) && !char.IsDigit(sText, i))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 半角スペースを含まない半角文字列判定
        /// </summary>
        /// <param name="sText">対象文字列</param>
        /// <returns>半角スペースを含まない半角文字列の場合はTRUE</returns>
        public bool IsSequenceChar(string sText)
        {
            int iLength = LenB(sText);
            if (iLength != sText.Length)
            {
                return false;
            }

            for (int i = 0; i < iLength; i++)
            {
                // Only U+0020 is rejected. Other single-byte characters, including punctuation and
                // tabs, are allowed, so "AB-1" passes and "A B" fails.
                if (sText.Substring(i, 1) == " ")
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// LEFTB関数
        /// </summary>
        /// <param name="sTarget">対象文字列</param>
        /// <param name="iByteSize">バイトサイズ</param>
        /// <returns>指定したバイト数で構成される先頭部分文字列</returns>
        public string LeftB(string sTarget, int iByteSize)
        {
            // Uses byte offset 0, so the result is the leading part of the string cut to iByteSize
            // bytes.
            return LibString.SubString(sTarget, 0, iByteSize, m_oEncoding);
        }

        /// <summary>
        /// PADRIGHTB関数（指定バイト数まで右側に半角スペースを付加する）
        /// </summary>
        /// <param name="sTarget">対象文字列</param>
        /// <param name="iByteSize">指定バイトサイズ</param>
        /// <returns>右側に半角スペースを付加した文字列</returns>
        public string PadRightB(string sTarget, int iByteSize)
        {
            // Takes the leading bytes first, so longer input is cut and shorter input is padded.
            // For example, "ABC" with a size of 5 becomes "ABC" plus two spaces.
            string sExtractedStr = this.LeftB(sTarget, iByteSize);
            if (m_oEncoding.GetByteCount(sExtractedStr) >= iByteSize)
            {
                return sExtractedStr;
            }

            // Appends one space for each missing byte. If LeftB returns fewer bytes than
            // requested, the shortfall is filled with spaces too.
            return sExtractedStr.PadRight(sExtractedStr.Length + (iByteSize - m_oEncoding.GetByteCount(sExtractedStr)));
        }

        /// <summary>
        /// MIDB関数
        /// </summary>
        /// <param name="sTarget">対象文字列</param>
        /// <param name="iStart">部分文字列の開始位置</param>
        /// <returns>指定位置以降の部分文字列</returns>
        public string MidB(string sTarget, int iStart)
        {
            // iStart is 1-based like MIDB: values below 1 are treated as 1 and then converted to a
            // 0-based byte offset.
            if (iStart < 1)
            {
                iStart = 1;
            }

            return LibString.SubString(sTarget, iStart - 1, m_oEncoding);
        }

        /// <summary>
        /// MIDB関数
        /// </summary>
        /// <param name="sTarget">対象文字列</param>
        /// <param name="iStart">部分文字列の開始位置</param>
        /// <param name="iByteSize">バイトサイズ</param>
        /// <returns>指定バイト数で構成される指定位置以降の部分文字列</returns>
        public string MidB(string sTarget, int iStart, int iByteSize)
        {
            if (iStart < 1)
            {
                iStart = 1;
            }

            // Null or empty input has 0 bytes, so the requested size is clamped to the remaining
            // bytes.
            int iByte = string.IsNullOrEmpty(sTarget) ? 0 : m_oEncoding.GetByteCount(sTarget);
            // For "ABCDE" (5 bytes), start 4 and size 10: 5 - 4 + 1 = 2 bytes remain, so the call
            // takes bytes 3 and 4 and returns "DE".
            if (iByte - iStart + 1 < iByteSize)
            {
                iByteSize = iByte - iStart + 1;
            }
            else if (iByteSize < 0)
            {
                // A negative size with room remaining is clamped to 0, which asks for an empty
                // span.
                iByteSize = 0;
            }

            return LibString.SubString(sTarget, iStart - 1, iByteSize, m_oEncoding);
        }

        /// <summary>
        /// RIGHTB関数
        /// </summary>
        /// <param name="sTarget">対象文字列</param>
        /// <param name="iByteSize">バイトサイズ</param>
        /// <returns>指定したバイト数で構成される文字列の右端部分の部分文字列</returns>
        public string RightB(string sTarget, int iByteSize)
        {
            int iStart = 0;
            int iByte = string.IsNullOrEmpty(sTarget) ? 0 : m_oEncoding.GetByteCount(sTarget);

            // A negative size returns an empty string straight away.
            if (iByteSize < 0)
            {
                return "";
            }
            else if (iByte - iByteSize > iStart)
            {
                iStart = iByte - iByteSize;
            }

            // When the size exceeds the string, the start stays 0 and the size shrinks to the full
            // length. For "ABCDE" with a size of 10, the whole string is returned.
            if (iByte - iStart < iByteSize)
            {
                iByteSize = iByte - iStart;
            }

            return LibString.SubString(sTarget, iStart, iByteSize, m_oEncoding);
        }

        /// <summary>
        /// 文字列比較
        /// </summary>
        /// <param name="sBuffer1">対象文字列1</param>
        /// <param name="sBuffer2">対象文字列2</param>
        /// <returns>-1 ( sBuffer1 &lt; sBuffer2 ) , 0 ( sBuffer1 == sBuffer2 ) , +1 ( sBuffer1 &gt; sBuffer2 )</returns>
        public int CompareShiftJis(string sBuffer1, string sBuffer2)
        {
            // Compares the encoded bytes as unsigned values. The sign of the result orders the
            // strings, and its size is a 1-based byte position. "ABC" against "ABD" returns -3;
            // "ABC" against "AB" returns 3; "AB" against "ABC" returns -3; equal strings return 0.
            byte[] bBuf1 = m_oEncoding.GetBytes(sBuffer1);
            byte[] bBuf2 = m_oEncoding.GetBytes(sBuffer2);
            for (int i = 0; i < bBuf1.Length; i++)
            {
                if (i >= bBuf2.Length)
                {
                    return (i + 1);
                }
                else if (bBuf1[i] != bBuf2[i])
                {
                    return ((bBuf1[i] > bBuf2[i]) ? ((i + 1)) : ((i + 1) * -1));
                }
            }
            if (bBuf1.Length != bBuf2.Length)
            {
                return ((bBuf1.Length + 1) * -1);
            }

            return 0;
        }

        /// <summary>
        /// AkPlnCnvLD.AkReplaceBufferWideのC#のスペック用
        /// </summary>
        /// <param name="sValue">文字列</param>
        /// <returns>半角を全角に変換した文字列</returns>
        public string ConvertWideString(string sValue)
        {
            // Null and empty input are returned unchanged.
            if (string.IsNullOrEmpty(sValue))
            {
                return sValue;
            }

            StringBuilder cStringBuilder = new StringBuilder();
            // Works one UTF-16 character at a time. Characters missing from the table, such as
            // punctuation or characters that are already full-width, are copied unchanged. "a1 b"
            // becomes "ａ１", an ideographic space, then "ｂ".
            foreach (char cChar in sValue)
            {
                char cWideChar;
                if (m_oWideConversionItems.TryGetValue(cChar, out cWideChar))
                {
                    cStringBuilder.Append(cWideChar);
                }
                else
                {
                    cStringBuilder.Append(cChar);
                }
            }

            return cStringBuilder.ToString();
        }

        /// <summary>
        /// ワイド文字列変換項目作成
        /// </summary>
        private void CreateWideConversionItems()
        {
            // SortedList.Add throws on a duplicate key, so each half-width character has exactly
            // one entry.
            m_oWideConversionItems = new SortedList<char, char>();

            // 数値変換
            m_oWideConversionItems.Add('0', '０');
            m_oWideConversionItems.Add('1', '１');
            m_oWideConversionItems.Add('2', '２');
            m_oWideConversionItems.Add('3', '３');
            m_oWideConversionItems.Add('4', '４');
            m_oWideConversionItems.Add('5', '５');
            m_oWideConversionItems.Add('6', '６');
            m_oWideConversionItems.Add('7', '７');
            m_oWideConversionItems.Add('8', '８');
            m_oWideConversionItems.Add('9', '９');

            // アルファベット変換（小文字）
            char cHalf = 'a';
            // Each lowercase pair also adds its uppercase pair through char.ToUpper, so 'A' maps
            // to 'Ａ'.
            char cWide = 'ａ';
            m_oWideConversionItems.Add(cHalf, cWide);
            m_oWideConversionItems.Add(char.ToUpper(cHalf), char.ToUpper(cWide));
            cHalf = 'b';
            cWide = 'ｂ';
            m_oWideConversionItems.Add(cHalf, cWide);
            m_oWideConversionItems.Add(char.ToUpper(cHalf), char.ToUpper(cWide));
            cHalf = 'c';
            cWide = 'ｃ';
            m_oWideConversionItems.Add(cHalf, cWide);
            m_oWideConversionItems.Add(char.ToUpper(cHalf), char.ToUpper(cWide));
            cHalf = 'd';
            cWide = 'ｄ';
            m_oWideConversionItems.Add(cHalf, cWide);
            m_oWideConversionItems.Add(char.ToUpper(cHalf), char.ToUpper(cWide));
            cHalf = 'e';
            cWide = 'ｅ';
            m_oWideConversionItems.Add(cHalf, cWide);
            m_oWideConversionItems.Add(char.ToUpper(cHalf), char.ToUpper(cWide));
            cHalf = 'f';
            cWide = 'ｆ';
            m_oWideConversionItems.Add(cHalf, cWide);
            m_oWideConversionItems.Add(char.ToUpper(cHalf), char.ToUpper(cWide));
            cHalf = 'g';
            cWide = 'ｇ';
            m_oWideConversionItems.Add(cHalf, cWide);
            m_oWideConversionItems.Add(char.ToUpper(cHalf), char.ToUpper(cWide));
            cHalf = 'h';
            cWide = 'ｈ';
            m_oWideConversionItems.Add(cHalf, cWide);
            m_oWideConversionItems.Add(char.ToUpper(cHalf), char.ToUpper(cWide));
            cHalf = 'i';
            cWide = 'ｉ';
            m_oWideConversionItems.Add(cHalf, cWide);
            m_oWideConversionItems.Add(char.ToUpper(cHalf), char.ToUpper(cWide));
            cHalf = 'j';
            cWide = 'ｊ';
            m_oWideConversionItems.Add(cHalf, cWide);
            m_oWideConversionItems.Add(char.ToUpper(cHalf), char.ToUpper(cWide));
            cHalf = 'k';
            cWide = 'ｋ';
            m_oWideConversionItems.Add(cHalf, cWide);
            m_oWideConversionItems.Add(char.ToUpper(cHalf), char.ToUpper(cWide));
            cHalf = 'l';
            cWide = 'ｌ';
            m_oWideConversionItems.Add(cHalf, cWide);
            m_oWideConversionItems.Add(char.ToUpper(cHalf), char.ToUpper(cWide));
            cHalf = 'm';
            cWide = 'ｍ';
            m_oWideConversionItems.Add(cHalf, cWide);
            m_oWideConversionItems.Add(char.ToUpper(cHalf), char.ToUpper(cWide));
            cHalf = 'n';
            cWide = 'ｎ';
            m_oWideConversionItems.Add(cHalf, cWide);
            m_oWideConversionItems.Add(char.ToUpper(cHalf), char.ToUpper(cWide));
            cHalf = 'o';
            cWide = 'ｏ';
            m_oWideConversionItems.Add(cHalf, cWide);
            m_oWideConversionItems.Add(char.ToUpper(cHalf), char.ToUpper(cWide));
            cHalf = 'p';
            cWide = 'ｐ';
            m_oWideConversionItems.Add(cHalf, cWide);
            m_oWideConversionItems.Add(char.ToUpper(cHalf), char.ToUpper(cWide));
            cHalf = 'q';
            cWide = 'ｑ';
            m_oWideConversionItems.Add(cHalf, cWide);
            m_oWideConversionItems.Add(char.ToUpper(cHalf), char.ToUpper(cWide));
            cHalf = 'r';
            cWide = 'ｒ';
            m_oWideConversionItems.Add(cHalf, cWide);
            m_oWideConversionItems.Add(char.ToUpper(cHalf), char.ToUpper(cWide));
            cHalf = 's';
            cWide = 'ｓ';
            m_oWideConversionItems.Add(cHalf, cWide);
            m_oWideConversionItems.Add(char.ToUpper(cHalf), char.ToUpper(cWide));
            cHalf = 't';
            cWide = 'ｔ';
            m_oWideConversionItems.Add(cHalf, cWide);
            m_oWideConversionItems.Add(char.ToUpper(cHalf), char.ToUpper(cWide));
            cHalf = 'u';
            cWide = 'ｕ';
            m_oWideConversionItems.Add(cHalf, cWide);
            m_oWideConversionItems.Add(char.ToUpper(cHalf), char.ToUpper(cWide));
            cHalf = 'v';
            cWide = 'ｖ';
            m_oWideConversionItems.Add(cHalf, cWide);
            m_oWideConversionItems.Add(char.ToUpper(cHalf), char.ToUpper(cWide));
            cHalf = 'w';
            cWide = 'ｗ';
            m_oWideConversionItems.Add(cHalf, cWide);
            m_oWideConversionItems.Add(char.ToUpper(cHalf), char.ToUpper(cWide));
            cHalf = 'x';
            cWide = 'ｘ';
            m_oWideConversionItems.Add(cHalf, cWide);
            m_oWideConversionItems.Add(char.ToUpper(cHalf), char.ToUpper(cWide));
            cHalf = 'y';
            cWide = 'ｙ';
            m_oWideConversionItems.Add(cHalf, cWide);
            m_oWideConversionItems.Add(char.ToUpper(cHalf), char.ToUpper(cWide));
            cHalf = 'z';
            cWide = 'ｚ';
            m_oWideConversionItems.Add(cHalf, cWide);
            m_oWideConversionItems.Add(char.ToUpper(cHalf), char.ToUpper(cWide));

            // 半角スペースの変換
            m_oWideConversionItems.Add(' ', '\u3000');
        }
    }
}
