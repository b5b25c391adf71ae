/*
 * Turns layout and printer settings into the short strings and numbers that go into printer
 * commands, and converts sheet positions into printer dot coordinates. Small switch methods map
 * enum values to fixed command strings and fall back to an empty string for any value they do not
 * list. The byte-length helpers count encoded bytes. The subkey methods build " & "-joined lookup
 * keys from font, barcode and RFID settings. CalculatePoint reads shared builder state
 * (m_oPrinter, m_oSheetSettings, m_oPrintDetailSettings, m_nOffsetH/V, m_bIsA1Enabled) to shift
 * and mirror a point, and throws BodyCommandBuilderException("E_OutsidePaper") when the point
 * falls off the sheet before or after the shift.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TELRIVIA.MLV5.Common.App;
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.File;
using TELRIVIA.MLV5.Common.File.Data;
using TELRIVIA.MLV5.Common.Print.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;

namespace TELRIVIA.MLV5.Common.Print
{
    /// <summary>
    /// 本体コマンド生成機能を提供します。
    /// </summary>
    public partial class BodyCommandBuilder : CommandBuilder
    {

        #region [Private Method]
        /// <summary>
        /// EnumOutlineShapeの値をプリンタ通知文字列に変換します。
        /// </summary>
        /// <param name="eOutlineShape">文字装飾</param>
        /// <returns>プリンタ通知文字列</returns>
        private string GetDecorationValue(EnumOutlineShape eOutlineShape)
        {
            // Maps the ten listed outline shapes to the single digits "0" through "9", in the
            // order the cases appear.
            switch (eOutlineShape)
            {
                case EnumOutlineShape.Standard:
                    return "0";
                case EnumOutlineShape.Reverse:
                    return "1";
                case EnumOutlineShape.Gray1:
                    return "2";
                case EnumOutlineShape.Gray2:
                    return "3";
                case EnumOutlineShape.Gray3:
                    return "4";
                case EnumOutlineShape.Shade:
                    return "5";
                case EnumOutlineShape.Reverse_Shade:
                    return "6";
                case EnumOutlineShape.Mirror:
                    return "7";
                case EnumOutlineShape.Italic:
                    return "8";
                case EnumOutlineShape.Reverse_Shade_Italic:
                    return "9";
            }
            // Any EnumOutlineShape value not listed above yields an empty string rather than an
            // exception, so the caller receives an empty parameter.
            return string.Empty;
        }

        /// <summary>
        /// EnumCharSetの値をプリンタ通知文字列に変換します。
        /// </summary>
        /// <param name="eCharSet">文字コードセット</param>
        /// <returns>プリンタ通知文字列</returns>
        private string GetStartCodeValue(EnumCharSet eCharSet)
        {
            // Only the three listed code sets produce a two-character start code. Any other value
            // yields an empty string.
            switch (eCharSet)
            {
                case EnumCharSet.CodeA:
                    return ">G";
                case EnumCharSet.CodeB:
                    return ">H";
                case EnumCharSet.CodeC:
                    return ">I";
            }
            return string.Empty;
        }

        /// <summary>
        /// EnumAddCharDescriptionの値をプリンタ通知文字列に変換します。
        /// </summary>
        /// <param name="eAddCharDescription">人間可読文字</param>
        /// <returns>プリンタ通知文字列</returns>
        private string GetDescriptionPosValue(EnumAddCharDescription eAddCharDescription)
        {
            // None, Top and Bottom map to "0", "1" and "2". Any other value falls through to an
            // empty string.
            switch (eAddCharDescription)
            {
                case EnumAddCharDescription.None:
                    return "0";
                case EnumAddCharDescription.Top:
                    return "1";
                case EnumAddCharDescription.Bottom:
                    return "2";
            }
            return string.Empty;
        }

        /// <summary>
        /// EnumErrorCorrectionLevelの値をプリンタ通知文字列に変換します。
        /// </summary>
        /// <param name="eErrorCorrectionLevel">誤り訂正レベル</param>
        /// <returns>プリンタ通知文字列</returns>
        private string GetErrorCorrectionLevelValue(EnumErrorCorrectionLevel eErrorCorrectionLevel)
        {
            // Each of the four levels maps to its single letter, taken from the prefix of the enum
            // member name (L_7 gives "L", H_30 gives "H").
            switch (eErrorCorrectionLevel)
            {
                case EnumErrorCorrectionLevel.L_7:
                    return "L";
                case EnumErrorCorrectionLevel.M_15:
                    return "M";
                case EnumErrorCorrectionLevel.Q_25:
                    return "Q";
                case EnumErrorCorrectionLevel.H_30:
                    return "H";
            }
            return string.Empty;
        }

        /// <summary>
        /// EnumMicroQRErrorCorrectionLevelの値をプリンタ通知文字列に変換します。
        /// </summary>
        /// <param name="eMicroQRErrorCorrectionLevel">ＭＩＣＲＯ ＱＲ誤り訂正レベル</param>
        /// <returns>プリンタ通知文字列</returns>
        private string GetMicroQRErrorCorrectionLevelValue(EnumMicroQRErrorCorrectionLevel eMicroQRErrorCorrectionLevel)
        {
            // This enum has only three listed cases, L, M and Q. Anything else returns an empty
            // string, so "H" is never produced here.
            switch (eMicroQRErrorCorrectionLevel)
            {
                case EnumMicroQRErrorCorrectionLevel.L_7:
                    return "L";
                case EnumMicroQRErrorCorrectionLevel.M_15:
                    return "M";
                case EnumMicroQRErrorCorrectionLevel.Q_25:
                    return "Q";
            }
            return string.Empty;
        }

        /// <summary>
        /// EnumRMQRErrorCorrectionLevelの値をプリンタ通知文字列に変換します。
        /// </summary>
        /// <param name="eRMQRErrorCorrectionLevel">ｒＭＱＲ誤り訂正レベル</param>
        /// <returns>プリンタ通知文字列</returns>
        private string GetRMQRErrorCorrectionLevelValue(EnumRMQRErrorCorrectionLevel eRMQRErrorCorrectionLevel)
        {
            // Only M_15 and H_30 are mapped, to "M" and "H". Every other value returns an empty
            // string.
            switch (eRMQRErrorCorrectionLevel)
            {
                case EnumRMQRErrorCorrectionLevel.M_15:
                    return "M";
                case EnumRMQRErrorCorrectionLevel.H_30:
                    return "H";
            }
            return string.Empty;
        }

        /// <summary>
        /// 段数固定の値が有効かどうかを判定します。
        /// </summary>
        /// <param name="nRowFixed">ＭＩＣＲＯ ＰＤＦ　段数</param>
        /// <returns>有効な段数の場合はtrue</returns>
        private bool CheckRowFixedValue(int nRowFixed)
        {
            // Accepts only the odd values 7, 9, 11, 13, 15 and 17. For example, 8, 5 and 19 all
            // return false.
            switch (nRowFixed)
            {
                case 7:
                    return true;
                case 9:
                    return true;
                case 11:
                    return true;
                case 13:
                    return true;
                case 15:
                    return true;
                case 17:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// EnumInputModeの値をプリンタ通知文字列に変換します。
        /// </summary>
        /// <param name="eInputMode">入力モード</param>
        /// <returns>プリンタ通知文字列</returns>
        private string GetDataModeValue(EnumInputMode eInputMode)
        {
            // Numeric, AlphaNumeric and Multibyte map to "1", "2" and "3". Other members, such as
            // Auto and Binary used in GetSumbolSubKey, return an empty string.
            switch (eInputMode)
            {
                case EnumInputMode.Numeric:
                    return "1";
                case EnumInputMode.AlphaNumeric:
                    return "2";
                case EnumInputMode.Multibyte:
                    return "3";
            }
            return string.Empty;
        }

        /// <summary>
        /// EnumMAXICodeModeの値をプリンタ通知文字列に変換します。
        /// </summary>
        /// <param name="eMAXICodeMode">MAXICodeのモード</param>
        /// <returns>プリンタ通知文字列</returns>
        private string GetModeValue(EnumMAXICodeMode eMAXICodeMode)
        {
            // The four modes map to the non-contiguous digits 2, 3, 4 and 6, so "0", "1" and "5"
            // are never produced here. Unlisted modes return an empty string.
            switch (eMAXICodeMode)
            {
                case EnumMAXICodeMode.Delivery_Numeric:
                    return "2";
                case EnumMAXICodeMode.Delivery_AlphaNumeric:
                    return "3";
                case EnumMAXICodeMode.Standard:
                    return "4";
                case EnumMAXICodeMode.Reader:
                    return "6";
            }
            return string.Empty;
        }

        /// <summary>
        /// EnumArcの値をプリンタ通知文字列に変換します。
        /// </summary>
        /// <param name="eArc">円弧種別</param>
        /// <returns>プリンタ通知文字列</returns>
        private string GetArcTypeValue(EnumArc eArc)
        {
            // The full circle maps to "0". The four quadrants map to "1" through "4" and the four
            // semicircles to "5" through "8", following the case order.
            switch (eArc)
            {
                case EnumArc.FullCircle:
                    return "0";
                case EnumArc.UpperRightQuadrant:
                    return "1";
                case EnumArc.LowerRightQuadrant:
                    return "2";
                case EnumArc.LowerLeftQuadrant:
                    return "3";
                case EnumArc.UpperLeftQuadrant:
                    return "4";
                case EnumArc.RightSemicircle:
                    return "5";
                case EnumArc.LowerSemicircle:
                    return "6";
                case EnumArc.LeftSemicircle:
                    return "7";
                case EnumArc.UpperSemicircle:
                    return "8";
            }
            return string.Empty;
        }

        /// <summary>
        /// EnumPrintColorの値をプリンタ転送文字列に変換します。
        /// </summary>
        /// <param name="ePrintColor">EnumPrintColorの値</param>
        /// <returns>EnumPrintColorの値を変換したプリンタ転送文字列</returns>
        private string GetGrayscaleValue(EnumPrintColor ePrintColor)
        {
            switch (ePrintColor)
            {
                // 黒または反転の場合は0を返す。
                case EnumPrintColor.Black:
                // Reverse and Red share the code "0" with Black. Only the three gray levels
                // produce non-zero codes.
                case EnumPrintColor.Reverse:
                case EnumPrintColor.Red:
                    return "0";

                // 薄灰色の場合は1を返す。
                case EnumPrintColor.LightGray:
                    // The gray levels rise from light to dark: LightGray gives "1", Gray gives "2"
                    // and DarkGray gives "3".
                    return "1";

                // 灰色の場合は2を返す。
                case EnumPrintColor.Gray:
                    return "2";

                // 濃灰色の場合は3を返す。
                case EnumPrintColor.DarkGray:
                    return "3";
            }
            // Any EnumPrintColor value not listed above returns an empty string.
            return string.Empty;
        }

        /// <summary>
        /// EnumHeadBlockの値をプリンタ通知文字列に変換します。
        /// </summary>
        /// <param name="eHeadBlock">ヘッドブロック</param>
        /// <returns>プリンタ通知文字列</returns>
        private string GetHeadBlockValue(EnumHeadBlock eHeadBlock)
        {
            switch (eHeadBlock)
            {
                // なしの場合は0を返す。
                case EnumHeadBlock.LeftSide:
                    // The code goes by the enum members: LeftSide gives "0", RightSide gives "1"
                    // and BothSides gives "2".
                    return "0";

                // 右側の場合は1を返す。
                case EnumHeadBlock.RightSide:
                    return "1";

                // 両側の場合は2を返す。
                case EnumHeadBlock.BothSides:
                    return "2";
            }
            return string.Empty;
        }

        /// <summary>
        /// EnumInletTypeの値をプリンタ通知文字列に変換します。
        /// </summary>
        /// <param name="eInletType">通信方式</param>
        /// <returns>プリンタ通知文字列</returns>
        private string GetInretTypeValue(EnumInletType eInletType)
        {
            // Two different inlet types map to the same code "2". Only TAG_IT_HF_I gives "3".
            switch (eInletType)
            {
                case EnumInletType.TAG_IT_HF_S:
                case EnumInletType.TAG_IT_HF_F:
                    return "2";
                case EnumInletType.TAG_IT_HF_I:
                    return "3";
            }
            // Inlet types not listed, including I_CODE_SLIX2 which GetRfidHFSubKey checks, return
            // an empty string here.
            return string.Empty;
        }

        /// <summary>
        /// EnumTagErrorIgnoreの値をプリンタ転送文字列に変換します。
        /// </summary>
        /// <param name="eTagErrorIgnore">ICタグ無視</param>
        /// <param name="TagErrorIgnoreNumber">ICタグリトライ回数</param>
        /// <returns>EnumTagErrorIgnoreの値を変換したプリンタ転送文字列</returns>
        private string GetErrorDisregardValue(EnumTagErrorIgnore eTagErrorIgnore, int TagErrorIgnoreNumber)
        {
            // None gives "0" and AutoRetry gives "1". Number gives one digit built from the retry
            // count.
            switch (eTagErrorIgnore)
            {
                case EnumTagErrorIgnore.None:
                    return "0";
                case EnumTagErrorIgnore.AutoRetry:
                    return "1";
                case EnumTagErrorIgnore.Number:
                    // Only the last decimal digit of the count is kept. For example, 12 % 10 = 2
                    // gives "2" and 10 gives "0". A negative count keeps its sign, so -3 gives
                    // "-3".
                    return string.Format("{0:D1}", TagErrorIgnoreNumber % 10);
            }
            return string.Empty;
        }

        /// <summary>
        /// データの文字列の長さを計算します。
        /// </summary>
        /// <param name="sData">データ</param>
        /// <returns>データの文字列の長さ</returns>
        private int GetDataLength(string sData)
        {
            // バイトデータを取得する。
            byte[] oBytes = GetByteData(sData);

            // バイトデータが取得できなかった場合は0を返す。
            if (oBytes == null)
            {
                // A null array from GetByteData is reported as length 0. The result counts encoded
                // bytes, not characters, so it can exceed sData.Length for multibyte text.
                return 0;
            }

            // バイト配列の長さを返す。
            return oBytes.Length;
        }

        /// <summary>
        /// データの文字列の長さを計算します。
        /// </summary>
        /// <param name="sData">データ</param>
        /// <returns>データの文字列の長さ</returns>
        private int GetDataLengthUTF8(string sData)
        {
            // バイトデータを取得する。
            byte[] oBytes = GetByteDataUTF8(sData);

            // バイトデータが取得できなかった場合は0を返す。
            if (oBytes == null)
            {
                // Same as GetDataLength, but the bytes come from GetByteDataUTF8. A null array
                // again counts as 0.
                return 0;
            }

            // バイト配列の長さを返す。
            return oBytes.Length;
        }

        /// <summary>
        /// データの文字列の長さを計算します。
        /// </summary>
        /// <param name="sData">データ</param>
        /// <returns>データの文字列の長さ</returns>
        private int GetDataLengthShiftJIS(string sData)
        {
            // バイトデータを取得する。
            byte[] oBytes = GetByteDataShiftJIS(sData);

            // バイトデータが取得できなかった場合は0を返す。
            if (oBytes == null)
            {
                // Byte count from GetByteDataShiftJIS. A null array counts as 0.
                return 0;
            }

            // バイト配列の長さを返す。
            return oBytes.Length;
        }

        /// <summary>
        /// データの文字列の長さを計算します。
        /// </summary>
        /// <param name="sData">データ</param>
        /// <returns>データの文字列の長さ</returns>
        private int GetDataLengthIBM00858(string sData)
        {
            // バイトデータを取得する。
            byte[] oBytes = GetByteDataIBM00858(sData);

            // バイトデータが取得できなかった場合は0を返す。
            if (oBytes == null)
            {
                // Byte count from GetByteDataIBM00858. A null array counts as 0.
                return 0;
            }

            // バイト配列の長さを返す。
            return oBytes.Length;
        }
 
        /// <summary>
        /// 多言語文字のキャラクタコードを取得します。
        /// </summary>
        /// <returns>多言語文字のキャラクタコード</returns>
        private int GetMultilingualCharCode()
        {
            // Returns the constant 1 whatever the builder state or font.
            return 1;
        }
        /// <summary>
        /// スケーラブル文字のキャラクタコードを取得します。
        /// </summary>
        /// <returns>スケーラブル文字のキャラクタコード</returns>
        private int GetScalableCharCode()
        {
            // Returns the constant 1, the same fixed value as GetMultilingualCharCode.
            return 1;
        }

        /// <summary>
        /// 多言語文字の文字セットを取得します。
        /// </summary>
        /// <param name="oFont">プリンタフォント情報</param>
        /// <returns>多言語文字の文字セット</returns>
        private string GetMultilingualCharSet(Font oFont)
        {
            // oFont and oFont.Multilingual must be non-null, because they are dereferenced without
            // a check. A null or empty charset is normalised to string.Empty, so the result is
            // never null.
            if (!string.IsNullOrEmpty(oFont.Multilingual.Charset))
            {
                return oFont.Multilingual.Charset;
            }
            return string.Empty;
        }

        /// <summary>
        /// スケーラブル文字の文字セットを取得します。
        /// </summary>
        /// <param name="oFont">プリンタフォント情報</param>
        /// <returns>スケーラブル文字の文字セット</returns>
        private string GetScalabeCharSet(Font oFont)
        {
            // oFont and oFont.ScalableFont must be non-null. A null or empty FontFileName becomes
            // string.Empty, so callers always get a non-null string.
            if (!string.IsNullOrEmpty(oFont.ScalableFont.FontFileName))
            {
                return oFont.ScalableFont.FontFileName;
            }
            return string.Empty;
        }

        /// <summary>
        /// 多言語文字の文字修飾を取得します。
        /// </summary>
        /// <param name="oPrinterFontSettings">プリンタフォント設定</param>
        /// <returns>多言語文字の文字修飾</returns>
        private int GetMultilingualModification(PrinterFontSettings oPrinterFontSettings)
        {
            // Encoding for multilingual fonts: bold only gives 2, italic only gives 1, both give 3
            // and neither gives 0.
            if (oPrinterFontSettings.IsBold && !oPrinterFontSettings.IsItalic)
            {
                return 2;
            }
            else if (!oPrinterFontSettings.IsBold && oPrinterFontSettings.IsItalic)
            {
                return 1;
            }
            else if (oPrinterFontSettings.IsBold && oPrinterFontSettings.IsItalic)
            {
                return 3;
            }
            return 0;
        }

        /// <summary>
        /// スケーラブル文字の文字修飾を取得します。
        /// </summary>
        /// <param name="oPrinterFontSettings">プリンタフォント設定</param>
        /// <returns>スケーラブル文字の文字修飾</returns>
        private int GetScalableModification(PrinterFontSettings oPrinterFontSettings)
        {
            // The bold and italic codes are swapped compared with GetMultilingualModification:
            // bold only gives 1 and italic only gives 2. Both still give 3 and neither gives 0.
            if (oPrinterFontSettings.IsBold && !oPrinterFontSettings.IsItalic)
            {
                return 1;
            }
            else if (!oPrinterFontSettings.IsBold && oPrinterFontSettings.IsItalic)
            {
                return 2;
            }
            else if (oPrinterFontSettings.IsBold && oPrinterFontSettings.IsItalic)
            {
                return 3;
            }
            return 0;
        }

        /// <summary>
        /// サブキー文字列を取得します。
        /// </summary>
        /// <returns>サブキー文字列</returns>
        private string GetGraphicCommandSubKey()
        {
            // ＭＬコンポーネントの機能でない場合は空文字を返す。
            if (!this.IsMLComponent)
            {
                // Outside ML component mode no subkey applies, whatever the graphic-conversion
                // setting says.
                return string.Empty;
            }

            // ＭＬコンポーネントの機能の場合かつグラフィックコマンド化が有効の場合は
            // ＭＬコンポーネントの機能のサブキーを取得する。
            if (!this.MLComponentPrintInfo.IsGraphicCommandConvert)
            {
                // MLComponentPrintInfo is read only after IsMLComponent has been confirmed, so
                // this order of checks matters.
                return string.Empty;
            }

            // Returns a fixed key name only when both conditions hold.
            return "IsGraphicCommandConvert";
        }

        /// <summary>
        /// プリンタフォントの設定情報からサブキー文字列を取得します。
        /// </summary>
        /// <param name="oPrinterFont">プリンタフォント情報</param>
        /// <param name="oPrinterFontSettings">プリンタフォント設定</param>
        /// <returns>プリンタフォントのサブキー文字列</returns>
        private string GetPrinterFontSubKey(Font oPrinterFont, PrinterFontSettings oPrinterFontSettings)
        {
            // All four effective flags are computed up front from the font and its settings, even
            // though each font type below uses only some of them.
            bool bActualSmoothing = IsActualSmoothing(oPrinterFont, oPrinterFontSettings);
            bool bActualBold = IsActualBold(oPrinterFont, oPrinterFontSettings);
            bool bActualVertical = IsActualVertical(oPrinterFont, oPrinterFontSettings);
            bool bActualProportional = IsActualProportional(oPrinterFont, oPrinterFontSettings);

            // For Kanji fonts the key joins the active flags: vertical first, then smoothing, then
            // bold. For example, smoothing on, bold on and vertical off gives "Smoothing & Bold".
            // All three off matches no branch and falls to null.
            if (oPrinterFont.FontBasic.Type == EnumFontTypes.Kanji)
            {
                // 文字サイズ滑らか補正：有、文字サイズ太字補正：無、縦方向：無
                if (bActualSmoothing && bActualBold == false && bActualVertical == false)
                {
                    return "Smoothing";
                }
                // 文字サイズ滑らか補正：無、文字サイズ太字補正：有、縦方向：無
                if (bActualSmoothing == false && bActualBold && bActualVertical == false)
                {
                    return "Bold";
                }
                // 文字サイズ滑らか補正：有、文字サイズ太字補正：有、縦方向：無
                if (bActualSmoothing && bActualBold && bActualVertical == false)
                {
                    return "Smoothing & Bold";
                }
                // 文字サイズ滑らか補正：無、文字サイズ太字補正：無、縦方向：有
                if (bActualSmoothing == false && bActualBold == false && bActualVertical)
                {
                    return "Vertical";
                }
                // 文字サイズ滑らか補正：有、文字サイズ太字補正：無、縦方向：有
                if (bActualSmoothing && bActualBold == false && bActualVertical)
                {
                    return "Vertical & Smoothing";
                }
                // 文字サイズ滑らか補正：無、文字サイズ太字補正：有、縦方向：有
                if (bActualSmoothing == false && bActualBold && bActualVertical)
                {
                    return "Vertical & Bold";
                }
                // 文字サイズ滑らか補正：有、文字サイズ太字補正：有、縦方向：あり
                if (bActualSmoothing && bActualBold && bActualVertical)
                {
                    return "Vertical & Smoothing & Bold";
                }
            }
            else if (oPrinterFont.FontBasic.Type == EnumFontTypes.Outline)
            {
                // プロポーショナルの場合
                if (bActualProportional)
                {
                    // Outline fonts have a key only when proportional. Otherwise they fall through
                    // to null.
                    return "Proportional";
                }
            }
            else if (oPrinterFont.FontBasic.Type == EnumFontTypes.OutlineKanji)
            {
                // 縦方向印刷が有効の場合
                if (bActualVertical)
                {
                    // OutlineKanji fonts use only the vertical flag. Smoothing and bold do not
                    // affect their key.
                    return "Vertical";
                }
            }

            // Null, not an empty string, means that no subkey applies. This differs from
            // GetGraphicCommandSubKey and the RFID methods, which return string.Empty for that
            // case.
            return null;

        }

        /// <summary>
        /// バーコードの設定情報からサブキー文字列を取得します。
        /// </summary>
        /// <param name="BarcodeTypeString">バーコード種類の文字列</param>
        /// <param name="AddCharDescription">付随文字</param>
        /// <param name="BarRatio">バーライン幅比率</param>
        /// <param name="MicroPDFMode">MICRO PDF情報作成モード</param>
        /// <param name="InputMode">入力モード</param>
        /// <param name="QRcodeVersion">型式flase：Ａｕｔｏ、true：Ｖｅｒｓｉｏｎ</param>
        /// <param name="RowFixed">段数固定の有無</param>
        /// <returns>バーコードのサブキー文字列</returns>
        private string GetSumbolSubKey(string BarcodeTypeString, EnumAddCharDescription? AddCharDescription, EnumBarRatio? BarRatio, EnumMicroPDFMode? MicroPDFMode, EnumInputMode? InputMode, bool? QRcodeVersion, bool? RowFixed)
        {

            // GuardBar付の場合
            if (this.m_oSubKeyGuardbarSymbol.Contains(BarcodeTypeString))
            {
                // 付随情報が空の場合
                if (AddCharDescription == null)
                {
                    // The symbol sets are tested in a fixed order, and only the first set that
                    // contains BarcodeTypeString is used. The parameter required by that set must
                    // be non-null.
                    throw new ArgumentNullException();
                }

                // GuardBarがありの場合
                if (HasGuardbar(AddCharDescription.Value))
                {
                    // When HasGuardbar is false, control leaves the if/else chain and the method
                    // returns null.
                    return "Guardbar";
                }
            }
            // ファインレシオ付の場合
            else if (this.m_oSubKeyRatioSymbol.Contains(BarcodeTypeString))
            {
                // バーライン幅比率が空の場合
                if (BarRatio == null)
                {
                    // Symbols in the ratio set must supply BarRatio.
                    throw new ArgumentNullException();
                }

                // バーライン幅比率が存在する場合
                if (BarRatio != null)
                {
                    // バーライン幅比率が1:2のとき
                    if (BarRatio == EnumBarRatio.Narrow1_Wide2)
                    {
                        // The four known ratios map to "1:2", "1:3", "2:5" and "Free". Any other
                        // value reaches the ArgumentException below.
                        return "1:2";
                    }

                    // バーライン幅比率が1:3のとき
                    if (BarRatio == EnumBarRatio.Narrow1_Wide3)
                    {
                        return "1:3";
                    }

                    // バーライン幅比率が2:5のとき
                    if (BarRatio == EnumBarRatio.Narrow2_Wide5)
                    {
                        return "2:5";
                    }

                    // バーライン幅比率が任意幅のとき
                    if (BarRatio == EnumBarRatio.AnyRatio)
                    {
                        return "Free";
                    }
                }
                // Reached only when BarRatio is non-null but matches none of the four listed
                // ratios.
                throw new ArgumentException();
            }
            // MicroPDF付の場合
            else if (this.m_oSubKeyDataSymbol.Contains(BarcodeTypeString))
            {
                // Symbols in the data-mode set must supply MicroPDFMode.
                if (MicroPDFMode == null)
                {
                    throw new ArgumentNullException();
                }

                // MicroPDFの場合
                if (MicroPDFMode != null)
                {
                    // NormalModeの場合
                    if (MicroPDFMode == EnumMicroPDFMode.Normal)
                    {
                        // Normal maps to "standard" and Binary maps to the Subkey.Binary constant.
                        // Any other mode throws ArgumentException.
                        return "standard";
                    }

                    // Binaryの場合
                    if (MicroPDFMode == EnumMicroPDFMode.Binary)
                    {
                        return Subkey.Binary;
                    }
                }
                throw new ArgumentException();
            }
            // オートサイズ付の場合
            else if (this.m_oSubKeyAutoSymbol.Contains(BarcodeTypeString))
            {
                // Symbols in the auto-size set need both InputMode and QRcodeVersion. If either is
                // null, ArgumentNullException is thrown.
                if (InputMode == null ||
                    QRcodeVersion == null)
                {
                    throw new ArgumentNullException();
                }

                string Autosub = string.Empty;
                // Numeric, AlphaNumeric and Multibyte all share the "Manual" key. When
                // QRcodeVersion is true, " & Version" is added to the base word. For example, Auto
                // with true gives "Auto & Version" and Binary with false gives "Binary".
                switch (InputMode)
                {
                    // Manualonlyの場合
                    case EnumInputMode.Numeric:
                    case EnumInputMode.AlphaNumeric:
                    case EnumInputMode.Multibyte:
                        if (QRcodeVersion == true)
                        {
                            Autosub = "Manual & Version";
                        }
                        else
                        {
                            Autosub = "Manual";
                        }
                        break;

                    // Autoの場合
                    case EnumInputMode.Auto:
                        if (QRcodeVersion == true)
                        {
                            Autosub = "Auto & Version";
                        }
                        else
                        {
                            Autosub = "Auto";
                        }
                        break;

                    // バイナリの場合
                    case EnumInputMode.Binary:
                        if (QRcodeVersion == true)
                        {
                            Autosub = "Binary & Version";
                        }
                        else
                        {
                            Autosub = "Binary";
                        }
                        break;

                    // Any InputMode other than the five listed throws ArgumentException.
                    default:
                        // 存在しない場合、例外を返却する。
                        throw new ArgumentException();
                }
                return Autosub;
            }
            // 段数固定切り換え
            else if (this.m_oSubKeyRowFixedSymbol.Contains(BarcodeTypeString))
            {
                // Unlike the other sets, this branch accepts a null RowFixed and treats it as
                // false, so it returns "Auto" instead of throwing.
                if (RowFixed != null && RowFixed == true)
                {
                    return "Auto & RowFixed";
                }
                return "Auto";
            }
            // A symbol in none of the five sets has no subkey and returns null.
            return null;
        }

        /// <summary>
        /// IC情報設定からサブキー文字列を取得します。
        /// </summary>
        /// <param name="oRfid">IC情報設定</param>
        /// <returns>IC情報設定のサブキー文字列</returns>
        private string GetRfidHFSubKey(Rfid oRfid)
        {
            // The key is built from two independent conditions joined with " & ". If neither
            // holds, the result is an empty string.
            string sSubKey = string.Empty;

            
            if (oRfid.IsUseRemoveTrailingSpacesInputFormat)
            {
                // "HEX" is set only when trailing-space removal is enabled and the input format is
                // HEX or BINARY. Other formats leave the key empty at this point.
                if (oRfid.InputFormat == EnumInputFormat.HEX ||
                    oRfid.InputFormat == EnumInputFormat.BINARY)
                {
                    sSubKey = "HEX";
                }
            }
            if (oRfid.InletType == EnumInletType.I_CODE_SLIX2)
            {
                // The inlet tag is added after any HEX part. For example, both conditions give
                // "HEX & ICT01" and only the inlet condition gives "ICT01".
                sSubKey = string.IsNullOrEmpty(sSubKey) ? "ICT01" : sSubKey + " & ICT01";
            }
            

            return sSubKey;
        }

        /// <summary>
        /// IC情報設定からサブキー文字列を取得します。
        /// </summary>
        /// <param name="oRfid">IC情報設定</param>
        /// <returns>IC情報設定のサブキー文字列</returns>
        private string GetRfidSubKey(Rfid oRfid)
        {
            // The key starts with "UHF" or "HF". Optional parts are then added in a fixed order:
            // WSB, chip name, Lock, Access, Kill, Fsw.
            string sSubKey = string.Empty;
            UHFSettings oUHFSettings = null;

            bool bIsUHF = false;

            // Having UHFSettings is not enough to count as UHF; the band must also be
            // EnumCommunicationBand.UHF. oUHFSettings is kept either way, so the parts below can
            // also be added after "HF".
            if (oRfid.CommunicationBandSettings is UHFSettings)
            {
                oUHFSettings = (oRfid.CommunicationBandSettings as UHFSettings);
                if (oUHFSettings.CommunicationBand == EnumCommunicationBand.UHF)
                {
                    bIsUHF = true;
                }
            }

            if (bIsUHF)
            {
                sSubKey = "UHF";
            }
            else
            {
                sSubKey = "HF";
            }

            if (oUHFSettings != null)
            {
                // WSB is added only when UserStartBlock is positive and the chip is None or M750.
                if (oUHFSettings.UserStartBlock > 0)
                {
                    if (oUHFSettings.ICChip == EnumICChip.None ||
                        oUHFSettings.ICChip == EnumICChip.M750)
                    {
                        sSubKey += " & WSB";
                    }
                }
            }

            if (oUHFSettings != null)
            {
                // With chip None, Lock is added when either data protection or the disable
                // password is on. Access is added when either lock is PasswordLock. Kill is added
                // only with the disable password. For example, protection on with EPC
                // PasswordLock, no disable password and transport enabled gives "UHF & None & Lock
                // & Access & Fsw".
                if (oUHFSettings.ICChip == EnumICChip.None)
                {
                    sSubKey += " & None";
                    if (oUHFSettings.ICTagDataProtection || oUHFSettings.ICTagDisablePassword)
                    {
                        sSubKey += " & Lock";
                        if (oUHFSettings.DataProtectionLockEPC == EnumDataProtectionLock.PasswordLock ||
                            oUHFSettings.DataProtectionLockUSER == EnumDataProtectionLock.PasswordLock)
                        {
                            sSubKey += " & Access";
                        }
                        if (oUHFSettings.ICTagDisablePassword)
                        {
                            sSubKey += " & Kill";
                        }
                    }
                    // Fsw is added whenever paper transport is not disabled. Each chip branch
                    // repeats this check.
                    if (oUHFSettings.DisablePaperTransport == false)
                    {
                        sSubKey = sSubKey + " & Fsw";
                    }

                }
                else if (oUHFSettings.ICChip == EnumICChip.MonzaR6)
                {
                    sSubKey = sSubKey + " & MonzaR6";
                    if (oUHFSettings.ICTagDataProtection)
                    {
                        sSubKey = sSubKey + " & Lock";
                    }
                    if (oUHFSettings.DisablePaperTransport == false)
                    {
                        sSubKey = sSubKey + " & Fsw";
                    }
                }
                else if (oUHFSettings.ICChip == EnumICChip.M730)
                {
                    sSubKey = sSubKey + " & M730";
                    if (oUHFSettings.ICTagDataProtection)
                    {
                        sSubKey = sSubKey + " & Lock";
                        if (oUHFSettings.DataProtectionLockEPC == EnumDataProtectionLock.PasswordLock ||
                            oUHFSettings.DataProtectionLockUSER == EnumDataProtectionLock.PasswordLock)
                        {
                            sSubKey += " & Access";
                        }
                    }
                    if (oUHFSettings.DisablePaperTransport == false)
                    {
                        sSubKey = sSubKey + " & Fsw";
                    }
                }
                else if (oUHFSettings.ICChip == EnumICChip.M750)
                {
                    sSubKey = sSubKey + " & M750";
                    if (oUHFSettings.ICTagDataProtection)
                    {
                        sSubKey = sSubKey + " & Lock";
                        if (oUHFSettings.DataProtectionLockEPC == EnumDataProtectionLock.PasswordLock ||
                            oUHFSettings.DataProtectionLockUSER == EnumDataProtectionLock.PasswordLock)
                        {
                            sSubKey += " & Access";
                        }
                    }
                    if (oUHFSettings.DisablePaperTransport == false)
                    {
                        sSubKey = sSubKey + " & Fsw";
                    }
                }
            }
            // Chips not listed in the chain keep only the base part and a possible WSB part.
            return sSubKey;
        }

        /// <summary>
        /// 順次発行プリンタ情報を取得します。
        /// </summary>
        /// <param name="eReference">参照値フラグ</param>
        /// <param name="oNumber">変数番号</param>
        /// <returns>順次発行プリンタ情報</returns>
        private SequencePrinterInfo GetSequencePrinterInfo(EnumVariableReference eReference, VariableNumber oNumber)
        {
            // Searches m_oSequencePrinterInfos in order, matching on both the reference flag and
            // the item number, with the item number compared through Equals.
            IEnumerable<SequencePrinterInfo> oQuery =
                from oInfo in m_oSequencePrinterInfos
                where oInfo.Reference == eReference &&
                    oInfo.ItemNumber.Equals(oNumber)
                select oInfo;

            // Returns the first match if there are duplicates, and null when nothing matches.
            return oQuery.FirstOrDefault<SequencePrinterInfo>();
        }

        /// <summary>
        /// 回転方向と位置、プリンタ情報から補正後の位置を計算します。
        /// </summary>
        /// <param name="eRotation">回転方向</param>
        /// <param name="nLocateX">X方向の座標</param>
        /// <param name="nLocateY">Y方向の座標</param>
        /// <returns>計算後の座標</returns>
        private IntPoint CalculatePoint(EnumRotation eRotation, int nLocateX, int nLocateY, DesignSettings oDesignSettings)
        {
            // 戻り値を宣言します。
            IntPoint oPresult = new IntPoint(nLocateX, nLocateY);
            // nOriginX stays 0 unless the A1 path sets it for a Right or Center base point. It is
            // subtracted only when positive.
            int nOriginX = 0;

            // プリンタ情報を宣言します。
            PrinterInfo oPrinterInfo = m_oPrinter.PrinterInfo;
            // Coordinates cannot be computed without printer info, so this throws instead of
            // falling back to defaults.
            if (oPrinterInfo == null)
            {
                throw new InvalidOperationException();
            }

            // 基本情報を宣言します。
            BasicInfo oBasicInfo = m_oPrinter.BasicInfo;

            // ラベルシートサイズをドットに変換します。
            int nSheetWidth;
            int nSheetHeight;
            // Without design sheet settings, the size comes from m_oSheetSettings. Otherwise the
            // design size is used, the height is corrected through the ref call, and then it is
            // capped.
            if (oDesignSettings == null || oDesignSettings.SheetSettings == null)
            {
                // オフセット補正前のサイズで計算する
                nSheetWidth = oPrinterInfo.Device.MM2Dot(m_oSheetSettings.SheetWidth);
                nSheetHeight = oPrinterInfo.Device.MM2Dot(m_oSheetSettings.SheetHeight);
            }
            else
            {
                // オフセット補正で調整後のフイルムの隙間を考慮
                nSheetWidth = oPrinterInfo.Device.MM2Dot(oDesignSettings.SheetSettings.SheetWidth);
                nSheetHeight = oPrinterInfo.Device.MM2Dot(oDesignSettings.SheetSettings.SheetHeight);

                // The height is passed by ref and may be changed before the cap is applied.
                CorrectVariableLabelSheetHeight(oDesignSettings, false, ref nSheetHeight);

                // Upper limit in dots for the sheet height.
                decimal nMaxYdot = GetMaxYdotParameter(oDesignSettings);

                // シートの長さがOverDriveで有効な値(¥nYGPTY)を上回る場合は、有効値に丸め込む。
                if (nSheetHeight > nMaxYdot)
                {
                    // The decimal cap is cast to int, which drops any fractional part. For
                    // example, a height of 1200 dots with a limit of 1000 becomes 1000.
                    nSheetHeight = (int)nMaxYdot;
                }
            }

            // 原点がシート外の場合は印刷しない。
            if (oPresult.X < 0 || oPresult.X > nSheetWidth || oPresult.Y < 0 || oPresult.Y > nSheetHeight)
            {
                // This check runs before any offset is applied. A point exactly on the right or
                // bottom edge passes, while negative values or values beyond the edge throw.
                throw new BodyCommandBuilderException("E_OutsidePaper");
            }

            // 印刷可能幅を取得します。
            int nPrintableWidth = oPrinterInfo.Area.Width;
            // The expanded width is used only when the user asked for expansion and the printer
            // area supports it.
            if (m_oPrintDetailSettings.IsPrintAreaExpansion && oPrinterInfo.Area.CanExpand)
            {
                nPrintableWidth = oPrinterInfo.Area.ExpandWidth;
            }

            // RFxxx用の位置補正を行う。
            if (m_oPrinter.PrinterInfo.Device.RightFeed == false)
            {
                // ＭＬコンポーネント機能でない場合。
                if (!this.IsMLComponent)
                {
                    // For devices that are not right-feed, the offsets from the detail settings
                    // are added as they are. They are not converted from millimetres here.
                    oPresult.Y = oPresult.Y + m_oPrintDetailSettings.OffsetV;
                    oPresult.X = oPresult.X + m_oPrintDetailSettings.OffsetH;
                }
                // ＭＬコンポーネントの場合。
                else
                {
                    // In ML component mode, an offset of 5000 or less is treated as millimetres
                    // and converted with MM2Dot. A larger value makes the code use the
                    // detail-settings offset instead. For example, 2.5 adds MM2Dot(2.5), while
                    // 6000 adds OffsetV.
                    if (this.MLComponentPrintInfo.OffsetY <= 5000d)
                    {
                        // Uses the millimetre offset from the ML component, converted to dots for
                        // this device.
                        oPresult.Y = oPresult.Y + m_oPrinter.PrinterInfo.Device.MM2Dot(this.MLComponentPrintInfo.OffsetY);
                    }
                    else
                    {
                        oPresult.Y = oPresult.Y + m_oPrintDetailSettings.OffsetV;
                    }

                    if (this.MLComponentPrintInfo.OffsetX <= 5000d)
                    {
                        // X follows the same 5000 threshold rule as Y, checked on its own.
                        oPresult.X = oPresult.X + m_oPrinter.PrinterInfo.Device.MM2Dot(this.MLComponentPrintInfo.OffsetX);
                    }
                    else
                    {
                        oPresult.X = oPresult.X + m_oPrintDetailSettings.OffsetH;
                    }
                }
            }
            // The builder-level offsets m_nOffsetV and m_nOffsetH are added on every path,
            // regardless of feed type or ML mode.
            oPresult.Y = oPresult.Y + m_nOffsetV;
            oPresult.X = oPresult.X + m_nOffsetH;


            // The A1 path adds label gaps and subtracts a computed origin. The other path converts
            // coordinates through a formula chosen by the base point.
            if (m_bIsA1Enabled)
            {

                // Forward adds LabelGapV to Y only for IMarkLabel sheets with a bottom sensor, and
                // adds LabelGapL to X only for label sheets.
                switch (m_oPrintDetailSettings.SheetDirection)
                {
                    // ［印刷方向：表面（奥）］の場合は、X座標／Y座標それぞれについて
                    // ［ラベルギャップ］の「右」の値を全て加算します（RFID以外の外部連動センサーの場合、Y座標は加算しません）。
                    case EnumSheetDirection.Forward:
                        // シートの場合
                        if (m_oSheetSettings.SensorType == EnumSensorTypes.IMarkLabel)
                        {
                            // RFID以外の外部連動センサー、下蔵または外付の場合。
                            if (m_oPrinter.PrinterInfo.Device.IMarkSensorPos == EnumIMarkSensorPosTypes.Bottom)
                            {
                                // Y座標の場合
                                oPresult.Y = oPresult.Y + m_oPrintDetailSettings.LabelGapV;
                            }
                        }
                        if (m_oSheetSettings.SheetType == EnumSheetType.Label)
                        {
                            // X座標の場合
                            oPresult.X = oPresult.X + m_oPrintDetailSettings.LabelGapL;
                        }
                        // The origin is the horizontal gap between the sheet and the printable
                        // area. For a Center base point on a non-label sheet 800 dots wide with
                        // 640 printable, it is (800 - 640) / 2 = 80, so X is reduced by 80. A Left
                        // base point leaves it at 0.
                        switch (oPrinterInfo.Device.BasePoint)
                        {
                            case EnumBasePointTypes.Right:
                                // シートの場合
                                if (m_oSheetSettings.SheetType == EnumSheetType.Label)
                                {
                                    // For labels, both side gaps widen the sheet before the
                                    // printable width and the invalid right margin are subtracted.
                                    nOriginX = nSheetWidth + m_oPrintDetailSettings.LabelGapR + m_oPrintDetailSettings.LabelGapL - nPrintableWidth - oPrinterInfo.Area.InvalidRight;
                                }
                                else
                                {
                                    nOriginX = nSheetWidth - nPrintableWidth - oPrinterInfo.Area.InvalidRight;
                                }
                                break;
                            case EnumBasePointTypes.Center:
                                // シートの場合
                                if (m_oSheetSettings.SheetType == EnumSheetType.Label)
                                {
                                    nOriginX = (nSheetWidth + m_oPrintDetailSettings.LabelGapR + m_oPrintDetailSettings.LabelGapL - nPrintableWidth) / 2;
                                }
                                else
                                {
                                    nOriginX = (nSheetWidth - nPrintableWidth) / 2;
                                }
                                break;
                        }

                        // 右フィード型の場合。
                        if (oPrinterInfo.Device.RightFeed &&
                            m_oPrintDetailSettings.IsRightFlow)
                        {
                            // Right-feed devices with right flow subtract InvalidRight and skip
                            // the origin. Otherwise the origin is subtracted only when positive,
                            // so a sheet narrower than the printable area leaves X unchanged.
                            oPresult.X = oPresult.X - oPrinterInfo.Area.InvalidRight;
                        }
                        else if (nOriginX > 0)
                        {
                            oPresult.X = oPresult.X - nOriginX;
                        }

                        break;

                    // ［印刷方向：裏面（手前）］の場合は、X座標／Y座標それぞれについて
                    // ［ラベルギャップ］の「左」の値を全て加算します。
                    case EnumSheetDirection.Backward:
                        // シートの場合
                        if (m_oSheetSettings.SensorType == EnumSensorTypes.IMarkLabel)
                        {
                            // RFID以外の外部連動センサー、下蔵または外付の場合。
                            if (m_oPrinter.PrinterInfo.Device.IMarkSensorPos == EnumIMarkSensorPosTypes.Bottom)
                            {
                                // Y座標の場合
                                oPresult.Y = oPresult.Y - m_oPrintDetailSettings.LabelGapV;
                            }
                        }
                        // Backward mirrors Y against the sheet height after the gap adjustment.
                        // For example, height 1000 and Y 150 gives 850.
                        oPresult.Y = nSheetHeight - oPresult.Y;

                        // シートの場合
                        if (m_oSheetSettings.SheetType == EnumSheetType.Label)
                        {
                            // X座標の場合
                            oPresult.X = (nSheetWidth + m_oPrintDetailSettings.LabelGapL) - oPresult.X;
                        }
                        else
                        {
                            // X座標の場合
                            oPresult.X = nSheetWidth - oPresult.X;
                        }
                        // The origin is computed with the same formulas as in the Forward case,
                        // but from the already mirrored X.
                        switch (oPrinterInfo.Device.BasePoint)
                        {
                            case EnumBasePointTypes.Right:
                                // シートの場合
                                if (m_oSheetSettings.SheetType == EnumSheetType.Label)
                                {
                                    nOriginX = nSheetWidth + m_oPrintDetailSettings.LabelGapR + m_oPrintDetailSettings.LabelGapL - nPrintableWidth - oPrinterInfo.Area.InvalidRight;
                                }
                                else
                                {
                                    nOriginX = nSheetWidth - nPrintableWidth - oPrinterInfo.Area.InvalidRight;
                                }
                                break;
                            case EnumBasePointTypes.Center:
                                // シートの場合
                                if (m_oSheetSettings.SheetType == EnumSheetType.Label)
                                {
                                    nOriginX = (nSheetWidth + m_oPrintDetailSettings.LabelGapR + m_oPrintDetailSettings.LabelGapL - nPrintableWidth) / 2;
                                }
                                else
                                {
                                    nOriginX = (nSheetWidth - nPrintableWidth) / 2;
                                }
                                break;
                        }

                        // The flag defaults to true. It is read from the detail settings only when
                        // a layout file is present and passes IsFileVersionAtLeast, so a null
                        // layout file keeps the default.
                        bool bClearingHorizontalAlignValid = true;
                        if (this.m_oLayoutFile != null && this.m_oLayoutFile.IsFileVersionAtLeast(8, EnumMLFileFormat.MLV6, true))
                        {
                            // ver05.08.01, ver06.05.06以前はクリアしなったので、
                            // ver07.05.01以前、かつ、ver5.08.01, ver6.05.06以前はクリアしないように
                            bClearingHorizontalAlignValid = m_oPrintDetailSettings.IsClearingHorizontalAlignment;
                        }

                        // 右フィード型の場合。
                        if (oPrinterInfo.Device.RightFeed &&
                            m_oPrintDetailSettings.IsRightFlow)
                        {
                            // In backward right-feed mode, InvalidRight is subtracted only when
                            // the clearing flag is true.
                            if (bClearingHorizontalAlignValid)
                            {
                                oPresult.X = oPresult.X - oPrinterInfo.Area.InvalidRight;
                            }
                        }
                        else
                        {
                            if (nOriginX > 0)
                            {
                                oPresult.X = oPresult.X - nOriginX;
                            }

                            // For a Right base point, InvalidRight is also subtracted after the
                            // origin, again only when the clearing flag allows it.
                            if (oPrinterInfo.Device.BasePoint == EnumBasePointTypes.Right)
                            {
                                if (bClearingHorizontalAlignValid)
                                {
                                    // 印刷エリア外へのズレ分を減算する
                                    oPresult.X = oPresult.X - oPrinterInfo.Area.InvalidRight;
                                }
                            }
                        }
                        break;
                }
            }
            else
            {
                // Without A1, each base point and direction pair has its own closed formula.
                // nOriginX is not used on this path.
                switch (oPrinterInfo.Device.BasePoint)
                {
                    case EnumBasePointTypes.Right:
                        switch (m_oPrintDetailSettings.SheetDirection)
                        {
                            case EnumSheetDirection.Forward:
                                // シートの場合
                                if (m_oSheetSettings.SensorType == EnumSensorTypes.IMarkLabel)
                                {
                                    // RFID以外の外部連動センサー、下蔵または外付の場合。
                                    if (m_oPrinter.PrinterInfo.Device.IMarkSensorPos == EnumIMarkSensorPosTypes.Bottom)
                                    {
                                        // Y座標の場合
                                        oPresult.Y = oPresult.Y + m_oPrintDetailSettings.LabelGapV;
                                    }
                                }
                                // シートの場合
                                if (m_oSheetSettings.SheetType == EnumSheetType.Label)
                                {
                                    // X座標の場合
                                    oPresult.X = oPresult.X - m_oPrintDetailSettings.LabelGapR;
                                }
                                // Converts X to a position measured from the printable area. For
                                // example, printable 640, InvalidRight 10, sheet 800 and X 200
                                // give 640 + 10 - 800 + 200 = 50.
                                oPresult.X = nPrintableWidth + oPrinterInfo.Area.InvalidRight - nSheetWidth + oPresult.X;
                                break;
                            case EnumSheetDirection.Backward:
                                // シートの場合
                                if (m_oSheetSettings.SensorType == EnumSensorTypes.IMarkLabel)
                                {
                                    // RFID以外の外部連動センサー、下蔵または外付の場合。
                                    if (m_oPrinter.PrinterInfo.Device.IMarkSensorPos == EnumIMarkSensorPosTypes.Bottom)
                                    {
                                        // Y座標の場合
                                        oPresult.Y = oPresult.Y - m_oPrintDetailSettings.LabelGapV;
                                    }
                                }
                                oPresult.Y = nSheetHeight - oPresult.Y;
                                // シートの場合
                                if (m_oSheetSettings.SheetType == EnumSheetType.Label)
                                {
                                    // X座標の場合
                                    oPresult.X = oPresult.X + m_oPrintDetailSettings.LabelGapL;
                                }
                                // Backward with a Right base point: X is mirrored within the
                                // printable width after LabelGapL is added. For example, 640 - 200
                                // = 440.
                                oPresult.X = nPrintableWidth - oPresult.X;
                                break;
                        }
                        break;
                    case EnumBasePointTypes.Left:
                        switch (m_oPrintDetailSettings.SheetDirection)
                        {
                            case EnumSheetDirection.Forward:
                                // シートの場合
                                if (m_oSheetSettings.SensorType == EnumSensorTypes.IMarkLabel)
                                {
                                    // RFID以外の外部連動センサー、下蔵または外付の場合。
                                    if (m_oPrinter.PrinterInfo.Device.IMarkSensorPos == EnumIMarkSensorPosTypes.Bottom)
                                    {
                                        // Y座標の場合
                                        oPresult.Y = oPresult.Y + m_oPrintDetailSettings.LabelGapV;
                                    }
                                }
                                // シートの場合
                                if (m_oSheetSettings.SheetType == EnumSheetType.Label)
                                {
                                    // X座標の場合
                                    oPresult.X = oPresult.X + m_oPrintDetailSettings.LabelGapL;
                                }
                                // Forward with a Left base point only adds the left label gap and
                                // removes the invalid left margin.
                                oPresult.X = oPresult.X - oPrinterInfo.Area.InvalidLeft;
                                break;
                            case EnumSheetDirection.Backward:
                                // シートの場合
                                if (m_oSheetSettings.SensorType == EnumSensorTypes.IMarkLabel)
                                {
                                    // RFID以外の外部連動センサー、下蔵または外付の場合。
                                    if (m_oPrinter.PrinterInfo.Device.IMarkSensorPos == EnumIMarkSensorPosTypes.Bottom)
                                    {
                                        // Y座標の場合
                                        oPresult.Y = oPresult.Y - m_oPrintDetailSettings.LabelGapV;
                                    }
                                }
                                oPresult.Y = nSheetHeight - oPresult.Y;
                                // シートの場合
                                if (m_oSheetSettings.SheetType == EnumSheetType.Label)
                                {
                                    // X座標の場合
                                    oPresult.X = oPresult.X - m_oPrintDetailSettings.LabelGapR;
                                }
                                // Backward with a Left base point mirrors X against the sheet
                                // width minus InvalidLeft. For example, 800 - 8 - 200 = 592.
                                oPresult.X = nSheetWidth - oPrinterInfo.Area.InvalidLeft - oPresult.X;
                                break;
                        }
                        break;
                    case EnumBasePointTypes.Center:
                        switch (m_oPrintDetailSettings.SheetDirection)
                        {
                            case EnumSheetDirection.Forward:
                                // シートの場合
                                if (m_oSheetSettings.SensorType == EnumSensorTypes.IMarkLabel)
                                {
                                    // RFID以外の外部連動センサー、下蔵または外付の場合。
                                    if (m_oPrinter.PrinterInfo.Device.IMarkSensorPos == EnumIMarkSensorPosTypes.Bottom)
                                    {
                                        // Y座標の場合
                                        oPresult.Y = oPresult.Y + m_oPrintDetailSettings.LabelGapV;
                                    }
                                }
                                // シートの場合
                                if (m_oSheetSettings.SheetType == EnumSheetType.Label)
                                {
                                    // X座標の場合
                                    oPresult.X = (nPrintableWidth - nSheetWidth - m_oPrintDetailSettings.LabelGapR + m_oPrintDetailSettings.LabelGapL) / 2 + oPresult.X;
                                }
                                else
                                {
                                    // X座標の場合
                                    oPresult.X = (nPrintableWidth - nSheetWidth) / 2 + oPresult.X;
                                }
                                // Forward with a Center base point shifts X by half the width
                                // difference. For example, (640 - 800) / 2 + 200 = 120.
                                break;
                            case EnumSheetDirection.Backward:
                                // シートの場合
                                if (m_oSheetSettings.SensorType == EnumSensorTypes.IMarkLabel)
                                {
                                    // RFID以外の外部連動センサー、下蔵または外付の場合。
                                    if (m_oPrinter.PrinterInfo.Device.IMarkSensorPos == EnumIMarkSensorPosTypes.Bottom)
                                    {
                                        // Y座標の場合
                                        oPresult.Y = oPresult.Y - m_oPrintDetailSettings.LabelGapV;
                                    }
                                }

                                // Y座標の変換
                                oPresult.Y = nSheetHeight - oPresult.Y;

                                // シートの場合
                                if (m_oSheetSettings.SheetType == EnumSheetType.Label)
                                {
                                    // X座標の場合
                                    oPresult.X = (nPrintableWidth + nSheetWidth - m_oPrintDetailSettings.LabelGapL + m_oPrintDetailSettings.LabelGapR) / 2 - oPresult.X;
                                }
                                else
                                {
                                    // X座標の場合
                                    oPresult.X = (nPrintableWidth + nSheetWidth) / 2 - oPresult.X;
                                }
                                // Backward with a Center base point mirrors around the midpoint.
                                // For example, (640 + 800) / 2 - 200 = 520.
                                break;
                        }
                        break;
                }
            }

            // 原点Y座標または原点X座標がマイナスの場合は印刷しない。
            if (oPresult.Y < 0 || oPresult.X < 0)
            {
                // After all the shifts only negative results are rejected. Points that now exceed
                // the printable width are not checked here.
                throw new BodyCommandBuilderException("E_OutsidePaper");
            }

            // The returned point is in printer dots, with every offset, gap and mirror already
            // applied.
            return oPresult;
        }

        #endregion
    }
}
