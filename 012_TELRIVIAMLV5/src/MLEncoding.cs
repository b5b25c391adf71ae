/*
 * Byte-oriented string helpers bound to one code page. The constructor resolves the Encoding by
 * name and fills a half-width to full-width character map, and every later call measures or cuts
 * text in that encoding. IsHalf and IsWide compare the total byte count with the character count.
 * The digit and letter tests first require a byte count equal to the length and then test each
 * character. LeftB, MidB, RightB and PadRightB turn byte positions and sizes into calls to
 * LibString.SubString with the same encoding. CompareShiftJis orders two strings by their encoded
 * bytes, and ConvertWideString applies the map.
 */
using System;
using System.Text;
using System.Collections.Generic;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.CheckTable.Data;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// テンプレート処理用文字コードクラス
    /// </summary>
    public class MLEncoding
    {
        #region private変数
        /// <summary> 文字コード </summary>
        private Encoding m_oEncoding;
        /// <summary> ワードの変換情報 </summary>
        private SortedList<char, char> m_oWideConversionItems;
        #endregion

        #region コンストラクタ・デストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sCodePageName">文字コードページ</param>
        public MLEncoding(string sCodePageName)
        {
            // GetEncoding throws for a name the platform does not know, so an invalid
            // sCodePageName fails construction. The map must be built here because
            // ConvertWideString reads it without checking.
            m_oEncoding = System.Text.Encoding.GetEncoding(sCodePageName);
            CreateWideConversionItems();
        }
        #endregion
        /// <summary>
        /// 文字コードプロパティ
        /// </summary>
        public Encoding Encoding
        {
            // This is the same Encoding instance the helpers use, so callers get byte counts
            // consistent with LenB.
            get { return m_oEncoding; }
        }

        #region LenB関数
        /// <summary>
        /// 指定した文字列のバイト数を返します。
        /// </summary>
        /// <param name="sTarget">調査文字列</param>
        /// <returns>バイト数</returns>
        public int LenB(string sTarget)
        {
            // Null counts as 0 bytes. Otherwise the count covers the whole string in this code
            // page, for example 3 for "あA" in Shift_JIS.
            if (sTarget == null)
                return 0;
            return m_oEncoding.GetByteCount(sTarget);
        }
        #endregion

        #region IsHalf関数
        /// <summary>
        /// 指定した文字列が周りの文字列から考えて半角文字であるかを調べます。
        /// </summary>
        /// <param name="sText">調査文字列</param>
        /// <returns>調査結果</returns>
        public bool IsHalf(string sText)
        {
            //空文字列の場合
            if (string.IsNullOrEmpty(sText))
                return false;
            //半角に変換した時と同じバイト数であれば半角
            return LenB(sText).Equals(sText.Length);
        }
        #endregion

        #region IsWide関数
        /// <summary>
        /// 指定した文字列が全角文字であるかを調べます。
        /// </summary>
        /// <param name="sText">調査文字列</param>
        /// <returns>調査結果</returns>
        public bool IsWide(string sText)
        {
            //空文字列の場合
            if (string.IsNullOrEmpty(sText))
                return false;
            //全角に変換した時と文字数が同じであれば全角
            return LenB(sText).Equals(sText.Length * 2);
        }
        #endregion

        #region IsDigit関数
        /// <summary>
        /// 指定した文字列が半角の数字で構成されているかを調べます。
        /// </summary>
        /// <param name="sText">調査文字列</param>
        /// <param name="bAllowHalfSpace">半角スペースを許可するか</param>
        /// <returns>調査結果</returns>
        public bool IsDigit(string sText, bool bAllowHalfSpace = false)
        {
            //バイト数とキャスト前のバイト数が異なる場合，入力エラー
            if (LenB(sText) != sText.Length)
                return false;

            //半角の数字以外の
            // 文字が存在する場合，入力エラー
            for (int nIndex = 0; nIndex < sText.Length; nIndex++)
            {
                // Char.IsDigit alone would accept full-width and other Unicode decimal digits; the
                // byte check above rejects them in any code page where they take more than one
                // byte. A space passes only when bAllowHalfSpace is set, so "12 3" depends on that
                // flag. An empty string passes.
                char c = sText[nIndex];
                if (!Char.IsDigit(c) && !(c == ' ' && bAllowHalfSpace))
                    return false;
            }
            return true;
        }
        #endregion

        #region IsAlpha関数
        /// <summary>
        /// 指定した文字列が半角の大文字，小文字から構成されているか
        /// </summary>
        /// <param name="sText">調査文字列</param>
        /// <returns>調査結果</returns>
        public bool IsAlpha(string sText)
        {
            // Requires single-byte text, then an upper- or lower-case letter at every position.
            // Digits, spaces and symbols fail, and an empty string passes. Once past the check,
            // lenb equals Length, so it serves as the loop bound.
            int lenb = LenB(sText);
            //バイト数とキャスト前のバイト数が異なる場合，入力エラー
            if (lenb != sText.Length) return false;

            //半角の大文字，小文字，数字以外の
            // 文字が存在する場合，入力エラー
            for (int cnt = 0; cnt < lenb; cnt++)
            {
                if (!Char.IsUpper(sText, cnt) && !Char.IsLower(sText, cnt))
                    return false;
            }
            return true;
        }
        #endregion

        #region IsAlphaOrWhiteSpace関数
        /// <summary>
        /// 指定した文字列が半角の大文字，小文字，半角スペースから構成されているか
        /// </summary>
        /// <param name="sText">調査文字列</param>
        /// <returns>調査結果</returns>
        public bool IsAlphaOrWhiteSpace(string sText)
        {
            // Like IsAlpha, but a half-width space is also accepted, so "AB c" passes and "AB1"
            // fails.
            int lenb = LenB(sText);
            //バイト数とキャスト前のバイト数が異なる場合，入力エラー
            if (lenb != sText.Length) return false;

            //半角の大文字，小文字，数字以外の
            // 文字が存在する場合，入力エラー
            for (int cnt = 0; cnt < lenb; cnt++)
            {
                if (sText.Substring(cnt, 1) != " "
                    && !Char.IsUpper(sText, cnt) && !Char.IsLower(sText, cnt))
                    return false;
            }
            return true;
        }
        #endregion

        #region IsNumericAlpha関数(IsAlnum関数)
        /// <summary>
        /// 指定した文字列が半角の大文字，小文字，数字で構成されているか
        /// </summary>
        /// <param name="sText">調査文字列</param>
        /// <returns>調査結果</returns>
        public bool IsNumericAlpha(string sText)
        {
            // Letters and digits in single-byte text pass; spaces and symbols fail, and an empty
            // string passes.
            int lenb = LenB(sText);
            //バイト数とキャスト前のバイト数が異なる場合，入力エラー
            if (lenb != sText.Length) return false;

            //半角の大文字，小文字，数字以外の
            // 文字が存在する場合，入力エラー
            for (int cnt = 0; cnt < lenb; cnt++)
            {
                if (!Char.IsUpper(sText, cnt) && !Char.IsLower(sText, cnt) && !Char.IsDigit(sText, cnt))
                    return false;
            }
            return true;
        }
        #endregion

        #region IsNumericAlphaOrWhiteSpace関数
        /// <summary>
        /// 指定した文字列が半角の大文字，小文字，数字で構成されているか
        /// </summary>
        /// <param name="sText">調査文字列</param>
        /// <returns>調査結果</returns>
        public bool IsNumericAlphaOrWhiteSpace(string sText)
        {
            // Adds the half-width space to IsNumericAlpha's letters and digits, so "AB 12" passes
            // and "AB-12" fails.
            int lenb = LenB(sText);
            //バイト数とキャスト前のバイト数が異なる場合，入力エラー
            if (lenb != sText.Length) return false;

            //半角の大文字，小文字，数字以外の
            // 文字が存在する場合，入力エラー
            for (int cnt = 0; cnt < lenb; cnt++)
            {
                if (sText.Substring(cnt, 1) != " "
                    && !Char.IsUpper(sText, cnt) && !Char.IsLower(sText, cnt) && !Char.IsDigit(sText, cnt))
                    return false;
            }
            return true;
        }
        #endregion

        #region IsSequenceChar関数
        /// <summary>
        /// 指定した文字列が半角文字の配列から構成されているか
        /// </summary>
        /// <param name="sText">調査文字列</param>
        /// <returns>調査結果(true=配列)</returns>
        public bool IsSequenceChar(string sText)
        {
            // True for single-byte text that contains no half-width space. Any other single-byte
            // character, symbols included, is accepted, and an empty string passes.
            int lenb = LenB(sText);
            //バイト数とキャスト前のバイト数が異なる場合、順列ではない
            if (lenb != sText.Length) return false;

            //半角スペースだけNG
            for (int cnt = 0; cnt < lenb; cnt++)
            {
                if (sText.Substring(cnt, 1) == " ")
                    return false;
            }
            return true;
        }
        #endregion

        #region LeftB関数
        /// <summary>
        /// 文字列から、指定したバイト数の文字列を返します。
        /// </summary>
        /// <param name="sTarget">調査文字列</param>
        /// <param name="iByteSize">バイト数</param>
        /// <returns>抜き出した文字列</returns>
        public string LeftB(string sTarget, int iByteSize)
        {
            // The cut itself, including what happens when iByteSize ends inside a multi-byte
            // character, is done by LibString.SubString with this instance's encoding.
            return LibString.SubString(sTarget, 0, iByteSize, m_oEncoding);
        }
        #endregion

        #region PadRightB関数
        /// <summary>
        /// 指定したバイト数になるように末尾にスペースを埋め込みます。
        /// </summary>
        /// <param name="sTarget">元になる文字列(文字列が少ないとき調査対象文字列の後にスペースを追加)</param>
        /// <param name="iByteSize">バイトサイズ(文字数ではない)</param>
        /// <returns>バイトサイズになるように末尾に空白を埋め込んだ文字列</returns>
        public string PadRightB(string sTarget, int iByteSize)
        {
            // Truncates with LeftB first. A result already at or above iByteSize bytes is returned
            // as is; otherwise half-width spaces make up the byte shortfall. In an
            // ASCII-compatible code page each space is one byte, so a 2-byte result padded to 5
            // gets three spaces.
            string sResult = LeftB(sTarget, iByteSize);
            if (m_oEncoding.GetByteCount(sResult) >= iByteSize)
                return sResult;

            //指定のサイズにするのに足りていないバイト数
            return sResult.PadRight(sResult.Length + (iByteSize - m_oEncoding.GetByteCount(sResult)));
        }
        #endregion

        #region MidB関数
        /// <summary>
        /// 指定した位置から最後までの文字列を返します。
        /// </summary>
        /// <param name="sTarget">調査文字列</param>
        /// <param name="iStart">開始位置(サロゲートペアや改行を考慮してないバイト単位)</param>
        /// <returns>指定文字列(Null=調査文字列なしか、指定した位置から調査文字列の終りまで) </returns>
        public string MidB(string sTarget, int iStart)
        {
            //開始位置が0以下の場合は開始位置は1オリジン
            if (iStart < 1)
                iStart = 1;

            // iStart is a 1-origin byte position, with values below 1 treated as 1.
            // LibString.SubString receives the 0-origin offset iStart - 1 and reads to the end.
            return LibString.SubString(sTarget, iStart - 1, m_oEncoding);
        }

        /// <summary>
        /// 指定した位置から指定した文字バイト数の文字列を返します。
        /// </summary>
        /// <param name="sTarget">調査文字列</param>
        /// <param name="iStart">開始位置(サロゲートペアや改行を考慮してないバイト単位)</param>
        /// <param name="iByteSize">バイトサイズ(文字数ではない)</param>
        /// <returns></returns>
        public string MidB(string sTarget, int iStart, int iByteSize)
        {
            //開始位置が0以下の場合は開始位置は1オリジン
            if (iStart < 1)
                iStart = 1;

            // The size is clamped to the bytes remaining from iStart. With 10 bytes, iStart 8 and
            // iByteSize 5, only 10 - 8 + 1 = 3 bytes remain, so 3 are requested. Otherwise a
            // negative size becomes 0, and null or empty input counts as 0 bytes.
            int nLen = (string.IsNullOrEmpty(sTarget) ? 0 : m_oEncoding.GetByteCount(sTarget));
            //抜き出せるバイトサイズより大きい場合抜き出せる分だけ
            if (nLen - iStart + 1 < iByteSize)
                iByteSize = nLen - iStart + 1;
            //Byte数が0以下の場合は空文字
            else if (iByteSize < 0)
                iByteSize = 0;

            return LibString.SubString(sTarget, iStart - 1, iByteSize, m_oEncoding);
        }
        #endregion

        #region RightB関数
        /// <summary>
        /// 文字列から、末尾の指定したバイト数の文字列を返します。
        /// </summary>
        /// <param name="sTarget">調査文字列</param>
        /// <param name="iByteSize">バイト数</param>
        /// <returns>抜き出した文字列</returns>
        public string RightB(string sTarget, int iByteSize)
        {
            //抜き出す範囲の開始位置
            int nIndex = 0;
            //引数の文字が調べる文字列の長さより長いときは調べる文字列全部が返ってくる
            int nLen = (string.IsNullOrEmpty(sTarget) ? 0 : m_oEncoding.GetByteCount(sTarget));
            //抜き出すバイトサイズが0以下
            if (iByteSize < 0)
                return "";
            //抜き出す文字の開始位置をバイトサイズ分戻す
            if (nLen - iByteSize > nIndex)
                nIndex = nLen - iByteSize;
            //抜き出した文字バイト数が足りない場合は文字全抜き
            if (nLen - nIndex < iByteSize)
                iByteSize = nLen - nIndex;

            // The start offset is the byte length minus iByteSize, floored at 0, and the size
            // shrinks to what follows it. With 10 bytes and size 4, the last 4 bytes from offset 6
            // are taken. With 3 bytes and size 5, the whole string is returned. A negative size
            // has already returned an empty string.
            return LibString.SubString(sTarget, nIndex, iByteSize, m_oEncoding);
        }
        #endregion

        #region CompareShiftJis関数
        /// <summary>
        /// 文字コードを利用して文字列2つを比較検索します。
        /// </summary>
        /// <param name="sBuffer1">調査文字列1</param>
        /// <param name="sBuffer2">調査文字列2</param>
        /// <returns>調査結果(文字列が一致していれば0/1からの調査文字列が小さなり</returns>
        /// <remarks>大なりのときはその数字が反比例に小さくなる文字</remarks>
        public int CompareShiftJis(string sBuffer1, string sBuffer2)
        {
            // Despite the method name, the bytes come from this instance's code page. The result
            // is the 1-origin position of the first differing byte: positive when sBuffer1's byte
            // is larger, negative when smaller. Bytes compare as unsigned values.
            byte[] aString1Byte, aString2Byte;
            //バイトデータを取得
            aString1Byte = m_oEncoding.GetBytes(sBuffer1);
            aString2Byte = m_oEncoding.GetBytes(sBuffer2);

            for (int nCountAscii = 0; nCountAscii < aString1Byte.Length; nCountAscii++)
            {
                // sBuffer2 ran out first, so the longer sBuffer1 counts as larger: "ABC" against
                // "AB" returns 3.
                if (nCountAscii >= aString2Byte.Length)
                    return nCountAscii + 1;

                // For example, "ABC" against "ABD" first differs at the third byte, where 'C' is
                // smaller, giving -3.
                if (aString1Byte[nCountAscii] != aString2Byte[nCountAscii])
                {
                    if (aString1Byte[nCountAscii] > aString2Byte[nCountAscii])
                        return nCountAscii + 1;
                    return (nCountAscii + 1) * -1;
                }
            }
            // Here sBuffer1 is a prefix of a longer sBuffer2, so "AB" against "ABC" returns -(2 +
            // 1) = -3. Only identical byte sequences return 0.
            if (aString1Byte.Length != aString2Byte.Length)
                return (aString1Byte.Length + 1) * -1;
            return 0;
        }
        #endregion

        #region ConvertWideString関数
        /// <summary>
        /// 指定した文字列（半角）を全角に変換します。
        /// </summary>
        /// <param name="sValue">文字列</param>
        /// <returns>変換後文字列</returns>
        public string ConvertWideString(string sValue)
        {
            // Null or empty input is returned unchanged.
            if (string.IsNullOrEmpty(sValue))
                return sValue;

            StringBuilder sText = new StringBuilder();
            string sTarget = sValue;
            // Each character found in the map is replaced by its full-width form and anything else
            // is kept, so "a1-Z" becomes "ａ１-Ｚ". Kana and symbols are not converted.
            foreach (char c in sTarget)
            {
                char cWide;
                if (m_oWideConversionItems.TryGetValue(c, out cWide))
                    sText.Append(cWide);
                else
                    sText.Append(c);
            }
            return sText.ToString();
        }
        #endregion

        #region CreateWideConversionItems関数
        /// <summary>
        /// 大文字、小文字、数字を半角から全角へ変換するための配列作成
        /// </summary>
        private void CreateWideConversionItems()
        {
            // Builds 63 entries: digits 0-9, letters a-z, their capitals A-Z and the space.
            // SortedList.Add throws ArgumentException on a duplicate key, so any new pair must use
            // a character not already in the map.
            m_oWideConversionItems = new SortedList<char, char>();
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
            char cHalfBase = 'a';
            char cWideBase = 'ａ';
            m_oWideConversionItems.Add(cHalfBase, cWideBase);
            // char.ToUpper maps the full-width lower-case letter to its full-width capital, so
            // each pair of bases yields both cases.
            m_oWideConversionItems.Add(char.ToUpper(cHalfBase), char.ToUpper(cWideBase));
            cHalfBase = 'b';
            cWideBase = 'ｂ';
            m_oWideConversionItems.Add(cHalfBase, cWideBase);
            m_oWideConversionItems.Add(char.ToUpper(cHalfBase), char.ToUpper(cWideBase));
            cHalfBase = 'c';
            cWideBase = 'ｃ';
            m_oWideConversionItems.Add(cHalfBase, cWideBase);
            m_oWideConversionItems.Add(char.ToUpper(cHalfBase), char.ToUpper(cWideBase));
            cHalfBase = 'd';
            cWideBase = 'ｄ';
            m_oWideConversionItems.Add(cHalfBase, cWideBase);
            m_oWideConversionItems.Add(char.ToUpper(cHalfBase), char.ToUpper(cWideBase));
            cHalfBase = 'e';
            cWideBase = 'ｅ';
            m_oWideConversionItems.Add(cHalfBase, cWideBase);
            m_oWideConversionItems.Add(char.ToUpper(cHalfBase), char.ToUpper(cWideBase));
            cHalfBase = 'f';
            cWideBase = 'ｆ';
            m_oWideConversionItems.Add(cHalfBase, cWideBase);
            m_oWideConversionItems.Add(char.ToUpper(cHalfBase), char.ToUpper(cWideBase));
            cHalfBase = 'g';
            cWideBase = 'ｇ';
            m_oWideConversionItems.Add(cHalfBase, cWideBase);
            m_oWideConversionItems.Add(char.ToUpper(cHalfBase), char.ToUpper(cWideBase));
            cHalfBase = 'h';
            cWideBase = 'ｈ';
            m_oWideConversionItems.Add(cHalfBase, cWideBase);
            m_oWideConversionItems.Add(char.ToUpper(cHalfBase), char.ToUpper(cWideBase));
            cHalfBase = 'i';
            cWideBase = 'ｉ';
            m_oWideConversionItems.Add(cHalfBase, cWideBase);
            m_oWideConversionItems.Add(char.ToUpper(cHalfBase), char.ToUpper(cWideBase));
            cHalfBase = 'j';
            cWideBase = 'ｊ';
            m_oWideConversionItems.Add(cHalfBase, cWideBase);
            m_oWideConversionItems.Add(char.ToUpper(cHalfBase), char.ToUpper(cWideBase));
            cHalfBase = 'k';
            cWideBase = 'ｋ';
            m_oWideConversionItems.Add(cHalfBase, cWideBase);
            m_oWideConversionItems.Add(char.ToUpper(cHalfBase), char.ToUpper(cWideBase));
            cHalfBase = 'l';
            cWideBase = 'ｌ';
            m_oWideConversionItems.Add(cHalfBase, cWideBase);
            m_oWideConversionItems.Add(char.ToUpper(cHalfBase), char.ToUpper(cWideBase));
            cHalfBase = 'm';
            cWideBase = 'ｍ';
            m_oWideConversionItems.Add(cHalfBase, cWideBase);
            m_oWideConversionItems.Add(char.ToUpper(cHalfBase), char.ToUpper(cWideBase));
            cHalfBase = 'n';
            cWideBase = 'ｎ';
            m_oWideConversionItems.Add(cHalfBase, cWideBase);
            m_oWideConversionItems.Add(char.ToUpper(cHalfBase), char.ToUpper(cWideBase));
            cHalfBase = 'o';
            cWideBase = 'ｏ';
            m_oWideConversionItems.Add(cHalfBase, cWideBase);
            m_oWideConversionItems.Add(char.ToUpper(cHalfBase), char.ToUpper(cWideBase));
            cHalfBase = 'p';
            cWideBase = 'ｐ';
            m_oWideConversionItems.Add(cHalfBase, cWideBase);
            m_oWideConversionItems.Add(char.ToUpper(cHalfBase), char.ToUpper(cWideBase));
            cHalfBase = 'q';
            cWideBase = 'ｑ';
            m_oWideConversionItems.Add(cHalfBase, cWideBase);
            m_oWideConversionItems.Add(char.ToUpper(cHalfBase), char.ToUpper(cWideBase));
            cHalfBase = 'r';
            cWideBase = 'ｒ';
            m_oWideConversionItems.Add(cHalfBase, cWideBase);
            m_oWideConversionItems.Add(char.ToUpper(cHalfBase), char.ToUpper(cWideBase));
            cHalfBase = 's';
            cWideBase = 'ｓ';
            m_oWideConversionItems.Add(cHalfBase, cWideBase);
            m_oWideConversionItems.Add(char.ToUpper(cHalfBase), char.ToUpper(cWideBase));
            cHalfBase = 't';
            cWideBase = 'ｔ';
            m_oWideConversionItems.Add(cHalfBase, cWideBase);
            m_oWideConversionItems.Add(char.ToUpper(cHalfBase), char.ToUpper(cWideBase));
            cHalfBase = 'u';
            cWideBase = 'ｕ';
            m_oWideConversionItems.Add(cHalfBase, cWideBase);
            m_oWideConversionItems.Add(char.ToUpper(cHalfBase), char.ToUpper(cWideBase));
            cHalfBase = 'v';
            cWideBase = 'ｖ';
            m_oWideConversionItems.Add(cHalfBase, cWideBase);
            m_oWideConversionItems.Add(char.ToUpper(cHalfBase), char.ToUpper(cWideBase));
            cHalfBase = 'w';
            cWideBase = 'ｗ';
            m_oWideConversionItems.Add(cHalfBase, cWideBase);
            m_oWideConversionItems.Add(char.ToUpper(cHalfBase), char.ToUpper(cWideBase));
            cHalfBase = 'x';
            cWideBase = 'ｘ';
            m_oWideConversionItems.Add(cHalfBase, cWideBase);
            m_oWideConversionItems.Add(char.ToUpper(cHalfBase), char.ToUpper(cWideBase));
            cHalfBase = 'y';
            cWideBase = 'ｙ';
            m_oWideConversionItems.Add(cHalfBase, cWideBase);
            m_oWideConversionItems.Add(char.ToUpper(cHalfBase), char.ToUpper(cWideBase));
            cHalfBase = 'z';
            cWideBase = 'ｚ';
            m_oWideConversionItems.Add(cHalfBase, cWideBase);
            m_oWideConversionItems.Add(char.ToUpper(cHalfBase), char.ToUpper(cWideBase));
            // The half-width space maps to the full-width ideographic space.
            m_oWideConversionItems.Add(' ', '　');
        }
        #endregion
    }
}
