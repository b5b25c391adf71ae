/*
 * Builds the variable or call name shown on a design graphic from several bound values. Convert
 * sorts each bound value into a slot by its runtime type. It then uses the data type, command data
 * type and graphic type to decide whether to show a variable, a call or nothing. Local variable
 * names come from the bound string, global ones from the global file, and the helpers wrap them in
 * localized templates. Converting back is not supported.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

using TELRIVIA.MLV5.Common.Design;
using TELRIVIA.MLV5.Common.Variable;
using TELRIVIA.MLV5.Common.Variable.Data;
using EnumGraphicType = TELRIVIA.MLV5.Common.Design.EnumGraphicType;


namespace TELRIVIA.MLV5.MLDesign.Design.Converters
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// 数値を変換するクラス
    /// <remarks>
    /// 変数を出力する場合のコンバータ
    /// </remarks>
    /// </summary>
    public class VariableName : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            string Name = string.Empty;
            string VariableName = string.Empty;
            SelectVariableItem oVariableItem = new SelectVariableItem();
            EnumGraphicType eGraphicType = default(EnumGraphicType);
            // Defaults of Paste and Local mean a missing binding shows no variable name.
            EnumDataType eDataType = EnumDataType.Paste;
            EnumCommandDataType eCommandDataType = EnumCommandDataType.Paste;
            EnumCallType eCallType = EnumCallType.Local;
            EnumVariableReference eVariableReference = EnumVariableReference.Local;
            VariableNumber oVariableNumber = null;
            string sVariableName = string.Empty;

            // Values are matched by runtime type, not by position, so binding order does not
            // matter. When two values share a type, the later one wins. Null and unset values
            // match nothing and keep the defaults.
            foreach (object oValue in values)
            {
                if (oValue is VariableNumber)
                {
                    oVariableNumber = oValue as VariableNumber;
                }
                else if (oValue is EnumVariableReference)
                {
                    eVariableReference = (EnumVariableReference)oValue;
                }
                else if (oValue is EnumDataType)
                {
                    eDataType = (EnumDataType)oValue;
                }
                else if (oValue is EnumCommandDataType)
                {
                    eCommandDataType = (EnumCommandDataType)oValue;
                }
                else if (oValue is EnumCallType)
                {
                    eCallType = (EnumCallType)oValue;
                }
                else if (oValue is EnumGraphicType)
                {
                    eGraphicType = (EnumGraphicType)oValue;
                }
                else if (oValue is string)
                {
                    // This one string slot serves as the local variable name or as the call name,
                    // depending on which branch runs below.
                    sVariableName = oValue.ToString();
                }
            }

            // An input (variable) graphic always shows its variable, even when both data types are Paste.
            if (eDataType == EnumDataType.Variable || eCommandDataType == EnumCommandDataType.Variable || eGraphicType == EnumGraphicType.Input)
            {
                // A variable counts only when it is valid and numbered above zero; otherwise the
                // name stays empty even for variable data.
                if (oVariableNumber != null && oVariableNumber.IsValid && oVariableNumber.Number > 0)
                {
                    // Local references show the bound string as it is, and global ones look the
                    // number up in the global file. Any other reference leaves the name empty,
                    // which FormatVariableName turns into an empty result.
                    switch (eVariableReference)
                    {
                        case EnumVariableReference.Local:
                            VariableName = sVariableName;
                            break;
                        case EnumVariableReference.Global:
                            VariableName = GetGlobalVariableName(oVariableNumber);
                            break;
                        default:
                            break;
                    }
                    Name = FormatVariableName(eVariableReference, VariableName);
                }
            }
            else if (eGraphicType == EnumGraphicType.Call)
            {
                // A called graphic shows the name in the form of its call type.
                Name = FormatCallName(eCallType, sVariableName);
            }

            return Name;
        }


        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 文字列をフォーマットして、変数名を表示する
        /// </summary>
        /// <param name="oVariableReference"></param>
        /// <param name="oVariableName"></param>
        /// <returns></returns>
        private string FormatVariableName(EnumVariableReference oVariableReference, string oVariableName)
        {
            string result = string.Empty;
            string sTemplate = string.Empty;

            // An empty name returns early, so template text is never shown without a variable.
            if (LibString.IsEmpty(oVariableName))
            {
                return result;
            }

            // The chosen resource string is used as a format with the name at {0}. For a global
            // reference, for example, the name fills the {0} slot of the VariableType.Global
            // resource. An unlisted reference leaves the template empty, so the result is empty.
            switch (oVariableReference)
            {
                case EnumVariableReference.Local:
                    sTemplate = Manager.Design.GetBaseString("VariableType.Local");
                    break;
                case EnumVariableReference.Global:
                    sTemplate = Manager.Design.GetBaseString("VariableType.Global");
                    break;
                default:
                    break;
            }

            result = string.Format(sTemplate, oVariableName);

            return result;
        }

        /// <summary>
        /// 変数の呼び出しを示す文字列を作成する
        /// </summary>
        /// <param name="CallType">呼び出しの種類</param>
        /// <param name="CallName">変数名</param>
        /// <returns>変数の呼び出しを示した文字列</returns>
        private string FormatCallName(EnumCallType CallType, string CallName)
        {
            // Each call type picks its own resource and passes the name to it as an argument; an
            // unlisted call type gives an empty string.
            switch (CallType)
            {
                case EnumCallType.Preset:
                    return Manager.Design.GetBaseString("GraphicCallType.Preset", CallName);
                case EnumCallType.Local:
                    return Manager.Design.GetBaseString("GraphicCallType.Local", CallName);
                case EnumCallType.Global:
                    return Manager.Design.GetBaseString("GraphicCallType.Global", CallName);
                default:
                    return string.Empty;
            }

        }


        private string GetGlobalVariableName(VariableNumber oSearchNumber)
        {
            string sValue = string.Empty;

            // With no number or no global file loaded, the name stays empty.
            if (oSearchNumber != null && Manager.File.GlobalFile != null)
            {
                // Only top-level items count: child items are skipped even when their number
                // matches, and Equals decides the match.
                IEnumerable<TELRIVIA.MLV5.Common.Variable.Data.VariableItem> oSearchItem = Manager.File.GlobalFile.Variables.Where(oItem =>
                {
                    return (oItem.IsChild == false && oItem.Number.Equals(oSearchNumber));
                });

                // The query runs once for Count and again for First. When there are duplicates,
                // the first top-level match in file order wins.
                if (oSearchItem.Count() > 0)
                {
                    sValue = oSearchItem.First().Name;
                }
            }
            return sValue;
        }
    }
}
