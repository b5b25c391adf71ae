/*
 * Redirects the base EnumToStringConverter's two conversions to DisplayStringAttributeInput. Enums
 * shown in the input module therefore turn into display text, and are read back from it, through
 * that attribute's lookups.
 */
using System;

using System.Windows;

using TELRIVIA.MLV5.Common;

using TELRIVIA.MLV5.Common.Input;

namespace TELRIVIA.MLV5.Common.Input.Converters
{
    public class EnumToStringConverterInput : TELRIVIA.MLV5.Common.Converters.EnumToStringConverter
    {
        public override string GetString(Type oType, object oValue)
        {
            return DisplayStringAttributeInput.GetEnumDisplayString(oType, oValue);
        }

        public override object GetValue(Type oType, string sValue)
        {
            return DisplayStringAttributeInput.GetEnumValue(oType, sValue);
        }
    }
}
