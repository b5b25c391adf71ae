/*
 * Sends the base converter's value-to-text and text-to-value enum conversions to the
 * DisplayStringAttributeApp helpers, so enum text comes from those display-string lookups.
 */
using System;
using TELRIVIA.MLV5.Common.Converters;

namespace TELRIVIA.MLV5.Common.App.Converters
{
    public class EnumToStringConverterApp: EnumToStringConverter
    {
        public override string GetString(Type oType, object oValue)
        {
            return DisplayStringAttributeApp.GetEnumDisplayString(oType, oValue);
        }

        public override object GetValue(Type oType, string sValue)
        {
            return DisplayStringAttributeApp.GetEnumValue(oType, sValue);
        }
    }
}
