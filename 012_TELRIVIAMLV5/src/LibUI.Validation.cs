using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;

using DevExpress.Xpf.Editors;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// 画面共通処理：入力値の検証、コンボボックス項目の操作、フォーカス移動、ファイルフィルタ。
    /// </summary>
    public sealed partial class LibUI
    {
        #region 入力値の検証
        /// <summary>
        /// 数値を検証する。
        /// </summary>
        /// <param name="value">入力値</param>
        /// <param name="minLength">最小桁数（null = 検査しない）</param>
        /// <param name="maxLength">最大桁数（null = 検査しない）</param>
        /// <param name="minValue">最小値（null = 検査しない）</param>
        /// <param name="maxValue">最大値（null = 検査しない）</param>
        /// <param name="itemName">項目名（メッセージに使う）</param>
        /// <param name="message">エラーメッセージ（OK のときは空）</param>
        public static EnumValidateResult ValidateNumber(object value, int? minLength, int? maxLength, decimal? minValue, decimal? maxValue, string itemName, out string message)
        {
            // Digits after the decimal point are not checked.
            return ValidateNumberAndDigitsAfterDecimalPoint(value, minLength, maxLength, minValue, maxValue, null, itemName, out message);
        }

        /// <summary>
        /// 数値を検証する（桁数を decimal で渡す呼び出し元用。MLDesign の入力欄が使う）。
        /// </summary>
        public static EnumValidateResult ValidateNumber(object value, decimal? minLength, decimal? maxLength, decimal? minValue, decimal? maxValue, string itemName, out string message)
        {
            // The explicit casts drop any fraction (3.9 becomes 3) and throw OverflowException for
            // values outside the int range.
            return ValidateNumber(value, (int?)minLength, (int?)maxLength, minValue, maxValue, itemName, out message);
        }

        /// <summary>
        /// 数値（小数を含む）を検証する。
        /// </summary>
        public static EnumValidateResult ValidateDoubleNumber(object value, int? minLength, int? maxLength, double? minValue, double? maxValue, string itemName, out string message)
        {
            // Convert.ToDecimal throws OverflowException for NaN, infinity or a double outside the
            // decimal range.
            return ValidateNumberAndDigitsAfterDecimalPoint(value, minLength, maxLength,
                minValue.HasValue ? (decimal?)Convert.ToDecimal(minValue.Value) : null,
                maxValue.HasValue ? (decimal?)Convert.ToDecimal(maxValue.Value) : null,
                null, itemName, out message);
        }

        /// <summary>
        /// 数値と小数点以下の桁数を検証する。
        /// </summary>
        /// <param name="digitsAfterDecimalPoint">小数点以下の最大桁数（null = 検査しない）</param>
        public static EnumValidateResult ValidateNumberAndDigitsAfterDecimalPoint(object value, int? minLength, int? maxLength, decimal? minValue, decimal? maxValue, int? digitsAfterDecimalPoint, string itemName, out string message)
        {
            // Formatted with the invariant culture so the decimal point is always '.', which both
            // the parse and the digit count below expect; 1.5 would otherwise become "1,5" in some
            // cultures.
            string sValue = ToInvariantString(value);
            // Unlike ValidateString there is no allowEmpty: null or empty always gives Empty.
            if (string.IsNullOrEmpty(sValue))
            {
                message = GetMessage(Const.ResourceKeys.MessageBoxText.ValidateEmpty, itemName);
                return EnumValidateResult.Empty;
            }

            // Length is counted on the text, sign and point included: "-1.50" has 5 characters. It
            // is checked before parsing, so over-long text reports a length error even if it is
            // not a number.
            EnumValidateResult eLengthResult = ValidateLength(sValue, minLength, maxLength, itemName, out message);
            if (eLengthResult != EnumValidateResult.OK)
            {
                return eLengthResult;
            }

            decimal nValue;
            // Only a leading sign and a decimal point are allowed: "1,000", " 5", "1e3" and "5-"
            // all fail as TypeError.
            if (!decimal.TryParse(sValue, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out nValue))
            {
                message = GetMessage(Const.ResourceKeys.MessageBoxText.ValidateNumberError, itemName);
                return EnumValidateResult.TypeError;
            }
            // Order of checks: minimum, maximum, then decimal digits; the first failure is
            // reported.
            if (minValue.HasValue && nValue < minValue.Value)
            {
                message = GetMessage(Const.ResourceKeys.MessageBoxText.ValidateMinValueError, itemName, minValue.Value);
                return EnumValidateResult.MinValueError;
            }
            if (maxValue.HasValue && nValue > maxValue.Value)
            {
                message = GetMessage(Const.ResourceKeys.MessageBoxText.ValidateMaxValueError, itemName, maxValue.Value);
                return EnumValidateResult.MaxValueError;
            }
            if (digitsAfterDecimalPoint.HasValue)
            {
                int nPoint = sValue.IndexOf('.');
                // Counted from the text, so trailing zeros count: "12.340" has 3 digits, "12" has
                // 0.
                int nDigits = (nPoint < 0) ? 0 : sValue.Length - nPoint - 1;
                if (nDigits > digitsAfterDecimalPoint.Value)
                {
                    message = GetMessage(Const.ResourceKeys.MessageBoxText.OutOfDigitsAfterDecimalPoint, itemName, digitsAfterDecimalPoint.Value);
                    return EnumValidateResult.OutOfDigitsAfterDecimalPoint;
                }
            }

            message = string.Empty;
            return EnumValidateResult.OK;
        }

        /// <summary>
        /// 文字列を検証する（文字数は検査しない）。
        /// </summary>
        public static EnumValidateResult ValidateString(object value, bool allowEmpty, EnumValidateType valid_type, string sparam, out string error)
        {
            return ValidateString(value, allowEmpty, null, null, valid_type, sparam, out error);
        }

        /// <summary>
        /// 文字列を検証する。
        /// </summary>
        /// <param name="value">入力値</param>
        /// <param name="allowEmpty">空を許す（空なら EmptyOK、許さなければ Empty）</param>
        /// <param name="minLength">最小文字数（null = 検査しない）</param>
        /// <param name="maxLength">最大文字数（null = 検査しない）</param>
        /// <param name="valid_type">使える文字・パスの種類</param>
        /// <param name="sparam">項目名（メッセージに使う）</param>
        /// <param name="error">エラーメッセージ（OK のときは空）</param>
        public static EnumValidateResult ValidateString(object value, bool allowEmpty, int? minLength, int? maxLength, EnumValidateType valid_type, string sparam, out string error)
        {
            // ToString is used without trimming, so " " is not empty and counts as one character.
            string sValue = (value == null) ? string.Empty : value.ToString();
            if (sValue.Length == 0)
            {
                if (allowEmpty)
                {
                    error = string.Empty;
                    return EnumValidateResult.EmptyOK;
                }
                error = GetMessage(Const.ResourceKeys.MessageBoxText.ValidateEmpty, sparam);
                return EnumValidateResult.Empty;
            }

            // Length comes before the type checks, so a too-long value reports a length error even
            // if its characters are also invalid.
            EnumValidateResult eLengthResult = ValidateLength(sValue, minLength, maxLength, sparam, out error);
            if (eLengthResult != EnumValidateResult.OK)
            {
                return eLengthResult;
            }

            switch (valid_type)
            {
                case EnumValidateType.FilePath:
                case EnumValidateType.ExistedFilePath:
                case EnumValidateType.ExistedFilePathConvert:
                case EnumValidateType.FolderPath:
                case EnumValidateType.ExistedFolderPath:
                    // Path types are fully handled by ValidatePath; the character rules below do
                    // not apply.
                    return ValidatePath(sValue, valid_type, sparam, out error);
                case EnumValidateType.FileName:
                    if (sValue.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                    {
                        error = GetMessage(Const.ResourceKeys.MessageBoxText.ValidateTypeError, sparam);
                        return EnumValidateResult.TypeError;
                    }
                    break;
                case EnumValidateType.HexRFID:
                    // Characters are checked before length: "0G" fails as a hex error, "ABC" as an
                    // odd-length LengthError.
                    if (!sValue.All(IsHexChar))
                    {
                        error = GetMessage(Const.ResourceKeys.MessageBoxText.ValidateHexError, sparam);
                        return EnumValidateResult.TypeError;
                    }
                    if (sValue.Length % 2 != 0)
                    {
                        error = GetMessage(Const.ResourceKeys.MessageBoxText.ValidateEvenLengthError, sparam);
                        return EnumValidateResult.LengthError;
                    }
                    break;
                case EnumValidateType.BinaryRFID:
                    // Only '0' and '1'; any length is accepted here.
                    if (!sValue.All(c => c == '0' || c == '1'))
                    {
                        error = GetMessage(Const.ResourceKeys.MessageBoxText.ValidateBinaryError, sparam);
                        return EnumValidateResult.TypeError;
                    }
                    break;
                default:
                    Func<char, bool> oIsValidChar = GetCharRule(valid_type);
                    // A null rule means any character is accepted.
                    if (oIsValidChar != null && !sValue.All(oIsValidChar))
                    {
                        error = GetMessage(Const.ResourceKeys.MessageBoxText.ValidateTypeError, sparam);
                        return EnumValidateResult.TypeError;
                    }
                    break;
            }

            error = string.Empty;
            return EnumValidateResult.OK;
        }

        /// <summary>
        /// RFID のパスワード（16 進数、最大桁数以内、空は可）を検証する。
        /// </summary>
        public static EnumValidateResult ValidateRFIDPasssword(object value, int maxLength, string itemName, out string message)
        {
            // An empty password means no password and is accepted.
            EnumValidateResult eResult = ValidateString(value, true, null, maxLength, EnumValidateType.Hex, itemName, out message);
            // EmptyOK is folded into OK so callers only need to test for OK.
            return (eResult == EnumValidateResult.EmptyOK) ? EnumValidateResult.OK : eResult;
        }

        /// <summary>
        /// Minimum is checked first; if min exceeds max, a short value reports the minimum error.
        /// </summary>
        private static EnumValidateResult ValidateLength(string sValue, int? minLength, int? maxLength, string itemName, out string message)
        {
            if (minLength.HasValue && sValue.Length < minLength.Value)
            {
                message = GetMessage(Const.ResourceKeys.MessageBoxText.ValidateMinLengthError, itemName, minLength.Value);
                return EnumValidateResult.MinLengthError;
            }
            if (maxLength.HasValue && sValue.Length > maxLength.Value)
            {
                message = GetMessage(Const.ResourceKeys.MessageBoxText.ValidateMaxLengthError, itemName, maxLength.Value);
                return EnumValidateResult.MaxLengthError;
            }
            message = string.Empty;
            return EnumValidateResult.OK;
        }

        private static EnumValidateResult ValidatePath(string sValue, EnumValidateType eType, string itemName, out string message)
        {
            // Windows paths are limited to 259 characters (MAX_PATH less the terminator).
            const int MaxPathLength = 259;
            // Invalid characters are reported before length.
            if (sValue.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                message = GetMessage(Const.ResourceKeys.MessageBoxText.ValidateTypeError, itemName);
                return EnumValidateResult.TypeError;
            }
            if (sValue.Length > MaxPathLength)
            {
                message = GetMessage(Const.ResourceKeys.MessageBoxText.ValidatePathMaxLengthError, itemName, MaxPathLength);
                return EnumValidateResult.MaxLengthError;
            }
            // True by default, so FilePath and FolderPath are not checked for existence.
            bool bExists = true;
            switch (eType)
            {
                case EnumValidateType.ExistedFilePath:
                case EnumValidateType.ExistedFilePathConvert:
                    // ExistedFilePathConvert is checked the same way. File.Exists is false for a
                    // directory, so a folder path fails here.
                    bExists = System.IO.File.Exists(sValue);
                    break;
                case EnumValidateType.ExistedFolderPath:
                    bExists = Directory.Exists(sValue);
                    break;
            }
            if (!bExists)
            {
                message = GetMessage(Const.ResourceKeys.MessageBoxText.ValidateNoExist, itemName);
                return EnumValidateResult.NoExist;
            }
            message = string.Empty;
            return EnumValidateResult.OK;
        }

        /// <summary>
        /// 種類ごとの使える文字（null = 文字の制限なし）
        /// </summary>
        private static Func<char, bool> GetCharRule(EnumValidateType eType)
        {
            switch (eType)
            {
                // ASCII digits only; full-width digits are rejected.
                case EnumValidateType.Digit: return c => c >= '0' && c <= '9';
                case EnumValidateType.MaskedDigit: return c => (c >= '0' && c <= '9') || c == '*';
                case EnumValidateType.Half: return IsHalfWidthChar;
                // Anything not half-width, including control characters such as tab.
                case EnumValidateType.Wide: return c => !IsHalfWidthChar(c);
                case EnumValidateType.Hex: return IsHexChar;
                case EnumValidateType.Alpha: return IsAlphaChar;
                case EnumValidateType.AlphaOrWhiteSpace: return c => IsAlphaChar(c) || c == ' ';
                case EnumValidateType.NumericAlpha:
                // SequenceChar uses the NumericAlpha rule.
                case EnumValidateType.SequenceChar: return c => IsAlphaChar(c) || (c >= '0' && c <= '9');
                case EnumValidateType.NumericAlphaOrWhiteSpace: return c => IsAlphaChar(c) || (c >= '0' && c <= '9') || c == ' ';
                // Upper-case letters only; lower-case is rejected.
                case EnumValidateType.CODE39: return c => (c >= '0' && c <= '9') || (c >= 'A' && c <= 'Z') || " -.$/+%".IndexOf(c) >= 0;
                // Letters A to D are accepted in either case.
                case EnumValidateType.CODEBER_NW7: return c => (c >= '0' && c <= '9') || "-$:/.+ABCDabcd".IndexOf(c) >= 0;
                default: return null;
            }
        }

        private static bool IsHexChar(char c)
        {
            return (c >= '0' && c <= '9') || (c >= 'A' && c <= 'F') || (c >= 'a' && c <= 'f');
        }

        private static bool IsAlphaChar(char c)
        {
            return (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z');
        }

        /// <summary>
        /// 半角文字（ASCII の表示文字と半角カナ）か
        /// </summary>
        private static bool IsHalfWidthChar(char c)
        {
            // 0x20..0x7E is printable ASCII including space; 0xFF61..0xFF9F is the half-width
            // katakana block.
            return (c >= 0x20 && c <= 0x7E) || (c >= 0xFF61 && c <= 0xFF9F);
        }

        private static string ToInvariantString(object value)
        {
            if (value == null) return string.Empty;
            IFormattable oFormattable = value as IFormattable;
            // IFormattable values use the invariant culture and the general format; other objects
            // use plain ToString.
            return (oFormattable != null) ? oFormattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
        }

        private static string GetMessage(string sKey, params object[] oArgs)
        {
            // Without Manager.App every message is empty; the validation result is still returned.
            if (Manager.App == null) return string.Empty;
            // Never null, so callers can use the message directly.
            return Manager.App.GetBaseString(sKey, oArgs) ?? string.Empty;
        }
        #endregion

        #region コンボボックス項目
        /// <summary>
        /// 値（Tag）が一致する項目を使用可・不可にする。
        /// </summary>
        public static void SetIsEnabledItemSource(IEnumerable Items, object Value, bool IsEnabled)
        {
            foreach (FrameworkElement oItem in FindItems(Items, Value))
            {
                oItem.IsEnabled = IsEnabled;
            }
        }

        /// <summary>
        /// 値（Tag）が一致する項目を表示・非表示にする。
        /// </summary>
        public static void SetVisibilityItemSource(IEnumerable Items, object Value, Visibility Visibility)
        {
            foreach (FrameworkElement oItem in FindItems(Items, Value))
            {
                oItem.Visibility = Visibility;
            }
        }

        /// <summary>
        /// 値（Tag）が一致する項目が使用可か（項目がなければ false）
        /// </summary>
        public static bool GetIsEnabledItemSource(IEnumerable Items, object Value)
        {
            // Only the first matching item is read.
            FrameworkElement oItem = FindItems(Items, Value).FirstOrDefault();
            return oItem != null && oItem.IsEnabled;
        }

        /// <summary>
        /// 値（Tag）が一致する項目の表示状態（項目がなければ Collapsed）
        /// </summary>
        public static Visibility GetVisibilityItemSource(IEnumerable Items, object Value)
        {
            FrameworkElement oItem = FindItems(Items, Value).FirstOrDefault();
            return oItem != null ? oItem.Visibility : Visibility.Collapsed;
        }

        private static IEnumerable<FrameworkElement> FindItems(IEnumerable Items, object Value)
        {
            if (Items == null) return Enumerable.Empty<FrameworkElement>();
            // object.Equals compares boxed values by value and type: a Tag of true matches true,
            // but an int 1 does not match a long 1. Items that are not FrameworkElements are
            // skipped.
            return Items.OfType<FrameworkElement>().Where(oItem => object.Equals(oItem.Tag, Value));
        }

        /// <summary>
        /// はい・いいえ（true・false）のコンボボックス項目を作る。
        /// </summary>
        /// <param name="oFrameworkElement">表示文字列のリソースを持つ要素</param>
        /// <param name="bTrueFirst">true の項目を先にする</param>
        /// <param name="sTrueKeyName">true の表示文字列のリソースキー</param>
        /// <param name="sFalseKeyName">false の表示文字列のリソースキー</param>
        public static List<ComboBoxEditItem> CreatreComboBoxEditItemsForBool(FrameworkElement oFrameworkElement, bool bTrueFirst, string sTrueKeyName, string sFalseKeyName)
        {
            // Tags hold the bool so the Tag-based lookups above can find each item.
            ComboBoxEditItem oTrue = new ComboBoxEditItem { Tag = true, Content = GetStringBoolResource(oFrameworkElement, true, sTrueKeyName, sFalseKeyName) };
            ComboBoxEditItem oFalse = new ComboBoxEditItem { Tag = false, Content = GetStringBoolResource(oFrameworkElement, false, sTrueKeyName, sFalseKeyName) };
            return bTrueFirst ? new List<ComboBoxEditItem> { oTrue, oFalse } : new List<ComboBoxEditItem> { oFalse, oTrue };
        }

        /// <summary>
        /// 表示文字列から true・false を得る。
        /// </summary>
        /// <returns>どちらかの表示文字列と一致したか</returns>
        public static bool GetValueFromComboBoxEditItemBool(string sValue, string sTrueString, string sFalseString, out bool bValue)
        {
            bValue = false;
            // Ordinal equality; if both display strings are the same, true wins. On no match
            // bValue is false and the method returns false.
            if (sValue == sTrueString)
            {
                bValue = true;
                return true;
            }
            return sValue == sFalseString;
        }
        #endregion

        #region キー・フォーカス
        /// <summary>
        /// 修飾キーが押されているか（指定したどれか）
        /// </summary>
        public static bool HasModifierKeys(ModifierKeys eModifierKeys)
        {
            // True when any one of the given keys is held: Control|Shift matches either.
            return (Keyboard.Modifiers & eModifierKeys) != ModifierKeys.None;
        }

        /// <summary>
        /// Tab で次の、Shift+Tab で前のコントロールにフォーカスを移す（各配列の最初のフォーカスできるもの）。
        /// </summary>
        /// <returns>フォーカスを移したか（キーを処理したか）</returns>
        public static bool MoveFocusTab(KeyEventArgs e, UIElement[] oNextElements, UIElement[] oPreviousElements)
        {
            if (e == null || e.Key != Key.Tab)
            {
                return false;
            }
            // Shift is read from Keyboard.Modifiers at call time, not from the event.
            UIElement[] oTargets = ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift) ? oPreviousElements : oNextElements;
            if (oTargets == null)
            {
                return false;
            }
            foreach (UIElement oElement in oTargets)
            {
                // Focus() is only tried on enabled, visible, focusable elements; if it fails, the
                // next element is tried. No usable element gives false.
                if (oElement != null && oElement.IsEnabled && oElement.IsVisible && oElement.Focusable && oElement.Focus())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 要素のウィンドウ（HwndSource）に Win32 のフォーカスを移す。
        /// </summary>
        public static void SetFocusByHwnSource(Visual oVisual)
        {
            if (oVisual == null) return;
            // Null when the element is not shown in a window.
            HwndSource oSource = PresentationSource.FromVisual(oVisual) as HwndSource;
            if (oSource != null && oSource.Handle != IntPtr.Zero)
            {
                NativeMethods.SetFocus(oSource.Handle);
            }
        }

        /// <summary>
        /// 子孫から型と名前の一致する要素を探す。
        /// </summary>
        /// <returns>見つからなければ null</returns>
        public static DependencyObject FindChild(DependencyObject oParent, Type oType, string sName)
        {
            if (oParent == null) return null;
            int nCount = VisualTreeHelper.GetChildrenCount(oParent);
            for (int i = 0; i < nCount; i++)
            {
                DependencyObject oChild = VisualTreeHelper.GetChild(oParent, i);
                FrameworkElement oElement = oChild as FrameworkElement;
                // Depth-first: a child is tested before its descendants. An empty name matches any
                // element of the type; a name requires a FrameworkElement.
                if (oType.IsInstanceOfType(oChild) && (string.IsNullOrEmpty(sName) || (oElement != null && oElement.Name == sName)))
                {
                    return oChild;
                }
                DependencyObject oFound = FindChild(oChild, oType, sName);
                if (oFound != null) return oFound;
            }
            return null;
        }

        /// <summary>
        /// 初期化できなかったことを表示する（画面の準備がない段階でも表示できる標準のメッセージボックス）。
        /// </summary>
        public static void ShowInitialError(string sMessage)
        {
            // A plain MessageBox works before any application window exists; the title is empty
            // without Manager.App.
            string sTitle = (Manager.App != null) ? Manager.App.Name : string.Empty;
            MessageBox.Show(sMessage, sTitle, MessageBoxButton.OK, MessageBoxImage.Error);
        }
        #endregion

        #region ファイルフィルタ
        /// <summary>取り込める画像ファイルのフィルタ</summary>
        public static string GetLoadImageFileFilterString()
        {
            return GetMessage(Const.ResourceKeys.LoadImageFile.Filter);
        }

        /// <summary>起動できるアプリケーションファイルのフィルタ</summary>
        public static string GetApplicationFileFilterString()
        {
            return GetMessage(Const.ResourceKeys.ApplicationFile.Filter);
        }

        /// <summary>
        /// 起動できるアプリケーションファイル（拡張子がリソースの許可リストにある）か
        /// </summary>
        public static bool CheckSupportedApplicationFileExtension(string sFilePath, out string sErrorMessage)
        {
            // An empty allow list supports nothing.
            string sAllow = GetMessage(Const.ResourceKeys.ApplicationFile.AllowExtension);
            string sExtension = Path.GetExtension(sFilePath ?? string.Empty);
            // Entries split on ';', ',', '|' or space and lose a leading '*', then compare
            // case-insensitively with the extension including its dot: "*.EXE" matches "run.exe",
            // but "exe" does not. A path with no extension is never supported.
            bool bSupported = !string.IsNullOrEmpty(sExtension) && sAllow
                .Split(new[] { ';', ',', '|', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Any(sItem => string.Equals(sItem.Trim().TrimStart('*'), sExtension, StringComparison.OrdinalIgnoreCase));
            sErrorMessage = bSupported ? string.Empty : GetMessage(Const.ResourceKeys.MessageBoxText.NotSupprApplicationFile);
            return bSupported;
        }
        #endregion

        private static class NativeMethods
        {
            [DllImport("user32.dll")]
            public static extern IntPtr SetFocus(IntPtr hWnd);
        }
    }
}
