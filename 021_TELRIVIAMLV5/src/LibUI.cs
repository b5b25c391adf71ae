/*
 * Provides static helpers for a label-design UI. One group checks symbol data (linear barcodes,
 * composite symbols and two-dimensional codes) against per-type byte-length and digit rules, and
 * signals any violation only by throwing a bare ArgumentException. Another group counts the bytes
 * a design object will send, either from its paste data or from a caller-supplied variable length
 * plus prefix and suffix. The remaining helpers add a check digit to a string, resolve font names
 * through shared font-data singletons, convert pixels to points, and work out a proportional
 * character pitch. The methods keep no state between calls except the font-data singletons they
 * read or lazily load.
 */
using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Design.Data;
using TELRIVIA.MLV5.Common.Printer;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;

namespace TELRIVIA.MLV5
{
    public sealed partial class LibUI
    {
        /// <summary>
        /// Holds resource key names, grouped by purpose, for image-file and application-file dialog
        /// filters and allowed extensions and for validation message text; each value is only a key
        /// string.
        /// </summary>
        private class Const
        {
            public struct ResourceKeys
            {
                public struct LoadImageFile
                {
                    public const string Filter = "LoadImageFile.Filter";
                    public const string AllowExtension = "LoadImageFile.AllowExtension";
                }

                public struct SaveImageFile
                {
                    public const string Filter = "SaveImageFile.Filter";
                    public const string AllowExtension = "SaveImageFile.AllowExtension";
                }

                public struct ApplicationFile
                {
                    public const string Filter = "ApplicationFile.Filter";
                    public const string AllowExtension = "ApplicationFile.AllowExtension";
                }

                /// <summary>
                /// Each key names one validation failure (path, string and data length, even length
                /// with or without a check digit, number, hex, binary, value range, decimal places,
                /// missing data), so the message can come from resources rather than from the code.
                /// </summary>
                public struct MessageBoxText
                {
                    public const string NotSupprImageFile = "MessageBoxText.NotSupprImageFile";
                    public const string NotSupprApplicationFile = "MessageBoxText.NotSupprApplicationFile";
                    public const string ValidatePathMaxLengthError = "MessageBoxText.ValidatePathMaxLengthError";
                    public const string ValidateStringMinLengthError = "MessageBoxText.ValidateStringMinLengthError";
                    public const string ValidateStringMaxLengthError = "MessageBoxText.ValidateStringMaxLengthError";
                    public const string ValidateEmpty = "MessageBoxText.ValidateEmpty";
                    public const string ValidateMinLengthError = "MessageBoxText.ValidateMinLengthError";
                    public const string ValidateMaxLengthError = "MessageBoxText.ValidateMaxLengthError";
                    public const string ValidateLengthError = "MessageBoxText.ValidateLengthError";
                    public const string ValidateLength2Error = "MessageBoxText.ValidateLength2Error";
                    public const string ValidateEvenLengthError = "MessageBoxText.ValidateEvenLengthError";
                    public const string ValidateEvenLengthWithCheckDigitError = "MessageBoxText.ValidateEvenLengthWithCheckDigitError";
                    public const string ValidateNumberError = "MessageBoxText.ValidateNumberError";
                    public const string ValidateDataError = "MessageBoxText.ValidateDataError";
                    public const string ValidateTypeError = "MessageBoxText.ValidateTypeError";
                    public const string ValidateMinValueError = "MessageBoxText.ValidateMinValueError";
                    public const string ValidateMaxValueError = "MessageBoxText.ValidateMaxValueError";
                    public const string OutOfDigitsAfterDecimalPoint = "MessageBoxText.OutOfDigitsAfterDecimalPoint";
                    public const string ValidateNoExist = "MessageBoxText.ValidateNoExist";
                    public const string ValidateHexError = "MessageBoxText.ValidateHexError";
                    public const string ValidateBinaryError = "MessageBoxText.ValidateBinaryError";
                }
            }
        }

        /// <summary>
        /// Picks one of two resource keys by bValue and looks it up through the element's resource
        /// chain. WPF's FindResource throws when no key matches, and a resource that is found but
        /// is not a string comes back as null through the as-cast.
        /// </summary>
        public static string GetStringBoolResource(FrameworkElement oFrameworkElement, bool bValue, string sTureKeyName, string sFalseKeyName)
        {
            if (bValue)
            {
                // HACK: リソースクエリ結果はnon-nullableと判断されるが、現実的にはnullが返される可能性がある。
                return oFrameworkElement.FindResource(sTureKeyName) as string;
            }

            // HACK: リソースクエリ結果はnon-nullableと判断されるが、現実的にはnullが返される可能性がある。
            return oFrameworkElement.FindResource(sFalseKeyName) as string;
        }

