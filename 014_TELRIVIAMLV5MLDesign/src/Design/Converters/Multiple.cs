/*
 * Turns a bool into localized use or not-use text from the design resources. Non-bool input,
 * including null, shows empty, and converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using TELRIVIA.MLV5.Common.Design;


namespace TELRIVIA.MLV5.MLDesign.Design.Converters
{
    using Manager = TELRIVIA.MLV5.MLDesign.Manager;
    /// <summary>
    /// 数値を変換するクラス
    /// <remarks>
    /// Boolに対して、使用する使用しないを出力するクラス
    /// </remarks>
    /// </summary>
    public class Multiple : IValueConverter
    {
        public object Convert(object oValue, Type oTargetType, object oParameter, CultureInfo oCulture)
        {
            if (oValue is bool)
            {
                // True maps to the Multiple.Use resource and false to Multiple.NotUse, so changing
                // the wording means editing those resources, not this code.
                if ((bool)oValue)
                {
                    return Manager.Design.GetBaseString("Multiple.Use");
                }
                else
                {
                    return Manager.Design.GetBaseString("Multiple.NotUse");
                }

            }
            return string.Empty;
        }

        public object ConvertBack(object oValue, Type oTargetType, object oParameter, CultureInfo oCulture)
        {
            throw new NotImplementedException();
        }
    }
}
