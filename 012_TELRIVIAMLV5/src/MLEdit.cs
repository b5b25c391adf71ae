using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using LanbeVo.Barcode.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Table;
using TELRIVIA.MLV5.Common.Table.Data;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using DesignCheckDigitType = TELRIVIA.MLV5.Common.Design.EnumCheckDigitType;
using EnumAlignmentEdit = TELRIVIA.MLV5.Common.Variable.EnumAlignmentEdit;
using InputAlignmentEdit = TELRIVIA.MLV5.Common.Input.EnumAlignmentEdit;
using Library = TELRIVIA.MLV5.Common.File.Library;
using InputCheckDigitType = TELRIVIA.MLV5.Common.Input.EnumCheckDigitType;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// 可変データの編集クラス
    ///   印字データと入力データの表示に使う文字列編集(長さ合わせ、文字除去・置換・追加、寄せ、
    ///   カンマ・通貨記号・消費税・端数処理、日時編集、テーブル変換、チェックデジット)を行う。
    ///   文字の長さはすべて、指定したコードページのバイト数で数える。
    /// </summary>
    public class MLEdit
    {
        #region 定数

        private class Const
        {
            /// <summary>コードページ省略時</summary>
            public const string DefaultCodePageName = "shift_jis";
            /// <summary>改行(印字データ)</summary>
            public const string NewLine = "\r";
            /// <summary>半角スペース</summary>
            public const char Space = ' ';
            /// <summary>半角カンマ</summary>
            public const string HalfComma = ",";
            /// <summary>全角カンマ</summary>
            public const string FullComma = "\uFF0C";
            /// <summary>プロポーショナル幅の基準にする字形</summary>
            public const string ProportionalTypeface = "Arial";
        }

        #endregion 定数

        #region フィールド

        /// <summary>文字コード</summary>
        private readonly MLEncoding m_oMLEncoding;

        #endregion フィールド

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ(シフトJIS)
        /// </summary>
        public MLEdit()
            : this(Const.DefaultCodePageName)
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="sCodePageName">文字コードページ</param>
        public MLEdit(string sCodePageName)
        {
            // A null or empty code page name falls back to shift_jis.
            m_oMLEncoding = new MLEncoding(string.IsNullOrEmpty(sCodePageName) ? Const.DefaultCodePageName : sCodePageName);
        }

        #endregion コンストラクタ

        #region プロパティ

        /// <summary>文字コード</summary>
        public MLEncoding MLEncoding
        {
            get { return m_oMLEncoding; }
        }

        #endregion プロパティ

        #region 長さ・改行

        /// <summary>
        /// 指定バイト数の文字列にする(長ければ切り、短ければ右を半角スペースで埋める)
        /// </summary>
        /// <param name="sTarget">対象文字列</param>
        /// <param name="nLength">バイト数(0以下は長さを変えない)</param>
        public string GetLengthString(string sTarget, int nLength)
        {
            if (sTarget == null)
            {
                sTarget = string.Empty;
            }
            // A length of zero or less returns the input unchanged, with null turned into an empty
            // string.
            if (nLength <= 0)
            {
                return sTarget;
            }
            return m_oMLEncoding.PadRightB(sTarget, nLength);
        }

        /// <summary>
        /// 改行を除く
        /// </summary>
        /// <param name="sTarget">対象文字列</param>
        /// <param name="bIsDelete">True:改行を削除する False:改行を半角スペース1文字に置き換える</param>
        public string PackNewLine(string sTarget, bool bIsDelete)
        {
            if (string.IsNullOrEmpty(sTarget))
            {
                return sTarget ?? string.Empty;
            }
            string sReplace = bIsDelete ? string.Empty : Const.Space.ToString();
            // "\r\n" is replaced first, so a CRLF pair gives one space rather than two.
            return sTarget.Replace("\r\n", sReplace).Replace("\r", sReplace).Replace("\n", sReplace);
        }

        /// <summary>
        /// 指定文字数ごとに改行を入れる
        /// </summary>
        /// <param name="sTarget">対象文字列</param>
        /// <param name="nCount">1行の文字数</param>
        /// <param name="bIsCountByChar">True:文字数で数える False:バイト数で数える</param>
        public string InsertNewline(string sTarget, int nCount, bool bIsCountByChar)
        {
            if (string.IsNullOrEmpty(sTarget) || nCount < 1)
            {
                return sTarget ?? string.Empty;
            }
            StringBuilder oSB = new StringBuilder();
            int nLine = 0;
            foreach (string sChar in EnumerateChars(sTarget))
            {
                int nSize = bIsCountByChar ? 1 : m_oMLEncoding.LenB(sChar);
                // The nLine > 0 test keeps a character wider than the limit on a line of its own
                // instead of writing an empty line. Example: with bytes, nCount 3 and three 2-byte
                // characters, each lands on its own line.
                if (nLine > 0 && nLine + nSize > nCount)
                {
                    // Breaks are a bare "\r", the print-data newline, not "\r\n".
                    oSB.Append(Const.NewLine);
                    nLine = 0;
                }
                oSB.Append(sChar);
                nLine += nSize;
            }
            return oSB.ToString();
        }

        /// <summary>
        /// 印字幅ごとに改行を入れる(プロポーショナルフォント)
        /// </summary>
        /// <param name="sTarget">対象文字列</param>
        /// <param name="nLength">1行の幅</param>
        /// <param name="nFontWidth">文字幅</param>
        /// <param name="nFixedPitch">文字間隔</param>
        /// <param name="nFontOutlineWidth">回転フォントの文字幅</param>
        /// <param name="oPrinterFont">プリンタフォント</param>
        public string InsertNewlineLength(string sTarget, int nLength, int nFontWidth, int nFixedPitch, int nFontOutlineWidth, Common.Printer.Font oPrinterFont)
        {
            if (string.IsNullOrEmpty(sTarget) || nLength < 1)
            {
                return sTarget ?? string.Empty;
            }
            // A missing printer font counts as a non-outline font.
            bool bIsOutline = oPrinterFont != null && oPrinterFont.IsOutlineFont;
            StringBuilder oSB = new StringBuilder();
            int nLine = 0;
            foreach (string sChar in EnumerateChars(sTarget))
            {
                int nWidth = bIsOutline ? GetOutFontSize(sChar, nFontOutlineWidth) : GetXxxFontSize(sChar, nFontWidth);
                // The pitch goes between characters, never before the first one of a line.
                int nAdd = (nLine > 0) ? nFixedPitch + nWidth : nWidth;
                // Example: width 10, pitch 2, limit 30. The line takes 10, then 22. The third
                // character needs 12 more, and 34 > 30, so it starts a new line.
                if (nLine > 0 && nLine + nAdd > nLength)
                {
                    oSB.Append(Const.NewLine);
                    nLine = 0;
                    // The first character of the new line carries no pitch, so its added width is
                    // reset to the character alone.
                    nAdd = nWidth;
                }
                oSB.Append(sChar);
                nLine += nAdd;
            }
            return oSB.ToString();
        }

        /// <summary>
        /// プリンタ内蔵プロポーショナルフォントの1文字の幅
        /// </summary>
        /// <param name="sChar">文字</param>
        /// <param name="nWidth">半角1文字の幅</param>
        public int GetXxxFontSize(string sChar, int nWidth)
        {
            return GetProportionalWidth(sChar, nWidth);
        }

        /// <summary>
        /// 回転(アウトライン)プロポーショナルフォントの1文字の幅
        /// </summary>
        /// <param name="sChar">文字</param>
        /// <param name="nWidth">文字の大きさ</param>
        public int GetOutFontSize(string sChar, int nWidth)
        {
            return GetProportionalWidth(sChar, nWidth);
        }

        #endregion 長さ・改行

        #region 文字除去・追加・寄せ・置換

        /// <summary>
        /// 指定文字を除く
        /// </summary>
        /// <param name="sTarget">対象文字列</param>
        /// <param name="sPackChars">除く文字(含まれる文字をすべて除く)</param>
        /// <param name="bIsLeftShift">True:除いた分を左に詰め、右を半角スペースで埋めて元のバイト数にする</param>
        /// <param name="sResult">結果</param>
        public bool PackString(string sTarget, string sPackChars, bool bIsLeftShift, out string sResult)
        {
            sResult = sTarget ?? string.Empty;
            if (string.IsNullOrEmpty(sTarget) || string.IsNullOrEmpty(sPackChars))
            {
                return true;
            }
            StringBuilder oSB = new StringBuilder();
            // Each character of sPackChars is removed on its own, not as a sequence: "1-2/3" with
            // "-/" gives "123".
            foreach (char c in sTarget)
            {
                if (sPackChars.IndexOf(c) < 0)
                {
                    oSB.Append(c);
                }
            }
            sResult = oSB.ToString();
            if (bIsLeftShift)
            {
                // With left shift, "1-2-3" becomes "123  ", keeping the original byte count.
                sResult = m_oMLEncoding.PadRightB(sResult, m_oMLEncoding.LenB(sTarget));
            }
            return true;
        }

        /// <summary>
        /// 文字を追加する(前後の半角スペースの内側に追加する)
        /// </summary>
        public bool SupplyString(string sTarget, string sAddChar, EnumAddCharPosition ePosition, out string sResult)
        {
            sResult = sTarget ?? string.Empty;
            if (string.IsNullOrEmpty(sAddChar))
            {
                return true;
            }
            string sLead, sBody, sTrail;
            SplitSpaces(sResult, out sLead, out sBody, out sTrail);
            sBody = (ePosition == EnumAddCharPosition.Prefix) ? sAddChar + sBody : sBody + sAddChar;
            sResult = FitWidth(sLead, sBody, sTrail, m_oMLEncoding.LenB(sTarget));
            return true;
        }

        /// <summary>
        /// 文字列を寄せる(前後の半角スペースを除いた内容を、元のバイト数の中で寄せる)
        /// </summary>
        public bool JustifyString(string sTarget, EnumAlignmentEdit eAlignment, out string sResult)
        {
            switch (eAlignment)
            {
                case EnumAlignmentEdit.Left:
                    return JustifyStringLeft(sTarget, out sResult);
                case EnumAlignmentEdit.Center:
                    return JustifyStringCenter(sTarget, out sResult);
                case EnumAlignmentEdit.Right:
                    return JustifyStringRight(sTarget, out sResult);
                default:
                    sResult = sTarget ?? string.Empty;
                    return true;
            }
        }

        /// <summary>左寄せ</summary>
        public bool JustifyStringLeft(string sTarget, out string sResult)
        {
            return Justify(sTarget, 0, out sResult);
        }

        /// <summary>中央寄せ</summary>
        public bool JustifyStringCenter(string sTarget, out string sResult)
        {
            return Justify(sTarget, 1, out sResult);
        }

        /// <summary>右寄せ</summary>
        public bool JustifyStringRight(string sTarget, out string sResult)
        {
            return Justify(sTarget, 2, out sResult);
        }

        /// <summary>
        /// 入力設定(価格表示)の寄せ位置を、変数の寄せ位置にする
        /// </summary>
        public EnumAlignmentEdit ConvertAlignment(InputAlignmentEdit eAlignment)
        {
            switch (eAlignment)
            {
                case InputAlignmentEdit.Right: return EnumAlignmentEdit.Right;
                case InputAlignmentEdit.Left: return EnumAlignmentEdit.Left;
                case InputAlignmentEdit.Center: return EnumAlignmentEdit.Center;
                default: return EnumAlignmentEdit.None;
            }
        }

        /// <summary>
        /// 文字列を置換する
        /// </summary>
        /// <param name="sTarget">対象文字列</param>
        /// <param name="oSettings">置換設定(項目の順に置換する。二重置換無効の時は、置換でできた文字を後の項目で置換しない)</param>
        /// <param name="sResult">結果</param>
        public bool ReplaceString(string sTarget, ReplaceSettings oSettings, out string sResult)
        {
            sResult = sTarget ?? string.Empty;
            if (oSettings == null || oSettings.Items == null)
            {
                return true;
            }
            // Items with an empty search string are left out; FindPositions would never advance on
            // one.
            List<ReplaceItem> oItems = oSettings.Items.Where(o => o != null && !string.IsNullOrEmpty(o.BeforeChar)).ToList();
            // When double substitution is allowed, each item runs on the output of the earlier
            // ones, so order matters.
            if (!oSettings.DoubleSubstitutionInvalidity)
            {
                foreach (ReplaceItem oItem in oItems)
                {
                    sResult = ReplaceOne(sResult, oItem);
                }
                return true;
            }

            // Single pass over the original text: each position is replaced at most once, by the
            // first item that applies there.
            string sSource = sResult;
            // bDone marks every source character already taken by a match, and sOut holds the
            // replacement only at the first character of that match. Example: items "A"->"B" then
            // "B"->"C" turn "AB" into "BC" here, but into "CC" when the items are applied one
            // after another.
            bool[] bDone = new bool[sSource.Length];
            string[] sOut = new string[sSource.Length];
            foreach (ReplaceItem oItem in oItems)
            {
                // Matches are searched in the original text, so a replacement can never be matched
                // by a later item. An item overlapping an earlier match is skipped as a whole.
                foreach (int nPos in FindPositions(sSource, oItem))
                {
                    int nLen = oItem.BeforeChar.Length;
                    bool bFree = true;
                    // Later items lose every overlap with earlier ones, so item order decides
                    // which replacement wins.
                    for (int i = nPos; i < nPos + nLen; i++) bFree &= !bDone[i];
                    if (!bFree) continue;
                    for (int i = nPos; i < nPos + nLen; i++) bDone[i] = true;
                    sOut[nPos] = oItem.AfterChar ?? string.Empty;
                }
            }
            StringBuilder oSB = new StringBuilder();
            for (int i = 0; i < sSource.Length; i++)
            {
                // A matched character other than the first has no sOut entry and is dropped. An
                // empty replacement is "" rather than null, so it deletes the match.
                if (!bDone[i]) oSB.Append(sSource[i]);
                else if (sOut[i] != null) oSB.Append(sOut[i]);
            }
            sResult = oSB.ToString();
            return true;
        }

        #endregion 文字除去・追加・寄せ・置換

        #region 数値編集

        /// <summary>
        /// 半角スペースを0にする(ゼロ埋め)
        /// </summary>
        public bool SpaceToZero(string sTarget, out string sResult)
        {
            // Every half-width space becomes '0', including inner and trailing ones.
            sResult = (sTarget ?? string.Empty).Replace(Const.Space, '0');
            return true;
        }

        /// <summary>
        /// 数値の先頭の0を半角スペースにする(ゼロサプレス、1の位は残す)
        /// </summary>
        public bool ZeroToSpace(string sTarget, out string sResult)
        {
            sResult = sTarget ?? string.Empty;
            char[] oChars = sResult.ToCharArray();
            // Leading spaces and minus signs are skipped and left in place, so "-0012" becomes "-
            // 12".
            int i = 0;
            while (i < oChars.Length && (oChars[i] == Const.Space || oChars[i] == '-')) i++;
            // A zero is blanked only when a digit follows it. The ones digit survives ("000" gives
            // "  0"), and "0.5" keeps its zero.
            for (; i < oChars.Length - 1 && oChars[i] == '0' && char.IsDigit(oChars[i + 1]); i++)
            {
                oChars[i] = Const.Space;
            }
            sResult = new string(oChars);
            return true;
        }

        /// <summary>
        /// 数値に3桁ごとのカンマを入れる(幅は元のバイト数を保ち、右に寄せる)
        /// </summary>
        /// <param name="sTarget">対象文字列(前後の半角スペースを除いて数値であること)</param>
        /// <param name="bIsHalf">True:半角カンマ False:全角カンマ</param>
        /// <param name="sResult">結果</param>
        /// <param name="bIsNegative">負の数だったか</param>
        public bool SupplyStringComma(string sTarget, bool bIsHalf, out string sResult, out bool bIsNegative)
        {
            sResult = sTarget ?? string.Empty;
            // bIsNegative is meant to be passed on to SupplyStringPriceSymbol.
            bIsNegative = false;
            string sLead, sBody, sTrail;
            SplitSpaces(sResult, out sLead, out sBody, out sTrail);
            if (sBody.Length == 0)
            {
                return true;
            }
            string sInt, sDec;
            // Existing commas of both widths are removed first, so an already edited value does
            // not get doubled commas. ".5" gets "0" as its integer part and becomes "0.5".
            if (!SplitNumber(sBody, out bIsNegative, out sInt, out sDec))
            {
                return false;
            }
            string sComma = bIsHalf ? Const.HalfComma : Const.FullComma;
            StringBuilder oSB = new StringBuilder();
            for (int i = 0; i < sInt.Length; i++)
            {
                // A comma goes before each digit whose count of following digits is a multiple of
                // 3: "1234567" gives "1,234,567".
                if (i > 0 && (sInt.Length - i) % 3 == 0)
                {
                    oSB.Append(sComma);
                }
                oSB.Append(sInt[i]);
            }
            string sBodyNew = (bIsNegative ? "-" : string.Empty) + oSB.ToString() + (sDec.Length > 0 ? "." + sDec : string.Empty);
            // Leading spaces absorb the added commas to keep the original byte width; a longer
            // result is returned whole.
            sResult = RightAlign(sBodyNew, m_oMLEncoding.LenB(sTarget));
            return true;
        }

        /// <summary>
        /// 通貨記号を付ける(負の数は符号の後ろに付ける。幅は元のバイト数を保ち、右に寄せる)
        /// </summary>
        /// <param name="bIsNegative">負の数か(カンマ編集の結果)</param>
        /// <param name="sTarget">対象文字列</param>
        /// <param name="sPriceSymbol">通貨記号</param>
        /// <param name="bIsZeroToEmpty">0の時は空白にするか</param>
        /// <param name="sResult">結果</param>
        public bool SupplyStringPriceSymbol(bool bIsNegative, string sTarget, string sPriceSymbol, bool bIsZeroToEmpty, out string sResult)
        {
            sResult = sTarget ?? string.Empty;
            string sLead, sBody, sTrail;
            SplitSpaces(sResult, out sLead, out sBody, out sTrail);
            if (sBody.Length == 0)
            {
                return true;
            }
            string sDigits = new string(sBody.Where(char.IsDigit).ToArray());
            // A body with no digit at all fails.
            if (sDigits.Length == 0)
            {
                return false;
            }
            int nWidth = m_oMLEncoding.LenB(sTarget);
            // The zero test looks only at digits, so "0.00" and "-0" also become all spaces of the
            // original byte width.
            if (bIsZeroToEmpty && sDigits.All(c => c == '0'))
            {
                sResult = new string(Const.Space, nWidth);
                return true;
            }
            // The symbol goes after the minus: "-1,234" with "$" gives "-$1,234". Only one minus
            // is written, whether the sign comes from bIsNegative, from the text, or from both.
            bool bMinus = bIsNegative || sBody.StartsWith("-", StringComparison.Ordinal);
            string sNumber = sBody.StartsWith("-", StringComparison.Ordinal) ? sBody.Substring(1) : sBody;
            sResult = RightAlign((bMinus ? "-" : string.Empty) + (sPriceSymbol ?? string.Empty) + sNumber, nWidth);
            return true;
        }

        /// <summary>
        /// 消費税編集(税率は設定の税区分から取得する)
        /// </summary>
        /// <param name="sTarget">金額</param>
        /// <param name="oSettings">消費税編集設定</param>
        /// <param name="sResult">結果</param>
        /// <param name="dVariableTaxRate">税区分が変数の時の税率</param>
        public bool GetTaxString(string sTarget, TaxEditSettings oSettings, out string sResult, decimal dVariableTaxRate = 0)
        {
            sResult = sTarget ?? string.Empty;
            if (oSettings == null)
            {
                return false;
            }
            decimal dRate;
            // A fixed rate wins over any tax selection.
            if (oSettings.IsFixed)
            {
                dRate = oSettings.TaxRate;
            }
            else if (oSettings.TaxSelectionType == EnumTaxSelectionType.Variable)
            {
                // A variable selection uses the caller's rate, which is 0 when none is given.
                dRate = dVariableTaxRate;
            }
            else if (!GetSelectionTaxRate(oSettings.TaxSelectionType, oSettings.TaxSelectionNumber, out dRate))
            {
                return false;
            }
            return GetTaxString(sTarget, dRate, oSettings.Type, oSettings.RoundType, oSettings.RoundPoint, out sResult);
        }

        /// <summary>
        /// 消費税編集
        ///   税込:金額×(1+税率) 税抜:金額÷(1+税率) 外税:金額×税率 内税:金額×税率÷(1+税率)。
        ///   端数は、端数処理位置の桁で処理する(小数点第2位:0.1単位、小数点第1位(％も):1単位、1の位:10単位、以降10倍ずつ)。
        /// </summary>
        /// <param name="sTarget">金額</param>
        /// <param name="dTaxRate">税率(%)</param>
        /// <param name="eType">種別</param>
        /// <param name="eRoundType">端数処理</param>
        /// <param name="eRoundPoint">端数処理位置</param>
        /// <param name="sResult">結果(幅は元のバイト数を保ち、右に寄せる)</param>
        public bool GetTaxString(string sTarget, decimal dTaxRate, EnumTaxType eType, EnumTaxRoundType eRoundType, EnumTaxRoundPoint eRoundPoint, out string sResult)
        {
            sResult = sTarget ?? string.Empty;
            string sLead, sBody, sTrail;
            SplitSpaces(sResult, out sLead, out sBody, out sTrail);
            if (sBody.Length == 0)
            {
                return true;
            }
            decimal dPrice;
            // Only half-width commas are removed, and NumberStyles.Number accepts a leading minus
            // and a decimal point. Text that does not parse returns false, with sResult left as
            // the input.
            if (!decimal.TryParse(sBody.Replace(Const.HalfComma, string.Empty), NumberStyles.Number, CultureInfo.InvariantCulture, out dPrice))
            {
                return false;
            }
            // The rate is a percentage, so 8 becomes 0.08. At 8%: included 1000 gives 1080,
            // excluded 1080 gives 1000, outside 1000 gives 80, inside 1080 gives 80.
            decimal dRate = dTaxRate / 100m;
            decimal dValue;
            switch (eType)
            {
                case EnumTaxType.Included:
                    dValue = dPrice * (1m + dRate);
                    break;
                case EnumTaxType.Excluded:
                    dValue = dPrice / (1m + dRate);
                    break;
                case EnumTaxType.Outside:
                    dValue = dPrice * dRate;
                    break;
                case EnumTaxType.Inside:
                    dValue = dPrice * dRate / (1m + dRate);
                    break;
                default:
                    return false;
            }
            // OnePlaceOfDecimals is the first decimal place as well, so the places after it are one power lower.
            int nPower = (int)eRoundPoint - (eRoundPoint >= EnumTaxRoundPoint.OnePlaceOfDecimals ? 2 : 1);
            // nPower is the power of ten of the rounding unit, so a negative power also sets how
            // many decimals are printed. Example: 1234 at 8% included is 1332.72. Rounded down
            // with unit 1 (nPower 0, "F0") it prints "1332"; with unit 0.1 (nPower -1, "F1") it
            // prints "1332.7".
            decimal dUnit = (decimal)Math.Pow(10, nPower);
            dValue = RoundToUnit(dValue, dUnit, eRoundType);
            // The decimals come from the unit, not from the value, so 1080 at a unit of 0.1 still
            // prints "1080.0".
            string sValue = dValue.ToString(nPower < 0 ? "F" + (-nPower).ToString(CultureInfo.InvariantCulture) : "F0", CultureInfo.InvariantCulture);
            sResult = RightAlign(sValue, m_oMLEncoding.LenB(sTarget));
            return true;
        }

        /// <summary>
        /// 税区分の税率を取得する(ユーザー設定:保守設定の税率、フォーマット設定:共通設定の税率。番号は1から)
        /// </summary>
        public bool GetSelectionTaxRate(EnumTaxSelectionType eType, int nNumber, out decimal dTaxRate)
        {
            dTaxRate = 0;
            string sName;
            return GetSelectionTax(eType, nNumber, out dTaxRate, out sName);
        }

        /// <summary>
        /// 税区分の名称を取得する
        /// </summary>
        public bool GetSelectionTaxName(EnumTaxSelectionType eType, int nNumber, out string sName)
        {
            decimal dTaxRate;
            return GetSelectionTax(eType, nNumber, out dTaxRate, out sName);
        }

        /// <summary>
        /// 端数処理(価格指数)
        ///   数値を有効桁数(nLength桁)と1桁の指数で表す。落とした桁は、桁上げなら切り上げ、
        ///   桁下げなら切り捨てる。指数は、指数方式なら10の累乗、桁数方式なら元の数値の桁数。
        ///   結果はnLength桁(先頭は0埋め)の後ろに指数を付けた文字列(反転ありは指数を前に付ける)。
        /// </summary>
        /// <param name="sTarget">数値(半角数字)</param>
        /// <param name="nLength">有効桁数</param>
        /// <param name="eRoundType">指数の表し方</param>
        /// <param name="bIsReverse">指数を前に付けるか</param>
        /// <param name="eExponentPos">桁上げ(切り上げ)・桁下げ(切り捨て)</param>
        /// <param name="sResult">結果</param>
        public bool CalculateMarume(string sTarget, int nLength, EnumRoundType eRoundType, bool bIsReverse, EnumExponentPos eExponentPos, out string sResult)
        {
            sResult = string.Empty;
            string sDigits = (sTarget ?? string.Empty).Trim();
            // Only ASCII digits pass; full-width digits and signs fail.
            if (nLength < 1 || sDigits.Length == 0 || !sDigits.All(c => c >= '0' && c <= '9'))
            {
                return false;
            }
            // Leading zeros are dropped before counting, so they change neither the exponent nor
            // the digit count. A value of only zeros fails.
            sDigits = sDigits.TrimStart('0');
            if (sDigits.Length == 0)
            {
                return false;
            }
            // nExponent is the count of dropped low digits. Example: "123456" with nLength 3 keeps
            // 123, drops "456", and nExponent is 3.
            int nExponent = Math.Max(0, sDigits.Length - nLength);
            System.Numerics.BigInteger nMantissa = System.Numerics.BigInteger.Parse(sDigits.Substring(0, sDigits.Length - nExponent), CultureInfo.InvariantCulture);
            // Only nonzero dropped digits count, so "123000" keeps 123 exactly and is not raised
            // when rounding up. With nExponent 0 the dropped part is empty.
            bool bDropped = sDigits.Substring(sDigits.Length - nExponent).Any(c => c != '0');
            if (bDropped && eExponentPos == EnumExponentPos.Top)
            {
                nMantissa += 1;
                // A carry such as 999 -> 1000 needs one more power of ten.
                if (nMantissa.ToString(CultureInfo.InvariantCulture).Length > nLength)
                {
                    // Example: "99950" with nLength 3 gives 999 + 1 = 1000, which becomes 100 with
                    // nExponent 3 instead of 2. The digit removed by this division is always 0.
                    nMantissa /= 10;
                    nExponent++;
                }
            }
            // A short value is zero-filled to nLength. "45" with nLength 4 gives "0045", no
            // exponent, and a digit-style mark of 2.
            string sMantissa = nMantissa.ToString(CultureInfo.InvariantCulture).PadLeft(nLength, '0');
            // The exponent style marks the dropped digit count; the digit style marks the total
            // digit count of the rounded number. Example: "123456", nLength 3, rounded up gives
            // mantissa 124 and mark 3 ("1243") or mark 6 ("1246").
            int nMark = (eRoundType == EnumRoundType.Exponent) ? nExponent : sMantissa.TrimStart('0').Length + nExponent;
            // The mark is written as one digit, so a value needing more than 9 fails rather than
            // widening the result.
            if (nMark > 9)
            {
                return false;
            }
            string sMark = nMark.ToString(CultureInfo.InvariantCulture);
            sResult = bIsReverse ? sMark + sMantissa : sMantissa + sMark;
            return true;
        }

        /// <summary>入力設定の丸め方式を、変数の丸め方式にする</summary>
        public EnumRoundType ConvertRoundType(EnumInputRoundType eRoundType)
        {
            return (eRoundType == EnumInputRoundType.Digit) ? EnumRoundType.Digit : EnumRoundType.Exponent;
        }

        /// <summary>入力設定の桁上げ・桁下げを、変数の設定にする</summary>
        public EnumExponentPos ConvertExponentPos(EnumInputExponentPos eExponentPos)
        {
            return (eExponentPos == EnumInputExponentPos.End) ? EnumExponentPos.End : EnumExponentPos.Top;
        }

        #endregion 数値編集

        #region チェックデジット

        /// <summary>
        /// 価格チェックデジット(4桁価格)
        /// </summary>
        public bool CalculatePriceCd(string sData, out string sCheckCode)
        {
            sCheckCode = string.Empty;
            // Exactly four ASCII digits are required.
            if (sData == null || sData.Length != 4 || !sData.All(c => c >= '0' && c <= '9'))
            {
                return false;
            }
            sCheckCode = CheckDigit.CalculatePrice(sData);
            return true;
        }

        /// <summary>
        /// チェックデジットを計算する(バーコードの種類と自動計算設定による)
        /// </summary>
        /// <param name="sData">データ</param>
        /// <param name="sStart">スタート文字(NW-7)</param>
        /// <param name="sStop">ストップ文字(NW-7)</param>
        /// <param name="eType">チェックデジットの種類</param>
        /// <param name="oSettings">任意(CUSTOM)の計算設定</param>
        /// <returns>チェックデジット(計算できない時は空文字)</returns>
        public string CalculateCheckDigit(string sData, string sStart, string sStop, DesignCheckDigitType eType, Common.Design.Data.CdAutomaticSettings oSettings)
        {
            try
            {
                switch (eType)
                {
                    case DesignCheckDigitType.JAN_EAN_MOD10: return CheckDigit.CalculateModulus10Weight3(sData);
                    case DesignCheckDigitType.JAN_EAN_MOD11: return CheckDigit.CalculateModulus11Weight3(sData);
                    case DesignCheckDigitType.UPC_E_MOD10: return CheckDigit.CalculateModulus10Weight3ForUpcE(sData);
                    // Modulus 16 counts the start and stop characters too.
                    case DesignCheckDigitType.CODABAR_NW7_MOD16: return CheckDigit.CalculateModulus16((sStart ?? string.Empty) + sData + (sStop ?? string.Empty));
                    case DesignCheckDigitType.CODABAR_NW7_7DR: return CheckDigit.CalculateCheck7DR(sData);
                    case DesignCheckDigitType.CODABAR_NW7_7DSR: return CheckDigit.CalculateCheck7DSR(sData);
                    case DesignCheckDigitType.CODABAR_NW7_9DR: return CheckDigit.CalculateCheck9DR(sData);
                    case DesignCheckDigitType.CODABAR_NW7_9DSR: return CheckDigit.CalculateCheck9DSR(sData);
                    case DesignCheckDigitType.CODE39_MOD43: return CheckDigit.CalculateModulus43(sData);
                    case DesignCheckDigitType.CUSTOM:
                        if (oSettings == null) return string.Empty;
                        // A custom type without settings gives no check digit.
                        return CalculateCustom(sData, oSettings.Weight, oSettings.IsRepeat, (int)oSettings.AddType, oSettings.Modulus, oSettings.IsComplement, (int)oSettings.Replace);
                    default:
                        return string.Empty;
                }
            }
            catch (Exception)
            {
                // Data the algorithm cannot take (a letter in a numeric code, a wrong length)
                // gives no check digit.
                return string.Empty;
            }
        }

        /// <summary>
        /// チェックデジットを計算する(入力・変数のチェックデジット設定による)
        /// </summary>
        public bool CalculateCheckDigit(string sData, CheckDigitSettingsBase oSettings, out string sCheckDigit)
        {
            sCheckDigit = string.Empty;
            if (oSettings == null || string.IsNullOrEmpty(sData))
            {
                return false;
            }
            try
            {
                switch (oSettings.CheckDigitType)
                {
                    case InputCheckDigitType.JAN_EAN_MOD10: sCheckDigit = CheckDigit.CalculateModulus10Weight3(sData); break;
                    case InputCheckDigitType.JAN_EAN_MOD11: sCheckDigit = CheckDigit.CalculateModulus11Weight3(sData); break;
                    case InputCheckDigitType.UPC_E_MOD10: sCheckDigit = CheckDigit.CalculateModulus10Weight3ForUpcE(sData); break;
                    // Unlike the design overload, start and stop characters are not added for
                    // modulus 16 here.
                    case InputCheckDigitType.CODABAR_NW7_MOD16: sCheckDigit = CheckDigit.CalculateModulus16(sData); break;
                    case InputCheckDigitType.CODABAR_NW7_7DR: sCheckDigit = CheckDigit.CalculateCheck7DR(sData); break;
                    case InputCheckDigitType.CODABAR_NW7_7DSR: sCheckDigit = CheckDigit.CalculateCheck7DSR(sData); break;
                    case InputCheckDigitType.CODABAR_NW7_9DR: sCheckDigit = CheckDigit.CalculateCheck9DR(sData); break;
                    case InputCheckDigitType.CODABAR_NW7_9DSR: sCheckDigit = CheckDigit.CalculateCheck9DSR(sData); break;
                    case InputCheckDigitType.CODE39_MOD43: sCheckDigit = CheckDigit.CalculateModulus43(sData); break;
                    case InputCheckDigitType.QRParity: sCheckDigit = CheckDigit.CalculateQRParity(sData, m_oMLEncoding.Encoding); break;
                    case InputCheckDigitType.CUSTOM:
                        sCheckDigit = CalculateCustom(sData, oSettings.Weight, oSettings.IsRepeat, (int)oSettings.AddType, oSettings.Modulus, oSettings.IsComplement, (int)oSettings.ReplaceType);
                        break;
                    default:
                        return false;
                }
            }
            catch (Exception)
            {
                sCheckDigit = string.Empty;
                return false;
            }
            // An algorithm that returns an empty string also counts as a failure.
            return !string.IsNullOrEmpty(sCheckDigit);
        }

        #endregion チェックデジット

        #region テーブル変換

        /// <summary>
        /// テーブル変換(入力項目の表示設定による)
        ///   ローカル参照はレイアウトのテーブル、グローバル参照はレイアウトのフォルダから見たテーブルファイルを使う。
        /// </summary>
        /// <param name="sKey">検索キー</param>
        /// <param name="oSettings">テーブル表示設定</param>
        /// <param name="sLayoutFolder">レイアウトファイルのフォルダ</param>
        /// <param name="oLayoutFile">レイアウトファイル</param>
        /// <param name="sResult">変換結果(一致しない時はキー)</param>
        public EnumSearchResult GetTableValue(string sKey, TableDisplaySettings oSettings, string sLayoutFolder, MLFile oLayoutFile, out string sResult)
        {
            // sResult starts as the key, so every failure path reports the key unchanged.
            sResult = sKey;
            if (oSettings == null)
            {
                return EnumSearchResult.Error;
            }
            string sBaseFolder = LibString.AddFolderMark(sLayoutFolder ?? string.Empty);
            if (oSettings.TableReference == EnumTableReference.Global)
            {
                string sTableFilePath = LibString.GetRootedPathFromBaseFolder(sLayoutFolder, oSettings.GlobalTableFile);
                // The global file path is resolved against the layout folder. A missing file and a
                // file that does not load both report NotExistTable.
                if (string.IsNullOrEmpty(sTableFilePath) || !System.IO.File.Exists(sTableFilePath))
                {
                    return EnumSearchResult.NotExistTable;
                }
                string sError;
                MLFile oTableFile = Library.LoadMLFile(sTableFilePath, out sError);
                if (oTableFile == null)
                {
                    return EnumSearchResult.NotExistTable;
                }
                return GetTableValue(sKey, sTableFilePath, oSettings.TableName, oTableFile.Tables, oSettings.TableCell, out sResult);
            }
            if (oLayoutFile == null)
            {
                return EnumSearchResult.NotExistTable;
            }
            // Relative file names of file tables resolve against the layout's folder.
            return GetTableValue(sKey, sBaseFolder, oSettings.TableName, oLayoutFile.Tables, oSettings.TableCell, out sResult);
        }

        /// <summary>
        /// テーブル変換
        /// </summary>
        /// <param name="sKey">検索キー</param>
        /// <param name="sTableFilePath">テーブルを持つファイルのパス(ファイル参照テーブルの基準)</param>
        /// <param name="sTableName">テーブル名</param>
        /// <param name="oTables">テーブル一覧</param>
        /// <param name="eTableCell">取得するセル</param>
        /// <param name="sResult">変換結果(一致しない時はキー)</param>
        public EnumSearchResult GetTableValue(string sKey, string sTableFilePath, string sTableName, ArrayOfTable oTables, EnumTableCell eTableCell, out string sResult)
        {
            sResult = sKey;
            if (oTables == null || oTables.GetTable(sTableName) == null)
            {
                return EnumSearchResult.NotExistTable;
            }
            return oTables.SearchTable(sTableFilePath, sTableName, eTableCell, sKey, m_oMLEncoding, out sResult);
        }

        #endregion テーブル変換

        #region 日時編集

        /// <summary>
        /// 日時変数の通過時間に、可変の値(年月日時分の変数)が要るか
        /// </summary>
        public bool IsNeedPassDateTimeVariableForVariable(DateTimeSettings oSettings)
        {
            return oSettings != null && oSettings.PassTimeSettings != null
                && oSettings.PassTimeSettings.IsPassTime
                && oSettings.PassTimeSettings.Type == EnumPassTimeType.Variable;
        }

        /// <summary>
        /// 日付の編集表示で、変数の通過時間に可変の値が要るか
        /// </summary>
        public bool IsNeedPassDateTimeVariableForDisplay(DateSettings oSettings, VariableItem oVariableItem)
        {
            return oSettings != null && oSettings.IsAddDate && oVariableItem != null
                && IsNeedPassDateTimeVariableForVariable(oVariableItem.DateTimeSettings);
        }

        /// <summary>
        /// 入力された日時を、変数の日時書式の文字列にする
        /// </summary>
        /// <param name="sSource">入力値</param>
        /// <param name="dtDateTime">日時</param>
        /// <param name="sFormat">日時書式</param>
        /// <param name="sResult">結果</param>
        public void DateEditForInput(string sSource, DateTime dtDateTime, string sFormat, out string sResult)
        {
            if (string.IsNullOrEmpty(sFormat))
            {
                throw new DateTimeEditException();
            }
            sResult = DateTimeFormat.GetValue(sFormat, dtDateTime, m_oMLEncoding, false);
        }

        /// <summary>
        /// 入力された曜日に通過時間を加え、変数の書式の文字列にする
        /// </summary>
        public void DateEditForInputWeek(string sSource, DateTimeSettings oSettings,
            string sPassTimeYear, string sPassTimeMonth, string sPassTimeDay, string sPassTimeHour, string sPassTimeMin, out string sResult)
        {
            string sFormat = oSettings.DateTimeFormatSettings.Format;
            InputTime oInputTime = InputTime.GetInputTime(sSource, sFormat);
            // Only the weekday is read from the input; input without one throws.
            if (oInputTime == null || !oInputTime.Week.HasValue)
            {
                throw new DateTimeEditException();
            }
            DayOfWeek eWeek = oSettings.PassTimeSettings.AddPassTimeToWeek(oInputTime.Week.Value,
                sPassTimeYear, sPassTimeMonth, sPassTimeDay, sPassTimeHour, sPassTimeMin);
            sResult = ToCharType(DateTimeFormat.GetInputWeekValue(sFormat, eWeek), oSettings.CharType);
        }

        /// <summary>
        /// 入力の無い日時変数の値を作る(基準日時・システム日時・参照日時に通過時間を加え、書式の文字列にする)
        /// </summary>
        public void DateEditForNonInput(DateTimeSettings oSettings,
            string sPassTimeYear, string sPassTimeMonth, string sPassTimeDay, string sPassTimeHour, string sPassTimeMin,
            DateTime dtBaseTime, DateTime dtSystemTime, DateTime dtReferedTime, out string sResult)
        {
            DateTime dtTarget;
            switch (oSettings.DateTimeType)
            {
                case EnumDateTimeType.Base:
                    dtTarget = dtBaseTime;
                    break;
                case EnumDateTimeType.Variable:
                    dtTarget = dtReferedTime;
                    break;
                // Any type other than base or variable uses the system time.
                default:
                    dtTarget = dtSystemTime;
                    break;
            }
            if (oSettings.PassTimeSettings != null)
            {
                dtTarget = oSettings.PassTimeSettings.AddPassTimeToDateTime(dtTarget,
                    sPassTimeYear, sPassTimeMonth, sPassTimeDay, sPassTimeHour, sPassTimeMin);
            }
            sResult = FormatDateTime(oSettings.DateTimeFormatSettings.Format, dtTarget, oSettings.CharType);
        }

        /// <summary>
        /// 日付の編集表示(取得元日付に、指定があれば変数の通過時間を加え、表示書式の文字列にする)
        /// </summary>
        public void DateEditForDisplay(string sTarget, DateSettings oSettings, VariableItem oVariableItem,
            string sPassTimeYear, string sPassTimeMonth, string sPassTimeDay, string sPassTimeHour, string sPassTimeMin,
            DateTime dtBaseDate, DateTime dtNow, out string sResult)
        {
            // The input is read in the variable's format when the variable has date settings,
            // otherwise in the display format.
            string sInputFormat = (oVariableItem != null && oVariableItem.DateTimeSettings != null)
                ? oVariableItem.DateTimeSettings.DateTimeFormatSettings.Format
                : oSettings.DateTimeFormatSettings.Format;
            DateTime dtTarget = GetDisplayTargetDate(sTarget, sInputFormat, oSettings, dtBaseDate, dtNow);
            // Pass time is added only when IsAddDate is set.
            if (oSettings.IsAddDate && oVariableItem != null && oVariableItem.DateTimeSettings != null && oVariableItem.DateTimeSettings.PassTimeSettings != null)
            {
                dtTarget = oVariableItem.DateTimeSettings.PassTimeSettings.AddPassTimeToDateTime(dtTarget,
                    sPassTimeYear, sPassTimeMonth, sPassTimeDay, sPassTimeHour, sPassTimeMin);
            }
            // Display output is always single-byte.
            sResult = FormatDateTime(oSettings.DateTimeFormatSettings.Format, dtTarget, EnumCharType.SingleByte);
        }

        /// <summary>
        /// 日付の編集表示(変数の無いソートファイルの項目。入力値は表示書式で読む)
        /// </summary>
        public void DateEditForDisplay(string sTarget, DateSettings oSettings, DateTime dtBaseDate, DateTime dtNow, out string sResult)
        {
            DateTime dtTarget = GetDisplayTargetDate(sTarget, oSettings.DateTimeFormatSettings.Format, oSettings, dtBaseDate, dtNow);
            sResult = FormatDateTime(oSettings.DateTimeFormatSettings.Format, dtTarget, EnumCharType.SingleByte);
        }

        #endregion 日時編集

        #region Private

        /// <summary>
        /// 文字列を1文字ずつ(サロゲートペアは1文字として)列挙する
        /// </summary>
        private static IEnumerable<string> EnumerateChars(string sTarget)
        {
            // Text elements keep a surrogate pair, or a base character with its combining marks,
            // together, so a line break never falls inside one.
            TextElementEnumerator oEnum = StringInfo.GetTextElementEnumerator(sTarget);
            while (oEnum.MoveNext())
            {
                yield return oEnum.GetTextElement();
            }
        }

        /// <summary>
        /// プロポーショナルな1文字の幅(標準の字形で数字「0」を基準の幅とした比で求める。全角は2倍)
        /// </summary>
        private int GetProportionalWidth(string sChar, int nWidth)
        {
            if (string.IsNullOrEmpty(sChar))
            {
                return 0;
            }
            // A character taking more than one byte in the code page counts as full width, twice
            // the half width, with no glyph lookup.
            if (m_oMLEncoding.LenB(sChar) > 1)
            {
                return nWidth * 2;
            }
            System.Windows.Media.GlyphTypeface oGlyph;
            if (!new System.Windows.Media.Typeface(Const.ProportionalTypeface).TryGetGlyphTypeface(out oGlyph))
            {
                // Without the typeface, or without a glyph for the character or for '0', the
                // character takes the plain width.
                return nWidth;
            }
            ushort nIndex, nBase;
            if (!oGlyph.CharacterToGlyphMap.TryGetValue(sChar[0], out nIndex) || !oGlyph.CharacterToGlyphMap.TryGetValue('0', out nBase))
            {
                return nWidth;
            }
            // Width scales by the glyph's advance over the advance of '0' in the same typeface.
            // Example: nWidth 20 and a glyph half as wide as '0' give 10.
            double dRatio = oGlyph.AdvanceWidths[nIndex] / oGlyph.AdvanceWidths[nBase];
            // The width is never below 1, so even the narrowest glyph advances the line.
            return Math.Max(1, (int)Math.Round(nWidth * dRatio, MidpointRounding.AwayFromZero));
        }

        /// <summary>
        /// 寄せる(0:左 1:中央 2:右)
        /// </summary>
        private bool Justify(string sTarget, int nAlign, out string sResult)
        {
            sResult = sTarget ?? string.Empty;
            // The target width is the byte count of the whole input, spaces included.
            int nWidth = m_oMLEncoding.LenB(sResult);
            // Only half-width spaces are trimmed; full-width spaces stay part of the body.
            string sBody = sResult.Trim(Const.Space);
            int nPad = nWidth - m_oMLEncoding.LenB(sBody);
            // When centering, odd padding leaves the extra space on the right. Width 5 with a
            // 2-byte body puts 1 space left and 2 right.
            int nLeft = (nAlign == 0) ? 0 : (nAlign == 1) ? nPad / 2 : nPad;
            sResult = new string(Const.Space, nLeft) + sBody + new string(Const.Space, nPad - nLeft);
            return true;
        }

        /// <summary>
        /// 前後の半角スペースと内容に分ける
        /// </summary>
        private static void SplitSpaces(string sTarget, out string sLead, out string sBody, out string sTrail)
        {
            // Only half-width spaces count, and inner spaces stay in sBody. The three parts joined
            // always give back sTarget. sTarget must not be null; every caller here passes a
            // non-null value.
            string sTrimStart = sTarget.TrimStart(Const.Space);
            sLead = sTarget.Substring(0, sTarget.Length - sTrimStart.Length);
            sBody = sTrimStart.TrimEnd(Const.Space);
            sTrail = sTrimStart.Substring(sBody.Length);
        }

        /// <summary>
        /// 内容が長くなった分を前後の空白で吸収し、できるだけ元のバイト数にする
        /// </summary>
        private string FitWidth(string sLead, string sBody, string sTrail, int nWidth)
        {
            int nOver = m_oMLEncoding.LenB(sLead + sBody + sTrail) - nWidth;
            // Trailing spaces are given up before leading ones. Example: "  12 " with "AB"
            // prefixed has 7 bytes for a width of 5, so one trailing and one leading space go,
            // giving " AB12". When the spaces run out, the result stays longer than nWidth.
            int nCut = Math.Min(Math.Max(nOver, 0), sTrail.Length);
            sTrail = sTrail.Substring(nCut);
            nOver -= nCut;
            nCut = Math.Min(Math.Max(nOver, 0), sLead.Length);
            sLead = sLead.Substring(nCut);
            return sLead + sBody + sTrail;
        }

        /// <summary>
        /// 右寄せ(内容が幅より長ければ内容のまま)
        /// </summary>
        private string RightAlign(string sBody, int nWidth)
        {
            int nPad = nWidth - m_oMLEncoding.LenB(sBody);
            // Never truncates; a body longer than the width comes back whole.
            return (nPad > 0) ? new string(Const.Space, nPad) + sBody : sBody;
        }

        /// <summary>
        /// 数値を符号・整数部・小数部に分ける(カンマは除く)
        /// </summary>
        private static bool SplitNumber(string sBody, out bool bIsNegative, out string sInt, out string sDec)
        {
            bIsNegative = sBody.StartsWith("-", StringComparison.Ordinal);
            string sNumber = (bIsNegative ? sBody.Substring(1) : sBody).Replace(Const.HalfComma, string.Empty).Replace(Const.FullComma, string.Empty);
            int nPoint = sNumber.IndexOf('.');
            sInt = (nPoint < 0) ? sNumber : sNumber.Substring(0, nPoint);
            sDec = (nPoint < 0) ? string.Empty : sNumber.Substring(nPoint + 1);
            if (sInt.Length == 0)
            {
                sInt = "0";
            }
            // A sign counts only in front. Any other non-digit fails the number, so "--1" or "1e3"
            // returns false.
            return sInt.All(c => c >= '0' && c <= '9') && sDec.All(c => c >= '0' && c <= '9');
        }

        /// <summary>
        /// 端数処理単位で丸める
        /// </summary>
        private static decimal RoundToUnit(decimal dValue, decimal dUnit, EnumTaxRoundType eRoundType)
        {
            // Scaling by the unit lets one rule serve every place. 1332.72 with unit 10 scales to
            // 133.272, is rounded, then multiplied back, giving 1330 when truncated.
            decimal dScaled = dValue / dUnit;
            decimal dRounded;
            switch (eRoundType)
            {
                case EnumTaxRoundType.RoundUp:
                    // Rounding up moves away from zero: 12.1 gives 13 and -12.1 gives -13.
                    dRounded = (dScaled >= 0) ? Math.Ceiling(dScaled) : Math.Floor(dScaled);
                    break;
                case EnumTaxRoundType.RoundedNearest:
                    dRounded = Math.Round(dScaled, MidpointRounding.AwayFromZero);
                    break;
                // Worked numbers: 12.5 gives Ceiling(12.0) = 12 and 12.6 gives 13. Negatives
                // mirror this: -12.5 gives -12 and -12.6 gives -13.
                case EnumTaxRoundType.RoundedEnhance:
                    // Five rounds down, six rounds up.
                    dRounded = (dScaled >= 0) ? Math.Ceiling(dScaled - 0.5m) : Math.Floor(dScaled + 0.5m);
                    break;
                default:
                    // Any other type truncates toward zero: 12.9 gives 12 and -12.9 gives -12.
                    dRounded = Math.Truncate(dScaled);
                    break;
            }
            return dRounded * dUnit;
        }

        /// <summary>
        /// 税区分(番号は1から)の税率と名称
        /// </summary>
        private static bool GetSelectionTax(EnumTaxSelectionType eType, int nNumber, out decimal dTaxRate, out string sName)
        {
            dTaxRate = 0;
            sName = string.Empty;
            // Numbers start at 1. Number 0, a number past the list, or a disabled entry fails,
            // with rate 0 and an empty name.
            int nIndex = nNumber - 1;
            switch (eType)
            {
                case EnumTaxSelectionType.User:
                    var oUserTaxes = Manager.App.MaintenanceSettings.UserTaxes;
                    if (oUserTaxes == null || nIndex < 0 || nIndex >= oUserTaxes.Count || !oUserTaxes[nIndex].IsEnabled)
                    {
                        return false;
                    }
                    dTaxRate = oUserTaxes[nIndex].Rate;
                    sName = oUserTaxes[nIndex].Caption;
                    // User taxes 1 and 2 set as print taxes take the rate of the print: the command line's
                    // rate (/z), else the print tax chosen for rate 1 or 2 (its number in PrintTaxes).
                    if (nIndex < 2 && oUserTaxes[nIndex].IsPrintTaxSet)
                    {
                        var oPrintTaxRate = Manager.App.PrintTaxRateSettings;
                        var oPrintTaxes = Manager.App.MaintenanceSettings.PrintTaxes;
                        decimal dPrintTaxRate;
                        // The command-line rate wins over the selected print tax. If neither
                        // applies, the user tax keeps its own rate.
                        if (oPrintTaxRate.IsEnableArgumentTaxRate)
                        {
                            dTaxRate = oPrintTaxRate.ArgumentTaxRate;
                        }
                        else if (oPrintTaxes != null && oPrintTaxes.GetTaxRate(nIndex == 0 ? oPrintTaxRate.SelectedUserTaxRate1Number : oPrintTaxRate.SelectedUserTaxRate2Number, out dPrintTaxRate))
                        {
                            dTaxRate = dPrintTaxRate;
                        }
                    }
                    return true;
                case EnumTaxSelectionType.Application:
                    var oTaxInfos = Manager.App.CommonSettings.TaxInfos;
                    if (oTaxInfos == null || nIndex < 0 || nIndex >= oTaxInfos.Count || !oTaxInfos[nIndex].IsEnabled)
                    {
                        return false;
                    }
                    dTaxRate = oTaxInfos[nIndex].TaxRate;
                    sName = oTaxInfos[nIndex].Caption;
                    return true;
                default:
                    // A rate taken from a variable is only known while printing.
                    return false;
            }
        }

        /// <summary>
        /// 任意(CUSTOM)のチェックデジット
        /// </summary>
        /// <param name="sData">データ(数字)</param>
        /// <param name="sWeight">ウェート(1桁ずつの数字。左の文字から順に掛ける)</param>
        /// <param name="bIsRepeat">ウェートを繰り返すか(しない時は、ウェートの無い文字は足さない)</param>
        /// <param name="nAddType">加算方法(0:分割加算 1:一括加算 2:下1桁加算 3:数値)</param>
        /// <param name="nModulus">モジュラス</param>
        /// <param name="bIsComplement">補数にするか</param>
        /// <param name="nReplace">10以上の時(0:0にする 1:下1桁 2:エラー)</param>
        private static string CalculateCustom(string sData, string sWeight, bool bIsRepeat, int nAddType, int nModulus, bool bIsComplement, int nReplace)
        {
            // A modulus below 1 gives no check digit.
            if (nModulus < 1)
            {
                return string.Empty;
            }
            int[] oWeights = null;
            CheckDigit.AdditionMethodTypes eAddition = CheckDigit.AdditionMethodTypes.All;
            switch (nAddType)
            {
                case 0: eAddition = CheckDigit.AdditionMethodTypes.EachDigit; break;
                case 1: eAddition = CheckDigit.AdditionMethodTypes.All; break;
                case 2: eAddition = CheckDigit.AdditionMethodTypes.LastDigit; break;
            }
            // Add type 3 passes no weights, and the addition stays at All.
            if (nAddType != 3)
            {
                // Non-digits in the weight are ignored, so "3-1" reads as 3 and 1.
                string sDigits = new string((sWeight ?? string.Empty).Where(char.IsDigit).ToArray());
                if (sDigits.Length == 0)
                {
                    return string.Empty;
                }
                // Example: weight "31" on "12345" gives 3,1,3,1,3 with repeat, and only 3,1
                // without.
                int nCount = bIsRepeat ? sData.Length : Math.Min(sData.Length, sDigits.Length);
                oWeights = new int[nCount];
                for (int i = 0; i < nCount; i++)
                {
                    oWeights[i] = sDigits[i % sDigits.Length] - '0';
                }
            }
            // Any replace value other than 0 or 1 maps to NoData.
            CheckDigit.OverflowBehaviorTypes eOverflow = (nReplace == 0) ? CheckDigit.OverflowBehaviorTypes.Zero
                : (nReplace == 1) ? CheckDigit.OverflowBehaviorTypes.LastDigit : CheckDigit.OverflowBehaviorTypes.NoData;
            return CheckDigit.Calculate(sData, oWeights, eAddition, nModulus, bIsComplement, eOverflow);
        }

        /// <summary>
        /// 置換項目1件を適用する(左:先頭の連続、右:末尾の連続、全て:すべて)
        /// </summary>
        private static string ReplaceOne(string sTarget, ReplaceItem oItem)
        {
            List<int> oPositions = FindPositions(sTarget, oItem).ToList();
            if (oPositions.Count == 0)
            {
                return sTarget;
            }
            StringBuilder oSB = new StringBuilder();
            int nLast = 0;
            foreach (int nPos in oPositions)
            {
                // Positions must ascend and must not overlap; the text between matches is copied
                // unchanged.
                oSB.Append(sTarget, nLast, nPos - nLast);
                oSB.Append(oItem.AfterChar ?? string.Empty);
                nLast = nPos + oItem.BeforeChar.Length;
            }
            oSB.Append(sTarget, nLast, sTarget.Length - nLast);
            return oSB.ToString();
        }

        /// <summary>
        /// 置換する位置(重ならない出現位置。左・右は端から連続する出現だけ)
        /// </summary>
        private static IEnumerable<int> FindPositions(string sTarget, ReplaceItem oItem)
        {
            string sBefore = oItem.BeforeChar;
            int nLen = sBefore.Length;
            switch (oItem.Direction)
            {
                case EnumReplaceDirection.Left:
                    // Left stops at the first non-match, so "00120" with "0" gives positions 0 and
                    // 1 only.
                    for (int nPos = 0; nPos + nLen <= sTarget.Length && string.CompareOrdinal(sTarget, nPos, sBefore, 0, nLen) == 0; nPos += nLen)
                    {
                        yield return nPos;
                    }
                    break;
                case EnumReplaceDirection.Right:
                    List<int> oRight = new List<int>();
                    // Right walks backwards in steps of the search length and inserts at the
                    // front, so positions come out ascending, which ReplaceOne relies on. "00120"
                    // with "0" gives only 4.
                    for (int nPos = sTarget.Length - nLen; nPos >= 0 && string.CompareOrdinal(sTarget, nPos, sBefore, 0, nLen) == 0; nPos -= nLen)
                    {
                        oRight.Insert(0, nPos);
                    }
                    foreach (int nPos in oRight) yield return nPos;
                    break;
                default:
                    // Searching again after the end of each match keeps matches apart: "aaa" with
                    // "aa" gives only position 0.
                    for (int nPos = sTarget.IndexOf(sBefore, StringComparison.Ordinal); nPos >= 0; nPos = sTarget.IndexOf(sBefore, nPos + nLen, StringComparison.Ordinal))
                    {
                        yield return nPos;
                    }
                    break;
            }
        }

        /// <summary>
        /// 表示する日付の取得元(入力値・基準日付・システム日付)
        /// </summary>
        private static DateTime GetDisplayTargetDate(string sTarget, string sInputFormat, DateSettings oSettings, DateTime dtBaseDate, DateTime dtNow)
        {
            switch (oSettings.TargetDate)
            {
                case EnumTargetDate.Base:
                    return dtBaseDate;
                case EnumTargetDate.System:
                    return dtNow;
                default:
                    // Parts the input does not hold come from the base date.
                    InputTime oInputTime = InputTime.GetInputTime(sTarget, sInputFormat, true);
                    // Input that cannot be read in the format throws.
                    if (oInputTime == null)
                    {
                        throw new DateTimeEditException();
                    }
                    return oInputTime.GetDateTime(dtBaseDate);
            }
        }

        /// <summary>
        /// 日時を書式の文字列にする
        /// </summary>
        private string FormatDateTime(string sFormat, DateTime dtTarget, EnumCharType eCharType)
        {
            // An empty format throws rather than printing nothing.
            if (string.IsNullOrEmpty(sFormat))
            {
                throw new DateTimeEditException();
            }
            return DateTimeFormat.GetValue(sFormat, dtTarget, m_oMLEncoding, eCharType == EnumCharType.MultiByte);
        }

        /// <summary>
        /// 文字種(全角)に合わせる
        /// </summary>
        private string ToCharType(string sValue, EnumCharType eCharType)
        {
            return (eCharType == EnumCharType.MultiByte) ? m_oMLEncoding.ConvertWideString(sValue) : sValue;
        }

        #endregion Private
    }
}
