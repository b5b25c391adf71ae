/*
 * Overrides the base enum-to-string converter so that both directions go through
 * DisplayStringAttributeCheckTable, which looks up display strings in the check-table resource
 * dictionary that its LoadResource loads.
 */
using System;
using TELRIVIA.MLV5.Common;
using TELRIVIA.MLV5.Common.Converters;
using TELRIVIA.MLV5.Common.CheckTable;

namespace TELRIVIA.MLV5.Common.CheckTable.Converters
{
    public class EnumToStringConverterCheckTable : EnumToStringConverter
    {
        /* メソッド */
        public override string GetString(Type oType, object oValue)
        {
            return DisplayStringAttributeCheckTable.GetEnumDisplayString(oType, oValue);
        }
        public override object GetValue(Type oType, string sValue)
        {
            return DisplayStringAttributeCheckTable.GetEnumValue(oType, sValue);
        }
    }
}
