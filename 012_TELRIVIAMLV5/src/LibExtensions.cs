using System;
using System.Collections;
using System.Windows;
using System.Windows.Input;
using TELRIVIA.MLV5.Common.App;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// 共通ライブラリの処理を値・画面部品の側から呼ぶ形（MLDesign の画面と変換クラスが使う）。
    /// 処理はそれぞれ LibString・LibUI・File.Library・DisplayStringAttribute・App.ManagerBase が行う。
    /// </summary>
    public static class LibExtensions
    {
        /// <summary>列挙値の表示文字列（DisplayString 属性の文字列、無ければ空）</summary>
        public static string GetEnumDisplayString(this Enum eValue)
        {
            // The enum's runtime type is passed, so this works for any enum value boxed as Enum.
            return DisplayStringAttribute.GetEnumDisplayString(null, eValue.GetType(), eValue);
        }

        /// <summary>改行を取り除いた文字列</summary>
        public static string TrimNewLine(this string sText)
        {
            return LibString.TrimNewLine(sText);
        }

        /// <summary>同じファイルパスか</summary>
        public static bool EqualsFilePath(this string sFilePath1, string sFilePath2)
        {
            return Common.File.Library.EqualsFilePath(sFilePath1, sFilePath2);
        }

        /// <summary>文字列を検証する</summary>
        public static EnumValidateResult ValidateString(this string sValue, bool allowEmpty, int? minLength, int? maxLength, EnumValidateType eValidateType, string sItemName, out string sError)
        {
            // Validated by LibUI.ValidateString: an empty string gives EmptyOK when allowEmpty is
            // true and Empty otherwise.
            return LibUI.ValidateString(sValue, allowEmpty, minLength, maxLength, eValidateType, sItemName, out sError);
        }

        /// <summary>一覧の項目（Tag が値のもの）を使用可・不可にする</summary>
        public static void SetIsEnabledItemSource(this IEnumerable oItems, object oValue, bool bIsEnabled)
        {
            // Items match when object.Equals(Tag, oValue) holds; items that are not
            // FrameworkElements are skipped, and a null list changes nothing.
            LibUI.SetIsEnabledItemSource(oItems, oValue, bIsEnabled);
        }

        /// <summary>一覧の項目（Tag が値のもの）の表示を切り替える</summary>
        public static void SetVisibilityItemSource(this IEnumerable oItems, object oValue, Visibility eVisibility)
        {
            LibUI.SetVisibilityItemSource(oItems, oValue, eVisibility);
        }

        /// <summary>Tab キーで次・前の部品へフォーカスを移す（移したら true）</summary>
        public static bool MoveFocusTab(this KeyEventArgs e, UIElement[] oNextElements, UIElement[] oPreviousElements)
        {
            // Returns false for any key but Tab. The event is not marked handled here; that is
            // left to the caller.
            return LibUI.MoveFocusTab(e, oNextElements, oPreviousElements);
        }

        /// <summary>開いているファイルの版が足りなければ部品を使用不可にする</summary>
        public static void SetUIComponentEnabled(this FrameworkElement oTargetObject, int nAvailableFileVersion, EnumMLFileFormat eMLFileFormat, bool bEnabled)
        {
            Manager.App.SetUIComponentEnabled(oTargetObject, nAvailableFileVersion, eMLFileFormat, bEnabled);
        }
    }
}
