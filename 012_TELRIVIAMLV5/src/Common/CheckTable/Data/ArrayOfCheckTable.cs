/*
 * Holds the list of check tables and finds a table by name. SearchCheckTable looks up the named
 * table with GetCheckTable and hands the search to that table's own SearchCheckTable. When no
 * table has that name, it reports GetTableError through the out parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace TELRIVIA.MLV5.Common.CheckTable.Data
{
    [Serializable()]
    public class ArrayOfCheckTable : MLDataCollectionBase<Data.CheckTable>
    {
        public override object Clone()
        {
            ArrayOfCheckTable oArrayOfCheckTable = new ArrayOfCheckTable();
            foreach (CheckTable oCheckTable in this)
            {
                oArrayOfCheckTable.Add(oCheckTable.Clone() as CheckTable);
            }
            return oArrayOfCheckTable;
        }

        public CheckTable GetCheckTable(string sCheckTableName)
        {
            // The name match is exact and case-sensitive. It returns null when nothing matches,
            // and the first table in list order when names repeat.
            return (from oCheckTable in this where oCheckTable.Name == sCheckTableName select oCheckTable).FirstOrDefault();
        }

        public List<string> GetNames()
        {
            return (from oItem in this
                    select oItem.Name).ToList();
        }

        public EnumSearchResult SearchCheckTable(string sCheckTableName, int nConditionNumber, string sCompareValue, MLEncoding oByteEncoding, out EnumCheckTableError eError)
        {
            // eError stays OK whenever a table is found, whatever result the table's own search
            // returns.
            eError = EnumCheckTableError.OK;

            CheckTable oCheckTable = GetCheckTable(sCheckTableName);
            if (oCheckTable == null)
            {
                eError = EnumCheckTableError.GetTableError;
                return EnumSearchResult.Error;
            }
            return oCheckTable.SearchCheckTable(nConditionNumber, sCompareValue, oByteEncoding);
        }
    }
}
