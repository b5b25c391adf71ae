/*
 * Routes the table module's enum display text through DisplayStringAttributeTable, in both
 * directions: enum value to display string in GetString, and display string back to enum member in
 * GetValue.
 */
using System;

using TELRIVIA.MLV5.Common.Converters;

namespace TELRIVIA.MLV5.Common.Table.Converters
{
    /// <summary>列挙型から直接文字列に変換するコンバータ</summary>
    public class EnumToStringConverterTable : EnumToStringConverter
    {
        #region Methods
        /// <summary>表示文字列取得</summary>
        public override String GetString(Type oType, Object oValue)
        {
            return DisplayStringAttributeTable.GetEnumDisplayString(oType, oValue);
        }

        /// <summary>列挙子取得</summary>
        public override Object GetValue(Type oType, String sValue)
        {
            return DisplayStringAttributeTable.GetEnumValue(oType, sValue);
        }
        #endregion
    }
}