        /// <summary>
        /// 指定したシンボルデータがシンボル規格に適したものかどうか検査する。
        /// </summary>
        /// <param name="data">検査するシンボルデータ。</param>
        /// <param name="itemName">ユーザーが指定した項目名。</param>
        /// <param name="barcode">シンボルデータを含んでいるシンボルオブジェクト。</param>
        /// <param name="encoding">シンボルデータを任意の文字列に変換する際に使用するエンコーディング。</param>
        /// <param name="bIsEditMode">編集モードのときはtrue、編集モードでないときはfalse。</param>
        /// <exception cref="System.ArgumentException">
        /// 指定したシンボルデータがシンボル規格に適していない。
        /// </exception>
        public static void ValidateSymbolData(byte[] data, string itemName, Barcode barcode, Encoding encoding, bool bIsEditMode)
        {
            // データがnullならempty byte arrayとして扱う
            if (data == null) data = new byte[0];

            // Every length rule below compares this byte count, not the character count, so with a
            // multi-byte encoding one character can count as two or more bytes.
            int dataByte = data.Length;
            // Starts false, so empty data never counts as numeric; the loop sets it true only
            // while every decoded character passes char.IsNumber. That test also accepts Unicode
            // numeric characters outside 0-9.
            bool bIsNumber = false;
            string sData = encoding.GetString(data);
            for (int i = 0; i <= sData.Length - 1; i++)
            {
                // The first non-numeric character ends the scan with the flag false, so a single
                // letter anywhere fails every digit-only rule below.
                if (char.IsNumber(sData[i]))
                {
                    bIsNumber = true;
                }
                else
                {
                    bIsNumber = false;
                    break;
                }
            }
            // Each case sets a fixed length or a range and sometimes a digit-only rule. Symbol
            // types with no case pass without any check.
            switch (barcode.BarcodeType)
            {
                case EnumSymbolTypes.JanEan13:
                    // EAN-13 needs exactly 13 bytes, or 12 when a check digit is configured and
                    // the caller is in edit mode, which expects the digit to be added later. For
                    // example, "490123456789" (12 digits) passes in edit mode with a check digit
                    // and fails otherwise.
                    int nEan13Length = 13;
                    // The non-short-circuit & evaluates both operands; the result matches &&
                    // because both are plain bools.
                    if (barcode.CheckDigitType != EnumCheckDigitType.None & bIsEditMode)
                        nEan13Length -= 1;
                    if (dataByte != nEan13Length)
                    {
                        throw new System.ArgumentException();
                    }
                    if (!bIsNumber)
                    {
                        throw new System.ArgumentException();
                    }
                    break;

                case EnumSymbolTypes.JanEan8:
                    // Same rule as EAN-13 with 8 bytes, or 7 when a check digit is set and edit
                    // mode is on.
                    int nEan8Length = 8;
                    if (barcode.CheckDigitType != EnumCheckDigitType.None & bIsEditMode)
                        nEan8Length -= 1;
                    if (dataByte != nEan8Length)
                    {
                        throw new System.ArgumentException();
                    }
                    if (!bIsNumber)
                    {
                        throw new System.ArgumentException();
                    }
                    break;

                case EnumSymbolTypes.Codabar:
                case EnumSymbolTypes.ShortCodabar:
                case EnumSymbolTypes.SatocCodabar:
                    // The Codabar variants only require at least one byte; start/stop characters
                    // and content are not checked here.
                    int nCodaBar = 1;
                    if (dataByte < nCodaBar)
                    {
                        throw new System.ArgumentException();
                    }
                    break;

                case EnumSymbolTypes.Code39:
                    // Code 39 only requires data to be present.
                    int nCode39 = 1;
                    if (dataByte < nCode39)
                    {
                        throw new System.ArgumentException();
                    }
                    break;

                case EnumSymbolTypes.Itf:
                    // ITF normally needs an even byte count of at least 2. With a check digit in
                    // edit mode the minimum drops to 1 and the count must be odd, because adding
                    // the digit makes it even. For example, 7 digits pass in that mode (7 % 2 ==
                    // 1) and 8 digits fail.
                    int nItfMin = 2;
                    int nItfRemainder = 0;
                    if (barcode.CheckDigitType != EnumCheckDigitType.None & bIsEditMode)
                    {
                        nItfMin -= 1;
                        nItfRemainder = 1;
                    }
                    if (dataByte < nItfMin)
                    {
                        throw new System.ArgumentException();
                    }
                    else if (dataByte % 2 != nItfRemainder)
                    {
                        throw new System.ArgumentException();
                    }
                    if (!bIsNumber)
                    {
                        throw new System.ArgumentException();
                    }
                    break;

                case EnumSymbolTypes.Industrial2of5:
                case EnumSymbolTypes.Matrix2of5:
                    // Industrial and Matrix 2 of 5 need at least one byte, all digits.
                    int nIdInd2of5 = 1;
                    if (dataByte < nIdInd2of5)
                    {
                        throw new System.ArgumentException();
                    }
                    if (!bIsNumber)
                    {
                        throw new System.ArgumentException();
                    }
                    break;

                case EnumSymbolTypes.Code93:
                    // Code 93 accepts 1 to 99 bytes, or 0 to 98 when a check digit is set in edit
                    // mode, so empty data passes that mode's length test.
                    int nCode93Min = 1;
                    int nCode93Max = 99;
                    if (barcode.CheckDigitType != EnumCheckDigitType.None & bIsEditMode)
                    {
                        nCode93Min -= 1;
                        nCode93Max -= 1;
                    }
                    if (dataByte < nCode93Min)
                    {
                        throw new System.ArgumentException();
                    }
                    if (dataByte > nCode93Max)
                    {
                        throw new System.ArgumentException();
                    }
                    break;

                case EnumSymbolTypes.Code128:
                    // With character set C each pair of digits forms one symbol character, so the
                    // byte count must be even and at least 2; other sets only need one byte. No
                    // digit-only test is applied here.
                    if (barcode.CharSet == EnumCharSet.CodeC)
                    {
                        int nCode128Min = 2;
                        int nCode128Remainder = 0;
                        if (dataByte < nCode128Min)
                        {
                            throw new System.ArgumentException();
                        }
                        else if (dataByte % 2 != nCode128Remainder)
                        {
                            throw new System.ArgumentException();
                        }
                    }
                    else
                    {
                        int nCode128Min = 1;
                        if (dataByte < nCode128Min)
                        {
                            throw new System.ArgumentException();
                        }
                    }
                    break;

                case EnumSymbolTypes.UpcE:
                    // UPC-E must be exactly 6 digits; the check-digit setting and edit mode do not
                    // change this length.
                    int nUpceLength = 6;
                    if (dataByte != nUpceLength)
                    {
                        throw new System.ArgumentException();
                    }
                    if (!bIsNumber)
                    {
                        throw new System.ArgumentException();
                    }
                    break;

                case EnumSymbolTypes.UpcAddon:
                    // The add-on must be 2 or 5 digits; any other count fails.
                    int nUpcLength = 2;
                    int nUpcLength2 = 5;
                    if (dataByte != nUpcLength & dataByte != nUpcLength2)
                    {
                        throw new System.ArgumentException();
                    }
                    if (!bIsNumber)
                    {
                        throw new System.ArgumentException();
                    }
                    break;

                case EnumSymbolTypes.StdCartonId_Gs1_128:
                    // The standard carton ID must be exactly 17 digits.
                    int nStdGs1Length = 17;
                    if (dataByte != nStdGs1Length)
                    {
                        throw new System.ArgumentException();
                    }
                    if (!bIsNumber)
                    {
                        throw new System.ArgumentException();
                    }
                    break;

                case EnumSymbolTypes.UpcA_Printer:
                    // This UPC-A variant accepts 11 to 13 digits, or 10 to 12 when a check digit
                    // is set in edit mode. For example, 12 digits pass in both modes and 13 digits
                    // pass only outside that mode.
                    int nUpcAPLength = 11;
                    int nUpcAPLength2 = 13;
                    if (barcode.CheckDigitType != EnumCheckDigitType.None & bIsEditMode)
                    {
                        nUpcAPLength -= 1;
                        nUpcAPLength2 -= 1;
                    }
                    if (dataByte < nUpcAPLength)
                    {
                        throw new System.ArgumentException();
                    }
                    else if (dataByte > nUpcAPLength2)
                    {
                        throw new System.ArgumentException();
                    }
                    if (!bIsNumber)
                    {
                        throw new System.ArgumentException();
                    }
                    break;

                case EnumSymbolTypes.CustomerBarcode:
                    // The customer barcode accepts 1 to 13 bytes with no digit-only rule.
                    int nCustomerMin = 1;
                    int nCustomerMax = 13;
                    if (dataByte < nCustomerMin)
                    {
                        throw new System.ArgumentException();
                    }
                    else if (dataByte > nCustomerMax)
                    {
                        throw new System.ArgumentException();
                    }
                    break;

                case EnumSymbolTypes.UpcA:
                    // UPC-A needs exactly 12 digits, or 11 when a check digit is set in edit mode.
                    int nUpcALength = 12;
                    if (barcode.CheckDigitType != EnumCheckDigitType.None & bIsEditMode)
                        nUpcALength -= 1;
                    if (dataByte != nUpcALength)
                    {
                        throw new System.ArgumentException();
                    }
                    if (!bIsNumber)
                    {
                        throw new System.ArgumentException();
                    }
                    break;

                case EnumSymbolTypes.Gs1_128:
                    // GS1-128 only requires data to be present; its content is not parsed.
                    int nGs1Min = 1;
                    if (dataByte < nGs1Min)
                    {
                        throw new System.ArgumentException();
                    }
                    break;

                case EnumSymbolTypes.Gs1DataBar_Omnidirectional:
                case EnumSymbolTypes.Gs1DataBar_Truncated:
                case EnumSymbolTypes.Gs1DataBar_Stacked:
                case EnumSymbolTypes.Gs1DataBar_StackedOmnidirectional:
                case EnumSymbolTypes.Gs1DataBar_Limited:
                    // These DataBar types allow at most 13 digits. Empty data still fails, because
                    // the numeric flag stays false for an empty string.
                    int nGs1DbMax = 13;
                    if (dataByte > nGs1DbMax)
                    {
                        throw new System.ArgumentException();
                    }
                    if (!bIsNumber)
                    {
                        throw new System.ArgumentException();
                    }
                    break;

                case EnumSymbolTypes.Gs1DataBar_Expanded:
                case EnumSymbolTypes.Gs1DataBar_ExpandedStacked:
                    // The expanded DataBar types take 16 to 74 bytes of any characters.
                    int nGs1DbEpMin = 16;
                    int nGs1DbEpMax = 74;
                    if (dataByte < nGs1DbEpMin)
                    {
                        throw new System.ArgumentException();
                    }
                    else if (dataByte > nGs1DbEpMax)
                    {
                        throw new System.ArgumentException();
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns true only for the five non-expanded GS1 DataBar linear types and false for null,
        /// the expanded types and every other symbol.
        /// </summary>
        public static bool IsRemoveLastByte(Barcode barcode)
        {
            if (barcode == null)
            {
                return false;
            }

            bool isRemove = false;
            var type = barcode.BarcodeType;
            if (type == EnumSymbolTypes.Gs1DataBar_Omnidirectional
                || type == EnumSymbolTypes.Gs1DataBar_Truncated
                || type == EnumSymbolTypes.Gs1DataBar_Stacked
                || type == EnumSymbolTypes.Gs1DataBar_StackedOmnidirectional
                || type == EnumSymbolTypes.Gs1DataBar_Limited)
            {
                isRemove = true;
            }
            return isRemove;
        }

        /// <summary>
        /// Composite counterpart of the overload above: true only for the five non-expanded DataBar
        /// composite types, and false for null.
        /// </summary>
        public static bool IsRemoveLastByte(CompositeSymbol compSymbol)
        {
            if (compSymbol == null)
            {
                return false;
            }

            bool isRemove = false;
            var type = compSymbol.CompositeType;
            if (type == EnumSymbolTypes.Gs1DataBar_OmnidirectionalComposite
                || type == EnumSymbolTypes.Gs1DataBar_TruncatedComposite
                || type == EnumSymbolTypes.Gs1DataBar_StackedComposite
                || type == EnumSymbolTypes.Gs1DataBar_StackedOmnidirectionalComposite
                || type == EnumSymbolTypes.Gs1DataBar_LimitedComposite)
            {
                isRemove = true;
            }
            return isRemove;
        }

        /// <summary>
        /// 指定したシンボルデータがシンボル規格に適したものかどうか検査する。
        /// </summary>
        /// <param name="data1">検査するシンボルデータ1。</param>
        /// <param name="data2">検査するシンボルデータ2。</param>
        /// <param name="itemName1">ユーザーが指定したデータ項目名1。</param>
        /// <param name="itemName2">ユーザーが指定したデータ項目名2。</param>
        /// <param name="compositeSymbol">シンボルデータを含んでいるシンボルオブジェクト。</param>
        /// <param name="encoding">シンボルデータを任意の文字列に変換する際に使用するエンコーディング。</param>
        /// <exception cref="System.ArgumentException">
        /// 指定したシンボルデータがシンボル規格に適していない。
        /// </exception>
        public static void ValidateSymbolData(byte[] data1, byte[] data2, string itemName1, string itemName2, CompositeSymbol compositeSymbol, Encoding encoding)
        {
            // Null inputs are treated as empty. An empty data1 then fails the presence check
            // below, while an empty data2 always passes, because data2 only has upper limits.
            if (data1 == null)
                data1 = new byte[0];
            if (data2 == null)
                data2 = new byte[0];

            int dataByte1 = data1.Length;
            int dataByte2 = data2.Length;

            // Upper byte limits for the second (composite) component: the smaller one applies to
            // the five non-expanded DataBar composites, and the larger one to the expanded DataBar
            // and GS1-128 CCC composites.
            int nMaxSizeCompositb1 = 338;
            int nMaxSizeCompositb2 = 2361;

            // Only data1 is scanned for digits. data2 is checked only by length, whatever
            // characters it holds.
            bool bIsNumber = false;

            string convData = encoding.GetString(data1);
            foreach (char c in convData)
            {
                if (char.IsNumber(c))
                {
                    bIsNumber = true;
                }
                else
                {
                    bIsNumber = false;
                    break;
                }
            }

            // The primary data must have at least one byte for every composite type, including
            // types the switch below does not list.
            if (dataByte1 < 1)
            {
                throw new System.ArgumentException();
            }
            switch (compositeSymbol.CompositeType)
            {
                case EnumSymbolTypes.Gs1DataBar_OmnidirectionalComposite:
                case EnumSymbolTypes.Gs1DataBar_TruncatedComposite:
                case EnumSymbolTypes.Gs1DataBar_StackedComposite:
                case EnumSymbolTypes.Gs1DataBar_StackedOmnidirectionalComposite:
                case EnumSymbolTypes.Gs1DataBar_LimitedComposite:
                    // For the five non-expanded DataBar composites the primary part must be 1 to
                    // 13 digits.
                    int nGs1DbMax = 13;
                    if (dataByte1 <= 0 || dataByte1 > nGs1DbMax)
                    {
                        throw new System.ArgumentException();
                    }
                    if (!bIsNumber)
                    {
                        throw new System.ArgumentException();
                    }
                    break;

                case EnumSymbolTypes.Gs1DataBar_ExpandedComposite:
                case EnumSymbolTypes.Gs1DataBar_ExpandedStackedComposite:
                    // The expanded composites need 16 to 74 bytes in the primary part, with no
                    // digit-only rule.
                    int nGs1DbEpMin = 16;
                    int nGs1DbEpMax = 74;
                    if (dataByte1 < nGs1DbEpMin)
                    {
                        throw new System.ArgumentException();
                    }
                    else if (dataByte1 > nGs1DbEpMax)
                    {
                        throw new System.ArgumentException();
                    }
                    break;

                case EnumSymbolTypes.UpcA_Composite:
                    // The UPC-A composite's primary part is limited to 11 digits, with no lower
                    // bound beyond the one-byte presence check.
                    int nUpcALength = 11;
                    if (dataByte1 > nUpcALength)
                    {
                        throw new System.ArgumentException();
                    }
                    if (!bIsNumber)
                    {
                        throw new System.ArgumentException();
                    }
                    break;

                case EnumSymbolTypes.UpcE_Composite:
                    // The UPC-E composite's primary part is limited to 10 digits.
                    int nUpcELength = 10;
                    if (dataByte1 > nUpcELength)
                    {
                        throw new System.ArgumentException();
                    }
                    if (!bIsNumber)
                    {
                        throw new System.ArgumentException();
                    }
                    // In addition, the decoded text must have at least 7 characters, and the five
                    // characters starting at index 2 must be "00000". For example, "0100000"
                    // passes (Substring(2, 5) is "00000") and "0123456" fails. The length test
                    // comes first, so Substring is never called on a shorter string.
                    if (convData.Length < 7 || convData.Substring(2, 5) != "00000")
                    {
                        throw new System.ArgumentException();
                    }
                    break;

                case EnumSymbolTypes.Ean13_Composite:
                    // The EAN-13 composite primary part is limited to 12 digits and the EAN-8 one
                    // below to 7.
                    int nEan13Length = 12;
                    if (dataByte1 > nEan13Length)
                    {
                        throw new System.ArgumentException();
                    }
                    if (!bIsNumber)
                    {
                        throw new System.ArgumentException();
                    }
                    break;

                case EnumSymbolTypes.Ean8_Composite:
                    int nEan8Length = 7;
                    if (dataByte1 > nEan8Length)
                    {
                        throw new System.ArgumentException();
                    }
                    if (!bIsNumber)
                    {
                        throw new System.ArgumentException();
                    }
                    break;

                case EnumSymbolTypes.Gs1_128_CompositeCCAB:
                case EnumSymbolTypes.Gs1_128_CompositeCCC:
                    // Both GS1-128 composite variants cap the primary part at 48 bytes of any
                    // characters.
                    int nGs1Length = 48;
                    if (dataByte1 > nGs1Length)
                    {
                        throw new System.ArgumentException();
                    }
                    break;
            }

            // The second component is checked only after the primary checks pass. The UPC, EAN and
            // GS1-128 CCAB composites get no limit on data2.
            if (compositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_OmnidirectionalComposite
                || compositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_TruncatedComposite
                || compositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_StackedComposite
                || compositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_StackedOmnidirectionalComposite
                || compositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_LimitedComposite)
            {
                if (dataByte2 > nMaxSizeCompositb1)
                {
                    throw new System.ArgumentException();
                }
            }
            else if (compositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_ExpandedComposite
                || compositeSymbol.CompositeType == EnumSymbolTypes.Gs1DataBar_ExpandedStackedComposite
                || (compositeSymbol.CompositeType == EnumSymbolTypes.Gs1_128_CompositeCCC))
            {
                // The larger limit covers the expanded DataBar composites and GS1-128 CCC; for
                // example, 2361 bytes pass and 2362 bytes throw.
                if (dataByte2 > nMaxSizeCompositb2)
                {
                    throw new System.ArgumentException();
                }
            }
        }

        /// <summary>
        /// 指定したシンボルデータがシンボル規格に適したものかどうか検査する。
        /// </summary>
        /// <param name="data">検査するシンボルデータ。</param>
        /// <param name="itemName">ユーザーが指定した項目名。</param>
        /// <param name="twoDimensionCode">シンボルデータを含んでいるシンボルオブジェクト。</param>
        /// <param name="encoding">シンボルデータを任意の文字列に変換する際に使用するエンコーディング。</param>
        /// <exception cref="System.ArgumentException">
        /// 指定したシンボルデータがシンボル規格に適していない。
        /// </exception>
        public static void ValidateSymbolData(byte[] data, string itemName, TwoDimensionCode twoDimensionCode, Encoding encoding)
        {
            // Null becomes empty, so every listed type then fails its minimum of one byte. Types
            // without a case are not checked.
            if (data == null) data = new byte[0];
            int dataByte = data.Length;
            switch (twoDimensionCode.TwoDimensionCodeType)
            {
                case EnumSymbolTypes.Pdf417:
                    int nPdf417Min = 1;
                    // Each two-dimensional type has a byte range from 1 to a fixed maximum; the
                    // bounds are inclusive, so exactly 2681 bytes pass for PDF417.
                    int nPdf417Max = 2681;
                    if (dataByte < nPdf417Min)
                    {
                        throw new System.ArgumentException();
                    }
                    else if (dataByte > nPdf417Max)
                    {
                        throw new System.ArgumentException();
                    }
                    break;

                case EnumSymbolTypes.MicroPdf:
                    int nMicroPdfMin = 1;
                    int nMicroPdfMax = 366;
                    if (dataByte < nMicroPdfMin)
                    {
                        throw new System.ArgumentException();
                    }
                    else if (dataByte > nMicroPdfMax)
                    {
                        throw new System.ArgumentException();
                    }
                    break;

                case EnumSymbolTypes.DataMatrix:
                // Plain and GS1 Data Matrix share the same limit of 3116 bytes.
                case EnumSymbolTypes.Gs1_DataMatrix:
                    int nDataMatrixMin = 1;
                    int nDataMatrixMax = 3116;
                    if (dataByte < nDataMatrixMin)
                    {
                        throw new System.ArgumentException();
                    }
                    else if (dataByte > nDataMatrixMax)
                    {
                        throw new System.ArgumentException();
                    }
                    break;

                case EnumSymbolTypes.QrCode_Model1:
                    int nQrModel1Min = 1;
                    int nQrModel1Max = 1167;
                    if (dataByte < nQrModel1Min)
                    {
                        throw new System.ArgumentException();
                    }
                    else if (dataByte > nQrModel1Max)
                    {
                        throw new System.ArgumentException();
                    }
                    break;

                case EnumSymbolTypes.QrCode_Model2:
                // Security QR uses the same 7089-byte maximum as QR Model 2; GS1 QR below is
                // capped at 7087.
                case EnumSymbolTypes.SecurityQr:
                    int nQrModel2Min = 1;
                    int nQrModel2Max = 7089;
                    if (dataByte < nQrModel2Min)
                    {
                        throw new System.ArgumentException();
                    }
                    else if (dataByte > nQrModel2Max)
                    {
                        throw new System.ArgumentException();
                    }
                    break;

                case EnumSymbolTypes.Gs1_QrCode:
                    int nGs1QrMin = 1;
                    int nGs1QrMax = 7087;
                    if (dataByte < nGs1QrMin)
                    {
                        throw new System.ArgumentException();
                    }
                    else if (dataByte > nGs1QrMax)
                    {
                        throw new System.ArgumentException();
                    }
                    break;
                // Micro QR accepts 1 to 35 bytes and rMQR below 1 to 361.
                case EnumSymbolTypes.MicroQr:
                    int nMqrModelMin = 1;
                    int nMqrModelMax = 35;
                    if (dataByte < nMqrModelMin)
                    {
                        throw new System.ArgumentException();
                    }
                    else if (dataByte > nMqrModelMax)
                    {
                        throw new System.ArgumentException();
                    }
                    break;
                case EnumSymbolTypes.RmQr:
                    int nRmqrModelMin = 1;
                    int nRmqrModelMax = 361;
                    if (dataByte < nRmqrModelMin)
                    {
                        throw new System.ArgumentException();
                    }
                    else if (dataByte > nRmqrModelMax)
                    {
                        throw new System.ArgumentException();
                    }
                    break;
                case EnumSymbolTypes.MaxiCode:
                    int nMaxicodeMin = 1;
                    int nMaxicodeMax;
                    // The MaxiCode upper limit depends on the configured mode, so the settings
                    // object must be MAXICodeSettings for that limit to be applied.
                    var maxicodeDataSettings = twoDimensionCode.TwoDimensionCodeSettings as MAXICodeSettings;
                    if (maxicodeDataSettings == null)
                    {
                        // Without MaxiCode settings no upper limit is enforced; only the one-byte
                        // minimum applies.
                        nMaxicodeMax = int.MaxValue;
                    }
                    else
                    {
                        switch (maxicodeDataSettings.Mode)
                        {
                            case EnumMAXICodeMode.Delivery_Numeric:
                            case EnumMAXICodeMode.Delivery_AlphaNumeric:
                                // Both delivery modes cap the data at 123 bytes. Standard, Reader
                                // and any other mode allow 138.
                                nMaxicodeMax = 123;
                                break;
                            case EnumMAXICodeMode.Standard:
                            case EnumMAXICodeMode.Reader:
                                nMaxicodeMax = 138;
                                break;
                            default:
                                nMaxicodeMax = 138;
                                break;
                        }
                    }

                    if (dataByte < nMaxicodeMin)
                    {
                        throw new System.ArgumentException();
                    }
                    else if (dataByte > nMaxicodeMax)
                    {
                        throw new System.ArgumentException();
                    }
                    break;
            }
        }

        /// <summary>
        /// ピクセル値をポイント値に変換する
        /// </summary>
        /// <param name="nPixels">ピクセル値</param>
        /// <returns>変換後のポイント値</returns>
        public static double PixelsToPoints(double nPixels)
        {
            // Converts at 96 pixels per inch to 72 points per inch, so 96 pixels become 72 points
            // and 48 become 36. The multiplication comes first, and no rounding is applied.
            return nPixels * 72 / 96;
        }

        public static string GetWindowsFontName(string sFontNameCaluture, string sFontNameSetting)
        {
            // Passes the two names to the shared singleton with their order reversed:
            // sFontNameSetting goes first and sFontNameCaluture second.
            return Common.App.Data.WindowsFontTypeFaces.GetInstance().GetWindowsFontName(sFontNameSetting, sFontNameCaluture);
        }

        /// <summary>
        /// WindowsフォントファミリーをGDIフォントファミリーに変換する。
        /// </summary>
        /// <param name="sWin32FamilyName">対象Windowsフォントファミリー名</param>
        /// <returns>取得したGDIフォントファミリー名。フォントファミリー名が見つからない場合はString.Empty</returns>
        public static string GetWindowsGDIFontName(string sWin32FamilyName, Win32APIs.GDI32.LogFontCharSet eLogfontCharset)
        {
            // Any exception during loading or lookup is caught and turned into string.Empty, so
            // callers see a failure and a missing font the same way.
            try
            {
                // フォント情報
                Common.App.Data.WindowsFontGDIFontData oGDIFontData = Common.App.Data.WindowsFontGDIFontData.GetInstance();

                // フォント情報がない場合
                if (oGDIFontData.FontData == null || oGDIFontData.FontData.Count <= 0)
                {
                    // GDIフォントを取得
                    oGDIFontData.LoadSystemFontData();
                }

                // 英語フォント名の場合
                if (oGDIFontData.IsInstallFontData(sWin32FamilyName))
                {
                    // A name already known to the loaded font data is returned unchanged, and the
                    // conversion table is not consulted.
                    return sWin32FamilyName;
                }

                // キーに変換した名称が含まれているか判断
                if (FontService.IsExistLocaleFontName(sWin32FamilyName))
                {
                    // Otherwise a name found by FontService.IsExistLocaleFontName is mapped
                    // through FontService's conversion dictionary; eLogfontCharset is not used in
                    // the lookup.
                    return FontService.GetDictFontConvert()[sWin32FamilyName];
                }

                return string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 指定した文字列にチェックデジットを加える
        /// </summary>
        /// <param name="sBuffer">チェックデジットを加える文字列</param>
        /// <param name="eCheckDigitType">付加するチェックデジット</param>
        /// <returns>true:成功、false:失敗</returns>
        public static bool AddCheckDigit(string sEncodingName, TELRIVIA.MLV5.Common.Design.EnumCheckDigitType eCheckDigitType, TELRIVIA.MLV5.Common.Design.Data.CdAutomaticSettings oCdAutomaticSettings, ref string sBuffer)
        {
            // Builds a fresh encoder, editor and StringBuilder from the encoding name and passes
            // them to the full overload. Any exception, such as one from building the encoding
            // objects or computing the digit, is reported as false.
            try
            {
                return AddCheckDigit(new MLEncoding(sEncodingName), new MLEdit(sEncodingName), new StringBuilder(), eCheckDigitType, oCdAutomaticSettings, ref sBuffer);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 指定した文字列にチェックデジットを加える
        /// </summary>
        /// <param name="sBuffer">チェックデジットを加える文字列</param>
        /// <param name="eCheckDigitType">付加するチェックデジット</param>
        /// <returns>true:成功、false:失敗</returns>
        public static bool AddCheckDigit(MLEncoding oPrinterEncoding, MLEdit oMLEdit, StringBuilder oStringBuilder, TELRIVIA.MLV5.Common.Design.EnumCheckDigitType eCheckDigitType, TELRIVIA.MLV5.Common.Design.Data.CdAutomaticSettings oCdAutomaticSettings, ref string sBuffer)
        {
            // The byte length is taken before any trimming. The MOD16 branch below reuses this
            // value after the check digit is computed, so it must describe the original buffer.
            int nBufferBytes = oPrinterEncoding.Encoding.GetByteCount(sBuffer);
            //データをオーバーした場合はキャンセル
            bool addStopStart = eCheckDigitType == TELRIVIA.MLV5.Common.Design.EnumCheckDigitType.CODABAR_NW7_MOD16
                                        || eCheckDigitType == TELRIVIA.MLV5.Common.Design.EnumCheckDigitType.CODE39_MOD43
                                        || eCheckDigitType == TELRIVIA.MLV5.Common.Design.EnumCheckDigitType.CODABAR_NW7_7DR
                                        || eCheckDigitType == TELRIVIA.MLV5.Common.Design.EnumCheckDigitType.CODABAR_NW7_7DSR
                                        || eCheckDigitType == TELRIVIA.MLV5.Common.Design.EnumCheckDigitType.CODABAR_NW7_9DR
                                        || eCheckDigitType == TELRIVIA.MLV5.Common.Design.EnumCheckDigitType.CODABAR_NW7_9DSR
                                        ? true : false;

            // MOD16 is the only start/stop type whose digit is calculated over the full buffer,
            // start and stop included; the others are calculated on the inner data.
            bool isMod16 = eCheckDigitType == TELRIVIA.MLV5.Common.Design.EnumCheckDigitType.CODABAR_NW7_MOD16 ? true : false;
            string sStartChar = string.Empty;
            string sStopChar = string.Empty;

            if (addStopStart)
            {
                // A start/stop buffer under 3 bytes has no room for a start, a stop and any data,
                // so the method returns false and leaves sBuffer untouched.
                if (nBufferBytes < 3)
                {
                    return false;
                }

                sStartChar = oPrinterEncoding.LeftB(sBuffer, 1);
                sStopChar = oPrinterEncoding.RightB(sBuffer, 1);

                if (isMod16 == false)
                {
                    // For the non-MOD16 start/stop types the buffer is replaced with the middle
                    // part returned by MidB before the digit is calculated.
                    sBuffer = oPrinterEncoding.MidB(sBuffer, 2, nBufferBytes - 2);
                }
            }

            string oCheckDigit = string.Empty;

            // The two empty strings are passed as the extra string arguments of
            // CalculateCheckDigit; an empty result is treated as failure further down.
            oCheckDigit = oMLEdit.CalculateCheckDigit(sBuffer, "", "", eCheckDigitType, oCdAutomaticSettings);

            if (addStopStart == true && isMod16 == true)
            {
                // MOD16 is trimmed only now, after its digit was computed over the full buffer,
                // using the original byte length measured at the start.
                sBuffer = oPrinterEncoding.MidB(sBuffer, 2, nBufferBytes - 2);
            }

            // Clearing the builder lets a caller pass one shared StringBuilder across repeated
            // calls; its previous contents are discarded.
            oStringBuilder.Length = 0;
            // The output order is start char, data, check digit, stop char. For the other
            // check-digit types the start and stop are empty, so the result is just the data
            // followed by the digit.
            oStringBuilder.Append(sStartChar);
            oStringBuilder.Append(sBuffer);
            oStringBuilder.Append(oCheckDigit);
            oStringBuilder.Append(sStopChar);

            // sBuffer is rewritten before the success test, so even when the method returns false
            // here the caller's string has already been reassembled, without a digit.
            sBuffer = oStringBuilder.ToString();

            if (string.IsNullOrEmpty(oCheckDigit))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Paste data counts its own byte length. Otherwise the caller's variable length is added
        /// to the prefix and suffix byte counts. Both paths then add the object's
        /// check-digit/start-stop length; for example, a variable length of 10 with a 2-byte prefix
        /// and a 1-byte suffix gives 13 plus that extra.
        /// </summary>
        public static int GetTextObjectDataLength(Text oText, int nVariableLength, Encoding oEncoding)
        {
            int nBytes = 0;
            if (oText.DataType == EnumDataType.Paste)
                nBytes += oEncoding.GetByteCount(oText.PasteText);
            else
            {
                nBytes += nVariableLength;
                if (!string.IsNullOrEmpty(oText.VariablePrefix))
                    nBytes += oEncoding.GetByteCount(oText.VariablePrefix);
                if (!string.IsNullOrEmpty(oText.VariableSuffix))
                    nBytes += oEncoding.GetByteCount(oText.VariableSuffix);
            }
            nBytes += oText.GetCdStartStopLength(oEncoding);
            return nBytes;
        }

        /// <summary>
        /// Same sum as the text version. Any prefix or suffix is counted in the chosen encoding, so
        /// multi-byte characters add more than one byte each.
        /// </summary>
        public static int GetBarcodeObjectDataLength(Barcode oBarcode, int nVariableLength, Encoding oEncoding)
        {
            int nBytes = 0;
            if (oBarcode.DataType == EnumDataType.Paste)
                nBytes += oEncoding.GetByteCount(oBarcode.PasteData);
            else
            {
                // シンボル変数データ項目
                nBytes += nVariableLength;

                // 先頭の文字列
                if (!string.IsNullOrEmpty(oBarcode.VariablePrefix))
                    nBytes += oEncoding.GetByteCount(oBarcode.VariablePrefix);

                // 末尾の文字列
                if (!string.IsNullOrEmpty(oBarcode.VariableSuffix))
                    nBytes += oEncoding.GetByteCount(oBarcode.VariableSuffix);
            }

            // CDデータの長さ
            nBytes += oBarcode.GetCdStartStopLength(oEncoding);

            return nBytes;
        }

        /// <summary>
        /// Same sum as the barcode version but without any check-digit or start/stop length, so the
        /// total is just paste bytes or variable, prefix and suffix bytes.
        /// </summary>
        public static int GetTwoDimensionCodeObjectDataLength(TwoDimensionCode oTwoDimensionCode, int nVariableLength, Encoding oEncoding)
        {
            int nBytes = 0;
            if (oTwoDimensionCode.DataType == EnumDataType.Paste)
                nBytes += oEncoding.GetByteCount(oTwoDimensionCode.PasteData);
            else
            {
                // シンボル変数データ項目
                nBytes += nVariableLength;

                // 先頭の文字列
                if (!string.IsNullOrEmpty(oTwoDimensionCode.VariablePrefix))
                    nBytes += oEncoding.GetByteCount(oTwoDimensionCode.VariablePrefix);

                // 末尾の文字列
                if (!string.IsNullOrEmpty(oTwoDimensionCode.VariableSuffix))
                    nBytes += oEncoding.GetByteCount(oTwoDimensionCode.VariableSuffix);
            }
            return nBytes;
        }

        /// <summary>
        /// A composite symbol has two data parts and no prefix or suffix, so the total is either
        /// both paste strings' byte counts or the two variable lengths added together.
        /// </summary>
        public static int GetCompositeSymbolObjectDataLength(CompositeSymbol oCompositeSymbol, int nVariableLength1, int nVariableLength2, Encoding oEncoding)
        {
            int nBytes = 0;

            if (oCompositeSymbol.DataType == EnumDataType.Paste)
            {
                // ペーストデータの長さ
                nBytes += oEncoding.GetByteCount(oCompositeSymbol.PasteData1);
                nBytes += oEncoding.GetByteCount(oCompositeSymbol.PasteData2);
            }
            else
            {
                nBytes += nVariableLength1;
                nBytes += nVariableLength2;
            }
            return nBytes;
        }

        /// <summary>
        /// The length source depends on the command data type. A file contributes its raw byte
        /// count, or 0 when no file data is loaded, and the encoding is not used for it. Any other
        /// command data type adds nothing and yields 0.
        /// </summary>
        public static int GetCommandObjectDataLength(Command oCommand, int nVariableLength, Encoding oEncoding)
        {
            int nBytes = 0;
            switch (oCommand.CommandDataType)
            {
                // ペーストデータ
                case EnumCommandDataType.Paste:
                    nBytes += oEncoding.GetByteCount(oCommand.PasteCommand);
                    break;

                // データ項目設定を使用
                case EnumCommandDataType.Variable:
                    // シンボル変数データ項目
                    nBytes += nVariableLength;

                    // 先頭の文字列
                    if (!String.IsNullOrEmpty(oCommand.VariablePrefix))
                        nBytes += oEncoding.GetByteCount(oCommand.VariablePrefix);

                    // 末尾の文字列
                    if (!String.IsNullOrEmpty(oCommand.VariableSuffix))
                        nBytes += oEncoding.GetByteCount(oCommand.VariableSuffix);

                    break;

                // ファイルを使用
                case EnumCommandDataType.File:
                    int nFileLength = oCommand.FileData != null ? oCommand.FileData.Length : 0;
                    nBytes += nFileLength;
                    break;
            }

            return nBytes;
        }

        /// <summary>
        /// Same paste-versus-variable sum as the symbol objects, without any check-digit length.
        /// </summary>
        public static int GetRfidObjectDataLength(Rfid oRfid, int nVariableLength, Encoding oEncoding)
        {
            int nBytes = 0;
            if (oRfid.DataType == EnumDataType.Paste)
                nBytes += oEncoding.GetByteCount(oRfid.PasteData);
            else
            {
                // シンボル変数データ項目
                nBytes += nVariableLength;

                // 先頭の文字列
                if (!string.IsNullOrEmpty(oRfid.VariablePrefix))
                    nBytes += oEncoding.GetByteCount(oRfid.VariablePrefix);

                // 末尾の文字列
                if (!string.IsNullOrEmpty(oRfid.VariableSuffix))
                    nBytes += oEncoding.GetByteCount(oRfid.VariableSuffix);
            }
            return nBytes;
        }

        /// <summary>
        /// Counts only when the communication band settings are UHFSettings; any other band returns
        /// 0. The EPC and USER parts are then added together, from paste data or from the two
        /// variable lengths.
        /// </summary>
        public static int GetRfidUHFObjectDataLength(Rfid oRfid, int nVariableLengthEPC, int nVariableLengthUSER, Encoding oEncoding)
        {
            int nBytes = 0;
            if (oRfid.CommunicationBandSettings is TELRIVIA.MLV5.Common.Design.Data.UHFSettings)
            {
                var rfidUHF = (TELRIVIA.MLV5.Common.Design.Data.UHFSettings)oRfid.CommunicationBandSettings;

                // データ選択判断
                if (rfidUHF.DataTypeUHF == EnumDataType.Paste)
                {
                    nBytes += oEncoding.GetByteCount(rfidUHF.PasteDataEPC);
                    nBytes += oEncoding.GetByteCount(rfidUHF.PasteDataUSER);
                }
                else
                {
                    nBytes += nVariableLengthEPC;
                    nBytes += nVariableLengthUSER;
                }
            }
            return nBytes;
        }

        /// <summary>
        /// Computes a dot pitch for spreading the trimmed text over the width that the untrimmed
        /// data takes, capped at nPitchMax. For ANK/OCR and outline fonts, an over-large pitch may
        /// instead be handled by inserting spaces between characters. In that case the spaced text
        /// is returned through sPitchMax, which stays empty otherwise. Return value 0 means no
        /// pitch, for example for unsupported font types or text under two characters.
        /// </summary>
        public static int GetProportionalPitch(Common.Printer.Font oFont, string sDesignObjectData, int nPitchMax, ref string sPitchMax, int nOutlineX, Encoding oEncoding)
        {
            sPitchMax = string.Empty;
            // The byte count of the untrimmed data is the total space to fill. The trimmed byte
            // count subtracted from it gives the spare bytes that are spread between characters.
            int nDataBytes = oEncoding.GetByteCount(sDesignObjectData);
            String sString = sDesignObjectData;

            //条件１データ前後のスペースカット
            sString = sString.Trim();
            // At least two characters are needed for a gap between them; a single character or
            // whitespace-only data returns 0 with sPitchMax empty.
            if (sString.Length < 2)
            {
                return 0;
            }

            int nStringDataBytes = oEncoding.GetByteCount(sString);
            int nPitch, nAllPitch;
            // オプションファイルから PITCH拡大縮小時にラストドット切捨て
            bool bEnableFlag1 = false;
            // The font width stays 0 unless the font item is a PrinterFont; with 0 the ANK/OCR
            // pitch below comes out as 0.
            int nFontWidth = 0;
            Common.Printer.PrinterFont oPrinterFont = oFont.Item as Common.Printer.PrinterFont;
            if (oPrinterFont != null)
                nFontWidth = oPrinterFont.Width;

            switch (oFont.FontBasic.Type)
            {
                case EnumFontTypes.Ank:
                case EnumFontTypes.OcrA:
                case EnumFontTypes.OcrB:
                    // 有効文字数 = 入力文字数 - ベース文字数
                    // ＡＮＫ等フィックスフォント固定ピッチ値
					// 有効データバイト数 / (余白総和 / 文字数 + 固定ピッチ) <= 入力バイト数 （条件１）
					nAllPitch = nDataBytes - nStringDataBytes;
                    // Spare bytes times the font width are spread over the gaps between the
                    // trimmed bytes, rounded by adding 0.5 before truncating. For example, 10 data
                    // bytes, "ABC" trimmed (3 bytes) and width 10 give 7 * 10 / 2 = 35.
                    nPitch = (int)(((double)(nAllPitch * nFontWidth) / (double)(nStringDataBytes - 1)) + 0.5);
                    // A negative or extreme result is clamped to 0; this can happen when the
                    // trimmed text is longer in bytes than the original data.
                    if (nPitch >= Int32.MaxValue || nPitch <= Int32.MinValue || nPitch < 0)
                        nPitch = 0;

                    // データよりピッチが大きくなると
                    if (nPitch > nPitchMax)
                    {
                        // With bEnableFlag1 false, the pitch is capped at nPitchMax only when it
                        // is less than one font width. Otherwise whole character widths of spacing
                        // are turned into literal spaces.
                        if ((nPitch < nFontWidth) || bEnableFlag1)
                        {
                            // 条件１をピッチ最大値とする為に設定する
                            nPitch = nPitchMax;
                        }
                        else
                        {
                            // ペーストピッチ変換 (String.Empty*スペースの個数+1文字)の合計値
                            string space_str = new string(' ', (nPitch / nFontWidth));
                            for (int i = 0; i < sString.Length; i++)
                            {
                                // 条件２
                                sPitchMax += sString[i].ToString();
                                if (i < (sString.Length - 1))
                                    sPitchMax += space_str;
                            }
                            nStringDataBytes = oEncoding.GetByteCount(sPitchMax);

                            // 再条件１
                            nAllPitch = nDataBytes - nStringDataBytes;
                            // The recomputed pitch is the leftover spread over the spaced text; it
                            // is not clamped or capped again.
                            nPitch = (int)(((double)(nAllPitch * nFontWidth) / (double)(nStringDataBytes - 1)) + 0.5);
                        }
                    }

                    break;

                case EnumFontTypes.Kanji:
                    // 有効文字数 = 入力文字数 - ベース文字数
                    // 全角フォントの必要ドット数／２ = バイト数
                    // 全角フォントの必要ドット数／２　固定ピッチ値
                    // ( 算出値 * 有効文字数 + 入力文字数 * 固定ピッチ) / ( (算出値 + 固定ピッチ) * 有効文字数 )
                    //  入力文字バイト数 * 算出値 / バイト数　<= 入力バイト数　（条件１）
                    nAllPitch = ((nDataBytes - nStringDataBytes) * nFontWidth) / 2;
                    nPitch = (int)(((double)(nAllPitch) / (double)(nStringDataBytes / 2 - 1)) + 0.5);
                    if (nPitch >= Int32.MaxValue || nPitch <= Int32.MinValue || nPitch < 0)
                        nPitch = 0;

                    // データよりピッチが大きくなると
                    if (nPitch > nPitchMax)
                    {
                        // Kanji fonts never insert spaces; a pitch above the maximum is simply
                        // capped.
                        nPitch = nPitchMax;// 条件１をピッチ最大値とする為に設定する
                    }
                    break;

                case EnumFontTypes.Outline:
                    // 有効文字数 = 入力文字数 - ベース文字数
                    // アウトラインフォント固定ピッチ値
                    // 有効データバイト数 / (余白総和 / 文字数 + 固定ピッチ) <= 入力バイト数 （条件１）
                    if (bEnableFlag1)
                    {
                        nPitch = nOutlineX;     // PITCH ADJUST set only flg1=0
                    }
                    else
                    {
                        // The outline base width is nOutlineX scaled by 140/256 and truncated; for
                        // example, nOutlineX 256 gives 140.
                        nPitch = (int)((nOutlineX * 140) / 256.0);

                    }
                    nAllPitch = nDataBytes - nStringDataBytes;
                    // The spare bytes are spread using the base width instead of a printer font
                    // width. With 10 data bytes, 3 trimmed bytes and base 140, this gives 7 * 140
                    // / 2 + 0.5, which is 490.
                    nPitch = (int)(((double)(nAllPitch * nPitch) / (double)(nStringDataBytes - 1)) + 0.5);
                    if (nPitch >= Int32.MaxValue || nPitch <= Int32.MinValue || nPitch < 0)
                        nPitch = 0;

                    // データよりピッチが大きくなると
                    if (nPitch > nPitchMax)
                    {
                        // The base width is recalculated the same way as above, because nPitch now
                        // holds the spread pitch and no longer the base.
                        int nOutlineBaseX;
                        if (bEnableFlag1)
                        {
                            nOutlineBaseX = nOutlineX;     // PITCH ADJUST set only flg1=0
                        }
                        else
                        {
                            nOutlineBaseX = (int)((nOutlineX * 140) / 256.0);
                        }
                        if ((nPitch < nOutlineBaseX) || bEnableFlag1)
                        {
                            // 条件１をピッチ最大値とする為に設定する
                            nPitch = nPitchMax;
                        }
                        else
                        {
                            // ペーストピッチ変換
                            string sSpace = new string(' ', nPitch / nOutlineBaseX);
                            for (int i = 0; i < sString.Length; i++)
                            {
                                // 条件２
                                sPitchMax += sString[i].ToString();
                                if (i < (sString.Length - 1))
                                    sPitchMax += sSpace;
                            }
                            nStringDataBytes = oEncoding.GetByteCount(sPitchMax);

                            // 再条件１
                            nAllPitch = nDataBytes - nStringDataBytes;
                            nPitch = (int)(((double)(nAllPitch * nOutlineBaseX) / (double)(nStringDataBytes - 1)) + 0.5);
                        }
                    }
                    break;

                case EnumFontTypes.OutlineKanji:
                case EnumFontTypes.Multilingual:
                case EnumFontTypes.Scalable:
                    // 有効文字数 = 入力文字数 - ベース文字数
                    // アウトラインフォント固定ピッチ値
                    // 有効データバイト数 / (余白総和 / 文字数 + 固定ピッチ) <= 入力バイト数 （条件１）
                    // 全角フォントの必要ドット数／２ = バイト数
                    // 全角フォントの必要ドット数／２　固定ピッチ値
                    // ( 算出値 * 有効文字数 + 入力文字数 * 固定ピッチ) / ( (算出値 + 固定ピッチ) * 有効文字数 )
                    // ( 入力文字バイト数 * 算出値 / バイト数 　固定ピッチ) / ( (算出値 + 固定ピッチ) * 有効文字数 )　<= 入力バイト数
                    // (算出値 + 固定ピッチ) * 有効文字数 = 入力バイト数 * ( 入力文字バイト数 * 算出値 / バイト数　固定ピッチ)　<= 入力バイト数
                    //  入力文字バイト数 * 算出値 / バイト数　<= 入力バイト数　（条件１）
                    nPitch = (int)(((double)((nDataBytes - nStringDataBytes) * nOutlineX / 2) / (double)(nStringDataBytes / 2 - 1)) + 0.5);
                    if (nPitch >= Int32.MaxValue || nPitch <= Int32.MinValue || nPitch < 0)
                        nPitch = 0;

                    // データよりピッチが大きくなると
                    if (nPitch > nPitchMax)
                    {
                        // These font types are only capped at nPitchMax and never get inserted
                        // spaces.
                        nPitch = nPitchMax;// 条件２使わない
                    }
                    break;

                default:
                    // Any other font type returns 0 and leaves sPitchMax empty.
                    return 0;
            }

            return nPitch;
        }
    }
}
